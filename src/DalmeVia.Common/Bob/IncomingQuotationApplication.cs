/*
 * Defines the incoming quotation extraction application. Its constructor lists nine functions:
 * header fields such as RFQ and document numbers, dates, currency, net amount, salesperson and
 * telephone, plus an item table. It has no Configure or InitDocument override.
 */
namespace Bob
{
    /// <summary>
    /// Incoming Quotation application.
    /// </summary>
    public class IncomingQuotationApplication : BobApplication
    {
        public IncomingQuotationApplication()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        { }

        public IncomingQuotationApplication(string[] cultures)
          : base(cultures)
        {
            // The Items table has seven typed columns: DeliveryDate is read as a date, Quantity as
            // a decimal, Unit as a unit, UnitPrice as a unit amount and Amount as an amount, while
            // Number and MaterialNumber stay generic.
            this.BobFunctions = new BobFunction[]
            {
                new UserPlainFieldFunction("RfqNumber"),
                new UserPlainFieldFunction("DocumentNumber"),
                new DateFunction(NormFieldManager, "DocumentDate"),
                new DateFunction(NormFieldManager, "ValidityEndDate"),
                new CurrencyFunction(NormFieldManager, "DocumentCurrency"),
                new AmountFunction(NormFieldManager, "NetAmount"),
                new UserPlainFieldFunction("Salesperson"),
                new UserPlainFieldFunction("Telephone"),
                new TableFunction(NormFieldManager, "Items",
                    new TableParams() { CreateItemText = true },
                    new TableItemParams[]
                    {
                        new TableItemParams("Number", ZENRATOR.Table.TableItemType.Generic),
                        new TableItemParams("MaterialNumber", ZENRATOR.Table.TableItemType.Generic),
                        new TableItemParams("DeliveryDate", ZENRATOR.Table.TableItemType.Date),
                        new TableItemParams("Quantity", ZENRATOR.Table.TableItemType.Decimal),
                        new TableItemParams("Unit", ZENRATOR.Table.TableItemType.Unit),
                        new TableItemParams("UnitPrice", ZENRATOR.Table.TableItemType.UnitAmount),
                        new TableItemParams("Amount", ZENRATOR.Table.TableItemType.Amount)
                    }
                )
            };
        }
    }
}
