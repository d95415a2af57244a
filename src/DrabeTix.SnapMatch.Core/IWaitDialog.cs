namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interacting interface for wait dialogs.
	/// </summary>
	public interface IWaitDialog
	{
		/// <summary>
		/// Show wait dialog.
		/// </summary>
		void Show();

		/// <summary>
		/// Refresh display of wait dialog.
		/// </summary>
		void Refresh();

		/// <summary>
		/// Hide wait dialog.
		/// </summary>
		void Hide();

		/// <summary>
		/// Label of wait dialog.
		/// </summary>
		string Label { get; set; }
	}
}
