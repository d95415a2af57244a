
/*
 * Sets up the Switzerland invoice configuration with id "Switzerland", the Westeuropa language and
 * a CH_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class CH_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public CH_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Switzerland;
            id = "Switzerland";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new CH_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
