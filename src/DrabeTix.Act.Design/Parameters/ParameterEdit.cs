/*
 * A tabbed WinForms control that shows and edits the parameter set of an ActEngine, and hands
 * repository-wide actions to its host through public events. Init stores the engine and its
 * Parameters object, and the change handlers write control values straight into that object. The
 * engine's ParameterChanged event runs the other way: its flags decide which groups of controls
 * are reloaded from the parameters. Buttons that need a repository are enabled only while a
 * connection is specified. Diagnose settings read in the constructor decide whether the expert
 * tabs and the reduce button appear at all. The text transformation tab rebuilds the whole pair
 * list from the list view on every edit and pushes it back into the parameters.
 */
namespace DrabeTix.Act.Design.Parameters
{
    using DrabeTix.Act.Engine;
    using DrabeTix.Data.Xml.Classes;
    using DrabeTix.Data.Xml.Schema.Design;
    using DrabeTix.Diagnostics.Tracing;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    public class ParameterEdit : UserControl
    {
        /// <summary>
        /// Each click event is raised with this control as sender and EventArgs.Empty. The host
        /// decides what the action does; this control only forwards the button press.
        /// </summary>
        public event EventHandler AnalyzeClick;
        public event EventHandler SwitchClick;
        public event EventHandler ShowSamplesClick;
        public event EventHandler TrainingClick;
        public event EventHandler ClassViewClick;
        /// <summary>
        /// Carries the folder chosen in the export dialog as its string payload.
        /// </summary>
        public event EventHandler<StringEventArgs> ExportToDirectoriesClick;
        public event EventHandler AnalyzeCandidatesClick;
        private Panel panelControl;
        private TabControl tabControlParameters;
        private TabPage tabPageGeneral;
        private GroupBox groupBoxRepository;
        private Button btnAnalyze;
        private Button btnSelectRepository;
        private Button btnShowSamples;
        private Button btnTraining;
        private TextBox textBoxRepository;
        private TabPage tabPageAdvanced;
        private GroupBox groupBoxParametersRuntime;
        private ComboBox comboBoxSetDocumentType;
        private TextBox txtClassFilter;
        private Label lblResultField;
        private Label labelSetDocumentType;
        private Label lblClassFilter;
        private TextBox txtResultField;
        private CheckBox checkBoxClassifyUnknownsOnly;
        /// <summary>
        /// Created with the control, then added to groupBoxThresholds and docked to fill in the
        /// constructor; Init binds it to the serializer's Thresholds.
        /// </summary>
        private ThresholdEdit thresholdEdit = new ThresholdEdit();
        private Button buttonClassView;
        private GroupBox groupBoxTrainingParameters;
        private ComboBox comboBoxTrainingMode;
        private Label labelTrainingMode;
        private Button buttonExportToDirectories;
        private TabPage tabPageClassTree;
        private TabPage tabPageExperts;
        private GroupBox groupBoxThresholds;
        private GroupBox groupBoxParameterRuntime;
        private TextBox textBoxPoorOcrQualityClassName;
        private Label labelPoorOcrQualityClassName;
        private TextBox textBoxOcrQualityThreshold;
        private Label labelOcrQualityThreshold;
        private TrackBar trackBarOcrQualityThreshold;
        private CheckBox checkBoxTuned;
        private ComboBox comboBoxClassifierMode;
        private Label labelClassifiermode;
        private Label lblNumberOfPages;
        private NumericUpDown numPages;
        private GroupBox groupBoxClassTree;
        private Button buttonMergeClasses;
        private ComboBox comboBoxClassRoots;
        private Label labelClassRoot;
        private TabPage tabPageTextTransformations;
        private ListView listViewTextTransformations;
        private ColumnHeader columnHeaderSearch;
        private ColumnHeader columnHeaderReplace;
        private ContextMenuStrip contextMenuStripSearchReplace;
        private ToolStripMenuItem insertToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private Label labelTextTransformations;
        private Button buttonIrritatingText;
        private Button buttonDefault;
        private Button buttonAnalyzeCandidates;
        private Button buttonReduceRepository;
        private GroupBox groupBoxTuning;
        private Button buttonEditIgnoreRegex;
        private TextBox textBoxIgnoreRegex;
        private Label labelIgnoreRegex;
        private Label labelClassificationType;
        private ComboBox comboBoxClassificationType;
        /// <summary>
        /// Owns the context menu strip, so Dispose releases it together with the control.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Null until Init or the first ParameterChanged event supplies it; the change handlers
        /// write through it without checking, so Init is expected before the user edits anything.
        /// </summary>
        private ParameterSerializer parameterSerializer;
        /// <summary>
        /// Set only in Init. The class tree, text transformation and reduce repository features
        /// reach the engine through it.
        /// </summary>
        private ActEngine engine;

        /// <summary>
        /// Shared tracer used to log field names that the serializer rejects.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ParameterEdit));

        public ParameterEdit()
        {
            // Set regular font as standard font
            this.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);

            // Handlers are attached only after InitializeComponent, so the initial values it sets
            // (trackbar 50, page count 1) raise no writes into the still-null serializer.
            this.InitializeComponent();
            this.comboBoxClassRoots.SelectedIndexChanged += new EventHandler(this.comboBoxClassRoots_SelectedIndexChanged);
            this.buttonMergeClasses.Click += new EventHandler(this.buttonMergeClasses_Click);
            this.txtResultField.TextChanged += new System.EventHandler(this.txtResultField_TextChanged);
            this.txtClassFilter.TextChanged += new System.EventHandler(this.txtClassFilter_TextChanged);
            this.comboBoxSetDocumentType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSetDocumentType_SelectedIndexChanged);
            this.tabPageGeneral.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.tabPageGeneral_HelpRequested);
            this.buttonExportToDirectories.Click += new EventHandler(this.buttonExportToDirectories_Click);
            this.buttonClassView.Click += new EventHandler(this.buttonClassView_Click);
            this.tabPageAdvanced.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.tabPageAdvanced_HelpRequested);
            this.comboBoxTrainingMode.SelectedIndexChanged += new EventHandler(this.comboBoxTrainingMode_SelectedIndexChanged);
            this.textBoxPoorOcrQualityClassName.TextChanged += new EventHandler(this.textBoxPoorOcrQualityClassName_TextChanged);
            this.trackBarOcrQualityThreshold.Scroll += new EventHandler(this.trackBarOcrQualityThreshold_Scroll);
            this.checkBoxTuned.CheckedChanged += new EventHandler(this.checkBoxTuned_CheckedChanged);

            // Without the ExpertsTabPage setting, the experts and text transformation tabs are
            // dropped. The scroll height then ends at the bottom of the training group, plus the
            // tab header height, plus a 40 pixel margin.
            if (Configuration.DiagnoseSetting("ExpertsTabPage") == null)
            {
                // remove text transformations and experts tab pages
                this.tabControlParameters.TabPages.Remove(this.tabPageTextTransformations);
                this.tabControlParameters.TabPages.Remove(this.tabPageExperts);
                this.panelControl.AutoScrollMinSize = new System.Drawing.Size(
                    this.panelControl.AutoScrollMinSize.Width,
                    this.groupBoxTrainingParameters.Top + this.groupBoxTrainingParameters.Height + this.tabControlParameters.ItemSize.Height + 40);
            }
            else
            {
                // default height
                int panelParams = this.groupBoxParameterRuntime.Height;

                // The experts runtime group keeps its resource height when PoorOcrQuality is set.
                // Otherwise it shrinks to 112, or to 177 when TunedClassifierSetting is present,
                // which cuts off the OCR quality controls below that height.
                if (Configuration.DiagnoseSetting("PoorOcrQuality") == null)
                {
                    if (Configuration.DiagnoseSetting("TunedClassifierSetting") == null)
                        panelParams = 112;
                    else
                        panelParams = 177;
                }

                this.groupBoxParameterRuntime.Height = panelParams;
                // Same scroll-height rule as above, measured from the bottom of the resized
                // experts group.
                this.panelControl.AutoScrollMinSize = new System.Drawing.Size(
                    this.panelControl.AutoScrollMinSize.Width,
                    this.groupBoxParameterRuntime.Top + this.groupBoxParameterRuntime.Height + this.tabControlParameters.ItemSize.Height + 40);
            }

            this.numPages.ValueChanged += new System.EventHandler(this.numPages_ValueChanged);
            this.btnAnalyze.Click += new System.EventHandler(this.btnAnalyze_Click);
            this.btnSelectRepository.Click += new System.EventHandler(this.btnSwitch_Click);
            this.btnShowSamples.Click += new System.EventHandler(this.btnOpen_Click);
            this.btnTraining.Click += new System.EventHandler(this.btnTraining_Click);
            this.comboBoxClassifierMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxClassifierMode_SelectedIndexChanged);
            this.groupBoxThresholds.Controls.Add(this.thresholdEdit);
            this.thresholdEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            // SelectedIndex is cast directly to and from SetDocumentType in both directions, so
            // these five captions must stay in the order of that enum's numeric values.
            this.comboBoxSetDocumentType.Items.Add("Never");
            this.comboBoxSetDocumentType.Items.Add("Found Unknown");
            this.comboBoxSetDocumentType.Items.Add("ACT Succeeded");
            this.comboBoxSetDocumentType.Items.Add("Found Unknown And ACT Succeeded");
            this.comboBoxSetDocumentType.Items.Add("Always");
            // Enum.GetNames returns names sorted by value. The cast from index to ClassifierMode
            // holds only while those values run 0, 1, 2 and so on without gaps.
            this.comboBoxClassifierMode.Items.AddRange(Enum.GetNames(typeof(ClassifierMode)));
            // Shows the trackbar's designer value (50) until the parameters are loaded.
            this.textBoxOcrQualityThreshold.Text = this.trackBarOcrQualityThreshold.Value.ToString(CultureInfo.InvariantCulture);

            // Without the ReduceRepository setting, the button is hidden and the repository group
            // is made 32 pixels shorter to close the gap it leaves.
            if (Configuration.DiagnoseSetting("ReduceRepository") == null)
            {
                // hide reduce repository button
                this.buttonReduceRepository.Visible = false;
                this.groupBoxRepository.Size = new System.Drawing.Size(this.groupBoxRepository.Size.Width, this.groupBoxRepository.Size.Height - 32);
            }
        }

        /// <summary>
        /// The On… raisers do nothing when no handler is attached; being virtual, a derived control
        /// can intercept them.
        /// </summary>
        protected virtual void OnClassViewClick()
        {
            if (this.ClassViewClick != null)
                this.ClassViewClick(this, EventArgs.Empty);
        }

        protected virtual void OnAnalyzeClick()
        {
            if (this.AnalyzeClick != null)
                this.AnalyzeClick(this, EventArgs.Empty);
        }

        protected virtual void OnAnalyzeCandidatesClick()
        {
            if (this.AnalyzeCandidatesClick != null)
                this.AnalyzeCandidatesClick(this, EventArgs.Empty);
        }

        protected virtual void OnSwitchClick()
        {
            if (this.SwitchClick != null)
                this.SwitchClick(this, EventArgs.Empty);
        }

        protected virtual void OnShowSamplesClick()
        {
            if (this.ShowSamplesClick != null)
                this.ShowSamplesClick(this, EventArgs.Empty);
        }

        protected virtual void OnTrainingClick()
        {
            if (this.TrainingClick != null)
                this.TrainingClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wraps the chosen folder path in StringEventArgs for subscribers.
        /// </summary>
        protected virtual void OnExportToDirectoriesClick(string savePath)
        {
            if (this.ExportToDirectoriesClick != null)
                this.ExportToDirectoriesClick(this, new StringEventArgs(savePath));
        }

        /// <summary>
        /// Disposes the component container only on an explicit dispose, not from the finalizer
        /// path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree, with texts, sizes and positions coming from the resource file.
        /// Layout is suspended while children are added. Some handlers are wired here and the rest
        /// in the constructor. The trackbar runs 0 to 100 starting at 50, and the page count runs 1
        /// to 1000 starting at 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterEdit));
            this.panelControl = new System.Windows.Forms.Panel();
            this.tabControlParameters = new System.Windows.Forms.TabControl();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.groupBoxRepository = new System.Windows.Forms.GroupBox();
            this.buttonReduceRepository = new System.Windows.Forms.Button();
            this.buttonAnalyzeCandidates = new System.Windows.Forms.Button();
            this.buttonExportToDirectories = new System.Windows.Forms.Button();
            this.buttonClassView = new System.Windows.Forms.Button();
            this.btnAnalyze = new System.Windows.Forms.Button();
            this.btnSelectRepository = new System.Windows.Forms.Button();
            this.btnShowSamples = new System.Windows.Forms.Button();
            this.btnTraining = new System.Windows.Forms.Button();
            this.textBoxRepository = new System.Windows.Forms.TextBox();
            this.tabPageAdvanced = new System.Windows.Forms.TabPage();
            this.groupBoxTuning = new System.Windows.Forms.GroupBox();
            this.buttonEditIgnoreRegex = new System.Windows.Forms.Button();
            this.textBoxIgnoreRegex = new System.Windows.Forms.TextBox();
            this.labelIgnoreRegex = new System.Windows.Forms.Label();
            this.groupBoxTrainingParameters = new System.Windows.Forms.GroupBox();
            this.comboBoxTrainingMode = new System.Windows.Forms.ComboBox();
            this.labelTrainingMode = new System.Windows.Forms.Label();
            this.groupBoxParametersRuntime = new System.Windows.Forms.GroupBox();
            this.labelClassificationType = new System.Windows.Forms.Label();
            this.comboBoxClassificationType = new System.Windows.Forms.ComboBox();
            this.checkBoxClassifyUnknownsOnly = new System.Windows.Forms.CheckBox();
            this.comboBoxSetDocumentType = new System.Windows.Forms.ComboBox();
            this.txtClassFilter = new System.Windows.Forms.TextBox();
            this.lblResultField = new System.Windows.Forms.Label();
            this.labelSetDocumentType = new System.Windows.Forms.Label();
            this.lblClassFilter = new System.Windows.Forms.Label();
            this.txtResultField = new System.Windows.Forms.TextBox();
            this.tabPageClassTree = new System.Windows.Forms.TabPage();
            this.groupBoxClassTree = new System.Windows.Forms.GroupBox();
            this.buttonMergeClasses = new System.Windows.Forms.Button();
            this.comboBoxClassRoots = new System.Windows.Forms.ComboBox();
            this.labelClassRoot = new System.Windows.Forms.Label();
            this.tabPageExperts = new System.Windows.Forms.TabPage();
            this.groupBoxParameterRuntime = new System.Windows.Forms.GroupBox();
            this.textBoxPoorOcrQualityClassName = new System.Windows.Forms.TextBox();
            this.labelPoorOcrQualityClassName = new System.Windows.Forms.Label();
            this.textBoxOcrQualityThreshold = new System.Windows.Forms.TextBox();
            this.labelOcrQualityThreshold = new System.Windows.Forms.Label();
            this.trackBarOcrQualityThreshold = new System.Windows.Forms.TrackBar();
            this.checkBoxTuned = new System.Windows.Forms.CheckBox();
            this.comboBoxClassifierMode = new System.Windows.Forms.ComboBox();
            this.labelClassifiermode = new System.Windows.Forms.Label();
            this.lblNumberOfPages = new System.Windows.Forms.Label();
            this.numPages = new System.Windows.Forms.NumericUpDown();
            this.groupBoxThresholds = new System.Windows.Forms.GroupBox();
            this.tabPageTextTransformations = new System.Windows.Forms.TabPage();
            this.buttonDefault = new System.Windows.Forms.Button();
            this.buttonIrritatingText = new System.Windows.Forms.Button();
            this.labelTextTransformations = new System.Windows.Forms.Label();
            this.listViewTextTransformations = new System.Windows.Forms.ListView();
            this.columnHeaderSearch = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderReplace = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripSearchReplace = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.insertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelControl.SuspendLayout();
            this.tabControlParameters.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.groupBoxRepository.SuspendLayout();
            this.tabPageAdvanced.SuspendLayout();
            this.groupBoxTuning.SuspendLayout();
            this.groupBoxTrainingParameters.SuspendLayout();
            this.groupBoxParametersRuntime.SuspendLayout();
            this.tabPageClassTree.SuspendLayout();
            this.groupBoxClassTree.SuspendLayout();
            this.tabPageExperts.SuspendLayout();
            this.groupBoxParameterRuntime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarOcrQualityThreshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPages)).BeginInit();
            this.tabPageTextTransformations.SuspendLayout();
            this.contextMenuStripSearchReplace.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.Controls.Add(this.tabControlParameters);
            this.panelControl.Name = "panelControl";
            // 
            // tabControlParameters
            // 
            this.tabControlParameters.Controls.Add(this.tabPageGeneral);
            this.tabControlParameters.Controls.Add(this.tabPageAdvanced);
            this.tabControlParameters.Controls.Add(this.tabPageClassTree);
            this.tabControlParameters.Controls.Add(this.tabPageExperts);
            this.tabControlParameters.Controls.Add(this.tabPageTextTransformations);
            resources.ApplyResources(this.tabControlParameters, "tabControlParameters");
            this.tabControlParameters.Name = "tabControlParameters";
            this.tabControlParameters.SelectedIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.groupBoxRepository);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            // 
            // groupBoxRepository
            // 
            resources.ApplyResources(this.groupBoxRepository, "groupBoxRepository");
            this.groupBoxRepository.Controls.Add(this.buttonReduceRepository);
            this.groupBoxRepository.Controls.Add(this.buttonAnalyzeCandidates);
            this.groupBoxRepository.Controls.Add(this.buttonExportToDirectories);
            this.groupBoxRepository.Controls.Add(this.buttonClassView);
            this.groupBoxRepository.Controls.Add(this.btnAnalyze);
            this.groupBoxRepository.Controls.Add(this.btnSelectRepository);
            this.groupBoxRepository.Controls.Add(this.btnShowSamples);
            this.groupBoxRepository.Controls.Add(this.btnTraining);
            this.groupBoxRepository.Controls.Add(this.textBoxRepository);
            this.groupBoxRepository.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxRepository.Name = "groupBoxRepository";
            this.groupBoxRepository.TabStop = false;
            // 
            // buttonReduceRepository
            // 
            resources.ApplyResources(this.buttonReduceRepository, "buttonReduceRepository");
            this.buttonReduceRepository.Name = "buttonReduceRepository";
            this.buttonReduceRepository.UseVisualStyleBackColor = true;
            this.buttonReduceRepository.Click += new System.EventHandler(this.buttonReduceRepository_Click);
            // 
            // buttonAnalyzeCandidates
            // 
            resources.ApplyResources(this.buttonAnalyzeCandidates, "buttonAnalyzeCandidates");
            this.buttonAnalyzeCandidates.Name = "buttonAnalyzeCandidates";
            this.buttonAnalyzeCandidates.UseVisualStyleBackColor = true;
            this.buttonAnalyzeCandidates.Click += new System.EventHandler(this.buttonAnalyzeCandidates_Click);
            // 
            // buttonExportToDirectories
            // 
            resources.ApplyResources(this.buttonExportToDirectories, "buttonExportToDirectories");
            this.buttonExportToDirectories.Name = "buttonExportToDirectories";
            this.buttonExportToDirectories.UseVisualStyleBackColor = true;
            // 
            // buttonClassView
            // 
            resources.ApplyResources(this.buttonClassView, "buttonClassView");
            this.buttonClassView.Name = "buttonClassView";
            this.buttonClassView.UseVisualStyleBackColor = true;
            // 
            // btnAnalyze
            // 
            resources.ApplyResources(this.btnAnalyze, "btnAnalyze");
            this.btnAnalyze.Name = "btnAnalyze";
            // 
            // btnSelectRepository
            // 
            resources.ApplyResources(this.btnSelectRepository, "btnSelectRepository");
            this.btnSelectRepository.Name = "btnSelectRepository";
            // 
            // btnShowSamples
            // 
            resources.ApplyResources(this.btnShowSamples, "btnShowSamples");
            this.btnShowSamples.Name = "btnShowSamples";
            // 
            // btnTraining
            // 
            resources.ApplyResources(this.btnTraining, "btnTraining");
            this.btnTraining.Name = "btnTraining";
            // 
            // textBoxRepository
            // 
            resources.ApplyResources(this.textBoxRepository, "textBoxRepository");
            this.textBoxRepository.Name = "textBoxRepository";
            this.textBoxRepository.ReadOnly = true;
            // 
            // tabPageAdvanced
            // 
            this.tabPageAdvanced.Controls.Add(this.groupBoxTuning);
            this.tabPageAdvanced.Controls.Add(this.groupBoxTrainingParameters);
            this.tabPageAdvanced.Controls.Add(this.groupBoxParametersRuntime);
            resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
            this.tabPageAdvanced.Name = "tabPageAdvanced";
            // 
            // groupBoxTuning
            // 
            resources.ApplyResources(this.groupBoxTuning, "groupBoxTuning");
            this.groupBoxTuning.Controls.Add(this.buttonEditIgnoreRegex);
            this.groupBoxTuning.Controls.Add(this.textBoxIgnoreRegex);
            this.groupBoxTuning.Controls.Add(this.labelIgnoreRegex);
            this.groupBoxTuning.Name = "groupBoxTuning";
            this.groupBoxTuning.TabStop = false;
            // 
            // buttonEditIgnoreRegex
            // 
            resources.ApplyResources(this.buttonEditIgnoreRegex, "buttonEditIgnoreRegex");
            this.buttonEditIgnoreRegex.Name = "buttonEditIgnoreRegex";
            this.buttonEditIgnoreRegex.UseVisualStyleBackColor = true;
            this.buttonEditIgnoreRegex.Click += new System.EventHandler(this.buttonEditIgnoreRegex_Click);
            // 
            // textBoxIgnoreRegex
            // 
            resources.ApplyResources(this.textBoxIgnoreRegex, "textBoxIgnoreRegex");
            this.textBoxIgnoreRegex.Name = "textBoxIgnoreRegex";
            this.textBoxIgnoreRegex.ReadOnly = true;
            // 
            // labelIgnoreRegex
            // 
            this.labelIgnoreRegex.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.labelIgnoreRegex, "labelIgnoreRegex");
            this.labelIgnoreRegex.Name = "labelIgnoreRegex";
            // 
            // groupBoxTrainingParameters
            // 
            resources.ApplyResources(this.groupBoxTrainingParameters, "groupBoxTrainingParameters");
            this.groupBoxTrainingParameters.Controls.Add(this.comboBoxTrainingMode);
            this.groupBoxTrainingParameters.Controls.Add(this.labelTrainingMode);
            this.groupBoxTrainingParameters.Name = "groupBoxTrainingParameters";
            this.groupBoxTrainingParameters.TabStop = false;
            // 
            // comboBoxTrainingMode
            // 
            resources.ApplyResources(this.comboBoxTrainingMode, "comboBoxTrainingMode");
            this.comboBoxTrainingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTrainingMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxTrainingMode.Items"),
            resources.GetString("comboBoxTrainingMode.Items1"),
            resources.GetString("comboBoxTrainingMode.Items2")});
            this.comboBoxTrainingMode.Name = "comboBoxTrainingMode";
            // 
            // labelTrainingMode
            // 
            this.labelTrainingMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.labelTrainingMode, "labelTrainingMode");
            this.labelTrainingMode.Name = "labelTrainingMode";
            // 
            // groupBoxParametersRuntime
            // 
            resources.ApplyResources(this.groupBoxParametersRuntime, "groupBoxParametersRuntime");
            this.groupBoxParametersRuntime.Controls.Add(this.labelClassificationType);
            this.groupBoxParametersRuntime.Controls.Add(this.comboBoxClassificationType);
            this.groupBoxParametersRuntime.Controls.Add(this.checkBoxClassifyUnknownsOnly);
            this.groupBoxParametersRuntime.Controls.Add(this.comboBoxSetDocumentType);
            this.groupBoxParametersRuntime.Controls.Add(this.txtClassFilter);
            this.groupBoxParametersRuntime.Controls.Add(this.lblResultField);
            this.groupBoxParametersRuntime.Controls.Add(this.labelSetDocumentType);
            this.groupBoxParametersRuntime.Controls.Add(this.lblClassFilter);
            this.groupBoxParametersRuntime.Controls.Add(this.txtResultField);
            this.groupBoxParametersRuntime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxParametersRuntime.Name = "groupBoxParametersRuntime";
            this.groupBoxParametersRuntime.TabStop = false;
            // 
            // labelClassificationType
            // 
            resources.ApplyResources(this.labelClassificationType, "labelClassificationType");
            this.labelClassificationType.Name = "labelClassificationType";
            // 
            // comboBoxClassificationType
            // 
            resources.ApplyResources(this.comboBoxClassificationType, "comboBoxClassificationType");
            this.comboBoxClassificationType.FormattingEnabled = true;
            this.comboBoxClassificationType.Items.AddRange(new object[] {
            resources.GetString("comboBoxClassificationType.Items"),
            resources.GetString("comboBoxClassificationType.Items1")});
            this.comboBoxClassificationType.Name = "comboBoxClassificationType";
            this.comboBoxClassificationType.SelectedIndexChanged += new System.EventHandler(this.comboBoxClassificationType_SelectedIndexChanged);
            // 
            // checkBoxClassifyUnknownsOnly
            // 
            resources.ApplyResources(this.checkBoxClassifyUnknownsOnly, "checkBoxClassifyUnknownsOnly");
            this.checkBoxClassifyUnknownsOnly.Name = "checkBoxClassifyUnknownsOnly";
            this.checkBoxClassifyUnknownsOnly.CheckedChanged += new System.EventHandler(this.checkBoxClassifyUnknownsOnly_CheckedChanged);
            // 
            // comboBoxSetDocumentType
            // 
            resources.ApplyResources(this.comboBoxSetDocumentType, "comboBoxSetDocumentType");
            this.comboBoxSetDocumentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSetDocumentType.Name = "comboBoxSetDocumentType";
            // 
            // txtClassFilter
            // 
            resources.ApplyResources(this.txtClassFilter, "txtClassFilter");
            this.txtClassFilter.Name = "txtClassFilter";
            // 
            // lblResultField
            // 
            this.lblResultField.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblResultField, "lblResultField");
            this.lblResultField.Name = "lblResultField";
            // 
            // labelSetDocumentType
            // 
            this.labelSetDocumentType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.labelSetDocumentType, "labelSetDocumentType");
            this.labelSetDocumentType.Name = "labelSetDocumentType";
            // 
            // lblClassFilter
            // 
            this.lblClassFilter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblClassFilter, "lblClassFilter");
            this.lblClassFilter.Name = "lblClassFilter";
            // 
            // txtResultField
            // 
            resources.ApplyResources(this.txtResultField, "txtResultField");
            this.txtResultField.Name = "txtResultField";
            // 
            // tabPageClassTree
            // 
            this.tabPageClassTree.Controls.Add(this.groupBoxClassTree);
            resources.ApplyResources(this.tabPageClassTree, "tabPageClassTree");
            this.tabPageClassTree.Name = "tabPageClassTree";
            // 
            // groupBoxClassTree
            // 
            resources.ApplyResources(this.groupBoxClassTree, "groupBoxClassTree");
            this.groupBoxClassTree.Controls.Add(this.buttonMergeClasses);
            this.groupBoxClassTree.Controls.Add(this.comboBoxClassRoots);
            this.groupBoxClassTree.Controls.Add(this.labelClassRoot);
            this.groupBoxClassTree.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxClassTree.Name = "groupBoxClassTree";
            this.groupBoxClassTree.TabStop = false;
            // 
            // buttonMergeClasses
            // 
            resources.ApplyResources(this.buttonMergeClasses, "buttonMergeClasses");
            this.buttonMergeClasses.Name = "buttonMergeClasses";
            this.buttonMergeClasses.UseVisualStyleBackColor = true;
            // 
            // comboBoxClassRoots
            // 
            resources.ApplyResources(this.comboBoxClassRoots, "comboBoxClassRoots");
            this.comboBoxClassRoots.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxClassRoots.FormattingEnabled = true;
            this.comboBoxClassRoots.Name = "comboBoxClassRoots";
            // 
            // labelClassRoot
            // 
            resources.ApplyResources(this.labelClassRoot, "labelClassRoot");
            this.labelClassRoot.Name = "labelClassRoot";
            // 
            // tabPageExperts
            // 
            this.tabPageExperts.Controls.Add(this.groupBoxParameterRuntime);
            this.tabPageExperts.Controls.Add(this.groupBoxThresholds);
            resources.ApplyResources(this.tabPageExperts, "tabPageExperts");
            this.tabPageExperts.Name = "tabPageExperts";
            // 
            // groupBoxParameterRuntime
            // 
            this.groupBoxParameterRuntime.Controls.Add(this.textBoxPoorOcrQualityClassName);
            this.groupBoxParameterRuntime.Controls.Add(this.labelPoorOcrQualityClassName);
            this.groupBoxParameterRuntime.Controls.Add(this.textBoxOcrQualityThreshold);
            this.groupBoxParameterRuntime.Controls.Add(this.labelOcrQualityThreshold);
            this.groupBoxParameterRuntime.Controls.Add(this.trackBarOcrQualityThreshold);
            this.groupBoxParameterRuntime.Controls.Add(this.checkBoxTuned);
            this.groupBoxParameterRuntime.Controls.Add(this.comboBoxClassifierMode);
            this.groupBoxParameterRuntime.Controls.Add(this.labelClassifiermode);
            this.groupBoxParameterRuntime.Controls.Add(this.lblNumberOfPages);
            this.groupBoxParameterRuntime.Controls.Add(this.numPages);
            this.groupBoxParameterRuntime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.groupBoxParameterRuntime, "groupBoxParameterRuntime");
            this.groupBoxParameterRuntime.Name = "groupBoxParameterRuntime";
            this.groupBoxParameterRuntime.TabStop = false;
            // 
            // textBoxPoorOcrQualityClassName
            // 
            resources.ApplyResources(this.textBoxPoorOcrQualityClassName, "textBoxPoorOcrQualityClassName");
            this.textBoxPoorOcrQualityClassName.Name = "textBoxPoorOcrQualityClassName";
            // 
            // labelPoorOcrQualityClassName
            // 
            resources.ApplyResources(this.labelPoorOcrQualityClassName, "labelPoorOcrQualityClassName");
            this.labelPoorOcrQualityClassName.Name = "labelPoorOcrQualityClassName";
            // 
            // textBoxOcrQualityThreshold
            // 
            resources.ApplyResources(this.textBoxOcrQualityThreshold, "textBoxOcrQualityThreshold");
            this.textBoxOcrQualityThreshold.Name = "textBoxOcrQualityThreshold";
            this.textBoxOcrQualityThreshold.ReadOnly = true;
            // 
            // labelOcrQualityThreshold
            // 
            resources.ApplyResources(this.labelOcrQualityThreshold, "labelOcrQualityThreshold");
            this.labelOcrQualityThreshold.Name = "labelOcrQualityThreshold";
            // 
            // trackBarOcrQualityThreshold
            // 
            resources.ApplyResources(this.trackBarOcrQualityThreshold, "trackBarOcrQualityThreshold");
            this.trackBarOcrQualityThreshold.Maximum = 100;
            this.trackBarOcrQualityThreshold.Name = "trackBarOcrQualityThreshold";
            this.trackBarOcrQualityThreshold.TickFrequency = 5;
            this.trackBarOcrQualityThreshold.Value = 50;
            // 
            // checkBoxTuned
            // 
            resources.ApplyResources(this.checkBoxTuned, "checkBoxTuned");
            this.checkBoxTuned.Name = "checkBoxTuned";
            this.checkBoxTuned.UseVisualStyleBackColor = true;
            // 
            // comboBoxClassifierMode
            // 
            resources.ApplyResources(this.comboBoxClassifierMode, "comboBoxClassifierMode");
            this.comboBoxClassifierMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxClassifierMode.Name = "comboBoxClassifierMode";
            // 
            // labelClassifiermode
            // 
            this.labelClassifiermode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.labelClassifiermode, "labelClassifiermode");
            this.labelClassifiermode.Name = "labelClassifiermode";
            // 
            // lblNumberOfPages
            // 
            this.lblNumberOfPages.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblNumberOfPages, "lblNumberOfPages");
            this.lblNumberOfPages.Name = "lblNumberOfPages";
            // 
            // numPages
            // 
            resources.ApplyResources(this.numPages, "numPages");
            this.numPages.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numPages.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPages.Name = "numPages";
            this.numPages.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupBoxThresholds
            // 
            this.groupBoxThresholds.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.groupBoxThresholds, "groupBoxThresholds");
            this.groupBoxThresholds.Name = "groupBoxThresholds";
            this.groupBoxThresholds.TabStop = false;
            // 
            // tabPageTextTransformations
            // 
            this.tabPageTextTransformations.Controls.Add(this.buttonDefault);
            this.tabPageTextTransformations.Controls.Add(this.buttonIrritatingText);
            this.tabPageTextTransformations.Controls.Add(this.labelTextTransformations);
            this.tabPageTextTransformations.Controls.Add(this.listViewTextTransformations);
            resources.ApplyResources(this.tabPageTextTransformations, "tabPageTextTransformations");
            this.tabPageTextTransformations.Name = "tabPageTextTransformations";
            this.tabPageTextTransformations.UseVisualStyleBackColor = true;
            this.tabPageTextTransformations.Enter += new System.EventHandler(this.tabPageReplace_Enter);
            // 
            // buttonDefault
            // 
            resources.ApplyResources(this.buttonDefault, "buttonDefault");
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.UseVisualStyleBackColor = true;
            this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
            // 
            // buttonIrritatingText
            // 
            resources.ApplyResources(this.buttonIrritatingText, "buttonIrritatingText");
            this.buttonIrritatingText.Name = "buttonIrritatingText";
            this.buttonIrritatingText.UseVisualStyleBackColor = true;
            this.buttonIrritatingText.Click += new System.EventHandler(this.buttonIrritatingText_Click);
            // 
            // labelTextTransformations
            // 
            resources.ApplyResources(this.labelTextTransformations, "labelTextTransformations");
            this.labelTextTransformations.Name = "labelTextTransformations";
            // 
            // listViewTextTransformations
            // 
            resources.ApplyResources(this.listViewTextTransformations, "listViewTextTransformations");
            this.listViewTextTransformations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSearch,
            this.columnHeaderReplace});
            this.listViewTextTransformations.ContextMenuStrip = this.contextMenuStripSearchReplace;
            this.listViewTextTransformations.FullRowSelect = true;
            this.listViewTextTransformations.Name = "listViewTextTransformations";
            this.listViewTextTransformations.UseCompatibleStateImageBehavior = false;
            this.listViewTextTransformations.View = System.Windows.Forms.View.Details;
            this.listViewTextTransformations.SelectedIndexChanged += new System.EventHandler(this.listViewTextTransformations_SelectedIndexChanged);
            // 
            // columnHeaderSearch
            // 
            resources.ApplyResources(this.columnHeaderSearch, "columnHeaderSearch");
            // 
            // columnHeaderReplace
            // 
            resources.ApplyResources(this.columnHeaderReplace, "columnHeaderReplace");
            // 
            // contextMenuStripSearchReplace
            // 
            this.contextMenuStripSearchReplace.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStripSearchReplace.Name = "contextMenuStripSearchReplace";
            resources.ApplyResources(this.contextMenuStripSearchReplace, "contextMenuStripSearchReplace");
            this.contextMenuStripSearchReplace.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripSearchReplace_Opening);
            // 
            // insertToolStripMenuItem
            // 
            this.insertToolStripMenuItem.Name = "insertToolStripMenuItem";
            resources.ApplyResources(this.insertToolStripMenuItem, "insertToolStripMenuItem");
            this.insertToolStripMenuItem.Click += new System.EventHandler(this.insertToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // ParameterEdit
            // 
            this.Controls.Add(this.panelControl);
            this.Name = "ParameterEdit";
            resources.ApplyResources(this, "$this");
            this.panelControl.ResumeLayout(false);
            this.tabControlParameters.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.groupBoxRepository.ResumeLayout(false);
            this.groupBoxRepository.PerformLayout();
            this.tabPageAdvanced.ResumeLayout(false);
            this.groupBoxTuning.ResumeLayout(false);
            this.groupBoxTuning.PerformLayout();
            this.groupBoxTrainingParameters.ResumeLayout(false);
            this.groupBoxParametersRuntime.ResumeLayout(false);
            this.groupBoxParametersRuntime.PerformLayout();
            this.tabPageClassTree.ResumeLayout(false);
            this.groupBoxClassTree.ResumeLayout(false);
            this.groupBoxClassTree.PerformLayout();
            this.tabPageExperts.ResumeLayout(false);
            this.groupBoxParameterRuntime.ResumeLayout(false);
            this.groupBoxParameterRuntime.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarOcrQualityThreshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPages)).EndInit();
            this.tabPageTextTransformations.ResumeLayout(false);
            this.tabPageTextTransformations.PerformLayout();
            this.contextMenuStripSearchReplace.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds the repository caption shown in the read-only box. Example: name "Main", computer
        /// "SRV", instance "SQL1", database "Act" gives "Main (SRV\SQL1#Act)". An empty name shows
        /// as "&lt;Default&gt;", and an empty instance drops the backslash part, giving "Main
        /// (SRV#Act)".
        /// </summary>
        private string GetRepositoryFromConnectionString()
        {
            if (!this.parameterSerializer.ConnectionSpecified)
                return "Select a repository.";

            return (this.parameterSerializer.RepositoryName != "" ? this.parameterSerializer.RepositoryName : "<Default>") + 
                " (" +
                this.parameterSerializer.ComputerName +
                (string.IsNullOrEmpty(this.parameterSerializer.ComputerConnection.InstanceName) ? "" : @"\" + this.parameterSerializer.ComputerConnection.InstanceName) +
                "#" + this.parameterSerializer.ComputerConnection.DatabaseName +
                ")";
        }

        /// <summary>
        /// Enables or disables the seven repository-bound buttons together. The select repository
        /// button is left untouched, so a repository can still be chosen without a connection.
        /// </summary>
        private void UpdateConnectionString()
        {
            if (!this.parameterSerializer.ConnectionSpecified)
            {
                this.btnShowSamples.Enabled = false;
                this.btnTraining.Enabled = false;
                this.btnAnalyze.Enabled = false;
                this.buttonAnalyzeCandidates.Enabled = false;
                this.buttonClassView.Enabled = false;
                this.buttonExportToDirectories.Enabled = false;
                this.buttonReduceRepository.Enabled = false;
            }
            else
            {
                this.btnShowSamples.Enabled = true;
                this.btnTraining.Enabled = true;
                this.btnAnalyze.Enabled = true;
                this.buttonAnalyzeCandidates.Enabled = true;
                this.buttonClassView.Enabled = true;
                this.buttonExportToDirectories.Enabled = true;
                this.buttonReduceRepository.Enabled = true;
            }

            // Caption is refreshed in both branches, so it also shows the prompt text when nothing
            // is connected.
            this.textBoxRepository.Text = this.GetRepositoryFromConnectionString();
        }

        /// <summary>
        /// Order matters: the serializer must be taken from the engine before the threshold editor
        /// is bound and refreshed. Subscribing comes last; the other controls are filled only when
        /// a ParameterChanged event with EngineParameterChanged arrives.
        /// </summary>
        public void Init(ActEngine engine)
        {
            this.engine = engine;
            this.parameterSerializer = engine.Parameters;
            this.thresholdEdit.Thresholds = this.parameterSerializer.Thresholds;
            SetLoadedThresholds();

            this.engine.ParameterChanged += new EventHandler<ParameterEventArgs>(this.ParameterEdit_ParameterChanged);
        }

        public void SetLoadedThresholds()
        {
            this.thresholdEdit.UpdateThresholds();
        }

        /// <summary>
        /// Reloads controls from the serializer according to the event flags. Assigning a control
        /// value here fires its change handler, which writes the same value back into the
        /// serializer. NumericUpDown and TrackBar throw ArgumentOutOfRangeException if the stored
        /// page count or OCR threshold lies outside 1–1000 or 0–100.
        /// </summary>
        public void ParameterEdit_ParameterChanged(object sender, ParameterEventArgs e)
        {
            // Covers an event arriving before Init by taking the parameters from the sending
            // engine.
            if (this.parameterSerializer == null)
            {
                ActEngine engine = (ActEngine)sender;
                this.parameterSerializer = engine.Parameters;
                this.thresholdEdit.Thresholds = parameterSerializer.Thresholds;
                SetLoadedThresholds();
            }

            if (e.ThresholdsChanged || e.ThresholdsResultSelected)
            {
                this.thresholdEdit.UpdateThresholdTrackbars();
            }

            if (e.EngineParameterChanged)
            {
                this.UpdateConnectionString();
                this.txtResultField.Text = this.parameterSerializer.ResultField;
                this.txtClassFilter.Text = this.parameterSerializer.ClassFilterField;
                this.numPages.Value = this.parameterSerializer.StopReadingAfterPage;
                // These three casts assume each combo box's item order matches its enum's numeric
                // values.
                this.comboBoxClassificationType.SelectedIndex = (int)this.parameterSerializer.ClassificationType;
                this.comboBoxSetDocumentType.SelectedIndex = (int)this.parameterSerializer.SetDocumentType;
                this.comboBoxClassifierMode.SelectedIndex = (int)this.parameterSerializer.ClassifierMode;
                this.checkBoxClassifyUnknownsOnly.Checked = this.parameterSerializer.ClassifyUnknownsOnly;
                this.trackBarOcrQualityThreshold.Value = this.parameterSerializer.OcrQualityThreshold;
                this.textBoxOcrQualityThreshold.Text = this.parameterSerializer.OcrQualityThreshold.ToString(CultureInfo.InvariantCulture);
                this.textBoxPoorOcrQualityClassName.Text = this.parameterSerializer.PoorOcrQualityClassName;
            }

            if (e.ClassifierComputed)
            {
                this.trackBarOcrQualityThreshold.Value = this.parameterSerializer.OcrQualityThreshold;
                this.textBoxOcrQualityThreshold.Text = this.parameterSerializer.OcrQualityThreshold.ToString(CultureInfo.InvariantCulture);
                this.textBoxPoorOcrQualityClassName.Text = this.parameterSerializer.PoorOcrQualityClassName;
            }

            // Runs on every event, whatever the flags. The mapping is: not trainable goes to 0,
            // trainable with analyze mode goes to 2, and trainable otherwise goes to 1.
            // comboBoxTrainingMode_SelectedIndexChanged applies the reverse mapping.
            if (this.parameterSerializer.IsTrainable)
            {
                if (this.parameterSerializer.TrainingAnalyzeMode)
                    this.comboBoxTrainingMode.SelectedIndex = 2;
                else
                    this.comboBoxTrainingMode.SelectedIndex = 1;
            }
            else
                this.comboBoxTrainingMode.SelectedIndex = 0;

            this.checkBoxTuned.Checked = this.parameterSerializer.Tuned;
            this.textBoxIgnoreRegex.Text = this.parameterSerializer.IgnoreRegularExpression;

            // Roots are reloaded only when the tree changed. The sender must be an ActEngine for
            // this cast to succeed.
            if (e.ClassTreeChanged)
            {
                ActEngine engine = (ActEngine)sender;

                this.comboBoxClassRoots.Items.Clear();
                if (engine.EngineClassTree != null)
                {
                    this.comboBoxClassRoots.Items.AddRange(engine.EngineClassTree.GetClassRoots());
                }

            }

            // Reselected on every event, so a root list rebuilt above gets its current root back.
            this.comboBoxClassRoots.SelectedItem = this.parameterSerializer.CurrentClassTreeRoot;
        }

        /// <summary>
        /// Only SqlException and IOException thrown by the host's handler are reported in a message
        /// box; any other exception propagates.
        /// </summary>
        private void btnSwitch_Click(object sender, EventArgs e)
        {
            // tell parent to switch repository
            try
            {
                OnSwitchClick();
            }
            catch (System.Data.SqlClient.SqlException sqlException)
            {
                MessageBox.Show(
                    "Could not select repository." + " Reason:" + Environment.NewLine + sqlException.Message,
                    "DrabeTix ACT",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (IOException ioException)
            {
                MessageBox.Show(
                    "Could not select repository." + " Reason:" + Environment.NewLine + ioException.Message,
                    "DrabeTix ACT",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            this.OnShowSamplesClick();
        }

        private void btnTraining_Click(object sender, EventArgs e)
        {
            this.OnTrainingClick();
        }

        private void btnAnalyze_Click(object sender, EventArgs e)
        {
            this.OnAnalyzeClick();
        }

        private void buttonClassView_Click(object sender, EventArgs e)
        {
            this.OnClassViewClick();
        }

        private void numPages_ValueChanged(object sender, EventArgs e)
        {
            // The decimal value is truncated to int; the control limits it to 1–1000.
            this.parameterSerializer.StopReadingAfterPage = ((int)this.numPages.Value);
        }

        private void comboBoxClassifierMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index is cast straight to ClassifierMode; see the constructor note on item order.
            this.parameterSerializer.ClassifierMode = (ClassifierMode)this.comboBoxClassifierMode.SelectedIndex;
        }

        /// <summary>
        /// If the serializer setter rejects the name with ArgumentOutOfRangeException, the error is
        /// traced and the box turns red, keeping the typed text so it can be corrected. An accepted
        /// name restores the normal window color.
        /// </summary>
        private void txtResultField_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.parameterSerializer.ResultField = this.txtResultField.Text;
                this.txtResultField.BackColor = System.Drawing.SystemColors.Window;
            }
            catch (ArgumentOutOfRangeException argumentOutOfRangeException)
            {
                trace.WriteError("Invalid result field name", argumentOutOfRangeException);
                this.txtResultField.BackColor = System.Drawing.Color.Red;
            }
        }

        private void comboBoxSetDocumentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.parameterSerializer.SetDocumentType = (SetDocumentType)this.comboBoxSetDocumentType.SelectedIndex;
        }

        private void checkBoxClassifyUnknownsOnly_CheckedChanged(object sender, EventArgs e)
        {
            this.parameterSerializer.ClassifyUnknownsOnly = this.checkBoxClassifyUnknownsOnly.Checked;
        }

        /// <summary>
        /// Same validation pattern as the result field: a rejected name turns the box red and is
        /// traced.
        /// </summary>
        private void txtClassFilter_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.parameterSerializer.ClassFilterField = this.txtClassFilter.Text;
                this.txtClassFilter.BackColor = System.Drawing.SystemColors.Window;
            }
            catch (ArgumentOutOfRangeException argumentOutOfRangeException)
            {
                trace.WriteError("Invalid class filter field name", argumentOutOfRangeException);
                this.txtClassFilter.BackColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// Shows a wait cursor while the Tuned setter runs; finally restores it even if the setter
        /// throws.
        /// </summary>
        private void checkBoxTuned_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.parameterSerializer.Tuned = this.checkBoxTuned.Checked;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void comboBoxTrainingMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 means not trainable, 1 means trainable, and 2 means trainable with analyze
            // mode. An index of -1 leaves both flags as they were.
            switch (this.comboBoxTrainingMode.SelectedIndex)
            {
                case 0:
                    {
                        this.parameterSerializer.IsTrainable = false;
                        this.parameterSerializer.TrainingAnalyzeMode = false;
                        break;
                    }
                case 1:
                    {
                        this.parameterSerializer.IsTrainable = true;
                        this.parameterSerializer.TrainingAnalyzeMode = false;
                        break;
                    }
                case 2:
                    {
                        this.parameterSerializer.IsTrainable = true;
                        this.parameterSerializer.TrainingAnalyzeMode = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// F1 on the tab opens the topic from a help file path relative to the current working
        /// directory. Setting Handled stops the request from bubbling to the parent.
        /// </summary>
        private void tabPageGeneral_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            System.Windows.Forms.Help.ShowHelp(this, ".\\Doc\\ActDevGuide.chm", "generaltab.htm");
            hlpevent.Handled = true;
        }

        private void tabPageAdvanced_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            System.Windows.Forms.Help.ShowHelp(this, ".\\Doc\\ActDevGuide.chm", "advancedtab.htm");
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Cancelling the folder dialog does nothing. The wait cursor covers only the host's export
        /// handler, and finally resets it on every path.
        /// </summary>
        private void buttonExportToDirectories_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog selectFolderDialog = new FolderBrowserDialog();
                selectFolderDialog.Description = "Please select a Folder to write the images in a corresponding directory structure.";
                if (selectFolderDialog.ShowDialog() == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    OnExportToDirectoriesClick(selectFolderDialog.SelectedPath);
                }
            }
            catch (System.Data.SqlClient.SqlException sqlException)
            {
                MessageBox.Show(
                    "Could export repository files." + " Reason:" + Environment.NewLine + sqlException.Message,
                    "DrabeTix ACT",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (IOException ioException)
            {
                MessageBox.Show(
                    "Could export repository files." + " Reason:" + Environment.NewLine + ioException.Message,
                    "DrabeTix ACT",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void trackBarOcrQualityThreshold_Scroll(object sender, EventArgs e)
        {
            // Scroll is raised only by user movement, so the programmatic Value assignments in
            // ParameterChanged do not write back through here.
            this.parameterSerializer.OcrQualityThreshold = this.trackBarOcrQualityThreshold.Value;
        }

        private void textBoxPoorOcrQualityClassName_TextChanged(object sender, EventArgs e)
        {
            // The threshold slider is usable only while a poor-OCR class name is given.
            this.trackBarOcrQualityThreshold.Enabled = textBoxPoorOcrQualityClassName.Text != "";
            this.parameterSerializer.PoorOcrQualityClassName = this.textBoxPoorOcrQualityClassName.Text;
        }

        private void comboBoxClassRoots_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, as after Items.Clear, leaves the stored root unchanged.
            if (this.comboBoxClassRoots.SelectedItem != null)
                this.parameterSerializer.CurrentClassTreeRoot = this.comboBoxClassRoots.SelectedItem.ToString();
            // Merging is offered only for roots after the first; index 0 and no selection (-1)
            // both disable it.
            this.buttonMergeClasses.Enabled = this.comboBoxClassRoots.SelectedIndex > 0;
        }

        /// <summary>
        /// Opens the merge dialog on the current class tree and its schema path, passing the class
        /// names that serve as keys of the class overview.
        /// </summary>
        private void buttonMergeClasses_Click(object sender, EventArgs e)
        {
            string aktuellerPfad = this.engine.EngineClassTree.CurrentRootSchemaPath;
            ClassTree classTree = this.engine.EngineClassTree.CurrentClassTree;

            List<string> classesSample = new List<string>(this.engine.ClassOverview.GetClassViewItems(false).Keys);

            MergeClassesForm form = new MergeClassesForm(classTree, classesSample.ToArray(), aktuellerPfad);
            form.ShowDialog();
        }

        /// <summary>
        /// Rebuilds the list from the unselected rows only. Example: rows A, B, C with B selected
        /// give [A, C]. Setting UseTextTransformations marks the result as the loaded list, which
        /// UpdateTextTransformations then displays.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<TextTransformationPair> replacePairs = new List<TextTransformationPair>();
            foreach (ListViewItem listViewItem in this.listViewTextTransformations.Items)
            {
                if (!listViewItem.Selected)
                {
                    replacePairs.Add(new TextTransformationPair(listViewItem.SubItems[0].Text, listViewItem.SubItems[1].Text));
                }
            }
            this.engine.Parameters.UseTextTransformations = true;
            this.engine.Parameters.TextTransformationPairs = replacePairs;
            UpdateTextTransformations();
        }

        private void tabPageReplace_Enter(object sender, EventArgs e)
        {
            // Reloads the rows each time the tab is entered, so edits made elsewhere appear.
            this.UpdateTextTransformations();
        }

        /// <summary>
        /// Prefers the loaded transformations and falls back to the engine defaults; it may still
        /// return null when neither exists.
        /// </summary>
        private List<string[]> GetTextTransformations()
        {
            List<string[]> textTransformations = this.engine.Parameters.TextTransformations;

            if (textTransformations == null)
                textTransformations = this.engine.GetTextTransformations();

            return textTransformations;
        }

        /// <summary>
        /// The label tells which source is shown: loaded transformations, defaults, or none. Each
        /// string[] becomes one row, with element 0 in the search column and element 1 in the
        /// replace column.
        /// </summary>
        private void UpdateTextTransformations()
        {
            this.listViewTextTransformations.BeginUpdate();
            this.listViewTextTransformations.Items.Clear();

            List<string[]> textTransformations = this.engine.Parameters.TextTransformations;

            if (textTransformations == null)
            {
                textTransformations = this.engine.GetTextTransformations();
                if (textTransformations == null)
                    this.labelTextTransformations.Text = "No default, no loaded text transformations";
                else
                    this.labelTextTransformations.Text = String.Format("{0} default text transformations", textTransformations.Count);
            }
            else
                this.labelTextTransformations.Text = String.Format("{0} loaded text transformations", textTransformations.Count);

            if (textTransformations != null)
            {
                foreach (string[] textTransformation in textTransformations)
                {
                    ListViewItem listViewItem = new ListViewItem(textTransformation);
                    this.listViewTextTransformations.Items.Add(listViewItem);
                }
            }

            this.listViewTextTransformations.EndUpdate();
            this.listViewTextTransformations.Refresh();
            // Reverting to defaults is offered only while loaded transformations are in use.
            this.buttonDefault.Enabled = this.engine.Parameters.UseTextTransformations;
        }

        private void contextMenuStripSearchReplace_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Delete is enabled only if rows are selected when the menu opens.
            this.deleteToolStripMenuItem.Enabled = (this.listViewTextTransformations.SelectedItems.Count > 0);
        }

        /// <summary>
        /// The new pair goes in front of each selected row, or at the top when nothing is selected.
        /// Example: rows A, B with B selected give A, new, B; with no selection they give new, A,
        /// B. The insert item is disabled once more than one row is selected.
        /// </summary>
        private void insertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InsertTextTransformation f = new InsertTextTransformation();

            if (f.ShowDialog() == DialogResult.OK)
            {
                List<TextTransformationPair> replacePairs = new List<TextTransformationPair>();
                if (this.listViewTextTransformations.SelectedIndices.Count == 0)
                    // new item will be added to the top
                    replacePairs.Add(new TextTransformationPair(f.SearchReplace[0], f.SearchReplace[1]));
                foreach (ListViewItem listViewItem in this.listViewTextTransformations.Items)
                {
                    if (listViewItem.Selected)
                        replacePairs.Add(new TextTransformationPair(f.SearchReplace[0], f.SearchReplace[1]));

                    replacePairs.Add(new TextTransformationPair(listViewItem.SubItems[0].Text, listViewItem.SubItems[1].Text));
                }
                this.engine.Parameters.UseTextTransformations = true;
                this.engine.Parameters.TextTransformationPairs = replacePairs;

                this.UpdateTextTransformations();
            }
        }

        /// <summary>
        /// Keeps the menu items in step with the selection: insert for zero or one selected row,
        /// delete for at least one.
        /// </summary>
        private void listViewTextTransformations_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.insertToolStripMenuItem.Enabled = (this.listViewTextTransformations.SelectedIndices.Count <= 1);
            this.deleteToolStripMenuItem.Enabled = (this.listViewTextTransformations.SelectedIndices.Count >= 1);
        }

        /// <summary>
        /// Pairs chosen in the dialog are put ahead of the existing rows, in the order the dialog
        /// returns them, and the combined list becomes the loaded set.
        /// </summary>
        private void buttonIrritatingText_Click(object sender, EventArgs e)
        {
            IrritatingText f = new IrritatingText();
            if (f.ShowDialog(this.engine) == DialogResult.OK)
            {
                List<TextTransformationPair> replacePairs = new List<TextTransformationPair>();
                foreach (string[] searchReplace in f.SelectedTexts)
                {
                    replacePairs.Add(new TextTransformationPair(searchReplace[0], searchReplace[1]));
                }
                foreach (ListViewItem listViewItem in this.listViewTextTransformations.Items)
                {
                    replacePairs.Add(new TextTransformationPair(listViewItem.SubItems[0].Text, listViewItem.SubItems[1].Text));
                }
                this.engine.Parameters.UseTextTransformations = true;
                this.engine.Parameters.TextTransformationPairs = replacePairs;

                this.UpdateTextTransformations();
            }
        }

        /// <summary>
        /// Only acts while loaded transformations are in use. It clears the flag, calls the engine
        /// for its defaults and discards the returned list, then redraws from the parameters, which
        /// fall back to the engine defaults.
        /// </summary>
        private void buttonDefault_Click(object sender, EventArgs e)
        {
            if (this.engine.Parameters.UseTextTransformations)
            {
                this.engine.Parameters.UseTextTransformations = false;
                this.engine.GetTextTransformations();

                this.UpdateTextTransformations();
            }
        }

        private void buttonAnalyzeCandidates_Click(object sender, EventArgs e)
        {
            this.OnAnalyzeCandidatesClick();
        }

        /// <summary>
        /// The dialog works on this control's engine.
        /// </summary>
        private void buttonReduceRepository_Click(object sender, EventArgs e)
        {
            // show reduce repository dialog
            ReduceRepository reduceRepositoryDialog = new ReduceRepository();
            reduceRepositoryDialog.SetEngine(this.engine);
            reduceRepositoryDialog.ShowDialog();
        }

        /// <summary>
        /// The editor changes the serializer directly. The read-only box here shows the new
        /// expression only after the next ParameterChanged event.
        /// </summary>
        private void buttonEditIgnoreRegex_Click(object sender, EventArgs e)
        {
            // show edit regular expression dialog
            IgnoreRegexEditor ignoreRegexEditor = new IgnoreRegexEditor();
            ignoreRegexEditor.SetParameters(this.parameterSerializer);
            ignoreRegexEditor.ShowDialog();
        }

        private void comboBoxClassificationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index is cast to ClassificationType, so the two resource items must follow that
            // enum's values.
            this.parameterSerializer.ClassificationType = (ClassificationType)this.comboBoxClassificationType.SelectedIndex;
        }
    }
}
