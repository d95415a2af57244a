
/*
 * Sets up the Belgium invoice configuration with id "Belgium", the Westeuropa language and a
 * BE_InvoiceStrategy whose VAT rates are copied from that strategy's own Country.
 */
namespace DalmeVia.Common
{
    public class BE_InvoiceApplicationStrategy :
        InvoiceApplicationStrategy
    {
        public BE_InvoiceApplicationStrategy()
        {
            name = Properties.Resources.Belgium;
            id = "Belgium";
            this.Language = DalmeVia.Common.Language.Westeuropa;
            this.InvoiceDocumentTypeStrategy =
                new BE_InvoiceStrategy();

            // Reads the strategy assigned just above, so it must come after that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates =
                this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy
                .installDefaultOrderNumberRanges();
        }
    }
}
