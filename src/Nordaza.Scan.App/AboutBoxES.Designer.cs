namespace Nordaza.Scan.App
{
    partial class AboutBoxES
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBoxTop;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ToolTip tooltipVersion;
        private System.Windows.Forms.TextBox textBoxVersion;
        private System.Windows.Forms.LinkLabel contactKCLink;
        private System.Windows.Forms.LinkLabel contactOTLink;
        private System.Windows.Forms.Label contactKCLabel;
        private System.Windows.Forms.Label contactOTLabel;
        private System.Windows.Forms.Label contactInfoLabel;
        private System.Windows.Forms.Label contactPhoneLabel;
        private System.Windows.Forms.LinkLabel contactSupportLink;
        private System.Windows.Forms.LinkLabel contactEmailLink;
        private System.Windows.Forms.Label contactSupportLabel;
        private System.Windows.Forms.Label contactEmailLabel;
        private System.Windows.Forms.LinkLabel contactUpdatesLink;
        private System.Windows.Forms.Label contactUpdatesLabel;
        private System.Windows.Forms.TextBox aboutCopyrightText;
        private System.Windows.Forms.Label aboutDisclaimerLabel;
        private System.Windows.Forms.TextBox aboutWarningText;
        private System.Windows.Forms.TextBox additionalInfoText;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBoxES));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.aboutWarningText = new System.Windows.Forms.TextBox();
            this.aboutCopyrightText = new System.Windows.Forms.TextBox();
            this.aboutDisclaimerLabel = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.additionalInfoText = new System.Windows.Forms.TextBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.contactPhoneLabel = new System.Windows.Forms.Label();
            this.contactUpdatesLink = new System.Windows.Forms.LinkLabel();
            this.contactSupportLink = new System.Windows.Forms.LinkLabel();
            this.contactEmailLink = new System.Windows.Forms.LinkLabel();
            this.contactKCLink = new System.Windows.Forms.LinkLabel();
            this.contactOTLink = new System.Windows.Forms.LinkLabel();
            this.contactInfoLabel = new System.Windows.Forms.Label();
            this.contactUpdatesLabel = new System.Windows.Forms.Label();
            this.contactSupportLabel = new System.Windows.Forms.Label();
            this.contactEmailLabel = new System.Windows.Forms.Label();
            this.contactKCLabel = new System.Windows.Forms.Label();
            this.contactOTLabel = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.pictureBoxTop = new System.Windows.Forms.PictureBox();
            this.tooltipVersion = new System.Windows.Forms.ToolTip(this.components);
            this.textBoxVersion = new System.Windows.Forms.TextBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTop)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.White;
            this.tabPage1.BackgroundImage = global::Nordaza.Scan.App.Properties.Resources.about_bottom_desktop_b8;
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Controls.Add(this.aboutWarningText);
            this.tabPage1.Controls.Add(this.aboutCopyrightText);
            this.tabPage1.Controls.Add(this.aboutDisclaimerLabel);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // aboutWarningText
            // 
            resources.ApplyResources(this.aboutWarningText, "aboutWarningText");
            this.aboutWarningText.BackColor = System.Drawing.Color.White;
            this.aboutWarningText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.aboutWarningText.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.aboutWarningText.ForeColor = System.Drawing.SystemColors.WindowText;
            this.aboutWarningText.Name = "aboutWarningText";
            this.aboutWarningText.ReadOnly = true;
            this.aboutWarningText.TabStop = false;
            // 
            // aboutCopyrightText
            // 
            resources.ApplyResources(this.aboutCopyrightText, "aboutCopyrightText");
            this.aboutCopyrightText.BackColor = System.Drawing.Color.White;
            this.aboutCopyrightText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.aboutCopyrightText.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.aboutCopyrightText.ForeColor = System.Drawing.SystemColors.WindowText;
            this.aboutCopyrightText.Name = "aboutCopyrightText";
            this.aboutCopyrightText.ReadOnly = true;
            this.aboutCopyrightText.TabStop = false;
            // 
            // aboutDisclaimerLabel
            // 
            resources.ApplyResources(this.aboutDisclaimerLabel, "aboutDisclaimerLabel");
            this.aboutDisclaimerLabel.Name = "aboutDisclaimerLabel";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.White;
            this.tabPage2.Controls.Add(this.additionalInfoText);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            // 
            // additionalInfoText
            // 
            resources.ApplyResources(this.additionalInfoText, "additionalInfoText");
            this.additionalInfoText.BackColor = System.Drawing.Color.White;
            this.additionalInfoText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.additionalInfoText.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.additionalInfoText.ForeColor = System.Drawing.SystemColors.WindowText;
            this.additionalInfoText.Name = "additionalInfoText";
            this.additionalInfoText.ReadOnly = true;
            this.additionalInfoText.TabStop = false;
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.White;
            this.tabPage3.Controls.Add(this.contactPhoneLabel);
            this.tabPage3.Controls.Add(this.contactUpdatesLink);
            this.tabPage3.Controls.Add(this.contactSupportLink);
            this.tabPage3.Controls.Add(this.contactEmailLink);
            this.tabPage3.Controls.Add(this.contactKCLink);
            this.tabPage3.Controls.Add(this.contactOTLink);
            this.tabPage3.Controls.Add(this.contactInfoLabel);
            this.tabPage3.Controls.Add(this.contactUpdatesLabel);
            this.tabPage3.Controls.Add(this.contactSupportLabel);
            this.tabPage3.Controls.Add(this.contactEmailLabel);
            this.tabPage3.Controls.Add(this.contactKCLabel);
            this.tabPage3.Controls.Add(this.contactOTLabel);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            // 
            // contactPhoneLabel
            // 
            resources.ApplyResources(this.contactPhoneLabel, "contactPhoneLabel");
            this.contactPhoneLabel.Name = "contactPhoneLabel";
            // 
            // contactUpdatesLink
            // 
            resources.ApplyResources(this.contactUpdatesLink, "contactUpdatesLink");
            this.contactUpdatesLink.Name = "contactUpdatesLink";
            this.contactUpdatesLink.TabStop = true;
            this.contactUpdatesLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.contact_LinkClicked);
            // 
            // contactSupportLink
            // 
            resources.ApplyResources(this.contactSupportLink, "contactSupportLink");
            this.contactSupportLink.Name = "contactSupportLink";
            this.contactSupportLink.TabStop = true;
            this.contactSupportLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.contact_LinkClicked);
            // 
            // contactEmailLink
            // 
            resources.ApplyResources(this.contactEmailLink, "contactEmailLink");
            this.contactEmailLink.Name = "contactEmailLink";
            this.contactEmailLink.TabStop = true;
            this.contactEmailLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.contact_LinkClicked);
            // 
            // contactKCLink
            // 
            resources.ApplyResources(this.contactKCLink, "contactKCLink");
            this.contactKCLink.Name = "contactKCLink";
            this.contactKCLink.TabStop = true;
            this.contactKCLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.contact_LinkClicked);
            // 
            // contactOTLink
            // 
            resources.ApplyResources(this.contactOTLink, "contactOTLink");
            this.contactOTLink.Name = "contactOTLink";
            this.contactOTLink.TabStop = true;
            this.contactOTLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.contact_LinkClicked);
            // 
            // contactInfoLabel
            // 
            resources.ApplyResources(this.contactInfoLabel, "contactInfoLabel");
            this.contactInfoLabel.Name = "contactInfoLabel";
            // 
            // contactUpdatesLabel
            // 
            resources.ApplyResources(this.contactUpdatesLabel, "contactUpdatesLabel");
            this.contactUpdatesLabel.Name = "contactUpdatesLabel";
            // 
            // contactSupportLabel
            // 
            resources.ApplyResources(this.contactSupportLabel, "contactSupportLabel");
            this.contactSupportLabel.Name = "contactSupportLabel";
            // 
            // contactEmailLabel
            // 
            resources.ApplyResources(this.contactEmailLabel, "contactEmailLabel");
            this.contactEmailLabel.Name = "contactEmailLabel";
            // 
            // contactKCLabel
            // 
            resources.ApplyResources(this.contactKCLabel, "contactKCLabel");
            this.contactKCLabel.Name = "contactKCLabel";
            // 
            // contactOTLabel
            // 
            resources.ApplyResources(this.contactOTLabel, "contactOTLabel");
            this.contactOTLabel.Name = "contactOTLabel";
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // pictureBoxTop
            // 
            this.pictureBoxTop.BackgroundImage = global::Nordaza.Scan.App.Properties.Resources.about_hdr_enterprise_scan_b24;
            resources.ApplyResources(this.pictureBoxTop, "pictureBoxTop");
            this.pictureBoxTop.Name = "pictureBoxTop";
            this.pictureBoxTop.TabStop = false;
            // 
            // textBoxVersion
            // 
            this.textBoxVersion.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxVersion.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.textBoxVersion, "textBoxVersion");
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.ReadOnly = true;
            this.tooltipVersion.SetToolTip(this.textBoxVersion, resources.GetString("textBoxVersion.ToolTip"));
            this.textBoxVersion.Click += new System.EventHandler(this.OnVersionClick);
            // 
            // AboutBoxES
            // 
            this.AcceptButton = this.buttonClose;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.buttonClose;
            this.Controls.Add(this.textBoxVersion);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pictureBoxTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBoxES";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.AboutBoxES_KeyPress);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTop)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
