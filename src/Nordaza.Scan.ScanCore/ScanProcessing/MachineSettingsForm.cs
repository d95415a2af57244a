/*
 * A modal dialog that loads several caller-owned settings objects into tabbed controls, lets the
 * user edit them, and writes them back only when OK is clicked. The constructor fills the controls
 * from those objects, from a registry flag, from a registry-held global script and from the
 * current user's common client registry values. Event handlers keep the enabled states in step and
 * maintain three editable string lists. The OK handler copies everything back and saves the common
 * client values to the registry. The barcode validation config and the imprinter font are held in
 * working fields, so Cancel discards them; Default resets only the tab that is currently selected,
 * chosen by its index.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using System.Runtime.InteropServices;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Microsoft.Win32;

namespace Nordaza.Scan.ScanProcessing
{
    /// <summary>
    /// Edits general, indexing, group, batch, folder, scanning, imprinter font and content server
    /// options. The form writes into the settings objects it was given, so the caller reads its
    /// results from those same objects after OK.
    /// </summary>
    public class MachineSettingsForm : System.Windows.Forms.Form
    {
        #region >>> Member <<<

        /// <summary>
        /// Win32 SendMessage import, used only by the rename handlers to send message 4214 to a
        /// list view window with the item index as wParam.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr SendMessage(
            IntPtr hWnd,      // handle to destination window 
            int msg,   // message 
            int wParam,  // first message parameter 
            int lParam   // second message parameter 
            );
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_buttonOK;
        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_buttonDefault;
        private System.Windows.Forms.Button m_buttonHelp;
        private System.Windows.Forms.TabPage m_tabPageGeneral;
        private System.Windows.Forms.TabPage m_tabPageIndex;
        private System.Windows.Forms.TabPage m_tabPageGroup;
        private System.Windows.Forms.CheckBox m_checkBoxConfigUpdateNotice;
        private System.Windows.Forms.CheckBox m_checkBoxEnableUndo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numericUpDownUndoLevel;
        private System.Windows.Forms.CheckBox m_checkBoxIndexManual;
        private System.Windows.Forms.CheckBox m_checkBoxIndexNotRecognized;
        private System.Windows.Forms.RadioButton m_radioButtonValidateNever;
        private System.Windows.Forms.RadioButton m_radioButtonValidateRegExp;
        private System.Windows.Forms.RadioButton m_radioButtonValidateBarcode;
        private System.Windows.Forms.TextBox m_textBoxValidateRegExp;
        private System.Windows.Forms.Button m_buttonConfigureBarcode;
        private System.Windows.Forms.ListView m_listViewGroups;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Button m_buttonGroupInsert;
        private System.Windows.Forms.Button m_buttonGroupRemove;
        private System.Windows.Forms.CheckBox m_checkBoxIndexRecognized;
        private System.Windows.Forms.CheckBox m_checkBoxEnableStatistics;
        /// <summary>
        /// Set from the registry before the tabs are shown; false removes the content server tab,
        /// so tab index 9 in the Default handler is then never selected.
        /// </summary>
        private bool m_bEnableContentServerTab = false;
        /// <summary>
        /// The settings objects below belong to the caller: the constructor reads them and only the
        /// OK handler writes to them, so Cancel leaves them untouched.
        /// </summary>
        private GroupSettings m_groupSettings;
        private ScanBatchSettings m_batchSettings;
        private ScanFolderSettings m_folderSettings;
        private GeneralSettings m_generalSettings;
        private IndexSettings m_indexBehaviorSettings;
        private string m_helpFilePath;
        private ScanningSettings m_scanningSettings;
        private System.Windows.Forms.TabPage m_tabPageScan;
        private System.Windows.Forms.TabPage m_tabPageBatch;
        private System.Windows.Forms.TabPage m_tabPageFolder;
        private System.Windows.Forms.TabPage m_tabPageGlobalScripts;
        private System.Windows.Forms.Button m_buttonBatchRemove;
        private System.Windows.Forms.Button m_buttonBatchInsert;
        private System.Windows.Forms.ListView m_listViewBatches;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button m_buttonFolderRemove;
        private System.Windows.Forms.Button m_buttonFolderInsert;
        private System.Windows.Forms.ListView m_listViewFolders;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button m_buttonEdit;
        private System.Windows.Forms.TextBox m_textboxGlobalScript;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_updateIntervalUpDown;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton m_radioButtonBrowse;
        private System.Windows.Forms.RadioButton m_radioButtonPage;
        private System.Windows.Forms.RadioButton m_radioButtonThumbnails;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox m_checkBoxSkipArchiveConfirmation;
        private System.Windows.Forms.TabPage m_tabPageComCliSetting;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox m_textDefaultProfile;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_cbEnableStore;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox m_checkBoxKeepOnTop;
        private System.Windows.Forms.CheckBox m_cbShowEmptyTreeviewNodes;
        private System.Windows.Forms.CheckBox m_checkBoxNoteEncoding;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox m_checkBoxSelectScannedDoc;
        private System.Windows.Forms.CheckBox m_checkBoxClearGlobalIndexingFields;
        private System.Windows.Forms.CheckBox m_checkBoxEnableArchiveLogging;
        private System.Windows.Forms.TabPage m_tabImprinterFont;
        private System.Windows.Forms.Button m_buttonSelectFont;
        private System.Windows.Forms.Label m_labelImprinterFont;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupImprintSample;
        private System.Windows.Forms.Label m_labelImprintSample;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Working copy of the barcode validation config. It is filled from the index settings in
        /// the constructor, given to the native configure dialog, replaced by an empty node on
        /// Default, and handed back in the OK handler.
        /// </summary>
        private IConfigNode m_barcodeConfig;
        /// <summary>
        /// Native barcode configuration dialog, called with cdecl; receives the config node and the
        /// parent window handle.
        /// </summary>
        [DllImport("PageProc.BarCode.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern private void BCCheckIndexConfigure(IConfigNode config, IntPtr parent);

        /// <summary>
        /// Matches RemoveItem so that the removal can be queued with BeginInvoke from the label
        /// edit handler.
        /// </summary>
        private delegate void RemoveItemDelegate(ListView listView, int removeId, int selectId);

        /// <summary>
        /// Shared by all three lists; true when no newly inserted item is waiting for its first
        /// label edit. Each Insert handler clears it and AfterLabelEdit sets it back, so a second
        /// Insert on any list does nothing until that edit ends.
        /// </summary>
        private bool m_IsEdited = true;

        #region >>> imprinter font settings <<<
        /// <summary>
        /// Values restored by the Default button on the imprinter font tab.
        /// </summary>
        private const string defaultFontName = "Arial";
        private const int defaultFontSize = 14;
        /// <summary>
        /// Working font name: copied from the general settings at start and written back only in
        /// OK.
        /// </summary>
        private string m_imprinterFontName;
        #endregion


        #region <<< imprinter font settings >>>

        private System.Windows.Forms.TabPage m_tabPageContentServer;
        private System.Windows.Forms.GroupBox m_gbContentServerVersion;
        private System.Windows.Forms.RadioButton m_rbCS1623;
        private System.Windows.Forms.RadioButton m_rbCS1624;
        private System.Windows.Forms.RadioButton m_rbCSAuto;
        private System.Windows.Forms.GroupBox m_groupboxScriptOptions;
        private System.Windows.Forms.CheckBox m_checkBoxRunInitScriptOnArchSubProfileChange;
        private System.Windows.Forms.GroupBox m_groupboxGlobalScript;
        private System.Windows.Forms.CheckBox m_checkBoxAdvancedTKLHandling;
        /// <summary>
        /// Working font size in whole points, rounded from the dialog's size; together with the
        /// name it builds both the label text and the sample font.
        /// </summary>
        private int m_imprinterFontSize;
        #endregion

        #endregion

        #region >>> Construction and Destruction <<<

        /// <summary>
        /// Stores the settings objects, builds the controls, then fills every control from the
        /// settings. InitializeComponent must run before any control is touched and before the
        /// content server tab can be removed.
        /// </summary>
        public MachineSettingsForm(GroupSettings groupSettings, ScanBatchSettings batchSettings, ScanFolderSettings folderSettings, GeneralSettings generalSettings, IndexSettings indexBehaviorSettings, string helpFilePath, ScanningSettings scanningSettings)
        {
            m_groupSettings = groupSettings;
            m_batchSettings = batchSettings;
            m_folderSettings = folderSettings;
            m_generalSettings = generalSettings;
            m_indexBehaviorSettings = indexBehaviorSettings;
            m_helpFilePath = helpFilePath;
            m_scanningSettings = scanningSettings;

            InitializeComponent();

            // get info from RegKey: should Content Server tab be displayed?
            ReadRegKeyEnableContentServerTab();
            // The content server page is the last tab, so removing it shifts no other index and
            // the mapping in the Default handler still holds.
            if (!m_bEnableContentServerTab)
                m_tabControl.TabPages.Remove(m_tabPageContentServer);
         

            m_checkBoxConfigUpdateNotice.Checked = m_generalSettings.UpdateWarning;
            // The check box shows the inverse of the stored flag: checked means that global field
            // values are cleared.
            m_checkBoxClearGlobalIndexingFields.Checked = !m_generalSettings.PersistGlobalFieldValues;
            m_checkBoxRunInitScriptOnArchSubProfileChange.Checked = m_generalSettings.RunInitScriptOnArchSubProfileChange;
            m_checkBoxAdvancedTKLHandling.Checked = m_generalSettings.AdvancedTKLDependencyHandling;
            m_checkBoxEnableUndo.Checked = m_generalSettings.UndoEnabled;
            m_numericUpDownUndoLevel.Value = m_generalSettings.UndoLevel;
            // Called directly because assigning Checked its current value raises no
            // CheckedChanged, so the undo level box would otherwise keep its designer enabled
            // state.
            m_checkBoxEnableUndo_CheckedChanged(null, null);
            m_checkBoxSelectScannedDoc.Checked = m_generalSettings.SelectScannedDoc;
            m_checkBoxEnableStatistics.Checked = m_generalSettings.LogStatistics;
            m_checkBoxEnableArchiveLogging.Checked = m_generalSettings.ArchiveLogging;
            m_checkBoxSkipArchiveConfirmation.Checked = m_generalSettings.SkipArchiveConfirmationDialog;
            m_checkBoxKeepOnTop.Checked = m_generalSettings.KeepOnTop;
            m_cbShowEmptyTreeviewNodes.Checked = m_generalSettings.ShowEmptyTreeviewNodes;
            m_checkBoxNoteEncoding.Checked = m_generalSettings.NoteEncoding;
            // One flag drives two radios: UseLAPI true checks m_rbCS1623 and false checks
            // m_rbCS1624; m_rbCSAuto is never set here.
            m_rbCS1624.Checked = !(m_generalSettings.UseLAPI);
            m_rbCS1623.Checked = m_generalSettings.UseLAPI;

            this.m_checkBoxIndexManual.Checked = m_indexBehaviorSettings.ModifyManual;
            this.m_checkBoxIndexNotRecognized.Checked = m_indexBehaviorSettings.ModifyNotRecognized;
            this.m_checkBoxIndexRecognized.Checked = m_indexBehaviorSettings.ModifyRecognized;

            // Checking a radio raises m_radioButtonValidate_CheckedChanged, which enables the
            // regex box or the barcode button to match. A value outside the three cases leaves all
            // three radios unchecked.
            switch (m_indexBehaviorSettings.Validate)
            {
                case IndexSettings.ValidateType.Never:
                    m_radioButtonValidateNever.Checked = true;
                   break;
                case IndexSettings.ValidateType.RegExp:
                    m_radioButtonValidateRegExp.Checked = true;
                    break;
                case IndexSettings.ValidateType.Barcode:
                    m_radioButtonValidateBarcode.Checked = true;
                    break;
            }
            m_textBoxValidateRegExp.Text = m_indexBehaviorSettings.ValidateRegExp;

            // copy the barcodeconfig node
            m_barcodeConfig = new MemoryConfigNode();
            // Copied into a memory node so that the barcode dialog works on this copy; Cancel
            // therefore discards barcode changes.
            m_indexBehaviorSettings.CopyBarcodeValidationConfig(m_barcodeConfig);

            foreach (string group in m_groupSettings.Groups)
            {
                m_listViewGroups.Items.Add(group);
            }
            // Called with nulls to set the Remove button for the freshly filled list; the list has
            // no selection yet, so Remove starts disabled.
            m_listViewGroups_SelectedIndexChanged(null, null);

            foreach (string batch in m_batchSettings.ScanBatches)
            {
                m_listViewBatches.Items.Add(batch);
            }
            // Same Remove button setup for the batch list.
            m_listViewBatches_SelectedIndexChanged(null, null);

            foreach (string folder in m_folderSettings.ScanFolders)
            {
                m_listViewFolders.Items.Add(folder);
            }
            // Same Remove button setup for the folder list.
            m_listViewFolders_SelectedIndexChanged(null, null);

            // The designer pre-checks Thumbnails, so a Thumbnails value fires no CheckedChanged;
            // that is why the enabled state of the update interval is set explicitly below.
            switch (m_scanningSettings.ScanningView)
            {
                case ScanningSettings.ScanningViewType.Thumbnails:
                    m_radioButtonThumbnails.Checked = true;
                    break;
                case ScanningSettings.ScanningViewType.Page:
                    m_radioButtonPage.Checked = true;
                    break;
                case ScanningSettings.ScanningViewType.Browse:
                    m_radioButtonBrowse.Checked = true;
                    break;
            }

            m_updateIntervalUpDown.Value = m_scanningSettings.UpdateInterval;
            // This only disables; when Browse is the view, the interval box stays enabled from the
            // designer.
            if (!m_radioButtonBrowse.Checked)
            {
                m_updateIntervalUpDown.Enabled = false;
            }

            #region >>> imprinter font settings <<<
            m_imprinterFontName = m_generalSettings.ImprintFontName;
            m_imprinterFontSize = m_generalSettings.ImprintFontSize;
            // The label shows the name and size, for example "Arial, 14".
            m_labelImprinterFont.Text = m_imprinterFontName + ", " + m_imprinterFontSize.ToString();

            // The sample uses the configured family at that point size in regular style.
            m_labelImprintSample.Font = new Font(m_imprinterFontName, m_imprinterFontSize);
            #endregion

            // Reads the global script text from the registry; GetCommomClientSettings then fills
            // the common client tab from the current user's registry.
            LoadGlobalScripts();

            GetCommomClientSettings();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the component container, which owns the tooltip.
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
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MachineSettingsForm));
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_tabPageGeneral = new System.Windows.Forms.TabPage();
            this.m_checkBoxAdvancedTKLHandling = new System.Windows.Forms.CheckBox();
            this.m_checkBoxEnableArchiveLogging = new System.Windows.Forms.CheckBox();
            this.m_checkBoxClearGlobalIndexingFields = new System.Windows.Forms.CheckBox();
            this.m_cbShowEmptyTreeviewNodes = new System.Windows.Forms.CheckBox();
            this.m_checkBoxKeepOnTop = new System.Windows.Forms.CheckBox();
            this.m_checkBoxNoteEncoding = new System.Windows.Forms.CheckBox();
            this.m_checkBoxSkipArchiveConfirmation = new System.Windows.Forms.CheckBox();
            this.m_checkBoxEnableStatistics = new System.Windows.Forms.CheckBox();
            this.m_numericUpDownUndoLevel = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_checkBoxEnableUndo = new System.Windows.Forms.CheckBox();
            this.m_checkBoxConfigUpdateNotice = new System.Windows.Forms.CheckBox();
            this.m_tabPageIndex = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_radioButtonValidateNever = new System.Windows.Forms.RadioButton();
            this.m_radioButtonValidateRegExp = new System.Windows.Forms.RadioButton();
            this.m_buttonConfigureBarcode = new System.Windows.Forms.Button();
            this.m_radioButtonValidateBarcode = new System.Windows.Forms.RadioButton();
            this.m_textBoxValidateRegExp = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_checkBoxIndexManual = new System.Windows.Forms.CheckBox();
            this.m_checkBoxIndexRecognized = new System.Windows.Forms.CheckBox();
            this.m_checkBoxIndexNotRecognized = new System.Windows.Forms.CheckBox();
            this.m_tabPageGlobalScripts = new System.Windows.Forms.TabPage();
            this.m_groupboxScriptOptions = new System.Windows.Forms.GroupBox();
            this.m_checkBoxRunInitScriptOnArchSubProfileChange = new System.Windows.Forms.CheckBox();
            this.m_groupboxGlobalScript = new System.Windows.Forms.GroupBox();
            this.m_textboxGlobalScript = new System.Windows.Forms.TextBox();
            this.m_buttonEdit = new System.Windows.Forms.Button();
            this.m_tabPageGroup = new System.Windows.Forms.TabPage();
            this.m_buttonGroupRemove = new System.Windows.Forms.Button();
            this.m_buttonGroupInsert = new System.Windows.Forms.Button();
            this.m_listViewGroups = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_tabPageBatch = new System.Windows.Forms.TabPage();
            this.m_buttonBatchRemove = new System.Windows.Forms.Button();
            this.m_buttonBatchInsert = new System.Windows.Forms.Button();
            this.m_listViewBatches = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.m_tabPageFolder = new System.Windows.Forms.TabPage();
            this.m_buttonFolderRemove = new System.Windows.Forms.Button();
            this.m_buttonFolderInsert = new System.Windows.Forms.Button();
            this.m_listViewFolders = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.m_tabPageScan = new System.Windows.Forms.TabPage();
            this.m_checkBoxSelectScannedDoc = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_updateIntervalUpDown = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_radioButtonBrowse = new System.Windows.Forms.RadioButton();
            this.m_radioButtonPage = new System.Windows.Forms.RadioButton();
            this.m_radioButtonThumbnails = new System.Windows.Forms.RadioButton();
            this.m_tabPageComCliSetting = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cbEnableStore = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.m_textDefaultProfile = new System.Windows.Forms.TextBox();
            this.m_tabImprinterFont = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.groupImprintSample = new System.Windows.Forms.GroupBox();
            this.m_labelImprintSample = new System.Windows.Forms.Label();
            this.m_buttonSelectFont = new System.Windows.Forms.Button();
            this.m_labelImprinterFont = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.m_tabPageContentServer = new System.Windows.Forms.TabPage();
            this.m_gbContentServerVersion = new System.Windows.Forms.GroupBox();
            this.m_rbCSAuto = new System.Windows.Forms.RadioButton();
            this.m_rbCS1623 = new System.Windows.Forms.RadioButton();
            this.m_rbCS1624 = new System.Windows.Forms.RadioButton();
            this.m_buttonOK = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_buttonDefault = new System.Windows.Forms.Button();
            this.m_buttonHelp = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_tabControl.SuspendLayout();
            this.m_tabPageGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownUndoLevel)).BeginInit();
            this.m_tabPageIndex.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.m_tabPageGlobalScripts.SuspendLayout();
            this.m_groupboxScriptOptions.SuspendLayout();
            this.m_groupboxGlobalScript.SuspendLayout();
            this.m_tabPageGroup.SuspendLayout();
            this.m_tabPageBatch.SuspendLayout();
            this.m_tabPageFolder.SuspendLayout();
            this.m_tabPageScan.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_updateIntervalUpDown)).BeginInit();
            this.m_tabPageComCliSetting.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.m_tabImprinterFont.SuspendLayout();
            this.groupImprintSample.SuspendLayout();
            this.m_tabPageContentServer.SuspendLayout();
            this.m_gbContentServerVersion.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.Controls.Add(this.m_tabPageGeneral);
            this.m_tabControl.Controls.Add(this.m_tabPageIndex);
            this.m_tabControl.Controls.Add(this.m_tabPageGlobalScripts);
            this.m_tabControl.Controls.Add(this.m_tabPageGroup);
            this.m_tabControl.Controls.Add(this.m_tabPageBatch);
            this.m_tabControl.Controls.Add(this.m_tabPageFolder);
            this.m_tabControl.Controls.Add(this.m_tabPageScan);
            this.m_tabControl.Controls.Add(this.m_tabPageComCliSetting);
            this.m_tabControl.Controls.Add(this.m_tabImprinterFont);
            this.m_tabControl.Controls.Add(this.m_tabPageContentServer);
            this.m_tabControl.Multiline = true;
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            this.m_tabControl.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            this.m_tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.m_tabControl_Selected);
            // 
            // m_tabPageGeneral
            // 
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxAdvancedTKLHandling);
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxEnableArchiveLogging);
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxClearGlobalIndexingFields);
            this.m_tabPageGeneral.Controls.Add(this.m_cbShowEmptyTreeviewNodes);
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxKeepOnTop);
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxNoteEncoding);
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxSkipArchiveConfirmation);
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxEnableStatistics);
            this.m_tabPageGeneral.Controls.Add(this.m_numericUpDownUndoLevel);
            this.m_tabPageGeneral.Controls.Add(this.label1);
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxEnableUndo);
            this.m_tabPageGeneral.Controls.Add(this.m_checkBoxConfigUpdateNotice);
            resources.ApplyResources(this.m_tabPageGeneral, "m_tabPageGeneral");
            this.m_tabPageGeneral.Name = "m_tabPageGeneral";
            this.m_tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxAdvancedTKLHandling
            // 
            resources.ApplyResources(this.m_checkBoxAdvancedTKLHandling, "m_checkBoxAdvancedTKLHandling");
            this.m_checkBoxAdvancedTKLHandling.Name = "m_checkBoxAdvancedTKLHandling";
            this.m_checkBoxAdvancedTKLHandling.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxEnableArchiveLogging
            // 
            resources.ApplyResources(this.m_checkBoxEnableArchiveLogging, "m_checkBoxEnableArchiveLogging");
            this.m_checkBoxEnableArchiveLogging.Name = "m_checkBoxEnableArchiveLogging";
            // 
            // m_checkBoxClearGlobalIndexingFields
            // 
            resources.ApplyResources(this.m_checkBoxClearGlobalIndexingFields, "m_checkBoxClearGlobalIndexingFields");
            this.m_checkBoxClearGlobalIndexingFields.Name = "m_checkBoxClearGlobalIndexingFields";
            // 
            // m_cbShowEmptyTreeviewNodes
            // 
            resources.ApplyResources(this.m_cbShowEmptyTreeviewNodes, "m_cbShowEmptyTreeviewNodes");
            this.m_cbShowEmptyTreeviewNodes.Name = "m_cbShowEmptyTreeviewNodes";
            this.m_cbShowEmptyTreeviewNodes.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxKeepOnTop
            // 
            resources.ApplyResources(this.m_checkBoxKeepOnTop, "m_checkBoxKeepOnTop");
            this.m_checkBoxKeepOnTop.Name = "m_checkBoxKeepOnTop";
            this.m_checkBoxKeepOnTop.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxNoteEncoding
            // 
            resources.ApplyResources(this.m_checkBoxNoteEncoding, "m_checkBoxNoteEncoding");
            this.m_checkBoxNoteEncoding.Name = "m_checkBoxNoteEncoding";
            this.m_checkBoxNoteEncoding.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxSkipArchiveConfirmation
            // 
            resources.ApplyResources(this.m_checkBoxSkipArchiveConfirmation, "m_checkBoxSkipArchiveConfirmation");
            this.m_checkBoxSkipArchiveConfirmation.Name = "m_checkBoxSkipArchiveConfirmation";
            this.m_checkBoxSkipArchiveConfirmation.UseVisualStyleBackColor = false;
            // 
            // m_checkBoxEnableStatistics
            // 
            resources.ApplyResources(this.m_checkBoxEnableStatistics, "m_checkBoxEnableStatistics");
            this.m_checkBoxEnableStatistics.Name = "m_checkBoxEnableStatistics";
            // 
            // m_numericUpDownUndoLevel
            // 
            resources.ApplyResources(this.m_numericUpDownUndoLevel, "m_numericUpDownUndoLevel");
            this.m_numericUpDownUndoLevel.Name = "m_numericUpDownUndoLevel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_checkBoxEnableUndo
            // 
            resources.ApplyResources(this.m_checkBoxEnableUndo, "m_checkBoxEnableUndo");
            this.m_checkBoxEnableUndo.Name = "m_checkBoxEnableUndo";
            this.m_checkBoxEnableUndo.CheckedChanged += new System.EventHandler(this.m_checkBoxEnableUndo_CheckedChanged);
            // 
            // m_checkBoxConfigUpdateNotice
            // 
            resources.ApplyResources(this.m_checkBoxConfigUpdateNotice, "m_checkBoxConfigUpdateNotice");
            this.m_checkBoxConfigUpdateNotice.Name = "m_checkBoxConfigUpdateNotice";
            // 
            // m_tabPageIndex
            // 
            this.m_tabPageIndex.Controls.Add(this.groupBox3);
            this.m_tabPageIndex.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.m_tabPageIndex, "m_tabPageIndex");
            this.m_tabPageIndex.Name = "m_tabPageIndex";
            this.m_tabPageIndex.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_radioButtonValidateNever);
            this.groupBox3.Controls.Add(this.m_radioButtonValidateRegExp);
            this.groupBox3.Controls.Add(this.m_buttonConfigureBarcode);
            this.groupBox3.Controls.Add(this.m_radioButtonValidateBarcode);
            this.groupBox3.Controls.Add(this.m_textBoxValidateRegExp);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_radioButtonValidateNever
            // 
            resources.ApplyResources(this.m_radioButtonValidateNever, "m_radioButtonValidateNever");
            this.m_radioButtonValidateNever.Name = "m_radioButtonValidateNever";
            this.m_radioButtonValidateNever.CheckedChanged += new System.EventHandler(this.m_radioButtonValidate_CheckedChanged);
            // 
            // m_radioButtonValidateRegExp
            // 
            resources.ApplyResources(this.m_radioButtonValidateRegExp, "m_radioButtonValidateRegExp");
            this.m_radioButtonValidateRegExp.Name = "m_radioButtonValidateRegExp";
            this.m_radioButtonValidateRegExp.CheckedChanged += new System.EventHandler(this.m_radioButtonValidate_CheckedChanged);
            // 
            // m_buttonConfigureBarcode
            // 
            resources.ApplyResources(this.m_buttonConfigureBarcode, "m_buttonConfigureBarcode");
            this.m_buttonConfigureBarcode.Name = "m_buttonConfigureBarcode";
            this.m_buttonConfigureBarcode.Click += new System.EventHandler(this.m_buttonConfigureBarcode_Click);
            // 
            // m_radioButtonValidateBarcode
            // 
            resources.ApplyResources(this.m_radioButtonValidateBarcode, "m_radioButtonValidateBarcode");
            this.m_radioButtonValidateBarcode.Name = "m_radioButtonValidateBarcode";
            this.m_radioButtonValidateBarcode.CheckedChanged += new System.EventHandler(this.m_radioButtonValidate_CheckedChanged);
            // 
            // m_textBoxValidateRegExp
            // 
            resources.ApplyResources(this.m_textBoxValidateRegExp, "m_textBoxValidateRegExp");
            this.m_textBoxValidateRegExp.Name = "m_textBoxValidateRegExp";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_checkBoxIndexManual);
            this.groupBox2.Controls.Add(this.m_checkBoxIndexRecognized);
            this.groupBox2.Controls.Add(this.m_checkBoxIndexNotRecognized);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_checkBoxIndexManual
            // 
            resources.ApplyResources(this.m_checkBoxIndexManual, "m_checkBoxIndexManual");
            this.m_checkBoxIndexManual.Name = "m_checkBoxIndexManual";
            // 
            // m_checkBoxIndexRecognized
            // 
            resources.ApplyResources(this.m_checkBoxIndexRecognized, "m_checkBoxIndexRecognized");
            this.m_checkBoxIndexRecognized.Name = "m_checkBoxIndexRecognized";
            // 
            // m_checkBoxIndexNotRecognized
            // 
            resources.ApplyResources(this.m_checkBoxIndexNotRecognized, "m_checkBoxIndexNotRecognized");
            this.m_checkBoxIndexNotRecognized.Name = "m_checkBoxIndexNotRecognized";
            // 
            // m_tabPageGlobalScripts
            // 
            this.m_tabPageGlobalScripts.Controls.Add(this.m_groupboxScriptOptions);
            this.m_tabPageGlobalScripts.Controls.Add(this.m_groupboxGlobalScript);
            resources.ApplyResources(this.m_tabPageGlobalScripts, "m_tabPageGlobalScripts");
            this.m_tabPageGlobalScripts.Name = "m_tabPageGlobalScripts";
            this.m_tabPageGlobalScripts.UseVisualStyleBackColor = true;
            // 
            // m_groupboxScriptOptions
            // 
            this.m_groupboxScriptOptions.Controls.Add(this.m_checkBoxRunInitScriptOnArchSubProfileChange);
            resources.ApplyResources(this.m_groupboxScriptOptions, "m_groupboxScriptOptions");
            this.m_groupboxScriptOptions.Name = "m_groupboxScriptOptions";
            this.m_groupboxScriptOptions.TabStop = false;
            // 
            // m_checkBoxRunInitScriptOnArchSubProfileChange
            // 
            resources.ApplyResources(this.m_checkBoxRunInitScriptOnArchSubProfileChange, "m_checkBoxRunInitScriptOnArchSubProfileChange");
            this.m_checkBoxRunInitScriptOnArchSubProfileChange.Name = "m_checkBoxRunInitScriptOnArchSubProfileChange";
            this.m_checkBoxRunInitScriptOnArchSubProfileChange.UseVisualStyleBackColor = true;
            // 
            // m_groupboxGlobalScript
            // 
            this.m_groupboxGlobalScript.Controls.Add(this.m_textboxGlobalScript);
            this.m_groupboxGlobalScript.Controls.Add(this.m_buttonEdit);
            resources.ApplyResources(this.m_groupboxGlobalScript, "m_groupboxGlobalScript");
            this.m_groupboxGlobalScript.Name = "m_groupboxGlobalScript";
            this.m_groupboxGlobalScript.TabStop = false;
            // 
            // m_textboxGlobalScript
            // 
            resources.ApplyResources(this.m_textboxGlobalScript, "m_textboxGlobalScript");
            this.m_textboxGlobalScript.Name = "m_textboxGlobalScript";
            this.m_textboxGlobalScript.ReadOnly = true;
            // 
            // m_buttonEdit
            // 
            resources.ApplyResources(this.m_buttonEdit, "m_buttonEdit");
            this.m_buttonEdit.Name = "m_buttonEdit";
            this.m_buttonEdit.UseVisualStyleBackColor = true;
            this.m_buttonEdit.Click += new System.EventHandler(this.m_buttonEdit_Click);
            // 
            // m_tabPageGroup
            // 
            this.m_tabPageGroup.Controls.Add(this.m_buttonGroupRemove);
            this.m_tabPageGroup.Controls.Add(this.m_buttonGroupInsert);
            this.m_tabPageGroup.Controls.Add(this.m_listViewGroups);
            resources.ApplyResources(this.m_tabPageGroup, "m_tabPageGroup");
            this.m_tabPageGroup.Name = "m_tabPageGroup";
            this.m_tabPageGroup.UseVisualStyleBackColor = true;
            // 
            // m_buttonGroupRemove
            // 
            resources.ApplyResources(this.m_buttonGroupRemove, "m_buttonGroupRemove");
            this.m_buttonGroupRemove.Name = "m_buttonGroupRemove";
            this.m_buttonGroupRemove.Click += new System.EventHandler(this.m_buttonGroupRemove_Click);
            // 
            // m_buttonGroupInsert
            // 
            resources.ApplyResources(this.m_buttonGroupInsert, "m_buttonGroupInsert");
            this.m_buttonGroupInsert.Name = "m_buttonGroupInsert";
            this.m_buttonGroupInsert.Click += new System.EventHandler(this.m_buttonGroupInsert_Click);
            // 
            // m_listViewGroups
            // 
            resources.ApplyResources(this.m_listViewGroups, "m_listViewGroups");
            this.m_listViewGroups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_listViewGroups.FullRowSelect = true;
            this.m_listViewGroups.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_listViewGroups.HideSelection = false;
            this.m_listViewGroups.LabelEdit = true;
            this.m_listViewGroups.MultiSelect = false;
            this.m_listViewGroups.Name = "m_listViewGroups";
            this.m_listViewGroups.UseCompatibleStateImageBehavior = false;
            this.m_listViewGroups.View = System.Windows.Forms.View.Details;
            this.m_listViewGroups.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.m_listViewSTATICS_AfterLabelEdit);
            this.m_listViewGroups.SelectedIndexChanged += new System.EventHandler(this.m_listViewGroups_SelectedIndexChanged);
            this.m_listViewGroups.DoubleClick += new System.EventHandler(this.m_listViewGroups_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // m_tabPageBatch
            // 
            this.m_tabPageBatch.Controls.Add(this.m_buttonBatchRemove);
            this.m_tabPageBatch.Controls.Add(this.m_buttonBatchInsert);
            this.m_tabPageBatch.Controls.Add(this.m_listViewBatches);
            resources.ApplyResources(this.m_tabPageBatch, "m_tabPageBatch");
            this.m_tabPageBatch.Name = "m_tabPageBatch";
            this.m_tabPageBatch.UseVisualStyleBackColor = true;
            // 
            // m_buttonBatchRemove
            // 
            resources.ApplyResources(this.m_buttonBatchRemove, "m_buttonBatchRemove");
            this.m_buttonBatchRemove.Name = "m_buttonBatchRemove";
            this.m_buttonBatchRemove.Click += new System.EventHandler(this.m_buttonBatchRemove_Click);
            // 
            // m_buttonBatchInsert
            // 
            resources.ApplyResources(this.m_buttonBatchInsert, "m_buttonBatchInsert");
            this.m_buttonBatchInsert.Name = "m_buttonBatchInsert";
            this.m_buttonBatchInsert.Click += new System.EventHandler(this.m_buttonBatchInsert_Click);
            // 
            // m_listViewBatches
            // 
            resources.ApplyResources(this.m_listViewBatches, "m_listViewBatches");
            this.m_listViewBatches.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.m_listViewBatches.FullRowSelect = true;
            this.m_listViewBatches.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_listViewBatches.HideSelection = false;
            this.m_listViewBatches.LabelEdit = true;
            this.m_listViewBatches.MultiSelect = false;
            this.m_listViewBatches.Name = "m_listViewBatches";
            this.m_listViewBatches.UseCompatibleStateImageBehavior = false;
            this.m_listViewBatches.View = System.Windows.Forms.View.Details;
            this.m_listViewBatches.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.m_listViewSTATICS_AfterLabelEdit);
            this.m_listViewBatches.SelectedIndexChanged += new System.EventHandler(this.m_listViewBatches_SelectedIndexChanged);
            this.m_listViewBatches.DoubleClick += new System.EventHandler(this.m_listViewBatches_DoubleClick);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // m_tabPageFolder
            // 
            this.m_tabPageFolder.Controls.Add(this.m_buttonFolderRemove);
            this.m_tabPageFolder.Controls.Add(this.m_buttonFolderInsert);
            this.m_tabPageFolder.Controls.Add(this.m_listViewFolders);
            resources.ApplyResources(this.m_tabPageFolder, "m_tabPageFolder");
            this.m_tabPageFolder.Name = "m_tabPageFolder";
            this.m_tabPageFolder.UseVisualStyleBackColor = true;
            // 
            // m_buttonFolderRemove
            // 
            resources.ApplyResources(this.m_buttonFolderRemove, "m_buttonFolderRemove");
            this.m_buttonFolderRemove.Name = "m_buttonFolderRemove";
            this.m_buttonFolderRemove.Click += new System.EventHandler(this.m_buttonFolderRemove_Click);
            // 
            // m_buttonFolderInsert
            // 
            resources.ApplyResources(this.m_buttonFolderInsert, "m_buttonFolderInsert");
            this.m_buttonFolderInsert.Name = "m_buttonFolderInsert";
            this.m_buttonFolderInsert.Click += new System.EventHandler(this.m_buttonFolderInsert_Click);
            // 
            // m_listViewFolders
            // 
            resources.ApplyResources(this.m_listViewFolders, "m_listViewFolders");
            this.m_listViewFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3});
            this.m_listViewFolders.FullRowSelect = true;
            this.m_listViewFolders.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_listViewFolders.HideSelection = false;
            this.m_listViewFolders.LabelEdit = true;
            this.m_listViewFolders.MultiSelect = false;
            this.m_listViewFolders.Name = "m_listViewFolders";
            this.m_listViewFolders.UseCompatibleStateImageBehavior = false;
            this.m_listViewFolders.View = System.Windows.Forms.View.Details;
            this.m_listViewFolders.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.m_listViewSTATICS_AfterLabelEdit);
            this.m_listViewFolders.SelectedIndexChanged += new System.EventHandler(this.m_listViewFolders_SelectedIndexChanged);
            this.m_listViewFolders.DoubleClick += new System.EventHandler(this.m_listViewFolders_DoubleClick);
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // m_tabPageScan
            // 
            this.m_tabPageScan.Controls.Add(this.m_checkBoxSelectScannedDoc);
            this.m_tabPageScan.Controls.Add(this.label6);
            this.m_tabPageScan.Controls.Add(this.label5);
            this.m_tabPageScan.Controls.Add(this.m_updateIntervalUpDown);
            this.m_tabPageScan.Controls.Add(this.label4);
            this.m_tabPageScan.Controls.Add(this.m_radioButtonBrowse);
            this.m_tabPageScan.Controls.Add(this.m_radioButtonPage);
            this.m_tabPageScan.Controls.Add(this.m_radioButtonThumbnails);
            resources.ApplyResources(this.m_tabPageScan, "m_tabPageScan");
            this.m_tabPageScan.Name = "m_tabPageScan";
            this.m_tabPageScan.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxSelectScannedDoc
            // 
            resources.ApplyResources(this.m_checkBoxSelectScannedDoc, "m_checkBoxSelectScannedDoc");
            this.m_checkBoxSelectScannedDoc.Name = "m_checkBoxSelectScannedDoc";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_updateIntervalUpDown
            // 
            resources.ApplyResources(this.m_updateIntervalUpDown, "m_updateIntervalUpDown");
            this.m_updateIntervalUpDown.Name = "m_updateIntervalUpDown";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_radioButtonBrowse
            // 
            resources.ApplyResources(this.m_radioButtonBrowse, "m_radioButtonBrowse");
            this.m_radioButtonBrowse.Name = "m_radioButtonBrowse";
            this.m_radioButtonBrowse.CheckedChanged += new System.EventHandler(this.ScanView_CheckedChanged);
            // 
            // m_radioButtonPage
            // 
            resources.ApplyResources(this.m_radioButtonPage, "m_radioButtonPage");
            this.m_radioButtonPage.Name = "m_radioButtonPage";
            this.m_radioButtonPage.CheckedChanged += new System.EventHandler(this.ScanView_CheckedChanged);
            // 
            // m_radioButtonThumbnails
            // 
            resources.ApplyResources(this.m_radioButtonThumbnails, "m_radioButtonThumbnails");
            this.m_radioButtonThumbnails.Checked = true;
            this.m_radioButtonThumbnails.Name = "m_radioButtonThumbnails";
            this.m_radioButtonThumbnails.TabStop = true;
            this.m_radioButtonThumbnails.CheckedChanged += new System.EventHandler(this.ScanView_CheckedChanged);
            // 
            // m_tabPageComCliSetting
            // 
            this.m_tabPageComCliSetting.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.m_tabPageComCliSetting, "m_tabPageComCliSetting");
            this.m_tabPageComCliSetting.Name = "m_tabPageComCliSetting";
            this.m_tabPageComCliSetting.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_cbEnableStore);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.m_textDefaultProfile);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_cbEnableStore
            // 
            resources.ApplyResources(this.m_cbEnableStore, "m_cbEnableStore");
            this.m_cbEnableStore.Name = "m_cbEnableStore";
            this.toolTip1.SetToolTip(this.m_cbEnableStore, resources.GetString("m_cbEnableStore.ToolTip"));
            this.m_cbEnableStore.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.toolTip1.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));
            // 
            // m_textDefaultProfile
            // 
            resources.ApplyResources(this.m_textDefaultProfile, "m_textDefaultProfile");
            this.m_textDefaultProfile.Name = "m_textDefaultProfile";
            this.toolTip1.SetToolTip(this.m_textDefaultProfile, resources.GetString("m_textDefaultProfile.ToolTip"));
            // 
            // m_tabImprinterFont
            // 
            this.m_tabImprinterFont.Controls.Add(this.label2);
            this.m_tabImprinterFont.Controls.Add(this.groupImprintSample);
            this.m_tabImprinterFont.Controls.Add(this.m_buttonSelectFont);
            this.m_tabImprinterFont.Controls.Add(this.m_labelImprinterFont);
            this.m_tabImprinterFont.Controls.Add(this.label9);
            resources.ApplyResources(this.m_tabImprinterFont, "m_tabImprinterFont");
            this.m_tabImprinterFont.Name = "m_tabImprinterFont";
            this.m_tabImprinterFont.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupImprintSample
            // 
            resources.ApplyResources(this.groupImprintSample, "groupImprintSample");
            this.groupImprintSample.Controls.Add(this.m_labelImprintSample);
            this.groupImprintSample.Name = "groupImprintSample";
            this.groupImprintSample.TabStop = false;
            // 
            // m_labelImprintSample
            // 
            resources.ApplyResources(this.m_labelImprintSample, "m_labelImprintSample");
            this.m_labelImprintSample.Name = "m_labelImprintSample";
            // 
            // m_buttonSelectFont
            // 
            resources.ApplyResources(this.m_buttonSelectFont, "m_buttonSelectFont");
            this.m_buttonSelectFont.Name = "m_buttonSelectFont";
            this.m_buttonSelectFont.UseVisualStyleBackColor = true;
            this.m_buttonSelectFont.Click += new System.EventHandler(this.SelectFont_Click);
            // 
            // m_labelImprinterFont
            // 
            resources.ApplyResources(this.m_labelImprinterFont, "m_labelImprinterFont");
            this.m_labelImprinterFont.Name = "m_labelImprinterFont";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // m_tabPageContentServer
            // 
            this.m_tabPageContentServer.Controls.Add(this.m_gbContentServerVersion);
            resources.ApplyResources(this.m_tabPageContentServer, "m_tabPageContentServer");
            this.m_tabPageContentServer.Name = "m_tabPageContentServer";
            this.m_tabPageContentServer.UseVisualStyleBackColor = true;
            // 
            // m_gbContentServerVersion
            // 
            this.m_gbContentServerVersion.Controls.Add(this.m_rbCSAuto);
            this.m_gbContentServerVersion.Controls.Add(this.m_rbCS1623);
            this.m_gbContentServerVersion.Controls.Add(this.m_rbCS1624);
            resources.ApplyResources(this.m_gbContentServerVersion, "m_gbContentServerVersion");
            this.m_gbContentServerVersion.Name = "m_gbContentServerVersion";
            this.m_gbContentServerVersion.TabStop = false;
            // 
            // m_rbCSAuto
            // 
            resources.ApplyResources(this.m_rbCSAuto, "m_rbCSAuto");
            this.m_rbCSAuto.Name = "m_rbCSAuto";
            this.m_rbCSAuto.UseVisualStyleBackColor = true;
            // 
            // m_rbCS1623
            // 
            resources.ApplyResources(this.m_rbCS1623, "m_rbCS1623");
            this.m_rbCS1623.Name = "m_rbCS1623";
            this.m_rbCS1623.UseVisualStyleBackColor = true;
            // 
            // m_rbCS1624
            // 
            resources.ApplyResources(this.m_rbCS1624, "m_rbCS1624");
            this.m_rbCS1624.Name = "m_rbCS1624";
            this.m_rbCS1624.UseVisualStyleBackColor = true;
            // 
            // m_buttonOK
            // 
            resources.ApplyResources(this.m_buttonOK, "m_buttonOK");
            this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_buttonOK.Name = "m_buttonOK";
            this.m_buttonOK.Click += new System.EventHandler(this.m_buttonOK_Click);
            // 
            // m_buttonCancel
            // 
            resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
            this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonCancel.Name = "m_buttonCancel";
            // 
            // m_buttonDefault
            // 
            resources.ApplyResources(this.m_buttonDefault, "m_buttonDefault");
            this.m_buttonDefault.Name = "m_buttonDefault";
            this.m_buttonDefault.Click += new System.EventHandler(this.m_buttonDefault_Click);
            // 
            // m_buttonHelp
            // 
            resources.ApplyResources(this.m_buttonHelp, "m_buttonHelp");
            this.m_buttonHelp.Name = "m_buttonHelp";
            this.m_buttonHelp.Click += new System.EventHandler(this.m_buttonHelp_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 15000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // MachineSettingsForm
            // 
            this.AcceptButton = this.m_buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_buttonCancel;
            this.Controls.Add(this.m_buttonHelp);
            this.Controls.Add(this.m_buttonDefault);
            this.Controls.Add(this.m_buttonCancel);
            this.Controls.Add(this.m_buttonOK);
            this.Controls.Add(this.m_tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MachineSettingsForm";
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MachineSettingsForm_HelpRequested);
            this.m_tabControl.ResumeLayout(false);
            this.m_tabPageGeneral.ResumeLayout(false);
            this.m_tabPageGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDownUndoLevel)).EndInit();
            this.m_tabPageIndex.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.m_tabPageGlobalScripts.ResumeLayout(false);
            this.m_groupboxScriptOptions.ResumeLayout(false);
            this.m_groupboxScriptOptions.PerformLayout();
            this.m_groupboxGlobalScript.ResumeLayout(false);
            this.m_groupboxGlobalScript.PerformLayout();
            this.m_tabPageGroup.ResumeLayout(false);
            this.m_tabPageBatch.ResumeLayout(false);
            this.m_tabPageFolder.ResumeLayout(false);
            this.m_tabPageScan.ResumeLayout(false);
            this.m_tabPageScan.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_updateIntervalUpDown)).EndInit();
            this.m_tabPageComCliSetting.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_tabImprinterFont.ResumeLayout(false);
            this.m_tabImprinterFont.PerformLayout();
            this.groupImprintSample.ResumeLayout(false);
            this.m_tabPageContentServer.ResumeLayout(false);
            this.m_gbContentServerVersion.ResumeLayout(false);
            this.m_gbContentServerVersion.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

        #region >>> Event handling <<<

        /// <summary>
        /// Disables Default on the common client and global script tabs, matched by page Name;
        /// every other tab re-enables it.
        /// </summary>
        private void m_tabControl_Selected(object sender, System.Windows.Forms.TabControlEventArgs e)
        {
            if (m_tabControl.SelectedTab.Name == "m_tabPageComCliSetting" || m_tabControl.SelectedTab.Name == "m_tabPageGlobalScripts")
            {
                m_buttonDefault.Enabled = false;
            }
            else
            {
                m_buttonDefault.Enabled = true;
            }

        }

        /// <summary>
        /// Shared by all three validate radios. It fires for both the button being checked and the
        /// one being unchecked, and each time recomputes both enabled states from the current
        /// checks.
        /// </summary>
        private void m_radioButtonValidate_CheckedChanged(object sender, System.EventArgs e)
        {
            m_buttonConfigureBarcode.Enabled = m_radioButtonValidateBarcode.Checked;
            m_textBoxValidateRegExp.Enabled = m_radioButtonValidateRegExp.Checked;
        }

        /// <summary>
        /// The undo level is editable only while undo is enabled; the constructor also calls this
        /// directly.
        /// </summary>
        private void m_checkBoxEnableUndo_CheckedChanged(object sender, System.EventArgs e)
        {
            m_numericUpDownUndoLevel.Enabled = m_checkBoxEnableUndo.Checked;
        }

        /// <summary>
        /// Opens the native barcode dialog with the working copy and this form's window handle as
        /// owner; the live index settings receive the config only when OK is clicked.
        /// </summary>
        private void m_buttonConfigureBarcode_Click(object sender, System.EventArgs e)
        {
            BCCheckIndexConfigure(m_barcodeConfig, this.Handle);
        }

        /// <summary>
        /// Adds a placeholder item and starts label edit on it; m_IsEdited blocks another Insert
        /// until AfterLabelEdit runs. If the placeholder text is kept, e.Label is null there and
        /// the placeholder text is what gets checked for duplicates.
        /// </summary>
        private void m_buttonGroupInsert_Click(object sender, System.EventArgs e)
        {
            if (m_IsEdited)
            {
                ListViewItem newItem = m_listViewGroups.Items.Add(StringTable.GetString("New_Group"));
                m_IsEdited = false;
                newItem.BeginEdit();
            }
        }
        private void m_buttonGroupRemove_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedItem(m_listViewGroups);
        }

        /// <summary>
        /// Acts only with exactly one selection: focuses the list and sends message 4214 with that
        /// index as wParam.
        /// </summary>
        private void m_buttonGroupRename_Click(object sender, System.EventArgs e)
        {
            if (m_listViewGroups.SelectedIndices.Count==1)
            {
                int selectedIndex = m_listViewGroups.SelectedIndices[0];
                m_listViewGroups.Focus();
                SendMessage(m_listViewGroups.Handle, 4214,selectedIndex,0);    
        }
        }

        /// <summary>
        /// Remove is enabled only while an item is selected; this is also called with nulls after
        /// the list is filled or cleared.
        /// </summary>
        private void m_listViewGroups_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if ( m_listViewGroups.SelectedIndices.Count == 0 )
            {
                m_buttonGroupRemove.Enabled = false;
            }
            else
            {
                m_buttonGroupRemove.Enabled = true;
            }
        }
        
        /// <summary>
        /// Copies every control back into the caller's settings objects. The button's DialogResult
        /// is OK, so the form closes after this handler returns; Cancel skips it entirely.
        /// </summary>
        private void m_buttonOK_Click(object sender, System.EventArgs e)
        {
            // The undo flag and level are set together; the decimal level is converted to int.
            m_generalSettings.SetUndo(m_checkBoxEnableUndo.Checked, System.Convert.ToInt32( m_numericUpDownUndoLevel.Value));
            m_generalSettings.UpdateWarning = m_checkBoxConfigUpdateNotice.Checked;
            m_generalSettings.PersistGlobalFieldValues = !m_checkBoxClearGlobalIndexingFields.Checked;
            m_generalSettings.RunInitScriptOnArchSubProfileChange = m_checkBoxRunInitScriptOnArchSubProfileChange.Checked;
            m_generalSettings.AdvancedTKLDependencyHandling = m_checkBoxAdvancedTKLHandling.Checked;
            m_generalSettings.SelectScannedDoc = m_checkBoxSelectScannedDoc.Checked;
            m_generalSettings.LogStatistics = m_checkBoxEnableStatistics.Checked;
            m_generalSettings.ArchiveLogging = m_checkBoxEnableArchiveLogging.Checked;
            m_generalSettings.SkipArchiveConfirmationDialog = m_checkBoxSkipArchiveConfirmation.Checked;
            m_generalSettings.KeepOnTop = m_checkBoxKeepOnTop.Checked;
            m_generalSettings.ShowEmptyTreeviewNodes = m_cbShowEmptyTreeviewNodes.Checked;
            m_generalSettings.NoteEncoding = m_checkBoxNoteEncoding.Checked;
            // Only m_rbCS1623 yields true; both m_rbCS1624 and m_rbCSAuto store false.
            m_generalSettings.UseLAPI = (m_rbCS1623.Checked) ? true : false;
           
            m_indexBehaviorSettings.SetModifyOptions(this.m_checkBoxIndexManual.Checked, this.m_checkBoxIndexNotRecognized.Checked, this.m_checkBoxIndexRecognized.Checked);
            // The nested conditional falls through to Barcode, so Barcode is stored whenever
            // neither Never nor RegExp is checked. The regex text and the barcode copy are passed
            // whichever type is chosen.
            m_indexBehaviorSettings.SetValidateOptions(
                m_radioButtonValidateNever.Checked?IndexSettings.ValidateType.Never:
                m_radioButtonValidateRegExp.Checked?IndexSettings.ValidateType.RegExp:
                IndexSettings.ValidateType.Barcode, m_textBoxValidateRegExp.Text, m_barcodeConfig);

            // List contents are saved in display order, including names changed by label edit;
            // ToArray(typeof(string)) gives a string[], and an empty list gives an empty array.
            ArrayList groups = new ArrayList();
            foreach (ListViewItem item in m_listViewGroups.Items)
            {
                groups.Add(item.Text);
            }
            m_groupSettings.Groups = groups.ToArray(typeof(string)) as string[];

            ArrayList batches = new ArrayList();
            foreach (ListViewItem item in m_listViewBatches.Items)
            {
                batches.Add(item.Text);
            }
            m_batchSettings.ScanBatches = batches.ToArray(typeof(string)) as string[];

            ArrayList folders = new ArrayList();
            foreach (ListViewItem item in m_listViewFolders.Items)
            {
                folders.Add(item.Text);
            }
            m_folderSettings.ScanFolders = folders.ToArray(typeof(string)) as string[];

            // If no view radio is checked, the stored view is left as it was.
            if (m_radioButtonThumbnails.Checked)
            {
                m_scanningSettings.ScanningView = ScanningSettings.ScanningViewType.Thumbnails;
            }
            else if (m_radioButtonPage.Checked)
            {
                m_scanningSettings.ScanningView = ScanningSettings.ScanningViewType.Page;
            }
            else if (m_radioButtonBrowse.Checked)
            {
                m_scanningSettings.ScanningView = ScanningSettings.ScanningViewType.Browse;
            }

            // The cast drops any fractional part of the up-down value.
            m_scanningSettings.UpdateInterval = (int)m_updateIntervalUpDown.Value;

            // The font values come from the working fields, which only SelectFont_Click and
            // Default change.
            m_generalSettings.ImprintFontName = m_imprinterFontName;
            m_generalSettings.ImprintFontSize = m_imprinterFontSize;

            // Written last, straight to the registry; its failures are only traced and do not stop
            // OK.
            SetCommonClientSettings();
        }

        /// <summary>
        /// Resets only the selected tab. The case numbers are tab indices in the order the designer
        /// adds pages: 0 general, 1 index, 2 global scripts, 3 groups, 4 batches, 5 folders, 6
        /// scan, 7 common client, 8 imprinter font, 9 content server. Reordering the pages breaks
        /// this mapping.
        /// </summary>
        private void m_buttonDefault_Click(object sender, System.EventArgs e)
        {
            switch(m_tabControl.SelectedIndex)
            {
                case 0:
                    m_checkBoxConfigUpdateNotice.Checked = true;
                    m_checkBoxSkipArchiveConfirmation.Checked = false;
                    m_checkBoxEnableStatistics.Checked = false;
                    m_checkBoxEnableArchiveLogging.Checked = false;
                    m_checkBoxEnableUndo.Checked = false;
                    // The level is reset to 100 while undo itself is turned off; the preceding
                    // uncheck has already disabled the box through CheckedChanged.
                    m_numericUpDownUndoLevel.Value = 100;
                    m_checkBoxClearGlobalIndexingFields.Checked = false;
                    m_cbShowEmptyTreeviewNodes.Checked = false;
                    m_checkBoxNoteEncoding.Checked = false;
                    m_checkBoxKeepOnTop.Checked = true;
                    m_checkBoxAdvancedTKLHandling.Checked = false;
                    break;
                case 1:
                    m_checkBoxIndexManual.Checked = false;
                    m_checkBoxIndexNotRecognized.Checked = false;
                    m_checkBoxIndexRecognized.Checked = false;
                    m_radioButtonValidateNever.Checked = true;
                    // The default regex matches any text. The barcode copy is replaced by an empty
                    // node, which discards the loaded or edited barcode settings.
                    m_textBoxValidateRegExp.Text = ".*";
                    m_barcodeConfig = new MemoryConfigNode();
                    break;
                case 2:// Global Scripts
                    m_checkBoxRunInitScriptOnArchSubProfileChange.Checked = false;
                break;
                case 3:
                    // An empty list is cleared without asking; otherwise the list is cleared only
                    // if the user confirms the prompt. The selection handler then disables Remove.
                    if (m_listViewGroups.Items.Count == 0 || ConfirmationRequest.Ask(this, StringTable.GetString("AskRemoveGroups.Intro"), StringTable.GetString("AskRemoveGroups.Question"), StringTable.GetString("AskRemoveGroups.Title")))
                    {
                        m_listViewGroups.Items.Clear();
                        m_listViewGroups_SelectedIndexChanged(null, null);
                    }
                    break;
                case 4:
                    if (m_listViewBatches.Items.Count == 0 || ConfirmationRequest.Ask(this, StringTable.GetString("AskRemoveBatches.Intro"), StringTable.GetString("AskRemoveBatches.Question"), StringTable.GetString("AskRemoveBatches.Title")))
                    {
                        m_listViewBatches.Items.Clear();
                        m_listViewBatches_SelectedIndexChanged(null, null);
                    }
                    break;
                case 5:
                    if (m_listViewFolders.Items.Count == 0 || ConfirmationRequest.Ask(this, StringTable.GetString("AskRemoveFolders.Intro"), StringTable.GetString("AskRemoveFolders.Question"), StringTable.GetString("AskRemoveFolders.Title")))
                    {
                        m_listViewFolders.Items.Clear();
                        m_listViewFolders_SelectedIndexChanged(null, null);
                    }
                    break;
                case 6:
                    // Checking Thumbnails raises ScanView_CheckedChanged, which disables the
                    // interval box before it is set to 0.
                    m_radioButtonThumbnails.Checked = true;
                    m_checkBoxSelectScannedDoc.Checked = false;
                    m_updateIntervalUpDown.Value = 0;
                    break;
                case 7:// com cli settings
                    break;
                case 8:// imprinter font settings
                    m_imprinterFontName = defaultFontName;
                    m_imprinterFontSize = defaultFontSize;
                    // Same refresh as in the constructor, giving "Arial, 14".
                    m_labelImprinterFont.Text = m_imprinterFontName + ", " + m_imprinterFontSize.ToString();
                    m_labelImprintSample.Font = new Font(m_imprinterFontName, m_imprinterFontSize);
                    break;
                case 9: // content server version
                    // Selects the radio that makes OK store UseLAPI as false.
                    m_rbCS1624.Checked = true;
                    break;
                default:
                    break;
            }
        }

        private void m_buttonHelp_Click(object sender, System.EventArgs e)
        {
            // Passes this form as owner and a fixed numeric topic to HtmlHelpWrapper.
            HtmlHelpWrapper.Help(this, 182074u);
        }

        /// <summary>
        /// Runs deferred through BeginInvoke from the label edit handler. It removes the item at
        /// removeId, then selects selectId unless that is -1. Any exception, such as an index that
        /// no longer exists, is written to Trace and swallowed.
        /// </summary>
        private void RemoveItem(ListView listView, int removeId, int selectId)
        {
            try
            {
                listView.Items.RemoveAt(removeId);
	
                if( selectId > -1 )
	{
                    listView.Items[selectId].Selected = true;
                }
            }
            catch(Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Double-click renames the first selected item in place; AfterLabelEdit then checks the
        /// new text.
        /// </summary>
        private void m_listViewGroups_DoubleClick(object sender, System.EventArgs e)
        {
            if (m_listViewGroups.SelectedItems.Count > 0)
            {
                m_listViewGroups.SelectedItems[0].BeginEdit();
            }

        }

        /// <summary>
        /// F1 opens the same help as the button; Handled stops the default help processing.
        /// </summary>
        private void MachineSettingsForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            m_buttonHelp_Click(sender, null);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Shared by the three view radios: the update interval is editable only in Browse view.
        /// </summary>
        private void ScanView_CheckedChanged(object sender, EventArgs e)
        {
            m_updateIntervalUpDown.Enabled = m_radioButtonBrowse.Checked;
        }

        /// <summary>
        /// Same in-place rename as for groups, on the batch list.
        /// </summary>
        private void m_listViewBatches_DoubleClick(object sender, System.EventArgs e)
        {
            if (m_listViewBatches.SelectedItems.Count > 0)
            {
                m_listViewBatches.SelectedItems[0].BeginEdit();
            }

        }
        
        private void m_listViewBatches_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_listViewBatches.SelectedIndices.Count == 0)
            {
                m_buttonBatchRemove.Enabled = false;
            }
            else
            {
                m_buttonBatchRemove.Enabled = true;
            }
        }
        
        private void m_buttonBatchRename_Click(object sender, System.EventArgs e)
        {
            if (m_listViewFolders.SelectedIndices.Count==1)
            {
                int selectedIndex = m_listViewFolders.SelectedIndices[0];
                m_listViewFolders.Focus();
                SendMessage(m_listViewFolders.Handle, 4214,selectedIndex,0);    
            }
        }

        /// <summary>
        /// Same as the group Insert, with the batch placeholder text; it shares m_IsEdited with the
        /// other lists.
        /// </summary>
        private void m_buttonBatchInsert_Click(object sender, System.EventArgs e)
        {
            if (m_IsEdited)
            {
                ListViewItem newItem = m_listViewBatches.Items.Add(StringTable.GetString("New_Batch"));
                m_IsEdited = false;
                newItem.BeginEdit();
            }
        }
        
        private void m_buttonBatchRemove_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedItem(m_listViewBatches);
        }
        
        /// <summary>
        /// Shared by all three lists. It resets m_IsEdited, then removes the edited item if its
        /// text is empty or matches another item. The removal is queued with BeginInvoke because
        /// the list view is still finishing the edit when this event runs.
        /// </summary>
        private void m_listViewSTATICS_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            m_IsEdited = true;
            ListView l_s = (ListView)sender;

            // e.Label is null when the edit is cancelled or the text is left unchanged, so the
            // item's current text is used instead.
            string label = (e.Label == null)?l_s.Items[e.Item].Text:e.Label;
            if ( label.Length == 0 )
            {
                // Empty text: remove the item and select nothing (-1).
                this.BeginInvoke(new RemoveItemDelegate(RemoveItem), new object[] {sender, e.Item, -1});
                return;
            }
            // Duplicate text: remove the edited item and select the existing one. With items "A"
            // and "B" and a new item at index 2 renamed to "A", the match is index 0, so
            // RemoveItem deletes index 2 and selects index 0. The comparison is case sensitive.
            foreach (ListViewItem item in l_s.Items)
            {
                if (item.Text == label && e.Item != l_s.Items.IndexOf(item))
                {
                    this.BeginInvoke(new RemoveItemDelegate(RemoveItem), new object[] {sender, e.Item, l_s.Items.IndexOf(item)});
                    return;
                }
            }
        }

        /// <summary>
        /// Same in-place rename as for groups, on the folder list.
        /// </summary>
        private void m_listViewFolders_DoubleClick(object sender, System.EventArgs e)
        {
            if (m_listViewFolders.SelectedItems.Count > 0)
            {
                m_listViewFolders.SelectedItems[0].BeginEdit();
            }

        }

        private void m_listViewFolders_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_listViewFolders.SelectedIndices.Count == 0)
            {
                m_buttonFolderRemove.Enabled = false;
            }
            else
            {
                m_buttonFolderRemove.Enabled = true;
            }
        }

        private void m_buttonFolderRename_Click(object sender, System.EventArgs e)
        {
            if (m_listViewFolders.SelectedIndices.Count == 1)
            {
                int selectedIndex = m_listViewFolders.SelectedIndices[0];
                m_listViewBatches.Focus();
                SendMessage(m_listViewFolders.Handle, 4214, selectedIndex, 0);
            }
        }

        /// <summary>
        /// Same as the group Insert, with the folder placeholder text; it shares m_IsEdited with
        /// the other lists.
        /// </summary>
        private void m_buttonFolderInsert_Click(object sender, System.EventArgs e)
        {
            if (m_IsEdited)
            {
                ListViewItem newItem = m_listViewFolders.Items.Add(StringTable.GetString("New_Folder"));
                m_IsEdited = false;
                newItem.BeginEdit();
            }
        }

        private void m_buttonFolderRemove_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedItem(m_listViewFolders);
        }

        /// <summary>
        /// Removes the single selected item and selects its neighbour so that repeated Remove
        /// clicks keep working. With three items, removing index 2 leaves two, so the last one
        /// (index 1) is selected; removing index 0 selects the item that moved into index 0.
        /// Nothing happens without exactly one selection, and an emptied list keeps no selection.
        /// </summary>
        private void RemoveSelectedItem(ListView listView)
        {
            if (listView.SelectedIndices.Count == 1)
            {
                int selectedIndex = listView.SelectedIndices[0];

                listView.Items.RemoveAt(selectedIndex);

                if (listView.Items.Count != 0)
                {
                    if (listView.Items.Count <= selectedIndex)
                    {
                        listView.Items[listView.Items.Count - 1].Selected = true;
                    }
                    else
                    {
                        listView.Items[selectedIndex].Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the global script editor, then rereads the script from the registry so the
        /// read-only box shows any saved change.
        /// </summary>
        private void m_buttonEdit_Click(object sender, EventArgs e)
        {
            IndexingReflection.InvokeGlobalDepotForm();
            LoadGlobalScripts();
        }

        #endregion

        #region >>> regkeysettings <<<
        /// <summary>
        /// Reads the flag for showing the content server tab from a local-machine registry key. Any
        /// failure, a missing value included, leaves it false, so the tab is hidden by default.
        /// </summary>
        private void ReadRegKeyEnableContentServerTab()
        {
            // get info from registry: should Content Server tab be displayed?
            IConfigNode regRoot = new RegistryConfigNode(RegistryRoot.LocalMachine, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\ConfigurationSetting");
            bool bEnableContentServerTab = false;
            try
            {
                bEnableContentServerTab = regRoot.GetBool("EnableContentServerTab");
            }
            catch (MissingValueException)
            { }
            catch (System.Exception)
            { }
            m_bEnableContentServerTab = bEnableContentServerTab;

        }


        /// <summary>
        /// Shows the global script text from a local-machine registry key in the read-only box.
        /// Only a missing value is caught; it leaves the box empty.
        /// </summary>
        private void LoadGlobalScripts()
        {
            IConfigNode regScripts = new RegistryConfigNode(RegistryRoot.LocalMachine, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\GlobalScripts");
            string Script = "";

            try
            {
                Script = regScripts.GetString("Script");
            }
            catch (MissingValueException)
            {
            }
            m_textboxGlobalScript.Text = Script;
        }
        #endregion

        #region Common Client Settings
        /// <summary>
        /// Fills the common client tab from the current user's registry. A missing key or value, or
        /// any exception while reading, leaves the store flag at 1 and the box checked; only a
        /// stored 0 unchecks it. The profile name defaults to empty.
        /// </summary>
        private void GetCommomClientSettings()
        {
            int bEnableStore = 1;
            string defaultProfile = "";
            object objValue = null;
            try
            {
                RegistryKey cliKey = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\GroupConfig");
                if (cliKey != null)
                {
                    objValue = cliKey.GetValue("ProfileEnableStore");
                    if (objValue != null)
                    {
                        // The cast expects a DWORD value; any other type throws and lands in the
                        // catch, which restores 1 while the profile name stays empty.
                        bEnableStore = (int)objValue;
                    }
                    objValue = null;
                    objValue = cliKey.GetValue("ProfileAutoSelect");
                    if (objValue != null)
                    {
                        defaultProfile = objValue.ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                bEnableStore = 1;
                Trace.WriteLine(ex.Message);
            }

            if (bEnableStore == 0)
            {
                m_cbEnableStore.Checked = false;
            }
            else
            {
                m_cbEnableStore.Checked = true;
            }

            m_textDefaultProfile.Text = defaultProfile;

        }

        /// <summary>
        /// Writes the common client values to the current user's registry as a DWORD of 1 or 0 and
        /// a string. CreateSubKey opens the key, or creates it if absent. Errors are only traced,
        /// so OK still closes the form.
        /// </summary>
        private void SetCommonClientSettings()
        {
            int bEnableStore = 1;
            try
            {
                if (m_cbEnableStore.Checked)
                {
                    bEnableStore = 1;
                }
                else
                {
                    bEnableStore = 0;
                }

                object objValue = (object)bEnableStore;
                RegistryKey cliKey = Registry.CurrentUser.CreateSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\GroupConfig");
                if (cliKey != null)
                {
                    cliKey.SetValue("ProfileEnableStore", objValue, RegistryValueKind.DWord);
                    cliKey.SetValue("ProfileAutoSelect", (object)m_textDefaultProfile.Text, RegistryValueKind.String);
                    cliKey.Close();
                }
                else
                {
                    Trace.WriteLine("Unable to create Registry key : HKEY_CURRENT_USER\\Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\GroupConfig", "2.LOGSEV");
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }

        }
        #endregion


        #region >>> imprinter font settings <<<
        /// <summary>
        /// Lets the user pick the imprinter font and updates the working fields, the label and the
        /// sample. The first loop traces every installed family name, separated by "; ", under the
        /// 6.LOGSEV category.
        /// </summary>
        private void SelectFont_Click(object sender, EventArgs e)
        {
            string fontFamilies = string.Empty;
            foreach (System.Drawing.FontFamily fontFamily in FontFamily.Families)
            {
                fontFamilies = fontFamilies + fontFamily.Name + "; ";
            }

            Trace.WriteLine("FontFamily: " + fontFamilies, "6.LOGSEV");


            FontDialog fontDialog = new FontDialog();
            fontDialog.ShowEffects = false;
            fontDialog.AllowVerticalFonts = false;
            fontDialog.FontMustExist = true;
            // Starts the dialog at the current working font in regular style; this font is
            // disposed in finally.
            Font initialFont = new Font(m_imprinterFontName, m_imprinterFontSize, FontStyle.Regular);
            fontDialog.Font = initialFont;

            try
            {
                // When the configured family is not installed, GDI+ substitutes another, so Name
                // differs from OriginalFontName. This is traced as a warning before the dialog
                // opens.
                if (fontDialog.Font.Name != fontDialog.Font.OriginalFontName)
                {
                    string msg = string.Format("Configured imprinter font '{0}' does not exist. Using '{1}' instead.", fontDialog.Font.OriginalFontName, fontDialog.Font.Name);
                    System.Diagnostics.Trace.WriteLine(msg, "3.LOGSEV");
                }

                DialogResult dr = fontDialog.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    // Forces regular style and rounds the size to whole points with Math.Round's
                    // default round-half-to-even rule: 10.5 becomes 10, 11.5 becomes 12 and 11.25
                    // becomes 11.
                    Font f = new Font(fontDialog.Font, FontStyle.Regular);
                    m_imprinterFontName = f.Name;
                    m_imprinterFontSize = (int)Math.Round(f.Size, 0);

                    m_labelImprinterFont.Text = m_imprinterFontName + ", " + m_imprinterFontSize.ToString();
                    // The sample shows f itself, so its size may keep the fraction that the stored
                    // size dropped.
                    m_labelImprintSample.Font = f;
                }
            }
            finally
            {
                initialFont.Dispose();
            }
        }

        #endregion
    }
}
