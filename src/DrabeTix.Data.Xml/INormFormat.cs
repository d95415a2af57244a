/*
 * Contract for parsing strings into values and formatting them back under a culture and format
 * string, with defaults for both, and a provider exposing one.
 */
using System.Drawing.Imaging;
using System.Globalization;

namespace DrabeTix.Data.Xml {
	public interface INormFormat {
		CultureInfo GetDefaultCulture();
		string GetDefaultFormatString();
		string PrepareNormString(string toNormString);
		object Parse(string toNormString, CultureInfo culture);
		string Format(object toNormData, string format, CultureInfo culture);
	}//INormFormat

	public interface INormFormatProvider {
		INormFormat GetNormFormat { get;}
	}//INormFormatProvider
}///namespace DrabeTix.Data.Xml
