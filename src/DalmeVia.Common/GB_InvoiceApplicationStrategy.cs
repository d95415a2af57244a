
/*
 * Sets up the United Kingdom invoice configuration with id "United Kingdom", which contains a
 * space, the Westeuropa language and a GB_InvoiceStrategy whose VAT rates come from that
 * strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class GB_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public GB_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.UnitedKingdom;
            id = "United Kingdom";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new GB_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
