/*
 * Sets up the invoice application for Slovakia with the Central European language, the Slovak
 * invoice strategy and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class SK_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public SK_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Slovakia;
            id = "Slovakia";

            Language = Language.CentralEurope;

            this.InvoiceDocumentTypeStrategy = new SK_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
