
/*
 * Sets up the Netherlands invoice configuration with id "Netherlands", the Westeuropa language and
 * an NL_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class NL_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public NL_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Netherlands;
            id = "Netherlands";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new NL_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
