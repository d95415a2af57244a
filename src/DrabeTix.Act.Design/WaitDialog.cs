using System.ComponentModel;
using System.Windows.Forms;

using DrabeTix.Act.Engine;
using DrabeTix.Act.Core;

namespace DrabeTix.Act.Design
{
    /// <summary>
    /// Displays a wait message that can be updated from worker threads.
    /// </summary>
    public class WaitDialog : System.Windows.Forms.Form, IWaitDialog
    {
        private System.Windows.Forms.Label labelMessage;
        private System.ComponentModel.Container components = null;

        public WaitDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitDialog));
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // WaitDialog
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "WaitDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Sets the textual description of the job
        /// </summary>
        public void SetLabel(string text)
        {
            // Control.Invoke runs the call on the thread that owns the handle and blocks the
            // worker until it completes. The handle must already exist.
            if (this.labelMessage.InvokeRequired)
            {
                // This is a worker thread so delegate the task.
                this.Invoke(new SetTextCallback(this.SetLabel), new object[] { text });
            }
            else
            {
                // This is the UI thread so perform the task.
                this.labelMessage.Text = text;
            }
        }


        #region IWaitDialog Members

		public override void Refresh() 
        {
			if (this.InvokeRequired) 
            {
				this.Invoke(new MethodCallback(this.Refresh));
			}
            else
            {
                // Processes pending messages first so queued label changes are painted by the
                // repaint that follows.
                Application.DoEvents();
				base.Refresh();
			}
		}

		/// <summary>
		/// Hides Form.Show rather than overriding it. Calls through a Form or Control reference
		/// reach the base method without thread marshalling, so workers must call through
		/// WaitDialog or IWaitDialog.
		/// </summary>
		public new void Show() 
        {
			if (this.InvokeRequired) 
            {
				this.Invoke(new MethodCallback(this.Show));
			}
            else 
            {
				base.Show();
			}
		}

		public new void Hide() 
        {
			if (this.InvokeRequired) 
            {
				this.Invoke(new MethodCallback(this.Hide));
			}
            else 
            {
				base.Hide();
			}
		}

        #endregion

		/// <summary>
		/// Delegate types used to marshal calls back onto the UI thread through Invoke.
		/// </summary>
		private delegate void MethodCallback();
        private delegate void SetTextCallback(string text);
    }
}
