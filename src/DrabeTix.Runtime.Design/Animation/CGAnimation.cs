using System.Windows.Forms;

namespace DrabeTix.Runtime.Design.Animation
{
	/// <summary>
	/// The animations the progress dialog can show.
	/// </summary>
	public enum CGAVIFileType
	{
		CopySettings
	}

	/// <summary>
	/// The progress dialog's animation area. The system's animation clips are not played here:
	/// Open only shows the area.
	/// </summary>
	public class CGAnimation : Control
	{
		private CGAVIFileType aviFileType;

		public CGAVIFileType AVIFileType
		{
			get { return this.aviFileType; }
			set { this.aviFileType = value; }
		}

		public void Open()
		{
			this.Visible = true;
		}
	}
}
