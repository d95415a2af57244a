
/*
 * Sets up the Norway invoice configuration with id "Norway", the Westeuropa language and an
 * NO_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class NO_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public NO_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Norway;
            id = "Norway";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new NO_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
