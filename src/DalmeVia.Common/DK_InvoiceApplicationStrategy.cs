
/*
 * Sets up the Denmark invoice configuration with id "Denmark", the Westeuropa language and a
 * DK_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class DK_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public DK_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Denmark;
            id = "Denmark";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new DK_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
