/*
 * Loads the invoice job's project settings once, on first use, and caches them for verification.
 * lazyInit gets the job class from the sitemap folder, builds the project, and calls
 * checkParameter to trace bad company-code settings. It then caches table names, the database
 * mode, archive document type maps, a normalisation transform, a country-to-culture map and two
 * character replacement lists, and publishes several values to IcWorkbench slots. IsVisible,
 * DisplayFields and VendorDisplayFields read output channel 0 of RDA_project, so they need
 * lazyInit or test to have run first. test builds the same project and adds its mapping tolerance
 * settings to the pool's Invoice document as new fields.
 */
using Table = DrabeTix.Data.Xml.Table;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.USE;
using InvoiceCENTER.Data;
using InvoiceCENTER.Data.IntelligentLineItemMatcher;
using ProjectBaseBCC;
using ProjectBaseIEE;
using DalmeVia.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

namespace InvoiceCENTER.Modules.Transformers
{
    public partial class IcVerification : BaseTransformer, IConfigurable, IDisposable
    {
        /// <summary>
        /// Keyed by archive document type name and filled in lazyInit; when two entries share a
        /// name, the indexer assignment keeps the values of the later one.
        /// </summary>
        Hashtable ArchiveDocumentType_to_CompanyCode = new Hashtable();
        Hashtable ArchiveDocumentType_to_SapSystem = new Hashtable();
        /// <summary>
        /// Maps a country code to a culture name. Most keys have two letters, and "CHT" is the only
        /// longer key.
        /// </summary>
        Hashtable Country2CultureName = new Hashtable();

        /// <summary>
        /// Set only as the last step of lazyInit, so an exception partway through leaves it false
        /// and the next call runs the whole setup again.
        /// </summary>
        bool isInit = false;

        string configuration;

        /// <summary>
        /// Project for the current job, built from jobClass and the job folder; every
        /// output-channel lookup in this class uses its channel 0.
        /// </summary>
        Project RDA_project;

        string VendorsTable;
        string RecipientsTable;
        string PositionsTable;
        string PositionDetailsTable;

        SqlConnection DBconnection;
        /// <summary>
        /// True when no database server name is configured; DBconnection then stays unset and
        /// DB_SingleSystem is the empty string.
        /// </summary>
        bool WorkWithoutDB = false;

        CompanyCodeDetectionType CompanyCodeDetection;
        InvoiceDocumentTypeStrategy invoiceParameter;
        InvoiceDatePractice invoiceDatePractice;

        /// <summary>
        /// Handed to analyzeRecipientDB together with the connection and the recipients table name
        /// when a database server is configured.
        /// </summary>
        ArrayList DB_CCs = new ArrayList();
        string DB_SingleSystem;

        string jobClass;
        int taxgroupCount;

        Hashtable VendorDate = new Hashtable();

        bool VendorShowDuplicate;

        /// <summary>
        /// Builds the project in the same way as lazyInit, overwriting jobClass and RDA_project. It
        /// then appends seven fields to the pool's "Invoice" document, each holding one tolerance
        /// or mapping flag from channel 0's strategy as text.
        /// </summary>
        void test(DataPool data)
        {
            string basePath = Path.GetDirectoryName(Descriptor.Sitemap.BasePath);
            string strJob = Path.GetFileName(basePath);
            // Drops the last six characters of the job folder name, so a folder named "Demo123456"
            // gives jobClass "Demo"; a name shorter than six characters makes Substring throw
            // ArgumentOutOfRangeException.
            jobClass = strJob.Substring(0, strJob.Length - 6);

            ProjectDescriptor RDprojectDescriptor = new ProjectDescriptor(jobClass, basePath);
            RDA_project = new Project(RDprojectDescriptor);

            // This is a local variable, so the invoiceParameter field keeps whatever value it had
            // before.
            InvoiceDocumentTypeStrategy invoiceParameter = (InvoiceDocumentTypeStrategy)RDA_project.OutputChannels[0].Strategy;

            Field root = (Field)data.RootNode;

            ((Field)root.Documents["Invoice"]).Fields.Add(new Field(data, "MappingAmountTolerance", invoiceParameter.MappingAmountTolerance.ToString()));
            ((Field)root.Documents["Invoice"]).Fields.Add(new Field(data, "MappingAmountTolerancePercent", invoiceParameter.MappingAmountTolerancePercent.ToString()));
            ((Field)root.Documents["Invoice"]).Fields.Add(new Field(data, "MappingQuantityTolerance", invoiceParameter.MappingQuantityTolerance.ToString()));
            ((Field)root.Documents["Invoice"]).Fields.Add(new Field(data, "MappingQuantityTolerancePercent", invoiceParameter.MappingQuantityTolerancePercent.ToString()));
            ((Field)root.Documents["Invoice"]).Fields.Add(new Field(data, "MappingUnitPriceTolerance", invoiceParameter.MappingUnitPriceTolerance.ToString()));
            ((Field)root.Documents["Invoice"]).Fields.Add(new Field(data, "MappingUnitPriceTolerancePercent", invoiceParameter.MappingUnitPriceTolerancePercent.ToString()));
            ((Field)root.Documents["Invoice"]).Fields.Add(new Field(data, "MappingOnlyWithReadPONumbers", invoiceParameter.MappingOnlyWithReadPONumbers.ToString()));
        }

        /// <summary>
        /// Later steps read RDA_project, so the project must be built first: checkParameter, the
        /// table names, the strategy and the display-field helpers all depend on it.
        /// </summary>
        private void lazyInit(DataPool pool)
        {
            if (isInit)
                return;

            // The directory holding the sitemap is the job folder; its own name is what the job
            // class is cut from.
            string basePath = Path.GetDirectoryName(Descriptor.Sitemap.BasePath);
            string strJob = Path.GetFileName(basePath);
            jobClass = strJob.Substring(0, strJob.Length - 6);
		
			ProjectDescriptor RDprojectDescriptor = new ProjectDescriptor(jobClass, basePath);
			RDA_project = new Project(RDprojectDescriptor);

            // checkParameter only writes trace errors, so invalid company-code or country settings
            // never stop the setup.
            checkParameter(RDA_project);

            // All four table names are resolved by the application strategy from the project
            // descriptor and cached for later queries.
            VendorsTable = ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetVendorsTableName(RDA_project.Descriptor);
            RecipientsTable = ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetRecipientsTableName(RDA_project.Descriptor);
            PositionsTable = ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetPositionsTableName(RDA_project.Descriptor);
            PositionDetailsTable = ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetPositionDetailsTableName(RDA_project.Descriptor);

            // An empty server name selects the mode without a database.
            if (ProjectManager.Instance.DatabaseConnectionNoCheck.Server != string.Empty)
            {
				DBconnection = ProjectManager.Instance.DatabaseConnection.SqlConnection;
                // analyzeRecipientDB receives DB_CCs, and its return value becomes
                // DB_SingleSystem.
                DB_SingleSystem = InvoiceCENTER.Data.IcCompanyCode.analyzeRecipientDB(DB_CCs, DBconnection, RecipientsTable);
			}
            else
            {
                WorkWithoutDB = true;
                DB_SingleSystem = "";
            }


            invoiceParameter = (InvoiceDocumentTypeStrategy)RDA_project.OutputChannels[0].Strategy;
            CompanyCodeDetection = invoiceParameter.CompanyCodeDetection;
            // invoiceDatePractice is looked up only for base culture zh-CN and keeps its default
            // null otherwise. The as cast also yields null when the InvoiceDate field's practice
            // is of another type.
            if (invoiceParameter.Country.BaseCulture == "zh-CN")
            {
                foreach (OutputField of in RDA_project.OutputChannels[0].OutputFields)
                {
                    if (of.Name == "InvoiceDate")
                    {
                        invoiceDatePractice = of.AutomationProperties.Practice as InvoiceDatePractice;
                    }
                }
            }
            // Each archive document type contributes its company code and SAP system under its
            // name, for the two lookup tables above.
            foreach (ArchiveDocumentType adT in ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).ArchiveDocumentTypes)
            {
                ArchiveDocumentType_to_CompanyCode[adT.Name] = adT.CompanyCode;
                ArchiveDocumentType_to_SapSystem[adT.Name] = adT.SapSystem;
            }


            // Path.Combine with a non-empty relative part gives a non-empty string.
            // XmlDocument.Load below throws if no file exists at this path.
            configuration = Path.Combine(processor.Sitemap.BasePath, @"Invoice\extraction\configuration.xml");
            if (string.IsNullOrEmpty(configuration))
            {
                trace.WriteFine("No context info for configuration.xml");
            }
            else
            {
                trace.WriteFine("Path configuration.xml: " + configuration);
            }

            // Normalisationsmanager erzeugen
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(configuration);
            // Builds the normalisation manager from the loaded configuration; only the action
            // points added below are enabled on it.
            NormFieldManager nfm = new NormFieldManager(xmlDoc, true);

            // Nur Formatieren zulassen
            nfm.ActionPoints.Add(NormActionPoint.Display.ToString());
            nfm.ActionPoints.Add(NormActionPoint.FilterInvalidChars.ToString());
            nfm.ActionPoints.Add(NormActionPoint.Unknown.ToString());

            // bft pairs the normalisation manager with the cultures of channel 0's strategy and is
            // built once per successful init.
            bft = new BobFieldRuleTransform(nfm, RDA_project.OutputChannels[0].Strategy.Cultures, null);

            // Each assignment uses the indexer, so a key written twice, such as "SP", "KR" or
            // "CHT", simply keeps its last value and no exception is raised.
            Country2CultureName["AE"] = "ar-AE";
            Country2CultureName["AL"] = "sq-AL";
            Country2CultureName["AM"] = "hy-AM";
            Country2CultureName["AR"] = "es-AR";
            Country2CultureName["AT"] = "de-AT";
            Country2CultureName["AU"] = "en-AU";
            Country2CultureName["AZ"] = "az-AZ";
            Country2CultureName["BE"] = "fr-BE";
            Country2CultureName["BG"] = "bg-BG";
            Country2CultureName["BH"] = "ar-BH";
            Country2CultureName["BN"] = "ms-BN";
            Country2CultureName["BO"] = "es-BO";
            Country2CultureName["BR"] = "pt-BR";
            Country2CultureName["BY"] = "be-BY";
            Country2CultureName["BZ"] = "en-BZ";
            Country2CultureName["CA"] = "en-CA";
            Country2CultureName["CB"] = "en-CB";
            Country2CultureName["CH"] = "de-CH";
            Country2CultureName["CL"] = "es-CL";
            Country2CultureName["CN"] = "zh-CN";
            Country2CultureName["CO"] = "es-CO";
            Country2CultureName["CR"] = "es-CR";
            Country2CultureName["CZ"] = "cs-CZ";
            Country2CultureName["DE"] = "de-DE";
            Country2CultureName["DK"] = "da-DK";
            Country2CultureName["DO"] = "es-DO";
            Country2CultureName["DZ"] = "ar-DZ";
            Country2CultureName["EC"] = "es-EC";
            Country2CultureName["EE"] = "et-EE";
            Country2CultureName["EG"] = "ar-EG";
            Country2CultureName["ES"] = "es-ES";
            Country2CultureName["FI"] = "fi-FI";
            Country2CultureName["FO"] = "fo-FO";
            Country2CultureName["FR"] = "fr-FR";
            Country2CultureName["GB"] = "en-GB";
            Country2CultureName["GE"] = "ka-GE";
            Country2CultureName["GR"] = "el-GR";
            Country2CultureName["GT"] = "es-GT";
            Country2CultureName["HK"] = "zh-HK";
            Country2CultureName["HN"] = "es-HN";
            Country2CultureName["HR"] = "hr-HR";
            Country2CultureName["HU"] = "hu-HU";
            Country2CultureName["ID"] = "id-ID";
            Country2CultureName["IE"] = "en-IE";
            Country2CultureName["IL"] = "he-IL";
            Country2CultureName["IN"] = "gu-IN";
            Country2CultureName["IQ"] = "ar-IQ";
            Country2CultureName["IR"] = "fa-IR";
            Country2CultureName["IS"] = "is-IS";
            Country2CultureName["IT"] = "it-IT";
            Country2CultureName["JM"] = "en-JM";
            Country2CultureName["JO"] = "ar-JO";
            Country2CultureName["JP"] = "ja-JP";
            Country2CultureName["KE"] = "sw-KE";
            Country2CultureName["KG"] = "ky-KG";
            Country2CultureName["KR"] = "ko-KR";
            Country2CultureName["CHT"] = "zh-CHT";
            Country2CultureName["KW"] = "ar-KW";
            Country2CultureName["KZ"] = "kk-KZ";
            Country2CultureName["LB"] = "ar-LB";
            Country2CultureName["LI"] = "de-LI";
            Country2CultureName["LT"] = "lt-LT";
            Country2CultureName["LU"] = "de-LU";
            Country2CultureName["LV"] = "lv-LV";
            Country2CultureName["LY"] = "ar-LY";
            Country2CultureName["MA"] = "ar-MA";
            Country2CultureName["MC"] = "fr-MC";
            Country2CultureName["MK"] = "mk-MK";
            Country2CultureName["MN"] = "mn-MN";
            Country2CultureName["MO"] = "zh-MO";
            Country2CultureName["MX"] = "es-MX";
            Country2CultureName["MY"] = "ms-MY";
            Country2CultureName["NI"] = "es-NI";
            Country2CultureName["NL"] = "nl-NL";
            Country2CultureName["NO"] = "nb-NO";
            Country2CultureName["NZ"] = "en-NZ";
            Country2CultureName["OM"] = "ar-OM";
            Country2CultureName["PA"] = "es-PA";
            Country2CultureName["PE"] = "es-PE";
            Country2CultureName["PH"] = "en-PH";
            Country2CultureName["PK"] = "ur-PK";
            Country2CultureName["PL"] = "pl-PL";
            Country2CultureName["PR"] = "es-PR";
            Country2CultureName["PT"] = "pt-PT";
            Country2CultureName["PY"] = "es-PY";
            Country2CultureName["QA"] = "ar-QA";
            Country2CultureName["RO"] = "ro-RO";
            Country2CultureName["RU"] = "ru-RU";
            Country2CultureName["SA"] = "ar-SA";
            Country2CultureName["SE"] = "sv-SE";
            Country2CultureName["SG"] = "zh-SG";
            Country2CultureName["SI"] = "sl-SI";
            Country2CultureName["SK"] = "sk-SK";
            Country2CultureName["SP"] = "sr-SP";
            Country2CultureName["SP"] = "sr-SP";
            Country2CultureName["SV"] = "es-SV";
            Country2CultureName["SY"] = "ar-SY";
            Country2CultureName["TH"] = "th-TH";
            Country2CultureName["KR"] = "ko-KR";
            Country2CultureName["CHT"] = "zh-CHT";
            Country2CultureName["TN"] = "ar-TN";
            Country2CultureName["TR"] = "tr-TR";
            Country2CultureName["TT"] = "en-TT";
            Country2CultureName["TW"] = "zh-TW";
            Country2CultureName["UA"] = "uk-UA";
            Country2CultureName["US"] = "en-US";
            Country2CultureName["UY"] = "es-UY";
            Country2CultureName["UZ"] = "uz-UZ";
            Country2CultureName["VE"] = "es-VE";
            Country2CultureName["VN"] = "vi-VN";
            Country2CultureName["YE"] = "ar-YE";
            Country2CultureName["ZA"] = "en-ZA";
            Country2CultureName["ZW"] = "en-ZW";

            // The VAT rate settings and display column lists are stored in named workbench slots
            // for reading under these names.
            IcWorkbench.CreateSlot("VatRates", invoiceParameter.VatRates);
            IcWorkbench.CreateSlot("HasRegionalVatRates", invoiceParameter.HasRegionalVatRates);
            IcWorkbench.CreateSlot("VatRatesRegional", invoiceParameter.VatRatesRegional);
            IcWorkbench.CreateSlot("VatRatesNames", invoiceParameter.VatRatesNames);
            IcWorkbench.CreateSlot("VendorDisplayFields", VendorDisplayFields());
            // First() throws InvalidOperationException when no output field is named
            // InvoiceVendorNumber, which aborts lazyInit before isInit is set.
            VendorShowDuplicate = RDA_project.OutputChannels[0].OutputFields.Where(f => f.Name == "InvoiceVendorNumber").First().PresentationProperties.LookupListSettings.ShowDuplicateIndex;
            IcWorkbench.CreateSlot("VendorShowDuplicate", VendorShowDuplicate);

            // DisplayFields parses the CompanyCode field's lookup display format into column names
            // for this slot.
            IcWorkbench.CreateSlot("CCDisplayFields", DisplayFields("CompanyCode"));
            IcWorkbench.CreateSlot("WorkWithoutDB", WorkWithoutDB);

            // Both replacement lists are cleared before refilling, so a repeated run of lazyInit
            // starts from the same entries. Each entry maps a character or pair to a digit, such
            // as "()" and "O" to "0", or to nothing.
            chineseSecretCodeReplaces.Clear();
            chineseSecretCodeReplaces.Add("'", "");
            chineseSecretCodeReplaces.Add(".", "");
            chineseSecretCodeReplaces.Add("·", "");
            chineseSecretCodeReplaces.Add(",", "");
            chineseSecretCodeReplaces.Add(" ", "");
            chineseSecretCodeReplaces.Add("()", "0");
            chineseSecretCodeReplaces.Add("O", "0");
            chineseSecretCodeReplaces.Add("Ó", "0");
            chineseSecretCodeReplaces.Add("Ò", "0");
            chineseSecretCodeReplaces.Add("t", "1");
            chineseSecretCodeReplaces.Add("Ž", "2");
            chineseSecretCodeReplaces.Add("Ì", "1");

            // Holds the same mappings as the list above, plus entries that remove ">", "-", ":",
            // ";" and "!".
            chineseNumberReplaces.Clear();
            chineseNumberReplaces.Add(">", "");
            chineseNumberReplaces.Add("-", "");
            chineseNumberReplaces.Add(":", "");
            chineseNumberReplaces.Add(";", "");
            chineseNumberReplaces.Add("!", "");
            chineseNumberReplaces.Add("'", "");
            chineseNumberReplaces.Add(".", "");
            chineseNumberReplaces.Add("·", "");
            chineseNumberReplaces.Add(",", "");
            chineseNumberReplaces.Add(" ", "");
            chineseNumberReplaces.Add("()", "0");
            chineseNumberReplaces.Add("O", "0");
            chineseNumberReplaces.Add("Ó", "0");
            chineseNumberReplaces.Add("Ò", "0");
            chineseNumberReplaces.Add("t", "1");
            chineseNumberReplaces.Add("Ž", "2");
            chineseNumberReplaces.Add("Ì", "1");

            // Set only after every step above has succeeded, which is what lets a failed run be
            // retried.
            isInit = true;
        }

        /// <summary>
        /// Returns "true" or "false" from the Visible setting of the output field with the given
        /// name. When several fields share the name, the last one wins; an unknown name returns "".
        /// </summary>
        private string IsVisible(string fldName)
        {
            string visible = "";
            foreach (OutputField of in RDA_project.OutputChannels[0].OutputFields)
            {
                if (of.Name == fldName)
                {
                    visible = of.PresentationProperties.Visible ? "true" : "false";
                }
            }
            return visible;
        }


        private BobFieldRuleTransform bft;

        /// <summary>
        /// Takes the display format of the first output field with the given name and returns the
        /// columns that AddressDisplayFormat parses from it. With no match, an empty format string
        /// is passed to Init.
        /// </summary>
        private string[] DisplayFields(string name)
        {
            string displayString = "";
            foreach (OutputField of in RDA_project.OutputChannels[0].OutputFields)
            {
                if (of.Name == name)
                {
                    displayString = of.PresentationProperties.LookupListSettings.DisplayFormat;
                    break;
                }
            }
            AddressDisplayFormat adf = new AddressDisplayFormat();
            adf.Init(displayString);
            return adf.Columns;
        }

        /// <summary>
        /// Turns the InvoiceVendorNumber lookup display format into column names. Line breaks are
        /// removed first, and each tag is then reduced to its name.
        /// </summary>
        private string[] VendorDisplayFields()
        {
            string displayString = "";
            foreach (OutputField of in RDA_project.OutputChannels[0].OutputFields)
            {
                if (of.Name == "InvoiceVendorNumber")
                {
                    displayString = of.PresentationProperties.LookupListSettings.DisplayFormat.Replace("\n", "");
                    break;
                }
            }
            // Each tag plus the text after it, up to the next "<", becomes the tag name and a ";".
            // For example "<NAME1>, <CITY>" becomes "NAME1;CITY;", which gives NAME1 and CITY
            // below. Text before the first tag stays in front of the first name.
            string result = Regex.Replace(displayString, @"<([A-Z0-9]+)>[^<]*", @"$1;");
            // Drops the trailing ";" left by the last tag. An empty display string, from no
            // matching field or no tags, makes Remove(-1) throw ArgumentOutOfRangeException.
            result = result.Remove(result.Length - 1);
            return result.Split(';');
        }

        /// <summary>
        /// Sets the invoiceParameter field and writes one trace error for each missing setting the
        /// chosen detection type needs. It never throws or returns a status, so callers carry on
        /// either way.
        /// </summary>
        void checkParameter(Project RDA_project)
        {
            invoiceParameter = (InvoiceDocumentTypeStrategy)RDA_project.OutputChannels[0].Strategy;
            CompanyCodeDetectionType companyCodeDetection = invoiceParameter.CompanyCodeDetection;
            switch (companyCodeDetection)
            {
                // The fix and automatic cases check the same two defaults and differ only in the
                // wording of their messages.
                case CompanyCodeDetectionType.fix:
                    // first: always verify the 'fix' settings:
                    if (invoiceParameter.DefaultCompanyCode == "")
                    {
                        trace.WriteError("CompanyCodeDetectionType = fix. Missing CompanyCode");
                    }
                    if (invoiceParameter.DefaultSAPSystem == "")
                    {
                        trace.WriteError("CompanyCodeDetectionType = fix. Missing SAPSystem");
                    }
                    break;

                // Besides the empty-list check, every archive document type is checked, and each
                // empty name, company code or SAP system gets its own error.
                case CompanyCodeDetectionType.archiveDocumentType:
                    if (((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).ArchiveDocumentTypes.Count == 0)
                    {
                        trace.WriteError("CompanyCodeDetectionType = archiveDocumentType. No ArchiveDocumentTypes defined. Count == 0");
                    }

                    foreach (ArchiveDocumentType adt in ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).ArchiveDocumentTypes)
                    {
                        if (adt.Name == "")
                        {
                            trace.WriteError("CompanyCodeDetectionType = archiveDocumentType. Missing ArchiveDocumentType.Name");
                        }
                        if (adt.CompanyCode == "")
                        {
                            trace.WriteError("CompanyCodeDetectionType = archiveDocumentType. Missing ArchiveDocumentType.CompanyCode");
                        }
                        if (adt.SapSystem == "")
                        {
                            trace.WriteError("CompanyCodeDetectionType = archiveDocumentType. Missing ArchiveDocumentType.SapSystem");
                        }
                    }
                    break;

                case CompanyCodeDetectionType.automatic:
                    if (invoiceParameter.DefaultCompanyCode == "")
                    {
                        trace.WriteError("CompanyCodeDetectionType = automatic. Missing DefaultCompanyCode");
                    }
                    if (invoiceParameter.DefaultSAPSystem == "")
                    {
                        trace.WriteError("CompanyCodeDetectionType = automatic. Missing DefaultSAPSystem");
                    }
                    break;
                default:
                    trace.WriteError("unknown CompanyCodeDetectionType");
                    break;
            }
            // Accepts a lowercase two-letter code with an optional hyphen and uppercase two-letter
            // suffix. For example, "de" and "de-DE" pass, while "DE" and "de_DE" are traced as
            // invalid.
            if (Regex.IsMatch(invoiceParameter.Country.Windows, @"^[a-z]{2}(-[A-Z]{2})?$") == false)
            {
                trace.WriteError("Invalid Country.Windows");
            }
        }

        /// <summary>
        /// Has an empty body; the state above is filled by lazyInit on first use instead.
        /// </summary>
        public void configure(IDescriptor descriptor)
        {
        }
    }
}
