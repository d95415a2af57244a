/*
 * Edits the settings of the current project's first output channel in a modal dialog. The
 * constructor reads state from the current project and the channel's strategy and builds a
 * navigation tree from three sources: the fixed skeleton in menuTreeConfiguration, the output
 * fields, and the rules and translation tables held by NormFields. Selecting a node swaps the
 * control shown in the right panel. Field and rule edits made through the tree and its context
 * menu go straight into NormFields and the channel's data source. While those edits happen,
 * fieldpath, rulepath and channelfields map names to tree paths and fields. OK and Apply run
 * checkAndCollectData, which validates the form and writes its values back before the project is
 * saved.
 */
using System;
using System.Collections.Generic;
using ZENRATOR.Table;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.Transformers;
using DrabeTix.Runtime.HotFolders;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Runtime.ScriptingHost;
using DalmeVia.Common;
using System.Linq;
using System.Xml;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using Ipx = DrabeTix.Runtime.Design.Ipx.IpxReader;
using Project = ProjectBaseBCC.Project;
using ColorizeBobGroupsControl = DalmeVia.Common.ColorizeFieldGroupsControl;
using CultureSelectionList = DalmeVia.Common.Strategies.Invoice_ICC.CultureSelectionList;
using FieldSequence = DrabeTix.Data.Xml.Norm.Design.FieldSequence;
using System.Drawing;
using System.Text.RegularExpressions;
using DrabeTix.Runtime.Design;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Net;
using Microsoft.Win32;


namespace Bob
{
    /// <summary>
    /// The modal settings form. The last clicked tree node (treenode) and the field open in
    /// functionControl are shared by every tree and context-menu handler below, so those handlers
    /// act on whatever was clicked or selected last.
    /// </summary>
    public class SettingsDialog : Form, IBobSettingsDialog
    {
        /// <summary>
        /// One tracer for all instances. The constructor writes an increasing counter to it between
        /// setup steps, so a trace shows the last step that was reached.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof (SettingsDialog));
        #region Vars
        /// <summary>
        /// The channel passed to the constructor. NormFields, the data source, the output fields
        /// and the strategy settings are all reached through it.
        /// </summary>
        private OutputChannel channel;
        /// <summary>
        /// Maps a lookup key to the tree path of a field node. The key is the parent or table name
        /// joined to the field name with no separator. For example, column "Qty" of table function
        /// "Items" is stored as "ItemsQty" -&gt; "Fields\Items\Elements\Qty". Top-level fields use
        /// their bare name.
        /// </summary>
        private Dictionary<string, string> fieldpath = new Dictionary<string, string>();
        /// <summary>
        /// Maps a rule description, or a field name, to every tree path where that rule or field
        /// appears under the Rules branch. The double-click handler and rename code use it to jump
        /// between or fix linked nodes.
        /// </summary>
        private Dictionary<string, List<string>> rulepath = new Dictionary<string, List<string>>();
        /// <summary>
        /// One translation editor per translation table name. It is built for every table in the
        /// constructor and created on demand in menuTree_AfterSelect for tables added later.
        /// checkAndCollectData saves each entry.
        /// </summary>
        public Dictionary<string, WordTranslationControl> wtclist = new Dictionary<string, WordTranslationControl>();
        /// <summary>
        /// The channel's strategy cast with "as", so it is null when the strategy is not a
        /// BobDocument. checkAndCollectData skips the function checks in that case.
        /// </summary>
        private BobDocument bobStrategy;
        private BaseApplicationStrategy baseAppStrategy;
        /// <summary>
        /// The application strategy cast to BCCApplication. The constructor uses it without a null
        /// check, so the current project's strategy must be of that type.
        /// </summary>
        private BCCApplication bobAppStrategy;
        private Project project;
        private string configPath;
        /// <summary>
        /// One grid shared by every rule node. FillGrid refills it for the selected rule, and the
        /// same instance is re-added to the right panel each time.
        /// </summary>
        private FieldSequence fieldSequence;
        /// <summary>
        /// The five script editors are null when GetScritpControl gets no script for their name.
        /// </summary>
        private ScriptingControl sccDataExtraction;
        private ScriptingControl sccValidationPoolClosing;
        private ScriptingControl sccValidationPoolLoaded;
        private ScriptingControl sccValidationFieldChanged;
        private ScriptingControl sccValidationFieldDeactivated;
        /// <summary>
        /// The table node name that addStepTree and showFieldsControl treat specially when working
        /// out tree depths.
        /// </summary>
        const string invoiceitems = "InvoiceItems";
        /// <summary>
        /// Full type names of the function plugins that may be offered in the Fields context menu.
        /// Null means every plugin item is shown.
        /// </summary>
        List<string> legalFunctions;
        /// <summary>
        /// The editor for the field being edited. Its CurrentField decides which node may be
        /// renamed and which field RemoveField deletes.
        /// </summary>
        private BobFunctionControl functionControl;
        /// <summary>
        /// Backslash paths that form the fixed skeleton of the tree; fillTreeView creates one node
        /// per segment. The value is the control shown when exactly that path is selected.
        /// connectControlsToMenuTree fills a few of them; the rest stay null. menuTree_AfterSelect
        /// walks up any selected path until it reaches one of these keys, so every node the tree
        /// can hold must lie under one of them.
        /// </summary>
        private Dictionary<string, Control> menuTreeConfiguration = new Dictionary<string, Control>
            {
                {"General",null},
                {"Validation",null},
                {"Fields",null},
                {"Rules",null},
                {"Rules\\Display",null},
                {"Rules\\Display\\Confirmation Rules",null},
                {"Rules\\Display\\Custom Rules",null},
                {"Rules\\Display\\Predefined Rules",null},
                {"Rules\\Export",null},
                {"Rules\\Export\\Confirmation Rules",null},
                {"Rules\\Export\\Custom Rules",null},
                {"Rules\\Export\\Predefined Rules",null},
                {"Rules\\Normalize",null},
                {"Rules\\Normalize\\Confirmation Rules",null},
                {"Rules\\Normalize\\Custom Rules",null},
                {"Rules\\Normalize\\Predefined Rules",null},
                {"Rules\\Translation tables",null},

                {"Scripting",null},
                {"Scripting\\Data Extraction",null},
                {"Scripting\\Validation (Document Loaded)",null},
                {"Scripting\\Validation (Document Closing)",null},
                {"Scripting\\Validation (Field Changed)",null},
                {"Scripting\\Validation (Field Deactivated)",null},
            };
        /// <summary>
        /// Extra child nodes for field nodes, keyed by backslash path. AddAdditionalMenuOnTree
        /// finds keys with StartsWith on a field name, and menuTree_AfterSelect finds them with
        /// EndsWith on the selected path.
        /// </summary>
        private Dictionary<string, Control> additionalMenuOnField = new Dictionary<string, Control>();

        /// <summary>
        /// Named groups that gather several output fields under one node below Fields. Each group's
        /// TreeNode is a cache that fillTreeView resets before every rebuild.
        /// </summary>
        private Dictionary<string, TreeNodeGroup> predefinedFieldGroups = new Dictionary<string, TreeNodeGroup> {
        };
        /// <summary>
        /// A copy of channel.OutputFields taken in the constructor. fillTreeView sorts it and
        /// builds the field branch from it.
        /// </summary>
        private List<OutputField> lof;
        /// <summary>
        /// A cache of channel[name] lookups made by getChannelField. It keeps whatever the channel
        /// returned, including null. The rename and remove handlers rekey or drop entries so the
        /// cache follows the data source.
        /// </summary>
        private Dictionary<string, OutputField> channelfields = new Dictionary<string, OutputField>();
        /// <summary>
        /// User practices read from the extraction project's ipx file. AddPractice keeps at most
        /// one entry per Id.
        /// </summary>
        private List<UserPractice> cmbPractices = new List<UserPractice>();
        /// <summary>
        /// The node last clicked or set by a handler. Every context-menu handler works on this node
        /// rather than on SelectedNode.
        /// </summary>
        private System.Windows.Forms.TreeNode treenode;
        /// <summary>
        /// The working list behind lstArchiveDocumentTypes. It holds the strategy's own objects, so
        /// the edit dialog changes them in place. checkAndCollectData copies the list back only
        /// when archDocTypeHasChanged is set.
        /// </summary>
        private List<ArchiveDocumentType> archiveDocumentTypes = new List<ArchiveDocumentType>();
        /// <summary>
        /// Set while a rename removes and reinserts tree nodes, so menuTree_AfterSelect ignores the
        /// selection changes this causes.
        /// </summary>
        private bool FieldNameChanged = false;
        private bool menutreeCollapsedAll = false;
        /// <summary>
        /// The first entry of the add-rule dialog. Choosing it creates an empty rule instead of
        /// copying an existing one.
        /// </summary>
        private const string empty = "<none>";
        /// <summary>
        /// True from launching the external ipj editor until its exit callback. It blocks a second
        /// launch.
        /// </summary>
        bool dserunning;
        bool archDocTypeHasChanged = false;
        private const int RulesIndex = 4;
        #endregion

        #region Designer Vars
        /// <summary>
        /// The designer container. Dispose releases it together with the components registered on
        /// it, such as the context menu.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabPage tabPage_Currencies;
        private System.Windows.Forms.TabControl tabControl_Amounts;
        private System.Windows.Forms.TabPage tabPage15;
        private InvoiceDateMethodSettingsControl invoiceDateMethodSettingsControl;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.TreeView menuTree;
        private System.Windows.Forms.Button btn_expcoll;
        /// <summary>
        /// The designer adds its fourteen items in a fixed order, indices 0 to 13.
        /// menuTree_NodeMouseClick shows and hides items by index, and plugin items are appended
        /// from index 14. Reordering the designer list therefore changes which commands appear
        /// where.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem addNewCustomFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeCustomFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addNewRuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeRuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem attachRuleToFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detachRuleFromFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addNewCustomColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeCustomColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addNewCustomFieldTableToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tPage1;
        private System.Windows.Forms.Button btn_ArchiveDocTypeRemove;
        private System.Windows.Forms.Button btn_ArchiveDocTypeEdit;
        private System.Windows.Forms.Button btn_ArchiveDocTypeAdd;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Panel tabPage7;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblAppTypeName;
        private System.Windows.Forms.Label lblModification;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button btn_ParseCultureAdd;
        private System.Windows.Forms.ListBox lstParseCultureList;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox lstArchiveDocumentTypes;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Button btn_ParseCultureMoveDown;
        private System.Windows.Forms.Button btn_ParseCultureMoveUp;
        private System.Windows.Forms.Button btn_ParseCultureRemove;
        private System.Windows.Forms.TabPage tPage7;
        private System.Windows.Forms.Panel tabPage_Validation;
        private ColorizeBobGroupsControl colorizeBobGroupsControl1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cmbDisplayCulture;
        private System.Windows.Forms.TabPage tPage11;
        private System.Windows.Forms.UserControl tabPage_Limits;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox cbSeparationPhrase;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox tbSeparationPhrase;
        private System.Windows.Forms.CheckBox cbBarcodeContent;
        private System.Windows.Forms.TextBox tbBarcodeContent;
        private System.Windows.Forms.ComboBox cbSeparatorBarCode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBoxStopAttachment;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox checkBoxImagesAfterStop;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox checkBox_SkipPage;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown numericUpDown_MinSkipPageChars2;
        private System.Windows.Forms.NumericUpDown numericUpDown_MinSkipPageChars1;
        private System.Windows.Forms.NumericUpDown numericUpDown_MinAlphaCharsPercent;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbRejectForUsers;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cmbOCRClassi;
        private System.Windows.Forms.Button btn_searchtree;
        private System.Windows.Forms.TextBox tb_searchtree;
        private System.Windows.Forms.ToolStripMenuItem exportRuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportRulesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importRulesToolStripMenuItem;
        private System.Windows.Forms.Button btn_Apply;
        private System.Windows.Forms.CheckBox cbShowAllPages;
        private System.Windows.Forms.Panel button_box;
        private System.Windows.Forms.ComboBox cmbScenario;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckedListBox lb_protokolltype;
        private System.Windows.Forms.ToolStripMenuItem addTranslationTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteTranslationTableToolStripMenuItem;
        #endregion
       
        #region Constructor
       
        /// <summary>
        /// Setup runs in a fixed order: project and strategy state first, then the designer
        /// controls, then NormFields and the tree, then the rest. The script editors are also built
        /// before the repository-version check, which returns early for old projects.
        /// </summary>
        public SettingsDialog(OutputChannel channel)
        {
            trace.WriteFinest("Enter SettingsDialog()");
            int i = 0;
            // Registered before any plugin type is created, so that assemblies next to this one
            // under DSE\bin or pluginsBob can be found by simple name.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            archDocTypeHasChanged=false;
            
            this.Font = System.Drawing.SystemFonts.IconTitleFont;
            
            // A static system event that holds a reference to this form.
            // InvoicePropertiesDialog_FormClosing removes it again.
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            this.FormClosing += new FormClosingEventHandler(InvoicePropertiesDialog_FormClosing);

            trace.WriteFinest((i++).ToString());
            this.channel = channel;
            // Null when the strategy is not a BobDocument. Later calls such as GetLegalFunctions
            // assume it is not null.
            this.bobStrategy = channel.Strategy as BobDocument;
            
            this.baseAppStrategy = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy;
            this.bobAppStrategy = this.baseAppStrategy as BCCApplication;
            
            // Keeps a clone of each archive document type as it was when the dialog opened. The
            // list edited below holds the originals and may change them in place.
            bobAppStrategy.PrevArchiveDocumentTypes.Clear();
            foreach (ArchiveDocumentType archDocType in bobAppStrategy.ArchiveDocumentTypes)
            {
                bobAppStrategy.PrevArchiveDocumentTypes.Add(archDocType.Clone() as ArchiveDocumentType);
            }

            trace.WriteFinest((i++).ToString());
            project = ProjectManager.Instance.CurrentProject.Project;
            // Builds <project directory>\Recognition\Invoice\extraction\configuration.xml from the
            // project file's folder.
            configPath = Path.Combine(Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(project.RdaProjectFile), "Recognition"), "Invoice"), "extraction"), "configuration.xml");
                        
            string seed_configPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"pluginsBob\BobTemplates\configurationBobTemplate.xml");
            
            
            trace.WriteFinest((i++).ToString());
            // Must run before any control is touched. Every field declared under Designer Vars is
            // null until this call.
            InitializeComponent();

            // Lists only the SecurityProtocolType members whose name starts with "Tls". Each is
            // checked when its bit is set in the stored flags. For example, a stored Tls11|Tls12
            // value (768|3072 = 3840) checks Tls12 because 3840 & 3072 is not zero, while Tls
            // (192) gives 0 and stays unchecked.
            var values = Enum.GetValues(typeof(System.Net.SecurityProtocolType));
            lb_protokolltype.Items.Clear();
            foreach (var item in values)
            {
                if (Enum.GetName(typeof(System.Net.SecurityProtocolType), item).ToString().StartsWith("Tls"))
                {
                    int index = lb_protokolltype.Items.Add(item);
                    int itemInt = (int)item;
                    if ((((int)bobAppStrategy.SecurityProtocolType) & itemInt) != 0)
                    {
                        lb_protokolltype.SetItemChecked(index, true);
                    }
                    else
                    {
                        lb_protokolltype.SetItemChecked(index, false);
                    }
                }
            }

            trace.WriteFinest((i++).ToString());
            // The three lists and the description box are resized to fit above the control below
            // them whenever they change size; see fitsize.
            txtDescription.SizeChanged += new EventHandler(txtDescription_SizeChanged);
            lstParseCultureList.SizeChanged += new EventHandler(lstParseCultureList_SizeChanged);
            lstArchiveDocumentTypes.SizeChanged += new EventHandler(lstArchiveDocumentTypes_SizeChanged);
            splitContainer2.Panel1.SizeChanged += new EventHandler(Panel1_SizeChanged);
            // menuTree draws node text itself, so this handler paints every node, including the
            // search highlights.
            MenuTree.DrawNode += new DrawTreeNodeEventHandler(MenuTree_DrawNode);
            this.AccessibleDescription = this.Text;
            
            trace.WriteFinest((i++).ToString());
            // NormFields is initialised from the channel's stored rule configuration before the
            // translation editors and the tree are built, because both read from it.
            this.lof = new List<OutputField>(channel.OutputFields);
            NormFields.Init(channel.NormFieldComponents);
            this.wtclist.Clear();
            // Each translation table gets its editor loaded now. checkAndCollectData saves every
            // table listed here, whether or not it was opened.
            foreach (KeyValuePair<string, XmlDocument> ti in NormFields.TranslationTables)
            {
                WordTranslationControl wtc = new WordTranslationControl(NormFields);
                wtc.loadTranslationList(ti.Key);
                this.wtclist.Add(ti.Key, wtc);
            }

            trace.WriteFinest((i++).ToString());
            FillSeparatorBarcodeCombobox();
            
            trace.WriteFinest((i++).ToString());
            // GetLegalFunctions is called twice. A null result leaves legalFunctions null, and the
            // Fields context menu then shows every plugin item.
            if (bobStrategy.GetLegalFunctions() != null)
            {
                legalFunctions = new List<string>();
                foreach (Type legalFunctionType in bobStrategy.GetLegalFunctions())
                {
                    legalFunctions.Add(legalFunctionType.FullName);
                }
            }
            else
                legalFunctions = null;

            trace.WriteFinest((i++).ToString());
            predefinedFieldGroups.Clear();
            // Builds the whole tree from menuTreeConfiguration, lof and NormFields. The tree
            // starts collapsed, and the button text matches the menutreeCollapsedAll flag.
            fillTreeView();
            
            trace.WriteFinest((i++).ToString());
            menuTree.CollapseAll();
            this.menutreeCollapsedAll = true;
            this.btn_expcoll.Text = "Expand All";
            
            trace.WriteFinest((i++).ToString());
            this.lstArchiveDocumentTypes.Items.Clear();
            // Fills the working list from the strategy's live collection and shows it. Edit and
            // Remove stay disabled until an entry is selected.
            this.archiveDocumentTypes.AddRange(baseAppStrategy.ArchiveDocumentTypes);
            FillArchiveDocumentTypes();
            this.btn_ArchiveDocTypeEdit.Enabled = false;
            this.btn_ArchiveDocTypeRemove.Enabled = false;
            
            trace.WriteFinest((i++).ToString());
            // init scrip control
            // Start with scripting. first the dataExtraction file.
            ScriptingManager scriptingmanager = ProjectManager.Instance.CurrentProject.Project.ScriptingManager;

            // Each editor is labelled with text that matches a "Scripting\..." key in
            // menuTreeConfiguration. The compile checks later turn that label back into a tree
            // path.
            this.sccDataExtraction = GetScritpControl(scriptingmanager.GetScript("Indexing"), "Data Extraction");
            this.sccValidationPoolClosing = GetScritpControl(scriptingmanager.GetScript("Validation_DatapoolClosing"), "Validation (Document Closing)");
            this.sccValidationPoolLoaded = GetScritpControl(scriptingmanager.GetScript("Validation_DocumentLoaded"), "Validation (Document Loaded)");
            this.sccValidationFieldChanged = GetScritpControl(scriptingmanager.GetScript("Validation_FieldChanged"), "Validation (Field Changed)");
            this.sccValidationFieldDeactivated = GetScritpControl(scriptingmanager.GetScript("Validation_FieldDeactivated"), "Validation (Field Deactivated)");


            trace.WriteFinest((i++).ToString());
            // Projects with a repository version below 1 get a warning, and the constructor stops
            // here. Plugin menu items, the OCR list, name, cultures, fieldSequence,
            // functionControl, the control mapping, the group colours and the tree event wiring
            // are all skipped for them.
            if (ProjectManager.Instance.CurrentProject.Project.RepositoryVersion<1)
            {
                Helper.ShowWarning(Bob.Properties.Resources.OldProfileWarning);
                return;
            }
            
            trace.WriteFinest((i++).ToString());
            {
                List<BobFunction> lst = new List<BobFunction>();
                // Each non-abstract function plugin type is created through its parameterless
                // constructor. The instance is only used to read its DisplayName and to sort.
                foreach (Type elsa2 in ProjectManager.Instance.FunctionPlugins)
                {
                    trace.WriteFinest("Load function plugin: " + elsa2.FullName);
                    if ((elsa2.Attributes & TypeAttributes.Abstract) == 0)
                    {
                        BobFunction bobFunction = (BobFunction)Activator.CreateInstance(elsa2);
                        lst.Add(bobFunction);
                    }
                }
                
                trace.WriteFinest((i++).ToString());
                // The list is sorted with BobSorter before the menu items are created, so the
                // context menu follows that order.
                lst.Sort(new BobSorter());
                
                trace.WriteFinest((i++).ToString());
                foreach (BobFunction bobFunction in lst)
                {                    
                    // Each plugin gets a "New <DisplayName>" item appended after the designer
                    // items, so these start at index 14. The item Name holds the plugin's full
                    // type name. legalFunctions is compared against it, and
                    // addNewBobFunction_Click passes it to AddField as the practice id.
                    ToolStripMenuItem it = new ToolStripMenuItem();
                    it.Text = "New " + bobFunction.DisplayName;
                    it.Name = bobFunction.GetType().FullName;
                    it.Click += new EventHandler(this.addNewBobFunction_Click);
                    this.contextMenuStrip1.Items.Add(it);
                }
            }

            trace.WriteFinest((i++).ToString());
            List<OCRClassificator> ocrList = new List<OCRClassificator>
            {
                new OCRClassificator(BobOcrClassifierType.international, "International"),
                new OCRClassificator(BobOcrClassifierType.zh, "Chinese"),
                new OCRClassificator(BobOcrClassifierType.cy, "Cyrillic"),
                new OCRClassificator(BobOcrClassifierType.el, "Greek"),
                new OCRClassificator(BobOcrClassifierType.he, "Hebrew"),
                new OCRClassificator(BobOcrClassifierType.ja, "Japanese"),
                new OCRClassificator(BobOcrClassifierType.ko, "Korean"),
                new OCRClassificator(BobOcrClassifierType.th, "Thai"),
                new OCRClassificator(BobOcrClassifierType.vi, "Vietnamese"),
            };
            cmbOCRClassi.Items.AddRange(ocrList.ToArray());
            cmbOCRClassi.DisplayMember = "DisplayName";



            // Index 0 ("International") is the default. The loop then picks the entry whose enum
            // name equals the project's language name.
            cmbOCRClassi.SelectedIndex = 0;
            for (int i1 = 0; i1 < ocrList.Count; ++i1)
            {
                if (ocrList[i1].BobOcrClassifier.ToString() == project.Language.Name)
                {
                    cmbOCRClassi.SelectedIndex = i1;
                    break;
                }
            }
            trace.WriteFinest((i++).ToString());
            // Hooked only after the initial selection is set, so preselecting the stored OCR set
            // does not raise the save prompt.
            this.cmbOCRClassi.SelectedIndexChanged += new System.EventHandler(this.SettingsDialog_SelectionChanged);


            // The stored name is cut to 20 characters to fit the limit that txtName_Validating
            // enforces. A 25-character name keeps its first 20.
            string ss = project.Descriptor.Name ;
            if (ss.Length > 20)
            {
                ss = ss.Substring(0, 20);
            }
            this.txtName.Text = ss;
            this.txtName.Validating += new System.ComponentModel.CancelEventHandler(this.txtName_Validating);

            trace.WriteFinest((i++).ToString());
            this.txtDescription.Text = project.Descriptor.Description;
            this.lblModification.Text = project.Descriptor.Modification;
            this.cbRejectForUsers.Checked = this.channel.Strategy.AllowRejectForUsers;
                        
            this.cbShowAllPages.Checked = this.bobAppStrategy.ShowImagesAfterStop;
               
            trace.WriteFinest((i++).ToString());
            // An empty DisplayCulture falls back to the country's culture. If no list entry
            // matches, the combo stays unselected and checkAndCollectData refuses to save until
            // one is chosen.
            this.cmbDisplayCulture.Items.AddRange(Country.CountryDisplayList);
            string culture = "";
            if (this.channel.Strategy.DisplayCulture == string.Empty)
                culture = this.channel.Strategy.Country.CountryCulture;
            else
                culture = this.channel.Strategy.DisplayCulture;

            foreach (CountryDisplayItem item in this.cmbDisplayCulture.Items)
            {
                if (item.CountryCulture == culture)
                {
                    this.cmbDisplayCulture.SelectedItem = item;
                    break;
                }
            }
            
            // The stored culture list is split on single spaces, and each code becomes one list
            // entry in the stored order. An empty string still yields one entry with an empty
            // code.
            foreach (string cultureCode in this.channel.Strategy.Cultures.Split(' '))
            {
                // Mono knows fewer cultures than Windows (es-419, sq-XK): such a culture shows its name and stays in the list.
                string englishName = cultureCode;
                try
                {
                    englishName = new CultureInfo(cultureCode).EnglishName;
                }
                catch (CultureNotFoundException)
                {
                }
                CountryDisplayItem item = new CountryDisplayItem(englishName, cultureCode);
                this.lstParseCultureList.Items.Add(item);
            }

            trace.WriteFinest((i++).ToString());
            // Created after the display culture and parse list are filled, because ConnectTest
            // reads both through the DisplayCulture and ParseCultureList properties.
            this.fieldSequence = new FieldSequence(true);
            this.fieldSequence.Idts = null;
            this.fieldSequence.ConnectTest(this.DisplayCulture, this.ParseCultureList);
            this.fieldSequence.NormFields = this.NormFields;
            // Reads a public static SolutionDisplayName property from the runtime type of the
            // application strategy. That type must declare it, or GetValue is called on a null
            // PropertyInfo.
            PropertyInfo ax = this.bobAppStrategy.GetType().GetProperty("SolutionDisplayName", BindingFlags.Public | BindingFlags.Static);
            this.lblAppTypeName.Text = ax.GetValue(null, null) as string;
            
            trace.WriteFinest((i++).ToString());
            AddUserMethods(false);
            
            trace.WriteFinest((i++).ToString());
            // The field editor is created only now. Tree handlers that read functionControl, such
            // as menuTree_AfterSelect and BeforeLabelEdit, depend on it from here on.
            this.functionControl = new BobFunctionControl(this.channel, this.NormFields, this);
            
            trace.WriteFinest((i++).ToString());
            connectControlsToMenuTree();
            
            trace.WriteFinest((i++).ToString());
            // Reads five colours by key. A project colour map without any of these keys throws
            // KeyNotFoundException here.
            Dictionary<BusinessFieldGroup, Color> cl=this.project.GroupColors;
            this.colorizeBobGroupsControl1.TableGroupColor= cl[BusinessFieldGroup.Table];
            this.colorizeBobGroupsControl1.StandardGroupColor = cl[BusinessFieldGroup.Standard];
            this.colorizeBobGroupsControl1.SelectedTableRowColor = cl[BusinessFieldGroup.SelectedRow];
            this.colorizeBobGroupsControl1.SelectedFieldOkColor = cl[BusinessFieldGroup.SelectedOk];
            this.colorizeBobGroupsControl1.SelectedFieldErrorColor = cl[BusinessFieldGroup.SelectedError];


            this.menuTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.menuTree_NodeMouseClick);
            this.menuTree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.menuTree_NodeMouseDoubleClick);
            this.menuTree.BeforeLabelEdit += new NodeLabelEditEventHandler(this.menuTree_BeforeLabelEdit);
            // AfterSelect was already wired in InitializeComponent, so selecting "General" here
            // puts tabPage7 into the right panel.
            MenuTreeNodeSelect("General");
            this.menuTree.KeyDown += new KeyEventHandler(this.menuTree_KeyDown);
            this.menuTree.AfterLabelEdit += new NodeLabelEditEventHandler(this.menuTree_AfterLabelEdit);
            
            this.tb_searchtree.PreviewKeyDown += new PreviewKeyDownEventHandler(this.tb_searchtree_PreviewKeyDown);
            this.tb_searchtree.KeyDown += new KeyEventHandler(this.tb_searchtree_KeyDown);
            this.tb_searchtree.TextChanged += new EventHandler(this.tb_searchtree_TextChanged);            
            
            this.UseWaitCursor = false;

            // Called once by hand so the search box and button fit the tree panel's first width.
            Panel1_SizeChanged(null, null);

            trace.WriteFinest("Leave: SettingsDialog()");
        }
        #endregion

        /// <summary>
        /// Read anew on every access from the channel's strategy. The strategy must be a
        /// BobDocument, otherwise the cast yields null and the property access throws.
        /// </summary>
        public NormFieldManager NormFields
        {
            get
            {
                return (this.channel.Strategy as BobDocument).NormFieldManager;
            }
        }

        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string assemblyName = args.Name.Split(',')[0];

            string Recognitionpath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string dllpath1 = System.IO.Path.Combine(Recognitionpath, @"DSE\bin", assemblyName + ".dll");
            string dllpath2 = System.IO.Path.Combine(Recognitionpath, @"pluginsBob", assemblyName + ".dll");

            if (System.IO.File.Exists(dllpath1))
            {
                return Assembly.LoadFile(dllpath1);
            }
            else if (System.IO.File.Exists(dllpath2))
            {
                return Assembly.LoadFile(dllpath2);
            }
            else
            {
                return null;
            }
        }

        #region GUI Methods
        /// <summary>
        /// Right-aligns the search button and gives the text box the rest of the width. For a
        /// 250-pixel panel and a 30-pixel button, the button goes to x = 220 and the box becomes
        /// 220 wide.
        /// </summary>
        private void Panel1_SizeChanged(object sender, EventArgs e)
        {
            int panelwidth = splitContainer2.Panel1.Width;
            int buttonwidth = btn_searchtree.Width;
            this.btn_searchtree.Location = new Point(panelwidth - buttonwidth, this.btn_searchtree.Top);
            this.tb_searchtree.Width = panelwidth - buttonwidth;

        }
        /// <summary>
        /// Label edits are allowed only on table nodes directly under "Rules\Translation tables",
        /// or on the node whose Name equals the field currently in functionControl. Any other node
        /// has its edit cancelled.
        /// </summary>
        private void menuTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            string[] parent = e.Node.FullPath.Split('\\');

            //the translation tables
            if (e.Node.FullPath.StartsWith("Rules\\Translation tables") && parent.Length==3)
                return;

            if (e.Node.Name != this.functionControl.CurrentField.Name)
            {
                e.CancelEdit = true;
            }

        }
        private void lstArchiveDocumentTypes_SizeChanged(object sender, EventArgs e)
        {
            this.fitsize(this.lstArchiveDocumentTypes, this.btn_ArchiveDocTypeAdd);
        }
        private void lstParseCultureList_SizeChanged(object sender, EventArgs e)
        {
            this.fitsize(this.lstParseCultureList, this.btn_ParseCultureAdd);
        }
        private void txtDescription_SizeChanged(object sender, EventArgs e)
        {
            this.fitsize(this.txtDescription, this.lblModification);
        }
        /// <summary>
        /// Stretches the control down to 6 pixels above the limit control, with a floor of 20. Top
        /// 100 and limit 300 give a height of 194. Limit 110 would give 4, which is raised to 20.
        /// </summary>
        private void fitsize(Control sizedControl, Control limitControl)
        {
            int oben=sizedControl.Location.Y;
            int listheight = limitControl.Location.Y - oben - 6; //The s6 is the (standard)distance

            if (listheight<20) //Min size
                listheight=20;
            
            sizedControl.Size = new Size(sizedControl.Size.Width, listheight);
        }
        /// <summary>
        /// If the searchtext is empty, you can delete the "error" colored nodes.
        /// They will be only colored when you select a node.
        /// </summary>
        private void tb_searchtree_TextChanged(object sender, EventArgs e)
        {
            // Clearing the search box runs a search with a one-character string. searchintree
            // resets every node's Tag as it walks, which removes the "found" highlights before the
            // repaint.
            if (this.tb_searchtree.Text.Length == 0)
            {
                this.searchintree(this.menuTree.Nodes, char.ConvertFromUtf32(3));
                this.menuTree.Invalidate();

            }
        }

        /// <summary>
        /// Avoid the Panel.OK sound of the OS
        /// </summary>
        private void tb_searchtree_PreviewKeyDown(Object sender, PreviewKeyDownEventArgs e)
        {
            // Marking Return as an input key lets it reach tb_searchtree_KeyDown as an ordinary
            // key, where it runs the search.
            if (e.KeyCode == Keys.Return)
            {
                e.IsInputKey = true;
            }
        }
        private void tb_searchtree_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (char)Keys.Return)
            {
                this.btn_searchtree_Click(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selected nodes are filled with the highlight colour when the tree has focus, and with
        /// GradientActiveCaption when it does not. Other nodes are drawn black, on a green fill
        /// when searchintree tagged them "found". The handler also stores the chosen colour in each
        /// node's ForeColor.
        /// </summary>
        private void MenuTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if ((e.Node.IsSelected))
            {
                
                if (this.menuTree.Focused)
                {
                    e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Highlight,e.Node.Bounds);
                    e.Node.ForeColor = new Pen(System.Drawing.SystemBrushes.HighlightText).Color;
                }
                else
                {
                    e.Graphics.FillRectangle(System.Drawing.SystemBrushes.GradientActiveCaption, e.Node.Bounds);
                    e.Node.ForeColor = System.Drawing.Color.Black;
                }
                TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.TreeView.Font, e.Node.Bounds, e.Node.ForeColor);
            }
            else
            {
                e.Node.ForeColor = System.Drawing.Color.Black;

                if ((e.Node.Tag != null) && ((string)(e.Node.Tag) == "found"))
                {
                    if (this.menuTree.Focused)
                    {
                        e.Graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.GreenYellow), e.Node.Bounds);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.PaleGreen), e.Node.Bounds);
                    }
                }
                TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.TreeView.Font, e.Node.Bounds, e.Node.ForeColor);
            }
        }
        #endregion
        #region open Dialog
        /// <summary>
        /// Opens the dialog on the project's first output channel. After OK, it saves again every
        /// hot-folder instance whose name equals the project name and whose connector GUID is the
        /// feedback GUID. The name compared is the one after checkAndCollectData, which may have
        /// renamed the project.
        /// </summary>
        public static DialogResult CreateAndOpen(Project project)
        {
            SettingsDialog dlg = new SettingsDialog(project.OutputChannels[0]);
            DialogResult result = dlg.ShowDialog();

            if (result == DialogResult.OK)
            {
                IHotFolderConfigurationService cs;
                foreach (InstanceInfo info in BobApplicationBase.GetHotSpotConnectorInstances(out cs) )
                {
                    if (info.Config.InstanceName == project.Descriptor.Name && info.Config.ConnectorGuid == new Guid(BaseApplicationStrategy.GuidFeedback))
                    {
                        cs.SaveInstance(info.Config);

                    }
                }

            }

            return result;
        }

        #endregion

        /// <summary>
        /// Changing the OCR set asks to save at once. OK runs the same path as the OK button.
        /// Cancel keeps the new selection in the combo, where the next OK or Apply stores it.
        /// </summary>
        private void SettingsDialog_SelectionChanged(object sender, System.EventArgs e)
        {
            if(MessageBox.Show("You have to save the application settings for the change of the \"OCR character set\" to take effect.\nClick on \"Ok\" will save the application settings and close the settings dialog.", "OCR Character Set",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                this.btnOk_Click(this, null);
            }
        }

        /// <summary>
        /// Only these seven keys get a control. A script key gets null when its script was missing.
        /// </summary>
        private void connectControlsToMenuTree()
        {
            menuTreeConfiguration["General"] = this.tabPage7;
            menuTreeConfiguration["Validation"] = this.tabPage_Validation;
            menuTreeConfiguration["Scripting\\Data Extraction"] = this.sccDataExtraction;
            menuTreeConfiguration["Scripting\\Validation (Document Closing)"] = this.sccValidationPoolClosing;
            menuTreeConfiguration["Scripting\\Validation (Document Loaded)"] = this.sccValidationPoolLoaded;
            menuTreeConfiguration["Scripting\\Validation (Field Changed)"] = this.sccValidationFieldChanged;
            menuTreeConfiguration["Scripting\\Validation (Field Deactivated)"] = this.sccValidationFieldDeactivated;
        }
        
        /// <summary>
        /// Cancels validation, keeping focus in the box, for names over 20 characters. It also
        /// cancels when another in-use project descriptor with a different Id already has exactly
        /// this name; the comparison is case-sensitive.
        /// </summary>
        void txtName_Validating(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            // Name can't exceed 20 characters
            if (this.txtName.Text.Length>20)
            {
                MessageBox.Show("Application name must not extend 20 characters.","Applicaton Name",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                e.Cancel = true;
                return;
            }

            //Applicationname may not be used already
            foreach (ProjectDescriptor desc in ProjectManager.Instance.ProjectDescriptors)
            {
                if (desc.IsInUse && desc.Id != this.project.Descriptor.Id && desc.Name == this.txtName.Text)
                {
                    MessageBox.Show("Application name already exist. You must use a diffrent one.","Applicaton Name",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                    e.Cancel = true;
                    return;
                }
            }                
            }

        private void FillSeparatorBarcodeCombobox()
        {
            foreach (SeparatorBarcodeType barcodeType in SeparatorBarcodeType.GetAll())
            {
                this.cbSeparatorBarCode.Items.Add(barcodeType.DisplayName);
            }
        }


        /// <summary>
        /// Checks a new field name in three steps and stops at the first failure. The key tblName +
        /// fldName must not resolve to an existing channel field (getChannelField also caches the
        /// lookup). The name must match ^[a-zA-Z0-9_]+$, so "Qty_2" passes and "Qty 2" fails. It
        /// must not start with "__". The result is false only when the box that was shown returned
        /// OK.
        /// </summary>
        private bool checkFieldName(string tblName, string fldName)
        {
            bool retVal = true;

            FieldValidatingEventArgs e = new FieldValidatingEventArgs(false);
            if (getChannelField(tblName + fldName) != null)
            {
                if (MessageBox.Show("Field name already exist! Try another one.", "Field Name Validation", MessageBoxButtons.OK, MessageBoxIcon.Stop) == DialogResult.OK)
                {
                    retVal = false;
                }
            }
            else
            {
                Regex r1 = new Regex("^[a-zA-Z0-9_]+$");
                if (!r1.Match(fldName).Success)
                {
                    if (MessageBox.Show("Field name must only contain alphanumerical and underscore characters!", "Field Name Validation", MessageBoxButtons.OK, MessageBoxIcon.Stop) == DialogResult.OK)
                    {
                        retVal = false;
                    }
                }
                else
                {
                    if (fldName.StartsWith("__"))
                    {
                        if (MessageBox.Show("Field name must not start with a double underscore. For internal use only!", "Field Name Validation", MessageBoxButtons.OK, MessageBoxIcon.Stop) == DialogResult.OK)
                        {
                            retVal = false;
                        }

                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// F2 starts editing the selected node only while label editing is on.
        /// menuTree_NodeMouseClick turns it on for field, column and translation-table nodes.
        /// </summary>
        void menuTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && this.menuTree.LabelEdit)
            {
                this.menuTree.SelectedNode.BeginEdit();

            }

        }

        /// <summary>
        /// Ends a label edit. With a field open in functionControl it renames that field: tree
        /// nodes, fieldpath and rulepath keys, rule attachments and the cached channel entries.
        /// With no field open, the node is a translation table and only that table is renamed.
        /// </summary>
        void menuTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label == null)
            {
                return; //Stops the editing, when no text has changed
            }
            if (e.Label.Length == 0)
            {
                e.Node.Text = e.Node.Name; //painting it back
                e.CancelEdit = true;
                e.Node.EndEdit(true);
                return;
            }

            // A field is open, so this is a field or column rename. parent stays empty for
            // top-level fields, making every lookup key the bare field name.
            if (this.functionControl.CurrentField != null)
            {
                OutputField field = this.functionControl.CurrentField;
                string parent = "";
                if (field.Parent != null)
                {
                    parent = field.Parent.Name;
                }
                
                if (checkFieldName(parent, e.Label))
                {
                    //store the new value
                    String oldname = field.Name;
                    String newname = e.Label;
                    // The old node is found through its fieldpath key. For a column "Qty" of
                    // "Items", that key is "ItemsQty".
                    TreeNode oldnode = GetMenuTreeNode(this.fieldpath[parent + oldname]);
                    int ni = oldnode.Index;

                    //renaming the field in the sitemap
                    TreeNode newnode = oldnode.Parent.Nodes.Add(e.Label, e.Label);
                    //storing the parent for a possible error
                    TreeNode parentnode = oldnode.Parent;
                    //copy the children in the new node
                    foreach (TreeNode child in oldnode.Nodes)
                    {   
                        newnode.Nodes.Add((TreeNode)child.Clone());
                    }
                    this.FieldNameChanged = true;
                    oldnode.Remove();
                    newnode.Remove();
                    parentnode.Nodes.Insert(ni, newnode);
                    
                    //renaming the field in the datasource and the outputchannel
                    channel.CleanUpOutputFieldsCache(field);
                    field.Name = e.Label; //renames also the field in the NormFieldList
                    // If the edit began from the field's "Data" child, that child of the new node
                    // is selected so the same view stays open.
                    if (treenode.Text == "Data")
                    {
                        this.menuTree.SelectedNode = newnode.Nodes["Data"];
                    }
                    else
                    {
                        this.menuTree.SelectedNode = newnode;
                    }
                    this.FieldNameChanged = false;
                    this.treenode = this.menuTree.SelectedNode;

                    this.fieldpath.Remove(parent + oldname);
                    // For a group, every subfield key moves from oldname+sub to newname+sub,
                    // pointing at newname's Elements child. Each rule listing the subfield has its
                    // attached-field node swapped in the rule's tree paths. Label editing is off
                    // during this loop.
                    var group = field as OutputGroup;
                    if (group != null)
                    {
                        this.menuTree.LabelEdit = false;
                        foreach (OutputField subfield in group.Fields)
                        {
                            this.fieldpath.Remove(oldname + subfield.Name);

                            if (this.fieldpath.ContainsKey(newname + subfield.Name))
                            {
                                this.fieldpath[newname + subfield.Name] = newnode.FullPath + @"\Elements\" + subfield.Name;
                            }
                            else
                            {
                                this.fieldpath.Add(newname + subfield.Name, newnode.FullPath + @"\Elements\" + subfield.Name);
                            }

                            foreach (NormField nf in NormFields.GetStepListByFieldname(oldname + subfield.Name))
                            {
                                nf.Remove(oldname + subfield.Name);
                                nf.Add(newname + subfield.Name);
                                foreach (string key in this.rulepath[nf.Description])
                                {
                                    TreeNode tnode = this.GetMenuTreeNode(key);
                                    TreeNode kind = tnode.Nodes[oldname + subfield.Name];
                                    tnode.Nodes.Remove(kind);
                                    tnode.Nodes.Add(newname + subfield.Name, newname + subfield.Name);
                                }

                            }
                        }
                        this.menuTree.LabelEdit = true;
                    }

                    if (this.fieldpath.ContainsKey(e.Label))
                    {
                        this.fieldpath[parent + newname] = newnode.FullPath;
                    }
                    else
                    {
                        this.fieldpath.Add(parent + newname, newnode.FullPath);
                    }
                    // Moves each rule attachment from the old key to the new one, and repaints the
                    // field node under the rule. The tree path is rebuilt from StepName: "X_Cust"
                    // gives action point "X" and "Rules\<TranslateHeader(X)>\Custom
                    // Rules\<description>". "_Conf" selects Confirmation Rules, and any other step
                    // selects Predefined Rules.
                    foreach (NormField nf in NormFields.GetStepListByFieldname(parent + oldname))
                    {
                        nf.Remove(parent + oldname);
                        nf.Add(parent + newname);

                        string path = @"Rules\";
                        string actionPoint = nf.StepName.Replace("_Cust", "");
                        actionPoint = actionPoint.Replace("_Conf", "");
                        path += NormFields.TranslateHeader(actionPoint);
                        if (nf.StepName.EndsWith("_Conf"))
                            path += @"\Confirmation Rules\";
                        else
                            if (nf.StepName.EndsWith("_Cust"))
                                path += @"\Custom Rules\";
                            else
                                path += @"\Predefined Rules\";
                        path += nf.Description;

                        TreeNode tnode = this.GetMenuTreeNode(path);
                        if (tnode.Nodes.ContainsKey(parent + oldname))
                        {
                            tnode.Nodes.RemoveByKey(parent + oldname);
                        }
                        tnode = tnode.Nodes.Add(parent + newname, parent + newname);
                        // rulepath gains the new key with the rule node's path, and the old key is
                        // dropped once the rule has been handled.
                        if (!this.rulepath.ContainsKey(parent + newname))
                        {
                            this.rulepath.Add(parent + newname, new List<string>());
                        }
                        this.rulepath[parent + newname].Add(tnode.FullPath);

                        this.rulepath.Remove(parent + oldname);
                    }

                    // A subfield of a function is renamed inside its parent function. A top-level
                    // function renames itself, with the recognition folder passed in. In both
                    // cases the channelfields cache is then rekeyed to the new name.
                    BobFunction bf = (this.functionControl.CurrentField.Parent as BobFunction);
                    if (bf != null)
                    {
                        bf.RenameSubfield(oldname, newname);
                        renameChannelFields(oldname, newname, parent);
                    }
                    else
                    {
                        bf = field as BobFunction;
                        if (bf != null)
                        {
                            bf.RenameFieldName(oldname, newname, RecognitionBaseDir);
                            renameChannelFields(oldname, newname,"");
                        }
                    }

                    //sichern des Neuen Wertes
                    e.Node.EndEdit(false); //aendert den Text im Treeview. Nicht ganz klar. Aber macht es.
                    treenode = e.Node;
                    this.menuTree.Focus();

                }
                else
                {
                    // The name failed checkFieldName, so the old text is restored and editing
                    // restarts on the same node for another try.
                    menuTree.SelectedNode.Text = menuTree.SelectedNode.Name; //painting it back
                    menuTree.SelectedNode.BeginEdit();

                }
            }
            else //translation tables
            {
                // A translation table is renamed only when no table has the new name yet. The node
                // is then replaced by one whose key and text are the new name.
                string oldNode = e.Node.Name;
                string newNode = e.Label;
                if (renameTranslationTable(oldNode, newNode))
                {
                    TreeNode parentNode = e.Node.Parent;
                    parentNode.Nodes.Remove(e.Node);
                    parentNode.Nodes.Add(newNode, newNode);
                }
                else
                {
                    MessageBox.Show("Translation table name already exist", "Translation Table", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    e.Node.Text = e.Node.Name; //painting it back
                    e.CancelEdit = true;
                    e.Node.EndEdit(true);
                }
            }
        }

        /**
         * show and hide right context menurts
         */
        private void menuTree_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            this.treenode = e.Node;
            string[] fullpath = this.treenode.FullPath.Split('\\');
            if ((fullpath[0] == "Fields" && fullpath.Length == 2) ||
                (fullpath[0] == "Fields" && fullpath.Length == 4 && fullpath[2] == "Elements") ||
                (treenode.FullPath.StartsWith(@"Rules\Translation tables") && fullpath.Length == 3))
            {
                this.menuTree.LabelEdit = true;
            }
            else
            {
                this.menuTree.LabelEdit = false;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                foreach (var t in contextMenuStrip1.Items)
                {
                    ((ToolStripItem)t).Visible = false;
                }
                if (this.treenode.FullPath.StartsWith(@"Fields"))
                {
                    if (this.channel.Strategy is BobDocument)
                    {
                        if (fullpath.Length == 1)
                        {
                            // From index 14 on, an item is shown only when its Name is in
                            // legalFunctions, or always when legalFunctions is null. This applies
                            // only on the bare "Fields" node.
                            for (int i = 14; i < this.contextMenuStrip1.Items.Count; ++i)
                            {
                                contextMenuStrip1.Items[i].Visible = legalFunctions == null || legalFunctions.Contains(contextMenuStrip1.Items[i].Name);
                            }
                        }
                        // Index 2 removes a field, 10 adds a column on an Elements node, and 11
                        // removes a column below it. Items 0 and 1 are never made visible here.
                        if (fullpath.Length == 2)
                            contextMenuStrip1.Items[2].Visible = true;
                        if (fullpath.Length == 3 && fullpath[2] == "Elements")
                            contextMenuStrip1.Items[10].Visible = true;
                        if (fullpath.Length == 4 && fullpath[2] == "Elements")
                            contextMenuStrip1.Items[11].Visible = true;
                    }
                    this.menuTree.SelectedNode = e.Node;
                }
                else
                    if (treenode.FullPath.StartsWith(@"Rules\Translation tables"))
                    {
                        // Index 12 (add table) appears on the Translation tables node and the
                        // nodes under it. Index 13 (delete table) appears only on a table node.
                        if (fullpath.Length >= 2)
                            contextMenuStrip1.Items[12].Visible = true;
                        if (fullpath.Length == 3)
                            contextMenuStrip1.Items[13].Visible = true;
                    }
                    else
                    {
                        // Only Custom and Confirmation rule branches can be edited. Depth 3, such
                        // as "Rules\Display\Custom Rules", shows index 3 (add rule). Depth 4, a
                        // rule, shows 4 (attach field) and 9 (remove rule). Depth 5, a field under
                        // a rule, shows 8 (detach).
                        if (treenode.FullPath.StartsWith(@"Rules") && fullpath.Length > 2 && fullpath[2]!="Predefined Rules")
                        {
                            if (fullpath.Length == 3)
                                contextMenuStrip1.Items[3].Visible = true;
                            if (fullpath.Length == 4)
                            {
                                contextMenuStrip1.Items[4].Visible = true;
                                contextMenuStrip1.Items[9].Visible = true;
                            }
                            if (fullpath.Length == 5)
                                contextMenuStrip1.Items[8].Visible = true;
                            this.menuTree.SelectedNode = e.Node;
                        }
                    }
                // Export and import apply to all rule kinds. The Rules root shows index 6 (export
                // rules) and 7 (import), depths 2 and 3 show 6, and a single rule at depth 4 shows
                // 5 (export rule).
                if (treenode.FullPath.StartsWith(@"Rules"))
                {
                    if (fullpath.Length == 1)
                    {
                        contextMenuStrip1.Items[6].Visible = true;
                        contextMenuStrip1.Items[7].Visible = true;
                    }
                    if (fullpath.Length>1 && fullpath.Length < 4)
                    {
                        contextMenuStrip1.Items[6].Visible = true;
                    }
                    if (fullpath.Length == 4)
                        contextMenuStrip1.Items[5].Visible = true;
                }
            }
        }

        /// <summary>
        /// Jumps between linked nodes. From Rules\AP\Kind\Rule\Field, it goes to that field's node
        /// through fieldpath. From a rule shown under a field, such as
        /// Fields\F\Rules\Display\Custom Rules\R, it goes to the first rulepath entry of R whose
        /// text contains the kind segment ("Custom Rules"). The match is a substring match. Other
        /// nodes are simply selected.
        /// </summary>
        void menuTree_NodeMouseDoubleClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            string[] path = e.Node.FullPath.Split('\\');
            if (path.Length == 0) return;
            if (path[0] == "Rules")
            {
                if (path.Length > 4 && this.fieldpath.ContainsKey(path[4]))
                {
                    MenuTreeNodeSelect(this.fieldpath[path[4]]);
                }
                else
                {
                    this.menuTree.SelectedNode = e.Node;

                }
                return;
            }
            if (path[0] == "Fields")
            {
                if (this.rulepath.ContainsKey(path[path.Length - 1]))
                {
                    foreach (string s in this.rulepath[path[path.Length - 1]])
                    {
                        if (s.Contains(path[path.Length - 2]))
                        {
                            MenuTreeNodeSelect(s);
                            return;
                        }

                    }
                }
                else
                {
                    this.menuTree.SelectedNode = e.Node;

                }
            }

        }
        /// <summary>
        /// Puts the control for the selected node into the right panel. First it stores the pending
        /// edits of the open field. It then walks up the path until a menuTreeConfiguration key
        /// matches: "Rules\Display\Custom Rules\R" stops at "Rules\Display\Custom Rules". An exact
        /// key shows its control. Otherwise the choice falls to the extra controls, a field editor,
        /// a translation table editor or the rule grid.
        /// </summary>
        private void menuTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (FieldNameChanged)
            {
                return;
            }
            this.functionControl.StorePropertiesToField(null);
            string path = e.Node.FullPath;

            string name = e.Node.Text;

            this.splitContainer2.Panel2.Controls.Clear();

            while (!this.menuTreeConfiguration.ContainsKey(path))
            {
                path = Path.GetDirectoryName(path);
            }
            string[] nodes = e.Node.FullPath.Split('\\');

            if (this.menuTreeConfiguration.ContainsKey(e.Node.FullPath))
            {
                this.splitContainer2.Panel2.Controls.Add(this.menuTreeConfiguration[e.Node.FullPath]);
            }
            else
            {
                string fullpath = e.Node.FullPath.Replace(path + "\\", "");
                bool additionalcontrol = false;
                // Every extra-control key that the selected path ends with adds its control. A
                // date-method control also gets the practice of the field named by the
                // second-to-last path segment.
                foreach (var key in additionalMenuOnField)
                {
                    if (e.Node.FullPath.EndsWith(key.Key))
                    {
                        additionalcontrol = true;
                        Control c = additionalMenuOnField[key.Key];
                        if (c != null)
                            this.splitContainer2.Panel2.Controls.Add(c);
                        if (c is InvoiceDateMethodSettingsControl)
                        {
                            OutputField of = getChannelField(nodes[nodes.Length - 2]);
                            ((InvoiceDateMethodSettingsControl)c).Practice = of.AutomationProperties.Practice;
                        }
                    }
                }
                if (!additionalcontrol && path == "Fields")
                {
                    showFieldsControl(nodes);
                }
                else
                    if (!additionalcontrol && path.StartsWith(@"Rules\Translation tables"))
                    {
                        // A table editor is created on first selection for tables added since the
                        // constructor. A new DBTransformControl wraps it on every selection.
                        if (nodes.Length >= 3)
                        {
                            if (!this.wtclist.ContainsKey(nodes[2]))
                            {
                                WordTranslationControl wtc = new WordTranslationControl(NormFields);
                                wtc.loadTranslationList(nodes[2]);
                                this.wtclist.Add(nodes[2], wtc);
                            }
                            DBTransformControl dbtControl = new DBTransformControl(this.NormFields, nodes[2], this.wtclist[nodes[2]]);
                            this.splitContainer2.Panel2.Controls.Add(dbtControl);
                            dbtControl.Dock = DockStyle.Fill;

                        }
                    }
                    else
                        if (!additionalcontrol && path.StartsWith("Rules"))
                        {

                            // Any node at depth 4 or more under an action point shows the grid for
                            // the rule named by the fourth segment, including a field attached
                            // below that rule.
                            if (nodes.Length > 3)
                            {
                                NormField nif = this.NormFields.GetNormFieldByDescription(nodes[3]);
                                this.fieldSequence.FillGrid(nif);
                                this.splitContainer2.Panel2.Controls.Add(this.fieldSequence);
                                this.fieldSequence.Dock = DockStyle.Fill;
                            }
                        }
            }
        }
        /// <summary>
        /// Returns null for a missing script so the matching tree key has no control.
        /// RequestToCompile starts false, so a freshly loaded script is not reported as modified by
        /// CheckCompileRequestsOfAllScripts.
        /// </summary>
        private ScriptingControl GetScritpControl(Script script, string name)
        {
            if (script == null)
            {
                return null;
            }
            ScriptingControl result = new ScriptingControl();
            result.ScriptHost = new ScriptHost(script, name);
            result.Margin = new Padding(3, 3, 3, 20);
            result.Dock = DockStyle.Fill;
            result.RequestToCompile = false;
            return result;
        }
        public OutputChannel Channel
        {
            get
            {
                return this.channel;
            }
        }

        /// <summary>
        /// Looks a field up through the channel indexer once per key and caches the result, so a
        /// name with no field stays cached as null.
        /// </summary>
        private OutputField getChannelField(string fieldname)
        {
            if (!this.channelfields.ContainsKey(fieldname))
            {
                this.channelfields.Add(fieldname, this.channel[fieldname]);
            }
            return this.channelfields[fieldname];
        }

        /// <summary>
        /// Only acts when the old key was cached. It then looks the field up again under the new
        /// key (tablename + newname), after the field was renamed, and replaces the old cache entry
        /// with it.
        /// </summary>
        private void renameChannelFields(string oldname, string newname, string tablename)
        {
            if (this.channelfields.ContainsKey(tablename + oldname))
            {
                OutputField of = this.channel[tablename + newname];
                channelfields.Remove(tablename + oldname);
                if (this.channelfields.ContainsKey(tablename + newname))
                {
                    channelfields[tablename + newname] = of;
                }
                else
                {
                    channelfields.Add(tablename + newname, of);
                }
            }
        }

        public TreeView MenuTree {
            get {
                return this.menuTree;
            }
        }

        public OutputField CurrentField {
            get {return this.functionControl.CurrentField;}
        }

        /// <summary>
        /// Removes the handlers wired in code, above all the static SystemEvents subscription,
        /// which would otherwise keep a reference to the closed form.
        /// </summary>
        private void InvoicePropertiesDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            this.FormClosing -= new FormClosingEventHandler(InvoicePropertiesDialog_FormClosing);
            this.txtName.Validating -= new System.ComponentModel.CancelEventHandler(this.txtName_Validating);
            this.menuTree.NodeMouseClick -= new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.menuTree_NodeMouseClick);
            this.menuTree.NodeMouseDoubleClick -= new TreeNodeMouseClickEventHandler(this.menuTree_NodeMouseDoubleClick);
            this.menuTree.KeyDown -= new KeyEventHandler(this.menuTree_KeyDown);
            this.menuTree.AfterLabelEdit -= new NodeLabelEditEventHandler(this.menuTree_AfterLabelEdit);
            foreach (var t in contextMenuStrip1.Items)
            {
                ((ToolStripMenuItem)t).Click -= new EventHandler(addNewBobFunction_Click);
            }

        }

        void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            if (e.Category == UserPreferenceCategory.Window)
            {
                this.Font = System.Drawing.SystemFonts.IconTitleFont;
            }
        }

        /// <summary>
        /// Throws when no display culture is selected. checkAndCollectData tests SelectedIndex
        /// before using it.
        /// </summary>
        public string DisplayCulture
        {
            get
            {
                return ((CountryDisplayItem)this.cmbDisplayCulture.SelectedItem).CountryCulture;
            }
        }

        /// <summary>
        /// Joins the culture codes with single spaces in list order, so ["de-DE", "en-US"] gives
        /// "de-DE en-US". The Math.Max guard returns "" for an empty list instead of failing.
        /// </summary>
        public string ParseCultureList
        {
            get
            {
                string cultureList = "";
                foreach (CountryDisplayItem item in this.lstParseCultureList.Items)
                {
                    cultureList += item.CountryCulture + " ";
                }
                return cultureList.Substring(0, Math.Max(0, cultureList.Length - 1));
            }
        }

        /// <summary>
        /// Closes only after checkAndCollectData succeeds and everything is saved; a failed check
        /// leaves the dialog open on the page it selected. Visible is cleared before Close.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (checkAndCollectData())
            {
                ProjectManager.Instance.Save();

                System.GC.Collect();
                this.DialogResult = DialogResult.OK;

                this.Visible = false;
                this.Close();
            }
        }

        /// <summary>
        /// Saves like OK but keeps the dialog open. The form is disabled under a wait cursor, and
        /// DoEvents lets it repaint before the long check and again after it is restored.
        /// </summary>
        private void btn_Apply_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.UseWaitCursor = true;
            this.UseWaitCursor = true;
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.Enabled = false;
            System.Windows.Forms.Application.DoEvents();
            bool savedata = checkAndCollectData();


            if (savedata)
            {
                ProjectManager.Instance.Save();
                project.Save();
            }
            this.Enabled=true;
            System.Windows.Forms.Application.UseWaitCursor = false;
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.UseWaitCursor = false;
            System.Windows.Forms.Application.DoEvents();
        }
        
        /// <summary>
        /// Validates and copies the form into the strategy, project and channel, returning false at
        /// the first check that fails. Values written before a failing check stay written, for
        /// example the flags and cultures when a script check fails. The function check casts every
        /// output field to BobFunction. When one throws, its node under Fields is selected and the
        /// exception message shown.
        /// </summary>
        private bool checkAndCollectData()
        {
            this.channel.CleanUpOutputFieldsCache();
            int idxPosAndAndPlus = 0;
            if (this.bobStrategy != null)
            {
                OutputField fieldcheck = null;
                try
                {
                    foreach (OutputField a in this.channel.OutputFields)
                    {
                        fieldcheck = a;
                        ((BobFunction) a).CheckFunction();
                        ((BobFunction) a).BobFunctionParams.CheckParameters();
                    }
                }
                catch (Exception ex)
                {
                    this.MenuTreeNodeSelect("Fields\\" + fieldcheck.Name);
                    Helper.ShowWarning("Business Center Capture",ex.Message);
                    return false;
                }
            }
            this.functionControl.StorePropertiesToField(null);
            channel.Strategy.AllowTrainingForUsers = false;
            channel.Strategy.AllowRejectForUsers = this.cbRejectForUsers.Checked;
            this.bobAppStrategy.ShowImagesAfterStop = this.cbShowAllPages.Checked;
            // The protocol flags start from SystemDefault (0), and each checked Tls entry is ORed
            // in. Checking only Tls12 stores 0 | 3072 = 3072.
            bobAppStrategy.SecurityProtocolType = SecurityProtocolType.SystemDefault;
            foreach (var item in lb_protokolltype.CheckedItems)
            {
                bobAppStrategy.SecurityProtocolType = bobAppStrategy.SecurityProtocolType | (SecurityProtocolType)item;
            }

            if (this.cmbDisplayCulture.SelectedIndex == -1)
            {
                MenuTreeNodeSelect("Validation");
                MessageBox.Show("You have to set a valid display culture",Bob.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.cmbDisplayCulture.Focus();
                return false;
            }
            // For pl-PL, sv-SE and hu-HU the display culture must be second in the parse list; for
            // every other culture it must be first. With display pl-PL, ["en-US", "pl-PL"] passes,
            // while ["pl-PL"] fails because the list has only one entry.
            if (this.DisplayCulture=="pl-PL" || this.DisplayCulture=="sv-SE" || this.DisplayCulture=="hu-HU")
            {
                idxPosAndAndPlus = 1;
            }
            if (this.lstParseCultureList.Items.Count <= idxPosAndAndPlus || this.DisplayCulture != ((CountryDisplayItem)this.lstParseCultureList.Items[idxPosAndAndPlus]).CountryCulture)
            {
                MenuTreeNodeSelect("Validation");
                this.lstParseCultureList.Focus();
                // Yes moves the display culture to the required position, or inserts it there if
                // it is missing, capped at the list length. No keeps the list as it is. Cancel, or
                // closing the box, aborts the save.
                switch (MessageBox.Show(Bob.Properties.Resources.CultureListInvalid,Bob.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation))
                {
                    case DialogResult.Yes:
                        int i = 0;
                        for (; i < this.lstParseCultureList.Items.Count; i++)
                        {
                            if (this.DisplayCulture == ((CountryDisplayItem)this.lstParseCultureList.Items[i]).CountryCulture)
                            {
                                CountryDisplayItem cdi = (CountryDisplayItem)this.lstParseCultureList.Items[i];
                                lstParseCultureList.Items.RemoveAt(i);
                                lstParseCultureList.Items.Insert(Math.Min(idxPosAndAndPlus, lstParseCultureList.Items.Count), cdi);
                                break;
                            }
                        }
                        if (i == this.lstParseCultureList.Items.Count)
                        {
                            CountryDisplayItem cdi = new CountryDisplayItem(new System.Globalization.CultureInfo(this.DisplayCulture).EnglishName, this.DisplayCulture);
                            lstParseCultureList.Items.Insert(Math.Min(idxPosAndAndPlus, lstParseCultureList.Items.Count), cdi);
                        }
                        break;
                    case DialogResult.No:
                        break;
                    default:
                        return false;
                }
            }
            channel.Strategy.DisplayCulture = this.DisplayCulture;
            channel.Strategy.Country.Windows = this.DisplayCulture;

            // The culture string is rebuilt from the list entries, each followed by a space, and
            // the last space is then cut off.
            channel.Strategy.Cultures = "";
            foreach (CountryDisplayItem cdi in this.lstParseCultureList.Items)
            {
                channel.Strategy.Cultures += cdi.CountryCulture + " ";
            }

            channel.Strategy.Cultures = channel.Strategy.Cultures.Substring(0, channel.Strategy.Cultures.Length - 1);

            project.Descriptor.Name=this.txtName.Text;
            project.Descriptor.Description=this.txtDescription.Text;
            // Records the current user, date, time and machine as the modification note on every
            // successful collect.
            project.Descriptor.Modification = string.Format("Modified by {0} at {1} {2} on {3}.", Environment.UserName, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString(), Environment.MachineName);

            // Check if there a script errors in the scripts
            string s = CheckCompileErrorsOfAllScripts();
            if (s != null)
            {
                MenuTreeNodeSelect("Scripting\\" + s);
                MessageBox.Show("The Script " + s + " has a compile error.\nPlease fix it first.", Bob.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            // Check if there a modification not compiled in the scripts
            s = CheckCompileRequestsOfAllScripts();
            if (s != null)
            {
                MenuTreeNodeSelect("Scripting\\" + s);
                MessageBox.Show("There are modifications at the Script " + s + ".\nPlease compile it.", Bob.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (cmbOCRClassi.SelectedIndex == -1)
            {
                MenuTreeNodeSelect("General");
                MessageBox.Show("You have to select one OCR character set", Bob.Properties.Resources.InvoiceCaptureCenter, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // The project language is rebuilt from the chosen OCR set's enum name, and the same
            // set is stored on the application.
            BobOcrClassifierType ocrOrg = ((OCRClassificator)cmbOCRClassi.SelectedItem).BobOcrClassifier;
            string lang = ocrOrg.ToString();
            project.Language = new Language(lang, "", "en-GB de-DE");
            bobAppStrategy.BobApplication.BobOcrClassifier = ocrOrg;

            // Saves every translation table that has an editor. NormFields is then serialised into
            // the channel, and the manager held by ProjectManager is refreshed from the
            // application.
            foreach (KeyValuePair<string, WordTranslationControl> kv in this.wtclist)
            {
                kv.Value.saveTable(kv.Key, null);
            }

            this.channel.NormFieldComponents = NormFields.CreateConfigurationXml(); //saving the normfields as xml in the channel

            ProjectManager.Instance.NormFieldManager = ((BobApplicationBase)this.bobAppStrategy).GetNormFieldManager();
                     
            // Writes the five colours back into the project's map and assigns the map to the
            // project again.
            Dictionary<BusinessFieldGroup, Color> cl = project.GroupColors;
            cl[BusinessFieldGroup.Table]=this.colorizeBobGroupsControl1.TableGroupColor;
            cl[BusinessFieldGroup.Standard]=this.colorizeBobGroupsControl1.StandardGroupColor;
            cl[BusinessFieldGroup.SelectedRow] = this.colorizeBobGroupsControl1.SelectedTableRowColor;
            cl[BusinessFieldGroup.SelectedOk] = this.colorizeBobGroupsControl1.SelectedFieldOkColor;
            cl[BusinessFieldGroup.SelectedError] = this.colorizeBobGroupsControl1.SelectedFieldErrorColor;
            project.GroupColors=cl;

            // Archive types are replaced only after an add, edit or remove, using the order of the
            // list box. The hot-spot copy is then updated for the current project.
            if (archDocTypeHasChanged)
            {
                this.baseAppStrategy.ArchiveDocumentTypes.Clear();
                foreach (ArchiveDocumentTypeProxy archDocTypeProxy in lstArchiveDocumentTypes.Items)
                {
                    this.baseAppStrategy.ArchiveDocumentTypes.Add(archDocTypeProxy.ArchiveDocumentType);
                }
                if (this.bobAppStrategy != null)
                {
                    ((BobApplicationBase)this.bobAppStrategy).UpdateArchDocTypeInHotSpot(ProjectManager.Instance.CurrentProject);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the label of the first script with a compile error, checked in a fixed order:
        /// data extraction, field changed, field deactivated, document closing, document loaded.
        /// Returns null when none has an error. The caller builds "Scripting\&lt;label&gt;" from
        /// it, so a label must equal its tree key segment.
        /// </summary>
        private string CheckCompileErrorsOfAllScripts() {
            string retVal = null;
            if ( this.sccDataExtraction.CompileError  )
            {
                retVal = this.sccDataExtraction.ScriptHost.Label;
            }
            else 
                if( this.sccValidationFieldChanged.CompileError  )
                {
                    retVal = this.sccValidationFieldChanged.ScriptHost.Label;
                }
                else
                    if( this.sccValidationFieldDeactivated.CompileError  )
                    {
                        retVal = this.sccValidationFieldDeactivated.ScriptHost.Label;
                    }
                    else
                        if( this.sccValidationPoolClosing.CompileError  )
                        {
                            retVal = this.sccValidationPoolClosing.ScriptHost.Label;
                        }
                        else
                        {
                            if( this.sccValidationPoolLoaded.CompileError)
                            {
                                retVal = this.sccValidationPoolLoaded.ScriptHost.Label;
                            }
                        }
            return retVal;

        }

        /// <summary>
        /// Same order and return value as CheckCompileErrorsOfAllScripts, but for scripts edited
        /// and not yet compiled.
        /// </summary>
        private string CheckCompileRequestsOfAllScripts() {
            string retVal = null;
            if (this.sccDataExtraction.RequestToCompile)
            {
                retVal = this.sccDataExtraction.ScriptHost.Label;
            }
            else 
            if(this.sccValidationFieldChanged.RequestToCompile)
            {
                retVal = this.sccValidationFieldChanged.ScriptHost.Label;
            }
            else
            if(this.sccValidationFieldDeactivated.RequestToCompile)
            {
                retVal = this.sccValidationFieldDeactivated.ScriptHost.Label;
            }
            else
            if(this.sccValidationPoolClosing.RequestToCompile)
            {
                retVal = this.sccValidationPoolClosing.ScriptHost.Label;
            }
            else
            if(this.sccValidationPoolLoaded.RequestToCompile)
            {
                retVal = this.sccValidationPoolLoaded.ScriptHost.Label;
            }
            return retVal;

        }
        /// <summary>
        /// The three number boxes and their labels follow the skip-page check box.
        /// </summary>
        private void ToggleCheckBox_SkipPage()
        {
            if (this.checkBox_SkipPage.Checked)
            {
                this.numericUpDown_MinSkipPageChars1.Enabled = true;
                this.numericUpDown_MinSkipPageChars2.Enabled = true;
                this.numericUpDown_MinAlphaCharsPercent.Enabled = true;
                this.label13.Enabled = true;
                this.label15.Enabled = true;
                this.label16.Enabled = true;

            }
            else
            {
                this.numericUpDown_MinSkipPageChars1.Enabled = false;
                this.numericUpDown_MinSkipPageChars2.Enabled = false;
                this.numericUpDown_MinAlphaCharsPercent.Enabled = false;
                this.label13.Enabled = false;
                this.label15.Enabled = false;
                this.label16.Enabled = false;

            }
        }

        private void checkBox_SkipPage_CheckedChanged(object sender, System.EventArgs e)
        {
            ToggleCheckBox_SkipPage();
        }



        #region treeView
        /// <summary>
        /// Rebuilds the whole tree and the fieldpath and rulepath maps from scratch. It builds, in
        /// order: the skeleton from menuTreeConfiguration, then field nodes from lof each with its
        /// rule subtree, a sort, then the nodes and field links of every rule, and finally the
        /// translation tables. Handlers that change rules or fields call it afterwards and reselect
        /// by path, because every node object is replaced.
        /// </summary>
        public void fillTreeView()
        {
            TreeNode fieldnode = null;
            TreeNode groupnode = null;


            this.fieldpath.Clear();
            this.rulepath.Clear();
            this.menuTree.Nodes.Clear();
            //fill treenode with config paths
            this.menuTree.TreeViewNodeSorter = new NodeSorter();

            
            trace.WriteFinest("foreach treenode");
            foreach (string path in menuTreeConfiguration.Keys)
            {
                string[] nodes = path.Split('\\');
                TreeNodeCollection tnode = this.menuTree.Nodes;
                foreach (string node in nodes)
                {
                    TreeNode tn;
                    if (tnode[node] == null)
                    {
                        tn = tnode.Add(node, node);
                        tnode = tn.Nodes;
                    }
                    else
                    {
                        tn = tnode[node];
                        tnode = tn.Nodes;
                    }
                    // fieldnode and groupnode both end up on the "Fields" node. Plain fields and
                    // predefined groups are therefore added under the same node.
                    if (node == "Fields")
                    {
                        fieldnode = tn;
                    }
                    if (node == "Fields")
                    {
                        groupnode = tn;
                    }
                }
            }
            trace.WriteFinest("Get all outputfields");
            trace.WriteFinest("Sort all outputfields");
            this.lof.Sort(new ofSort());

            // Maps names to fields for linking rules to fields. Top-level fields use their
            // data-source name, and columns use parent name + column name; columns of
            // InvoiceAmountBlock are also added under their bare name. Every field in lof is cast
            // to OutputGroup, and a name repeated across fields makes Add throw.
            Dictionary<string, OutputField> fieldInfo = new Dictionary<string, OutputField>();
            foreach (OutputField field in this.lof)
            {
                fieldInfo.Add(field.DataSourceField.Name, field);
                foreach (OutputField columnField in ((OutputGroup)field).Fields)
                {
                    if (!String.IsNullOrWhiteSpace(columnField.Name))
                    {
                        if (field.Name == "InvoiceAmountBlock")
                        {
                            fieldInfo.Add(columnField.Name, columnField);
                        }
                        fieldInfo.Add(field.Name + columnField.Name, columnField);
                    }
                }
            }

            // Reset field group tree node cache because a new tree is generated
            foreach (KeyValuePair<string, TreeNodeGroup> fieldgroup in predefinedFieldGroups)
            {
                fieldgroup.Value.TreeNode = null;
            }


            trace.WriteFinest("foreach outputfields");
            foreach (OutputField outputField in this.lof)
            {
                TreeNodeGroup tng = getTreeNodeGroup(outputField.Name);

                //if this field is a bobfunction, do
                TreeNode tn = fieldnode;
                // A function gets its own node and a fieldpath entry, plus a rule subtree only
                // when its data-source field is a Bob field. Functions that allow custom subfields
                // get an Elements node with one node per subfield. A subfield whose key is already
                // in fieldpath is removed from the data source and skipped. Nested groups get a
                // second Elements level.
                if (outputField is BobFunction)
                {
                    BobFunction boffunction = outputField as BobFunction;

                    tn = tn.Nodes.Add(boffunction.Name, boffunction.Name);
                    this.fieldpath.Add(outputField.Name, tn.FullPath);

                    if (outputField.DataSourceField.IsBobField)
                    {
                        addDPAR(tn);
                    }
                    AddAdditionalMenuOnTree(outputField.Name, tn, additionalMenuOnField);
                    if (boffunction.CanHaveCustomSubfield)
                    {
                        //add the subfiled label
                        TreeNode stn = tn.Nodes.Add("Elements", "Elements");

                        foreach (OutputField subfield in ((OutputGroup)boffunction).Fields)
                        {
                            if (this.fieldpath.ContainsKey(boffunction.Name + subfield.Name))
                            {
                                ((IEditableDataSource)this.channel.DataSource).RemoveField(subfield.DataSourceField);
                                continue;
                            }

                            tn = stn.Nodes.Add(subfield.Name, subfield.Name);
                            this.fieldpath.Add(boffunction.Name + subfield.Name, tn.FullPath);
                            this.addDPAR(tn);
                            AddAdditionalMenuOnTree(subfield.Name, tn, additionalMenuOnField);

                            var sub2group = subfield as OutputGroup;
                            if (sub2group != null)
                            {
                                TreeNode tntos = tn.Nodes.Add("Elements", "Elements");
                                foreach (OutputField subfield2 in sub2group.Fields)
                                {
                                    TreeNode tnn = tntos.Nodes.Add(subfield2.Name, subfield2.Name);
                                    this.fieldpath.Add(boffunction.Name + subfield.Name + subfield2.Name, tnn.FullPath);
                                    this.addDPAR(tnn);
                                }
                            }
                        }
                    }
                }
                //Add predefined field groups
                else if(tng != null)
                {
                    // The group node is created once per rebuild, or reused when Fields already
                    // has a node with the group's key. A child node named after the group's Name
                    // is added under it. A field whose name is the group's key uses the group node
                    // itself; others are added under that child.
                    if (tng.TreeNode == null)
                    {
                        if (groupnode.Nodes.ContainsKey(tng.Key))
                        {
                            tng.TreeNode = groupnode.Nodes[tng.Key];
                        }
                        else
                        {
                            tng.TreeNode = groupnode.Nodes.Add(tng.Key, tng.Key);
                        }
                        tng.TreeNode.Nodes.Add(tng.Name, tng.Name);
                    }

                    if (tng.Key == outputField.Name)
                    {
                        tn = tng.TreeNode;
                    }
                    else
                    {
                        tn = tng.TreeNode.Nodes[tng.Name];
                        tn = tn.Nodes.Add(outputField.Name, outputField.Name);
                    }
                    this.fieldpath.Add(outputField.Name, tn.FullPath);
                    addDPAR(tn);
                    AddAdditionalMenuOnTree(outputField.Name, tn, additionalMenuOnField);
                }
                else
                {
                    tn = tn.Nodes.Add(outputField.Name, outputField.Name);
                    this.fieldpath.Add(outputField.Name, tn.FullPath);
                    addDPAR(tn);
                    AddAdditionalMenuOnTree(outputField.Name, tn, additionalMenuOnField);
                }
            }

            // Sorting now means field and skeleton nodes are in NodeSorter order before rule nodes
            // are added below.
            this.menuTree.Sort();
            TreeNode nodeRules = GetMenuTreeNode("Rules");

            //foreach APs fill the tree with the NormFields
            trace.WriteFinest("Fill all rules in treenodes");
            // Each action-point node under Rules is turned back into its internal name, and each
            // kind node adds "_Conf", "_Cust" or nothing to fetch that step's rules. The
            // Translation tables node has no children yet at this point, so its inner loop adds
            // nothing.
            foreach (TreeNode actionPoint in nodeRules.Nodes)
            {
                trace.WriteFinest("Treenode" + actionPoint.Text);
                string ap = NormFields.ReTranslateHeader(actionPoint.Text);
                foreach (TreeNode node in actionPoint.Nodes)
                {
                    trace.WriteFinest("Treenode" + node.Text);

                    string ext = "";
                    string nodename = node.Text;
                    switch (nodename)
                    {
                        case "Confirmation Rules": ext = "_Conf";
                            break;
                        case "Custom Rules": ext = "_Cust";
                            break;
                        default:
                            break;
                    }
                    trace.WriteFinest("GetStepListByActionpoint" + ap + ext);
                    List<NormField> lnf = NormFields.GetStepListByActionpoint(ap + ext);
                    trace.WriteFinest("Foreach NormField");
                    foreach (NormField nf in lnf)
                    {
                        TreeNode t2 = node.Nodes.Add(nf.Description, nf.Description);

                        if (!this.rulepath.Keys.Contains(nf.Description))
                        {
                            this.rulepath.Add(nf.Description, new List<string>());
                        }
                        this.rulepath[nf.Description].Add(t2.FullPath);


                        // Attached field names that are not in fieldInfo get no node. Columns of a
                        // UserPlainListFunction are shown as their table's name, added once per
                        // rule.
                        foreach (string columnfieldName in nf.FieldNames)
                        {
                            OutputField columnFieldInfo = null;
                            if (fieldInfo.ContainsKey(columnfieldName))
                            {
                                columnFieldInfo = fieldInfo[columnfieldName];
                            }

                            string nodeName = columnfieldName;
                            if (columnFieldInfo != null)
                            {
                                // Use table name as node name
                                if (columnFieldInfo.Parent != null && columnFieldInfo.Parent.AutomationProperties.PracticeId == "Bob.UserPlainListFunction")
                                {
                                    nodeName = columnFieldInfo.Parent.Name;
                                }

                                if (!t2.Nodes.ContainsKey(nodeName))
                                {
                                    t2.Nodes.Add(nodeName, nodeName);
                                }
                            }
                        }
                    }
                    trace.WriteFinest("Foreach NormField End");
                }
            }


            //add the transformationtabeles
            TreeNode tntt = GetMenuTreeNode(@"Rules\Translation tables");
            // Each table gets a "Used by" node listing the rules that reference it.
            foreach (string tableName in NormFields.TranslationTables.Keys)
            {
                TreeNode tn = tntt.Nodes.Add(tableName, tableName);
                TreeNode usedBy = tn.Nodes.Add("Used by", "Used by");
                foreach (string rule in NormFields.GetRuleListByTranslationTable(tableName))
                {
                    usedBy.Nodes.Add(rule, rule);
                }
            }
        }

        /// <summary>
        /// Returns the first group whose FieldNames contains the name or whose Key equals it, or
        /// null when no group matches.
        /// </summary>
        private TreeNodeGroup getTreeNodeGroup(string fieldname)
        {
            TreeNodeGroup result = null;
            
            foreach (KeyValuePair<string, TreeNodeGroup> fieldgroup in predefinedFieldGroups)
            {
                if (fieldgroup.Value.FieldNames.Contains(fieldname) || fieldgroup.Value.Key == fieldname)
                {
                    result = fieldgroup.Value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// For every extra-control key starting with the field name, adds one child chain under the
        /// field node from the key's backslash segments, skipping segments equal to the node's
        /// text. For field "Amount", the key "Amount\Options" adds one "Options" child.
        /// </summary>
        private void AddAdditionalMenuOnTree(string key, TreeNode tNode, Dictionary<string, Control> dict)
        {
            foreach (string s in findKeyList(key,dict))
            {
                TreeNode tn = tNode;
                foreach (string node in s.Split('\\'))
                {
                    if (node != tNode.Text)
                    {
                        tn = tn.Nodes.Add(node, node);
                    }
                }
            }
        }

        /// <summary>
        /// A plain prefix match, so "Amount" also picks up keys that start with "AmountNet".
        /// </summary>
        private List<string> findKeyList(string key, Dictionary<string, Control> dict) {
            List<string> result = new List<string>();
            foreach (KeyValuePair<string, Control> kvp in dict) {
                if (kvp.Key.StartsWith(key)) {
                    result.Add(kvp.Key);
                }
            }
            return result;
        }


        /// <summary>
        /// Adds the Rules subtree under a field node: three action points (Display, Export,
        /// Normalize), each with Confirmation, Custom and Predefined nodes, giving nine leaves.
        /// addStepTree may place one rule under each leaf.
        /// </summary>
        private void addDPAR(TreeNode tn)
        {
            TreeNode tn2 = tn.Nodes.Add("Rules", "Rules");
            addRuleTree(tn2);
        }
        private void addRuleTree(TreeNode tn)
        {
            TreeNode ntn = tn.Nodes.Add("Display", "Display");
            addAPTree(ntn);
            ntn = tn.Nodes.Add("Export", "Export");
            addAPTree(ntn);
            ntn = tn.Nodes.Add("Normalize", "Normalize");
            addAPTree(ntn);
            
        }
        private void addAPTree(TreeNode tn)
        {

            TreeNode ntn = tn.Nodes.Add("Confirmation Rules", "Confirmation Rules");
            addStepTree(ntn, "_Conf");
            ntn = tn.Nodes.Add("Custom Rules", "Custom Rules");
            addStepTree(ntn, "_Cust");
            ntn = tn.Nodes.Add("Predefined Rules", "Predefined Rules");
            addStepTree(ntn, "");
        }

        /// <summary>
        /// Works out the field key and action point from the leaf's depth.
        /// "Fields\F\Rules\Display\Custom Rules" has 5 segments, giving field "F" and step
        /// "Display". "Fields\F\Elements\S\Rules\Display\Custom Rules" has 7, giving field "FS" and
        /// step "Display". At 8 segments with InvoiceItems third, the field is "InvoiceItems" + the
        /// fifth segment. The step gets the kind suffix before GetNormField looks the rule up.
        /// </summary>
        private void addStepTree(TreeNode tn, string ext)
        {
            string[] tna = tn.FullPath.Split('\\');
            string ap;
            string step;
            if (tna.Length == 7)
            {
                ap = tna[1] + tna[3];
                step = tna[5];
            }
            else
                if (tna.Length == 8 && tna[2] == invoiceitems)
                {
                    ap = tna[2] + tna[tna.Length - 4];
                    step = tna[tna.Length - 2];
                }
                else
                {
                    ap = tna[tna.Length - 4];
                    step = tna[tna.Length - 2];
                }
            NormField nf = NormFields.GetNormField(ap, NormFields.ReTranslateHeader(step + ext));
            if (nf != null)
            {
                tn.Nodes.Add(nf.Description, nf.Description);
            }

        }

        /// <summary>
        /// Expands every node along the path and selects the last one. It throws when a segment is
        /// missing, unlike GetMenuTreeNode, so callers must pass a path that exists after any
        /// rebuild.
        /// </summary>
        public void MenuTreeNodeSelect(string path)
        {
            string[] nodes = path.Split('\\');
            TreeNodeCollection tn = this.menuTree.Nodes;
            TreeNode node = null;
            foreach (string to in nodes)
            {
                node = tn[to];
                node.Expand();
                tn = node.Nodes;
            }
            this.menuTree.SelectedNode = node;

        }
        /// <summary>
        /// Returns the node at the path, or null as soon as one segment is missing.
        /// </summary>
        private TreeNode GetMenuTreeNode(string path)
        {
            string[] nodes = path.Split('\\');
            TreeNodeCollection tn = this.menuTree.Nodes;
            TreeNode node = null;
            foreach (string to in nodes)
            {
                node = tn[to];
                if (node == null)
                {
                    break;

                }
                tn = node.Nodes;
            }
            return node;
        }

        /// <summary>
        /// Picks the field editor or the rule grid from the path depth. By default, a field sits at
        /// index 1, its Rules node at 2, and a rule leaf at 5. Below a function with custom
        /// subfields, or below InvoiceItems or one of the listed groups, positions shift deeper
        /// (3/4/7 or 4/5/8). The field key then carries the table prefix. The node at index 1 must
        /// be a BobFunction.
        /// </summary>
        private void showFieldsControl(string[] nodes)
        {
            Control c = null;
            if (nodes.Length > 1)
            {
                string tablename = "";
                int fieldpos = 1;
                int rulepos = 2;
                int arraypos = 5;
                BobFunction de = (BobFunction)getChannelField(nodes[fieldpos]);
                if (de.CanHaveCustomSubfield)
                {
                    if (nodes.Length > 3)
                    {
                        tablename = de.Name;
                        fieldpos = 3;
                        rulepos = 4;
                        arraypos = 7;
                    }
                }
                else
                {
                    switch (nodes[fieldpos])
                    {
                        case invoiceitems:
                            if (nodes.Length > 3)
                            {
                                tablename = invoiceitems;
                                fieldpos = 4;
                                rulepos = 5;
                                arraypos = 8;
                            }
                            break;
                        case "RemitTo":
                        case "ShipTo":
                        case "InvoiceVendorNumber":
                        case "PONumbers":
                        case "Amounts":
                        case "CompanyCode":
                        {
                            if(nodes.Length>4)
                            {
                                fieldpos = 4;
                                rulepos = 5;
                                arraypos = 8;
                            }
                            break;
                        }
                    }
                }
                // The node is the field itself. For a column, the field's Parent is set to the
                // owning function before the editor is shown.
                if (nodes.Length == fieldpos + 1)
                {
                    this.functionControl.CurrentField = getChannelField(tablename + nodes[fieldpos]);
                    if (this.functionControl.CurrentField != null)
                    {
                        if (tablename.Length > 0)
                        {
                            this.functionControl.CurrentField.Parent=(OutputGroup)de;
                        }
                        c = this.functionControl;
                    }
                }
                else
                    if (nodes.Length == fieldpos + 3 && nodes[0] == "Fields" && nodes[fieldpos] == "Taxes")
                    {
                        
                        this.functionControl.CurrentField = getChannelField(tablename + nodes[fieldpos] + nodes[fieldpos + 2]);
                        c = this.functionControl;
                    }
                    else
                        if (nodes.Length == arraypos + 1 && nodes[rulepos] == "Rules")
                        {

                            NormField nif = NormFields.GetNormFieldByDescription(nodes[arraypos]);
                            this.fieldSequence.FillGrid(nif);
                            this.splitContainer2.Panel2.Controls.Add(this.fieldSequence);
                        }
                        else
                            if (nodes.Length == rulepos + 2 && nodes[rulepos] == "Elements")
                            {
                                this.functionControl.CurrentField = getChannelField(nodes[fieldpos] + nodes[rulepos + 1]);
                                if (this.functionControl.CurrentField != null)
                                {
                                    c = this.functionControl;
                                }
                            }
                if (c != null)
                {
                    c.Enabled = true;
                    splitContainer2.Panel2.Controls.Add(c);
                    c.Dock = DockStyle.Fill;
                }

            }
        }

        private void btn_expcoll_Click(object sender, EventArgs e)
        {

            if (this.menutreeCollapsedAll)
            {
                this.menuTree.ExpandAll();
                this.btn_expcoll.Text = "Collapse All";
            }
            else
            {
                this.menuTree.CollapseAll();
                this.btn_expcoll.Text = "Expand All";
            }
            menutreeCollapsedAll=!menutreeCollapsedAll;
        }

        #endregion

        /// <summary>
        /// Adds a new function field for the given practice id. The requested name is "New" + the
        /// practice's UserFieldName (or its Name) + "Function", so practice Name "Date" gives
        /// "NewDateFunction". The field is looked up by the name the data source actually assigned.
        /// The new field becomes CurrentField.
        /// </summary>
        internal void AddField(string PracticeId)  // für alle anderen 
        {
            DataSourceField f = null;
            this.functionControl.StorePropertiesToField(null);
            IEditableDataSource ds = (IEditableDataSource)channel.DataSource;

            string a = "";
            if(this.channel.Strategy is BobDocument) 
            {
                Practice p=PracticeManager.Instance.GetPractice(PracticeId);
                string desiredName = "NewFunction";
                if (p != null)
                {
                    if (string.IsNullOrEmpty(p.UserFieldName))
                    {
                        desiredName = "New" + p.Name + "Function";
                    }
                    else
                    {
                        desiredName = "New" + p.UserFieldName + "Function";
                    }
                }
                f =((SapDataSource)ds).AddBobFunction(desiredName);
                f.IsBobField = true;
            }
            (this.channel.GetProperty(f.Id, typeof(AutomationProperties)) as AutomationProperties).PracticeId = PracticeId;

            if (f != null)
            {
                this.setMaxTabOrder(this.channel, f.Id);
            }
            f.IsCustomField = true;
            f.DataType = DataType.String;
            OutputField nf = getChannelField(a + f.Name);
            if (nf.AutomationProperties.Practice == null)
            {
                nf.AutomationProperties.Practice = PracticeManager.Instance.GetPractice(PracticeId);
            }
            this.functionControl.CurrentField = nf;
        }

        /// <summary>
        /// Gives the new field the largest TabOrder in the channel plus 10, so it comes last: with
        /// a current maximum of 40 it gets 50. If no field has the id, nothing changes.
        /// </summary>
        private void setMaxTabOrder(OutputChannel outputChannel, string dataSourceId)
        {
            int maxTabOrder = -1;
            PresentationProperties targetProperties = null;
            foreach (DataSourceField field in outputChannel.DataSource.GetFields())
            {
                PresentationProperties properties = (PresentationProperties)outputChannel.GetProperty(field.Id, typeof(PresentationProperties));
                maxTabOrder = Math.Max(properties.TabOrder, maxTabOrder);

                if (field.Id == dataSourceId)
                {
                    targetProperties = properties;
                }
            }

            if (targetProperties != null)
            {
                targetProperties.TabOrder = maxTabOrder + 10;
            }
        }
        #region contextmenu
        /// <summary>
        /// The item's Name is a plugin's full type name, used as the practice id. The new function
        /// is added under treenode (the Fields node, the only place these items show). Subfield
        /// nodes, rule subtrees and fieldpath keys are created for it. NormFields is re-initialised
        /// from the channel, and every rule that lists the new function is linked under its
        /// Predefined Rules node. The node then opens for renaming.
        /// </summary>
        private void addNewBobFunction_Click(object sender, EventArgs e)
        {
            string oti = ((ToolStripMenuItem)sender).Name;
            this.functionControl.CurrentField = null;
            this.AddField(oti);
            TreeNode tn = this.treenode.Nodes.Add(functionControl.CurrentField.Name, functionControl.CurrentField.Name);

            var boffunction = (BobFunction)this.functionControl.CurrentField;
            if (boffunction.CanHaveCustomSubfield)
            {
                //add the subfiled label 
                TreeNode stn = tn.Nodes.Add("Elements", "Elements");
                foreach (OutputField subfield in ((OutputGroup)boffunction).Fields)
                {
                    TreeNode stn2 = stn.Nodes.Add(subfield.DataSourceField.Name, subfield.DataSourceField.Name);
                    this.addDPAR(stn2);
                    AddAdditionalMenuOnTree(subfield.DataSourceField.Name, stn2, additionalMenuOnField);
                    string key = tn.Text + stn2.Text;
                    if (this.fieldpath.ContainsKey(key))
                    {
                        this.fieldpath[key] = stn2.FullPath;
                    }
                    else
                    {
                        this.fieldpath.Add(key, stn2.FullPath);
                    }
                }
            }
            this.addDPAR(tn);

            NormFields.Init(this.channel.NormFieldComponents);
            List<NormField> normFields= NormFields.GetStepListByFieldname(boffunction.Name);
            if (normFields != null) {
                foreach(NormField normField in normFields) {
                    TreeNode stNode = this.GetMenuTreeNode("Rules\\" + this.NormFields.TranslateHeader(normField.StepName) + "\\Predefined Rules");
                    if (stNode.Nodes.ContainsKey(normField.Description)) {
                        stNode = stNode.Nodes[normField.Description];
                        if (!stNode.Nodes.ContainsKey(boffunction.Name)) {
                            stNode.Nodes.Add(boffunction.Name, boffunction.Name);
                        }
                    }
                    else {
                        stNode = stNode.Nodes.Add(normField.Description, normField.Description);
                        stNode.Nodes.Add(boffunction.Name, boffunction.Name);
                    }
                    if (!this.rulepath.ContainsKey(boffunction.Name)) {
                        this.rulepath.Add(boffunction.Name, new List<string>());
                    }
                    this.rulepath[boffunction.Name].Add(stNode.FullPath);
                }
            }
            AddAdditionalMenuOnTree(this.functionControl.CurrentField.Name, tn, additionalMenuOnField);
            
            this.functionControl.CurrentField = null;
            if (this.fieldpath.ContainsKey(tn.Text))
            {
                this.fieldpath[tn.Text] = tn.FullPath;
            }
            else
            {
                this.fieldpath.Add(tn.Text, tn.FullPath);
            }
            this.treenode = tn;
            this.menuTree.SelectedNode = tn;
            this.menuTree.LabelEdit = true;
            tn.BeginEdit();
        }

        /// <summary>
        /// Deletes a field node and everything linked to it. fieldpath entries for the node and its
        /// columns are removed using the clicked node's text. The code then climbs to the node
        /// directly under Fields before clearing rule attachments, rulepath nodes, column
        /// attachments and cache entries. The field is removed from the data source last.
        /// </summary>
        private void removeCustomFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = this.treenode;

            //remove fieldpaths
            if (this.fieldpath.ContainsKey(tn.Text))
            {
                foreach (TreeNode child in Subfields(tn))
                {
                    if (this.fieldpath.ContainsKey(tn.Text + child.Text))
                    {
                        this.fieldpath.Remove(tn.Text + child.Text);
                    }
                }
                this.fieldpath.Remove(tn.Text);
            }
            while (tn.Parent.Text != "Fields")
            {
                tn = tn.Parent;
            }
            //remove fields from NormFieldList
            NormFields.RemoveFieldnameFromNormFields(tn.Text);
            if (this.rulepath.ContainsKey(tn.Text))
            {
                foreach (string tnp in this.rulepath[tn.Text])
                {
                    TreeNode n = this.GetMenuTreeNode(tnp);
                    if (n != null)
                    {
                        n.Parent.Nodes.Remove(n);
                    }
                }
                this.rulepath.Remove(tn.Text);
            }
            foreach (string key in Subfields(tn).Select(x => tn.Text+x.Text))
            {
                foreach (NormField nf in NormFields.GetStepListByFieldname(key))
                {
                    nf.Remove(key);
                }
                this.channelfields.Remove(key);
            }

            // RemoveField acts on functionControl.CurrentField, so it is pointed at the field
            // about to be deleted first.
            this.functionControl.CurrentField = getChannelField(tn.Text);
            this.RemoveField();
            this.channelfields.Remove(tn.Text);
            this.menuTree.SelectedNode = tn.Parent;
            tn.Remove();

        }

        /// <summary>
        /// Yields the children of the node's "Elements" child, or nothing when there is none.
        /// </summary>
        private static IEnumerable<TreeNode> Subfields(TreeNode tn)
        {
            if (tn.Nodes.ContainsKey("Elements"))
            {
                TreeNode sf = tn.Nodes["Elements"];
                foreach (TreeNode node in sf.Nodes)
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// Deletes the field in CurrentField only when it has no practice or its practice allows
        /// deletion; otherwise a warning names it. Functions run Cleanup first. A lookup list also
        /// drops the project table of the same name and its CSV.
        /// </summary>
        internal void RemoveField()
        {
            OutputField of = this.functionControl.CurrentField;
            if (of.AutomationProperties.Practice == null || of.AutomationProperties.Practice.CanBeDeleted)
            {
                if (of is BobFunction)
                {
                    ((BobFunction)of).Cleanup();

                    if (of is LookupListFunction)
                    {
                        Table t = this.project.Tables.GetTable(of.Name);
                        if (t != null)
                        {
                            this.project.Tables.Remove(t);
                            this.project.RemoveCsv(t, true);
                        }
                    }
                }

                ((IEditableDataSource)this.channel.DataSource).RemoveField(of.DataSourceField);
                
            }
            else
            {
                Helper.ShowWarning(string.Format("field '{0}': cannot be deleted", of.Name));
            }
        }

        /// <summary>
        /// Adds a generic column under the table function named by the clicked Elements node's
        /// parent. The column's fieldpath key is table name + column name.
        /// </summary>
        private void addNewCustomColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = this.treenode;
            OutputField of = getChannelField(tn.FullPath.Split('\\')[1]);
            this.functionControl.CurrentField = of;
            this.AddField(false);
            OutputField nf = this.functionControl.CurrentField;
            nf.AutomationProperties.PracticeId = "Bob.TableFunction_Item";
            nf.AutomationProperties.Practice = new TableItemParams() { Type = TableItemType.Generic };
            this.functionControl.CurrentField = nf;
            TreeNode tn2 = tn.Nodes.Add(this.functionControl.CurrentField.Name, this.functionControl.CurrentField.Name);
            addDPAR(tn2);
            AddAdditionalMenuOnTree(this.functionControl.CurrentField.Name, tn2, additionalMenuOnField);
            this.functionControl.CurrentField = null;
            if (this.fieldpath.ContainsKey(tn2.Text))
            {
                this.fieldpath[tn2.Text] = tn2.FullPath;
            }
            else
            {
                this.fieldpath.Add(tn2.Parent.Parent.Text + tn2.Text, tn2.FullPath);
            }
            this.treenode = tn2;
            this.menuTree.SelectedNode = tn2;

            this.functionControl.CurrentField.Parent = (OutputGroup)of;
            this.menuTree.LabelEdit = true;
            tn2.BeginEdit();
        }



        /// <summary>
        /// Add new tablefunction
        /// </summary>
        internal void AddField(bool group)  // für alle anderen 
        {
            DataSourceField f = null;
            this.functionControl.StorePropertiesToField(null);
            IEditableDataSource ds = (IEditableDataSource)channel.DataSource;
            OutputField of = this.functionControl.CurrentField;

            string a="";
            if (group)
            {
                if (of is OutputGroup)
                {
                    Helper.ShowWarning(Properties.Resources.AGroupCannotBeAddedToAGroup);
                }
                else
                {
                    f = ds.AddGroup();
                }
            }
            else
            {
                if (of is OutputGroup)
                {
                    a = of.Name;
                    f = ds.AddField(((OutputGroup)of).DataSourceField);
                }
                else if(of != null && of.Parent != null && of.Parent != null)
                {
                    f=ds.AddField(((OutputGroup)of.Parent).DataSourceField);
                }
                else
                {
                    f = ds.AddField();
                }
            }
            if (f != null)
            {
                this.setMaxTabOrder(this.channel, f.Id);
            }
            f.IsCustomField = true;
            f.DataType = DataType.String;
            OutputField nf = getChannelField(a + f.Name);
            if (a.Length > 0)
            {
                nf.Parent = (OutputGroup)this.functionControl.CurrentField;
            }
            if (nf.AutomationProperties.Practice == null && nf.Parent != null)
            {
                string tableClass = nf.Parent.GetType().FullName;
                nf.AutomationProperties.Practice = PracticeManager.Instance.GetPractice(tableClass + "_Item");
            }
            this.functionControl.CurrentField = nf;
        }

        /// <summary>
        /// Removes a column from the table function named at index 1 of the clicked path.
        /// RemoveField deletes whatever field is in CurrentField. A right click on a Fields node
        /// selects it, and that selection loads the column into the editor. The tree is then
        /// rebuilt and the column's former parent reselected.
        /// </summary>
        private void removeCustomColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = this.treenode;
            string s = this.treenode.Parent.FullPath;
            string[] nodes = this.treenode.FullPath.Split('\\');
            BobFunction of = getChannelField(nodes[1]) as BobFunction;
            string key = "";
            key = of.Name;
            if (this.fieldpath.ContainsKey(key + tn.Text))
            {
                this.fieldpath.Remove(key + tn.Text);
            }
            while (tn.Parent.Text != "Elements")
            {
                tn = tn.Parent;
            }
            NormFields.RemoveFieldnameFromNormFields(key + tn.Text );
            this.RemoveField();
            this.channelfields.Remove(key + tn.Text);
            if (of != null)
            {
                of.RenameSubfield(tn.Text, null);
            }
            tn.Remove();
            this.fillTreeView();


            this.MenuTreeNodeSelect(s);
        }

        private void addNewRuleToolStripMenuItem_Click(object sender, EventArgs e)
        {

            Frm_AddRule f = new Frm_AddRule();

            f.ListOfRules.Items.Add(empty);
            f.ListOfRules.SelectedIndex = 0;
             f.ButtonOkClicked+= new CancelEventHandler(frm_ButtonOkClicked);

            List<string> sortList=new List<string>();
            foreach (string rule in NormFields.DsList)
            {
                NormField nf = this.NormFields.GetNormFieldByDescription(rule);
                string item = this.NormFields.TranslateHeader(nf.StepName) + " - " + nf.Description;
                sortList.Add(item);
            }
            sortList.Sort();
            f.ListOfRules.Items.AddRange(sortList.ToArray());
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                string rule = f.ListOfRules.SelectedItem as string;
                TreeNode tn = this.treenode;
                string ap = "";
                string[] nodes = this.treenode.FullPath.Split('\\');
                ap = this.NormFields.ReTranslateHeader(nodes[1]);
                if (nodes[2] == "Custom Rules")
                {
                    ap += "_Cust";
                }
                else
                    if (nodes[2] == "Confirmation Rules")
                    {
                        ap += "_Conf";
                    }
                if (rule == empty)
                {
                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml("<component name=\"\"><setting><NormField name=\""
                                    + ap
                                    + "\" description=\""
                                    + System.Security.SecurityElement.Escape(f.RuleName.Text)
                                    + "\"></NormField></setting></component>");
                    XmlNode x = xml.SelectSingleNode("//NormField");

                    this.NormFields.add(x);

                    
                }
                else
                {
                    // Otherwise the chosen rule is cloned under the new name and step and made
                    // editable. Yes keeps its attached fields, No clears them, and Cancel abandons
                    // the new rule.
                    string[] parts = rule.Split(new string[] { " - " }, StringSplitOptions.None);

                    NormField nf = this.NormFields.GetNormFieldByDescription(parts[1]).Clone();
                    if (nf.FieldCount > 0)
                    {
                        DialogResult dr = MessageBox.Show("The rule you are copying has attached fields.\nDo you want to adopt these attachments?\n", "Add New Rule", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (dr == DialogResult.No)
                        {
                            nf.ClearFieldNames();
                        }
                        else
                            if (dr == DialogResult.Cancel)
                            {
                                return;
                            }
                    }
                    nf.StepName = ap;
                    nf.Description = f.RuleName.Text;
                    nf.Ronly = false;
                    
                    this.NormFields.add(nf);
                }

                // Climbs to the kind node under the action point so that the selection can be
                // restored by path after the rebuild.
                while (tn.Parent.Parent.Text != "Rules")
                {
                    tn = tn.Parent;
                }
                string tnp = tn.FullPath;
                this.fillTreeView();
                this.MenuTreeNodeSelect(tnp);
            }
            f.ButtonOkClicked-=new CancelEventHandler( frm_ButtonOkClicked);
        }

        /// <summary>
        /// The dialog passes the entered rule name as sender. Setting Cancel keeps the dialog open
        /// when the name is taken.
        /// </summary>
        private void frm_ButtonOkClicked(object sender, CancelEventArgs e)
        {
            string text = (string)sender;
            e.Cancel = this.RuleName_Validating(text);
        }
        /// <summary>
        /// Returns true, after telling the user which step already uses the name, when some rule
        /// has this description.
        /// </summary>
        private bool RuleName_Validating(string text)
        {
            bool retVal;
            if (NormFields.DsList.Contains(text))
            {
                NormField nf = NormFields.GetNormFieldByDescription(text);
                MessageBox.Show("Rule name already used in action point <" + nf.StepName + ">", "Rule name not unique", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                retVal = true;
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Asks first when fields are still attached. The rule is then dropped from both the
        /// description list and the rule list, and the tree is rebuilt.
        /// </summary>
        private void removeRuleToolStripMenuItem_Click(object sender, EventArgs e)
        {

            TreeNode tn = this.treenode;
            string s = this.treenode.Parent.FullPath;
            string[] path = this.treenode.FullPath.Split('\\');

            NormField nf = this.NormFields.GetNormFieldByDescription(path[3]);

            if (nf.FieldCount == 0
                || MessageBox.Show("There are still fields assiged to this rule!\nDo you want to remove this rule anyway?",
                    "Remove rule", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                NormFields.DsList.Remove(nf.Description);
                NormFields.NormFieldList.Remove(nf);

                this.fillTreeView();

                this.MenuTreeNodeSelect(s);
            }
        }

        /// <summary>
        /// Offers fields for the clicked rule. Table and amount-block functions offer their columns
        /// as table + column. Under a Normalize rule, columns with a non-generic item type are left
        /// out, and so are amount, date and decimal functions. On OK the field is first detached
        /// from any rule of the same step, then attached to this one.
        /// </summary>
        private void attachRuleToFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectFieldForRule f = new SelectFieldForRule();
            foreach (OutputField of in this.channel.OutputFields)
            {
                BobFunction bf = of as BobFunction;
                bool normalize = this.treenode.Parent.Parent.Name == "Normalize";
                if ((bf is TableFunction || bf is InvoiceAmountBlockFunction))
                {
                    foreach (OutputField tablefield in ((OutputGroup)bf).Fields)
                    {
                        TableItemParams tp=(tablefield.AutomationProperties.Practice as TableItemParams);
                        if (tp == null || tp.Type == TableItemType.Generic || ! normalize )
                        {
                            f.FieldList.Items.Add(bf.Name + tablefield.Name);
                        }
                    }
                }
                else
                    if ((!(bf is AmountFunction) && !(bf is DateFunction) && !(bf is DecimalFunction)) || !normalize)
                    {
                        f.FieldList.Items.Add(of.Name);
                    }
            }
            f.FieldList.Sorted = true;
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                if (f.FieldList.SelectedItem.ToString().Length > 0)
                {
                    string newfieldname = f.FieldList.SelectedItem.ToString();
                    OutputField of = getChannelField(newfieldname);
                    TreeNode tn = this.treenode;
                    string s = tn.FullPath;

                    NormField nf = this.NormFields.GetNormFieldByDescription(tn.Text);
                    NormField condf=this.NormFields.GetNormField(newfieldname,nf.StepName);
                    if (condf != null)
                    {
                        condf.Remove(newfieldname);
                    }

                    nf.Add(newfieldname);

                    this.fillTreeView();

                    this.MenuTreeNodeSelect(s);
                }
            }
        }

        /// <summary>
        /// The clicked node is a field under a rule, so its parent's text is the rule description.
        /// </summary>
        private void detachRuleFromFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {

            TreeNode tn = this.treenode;
            string name = tn.Text;
            string s = tn.Parent.FullPath;

            NormField nf = this.NormFields.GetNormFieldByDescription(tn.Parent.Text);
            nf.Remove(name);

            this.fillTreeView();

            this.MenuTreeNodeSelect(s);

        }

        #region DateLookUp
        /// <summary>
        /// Offers every specific culture, sorted. Each chosen culture is appended once, matched by
        /// its name; codes already in the list are skipped. The field-sequence grid is then given
        /// the updated cultures.
        /// </summary>
        private void btn_ParseCultureAdd_Click(object sender, System.EventArgs e)
        {
            List<CultureInfo> ci = new List<CultureInfo>(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
            ci.Sort(new CultureInfoSorter());
            CultureSelectionList culs = new CultureSelectionList();
            culs.ListToShow = ci.ToArray();

            if (culs.ShowDialog(this) == DialogResult.OK)
            {
                for (int i=0;i<culs.SelectedItems.Length;i++)
                {
                    CultureInfo item = culs.SelectedItems[i];
                    
                    CountryDisplayItem cdi = new CountryDisplayItem(item.EnglishName, item.ToString());

                    bool exist = false;
                    foreach (CountryDisplayItem aitem in this.lstParseCultureList.Items)
                    {
                        if (aitem.CountryCulture == cdi.CountryCulture)
                        {
                            exist = true;
                            break;

                        }

                    }
                    if (!exist)
                    {
                        this.lstParseCultureList.Items.Add(cdi);
                    }
                }
                
            }
            this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);

        }

        /// <summary>
        /// Selected indices are removed from the highest down, so earlier indices stay valid. With
        /// 1 and 3 selected, 3 is removed before 1.
        /// </summary>
        private void btn_ParseCultureRemove_Click(object sender, System.EventArgs e)
        {
            List<int> list = new List<int>();
            foreach (object o in this.lstParseCultureList.SelectedItems)
            {
                list.Add(this.lstParseCultureList.Items.IndexOf(o));
            }

            list.Sort();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                this.lstParseCultureList.Items.RemoveAt(list[i]);
            }
            this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);
        }

        /// <summary>
        /// Moves each selected entry up one place. Entries already packed at the top stay put, and
        /// gap counts them. With [0, 1, 3] selected, 0 and 1 raise gap to 2 and only 3 moves, to 2.
        /// Each moved entry is reselected, since removing it dropped its selection.
        /// </summary>
        private void btn_ParseCultureMoveUp_Click(object sender, System.EventArgs e)
        {
            List<int> list = new List<int>();
            foreach (object o in this.lstParseCultureList.SelectedItems)
            {
                list.Add(this.lstParseCultureList.Items.IndexOf(o));
            }

            list.Sort();
            int gap = 0;

            for (int i = 0; i < list.Count; i++)
            {
                int sidx = list[i];
                if (sidx <= gap)
                {
                    gap++;
                }
                else
                {
                    object o = this.lstParseCultureList.Items[sidx];
                    this.lstParseCultureList.Items.RemoveAt(sidx);
                    this.lstParseCultureList.Items.Insert(sidx-1, o);
                    this.lstParseCultureList.SelectedItems.Add(o);
                }
            }
            this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);
        }

        /// <summary>
        /// Mirror of move-up, working from the end. With 5 entries and [1, 4] selected, 4 stays at
        /// the bottom (gap becomes 3) and 1 moves to 2.
        /// </summary>
        private void btn_ParseCultureMoveDown_Click(object sender, System.EventArgs e)
        {
            List<int> list = new List<int>();
            foreach (object o in this.lstParseCultureList.SelectedItems)
            {
                list.Add(this.lstParseCultureList.Items.IndexOf(o));
            }

            list.Sort();
            int gap = this.lstParseCultureList.Items.Count-1;

            for (int i = list.Count - 1; i >= 0; i--)
            {
                int sidx = list[i];
                if (sidx >= gap)
                {
                    gap--;
                }
                else
                {
                    object o = this.lstParseCultureList.Items[sidx];
                    this.lstParseCultureList.Items.RemoveAt(sidx);
                    this.lstParseCultureList.Items.Insert(sidx+1, o);
                    this.lstParseCultureList.SelectedItems.Add(o);
                }
            }
            this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);
        }
        #endregion
        #region barcode
        /// <summary>
        /// Finds the barcode type by its display name. A type with Luid 0 disables the content
        /// option.
        /// </summary>
        private void cbSeparatorBarCode_SelectedIndexChanged(object sender, EventArgs e)
        {

            string barcodeTypeName = (sender as ComboBox).SelectedItem as string;

            foreach (SeparatorBarcodeType barcodeType in SeparatorBarcodeType.GetAll())
            {
                if (barcodeType.DisplayName == barcodeTypeName)
                {
                    this.UpdateBarcodeContentEnabling(barcodeType.Luid);
                    return;
                }
            }
        }
        private void UpdateBarcodeContentEnabling(int barcodeLuid)
        {
            this.cbBarcodeContent.Enabled = (barcodeLuid != 0);
            this.UpdateSeparationEnabling();
        }
        /// <summary>
        /// The content box needs both an enabled and a checked content option. The phrase box
        /// follows only its own check box.
        /// </summary>
        private void UpdateSeparationEnabling()
        {
            this.tbBarcodeContent.Enabled = (this.cbBarcodeContent.Enabled && this.cbBarcodeContent.Checked);
            this.tbSeparationPhrase.Enabled = (this.cbSeparationPhrase.Checked);
        }

        private void cbBarcodeContent_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateSeparationEnabling();

        }
        private void cbSeparationPhrase_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateSeparationEnabling();
        }
        #endregion
        #endregion marker3

        #region User Methods


        public void EditUserIpj()
        {
            EditIpj(@"extraction\user.ipj");
        }

        /// <summary>
        /// The ipj path is resolved against the recognition folder. dserunning blocks a second
        /// launch until proc_Exited clears it, and proc_Exited also sets RefreshPracticeRequired.
        /// </summary>
        public void EditIpj(string ipjName)
        {
            ipjName = Path.Combine(this.RecognitionBaseDir, ipjName);

            if (!this.dserunning)
            {
                if (File.Exists(ipjName))
                {
                    Helper.Execute(@"dse\bin\ids.exe", ipjName, new EventHandler(this.proc_Exited));
                    this.dserunning = true;
                }
                else
                {
                    Helper.ShowWarning(string.Format("Cannot find ipj '{0}' file.", ipjName));
                }
            }
            else
            {
                Helper.ShowWarning("CDE Design Studio already running.");
            }
        }

        public string RecognitionBaseDir
        {
            get { return Path.GetDirectoryName(ProjectManager.Instance.CurrentProject.RecognitionSitemapFileName); }
        }

        public bool RefreshPracticeRequired { get; set; }

        private void proc_Exited(object sender, EventArgs e)
        {
            this.RefreshPracticeRequired = true;
            this.dserunning = false;
        }

        public IEnumerable<UserPractice> CmbUserPractices
        {
            get { return this.cmbPractices; }
        }

        /// <summary>
        /// Skips a practice whose Id is already present.
        /// </summary>
        private void AddPractice(UserPractice practiceToAdd)
        {
            foreach (UserPractice p in cmbPractices)
            {
                if (p.Id == practiceToAdd.Id)
                {
                    return;
                }
            }
            this.cmbPractices.Add(practiceToAdd);
        }

        /// <summary>
        /// Finds the extraction project's ipx file and turns each index field of the "Unknown"
        /// class into a user practice named with the user-method prefix. Without a "__UserPipe"
        /// pipeline, the default user ipj from the sitemap is used. Otherwise the first extraction
        /// transformer's project is used, taken as is when rooted or else relative to the sitemap
        /// base. Every ".ipj" in the path becomes ".ipx". A missing file leaves the practice list
        /// untouched.
        /// </summary>
        public void AddUserMethods(bool crossThreading)
        {
            string temppath = "";
            SitemapProject sitemap = new SitemapProject(ProjectManager.Instance.CurrentProject.RecognitionSitemapFileName);

            IPipelineDescriptor pipeline = sitemap.Sitemap.getPipelineDescriptor("__UserPipe");
            if (pipeline == null)
            {
                temppath = UserDSEEngine.GetUserIpj(sitemap.Sitemap.BasePath);
                temppath = temppath.Replace(".ipj", ".ipx");
            }
            else
            {
                foreach (IPipelineComponentDescriptor pipelineComponentDescriptor in pipeline.PipelineComponents)
                {
                    if (pipelineComponentDescriptor.Component.Src == "DrabeTix.Modules.Transformers.ExtractionTransformer")
                    {
                        ExtractionTransformerSettings settings = (ExtractionTransformerSettings)sitemap.GetSetting(pipelineComponentDescriptor.Component);
                        if (Path.IsPathRooted(settings.Project))
                        {
                            temppath = settings.Project;
                        }
                        else
                        {
                            temppath = Path.Combine(sitemap.Sitemap.BasePath, settings.Project);
                        }
                        temppath = temppath.Replace(".ipj", ".ipx");
                        break;
                    }
                }
            }

            RefreshPracticeRequired = false;
            if (File.Exists(temppath))
            {
                Ipx temp = new Ipx();

                try
                {
                    this.cmbPractices.Clear();
                    temp.read(temppath);


                    foreach (DrabeTix.Runtime.Design.Ipx.DocumentType dt in (System.Collections.ArrayList)temp["Unknown"].DocumentTypes)
                    {
                        foreach (DrabeTix.Runtime.Design.Ipx.Field field in dt.IndexFields)
                        {
                            string methodName = string.Format("{0}{1}", RDA_Names.UserMethodPrefix, field.Name);
                            UserPractice t = new UserPractice(methodName, methodName);
                            t.Group = "Custom";
                            t.TableType = field.IsTabularField();
                            this.AddPractice(t);
                        }
                    }
                }
                catch (Exception)
                {
                    String s = "An error has been detected in a rule-based method of the Document Extraction project\nClick OK to open the \"DrabeTix Design Studio\", run a test document, check the Message view for error messages and fix the problem\nIf you click Cancel, the project remains erroneous and can't be used for extraction";

                    if (MessageBox.Show(this, s, "Error in Document Extraction Project", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
                        this.EditUserIpj();
                    
                    
                }
            }
        }
        #endregion


        #region Archive Document
        private void lstArchiveDocumentTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstArchiveDocumentTypes.SelectedIndex < 0)
            {
                this.btn_ArchiveDocTypeEdit.Enabled = false;
                this.btn_ArchiveDocTypeRemove.Enabled = false;
                return;
            }
            this.btn_ArchiveDocTypeEdit.Enabled = true;
            this.btn_ArchiveDocTypeRemove.Enabled = true;
        }

        /// <summary>
        /// Removes the entry from the working list and the list box and marks the archive types as
        /// changed.
        /// </summary>
        private void btn_ArchiveDocTypeRemove_Click(object sender, EventArgs e)
        {
            if (this.lstArchiveDocumentTypes.SelectedItems.Count == 0) return;
            this.archiveDocumentTypes.Remove(((ArchiveDocumentTypeProxy)this.lstArchiveDocumentTypes.SelectedItem).ArchiveDocumentType);
            this.lstArchiveDocumentTypes.Items.Remove(this.lstArchiveDocumentTypes.SelectedItem);
            archDocTypeHasChanged = true;
        }

        private void btn_ArchiveDocTypeAdd_Click(object sender, EventArgs e)
        {
            ArchiveDocumentType adt = new ArchiveDocumentType();
            ArchiveDocumentTypeDialog adtd = new ArchiveDocumentTypeDialog(adt);
            if (adtd.ShowDialog() == DialogResult.OK)
            {
                this.lstArchiveDocumentTypes.Items.Add(new ArchiveDocumentTypeProxy(adt));
                this.archiveDocumentTypes.Add(adt);
                archDocTypeHasChanged = true;
            }
        }

        /// <summary>
        /// The edit dialog changes the selected object in place. The list is rebuilt so each proxy
        /// shows the new values.
        /// </summary>
        private void btn_ArchiveDocTypeEdit_Click(object sender, EventArgs e)
        {
            if (this.lstArchiveDocumentTypes.SelectedItems.Count == 0) return;
            ArchiveDocumentTypeDialog adtd = new ArchiveDocumentTypeDialog(((ArchiveDocumentTypeProxy)this.lstArchiveDocumentTypes.SelectedItem).ArchiveDocumentType);
            if (adtd.ShowDialog() == DialogResult.OK)
            {
                this.FillArchiveDocumentTypes();
                archDocTypeHasChanged = true;
            }

        }

        private void FillArchiveDocumentTypes()
        {
            this.lstArchiveDocumentTypes.Items.Clear();
            foreach (ArchiveDocumentType adt in this.archiveDocumentTypes)
            {
                this.lstArchiveDocumentTypes.Items.Add(new ArchiveDocumentTypeProxy(adt));
            }
        }
        #endregion
        #region culture


        private void lstParseCultureList_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (this.lstParseCultureList.SelectedItems.Count > 0)
            {
                this.btn_ParseCultureMoveDown.Enabled = true;
                this.btn_ParseCultureMoveUp.Enabled = true;
                this.btn_ParseCultureRemove.Enabled = true;
                return;
            }
            this.btn_ParseCultureMoveDown.Enabled = false;
            this.btn_ParseCultureMoveUp.Enabled = false;
            this.btn_ParseCultureRemove.Enabled = false;
            
        }

        /// <summary>
        /// The combo's selection is set in the constructor before fieldSequence exists, so the null
        /// check lets that first event pass.
        /// </summary>
        private void cmbDisplayCulture_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (fieldSequence != null)
            {
                this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);
            }
        }
        #endregion
        
        #region searchinTreeview

        private void btn_searchtree_Click(object sender, EventArgs e)
        {
            if (this.tb_searchtree.Text.Trim().Length > 0)
            {
                this.searchintree(this.menuTree.Nodes, this.tb_searchtree.Text.Trim());
            }
        }

        /// <summary>
        /// Walks the tree depth-first and resets each node's Tag before testing it. Every node
        /// whose text contains the string (case-sensitive) is tagged "found" and selected in turn.
        /// The last match in walk order ends up selected.
        /// </summary>
        private void searchintree(TreeNodeCollection nodes, string searchstring)
        {
            foreach (TreeNode t in nodes)
            {
                t.Tag = null;
                if (t.Text.Contains(searchstring))
                {
                    MenuTreeNodeSelect(t.FullPath);
                    t.Tag = "found";
                }
                if ((t.Nodes != null) && (t.Nodes.Count > 0))
                {
                    searchintree(t.Nodes, searchstring);
                }

            }

        }
        #endregion
        #region Import Export
        /// <summary>
        /// Exports a copy of the clicked rule, found by the fourth path segment, with its field
        /// attachments cleared.
        /// </summary>
        private void exportRuleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = treenode;
            string s = tn.Parent.FullPath;
            string[] path = tn.FullPath.Split('\\');

            NormField nf = NormFields.GetNormFieldByDescription(path[3]).Clone();

            nf.ClearFieldNames();
            List<NormField> lnf = new List<NormField>();
            lnf.Add(nf);

            this.NormFields.ExportNormfields(lnf);
        }

        private void exportRulesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> dslist = new List<string>();
            this.GetRulesFromTreeNode(this.treenode, dslist);
            
            RuleSelection r = new RuleSelection();
            r.RuleList.Items.AddRange(dslist.ToArray());
            if (r.ShowDialog() == DialogResult.OK)
            {
                List<NormField> lnf=new List<NormField>();
                foreach (string ds in r.RuleList.SelectedItems)
                {
                    NormField nf = this.NormFields.GetNormFieldByDescription(ds).Clone();
                    nf.ClearFieldNames();
                    lnf.Add(nf);

                }
                this.NormFields.ExportNormfields(lnf);
            }
        }


        private void importRulesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NormFields.ImportNormfields();
            this.fillTreeView();
            MenuTreeNodeSelect("Rules");
        }

        /// <summary>
        /// Collects rule descriptions below a node. Any node four or more segments deep contributes
        /// its fourth segment and is not descended further. Starting from Rules, every rule node is
        /// added once.
        /// </summary>
        private void GetRulesFromTreeNode(TreeNode tn, List<string> dslist)
        {
            string[] path = tn.FullPath.Split('\\');
            if (path.Length >= 4)
            {
                dslist.Add(path[3]);
                return;
            }
            foreach (TreeNode t in tn.Nodes)
            {
                GetRulesFromTreeNode(t, dslist);
            }
        }
        #endregion
        #region transformation Tables
        private void addTranslationTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string newTableName=this.NormFields.CreateNewTranlationTable();
            this.fillTreeView();
            MenuTreeNodeSelect(@"Rules\Translation tables\" + newTableName);

        }

        /// <summary>
        /// A table still referenced by any rule is kept. Otherwise it is removed, and the tree
        /// reopens on the Translation tables node.
        /// </summary>
        private void deleteTranslationTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string[] path = this.treenode.FullPath.Split('\\');
            if (this.NormFields.GetRuleListByTranslationTable(path[2]).Length > 0)
            {
                MessageBox.Show("There are active links from normfieds to this table.\nPlease remove the links first.", "Delete Translationtable", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {

                this.NormFields.TranslationTables.Remove(path[2]);
                this.fillTreeView();
                MenuTreeNodeSelect(@"Rules\Translation tables");
            }

        }
        /// <summary>
        /// Returns false, leaving everything unchanged, when a table with the new name already
        /// exists.
        /// </summary>
        private bool renameTranslationTable(string oldname, string newname)
        {
            bool ret=false;
            if (!this.NormFields.TranslationTables.ContainsKey(newname))
            {
                this.NormFields.RenameTranslationTable(oldname, newname);
                ret = true;
            }
            return ret;

        }
        #endregion

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The order in which contextMenuStrip1's items are added here fixes the
        /// indices 0 to 13 that menuTree_NodeMouseClick relies on. Many controls set UseWaitCursor,
        /// which the constructor clears on the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDialog));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.btn_searchtree = new System.Windows.Forms.Button();
            this.tb_searchtree = new System.Windows.Forms.TextBox();
            this.menuTree = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addNewCustomFieldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addNewCustomFieldTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeCustomFieldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addNewRuleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.attachRuleToFieldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportRuleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportRulesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importRulesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detachRuleFromFieldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeRuleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addNewCustomColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeCustomColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTranslationTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTranslationTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tPage1 = new System.Windows.Forms.TabPage();
            this.tabPage7 = new System.Windows.Forms.Panel();
            this.lb_protokolltype = new System.Windows.Forms.CheckedListBox();
            this.lblAppTypeName = new System.Windows.Forms.Label();
            this.cmbOCRClassi = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.btn_ArchiveDocTypeRemove = new System.Windows.Forms.Button();
            this.btn_ArchiveDocTypeEdit = new System.Windows.Forms.Button();
            this.btn_ArchiveDocTypeAdd = new System.Windows.Forms.Button();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblModification = new System.Windows.Forms.Label();
            this.btn_ParseCultureAdd = new System.Windows.Forms.Button();
            this.lstParseCultureList = new System.Windows.Forms.ListBox();
            this.lstArchiveDocumentTypes = new System.Windows.Forms.ListBox();
            this.btn_ParseCultureMoveDown = new System.Windows.Forms.Button();
            this.btn_ParseCultureMoveUp = new System.Windows.Forms.Button();
            this.btn_ParseCultureRemove = new System.Windows.Forms.Button();
            this.cmbScenario = new System.Windows.Forms.ComboBox();
            this.tPage7 = new System.Windows.Forms.TabPage();
            this.tabPage_Validation = new System.Windows.Forms.Panel();
            this.cbShowAllPages = new System.Windows.Forms.CheckBox();
            this.cbRejectForUsers = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.colorizeBobGroupsControl1 = new ColorizeBobGroupsControl();
            this.label10 = new System.Windows.Forms.Label();
            this.cmbDisplayCulture = new System.Windows.Forms.ComboBox();
            this.tPage11 = new System.Windows.Forms.TabPage();
            this.tabPage_Limits = new System.Windows.Forms.UserControl();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.cbSeparationPhrase = new System.Windows.Forms.CheckBox();
            this.label21 = new System.Windows.Forms.Label();
            this.tbSeparationPhrase = new System.Windows.Forms.TextBox();
            this.cbBarcodeContent = new System.Windows.Forms.CheckBox();
            this.tbBarcodeContent = new System.Windows.Forms.TextBox();
            this.cbSeparatorBarCode = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxStopAttachment = new System.Windows.Forms.CheckBox();
            this.label17 = new System.Windows.Forms.Label();
            this.checkBoxImagesAfterStop = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.checkBox_SkipPage = new System.Windows.Forms.CheckBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.numericUpDown_MinSkipPageChars2 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_MinSkipPageChars1 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_MinAlphaCharsPercent = new System.Windows.Forms.NumericUpDown();
            this.tabPage15 = new System.Windows.Forms.TabPage();
            this.tabControl_Amounts = new System.Windows.Forms.TabControl();
            this.tabPage_Currencies = new System.Windows.Forms.TabPage();
            this.btn_expcoll = new System.Windows.Forms.Button();
            this.btn_Apply = new System.Windows.Forms.Button();
            this.invoiceDateMethodSettingsControl = new InvoiceDateMethodSettingsControl();
            this.button_box = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tPage1.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tPage7.SuspendLayout();
            this.tabPage_Validation.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tPage11.SuspendLayout();
            this.tabPage_Limits.SuspendLayout();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_MinSkipPageChars2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_MinSkipPageChars1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_MinAlphaCharsPercent)).BeginInit();
            this.tabPage15.SuspendLayout();
            this.tabControl_Amounts.SuspendLayout();
            this.button_box.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.UseWaitCursor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.UseWaitCursor = true;
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.btn_searchtree);
            this.splitContainer2.Panel1.Controls.Add(this.tb_searchtree);
            this.splitContainer2.Panel1.Controls.Add(this.menuTree);
            this.splitContainer2.Panel1.UseWaitCursor = true;
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer2.Panel2.UseWaitCursor = true;
            this.splitContainer2.UseWaitCursor = true;
            // 
            // btn_searchtree
            // 
            resources.ApplyResources(this.btn_searchtree, "btn_searchtree");
            this.btn_searchtree.Image = Bob.Properties.Resources.find;
            this.btn_searchtree.Name = "btn_searchtree";
            this.btn_searchtree.UseVisualStyleBackColor = true;
            this.btn_searchtree.UseWaitCursor = true;
            this.btn_searchtree.Click += new System.EventHandler(this.btn_searchtree_Click);
            // 
            // tb_searchtree
            // 
            resources.ApplyResources(this.tb_searchtree, "tb_searchtree");
            this.tb_searchtree.Name = "tb_searchtree";
            this.tb_searchtree.UseWaitCursor = true;
            // 
            // menuTree
            // 
            resources.ApplyResources(this.menuTree, "menuTree");
            this.menuTree.BackColor = System.Drawing.Color.White;
            this.menuTree.ContextMenuStrip = this.contextMenuStrip1;
            this.menuTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.menuTree.HideSelection = false;
            this.menuTree.Name = "menuTree";
            this.menuTree.UseWaitCursor = true;
            this.menuTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.menuTree_AfterSelect);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addNewCustomFieldToolStripMenuItem,
            this.addNewCustomFieldTableToolStripMenuItem,
            this.removeCustomFieldToolStripMenuItem,
            this.addNewRuleToolStripMenuItem,
            this.attachRuleToFieldToolStripMenuItem,
            this.exportRuleToolStripMenuItem,
            this.exportRulesToolStripMenuItem,
            this.importRulesToolStripMenuItem,
            this.detachRuleFromFieldToolStripMenuItem,
            this.removeRuleToolStripMenuItem,
            this.addNewCustomColumnToolStripMenuItem,
            this.removeCustomColumnToolStripMenuItem,
            this.addTranslationTableToolStripMenuItem,
            this.deleteTranslationTableToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // addNewCustomFieldToolStripMenuItem
            // 
            this.addNewCustomFieldToolStripMenuItem.Name = "addNewCustomFieldToolStripMenuItem";
            resources.ApplyResources(this.addNewCustomFieldToolStripMenuItem, "addNewCustomFieldToolStripMenuItem");
            // 
            // addNewCustomFieldTableToolStripMenuItem
            // 
            this.addNewCustomFieldTableToolStripMenuItem.Name = "addNewCustomFieldTableToolStripMenuItem";
            resources.ApplyResources(this.addNewCustomFieldTableToolStripMenuItem, "addNewCustomFieldTableToolStripMenuItem");
            // 
            // removeCustomFieldToolStripMenuItem
            // 
            this.removeCustomFieldToolStripMenuItem.Name = "removeCustomFieldToolStripMenuItem";
            resources.ApplyResources(this.removeCustomFieldToolStripMenuItem, "removeCustomFieldToolStripMenuItem");
            this.removeCustomFieldToolStripMenuItem.Click += new System.EventHandler(this.removeCustomFieldToolStripMenuItem_Click);
            // 
            // addNewRuleToolStripMenuItem
            // 
            this.addNewRuleToolStripMenuItem.Name = "addNewRuleToolStripMenuItem";
            resources.ApplyResources(this.addNewRuleToolStripMenuItem, "addNewRuleToolStripMenuItem");
            this.addNewRuleToolStripMenuItem.Click += new System.EventHandler(this.addNewRuleToolStripMenuItem_Click);
            // 
            // attachRuleToFieldToolStripMenuItem
            // 
            this.attachRuleToFieldToolStripMenuItem.Name = "attachRuleToFieldToolStripMenuItem";
            resources.ApplyResources(this.attachRuleToFieldToolStripMenuItem, "attachRuleToFieldToolStripMenuItem");
            this.attachRuleToFieldToolStripMenuItem.Click += new System.EventHandler(this.attachRuleToFieldToolStripMenuItem_Click);
            // 
            // exportRuleToolStripMenuItem
            // 
            this.exportRuleToolStripMenuItem.Name = "exportRuleToolStripMenuItem";
            resources.ApplyResources(this.exportRuleToolStripMenuItem, "exportRuleToolStripMenuItem");
            this.exportRuleToolStripMenuItem.Click += new System.EventHandler(this.exportRuleToolStripMenuItem_Click);
            // 
            // exportRulesToolStripMenuItem
            // 
            this.exportRulesToolStripMenuItem.Name = "exportRulesToolStripMenuItem";
            resources.ApplyResources(this.exportRulesToolStripMenuItem, "exportRulesToolStripMenuItem");
            this.exportRulesToolStripMenuItem.Click += new System.EventHandler(this.exportRulesToolStripMenuItem_Click);
            // 
            // importRulesToolStripMenuItem
            // 
            this.importRulesToolStripMenuItem.Name = "importRulesToolStripMenuItem";
            resources.ApplyResources(this.importRulesToolStripMenuItem, "importRulesToolStripMenuItem");
            this.importRulesToolStripMenuItem.Click += new System.EventHandler(this.importRulesToolStripMenuItem_Click);
            // 
            // detachRuleFromFieldToolStripMenuItem
            // 
            this.detachRuleFromFieldToolStripMenuItem.Name = "detachRuleFromFieldToolStripMenuItem";
            resources.ApplyResources(this.detachRuleFromFieldToolStripMenuItem, "detachRuleFromFieldToolStripMenuItem");
            this.detachRuleFromFieldToolStripMenuItem.Click += new System.EventHandler(this.detachRuleFromFieldToolStripMenuItem_Click);
            // 
            // removeRuleToolStripMenuItem
            // 
            this.removeRuleToolStripMenuItem.Name = "removeRuleToolStripMenuItem";
            resources.ApplyResources(this.removeRuleToolStripMenuItem, "removeRuleToolStripMenuItem");
            this.removeRuleToolStripMenuItem.Click += new System.EventHandler(this.removeRuleToolStripMenuItem_Click);
            // 
            // addNewCustomColumnToolStripMenuItem
            // 
            this.addNewCustomColumnToolStripMenuItem.Name = "addNewCustomColumnToolStripMenuItem";
            resources.ApplyResources(this.addNewCustomColumnToolStripMenuItem, "addNewCustomColumnToolStripMenuItem");
            this.addNewCustomColumnToolStripMenuItem.Click += new System.EventHandler(this.addNewCustomColumnToolStripMenuItem_Click);
            // 
            // removeCustomColumnToolStripMenuItem
            // 
            this.removeCustomColumnToolStripMenuItem.Name = "removeCustomColumnToolStripMenuItem";
            resources.ApplyResources(this.removeCustomColumnToolStripMenuItem, "removeCustomColumnToolStripMenuItem");
            this.removeCustomColumnToolStripMenuItem.Click += new System.EventHandler(this.removeCustomColumnToolStripMenuItem_Click);
            // 
            // addTranslationTableToolStripMenuItem
            // 
            this.addTranslationTableToolStripMenuItem.Name = "addTranslationTableToolStripMenuItem";
            resources.ApplyResources(this.addTranslationTableToolStripMenuItem, "addTranslationTableToolStripMenuItem");
            this.addTranslationTableToolStripMenuItem.Click += new System.EventHandler(this.addTranslationTableToolStripMenuItem_Click);
            // 
            // deleteTranslationTableToolStripMenuItem
            // 
            this.deleteTranslationTableToolStripMenuItem.Name = "deleteTranslationTableToolStripMenuItem";
            resources.ApplyResources(this.deleteTranslationTableToolStripMenuItem, "deleteTranslationTableToolStripMenuItem");
            this.deleteTranslationTableToolStripMenuItem.Click += new System.EventHandler(this.deleteTranslationTableToolStripMenuItem_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tPage1);
            this.tabControl1.Controls.Add(this.tPage7);
            this.tabControl1.Controls.Add(this.tPage11);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.UseWaitCursor = true;
            // 
            // tPage1
            // 
            this.tPage1.Controls.Add(this.tabPage7);
            resources.ApplyResources(this.tPage1, "tPage1");
            this.tPage1.Name = "tPage1";
            this.tPage1.UseVisualStyleBackColor = true;
            this.tPage1.UseWaitCursor = true;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.lb_protokolltype);
            this.tabPage7.Controls.Add(this.lblAppTypeName);
            this.tabPage7.Controls.Add(this.cmbOCRClassi);
            this.tabPage7.Controls.Add(this.panel1);
            this.tabPage7.Controls.Add(this.btn_ArchiveDocTypeRemove);
            this.tabPage7.Controls.Add(this.btn_ArchiveDocTypeEdit);
            this.tabPage7.Controls.Add(this.btn_ArchiveDocTypeAdd);
            this.tabPage7.Controls.Add(this.txtDescription);
            this.tabPage7.Controls.Add(this.txtName);
            this.tabPage7.Controls.Add(this.lblModification);
            this.tabPage7.Controls.Add(this.btn_ParseCultureAdd);
            this.tabPage7.Controls.Add(this.lstParseCultureList);
            this.tabPage7.Controls.Add(this.lstArchiveDocumentTypes);
            this.tabPage7.Controls.Add(this.btn_ParseCultureMoveDown);
            this.tabPage7.Controls.Add(this.btn_ParseCultureMoveUp);
            this.tabPage7.Controls.Add(this.btn_ParseCultureRemove);
            this.tabPage7.Controls.Add(this.cmbScenario);
            resources.ApplyResources(this.tabPage7, "tabPage7");
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.UseWaitCursor = true;
            // 
            // lb_protokolltype
            // 
            resources.ApplyResources(this.lb_protokolltype, "lb_protokolltype");
            this.lb_protokolltype.FormattingEnabled = true;
            this.lb_protokolltype.Name = "lb_protokolltype";
            this.lb_protokolltype.ThreeDCheckBoxes = true;
            this.lb_protokolltype.UseWaitCursor = true;
            // 
            // lblAppTypeName
            // 
            resources.ApplyResources(this.lblAppTypeName, "lblAppTypeName");
            this.lblAppTypeName.Name = "lblAppTypeName";
            this.lblAppTypeName.UseWaitCursor = true;
            // 
            // cmbOCRClassi
            // 
            this.cmbOCRClassi.FormattingEnabled = true;
            resources.ApplyResources(this.cmbOCRClassi, "cmbOCRClassi");
            this.cmbOCRClassi.Name = "cmbOCRClassi";
            this.cmbOCRClassi.UseWaitCursor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label23);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label19);
            this.panel1.Controls.Add(this.label18);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.label24);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.UseWaitCursor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.UseWaitCursor = true;
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            this.label23.UseWaitCursor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.UseWaitCursor = true;
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            this.label19.UseWaitCursor = true;
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            this.label18.UseWaitCursor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.label4.UseWaitCursor = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            this.label11.UseWaitCursor = true;
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            this.label24.UseWaitCursor = true;
            // 
            // btn_ArchiveDocTypeRemove
            // 
            resources.ApplyResources(this.btn_ArchiveDocTypeRemove, "btn_ArchiveDocTypeRemove");
            this.btn_ArchiveDocTypeRemove.Name = "btn_ArchiveDocTypeRemove";
            this.btn_ArchiveDocTypeRemove.UseVisualStyleBackColor = true;
            this.btn_ArchiveDocTypeRemove.UseWaitCursor = true;
            this.btn_ArchiveDocTypeRemove.Click += new System.EventHandler(this.btn_ArchiveDocTypeRemove_Click);
            // 
            // btn_ArchiveDocTypeEdit
            // 
            resources.ApplyResources(this.btn_ArchiveDocTypeEdit, "btn_ArchiveDocTypeEdit");
            this.btn_ArchiveDocTypeEdit.Name = "btn_ArchiveDocTypeEdit";
            this.btn_ArchiveDocTypeEdit.UseVisualStyleBackColor = true;
            this.btn_ArchiveDocTypeEdit.UseWaitCursor = true;
            this.btn_ArchiveDocTypeEdit.Click += new System.EventHandler(this.btn_ArchiveDocTypeEdit_Click);
            // 
            // btn_ArchiveDocTypeAdd
            // 
            resources.ApplyResources(this.btn_ArchiveDocTypeAdd, "btn_ArchiveDocTypeAdd");
            this.btn_ArchiveDocTypeAdd.Name = "btn_ArchiveDocTypeAdd";
            this.btn_ArchiveDocTypeAdd.UseVisualStyleBackColor = true;
            this.btn_ArchiveDocTypeAdd.UseWaitCursor = true;
            this.btn_ArchiveDocTypeAdd.Click += new System.EventHandler(this.btn_ArchiveDocTypeAdd_Click);
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.UseWaitCursor = true;
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.UseWaitCursor = true;
            // 
            // lblModification
            // 
            resources.ApplyResources(this.lblModification, "lblModification");
            this.lblModification.Name = "lblModification";
            this.lblModification.UseWaitCursor = true;
            // 
            // btn_ParseCultureAdd
            // 
            resources.ApplyResources(this.btn_ParseCultureAdd, "btn_ParseCultureAdd");
            this.btn_ParseCultureAdd.Name = "btn_ParseCultureAdd";
            this.btn_ParseCultureAdd.UseVisualStyleBackColor = true;
            this.btn_ParseCultureAdd.UseWaitCursor = true;
            this.btn_ParseCultureAdd.Click += new System.EventHandler(this.btn_ParseCultureAdd_Click);
            // 
            // lstParseCultureList
            // 
            this.lstParseCultureList.FormattingEnabled = true;
            resources.ApplyResources(this.lstParseCultureList, "lstParseCultureList");
            this.lstParseCultureList.Name = "lstParseCultureList";
            this.lstParseCultureList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstParseCultureList.UseWaitCursor = true;
            this.lstParseCultureList.SelectedIndexChanged += new System.EventHandler(this.lstParseCultureList_SelectedIndexChanged_1);
            // 
            // lstArchiveDocumentTypes
            // 
            this.lstArchiveDocumentTypes.FormattingEnabled = true;
            resources.ApplyResources(this.lstArchiveDocumentTypes, "lstArchiveDocumentTypes");
            this.lstArchiveDocumentTypes.Name = "lstArchiveDocumentTypes";
            this.lstArchiveDocumentTypes.UseWaitCursor = true;
            this.lstArchiveDocumentTypes.SelectedIndexChanged += new System.EventHandler(this.lstArchiveDocumentTypes_SelectedIndexChanged);
            // 
            // btn_ParseCultureMoveDown
            // 
            resources.ApplyResources(this.btn_ParseCultureMoveDown, "btn_ParseCultureMoveDown");
            this.btn_ParseCultureMoveDown.Name = "btn_ParseCultureMoveDown";
            this.btn_ParseCultureMoveDown.UseVisualStyleBackColor = true;
            this.btn_ParseCultureMoveDown.UseWaitCursor = true;
            this.btn_ParseCultureMoveDown.Click += new System.EventHandler(this.btn_ParseCultureMoveDown_Click);
            // 
            // btn_ParseCultureMoveUp
            // 
            resources.ApplyResources(this.btn_ParseCultureMoveUp, "btn_ParseCultureMoveUp");
            this.btn_ParseCultureMoveUp.Name = "btn_ParseCultureMoveUp";
            this.btn_ParseCultureMoveUp.UseVisualStyleBackColor = true;
            this.btn_ParseCultureMoveUp.UseWaitCursor = true;
            this.btn_ParseCultureMoveUp.Click += new System.EventHandler(this.btn_ParseCultureMoveUp_Click);
            // 
            // btn_ParseCultureRemove
            // 
            resources.ApplyResources(this.btn_ParseCultureRemove, "btn_ParseCultureRemove");
            this.btn_ParseCultureRemove.Name = "btn_ParseCultureRemove";
            this.btn_ParseCultureRemove.UseVisualStyleBackColor = true;
            this.btn_ParseCultureRemove.UseWaitCursor = true;
            this.btn_ParseCultureRemove.Click += new System.EventHandler(this.btn_ParseCultureRemove_Click);
            // 
            // cmbScenario
            // 
            this.cmbScenario.FormattingEnabled = true;
            resources.ApplyResources(this.cmbScenario, "cmbScenario");
            this.cmbScenario.Name = "cmbScenario";
            this.cmbScenario.UseWaitCursor = true;
            // 
            // tPage7
            // 
            this.tPage7.Controls.Add(this.tabPage_Validation);
            resources.ApplyResources(this.tPage7, "tPage7");
            this.tPage7.Name = "tPage7";
            this.tPage7.UseVisualStyleBackColor = true;
            this.tPage7.UseWaitCursor = true;
            // 
            // tabPage_Validation
            // 
            this.tabPage_Validation.Controls.Add(this.cbShowAllPages);
            this.tabPage_Validation.Controls.Add(this.cbRejectForUsers);
            this.tabPage_Validation.Controls.Add(this.groupBox1);
            this.tabPage_Validation.Controls.Add(this.label10);
            this.tabPage_Validation.Controls.Add(this.cmbDisplayCulture);
            resources.ApplyResources(this.tabPage_Validation, "tabPage_Validation");
            this.tabPage_Validation.Name = "tabPage_Validation";
            this.tabPage_Validation.UseWaitCursor = true;
            // 
            // cbShowAllPages
            // 
            resources.ApplyResources(this.cbShowAllPages, "cbShowAllPages");
            this.cbShowAllPages.Name = "cbShowAllPages";
            this.cbShowAllPages.UseVisualStyleBackColor = true;
            this.cbShowAllPages.UseWaitCursor = true;
            // 
            // cbRejectForUsers
            // 
            resources.ApplyResources(this.cbRejectForUsers, "cbRejectForUsers");
            this.cbRejectForUsers.Name = "cbRejectForUsers";
            this.cbRejectForUsers.UseVisualStyleBackColor = true;
            this.cbRejectForUsers.UseWaitCursor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.colorizeBobGroupsControl1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.UseWaitCursor = true;
            // 
            // colorizeBobGroupsControl1
            // 
            this.colorizeBobGroupsControl1.BackColor = System.Drawing.Color.White;
            this.colorizeBobGroupsControl1.DefaultColor = false;
            resources.ApplyResources(this.colorizeBobGroupsControl1, "colorizeBobGroupsControl1");
            this.colorizeBobGroupsControl1.Name = "colorizeBobGroupsControl1";
            this.colorizeBobGroupsControl1.SelectedFieldErrorColor = System.Drawing.Color.White;
            this.colorizeBobGroupsControl1.SelectedFieldErrorText = "Selected Field Error";
            this.colorizeBobGroupsControl1.SelectedFieldOkColor = System.Drawing.Color.White;
            this.colorizeBobGroupsControl1.SelectedFieldOkText = "Selected Field OK";
            this.colorizeBobGroupsControl1.SelectedTableRowColor = System.Drawing.Color.White;
            this.colorizeBobGroupsControl1.SelectedTableRowText = "Selected Table Row";
            this.colorizeBobGroupsControl1.StandardGroupColor = System.Drawing.Color.White;
            this.colorizeBobGroupsControl1.StandardGroupText = "Standard Group";
            this.colorizeBobGroupsControl1.TableGroupColor = System.Drawing.Color.White;
            this.colorizeBobGroupsControl1.TableGroupText = "Table Group";
            this.colorizeBobGroupsControl1.UseWaitCursor = true;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            this.label10.UseWaitCursor = true;
            // 
            // cmbDisplayCulture
            // 
            this.cmbDisplayCulture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbDisplayCulture, "cmbDisplayCulture");
            this.cmbDisplayCulture.Name = "cmbDisplayCulture";
            this.cmbDisplayCulture.Sorted = true;
            this.cmbDisplayCulture.UseWaitCursor = true;
            this.cmbDisplayCulture.SelectedIndexChanged += new System.EventHandler(this.cmbDisplayCulture_SelectedIndexChanged);
            // 
            // tPage11
            // 
            this.tPage11.Controls.Add(this.tabPage_Limits);
            resources.ApplyResources(this.tPage11, "tPage11");
            this.tPage11.Name = "tPage11";
            this.tPage11.UseVisualStyleBackColor = true;
            this.tPage11.UseWaitCursor = true;
            // 
            // tabPage_Limits
            // 
            this.tabPage_Limits.Controls.Add(this.groupBox6);
            this.tabPage_Limits.Controls.Add(this.groupBox5);
            resources.ApplyResources(this.tabPage_Limits, "tabPage_Limits");
            this.tabPage_Limits.Name = "tabPage_Limits";
            this.tabPage_Limits.UseWaitCursor = true;
            // 
            // groupBox6
            // 
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Controls.Add(this.label20);
            this.groupBox6.Controls.Add(this.cbSeparationPhrase);
            this.groupBox6.Controls.Add(this.label21);
            this.groupBox6.Controls.Add(this.tbSeparationPhrase);
            this.groupBox6.Controls.Add(this.cbBarcodeContent);
            this.groupBox6.Controls.Add(this.tbBarcodeContent);
            this.groupBox6.Controls.Add(this.cbSeparatorBarCode);
            this.groupBox6.Controls.Add(this.label5);
            this.groupBox6.Controls.Add(this.checkBoxStopAttachment);
            this.groupBox6.Controls.Add(this.label17);
            this.groupBox6.Controls.Add(this.checkBoxImagesAfterStop);
            this.groupBox6.Controls.Add(this.label12);
            this.groupBox6.Controls.Add(this.numericUpDown1);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            this.groupBox6.UseWaitCursor = true;
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            this.label20.UseWaitCursor = true;
            // 
            // cbSeparationPhrase
            // 
            resources.ApplyResources(this.cbSeparationPhrase, "cbSeparationPhrase");
            this.cbSeparationPhrase.Name = "cbSeparationPhrase";
            this.cbSeparationPhrase.UseVisualStyleBackColor = true;
            this.cbSeparationPhrase.UseWaitCursor = true;
            this.cbSeparationPhrase.CheckedChanged += new System.EventHandler(this.cbSeparationPhrase_CheckedChanged);
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            this.label21.UseWaitCursor = true;
            // 
            // tbSeparationPhrase
            // 
            resources.ApplyResources(this.tbSeparationPhrase, "tbSeparationPhrase");
            this.tbSeparationPhrase.Name = "tbSeparationPhrase";
            this.tbSeparationPhrase.UseWaitCursor = true;
            // 
            // cbBarcodeContent
            // 
            resources.ApplyResources(this.cbBarcodeContent, "cbBarcodeContent");
            this.cbBarcodeContent.Name = "cbBarcodeContent";
            this.cbBarcodeContent.UseVisualStyleBackColor = true;
            this.cbBarcodeContent.UseWaitCursor = true;
            this.cbBarcodeContent.CheckedChanged += new System.EventHandler(this.cbBarcodeContent_CheckedChanged);
            // 
            // tbBarcodeContent
            // 
            resources.ApplyResources(this.tbBarcodeContent, "tbBarcodeContent");
            this.tbBarcodeContent.Name = "tbBarcodeContent";
            this.tbBarcodeContent.UseWaitCursor = true;
            // 
            // cbSeparatorBarCode
            // 
            this.cbSeparatorBarCode.DisplayMember = "DisplayName";
            this.cbSeparatorBarCode.FormattingEnabled = true;
            resources.ApplyResources(this.cbSeparatorBarCode, "cbSeparatorBarCode");
            this.cbSeparatorBarCode.Name = "cbSeparatorBarCode";
            this.cbSeparatorBarCode.UseWaitCursor = true;
            this.cbSeparatorBarCode.SelectedIndexChanged += new System.EventHandler(this.cbSeparatorBarCode_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            this.label5.UseWaitCursor = true;
            // 
            // checkBoxStopAttachment
            // 
            resources.ApplyResources(this.checkBoxStopAttachment, "checkBoxStopAttachment");
            this.checkBoxStopAttachment.Name = "checkBoxStopAttachment";
            this.checkBoxStopAttachment.UseVisualStyleBackColor = true;
            this.checkBoxStopAttachment.UseWaitCursor = true;
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            this.label17.UseWaitCursor = true;
            // 
            // checkBoxImagesAfterStop
            // 
            resources.ApplyResources(this.checkBoxImagesAfterStop, "checkBoxImagesAfterStop");
            this.checkBoxImagesAfterStop.Name = "checkBoxImagesAfterStop";
            this.checkBoxImagesAfterStop.UseVisualStyleBackColor = true;
            this.checkBoxImagesAfterStop.UseWaitCursor = true;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.label12.UseWaitCursor = true;
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.UseWaitCursor = true;
            this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupBox5
            // 
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Controls.Add(this.label14);
            this.groupBox5.Controls.Add(this.checkBox_SkipPage);
            this.groupBox5.Controls.Add(this.label16);
            this.groupBox5.Controls.Add(this.label15);
            this.groupBox5.Controls.Add(this.label13);
            this.groupBox5.Controls.Add(this.numericUpDown_MinSkipPageChars2);
            this.groupBox5.Controls.Add(this.numericUpDown_MinSkipPageChars1);
            this.groupBox5.Controls.Add(this.numericUpDown_MinAlphaCharsPercent);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            this.groupBox5.UseWaitCursor = true;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            this.label14.UseWaitCursor = true;
            // 
            // checkBox_SkipPage
            // 
            resources.ApplyResources(this.checkBox_SkipPage, "checkBox_SkipPage");
            this.checkBox_SkipPage.Name = "checkBox_SkipPage";
            this.checkBox_SkipPage.UseVisualStyleBackColor = true;
            this.checkBox_SkipPage.UseWaitCursor = true;
            this.checkBox_SkipPage.CheckedChanged += new System.EventHandler(this.checkBox_SkipPage_CheckedChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            this.label16.UseWaitCursor = true;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            this.label15.UseWaitCursor = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            this.label13.UseWaitCursor = true;
            // 
            // numericUpDown_MinSkipPageChars2
            // 
            resources.ApplyResources(this.numericUpDown_MinSkipPageChars2, "numericUpDown_MinSkipPageChars2");
            this.numericUpDown_MinSkipPageChars2.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDown_MinSkipPageChars2.Name = "numericUpDown_MinSkipPageChars2";
            this.numericUpDown_MinSkipPageChars2.UseWaitCursor = true;
            // 
            // numericUpDown_MinSkipPageChars1
            // 
            resources.ApplyResources(this.numericUpDown_MinSkipPageChars1, "numericUpDown_MinSkipPageChars1");
            this.numericUpDown_MinSkipPageChars1.Maximum = new decimal(new int[] {
            90000,
            0,
            0,
            0});
            this.numericUpDown_MinSkipPageChars1.Name = "numericUpDown_MinSkipPageChars1";
            this.numericUpDown_MinSkipPageChars1.UseWaitCursor = true;
            // 
            // numericUpDown_MinAlphaCharsPercent
            // 
            resources.ApplyResources(this.numericUpDown_MinAlphaCharsPercent, "numericUpDown_MinAlphaCharsPercent");
            this.numericUpDown_MinAlphaCharsPercent.Name = "numericUpDown_MinAlphaCharsPercent";
            this.numericUpDown_MinAlphaCharsPercent.UseWaitCursor = true;
            // 
            // tabPage15
            // 
            this.tabPage15.Controls.Add(this.tabControl_Amounts);
            resources.ApplyResources(this.tabPage15, "tabPage15");
            this.tabPage15.Name = "tabPage15";
            // 
            // tabControl_Amounts
            // 
            this.tabControl_Amounts.Controls.Add(this.tabPage_Currencies);
            resources.ApplyResources(this.tabControl_Amounts, "tabControl_Amounts");
            this.tabControl_Amounts.Name = "tabControl_Amounts";
            this.tabControl_Amounts.SelectedIndex = 0;
            // 
            // tabPage_Currencies
            // 
            resources.ApplyResources(this.tabPage_Currencies, "tabPage_Currencies");
            this.tabPage_Currencies.Name = "tabPage_Currencies";
            this.tabPage_Currencies.UseVisualStyleBackColor = true;
            // 
            // btn_expcoll
            // 
            resources.ApplyResources(this.btn_expcoll, "btn_expcoll");
            this.btn_expcoll.Name = "btn_expcoll";
            this.btn_expcoll.UseVisualStyleBackColor = true;
            this.btn_expcoll.UseWaitCursor = true;
            this.btn_expcoll.Click += new System.EventHandler(this.btn_expcoll_Click);
            // 
            // btn_Apply
            // 
            resources.ApplyResources(this.btn_Apply, "btn_Apply");
            this.btn_Apply.Name = "btn_Apply";
            this.btn_Apply.UseVisualStyleBackColor = true;
            this.btn_Apply.UseWaitCursor = true;
            this.btn_Apply.Click += new System.EventHandler(this.btn_Apply_Click);
            // 
            // invoiceDateMethodSettingsControl
            // 
            resources.ApplyResources(this.invoiceDateMethodSettingsControl, "invoiceDateMethodSettingsControl");
            this.invoiceDateMethodSettingsControl.Name = "invoiceDateMethodSettingsControl";
            this.invoiceDateMethodSettingsControl.Practice = null;
            // 
            // button_box
            // 
            this.button_box.Controls.Add(this.btn_expcoll);
            this.button_box.Controls.Add(this.btnOk);
            this.button_box.Controls.Add(this.btn_Apply);
            this.button_box.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.button_box, "button_box");
            this.button_box.Name = "button_box";
            this.button_box.UseWaitCursor = true;
            // 
            // SettingsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.CausesValidation = false;
            this.Controls.Add(this.button_box);
            this.Controls.Add(this.splitContainer2);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.Name = "SettingsDialog";
            this.ShowIcon = false;
            this.UseWaitCursor = true;
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tPage1.ResumeLayout(false);
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tPage7.ResumeLayout(false);
            this.tabPage_Validation.ResumeLayout(false);
            this.tabPage_Validation.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tPage11.ResumeLayout(false);
            this.tabPage_Limits.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_MinSkipPageChars2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_MinSkipPageChars1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_MinAlphaCharsPercent)).EndInit();
            this.tabPage15.ResumeLayout(false);
            this.tabControl_Amounts.ResumeLayout(false);
            this.button_box.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


    }
}
