
/*
 * Sets up the USA invoice configuration with id "USA", the USA language rather than Westeuropa,
 * and a US_InvoiceStrategy whose VAT rates come from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class US_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public US_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.USA;
            id = "USA";
            this.Language = DalmeVia.Common.Language.USA;
            this.InvoiceDocumentTypeStrategy =
                new US_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
