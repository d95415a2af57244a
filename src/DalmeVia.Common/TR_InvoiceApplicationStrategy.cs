/*
 * Sets up the invoice application for Turkey with the Turkish language, the Turkish invoice
 * strategy and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class TR_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public TR_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Turkey;
            id = "Turkey";

            Language = Language.Turkey;

            this.InvoiceDocumentTypeStrategy = new TR_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
