/*
 * A Windows Forms dialog that shows a LinkConfigurationControl with OK and Cancel buttons. OK
 * closes the dialog with DialogResult.OK only when the control's configuration check passes. A
 * failed check shows the error and leaves the dialog open. Cancel closes it through the button's
 * own DialogResult. The dialog's font follows the system icon-title font and is updated on window
 * preference changes until the form closes.
 */
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using Microsoft.Win32;
using DalmeVia.Common;
using System;
using System.Windows.Forms;

namespace Lorvidex.Data {
    public class SapLoginDialog : Form {
        private System.ComponentModel.IContainer components;
        private Button btnOK;
        private Button btnCancel;

        public SapLoginDialog() {
            InitializeComponent();
            Font = System.Drawing.SystemFonts.IconTitleFont;
            // SystemEvents is static and holds this handler, so the handler is removed on
            // FormClosing to release the form.
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            FormClosing += SapLoginDialog_FormClosing;
        }

        void SapLoginDialog_FormClosing(object sender, FormClosingEventArgs e) {
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }

        void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e) {
            // Only a Window-category change re-reads the icon-title font. Other preference changes
            // leave the font as it is.
            if (e.Category == UserPreferenceCategory.Window) {
                Font = System.Drawing.SystemFonts.IconTitleFont;
            }
        }

        public LinkConfigurationControl Control { get; private set; }

        private void btnOK_Click(object sender, EventArgs e) {
            try {
                // Moving focus to the button makes the configuration control lose focus before the
                // check, which commits its pending input.
                this.btnOK.Focus();
                // A failed check throws. The dialog then stays open and shows the message, and no
                // DialogResult is set.
                Control.CheckLinkConfiguration();
                Hide();
                // If the dialog was opened with ShowDialog, assigning DialogResult closes it and
                // returns OK to the caller.
                DialogResult = DialogResult.OK;
            } catch(Exception ex) {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.LoginFailed + System.Environment.NewLine + 
                    ex.Message, Properties.Resources.SAPLogin, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, sizes and positions come from the form's resources under the keys passed to
        /// ApplyResources, so a renamed key needs a matching resource entry.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SapLoginDialog));
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.Control = new LinkConfigurationControl();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // validationLinkConfigurationControl1
            // 
            resources.ApplyResources(this.Control, "validationLinkConfigurationControl1");
            ((System.Windows.Forms.Control)this.Control).Name = "validationLinkConfigurationControl1";
            // 
            // SapLoginDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.Control);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Name = "SapLoginDialog";
            this.ResumeLayout(false);
        }
    }
}
