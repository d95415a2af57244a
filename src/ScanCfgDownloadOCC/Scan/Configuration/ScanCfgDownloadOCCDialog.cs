/*
 * Shows a dialog for choosing which server configuration profile to download. The caller passes in
 * the server URI, the profiles, and flags for storing the choice, verbosity and forced download.
 * On Load, the profile names are sorted into the list box, the first is selected, and the
 * registry's temporary profile name is selected instead if it matches. OK, or a double-click on a
 * name, downloads the selected profile through ConfigurationManagement, reports the result, and
 * always ends by closing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using DrabeTix.Link.EC;
using Scan.Configuration.Properties;

namespace Scan.Configuration
{
    public class ScanCfgDownloadOCCDialog : Form
    {
        IProfileInfo[] profileInfos;
        string serverUri;
        bool verbose;
        bool forceDownload;
        /// <summary>
        /// When the constructor sets this to false, cbDefaultConfig is hidden.
        /// </summary>
        Boolean profileEnableStore = true;

        private IContainer components;
        private Label lblAvailableConfigs;
        private ListBox lbConfigurations;
        private Label lblCurrentUser;
        private CheckBox cbDefaultConfig;
        private Label lblUser;
        private Button btnOk;
        private Button btnCancel;
        private Label lblConfigurationServer;
        private Label lblCaptureCenterServer;
        private TableLayoutPanel tableLayoutPanel1;

        private
        ScanCfgDownloadOCCDialog()
        {
        }

        public
        ScanCfgDownloadOCCDialog(string _serverUri, IProfileInfo[] _profileInfos, Boolean _profileEnableStore, Boolean _verbose, Boolean _forceDownload)
        {
            InitializeComponent();
            // InitializeComponent runs before this try, so its failures reach the caller. Failures
            // in here are only traced, and the dialog is still built, possibly without its icon.
            try
            {
                profileInfos = _profileInfos;
                serverUri = _serverUri;
                profileEnableStore = _profileEnableStore;
                verbose = _verbose;
                forceDownload = _forceDownload;

                if (!profileEnableStore)
                {
                    cbDefaultConfig.Visible = false;
                }
                // A missing resource gives null, and the form keeps its default icon.
                System.IO.Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Scan.Configuration.application.ico");
                if (iconStream != null)
                {
                    Icon icon = new Icon(iconStream);
                    if (icon != null)
                    {
                        this.Icon = icon;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message, "2.LOGSEV");
            }
        }

        void
        ScanCfgDownloadOCCDialog_Load(Object sender, EventArgs e)
        {
            // The cursor in use is saved here and restored in finally, whether loading succeeds or
            // fails.
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                lblUser.Text = Environment.UserName;

                // Get the OCC server address from the registry
                OCCRegistrySettings OCCRegSetting = new OCCRegistrySettings(Registry.RegistryAccessLevel.ALL_USERS_ONLY);
                lblConfigurationServer.Text = OCCRegSetting.OCCServerName;
                // Array.Sort reorders the caller's own array in place. A null array throws, which
                // the catch below turns into closing the dialog.
                Array.Sort(profileInfos, (IComparer<IProfileInfo>)new ProfileNameSort());

                foreach (IProfileInfo profileInfo in profileInfos)
                {
                    lbConfigurations.Items.Add(profileInfo.ProfileName);
                }
                // Selecting the first entry means OK has something to download unless the list is
                // empty.
                if (this.lbConfigurations.Items.Count > 0)
                {
                    lbConfigurations.SetSelected(0, true);
                }
               
                // Only an exact, case-sensitive name match replaces the default selection. With no
                // match, the first sorted entry stays selected.
                string selectedProfile = OCCRegistrySettings.ProfileTempName;
                if (!string.IsNullOrEmpty(selectedProfile))
                {
                    foreach (object item in lbConfigurations.Items)
                    {
                        if (item.ToString() == selectedProfile)
                        {
                            lbConfigurations.SelectedItem = item;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
                // Closing here means a dialog that failed to load is never left open half-filled.
                Close();
            }
            finally
            {
                Cursor.Current = cur;
            }
        }

        void
        btnOk_Click(Object sender, EventArgs e)
        {
            // This check runs before the selection check, so a missing server is logged at
            // severity 2. A missing selection, checked next, is logged at severity 4.
            if (String.IsNullOrEmpty(serverUri))
            {
                Trace.WriteLine("Configuration download is not possible, server connection is not initialized.", "2.LOGSEV");
                Close();
                return;
            }
            if (lbConfigurations.SelectedItem == null)
            {
                Trace.WriteLine("Configuration download is skipped, because no configuration is selected.", "4.LOGSEV");
                Close();
                return;
            }

            String profile = lbConfigurations.SelectedItem.ToString();
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // A false return always shows an error box. A true return shows a success box only
                // when verbose is set.
                if (ConfigurationManagement.DownloadConfiguration(serverUri, profile, verbose, forceDownload))
                {
                    // Note: Do not save the current selection, if the checkbox is unchecked in order to allow quick update
                    // with automatically checking for modified configurations on next startup.
                    if (cbDefaultConfig.Checked)
                    {
                        // This is written only after a successful download, so a failed download
                        // never becomes the stored choice.
                        OCCRegistrySettings.ProfileAutoSelect = lbConfigurations.SelectedItem.ToString();
                    }
                    if (verbose)
                    {
                         ConfigurationManagement.ShowSuccessMessageBox(Properties.Resources.EnterpriseScanConfigurationDownload, profile);
                    }
                }
                else
                {
                    ConfigurationManagement.ShowErrorMessageBox(Properties.Resources.EnterpriseScanConfigurationDownload, profile);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
                // Exceptions from the download are shown to the user as well as traced.
                MessageBox.Show(string.Format(Properties.Resources.DownloadOfConfigurationFailedInfo0, ex.Message), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = cur;
                // Close sits in finally, so the dialog closes after every download attempt,
                // whether it succeeded, failed or threw.
                Close();
            }
        }

        void
        btnCancel_Click(Object sender, EventArgs e)
        {
            Close();
        }

        void
        lbConfigurations_DoubleClick(Object sender, EventArgs e)
        {
            // A double-click follows exactly the OK path, including its early closes when there is
            // no server or no selection.
            btnOk_Click(sender, e);
        }

        protected override void
        Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this null check matters.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and text come from the form's resources. AcceptButton and CancelButton make Enter
        /// and Escape act like OK and Cancel. TopMost keeps the dialog above other windows.
        /// </summary>
        private void
        InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScanCfgDownloadOCCDialog));
            lblAvailableConfigs = new Label();
            lbConfigurations = new ListBox();
            lblCurrentUser = new Label();
            cbDefaultConfig = new CheckBox();
            lblUser = new Label();
            btnOk = new Button();
            btnCancel = new Button();
            lblConfigurationServer = new Label();
            lblCaptureCenterServer = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // lblAvailableConfigs
            //
            resources.ApplyResources(lblAvailableConfigs, "lblAvailableConfigs");
            lblAvailableConfigs.Name = "lblAvailableConfigs";
            //
            // lbConfigurations
            //
            resources.ApplyResources(lbConfigurations, "lbConfigurations");
            lbConfigurations.FormattingEnabled = true;
            lbConfigurations.Name = "lbConfigurations";
            lbConfigurations.DoubleClick += new EventHandler(lbConfigurations_DoubleClick);
            //
            // lblCurrentUser
            //
            resources.ApplyResources(lblCurrentUser, "lblCurrentUser");
            lblCurrentUser.Name = "lblCurrentUser";
            //
            // cbDefaultConfig
            //
            resources.ApplyResources(cbDefaultConfig, "cbDefaultConfig");
            cbDefaultConfig.Name = "cbDefaultConfig";
            cbDefaultConfig.UseVisualStyleBackColor = true;
            //
            // lblUser
            //
            lblUser.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(lblUser, "lblUser");
            lblUser.Name = "lblUser";
            //
            // btnOk
            //
            resources.ApplyResources(btnOk, "btnOk");
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Name = "btnOk";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new EventHandler(btnOk_Click);
            //
            // btnCancel
            //
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            //
            // lblConfigurationServer
            //
            lblConfigurationServer.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(lblConfigurationServer, "lblConfigurationServer");
            lblConfigurationServer.Name = "lblConfigurationServer";
            //
            // lblCaptureCenterServer
            //
            resources.ApplyResources(lblCaptureCenterServer, "lblCaptureCenterServer");
            lblCaptureCenterServer.Name = "lblCaptureCenterServer";
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(lblCaptureCenterServer, 0, 0);
            tableLayoutPanel1.Controls.Add(lblUser, 1, 1);
            tableLayoutPanel1.Controls.Add(lblConfigurationServer, 1, 0);
            tableLayoutPanel1.Controls.Add(lblCurrentUser, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // ScanCfgDownloadOCCDialog
            //
            AcceptButton = btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            this.Controls.Add(tableLayoutPanel1);
            this.Controls.Add(cbDefaultConfig);
            this.Controls.Add(lbConfigurations);
            this.Controls.Add(lblAvailableConfigs);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnOk);
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "ScanCfgDownloadOCCDialog";
            SizeGripStyle = SizeGripStyle.Show;
            TopMost = true;
            Load += new EventHandler(ScanCfgDownloadOCCDialog_Load);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
