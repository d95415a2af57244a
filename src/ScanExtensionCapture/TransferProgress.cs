namespace Nordaza.Scan.Extension.Capture
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using DrabeTix.Link.EC;
    using Properties;

    /// <summary>
    /// The progress dialog of one transfer to the capture server. It runs on a thread of its own,
    /// so it stays responsive while the export thread sends the batch and asks it for a cancel.
    /// </summary>
    internal class TransferProgress : IDisposable
    {
        private readonly long m_TotalBytes;
        private TransferProgressDialog m_Dialog;
        private Thread m_Thread;

        public TransferProgress(long totalBytes)
        {
            m_TotalBytes = totalBytes;
        }

        /// <summary>Shows the dialog; the event is set once it is on screen.</summary>
        public AutoResetEvent On()
        {
            AutoResetEvent shown = new AutoResetEvent(false);
            m_Dialog = new TransferProgressDialog(m_TotalBytes);
            m_Dialog.Shown += delegate { shown.Set(); };
            m_Thread = new Thread(() => Application.Run(m_Dialog));
            m_Thread.SetApartmentState(ApartmentState.STA);
            m_Thread.IsBackground = true;
            m_Thread.Start();
            return shown;
        }

        public TransferProgressDialog GetDialog()
        {
            return m_Dialog;
        }

        public void SetControlBatchName(TransferProgressDialog dialog, string batchName)
        {
            if (dialog != null && dialog.IsHandleCreated)
                dialog.Invoke((MethodInvoker)delegate { dialog.Text = batchName; });
        }

        public void SetControlProgressData(TransferProgressDialog dialog, IDataPoolTransferProgress progress)
        {
            if (dialog != null && dialog.IsHandleCreated)
                dialog.Invoke((MethodInvoker)delegate { dialog.ShowProgress(progress); });
        }

        /// <summary>Closes the dialog and ends its thread.</summary>
        public void Off()
        {
            if (m_Dialog != null && m_Dialog.IsHandleCreated)
                m_Dialog.Invoke((MethodInvoker)m_Dialog.Close);
            if (m_Thread != null)
                m_Thread.Join(5000);
        }

        public void Dispose()
        {
            if (m_Dialog != null)
                m_Dialog.Dispose();
            m_Dialog = null;
        }
    }

    /// <summary>What is being sent (document data, then the images), a progress bar and Cancel.</summary>
    internal class TransferProgressDialog : Form
    {
        private readonly long m_TotalBytes;
        private readonly Label m_Label = new Label();
        private readonly ProgressBar m_ProgressBar = new ProgressBar();
        private readonly Button m_Cancel = new Button();
        private volatile bool m_CancelTransfer;

        public TransferProgressDialog(long totalBytes)
        {
            m_TotalBytes = Math.Max(1, totalBytes);
            ClientSize = new Size(360, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            m_Label.SetBounds(12, 12, 336, 20);
            m_Label.Text = Resources.TransferringData;
            m_ProgressBar.SetBounds(12, 38, 336, 20);
            m_Cancel.SetBounds(273, 72, 75, 25);
            m_Cancel.Text = "Cancel";
            m_Cancel.Click += delegate { m_CancelTransfer = true; m_Cancel.Enabled = false; };
            Controls.AddRange(new Control[] { m_Label, m_ProgressBar, m_Cancel });
        }

        /// <summary>Set once the user asked to stop the transfer.</summary>
        public bool CancelTransfer
        {
            get { return m_CancelTransfer; }
        }

        internal void ShowProgress(IDataPoolTransferProgress progress)
        {
            m_Label.Text = progress.CurrentResources == 0 ? Resources.TransferringData
                : String.Format(Resources.TransferringPages, progress.CurrentResources, progress.TotalResources);
            m_ProgressBar.Value = (int)Math.Min(100, progress.CurrentResourceBytes * 100 / m_TotalBytes);
        }
    }
}
