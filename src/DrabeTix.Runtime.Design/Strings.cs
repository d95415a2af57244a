namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// The texts the progress dialog shows.
	/// </summary>
	internal static class Strings
	{
		public const string ProgressDialogCleaningUp = "Cleaning up...";
	}
}
