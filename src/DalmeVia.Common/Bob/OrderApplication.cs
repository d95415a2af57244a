/*
 * Builds the order extraction application on top of the invoice partner functions. The constructor
 * appends twelve order functions: header fields, ship-to and sold-to partners and an item table.
 * It then renames the inherited recipient and supplier address and attribute functions to ship-to
 * and sold-to names. Finally it removes the inherited POCandidates and InvoicePartners functions,
 * leaving twenty. Configure runs the inherited configuration and then transfers scenario
 * parameters under the new names.
 */
using ZENRATOR.Table;
using System.Linq;
using System.Xml;

namespace Bob
{

    /// <summary>
    /// Order application.
    /// </summary>
    public class OrderApplication : BobInvoicePartnersApplication
    {
        public OrderApplication()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        { }

        public OrderApplication(string[] cultures)
          : base(cultures)
        {
            var orderFunctions = new BobFunction[]
            {
                new UserPlainFieldFunction("OrderNumber"),
                new DateFunction(NormFieldManager, "DocumentDate"),
                new UserPlainFieldFunction("RefDocNumber"),
                new UserPlainFieldFunction("ContactEmail"),
                new DateFunction(NormFieldManager, "RequestedDate"),
                new AmountFunction(NormFieldManager, "NetAmount"),
                new CurrencyFunction(NormFieldManager, "DocumentCurrency"),
                new UserPlainFieldFunction("PaymentTerms"),
                new UserPlainFieldFunction("Incoterms"),
                new PartnerFunction("ShipTo", new PartnerParams(), "KUNNR", "CUSTOMER"),
                new PartnerFunction("SoldTo", new PartnerParams(), "KUNNR", "CUSTOMER"),
                new TableFunction(NormFieldManager, "Items",
                    new TableParams() { CreateItemText = true },
                    new TableItemParams[]
                    {
                        new TableItemParams("Position", TableItemType.Generic),
                        new TableItemParams("MaterialNumber", TableItemType.Generic),
                        new TableItemParams("Quantity", TableItemType.Decimal),
                        new TableItemParams("RequestedDate", TableItemType.Date),
                        new TableItemParams("Unit", TableItemType.Unit),
                        new TableItemParams("UnitPrice", TableItemType.UnitAmount),
                        new TableItemParams("Amount", TableItemType.Amount)
                    }
                )
            };
            // The base constructor has already filled BobFunctions with the ten partner functions,
            // so they come first, followed by the twelve order functions.
            BobFunctions = BobFunctions.Concat(orderFunctions).ToArray();

            // Single throws InvalidOperationException if no function, or more than one, has the
            // given name, so these lookups depend on the names set in
            // BobInvoicePartnersApplication.
            BobFunctions.Single(x => x.Name == "RecipientAddresses").Name = "ShipToAddresses";
            BobFunctions.Single(x => x.Name == "SupplierAddresses").Name = "SoldToAddresses";

            // The as casts give null if the found function is not an EntityAttributesFunction,
            // which would make the renaming lines below throw NullReferenceException.
            var recipientAttributes = BobFunctions.Single(x => x.Name == "RecipientAttributes")
                as EntityAttributesFunction;
            var supplierAttributes = BobFunctions.Single(x => x.Name == "SupplierAttributes")
                as EntityAttributesFunction;

            recipientAttributes.Name = "ShipToAttributes";
            supplierAttributes.Name = "SoldToAttributes";

            // The shipto and soldto categories match those used by the two matchers in
            // OrderStep2Application.
            recipientAttributes.ProfileCategory = "shipto";
            supplierAttributes.ProfileCategory = "soldto";

            // Remove Dependent partners and PO number candidates as they occur also in InvoicePartners application
            var functions = BobFunctions.ToList();
            // Remove works here because Single returns the same instances that the list was copied
            // from.
            functions.Remove(BobFunctions.Single(x => x.Name == "POCandidates"));
            functions.Remove(BobFunctions.Single(x => x.Name == "InvoicePartners"));
            BobFunctions = functions.ToArray();
        }

        public override void Configure(XmlDocument parameters)
        {
            base.Configure(parameters);
            // These names must match the renames made in the constructor.
            transferScenarioParam(parameters, "ShipToAddresses", "ShipToAddresses");
            transferScenarioParam(parameters, "SoldToAddresses", "SoldToAddresses");
            transferScenarioParam(parameters, "ShipToAttributes", "ShipToAttributes");
            transferScenarioParam(parameters, "SoldToAttributes", "SoldToAttributes");
        }
    }
}
