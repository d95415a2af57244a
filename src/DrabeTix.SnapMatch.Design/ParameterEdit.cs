/*
 * Edits a Parameters instance in a tabbed Windows Forms panel and opens the index-import,
 * document-adaptation and duplicate-detection dialogs against it. Assigning the Parameters
 * property sets the data source of parametersBindingSource. That source feeds
 * runTimeParametersbindingSource through its RuntimeParameters member. The setter then rebinds the
 * maximum result count, copies the two checkbox flags into the form and hands the instance to the
 * compactness and column confidence sub-controls. Event handlers write checkbox and field-name
 * edits back, and after each dialog a new engine built from the same Parameters refreshes the
 * read-only status text boxes.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Schema;

using DrabeTix.SnapMatch.Design.Import;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Design.DocumentsAdaption;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.SnapMatch.Core;

#endregion

namespace DrabeTix.SnapMatch.Design
{
	///<summary>
	///A panel containing all parameters of the SnapMatch system
	///</summary>
	public class ParameterEdit : System.Windows.Forms.UserControl
	{
		
		/// <summary>
		/// Runtime handed to the document adaptation dialog; it is set only through the Runtime
		/// property and may stay null.
		/// </summary>
		private IRuntime runtime;
		/// <summary>
		/// Tracer for this type, used to log rejected input and result field names.
		/// </summary>
		private ITrace tr;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private Panel panelControl;
		private TabControl tabControlParameters;
		private TabPage tabPageImportData;
		private BindingSource parametersBindingSource;
		/// <summary>
		/// Its DataMember is RuntimeParameters over parametersBindingSource, so controls bound here
		/// follow the nested object of whichever Parameters is assigned.
		/// </summary>
		private BindingSource runTimeParametersbindingSource;
		private Button buttonImportData;
		private TabPage tabPageAdvanced;
		private ToolTip toolTipExplanation;
		private GroupBox groupBoxIndex;
		private TextBox textBoxStatusIndex;
		private Label labelStatusIndex;
		private TabPage tabPageAdaptation;
		private TextBox textBoxStatusDocumentAdaptation;
		private Button buttonAdaptToDocuments;
		private Label labelStatusDocumentAdaptation;
		private GroupBox groupBoxDocumentAdaptation;
		private Button buttonClearAdaptation;
		private Button buttonFindDuplicates;
		private TabPage tabPageFilters;
		private ColumnConfidenceControl columnConfidenceControl;
		private GroupBox groupBoxOutput;
		private CheckBox checkBoxAllOccurences;
		private NumericUpDown numericUpDownMinimalConfidence;
        private TextBox textBoxResultField;
        private Label labelMinimalConfidence;
        private Label labelResultField;
        private GroupBox groupBoxInput;
        private CheckBox checkBoxPageByPage;
        private CheckBox checkBoxFullPage;
        private RadioButton radioButtonField;
        private NumericUpDown usedPages;
        private Label labelUsedPages;
        private TextBox textBoxInputTextField;
        private Label labelInputTextField;
        private RadioButton radioButtonFullpage;
        private Label labelMaximumResultCount;
        private TabPage tabPageCompactness;
		private CompactnessControl compactnessControl;
		/// <summary>
		/// Range 1 to 500, starting at 100; MakeDataBindings binds it directly to the
		/// RuntimeParameters object rather than through a binding source.
		/// </summary>
		private NumericUpDown numericUpDownMaxResultCount;

		public ParameterEdit()
		{
			
			InitializeComponent();
            // Subscribed after InitializeComponent, so the designer setup raises no writes into
            // Parameters; since both text bindings use DataSourceUpdateMode.Never, these handlers
            // are the only path from the boxes back to the data.
            textBoxResultField.TextChanged += new EventHandler( textBoxResultField_TextChanged );
            textBoxInputTextField.TextChanged += new EventHandler( textBoxInputTextField_TextChanged );
			// radioButtonFullpage_CheckedChanged is already wired, so this enables usedPages and
			// both checkboxes and unchecks radioButtonField.
			radioButtonFullpage.Checked = true;
			tr = TraceManager.GetTracer( GetType() );

			this.runTimeParametersbindingSource.DataError += new BindingManagerDataErrorEventHandler(this.runTimeParametersbindingSource_DataError);

			// Any non-null value for this setting makes the button visible; otherwise the
			// visibility from the resources stands.
			if( Configuration.DiagnoseSetting( "showDuplicatesButton" ) != null ) 
			{
				this.buttonFindDuplicates.Visible = true;
			}
		}

		/// <summary>
		/// Gets and sets the snapmatch runtime to be used for definitive analysis of the images
		/// </summary>
		public IRuntime Runtime
		{
			get { return runtime; }
			set { runtime = value; }
		}

		///<summary>
		///Registers a <see cref="Parameters"/> instance to be displayed
		///</summary>
		public Parameters Parameters
		{
            get { return (Parameters)parametersBindingSource.DataSource; }
			set 
			{
				// DataSource must be set first, because MakeDataBindings and the handlers read
				// Parameters back through the getter; UpdateForm then sets the checkboxes, whose
				// CheckedChanged handlers write the same values back.
				parametersBindingSource.DataSource = value;
				MakeDataBindings();
				UpdateForm( value );
				UpdateSubControls( value );
			}
		}

		private void runTimeParametersbindingSource_DataError(object sender, BindingManagerDataErrorEventArgs e)
		{
			MessageBox.Show( "The method or operation is not implemented.");
		}

		private void textBoxInputTextField_TextChanged(object sender, System.EventArgs e)
		{
			Color color = SystemColors.WindowText;
			// The comparison skips the write when the binding itself pushed the stored value into
			// the box. If the setter throws ArgumentOutOfRangeException, the first line of its
			// message is logged and the text turns red; a later accepted name, or a return to the
			// stored value, restores WindowText.
			if (Parameters.RuntimeParameters.InputTextField != textBoxInputTextField.Text)
			{
				try
				{
					Parameters.RuntimeParameters.InputTextField = textBoxInputTextField.Text;					
				}
				catch (System.ArgumentOutOfRangeException outOfRange)
				{
					tr.WriteError(String.Format(CultureInfo.InvariantCulture, "Invalid input field name {0}", new StringReader(outOfRange.Message).ReadLine() ), outOfRange);
					color = Color.Red;
				}
			}
			textBoxInputTextField.ForeColor = color;
		}

		/// <summary>
		/// Same pattern as textBoxInputTextField_TextChanged, applied to ResultField.
		/// </summary>
		private void textBoxResultField_TextChanged(object sender, System.EventArgs e)
		{
			Color color = SystemColors.WindowText;
			if (Parameters.RuntimeParameters.ResultField != textBoxResultField.Text)
			{
				try
				{
					Parameters.RuntimeParameters.ResultField = textBoxResultField.Text;					
				}
				catch (System.ArgumentOutOfRangeException outOfRange)
				{
					tr.WriteError(String.Format(CultureInfo.InvariantCulture, "Invalid result field name {0}", new StringReader(outOfRange.Message).ReadLine() ), outOfRange);
					color = Color.Red;
				}
			}
			textBoxResultField.ForeColor = color;
		}

		/// <summary>
		/// Triggers the Index Import dialog, converts the new data into an index and replaces the existing one
		/// </summary>
		private void buttonImportData_Click(object sender, System.EventArgs e)
		{
            // The dialog result is not checked, so the status refresh and rebinding run whether
            // the dialog was confirmed or cancelled.
            var manageIndex = new ManageIndex() { Parameters = Parameters };
            manageIndex.ShowDialog();
            var engine = Engine.Engine.CreateEngine(Parameters);
            textBoxStatusIndex.Text = engine.GetReportInterface().GetIndexInformation();
            // Reassigning runs the setter again, so bindings, checkbox flags, both status boxes
            // and the sub-controls reread the instance the dialog may have changed.
            Parameters = Parameters; // force display refresh 
		}

		private void radioButtonFullpage_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the two radio buttons opposite; the page count and both checkboxes are enabled
			// only in full-page mode.
			usedPages.Enabled = radioButtonFullpage.Checked;
			radioButtonField.Checked = !radioButtonFullpage.Checked;
			checkBoxPageByPage.Enabled = radioButtonFullpage.Checked;
			checkBoxFullPage.Enabled = radioButtonFullpage.Checked;
		}

		private void buttonAdaptToDocuments_Click(object sender, System.EventArgs e)
		{
            var adaptation = new DrabeTix.SnapMatch.Design.DocumentsAdaption.DocumentsAdaptionForm() { Parameters = Parameters };
			adaptation.OpenDialog( runtime );
			// A new engine created after the dialog reports the adaptation state as it now stands.
			var engine = Engine.Engine.CreateEngine(Parameters);
			textBoxStatusDocumentAdaptation.Text = engine.GetReportInterface().GetDocumentAdaptationInformation();
		}

		private void buttonClearAdaptation_Click(object sender, System.EventArgs e)
		{
			// Nothing happens when no adaptation file exists. Otherwise the status text is
			// refreshed after any answer, including No (the default button) or a failed delete,
			// whose error is only shown.
			if( File.Exists( Parameters.DocumentsAdaptionFileName ) )
			{
				if(
					MessageBox.Show(
							"Do you really want to clear the document adaptation information?",
							"DrabeTix SnapMatch",
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Question,
							MessageBoxDefaultButton.Button2 ) == DialogResult.Yes
					)
				{
					try
					{
						File.Delete( Parameters.DocumentsAdaptionFileName );
					}
					catch( UnauthorizedAccessException e2 )
					{
						MessageBox.Show(
							"Cannot clear adaptations: " + e2.Message,
							"DrabeTix SnapMatch",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error );
					}
					catch( IOException e2 )
					{
						MessageBox.Show(
							"Cannot clear adaptations: " + e2.Message,
							"DrabeTix SnapMatch",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error );
					}
				}
				var engine = Engine.Engine.CreateEngine(Parameters);
				textBoxStatusDocumentAdaptation.Text = engine.GetReportInterface().GetDocumentAdaptationInformation();
			}
		}

		private void buttonFindDuplicates_Click(object sender, System.EventArgs e)
		{
			DuplicatesDetectionForm duplicates = new DuplicatesDetectionForm();
			duplicates.Initialize( Parameters );
			duplicates.ShowDialog();
		}

		private void checkBoxFullPage_CheckedChanged(object sender, System.EventArgs e)
		{
			// Written directly rather than through a binding; UpdateForm sets this checkbox from
			// the same property.
			Parameters.RuntimeParameters.UseBelravelData = checkBoxFullPage.Checked;
		}

		private void checkBoxPageByPage_CheckedChanged(object sender, System.EventArgs e)
		{
			Parameters.RuntimeParameters.PageByPage = checkBoxPageByPage.Checked;
		}

		private void MakeDataBindings()
		{
			// Any earlier binding is removed first, so the control follows the current instance; a
			// second Binding on the same "Value" property would be rejected by Windows Forms.
			this.numericUpDownMaxResultCount.DataBindings.Clear();
			// Binds to the RuntimeParameters object current at this moment, so each new Parameters
			// assignment has to call this again.
			this.numericUpDownMaxResultCount.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.Parameters.RuntimeParameters, "MaximumResultCount"));
		}

		private void UpdateForm( Parameters parameters )
		{
			checkBoxFullPage.Checked = parameters.RuntimeParameters.UseBelravelData;
			checkBoxPageByPage.Checked = parameters.RuntimeParameters.PageByPage;
			// One engine serves both status boxes.
			var engine = Engine.Engine.CreateEngine(parameters);
			textBoxStatusDocumentAdaptation.Text = engine.GetReportInterface().GetDocumentAdaptationInformation();
			textBoxStatusIndex.Text = engine.GetReportInterface().GetIndexInformation();
		}

		private void UpdateSubControls( Parameters parameters )
		{			
			// Both sub-controls get the same instance, so their edits and this panel's act on one
			// object.
			compactnessControl.Parameters = parameters;
			columnConfidenceControl.Parameters = parameters;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the managed path disposes the designer container, which owns both binding
			// sources and the tooltip.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterEdit));
			this.panelControl = new System.Windows.Forms.Panel();
			this.tabControlParameters = new System.Windows.Forms.TabControl();
			this.tabPageImportData = new System.Windows.Forms.TabPage();
			this.groupBoxIndex = new System.Windows.Forms.GroupBox();
			this.buttonFindDuplicates = new System.Windows.Forms.Button();
			this.textBoxStatusIndex = new System.Windows.Forms.TextBox();
			this.labelStatusIndex = new System.Windows.Forms.Label();
			this.buttonImportData = new System.Windows.Forms.Button();
			this.tabPageAdvanced = new System.Windows.Forms.TabPage();
			this.groupBoxOutput = new System.Windows.Forms.GroupBox();
			this.numericUpDownMaxResultCount = new System.Windows.Forms.NumericUpDown();
			this.labelMaximumResultCount = new System.Windows.Forms.Label();
			this.checkBoxAllOccurences = new System.Windows.Forms.CheckBox();
			this.runTimeParametersbindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.numericUpDownMinimalConfidence = new System.Windows.Forms.NumericUpDown();
			this.textBoxResultField = new System.Windows.Forms.TextBox();
			this.labelMinimalConfidence = new System.Windows.Forms.Label();
			this.labelResultField = new System.Windows.Forms.Label();
			this.groupBoxInput = new System.Windows.Forms.GroupBox();
			this.checkBoxPageByPage = new System.Windows.Forms.CheckBox();
			this.checkBoxFullPage = new System.Windows.Forms.CheckBox();
			this.radioButtonField = new System.Windows.Forms.RadioButton();
			this.usedPages = new System.Windows.Forms.NumericUpDown();
			this.labelUsedPages = new System.Windows.Forms.Label();
			this.textBoxInputTextField = new System.Windows.Forms.TextBox();
			this.labelInputTextField = new System.Windows.Forms.Label();
			this.radioButtonFullpage = new System.Windows.Forms.RadioButton();
			this.tabPageCompactness = new System.Windows.Forms.TabPage();
			this.tabPageFilters = new System.Windows.Forms.TabPage();
			this.tabPageAdaptation = new System.Windows.Forms.TabPage();
			this.groupBoxDocumentAdaptation = new System.Windows.Forms.GroupBox();
			this.buttonClearAdaptation = new System.Windows.Forms.Button();
			this.buttonAdaptToDocuments = new System.Windows.Forms.Button();
			this.labelStatusDocumentAdaptation = new System.Windows.Forms.Label();
			this.textBoxStatusDocumentAdaptation = new System.Windows.Forms.TextBox();
			this.toolTipExplanation = new System.Windows.Forms.ToolTip(this.components);
			this.parametersBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.compactnessControl = new CompactnessControl();
			this.columnConfidenceControl = new DrabeTix.SnapMatch.Design.Import.ColumnConfidenceControl();
			this.panelControl.SuspendLayout();
			this.tabControlParameters.SuspendLayout();
			this.tabPageImportData.SuspendLayout();
			this.groupBoxIndex.SuspendLayout();
			this.tabPageAdvanced.SuspendLayout();
			this.groupBoxOutput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxResultCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.runTimeParametersbindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimalConfidence)).BeginInit();
			this.groupBoxInput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.usedPages)).BeginInit();
			this.tabPageCompactness.SuspendLayout();
			this.tabPageFilters.SuspendLayout();
			this.tabPageAdaptation.SuspendLayout();
			this.groupBoxDocumentAdaptation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.parametersBindingSource)).BeginInit();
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
			this.tabControlParameters.Controls.Add(this.tabPageImportData);
			this.tabControlParameters.Controls.Add(this.tabPageAdvanced);
			this.tabControlParameters.Controls.Add(this.tabPageCompactness);
			this.tabControlParameters.Controls.Add(this.tabPageFilters);
			this.tabControlParameters.Controls.Add(this.tabPageAdaptation);
			resources.ApplyResources(this.tabControlParameters, "tabControlParameters");
			this.tabControlParameters.Name = "tabControlParameters";
			this.tabControlParameters.SelectedIndex = 0;
			// 
			// tabPageImportData
			// 
			resources.ApplyResources(this.tabPageImportData, "tabPageImportData");
			this.tabPageImportData.Controls.Add(this.groupBoxIndex);
			this.tabPageImportData.Name = "tabPageImportData";
			this.tabPageImportData.UseVisualStyleBackColor = true;
			// 
			// groupBoxIndex
			// 
			resources.ApplyResources(this.groupBoxIndex, "groupBoxIndex");
			this.groupBoxIndex.Controls.Add(this.buttonFindDuplicates);
			this.groupBoxIndex.Controls.Add(this.textBoxStatusIndex);
			this.groupBoxIndex.Controls.Add(this.labelStatusIndex);
			this.groupBoxIndex.Controls.Add(this.buttonImportData);
			this.groupBoxIndex.Name = "groupBoxIndex";
			this.groupBoxIndex.TabStop = false;
			// 
			// buttonFindDuplicates
			// 
			resources.ApplyResources(this.buttonFindDuplicates, "buttonFindDuplicates");
			this.buttonFindDuplicates.Name = "buttonFindDuplicates";
			this.buttonFindDuplicates.UseVisualStyleBackColor = true;
			this.buttonFindDuplicates.Click += new System.EventHandler(this.buttonFindDuplicates_Click);
			// 
			// textBoxStatusIndex
			// 
			resources.ApplyResources(this.textBoxStatusIndex, "textBoxStatusIndex");
			this.textBoxStatusIndex.Name = "textBoxStatusIndex";
			this.textBoxStatusIndex.ReadOnly = true;
			// 
			// labelStatusIndex
			// 
			resources.ApplyResources(this.labelStatusIndex, "labelStatusIndex");
			this.labelStatusIndex.Name = "labelStatusIndex";
			// 
			// buttonImportData
			// 
			resources.ApplyResources(this.buttonImportData, "buttonImportData");
			this.buttonImportData.Name = "buttonImportData";
			this.toolTipExplanation.SetToolTip(this.buttonImportData, resources.GetString("buttonImportData.ToolTip"));
			this.buttonImportData.UseVisualStyleBackColor = true;
			this.buttonImportData.Click += new System.EventHandler(this.buttonImportData_Click);
			// 
			// tabPageAdvanced
			// 
			this.tabPageAdvanced.Controls.Add(this.groupBoxOutput);
			this.tabPageAdvanced.Controls.Add(this.groupBoxInput);
			resources.ApplyResources(this.tabPageAdvanced, "tabPageAdvanced");
			this.tabPageAdvanced.Name = "tabPageAdvanced";
			this.tabPageAdvanced.UseVisualStyleBackColor = true;
			// 
			// groupBoxOutput
			// 
			resources.ApplyResources(this.groupBoxOutput, "groupBoxOutput");
			this.groupBoxOutput.Controls.Add(this.numericUpDownMaxResultCount);
			this.groupBoxOutput.Controls.Add(this.labelMaximumResultCount);
			this.groupBoxOutput.Controls.Add(this.checkBoxAllOccurences);
			this.groupBoxOutput.Controls.Add(this.numericUpDownMinimalConfidence);
			this.groupBoxOutput.Controls.Add(this.textBoxResultField);
			this.groupBoxOutput.Controls.Add(this.labelMinimalConfidence);
			this.groupBoxOutput.Controls.Add(this.labelResultField);
			this.groupBoxOutput.Name = "groupBoxOutput";
			this.groupBoxOutput.TabStop = false;
			// 
			// numericUpDownMaxResultCount
			// 
			resources.ApplyResources(this.numericUpDownMaxResultCount, "numericUpDownMaxResultCount");
			this.numericUpDownMaxResultCount.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.numericUpDownMaxResultCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownMaxResultCount.Name = "numericUpDownMaxResultCount";
			this.toolTipExplanation.SetToolTip(this.numericUpDownMaxResultCount, resources.GetString("numericUpDownMaxResultCount.ToolTip"));
			this.numericUpDownMaxResultCount.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			// 
			// labelMaximumResultCount
			// 
			resources.ApplyResources(this.labelMaximumResultCount, "labelMaximumResultCount");
			this.labelMaximumResultCount.Name = "labelMaximumResultCount";
			// 
			// checkBoxAllOccurences
			// 
			resources.ApplyResources(this.checkBoxAllOccurences, "checkBoxAllOccurences");
            this.checkBoxAllOccurences.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.runTimeParametersbindingSource, "AllOccurences", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.checkBoxAllOccurences.Name = "checkBoxAllOccurences";
			this.toolTipExplanation.SetToolTip(this.checkBoxAllOccurences, resources.GetString("checkBoxAllOccurences.ToolTip"));
			this.checkBoxAllOccurences.UseVisualStyleBackColor = true;
			// 
			// runTimeParametersbindingSource
			// 
            this.runTimeParametersbindingSource.DataMember = "RuntimeParameters";
            this.runTimeParametersbindingSource.DataSource = this.parametersBindingSource;
			// 
			// numericUpDownMinimalConfidence
			// 
            this.numericUpDownMinimalConfidence.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.runTimeParametersbindingSource, "MinimalConfidence", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.numericUpDownMinimalConfidence, "numericUpDownMinimalConfidence");
			this.numericUpDownMinimalConfidence.Name = "numericUpDownMinimalConfidence";
			this.toolTipExplanation.SetToolTip(this.numericUpDownMinimalConfidence, resources.GetString("numericUpDownMinimalConfidence.ToolTip"));
			// 
			// textBoxResultField
			// 
			resources.ApplyResources(this.textBoxResultField, "textBoxResultField");
            this.textBoxResultField.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.runTimeParametersbindingSource, "ResultField", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			this.textBoxResultField.Name = "textBoxResultField";
			this.toolTipExplanation.SetToolTip(this.textBoxResultField, resources.GetString("textBoxResultField.ToolTip"));
			// 
			// labelMinimalConfidence
			// 
			resources.ApplyResources(this.labelMinimalConfidence, "labelMinimalConfidence");
			this.labelMinimalConfidence.Name = "labelMinimalConfidence";
			// 
			// labelResultField
			// 
			resources.ApplyResources(this.labelResultField, "labelResultField");
			this.labelResultField.Name = "labelResultField";
			// 
			// groupBoxInput
			// 
			resources.ApplyResources(this.groupBoxInput, "groupBoxInput");
			this.groupBoxInput.Controls.Add(this.checkBoxPageByPage);
			this.groupBoxInput.Controls.Add(this.checkBoxFullPage);
			this.groupBoxInput.Controls.Add(this.radioButtonField);
			this.groupBoxInput.Controls.Add(this.usedPages);
			this.groupBoxInput.Controls.Add(this.labelUsedPages);
			this.groupBoxInput.Controls.Add(this.textBoxInputTextField);
			this.groupBoxInput.Controls.Add(this.labelInputTextField);
			this.groupBoxInput.Controls.Add(this.radioButtonFullpage);
			this.groupBoxInput.Name = "groupBoxInput";
			this.groupBoxInput.TabStop = false;
			// 
			// checkBoxPageByPage
			// 
			resources.ApplyResources(this.checkBoxPageByPage, "checkBoxPageByPage");
			this.checkBoxPageByPage.Name = "checkBoxPageByPage";
			this.toolTipExplanation.SetToolTip(this.checkBoxPageByPage, resources.GetString("checkBoxPageByPage.ToolTip"));
			this.checkBoxPageByPage.UseVisualStyleBackColor = true;
			this.checkBoxPageByPage.CheckedChanged += new System.EventHandler(this.checkBoxPageByPage_CheckedChanged);
			// 
			// checkBoxFullPage
			// 
			resources.ApplyResources(this.checkBoxFullPage, "checkBoxFullPage");
			this.checkBoxFullPage.Name = "checkBoxFullPage";
			this.toolTipExplanation.SetToolTip(this.checkBoxFullPage, resources.GetString("checkBoxFullPage.ToolTip"));
			this.checkBoxFullPage.UseVisualStyleBackColor = true;
			this.checkBoxFullPage.CheckedChanged += new System.EventHandler(this.checkBoxFullPage_CheckedChanged);
			// 
			// radioButtonField
			// 
			resources.ApplyResources(this.radioButtonField, "radioButtonField");
			this.radioButtonField.Name = "radioButtonField";
			this.toolTipExplanation.SetToolTip(this.radioButtonField, resources.GetString("radioButtonField.ToolTip"));
			this.radioButtonField.UseVisualStyleBackColor = true;
			// 
			// usedPages
			// 
            this.usedPages.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.runTimeParametersbindingSource, "UsedPages", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.usedPages, "usedPages");
			this.usedPages.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.usedPages.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.usedPages.Name = "usedPages";
			this.toolTipExplanation.SetToolTip(this.usedPages, resources.GetString("usedPages.ToolTip"));
			this.usedPages.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// labelUsedPages
			// 
			resources.ApplyResources(this.labelUsedPages, "labelUsedPages");
			this.labelUsedPages.Name = "labelUsedPages";
			// 
			// textBoxInputTextField
			// 
			resources.ApplyResources(this.textBoxInputTextField, "textBoxInputTextField");
            this.textBoxInputTextField.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.runTimeParametersbindingSource, "InputTextfield", true, System.Windows.Forms.DataSourceUpdateMode.Never));
			this.textBoxInputTextField.Name = "textBoxInputTextField";
			this.toolTipExplanation.SetToolTip(this.textBoxInputTextField, resources.GetString("textBoxInputTextField.ToolTip"));
			// 
			// labelInputTextField
			// 
			resources.ApplyResources(this.labelInputTextField, "labelInputTextField");
			this.labelInputTextField.Name = "labelInputTextField";
			// 
			// radioButtonFullpage
			// 
			resources.ApplyResources(this.radioButtonFullpage, "radioButtonFullpage");
            this.radioButtonFullpage.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.runTimeParametersbindingSource, "UseFullTextAsInput", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.radioButtonFullpage.Name = "radioButtonFullpage";
			this.toolTipExplanation.SetToolTip(this.radioButtonFullpage, resources.GetString("radioButtonFullpage.ToolTip"));
			this.radioButtonFullpage.UseVisualStyleBackColor = true;
			this.radioButtonFullpage.CheckedChanged += new System.EventHandler(this.radioButtonFullpage_CheckedChanged);
			// 
			// tabPageCompactness
			// 
			this.tabPageCompactness.Controls.Add(this.compactnessControl);
			resources.ApplyResources(this.tabPageCompactness, "tabPageCompactness");
			this.tabPageCompactness.Name = "tabPageCompactness";
			this.tabPageCompactness.UseVisualStyleBackColor = true;
			// 
			// tabPageFilters
			// 
			this.tabPageFilters.Controls.Add(this.columnConfidenceControl);
			resources.ApplyResources(this.tabPageFilters, "tabPageFilters");
			this.tabPageFilters.Name = "tabPageFilters";
			this.tabPageFilters.UseVisualStyleBackColor = true;
			// 
			// tabPageAdaptation
			// 
			this.tabPageAdaptation.Controls.Add(this.groupBoxDocumentAdaptation);
			resources.ApplyResources(this.tabPageAdaptation, "tabPageAdaptation");
			this.tabPageAdaptation.Name = "tabPageAdaptation";
			this.tabPageAdaptation.UseVisualStyleBackColor = true;
			// 
			// groupBoxDocumentAdaptation
			// 
			this.groupBoxDocumentAdaptation.Controls.Add(this.buttonClearAdaptation);
			this.groupBoxDocumentAdaptation.Controls.Add(this.buttonAdaptToDocuments);
			this.groupBoxDocumentAdaptation.Controls.Add(this.labelStatusDocumentAdaptation);
			this.groupBoxDocumentAdaptation.Controls.Add(this.textBoxStatusDocumentAdaptation);
			resources.ApplyResources(this.groupBoxDocumentAdaptation, "groupBoxDocumentAdaptation");
			this.groupBoxDocumentAdaptation.Name = "groupBoxDocumentAdaptation";
			this.groupBoxDocumentAdaptation.TabStop = false;
			// 
			// buttonClearAdaptation
			// 
			resources.ApplyResources(this.buttonClearAdaptation, "buttonClearAdaptation");
			this.buttonClearAdaptation.Name = "buttonClearAdaptation";
			this.toolTipExplanation.SetToolTip(this.buttonClearAdaptation, resources.GetString("buttonClearAdaptation.ToolTip"));
			this.buttonClearAdaptation.UseVisualStyleBackColor = true;
			this.buttonClearAdaptation.Click += new System.EventHandler(this.buttonClearAdaptation_Click);
			// 
			// buttonAdaptToDocuments
			// 
			resources.ApplyResources(this.buttonAdaptToDocuments, "buttonAdaptToDocuments");
			this.buttonAdaptToDocuments.Name = "buttonAdaptToDocuments";
			this.toolTipExplanation.SetToolTip(this.buttonAdaptToDocuments, resources.GetString("buttonAdaptToDocuments.ToolTip"));
			this.buttonAdaptToDocuments.UseVisualStyleBackColor = true;
			this.buttonAdaptToDocuments.Click += new System.EventHandler(this.buttonAdaptToDocuments_Click);
			// 
			// labelStatusDocumentAdaptation
			// 
			resources.ApplyResources(this.labelStatusDocumentAdaptation, "labelStatusDocumentAdaptation");
			this.labelStatusDocumentAdaptation.Name = "labelStatusDocumentAdaptation";
			// 
			// textBoxStatusDocumentAdaptation
			// 
			resources.ApplyResources(this.textBoxStatusDocumentAdaptation, "textBoxStatusDocumentAdaptation");
			this.textBoxStatusDocumentAdaptation.Name = "textBoxStatusDocumentAdaptation";
			this.textBoxStatusDocumentAdaptation.ReadOnly = true;
			// 
			// toolTipExplanation
			// 
			this.toolTipExplanation.AutoPopDelay = 5000;
			this.toolTipExplanation.InitialDelay = 1000;
			this.toolTipExplanation.IsBalloon = true;
			this.toolTipExplanation.ReshowDelay = 500;
			this.toolTipExplanation.ShowAlways = true;
			this.toolTipExplanation.ToolTipTitle = "Parameter";
			// 
			// parametersBindingSource
			// 
			this.parametersBindingSource.DataSource = typeof(Parameters);
			// 
			// compactnessControl
			// 
			resources.ApplyResources(this.compactnessControl, "compactnessControl");
			this.compactnessControl.Name = "compactnessControl";
			this.compactnessControl.Parameters = null;
			// 
			// columnConfidenceControl
			// 
			resources.ApplyResources(this.columnConfidenceControl, "columnConfidenceControl");
			this.columnConfidenceControl.Name = "columnConfidenceControl";
			this.columnConfidenceControl.Parameters = null;
			// 
			// ParameterEdit
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl);
			this.Name = "ParameterEdit";
			this.panelControl.ResumeLayout(false);
			this.tabControlParameters.ResumeLayout(false);
			this.tabPageImportData.ResumeLayout(false);
			this.groupBoxIndex.ResumeLayout(false);
			this.groupBoxIndex.PerformLayout();
			this.tabPageAdvanced.ResumeLayout(false);
			this.groupBoxOutput.ResumeLayout(false);
			this.groupBoxOutput.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxResultCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.runTimeParametersbindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimalConfidence)).EndInit();
			this.groupBoxInput.ResumeLayout(false);
			this.groupBoxInput.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.usedPages)).EndInit();
			this.tabPageCompactness.ResumeLayout(false);
			this.tabPageFilters.ResumeLayout(false);
			this.tabPageAdaptation.ResumeLayout(false);
			this.groupBoxDocumentAdaptation.ResumeLayout(false);
			this.groupBoxDocumentAdaptation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.parametersBindingSource)).EndInit();
			this.ResumeLayout(false);

        }
        #endregion
    }
}
