
/*
 * Sets up the Germany invoice configuration with id "Germany", the Westeuropa language and a
 * DE_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class DE_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public DE_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Germany;
            id = "Germany";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new DE_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
