/*
 * Collects a pipeline name, an output target and a reporting choice through a four-page wizard,
 * then adds a new pipeline to the project's sitemap. The constructor stores the sitemap project
 * and guidance settings, and InitializeComponent builds the pages and wires the Load,
 * BeforeSwitchPages and Finish handlers. Load fills in defaults. BeforeSwitchPages keeps the user
 * on the name page while the name is empty and retitles the settings page. Finish either reports a
 * duplicate name or creates the pipeline, adds its components and unseals it. Of all the input
 * controls, only the name box, the file system radio button and the reporting checkbox are read by
 * Finish.
 */
using DrabeTix.Ide.WizardControl;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Sitemap;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Design.Guidance
{
    /// <summary>
    /// Wizard that asks for a name, an output target and reporting, then builds and unseals a new
    /// output pipeline.
    /// </summary>
    public class OutputPackageWizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Its Sitemap is searched for an existing pipeline with the entered name, and is asked to
        /// create the new pipeline in wizard1_Finish.
        /// </summary>
        private SitemapProject sitemapProject;
        private Label label3;
        private System.Windows.Forms.Panel panelFilesystem;
        private RadioButton rbFilesystem;
        /// <summary>
        /// Receives only the unseal call at the end of wizard1_Finish, keyed by the new pipeline's
        /// Id.
        /// </summary>
        private IGuidanceSitemapSettings guidanceSitemapSettings;
        private CheckBox cbEnableReporting;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Controls


        private DrabeTix.Ide.WizardControl.Wizard wizard1;
        private DrabeTix.Ide.WizardControl.WizardPage SelectOutputType;
        private DrabeTix.Ide.WizardControl.WizardPage name;
        private DrabeTix.Ide.WizardControl.WizardPage finish;
        private DrabeTix.Ide.WizardControl.WizardPage settings;


        private RadioButton rbSharepoint;
        private Button button1;
        private TextBox txtOutputFolder;
        private Label label5;
        private RadioButton radioButton6;
        private RadioButton radioButton5;
        private TextBox txtName;
        private RadioButton radioButton1;
        private Panel panelSharepoint;
        private Button button2;
        private TextBox textBox1;
        private Label label1;
        #endregion Controls

        /// <summary>
        /// Both arguments are stored before InitializeComponent and are not read until Finish, so a
        /// null sitemapProject would only throw when the user finishes the wizard.
        /// </summary>
        public OutputPackageWizard(SitemapProject sitemapProject, IGuidanceSitemapSettings guidanceSitemapSettings)
        {
            this.sitemapProject = sitemapProject;
            this.guidanceSitemapSettings = guidanceSitemapSettings;
            InitializeComponent();
        }


        #region Events

        /// <summary>
        /// Runs when the form loads, after InitializeComponent has finished. The title set here
        /// therefore replaces the designer's "Formular Extraction Wizard" text, and the name box is
        /// filled before the user can edit it.
        /// </summary>
        private void FormularExtractionWizard_Load(object sender, System.EventArgs e)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Output pipeline";

            // The default name lets the name page pass its empty check unless the user clears it.
            txtName.Text = "Output";
            rbFilesystem.Checked = true;

        }

        private void wizard1_AfterSwitchPages(object sender, DrabeTix.Ide.WizardControl.Wizard.AfterSwitchPagesEventArgs e)
        {
        }

        /// <summary>
        /// e.OldIndex indexes wizard1.Pages, whose order comes from Pages.AddRange in
        /// InitializeComponent: name is 0, SelectOutputType is 1, settings is 2 and finish is 3.
        /// For example, leaving page 0 with an empty name shows the message and sets NewIndex back
        /// to 0.
        /// </summary>
        private void wizard1_BeforeSwitchPages(object sender, DrabeTix.Ide.WizardControl.Wizard.BeforeSwitchPagesEventArgs e)
        {
            WizardPage page = wizard1.Pages[e.OldIndex];

            if (page == name)
            {
                if (txtName.Text == string.Empty)
                {
                    MessageBox.Show("Please enter a name.",
                        "Visual Designer",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    // Page 0 is the name page, so the user stays on it. Only an exactly empty name
                    // is rejected; whitespace passes.
                    e.NewIndex = 0;
                }
            }

            //------------------------------------
            // Adapt Page Content.
            //------------------------------------
            if (page == SelectOutputType)
            {
                // Leaving the output type page retitles the settings page for reporting. Both
                // output panels there start hidden, so only the reporting checkbox shows.
                settings.Title = "Reporting";
                settings.Description = "Please check if you want to use reporting.";
            }

        }


        /// <summary>
        /// Reads the dialog's current control values directly when the wizard raises Finish. For
        /// example, suppose the name is "Output", file system is chosen, reporting is off and no
        /// pipeline with that name exists. The result is a pipeline named "Output" holding the
        /// matcher, the PDF/A transformer and the file writer.
        /// </summary>
        private void wizard1_Finish(object sender, System.EventArgs e)
        {
            string name = txtName.Text;
            // A pipeline with this name already exists, so Finish creates and changes nothing.
            IPipelineDescriptor pip = this.sitemapProject.Sitemap.getPipelineDescriptor(name);
            if (pip != null)
            {
                MessageBox.Show("A pipeline with the name '" + name + "' already exists. No pipeline was created.",
                    "Visual Designer",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                return;
            }
            else
            {
                IPipelineDescriptor pipeline = this.sitemapProject.Sitemap.createPipeline();
                pipeline.Name = name;
                // From here on name holds the new pipeline's Id, so SetPipelineSealed below is
                // keyed by Id rather than by the display name that was entered.
                name = pipeline.Id;

                // Components are added in this order: matcher, PDF/A transformer, one writer, then
                // the optional reporting transformer.
                Utils.AddComponentToPipeline(this.sitemapProject.Sitemap, pipeline, "DrabeTix.Modules.Matchers.XPathMatcher");
                Utils.AddComponentToPipeline(this.sitemapProject.Sitemap, pipeline, "DrabeTix.Modules.PdfA.PdfATransformer");
                // Any choice other than file system falls through to the SharePoint writer.
                if (this.rbFilesystem.Checked)
                {
                    Utils.AddComponentToPipeline(this.sitemapProject.Sitemap, pipeline, "DrabeTix.Modules.FileWriter.FileWriterTransformer");
                }
                else
                {
                    Utils.AddComponentToPipeline(this.sitemapProject.Sitemap, pipeline, "DrabeTix.Transformers.SharepointWriter");
                }
                if (this.cbEnableReporting.Checked)
                {
                    Utils.AddComponentToPipeline(this.sitemapProject.Sitemap, pipeline, "DrabeTix.Modules.ReportingTransformer");
                }
                // Unsealing leaves the new pipeline editable in the designer.
                this.guidanceSitemapSettings.SetPipelineSealed(name, false);
            }
        }
        #endregion Events
        #region Methods
        #endregion Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; child controls are
            // released by base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Controls.Add order and Pages.AddRange order differ, and the index checks in
        /// wizard1_BeforeSwitchPages depend on the Pages order. The settings page and both output
        /// panels start hidden. rbFilesystem and the two panel text boxes get their first values
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.wizard1 = new DrabeTix.Ide.WizardControl.Wizard();
            this.settings = new DrabeTix.Ide.WizardControl.WizardPage();
            this.panelFilesystem = new System.Windows.Forms.Panel();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.button1 = new System.Windows.Forms.Button();
            this.txtOutputFolder = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.panelSharepoint = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SelectOutputType = new DrabeTix.Ide.WizardControl.WizardPage();
            this.rbFilesystem = new System.Windows.Forms.RadioButton();
            this.rbSharepoint = new System.Windows.Forms.RadioButton();
            this.name = new DrabeTix.Ide.WizardControl.WizardPage();
            this.txtName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.finish = new DrabeTix.Ide.WizardControl.WizardPage();
            this.cbEnableReporting = new System.Windows.Forms.CheckBox();
            this.wizard1.SuspendLayout();
            this.settings.SuspendLayout();
            this.panelFilesystem.SuspendLayout();
            this.panelSharepoint.SuspendLayout();
            this.SelectOutputType.SuspendLayout();
            this.name.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard1
            // 
            this.wizard1.Controls.Add(this.settings);
            this.wizard1.Controls.Add(this.SelectOutputType);
            this.wizard1.Controls.Add(this.finish);
            this.wizard1.Controls.Add(this.name);
            this.wizard1.HeaderImage = global::DrabeTix.Runtime.Design.Guidance.Properties.Resources.magic_wand;
            this.wizard1.Location = new System.Drawing.Point(0, 0);
            this.wizard1.Name = "wizard1";
            this.wizard1.Pages.AddRange(new DrabeTix.Ide.WizardControl.WizardPage[] {
            this.name,
            this.SelectOutputType,
            this.settings,
            this.finish});
            this.wizard1.Size = new System.Drawing.Size(532, 371);
            this.wizard1.TabIndex = 0;
            this.wizard1.WelcomeImage = global::DrabeTix.Runtime.Design.Guidance.Properties.Resources.dsp_background;
            this.wizard1.Finish += new System.EventHandler(this.wizard1_Finish);
            this.wizard1.AfterSwitchPages += new DrabeTix.Ide.WizardControl.Wizard.AfterSwitchPagesEventHandler(this.wizard1_AfterSwitchPages);
            this.wizard1.BeforeSwitchPages += new DrabeTix.Ide.WizardControl.Wizard.BeforeSwitchPagesEventHandler(this.wizard1_BeforeSwitchPages);
            // 
            // settings
            // 
            this.settings.Controls.Add(this.cbEnableReporting);
            this.settings.Controls.Add(this.panelFilesystem);
            this.settings.Controls.Add(this.panelSharepoint);
            this.settings.Description = "Please specify the file system specific settings";
            this.settings.Location = new System.Drawing.Point(0, 0);
            this.settings.Name = "settings";
            this.settings.Size = new System.Drawing.Size(532, 323);
            this.settings.TabIndex = 11;
            this.settings.Title = "Files system";
            this.settings.Visible = false;
            // 
            // panelFilesystem
            // 
            this.panelFilesystem.Controls.Add(this.radioButton1);
            this.panelFilesystem.Controls.Add(this.button1);
            this.panelFilesystem.Controls.Add(this.txtOutputFolder);
            this.panelFilesystem.Controls.Add(this.label5);
            this.panelFilesystem.Controls.Add(this.radioButton6);
            this.panelFilesystem.Controls.Add(this.radioButton5);
            this.panelFilesystem.Location = new System.Drawing.Point(61, 91);
            this.panelFilesystem.Name = "panelFilesystem";
            this.panelFilesystem.Size = new System.Drawing.Size(454, 180);
            this.panelFilesystem.TabIndex = 28;
            this.panelFilesystem.Visible = false;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(8, 82);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(407, 17);
            this.radioButton1.TabIndex = 28;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Document data for Validation (this includes documents, fields, fulltext and imag" +
    "es)";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(417, 136);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(33, 25);
            this.button1.TabIndex = 27;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // txtOutputFolder
            // 
            this.txtOutputFolder.Location = new System.Drawing.Point(87, 139);
            this.txtOutputFolder.Name = "txtOutputFolder";
            this.txtOutputFolder.Size = new System.Drawing.Size(319, 20);
            this.txtOutputFolder.TabIndex = 26;
            this.txtOutputFolder.Text = "MyResults";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(5, 142);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(68, 13);
            this.label5.TabIndex = 25;
            this.label5.Text = "Outputfolder:";
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.Location = new System.Drawing.Point(8, 49);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(281, 17);
            this.radioButton6.TabIndex = 23;
            this.radioButton6.TabStop = true;
            this.radioButton6.Text = "Document data (only documents and fields - no image)";
            this.radioButton6.UseVisualStyleBackColor = true;
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new System.Drawing.Point(8, 13);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(103, 17);
            this.radioButton5.TabIndex = 21;
            this.radioButton5.TabStop = true;
            this.radioButton5.Text = "Searchable PDF";
            this.radioButton5.UseVisualStyleBackColor = true;
            // 
            // panelSharepoint
            // 
            this.panelSharepoint.Controls.Add(this.button2);
            this.panelSharepoint.Controls.Add(this.textBox1);
            this.panelSharepoint.Controls.Add(this.label1);
            this.panelSharepoint.Location = new System.Drawing.Point(53, 76);
            this.panelSharepoint.Name = "panelSharepoint";
            this.panelSharepoint.Size = new System.Drawing.Size(467, 195);
            this.panelSharepoint.TabIndex = 29;
            this.panelSharepoint.Visible = false;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(429, 68);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(33, 25);
            this.button2.TabIndex = 30;
            this.button2.Text = "...";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(47, 71);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(376, 20);
            this.textBox1.TabIndex = 29;
            this.textBox1.Text = "MyResults";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(335, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Please browse the Microsoft Sharepoint library or list, you want to use:";
            // 
            // SelectOutputType
            // 
            this.SelectOutputType.Controls.Add(this.rbFilesystem);
            this.SelectOutputType.Controls.Add(this.rbSharepoint);
            this.SelectOutputType.Description = "Please choose the output type";
            this.SelectOutputType.Location = new System.Drawing.Point(0, 0);
            this.SelectOutputType.Name = "SelectOutputType";
            this.SelectOutputType.Size = new System.Drawing.Size(532, 323);
            this.SelectOutputType.TabIndex = 0;
            this.SelectOutputType.Title = "Output type";
            // 
            // rbFilesystem
            // 
            this.rbFilesystem.AutoSize = true;
            this.rbFilesystem.Checked = true;
            this.rbFilesystem.Location = new System.Drawing.Point(77, 142);
            this.rbFilesystem.Name = "rbFilesystem";
            this.rbFilesystem.Size = new System.Drawing.Size(73, 17);
            this.rbFilesystem.TabIndex = 2;
            this.rbFilesystem.TabStop = true;
            this.rbFilesystem.Text = "Filesystem";
            this.rbFilesystem.UseVisualStyleBackColor = true;
            // 
            // rbSharepoint
            // 
            this.rbSharepoint.AutoSize = true;
            this.rbSharepoint.Location = new System.Drawing.Point(77, 190);
            this.rbSharepoint.Name = "rbSharepoint";
            this.rbSharepoint.Size = new System.Drawing.Size(149, 17);
            this.rbSharepoint.TabIndex = 1;
            this.rbSharepoint.Text = "Microsoft Sharepoint 2007";
            this.rbSharepoint.UseVisualStyleBackColor = true;
            // 
            // name
            // 
            this.name.Controls.Add(this.txtName);
            this.name.Controls.Add(this.label3);
            this.name.Description = "Please enter a name for your output pipeline.";
            this.name.Location = new System.Drawing.Point(0, 0);
            this.name.Name = "name";
            this.name.Size = new System.Drawing.Size(532, 323);
            this.name.TabIndex = 13;
            this.name.Title = "Output Pipeline";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(113, 151);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(362, 20);
            this.txtName.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(57, 154);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(38, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Name:";
            // 
            // finish
            // 
            this.finish.Description = "Click OK to create your pipeline.";
            this.finish.Location = new System.Drawing.Point(0, 0);
            this.finish.Name = "finish";
            this.finish.Size = new System.Drawing.Size(532, 323);
            this.finish.Style = DrabeTix.Ide.WizardControl.WizardPageStyle.Finish;
            this.finish.TabIndex = 10;
            this.finish.Title = "Ready";
            // 
            // cbEnableReporting
            // 
            this.cbEnableReporting.AutoSize = true;
            this.cbEnableReporting.Location = new System.Drawing.Point(41, 180);
            this.cbEnableReporting.Name = "cbEnableReporting";
            this.cbEnableReporting.Size = new System.Drawing.Size(353, 17);
            this.cbEnableReporting.TabIndex = 30;
            this.cbEnableReporting.Text = "Enable reporting (check this, if you have an reporting service running)";
            this.cbEnableReporting.UseVisualStyleBackColor = true;
            // 
            // OutputPackageWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(532, 371);
            this.Controls.Add(this.wizard1);
            this.Name = "OutputPackageWizard";
            this.Text = "Formular Extraction Wizard";
            this.Load += new System.EventHandler(this.FormularExtractionWizard_Load);
            this.wizard1.ResumeLayout(false);
            this.settings.ResumeLayout(false);
            this.settings.PerformLayout();
            this.panelFilesystem.ResumeLayout(false);
            this.panelFilesystem.PerformLayout();
            this.panelSharepoint.ResumeLayout(false);
            this.panelSharepoint.PerformLayout();
            this.SelectOutputType.ResumeLayout(false);
            this.SelectOutputType.PerformLayout();
            this.name.ResumeLayout(false);
            this.name.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Designer generated code
    }
}
