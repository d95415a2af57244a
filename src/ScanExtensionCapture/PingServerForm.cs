/*
 * Shows a modal wait dialog while a connection pings its server, and closes itself once the
 * connection reports a result. The constructor registers the form as a receiver on OccConnection,
 * the Shown handler starts the ping, and the connection calls Notify, which moves to the form's
 * thread to update labels and buttons. Connected closes with OK; Unreachable shows a failure
 * message and, with AutoClose set, also closes with OK. Registration is removed both on closing
 * and on dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.Diagnostics;

namespace Nordaza.Scan.Extension.Capture
{
    internal class PingServerForm : System.Windows.Forms.Form, INotifyOnThreadEnd
    {
        /// <summary>
        /// Wraps UpdateConnectionState so that Notify can pass it to Invoke.
        /// </summary>
        private delegate void OnThreadEnd();

        // Construction

        public PingServerForm(OccConnection connection)
        {
            m_Connection = connection;
            InitializeComponent();

            // Append server name
            labelWaiting.Text += " " + connection.Server;
            labelServerNotAvailable.Text = labelServerNotAvailable.Text + connection.Server;

            // Bound after InitializeComponent, which sets the view's Connection to null.
            connectionStateView.Connection = connection;

            // Register to receive notifications about changes of the connection state
            OccConnection.AddReceiver(this);
        }

        // Properties

        /// <summary>
        /// Get or set whether the form should be closed automatically after the server is shown as not available
        /// </summary>
        public bool AutoClose
        {
            get { return m_AutoClose; }
            set { m_AutoClose = value; }
        }

        // Public methods

        public bool ProfileFound(string profile)
        {
            if (m_Connection.Profiles == null)
                return false;

            foreach (string p in m_Connection.Profiles)
            {
                // The match ignores case, so "Main" equals "MAIN"; the first match returns true.
                if (string.Compare(p, profile, true) == 0)
                    return true;
            }

            return false;
        }

        // Notification received from the connection
        public void Notify()
        {
            // Invoke runs the update on the form's thread and blocks the notifying thread until it
            // finishes.
            Invoke(new OnThreadEnd(UpdateConnectionState));
        }

        private void UpdateConnectionState()
        {
            OccConnection.EState state = m_Connection.State;

            // Any other state leaves the dialog unchanged until the next notification.
            switch (state)
            {
                case OccConnection.EState.Unreachable:
                    labelWaiting.Visible = false;
                    labelServerNotAvailable.Visible = true;
                    buttonCancel.Visible = false;
                    buttonClose.Visible = true;

                    if (m_AutoClose)
                    {
                        // With AutoClose set, the caller gets OK for an unreachable server too,
                        // the same result as for Connected.
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    break;

                case OccConnection.EState.Connected:    // server is available and has a valid profile
                    DialogResult = DialogResult.OK;
                    Close();
                    break;
            }
        }

        // Event handlers

        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void PingServerForm_Shown(object sender, System.EventArgs e)
        {
            // Pinging on Shown rather than in the constructor means notifications arrive only
            // after the form's window exists.
            m_Connection.Ping();
        }

        private void PingServerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops later Notify calls from invoking into a closing form.
            OccConnection.RemoveReceiver(this);
        }

        // Microsoft

        protected override void Dispose( bool disposing )
        {
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            if( disposing ) {
                OccConnection.RemoveReceiver(this);
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Both buttonCancel and buttonClose return Cancel, and CancelButton makes Escape trigger
        /// buttonCancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PingServerForm));
            this.labelWaiting = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelServerNotAvailable = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.connectionStateView = new ConnectionStateView();
            this.SuspendLayout();
            //
            // labelWaiting
            //
            resources.ApplyResources(this.labelWaiting, "labelWaiting");
            this.labelWaiting.Name = "labelWaiting";
            //
            // buttonCancel
            //
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            //
            // labelServerNotAvailable
            //
            resources.ApplyResources(this.labelServerNotAvailable, "labelServerNotAvailable");
            this.labelServerNotAvailable.Name = "labelServerNotAvailable";
            //
            // buttonClose
            //
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            //
            // connectionStateView
            //
            resources.ApplyResources(this.connectionStateView, "connectionStateView");
            this.connectionStateView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.connectionStateView.Connection = null;
            this.connectionStateView.MaximumSize = new System.Drawing.Size(56, 56);
            this.connectionStateView.MinimumSize = new System.Drawing.Size(56, 56);
            this.connectionStateView.Name = "connectionStateView";
            this.connectionStateView.TabStop = false;
            //
            // PingServerForm
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.connectionStateView);
            this.Controls.Add(this.labelServerNotAvailable);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelWaiting);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PingServerForm";
            this.Shown += new System.EventHandler(this.PingServerForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PingServerForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        // Data

        private OccConnection m_Connection;
        /// <summary>
        /// Read only in the Unreachable branch.
        /// </summary>
        private bool m_AutoClose;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelWaiting;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelServerNotAvailable;
        private ConnectionStateView connectionStateView;
        private System.Windows.Forms.Button buttonClose;
    }
}
