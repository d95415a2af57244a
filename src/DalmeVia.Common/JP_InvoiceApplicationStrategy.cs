
/*
 * Sets up the Japan invoice configuration with id "Japan", the Japan language rather than
 * Westeuropa, and a JP_InvoiceStrategy whose VAT rates come from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class JP_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public JP_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Japan;
            id = "Japan";
            this.Language = DalmeVia.Common.Language.Japan;
            this.InvoiceDocumentTypeStrategy =
                new JP_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
