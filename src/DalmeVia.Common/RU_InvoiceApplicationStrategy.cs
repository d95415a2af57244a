/*
 * Sets up the invoice application for Russia with the Cyrillic language, the Russian invoice
 * strategy and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class RU_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public RU_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Russia;
            id = "Russia";

            Language = Language.Cyrillic;

            this.InvoiceDocumentTypeStrategy = new RU_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
