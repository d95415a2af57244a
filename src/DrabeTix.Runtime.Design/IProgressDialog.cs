namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// The dialog a progress action reports to: its action, its caption, three text lines and the
	/// image of the item in work.
	/// </summary>
	public interface IProgressDialog
	{
		IProgressAction ProgressAction { get; set; }
		string Caption { set; }
		string Line1 { set; }
		string Line2 { set; }
		string Line3 { set; }
		bool CanCancel { set; }
		bool ShowImage { set; }
		BELRAVEL.Imaging.Image Image { set; }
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
