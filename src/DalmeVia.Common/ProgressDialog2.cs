using System.Drawing;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// A captioned progress bar that its owner drives: the owner sets the percentage and hides the
	/// dialog when the work it shows has ended.
	/// </summary>
	public class ProgressDialog2 : Form
	{
		private readonly ProgressBar progressBar = new ProgressBar();

		public ProgressDialog2(string caption)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ControlBox = false;
			ClientSize = new Size(400, 40);
			progressBar.SetBounds(10, 10, 380, 20);
			Controls.Add(progressBar);
		}

		public ProgressBarStyle Style
		{
			get { return progressBar.Style; }
			set { progressBar.Style = value; }
		}

		public void SetProgress(int percentage)
		{
			progressBar.Value = percentage;
		}
	}
}
