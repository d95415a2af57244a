using System;
using System.Globalization;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for Int64NormFormat.
	/// </summary>
	public class Int64NormFormat : NormFormat
	{
		private static string defaultFormatString = "";
		public static string DefaultFormatString
		{
			get { return defaultFormatString; }
			set { defaultFormatString = value; }
		}

		public override string GetDefaultFormatString()
		{
			return Int64NormFormat.DefaultFormatString;
		}

		public override string PrepareNormString(string toNormString)
		{
			// All spaces are removed, so grouped input such as "1 000" becomes "1000" before
			// parsing.
			toNormString = toNormString.Replace(" ", "");
			toNormString = toNormString.Replace("O", "0");
			toNormString = toNormString.Replace("I", "1");

			return toNormString;
		}

		public override object Parse(string value, CultureInfo culture)
		{
			// NumberStyles.Number allows group separators and a decimal point. A nonzero fraction
			// such as "12.5" throws OverflowException, while "12.0" reads as 12.
			return long.Parse(value, NumberStyles.Number, culture);
		}

		public override string Format(object value, string format, CultureInfo culture)
		{
			return ((long)value).ToString (format, culture);
		}
	}
}
