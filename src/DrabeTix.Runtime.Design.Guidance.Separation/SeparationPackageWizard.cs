/*
 * Wizard form that asks for a pipeline name and a separation method, then on Finish adds a new
 * pipeline to the sitemap with a fixed chain of components. The constructor stores the project and
 * settings, InitializeComponent builds the pages in the order name, choose, finish, and Load then
 * overrides the title and name defaults. BeforeSwitchPages keeps the user on the name page while
 * the name is empty. Finish reads the name and radio buttons, creates and fills the pipeline, and
 * only then unseals it through the settings.
 */
using System;

using System.Windows.Forms;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Design.Guidance
{
    /// <summary>
    /// Wizard for the separation pipeline
    /// </summary>
    public class SeparationPackageWizard : System.Windows.Forms.Form
	{
        /// <summary>
        /// Its Sitemap is searched and extended in the Finish handler; a null here makes Finish
        /// throw a NullReferenceException.
        /// </summary>
        private SitemapProject sitemapProject;
        /// <summary>
        /// Receives the SetPipelineSealed call for the new pipeline's Id, as the last step of
        /// Finish.
        /// </summary>
        private IGuidanceSitemapSettings guidanceSitemapSettings;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private DrabeTix.Ide.WizardControl.Wizard wizard1;
        private DrabeTix.Ide.WizardControl.WizardPage choose;
        private RadioButton rbRulebasedAdaptive;
        /// <summary>
        /// Read together with rbRulebasedAdaptive in Finish to decide whether classification is
        /// added.
        /// </summary>
        private RadioButton rbAdaptive;
        private RadioButton rbRulebased;
        private DrabeTix.Ide.WizardControl.WizardPage finish;
        private DrabeTix.Ide.WizardControl.WizardPage name;
        /// <summary>
        /// Its text at Finish is both the key for the duplicate check and the new pipeline's Name.
        /// </summary>
        private TextBox txtName;
        private Label label1;

        /// <summary>
        /// Both arguments are stored before InitializeComponent, so they are in place before any
        /// page or Finish event can fire.
        /// </summary>
        public SeparationPackageWizard(SitemapProject sitemapProject, IGuidanceSitemapSettings guidanceSitemapSettings)
		{
            this.sitemapProject = sitemapProject;
            this.guidanceSitemapSettings = guidanceSitemapSettings;
            InitializeComponent();
        }

        /// <summary>
        /// OnLoad Event of Wizard
        /// </summary>
        private void FormularExtractionWizard_Load(object sender, EventArgs e)
        {
            // Verschiedene Form Properties einstellen
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox= false;
			this.MinimizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // Replaces the title set in InitializeComponent, which runs before Load.
            this.Text = "Separation pipeline";
            // Default name, so the name page can be passed without typing.
            this.txtName.Text = "Separation";
        }
        private void wizard1_AfterSwitchPages(object sender, DrabeTix.Ide.WizardControl.Wizard.AfterSwitchPagesEventArgs e)
        {

        }
        private void wizard1_BeforeSwitchPages(object sender, DrabeTix.Ide.WizardControl.Wizard.BeforeSwitchPagesEventArgs e)
        {

            // Index 0 is the name page, the first in Pages. Leaving it with an empty name sets the
            // target back to 0, so the user stays there; a name of only spaces still passes.
            if (e.OldIndex == 0 && this.txtName.Text==string.Empty)
            {
                System.Windows.Forms.MessageBox.Show("Please enter a name.", "Visual Designer",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                e.NewIndex = 0;

            }

        }

        private void wizard1_Finish(object sender, EventArgs e)
        {
            string name = this.txtName.Text;



            // A name already in the sitemap ends the finish silently: nothing is created or
            // changed and no message is shown.
            IPipelineDescriptor pipeDesc = sitemapProject.Sitemap.getPipelineDescriptor(name);
            //Abort if the pipeline already exists.
            if (pipeDesc != null)
                return;


            // The returned descriptor receives the name, provides the Id and is the target of
            // every component call below.
            pipeDesc = sitemapProject.Sitemap.createPipeline();



            pipeDesc.Name =name;
            // From here on, name holds the new pipeline's Id, and SetPipelineSealed below is keyed
            // by that Id.
            name = pipeDesc.Id;

            // Six AddComponentToPipeline calls run when Adaptive or Rule-based and adaptive is
            // checked, otherwise five; for example, with Rule-based checked the order is matcher,
            // image, extraction, page, document.
            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipeDesc, "DrabeTix.Modules.Matchers.XPathMatcher");
            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipeDesc, "DrabeTix.Modules.Transformers.ImageTransformer");
            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipeDesc, "DrabeTix.Modules.Transformers.ExtractionTransformer");

            // The Adaptive and the Rule-based and adaptive buttons add classification, placed after
            // extraction and before the page step.
            if (rbAdaptive.Checked || rbRulebasedAdaptive.Checked)
            {
                Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipeDesc, "DrabeTix.Modules.Act.ClassificationTransformer");
            }

            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipeDesc, "DrabeTix.Modules.Transformers.PageTransformer");
            Utils.AddComponentToPipeline(sitemapProject.Sitemap, pipeDesc, "DrabeTix.Modules.Transformers.DocumentTransformer");

            // False leaves the new pipeline unsealed; this line is reached only after all
            // components were added, never after the duplicate-name return.
            guidanceSitemapSettings.SetPipelineSealed(name, false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are disposed only on an explicit Dispose; a call with disposing
            // false skips them.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base form's own cleanup runs in both cases, after the components.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.wizard1 = new DrabeTix.Ide.WizardControl.Wizard();
            this.choose = new DrabeTix.Ide.WizardControl.WizardPage();
            this.rbRulebasedAdaptive = new System.Windows.Forms.RadioButton();
            this.rbAdaptive = new System.Windows.Forms.RadioButton();
            this.rbRulebased = new System.Windows.Forms.RadioButton();
            this.name = new DrabeTix.Ide.WizardControl.WizardPage();
            this.txtName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.finish = new DrabeTix.Ide.WizardControl.WizardPage();
            this.wizard1.SuspendLayout();
            this.choose.SuspendLayout();
            this.name.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard1
            // 
            this.wizard1.Controls.Add(this.name);
            this.wizard1.Controls.Add(this.finish);
            this.wizard1.Controls.Add(this.choose);
            this.wizard1.HeaderImage = global::DrabeTix.Runtime.Design.Guidance.Properties.Resources.magic_wand;
            this.wizard1.Location = new System.Drawing.Point(0, 0);
            this.wizard1.Name = "wizard1";
            this.wizard1.Pages.AddRange(new DrabeTix.Ide.WizardControl.WizardPage[] {
            this.name,
            this.choose,
            this.finish});
            this.wizard1.Size = new System.Drawing.Size(532, 371);
            this.wizard1.TabIndex = 0;
            this.wizard1.WelcomeImage = global::DrabeTix.Runtime.Design.Guidance.Properties.Resources.dsp_background;
            this.wizard1.Finish += new System.EventHandler(this.wizard1_Finish);
            this.wizard1.AfterSwitchPages += new DrabeTix.Ide.WizardControl.Wizard.AfterSwitchPagesEventHandler(this.wizard1_AfterSwitchPages);
            this.wizard1.BeforeSwitchPages += new DrabeTix.Ide.WizardControl.Wizard.BeforeSwitchPagesEventHandler(this.wizard1_BeforeSwitchPages);
            // 
            // choose
            // 
            this.choose.Controls.Add(this.rbRulebasedAdaptive);
            this.choose.Controls.Add(this.rbAdaptive);
            this.choose.Controls.Add(this.rbRulebased);
            this.choose.Description = "Please select the method of document separation...";
            this.choose.Location = new System.Drawing.Point(0, 0);
            this.choose.Name = "choose";
            this.choose.Size = new System.Drawing.Size(428, 208);
            this.choose.TabIndex = 0;
            this.choose.Title = "Document separation";
            // 
            // rbRulebasedAdaptive
            // 
            this.rbRulebasedAdaptive.AutoSize = true;
            this.rbRulebasedAdaptive.Location = new System.Drawing.Point(70, 205);
            this.rbRulebasedAdaptive.Name = "rbRulebasedAdaptive";
            this.rbRulebasedAdaptive.Size = new System.Drawing.Size(144, 17);
            this.rbRulebasedAdaptive.TabIndex = 7;
            this.rbRulebasedAdaptive.TabStop = true;
            this.rbRulebasedAdaptive.Text = "Rule-based and adaptive";
            this.rbRulebasedAdaptive.UseVisualStyleBackColor = true;
            // 
            // rbAdaptive
            // 
            this.rbAdaptive.AutoSize = true;
            this.rbAdaptive.Location = new System.Drawing.Point(70, 161);
            this.rbAdaptive.Name = "rbAdaptive";
            this.rbAdaptive.Size = new System.Drawing.Size(67, 17);
            this.rbAdaptive.TabIndex = 6;
            this.rbAdaptive.TabStop = true;
            this.rbAdaptive.Text = "Adaptive";
            this.rbAdaptive.UseVisualStyleBackColor = true;
            // 
            // rbRulebased
            // 
            this.rbRulebased.AutoSize = true;
            this.rbRulebased.Location = new System.Drawing.Point(70, 120);
            this.rbRulebased.Name = "rbRulebased";
            this.rbRulebased.Size = new System.Drawing.Size(79, 17);
            this.rbRulebased.TabIndex = 5;
            this.rbRulebased.TabStop = true;
            this.rbRulebased.Text = "Rule-based";
            this.rbRulebased.UseVisualStyleBackColor = true;
            // 
            // name
            // 
            this.name.Controls.Add(this.txtName);
            this.name.Controls.Add(this.label1);
            this.name.Description = "Please enter a name for your separtion pipeline";
            this.name.Location = new System.Drawing.Point(0, 0);
            this.name.Name = "name";
            this.name.Size = new System.Drawing.Size(532, 323);
            this.name.TabIndex = 11;
            this.name.Title = "Separation Pipeline";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(113, 151);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(362, 20);
            this.txtName.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 154);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Name:";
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
            // SeparationPackageWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(532, 371);
            this.Controls.Add(this.wizard1);
            this.Name = "SeparationPackageWizard";
            this.Text = "Formular Extraction Wizard";
            this.Load += new System.EventHandler(this.FormularExtractionWizard_Load);
            this.wizard1.ResumeLayout(false);
            this.choose.ResumeLayout(false);
            this.choose.PerformLayout();
            this.name.ResumeLayout(false);
            this.name.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    
	}

}
