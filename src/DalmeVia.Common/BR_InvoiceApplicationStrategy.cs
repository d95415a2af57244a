/*
 * Sets up the invoice application for Brazil under the id "Brasil" with the Western European
 * language, then gives the Brazilian invoice strategy its country's VAT rates and default order
 * number ranges.
 */
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
  public class BR_InvoiceApplicationStrategy : InvoiceApplicationStrategy
  {
    public BR_InvoiceApplicationStrategy()
      : base()
    {
      name = Resources.Brazil;
      id = "Brasil";

      Language = Language.Westeuropa;

      this.InvoiceDocumentTypeStrategy = new BR_InvoiceStrategy();
      this.InvoiceDocumentTypeStrategy.VatRates = this.InvoiceDocumentTypeStrategy.Country.VatRates;
      this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
    }
  }
}
