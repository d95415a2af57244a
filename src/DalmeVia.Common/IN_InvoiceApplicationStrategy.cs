/*
 * Sets up the Indian invoice application. The country's VAT rates are split at negative entries
 * into regional groups in VatRatesRegional, and the loop stops after the fourth separator. Then
 * the tax names CGST, SGST, IGST and TCS are added, the regional flag is set, and default order
 * number ranges are installed last.
 */
using System.Collections.Generic;
using DalmeVia.Common.Properties;
using System.Security.Cryptography;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    public class IN_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        public IN_InvoiceApplicationStrategy()
            : base()
        {
            name = Resources.India;
            id = "India";

            Language = Language.Westeuropa;

            this.InvoiceDocumentTypeStrategy = new IN_InvoiceStrategy();

            #region VatRates / VatRatesRegional
            int countNegativeValues = 0;
            List<decimal> listVatRate = new List<decimal>();
            foreach (decimal vatRate in this.InvoiceDocumentTypeStrategy.Country.VatRates)
            {
                // Example: rates 9, 9, -1, 18, -1 give the groups [9, 9] and [18]. Any rates after
                // the last negative entry are dropped, because a group is added only when a
                // separator is reached.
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

            //CGST,SGST,IGST,TCS
            this.InvoiceDocumentTypeStrategy.VatRatesNames.Add("CGST");
            // Names are added in the same order as the groups, so each group lines up with the
            // name at the same position.
            this.InvoiceDocumentTypeStrategy.VatRatesNames.Add("SGST");
            this.InvoiceDocumentTypeStrategy.VatRatesNames.Add("IGST");
            this.InvoiceDocumentTypeStrategy.VatRatesNames.Add("TCS");

            this.InvoiceDocumentTypeStrategy.HasRegionalVatRates = true;
            #endregion

            this.InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }

        /// <summary>
        /// Always true here, which matches the HasRegionalVatRates flag set on the strategy in the
        /// constructor.
        /// </summary>
        public override bool hasRegionalVatRates
        {
            get
            {
                return true;
            }
        }
    }
}
