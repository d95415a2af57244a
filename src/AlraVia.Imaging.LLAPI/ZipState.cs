namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Enumeration for the Zip Process States
	/// </summary>
	public enum ZipState
	{
		/// <summary>
		/// States of an archive job; the numeric values follow declaration order, starting at 0.
		/// </summary>
		Pending,
		InProgress,
		CompletedSuccess,
		CompletedFailure,
		Aborted,
		Completed
	}
}
