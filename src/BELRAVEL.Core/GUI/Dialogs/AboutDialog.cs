using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using Lannevia.Version;
using BELRAVEL.GUI.Controls;
using BELRAVEL.Security;
using Activator = BELRAVEL.Security.Activator;
using HelpProvider = BELRAVEL.GUI.Controls.HelpProvider;

namespace BELRAVEL.GUI.Dialogs
{
    public class AboutDialog : Form
    {
        // ReSharper disable UnusedField
        private Button buttonOK;
        private Label labelCopyright;
        private GroupBox groupBox3;
        private Label labelProductName;
        private Label labelVersion;
        private PictureBox pictureBox1;
        private GroupBox groupBox4;
        private Label labelUserName;
        private Label labelOrganisation;
        private Button buttonActivation;
        private Label labelLicenseNumber;
        private Label labelActivationStatus;
        private Label label3;
        private GroupBox groupBoxActivation;
        private GroupBox groupBoxCopyright;
        private Container components;
        /// <summary>
        /// Set when the external activation executable is started, and cleared in process_Exited or
        /// when starting fails; the buttons, OnClosing and buttonActivation_Click all check it.
        /// </summary>
        private Process activationProcess;
        private delegate void UpdateDataDelegate();
        private Label labelCurrentFeatureSet;
        private Label labelNotes;
        private Label labelBuild;
        private readonly HelpProvider helpProvider;
        // ReSharper restore UnusedField
        #region Constructors

        public AboutDialog()
        {
            InitializeComponent();
            var userName = Activator.UserName;
            var organisation = Activator.Organisation;
            // Null values from Activator become empty labels.
            labelUserName.Text = userName == null ? string.Empty : userName;
            labelOrganisation.Text = organisation == null ? string.Empty : organisation;
            labelProductName.Text = string.Format("{0}", Product.Name);
            labelVersion.Text = Product.VersionInfo;
            labelCopyright.Text = Product.Copyright;
            SetActivationStatusAndLicenseNumber();
            groupBoxCopyright.Width = Width + 2;
            groupBoxCopyright.Location = new Point(-1, groupBoxCopyright.Location.Y);
            // buttonOK sits inside groupBoxCopyright, so shifting it one pixel right keeps it at
            // the same place on the form after the box moved left.
            buttonOK.Location = new Point(buttonOK.Location.X + 1, buttonOK.Location.Y);
            Text = string.Format(ResourceString.Load(this, "About.Title"), Product.Name);
            labelBuild.Text = string.Format(ResourceString.Load(this, "About.Build"), 1289);

            helpProvider = new HelpProvider();
            helpProvider.SetShowHelp(this, true);
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Rebuilds the activation part of the dialog from Activator's current state; it is called
        /// from the constructor and again through UpdateData after every activation attempt.
        /// </summary>
        private void SetActivationStatusAndLicenseNumber()
        {
            // With an OEM key the activation button is hidden as well as disabled, and both the
            // license number and the key come from the OEM key instead of the installed one.
            var oemOnly = Activator.IsOEMActivationKey();
            if (oemOnly)
            {
                buttonActivation.Visible = false;
                buttonActivation.Enabled = false;
            }
            else
            {
                // The buttons stay disabled while an external activation process is running.
                buttonActivation.Enabled = activationProcess == null;
            }
            buttonOK.Enabled = activationProcess == null;
            labelLicenseNumber.Text = oemOnly ? Activator.GetOEMActivationKey().LicenseKey : Activator.GetInstalledLicenseKey();
            // Defaults are "not activated" in red; only a non-null key for an activated or
            // test-activated product replaces them.
            string activationStatus = ResourceString.Load(this, "Activation.ProductNotActivated");
            Color activationColour = Color.Red;
            if (Activator.IsActivated() || Activator.IsTestActivated())
            {
                ActivationKey key = oemOnly ? Activator.GetOEMActivationKey() : Activator.GetInstalledActivationKey();
                if (key != null)
                {
                    // A test activation skips the time-limit branch, reports unlimited use and
                    // then gets the test-key note appended.
                    if (key.IsLimited && !Activator.IsTestActivated())
                    {
                        int daysLeft = key.DaysLeft;
                        // A negative DaysLeft means the limited period is over, and the text keeps
                        // the default red. Example: with ValidDays 30 and DaysLeft 12, the enabled
                        // message is formatted with 30 and 12 in the normal window text colour.
                        if (daysLeft < 0)
                        {
                            activationStatus = string.Format(
                                ResourceString.Load(this, "Activation.ProductLimitedAndDisabled"), key.ValidDays);
                        }
                        else
                        {
                            activationStatus = string.Format(ResourceString.Load(this, "Activation.ProductLimitedAndEnabled"),
                                                             key.ValidDays, daysLeft);
                            activationColour = Color.FromKnownColor(KnownColor.WindowText);
                        }
                    }
                    else
                    {
                        activationStatus = ResourceString.Load(this, "Activation.ProductUnlimitedUse");
                        activationColour = Color.FromKnownColor(KnownColor.WindowText);
                    }
                    if (Activator.IsTestActivated())
                    {
                        activationStatus += string.Format(" ({0})",
                                                          ResourceString.Load(this, "Activation.ProductTestKeyInUse"));
                    }
                }
            }
            labelActivationStatus.Text = activationStatus;
            labelActivationStatus.ForeColor = activationColour;
            // The label is cleared first, so it stays empty when no feature set is active.
            labelCurrentFeatureSet.Text = string.Format(string.Empty);
            var activeFeatureSet = BELRAVEL.Features.FeaturesManager.Instance.ActiveFeatureSet;
            if (!String.IsNullOrEmpty(activeFeatureSet))
            {
                labelCurrentFeatureSet.Text = string.Format("{0}: {1}", ResourceString.Load(this, "Activation.ActivatedFeatures"),
                    activeFeatureSet);
            }
        }

        /// <summary>
        /// Cancels every close attempt while the activation process is running, including OK,
        /// Escape through CancelButton, and the window's close box.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (activationProcess != null)
            {
                e.Cancel = true;
            }
            else
            {
                base.OnClosing(e);
            }
        }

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
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (AboutDialog));
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxCopyright = new System.Windows.Forms.GroupBox();
            this.labelNotes = new System.Windows.Forms.Label();
            this.buttonActivation = new System.Windows.Forms.Button();
            this.labelProductName = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelBuild = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelLicenseNumber = new System.Windows.Forms.Label();
            this.labelOrganisation = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelActivationStatus = new System.Windows.Forms.Label();
            this.groupBoxActivation = new System.Windows.Forms.GroupBox();
            this.labelCurrentFeatureSet = new System.Windows.Forms.Label();
            this.groupBoxCopyright.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBoxActivation.SuspendLayout();
            this.SuspendLayout();
            this.buttonOK.AccessibleDescription = (string) null;
            this.buttonOK.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.buttonOK, "buttonOK");
            this.buttonOK.BackgroundImage = (Image) null;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = (System.Drawing.Font) null;
            this.buttonOK.Name = "buttonOK";
            this.groupBoxCopyright.AccessibleDescription = (string) null;
            this.groupBoxCopyright.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.groupBoxCopyright, "groupBoxCopyright");
            this.groupBoxCopyright.BackgroundImage = (Image) null;
            this.groupBoxCopyright.Controls.Add((Control) this.labelNotes);
            this.groupBoxCopyright.Controls.Add((Control) this.buttonOK);
            this.groupBoxCopyright.Font = (System.Drawing.Font) null;
            this.groupBoxCopyright.Name = "groupBoxCopyright";
            this.groupBoxCopyright.TabStop = false;
            this.labelNotes.AccessibleDescription = (string) null;
            this.labelNotes.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelNotes, "labelNotes");
            this.labelNotes.Name = "labelNotes";
            this.buttonActivation.AccessibleDescription = (string) null;
            this.buttonActivation.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.buttonActivation, "buttonActivation");
            this.buttonActivation.BackgroundImage = (Image) null;
            this.buttonActivation.Font = (System.Drawing.Font) null;
            this.buttonActivation.Name = "buttonActivation";
            this.buttonActivation.Click += new System.EventHandler(this.buttonActivation_Click);
            this.labelProductName.AccessibleDescription = (string) null;
            this.labelProductName.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelProductName, "labelProductName");
            this.labelProductName.Name = "labelProductName";
            this.labelCopyright.AccessibleDescription = (string) null;
            this.labelCopyright.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelCopyright, "labelCopyright");
            this.labelCopyright.Name = "labelCopyright";
            this.groupBox3.AccessibleDescription = (string) null;
            this.groupBox3.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.groupBox3, "groupBox3");
            this.groupBox3.BackColor = System.Drawing.Color.White;
            this.groupBox3.BackgroundImage = (Image) null;
            this.groupBox3.Controls.Add((Control) this.labelBuild);
            this.groupBox3.Controls.Add((Control) this.pictureBox1);
            this.groupBox3.Controls.Add((Control) this.labelVersion);
            this.groupBox3.Controls.Add((Control) this.labelProductName);
            this.groupBox3.Font = (System.Drawing.Font) null;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            this.labelBuild.AccessibleDescription = (string) null;
            this.labelBuild.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelBuild, "labelBuild");
            this.labelBuild.BackColor = System.Drawing.Color.Transparent;
            this.labelBuild.Font = (System.Drawing.Font) null;
            this.labelBuild.Name = "labelBuild";
            this.pictureBox1.AccessibleDescription = (string) null;
            this.pictureBox1.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackgroundImage = (Image) null;
            this.pictureBox1.Font = (System.Drawing.Font) null;
            this.pictureBox1.ImageLocation = (string) null;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.labelVersion.AccessibleDescription = (string) null;
            this.labelVersion.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            this.groupBox4.AccessibleDescription = (string) null;
            this.groupBox4.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.groupBox4, "groupBox4");
            this.groupBox4.BackgroundImage = (Image) null;
            this.groupBox4.Controls.Add((Control) this.label3);
            this.groupBox4.Controls.Add((Control) this.labelLicenseNumber);
            this.groupBox4.Controls.Add((Control) this.labelOrganisation);
            this.groupBox4.Controls.Add((Control) this.labelUserName);
            this.groupBox4.FlatStyle = FlatStyle.System;
            this.groupBox4.Font = (System.Drawing.Font) null;
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            this.label3.AccessibleDescription = (string) null;
            this.label3.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.label3, "label3");
            this.label3.Font = (System.Drawing.Font) null;
            this.label3.Name = "label3";
            this.labelLicenseNumber.AccessibleDescription = (string) null;
            this.labelLicenseNumber.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelLicenseNumber, "labelLicenseNumber");
            this.labelLicenseNumber.Name = "labelLicenseNumber";
            this.labelOrganisation.AccessibleDescription = (string) null;
            this.labelOrganisation.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelOrganisation, "labelOrganisation");
            this.labelOrganisation.Name = "labelOrganisation";
            this.labelUserName.AccessibleDescription = (string) null;
            this.labelUserName.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelUserName, "labelUserName");
            this.labelUserName.Name = "labelUserName";
            this.labelActivationStatus.AccessibleDescription = (string) null;
            this.labelActivationStatus.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelActivationStatus, "labelActivationStatus");
            this.labelActivationStatus.FlatStyle = FlatStyle.System;
            this.labelActivationStatus.Name = "labelActivationStatus";
            this.groupBoxActivation.AccessibleDescription = (string) null;
            this.groupBoxActivation.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.groupBoxActivation, "groupBoxActivation");
            this.groupBoxActivation.BackgroundImage = (Image) null;
            this.groupBoxActivation.Controls.Add((Control) this.labelCurrentFeatureSet);
            this.groupBoxActivation.Controls.Add((Control) this.labelActivationStatus);
            this.groupBoxActivation.Controls.Add((Control) this.buttonActivation);
            this.groupBoxActivation.FlatStyle = FlatStyle.System;
            this.groupBoxActivation.Font = (System.Drawing.Font) null;
            this.groupBoxActivation.Name = "groupBoxActivation";
            this.groupBoxActivation.TabStop = false;
            this.labelCurrentFeatureSet.AccessibleDescription = (string) null;
            this.labelCurrentFeatureSet.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this.labelCurrentFeatureSet, "labelCurrentFeatureSet");
            this.labelCurrentFeatureSet.Name = "labelCurrentFeatureSet";
            this.AcceptButton = (IButtonControl) this.buttonOK;
            this.AccessibleDescription = (string) null;
            this.AccessibleName = (string) null;
            componentResourceManager.ApplyResources((object) this, "$this");
            this.BackgroundImage = (Image) null;
            this.CancelButton = (IButtonControl) this.buttonOK;
            this.Controls.Add((Control) this.groupBoxActivation);
            this.Controls.Add((Control) this.groupBox4);
            this.Controls.Add((Control) this.groupBox3);
            this.Controls.Add((Control) this.groupBoxCopyright);
            this.Controls.Add((Control) this.labelCopyright);
            this.Font = (System.Drawing.Font) null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = (Icon) null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.ShowInTaskbar = false;
            this.groupBoxCopyright.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((ISupportInitialize) this.pictureBox1).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBoxActivation.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        [ExecutionAccess]
        private void buttonActivation_Click(object sender, EventArgs e)
        {
            // Ignores clicks while an external activation process is already running.
            if (activationProcess != null)
            {
                return;
            }

            // On major OS version 6 and above, activation runs as a separate executable from the
            // installation's bin folder. Older systems show ActivationDialog in this process after
            // an administrator check.
            if (IsVistaOrAbove)
            {
                string basePath =
                    Environment.ExpandEnvironmentVariables(Environment.ExpandNameInstallationDirectory);
                string relativeFilePath = @"bin\BELRAVEL.Activation.Dialog.exe";
                string activationDialogPath = Path.Combine(basePath, relativeFilePath);
                activationProcess = new Process();
                ProcessStartInfo processStartInfo = new ProcessStartInfo(activationDialogPath);
                activationProcess.StartInfo = processStartInfo;
                activationProcess.Exited += process_Exited;
                // EnableRaisingEvents must be true for Exited to fire at all.
                activationProcess.EnableRaisingEvents = true;
                try
                {
                    activationProcess.Start();
                    buttonActivation.Enabled = false;
                    buttonOK.Enabled = false;
                }
                catch
                {
                    // If Start throws, the handler is detached and the state is reset so the
                    // buttons and closing work again; the exception itself is discarded.
                    activationProcess.Exited -= process_Exited;
                    activationProcess = null;
                    buttonActivation.Enabled = true;
                    buttonOK.Enabled = true;
                }
            }
            else
            {
                //alert if not adminstrator
                WindowsPrincipal currentPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                // Non-administrators get an error message and no activation dialog.
                if (!currentPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    MessageBox.Show(this, ResourceString.Load(this, "NoAdministrator"), Product.Name, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }
                
                ActivationDialog activationDialog = new ActivationDialog();
                activationDialog.StartPosition = FormStartPosition.CenterScreen;
                activationDialog.ShowDialog(this);
                // Refreshes the display after the modal dialog closes, whatever it changed.
                UpdateData(); //refresh with any changes
            }
        }

        /// <summary>
        /// Runs when the activation process exits. It clears activationProcess before refreshing,
        /// so SetActivationStatusAndLicenseNumber re-enables the buttons and OnClosing lets the
        /// dialog close again.
        /// </summary>
        private void process_Exited(object sender, EventArgs e)
        {
            activationProcess.Exited -= process_Exited;
            activationProcess = null;
            // Exited is normally raised on a thread-pool thread, so the refresh is marshalled to
            // the UI thread with Invoke when needed.
            if (InvokeRequired)
            {
                Invoke(new UpdateDataDelegate(UpdateData));
            }
            else
            {
                UpdateData();
            }
        }

        private void UpdateData()
        {
            // Activation state is reloaded before the labels are rebuilt, so the new status and
            // feature set appear.
            Activator.RefreshActiveFeautures();
            SetActivationStatusAndLicenseNumber();
        }
        #endregion

        #region Public Members
        private bool IsVistaOrAbove
        {
            // True when the major version exceeds 5, e.g. 6.0 or 10.0, and false for 5.1.
            get { return System.Environment.OSVersion.Version.Major > 5; }
        }
        #endregion
    }
}
