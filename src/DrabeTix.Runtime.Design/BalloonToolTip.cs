using System.Windows.Forms;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// A tool tip drawn as a balloon with a title and an icon; SetBalloonText shows a text for a control,
	/// an empty text removes it.
	/// </summary>
	public class BalloonToolTip : ToolTip
	{
		public enum BalloonIcons { None, Info, Warning, Error }

		public BalloonToolTip()
		{
			this.IsBalloon = true;
		}

		public string Title
		{
			get { return this.ToolTipTitle; }
			set { this.ToolTipTitle = value; }
		}

		public BalloonIcons Icon
		{
			get { return (BalloonIcons)this.ToolTipIcon; }
			set { this.ToolTipIcon = (ToolTipIcon)value; }
		}

		public void SetBalloonText(Control control, string text)
		{
			this.SetToolTip(control, text);
		}
	}
}
