/*
 * Parses text for Amount fields; it reuses DecimalNormFormat except in parsing, which also accepts
 * currency symbols and checks the last separator against the culture's currency decimal separator.
 */
using System;
using System.Globalization;


namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for AmountNormFormat.
	/// </summary>
	public class AmountNormFormat : DecimalNormFormat
	{
		public AmountNormFormat() : base()
		{
		}

		public override object Parse(string value, CultureInfo culture)
		{
            int idx = value.LastIndexOfAny(",.".ToCharArray());
            if (idx >= 0)
            {
                // If two or fewer characters follow the last comma or point, that mark is taken as
                // the decimal separator. When it is not the culture's currency separator, null is
                // returned: "12,50" under en-US gives null, while "1,000" has three digits after
                // the comma and parses as 1000.
                if ((value.Length - idx < 4) && (!value.Substring(idx, 1).Equals(culture.NumberFormat.CurrencyDecimalSeparator)))
                    return null;
            }
            return decimal.Parse (value, NumberStyles.Currency, culture);
		}
	}
}
