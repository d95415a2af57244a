/*
 * Sets up the Canadian invoice application, whose country VAT rates are split into regional groups
 * instead of being assigned as one list. Negative entries act as separators: each one closes the
 * current group and adds it to VatRatesRegional, and the loop stops once four have been seen. The
 * four tax names and the regional flag are set next, and default order number ranges are installed
 * last.
 */
using System.Collections.Generic;
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class CA_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public CA_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.Canada;
            id = "Canada";

            Language = Language.Westeuropa;

            this.InvoiceDocumentTypeStrategy = new CA_InvoiceStrategy();

            #region VatRates / VatRatesRegional
            int countNegativeValues = 0;
            List<decimal> listVatRate = new List<decimal>();
            foreach (decimal vatRate in this.InvoiceDocumentTypeStrategy.Country.VatRates)
            {
                // Example: rates 5, -1, 13, -1, 7 give the groups [5] and [13]; the 7 after the
                // last separator is never added, because a group is added only when a negative
                // value is reached.
                if (vatRate < 0)
                {
                    this.InvoiceDocumentTypeStrategy.VatRatesRegional.Add(listVatRate);
                    listVatRate = new List<decimal>();
                    countNegativeValues++;
                }
                else
                {
                    listVatRate.Add(vatRate);
                }

                //we have more than 3 seperators that would be overkill and create exceptions
                //so switch to Overkill Mode and add exceptions at your own :-P
                if (countNegativeValues == 4)
                {
                    break;
                }
            }

            // These four names are added in this order, one for each of the at most four groups
            // built above.
            this.InvoiceDocumentTypeStrategy.VatRatesNames.Add("GST");
            this.InvoiceDocumentTypeStrategy.VatRatesNames.Add("HST");
            this.InvoiceDocumentTypeStrategy.VatRatesNames.Add("PST");
            this.InvoiceDocumentTypeStrategy.VatRatesNames.Add("QST");

            this.InvoiceDocumentTypeStrategy.HasRegionalVatRates = true;
            #endregion

            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }


        public override bool hasRegionalVatRates
        {
            get
            {
                return true;
            }
        }
    }
}
