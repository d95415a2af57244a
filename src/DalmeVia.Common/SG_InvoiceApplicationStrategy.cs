/*
 * Sets up the invoice application for Singapore with the Western European language, the Singapore
 * invoice strategy and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class SG_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public SG_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Singapore;
            id = "Singapore";

            Language = Language.Westeuropa;

            this.InvoiceDocumentTypeStrategy = new SG_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
