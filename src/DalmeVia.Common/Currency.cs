using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DalmeVia.Common
{
    /// <summary>
    /// A currency by its ISO code with the notations it is written in on documents. CurrencyList
    /// holds every currency of the framework's regions, each with its ISO code and its symbol as
    /// notations.
    /// </summary>
    [Serializable]
    public class Currency
    {
        private static List<Currency> currencyList;

        public Currency()
        {
            Notations = new List<ExtendedNotation>();
        }

        public Currency(string iso, string name, ExtendedNotation[] notations)
        {
            ISO = iso;
            Name = name;
            Notations = new List<ExtendedNotation>(notations);
        }

        public string ISO { get; set; }
        public string Name { get; set; }
        public List<ExtendedNotation> Notations { get; set; }

        public static List<Currency> CurrencyList
        {
            get
            {
                if (currencyList == null)
                {
                    currencyList = new List<Currency>();
                    foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                    {
                        RegionInfo region;
                        try
                        {
                            region = new RegionInfo(culture.Name);
                        }
                        catch (ArgumentException)
                        {
                            continue;
                        }
                        if (currencyList.Any(c => c.ISO == region.ISOCurrencySymbol))
                        {
                            continue;
                        }
                        List<string> notations = new List<string> { region.ISOCurrencySymbol };
                        if (region.CurrencySymbol != region.ISOCurrencySymbol)
                        {
                            notations.Add(region.CurrencySymbol);
                        }
                        currencyList.Add(new Currency(region.ISOCurrencySymbol, region.CurrencyEnglishName,
                            notations.Select(n => new ExtendedNotation(n, null) { ISO = region.ISOCurrencySymbol }).ToArray()));
                    }
                }
                return currencyList;
            }
        }

        /// <summary>
        /// The currency of the ISO code, or null when no region uses it.
        /// </summary>
        public static Currency GetCurrency(string iso)
        {
            return CurrencyList.FirstOrDefault(c => string.Equals(c.ISO, iso, StringComparison.OrdinalIgnoreCase));
        }
    }
}
