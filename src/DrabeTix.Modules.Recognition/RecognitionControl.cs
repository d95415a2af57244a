/*
 * Edits one module's recognition settings object. Configure stores the settings and the context's
 * paths and schema designer, and seeds the normalization editor. Load binds the settings to the
 * form's controls and passes them to the wiring control. Save copies the normalization choice back
 * and returns the object. Most edits reach the settings through both data binding and change
 * handlers that write properties directly, so the object is current without a commit step. Buttons
 * pick or create the project file, start the design tool, pick a test-data folder and rewrite the
 * designer's data schema from the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema.Design;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Runtime;
using DrabeTix.Diagnostics;

namespace DrabeTix.Modules.Recognition
{
    /// <summary>
    /// Settings page for the recognition step. Configure must run before the control is loaded,
    /// because Load hands recoSettings to the wiring control, and Save returns the same settings
    /// object.
    /// </summary>
    public class RecognitionControl : UserControl, global::DrabeTix.Runtime.IComponentDesigner
    {
        /// <summary>
        /// The normalization editor is not data-bound. Its result reaches the settings only through
        /// Save.
        /// </summary>
        NormControl normControl = new NormControl();
        /// <summary>
        /// The settings instance used by the binding source, the change handlers, the wiring
        /// control and Save. It is null until Configure runs, and every handler that writes to it
        /// dereferences it without a check.
        /// </summary>
        RecognitionSettings recoSettings;
        /// <summary>
        /// Stays empty until Configure runs. Relative project paths are resolved against it.
        /// </summary>
        string basePath = "";
        string sitemapName = "";
        /// <summary>
        /// Supplies the data schema that UpdateSchema rewrites, and is refreshed afterwards with
        /// UpdateAll.
        /// </summary>
        DataSchemaDesigner schemaDesigner = null;
        /// <summary>
        /// Names the folder under basePath where buttonDesignStudio_Click creates a default project
        /// when none is set.
        /// </summary>
        string moduleName = "";

        public RecognitionControl()
        {
            InitializeComponent();
            // The wiring tab is dropped from the UI only. argumentsControl still receives the
            // settings in Load.
            if (!SystemConfiguration.WiringEnabled)
            {
                this.tabControl.TabPages.Remove( this.tabPageWiring );
            }

            // Add the normalize control to the tab page
            normControl.Dock = DockStyle.Fill;
            this.tabPageNormalize.Controls.Add(normControl);

            // The handler is static and attached to the process-wide event, once per constructed
            // control.
            System.AppDomain.CurrentDomain.AssemblyResolve += new System.ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }


        /// <summary>
        /// If the helper returns null, the runtime treats the assembly as not found and the
        /// original load failure stands.
        /// </summary>
        static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, System.ResolveEventArgs args)
        {
            // Resolution uses only the simple name before the first comma, e.g. "Foo,
            // Culture=neutral" becomes "Foo".
            string strAssemblyFileName = args.Name.Split(',')[0];
            return global::DrabeTix.Modules.Recognition.RecognitionHelper.ResolveAssembly( strAssemblyFileName );
        }

        public void Configure(object settings, SettingsContext context)
        {
            // settings must be a RecognitionSettings. Otherwise recoSettings is null and the Init
            // call below throws.
            this.recoSettings = settings as RecognitionSettings;
            // Pointing the binding source at the instance replaces the design-time type set in
            // InitializeComponent, so the bindings made there and in Load read and write this
            // object.
            this.bindingSourceRecognitionParameters.DataSource = this.recoSettings;
            // basePath serves two purposes: it resolves stored relative project paths, and it
            // shortens chosen paths to the relative form.
            this.basePath = context.Sitemap.BasePath;
            this.sitemapName = context.Sitemap.Name;
            this.schemaDesigner = context.Schema;
            this.moduleName = context.RelatedDescriptor.Name;
            // The editor starts from the sitemap's normalization setup and the module currently
            // named in the settings.
            this.normControl.Init( context.Sitemap.Normalization, this.recoSettings.NormModule, context.Schema );
        }

        public object Save()
        {
            // Copies the normalization choice back before the settings are returned.
            this.recoSettings.NormModule = this.normControl.Module;
            // This is the instance passed to Configure, already holding the edits made through
            // bindings and handlers.
            return this.recoSettings;
        }

        private void RecognitionControl_Load(object sender, EventArgs e)
        {
            // These controls also have change handlers that write the same properties directly.
            // The settings therefore update at once, not only when the binding pushes the value.
            checkBoxReadFullPage.DataBindings.Add( "Checked" , bindingSourceRecognitionParameters , "ReadFullPage" , true );
            checkBoxGiveType.DataBindings.Add("Checked", bindingSourceRecognitionParameters, "UseGivenDocumentType", true);
            checkBoxContinueOnError.DataBindings.Add("Checked", bindingSourceRecognitionParameters, "ContinueOnError", true);
            numericUpDownTimeout.DataBindings.Add("Value", bindingSourceRecognitionParameters, "Timeout", true);
            textBoxInternalFields.DataBindings.Add("Text", bindingSourceRecognitionParameters, "InternalFieldsPattern", true);
            textBoxTestDataLocation.DataBindings.Add("Text", bindingSourceRecognitionParameters, "TestDataLocation", true);
            numericUpDownResetCycle.DataBindings.Add("Value", bindingSourceRecognitionParameters, "ResetCycle", true);
            numericUpDownRetries.DataBindings.Add("Value", bindingSourceRecognitionParameters, "Retries", true);

            // Done at load time, after Configure has set recoSettings, so the wiring control never
            // receives the null it would get from a control that was not configured.
            argumentsControl.Settings = this.recoSettings;
        }

        private void buttonSelectProjectFile_Click(object sender, EventArgs e)
        {

            OpenFileDialog ofd = new OpenFileDialog();
            // An empty result means no project is set yet, so the dialog opens in the base folder
            // instead.
            string fullpath = recoSettings.GetProjectFileFullPath(this.basePath);
            if (string.IsNullOrEmpty(fullpath))
            {
                ofd.InitialDirectory = this.basePath;
            }
            else
            {
                ofd.InitialDirectory = System.IO.Path.GetDirectoryName(fullpath);
            }
            // Preselects the current project file in the dialog. With no project, the name is null
            // or empty and the dialog shows no file.
            ofd.FileName = fullpath;
            ofd.DefaultExt = "*.rsp";
            // Cancelling the dialog leaves ProjectFile unchanged.
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filepath = ofd.FileName;
                // Paths under the base folder are stored relative to it, e.g. base "C:\Proj" and
                // "C:\Proj\Reco\a.rsp" give ".\Reco\a.rsp". The comparison is case-sensitive, so a
                // differently cased path stays absolute, and so does one in a sibling folder such
                // as "C:\Proj2".
                if (filepath.Length > basePath.Length && filepath.StartsWith(basePath)
                    && (filepath[basePath.Length] == '\\' || filepath[basePath.Length] == '/'))
                {
                    // The separator check requires a real folder boundary. With an empty basePath
                    // it tests the path's first character, so "C:\a.rsp" stays absolute while a
                    // rooted "\a.rsp" becomes ".\a.rsp".
                    filepath = "." + filepath.Substring(basePath.Length);
                }
                // Only the settings property is written here. The text box shows the path through
                // its ProjectFile binding.
                this.recoSettings.ProjectFile = filepath;
            }
        }

        private void buttonDesignStudio_Click(object sender, EventArgs e)
        {
            // With no project set, a default project is copied into a folder named after the
            // module under the base path.
            if (this.textBoxRecognitionProjectFile.Text == string.Empty)
            {
                // The test reads the text box, which its binding fills from ProjectFile.
                // Path.Combine("C:\Proj", "Reco") gives "C:\Proj\Reco". With an empty basePath the
                // folder is just the module name, relative to the current directory.
                string projPath = Path.Combine(this.basePath, this.moduleName);
                try
                {
                    string path = RecognitionHelper.CopyDefaultProjectAndGetPath(projPath);
                    // Stores the same relative form as the file picker, e.g. "C:\Proj\Reco\x.rsp"
                    // becomes ".\Reco\x.rsp".
                    this.recoSettings.ProjectFile = this.textBoxRecognitionProjectFile.Text =
                        path.Replace(this.basePath, ".");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Recognition Module",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // After a failed copy the settings hold no project, whatever ProjectFile held
                    // before.
                    this.recoSettings.ProjectFile = null;
                }
            }
            // Runs even after a copy failure. The design tool then starts without a project
            // argument if the full path comes back empty.
            StartDesignStudio();
        }

        private void buttonUpdateSchema_Click(object sender, EventArgs e)
        {
            this.UpdateSchema();
        }

        private void checkBoxReadFullPage_CheckedChanged(object sender, EventArgs e)
        {
            // Writes at once on each toggle; the binding added in Load writes the same property
            // too.
            recoSettings.ReadFullPage = checkBoxReadFullPage.Checked;
        }

        private void checkBoxGiveType_CheckedChanged(object sender, EventArgs e)
        {
            recoSettings.UseGivenDocumentType = checkBoxGiveType.Checked;
        }

        private void checkBoxContinueOnError_CheckedChanged(object sender, EventArgs e)
        {
            recoSettings.ContinueOnError = checkBoxContinueOnError.Checked;
        }

        private void numericUpDownTimeout_ValueChanged(object sender, EventArgs e)
        {
            // The control's range is 1 to 100000 with a default of 180. The cast to int drops any
            // fraction.
            recoSettings.Timeout = (int)(numericUpDownTimeout.Value);
        }

        /// <summary>
        /// Rewriting Text from Value replaces whatever was typed with the number the control
        /// actually holds.
        /// </summary>
        private void numericUpDownTimeout_Leave(object sender, EventArgs e)
        {
            // Update UI to make sure the value is shown correctly.
            this.numericUpDownTimeout.Text = this.numericUpDownTimeout.Value.ToString();
        }
        private void textBoxInternalFields_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke updates the pattern, so UpdateSchema uses the text as typed without
            // waiting for the binding to push it.
            recoSettings.InternalFieldsPattern = textBoxInternalFields.Text;
        }

        private void buttonTestDataLocation_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            // An empty text box leaves the dialog's default start folder.
            if (!string.IsNullOrEmpty(textBoxTestDataLocation.Text))
            {
                fbd.SelectedPath = textBoxTestDataLocation.Text;
            }
            fbd.Description = "Please select folder for recognition result cache.";
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Setting the text box also raises its TextChanged handler, which writes the same
                // value again.
                recoSettings.TestDataLocation = textBoxTestDataLocation.Text = fbd.SelectedPath;
            }
        }
        private void textTestDataLocation_TextChanged(object sender, EventArgs e)
        {
            // This handler also fires for typed edits, so a path entered by hand reaches the
            // settings without using the folder dialog.
            recoSettings.TestDataLocation = textBoxTestDataLocation.Text;
        }

        private void UpdateSchema()
        {
            // Checked before resolving the full path, so an unset project gets its own message
            // rather than the wrong-path one.
            if (string.IsNullOrEmpty(this.recoSettings.ProjectFile))
            {
                MessageBox.Show("Error Update Schema: Please define a RecoStar project first.");
                return;
            }

            // A relative stored value such as ".\Reco\a.rsp" is turned into a full path against
            // basePath before the existence check.
            string fullpath = this.recoSettings.GetProjectFileFullPath(this.basePath);
            if (!File.Exists(fullpath))
            {
                MessageBox.Show(string.Format("Error Update Schema: Wrong path for the RecoStar project file [{0}].", fullpath));
                return;
            }

            try
            {
                // The updater is disposed even when Update throws.
                using (SchemaUpdater updater = new SchemaUpdater())
                {
                    // The updater is given the designer's schema, the internal-field pattern used
                    // to pick fields, and the resolved project path. Init runs before Update on
                    // the same instance.
                    updater.Init(this.schemaDesigner.DataSchema, this.recoSettings.InternalFieldsPattern, fullpath);
                    updater.Update();
                }

                // Refreshes the schema designer only after a successful update.
                this.schemaDesigner.UpdateAll();
            }
            catch (Exception exception)
            {
                // A failure from Init, Update or UpdateAll ends here. It is only shown in a
                // captionless box and not rethrown, and in that case the designer is not
                // refreshed.
                MessageBox.Show(exception.Message);
            }
        }

        private void StartDesignStudio()
        {
            try
            {
                // The design tool's location is resolved relative to the recognition assembly
                // folder.
                string strAppPath = RecognitionHelper.GetPathToRecoStarAssemblyDir(@"..\RecoStarDesignStudio\RecoStarDesignStudio.exe");
                // Resolved again here rather than reused from the caller, so a ProjectFile just
                // set by the default-project copy is picked up.
                string strProjectFile = this.recoSettings.GetProjectFileFullPath(this.basePath);
                if (string.IsNullOrEmpty(strProjectFile))
                {
                    System.Diagnostics.Process.Start(strAppPath);
                }
                else
                {
                    // The quotes keep a path containing spaces as one argument.
                    System.Diagnostics.Process.Start(strAppPath, string.Format("\"{0}\"", strProjectFile));
                }
            }
            catch (System.Exception e)
            {
                // Start failures are shown instead of propagating into the button click, for
                // example when the executable is missing.
                MessageBox.Show(e.Message, "Recognition Module: Start of the RecoStar Design Studio",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// components holds only what was created with it, here the binding source. Child controls
        /// are disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing); 
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecognitionControl));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.groupBoxRunParameter = new System.Windows.Forms.GroupBox();
            this.labelRetries = new System.Windows.Forms.Label();
            this.labelResetCycle = new System.Windows.Forms.Label();
            this.labelPages = new System.Windows.Forms.Label();
            this.numericUpDownRetries = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownResetCycle = new System.Windows.Forms.NumericUpDown();
            this.groupBoxTimeout = new System.Windows.Forms.GroupBox();
            this.labelTimeoutPerPage = new System.Windows.Forms.Label();
            this.numericUpDownTimeout = new System.Windows.Forms.NumericUpDown();
            this.labelTimeoutUnit = new System.Windows.Forms.Label();
            this.checkBoxReadFullPage = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxInternalFields = new System.Windows.Forms.TextBox();
            this.checkBoxContinueOnError = new System.Windows.Forms.CheckBox();
            this.checkBoxGiveType = new System.Windows.Forms.CheckBox();
            this.groupBoxStopReading = new System.Windows.Forms.GroupBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.bindingSourceRecognitionParameters = new System.Windows.Forms.BindingSource(this.components);
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.labelStopPage = new System.Windows.Forms.Label();
            this.labelStopForm = new System.Windows.Forms.Label();
            this.buttonDesignStudio = new System.Windows.Forms.Button();
            this.buttonUpdateSchema = new System.Windows.Forms.Button();
            this.buttonSelectProjectFile = new System.Windows.Forms.Button();
            this.textBoxRecognitionProjectFile = new System.Windows.Forms.TextBox();
            this.labelRecognitionProjectFile = new System.Windows.Forms.Label();
            this.tabPageTest = new System.Windows.Forms.TabPage();
            this.buttonTestDataLocation = new System.Windows.Forms.Button();
            this.textBoxTestDataLocation = new System.Windows.Forms.TextBox();
            this.labelTestData = new System.Windows.Forms.Label();
            this.tabPageNormalize = new System.Windows.Forms.TabPage();
            this.tabPageWiring = new System.Windows.Forms.TabPage();
            this.argumentsControl = new DrabeTix.Data.Xml.WiringControl();
            this.tabControl.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.groupBoxRunParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownResetCycle)).BeginInit();
            this.groupBoxTimeout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).BeginInit();
            this.groupBoxStopReading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceRecognitionParameters)).BeginInit();
            this.tabPageTest.SuspendLayout();
            this.tabPageWiring.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageGeneral);
            this.tabControl.Controls.Add(this.tabPageTest);
            this.tabControl.Controls.Add(this.tabPageNormalize);
            this.tabControl.Controls.Add(this.tabPageWiring);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.groupBoxRunParameter);
            this.tabPageGeneral.Controls.Add(this.groupBoxTimeout);
            this.tabPageGeneral.Controls.Add(this.checkBoxReadFullPage);
            this.tabPageGeneral.Controls.Add(this.label4);
            this.tabPageGeneral.Controls.Add(this.textBoxInternalFields);
            this.tabPageGeneral.Controls.Add(this.checkBoxContinueOnError);
            this.tabPageGeneral.Controls.Add(this.checkBoxGiveType);
            this.tabPageGeneral.Controls.Add(this.groupBoxStopReading);
            this.tabPageGeneral.Controls.Add(this.buttonDesignStudio);
            this.tabPageGeneral.Controls.Add(this.buttonUpdateSchema);
            this.tabPageGeneral.Controls.Add(this.buttonSelectProjectFile);
            this.tabPageGeneral.Controls.Add(this.textBoxRecognitionProjectFile);
            this.tabPageGeneral.Controls.Add(this.labelRecognitionProjectFile);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // groupBoxRunParameter
            // 
            resources.ApplyResources(this.groupBoxRunParameter, "groupBoxRunParameter");
            this.groupBoxRunParameter.Controls.Add(this.labelRetries);
            this.groupBoxRunParameter.Controls.Add(this.labelResetCycle);
            this.groupBoxRunParameter.Controls.Add(this.labelPages);
            this.groupBoxRunParameter.Controls.Add(this.numericUpDownRetries);
            this.groupBoxRunParameter.Controls.Add(this.numericUpDownResetCycle);
            this.groupBoxRunParameter.Name = "groupBoxRunParameter";
            this.groupBoxRunParameter.TabStop = false;
            // 
            // labelRetries
            // 
            resources.ApplyResources(this.labelRetries, "labelRetries");
            this.labelRetries.Name = "labelRetries";
            // 
            // labelResetCycle
            // 
            resources.ApplyResources(this.labelResetCycle, "labelResetCycle");
            this.labelResetCycle.Name = "labelResetCycle";
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
            this.labelPages.Name = "labelPages";
            // 
            // numericUpDownRetries
            // 
            resources.ApplyResources(this.numericUpDownRetries, "numericUpDownRetries");
            this.numericUpDownRetries.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownRetries.Name = "numericUpDownRetries";
            // 
            // numericUpDownResetCycle
            // 
            resources.ApplyResources(this.numericUpDownResetCycle, "numericUpDownResetCycle");
            this.numericUpDownResetCycle.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericUpDownResetCycle.Name = "numericUpDownResetCycle";
            // 
            // groupBoxTimeout
            // 
            resources.ApplyResources(this.groupBoxTimeout, "groupBoxTimeout");
            this.groupBoxTimeout.Controls.Add(this.labelTimeoutPerPage);
            this.groupBoxTimeout.Controls.Add(this.numericUpDownTimeout);
            this.groupBoxTimeout.Controls.Add(this.labelTimeoutUnit);
            this.groupBoxTimeout.Name = "groupBoxTimeout";
            this.groupBoxTimeout.TabStop = false;
            // 
            // labelTimeoutPerPage
            // 
            resources.ApplyResources(this.labelTimeoutPerPage, "labelTimeoutPerPage");
            this.labelTimeoutPerPage.Name = "labelTimeoutPerPage";
            // 
            // numericUpDownTimeout
            // 
            resources.ApplyResources(this.numericUpDownTimeout, "numericUpDownTimeout");
            this.numericUpDownTimeout.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTimeout.Name = "numericUpDownTimeout";
            this.numericUpDownTimeout.Value = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numericUpDownTimeout.ValueChanged += new System.EventHandler(this.numericUpDownTimeout_ValueChanged);
            this.numericUpDownTimeout.Leave += new System.EventHandler(this.numericUpDownTimeout_Leave);
            // 
            // labelTimeoutUnit
            // 
            resources.ApplyResources(this.labelTimeoutUnit, "labelTimeoutUnit");
            this.labelTimeoutUnit.Name = "labelTimeoutUnit";
            // 
            // checkBoxReadFullPage
            // 
            resources.ApplyResources(this.checkBoxReadFullPage, "checkBoxReadFullPage");
            this.checkBoxReadFullPage.Name = "checkBoxReadFullPage";
            this.checkBoxReadFullPage.UseVisualStyleBackColor = true;
            this.checkBoxReadFullPage.CheckedChanged += new System.EventHandler(this.checkBoxReadFullPage_CheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBoxInternalFields
            // 
            resources.ApplyResources(this.textBoxInternalFields, "textBoxInternalFields");
            this.textBoxInternalFields.Name = "textBoxInternalFields";
            this.textBoxInternalFields.TextChanged += new System.EventHandler(this.textBoxInternalFields_TextChanged);
            // 
            // checkBoxContinueOnError
            // 
            resources.ApplyResources(this.checkBoxContinueOnError, "checkBoxContinueOnError");
            this.checkBoxContinueOnError.Name = "checkBoxContinueOnError";
            this.checkBoxContinueOnError.UseVisualStyleBackColor = true;
            this.checkBoxContinueOnError.CheckedChanged += new System.EventHandler(this.checkBoxContinueOnError_CheckedChanged);
            // 
            // checkBoxGiveType
            // 
            resources.ApplyResources(this.checkBoxGiveType, "checkBoxGiveType");
            this.checkBoxGiveType.Name = "checkBoxGiveType";
            this.checkBoxGiveType.UseVisualStyleBackColor = true;
            this.checkBoxGiveType.CheckedChanged += new System.EventHandler(this.checkBoxGiveType_CheckedChanged);
            // 
            // groupBoxStopReading
            // 
            resources.ApplyResources(this.groupBoxStopReading, "groupBoxStopReading");
            this.groupBoxStopReading.Controls.Add(this.numericUpDown1);
            this.groupBoxStopReading.Controls.Add(this.textBox1);
            this.groupBoxStopReading.Controls.Add(this.labelStopPage);
            this.groupBoxStopReading.Controls.Add(this.labelStopForm);
            this.groupBoxStopReading.Name = "groupBoxStopReading";
            this.groupBoxStopReading.TabStop = false;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSourceRecognitionParameters, "StopReadingPageNumber", true));
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            // 
            // bindingSourceRecognitionParameters
            // 
            this.bindingSourceRecognitionParameters.DataSource = typeof(DrabeTix.Modules.Recognition.RecognitionSettings);
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceRecognitionParameters, "StopReadingFormName", true));
            this.textBox1.Name = "textBox1";
            // 
            // labelStopPage
            // 
            resources.ApplyResources(this.labelStopPage, "labelStopPage");
            this.labelStopPage.Name = "labelStopPage";
            // 
            // labelStopForm
            // 
            resources.ApplyResources(this.labelStopForm, "labelStopForm");
            this.labelStopForm.Name = "labelStopForm";
            // 
            // buttonDesignStudio
            // 
            this.buttonDesignStudio.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.buttonDesignStudio, "buttonDesignStudio");
            this.buttonDesignStudio.Name = "buttonDesignStudio";
            this.buttonDesignStudio.UseVisualStyleBackColor = false;
            this.buttonDesignStudio.Click += new System.EventHandler(this.buttonDesignStudio_Click);
            // 
            // buttonUpdateSchema
            // 
            resources.ApplyResources(this.buttonUpdateSchema, "buttonUpdateSchema");
            this.buttonUpdateSchema.Name = "buttonUpdateSchema";
            this.buttonUpdateSchema.UseVisualStyleBackColor = true;
            this.buttonUpdateSchema.Click += new System.EventHandler(this.buttonUpdateSchema_Click);
            // 
            // buttonSelectProjectFile
            // 
            resources.ApplyResources(this.buttonSelectProjectFile, "buttonSelectProjectFile");
            this.buttonSelectProjectFile.Name = "buttonSelectProjectFile";
            this.buttonSelectProjectFile.UseVisualStyleBackColor = true;
            this.buttonSelectProjectFile.Click += new System.EventHandler(this.buttonSelectProjectFile_Click);
            // 
            // textBoxRecognitionProjectFile
            // 
            resources.ApplyResources(this.textBoxRecognitionProjectFile, "textBoxRecognitionProjectFile");
            this.textBoxRecognitionProjectFile.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceRecognitionParameters, "ProjectFile", true));
            this.textBoxRecognitionProjectFile.Name = "textBoxRecognitionProjectFile";
            // 
            // labelRecognitionProjectFile
            // 
            resources.ApplyResources(this.labelRecognitionProjectFile, "labelRecognitionProjectFile");
            this.labelRecognitionProjectFile.Name = "labelRecognitionProjectFile";
            // 
            // tabPageTest
            // 
            this.tabPageTest.Controls.Add(this.buttonTestDataLocation);
            this.tabPageTest.Controls.Add(this.textBoxTestDataLocation);
            this.tabPageTest.Controls.Add(this.labelTestData);
            resources.ApplyResources(this.tabPageTest, "tabPageTest");
            this.tabPageTest.Name = "tabPageTest";
            this.tabPageTest.UseVisualStyleBackColor = true;
            // 
            // buttonTestDataLocation
            // 
            resources.ApplyResources(this.buttonTestDataLocation, "buttonTestDataLocation");
            this.buttonTestDataLocation.Name = "buttonTestDataLocation";
            this.buttonTestDataLocation.UseVisualStyleBackColor = true;
            this.buttonTestDataLocation.Click += new System.EventHandler(this.buttonTestDataLocation_Click);
            // 
            // textBoxTestDataLocation
            // 
            resources.ApplyResources(this.textBoxTestDataLocation, "textBoxTestDataLocation");
            this.textBoxTestDataLocation.Name = "textBoxTestDataLocation";
            this.textBoxTestDataLocation.TextChanged += new System.EventHandler(this.textTestDataLocation_TextChanged);
            // 
            // labelTestData
            // 
            resources.ApplyResources(this.labelTestData, "labelTestData");
            this.labelTestData.Name = "labelTestData";
            // 
            // tabPageNormalize
            // 
            resources.ApplyResources(this.tabPageNormalize, "tabPageNormalize");
            this.tabPageNormalize.Name = "tabPageNormalize";
            this.tabPageNormalize.UseVisualStyleBackColor = true;
            // 
            // tabPageWiring
            // 
            this.tabPageWiring.Controls.Add(this.argumentsControl);
            resources.ApplyResources(this.tabPageWiring, "tabPageWiring");
            this.tabPageWiring.Name = "tabPageWiring";
            this.tabPageWiring.UseVisualStyleBackColor = true;
            // 
            // argumentsControl
            // 
            resources.ApplyResources(this.argumentsControl, "argumentsControl");
            this.argumentsControl.Name = "argumentsControl";
            // 
            // RecognitionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Name = "RecognitionControl";
            this.Load += new System.EventHandler(this.RecognitionControl_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.groupBoxRunParameter.ResumeLayout(false);
            this.groupBoxRunParameter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownResetCycle)).EndInit();
            this.groupBoxTimeout.ResumeLayout(false);
            this.groupBoxTimeout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).EndInit();
            this.groupBoxStopReading.ResumeLayout(false);
            this.groupBoxStopReading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceRecognitionParameters)).EndInit();
            this.tabPageTest.ResumeLayout(false);
            this.tabPageTest.PerformLayout();
            this.tabPageWiring.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created with components, so Dispose releases it. Its DataSource starts as the settings
        /// type and becomes the instance in Configure.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSourceRecognitionParameters;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.GroupBox groupBoxStopReading;
        /// <summary>
        /// Bound only in InitializeComponent, to StopReadingPageNumber, with a range of 0 to 9999.
        /// It has no change handler, so the value reaches the settings only through the binding.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        /// <summary>
        /// Bound in InitializeComponent to StopReadingFormName. It has no change handler, so the
        /// value reaches the settings only through the binding.
        /// </summary>
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label labelStopPage;
        private System.Windows.Forms.Label labelStopForm;
        private System.Windows.Forms.Button buttonDesignStudio;
        private System.Windows.Forms.Button buttonUpdateSchema;
        private System.Windows.Forms.Button buttonSelectProjectFile;
        /// <summary>
        /// Bound to ProjectFile. buttonDesignStudio_Click tests its text to decide whether a
        /// default project must be created.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxRecognitionProjectFile;
        private System.Windows.Forms.Label labelRecognitionProjectFile;
        private System.Windows.Forms.TabPage tabPageNormalize;
        private System.Windows.Forms.TabPage tabPageTest;
        private System.Windows.Forms.Button buttonTestDataLocation;
        private System.Windows.Forms.TextBox textBoxTestDataLocation;
        private System.Windows.Forms.Label labelTestData;
        private System.Windows.Forms.CheckBox checkBoxGiveType;
        private System.Windows.Forms.CheckBox checkBoxContinueOnError;
        private System.Windows.Forms.Label labelTimeoutUnit;
        /// <summary>
        /// Range 1 to 100000, default 180. It has both a binding and a ValueChanged handler writing
        /// Timeout, plus a Leave handler that resyncs its text.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownTimeout;
        private System.Windows.Forms.Label labelTimeoutPerPage;
        private System.Windows.Forms.TextBox textBoxInternalFields;
        private System.Windows.Forms.Label label4;

        private System.Windows.Forms.TabPage tabPageWiring;
        private WiringControl argumentsControl;
        private System.Windows.Forms.CheckBox checkBoxReadFullPage;
        private System.Windows.Forms.GroupBox groupBoxRunParameter;
        private System.Windows.Forms.Label labelRetries;
        private System.Windows.Forms.Label labelResetCycle;
        private System.Windows.Forms.Label labelPages;
        /// <summary>
        /// Range 0 to 5, bound to Retries in Load. It has no change handler, so only the binding
        /// writes the value.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownRetries;
        /// <summary>
        /// Range 0 to 1000000, bound to ResetCycle in Load. It has no change handler, so only the
        /// binding writes the value.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownResetCycle;
        private System.Windows.Forms.GroupBox groupBoxTimeout;

    }
}
