/*
 * Sets up the invoice application for Hungary with the Western European language, the Hungarian
 * invoice strategy and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class HU_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public HU_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Hungary;
            id = "Hungary";

            Language = Language.Westeuropa;

            this.InvoiceDocumentTypeStrategy = new HU_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
