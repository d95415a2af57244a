using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// Shown while the SAP configuration helper imports or exports in the background: a running
	/// bar from Start to Stop; the helper closes it when its worker has finished.
	/// </summary>
	public class ImportExportWaitDialog : Form
	{
		private readonly ProgressBar progressBar = new ProgressBar();

		public ImportExportWaitDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ControlBox = false;
			ClientSize = new System.Drawing.Size(400, 40);
			progressBar.SetBounds(10, 10, 380, 20);
			Controls.Add(progressBar);
		}

		public void Start()
		{
			progressBar.Style = ProgressBarStyle.Marquee;
		}

		public void Stop()
		{
			progressBar.Style = ProgressBarStyle.Blocks;
		}
	}
}
