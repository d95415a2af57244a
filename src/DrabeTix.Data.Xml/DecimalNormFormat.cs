/*
 * Formats and parses decimals for decimal fields. PrepareNormString cleans the raw text, Parse
 * reads it in a given culture after a check on the last separator, and Format writes it with the
 * default "N4" pattern. For example, 1234.5 under en-US becomes "1,234.5000".
 */
using System;
using System.Globalization;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for DecimalNormFormat.
	/// </summary>
	public class DecimalNormFormat : NormFormat
	{
		private static string defaultFormatString = "N4";
		public static string DefaultFormatString
		{
			get { return defaultFormatString; }
			set { defaultFormatString = value; }
		}

		public override string GetDefaultFormatString()
		{
			return DecimalNormFormat.DefaultFormatString;
		}

		public override string PrepareNormString(string toNormString)
		{
			toNormString = toNormString.Replace(" ", "");
			toNormString = toNormString.Replace("O", "0");
			toNormString = toNormString.Replace("I", "1");

			return toNormString;
		}

		public override object Parse(string value, CultureInfo culture)
		{
            // The last comma or point decides. If two or fewer characters follow it and it is not
            // the culture's decimal separator, null is returned instead of an exception: "3,5"
            // under en-US gives null, while "3,500" gives 3500.
            int idx = value.LastIndexOfAny(",.".ToCharArray());
            if (idx >= 0)
            {
                if ((value.Length - idx < 4) && (!value.Substring(idx, 1).Equals(culture.NumberFormat.NumberDecimalSeparator)))
                    return null;
            }
    		return decimal.Parse (value, NumberStyles.Number, culture);
		}

		public override string Format(object value, string format, CultureInfo culture)
		{
			return ((decimal)value).ToString (format, culture);
		}
	}
}
