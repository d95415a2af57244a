/*
 * Reads the settings of the current invoice job's project and uses them to add tolerance fields to
 * a data pool, load OCR results into IcList and choose a company code and system for a document.
 * lazyInit builds the shared state once: the project, the table names, the database connection,
 * the detection mode, the archive-type maps and the extraction configuration.
 * determineCompanyCode, GetAllPOs and analyzeOcrResults read that state, so lazyInit has to run
 * before them. The transform override returns its input unchanged, and configure does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Data.SqlClient;
using InvoiceCENTER.Data;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using DalmeVia.Common;
using ProjectBaseBCC;

namespace InvoiceCENTER.Modules.Transformers
{
    public class IcParameters : BaseTransformer, IConfigurable, IDisposable
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcParameters));

        /// <summary>
        /// Set at the end of lazyInit, so later calls return at once and reuse the state that is
        /// already loaded.
        /// </summary>
        private bool isInit = false;
        private string configuration;
        private Project RDA_project;
        private string VendorsTable;
        private string RecipientsTable;
        private string PositionsTable;
        private string PositionDetailsTable;
        private SqlConnection DBconnection;

        CompanyCodeDetectionType CompanyCodeDetection;
        InvoiceDocumentTypeStrategy invoiceParameter;
        String DB_SingleSystem;

        XmlDocument config = new XmlDocument();
        /// <summary>
        /// Both tables are keyed by archive document type name and filled together in lazyInit.
        /// determineCompanyCode looks them up with the AR_OBJECT annotation value.
        /// </summary>
        Hashtable ArchiveDocumentType_to_CompanyCode = new Hashtable();
        Hashtable ArchiveDocumentType_to_SapSystem = new Hashtable();
        /// <summary>
        /// Passed to IcCompanyCode.analyzeRecipientDB in lazyInit. In automatic detection, a
        /// company code that this list does not contain is cleared.
        /// </summary>
        ArrayList DB_CCs = new ArrayList();
        String jobClass;
        Hashtable VendorDate = new Hashtable();

        /// <summary>
        /// Loads the job's project the same way lazyInit does and appends seven mapping tolerance
        /// fields to the pool's "Invoice" document. It reads the strategy into a local, so the
        /// invoiceParameter field is not set here.
        /// </summary>
        private void test(DataPool data)
        {
            // Example: a sitemap under "...\InvoiceOutput\" gives the folder name "InvoiceOutput",
            // and dropping its last six characters gives jobClass "Invoice". The last six
            // characters are dropped whatever they are, so the folder name must be at least six
            // characters long or Substring throws.
            string b = System.IO.Path.GetDirectoryName(Descriptor.Sitemap.BasePath);
            string c = System.IO.Path.GetFileName(b);
            jobClass = c.Substring(0, c.Length - "Output".Length);

            RDA_project = new Project(new ProjectDescriptor(jobClass, b));

            DalmeVia.Common.InvoiceDocumentTypeStrategy invoiceParameter2 = (DalmeVia.Common.InvoiceDocumentTypeStrategy)RDA_project.OutputChannels[0].Strategy;


            // add parameters
            Field SE = (Field)data.RootNode;

            ((Field)SE.Documents["Invoice"]).Fields.Add(
                new Field(data, "MappingAmountTolerance", invoiceParameter2.MappingAmountTolerance.ToString()));

            ((Field)SE.Documents["Invoice"]).Fields.Add(
                new Field(data, "MappingAmountTolerancePercent", invoiceParameter2.MappingAmountTolerancePercent.ToString()));

            ((Field)SE.Documents["Invoice"]).Fields.Add(
                new Field(data, "MappingQuantityTolerance", invoiceParameter2.MappingQuantityTolerance.ToString()));

            ((Field)SE.Documents["Invoice"]).Fields.Add(
                new Field(data, "MappingQuantityTolerancePercent", invoiceParameter2.MappingQuantityTolerancePercent.ToString()));

            ((Field)SE.Documents["Invoice"]).Fields.Add(
                new Field(data, "MappingUnitPriceTolerance", invoiceParameter2.MappingUnitPriceTolerance.ToString()));

            ((Field)SE.Documents["Invoice"]).Fields.Add(
                new Field(data, "MappingUnitPriceTolerancePercent", invoiceParameter2.MappingUnitPriceTolerancePercent.ToString()));

            ((Field)SE.Documents["Invoice"]).Fields.Add(
                new Field(data, "MappingOnlyWithReadPONumbers", invoiceParameter2.MappingOnlyWithReadPONumbers.ToString()));
        }

        /// <summary>
        /// Runs once per instance. checkParameter runs before the table names and strategy are
        /// read, but it only logs problems, so initialisation goes on even with a bad
        /// configuration.
        /// </summary>
        private void lazyInit(DataPool pool)
        {
            if (isInit)
            {
                return;
            }
            string b = System.IO.Path.GetDirectoryName(Descriptor.Sitemap.BasePath);
            string c = System.IO.Path.GetFileName(b);
            jobClass = c.Substring(0, c.Length - "Output".Length);

            RDA_project = new Project(new ProjectDescriptor(jobClass, b));

            checkParameter(RDA_project);

            VendorsTable = ((DalmeVia.Common.InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetVendorsTableName(RDA_project.Descriptor);
            RecipientsTable = ((DalmeVia.Common.InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetRecipientsTableName(RDA_project.Descriptor);
            PositionsTable = ((DalmeVia.Common.InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetPositionsTableName(RDA_project.Descriptor);
            PositionDetailsTable = ((DalmeVia.Common.InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).GetPositionDetailsTableName(RDA_project.Descriptor);
            DBconnection = DalmeVia.Common.ProjectManager.Instance.DatabaseConnection.SqlConnection;

            // DB_SingleSystem is later checked for being non-empty before company codes are
            // derived from order numbers. DB_CCs is later used to accept or reject a derived
            // company code.
            DB_SingleSystem = IcCompanyCode.analyzeRecipientDB(DB_CCs, DBconnection, RecipientsTable);

            invoiceParameter = (InvoiceDocumentTypeStrategy)RDA_project.OutputChannels[0].Strategy;
            // Copied into the field that determineCompanyCode switches on.
            CompanyCodeDetection = invoiceParameter.CompanyCodeDetection;

            // If two archive document types share a name, the later one overwrites the earlier one
            // in both maps.
            foreach (ArchiveDocumentType ArDt in ((DalmeVia.Common.InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).ArchiveDocumentTypes)
            {
                ArchiveDocumentType_to_CompanyCode[ArDt.Name] = ArDt.CompanyCode;
                ArchiveDocumentType_to_SapSystem[ArDt.Name] = ArDt.SapSystem;
            }

            configuration = Path.Combine(processor.Sitemap.BasePath, @"Invoice\extraction\configuration.xml");
            if (string.IsNullOrEmpty(configuration))
            {
                trace.WriteFine("No context info for configuration.xml", null);
            }
            else
            {
                trace.WriteFine(("Path configuration.xml: " + configuration), null);
            }

            // The loaded document is passed to the PO, DN and KID lists in analyzeOcrResults and
            // to IcARTPOlist in POfromART.
            config.Load(configuration);

            InvoiceDocumentTypeStrategy invoicePar = invoiceParameter;
            var regionalVatRates = invoicePar.VatRatesRegional;

            // Publishes the display-field names under these slot names in IcWorkbench.
            IcWorkbench.CreateSlot("VendorDisplayFields", VendorDisplayFields());
            IcWorkbench.CreateSlot("CCDisplayFields", DisplayFields("CompanyCode"));

            isInit = true;
        }

        /// <summary>
        /// Finds the output field with the given name and splits its lookup-list display format
        /// into names. Example: "{NAME1} - {CITY}" becomes "NAME1;CITY;" after the replace and then
        /// ["NAME1", "CITY"]. The named field must exist and its format must contain at least one
        /// name; otherwise there is no trailing ';' for Remove to drop.
        /// </summary>
        private string[] DisplayFields(string name)
        {
            string list = "";
            foreach (var i in RDA_project.OutputChannels[0].OutputFields)
            {
                if (i.Name == name)
                {
                    list = i.PresentationProperties.LookupListSettings.DisplayFormat;
                    break;
                }
            }

            string s = System.Text.RegularExpressions.Regex.Replace(list, @"[^A-Z0-9]*([a-zA-Z0-9]+)[^A-Z0-9]*", "$1;");
            s = s.Remove(s.Length - 1);
            return s.Split(';');
        }

        /// <summary>
        /// Same steps as DisplayFields, fixed to the "InvoiceVendorNumber" output field.
        /// </summary>
        private string[] VendorDisplayFields()
        {
            string list = "";
            foreach (var i in RDA_project.OutputChannels[0].OutputFields)
            {
                if (i.Name == "InvoiceVendorNumber")
                {
                    list = i.PresentationProperties.LookupListSettings.DisplayFormat;
                    break;
                }
            }

            string s = System.Text.RegularExpressions.Regex.Replace(list, @"[^A-Z0-9]*([a-zA-Z0-9]+)[^A-Z0-9]*", "$1;");
            s = s.Remove(s.Length - 1);
            return s.Split(';');
        }

        /// <summary>
        /// Checks that the settings required by the chosen detection mode are present. Each problem
        /// is written to the trace as an error, and nothing is thrown. The local
        /// CompanyCodeDetection shadows the field of the same name, which lazyInit sets afterwards.
        /// </summary>
        private void checkParameter(Project RDA_project)
        {
            invoiceParameter = (InvoiceDocumentTypeStrategy)RDA_project.OutputChannels[0].Strategy;

            CompanyCodeDetectionType CompanyCodeDetection = invoiceParameter.CompanyCodeDetection;

            switch (CompanyCodeDetection)
            {
                case CompanyCodeDetectionType.fix:
                    if (invoiceParameter.DefaultCompanyCode == "")
                    {
                        trace.WriteError("CompanyCodeDetectionType = fix. Missing CompanyCode");
                    }

                    if (invoiceParameter.DefaultSAPSystem == "")
                    {
                        trace.WriteError("CompanyCodeDetectionType = fix. Missing SAPSystem");
                    }
                    break;
                case CompanyCodeDetectionType.archiveDocumentType:
                    if (((DalmeVia.Common.InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).ArchiveDocumentTypes.Count == 0)
                    {
                        trace.WriteError("CompanyCodeDetectionType = archiveDocumentType. No ArchiveDocumentTypes defined. Count == 0");
                    }
                    // Every entry is checked even if an earlier one already failed, so one run
                    // reports all missing values.
                    foreach (ArchiveDocumentType ArDt in ((DalmeVia.Common.InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).ArchiveDocumentTypes)
                    {
                        if (ArDt.Name == "")
                        {
                            trace.WriteError("CompanyCodeDetectionType = archiveDocumentType. Missing ArchiveDocumentType.Name");
                        }

                        if (ArDt.CompanyCode == "")
                        {
                            trace.WriteError("CompanyCodeDetectionType = archiveDocumentType. Missing ArchiveDocumentType.CompanyCode");
                        }

                        if (ArDt.SapSystem == "")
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

            // Accepts a lower-case language code with an optional upper-case region, such as "de"
            // or "de-DE". "DE" or "de-de" are logged as invalid.
            if (!System.Text.RegularExpressions.Regex.IsMatch(((DalmeVia.Common.BaseDocumentTypeStrategy)invoiceParameter).Country.Windows, @"^[a-z]{2}(-[A-Z]{2})?$"))
            {
                trace.WriteError("Invalid Country.Windows");
            }
        }

        /// <summary>
        /// Reads the OCR XML that sits beside each source image of the first document, for example
        /// "p1.tif" to "p1.xml", and adds it to IcList with its index and the total source count.
        /// invoiceParameter and config must already be set by lazyInit.
        /// </summary>
        private void analyzeOcrResults(XmlDocument data)
        {
            Document inputDocument = ((Field)new DataPool(data).RootNode).Documents[0];
            for (int i = 0; i < ((Field)inputDocument).Sources.Count; ++i)
            {
                Source imgSource = ((Field)inputDocument).Sources[i];
                string rawOcr = File.ReadAllText(Path.ChangeExtension(imgSource.Url, "xml"));

                // Done for the first source only: the list is reset and the PO and DN lists, plus
                // the KID list when needed, are built once per document before its pages are
                // added.
                if (i == 0)
                {
                    IcList.Clear();
                    new IcPOlist(config);
                    new IcDNlist(config);
                    string[] nordicCultures = { "da-DK", "fi-FI", "nb-NO", "sv-SE" };
                    // KID is used when the base culture is Nordic or any space-separated receiving
                    // culture is Nordic. For example, receiving cultures "de-DE sv-SE" intersect
                    // on "sv-SE".
                    if (nordicCultures.Contains(invoiceParameter.Country.BaseCulture)
                     || nordicCultures.Intersect(invoiceParameter.Country.ReceivingCultures.Split(' ')).Count() > 0)
                    {
                        new IcKIDlist(config);
                    }
                }

                IcList.Add(i, ((Field)inputDocument).Sources.Count, rawOcr, (ImageSource)imgSource);
            }
        }

        #region IConfigurable
        public void configure(IDescriptor descriptor) { }
        #endregion
        #region BaseTransformer
        /// <summary>
        /// Passes the document through unchanged.
        /// </summary>
        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            return data;
        }
        #endregion

        #region LoggingHelpers
        /// <summary>
        /// Writes the document to a file named from the path prefix, the source file name and a
        /// line number.
        /// </summary>
        static void logPool(XmlDocument data, string PathPart)
        {
            data.Save(PathPart + getSrcName() + getSrcLineNo().ToString() + ".xml");
        }

        static int getSrcLineNo()
        {
            // Frame 0 is this helper itself, so the number is a line inside this method.
            // GetFileLineNumber gives 0 when no debug symbols are available.
            return new StackTrace(true).GetFrame(0).GetFileLineNumber();
        }

        static string getSrcName()
        {
            return Path.GetFileNameWithoutExtension(new StackTrace(true).GetFrame(0).GetFileName());
        }
        #endregion

        /// <summary>
        /// Replaces ONumbers only when InvoiceOrderNumber was read by OCR and has an ART child
        /// node. Otherwise the incoming list is returned as it was.
        /// </summary>
        private ArrayList POfromART(DataPool pool, Field VOTdoc, XmlDocument config, ArrayList ONumbers, string[,] par2)
        {
            if (VOTdoc.Fields["InvoiceOrderNumber"].State == DataState.Ocr
             && ((IDataNode)VOTdoc.Fields["InvoiceOrderNumber"]).SelectSingleNode("./ART") != null)
            {
                ArrayList ONList = new ArrayList();
                IcARTPOlist POlist = new IcARTPOlist(pool, config);
                POlist.AddField((Field)VOTdoc.Fields["InvoiceOrderNumber"]);

                ONumbers = GetAllPOs(POlist, ONumbers, par2);
            }

            return ONumbers;
        }

        /// <summary>
        /// The incoming ONumbers is discarded in both branches. With download checking on,
        /// candidates are looked up in PositionsTable using the column pairs in par2; with it off,
        /// they are only checked by syntax.
        /// </summary>
        private ArrayList GetAllPOs(IcPOlist POlist, ArrayList ONumbers, string[,] par2)
        {
            if (invoiceParameter.CheckOrderNumberAgainstDownload)
            {
                ONumbers = new ArrayList(POlist.lookUpPOnumbers(DBconnection, PositionsTable, par2));
            }
            else
            {
                ONumbers = POlist.lookUpSyntax("OrderNumber");
            }

            return ONumbers;
        }

        /// <summary>
        /// Returns the recipient built from the InvoiceRecipient field and writes the chosen values
        /// through the ref arguments. A CompanyCode and System pair already present in PREdoc takes
        /// priority over every detection mode.
        /// </summary>
        private InvoiceCENTER.Data.IcRecipient determineCompanyCode(ref string CompanyCode, ref string System, Field root, Field DSdoc, Field PREdoc)
        {
            // Clears values that did not come from OCR, so the recipient is built only from
            // recognised text.
            if (((Field)DSdoc.Fields["InvoiceRecipient"]).State != DataState.Ocr)
            {
                ((DataNode)DSdoc.Fields["InvoiceRecipient"]).Value = "";
            }
            IcRecipient Recipient = new IcRecipient((Field)DSdoc.Fields["InvoiceRecipient"]);

            if (PREdoc.Fields["CompanyCode"] != null && PREdoc.Fields["System"] != null)
            {
                CompanyCode = (PREdoc.Fields["CompanyCode"]).Value;
                System = (PREdoc.Fields["System"]).Value;
            }
            else
            {
                // There is no default branch here. An unknown mode leaves CompanyCode and System
                // as the caller passed them.
                switch (CompanyCodeDetection)
                {
                    case CompanyCodeDetectionType.fix:
                        CompanyCode = invoiceParameter.DefaultCompanyCode;
                        trace.WriteFiner("invoiceParameter.DefaultCompanyCode " + CompanyCode);
                        System = invoiceParameter.DefaultSAPSystem;
                        break;
                    case CompanyCodeDetectionType.archiveDocumentType:
                        DrabeTix.Data.Xml.Annotation annotation = root.Annotations["AR_OBJECT"];
                        if (annotation == null || string.IsNullOrEmpty(annotation.Value))
                        {
                            trace.WriteWarning("Missing annotation AR_OBJECT for CompanyCodeDetectionType == archiveDocumentType");
                        }
                        else
                        {
                            // Hashtable returns null for a missing key, so an unknown archive
                            // document type sets both values to null rather than "".
                            CompanyCode = (string)ArchiveDocumentType_to_CompanyCode[annotation.Value];
                            System = (string)ArchiveDocumentType_to_SapSystem[annotation.Value];
                        }
                        break;
                    case CompanyCodeDetectionType.automatic:
                        if (invoiceParameter.UsePO4CC && DB_SingleSystem != "")
                        {
                            IcPOlist POlist;
                            if (PREdoc.Fields["PreListPO"] != null)
                            {
                                POlist = new IcPrePOlist(DSdoc.OwnerDataPool);
                                POlist.AddFieldWithAlt((Field)PREdoc.Fields["PreListPO"]);
                            }
                            else
                            {
                                POlist = new IcPOlist(DSdoc.OwnerDataPool);
                            }
                            int n_Nums;
                            // Each order number found is looked up with its company code and
                            // system joined, for example "1000@P01". n_Nums reports how many
                            // numbers were used.
                            String COMPANYCODE = IcCompanyCode.determineCompanyCodeFromOrderNumbers(POlist.lookUpPOnumbersAnnot(DBconnection, PositionsTable,
                                                                    new string[,] { { "ORDERID", "" }, { "COMPANYCODE + '@' + SYSTEM", "" } }), out n_Nums);

                            // Requires at least one character on each side of '@' before splitting
                            // into the code and the system.
                            if (n_Nums > 0 && global::System.Text.RegularExpressions.Regex.IsMatch(COMPANYCODE, @".+[@].+"))
                            {
                                CompanyCode = COMPANYCODE.Split('@')[0];
                                System = COMPANYCODE.Split('@')[1];
                            }

                            // Runs after the lookup whether or not it set a value, so a company
                            // code passed in by the caller is also checked against DB_CCs.
                            if (!DB_CCs.Contains(CompanyCode))
                            {
                                CompanyCode = "";
                            }
                        }
                        // Falls back to the first row of the recipient table only when both values
                        // are still empty.
                        if (CompanyCode == "" && System == "")
                        {
                            IcTable Recipients = new IcTable(DSdoc, "InvoiceRecipient");
                            CompanyCode = (string)Recipients[0, "COMPANYCODE"];
                            System = (string)Recipients[0, "SYSTEM"];
                            if (CompanyCode == "" && System != "")
                            {
                                trace.WriteError("Invalid RecipientsTable: System missing for CompanyCode " + CompanyCode);
                            }
                            if (CompanyCode != "" && System == "")
                            {
                                trace.WriteError("Invalid RecipientsTable: CompanyCode missing for System " + System);
                            }
                        }
                        // Each part falls back to its own configured default, so a found system
                        // can be paired with the default company code.
                        if (CompanyCode == "" && invoiceParameter.DefaultCompanyCode != "")
                        {
                            CompanyCode = invoiceParameter.DefaultCompanyCode;
                        }
                        if (System == "" && invoiceParameter.DefaultSAPSystem != "")
                        {
                            System = invoiceParameter.DefaultSAPSystem;
                        }
                        break;
                }
            }
            return Recipient;
        }

        /// <summary>
        /// Releases references held by this instance only. The connection object is not closed
        /// here, and isInit and config keep their values.
        /// </summary>
        public void Dispose()
        {
            configuration = null;
            RDA_project = null;

            VendorsTable = null;
            RecipientsTable = null;
            PositionsTable = null;
            PositionDetailsTable = null;

            DBconnection = null;

            ArchiveDocumentType_to_CompanyCode = null;
            ArchiveDocumentType_to_SapSystem = null;

            invoiceParameter = null;

            DB_SingleSystem = null;
            DB_CCs = null;

            jobClass = null;
            VendorDate = null;
        }
    }
}
