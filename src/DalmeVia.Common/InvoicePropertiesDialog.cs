/*
 * Holds the state of the invoice properties dialog: strategy objects, custom editor controls, the
 * edited project, six scripting controls, string and integer constants, a few bool flags and the
 * Windows Forms controls of the form. Every field is private except currencies, which is public
 * and so is the only control that code outside this class can reach directly. Apart from the
 * constants, only FieldNameChanged and menutreeCollapsedAll have initializers, and both set false,
 * which is also the default. Every other reference field starts null and every other bool starts
 * false until some member assigns it.
 */
using System.Windows.Forms;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Data.Xml.Norm.Design;
using ProjectBaseBCC;
using DrabeTix.Diagnostics;
using DrabeTix.SnapMatch;

namespace DalmeVia.Common
{
	/// <summary>
	/// Modal dialog for the properties of an invoice handling project.
	/// </summary>
	//--------------------------------------------------------------------------
	public partial class InvoicePropertiesDialog : Form
	{
		#region ========================================================= private strategies ==

		/// <summary>
		/// Six strategy references of different types, each null until assigned. bobStrategy is
		/// typed BobDocument rather than a strategy type, so only BobDocument members are available
		/// through it.
		/// </summary>
		private InvoiceDocumentTypeStrategy channelStrategy;
		private InvoiceApplicationStrategy projectStrategy;
        private GenericStrategy genericStrategy;
        private BobDocument bobStrategy;
        private GenericApplicationStrategy genappStrategy;
        private BaseApplicationStrategy baseAppStrategy;

        /// <summary>
        /// Typed as their own control classes rather than Control, so their specific members stay
        /// reachable without casts.
        /// </summary>
        private ArchiveDocumentTypesControl archiveDocumentTypesControl;
		private CompanyCodesControl companyCodesControl;

		/// <summary>Control for Language-Currency translation list.</summary>
		public WordTranslationControl currencies;
		/// <summary>
		/// Same type as the public currencies field but private, so only this class can reach these
		/// two translation lists.
		/// </summary>
		private WordTranslationControl expenses;
		private WordTranslationControl amountphrases;
        private PhraseListControl creditPhraseList;

		#endregion

		#region ========================================================= protected members ==

		/// <summary>Contains the project of the dialog.</summary>
		private	Project						project;

        /// <summary>
        /// Starts false, so regional VAT rates count as off until a member of this class sets the
        /// flag.
        /// </summary>
        private bool regionalVatRates;
		/// <summary>
		/// Null until assigned, so any path built from it must be built after it is set.
		/// </summary>
		private string configPath;

        /// <summary>
        /// One field manager, one output channel dialog and one field sequence per dialog instance,
        /// shared by all members of this class.
        /// </summary>
        private NormFieldManager           normFields;

        private OutputChannelDialog        outputChannelDialog;
        private FieldSequence              fieldSequence;

		/// <summary>
		/// The full namespace is written out because the DrabeTix.Runtime using directive does not
		/// bring the nested ScriptingHost namespace into scope. All six scripting controls start
		/// null.
		/// </summary>
		private DrabeTix.Runtime.ScriptingHost.ScriptingControl sccDataExtraction;
		private DrabeTix.Runtime.ScriptingHost.ScriptingControl sccCustomExtraction;
		private DrabeTix.Runtime.ScriptingHost.ScriptingControl sccValidationPoolClosing;
		private DrabeTix.Runtime.ScriptingHost.ScriptingControl sccValidationPoolLoaded;
		private DrabeTix.Runtime.ScriptingHost.ScriptingControl sccValidationFieldChanged;
        private DrabeTix.Runtime.ScriptingHost.ScriptingControl sccValidationFieldDeactivated;

        #endregion

		#region ========================================================= private members ==

		// for norm file maintaining 
		private const string invoicevendor = "InvoiceVendor";
		/// <summary>
		/// Private constants are fixed at compile time, so a new value here reaches every use in
		/// this class at once and nothing outside it.
		/// </summary>
		private const string invoicevatid = "InvoiceVatID";
		private const string invoicerecipient = "InvoiceRecipient";
		private const string companycode = "CompanyCode";
		private const string invoiceitems = "InvoiceItems"; // PROD00013129
        
        /// <summary>
        /// Bool guard that starts false; as an instance field it is seen by every member of this
        /// dialog object.
        /// </summary>
        private bool initializing;

        /// <summary>
        /// Lowercase table names for the currency and item unit translation tables, fixed at
        /// compile time.
        /// </summary>
        private const string CurrencyTranslationTableName = "currencies";
        private const string ItemUnitTranslationTableName = "itemunits";

        //RD-1444 diverse incl. Externe Aufrufe
        private bool FieldNameChanged = false;
        /// <summary>
        /// Null until a tree node is stored, so any reader has to allow for null.
        /// </summary>
        private TreeNode actTreenode;
        private bool menutreeCollapsedAll = false; //Defaultmäßig sollen alle Nodes aufgeklappt sein

        /// <summary>
        /// The literal "&lt;empty&gt;" differs from string.Empty, so a blank value and this
        /// placeholder never compare equal.
        /// </summary>
        private const string empty = "<empty>"; //RD-1734

        
        
        //RD-1444 komplette Änderung - Rules in Treeview implementieren
        private const int RulesIndex = 5;
        #endregion

        #region ========================================================= controls ==

        /// <summary>
        /// Container typed as IContainer, null until assigned.
        /// </summary>
        private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Several page fields here are typed UserControl, not TabPage: tabPageColor, tabPage1,
		/// tabPage2, tabPage5, tabPage7 and the tabPage_ fields for limits, other, dc, sc,
		/// validation and receiving countries. tabPage8 to tabPage12, tabPage15 and
		/// tabPage_Currencies are real TabPage objects, so code has to treat the two kinds
		/// differently.
		/// </summary>
		private System.Windows.Forms.UserControl tabPageColor;
        private System.Windows.Forms.UserControl tabPage2;
        private System.Windows.Forms.Button btnEditEmail;
        private System.Windows.Forms.Button btnRemoveEmail;
        private System.Windows.Forms.Button btnAddEmail;
        private System.Windows.Forms.ListBox lbEmails;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox cbEnableExtractTableData;
        private System.Windows.Forms.UserControl tabPage1;
        private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnEditOrderNumber;
		private System.Windows.Forms.Button btnRemoveOrderNumber;
		private System.Windows.Forms.ListBox lbOrderNumbers;
		private System.Windows.Forms.Button btnAddOrderNumber;
        
        /// <summary>
        /// Check boxes for matching order numbers and line items against downloaded data and for
        /// line item VAT and expenses; each starts unchecked.
        /// </summary>
        private System.Windows.Forms.CheckBox cbCheckOrderNumberAgainstDownload;
		private System.Windows.Forms.UserControl tabPage5;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnEditVatRate;
		private System.Windows.Forms.Button btnRemoveVatRate;
		private System.Windows.Forms.ListBox lbVatRates;
		private System.Windows.Forms.Button btnAddVatRate;
        private System.Windows.Forms.CheckBox cbLineItemVatAmount;
        private System.Windows.Forms.CheckBox cbLineItemExpenses;
        private System.Windows.Forms.CheckBox cbCheckLineItemsAgainstDownload;
        private System.Windows.Forms.CheckBox cbUsePO4VendID;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblSnapMatchTolerance;
        /// <summary>
        /// Single tolerance input declared beside lblSnapMatchTolerance; the quantity and unit
        /// price tolerances have their own inputs further down.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numMappingTolerance;
        /// <summary>
        /// The regular expression flag is declared together with two list boxes, lbOrderRegExp and
        /// lbOrderRegExpView, kept as separate controls.
        /// </summary>
        private System.Windows.Forms.CheckBox cbUseRegularExpression;
        private System.Windows.Forms.ListBox lbOrderRegExp;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ListBox lbOrderRegExpView;

        // ---------- BUG 8670 --------------
        private System.Windows.Forms.TabControl tabControl2;
        /// <summary>
        /// Four TabPage fields and four VAT list boxes, lbVatRates1 to lbVatRates4, separate from
        /// lbVatRates; a fifth pair, tabPage12 and lbVatRates5, is declared further down.
        /// </summary>
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.TabPage tabPage9;
        private System.Windows.Forms.TabPage tabPage10;
        private System.Windows.Forms.TabPage tabPage11;
        private System.Windows.Forms.ListBox lbVatRates1;
        private System.Windows.Forms.ListBox lbVatRates2;
        private System.Windows.Forms.ListBox lbVatRates3;
        private System.Windows.Forms.ListBox lbVatRates4;
        //---------------------------------------------
        // DisplayCulture
        private System.Windows.Forms.ComboBox cmbDisplayCulture;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        // ---------- BEP 945:1 --------------
        private System.Windows.Forms.RadioButton rbAmountAbsolut;
        private System.Windows.Forms.RadioButton rbQuantityPercent;
        private System.Windows.Forms.RadioButton rbQuantityAbsolut;
        private System.Windows.Forms.NumericUpDown numMappingQuantityTolerance;
        private System.Windows.Forms.RadioButton rbUnitPricePercent;
        private System.Windows.Forms.RadioButton rbUnitPriceAbsolut;
        private System.Windows.Forms.NumericUpDown numMappingUnitPriceTolerance;
        private System.Windows.Forms.RadioButton rbAmountPercent;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox cbMapOnlyWithReadPONumbers;
        // ---------- END BEP 945:1 --------------
		private System.Windows.Forms.UserControl tabPage_Limits;
		private System.Windows.Forms.UserControl tabPage_Other;
		// ----- RD-1396/RD-1397 einstellbare Limit Parameetereinstellungen ---
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label label13;
		/// <summary>
		/// Both inputs carry the same trailing annotation, so the annotation alone does not tell
		/// the first from the second.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDown_MinSkipPageChars1;//MinSkipPageChars;
		private System.Windows.Forms.NumericUpDown numericUpDown_MinSkipPageChars2;//MinSkipPageChars;
		private System.Windows.Forms.NumericUpDown numericUpDown_MinAlphaCharsPercent;//MinAlphaCharsPercent;
		private System.Windows.Forms.CheckBox checkBox_SkipPage; //SkipPage
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.GroupBox groupBox6;
		/// <summary>
		/// numericUpDown1 has a generic name and is identified only by its trailing annotation.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDown1;//maxPDFimages;
        private System.Windows.Forms.CheckBox checkBoxImagesAfterStop;//imagesAfterStop;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox checkBoxStopAttachment;//stopAttachment;
        private System.Windows.Forms.TabPage tabPage_Currencies;
        private System.Windows.Forms.UserControl tabPage_dc;
        private System.Windows.Forms.UserControl tabPage_sc;
        /// <summary>
        /// Amount settings use their own TabControl, with tabPage15 and tabPage_Currencies as
        /// TabPage fields.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl_Amounts;
        private System.Windows.Forms.TabPage tabPage15;
        private System.Windows.Forms.UserControl tabPage_Validation;
        private System.Windows.Forms.UserControl tabPage_ReceivingCountries;
        private System.Windows.Forms.CheckBox cbIgnoreCCAtVendor;
        /// <summary>
        /// Custom settings control for the invoice date method, held by its own type.
        /// </summary>
        private InvoiceDateMethodSettingsControl invoiceDateMethodSettingsControl;
        private System.Windows.Forms.UserControl tabPage7;
        private System.Windows.Forms.CheckBox cbTrainingForUsers;
        private System.Windows.Forms.Label lblCountry;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtName;
        /// <summary>
        /// Split container with an expand and collapse button; the collapsed state is tracked in
        /// menutreeCollapsedAll above.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Button btn_expcoll;
        /// <summary>
        /// One context menu strip, with menu items for custom fields, custom columns, custom field
        /// tables, rules, rule export and import, and translation tables declared separately below.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem addNewCustomFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeCustomFieldToolStripMenuItem;
		// BEG RD-1443
        private System.Windows.Forms.ToolStripMenuItem addNewRuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeRuleToolStripMenuItem;
		// END RD-1443
        private System.Windows.Forms.Button RecoStarButton; // BEP:PROD00013350
        private System.Windows.Forms.Button DrabeTixButton;
        // RDC-47
        private System.Windows.Forms.CheckBox cbCustomForms;
        /// <summary>
        /// Paired with cbCustomForms; both start unchecked.
        /// </summary>
        private System.Windows.Forms.CheckBox cbCustomFreeForms;
        /// <summary>
        /// Attaching and detaching rules and managing custom columns are separate menu items on the
        /// same strip.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem attachRuleToFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detachRuleFromFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addNewCustomColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeCustomColumnToolStripMenuItem;
        // BG-10870
        private System.Windows.Forms.CheckBox cbLineItemsQualifier;
        private System.Windows.Forms.ToolStripMenuItem addNewCustomFieldTableToolStripMenuItem;
        private System.Windows.Forms.TabPage tabPage12;
        private System.Windows.Forms.ListBox lbVatRates5;
        // RDC-1185
        private ColorizeFieldGroupsControl cfgc1;
		// BG-14560
        private System.Windows.Forms.ComboBox cbSeparatorBarCode;
        private System.Windows.Forms.Label label5;
        // RDC-1149 
		private System.Windows.Forms.ListBox lstParseCultureList;
        private System.Windows.Forms.Button btn_ParseCultureMoveDown;
        private System.Windows.Forms.Button btn_ParseCultureMoveUp;
        private System.Windows.Forms.Button btn_ParseCultureRemove;
        private System.Windows.Forms.Button btn_ParseCultureAdd;
        private System.Windows.Forms.Label lblAppTypeName;

        // RDC-1274
        private System.Windows.Forms.Label label18;
        /// <summary>
        /// Text box for bar code content, paired with its enabling check box.
        /// </summary>
        private System.Windows.Forms.TextBox tbBarcodeContent;
        private System.Windows.Forms.CheckBox cbBarcodeContent;

        private System.Windows.Forms.Label lblModification;
        // RDC-1362 (Shows the modification state of inbox routing scripts linked with this channel)
        private System.Windows.Forms.Label label19;
        /// <summary>
        /// Separation phrase flag; the phrases themselves have a separate edit button,
        /// btnEditSeparatorPhrases.
        /// </summary>
        private System.Windows.Forms.CheckBox cbSeparationPhrase;
        private System.Windows.Forms.CheckBox cbAllowRejectForUsers;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.Button btnEditSeparatorPhrases;
        /// <summary>
        /// Menu items for exporting one rule, exporting several rules and importing rules.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem exportRuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportRulesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importRulesToolStripMenuItem;  // RDC-1816 - Rules Export/Import

        // RD-2298
        private System.Windows.Forms.CheckBox cbItemNumSecureNumCheck;
		/// <summary>
		/// Check box and text box for a secure key, kept as two separate controls.
		/// </summary>
		private System.Windows.Forms.CheckBox cbSecureKey;
		private System.Windows.Forms.TextBox txtSecKey;

		//RDC-1885
		private System.Windows.Forms.CheckBox checkBox1;
        /// <summary>
        /// Menu items for adding, deleting and renaming translation tables.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem addNewTranslationTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteTranslationTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameTranslationTableToolStripMenuItem;
        // RDC-986
        private System.Windows.Forms.GroupBox groupBox7;
        /// <summary>
        /// numericUpDown2 has a generic name; label20 and groupBox7 are declared with it.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDown2;
        private System.Windows.Forms.Label label20;
        #endregion
    }
}
