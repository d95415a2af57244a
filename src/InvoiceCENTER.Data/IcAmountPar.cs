/*
 * Keeps the amount-related configuration: the culture list used for amounts, the VAT rate list and
 * the enabled currencies. The culture fields are handed to the base class before Init runs. VAT
 * rates and currencies are read from and written back to ipj by XPath on every property access.
 * Currencies are stored there as pairs of a numeric code and a "1"/"0" flag, which DScur_ISOcur
 * maps to ISO codes.
 */
using System;
using System.Collections;
using DrabeTix.Data.Xml;
using System.Collections.Specialized;


namespace InvoiceCENTER.Data
{
	/// <summary>
	/// Summary description for IcAmountPar.
	/// </summary>
	public class IcAmountPar : IcDecPar
	{
		private string AmountCultPath = "//CultureLists/CultureList[@type='Amount']/text()";
        /// <summary>
        /// Selects an item by luid below the InvoiceTotals item whose id is referenced by an item
        /// link inside the Invoice item; the next three paths are built the same way.
        /// </summary>
        private string AmountVatPathIpj = "//item[@name='InvoiceTotals' and @id=//item[@name='Invoice']//item[@name='InvoiceTotals']/item/@link]/item[@luid='6020']";
        private string AmountItemVatPathIpj = "//item[@name='InvoiceItems'  and @id=//item[@name='Invoice']//item[@name='InvoiceItems' ]/item/@link]/item[@luid='6020']";
        private string AmountCurPathIpj = "//item[@name='InvoiceTotals' and @id=//item[@name='Invoice']//item[@name='InvoiceTotals']/item/@link]/item[@luid='5249']/@value";
        private string AmountHiddenCurPathIpj = "//item[@name='InvoiceTotals' and @id=//item[@name='Invoice']//item[@name='InvoiceTotals']/item/@link]/item[@luid='5251']/@value";
        private string[] AmountAllCultures = new string[] {"de-DE", "de-CH", "en-GB", "en-US", "fr-FR", "it-IT"};
		private string[] AmountAllCurrencies = new string[] {"EUR", "CHF", "USD"};

        /// <summary>
        /// Alternating pairs of numeric code and ISO code: even positions hold codes, and each
        /// following odd position holds the matching ISO code.
        /// </summary>
        private string[] DScur_ISOcur = new string[] {"5260", "EUR", "5277", "CHF", "5278", "USD"};

		/// <summary>
		/// The configuration, culture path and culture list are all assigned before Init is called.
		/// </summary>
		public IcAmountPar(ListDictionary ConfigurationData)
		{
			this.ConfigurationData = ConfigurationData;
			selectedCultPath = AmountCultPath;
			allCultures = AmountAllCultures;
			Init();
		}

		public string[] VatRates
		{
			get
			{
                return readElementList(ipj, AmountVatPathIpj+"/att[@name='values']/text()");
            }
			set 
			{
                // The same rate list is written to both the totals path and the item path, so the
                // two lists carry identical rates.
                writeElementList(ipj, value, AmountVatPathIpj);
                writeElementList(ipj, value, AmountItemVatPathIpj);
            }
		}

		public string[] AllCurrencies
		{
			get
			{
				return AmountAllCurrencies;
			}
		}

		public string[] Currencies 
		{
			get 
			{
                ArrayList CurrencieList = new ArrayList();
                string[] DScurrencies = readStringList(ipj, AmountCurPathIpj);

                //first two at the time 
                for (int i = 0; i < DScurrencies.Length; i = i + 2)
                {
                    int pos = Array.IndexOf(DScur_ISOcur, DScurrencies[i]);
                    if (pos >= 0 && DScurrencies[i+1] == "1")
                    {
                        CurrencieList.Add(DScur_ISOcur[pos + 1]);
                    }
                }                
                return (string[])CurrencieList.ToArray(typeof(string));
			}
			
			set 
			{
                //first get rid of all old config values
                string[] DScurrencies = readStringList(ipj, AmountCurPathIpj);
                // Every entry equal to "1" becomes "0", so no currency stays enabled unless it is
                // in the new value.
                for (int i = 0; i < DScurrencies.Length; i++)
                {
                    if (DScurrencies[i] == "1")
                        DScurrencies[i] = "0";
                }

                foreach (string s in value)
                {
                    int indISO = Array.IndexOf(DScur_ISOcur, s);
                    // A match at a position greater than zero is an ISO entry; the code before it
                    // is then looked up in the stored list. For example, "CHF" is found at
                    // position 3, so "5277" is looked up and the entry after it is set to "1". ISO
                    // codes not in the table are skipped.
                    if (indISO > 0)
                    {
                        int indDSartikel = Array.IndexOf(DScurrencies, DScur_ISOcur[indISO - 1]);
                        DScurrencies[indDSartikel + 1] = "1";
                    }
                }
                writeStringList(ipj, DScurrencies, AmountCurPathIpj);

                //CodeList in German for hidden DS userliste
                DScurrencies = readStringList(ipj, AmountHiddenCurPathIpj);

                // This list is not reset first; only the flags of the given currencies are set to
                // "1".
                foreach (string s in value)
                {
                    int indISO = Array.IndexOf(DScur_ISOcur, s);
                    if (indISO > 0)
                    {
                        int indDSartikel = Array.IndexOf(DScurrencies, DScur_ISOcur[indISO - 1]);
                        DScurrencies[indDSartikel + 1] = "1";
                    }
                }
                writeStringList(ipj, DScurrencies, AmountHiddenCurPathIpj);
			}
		}
	}
}
