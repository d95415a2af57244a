
/*
 * Sets up the France preset: a localized display name, a fixed key, the Western European language
 * and a France invoice strategy with its country's rates.
 */
namespace DalmeVia.Common
{
    public class FR_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public FR_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.France;
            // Fixed key string; the display name above is localized.
            id = "France";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new FR_InvoiceStrategy();

            // Reads the rates from the country of the strategy created just above, so this must
            // follow that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
