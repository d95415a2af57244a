/*
 * Sets up the invoice application for Korea with the Korean language, the Korean invoice strategy
 * and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class KR_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public KR_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Korea;
            id = "Korea";

            Language = Language.Korea;

            this.InvoiceDocumentTypeStrategy = new KR_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
