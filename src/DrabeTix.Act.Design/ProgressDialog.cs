using System;
using System.ComponentModel;
using System.Windows.Forms;

using DrabeTix.Act.Engine;
using DrabeTix.Act.Core;

namespace DrabeTix.Act.Design
{
	/// <summary>
	/// Provides a progress display with a cancel button.
	/// </summary>
    public class ProgressDialog :System.Windows.Forms.Form, IProgressDialog,IWaitDialog
	{
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ProgressBar progressBar;

		private System.Windows.Forms.Label lblExpression;

		private System.Windows.Forms.Label labelDescription;
		private System.ComponentModel.Container components = null;
        private bool canceled = false;

		public ProgressDialog()
		{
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblExpression = new System.Windows.Forms.Label();
			this.labelDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Name = "progressBar";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblExpression
			// 
			resources.ApplyResources(this.lblExpression, "lblExpression");
			this.lblExpression.Name = "lblExpression";
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// ProgressDialog
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
            this.ControlBox = false;
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.lblExpression);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.progressBar);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.Progress_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void Progress_Load(object sender, EventArgs e)
		{
			progressBar.Minimum =0;
			progressBar.Value = 0;
			progressBar.Step = 1;
			progressBar.Value = 0;
		}

		/// <summary>
		/// Gets or sets the maximum value for the progress bar.
		/// </summary>
		public int Maximum
		{
			get 
			{
				return progressBar.Maximum;
			}
			set 
			{
				progressBar.Maximum = value;

				// Value must stay between Minimum and Maximum. Resetting it here keeps it in range
				// when the new Maximum is smaller.
				progressBar.Value = 0;
			}
		}

		/// <summary>
		/// Increments the progress dialog step by one. Returns true if user canceled.
		/// </summary>
		public bool Increment()
		{
			// PerformStep adds Step (1, set on load) to Value and stops at Maximum. The returned
			// flag reflects any Cancel click handled by the message pump inside UpdateExpression.
			progressBar.PerformStep();

			UpdateExpression();
			this.Refresh();
			
			return canceled;
		}

		public int Value
		{
			get
			{
				return progressBar.Value;
			}
			set
			{
				// Values outside Minimum..Maximum make the ProgressBar throw
				// ArgumentOutOfRangeException.
				progressBar.Value = value;
				UpdateExpression();
			}
		}

		/// <summary>
		/// Update the progress bar expression and message area as a result of incrementing the progress bar value
		/// </summary>
		private void UpdateExpression()
		{
			lblExpression.Text = progressBar.Value.ToString() + " of " + progressBar.Maximum.ToString();
			// Pumping messages here is what lets the Cancel click run while the caller loops on
			// the UI thread. It also lets other queued UI input run at this point.
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Returns true if the user has selected to cancel the progress bar.
		/// </summary>
		public bool Canceled
		{
			get { return canceled; }
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Nothing resets this flag, so once canceled, this instance keeps reporting Canceled.
			canceled = true;
		}

		/// <summary>
		/// Sets the textual description of the job
		/// </summary>
		public void SetLabel(string text)
		{
			labelDescription.Text = text;
		}

        #region IWaitDialog Members

        /// <summary>
        /// Explicit interface members, so IWaitDialog callers reach the Form's own Show and Hide.
        /// </summary>
        void IWaitDialog.Show()
        {
            this.Show();
        }

        void IWaitDialog.Hide()
        {
            this.Hide();
        }

        #endregion
    }



}
