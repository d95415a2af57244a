using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.ScanCore.Operations
{
	/// <summary>
	/// The dialog shown while a command without progress runs: a line of text and a moving bar;
	/// the command processor closes it when the command ends.
	/// </summary>
	public class WaitForm : Form
	{
		public WaitForm()
		{
			Text = "Enterprise Scan";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 70);
			Label label = new Label();
			label.Text = "Please wait...";
			label.SetBounds(12, 10, 276, 20);
			ProgressBar bar = new ProgressBar();
			bar.Style = ProgressBarStyle.Marquee;
			bar.SetBounds(12, 36, 276, 20);
			Controls.Add(label);
			Controls.Add(bar);
		}
	}
}
