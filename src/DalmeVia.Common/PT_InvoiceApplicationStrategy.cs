/*
 * Sets up the invoice application for Portugal with the Western European language, the Portuguese
 * invoice strategy and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class PT_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public PT_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Portugal;
            id = "Portugal";

            Language = Language.Westeuropa;

            this.InvoiceDocumentTypeStrategy = new PT_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
