namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interacting interface for progress dialogs.
	/// </summary>
	public interface IProgressDialog : IWaitDialog
    {
        /// <summary>
        /// Maximum progress value.
        /// </summary>
        int Maximum { get; set; }

        /// <summary>
        /// Increment progress in dialog. See <see cref="Value"/> as well!!
        /// </summary>
        bool Increment();

        /// <summary>
        /// Value of progress in dialog.
        /// </summary>
        int Value { get; set; }
    }
}
