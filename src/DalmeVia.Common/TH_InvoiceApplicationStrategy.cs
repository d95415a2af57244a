/*
 * Sets up the invoice application for Thailand with the Thai language, the Thai invoice strategy
 * and default order number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;


namespace DalmeVia.Common
{
    public class TH_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public TH_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Thailand;
            id = "Thailand";

            Language = Language.Thailand;

            this.InvoiceDocumentTypeStrategy = new TH_InvoiceStrategy();
            // This reads the Country of the strategy created on the line above, so the strategy
            // has to be assigned first.
            this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }

  }
