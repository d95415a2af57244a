
/*
 * Sets up the Austria invoice configuration with id "Austria", the Westeuropa language and an
 * AT_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class AT_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public AT_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Austria;
            id = "Austria";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new AT_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
