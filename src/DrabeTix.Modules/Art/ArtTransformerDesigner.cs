/*
 * A WinForms panel that edits one ArtTransformerSettings object. Configure casts and initializes
 * the object, then loads it into the controls. From then on, each control's change handler writes
 * its value straight back into that same object. The field-settings tab keeps its list items and
 * the settings collection in step by sharing object references. The repository dialog merges the
 * plugin's saved connections with the connection currently in use. Other buttons open a repository
 * editor tab, start the training tool as a separate process, or run a clustering analysis on an
 * engine built from the unsaved settings. Configure must run before any handler, since every
 * handler dereferences settings.
 */
using DrabeTix.Art.Engine;
using DrabeTix.Art.Engine.Interface;
using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Gui;
using DrabeTix.Art.Repository.Gui.AdminImplementation;
using DrabeTix.Licensing.Ticket;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Data.Xml.Schema.Design;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.Art.ClassifyAnalysis;
using DrabeTix.Rules.OcrNorm;
using DrabeTix.Rules.OcrNorm.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Ide;
using DrabeTix.Ide.Plugins;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Runtime.Design.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RecoStar;

namespace DrabeTix.Modules.Art
{
    /// <summary>
    /// Designer panel for ArtTransformerSettings. Most controls write straight into the settings
    /// object when they change, so the object passed to Configure is edited in place and returned
    /// from Save.
    /// </summary>
    public class ArtTransformerDesigner : System.Windows.Forms.UserControl, IComponentDesigner
    {
        /// <summary>
        /// Only the clustering error path writes to this tracer.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(ArtTransformerDesigner));

        private IContainer components;
        private Button btnSwitch;
        private GroupBox groupBoxRepository;
        private TextBox labelRepository;
        private Button btnTraining;
        private GroupBox groupBoxThreshold;
        private Label Confidence;
        private NumericUpDown txtConfidenceLevel;
        private CheckBox cbAllowTraining;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private ListView listView1;
        private Button btnEdit;
        private Button btnRemove;
        private Button btnAdd;
        private ColumnHeader columnHeader1;
        /// <summary>
        /// Stays null until Configure runs. The handlers are wired in InitializeComponent and all
        /// dereference it, so a control changed before Configure would fail.
        /// </summary>
        private ArtTransformerSettings settings;
        /// <summary>
        /// Supplies the schema for field bindings and the normalization control, the sitemap
        /// normalization, the schema proxy for new field entries, and the related component
        /// descriptor used for clustering.
        /// </summary>
        private DrabeTix.Runtime.SettingsContext context;
        private ImageList imageList1;
        private TabPage tabPageNorm;
        private NormControl normControl;
        private Button btnOpen;

        /// <summary>
        /// Used for warnings and the clustering error. The repository-editor and training errors
        /// show a different caption.
        /// </summary>
        private const string MESSAGEBOX_TITLE = "DrabeTix ART";
        private CheckBox checkBoxUseDocumentType;
        private GroupBox groupBoxTraining;
        private GroupBox groupBoxRuntime;
        private Label labelMaximumFieldRejectConfidence;
        private NumericUpDown numericUpDownMinFieldConfidence;
        private Button buttonClassifyAnalyzer;
        private Label labelMaxUsedSamples;
        private NumericUpDown numericUpDownMaxUsedSamples;
        private CheckBox cbTrainSelfLearner;

        public ArtTransformerDesigner()
        {
            // Replaces the inherited font with a regular-style copy, so child controls that do not
            // set their own Font inherit the regular style.
            this.Font = new Font(this.Font, FontStyle.Regular);
            InitializeComponent();

            // The field-setting editor is created in code rather than in InitializeComponent, so
            // it must be added after the designer layout exists in order to read listView1's
            // position.
            fieldSettingsEditor = new FieldSettingEditor();
            fieldSettingsEditor.Location = listView1.Location;
            tabPage2.Controls.Add(fieldSettingsEditor);
            // The editor takes the list's old top-left corner, so the list must be read before it
            // moves. The list then shifts down and shrinks by the editor's height so that its
            // bottom edge stays put.
            listView1.Location = new Point(listView1.Location.X, listView1.Location.Y + fieldSettingsEditor.Size.Height);
            listView1.Size = new Size(listView1.Size.Width, listView1.Size.Height - fieldSettingsEditor.Size.Height);
            // The list uses this shared LinkedImageList instance instead of the local imageList1.
            listView1.SmallImageList = LinkedImageList.Instance;

            // Registers the OCR normalization action so the Normalize tab can offer it.
            NormControl.ActionRegistry.Register(new NormActionDescription(typeof(OcrNormActionControl), typeof(OcrNormAction), "", "ArtOcrNorm", Properties.Resources.replace2));
        }

        /// <summary> 
        /// Clean up any resources being used.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArtTransformerDesigner));
            this.btnSwitch = new System.Windows.Forms.Button();
            this.btnTraining = new System.Windows.Forms.Button();
            this.groupBoxRepository = new System.Windows.Forms.GroupBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.labelRepository = new System.Windows.Forms.TextBox();
            this.groupBoxThreshold = new System.Windows.Forms.GroupBox();
            this.txtConfidenceLevel = new System.Windows.Forms.NumericUpDown();
            this.Confidence = new System.Windows.Forms.Label();
            this.cbAllowTraining = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.buttonClassifyAnalyzer = new System.Windows.Forms.Button();
            this.groupBoxTraining = new System.Windows.Forms.GroupBox();
            this.groupBoxRuntime = new System.Windows.Forms.GroupBox();
            this.labelMaxUsedSamples = new System.Windows.Forms.Label();
            this.labelMaximumFieldRejectConfidence = new System.Windows.Forms.Label();
            this.numericUpDownMaxUsedSamples = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMinFieldConfidence = new System.Windows.Forms.NumericUpDown();
            this.checkBoxUseDocumentType = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.tabPageNorm = new System.Windows.Forms.TabPage();
            this.normControl = new DrabeTix.Data.Xml.Norm.Design.NormControl();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.cbTrainSelfLearner = new System.Windows.Forms.CheckBox();
            this.groupBoxRepository.SuspendLayout();
            this.groupBoxThreshold.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtConfidenceLevel)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBoxTraining.SuspendLayout();
            this.groupBoxRuntime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxUsedSamples)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinFieldConfidence)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.tabPageNorm.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSwitch
            // 
            this.btnSwitch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSwitch.ImageIndex = 4;
            this.btnSwitch.Location = new System.Drawing.Point(222, 22);
            this.btnSwitch.Name = "btnSwitch";
            this.btnSwitch.Size = new System.Drawing.Size(24, 23);
            this.btnSwitch.TabIndex = 1;
            this.btnSwitch.Text = "&...";
            this.btnSwitch.Click += new System.EventHandler(this.btnSwitch_Click);
            // 
            // btnTraining
            // 
            this.btnTraining.Location = new System.Drawing.Point(4, 65);
            this.btnTraining.Name = "btnTraining";
            this.btnTraining.Size = new System.Drawing.Size(104, 23);
            this.btnTraining.TabIndex = 1;
            this.btnTraining.Text = "&Training";
            this.btnTraining.Click += new System.EventHandler(this.btnTraining_Click);
            // 
            // groupBoxRepository
            // 
            this.groupBoxRepository.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRepository.Controls.Add(this.btnOpen);
            this.groupBoxRepository.Controls.Add(this.btnSwitch);
            this.groupBoxRepository.Controls.Add(this.labelRepository);
            this.groupBoxRepository.Location = new System.Drawing.Point(6, 6);
            this.groupBoxRepository.Name = "groupBoxRepository";
            this.groupBoxRepository.Size = new System.Drawing.Size(254, 86);
            this.groupBoxRepository.TabIndex = 0;
            this.groupBoxRepository.TabStop = false;
            this.groupBoxRepository.Text = "Repository";
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(6, 53);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(104, 23);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "Show &Samples";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.button1_Click);
            // 
            // labelRepository
            // 
            this.labelRepository.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRepository.Location = new System.Drawing.Point(8, 24);
            this.labelRepository.Name = "labelRepository";
            this.labelRepository.ReadOnly = true;
            this.labelRepository.Size = new System.Drawing.Size(206, 20);
            this.labelRepository.TabIndex = 0;
            this.labelRepository.Text = "No Repository defined!";
            // 
            // groupBoxThreshold
            // 
            this.groupBoxThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxThreshold.Controls.Add(this.txtConfidenceLevel);
            this.groupBoxThreshold.Controls.Add(this.Confidence);
            this.groupBoxThreshold.Location = new System.Drawing.Point(6, 98);
            this.groupBoxThreshold.Name = "groupBoxThreshold";
            this.groupBoxThreshold.Size = new System.Drawing.Size(254, 59);
            this.groupBoxThreshold.TabIndex = 1;
            this.groupBoxThreshold.TabStop = false;
            this.groupBoxThreshold.Text = "Threshold";
            // 
            // txtConfidenceLevel
            // 
            this.txtConfidenceLevel.Location = new System.Drawing.Point(182, 25);
            this.txtConfidenceLevel.Name = "txtConfidenceLevel";
            this.txtConfidenceLevel.Size = new System.Drawing.Size(64, 20);
            this.txtConfidenceLevel.TabIndex = 0;
            this.txtConfidenceLevel.Value = new decimal(new int[] {
            75,
            0,
            0,
            0});
            this.txtConfidenceLevel.ValueChanged += new System.EventHandler(this.txtConfidenceLevel_ValueChanged);
            // 
            // Confidence
            // 
            this.Confidence.Location = new System.Drawing.Point(5, 25);
            this.Confidence.Name = "Confidence";
            this.Confidence.Size = new System.Drawing.Size(80, 16);
            this.Confidence.TabIndex = 0;
            this.Confidence.Text = "ART Entrance:";
            // 
            // cbAllowTraining
            // 
            this.cbAllowTraining.AutoSize = true;
            this.cbAllowTraining.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbAllowTraining.Location = new System.Drawing.Point(8, 19);
            this.cbAllowTraining.Name = "cbAllowTraining";
            this.cbAllowTraining.Size = new System.Drawing.Size(153, 17);
            this.cbAllowTraining.TabIndex = 0;
            this.cbAllowTraining.Text = "&Allow to train this repository";
            this.cbAllowTraining.UseVisualStyleBackColor = true;
            this.cbAllowTraining.CheckedChanged += new System.EventHandler(this.cbAllowTraining_CheckedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPageNorm);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(280, 471);
            this.tabControl1.TabIndex = 71;
            // 
            // tabPage1
            // 
            this.tabPage1.AutoScroll = true;
            this.tabPage1.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.tabPage1.AutoScrollMinSize = new System.Drawing.Size(240, 400);
            this.tabPage1.Controls.Add(this.buttonClassifyAnalyzer);
            this.tabPage1.Controls.Add(this.groupBoxTraining);
            this.tabPage1.Controls.Add(this.groupBoxRuntime);
            this.tabPage1.Controls.Add(this.groupBoxRepository);
            this.tabPage1.Controls.Add(this.groupBoxThreshold);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(272, 445);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "General";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // buttonClassifyAnalyzer
            // 
            this.buttonClassifyAnalyzer.Location = new System.Drawing.Point(12, 382);
            this.buttonClassifyAnalyzer.Name = "buttonClassifyAnalyzer";
            this.buttonClassifyAnalyzer.Size = new System.Drawing.Size(124, 23);
            this.buttonClassifyAnalyzer.TabIndex = 4;
            this.buttonClassifyAnalyzer.Text = "Cluster documents";
            this.buttonClassifyAnalyzer.UseVisualStyleBackColor = true;
            this.buttonClassifyAnalyzer.Click += new System.EventHandler(this.buttonClassifyAnalyzer_Click);
            // 
            // groupBoxTraining
            // 
            this.groupBoxTraining.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTraining.Controls.Add(this.cbTrainSelfLearner);
            this.groupBoxTraining.Controls.Add(this.cbAllowTraining);
            this.groupBoxTraining.Controls.Add(this.btnTraining);
            this.groupBoxTraining.Location = new System.Drawing.Point(8, 166);
            this.groupBoxTraining.Name = "groupBoxTraining";
            this.groupBoxTraining.Size = new System.Drawing.Size(252, 94);
            this.groupBoxTraining.TabIndex = 2;
            this.groupBoxTraining.TabStop = false;
            this.groupBoxTraining.Text = "Training";
            // 
            // groupBoxRuntime
            // 
            this.groupBoxRuntime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRuntime.Controls.Add(this.labelMaxUsedSamples);
            this.groupBoxRuntime.Controls.Add(this.labelMaximumFieldRejectConfidence);
            this.groupBoxRuntime.Controls.Add(this.numericUpDownMaxUsedSamples);
            this.groupBoxRuntime.Controls.Add(this.numericUpDownMinFieldConfidence);
            this.groupBoxRuntime.Controls.Add(this.checkBoxUseDocumentType);
            this.groupBoxRuntime.Location = new System.Drawing.Point(8, 266);
            this.groupBoxRuntime.Name = "groupBoxRuntime";
            this.groupBoxRuntime.Size = new System.Drawing.Size(252, 110);
            this.groupBoxRuntime.TabIndex = 3;
            this.groupBoxRuntime.TabStop = false;
            this.groupBoxRuntime.Text = "Runtime parameters";
            // 
            // labelMaxUsedSamples
            // 
            this.labelMaxUsedSamples.Location = new System.Drawing.Point(6, 83);
            this.labelMaxUsedSamples.Name = "labelMaxUsedSamples";
            this.labelMaxUsedSamples.Size = new System.Drawing.Size(156, 20);
            this.labelMaxUsedSamples.TabIndex = 73;
            this.labelMaxUsedSamples.Text = "Maximum used samples";
            // 
            // labelMaximumFieldRejectConfidence
            // 
            this.labelMaximumFieldRejectConfidence.Location = new System.Drawing.Point(5, 48);
            this.labelMaximumFieldRejectConfidence.Name = "labelMaximumFieldRejectConfidence";
            this.labelMaximumFieldRejectConfidence.Size = new System.Drawing.Size(163, 26);
            this.labelMaximumFieldRejectConfidence.TabIndex = 73;
            this.labelMaximumFieldRejectConfidence.Text = "Maximum field reject confidence";
            // 
            // numericUpDownMaxUsedSamples
            // 
            this.numericUpDownMaxUsedSamples.Location = new System.Drawing.Point(180, 81);
            this.numericUpDownMaxUsedSamples.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMaxUsedSamples.Name = "numericUpDownMaxUsedSamples";
            this.numericUpDownMaxUsedSamples.Size = new System.Drawing.Size(64, 20);
            this.numericUpDownMaxUsedSamples.TabIndex = 1;
            this.numericUpDownMaxUsedSamples.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownMaxUsedSamples.ValueChanged += new System.EventHandler(this.numericUpDownMinFieldConfidence_ValueChanged);
            // 
            // numericUpDownMinFieldConfidence
            // 
            this.numericUpDownMinFieldConfidence.Location = new System.Drawing.Point(180, 46);
            this.numericUpDownMinFieldConfidence.Name = "numericUpDownMinFieldConfidence";
            this.numericUpDownMinFieldConfidence.Size = new System.Drawing.Size(64, 20);
            this.numericUpDownMinFieldConfidence.TabIndex = 1;
            this.numericUpDownMinFieldConfidence.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinFieldConfidence.ValueChanged += new System.EventHandler(this.numericUpDownMinFieldConfidence_ValueChanged);
            // 
            // checkBoxUseDocumentType
            // 
            this.checkBoxUseDocumentType.AutoSize = true;
            this.checkBoxUseDocumentType.Location = new System.Drawing.Point(8, 19);
            this.checkBoxUseDocumentType.Name = "checkBoxUseDocumentType";
            this.checkBoxUseDocumentType.Size = new System.Drawing.Size(124, 17);
            this.checkBoxUseDocumentType.TabIndex = 0;
            this.checkBoxUseDocumentType.Text = "&Use Document Type";
            this.checkBoxUseDocumentType.UseVisualStyleBackColor = true;
            this.checkBoxUseDocumentType.CheckedChanged += new System.EventHandler(this.checkBoxUseDocumentType_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.AutoScroll = true;
            this.tabPage2.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.tabPage2.AutoScrollMinSize = new System.Drawing.Size(240, 400);
            this.tabPage2.Controls.Add(this.listView1);
            this.tabPage2.Controls.Add(this.btnEdit);
            this.tabPage2.Controls.Add(this.btnRemove);
            this.tabPage2.Controls.Add(this.btnAdd);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(272, 414);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Field Settings";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(3, 6);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(266, 368);
            this.listView1.TabIndex = 3;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Field";
            this.columnHeader1.Width = 257;
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEdit.Location = new System.Drawing.Point(84, 380);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemove.Location = new System.Drawing.Point(165, 380);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 1;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.Location = new System.Drawing.Point(3, 380);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // tabPageNorm
            // 
            this.tabPageNorm.AutoScroll = true;
            this.tabPageNorm.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.tabPageNorm.AutoScrollMinSize = new System.Drawing.Size(240, 400);
            this.tabPageNorm.Controls.Add(this.normControl);
            this.tabPageNorm.Location = new System.Drawing.Point(4, 22);
            this.tabPageNorm.Name = "tabPageNorm";
            this.tabPageNorm.Size = new System.Drawing.Size(272, 414);
            this.tabPageNorm.TabIndex = 2;
            this.tabPageNorm.Text = "Normalize";
            this.tabPageNorm.UseVisualStyleBackColor = true;
            // 
            // normControl
            // 
            this.normControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.normControl.Enabled = false;
            this.normControl.Location = new System.Drawing.Point(0, 0);
            this.normControl.Name = "normControl";
            this.normControl.Size = new System.Drawing.Size(272, 414);
            this.normControl.TabIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            // 
            // cbTrainSelfLearner
            // 
            this.cbTrainSelfLearner.AutoSize = true;
            this.cbTrainSelfLearner.Location = new System.Drawing.Point(8, 42);
            this.cbTrainSelfLearner.Name = "cbTrainSelfLearner";
            this.cbTrainSelfLearner.Size = new System.Drawing.Size(129, 17);
            this.cbTrainSelfLearner.TabIndex = 2;
            this.cbTrainSelfLearner.Text = "Train with SelfLearner";
            this.cbTrainSelfLearner.UseVisualStyleBackColor = true;
            this.cbTrainSelfLearner.CheckedChanged += new System.EventHandler(this.cbTrainSelfLearner_CheckedChanged);
            // 
            // ArtTransformerDesigner
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(280, 440);
            this.Controls.Add(this.tabControl1);
            this.Name = "ArtTransformerDesigner";
            this.Size = new System.Drawing.Size(280, 440);
            this.groupBoxRepository.ResumeLayout(false);
            this.groupBoxRepository.PerformLayout();
            this.groupBoxThreshold.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtConfidenceLevel)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBoxTraining.ResumeLayout(false);
            this.groupBoxTraining.PerformLayout();
            this.groupBoxRuntime.ResumeLayout(false);
            this.groupBoxRuntime.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxUsedSamples)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinFieldConfidence)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPageNorm.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region System.Windows.Forms.UserControl Members

        /// <summary>
        /// Loads the given settings object into the controls, wires the normalization control and
        /// binds the sample-count field. Everything after the cast assumes a non-null
        /// ArtTransformerSettings.
        /// </summary>
        public void Configure(object settings, SettingsContext context)
        {
            // Throws InvalidCastException for anything other than ArtTransformerSettings.
            this.settings = (ArtTransformerSettings)settings;
            this.context = context;

            // Initialize runs before IsEmpty and the other properties are read below.
            this.settings.Initialize();
            // Showing samples and starting training both need a repository, so an empty
            // configuration disables both buttons.
            if (this.settings.IsEmpty)
            {
                btnOpen.Enabled = false;
                btnTraining.Enabled = false;
            }
            else
            {
                btnOpen.Enabled = true;
                btnTraining.Enabled = true;
            }

            // set up GUI
            string format = (this.settings.ComputerName == Properties.Resources.localDBMS) ? "{0} {1}#{2}" : "{0} ({1})#{2}";
            // For example, RepositoryName "R", ComputerName "srv\inst" and DatabaseName "D" give
            // "R (srv\inst)#D". When ComputerName equals the localDBMS resource, the parentheses
            // are dropped.
            this.labelRepository.Text = (this.settings.IsEmpty)
                ? "Select a Repository."
                : string.Format(format, this.settings.RepositoryName, this.settings.ComputerName, this.settings.DatabaseName);
            // Setting Value fires the ValueChanged and CheckedChanged handlers, which write the
            // same values back into settings, so this.settings must already be assigned. Values
            // outside a control's Minimum and Maximum throw ArgumentOutOfRangeException.
            this.txtConfidenceLevel.Value = this.settings.ConfidenceThreshold;
            this.cbAllowTraining.Checked = this.settings.IsTrainable;
            this.cbTrainSelfLearner.Checked = this.settings.TrainWithSelfLearner;
            this.checkBoxUseDocumentType.Checked = this.settings.UseDocumentType;
            // The control keeps the NumericUpDown default range of 0 to 100, so any stored
            // threshold must fall within it.
            this.numericUpDownMinFieldConfidence.Value = this.settings.UseMultiSamples.FieldRejectThreshold;
            // Rebuilds the field list from the settings so the list items wrap the same objects as
            // the collection.
            FillList();

            //norm
            normControl.Init(this.context.Sitemap.Normalization, this.settings.NormModule, this.context.Schema);

            // Adding a second binding to Value on the same control throws ArgumentException, so
            // Configure should run only once per instance.
            numericUpDownMaxUsedSamples.DataBindings.Add("Value", settings, "MaxUsedSamplesCount");
        }

        /// <summary>
        /// Every other setting was already written by the change handlers. Only the normalization
        /// module has to be pulled from its control here.
        /// </summary>
        object IComponentDesigner.Save()
        {
            // fetch our GUI updates
            settings.NormModule = normControl.Module;
            // Returns the same instance Configure received, now holding every edit.
            return settings;
        }


        #endregion

        /// <summary>
        /// Builds a list of candidate connections, lets the user pick a repository, copies the
        /// choice into settings, then refreshes the buttons and label just as Configure does.
        /// </summary>
        private void btnSwitch_Click(object sender, EventArgs e)
        {
            SelectRepositoryForm selectRepositoryForm = new SelectRepositoryForm();

            selectRepositoryForm.Text = "Please specify a repository";
            List<ServerConnection> serverConnections = new List<ServerConnection>();
            // The cast throws if the plugin does not implement IArtServerConnections. Unlike the
            // other buttons, this handler has no try/catch, so the exception is not caught here.
            IArtServerConnections plugin = (IArtServerConnections)Platform.Instance.GetPlugin(@"DrabeTix.Art.ArtPlugin");
            // Copied into a new list so that AddActualComputerConnection can append to it without
            // touching the plugin's own collection.
            foreach (ServerConnection connection in plugin.ArtServerConnections)
            {
                serverConnections.Add(connection);
            }

            // Keeps the repository currently in use selectable even if the plugin's list does not
            // contain it.
            AddActualComputerConnection(serverConnections);
            selectRepositoryForm.SetServerConnections(new ReadOnlyCollection<ServerConnection>(serverConnections));

            if (selectRepositoryForm.ShowDialog() == DialogResult.OK)
            {
                ServerConnection serverConnection = selectRepositoryForm.SelectedServerConnection;
                // Stored as one string. AddActualComputerConnection later splits it at the
                // backslash into computer and instance.
                settings.ComputerName = DrabeTix.Runtime.Design.Utils.Database.CreateComputerName(serverConnection.ComputerName, serverConnection.InstanceName);
                // The password is stored through SetEncryptedPassword. The repository editor and
                // AddActualComputerConnection read it back with GetDecryptedPassword.
                settings.SetEncryptedPassword(serverConnection.LoginPassword);
                settings.LoginUser = serverConnection.LoginUser;
                settings.DatabaseName = serverConnection.DatabaseName;
                settings.RepositoryName = selectRepositoryForm.SelectedRepositoryName;
            }

            // Written back whether the dialog was confirmed or cancelled, so connection edits made
            // in the dialog are kept either way.
            plugin.ArtServerConnections = selectRepositoryForm.GetServerConnections();

            // Re-evaluated after the dialog because a confirmed choice can turn an empty
            // configuration into a usable one.
            if (settings.IsEmpty)
            {
                btnOpen.Enabled = false;
                btnTraining.Enabled = false;
            }
            else
            {
                btnOpen.Enabled = true;
                btnTraining.Enabled = true;
            }

            // Uses the same label format as Configure, so the two displays stay identical.
            string format = (settings.ComputerName == Properties.Resources.localDBMS) ? "{0} {1}#{2}" : "{0} ({1})#{2}";
            this.labelRepository.Text = (settings.IsEmpty)
                ? "Select a Repository."
                : string.Format(format, this.settings.RepositoryName, this.settings.ComputerName, this.settings.DatabaseName);
        }

        private void cbAllowTraining_CheckedChanged(object sender, System.EventArgs e)
        {
            // Each checkbox handler copies its Checked state straight into the matching settings
            // flag. Nothing is buffered until Save.
            this.settings.IsTrainable = this.cbAllowTraining.Checked;
        }

        private void cbTrainSelfLearner_CheckedChanged(object sender, System.EventArgs e)
        {
            this.settings.TrainWithSelfLearner = this.cbTrainSelfLearner.Checked;
        }

        private void txtConfidenceLevel_ValueChanged(object sender, System.EventArgs e)
        {
            // The cast drops any fraction. With the default DecimalPlaces of 0 the value is
            // already whole.
            this.settings.ConfidenceThreshold = (int)txtConfidenceLevel.Value;
        }


        #region Field Settings

        /// <summary>
        /// Clears the list by removing the first item until none remain, then adds one item for
        /// each ArtFieldSetting in the settings.
        /// </summary>
        private void FillList()
        {
            while (listView1.Items.Count > 0)
            {
                listView1.Items[0].Remove();
            }
            // Inside this loop "settings" is the field setting. The designer settings are reached
            // through this.settings.
            foreach (ArtFieldSetting settings in this.settings.ArtFieldSettings)
            {
                // Each bound field gets the current schema before its list item is built.
                settings.BindedField.DataSchemaDesigner = context.Schema;
                // The item wraps the collection's own object, not a copy. Edit and Remove depend
                // on this shared reference.
                this.listView1.Items.Add(new PinnedFieldListViewItem(settings));
            }
        }


        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A new entry starts with a schema proxy from the context and an empty FieldSetting.
            // The entry reaches settings only if the dialog returns OK and the entry is not a
            // duplicate.
            PinnedFieldEntryDialog dialog = new PinnedFieldEntryDialog(new ArtFieldSetting(context.CreateSchemaProxy()) {FieldSetting = new FieldSetting()});
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                foreach (PinnedFieldListViewItem selectedPinnedField in listView1.Items)
                {
                    // Entries are unique by bound field path. A duplicate is rejected and neither
                    // the list nor the settings change.
                    if (selectedPinnedField.PinnedField.BindedField.Path == dialog.PinnedField.BindedField.Path)
                    {
                        MessageBox.Show("This entry already exists in the list.", MESSAGEBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                //save to list
                PinnedFieldListViewItem listItem = new PinnedFieldListViewItem(dialog.PinnedField);
                // The item is added, selected and the buttons refreshed before the entry joins the
                // settings collection. The duplicate check reads the list, so the list and the
                // collection must hold the same entries.
                listView1.Items.Add(listItem);
                listItem.Selected = true;
                updateButtonsEnabled();
                this.settings.ArtFieldSettings.Add(dialog.PinnedField);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                PinnedFieldListViewItem listItem = (PinnedFieldListViewItem)listView1.SelectedItems[0];
                // The dialog edits a clone, so Cancel leaves the entry untouched. On OK the values
                // are copied into the existing object, which keeps the same reference in
                // ArtFieldSettings.
                PinnedFieldEntryDialog dialog = new PinnedFieldEntryDialog((ArtFieldSetting)listItem.PinnedField.Clone());
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    listItem.PinnedField.Copy(dialog.PinnedField);
                    listItem.PinnedField = listItem.PinnedField; //hack to update text
                }
                // Runs for both OK and Cancel, so the buttons always match the current selection.
                updateButtonsEnabled();
            }
            else
            {
                MessageBox.Show("Please select one item.", MESSAGEBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Removes each selected entry from both the settings collection and the list. With
        /// MultiSelect off there is at most one.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                foreach (PinnedFieldListViewItem item in listView1.SelectedItems)
                {
                    // The list item holds the same object as the settings collection, so removal
                    // by reference finds it.
                    settings.ArtFieldSettings.Remove(item.PinnedField);
                    item.Remove();
                }
                updateButtonsEnabled();
            }
            else
            {
                MessageBox.Show("Please select one item.", MESSAGEBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private FieldSettingEditor fieldSettingsEditor;

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The editor shows a setting only when exactly one item is selected. Any other count
            // clears it.
            if (listView1.SelectedItems.Count == 1)
            {
                FieldSetting setting = ((PinnedFieldListViewItem) listView1.SelectedItems[0]).PinnedField.FieldSetting;
                // The editor works on the selected FieldSetting itself, and null clears it.
                fieldSettingsEditor.SetFieldSetting(setting);
            }
            else
            {
                fieldSettingsEditor.SetFieldSetting(null);
            }
            updateButtonsEnabled();
        }

        /// <summary>
        /// Enable rules by selection count: 0 disables both buttons, more than 1 enables only
        /// Remove, and exactly 1 enables both.
        /// </summary>
        private void updateButtonsEnabled()
        {
            if (listView1.SelectedItems.Count == 0)
            {
                btnEdit.Enabled = false;
                btnRemove.Enabled = false;
            } else if (listView1.SelectedItems.Count > 1)
            {
                btnEdit.Enabled = false;
                btnRemove.Enabled = true;
            }
            else
            {
                btnEdit.Enabled = true;
                btnRemove.Enabled = true;
            } 
        }


        #endregion Field Settings

        /// <summary>
        /// Opens the configured repository in a workbench editor tab using the stored credentials.
        /// Any failure, including the plugin cast, is shown in a message box instead of
        /// propagating.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                VisualDesignerPlugin plugin = (VisualDesignerPlugin)Platform.Instance.GetPlugin(@"DrabeTix.Runtime.Design.VisualDesignerPlugin");

                // The password is decrypted here and passed to the editor together with the
                // computer, repository, database and user names.
                RepositoryEditor repositoryControl = new RepositoryEditor(
                    settings.ComputerName,
                    settings.RepositoryName,
                    settings.DatabaseName,
                    settings.LoginUser,
                    settings.GetDecryptedPassword());

                // The editor name identifies the repository. Removing any editor with that name
                // first means reopening replaces it instead of adding a second tab.
                string editorName = string.Format(@"{0} - {1}#{2}", settings.RepositoryName, settings.ComputerName, settings.DatabaseName);
                plugin.Workbench.RemoveEditor(editorName);
                plugin.Workbench.AddEditor(repositoryControl, editorName, Properties.Resources.data1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, @"DrabeTix Professional", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Saves the current project, then starts the training tool with that project file. Any
        /// exception is shown in a message box.
        /// </summary>
        private void btnTraining_Click(object sender, EventArgs e)
        {
            try
            {
                VisualDesignerPlugin plugin = (VisualDesignerPlugin)Platform.Instance.GetPlugin(@"DrabeTix.Runtime.Design.VisualDesignerPlugin");
                // The training tool runs as a separate process and reads the project file, so the
                // project is saved first to pass on unsaved changes.
                plugin.CurrentSitemapProject.Save();

                // The executable is expected in the same folder as this assembly.
                string executablePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"DrabeTixIde.exe");
                // Asks the started IDE to load the pluginsArtTraining plugin set.
                string plugins = @"-plugins=pluginsArtTraining";
                // Quoted so a path with spaces stays one argument.
                string projectFileNames = "\"" + plugin.CurrentSitemapProject.GetFileName() + "\"";
                // For a project file named My Project, the parameters become:
                // -plugins=pluginsArtTraining "My Project".
                string parameters = plugins + " " + projectFileNames;

                // The process is started and not waited on, so this handler returns at once.
                Process editorProcess = Process.Start(executablePath, parameters);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, @"DrabeTix Professional", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Reuses the button handlers, which do not read sender or e.
        /// </summary>
        public void OpenTraining()
        {
            btnTraining_Click(null, null);
        }

        public void SelectRepository()
        {
            // Runs the full repository dialog flow, so Configure must already have assigned
            // settings.
            btnSwitch_Click(null, null);    
        }

        /// <summary>
        /// Returns the displayed text. Before a repository is chosen this is a placeholder message,
        /// not a repository name.
        /// </summary>
        public string GetRepository()
        {
            // Before Configure this returns "No Repository defined!". After Configure with an
            // empty configuration it returns "Select a Repository.".
            return labelRepository.Text;
        }

        private void checkBoxUseDocumentType_CheckedChanged(object sender, EventArgs e)
        {
            // Copies the checkbox state straight into settings.UseDocumentType.
            settings.UseDocumentType = checkBoxUseDocumentType.Checked;
        }

        private void numericUpDownMinFieldConfidence_ValueChanged(object sender, EventArgs e)
        {
            // The cast truncates. With DecimalPlaces at 0 the value is already whole.
            settings.UseMultiSamples.FieldRejectThreshold = (int)numericUpDownMinFieldConfidence.Value;
        }

        /// <summary>
        /// Builds an engine from the current settings, turns off usage counting, and passes the
        /// engine wrapped in an ArtClusterEngine to a ClassifyAnalyzer under the component's name.
        /// </summary>
        private void buttonClassifyAnalyzer_Click(object sender, EventArgs e)
        {
            // The related descriptor supplies the sitemap for engine configuration and the name
            // given to the analysis.
            IComponentDescriptor artComponent = this.context.RelatedDescriptor;

            // The engine is configured from the current in-memory settings, not the saved project.
            // It is disposed when StartAnalysis returns, so the analysis must be done with it by
            // then.
            using (ArtTransformerEngine engine = new ArtTransformerEngine())
            {
                try
                {
                    engine.Configure(settings, artComponent.Sitemap);
                    // Disabled so that the clustering run does not update the repository's usage
                    // counters.
                    engine.ArtEngine.UsageCountersUpdateEnabled = false;
                }
                catch (Exception ex)
                {
                    // A configuration failure is traced, shown and ends the handler. Inside using,
                    // return still disposes the engine.
                    trace.WriteError(ex);
                    MessageBox.Show(ex.Message, MESSAGEBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                var analyzer = new ClassifyAnalyzer();
                analyzer.StartAnalysis(artComponent.Name, new ArtClusterEngine(engine), null);
            }
        }

        private void AddActualComputerConnection(List<ServerConnection> computerConnections)
        {
            // Both a computer name and a database name are required. With either empty, the list
            // is left unchanged.
            if (!string.IsNullOrEmpty(settings.ComputerName) && !string.IsNullOrEmpty(settings.DatabaseName))
            {
                // For example, "srv\inst" splits into "srv" and "inst", and "srv" alone gives a
                // single element.
                string[] computerNames = settings.ComputerName.Split('\\');
                // Only names of the form computer\instance are added. A name without an instance,
                // or with more than one backslash, is skipped.
                if (computerNames.Length == 2)
                {
                    bool exists = false;
                    foreach (ServerConnection computerConnection in computerConnections)
                    {
                        // A connection counts as present when computer, instance and database all
                        // match. Login details are not compared.
                        if (computerConnection.ComputerName == computerNames[0] &&
                            computerConnection.InstanceName == computerNames[1] &&
                            computerConnection.DatabaseName == settings.DatabaseName)
                        {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        // The added connection uses the stored login user, the decrypted password,
                        // the ART repository mode and the stored database name, so the dialog can
                        // reconnect to the repository already configured.
                        var newComputerConnection = new ServerConnection(computerNames[0], computerNames[1], settings.LoginUser, settings.GetDecryptedPassword(), RepositoryMode.ART, settings.DatabaseName);
                        computerConnections.Add(newComputerConnection);
                    }

                }
            }
        }

        #region IComponentDesigner Members

        bool IComponentDesigner.Validate()
        {
            // Calls ContainerControl.Validate, which validates the focused control and returns
            // false if its validation is cancelled.
            return Validate();
        }

        #endregion
    }
}
