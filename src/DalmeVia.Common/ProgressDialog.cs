using System;
using System.Threading;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// Runs its Action on a worker thread while it shows the progress the action reports through
	/// ProgressDialogPercentageDelegate; it closes when the action ends and keeps the action's
	/// exception in Error.
	/// </summary>
	public class ProgressDialog : Form
	{
		private readonly ProgressBar progressBar = new ProgressBar();

		public ProgressDialog(string caption)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ControlBox = false;
			ClientSize = new System.Drawing.Size(400, 40);
			progressBar.SetBounds(10, 10, 380, 20);
			Controls.Add(progressBar);
			ProgressDialogPercentageDelegate = SetPercentage;
		}

		public Action Action { get; set; }

		public Exception Error { get; private set; }

		public SetProgressDialogPercentage ProgressDialogPercentageDelegate { get; }

		private void SetPercentage(int percentage)
		{
			BeginInvoke(new MethodInvoker(() => progressBar.Value = Math.Min(100, Math.Max(0, percentage))));
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			new Thread(() =>
			{
				try
				{
					Action();
				}
				catch (Exception ex)
				{
					Error = ex;
				}
				BeginInvoke(new MethodInvoker(Close));
			}).Start();
		}
	}
}
