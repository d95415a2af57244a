/*
 * Defines an extraction application for the parties of an invoice. Its constructor builds ten
 * functions: dependent partners, tax numbers, IBANs, mail addresses, PO number ranges, URLs, two
 * address blocks and two entity-attribute sets. All of them share one UsedPages value. Configure
 * runs the base configuration and then calls transferScenarioParam for the two address and two
 * attribute functions. InitDocument prepares an operator node for POCandidates and then hands
 * every argument to the base InitDocument.
 */
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;

namespace Bob
{
    /// <summary>
    /// Extraction for partners of an invoice
    /// </summary>
    public class BobInvoicePartnersApplication : BobApplication
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(BobInvoicePartnersApplication));

        public BobInvoicePartnersApplication()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        {
        }

        public BobInvoicePartnersApplication(string[] cultures)
          : base(cultures)
        {
            // One UsedPages value built from (3, 2) is assigned to every params object below, so
            // the page selection of all ten functions is set in this one place.
            var usedPages = new ProjectBaseIEE.UsedPages(3, 2);

            var recipientParams = new EntityAttributesParams
            {
                ProfileCategory = "recipient",
                UsedPages = usedPages
            };
            // The recipient category is set both on the params object and on the function itself;
            // the supplier function below follows the same pattern.
            var recipientAttributesFunction = new EntityAttributesFunction("RecipientAttributes", recipientParams)
            {
                ProfileCategory = "recipient"
            };

            var supplierParams = new EntityAttributesParams
            {
                ProfileCategory = "supplier",
                UsedPages = usedPages
            };
            var supplierAttributesFunction = new EntityAttributesFunction("SupplierAttributes", supplierParams)
            {
                ProfileCategory = "supplier"
            };

            // OrderApplication derives from this class and looks up RecipientAddresses,
            // SupplierAddresses, RecipientAttributes, SupplierAttributes, POCandidates and
            // InvoicePartners by name with Single, so renaming or removing any of them here makes
            // its constructor throw.
            BobFunctions = new BobFunction[]
            {
                new DependentPartnersFunction("InvoicePartners", new DependentPartnersParams
                {
                    UsedPages = usedPages
                }),
                new TaxNumberFunction("TaxNumberCandidates", new TaxNumberParams()
                {
                    UsedPages = usedPages
                }),
                new IbanNumberFunction("IBANCandidates", new IbanNumberParams()
                {
                    UsedPages= usedPages,
                }),
               new EMailAddressFunction("MailAddresses", new EMailAddressParams()
               {
                    UsedPages = usedPages,
               }),
                new PoNumberRangeFunction("POCandidates", new PoNumberRangeParams()
                {
                    UsedPages = usedPages,
                }),
                new UrlFunction("URLAddresses", new UrlParams()
                {
                    UsedPages = usedPages,
                }),
                new AddressBlockFunction("RecipientAddresses", new AddressBlockParams()
                {
                    UsedPages = usedPages,
                }),
                new AddressBlockFunction("SupplierAddresses", new AddressBlockParams()
                {
                    UsedPages = usedPages,
                }),
                recipientAttributesFunction,
                supplierAttributesFunction
            };

        }

        public override void Configure(XmlDocument parameters)
        {
            base.Configure(parameters);

            // Source and target names are the same and equal the function names set in the
            // constructor; the base Configure has already run before these transfers.
            transferScenarioParam(parameters, "RecipientAddresses", "RecipientAddresses");
            transferScenarioParam(parameters, "SupplierAddresses", "SupplierAddresses");
            transferScenarioParam(parameters, "RecipientAttributes", "RecipientAttributes");
            transferScenarioParam(parameters, "SupplierAttributes", "SupplierAttributes");
        }

        public override BobRuntimeDocument InitDocument(Repository.IRepo repo, string profileID,
          string requestID, DrabeTix.Data.Xml.DataPool pool, string sitemapBasePath,
          string dseCacheDir, XmlDocument parameters, IXRARIX.Base.Content[] inputContents)
        {
            // With null parameters no operator node is made, but the base InitDocument still runs;
            // otherwise the POCandidates node gets the two paths PONumberRanges and
            // POCandidates/range.
            if (parameters != null)
                CreateOperatorNode(parameters, "POCandidates", new[]{"PONumberRanges",
                    "POCandidates/range"});
            return base.InitDocument(repo, profileID, requestID, pool, sitemapBasePath,
              dseCacheDir, parameters, inputContents);
        }
    }
}
