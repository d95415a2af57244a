
/*
 * Sets up the Finland invoice configuration with id "Finland", the Westeuropa language and an
 * FI_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class FI_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public FI_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Finland;
            id = "Finland";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new FI_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
