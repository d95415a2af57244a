/*
 * Builds and configures the invoice field set of an output channel, and holds the invoice settings
 * that XmlSerializer writes and restores. Execute drives the build: createInvoiceFields adds
 * top-level fields, database-column fields and the InvoiceItems group with its sub-fields through
 * AddField, addDbColumnField, AddGroup and AddSubField; setCountrySpecifics then lets subclasses
 * adjust the result; and DependenciesCC and DependenciesItems finally set CompanyCode's read-only
 * state and InvoiceItems' visibility from the settings. The installpredefinedfields flag is state
 * shared between createInvoiceFields and AddField. Separately, initializeAmountPhrases and
 * initializeExpenses rebuild keyword lists from text files beside the assembly, and the two
 * GetOrCreate methods copy project templates on first use.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;

using DrabeTix.Diagnostics.Tracing;
using ProjectBaseBCC;

namespace DalmeVia.Common
{
    /// <summary>
    /// Defines and creates the default output structure for invoices.
    /// </summary>
	public class InvoiceDocumentTypeStrategy : BaseDocumentTypeStrategy
    {
        #region Fields

        /// <summary>
        /// Tracer obtained in the constructor; OpenPropertiesDialog writes caught exception
        /// messages to it.
        /// </summary>
        private ITrace trace;
        private bool deliverSignatures = false;
        /// <summary>
        /// Read by createInvoiceFields: while it is false, an InvoiceCategory combo box is added.
        /// Outside the class it is exposed only through the read-only UseSpecialInvoiceCategory, so
        /// only code in the same assembly can change it.
        /// </summary>
        internal bool useSpecialInvoiceCategory = false;
        /// <summary>
        /// True only while createInvoiceFields runs. During that time AddField turns off CanFixART
        /// on each field it creates with the practice id "ART"; AddField calls made at other times
        /// skip that step.
        /// </summary>
        internal bool installpredefinedfields = false;
        /// <summary>
        /// Comma-separated phrases in several languages. Because it is a const, its value is
        /// compiled into every assembly that reads it.
        /// </summary>
        public const string phraseListDefault = "Abbuono,Abono,Adjustment note,avis de crédit,avoir,Bonusteilabrechnung,Credit-faktuur,Credit adjustment,CREDIT MEMO,Credit Note,crédit,Gutschrift-Nr. / Datum,GUTSCHRIFT - ORIGINAL,GUTSCHRIFT ORIGINAL,Gutschriftskopie,GUTSCHRIFT (Kopie),Gutschrift / Credit Note:,Gutschrift - Credit Note,Gutschrift Nr.:,GUTSCHRIFT NR.:,Gutschrift,GUTSCHRIFT,kredietbrief,kredit,kredietnota";
        /// <summary>
        /// Comma-separated counterpart to phraseListDefault, in the same format.
        /// </summary>
        public const string exclusionListDefault = "Credit Suisse,Credit Agricole,Cash/Credit,Cash/Credit Memo,Cash/Credit Bill,Kreditor";
        private Country country = new Country();
        /// <summary>
        /// Backing list for ExclusionList; it starts empty and the setter replaces it outright.
        /// </summary>
        private List<string> exclusionList = new List<string>();
        private bool lineItemOrderRelated = true;
        private bool lineItemNotOrderRelated = true;
        private bool useFirstOrder = true;
        /// <summary>
        /// Backing store for ComboboxCustomizable, true until set otherwise.
        /// </summary>
        private bool comboboxCustomizable = true;

        #endregion

        /// <summary>
        /// Filled by initializeExpenses. Each entry pairs a phrase line (the key) with the filter
        /// name derived from the file it came from (the value), for example a line from a file
        /// named Freight1.txt is stored under Freight.
        /// </summary>
        public KeyValueList ExpensePhrases
        {
            get;
            set;
        } = new KeyValueList();

        /// <summary>
        /// Filled by initializeExpenses with one entry per file read. Each entry pairs the filter
        /// name with "deliver" or "delete", so two files that trim to the same name give two equal
        /// entries.
        /// </summary>
        public KeyValueList ExpenseFilter
        {
            get;
            set;
        } = new KeyValueList();

        /// <summary>
        /// Filled by initializeAmountPhrases, keyed by phrase line, with the file's filter name as
        /// the value.
        /// </summary>
        public KeyValueList AmountPhrases
        {
            get;
            set;
        } = new KeyValueList();

        /// <summary>
        /// Per-file filter entries from initializeAmountPhrases. CarryOver, NetAmount, SubTotal,
        /// TotalAmount, TaxAmount and ExclusionPhrases get "delete"; any other filter name gets
        /// "deliver".
        /// </summary>
        public KeyValueList AmountFilter
        {
            get;
            set;
        } = new KeyValueList();

        #region Properties

        /// <summary>
        /// Get-only and marked XmlIgnore, so XmlSerializer neither writes nor restores it. The same
        /// dictionary instance lasts as long as the strategy object.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, WordTranslationCollection> WordTranslationDict { get; } = new Dictionary<string, WordTranslationCollection>();

        public List<string> PhraseList
        {
            get;
            set;
        } = new List<string>();

        /// <summary>
        /// Defaults to true, as do UsePO4VendID and UsePO4CC below; a deserialized value replaces
        /// the default.
        /// </summary>
        public bool MappingOnlyWithReadPONumbers
        {
            get;
            set;
        } = true;

        public bool UsePO4VendID
        {
            get;
            set;
        } = true;

        public bool UsePO4CC
        {
            get;
            set;
        } = true;

        /// <summary>
        /// max number of pages to extract
        /// </summary>
        public int MaxPages
        {
            get;
            set;
        } = 100;

        /// <summary>
        /// max number of chars for ART extraction
        /// </summary>
        public int MaxARTSampleCount
        {
            get;
            set;
        } = 8000;

        /// <summary>
        /// max number of chars for page skipping - 1st attempt
        /// </summary>
        public int MinSkipPageChars1
        {
            get;
            set;
        } = 10000;

        /// <summary>
        /// max number of chars for page skipping - 3rd attempt
        /// </summary>
        public int MinSkipPageChars2
        {
            get;
            set;
        } = 4000;
        public int MinAlphaCharsPercent
        {
            get;
            set;
        } = 75;


        /// <summary>
        /// The name of the vendors table.
        /// </summary>
        public string VendorsTableName
        {
            // Empty by default. createInvoiceFields and createVendorDbFields copy this string into
            // lookup settings when the fields are built, so changing it later does not update
            // fields that already exist.
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// The name of the recipients table.
        /// </summary>
        public string RecipientsTableName
        {
            // Copied into the CompanyCode picklist and the recipient column fields when they are
            // built; a later change does not reach existing fields.
            get;
            set;
        } = string.Empty;

        /// <summary>
        /// Free text that defaults to an empty string rather than null.
        /// </summary>
        public string MigrationHints
        {
            get;
            set;
        } = "";

        /// <summary>
        /// Starts empty; installDefaultOrderNumberRanges replaces its contents with six fixed
        /// ranges.
        /// </summary>
        public List<NumberRange> OrderNumberRanges
        {
            get;
            set;
        } = new List<NumberRange>();

        /// <summary>
        /// Starts empty rather than null, so callers can enumerate it without a null check.
        /// </summary>
        public List<string> OrderNumberRegExp
        {
            get;
            set;
        } = new List<string>();

        public List<string> RequestorEmails
        {
            get;
            set;
        } = new List<string>();
        public List<decimal> VatRates
        {
            get;
            set;
        } = new List<decimal>();

        /// <summary>
        /// Outer list of rate lists; it starts with no inner lists.
        /// </summary>
        public List<List<decimal>> VatRatesRegional
        {
            get;
            set;
        } = new List<List<decimal>>();

        public List<string> VatRatesNames
        {
            get;
            set;
        } = new List<string>();

        public string SecKeyText
        {
            get;
            set;
        } = "";

        /// <summary>
        /// Indicates if the item table should be extacted/recognized.
        /// </summary>
        public bool ExtractTable
        {
            // Also drives DependenciesItems, which shows InvoiceItems only while this is true.
            get;
            set;
        } = true;

        public bool ShowAttachments
        {
            get;
            set;
        } = true;

        #endregion Properties

        /// <summary>
        /// Initializes a new instance of InvoiceDocumentTypeStrategy.
        /// </summary>
        public InvoiceDocumentTypeStrategy() : base()
        {
            // The tracer is looked up by the type that declares this constructor, so an instance
            // of a subclass still logs under InvoiceDocumentTypeStrategy.
            trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

            // Starts with the en-US country. initializeExpenses checks this country's culture for
            // ru-RU, and createInvoiceFields uses its BaseCulture to translate the category combo
            // box items.
            this.Country = Country.GetCountry("en-US");
            // Seventeen culture codes separated by single spaces, assigned to an inherited member.
            Cultures = "en-US de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE ja-JP";
            // These two lists have no property initializer, so they are created here; without
            // these lines they would read as null.
            SeparationPhraseList = new List<string>();
            SeparationExclusionList = new List<string>();
        }

        public bool CustomizedQualifying
        {
            get;
            set;
        }

        public bool ComboboxCustomizable
        {
            get
            {
                return comboboxCustomizable;
            }
            set
            {
                comboboxCustomizable = value;
            }
        }

        /// <summary>
        /// Read-only view of useSpecialInvoiceCategory. XmlIgnore keeps it out of the serialized
        /// settings.
        /// </summary>
        [XmlIgnore]
        public bool UseSpecialInvoiceCategory
        {
            get
            {
                return useSpecialInvoiceCategory;
            }
        }

        /// <summary>
        /// The setter stores the given list itself rather than a copy, so later changes to that
        /// list show through this property; null is stored as given.
        /// </summary>
        public List<string> ExclusionList
        {
            get
            {
                return exclusionList;
            }
            set
            {
                exclusionList = value;
            }
        }

        public bool ShowImagesAfterStop
        {
            get;
            set;
        }

        public bool AutomaticAttachmentSeparation
        {
            get;
            set;
        }

        public bool HasRegionalVatRates
        {
            get;
            set;
        }

        public bool IgnoreCCAtVendor
        {
            get;
            set;
        }

        public bool UseRegExp
        {
            get;
            set;
        }

        public string ItemsCompatibility
        {
            get;
            set;
        }

        public bool SkipPage
        {
            get;
            set;
        }

        /// <summary>
        /// The three tolerance values default to 0, and the three ...Percent flags below default to
        /// false.
        /// </summary>
        public decimal MappingAmountTolerance
        {
            get;
            set;
        }

        public decimal MappingUnitPriceTolerance
        {
            get;
            set;
        }

        public decimal MappingQuantityTolerance
        {
            get;
            set;
        }

        public bool MappingAmountTolerancePercent
        {
            get;
            set;
        }

        public bool MappingUnitPriceTolerancePercent
        {
            get;
            set;
        }

        public bool MappingQuantityTolerancePercent
        {
            get;
            set;
        }

        public SeparatorBarcodeType SeparatorBarCode
        {
            get;
            set;
        }

        public string SeparationPhrase
        {
            get;
            set;
        }

        public List<string> SeparationPhraseList
        {
            get;
            set;
        }

        public List<string> SeparationExclusionList
        {
            get;
            set;
        }

        public bool SeparationPhraseEnabled
        {
            get;
            set;
        }


        public string SeparatorBarCodeContent
        {
            get;
            set;
        }
        public bool SeparatorBarCodeContentEnabled
        {
            get;
            set;
        }

        public bool UseFirstOrder
        {
            set
            {
                useFirstOrder = value;
            }

            get
            {
                return true;
            }
        }

        public bool CustomForms
        {
            get;
            set;
        }

        public bool CustomFreeForms
        {
            get;
            set;
        }

        /// <summary>
		/// Returns or sets the default SAP system name. If the system name is unknown, leave empty.
		/// </summary>
		public string DefaultSAPSystem
        {
            get;
            set;
        }

        /// <summary>
        /// Returns or sets the default company code.
        /// </summary>
        public string DefaultCompanyCode
        {
            get;
            set;
        }

        /// <summary>
        /// Returns or sets the default currency.
        /// </summary>
        public string DefaultCurrency
        {
            get;
            set;
        }

        /// <summary>
        /// XmlIgnore because the list belongs to the Country object. Reads and writes pass straight
        /// through to Country.Currencies, so assigning a different Country also changes what this
        /// returns.
        /// </summary>
        [XmlIgnore]
        public List<Currency> Currencies
        {
            get
            {
                return this.Country.Currencies;
            }
            set
            {
                this.Country.Currencies = value;
            }
        }

        /// <summary>
        /// DependenciesCC leaves CompanyCode editable only for the automatic value.
        /// </summary>
        public CompanyCodeDetectionType CompanyCodeDetection
        {
            get;
            set;
        }

        /// <summary>
        /// Sets six default order number ranges.
        /// </summary>
        public void installDefaultOrderNumberRanges()
        {
            // Clearing first means repeated calls leave exactly these six ranges instead of
            // appending copies.
            OrderNumberRanges.Clear();
            // Each range covers 100,000,000 ten-digit numbers; for example, 4200000000 through
            // 4299999999.
            OrderNumberRanges.Add(new NumberRange(4200000000, 4299999999));
            OrderNumberRanges.Add(new NumberRange(4500000000, 4599999999));
            OrderNumberRanges.Add(new NumberRange(4800000000, 4899999999));
            OrderNumberRanges.Add(new NumberRange(5100000000, 5199999999));
            OrderNumberRanges.Add(new NumberRange(5400000000, 5499999999));
            OrderNumberRanges.Add(new NumberRange(5500000000, 5599999999));
        }

        public bool LineItemNotOrderRelated
        {
            set
            {
                lineItemNotOrderRelated = value;
            }

            get
            {
                return ExtractTable;
            }
        }

        public bool LineItemExpenses
        {
            get;
            set;
        }

        public bool LineItemVatAmount
        {
            get;
            set;
        }

        public bool LineItemOrderRelated
        {
            set
            {
                lineItemOrderRelated = value;
            }

            get
            {
                return ExtractTable;
            }
        }

        public string OrderNumberSyntax
        {
            get;
            set;
        }

        public bool CheckOrderNumberAgainstDownload
        {
            get;
            set;
        }

        public bool CheckTableAgainstDownload
        {
            get;
            set;
        }

        public bool ItemNumSecureNumCheck
        {
            get;
            set;
        }

        public bool SecKeyword
        {
            get;
            set;
        }

        public bool DeliverZugferd
        {
            get;
            set;
        }

        public bool DeliverSignatures
        {
            get
            {
                return deliverSignatures;
            }
            set
            {
                deliverSignatures = value;
            }
        }

        #region Methods

        /// <summary>
        /// Returns null, so this strategy supplies no embedded control; settings are edited through
        /// OpenPropertiesDialog instead.
        /// </summary>
        public override Control GetUi()
        {
            return null;
        }


        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            try
            {
                // The dialog is shown modally and its result is returned. Any exception raised
                // while creating or showing it is logged and reported as Cancel, so callers see a
                // failure as Cancel.
                InvoicePropertiesDialog dlg = new InvoicePropertiesDialog(channel);
                DialogResult result = dlg.ShowDialog();
                return result;
            }
            catch (Exception ex)
            {
                trace.WriteError(ex.Message);
                // Only one level of inner exception is logged; deeper causes are not written.
                if (ex.InnerException != null)
                    trace.WriteError(ex.InnerException.Message);
                return DialogResult.Cancel;
            }
        }

        public void initializeAmountPhrases()
        {
            // The phrase folder is resolved next to the running assembly's file, not relative to
            // the current working directory.
            string filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "templatesRDA\\Invoice\\extraction\\AmountPhrases");

            // Both lists are cleared before the folder check, so a missing folder leaves them
            // empty.
            AmountFilter.Clear();
            AmountPhrases.Clear();


            // amPh remembers each non-exclusion phrase already stored, so such a line is added
            // once across all amount files.
            List<string> amPh = new List<string>();
            List<string> amFilter = new List<string>();
            List<string> exFilter = new List<string>();
            List<string> allFilter = new List<string>();
            if (Directory.Exists(filePath))
            {
                foreach (string fileName in Directory.GetFiles(filePath, "*.txt"))
                {
                    // A file counts as an exclusion file if "_excl" appears anywhere in its base
                    // name.
                    if (Path.GetFileNameWithoutExtension(fileName).IndexOf("_excl") >= 0)
                    {
                        exFilter.Add(fileName);
                    }
                    else
                    {
                        amFilter.Add(fileName);
                    }
                }

                // Normal files are read before exclusion files. Because exclusion lines are also
                // checked against amPh, an exclusion line equal to an already loaded phrase is
                // skipped.
                allFilter.AddRange(amFilter);
                allFilter.AddRange(exFilter);

                foreach (string fileName in allFilter)
                {
                    string translationType =  Path.GetFileNameWithoutExtension(fileName);
                    // Drops the last character of the base name. For example, NetAmount1.txt gives
                    // NetAmount, and TotalAmount_excl2.txt gives TotalAmount_excl. A file named
                    // just .txt gives an empty name, and Substring then throws
                    // ArgumentOutOfRangeException.
                    translationType = translationType.Substring(0, translationType.Length -1);


                    using (StreamReader source = File.OpenText(fileName))
                    {
                        string filter;

                        // Only a trimmed name ending in _excl maps to ExclusionPhrases. A file
                        // named Net_excl.txt was sorted as an exclusion file, but it trims to
                        // Net_exc and so becomes its own filter named Net_exc.
                        if (translationType.EndsWith("_excl"))
                        {
                            filter = "ExclusionPhrases";
                        }
                        else
                        {
                            filter = translationType;
                        }

                        // Filter names not listed in the switch below keep "deliver".
                        string flag = "deliver";

                                switch (filter)
                                {
                                    case "CarryOver":
                                        flag = "delete";
                                        break;
                                    case "NetAmount":
                                        flag = "delete";
                                        break;
                                    case "SubTotal":
                                        flag = "delete";
                                        break;
                                    case "TotalAmount":
                                        flag = "delete";
                                        break;
                                    case "TaxAmount":
                                        flag = "delete";
                                        break;
                            case "ExclusionPhrases":
                                flag = "delete";
                                break;
                        }

                        // One filter entry is added per file, even when several files share a
                        // filter name.
                        AmountFilter.Add(new KeyValue(filter, flag));
                        while (!source.EndOfStream)
                        {
                            string line = source.ReadLine();

                            // Matching is exact and case-sensitive; blank lines are treated like
                            // any other phrase and are stored once.
                            if (!amPh.Contains(line))
                            {
                                AmountPhrases.Add(new KeyValue(line, filter));
                                // Exclusion lines are never added to amPh, so the same exclusion
                                // line in two exclusion files is stored twice.
                                if (filter != "ExclusionPhrases")
                                {
                                    amPh.Add(line);
                                }
                            }
                        }
                    }
                }

                // Runs only when the folder exists. The filled lists are loaded into a
                // WordTranslationControl, its notations are sorted, and the same two lists are
                // then passed to savePhraseList.
                WordTranslationControl wt = new WordTranslationControl();
                wt.loadTranslationList(AmountPhrases, AmountFilter);
                wt.WordTranslationCollection.SortNotations();
                wt.savePhraseList(AmountPhrases, AmountFilter);
            }

        }

        public void initializeExpenses()
        {
            // Same algorithm as initializeAmountPhrases, with a second source folder used for
            // Russian.
            string templatePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string filePath = Path.Combine(templatePath, "templatesRDA\\Invoice\\extraction\\ExpensesPhrasen");
            string ruFilePath = Path.Combine(templatePath, "templatesRDA\\Invoice\\extraction\\RUPhrases");

            // The lists are cleared before any folder is touched.
            ExpenseFilter.Clear();
            ExpensePhrases.Clear();

            List<string> exPh = new List<string>();
            List<string> exFilter = new List<string>();
            List<string> exclFilter = new List<string>();
            List<string> allFilter = new List<string>();
            // This folder is not checked for existence first, so Directory.GetFiles throws
            // DirectoryNotFoundException when it is missing, leaving both lists empty.
            foreach (string fileName in Directory.GetFiles(filePath, "*.txt"))
            {
                if (Path.GetFileNameWithoutExtension(fileName).IndexOf("_excl") >= 0)
                {
                    exclFilter.Add(fileName);
                }
                else
                {
                    exFilter.Add(fileName);
                }
            }

            // The extra folder is read only when the country culture is exactly ru-RU and the
            // folder exists. Its files are appended after the main folder's files of the same
            // kind.
            if (Country.CountryCulture == "ru-RU")
            {
                if (Directory.Exists(ruFilePath))
                {
                    foreach (string fileName in Directory.GetFiles(ruFilePath, "*.txt"))
                    {
                        if (Path.GetFileNameWithoutExtension(fileName).IndexOf("_excl") >= 0)
                        {
                            exclFilter.Add(fileName);
                        }
                        else
                        {
                            exFilter.Add(fileName);
                        }
                    }
                }
            }

            // Non-exclusion files from both folders come first, so exclusion lines equal to an
            // already known phrase are dropped, as in initializeAmountPhrases.
            allFilter.AddRange(exFilter);
            allFilter.AddRange(exclFilter);

            foreach (string fileName in allFilter)
            {
                string translationType = Path.GetFileNameWithoutExtension(fileName);
                // Same trimming as for amount files: Freight1.txt gives Freight, and a name
                // without a trailing character loses a letter of the name itself.
                translationType = translationType.Substring(0, translationType.Length - 1);


                using (StreamReader source = File.OpenText(fileName))
                {
                    string filter;

                    if (translationType.EndsWith("_excl"))
                    {
                        filter = "ExclusionPhrases";
                    }
                    else
                    {
                        filter = translationType;
                    }

                    string flag = "deliver";

                    // Same flag table as for amounts; expense filter names that are not listed get
                    // "deliver".
                    switch (filter)
                    {
                        case "CarryOver":
                            flag = "delete";
                            break;
                        case "NetAmount":
                            flag = "delete";
                            break;
                        case "SubTotal":
                            flag = "delete";
                            break;
                        case "TotalAmount":
                            flag = "delete";
                            break;
                        case "TaxAmount":
                            flag = "delete";
                            break;
                        case "ExclusionPhrases":
                            flag = "delete";
                            break;
                    }

                    ExpenseFilter.Add(new KeyValue(filter, flag));
                    while (!source.EndOfStream)
                    {
                        string line = source.ReadLine();

                        // exPh spans both folders, so a Russian phrase already present in the main
                        // files is not added again.
                        if (!exPh.Contains(line))
                        {
                            ExpensePhrases.Add(new KeyValue(line, filter));
                            if (filter != "ExclusionPhrases")
                            {
                                exPh.Add(line);
                            }
                        }
                    }
                }
            }



            // Only after both folders are read are the lists sorted through the control and handed
            // to savePhraseList.
            WordTranslationControl wt = new WordTranslationControl();
            wt.loadTranslationList(ExpensePhrases, ExpenseFilter);
            wt.WordTranslationCollection.SortNotations();
            wt.savePhraseList(ExpensePhrases, ExpenseFilter);
        }
        public void DependenciesCC(OutputChannel channel)
        {


            // CompanyCode becomes editable only under automatic detection; every other
            // CompanyCodeDetection value makes it read-only.
            if (CompanyCodeDetection == CompanyCodeDetectionType.automatic)
            {
                channel.setOutputFieldReadOnly("CompanyCode", false);
            }
            else
            {
                channel.setOutputFieldReadOnly("CompanyCode", true);
            }
        }


        public void DependenciesItems(OutputChannel channel)
        {


            // InvoiceItems is shown exactly when ExtractTable is true, so clearing ExtractTable
            // hides the whole item table.
            if (ExtractTable)
            {
                channel.setOutputFieldVisible("InvoiceItems", true);
            }
            else
            {
                channel.setOutputFieldVisible("InvoiceItems", false);
            }
        }

        /// <summary>
		/// Returns the file path of the RecoStar project that can be used for a field instance.
		/// A new RecoStar project will be created if no appropriate RecoStar project exists yet.
		/// </summary>
		/// <param name="recoBaseDir">RecoStar project directory of related project.</param>
		/// <param name="custom">Indicates if the RecoStar project is default or custom Project.</param>
		/// <returns>File path of a project that may be opened by RecoStar.</returns>
		public string GetOrCreateRecoStarProject(string recoBaseDir, bool custom)
        {
            // The default location is recoBaseDir\Invoice\extraction. The template is always taken
            // from there, even for custom projects.
            string projectPath = Path.Combine(recoBaseDir, Path.Combine("Invoice", "extraction"));
            string templ = projectPath;

            if (custom)
            {
                // Custom projects live in the folder named by RDA_Names.customDir under
                // recoBaseDir.
                templ = Path.Combine(recoBaseDir, RDA_Names.customDir);
            }


            // For example, base directory R with custom false gives
            // R\Invoice\extraction\Invoice_CN.rsp.
            string fileName = Path.Combine(templ, "Invoice_CN.rsp");

            // An existing project is returned unchanged, so the copy happens at most once per
            // location.
            if (File.Exists(fileName))
            {
                return fileName;
            }
            else
            {
                string templateName = Path.Combine(projectPath, "InvoiceTemplate_CN.rsp");
                // Creates the custom target folder when needed; in the default case the target
                // folder is the template's own folder.
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }
                // File.Copy does not overwrite. It throws if the template is missing.
                File.Copy(templateName, fileName);

                // The word list has the template's name with an rsw extension. It is copied only
                // if present, and an rsw file already at the target makes File.Copy throw after
                // the project file has been copied.
                string wordList = Path.ChangeExtension(templateName, "rsw");
                string newWordList = Path.ChangeExtension(fileName, "rsw");

                if (File.Exists(wordList))
                {
                    File.Copy(wordList, newWordList);
                }

                return fileName;
            }
        }

        /// <summary>
        /// Returns the file path of the DrabeTix Project project that can be used for a field instance.
        /// A new DrabeTix project will be created if no appropriate DrabeTix project exists yet.
        /// </summary>
        /// <param name="recoBaseDir">DrabeTix project directory of related project.</param>
        /// <param name="custom">Indicates if the DrabeTix project is default or custom Project.</param>
        /// <returns>File path of a project that may be opened by DrabeTix.</returns>
        public string GetOrCreateDrabeTixProject(string recoBaseDir, bool custom)
        {
            // Same flow as GetOrCreateRecoStarProject, but with an ipj project file and an upj
            // companion file.
            string projectPath = Path.Combine(recoBaseDir, Path.Combine("Invoice", "extraction"));
            string templ = projectPath;

            if (custom)
            {
                templ = Path.Combine(recoBaseDir, RDA_Names.customDir);
            }


            // For example, base directory R with custom true gives R\<customDir>\Invoice_CN.ipj,
            // copied from R\Invoice\extraction\InvoiceTemplate_CN.ipj.
            string fileName = Path.Combine(templ, "Invoice_CN.ipj");

            if (File.Exists(fileName))
            {
                return fileName;
            }
            else
            {
                string templateName = Path.Combine(projectPath, "InvoiceTemplate_CN.ipj");
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }
                // Throws if the template is missing; an existing upj file at the target makes the
                // second copy throw.
                File.Copy(templateName, fileName);

                string wordList = Path.ChangeExtension(templateName, "upj");
                string newWordList = Path.ChangeExtension(fileName, "upj");

                if (File.Exists(wordList))
                {
                    File.Copy(wordList, newWordList);
                }

                return fileName;
            }
        }

        /// <summary>
        /// Translates only the captions "Down payment" and "Other" for a culture name; both lookup
        /// tables are rebuilt on every call.
        /// </summary>
        public string translateInvoiceCategory(string newString, string baseCulture)
        {
            // Both tables hold the same 26 culture names. Keys are compared case-sensitively by
            // the default string comparer, so "de-de" finds nothing.
            Dictionary<string, string> downPayments = new Dictionary<string, string>();
            downPayments.Add("zh-CN", "预付定金");
            downPayments.Add("zh-CHT", "預付定金");
            downPayments.Add("th-TH", "ชำระเงินลง");
            downPayments.Add("ko-KR", "계약금");
            downPayments.Add("vi-VN", "Tiền đặt cọc");
            downPayments.Add("cs-CZ", "Záloha");
            downPayments.Add("sk-SK", "Záloha");
            downPayments.Add("de-DE", "Anzahlung");
            downPayments.Add("de-CH", "Anzahlung");
            downPayments.Add("de-AT", "Anzahlung");
            downPayments.Add("fr-FR", "Acompte");
            downPayments.Add("hu-HU", "Előleg");
            downPayments.Add("it-IT", "Anticipo");
            downPayments.Add("ja-JP", "前受 / 前払金");
            downPayments.Add("pl-PL", "Zaliczka");
            downPayments.Add("pt-PT", "Adiantamento");
            downPayments.Add("pt-BR", "Adiantamento");
            downPayments.Add("ru-RU", "Авансовый платеж");
            downPayments.Add("es-ES", "Anticipo");
            downPayments.Add("tr-TR", "Peşinat");
            downPayments.Add("nb-NO", "Nedbetaling");
            downPayments.Add("fi-FI", "Käsiraha");
            downPayments.Add("sv-SE", "Handpenning");
            downPayments.Add("da-DK", "Ned betaling");
            downPayments.Add("nl-NL", "Aanbetaling");
            downPayments.Add("nl-BE", "Aanbetaling");

            Dictionary<string, string> other = new Dictionary<string, string>();
            other.Add("zh-CN", "其他");
            other.Add("zh-CHT", "其他");
            other.Add("th-TH", "อื่น ๆ");
            other.Add("ko-KR", "다른");
            other.Add("vi-VN", "Khác");
            other.Add("cs-CZ", "Další");
            other.Add("sk-SK", "Dalšie");
            other.Add("de-DE", "Andere");
            other.Add("de-CH", "Andere");
            other.Add("de-AT", "Andere");
            other.Add("fr-FR", "Autre");
            other.Add("hu-HU", "Más");
            other.Add("it-IT", "Altro");
            other.Add("ja-JP", "他の");
            other.Add("pl-PL", "Inny");
            other.Add("pt-PT", "Outro");
            other.Add("pt-BR", "Outro");
            other.Add("ru-RU", "Другой");
            other.Add("es-ES", "Otro");
            other.Add("tr-TR", "Diğer");
            other.Add("nb-NO", "Andre");
            other.Add("fi-FI", "Muut");
            other.Add("sv-SE", "Annat");
            other.Add("da-DK", "Andre");
            other.Add("nl-NL", "Ander");
            other.Add("nl-BE", "Ander");

            // Any caption other than the two known ones, including null, returns an empty string.
            // For the two known captions, a null baseCulture makes ContainsKey throw
            // ArgumentNullException.
            switch (newString)
            {
                case "Down payment":
                    // For example, "Down payment" with de-AT returns Anzahlung.
                    if (downPayments.ContainsKey(baseCulture))
                    {
                        return downPayments[baseCulture];
                    }
                    break;
                case "Other":
                    if (other.ContainsKey(baseCulture))
                    {
                        return other[baseCulture];
                    }
                    break;
                default:
                    return "";
            }

            // Return default English
            if (newString == "Down payment")
            {
                // Reached only when a known caption has no entry for the culture: "Down payment"
                // comes back in English here, and "Other" with en-US falls through to the final
                // return of "Other".
                return "Down payment";
            }
            else return "Other";

        }

        public OutputField AddSubField(OutputChannel channel, IEditableDataSource ds, string name, string label, string practiceId, string parentName)
        {
            // Short form with no separate line and tab order 0.
            return AddSubField(channel, ds, name, label, practiceId, parentName, false, 0);
        }

        public OutputField AddSubField(OutputChannel channel, IEditableDataSource ds, string name, string label, string practiceId, string parentName, bool seperateLine, int tabOrder)
        {
            // ds must actually be a DataSource, or the cast throws. An unknown parent name returns
            // null before any field is created.
            DataSourceField parent = ((DataSource)ds).GetField(parentName);
            if (parent == null)
            {
                return null;
            }
            // The new field is created as a child of parent; its Id is what links it to the
            // matching OutputField below.
            DataSourceField fld = ds.AddField(parent);
            fld.Name = name;

            string id = fld.Id;

            // Cleans up the channel's output field cache before the scan; the lookup below relies
            // on OutputFields including the field just added.
            channel.CleanUpOutputFieldsCache();

            // A top-level match is configured but the loop continues. Only a match found inside a
            // group is returned, so the method returns null unless the new field appears as a
            // group member, and callers that chain on the result then throw.
            foreach (OutputField f in channel.OutputFields)
            {
                if (f.DataSourceField.Id == id)
                {
                    f.PresentationProperties.Label = label;
                    f.PresentationProperties.DisplayInSeparateLine = seperateLine;
                    f.AutomationProperties.PracticeId = practiceId;
                    f.PresentationProperties.TabOrder = tabOrder;
                }

                if (f is OutputGroup)
                {
                    foreach (OutputField subF in (f as OutputGroup).Fields)
                    {
                        if (subF.DataSourceField.Id == id)
                        {
                            subF.PresentationProperties.Label = label;
                            subF.AutomationProperties.PracticeId = practiceId;
                            subF.PresentationProperties.DisplayInSeparateLine = seperateLine;
                            subF.PresentationProperties.TabOrder = tabOrder;
                            return subF;
                        }
                    }
                }
            }

            return null;
        }

        public void AddGroup(OutputChannel channel, IEditableDataSource ds, string name, string label, string practiceId, int tabOrder)
        {
            // Adds a group to the data source. Every top-level output field with its Id becomes a
            // Table control with the given label, practice and tab order. Nothing is returned.
            DataSourceField fld = (DataSourceField)ds.AddGroup();
            fld.Name = name;

            string id = fld.Id;

            foreach (OutputField f in channel.OutputFields)
            {
                if (f.DataSourceField.Id == id)
                {
                    f.PresentationProperties.Label = label;
                    f.AutomationProperties.PracticeId = practiceId;
                    f.PresentationProperties.ControlType = ControlType.Table;
                    f.PresentationProperties.TabOrder = tabOrder;
                }
            }
        }

        public OutputField AddField(OutputChannel channel, IEditableDataSource ds, string name, string label, string practiceId, bool visible, bool notNull, int tabOrder)
        {
            // Adds a top-level data source field. The first output field with the new Id is
            // configured and returned; if none matches, null is returned.
            DataSourceField fld = ds.AddField();
            fld.Name = name;

            string id = fld.Id;

            foreach (OutputField f in channel.OutputFields)
            {
                if (f.DataSourceField.Id == id)
                {
                    // An empty label falls back to the field name, so the field never shows a
                    // blank caption.
                    if (label == "")
                    {
                        f.PresentationProperties.Label = name;
                    }
                    else
                    {
                        f.PresentationProperties.Label = label;
                    }
                    f.PresentationProperties.TabOrder = tabOrder;
                    f.AutomationProperties.PracticeId = practiceId;
                    // Applies only while createInvoiceFields runs: fields with practice id "ART"
                    // get CanFixART turned off.
                    if (installpredefinedfields)
                    {
                        if (practiceId == "ART")
                        {
                            f.AutomationProperties.Practice.CanFixART = false;
                        }
                    }
                    f.PresentationProperties.Visible = visible;
                    f.CommonProperties.NotNull = notNull;
                    return f;
                }
            }

            return null;
        }

        protected void setNormGuid(OutputChannel channel, string fieldName, string subFieldName, string normGuid)
        {


            // Stops at the first top-level field named fieldName, even if the requested sub-field
            // is absent or the field is not a group; in those cases nothing changes.
            foreach (OutputField f in channel.OutputFields)
            {


                if (f.Name == fieldName)
                {
                    if (subFieldName == "")
                    {
                        f.AutomationProperties.NormGuid = normGuid;
                        return;
                    }
                    else
                    {
                        if (f is OutputGroup)
                        {
                            foreach (OutputField subF in (f as OutputGroup).Fields)
                            {
                                if (subF.Name == subFieldName)
                                {
                                    subF.AutomationProperties.NormGuid = normGuid;
                                    return;
                                }
                            }
                        }
                        return;
                    }
                }

            }


        }

        public void InstallDeliveryDatePractice(OutputChannel channel, bool useArt)
        {
            // Locates the field by RDA_Names.deliveryDateFieldName. It sets both the practice id
            // and a new InvoiceDeliveryDatePractice so they agree, then copies useArt to it. If no
            // field has that name, nothing changes.
            foreach (OutputField f in channel.OutputFields)
            {
                if (f.Name == RDA_Names.deliveryDateFieldName)
                {
                    f.AutomationProperties.PracticeId = "InvoiceDeliveryDate";
                    f.AutomationProperties.Practice = new InvoiceDeliveryDatePractice("InvoiceDeliveryDate", "InvoiceDeliveryDate", "ICC");
                    ((Practice)(f.AutomationProperties.Practice)).UseART = useArt;
                    return;
                }
            }
        }


        public void setDisplayName(OutputChannel channel, string fieldName, string displayName)
        {
            // Passing an empty sub-field name makes the overload below label the top-level field
            // itself.
            setDisplayName(channel, fieldName, "", displayName);
        }

        public void setDisplayName(OutputChannel channel, string fieldName, string subFieldName, string displayName)
        {
            // Same lookup rules as setNormGuid: the first field with the name wins, and a missing
            // sub-field leaves every label unchanged.
            foreach (OutputField f in channel.OutputFields)
            {
                if (f.Name == fieldName)
                {
                    if (subFieldName == "")
                    {
                        f.PresentationProperties.Label = displayName;
                        return;
                    }
                    else
                    {
                        if (f is OutputGroup)
                        {
                            foreach (OutputField subF in (f as OutputGroup).Fields)
                            {
                                if (subF.Name == subFieldName)
                                {
                                    subF.PresentationProperties.Label = displayName;
                                    return;
                                }
                            }
                        }
                        return;
                    }
                }
            }
        }

        public void replaceEmptyDisplayName(OutputChannel channel, string fieldName, string subFieldName, string displayName)
        {

            // Writes a label only when the current one is empty, so labels already set by
            // createInvoiceFields or by a user are kept. A null label throws on Length.
            foreach (OutputField f in channel.OutputFields)
            {
                if (f.Name == fieldName)
                {
                    if (subFieldName == "")
                    {
                        if (f.PresentationProperties.Label.Length == 0)
                        {
                            f.PresentationProperties.Label = displayName;
                        }
                        return;
                    }
                    else
                    {
                        if (f is OutputGroup)
                        {
                            foreach (OutputField subF in (f as OutputGroup).Fields)
                            {

                                if (subF.Name == subFieldName)
                                {

                                    if (subF.PresentationProperties.Label.Length == 0)
                                    {
                                        subF.PresentationProperties.Label = displayName;
                                    }
                                    return;
                                }
                            }
                        }
                        return;
                    }
                }
            }
        }

        public virtual void createInvoiceFields(OutputChannel channel)
        {
            // Turned on so AddField applies the ART rule during this build, and turned off again
            // at the end.
            installpredefinedfields = true;
            // Execute checks for IEditableDataSource first; a direct call with another data source
            // type throws InvalidCastException.
            IEditableDataSource ds = (IEditableDataSource)channel.DataSource;

            // Copied from the channel's strategy. When that strategy is this instance the value is
            // unchanged; a strategy of another type makes the cast throw.
            HasRegionalVatRates = ((InvoiceDocumentTypeStrategy)channel.Strategy).HasRegionalVatRates;

            // Invoice Vendor

            OutputField of = AddField(channel, ds, "InvoiceVendorNumber", "Vendor Number", "InvoiceVendorNumber", true, true, 10);
            // The vendor number becomes a picklist over VendorsTableName keyed by VENDORID. The
            // display format shows company, street, and ZIP with city on three lines.
            of.PresentationProperties.ControlType = ControlType.Picklist;
            of.PresentationProperties.LookupListSettings.Table = VendorsTableName;
            of.PresentationProperties.LookupListSettings.Column = "VENDORID";
            of.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";

            // The vendor column fields get tab orders 20 to 33, which places them between the
            // vendor number at 10 and the remit fields at 40.
            createVendorDbFields(channel);


            // Remit-to fields are created hidden and optional.
            AddField(channel, ds, "RemitCountry", "Remit to Country", "RemitCountry", false, false, 40);
            AddField(channel, ds, "RemitHouseNumber", "Remit to House No", "RemitHouseNumber", false, false, 50);
            AddField(channel, ds, "RemitStreet", "Remit to Street", "RemitStreet", false, false, 60);
            AddField(channel, ds, "RemitCity", "Remit to City", "RemitCity", false, false, 70);
            AddField(channel, ds, "RemitRegion", "Remit to Region", "RemitRegion", false, false, 80);
            AddField(channel, ds, "RemitZIP", "Remit to Postal Code", "RemitZIP", false, false, 90);
            
            // CompanyCode is a picklist over RecipientsTableName, in the same way the vendor
            // number uses the vendors table.
            OutputField of2 = AddField(channel, ds, "CompanyCode", "Company Code", "CompanyCode", true, true, 100);
            of2.PresentationProperties.ControlType = ControlType.Picklist;
            of2.PresentationProperties.LookupListSettings.Table = RecipientsTableName;
            of2.PresentationProperties.LookupListSettings.Column = "COMPANYCODE";
            of2.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";

            // The recipient column fields take tab order 105, between CompanyCode at 100 and the
            // requester email at 110.
            createRecipientDbFields(channel);


	        AddField(channel, ds, "InvoiceRequesterEmail", "Requester Email", "InvoiceRequesterEmail", true, false, 110);
            AddField(channel, ds, "ShipCountry", "Ship to Country", "ShipCountry", false, false, 120);
            AddField(channel, ds, "ShipHouseNumber", "Ship to House No", "ShipHouseNumber", false, false, 130);
            AddField(channel, ds, "ShipStreet", "Ship to Street", "ShipStreet", false, false, 140);
            AddField(channel, ds, "ShipCity", "Ship to City", "ShipCity", false, false, 150);
            AddField(channel, ds, "ShipRegion", "Ship to Region", "ShipRegion", false, false, 160);
            AddField(channel, ds, "ShipZIP", "Ship to Postal Code", "ShipZIP", false, false, 170);
            AddField(channel, ds, "InvoiceNumber", "Reference Number", "InvoiceNumber", true, true, 180);
            AddField(channel, ds, "InvoiceDate", "Document Date", "InvoiceDate", true, true, 190);
            // Practice id "ART" here, as for the bill of lading, freight and handling fields,
            // triggers the CanFixART rule in AddField.
            AddField(channel, ds, "InvoiceDeliveryDate", "Supply Date", "ART", false, false, 200);
            AddField(channel, ds, "InvoiceOrderNumber", "PO Number", "InvoiceOrderNumber", false, false, 210);
            AddField(channel, ds, "InvoiceDeliveryNote", "Delivery Note", "InvoiceDeliveryNote", false, false, 215);
            AddField(channel, ds, "InvoiceBOL", "Bill Of Lading", "ART", false, false, 216);
            AddField(channel, ds, "InvoiceNetAmount", "Net Amount", "InvoiceNetAmount", true, true, 220);
            AddField(channel, ds, "InvoiceTotalAmount", "Gross Amount", "InvoiceTotalAmount", true, true, 230);

            // With regional VAT rates, none of these header VAT fields are created, and the item
            // VAT sub-fields further down are skipped as well.
            if (!HasRegionalVatRates)
            {
                // One visible rate and amount pair, plus four hidden numbered pairs at tab orders
                // 251 to 258.
                AddField(channel, ds, "InvoiceVatRate", "VAT Rate", "InvoiceVatRate", true, false, 240);
                AddField(channel, ds, "InvoiceVatAmount", "VAT Amount", "InvoiceVatAmount", true, false, 250);
                
                AddField(channel, ds, "InvoiceVatRate1", "VAT Rate 1", "InvoiceVatRate1", false, false, 251);
                AddField(channel, ds, "InvoiceVatAmount1", "VAT Amount 1", "InvoiceVatAmount1", false, false, 252);
                AddField(channel, ds, "InvoiceVatRate2", "VAT Rate 2", "InvoiceVatRate2", false, false, 253);
                AddField(channel, ds, "InvoiceVatAmount2", "VAT Amount 2", "InvoiceVatAmount2", false, false, 254);
                AddField(channel, ds, "InvoiceVatRate3", "VAT Rate 3", "InvoiceVatRate3", false, false, 255);
                AddField(channel, ds, "InvoiceVatAmount3", "VAT Amount 3", "InvoiceVatAmount3", false, false, 256);
                AddField(channel, ds, "InvoiceVatRate4", "VAT Rate 4", "InvoiceVatRate4", false, false, 257);
                AddField(channel, ds, "InvoiceVatAmount4", "VAT Amount 4", "InvoiceVatAmount4", false, false, 258);

                AddField(channel, ds, "InvoiceTotalTaxAmount", "Total Tax Amount", "InvoiceTotalTaxAmount", false, false, 260);
            }
            
            AddField(channel, ds, "InvoiceCurrency", "Currency", "InvoiceCurrency", true, true, 270);
            AddField(channel, ds, "InvoiceFreightAmount", "Freight Amount", "ART", false, false, 280);
            AddField(channel, ds, "InvoiceHandlingCharges", "Handling Charges", "ART", false, false, 290);
            AddField(channel, ds, "ESRReferenceNumber", "ISR Number", "ESRReferenceNumber", false, false, 300);
            // The QR-code fields are made read-only by chaining on AddField's result, which throws
            // if AddField returns null.
            AddField(channel, ds, "SwissQRCode", "Swiss QR code", "SwissQRCode", false, false, 301).PresentationProperties.ReadOnly = true;
            AddField(channel, ds, "SwissQRCodeIBAN", "Swiss QR Code IBAN", "SwissQRCodeIBAN", false, false, 302).PresentationProperties.ReadOnly = true;
            AddField(channel, ds, "SwissQRCodeReference", "Swiss QR Code Reference", "SwissQRCodeReference", false, false, 303).PresentationProperties.ReadOnly = true;
            AddField(channel, ds, "SwissQRCodeBillInformation", "Swiss QR Code Bill Information", "SwissQRCodeBillInformation", false, false, 304).PresentationProperties.ReadOnly = true;
            // The Portuguese QR fields reuse tab orders 301 and 302, the same values as the first
            // two Swiss fields.
            AddField(channel, ds, "PortugueseQRCode", "Portuguese QR code", "PortugueseQRCode", false, false, 301).PresentationProperties.ReadOnly = true;
            AddField(channel, ds, "PortugueseQRCodeATCUD", "Portuguese QR Code ATCUD", "PortugueseQRCodeATCUD", false, false, 302).PresentationProperties.ReadOnly = true;
            AddField(channel, ds, "InvoicePaymentReference", "KID", "InvoicePaymentReference", false, false, 305);
            AddField(channel, ds, "InvoiceCreditMemo", "Credit Memo", "InvoiceCreditMemo", true, false, 310).PresentationProperties.ControlType = ControlType.Checkbox;

            // The country of the channel's strategy, not this instance's Country, decides the item
            // group practice: zh-CN selects InvoiceItemsART, and every other culture selects
            // InvoiceItems.
            if (channel.Strategy.Country.CountryCulture == "zh-CN")
            {
                AddGroup(channel, ds, "InvoiceItems", "Invoice Items", "InvoiceItemsART", 320);
            }
            else
            {
                AddGroup(channel, ds, "InvoiceItems", "Invoice Items", "InvoiceItems", 320);
            }

            // Sub-fields find their parent by the name InvoiceItems, so the group must already
            // exist; otherwise AddSubField returns null.
            AddSubField(channel, ds, "ItemPOLineNumber", "PO Line No", "InvoiceItems_ItemPOLineNumber", "InvoiceItems", false, 10);
            AddSubField(channel, ds, "ItemOrderNumber", "PO No", "InvoiceItems_ItemOrderNumber", "InvoiceItems", false, 20);
            AddSubField(channel, ds, "ItemDeliveryNote", "Deliv. Note No", "InvoiceItems_ItemDeliveryNote", "InvoiceItems", false, 30);
            AddSubField(channel, ds, "ItemUnit", "Order Unit", "InvoiceItems_ItemUnit", "InvoiceItems", false, 40);
            AddSubField(channel, ds, "ItemQuantity", "Quantity", "InvoiceItems_ItemQuantity", "InvoiceItems", false, 50);
            // The two hidden line-number sub-fields take tab orders 8 and 6, which sort them
            // before the PO line number at 10.
            AddSubField(channel, ds, "ItemNumber", "Insecure PO Line Number", "InvoiceItems_ItemNumber", "InvoiceItems", false, 8).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemSecurePOLineNumber", "Secure PO Line Number", "InvoiceItems_ItemSecurePOLineNumber", "InvoiceItems", false, 6).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemUnitPrice", "Unit Price", "InvoiceItems_ItemUnitPrice", "InvoiceItems", false, 60);
            // Qualifier is a hidden dropdown at tab order 105; of3 is used without a null check.
            OutputField of3 = AddSubField(channel, ds, "ItemQualifier", "Qualifier", "InvoiceItems_ItemQualifier", "InvoiceItems", false, 105);
            of3.PresentationProperties.ControlType = ControlType.Dropdown;
            of3.PresentationProperties.Visible = false;

            if (!HasRegionalVatRates)
            {
                AddSubField(channel, ds, "ItemVatAmount", "Tax Amount", "InvoiceItems_ItemVatAmount", "InvoiceItems", false, 70);
                AddSubField(channel, ds, "ItemVatRate", "Tax Rate", "InvoiceItems_ItemVatRate", "InvoiceItems", false, 80);
            }

            AddSubField(channel, ds, "ItemAmount", "Amount", "InvoiceItems_ItemAmount", "InvoiceItems", false, 90);
            AddSubField(channel, ds, "ItemSignFlag", "Debit/Credit", "InvoiceItems_ItemSignFlag", "InvoiceItems", false, 100).PresentationProperties.ControlType = ControlType.ItemSignFlag;
            // Only the description is placed on a separate line.
            AddSubField(channel, ds, "ItemDescription", "Item Descr.", "InvoiceItems_ItemDescription", "InvoiceItems", true, 110);

            // Hidden extra columns at tab orders 120 to 160.
            AddSubField(channel, ds, "ItemConditionType", "ConditionType", "InvoiceItems_ConditionType", "InvoiceItems", false, 120).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemCUSTOM1", "Custom1", "InvoiceItems_Custom1", "InvoiceItems", false, 130).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemCUSTOM2", "Custom2", "InvoiceItems_Custom2", "InvoiceItems", false, 140).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemRESERVE1", "Reserve1", "InvoiceItems_Reserve1", "InvoiceItems", false, 150).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemRESERVE2", "Reserve2", "InvoiceItems_Reserve2", "InvoiceItems", false, 160).PresentationProperties.Visible = false;

            // Two list-type header fields; only the PO number list is visible.
            AddField(channel, ds, "ListDN", "Delivery Note No. List", "ListDN", false, false, 340).PresentationProperties.ControlType = ControlType.List;
            AddField(channel, ds, "ListPO", "PO Number List", "ListPO", true, false, 350).PresentationProperties.ControlType = ControlType.List;

            AddField(channel, ds, "TaxInvoice", "Tax Invoice", "TaxInvoice", false, false, 360).PresentationProperties.ControlType = ControlType.Checkbox;

            AddField(channel, ds, "SplitPayment", "Split Payment", "SplitPayment", false, false, 361).PresentationProperties.ControlType = ControlType.Checkbox;

            // Added after the lists, but tab order 330 places it between InvoiceItems at 320 and
            // ListDN at 340.
            AddField(channel, ds, "System", "System", "System", false, false, 330);

            // The category combo box gets "Down payment" and "Other" translated for
            // Country.BaseCulture, with English kept for cultures that have no translation.
            if (!useSpecialInvoiceCategory)
            {
                OutputField of6 = AddField(channel, ds, "InvoiceCategory", "InvoiceCategory", "InvoiceCategory", false, false, 400);
                of6.PresentationProperties.ControlType = ControlType.ComboBox;
                of6.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(translateInvoiceCategory("Down payment", Country.BaseCulture)));
                of6.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(translateInvoiceCategory("Other", Country.BaseCulture)));
            }
            // Reset so that later AddField calls leave ART practices as they were created.
            installpredefinedfields = false;

        }

        /// <summary>
        /// Creates or reuses a field bound to a lookup table column. A missing field is added
        /// through AddField with practice id DatabaseColumn; an existing field keeps its label,
        /// visibility and tab order but gets a fresh DatabaseColumn practice from PracticeManager.
        /// </summary>
        private void addDbColumnField(OutputChannel channel, string fieldName, string displayName, bool visible, int tabOrder, string tabName, string colName, bool dbIfOcr, int columnConf)
        {
            IEditableDataSource ds = (IEditableDataSource)channel.DataSource;

            OutputField of = null;


            of = Project.fieldExisting(channel, fieldName);
            if (of == null)
            {
                // If AddField returns null, the practice lookup below throws
                // NullReferenceException.
                of = AddField(channel, ds, fieldName, displayName, "DatabaseColumn", visible, false, tabOrder);
            }
            else
            {
                of.AutomationProperties.PracticeId = "DatabaseColumn";
                of.AutomationProperties.Practice = PracticeManager.Instance.GetPractice("DatabaseColumn");
            }


            // The column settings are applied only if the practice is an
            // ICCDatabaseColumnPractice; any other practice is left untouched.
            ICCDatabaseColumnPractice of30 = of.AutomationProperties.Practice as ICCDatabaseColumnPractice;
            if (of30 != null)
            {
                of30.LookupListSettings.Table = tabName;
                of30.LookupListSettings.Column = colName;

                // dbIfOcr selects exactly one source flag: true sets DbIfOcr and clears
                // OcrResults, and false does the reverse.
                if (dbIfOcr)
                {
                    of30.OcrResults = false;
                    of30.DbIfOcr = true;
                }
                else
                {
                    of30.OcrResults = true;
                    of30.DbIfOcr = false;
                }

                // Both placement flags are always set, and columnConf is stored as given; the
                // callers in this class pass 100 or 0.
                of30.RefreshFromBaseField = true;
                of30.PlaceNearBaseField = true;
                of30.ColumnConf = columnConf;
            }
        }

        public void createVendorDbFields(OutputChannel channel)
        {
            // Nineteen vendor column fields. Only the VAT and tax number fields are visible, and
            // the six VAT id fields are the only ones created with dbIfOcr true.
            addDbColumnField(channel, "InvoiceVatID", "Vendor VAT Number", true, 20, VendorsTableName, "VATID", true, 100);
            addDbColumnField(channel, "InvoiceVatID1", "Vendor Tax Number", true, 21, VendorsTableName, "VATID1", true, 100);
            addDbColumnField(channel, "InvoiceVatID2", "TIN/TOT Number", false, 22, VendorsTableName, "VATID2", true, 100);
            addDbColumnField(channel, "InvoiceVatID3", "LST Number", false, 23, VendorsTableName, "VATID3", true, 100);
            addDbColumnField(channel, "InvoiceVatID4", "CST Number", false, 24, VendorsTableName, "VATID4", true, 100);
            addDbColumnField(channel, "InvoiceVatID5", "ECC Number", false, 25, VendorsTableName, "VATID5", true, 100);
            addDbColumnField(channel, "InvoiceVendorName", "Vendor Name", false, 31, VendorsTableName, "COMPANY", false, 0);
            addDbColumnField(channel, "InvoiceVendorName2", "Vendor Name 2", false, 31, VendorsTableName, "COMPANY1", false, 0);
            addDbColumnField(channel, "InvoiceVendorStreet", "Vendor Street", false, 31, VendorsTableName, "STREET", false, 0);
            addDbColumnField(channel, "InvoiceVendorCity", "Vendor City", false, 32, VendorsTableName, "CITYNAME", false, 0);
            addDbColumnField(channel, "InvoiceVendorZIP", "Vendor ZIP", false, 32, VendorsTableName, "ZIP", false, 100);
            addDbColumnField(channel, "InvoiceVendorPOBOX", "Vendor Po Box", false, 32, VendorsTableName, "POBOX", false, 100);
            addDbColumnField(channel, "InvoiceVendorPOBOXZIP", "Vendor Po Box ZIP", false, 32, VendorsTableName, "ZIP1", false, 100);
            addDbColumnField(channel, "InvoiceVendorState", "Vendor State", false, 32, VendorsTableName, "STATE", false, 0);
            addDbColumnField(channel, "InvoiceVendorBankName", "Vendor Bank Name", false, 33, VendorsTableName, "BANKNAME", false, 0);
            addDbColumnField(channel, "InvoiceVendorBankNumber", "Vendor Bank Number", false, 33, VendorsTableName, "BANKNUMBER", false, 100);
            addDbColumnField(channel, "InvoiceVendorBankAccount", "Vendor Bank Account", false, 33, VendorsTableName, "BANKACCOUNT", false, 100);
            addDbColumnField(channel, "InvoiceVendorIBAN", "Vendor IBAN", false, 33, VendorsTableName, "IBAN", false, 100);
            addDbColumnField(channel, "InvoiceVendorSWIFT", "Vendor SWIFT", false, 33, VendorsTableName, "SWIFT", false, 100);
        }

        public void createRecipientDbFields(OutputChannel channel)
        {
            // Three hidden recipient column fields read from RecipientsTableName; only the VAT id
            // uses dbIfOcr true.
            addDbColumnField(channel, "InvoiceRecipientVatID", "Recipient VAT Registration", false, 105, RecipientsTableName, "VATID", true, 100);
            addDbColumnField(channel, "InvoiceRecipientName", "Recipient Name", false, 105, RecipientsTableName, "COMPANY", false, 0);
            addDbColumnField(channel, "InvoiceRecipientName2", "Recipient Name 2", false, 105, RecipientsTableName, "COMPANY1", false, 0);
        }

        /// <summary>
        /// Empty hook for subclasses. It runs after all fields exist and before DependenciesCC and
        /// DependenciesItems, which then overwrite CompanyCode's read-only state and InvoiceItems'
        /// visibility.
        /// </summary>
        public virtual void setCountrySpecifics(OutputChannel channel)
        {
        }

        public override void Execute(OutputChannel channel)
        {
            // Nothing is built for a data source that is not editable. The order matters: the
            // dependency steps address CompanyCode and InvoiceItems by name, so they must follow
            // field creation.
            if (channel.DataSource is IEditableDataSource)
            {
                createInvoiceFields(channel);

                setCountrySpecifics(channel);

                DependenciesCC(channel);

                DependenciesItems(channel);
            }
        }

        #endregion Methods

    }
}
