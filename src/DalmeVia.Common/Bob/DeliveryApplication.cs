/*
 * Defines the stock movement notification (delivery) extraction application. Its constructor
 * builds fourteen functions for header fields, the ship-to and vendor partners, a one-dimensional
 * barcode, candidate lists, plant address and attribute data and a four-column item table.
 * Configure adds scenario parameters for the two plant functions after the base configuration.
 * InitDocument prepares a POCandidates operator node before delegating to the base.
 */
namespace Bob
{
    /// <summary>
    /// Stock Movement Notification (Delivery) application.
    /// </summary>
    public class DeliveryApplication : BobApplication
    {
        public DeliveryApplication()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        { }

        public DeliveryApplication(string[] cultures)
          : base(cultures)
        {
            // Unlike BobInvoicePartnersApplication, no params here set UsedPages, and the IBAN,
            // mail, PO and URL functions all take a plain UserPlainListParams. In the Items table,
            // Quantity is typed as a decimal and Unit as a unit, while Position and MaterialNumber
            // stay generic.
            this.BobFunctions = new BobFunction[]
            {
                new UserPlainFieldFunction("DeliveryNumber"),
                new DateFunction(NormFieldManager, "DeliveryDate"),
                new UserPlainFieldFunction("OrderNumber"),
                new PartnerFunction("ShipTo", new PartnerParams(), "WERKS", "PLANT"),
                new PartnerFunction("Vendor", new PartnerParams(), "LIFNR", "VENDOR"),
                new BarcodeFunction("Barcode", new BarcodeParams() { Type = "1dimensional" }),
                new TaxNumberFunction("TaxNumberCandidates", new TaxNumberParams()),
                new IbanNumberFunction("IBANCandidates", new UserPlainListParams()), 
                new EMailAddressFunction("MailAddresses", new UserPlainListParams()),
                new PoNumberRangeFunction("POCandidates", new UserPlainListParams()),
                new UrlFunction("URLAddresses", new UserPlainListParams()),
                new AddressBlockFunction("PlantAddresses", new AddressBlockParams()),
                new EntityAttributesFunction("PlantAttributes", new EntityAttributesParams())
                {
                    ProfileCategory = "shipto"
                },
                new TableFunction(NormFieldManager, "Items",
                    new TableParams() { CreateItemText = true },
                    new TableItemParams[]
                    {
                        new TableItemParams("Position", ZENRATOR.Table.TableItemType.Generic),
                        new TableItemParams("MaterialNumber", ZENRATOR.Table.TableItemType.Generic),
                        new TableItemParams("Quantity", ZENRATOR.Table.TableItemType.Decimal),
                        new TableItemParams("Unit", ZENRATOR.Table.TableItemType.Unit)
                    })
            };
        }

        public override void Configure(System.Xml.XmlDocument parameters)
        {
            base.Configure(parameters);

            // These names must stay equal to the PlantAddresses and PlantAttributes function names
            // given in the constructor.
            transferScenarioParam(parameters, "PlantAddresses", "PlantAddresses");
            transferScenarioParam(parameters, "PlantAttributes", "PlantAttributes");
        }

        public override BobRuntimeDocument InitDocument(Repository.IRepo repo, string profileID,
          string requestID, DrabeTix.Data.Xml.DataPool pool, string sitemapBasePath,
          string dseCacheDir, System.Xml.XmlDocument parameters, IXRARIX.Base.Content[] inputContents)
        {
            // Only the PONumberRanges path is passed here, while the invoice partners application
            // also passes POCandidates/range; with null parameters this step is skipped and the
            // base call still runs.
            if (parameters != null)
                CreateOperatorNode(parameters, "POCandidates", new[]{"PONumberRanges" });
            return base.InitDocument(repo, profileID, requestID, pool, sitemapBasePath,
              dseCacheDir, parameters, inputContents);
        }
    }
}
