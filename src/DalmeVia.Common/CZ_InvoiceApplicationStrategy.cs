/*
 * Sets up the invoice application for Czechia with the Central European language, the Czech
 * invoice strategy and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class CZ_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public CZ_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Czechia;
            id = "Czechia";

            Language = Language.CentralEurope;

            this.InvoiceDocumentTypeStrategy = new CZ_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
