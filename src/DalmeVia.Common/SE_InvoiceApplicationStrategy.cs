
/*
 * Sets up the Sweden invoice configuration with id "Sweden", the Westeuropa language and an
 * SE_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class SE_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public SE_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Sweden;
            id = "Sweden";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new SE_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
