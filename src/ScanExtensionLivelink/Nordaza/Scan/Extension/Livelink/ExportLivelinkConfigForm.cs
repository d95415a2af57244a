/*
 * Edits an ExportLivelinkConfig in a tabbed dialog: where and under what name a document is
 * stored, or whether it is linked by barcode instead, and an optional workflow with its map, name
 * and attachment mode. The constructor copies the config into the controls. Most checkbox and
 * radio handlers write straight back into that same object, while buttonOK_Click copies the text
 * fields and validates the map's version suffix. The start, Only and location handlers all end in
 * EnableOkButton, which decides whether OK may be pressed. A shared context menu inserts
 * placeholders into the box whose insert button opened it, and the browsers need a live session.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Export;
using Dalmemex.Client.CSharp;
using AlraVia.Imaging.LLAPI;
using Point = System.Drawing.Point;
using Nordaza.Scan;

namespace Nordaza.Scan.Extension.Livelink
{
	public class ExportLivelinkConfigForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonAdvanced;
		private System.Windows.Forms.ContextMenu contextMenuFields;

		/// <summary>
		/// The caller's config object, edited in place. Handlers write to it as controls change,
		/// and buttonOK_Click copies the text fields into it.
		/// </summary>
		private ExportLivelinkConfig m_Config;
		/// <summary>
		/// Set once by the constructor. When true, strict archive mode is locked off and the flag
		/// is handed to the folder browser.
		/// </summary>
		private bool m_bDPConfig;
		private System.Windows.Forms.Button buttonHelp;
		private System.Collections.ArrayList m_AttributeIDs;
		private System.Windows.Forms.CheckBox checkBoxAlreadyExists;
		private System.Windows.Forms.TextBox textBoxWorkflowName;
		private System.Windows.Forms.GroupBox groupBoxAttachment;
		private System.Windows.Forms.RadioButton radioButtonOnly;
		private System.Windows.Forms.RadioButton radioButtonAlias;
		private System.Windows.Forms.RadioButton radioButtonCopy;
		private System.Windows.Forms.TextBox textBoxWorkflowMap;
		private System.Windows.Forms.Button buttonInsertWorkflowName;
		private System.Windows.Forms.Button buttonWorkflowBrowse;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox checkBoxStart;
		private System.Windows.Forms.TabPage tabDocument;
		private System.Windows.Forms.TabPage tabWorkflow;
		private System.Windows.Forms.RadioButton radioButtonBPMCopy;
		private System.Windows.Forms.RadioButton radioButtonBPMOnly;
		private System.Windows.Forms.Button buttonBPMBrowse;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.GroupBox groupBoxBPMAttachment;
		private System.Windows.Forms.Label labelBPMProcess;
		private System.Windows.Forms.TextBox textBoxBPMProcessSubject;
		private System.Windows.Forms.Label labelBPMProcessSubject;
		private System.Windows.Forms.Button buttonBPMInsert;
		private System.Windows.Forms.TextBox textBoxBPMProcess;
		private System.Windows.Forms.CheckBox checkBoxStartBPM;
		private System.Windows.Forms.RadioButton radioButtonBPMLink;
		private System.Windows.Forms.Button buttonInsertDocumentName;
		private System.Windows.Forms.TextBox textBoxDocument;
		private System.Windows.Forms.TextBox textBoxFolder;
		private System.Windows.Forms.TextBox textBoxDynamicFolder;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonInsertFolder;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox grpDocumentLocation;
		private System.Windows.Forms.GroupBox grpLocationContainer;
		private System.Windows.Forms.RadioButton rbtnConfigure;
		private System.Windows.Forms.RadioButton rbtnLinkbyBarcode;
		private System.Windows.Forms.GroupBox grpLinkByBarcode;
		private System.Windows.Forms.Button btnBarcodeTest;
		private System.Windows.Forms.Label lblBarcodeTest;
		private System.Windows.Forms.CheckBox checkBoxConsiderDPConfig;
		private System.Windows.Forms.CheckBox checkBoxSelectFolder;
		private System.Windows.Forms.CheckBox checkBoxStrictArchiveMode;

		/// <summary>
		/// Read only by the Load handler, where true disables the Advanced button. Setting it after
		/// Load has no effect on the button.
		/// </summary>
		public bool CanDisableAdvancedOption
		{
			get { return DisableAdvancedOption; }
			set { DisableAdvancedOption = value; }
		}

		/// <summary>
		/// Passed unchanged to ConfigureExportWithParent on each Advanced click, so a change while
		/// the form is open applies to the next click.
		/// </summary>
		public bool CanDisableOCROption
		{
			get { return DisableOCROption; }
			set { DisableOCROption = value; }
		}
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool DisableAdvancedOption = false;
		private bool DisableOCROption = false;
		/// <summary>
		/// Tracks the barcode location button. The constructor and both location handlers set it,
		/// checkBoxStart_CheckedChanged reads it, and OK copies it to LinkByBarcode.
		/// </summary>
		private bool linkByBarcodeEnabled = false;

		private const int HelpId = 62002;
		#region Contructor and Destructor / WindowsForm Code

		/// <summary>
		/// Copies config into the controls. Handlers that fire during this write straight back into
		/// config, so the order of the assignments below matters.
		/// </summary>
		public ExportLivelinkConfigForm(ExportLivelinkConfig config, ArrayList attributeIDs, bool showExtendedSettings, bool DPConfig)
		{
			// Must run first, because every control used below is created there. radioButtonCopy
			// starts out checked.
			InitializeComponent();

			m_bDPConfig = DPConfig;
			m_Config = config;
			m_AttributeIDs = attributeIDs;
			textBoxDynamicFolder.Text = config.DynamicFolder;
			// Putting the caret at the end means a placeholder inserted from the menu, without
			// first clicking into the box, is appended after the existing text.
			textBoxDynamicFolder.SelectionStart = textBoxDynamicFolder.Text.Length;
			textBoxDocument.Text = config.DocumentName;
			textBoxDocument.SelectionStart = textBoxDocument.Text.Length;
            // With link by barcode, "only" attachment and folder selection at archive time are
            // both unavailable, so they are cleared and locked.
            if (config.LinkByBarcode)
            {
                this.linkByBarcodeEnabled = true;
                // Checking this button unchecks rbtnConfigure, so both location handlers run here.
                // They swap the visible location group and re-run EnableOkButton while the later
                // fields are not loaded yet.
                this.rbtnLinkbyBarcode.Checked = true;
                this.rbtnConfigure.Checked = false;
                this.radioButtonOnly.Checked = false;
                this.radioButtonOnly.Enabled = false;

                this.checkBoxSelectFolder.Checked = false;
                this.checkBoxSelectFolder.Enabled = false;
            }
            else
            {
                this.linkByBarcodeEnabled = false;
                this.rbtnLinkbyBarcode.Checked = false;
                // When this changes the button's state, rbtnConfigure_CheckedChanged runs and
                // shows the folder group before the saved select-folder flag is applied below.
                this.rbtnConfigure.Checked = true;
                this.radioButtonOnly.Enabled = true;

                this.checkBoxSelectFolder.Enabled = true;
                // The saved select-folder flag is restored only in folder mode. The attachment
                // switch below may still clear it.
                this.checkBoxSelectFolder.Checked = config.SelectFolderDuringArchive;
            }

			// Assigning textBoxFolder.Text raises its TextChanged, which runs EnableOkButton. The
			// workflow fields are still empty at this point, so OK is evaluated again later.
			DisplayFolder();
			// The fixed placeholders are added first, then the attribute IDs. The same menu serves
			// every insert button.
			FillContextMenu();
			FillContextMenuWithAttributes( attributeIDs );
			// When a value differs from the current state, the checkbox's handler runs and stores
			// the same value back into m_Config.
			checkBoxAlreadyExists.Checked = config.AlreadyExists;
            checkBoxStrictArchiveMode.Checked = config.StrictArchiveMode;
			textBoxWorkflowName.Text = config.WorkflowName;
			textBoxWorkflowName.SelectionStart = textBoxWorkflowName.Text.Length;
			// The map box gets ":<version>" appended here. validatetextBox strips that suffix
			// again on OK.
			DisplayWorkflow();
			// If this changes the box, checkBoxStart_CheckedChanged already runs here. The
			// explicit call further down covers the case where the box stays unchecked.
			checkBoxStart.Checked = config.StartWorkflow;
            switch (m_Config.WorkflowAttachment)
            {
                case EWorkflowAttachment.Copy:
                    radioButtonCopy.Checked = true;
                    break;
                case EWorkflowAttachment.Alias:
                    radioButtonAlias.Checked = true;
                    break;
                // With the "only" attachment no folder is chosen, so folder selection at archive
                // time is switched off. This is skipped in barcode mode, where the button is
                // already disabled.
                case EWorkflowAttachment.Only:
                    radioButtonOnly.Checked = true;
                    if (radioButtonOnly.Enabled)
                    {
                        this.checkBoxSelectFolder.Checked = false;
                        this.checkBoxSelectFolder.Enabled = false;
                    }
                    break;
                // Any other attachment value is shown as Copy.
                default:
                    radioButtonCopy.Checked = true;
                    break;
            }

			// Runs the start handler once so that the enabled state of the workflow and folder
			// controls matches the loaded settings.
			checkBoxStart_CheckedChanged(this, null);
			// Opens on the document tab whatever tab was selected before.
			tabControl.SelectedIndex = 0;
			// The folder path changes only through the browse button, which writes
			// m_Config.Folders and redraws this box.
			textBoxFolder.ReadOnly = true;

			// With DP configuration, strict archive mode is always off and locked. Without it,
			// "consider DP config" is forced on and locked.
			if (m_bDPConfig)
			{
				checkBoxConsiderDPConfig.Checked = config.ConsiderDPCSConfig;
				// If the box had been checked, setting it false runs the strict-mode handler,
				// which stores false into config.
				checkBoxStrictArchiveMode.Enabled = checkBoxStrictArchiveMode.Checked = false;
			}
			else
			{
				this.checkBoxConsiderDPConfig.Enabled = false;
				this.checkBoxConsiderDPConfig.Checked = true;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Initialize Function / Layout Definition

		/// <summary>
		/// Builds the controls, loads their texts and layout from the form's resources, and wires
		/// the handlers. OK and Cancel carry DialogResults, so the dialog closes on either one
		/// unless buttonOK_Click resets the result.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportLivelinkConfigForm));
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.contextMenuFields = new System.Windows.Forms.ContextMenu();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabDocument = new System.Windows.Forms.TabPage();
            this.checkBoxConsiderDPConfig = new System.Windows.Forms.CheckBox();
            this.checkBoxAlreadyExists = new System.Windows.Forms.CheckBox();
            this.checkBoxStrictArchiveMode = new System.Windows.Forms.CheckBox();
            this.grpDocumentLocation = new System.Windows.Forms.GroupBox();
            this.rbtnConfigure = new System.Windows.Forms.RadioButton();
            this.rbtnLinkbyBarcode = new System.Windows.Forms.RadioButton();
            this.grpLocationContainer = new System.Windows.Forms.GroupBox();
            this.checkBoxSelectFolder = new System.Windows.Forms.CheckBox();
            this.buttonInsertDocumentName = new System.Windows.Forms.Button();
            this.textBoxDocument = new System.Windows.Forms.TextBox();
            this.textBoxFolder = new System.Windows.Forms.TextBox();
            this.textBoxDynamicFolder = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonInsertFolder = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.grpLinkByBarcode = new System.Windows.Forms.GroupBox();
            this.lblBarcodeTest = new System.Windows.Forms.Label();
            this.btnBarcodeTest = new System.Windows.Forms.Button();
            this.tabWorkflow = new System.Windows.Forms.TabPage();
            this.textBoxWorkflowName = new System.Windows.Forms.TextBox();
            this.groupBoxAttachment = new System.Windows.Forms.GroupBox();
            this.radioButtonOnly = new System.Windows.Forms.RadioButton();
            this.radioButtonAlias = new System.Windows.Forms.RadioButton();
            this.radioButtonCopy = new System.Windows.Forms.RadioButton();
            this.textBoxWorkflowMap = new System.Windows.Forms.TextBox();
            this.buttonInsertWorkflowName = new System.Windows.Forms.Button();
            this.buttonWorkflowBrowse = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxStart = new System.Windows.Forms.CheckBox();
            this.groupBoxBPMAttachment = new System.Windows.Forms.GroupBox();
            this.radioButtonBPMCopy = new System.Windows.Forms.RadioButton();
            this.radioButtonBPMLink = new System.Windows.Forms.RadioButton();
            this.radioButtonBPMOnly = new System.Windows.Forms.RadioButton();
            this.labelBPMProcess = new System.Windows.Forms.Label();
            this.buttonBPMInsert = new System.Windows.Forms.Button();
            this.labelBPMProcessSubject = new System.Windows.Forms.Label();
            this.textBoxBPMProcess = new System.Windows.Forms.TextBox();
            this.textBoxBPMProcessSubject = new System.Windows.Forms.TextBox();
            this.buttonBPMBrowse = new System.Windows.Forms.Button();
            this.checkBoxStartBPM = new System.Windows.Forms.CheckBox();
            this.tabControl.SuspendLayout();
            this.tabDocument.SuspendLayout();
            this.grpDocumentLocation.SuspendLayout();
            this.grpLocationContainer.SuspendLayout();
            this.grpLinkByBarcode.SuspendLayout();
            this.tabWorkflow.SuspendLayout();
            this.groupBoxAttachment.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabDocument);
            this.tabControl.Controls.Add(this.tabWorkflow);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabDocument
            // 
            this.tabDocument.Controls.Add(this.checkBoxConsiderDPConfig);
            this.tabDocument.Controls.Add(this.checkBoxAlreadyExists);
            this.tabDocument.Controls.Add(this.checkBoxStrictArchiveMode);
            this.tabDocument.Controls.Add(this.grpDocumentLocation);
            resources.ApplyResources(this.tabDocument, "tabDocument");
            this.tabDocument.Name = "tabDocument";
            this.tabDocument.UseVisualStyleBackColor = true;
            // 
            // checkBoxConsiderDPConfig
            // 
            resources.ApplyResources(this.checkBoxConsiderDPConfig, "checkBoxConsiderDPConfig");
            this.checkBoxConsiderDPConfig.Name = "checkBoxConsiderDPConfig";
            this.checkBoxConsiderDPConfig.UseVisualStyleBackColor = true;
            this.checkBoxConsiderDPConfig.CheckedChanged += new System.EventHandler(this.checkBoxConsiderDPConfig_CheckedChanged);
            // 
            // checkBoxAlreadyExists
            // 
            resources.ApplyResources(this.checkBoxAlreadyExists, "checkBoxAlreadyExists");
            this.checkBoxAlreadyExists.Name = "checkBoxAlreadyExists";
            this.checkBoxAlreadyExists.CheckedChanged += new System.EventHandler(this.checkBoxAlreadyExists_CheckedChanged);
            // 
            // checkBoxStrictArchiveMode
            // 
            resources.ApplyResources(this.checkBoxStrictArchiveMode, "checkBoxStrictArchiveMode");
            this.checkBoxStrictArchiveMode.Name = "checkBoxStrictArchiveMode";
            this.checkBoxStrictArchiveMode.CheckedChanged += new System.EventHandler(this.checkBoxStrictArchiveMode_CheckedChanged);
            // 
            // grpDocumentLocation
            // 
            this.grpDocumentLocation.Controls.Add(this.rbtnConfigure);
            this.grpDocumentLocation.Controls.Add(this.rbtnLinkbyBarcode);
            this.grpDocumentLocation.Controls.Add(this.grpLocationContainer);
            this.grpDocumentLocation.Controls.Add(this.grpLinkByBarcode);
            resources.ApplyResources(this.grpDocumentLocation, "grpDocumentLocation");
            this.grpDocumentLocation.Name = "grpDocumentLocation";
            this.grpDocumentLocation.TabStop = false;
            // 
            // rbtnConfigure
            // 
            resources.ApplyResources(this.rbtnConfigure, "rbtnConfigure");
            this.rbtnConfigure.Name = "rbtnConfigure";
            this.rbtnConfigure.TabStop = true;
            this.rbtnConfigure.UseVisualStyleBackColor = true;
            this.rbtnConfigure.CheckedChanged += new System.EventHandler(this.rbtnConfigure_CheckedChanged);
            // 
            // rbtnLinkbyBarcode
            // 
            resources.ApplyResources(this.rbtnLinkbyBarcode, "rbtnLinkbyBarcode");
            this.rbtnLinkbyBarcode.Name = "rbtnLinkbyBarcode";
            this.rbtnLinkbyBarcode.TabStop = true;
            this.rbtnLinkbyBarcode.UseVisualStyleBackColor = true;
            this.rbtnLinkbyBarcode.CheckedChanged += new System.EventHandler(this.rbtnLinkbyBarcode_CheckedChanged);
            // 
            // grpLocationContainer
            // 
            this.grpLocationContainer.Controls.Add(this.checkBoxSelectFolder);
            this.grpLocationContainer.Controls.Add(this.buttonInsertDocumentName);
            this.grpLocationContainer.Controls.Add(this.textBoxDocument);
            this.grpLocationContainer.Controls.Add(this.textBoxFolder);
            this.grpLocationContainer.Controls.Add(this.textBoxDynamicFolder);
            this.grpLocationContainer.Controls.Add(this.label2);
            this.grpLocationContainer.Controls.Add(this.buttonInsertFolder);
            this.grpLocationContainer.Controls.Add(this.label3);
            this.grpLocationContainer.Controls.Add(this.buttonBrowse);
            this.grpLocationContainer.Controls.Add(this.label1);
            resources.ApplyResources(this.grpLocationContainer, "grpLocationContainer");
            this.grpLocationContainer.Name = "grpLocationContainer";
            this.grpLocationContainer.TabStop = false;
            // 
            // checkBoxSelectFolder
            // 
            resources.ApplyResources(this.checkBoxSelectFolder, "checkBoxSelectFolder");
            this.checkBoxSelectFolder.Name = "checkBoxSelectFolder";
            this.checkBoxSelectFolder.UseVisualStyleBackColor = true;
            this.checkBoxSelectFolder.CheckedChanged += new System.EventHandler(this.checkBoxSelectFolder_CheckedChanged);
            // 
            // buttonInsertDocumentName
            // 
            resources.ApplyResources(this.buttonInsertDocumentName, "buttonInsertDocumentName");
            this.buttonInsertDocumentName.Name = "buttonInsertDocumentName";
            this.buttonInsertDocumentName.Click += new System.EventHandler(this.buttonInsertDocumentName_Click);
            // 
            // textBoxDocument
            // 
            resources.ApplyResources(this.textBoxDocument, "textBoxDocument");
            this.textBoxDocument.Name = "textBoxDocument";
            this.textBoxDocument.TextChanged += new System.EventHandler(this.textBoxDocument_TextChanged);
            // 
            // textBoxFolder
            // 
            resources.ApplyResources(this.textBoxFolder, "textBoxFolder");
            this.textBoxFolder.Name = "textBoxFolder";
            this.textBoxFolder.TextChanged += new System.EventHandler(this.textBoxFolder_TextChanged);
            // 
            // textBoxDynamicFolder
            // 
            resources.ApplyResources(this.textBoxDynamicFolder, "textBoxDynamicFolder");
            this.textBoxDynamicFolder.Name = "textBoxDynamicFolder";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // buttonInsertFolder
            // 
            resources.ApplyResources(this.buttonInsertFolder, "buttonInsertFolder");
            this.buttonInsertFolder.Name = "buttonInsertFolder";
            this.buttonInsertFolder.Click += new System.EventHandler(this.buttonInsertFolder_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // grpLinkByBarcode
            // 
            this.grpLinkByBarcode.Controls.Add(this.lblBarcodeTest);
            this.grpLinkByBarcode.Controls.Add(this.btnBarcodeTest);
            resources.ApplyResources(this.grpLinkByBarcode, "grpLinkByBarcode");
            this.grpLinkByBarcode.Name = "grpLinkByBarcode";
            this.grpLinkByBarcode.TabStop = false;
            // 
            // lblBarcodeTest
            // 
            resources.ApplyResources(this.lblBarcodeTest, "lblBarcodeTest");
            this.lblBarcodeTest.Name = "lblBarcodeTest";
            // 
            // btnBarcodeTest
            // 
            resources.ApplyResources(this.btnBarcodeTest, "btnBarcodeTest");
            this.btnBarcodeTest.Name = "btnBarcodeTest";
            this.btnBarcodeTest.UseVisualStyleBackColor = true;
            this.btnBarcodeTest.Click += new System.EventHandler(this.btnBarcodeTest_Click);
            // 
            // tabWorkflow
            // 
            this.tabWorkflow.Controls.Add(this.textBoxWorkflowName);
            this.tabWorkflow.Controls.Add(this.groupBoxAttachment);
            this.tabWorkflow.Controls.Add(this.textBoxWorkflowMap);
            this.tabWorkflow.Controls.Add(this.buttonInsertWorkflowName);
            this.tabWorkflow.Controls.Add(this.buttonWorkflowBrowse);
            this.tabWorkflow.Controls.Add(this.label5);
            this.tabWorkflow.Controls.Add(this.label4);
            this.tabWorkflow.Controls.Add(this.checkBoxStart);
            resources.ApplyResources(this.tabWorkflow, "tabWorkflow");
            this.tabWorkflow.Name = "tabWorkflow";
            this.tabWorkflow.UseVisualStyleBackColor = true;
            // 
            // textBoxWorkflowName
            // 
            resources.ApplyResources(this.textBoxWorkflowName, "textBoxWorkflowName");
            this.textBoxWorkflowName.Name = "textBoxWorkflowName";
            this.textBoxWorkflowName.TextChanged += new System.EventHandler(this.textBoxWorkflowName_TextChanged);
            // 
            // groupBoxAttachment
            // 
            this.groupBoxAttachment.Controls.Add(this.radioButtonOnly);
            this.groupBoxAttachment.Controls.Add(this.radioButtonAlias);
            this.groupBoxAttachment.Controls.Add(this.radioButtonCopy);
            resources.ApplyResources(this.groupBoxAttachment, "groupBoxAttachment");
            this.groupBoxAttachment.Name = "groupBoxAttachment";
            this.groupBoxAttachment.TabStop = false;
            // 
            // radioButtonOnly
            // 
            resources.ApplyResources(this.radioButtonOnly, "radioButtonOnly");
            this.radioButtonOnly.Name = "radioButtonOnly";
            this.radioButtonOnly.CheckedChanged += new System.EventHandler(this.radioButtonOnly_CheckedChanged);
            // 
            // radioButtonAlias
            // 
            resources.ApplyResources(this.radioButtonAlias, "radioButtonAlias");
            this.radioButtonAlias.Name = "radioButtonAlias";
            this.radioButtonAlias.CheckedChanged += new System.EventHandler(this.radioButtonAlias_CheckedChanged);
            // 
            // radioButtonCopy
            // 
            this.radioButtonCopy.Checked = true;
            resources.ApplyResources(this.radioButtonCopy, "radioButtonCopy");
            this.radioButtonCopy.Name = "radioButtonCopy";
            this.radioButtonCopy.TabStop = true;
            this.radioButtonCopy.CheckedChanged += new System.EventHandler(this.radioButtonCopy_CheckedChanged);
            // 
            // textBoxWorkflowMap
            // 
            resources.ApplyResources(this.textBoxWorkflowMap, "textBoxWorkflowMap");
            this.textBoxWorkflowMap.Name = "textBoxWorkflowMap";
            this.textBoxWorkflowMap.TextChanged += new System.EventHandler(this.textBoxWorkflowMap_TextChanged);
            // 
            // buttonInsertWorkflowName
            // 
            resources.ApplyResources(this.buttonInsertWorkflowName, "buttonInsertWorkflowName");
            this.buttonInsertWorkflowName.Name = "buttonInsertWorkflowName";
            this.buttonInsertWorkflowName.Click += new System.EventHandler(this.buttonInsertWorkflowName_Click);
            // 
            // buttonWorkflowBrowse
            // 
            resources.ApplyResources(this.buttonWorkflowBrowse, "buttonWorkflowBrowse");
            this.buttonWorkflowBrowse.Name = "buttonWorkflowBrowse";
            this.buttonWorkflowBrowse.Click += new System.EventHandler(this.buttonWorkflowBrowse_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // checkBoxStart
            // 
            resources.ApplyResources(this.checkBoxStart, "checkBoxStart");
            this.checkBoxStart.Name = "checkBoxStart";
            this.checkBoxStart.CheckedChanged += new System.EventHandler(this.checkBoxStart_CheckedChanged);
            // 
            // groupBoxBPMAttachment
            // 
            resources.ApplyResources(this.groupBoxBPMAttachment, "groupBoxBPMAttachment");
            this.groupBoxBPMAttachment.Name = "groupBoxBPMAttachment";
            this.groupBoxBPMAttachment.TabStop = false;
            // 
            // radioButtonBPMCopy
            // 
            resources.ApplyResources(this.radioButtonBPMCopy, "radioButtonBPMCopy");
            this.radioButtonBPMCopy.Name = "radioButtonBPMCopy";
            // 
            // radioButtonBPMLink
            // 
            resources.ApplyResources(this.radioButtonBPMLink, "radioButtonBPMLink");
            this.radioButtonBPMLink.Name = "radioButtonBPMLink";
            // 
            // radioButtonBPMOnly
            // 
            resources.ApplyResources(this.radioButtonBPMOnly, "radioButtonBPMOnly");
            this.radioButtonBPMOnly.Name = "radioButtonBPMOnly";
            // 
            // labelBPMProcess
            // 
            resources.ApplyResources(this.labelBPMProcess, "labelBPMProcess");
            this.labelBPMProcess.Name = "labelBPMProcess";
            // 
            // buttonBPMInsert
            // 
            resources.ApplyResources(this.buttonBPMInsert, "buttonBPMInsert");
            this.buttonBPMInsert.Name = "buttonBPMInsert";
            // 
            // labelBPMProcessSubject
            // 
            resources.ApplyResources(this.labelBPMProcessSubject, "labelBPMProcessSubject");
            this.labelBPMProcessSubject.Name = "labelBPMProcessSubject";
            // 
            // textBoxBPMProcess
            // 
            resources.ApplyResources(this.textBoxBPMProcess, "textBoxBPMProcess");
            this.textBoxBPMProcess.Name = "textBoxBPMProcess";
            // 
            // textBoxBPMProcessSubject
            // 
            resources.ApplyResources(this.textBoxBPMProcessSubject, "textBoxBPMProcessSubject");
            this.textBoxBPMProcessSubject.Name = "textBoxBPMProcessSubject";
            // 
            // buttonBPMBrowse
            // 
            resources.ApplyResources(this.buttonBPMBrowse, "buttonBPMBrowse");
            this.buttonBPMBrowse.Name = "buttonBPMBrowse";
            // 
            // checkBoxStartBPM
            // 
            resources.ApplyResources(this.checkBoxStartBPM, "checkBoxStartBPM");
            this.checkBoxStartBPM.Name = "checkBoxStartBPM";
            // 
            // ExportLivelinkConfigForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonAdvanced);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportLivelinkConfigForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ExportLivelinkConfigForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ExportLivelinkConfigForm_HelpRequested);
            this.tabControl.ResumeLayout(false);
            this.tabDocument.ResumeLayout(false);
            this.tabDocument.PerformLayout();
            this.grpDocumentLocation.ResumeLayout(false);
            this.grpDocumentLocation.PerformLayout();
            this.grpLocationContainer.ResumeLayout(false);
            this.grpLocationContainer.PerformLayout();
            this.grpLinkByBarcode.ResumeLayout(false);
            this.tabWorkflow.ResumeLayout(false);
            this.tabWorkflow.PerformLayout();
            this.groupBoxAttachment.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		#region Methods

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Only the text fields, barcode mode and select-folder state are copied here. The
			// checkbox and radio handlers already wrote their values as the user clicked.
			m_Config.DocumentName = textBoxDocument.Text;
			m_Config.DynamicFolder = textBoxDynamicFolder.Text;
			m_Config.WorkflowName = textBoxWorkflowName.Text;
            m_Config.LinkByBarcode = this.linkByBarcodeEnabled;
            m_Config.SelectFolderDuringArchive = checkBoxSelectFolder.Checked;
			// if OCR Options are given, we have to ensure multipage and ocr
			if( m_Config.ExportConfig.UseOcrOptions == "yes" )
			{
				// This is written to the export config even when the workflow check below keeps
				// the dialog open.
				m_Config.ExportConfig.OutputFormat = EOutputFormat.OutputFormatPdfText;
				m_Config.ExportConfig.Multipage = true;
			}
			
            if (checkBoxStart.Checked)
            {
                // The workflow map is checked only when a workflow is to be started. Otherwise the
                // button's own DialogResult of OK closes the dialog.
                if (validatetextBox())
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    // None cancels the close that the OK button's DialogResult would otherwise
                    // trigger.
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                }

            }
		}

        /// <summary>
        /// Parses the workflow map text, which must end in ":&lt;version&gt;", into WorkflowVersion
        /// and strips that suffix from the text box. For example "Maps:Review:3" gives version 3
        /// and leaves "Maps:Review" in the box. Returns false and leaves OK disabled when the
        /// suffix is missing, empty, not a number or negative.
        /// </summary>
        private bool validatetextBox()
        {
            // Starts from the stored version, so a failed parse writes the old value back
            // unchanged.
            int version = m_Config.WorkflowVersion;
            int index = 0;
            bool success = false;

            // OK stays disabled unless the parse succeeds. The text-changed handlers re-enable it
            // once the user edits the map.
            buttonOK.Enabled = false;

            try
            {
                // Only the text after the final colon is read as the version. Earlier colons
                // separate folder names, as DisplayWorkflow joins them.
                index = textBoxWorkflowMap.Text.LastIndexOf(":");

                // index > 0 requires at least one character before the last colon. The second test
                // requires at least one character after it. A bare "3" or a trailing "Maps:" fails
                // here.
                if (index > 0 && index + 1 < textBoxWorkflowMap.Text.Length)
                {
                    // A non-numeric or overflowing suffix throws here. The catch below turns that
                    // into a failed validation.
                    version = int.Parse(textBoxWorkflowMap.Text.Substring(index + 1).ToString());

                    // Zero is accepted. Only a negative number fails at this point.
                    if (version >= 0)
                        success = true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
            m_Config.WorkflowVersion = version;

            if (success)
            {
                // This removes the version that DisplayWorkflow appended. Running validation a
                // second time on the trimmed text would then read the last folder name as the
                // version.
                this.textBoxWorkflowMap.Text = this.textBoxWorkflowMap.Text.Substring(0, index);
                buttonOK.Enabled = true;
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Invalid format for workflowMap");
                // Brings the user to the field that failed, because the dialog stays open.
                this.tabControl.SelectedTab = this.tabWorkflow;
                this.textBoxWorkflowMap.Focus();
            }

            return success;
        }

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// The browse dialogs need a live session. Without one the button does nothing.
			if( SessionManager.Session != null )
			{
				// Pending messages are pumped first, so the form repaints before the wait cursor
				// and the server call.
				Application.DoEvents();
				this.Cursor = Cursors.WaitCursor;
				try
				{
					// The browser opens on the current Folders selection and receives the DP flag.
					FolderBrowser folderbrowser = new FolderBrowser( SessionManager.Session, m_Config.Folders, m_bDPConfig );
					if( folderbrowser.ShowDialog( this ) == DialogResult.OK )
					{
						// The selection is written to config only on OK. A cancelled browse keeps
						// the old folders.
						m_Config.Folders = folderbrowser.SelectedPath;
						DisplayFolder();
					}
				}
				catch(System.Exception ex)
				{
					// A failure inside the browse is only traced. The cursor is still reset below.
					Trace.WriteLine( ex.Message );
				}
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Joins the selected folder names with ":". Every element of Folders must be a
		/// LivelinkFolder, because any other element casts to null and throws on .Name.
		/// </summary>
		private void DisplayFolder()
		{
			textBoxFolder.Text = "";
			// For folders A, B and C the box shows "A:B:C". With no folders it stays empty, which
			// EnableOkButton treats as no folder unless select-folder is checked.
			for(int i = 0; i < m_Config.Folders.Count; i++)
			{
				if( i > 0 ) textBoxFolder.Text += ":";
				textBoxFolder.Text += (m_Config.Folders[i] as LivelinkFolder).Name;
			}
		}

		/// <summary>
		/// Shows the workflow path as folder names joined by ":", plus ":&lt;version&gt;" when the
		/// path is not empty. An empty path gives an empty box, with no lone version.
		/// </summary>
		private void DisplayWorkflow()
		{
			textBoxWorkflowMap.Text = "";
			for(int i = 0; i < m_Config.Workflow.Count; i++)
			{
				if( i > 0 ) textBoxWorkflowMap.Text += ":";
				// For a workflow path of Maps and Review with version 3, the box ends as
				// "Maps:Review:3".
				textBoxWorkflowMap.Text += ( m_Config.Workflow[i] as LivelinkFolder ).Name;
			}
			if( textBoxWorkflowMap.Text != "" ) 
			{
				textBoxWorkflowMap.Text += ":";
				textBoxWorkflowMap.Text += m_Config.WorkflowVersion.ToString();
			}
		}

		private void FillContextMenu()
		{
			// Each entry's own text is what contextMenuFields_Click inserts, so the labels double
			// as the placeholder tokens.
			contextMenuFields.MenuItems.Add( "<INDEX>", new System.EventHandler ( contextMenuFields_Click ) );
			contextMenuFields.MenuItems.Add( "<GROUP>", new System.EventHandler ( contextMenuFields_Click ) );
			contextMenuFields.MenuItems.Add( "<BARCODE>", new System.EventHandler ( contextMenuFields_Click ) );
			contextMenuFields.MenuItems.Add( "<PATCHCODE>", new System.EventHandler ( contextMenuFields_Click ) );
			contextMenuFields.MenuItems.Add( "<ENDORSER>", new System.EventHandler ( contextMenuFields_Click ) );
			contextMenuFields.MenuItems.Add( "<USER>", new System.EventHandler ( contextMenuFields_Click ) );
			contextMenuFields.MenuItems.Add( "<COMPUTER>", new System.EventHandler ( contextMenuFields_Click ) );
			contextMenuFields.MenuItems.Add( "<GUID>", new System.EventHandler ( contextMenuFields_Click ) );
			// A "-" entry shows as a separator and has no click handler.
			contextMenuFields.MenuItems.Add( "-" );
			contextMenuFields.MenuItems.Add( "<BATCH>", new System.EventHandler ( contextMenuFields_Click ) );
			contextMenuFields.MenuItems.Add( "<FOLDER>", new System.EventHandler ( contextMenuFields_Click ) );
		}

		/// <summary>
		/// Adds one "&lt;id&gt;" entry per attribute, after a separator. No separator is added when
		/// the list is empty.
		/// </summary>
		private void FillContextMenuWithAttributes( ArrayList atrributeIDs )
		{
			if( atrributeIDs.Count > 0 )
			{
				contextMenuFields.MenuItems.Add( "-" );
			}
			// Each element is cast to string by the foreach, so any other type throws. An ID "X"
			// becomes the entry "<X>".
			foreach (string aid in atrributeIDs)
			{
				contextMenuFields.MenuItems.Add( "<" + aid + ">", new System.EventHandler ( contextMenuFields_Click ) );
			}
		}

		/// <summary>
		/// The menu is shared by several insert buttons. SourceControl tells which button opened
		/// it, and so which text box receives the placeholder.
		/// </summary>
		private void contextMenuFields_Click(object sender, System.EventArgs e)
		{
			int nSelectionStart;
			// The tests are independent and compare references. Only the box that belongs to the
			// opening button changes, and a menu opened from any other control inserts nothing.
			if( (object)contextMenuFields.SourceControl == (object)buttonInsertFolder )
			{
				// The caret is saved first because assigning Text moves it to the start. The caret
				// is then put back just after the inserted placeholder.
				nSelectionStart = textBoxDynamicFolder.SelectionStart;
				// With text "ab", the caret at 1 and the entry "<USER>", the box becomes
				// "a<USER>b" and the caret moves to 1 + 6 = 7.
				textBoxDynamicFolder.Text = textBoxDynamicFolder.Text.Insert( 
					textBoxDynamicFolder.SelectionStart, 
					(sender as MenuItem).Text );
				textBoxDynamicFolder.SelectionStart = nSelectionStart + (sender as MenuItem).Text.Length;
			}
			if( (object)contextMenuFields.SourceControl == (object)buttonInsertDocumentName )
			{
				nSelectionStart = textBoxDocument.SelectionStart;
				textBoxDocument.Text = textBoxDocument.Text.Insert( 
					textBoxDocument.SelectionStart, 
					(sender as MenuItem).Text );
				textBoxDocument.SelectionStart = nSelectionStart + (sender as MenuItem).Text.Length;
			}
			if( (object)contextMenuFields.SourceControl == (object)buttonInsertWorkflowName )
			{
				nSelectionStart = textBoxWorkflowName.SelectionStart;
				textBoxWorkflowName.Text = textBoxWorkflowName.Text.Insert( 
					textBoxWorkflowName.SelectionStart, 
					(sender as MenuItem).Text );
				textBoxWorkflowName.SelectionStart = nSelectionStart + (sender as MenuItem).Text.Length;
			}
			if( (object)contextMenuFields.SourceControl == (object)buttonBPMInsert )
			{
				nSelectionStart = textBoxBPMProcessSubject.SelectionStart;
				textBoxBPMProcessSubject.Text = textBoxBPMProcessSubject.Text.Insert( 
					textBoxBPMProcessSubject.SelectionStart, 
					(sender as MenuItem).Text );
				textBoxBPMProcessSubject.SelectionStart = nSelectionStart + (sender as MenuItem).Text.Length;
			}
		}

		private void buttonAdvanced_Click(object sender, System.EventArgs e)
		{
			// Passes the form handle so that the advanced dialog is owned by this form. The OCR
			// flag decides whether OCR options are offered there.
			m_Config.ExportConfig.ConfigureExportWithParent( this.Handle, CanDisableOCROption );
		}

		private void buttonInsertFolder_Click(object sender, System.EventArgs e)
		{
			// Opens the shared menu at the button's right edge. SourceControl then identifies this
			// button in contextMenuFields_Click.
			contextMenuFields.Show( buttonInsertFolder, new Point( buttonInsertFolder.Width, 0 ) );
		}

		private void buttonInsertDocumentName_Click(object sender, System.EventArgs e)
		{
			contextMenuFields.Show( buttonInsertDocumentName, new Point( buttonInsertDocumentName.Width, 0 ) );
		}

		/// <summary>
		/// Stores the start flag and enables the workflow controls to match. "Only" stays disabled
		/// in barcode mode whatever this flag says.
		/// </summary>
		private void checkBoxStart_CheckedChanged(object sender, System.EventArgs e)
		{
			// The constructor calls this directly as well, so StartWorkflow is re-saved with the
			// value that was just loaded.
			m_Config.StartWorkflow = checkBoxStart.Checked;
			textBoxWorkflowMap.Enabled = checkBoxStart.Checked;
			label4.Enabled = checkBoxStart.Checked;
			textBoxWorkflowName.Enabled = checkBoxStart.Checked;
			label5.Enabled = checkBoxStart.Checked;
			buttonWorkflowBrowse.Enabled = checkBoxStart.Checked;
			buttonInsertWorkflowName.Enabled = checkBoxStart.Checked;
			groupBoxAttachment.Enabled = checkBoxStart.Checked;
			// The buttons are switched one by one so that Only can stay disabled in barcode mode
			// while the group itself is enabled.
			radioButtonCopy.Enabled = checkBoxStart.Checked;
			radioButtonAlias.Enabled = checkBoxStart.Checked;
            if (this.linkByBarcodeEnabled)
            {
                this.radioButtonOnly.Checked = false;
                this.radioButtonOnly.Enabled = false;
            }
            else
            {
                radioButtonOnly.Enabled = checkBoxStart.Checked;
            }
			// The Only handler recomputes which folder controls apply for the new start state, and
			// through it re-evaluates OK.
			radioButtonOnly_CheckedChanged( sender, e );
		}

		private void buttonInsertWorkflowName_Click(object sender, System.EventArgs e)
		{
			contextMenuFields.Show( buttonInsertWorkflowName, new Point( buttonInsertWorkflowName.Width, 0 ) );
		}

		private void buttonWorkflowBrowse_Click(object sender, System.EventArgs e)
		{
			if( SessionManager.Session != null )
			{
				Application.DoEvents();
				this.Cursor = Cursors.WaitCursor;
				try
				{
					// The browser opens on the current workflow path.
					WorkflowBrowser workflowbrowser = new WorkflowBrowser( SessionManager.Session, m_Config.Workflow );
					if( workflowbrowser.ShowDialog( this ) == DialogResult.OK )
					{
						m_Config.Workflow = workflowbrowser.SelectedWorkflow;
						// The workflow and its item are replaced together, so they stay
						// consistent.
						m_Config.WorkflowItem = workflowbrowser.SelectedWorkflowItem;
						DisplayWorkflow();
					}
				}
				catch
				{
				}
				// Reached after OK, after cancel and after any exception in the try, which the
				// empty catch discards, so the wait cursor is cleared in each case.
				this.Cursor = Cursors.Default;
			}
		}

		private void checkBoxAlreadyExists_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Config.AlreadyExists = checkBoxAlreadyExists.Checked;
		}

		private void checkBoxStrictArchiveMode_CheckedChanged(object sender, System.EventArgs e)
		{
			m_Config.StrictArchiveMode = checkBoxStrictArchiveMode.Checked;
		}

		private void radioButtonCopy_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only the button that becomes checked writes a value. The event of the sibling being
			// unchecked does nothing, so one attachment value is stored per switch.
			if( radioButtonCopy.Checked )
			{
				m_Config.WorkflowAttachment = EWorkflowAttachment.Copy;
			}
		}

		private void radioButtonAlias_CheckedChanged(object sender, System.EventArgs e)
		{
			if( radioButtonAlias.Checked )
			{
				m_Config.WorkflowAttachment = EWorkflowAttachment.Alias;
			}
		}

		/// <summary>
		/// Besides recording the "only" attachment, this decides whether the folder controls apply.
		/// They are disabled when every enabled workflow attaches the document as "only". They stay
		/// enabled when no workflow is started at all.
		/// </summary>
		private void radioButtonOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			if( radioButtonOnly.Checked )
			{
				m_Config.WorkflowAttachment = EWorkflowAttachment.Only;
			}
			bool bVisible = true;
			// Example: start checked with Copy and BPM start unchecked makes the first part false,
			// so bVisible stays true. Start checked with Only makes both parts true and gives
			// false. Neither start checked also makes both parts true and gives true.
			if( (radioButtonOnly.Checked || !checkBoxStart.Checked) && (radioButtonBPMOnly.Checked || !checkBoxStartBPM.Checked) )
			{
				bVisible = !checkBoxStart.Checked && !checkBoxStartBPM.Checked;
			}
			label1.Enabled = bVisible;
			textBoxFolder.Enabled = bVisible;
			checkBoxSelectFolder.Enabled = bVisible;
            // A disabled "select folder" box must not stay checked, because EnableOkButton and the
            // saved setting read its Checked state.
            if (!checkBoxSelectFolder.Enabled)
            {
                this.checkBoxSelectFolder.Checked = false;
            }
			label3.Enabled = bVisible;
			textBoxDynamicFolder.Enabled = bVisible;
			checkBoxAlreadyExists.Enabled = bVisible;
			// In DP configuration, strict archive mode stays locked off whatever bVisible is.
			if( !m_bDPConfig ) checkBoxStrictArchiveMode.Enabled = bVisible;
			buttonBrowse.Enabled = bVisible;
			buttonInsertFolder.Enabled = bVisible;
			// Ends by re-evaluating OK, since the folder fields may just have been enabled or
			// disabled.
			textBoxFolder_TextChanged(sender, e);
		}

		/// <summary>
		/// All text boxes route through here, so every edit re-evaluates OK.
		/// </summary>
		private void textBoxFolder_TextChanged(object sender, System.EventArgs e)
		{
			EnableOkButton();
		}

		private void textBoxDocument_TextChanged(object sender, System.EventArgs e)
		{
			textBoxFolder_TextChanged(sender, e);
		}

		private void textBoxWorkflowMap_TextChanged(object sender, System.EventArgs e)
		{
			textBoxFolder_TextChanged(sender, e);
		}

		private void textBoxBPMProcess_TextChanged(object sender, System.EventArgs e)
		{
			textBoxFolder_TextChanged(sender, e);
		}

		private void textBoxWorkflowName_TextChanged(object sender, System.EventArgs e)
		{
			textBoxFolder_TextChanged(sender, e);
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// Opens a fixed help topic through the help wrapper, with this form as the owner.
			HtmlHelpWrapper.Help(this, 193074u);
		}

		/// <summary>
		/// Handled stops the F1 request from reaching parent controls after the help topic opens.
		/// </summary>
		private void ExportLivelinkConfigForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			buttonHelp_Click(sender, hlpevent);
			hlpevent.Handled = true;
		}

		/// <summary>
		/// The advanced option is disabled at load time, because the flag is set after the
		/// constructor runs.
		/// </summary>
		private void ExportLivelinkConfigForm_Load(object sender, System.EventArgs e)
		{
			if( CanDisableAdvancedOption ) 
			{
				buttonAdvanced.Enabled = false;
			}
		}

        /// <summary>
        /// Switching to barcode mode hides the folder group and removes the "only" attachment. Copy
        /// becomes the fallback when nothing is left checked.
        /// </summary>
        private void rbtnLinkbyBarcode_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rbtnLinkbyBarcode.Checked)
            {
                // EnableOkButton runs inside this call before linkByBarcodeEnabled changes. It
                // reads the radio button rather than the flag, so it already sees barcode mode.
                this.DocLocationControlsVisible(false);
                this.linkByBarcodeEnabled = true;

                // Unchecking Only runs radioButtonOnly_CheckedChanged, which re-enables the folder
                // controls when Only was the reason they were off.
                this.radioButtonOnly.Checked = false;
                this.radioButtonOnly.Enabled = false;
                if (!this.radioButtonAlias.Checked && !this.radioButtonCopy.Checked)
                    this.radioButtonCopy.Checked = true;
                
            }
            else
            {
                this.DocLocationControlsVisible(true);
                this.linkByBarcodeEnabled = false;
                this.radioButtonOnly.Enabled = true;
                if (!this.radioButtonAlias.Checked && !this.radioButtonCopy.Checked && !this.radioButtonOnly.Checked)
                    this.radioButtonCopy.Checked = true;
            }
        }

        /// <summary>
        /// Shows either the folder group or the barcode group in the same place, and re-evaluates
        /// OK.
        /// </summary>
        private void DocLocationControlsVisible(bool bVisisble)
        {
            this.grpLocationContainer.Visible = bVisisble;
            this.grpLinkByBarcode.Visible = !bVisisble;
            if (!bVisisble)
            {
                // The barcode group takes the folder group's size and position, so the two share
                // one area of the tab.
                this.grpLinkByBarcode.Size = this.grpLocationContainer.Size;
                this.grpLinkByBarcode.Location = this.grpLocationContainer.Location;
                this.btnBarcodeTest.Left = this.lblBarcodeTest.Left;
                // Centers the test button vertically in the space below the label. For example, a
                // height of 200, a label bottom of 60 and a button height of 30 give (200 - 60 -
                // 30) / 2 = 55, so the top is 115.
                int iSpaceToAdjust = (this.grpLinkByBarcode.Height - this.lblBarcodeTest.Bottom - this.btnBarcodeTest.Height) / 2;
                this.btnBarcodeTest.Top = this.lblBarcodeTest.Bottom + iSpaceToAdjust;
            }
            EnableOkButton();
        }

        /// <summary>
        /// OK rules: in barcode mode, a started workflow needs a map and a name. Otherwise a
        /// document name is needed. When the attachment is not "only", an enabled folder field is
        /// also needed that has a folder or has "select folder" checked.
        /// </summary>
        private void EnableOkButton()
        {
            // Barcode mode needs no document name or folder. Without a workflow start, OK is
            // enabled there unconditionally.
            if (this.rbtnLinkbyBarcode.Checked)
            {
                if (checkBoxStart.Checked)
                {
                    if (this.textBoxWorkflowMap.Text.Length > 0 && this.textBoxWorkflowName.Text.Length > 0)
                    {
                        buttonOK.Enabled = true;
                    }
                    else
                    {
                        buttonOK.Enabled = false;
                    }
                }
                else
                {
                    buttonOK.Enabled = true;
                }
            }
            else
            {
                if (checkBoxStart.Checked)
                {
                    if (radioButtonOnly.Checked)
                    {
                        // With the Only attachment no folder is required, but the document name
                        // still is.
                        if (this.textBoxWorkflowMap.Text.Length > 0 && this.textBoxWorkflowName.Text.Length > 0 && this.textBoxDocument.Text.Length > 0)
                        {
                            buttonOK.Enabled = true;
                        }
                        else
                        {
                            buttonOK.Enabled = false;
                        }
                    }
                    else
                    {
                        // Example: an empty folder box with select-folder enabled and checked
                        // satisfies the folder condition. The added textBoxFolder.Enabled test
                        // still refuses OK whenever radioButtonOnly_CheckedChanged has disabled
                        // the folder field.
                        bool bConditionFolder = (this.textBoxFolder.Text.Length > 0 || (this.checkBoxSelectFolder.Enabled && this.checkBoxSelectFolder.Checked));
                        if (this.textBoxWorkflowMap.Text.Length > 0 && this.textBoxWorkflowName.Text.Length > 0 && this.textBoxDocument.Text.Length > 0 && bConditionFolder && this.textBoxFolder.Enabled)
                        {
                            buttonOK.Enabled = true;
                        }
                        else
                        {
                            buttonOK.Enabled = false;
                        }
                    }
                }
                else
                {
                    // The same folder rule applies when no workflow is started, without the map
                    // and name checks.
                    bool bConditionFolder = (this.textBoxFolder.Text.Length > 0 || (this.checkBoxSelectFolder.Enabled && this.checkBoxSelectFolder.Checked));
                    if (bConditionFolder && this.textBoxFolder.Enabled && this.textBoxDocument.Text.Length > 0)
                    {
                        buttonOK.Enabled = true;
                    }
                    else
                    {
                        buttonOK.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// This mirrors the barcode handler, because both radio buttons raise CheckedChanged on
        /// every switch. It also sets the "select folder" state that barcode mode locks.
        /// </summary>
        private void rbtnConfigure_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rbtnConfigure.Checked)
            {
                this.DocLocationControlsVisible(true);
                this.linkByBarcodeEnabled = false;
                this.radioButtonOnly.Enabled = true;
                // The Only button was disabled in barcode mode and may have been unchecked, so
                // Copy is set when no attachment is left checked.
                if (!this.radioButtonAlias.Checked && !this.radioButtonCopy.Checked && !this.radioButtonOnly.Checked)
                {
                    this.radioButtonCopy.Checked = true;
                }
                if (this.radioButtonOnly.Checked)
                {
                    this.checkBoxSelectFolder.Checked = false;
                    this.checkBoxSelectFolder.Enabled = false;
                }
                else
                {
                    this.checkBoxSelectFolder.Enabled = true;
                }

            }
            else
            {
                this.DocLocationControlsVisible(false);
                this.linkByBarcodeEnabled = true;
                this.radioButtonOnly.Enabled = false;
                if (!this.radioButtonAlias.Checked && !this.radioButtonCopy.Checked)
                {
                    this.radioButtonCopy.Checked = true;
                }
                this.checkBoxSelectFolder.Checked = false;
                this.checkBoxSelectFolder.Enabled = false;
            }

        }

        /// <summary>
        /// Checks for the server's barcode module with a test query. Nothing happens without a
        /// session.
        /// </summary>
        private void btnBarcodeTest_Click(object sender, System.EventArgs e)
        {
            if (SessionManager.Session != null)
            {
                if (SessionManager.UseRESTImplementation)
                {
                    try
                    {
                        String sBarcodeData, sPatchCodeData;
                        long lBarcodeFlags, lBarcodeFlags2;

                        // In the REST path any exception counts as "not installed". A call that
                        // succeeds with flags of zero or less shows no message.
                        SessionManager.Session.GetBarcodelinkedData( 1, out lBarcodeFlags, out lBarcodeFlags2, out sBarcodeData, out sPatchCodeData);
                        if (lBarcodeFlags > 0)
                            MessageBox.Show(String.Format(StringTable.GetString("BarcodeModuleInstalled"), SessionManager.Session.Server), Caption.EnterpriseScan, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message, "4.LOGSEV");
                        MessageBox.Show(String.Format(StringTable.GetString("BarcodeModuleNotInstalled"), SessionManager.Session.Server), Caption.EnterpriseScan, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    // Stays 0 when the call succeeds, so that case falls through to the
                    // "installed" message.
                    uint unLLStatus = 0;
                    try
                    {
                        String PatchCodeCategoryNames, PatchCodeTypeNames;
                        long lBarcodeFlags, lBarcodeFlags2;

                        // Only LapiFunctionException is caught on this path. Any other exception
                        // leaves the handler.
                        SessionManager.Session.GetBarcodelinkedData(1, out lBarcodeFlags, out lBarcodeFlags2, out PatchCodeCategoryNames, out PatchCodeTypeNames);
                    }
                    catch (LapiFunctionException ex)
                    {
                        // The status is kept as an unsigned value so it can be compared with the
                        // two codes below.
                        unLLStatus = (uint)ex.StatusLong;
                        // Only these two status values suppress the "installed" message. Any other
                        // LAPI failure is logged and still reported as installed.
                        if (unLLStatus == 0x800003E8u)
                        {
                            MessageBox.Show(String.Format(StringTable.GetString("BarcodeModuleNotInstalled"), SessionManager.Session.Server), Caption.EnterpriseScan, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (unLLStatus == 0x800003ECu)
                        {
                            System.Diagnostics.Trace.WriteLine(ex.Message, "2.LOGSEV");
                            MessageBox.Show(ex.Message, Caption.EnterpriseScan, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        // Every LAPI exception is traced at this level, including the two handled
                        // codes. The second code is also traced under another category first.
                        System.Diagnostics.Trace.WriteLine(ex.Message, "4.LOGSEV");
                    }
                    // Reached both after success and after a LAPI error with any other status.
                    if ((unLLStatus != 0x800003E8u) && (unLLStatus != 0x800003ECu))
                    {
                        MessageBox.Show(String.Format(StringTable.GetString("BarcodeModuleInstalled"), SessionManager.Session.Server), Caption.EnterpriseScan, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }
		
		private void checkBoxConsiderDPConfig_CheckedChanged(object sender, System.EventArgs e)
		{
			// The user can change this only when m_bDPConfig is true. Otherwise the constructor
			// checks and locks the box, which stores true through this handler.
			m_Config.ConsiderDPCSConfig = checkBoxConsiderDPConfig.Checked;
		}

		/// <summary>
		/// "Select folder" can stand in for an empty folder field, so OK is re-checked whenever it
		/// changes.
		/// </summary>
		private void checkBoxSelectFolder_CheckedChanged(object sender, System.EventArgs e)
		{
            this.EnableOkButton();
		}

		#endregion
	}
}
