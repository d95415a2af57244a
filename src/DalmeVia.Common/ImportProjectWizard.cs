/*
 * Runs a Windows Forms wizard that connects to SAP, lists the stored applications and imports the
 * chosen one. Leaving the connection page fetches the list through SapConfigurationHelper, drops
 * Release entries and sorts the rest by name with AIComparer. Leaving the selection page skips the
 * already-exists page when no local project has that name. Reaching the last page runs the import
 * synchronously and records the name in ImportedProjectName. The connection control is built in
 * the Load handler, so the page handlers rely on Load having run first, and progress reports from
 * ProjectManager move the bar.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Design.Common;
using DrabeTix.Runtime.Link.Connectors.SAP;
using DalmeVia.Common.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using DrabeTix.Runtime.Link;

namespace DalmeVia.Common
{
    /// <summary>
    /// Orders applications by ApplicationName ignoring case, so "abc" and "ABC" compare as equal;
    /// used to sort the selection list.
    /// </summary>
    public class AIComparer : IComparer<ApplicationInfoSAP>
    {
        public int Compare(ApplicationInfoSAP pm1, ApplicationInfoSAP pm2)
        {
            return string.Compare(pm1.ApplicationName, pm2.ApplicationName, true);
        }       
    }

    public class ImportProjectWizard : Form
    {
        /// <summary>
        /// Not created by the designer code; the Load handler builds it, so it is null until the
        /// form has loaded.
        /// </summary>
        private LinkConfigurationControl linkConfigurationControl;
        private IContainer components;
        private DrabeTix.Ide.WizardControl.Wizard wizard1;
        private DrabeTix.Ide.WizardControl.WizardPage wzPageImport;
        private DrabeTix.Ide.WizardControl.WizardPage wzPageDummy;
        private Label lblGenerationStatus;
        /// <summary>
        /// Items are ApplicationInfoSAP objects, and the page handlers cast SelectedItem back to
        /// that type.
        /// </summary>
        private ListBox lbVersions;
        private DrabeTix.Ide.WizardControl.WizardPage wzPageSummary;
        private DrabeTix.Ide.WizardControl.WizardPage wzPageSapConnection;
        private ITrace trace = TraceManager.GetTracer(typeof(ImportProjectWizard));
        private Panel pnlSapConnection;
        private Label label1;
        private ProgressBar progressBar1;
        private DrabeTix.Ide.WizardControl.WizardPage wzPageAppCheck;
        private Label label2;

        public ImportProjectWizard()
        {
            this.Font = SystemFonts.IconTitleFont;
            // SystemEvents.UserPreferenceChanged is static, so the handler is removed again in
            // FormClosing; while attached, the static event holds a reference to the form.
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            this.FormClosing += ImportProjectWizard_FormClosing;
            
            InitializeComponent();

            // Replaces the designer titles of four pages with localized resources; the
            // already-exists page keeps its designer title.
            SetPageTitle(wzPageImport, Resources.SelectVersion);
            SetPageTitle(wzPageSapConnection, Resources.SAPConnection);
            SetPageTitle(wzPageDummy, Resources.ImportingProfile);
            SetPageTitle(wzPageSummary, Resources.Ready);
            ProjectManager.Instance.progress += Instance_progress;
            this.Text = Resources.ImportProfile;
            this.AccessibleDescription = Resources.ImportProfile;
        }

        /// <summary>
        /// Adds each reported step to the bar and wraps to 0 instead of passing 100: at 95, a step
        /// of 10 gives 0, while a step of 5 gives 100.
        /// </summary>
        private void Instance_progress(object sender, int e)
        {
            if (progressBar1.Value + e > 100)
                progressBar1.Value = 0;
            else
                progressBar1.Value = progressBar1.Value + e;
        }

        private void SetPageTitle(DrabeTix.Ide.WizardControl.WizardPage page, string title)
        {
            page.Title = title;
            page.AccessibleDescription = title;
        }

        private void ImportProjectWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }

        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (e.Category == UserPreferenceCategory.Window)
            {
                this.Font = SystemFonts.IconTitleFont;
            }
        }

        /// <summary>
        /// Null while an import runs and after a failed one; set to the application name only when
        /// ImportFromSap returns without throwing.
        /// </summary>
        public string ImportedProjectName { get; set; }

        private void import(ApplicationInfoSAP info)
        {
            try
            {
                ImportedProjectName = null;
                // Lets pending messages run so the progress bar and page repaint before the
                // blocking import call.
                Application.DoEvents();
                SapConfigurationHelper sch = new SapConfigurationHelper();


                sch.ImportFromSap(linkConfigurationControl.LinkConfiguration, info);

                ImportedProjectName = info.ApplicationName;
                progressBar1.Visible = false;
                wizard1.CancelEnabled = true;

                trace.WriteFinest("Project imported.");
                lblGenerationStatus.Text = Resources.ProfileImported;
            }
            catch (Exception ex)
            {
                trace.WriteError(ex);
                // A missing plugin is reported as an InvalidOperationException whose inner message
                // quotes the name; splitting on the apostrophe and taking element 1 yields the
                // quoted text, e.g. "Cannot load 'X'" splits into "Cannot load ", "X", "" and
                // gives X.
                if (ex is System.InvalidOperationException && ex.InnerException != null &&
                        ex.InnerException.Message.Split('\'').Length > 1)
                {
                    string message = "Cannot open application. Missing plugin: " + ex.InnerException.Message.Split('\'')[1];
                    trace.WriteError(message);
                    lblGenerationStatus.Text = message;               
                }
                else if (ex.InnerException != null)
                    lblGenerationStatus.Text = ex.Message + "\n" + ex.InnerException.Message;
                else
                    lblGenerationStatus.Text = ex.Message;
            }
            Application.DoEvents();
        }

        private void CustomModuleWizard_Load(object sender, EventArgs e)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            // Built here rather than in the designer code, with the SAP configuration control
            // registered under the key "SAP" before the control is docked to fill the connection
            // panel.
            linkConfigurationControl = new LinkConfigurationControl();            
            linkConfigurationControl.RegisterConfigurationControl("SAP", new DrabeTix.Runtime.Link.Connectors.SAP.SAPLinkConfigurationControl());
            this.pnlSapConnection.Controls.Add(linkConfigurationControl);
            linkConfigurationControl.Dock = DockStyle.Fill;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void wizard1_AfterSwitchPages(object sender, DrabeTix.Ide.WizardControl.Wizard.AfterSwitchPagesEventArgs e)
        {
            // Page indexes follow the Pages order in InitializeComponent: 0 connection, 1
            // selection, 2 already-exists, 3 summary, 4 import.
            DrabeTix.Ide.WizardControl.WizardPage currentPage = this.wizard1.Pages[e.NewIndex];

            if (currentPage == this.wzPageSummary)
            {
                this.wizard1.NextEnabled = true;
                this.wizard1.NextText = Resources.Import;
            }
            else
                this.wizard1.NextText = Resources.Next;

            // The import runs synchronously on entering the last page, using the item chosen on
            // the selection page; afterwards Cancel reads Close, as no page follows.
            if (currentPage == this.wzPageDummy)
            {
                this.progressBar1.Visible = true;
                this.progressBar1.Value = 0;
                import((ApplicationInfoSAP)this.lbVersions.SelectedItem);
                this.wizard1.CancelEnabled = true;
                this.wizard1.CancelText = Resources.Close;
            }
        }

        private void wizard1_BeforeSwitchPages(object sender, DrabeTix.Ide.WizardControl.Wizard.BeforeSwitchPagesEventArgs e)
        {
            DrabeTix.Ide.WizardControl.WizardPage oldPage = this.wizard1.Pages[e.OldIndex];
            // Going back from the summary (index 3) lands on the selection page (index 1),
            // skipping the already-exists page.
            if (oldPage == this.wzPageSummary)
                if (e.NewIndex < e.OldIndex)
                    e.NewIndex = e.OldIndex - 2;

            if (oldPage == this.wzPageSapConnection)
            {
                SapConfigurationHelper sch = new SapConfigurationHelper();
                try
                {
                    // A null list and a list holding only Release entries both keep the wizard on
                    // the connection page with the same warning.
                    ApplicationInfoSAP[] list = 
                        sch.GetVersionListFromSAP(linkConfigurationControl.LinkConfiguration);
                    if (list == null)
                    {
                        Helper.ShowWarning("No applications stored in SAP.");
                        e.Cancel = true;
                    }
                    else
                    {
                        this.lbVersions.Items.Clear();
                        List<ApplicationInfoSAP> listProfiles = new List<ApplicationInfoSAP>();

                        foreach (ApplicationInfoSAP ai in list)
                        {
                            if (ai.ApplicationType != ApplicationType.Release)
                                listProfiles.Add(ai);
                        }

                        if (listProfiles.Count > 0)
                        {
                            listProfiles.Sort(new AIComparer());
                            this.lbVersions.Items.AddRange(listProfiles.ToArray());
                            // Preselects the first sorted entry so SelectedItem is set when the
                            // user moves on.
                            this.lbVersions.SetSelected(0, true);
                        }
                        else
                        {
                            Helper.ShowWarning("No applications stored in SAP.");
                            e.Cancel = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Walks to the innermost exception and shows only its message, then cancels so
                    // the wizard stays on the connection page.
                    while (ex.InnerException != null)
                        ex = ex.InnerException;

                    Helper.ShowError(ex.Message);
                    e.Cancel = true;
                    return;
                }
            }

            if (oldPage == this.wzPageImport)
            {
                if (e.NewIndex > e.OldIndex)
                {
                    ApplicationInfoSAP info = (ApplicationInfoSAP)this.lbVersions.SelectedItem;
                    if (info != null)
                    {
                        string name = info.ApplicationName;
                        // When no local project has that name the switch jumps from index 1 to 3,
                        // past the already-exists page; otherwise it proceeds to index 2. With
                        // nothing selected the wizard's own next index is kept.
                        if (ProjectManager.Instance.GetProjectDescriptorByName(name) == null)
                        {
                            e.NewIndex = e.OldIndex + 2;
                        }
                    }
                }
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.progressBar1.Value == 100)
                this.progressBar1.Value = 0;
            else
                this.progressBar1.Value = this.progressBar1.Value + 10;
        }

        /// <summary>
        /// Builds the pages and controls; the order given to Pages, not to Controls, sets the
        /// indexes the switch handlers compare against, and the designer titles set here are partly
        /// replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportProjectWizard));
            this.wizard1 = new DrabeTix.Ide.WizardControl.Wizard();
            this.wzPageImport = new DrabeTix.Ide.WizardControl.WizardPage();
            this.lbVersions = new System.Windows.Forms.ListBox();
            this.wzPageSapConnection = new DrabeTix.Ide.WizardControl.WizardPage();
            this.pnlSapConnection = new System.Windows.Forms.Panel();
            this.wzPageDummy = new DrabeTix.Ide.WizardControl.WizardPage();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblGenerationStatus = new System.Windows.Forms.Label();
            this.wzPageSummary = new DrabeTix.Ide.WizardControl.WizardPage();
            this.label1 = new System.Windows.Forms.Label();
            this.wzPageAppCheck = new DrabeTix.Ide.WizardControl.WizardPage();
            this.label2 = new System.Windows.Forms.Label();
            this.wizard1.SuspendLayout();
            this.wzPageImport.SuspendLayout();
            this.wzPageSapConnection.SuspendLayout();
            this.wzPageDummy.SuspendLayout();
            this.wzPageSummary.SuspendLayout();
            this.wzPageAppCheck.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard1
            // 
            this.wizard1.Controls.Add(this.wzPageSapConnection);
            this.wizard1.Controls.Add(this.wzPageImport);
            this.wizard1.Controls.Add(this.wzPageAppCheck);
            this.wizard1.Controls.Add(this.wzPageDummy);
            this.wizard1.Controls.Add(this.wzPageSummary);
            this.wizard1.HeaderImage = ((System.Drawing.Image)(resources.GetObject("wizard1.HeaderImage")));
            resources.ApplyResources(this.wizard1, "wizard1");
            this.wizard1.Name = "wizard1";
            this.wizard1.Pages.AddRange(new DrabeTix.Ide.WizardControl.WizardPage[] {
            this.wzPageSapConnection,
            this.wzPageImport,
            this.wzPageAppCheck,
            this.wzPageSummary,
            this.wzPageDummy});
            this.wizard1.WideButtonStyle = true;
            this.wizard1.BeforeSwitchPages += new DrabeTix.Ide.WizardControl.Wizard.BeforeSwitchPagesEventHandler(this.wizard1_BeforeSwitchPages);
            this.wizard1.AfterSwitchPages += new DrabeTix.Ide.WizardControl.Wizard.AfterSwitchPagesEventHandler(this.wizard1_AfterSwitchPages);
            // 
            // wzPageImport
            // 
            this.wzPageImport.Controls.Add(this.lbVersions);
            resources.ApplyResources(this.wzPageImport, "wzPageImport");
            this.wzPageImport.Name = "wzPageImport";
            this.wzPageImport.Title = "Select an application";
            // 
            // lbVersions
            // 
            this.lbVersions.FormattingEnabled = true;
            resources.ApplyResources(this.lbVersions, "lbVersions");
            this.lbVersions.Name = "lbVersions";
            // 
            // wzPageSapConnection
            // 
            this.wzPageSapConnection.Controls.Add(this.pnlSapConnection);
            resources.ApplyResources(this.wzPageSapConnection, "wzPageSapConnection");
            this.wzPageSapConnection.Name = "wzPageSapConnection";
            this.wzPageSapConnection.Title = "SAP Connection";
            // 
            // pnlSapConnection
            // 
            resources.ApplyResources(this.pnlSapConnection, "pnlSapConnection");
            this.pnlSapConnection.Name = "pnlSapConnection";
            // 
            // wzPageDummy
            // 
            this.wzPageDummy.Controls.Add(this.progressBar1);
            this.wzPageDummy.Controls.Add(this.lblGenerationStatus);
            resources.ApplyResources(this.wzPageDummy, "wzPageDummy");
            this.wzPageDummy.Name = "wzPageDummy";
            this.wzPageDummy.Title = "Importing your profile";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // lblGenerationStatus
            // 
            resources.ApplyResources(this.lblGenerationStatus, "lblGenerationStatus");
            this.lblGenerationStatus.Name = "lblGenerationStatus";
            // 
            // wzPageSummary
            // 
            this.wzPageSummary.Controls.Add(this.label1);
            resources.ApplyResources(this.wzPageSummary, "wzPageSummary");
            this.wzPageSummary.Name = "wzPageSummary";
            this.wzPageSummary.Title = "Ready";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // wzPageAppCheck
            // 
            this.wzPageAppCheck.Controls.Add(this.label2);
            resources.ApplyResources(this.wzPageAppCheck, "wzPageAppCheck");
            this.wzPageAppCheck.Name = "wzPageAppCheck";
            this.wzPageAppCheck.Title = "Application already exists";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ImportProjectWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizard1);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportProjectWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.CustomModuleWizard_Load);
            this.wizard1.ResumeLayout(false);
            this.wzPageImport.ResumeLayout(false);
            this.wzPageSapConnection.ResumeLayout(false);
            this.wzPageDummy.ResumeLayout(false);
            this.wzPageSummary.ResumeLayout(false);
            this.wzPageSummary.PerformLayout();
            this.wzPageAppCheck.ResumeLayout(false);
            this.wzPageAppCheck.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
