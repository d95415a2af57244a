namespace DrabeTix.Diagnostics.Tracing
{
	using System.Collections;
	using System.Text;

	/// <summary>
	/// Converts the option values that the TraceConfigurator reads from its configuration file.
	/// </summary>
	public sealed class OptionConverter
	{
		private OptionConverter() { }

		/// <summary>
		/// Turns the escapes \n, \r, \t, \f and \b into their characters; any other escaped
		/// character stands for itself, so "\\" gives one backslash.
		/// </summary>
		public static string ConvertSpecialChars(string value)
		{
			if (value == null || value.IndexOf('\\') < 0)
			{
				return value;
			}
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (c == '\\' && i + 1 < value.Length)
				{
					c = value[++i];
					switch (c)
					{
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'f': c = '\f'; break;
						case 'b': c = '\b'; break;
					}
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Replaces each ${key} in the value by the entry of that key in the given values.
		/// </summary>
		public static string SubstVars(string value, IDictionary values)
		{
			return log4net.Util.OptionConverter.SubstituteVariables(value, values);
		}
	}
}
