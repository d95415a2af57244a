using System.Globalization;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// NormFormat konvertiert einen string ins gewünschte Format.
	/// NormFormat ist abstrakt.
	/// </summary>
	public abstract class NormFormat : INormFormat
	{
		/// <summary>
		/// This static is separate from the DefaultFormatString statics on subclasses; each
		/// subclass overrides GetDefaultFormatString to use its own.
		/// </summary>
		private static string defaultFormatString = string.Empty;
        public static string DefaultFormatString
		{
			get { return defaultFormatString; }
			set { defaultFormatString = value; }
		}

		/// <summary>
		/// Text is stored in the invariant form en-US by default; changing this static affects
		/// every field type that reads or writes values later.
		/// </summary>
		private static CultureInfo defaultCulture = new CultureInfo("en-US");
		public static CultureInfo DefaultCulture
		{
			get { return defaultCulture; }
			set { defaultCulture = value; }
		}

		/// <summary>
		/// Virtual, so a subclass can use another culture than the shared static.
		/// </summary>
		public virtual CultureInfo GetDefaultCulture()
		{
			return NormFormat.DefaultCulture;
		}

        public virtual string GetDefaultFormatString()
		{
			return NormFormat.DefaultFormatString;
		}

		/// <summary>
		/// PrepareNormString ist hier noch leer.
		/// Diese Methode kann implementiert werden, um den zu normenden Wert erst einmal
		/// für die spätere Normung passend zu machen.
		/// BSP: DecimalNormFormat löscht hier alle whitespances.
		/// </summary>
		/// <param name="toNormString">zu normender string</param>
		/// <returns>Ergebnis der Preperation</returns>
		public virtual string PrepareNormString(string toNormString)
		{
			return toNormString;
		}

		public abstract object Parse (string value, CultureInfo culture);
		public abstract string Format (object value, string format, CultureInfo culture);

	}
}
