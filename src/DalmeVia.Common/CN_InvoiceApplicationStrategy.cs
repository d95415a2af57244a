/*
 * Sets up the invoice application with the id "China" and the Chinese language, using the CN
 * invoice strategy, and installs default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class CN_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public CN_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.China;
            id = "China";

            Language = Language.China;

            this.InvoiceDocumentTypeStrategy = new CN_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
