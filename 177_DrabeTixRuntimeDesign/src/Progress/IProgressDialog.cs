namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// The dialog a progress action reports to: its action, its caption and three text lines.
	/// </summary>
	public interface IProgressDialog
	{
		IProgressAction ProgressAction { get; set; }
		string Caption { set; }
		string Line1 { set; }
		string Line2 { set; }
		string Line3 { set; }
	}
}

namespace DrabeTix.Runtime.Design.Progress
{
	/// <summary>
	/// The animation a progress dialog shows (the values of CGAVIFileType).
	/// </summary>
	public enum ProgressDialogAVIFileType
	{
		CopySettings
	}
}
