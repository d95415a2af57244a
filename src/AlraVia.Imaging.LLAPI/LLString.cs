using System;
using System.IO;
using System.Text;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// Text value written between single quotes, with backslash escapes for backslash, quote,
    /// newline and carriage return.
    /// </summary>
    [Serializable]
	public class LLString : LLValue
	{
		#region Construction
		public LLString()
			: base(string.Empty)
		{
		}

		public LLString(string value)
			: base(value)
		{
			if (null == value)
				throw new ArgumentNullException("value");
		}

        /// <summary>
        /// The flag is ignored; it only separates this null-holding constructor, used for NotSet,
        /// from the public one that rejects null.
        /// </summary>
        private LLString(bool dummy)
            : base(null)
        {
        }
        #endregion CLASS Constructors

		#region NotSet
		static private LLString m_notSet = null;
		/// <summary>
		/// Value to denote that this attribute/LLValue has not been initialized.
		/// </summary>
		static public LLString NotSet
		{
			get
			{
				return m_notSet ?? (m_notSet = new LLString(false));
			}
		}
		#endregion NotSet

		#region LLString
		/// <summary>
		/// Implicit cast from LLString to System.String.
		/// </summary>
		/// <param name="val">The LLString for the cast.</param>
		public static implicit operator string (LLString val)
		{
			if (null == val)
				return null;

			if (null == val.m_value)
				throw new LapiException("Error.LLValueNotSet");
			else
				return (string)val.m_value;
		}

		/// <summary>
		/// The actual value.
		/// </summary>
		public string Value
		{
			get
			{
                if (null == m_value)
                    throw new LapiException("Error.LLValueNotSet");
				return (string) m_value;
			}
			set
			{
				m_value = value;
			}
		}
		#endregion

        private const char STRING_SEPARATOR = '\'';
        public const char TYPE_CHAR = '\'';

		#region ReaderWriter
		/// <summary>
		/// Serialize this value onto the supplied writer.
		/// </summary>
		/// <param name="writer">The destination.</param>
        /// <param name="serializationParameters">Specifies, e.g., how to handle date/time serialization.</param>
        protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			string sRes = (string)m_value;
			// Backslashes are doubled first; doing this after the other replacements would double
			// the escapes they add.
			sRes = sRes.Replace("\\", "\\\\");
			sRes = sRes.Replace("'", "\\'");
			sRes = sRes.Replace("\n", "\\n");
            sRes = sRes.Replace("\r", "\\r");
            writer.Write(LLString.STRING_SEPARATOR + sRes + STRING_SEPARATOR);
		}

		/// <summary>
		/// Deserialize an LLValue from the specified reader using the LL Text format.
		/// </summary>
		/// <param name="streamReader">The source.</param>
        /// <param name="deserializationParameters">Specifies, e.g., how to handle date/time serialization.</param>
        public override void Deserialize(PeekableBinaryReader streamReader,
            DeserializationParameters deserializationParameters)
		{
			streamReader.ReadChar(); // Assumption: Our char is the Lapi type char...
			StringBuilder sbStr = new StringBuilder();

			// Search for the closing String Separator.
			bool bEscapeChar = false;
			char c;
			// A quote ends the string only when the preceding character was not an escaping
			// backslash, e.g. 'it\'s' reads to it\'s before unescaping.
			while ((c = streamReader.ReadChar()) != LLString.STRING_SEPARATOR || bEscapeChar)
			{
                // Reaching end of input before the closing quote fails instead of returning a
                // partial string.
                if (c == PeekableBinaryReader.NONE_CHAR)
                {
                    throw new LapiDeserializationException("", 
                        "Error.DeserializingPartialLLValueFailed", typeof(LLString).Name, sbStr);
                }

				// A backslash escaped by another backslash does not escape the next character, so
				// \\' ends the string.
				bEscapeChar = (!bEscapeChar && (c == '\\'));

				sbStr.Append(c);
			}

            // The raw text keeps its escape sequences until here; they are resolved in one pass
            // afterward.
            m_value = ReplaceSpecialCharacters(sbStr.ToString());
		}

		/// <summary>
		/// Replaces special, reachable characters by their escaped counterparts.
		/// </summary>
		/// <param name="source">The source string which contains the char snippets to be replaced.</param>
		/// <returns>The string with the replaced special chars.</returns>
		protected virtual string ReplaceSpecialCharacters(string source)
		{
			int found = source.IndexOf("\\");
			while (found != -1)
			{
				// A backslash that is the last character would index past the end; the read loop
				// guarantees a backslash is always followed by another character.
				switch (source[found+1])
				{
					case 'n':
						source = ReplaceChar(source, found, '\n');
						break;
                    case 'r':
                        source = ReplaceChar(source, found, '\r');
                        break;
					case '\'':
						source = ReplaceChar(source, found, '\'');
						break;
					case '\\':
						source = ReplaceChar(source, found, '\\');
						break;
				}

				// Searching from just after the replaced character stops an unescaped backslash
				// from being treated as a new escape, e.g. \\n becomes \n, not a newline.
				found = source.IndexOf("\\", ++found);
			}
			return source;
		}

		/// <summary>
		/// Replaces a char snippet with a given char at a given position.
		/// </summary>
		/// <param name="source">The source which contains the char snippet to be replaced.</param>
		/// <param name="position">The position at which the char snippet is located.</param>
		/// <param name="character">The character with which the char snippet should be replaced.</param>
		/// <returns>The string with the replaced char snippet.</returns>
		protected virtual string ReplaceChar(string source, int position, char character)
		{
			// removing two chars (escape char and the char that will replace the escaped sequence) 
			// and inserting the replacement char.
			source = source.Remove(position, 2);
			source = source.Insert(position, character.ToString());
			return source;
		}
		#endregion ReaderWriter
	}
}
