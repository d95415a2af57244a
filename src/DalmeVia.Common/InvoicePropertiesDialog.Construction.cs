/*
 * Builds the invoice properties dialog from the current project and the given output channel, and
 * keeps the field tree in step when a field is renamed or removed. The constructor casts the
 * channel and project strategies to the types it knows, loads norm field settings from the
 * project's extraction configuration (or a Bob template plus the channel's components), prunes the
 * configuration menu by country and strategy type, then fills the tree and loads each control from
 * the invoice strategy when there is one. Most invoice-only settings are loaded only when
 * channelStrategy is non-null. The constructor keeps initializing true until its last line, and
 * the rename handler rebuilds tree nodes and rewrites fieldpath and the norm field step lists
 * together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.XPath;
using DrabeTix.Data.Xml.Norm.Design;

namespace DalmeVia.Common
{
    public partial class InvoicePropertiesDialog : Form
    {
        /// <summary>
        /// One editor control per translation table, keyed by table name; cleared and refilled in
        /// the constructor only when the channel has an invoice strategy.
        /// </summary>
        public Dictionary<string, WordTranslationControl> wtclist = new Dictionary<string, WordTranslationControl>();

        /// <summary>
        /// Maps a field key to the FullPath of its node in MenuTree. The key is the parent field
        /// name followed directly by the field name, so column "Qty" under "Items" has key
        /// "ItemsQty" and a top-level field uses its bare name.
        /// </summary>
        private Dictionary<string, string> fieldpath = new Dictionary<string, string>();
        private Dictionary<string, string> rulepath = new Dictionary<string, string>();
        /// <summary>
        /// Reset in the constructor to hold just the item unit and currency table names.
        /// </summary>
        private List<string> internalTranslationTables = new List<string>();

        // Configuration Tree
        private readonly Dictionary<string, UserControl> menuTreeConfiguration = new Dictionary<string, UserControl> {
            {"General", null},
            {"General\\Name", null},
            {"General\\Receiving Countries", null},
            {"Configuration", null},
            {"Configuration\\Archive Document Types", null},
            {"Configuration\\Validation", null},
            {"Configuration\\Field Zone Color", null},
            {"Fields", null},
            {"Fields\\Display Culture", null},
            {"Fields\\Sending Countries", null},
            {"Fields\\Rules", null},
            {"Fields\\Rules\\Display", null},
            {"Fields\\Rules\\Display\\Confirmation Rules", null},
            {"Fields\\Rules\\Display\\Custom Rules", null},
            {"Fields\\Rules\\Display\\Predefined Rules", null},
            {"Fields\\Rules\\Export SAP", null},
            {"Fields\\Rules\\Export SAP\\Confirmation Rules", null},
            {"Fields\\Rules\\Export SAP\\Custom Rules", null},
            {"Fields\\Rules\\Export SAP\\Predefined Rules", null},
            {"Fields\\Rules\\Export Validation", null},
            {"Fields\\Rules\\Export Validation\\Custom Rules", null},
            {"Fields\\Rules\\Export Validation\\Predefined Rules", null},
            {"Fields\\Rules\\Extraction", null},
            {"Fields\\Rules\\Extraction\\Confirmation Rules", null},
            {"Fields\\Rules\\Extraction\\Custom Rules", null},
            {"Fields\\Rules\\Extraction\\Predefined Rules", null},
            {"Fields\\Rules\\Manual Input", null},
            {"Fields\\Rules\\Manual Input\\Confirmation Rules", null},
            {"Fields\\Rules\\Manual Input\\Custom Rules", null},
            {"Fields\\Rules\\Manual Input\\Predefined Rules", null},
            {"Fields\\Rules\\Translation tables", null},
            {"Fields\\Predefined Fields", null},
            {"Fields\\Predefined Fields\\Amounts", null},
            {"Fields\\Predefined Fields\\Amounts\\VAT Rates", null},
            {"Fields\\Predefined Fields\\Amounts\\Currencies", null},
            {"Fields\\Custom Fields", null},
            {"Fields\\Predefined Fields\\PONumbers", null},
            {"Advanced", null},
            {"Advanced\\Skip Pages", null},
            {"Advanced\\Other", null},
            {"Advanced\\Scripting", null},
            {"Advanced\\Scripting\\Custom Extraction", null},
            {"Advanced\\Scripting\\Data Extraction", null},
            {"Advanced\\Scripting\\Validation (Document Loaded)", null},
            {"Advanced\\Scripting\\Validation (Document Closing)", null},
            {"Advanced\\Scripting\\Validation (Field Changed)", null},
            {"Advanced\\Scripting\\Validation (Field Deactivated)", null}
        };

        // Configuration Tree if currently a field is selected
        private readonly Dictionary<string, UserControl> additionalMenuOnField = new Dictionary<string, UserControl> {
           {"InvoiceRequesterEmail\\Email Address List", null},
           {"InvoiceCreditMemo\\Phrases List", null}
        };

        // Definition of field tree groupings
        private readonly Dictionary<string, TreeNodeGroup> predefinedFieldGroups = new Dictionary<string, TreeNodeGroup> {
            {"CompanyCode", new TreeNodeGroup("CompanyCode", "InvoiceRecipient",
                new List<string> { "InvoiceRecipientName", "InvoiceRecipientName2", "InvoiceRecipientVatID" })},
            {"InvoiceVendorNumber", new TreeNodeGroup("InvoiceVendorNumber", "InvoiceVendor",
                new List<string>(new [] {
                    "InvoiceVatID", "InvoiceVatID1", "InvoiceVatID2","InvoiceVatID3", "InvoiceVatID4", "InvoiceVatID5",
                    "InvoiceVendorBankAccount","InvoiceVendorBankName", "InvoiceVendorBankNumber","InvoiceVendorCity",
                    "InvoiceVendorIBAN","InvoiceVendorName","InvoiceVendorName2","InvoiceVendorPOBOX","InvoiceVendorPOBOXZIP",
                    "InvoiceVendorState","InvoiceVendorStreet","InvoiceVendorSWIFT","InvoiceVendorZIP" }))},
            {"PONumbers", new TreeNodeGroup("PONumbers", "Elements",
                new List<string>(new [] {
                    "InvoiceOrderNumber","ListPO" }))},
            {"Amounts", new TreeNodeGroup("Amounts", "Elements",
                new List<string>(new [] {
                    "InvoiceCurrency", "InvoiceFreightAmount", "InvoiceHandlingCharges", "InvoiceNetAmount", "InvoiceTotalAmount",
                    "InvoiceTotalTaxAmount", "InvoiceVatAmount", "InvoiceVatAmount1", "InvoiceVatAmount2", "InvoiceVatAmount3",
                    "InvoiceVatAmount4", "InvoiceVatRate", "InvoiceVatRate1", "InvoiceVatRate2", "InvoiceVatRate3", "InvoiceVatRate4",
                    "InvoiceVatAmountGST", "InvoiceVatAmountHST", "InvoiceVatAmountPSTQST", "InvoiceVatRateGST",
                    "InvoiceVatRateHST", "InvoiceVatRatePSTQST", "InvoiceAssessable", "InvoiceEducationCess", "InvoiceExciseDuty",
                    "InvoiceSAHECess" }))},           
            {"ShipTo", new TreeNodeGroup("ShipTo", "Elements",
                new List<string>(new [] {
                    "ShipCity", "ShipCountry", "ShipHouseNumber", "ShipRegion", "ShipStreet", "ShipZIP"}))},
            {"RemitTo", new TreeNodeGroup("RemitTo", "Elements",
                new List<string>(new [] {
                    "RemitCity", "RemitCountry", "RemitHouseNumber", "RemitRegion", "RemitStreet", "RemitZIP" }))}
        };
        #region construction

        /// <summary>
        /// Needs ProjectManager.Instance.CurrentProject to be loaded, because every project-level
        /// strategy, path and descriptor is read from it. The order matters: designer controls must
        /// exist before they are filled, normFields must exist before fieldSequence and the
        /// translation controls use it, and the menu dictionary must be pruned before fillTreeView
        /// runs.
        /// </summary>
        public InvoicePropertiesDialog(OutputChannel channel)
        {
            // It is cleared only on the constructor's last line, so it stays true if the
            // constructor returns at the repository-version check.
            initializing = true;
            FormClosing += InvoicePropertiesDialog_FormClosing;

            Channel = channel;
            // Each "as" cast gives null when the strategy has another type; the later branches
            // test channelStrategy and bobStrategy for null to tell invoice, Bob and other
            // channels apart.
            channelStrategy = Channel.Strategy as InvoiceDocumentTypeStrategy;
            genericStrategy = Channel.Strategy as GenericStrategy;
            bobStrategy = Channel.Strategy as BobDocument;
            projectStrategy = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy as InvoiceApplicationStrategy;
            genappStrategy =
                ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy as GenericApplicationStrategy;
            baseAppStrategy = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy;
            project = ProjectManager.Instance.CurrentProject.Project;
            // Resolves to <project folder>\Recognition\Invoice\extraction\configuration.xml, where
            // the project folder is the directory holding RdaProjectFile.
            configPath =
                System.IO.Path.Combine(
                    System.IO.Path.Combine(
                        System.IO.Path.Combine(
                            System.IO.Path.Combine(
                                System.IO.Path.GetDirectoryName(project.RdaProjectFile), "Recognition"), 
                                "Invoice"), 
                                "extraction"),
                                "configuration.xml");

            // get template for BobApp
            var configBobTemplatePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly
                    .GetExecutingAssembly().Location),
                    @"pluginsBob\BobTemplates\configurationBobTemplate.xml");

            // Must come before SizeAdaption and every later access to designer controls, which are
            // created here.
            InitializeComponent(); // Designer

            SizeAdaption();
            AccessibleDescription = Text;

            // Non-Bob channels read the project's configuration.xml; Bob channels read the
            // template beside the executing assembly and then layer the channel's own
            // NormFieldComponents on top with a second Init.
            if (bobStrategy == null) {
                normFields = new NormFieldManager((int)NormFieldIndex.conf);
                var configDocument = new System.Xml.XmlDocument();
                configDocument.Load(configPath);
                normFields.Init(configDocument);
            } else {
                normFields = new NormFieldManager((int) NormFieldIndex.confBob);
                var configBobDocument = new System.Xml.XmlDocument();
                configBobDocument.Load(configBobTemplatePath);
                normFields.Init(configBobDocument);
                normFields.Init(channel.NormFieldComponents);
            }

            cmbDisplayCulture.Items.AddRange(Country.CountryDisplayList);
            var strDisplayCulture = "";
            // An empty DisplayCulture falls back to the country's culture; only an exact empty
            // string triggers the fallback.
            if (channel.Strategy.DisplayCulture == string.Empty)
                strDisplayCulture = channel.Strategy.Country.CountryCulture;
            else
                strDisplayCulture = channel.Strategy.DisplayCulture;

            // Selects the first list entry whose culture name matches exactly; SelectedIndex stays
            // -1 when none does.
            for (var i = 0; i < cmbDisplayCulture.Items.Count; i++) {
                if (((CountryDisplayItem)cmbDisplayCulture.Items[i]).CountryCulture == strDisplayCulture) {
                    cmbDisplayCulture.SelectedIndex = i;
                    break;
                }
            }

            // An unlisted culture is appended and selected instead; the CultureInfo constructor
            // throws CultureNotFoundException if the name is not a culture .NET knows.
            if (cmbDisplayCulture.SelectedIndex < 0) {
                var cultureInfo = new System.Globalization.CultureInfo(strDisplayCulture);
                var newItem = new CountryDisplayItem(cultureInfo.EnglishName, cultureInfo.Name);
                var cultureInfoLoc = cmbDisplayCulture.Items.Add(newItem);
                cmbDisplayCulture.SelectedIndex = cultureInfoLoc;
            }

            // Cultures is a space-separated list of culture names; each one must be accepted by
            // CultureInfo or construction fails.
            foreach (var strCulture in channel.Strategy.Cultures.Split(new[] { ' ' })) {
                var culture = new CountryDisplayItem(new System.Globalization.CultureInfo(strCulture).EnglishName, strCulture);
                lstParseCultureList.Items.Add(culture);
            }

            // The sequence gets channelStrategy, which is null for non-invoice channels, and the
            // normFields loaded above.
            fieldSequence = new FieldSequence();
            fieldSequence.Idts = channelStrategy;
            fieldSequence.ConnectTest(this);
            fieldSequence.NormFields = normFields;

            lblAppTypeName.Text = channel.Name;
            // Fills the barcode list first so the later selection by display name can find its
            // item.
            FillSeparatorBarcodeCombobox();
            
            // vat rates only for countries with changing vat rate
            if (channel.Strategy.Country.CountryCulture == "ar-KW" ||
                channel.Strategy.Country.CountryCulture == "ar-OM" ||
                channel.Strategy.Country.CountryCulture == "ar-BH" ||
                channel.Strategy.Country.CountryCulture == "en-US"
                )
            {
                // Dictionary.Remove returns false for an absent key, so removing either path
                // spelling is harmless.
                menuTreeConfiguration.Remove("Fields\\Amounts\\VAT Rates");
                menuTreeConfiguration.Remove("Fields\\Predefined Fields\\Amounts\\VAT Rates"); 
            }

            // Channels without an invoice strategy lose the invoice-specific amount, VAT, currency
            // and PO entries; Bob channels keep the "Predefined Fields" parent, other types lose
            // it too, and the field groupings are dropped.
            if (channelStrategy == null)
            {
                menuTreeConfiguration.Remove("Fields\\Predefined Fields\\PONumbers");
                menuTreeConfiguration.Remove("Fields\\Predefined Fields\\Amounts\\VAT Rates");
                menuTreeConfiguration.Remove("Fields\\Predefined Fields\\Amounts\\Currencies");
                menuTreeConfiguration.Remove("Fields\\Predefined Fields\\Amounts");
                if (bobStrategy == null)
                    menuTreeConfiguration.Remove("Fields\\Predefined Fields");

                predefinedFieldGroups.Clear();
            }

            internalTranslationTables.Clear();
            internalTranslationTables.Add(ItemUnitTranslationTableName);
            internalTranslationTables.Add(CurrencyTranslationTableName);
            // Only an invoice strategy can switch regional VAT rates on.
            if (channelStrategy != null)
                regionalVatRates = channelStrategy.HasRegionalVatRates;
            else
                regionalVatRates = false;

            
            // Builds MenuTree from the pruned dictionaries, so the removals above must come first.
            fillTreeView();

            // Collapse the entire treeview.
            MenuTree.CollapseAll();
            menutreeCollapsedAll = true;
            // Set the text of the button.
            btn_expcoll.Text = "Expand All";

            // Created for every channel type because company codes and the archive settings both
            // read it; its document types are set before the CompanyCodesControl below is built
            // from them.
            archiveDocumentTypesControl = new ArchiveDocumentTypesControl { Dock = DockStyle.Fill };
            archiveDocumentTypesControl.ArchiveDocumentTypeChanged += archiveDocumentTypesControl_ArchiveDocumentTypeChanged;
            archiveDocumentTypesControl.ArchiveDocumentTypes = baseAppStrategy.ArchiveDocumentTypes;
            archiveDocumentTypesControl.SecurityProtocolType = baseAppStrategy.SecurityProtocolType;
            if (channelStrategy != null) {
                ShowEmails();
                cbLineItemExpenses.Checked = channelStrategy.LineItemExpenses;
                cbLineItemVatAmount.Checked = channelStrategy.LineItemVatAmount;
                cbEnableExtractTableData.Checked = channelStrategy.ExtractTable;
                cbCheckLineItemsAgainstDownload.Checked = channelStrategy.CheckTableAgainstDownload;

                cbItemNumSecureNumCheck.Checked = channelStrategy.ItemNumSecureNumCheck;

                cbSecureKey.Checked = channelStrategy.SecKeyword;
                txtSecKey.Text = channelStrategy.SecKeyText;

                // The checkbox is stored inverted: checked means MappingOnlyWithReadPONumbers is
                // false.
                cbMapOnlyWithReadPONumbers.Checked = !channelStrategy.MappingOnlyWithReadPONumbers;
                // NumericUpDown.Value throws ArgumentOutOfRangeException if a stored tolerance
                // lies outside the control's Minimum and Maximum.
                numMappingTolerance.Value = channelStrategy.MappingAmountTolerance;
                numMappingUnitPriceTolerance.Value = channelStrategy.MappingUnitPriceTolerance;
                numMappingQuantityTolerance.Value = channelStrategy.MappingQuantityTolerance;
                // Each tolerance has a percent/absolute radio pair; the stored flag picks which
                // one is checked.
                if (channelStrategy.MappingAmountTolerancePercent) {
                    rbAmountPercent.Checked = true;
                } else {
                    rbAmountAbsolut.Checked = true;
                }
                if (channelStrategy.MappingUnitPriceTolerancePercent) {
                    rbUnitPricePercent.Checked = true;
                } else {
                    rbUnitPriceAbsolut.Checked = true;
                }
                if (channelStrategy.MappingQuantityTolerancePercent) {
                    rbQuantityPercent.Checked = true;
                } else {
                    rbQuantityAbsolut.Checked = true;
                }

                // Runs after all line item checkboxes are set so the dependent controls are
                // toggled from the loaded state.
                ToggleLineItemCheckBoxes();

                cbCheckOrderNumberAgainstDownload.Checked = channelStrategy.CheckOrderNumberAgainstDownload;
                cbUsePO4VendID.Checked = channelStrategy.UsePO4VendID;
                cbUseRegularExpression.Checked = channelStrategy.UseRegExp;
                ShowOrderNumbers();

                lbVatRates.FormatInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
                ShowVatRates();

                companyCodesControl = new CompanyCodesControl(archiveDocumentTypesControl.ArchiveDocumentTypes);
                companyCodesControl.Dock = DockStyle.Fill;

                // If AutomaticInclPo ist checked use the following settings
                if (channelStrategy.CompanyCodeDetection == CompanyCodeDetectionType.automatic && channelStrategy.UsePO4CC) {
                    companyCodesControl.CompanyCodeDetection = CompanyCodeDetectionType.automaticInclPO;
                } else {
                    companyCodesControl.CompanyCodeDetection = channelStrategy.CompanyCodeDetection;
                }
                companyCodesControl.DefaultCompanyCode = channelStrategy.DefaultCompanyCode;
                companyCodesControl.DefaultSapSystem = channelStrategy.DefaultSAPSystem;

                cbIgnoreCCAtVendor.Checked = channelStrategy.IgnoreCCAtVendor;
                cbUsePO4VendID.Checked = channelStrategy.UsePO4VendID;

                checkBox_SkipPage.Checked = channelStrategy.SkipPage;
                // Called after SkipPage is loaded so the dependent skip-page controls follow the
                // checkbox.
                ToggleCheckBox_SkipPage();
                checkBoxImagesAfterStop.Checked = channelStrategy.ShowImagesAfterStop;
                checkBoxStopAttachment.Checked = channelStrategy.AutomaticAttachmentSeparation;
                numericUpDown_MinSkipPageChars1.Value = channelStrategy.MinSkipPageChars1;
                numericUpDown_MinSkipPageChars2.Value = channelStrategy.MinSkipPageChars2;
                numericUpDown_MinAlphaCharsPercent.Value = channelStrategy.MinAlphaCharsPercent;

                checkBox4.Checked = channelStrategy.DeliverZugferd;
                checkBox1.Checked =channelStrategy.DeliverSignatures;
            }

            var scriptControl = ProjectManager.Instance.CurrentProject.Project.ScriptingManager;
            // Each editor wraps one named script from the project's scripting manager; the second
            // argument matches the leaf name of the "Advanced\Scripting" menu entry it belongs to.
            sccCustomExtraction = GetScritpControl(scriptControl.GetScript("preInvoiceLogic"), "Custom Extraction");
            sccDataExtraction = GetScritpControl(scriptControl.GetScript("Indexing"), "Data Extraction");
            sccValidationPoolClosing = GetScritpControl(scriptControl.GetScript("Validation_DatapoolClosing"), "Validation (Document Closing)");
            sccValidationPoolLoaded = GetScritpControl(scriptControl.GetScript("Validation_DocumentLoaded"), "Validation (Document Loaded)");
            sccValidationFieldChanged = GetScritpControl(scriptControl.GetScript("Validation_FieldChanged"), "Validation (Field Changed)");
            sccValidationFieldDeactivated = GetScritpControl(scriptControl.GetScript("Validation_FieldDeactivated"), "Validation (Field Deactivated)");

            // Older repositories get a warning and the constructor stops here, so
            // outputChannelDialog, the plugin menu, name fields, translation tables, colours and
            // the tree event handlers are all left unset.
            if (ProjectManager.Instance.CurrentProject.Project.RepositoryVersion < 1) {
                Helper.ShowWarning(Properties.Resources.OldProfileWarning);
                return;
            }

            outputChannelDialog = new OutputChannelDialog(Channel);
            outputChannelDialog.InvoicePropertiesDialog = this;
            outputChannelDialog.RefreshUi();

            #region BobApp
            // bobApp adding   Function-plugins to context menu
            if (baseAppStrategy is BobApplicationBase) {
                var bobApp = baseAppStrategy.GetType();
                foreach (var funcPlugin in ProjectManager.Instance.FunctionPlugins) {
                    var plugin = Activator.CreateInstance(funcPlugin);

                    var apps = (List<Type>)funcPlugin.GetProperty("ApprovedApplication")
                            .GetValue(plugin, null);
                    var showPlugin = true;
                    if (apps != null) {
                        showPlugin = false;
                        foreach (var app in apps) {
                            if (bobApp == app) {
                                showPlugin = true;
                                break;
                            }
                        }
                    }

                    if (showPlugin) {
                        // Name holds the plugin's full type name, presumably so the shared click
                        // handler can tell which plugin was chosen.
                        var b = new ToolStripMenuItem();
                        b.Text = funcPlugin.Name;
                        b.Name = funcPlugin.FullName;
                        b.Click += addNewBobFunction_Click;
                        contextMenuStrip1.Items.Add(b);
                    }
                }
            }
            #endregion

            // Generic:  Show Country of Recipient or Language(s)
            if (channel.Strategy.Country.ReceivingCultures.Length > 0) {
                var mainCultures = from c in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures) select c.Name;
                var b = Country.LoadCountryXML(false);
                lblLanguage.Text = "Western Europe";
                var cultures = new List<string>(channel.Strategy.Country.ReceivingCultures.Split(new [] { ' ' }));

                var countrystring = "";
                // Known culture names contribute the parenthesised part of their English name
                // followed by ", ": "de-DE" gives "German (Germany)", reduced to "Germany". A name
                // whose parenthesised part has spaces or other non-letters does not match the
                // pattern and is kept whole. Unknown names are looked up in the country XML by
                // Culture, adding its ID text or the word "Country".
                foreach (var c in cultures) {
                    if (mainCultures.Contains(c))
                        countrystring +=
                            System.Text.RegularExpressions.Regex.Replace(
                                new System.Globalization.CultureInfo(c).EnglishName, @"^(.*)\(([a-zA-Z]*)(,.*)?\)$",
                                @"$2") + ", ";
                    else {
                        var n = b.SelectSingleNode("//Country[Culture ='" + c + "']/ID/text()");
                        if (n != null)
                            countrystring += n.Value;
                        else
                            countrystring += "Country";
                    }
                }
                // Strips the trailing ", " left by the last appended culture.
                lblCountry.Text = countrystring.TrimEnd(new [] { ',', ' ' });
            
            }
            else {
                lblCountry.Text = channel.Strategy.Country.Id;
                // A Drabetix value of "0" means no classifier, and the country Id is shown. Any
                // other value must parse as an int and be a valid index into DSEClassifiers.
                if (project.Language.Drabetix == "0")
                    lblLanguage.Text = channel.Strategy.Country.Id;
                else
                    lblLanguage.Text = ProjectManager.DSEClassifiers[int.Parse(project.Language.Drabetix)];
            }

            // Truncated to 20 characters to match the limit that txtName_Validating enforces.
            var name = project.Descriptor.Name;
            if (name.Length > 20)
                name = name.Substring(0, 20);
            
            txtName.Text = name;
            // Attached after the text is set, so loading the name does not trigger validation.
            txtName.Validating += txtName_Validating;
            txtDescription.Text = project.Descriptor.Description;
            lblModification.Text = project.Descriptor.Modification;
            if (channelStrategy != null) {
                cbLineItemsQualifier.Checked = channelStrategy.CustomizedQualifying;
            }
            cbTrainingForUsers.Checked = channel.Strategy.AllowTrainingForUsers;
            cbAllowRejectForUsers.Checked = channel.Strategy.AllowRejectForUsers;
            if (channelStrategy != null) {
                numericUpDown1.Value = channelStrategy.MaxPages;
                numericUpDown2.Value = channelStrategy.MaxARTSampleCount;

                // Defaults to the first barcode type when nothing is selected; a stored
                // SeparatorBarCode then overrides this by display name.
                if (cbSeparatorBarCode.SelectedItem == null) {
                    cbSeparatorBarCode.SelectedIndex = 0;
                }
                tbBarcodeContent.Text = channelStrategy.SeparatorBarCodeContent;

                cbSeparationPhrase.Checked = channelStrategy.SeparationPhraseEnabled;
                if (channelStrategy.SeparatorBarCode != null) {
                    cbSeparatorBarCode.SelectedItem = channelStrategy.SeparatorBarCode.DisplayName;
                    cbBarcodeContent.Checked = channelStrategy.SeparatorBarCodeContentEnabled;
                    UpdateBarcodeContentEnabling(channelStrategy.SeparatorBarCode.Luid);
                }
            }

            // The custom form buttons are shown only for zh-CN invoice channels, and each button
            // is disabled while its checkbox is off. For other countries the checkboxes stay
            // hidden but still load the stored values, so saving does not lose them.
            if (channelStrategy != null && channel.Strategy.Country.CountryCulture == "zh-CN") {
                RecoStarButton.Visible = true;
                cbCustomForms.Visible = true;
                cbCustomForms.Checked = channelStrategy.CustomForms;
                if (!cbCustomForms.Checked) {
                    RecoStarButton.Enabled = false;
                }

                DrabeTixButton.Visible = true;
                cbCustomFreeForms.Visible = true;
                cbCustomFreeForms.Checked = channelStrategy.CustomFreeForms;
                if (!cbCustomFreeForms.Checked) {
                    DrabeTixButton.Enabled = false;
                }
            } else {
                RecoStarButton.Visible = false;
                cbCustomForms.Visible = false;
                if (channelStrategy != null) {
                    cbCustomForms.Checked = channelStrategy.CustomForms;
                }

                DrabeTixButton.Visible = false;
                cbCustomFreeForms.Visible = false;
                if (channelStrategy != null) {
                    cbCustomFreeForms.Checked = channelStrategy.CustomFreeForms;
                }
            }

            // load Translation Tables
            if (channelStrategy != null) {
                // Every table in normFields gets its own control; the item unit and currency
                // tables are also kept in named fields. The Dock calls below dereference those two
                // fields, so both table names must be present in the configuration.
                wtclist.Clear();
                foreach (var translationTable in normFields.TranslationTables) {
                    var control = new WordTranslationControl(normFields);
                    wtclist.Add(translationTable.Key, control);
                    switch (translationTable.Key) {
                        case ItemUnitTranslationTableName: ItemUnits = control; break;
                        case CurrencyTranslationTableName: currencies = control; break;
                    }
                    control.loadTranslationList(translationTable.Key);
                }

                // Amount and expense phrases are loaded from the strategy's phrase lists and
                // filters rather than from a named translation table.
                amountphrases = new WordTranslationControl(normFields);
                amountphrases.loadTranslationList(((InvoiceDocumentTypeStrategy)Channel.Strategy).AmountPhrases, ((InvoiceDocumentTypeStrategy)Channel.Strategy).AmountFilter);

                expenses = new WordTranslationControl(normFields);
                expenses.loadTranslationList(((InvoiceDocumentTypeStrategy)Channel.Strategy).ExpensePhrases, ((InvoiceDocumentTypeStrategy)Channel.Strategy).ExpenseFilter);

                creditPhraseList = new PhraseListControl();
            }

            // Runs after the controls above exist so each menu entry can be bound to its control.
            connectControlsToMenuTree();
            if (channelStrategy != null) {
                TabPageExpenses.Controls.Add(expenses);
                expenses.Dock = DockStyle.Fill;
                amountphrases.Dock = DockStyle.Fill;
                creditPhraseList.Dock = DockStyle.Fill;
                fillCMemoList();
                currencies.Dock = DockStyle.Fill;

                TabPageUOM.Controls.Add(ItemUnits);
                ItemUnits.Dock = DockStyle.Fill;
            }
            
            // Copies each business field group's colour into the zone colour control, one property
            // per group.
            var groupColors = project.GroupColors;
            cfgc1.VendorGroupColor = groupColors[BusinessFieldGroup.Vendor];
            cfgc1.TableGroupColor = groupColors[BusinessFieldGroup.Table];
            cfgc1.StandardGroupColor = groupColors[BusinessFieldGroup.Standard];
            cfgc1.ShipToGroupColor = groupColors[BusinessFieldGroup.Shipto];
            cfgc1.SelectedTableRowColor = groupColors[BusinessFieldGroup.SelectedRow];
            cfgc1.SelectedFieldOkColor = groupColors[BusinessFieldGroup.SelectedOk];
            cfgc1.SelectedFieldErrorColor = groupColors[BusinessFieldGroup.SelectedError];
            cfgc1.RemitToGroupColor = groupColors[BusinessFieldGroup.Remitto];
            cfgc1.CompanyCodeGroupColor = groupColors[BusinessFieldGroup.Recipient];
            cfgc1.AmountGroupColor = groupColors[BusinessFieldGroup.Amount];

            contextMenuStrip1.Opening += contextMenuStrip1_Opening;
            MenuTree.NodeMouseClick += menuTree_NodeMouseClick;
            MenuTree.NodeMouseDoubleClick += menuTree_NodeMouseDoubleClick;
            // Starts on the first child of the first root node; indexing throws
            // ArgumentOutOfRangeException if the tree has no such node.
            MenuTree.SelectedNode = MenuTree.Nodes[0].Nodes[0];
            MenuTree.Select();

            outputChannelDialog.FieldValidating += outputChannelDialog_FieldValidating;
            splitContainer2.Panel2.ControlRemoved += Panel2_ControlRemoved;
            // Construction is complete, so later events are treated as user changes.
            initializing = false;
        }

        private void SizeAdaption() {
            txtDescription.SizeChanged += TabPage7TxtDescription_SizeChanged;
        }

        private void TabPage7TxtDescription_SizeChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Cancelling keeps focus in the name box. A name over 20 characters is refused, as is a
        /// name equal (case-sensitively) to that of any other in-use project descriptor.
        /// </summary>
        private void txtName_Validating(object sender, CancelEventArgs e) {
            e.Cancel = false;
            if (txtName.Text.Length > 20) {
                MessageBox.Show("Application name must not extend 20 characters.", "Applicaton Name",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.Cancel = true;
                return;
            }

            foreach (var pd in ProjectManager.Instance.ProjectDescriptors) {
                if (pd.IsInUse && pd.Id != project.Descriptor.Id && pd.Name == txtName.Text) {
                    MessageBox.Show("Application name already exist. You must use a diffrent one.", "Applicaton Name",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    e.Cancel = true;
                    return;
                }
            }

        }

        private void FillSeparatorBarcodeCombobox() {
            foreach (var separatorBarcodeType in SeparatorBarcodeType.GetAll()) {
                cbSeparatorBarCode.Items.Add(separatorBarcodeType.DisplayName);
            }
        }

        /// <summary>
        /// Refreshes the company code list when archive document types change; companyCodesControl
        /// is null for non-invoice channels, so the handler does nothing there.
        /// </summary>
        private void archiveDocumentTypesControl_ArchiveDocumentTypeChanged(object sender, EventArgs e) {
            if (companyCodesControl != null) {
                companyCodesControl.FillListBoxCC();
            }
        }

        #endregion
        private void Panel2_ControlRemoved(object sender, ControlEventArgs e) {
        }

        /// <summary>
        /// Handles a rename or removal coming from the output channel dialog. The sender must be
        /// the TextBox holding the new name, and the current field's key (parent name plus field
        /// name) must already be in fieldpath, or the lookup throws KeyNotFoundException.
        /// </summary>
        private void outputChannelDialog_FieldValidating(object sender, FieldValidatingEventArgs e) {
            var textBox = (TextBox)sender;
            var f = outputChannelDialog.CurrentField;
            var parentName = "";
            if (f.Parent != null)
                parentName = ((OutputField)f.Parent).Name;

            if (!e.RemoveField) {
                // s is the old key and ss the new one: renaming column "Qty" to "Quantity" under
                // "Items" gives s = "ItemsQty", ss = "ItemsQuantity".
                var s = parentName + f.Name;
                var ss = parentName + textBox.Text;
                var node = GetMenuTreeNode(fieldpath[s]);
                var i = node.Index;
                // The renamed node is a new node with deep copies of the old node's children. Add
                // appends it at the end, so it is removed again and reinserted at the old index to
                // keep the field's place in the tree.
                var n = node.Parent.Nodes.Add(textBox.Text, textBox.Text);
                var parent = node.Parent;
                foreach (TreeNode child in node.Nodes) {
                    n.Nodes.Add((TreeNode)child.Clone());
                }

                // Raised while the selection moves to the rebuilt node so selection handlers can
                // tell a rename apart from a user click.
                FieldNameChanged = true;
                node.Remove();
                n.Remove();
                parent.Nodes.Insert(i, n);
                f.Name = textBox.Text;
                // If the "Data" child of the field was selected, the matching child of the new
                // node is selected instead of the field node itself.
                if (actTreenode.Text == "Data")
                    MenuTree.SelectedNode = n.Nodes["Data"];
                else MenuTree.SelectedNode = n;
                FieldNameChanged = false;
                actTreenode = MenuTree.SelectedNode;

                // The old key is dropped and the new key stored; the indexer overwrites an
                // existing entry where Add would throw ArgumentException.
                fieldpath.Remove(s);
                if (fieldpath.ContainsKey(textBox.Text))
                    fieldpath[ss] = n.FullPath;
                else
                    fieldpath.Add(ss, n.FullPath);
                
                // Every norm field step list that referred to the old key has it replaced by the
                // new key.
                var x = normFields.GetStepListByFieldname(s);
                foreach (var normField in x) {
                    normField.Remove(s);
                    normField.Add(ss);
                }
            }
            else {
                // Removal selects the field's node first, because the remove handlers act on the
                // selected node; fields without a parent are custom fields, others are custom
                // columns.
                MenuTreeNodeSelect(fieldpath[parentName + f.Name]);
                actTreenode = MenuTree.SelectedNode;
                if (parentName.Length == 0)
                    removeCustomFieldToolStripMenuItem_Click(sender, new EventArgs());
                else
                    removeCustomColumnToolStripMenuItem_Click(sender, new EventArgs());
            }
        }
    }
}
