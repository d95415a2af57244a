/*
 * Dialog that implements both the progress and the abort interfaces the commands accept, so one
 * instance can serve for both. OnStart sets the bar's range and Step advances it by one; calls
 * from other threads are posted to the form's thread with BeginInvoke, which does not wait. The
 * Cancel button raises ManualCommandAborted.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class ProgressForm : System.Windows.Forms.Form, IManualCommandProgress, IManualCommandAbortEventRaiser
	{
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProgressForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// ProgressForm
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ProgressForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}
		#endregion

		private delegate void StepProgressStartDelegate(int total);
		private delegate void StepProgressDelegate();

		public void OnStart(int total)
		{
			if (this.InvokeRequired) 
			{
				StepProgressStartDelegate d = new StepProgressStartDelegate(OnStart);
				// BeginInvoke runs OnStart again on the thread that owns the form, where
				// InvokeRequired is false.
				this.BeginInvoke(d, new object[] {total});
			} 
			else 
			{
				progressBar1.Maximum = total;
			}
		}

		public void Step()
		{
			if (this.InvokeRequired) 
			{
				StepProgressDelegate d = new StepProgressDelegate(Step);
				this.BeginInvoke(d);
			} 
			else 
			{
				progressBar1.Increment(1);
			}
		}


		#region IManualCommandAbortEventRaiser Members

		public event ManualCommandAbortedHandler ManualCommandAborted;


		#endregion

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// The event is raised only when a handler is attached; the button's role as
			// CancelButton also lets Esc trigger it.
			if (ManualCommandAborted != null)
			{
				ManualCommandAborted ();
			}
		}
	}
}
