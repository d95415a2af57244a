/*
 * Sets up an order confirmation extraction engine. The constructor fills BobFunctions with header
 * field, date, amount, currency, partner, candidate-list, address, attribute and line-item table
 * functions. Configure then passes on the scenario parameters named after the address and
 * attribute functions. InitDocument adds an operator node for the PO candidate list to the
 * parameters before handing everything to the base document setup.
 */
using System.Xml;
using ProjectBaseIEE;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

using DalmeVia.Common;

using Repository;

using IXRARIX.Base;

using ZENRATOR.Table;

namespace Bob
	{
	public class OrderConfirmationApplication : BobApplication
		{
		public OrderConfirmationApplication() : this(MemberParams.formatInterpretationList) { }

		public OrderConfirmationApplication(string[] cultures) : base(cultures)
			{
			//extraction facilities
			EntityAttributesFunction shiptoAtt = new EntityAttributesFunction("PlantAttributes", new EntityAttributesParams());
			shiptoAtt.ProfileCategory = "shipto";

			//configure engine
			BobFunctions = new BobFunction[]
				{
				new UserPlainFieldFunction("DocumentNumber"),
				new DateFunction(NormFieldManager, "DocumentDate"),
				new DateFunction(NormFieldManager, "DeliveryDate"),

				new UserPlainFieldFunction("OrderNumber"),
				new UserPlainFieldFunction("PONumber"),
				new DateFunction(NormFieldManager, "PODate"),

				new AmountFunction(NormFieldManager, "NetAmount"),
				new CurrencyFunction(NormFieldManager, "DocumentCurrency", false),

				new UserPlainFieldFunction("PaymentTerms"),
				new UserPlainFieldFunction("Incoterms"),

				new PartnerFunction("Vendor", new PartnerParams(), "LIFNR", "VENDOR"),
				new PartnerFunction("Receiver", new PartnerParams(), "BUKRS", "COMPANY"),
				new PartnerFunction("ShipTo", new PartnerParams(), "WERKS", "PLANT"),

				new TaxNumberFunction("TaxNumberCandidates", new TaxNumberParams()),
				new IbanNumberFunction("IBANCandidates", new UserPlainListParams()),
				new EMailAddressFunction("MailAddresses", new UserPlainListParams()),
				new PoNumberRangeFunction("POCandidates", new UserPlainListParams()),
				new UrlFunction("URLAddresses", new UserPlainListParams()),

				new AddressBlockFunction("PlantAddresses", new AddressBlockParams()),
				shiptoAtt,

				new TableFunction(NormFieldManager, "Items",
					new TableParams { CreateItemText = true }, new TableItemParams[] {
					new TableItemParams("Position", TableItemType.Generic),
					new TableItemParams("DeliveryDate", TableItemType.Date),
					new TableItemParams("PONumber", TableItemType.Generic),
					new TableItemParams("MaterialNumber", TableItemType.Generic),
					new TableItemParams("Quantity", TableItemType.Decimal),
					new TableItemParams("Unit", TableItemType.Unit),
					new TableItemParams("UnitPrice", TableItemType.UnitAmount),
					new TableItemParams("Amount", TableItemType.Amount) }),
				};

			}

		public override void Configure(System.Xml.XmlDocument parameters)
			{
			base.Configure(parameters);
			// The base runs first, then each scenario parameter is copied for the function of the
			// same name; renaming a function in the constructor needs the matching strings changed
			// here.
			this.transferScenarioParam(parameters, "PlantAddresses", "PlantAddresses");
			this.transferScenarioParam(parameters, "PlantAttributes", "PlantAttributes");
			}
		
		public override BobRuntimeDocument InitDocument(IRepo repo, string profileID, string requestID, DataPool pool, string sitemapBasePath, string dseCacheDir, XmlDocument parameters, Content[] inputContents)
			{
			// With null parameters the operator node is skipped and the base still runs with null.
			if (parameters != null)
				{
				// The node for POCandidates is added before base.InitDocument, so the base
				// receives parameters that already hold it.
				this.CreateOperatorNode(parameters, "POCandidates", new[] { "PONumberRanges" });
				}
			BobRuntimeDocument runtimeDoc =
				  base.InitDocument(repo, profileID, requestID, pool, sitemapBasePath, dseCacheDir, parameters, inputContents);
			return runtimeDoc;
			}
		}
	}
