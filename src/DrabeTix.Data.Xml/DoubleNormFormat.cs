using System;
using System.Globalization;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for DoubleNormFormat.
	/// </summary>
	public class DoubleNormFormat : NormFormat
	{
		private static string defaultFormatString = "";
		public static string DefaultFormatString
		{
			get { return defaultFormatString; }
			set { defaultFormatString = value; }
		}

		public override string GetDefaultFormatString()
		{
			return DoubleNormFormat.DefaultFormatString;
		}

		public override string PrepareNormString(string toNormString)
		{
			// Every space is removed, inner ones included, so "1 234" becomes "1234".
			toNormString = toNormString.Replace(" ", "");
			toNormString = toNormString.Replace("O", "0");
			toNormString = toNormString.Replace("I", "1");

			return toNormString;
		}

		public override object Parse(string value, CultureInfo culture)
		{
            // NumberStyles.Number allows a sign, group separators and a decimal point but no
            // exponent, so text such as "1E+20" throws FormatException.
            return double.Parse(value, NumberStyles.Number, culture);
		}

		public override string Format(object value, string format, CultureInfo culture)
		{
			return ((double)value).ToString (format, culture);
		}
	}
}
