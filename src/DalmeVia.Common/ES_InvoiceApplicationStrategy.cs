
/*
 * Sets up the Spain invoice configuration with id "Spain", the Westeuropa language and an
 * ES_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class ES_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public ES_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Spain;
            id = "Spain";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new ES_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
