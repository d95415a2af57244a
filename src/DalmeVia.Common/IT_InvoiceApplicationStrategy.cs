
/*
 * Sets up the Italy invoice configuration with id "Italy", the Westeuropa language and an
 * IT_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class IT_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public IT_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Italy;
            id = "Italy";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new IT_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
