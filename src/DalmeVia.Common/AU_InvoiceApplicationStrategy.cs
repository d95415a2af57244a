/*
 * Sets up the invoice application for Australia, using the Western European language and the
 * Australian invoice strategy, with default order number ranges installed last.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class AU_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public AU_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Australia;
            id = "Australia";

            Language = Language.Westeuropa;

            this.InvoiceDocumentTypeStrategy = new AU_InvoiceStrategy();
            // The rates come from the Country of the strategy created just above, so this line has
            // to follow that assignment.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
