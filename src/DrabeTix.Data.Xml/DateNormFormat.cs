/*
 * Converts DateTime values to and from text. Formatting uses the sortable "s" pattern,
 * yyyy-MM-ddTHH:mm:ss, by default.
 */
using System;
using System.Globalization;


namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Wandelt DateTime in einen string um
	/// </summary>
	public class DateNormFormat : NormFormat
	{
		private static string defaultFormatString = "s"; //ISO Format sortable!
		/// <summary>
		/// The pattern is static, so changing it affects every DateNormFormat at once.
		/// </summary>
		public static string DefaultFormatString
		{
			get { return defaultFormatString; }
			set { defaultFormatString = value; }
		}

		public override string GetDefaultFormatString()
		{
			return DateNormFormat.DefaultFormatString;
		}

		public override object Parse(string value, CultureInfo culture)
		{
            // Reads the text by the given culture's date rules and throws FormatException on text
            // it cannot read.
            return DateTime.Parse(value, culture);
		}

		public override string Format(object value, string format, CultureInfo culture)
		{
            return ((DateTime)value).ToString(format, culture);
		}
	}
}
