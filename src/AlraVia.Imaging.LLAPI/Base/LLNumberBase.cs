using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace AlraVia.Imaging.LLAPI.Base
{
	/// <summary>
	/// Base for numeric protocol values: a subclass supplies the header check, the set of
	/// characters a number may contain, and the parsing and validation of the collected text.
	/// </summary>
	[Serializable]
	public abstract class LLNumberBase : LLValue
	{
		private const char SIGN_CHARACTER = '-';

		/// <summary>
		/// Sets the number from its String representation in the invariant culture.
		/// Note: it is important that the implementation of this method perform any required validation
		/// before returning.
		/// </summary>
		/// <param name="value">The number expressed in its string form.</param>

		protected abstract void SetValue(string value);

		/// <summary>
		/// Method used by the Deserialize to check if the next character should be part in number serialization.
		/// </summary>
		/// <param name="character">The character to test it's validity.</param>
		protected abstract bool CheckCharacter(char character);

		/// <summary>
		/// DeserializeLegacy the known Number header and sets the stream reader to start of the number value segment
		/// </summary>
		/// <param name="streamReader"></param>
		protected abstract void DeserializeHeader(PeekableBinaryReader streamReader);

		/// <summary>
		/// Initializes a new instance of the <typeparamref name="LLNumberBase"/> class.
		/// </summary>
		protected LLNumberBase() : base() { }

		/// <summary>
		/// Initializes a new instance of the <typeparamref name="LLNumberBase"/> class.
		/// </summary>
		/// <param name="value">Value which is stored by this class.</param>
		protected LLNumberBase(object value) : base(value) { }

		#region LLValue overrides

		/// <summary>
		/// Reads value from the stream.
		/// </summary>
		/// <param name="streamReader">The <see cref="BinaryReader"/> containing the serialized data.</param>
		/// <param name="deserializationParameters">The parameters for use in the deserialization operation, such
		/// as the flag to indicate that external loading has been disabled.</param>
		public override void Deserialize(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			// The header must be consumed first so that the character loop starts on the first
			// character of the value itself.
			DeserializeHeader(streamReader);
			StringBuilder valueString = new StringBuilder();

			// Reading stops at the first character the subclass rejects, and that character is
			// only peeked, so it stays in the stream for the next reader. An empty result is still
			// passed to SetValue, which must reject it.
			while (CheckCharacter((char)streamReader.PeekChar()))
			{
				char nextCharacter = streamReader.ReadChar();
				valueString.Append(nextCharacter);
			}

			// Validation of the collected text, including an empty string, is left entirely to the
			// subclass.
			SetValue(valueString.ToString());
		}

		#endregion LLValue overrides

		/// <summary>
		/// Maps a character to the set of known ASCII number equiviviant characters.
		/// </summary>
		/// <param name="character">The character to check against the set of characters.</param>
		/// <returns>True if the character is a is in the unsigned Numeral set.</returns>
		protected static bool IsNumberCharacter(char character)
		{
			// Only the ASCII digits 0 to 9 are accepted, unlike char.IsDigit, which also accepts
			// digits from other scripts.
			return character == '0'
				|| character == '1'
				|| character == '2'
				|| character == '3'
				|| character == '4'
				|| character == '5'
				|| character == '6'
				|| character == '7'
				|| character == '8'
				|| character == '9';
		}

		/// <summary>
		/// Maps a character to the set of known signed Numeral set characters.
		/// </summary>
		/// <param name="character">The character to check against the set of characters.</param>
		/// <returns>True if the character is a sign character.</returns>
		protected static bool IsSignCharacter(char character)
		{
			// Only the minus sign is accepted; a leading plus is never treated as part of a
			// number.
			return character == SIGN_CHARACTER;
		}

		/// <summary>
		/// Maps a character to the set of known ASCII numeral and the DASH characters.
		/// </summary>
		/// <param name="character">The character to check against the set of characters.</param>
		/// <returns>True if the character is a member of the set of characters.</returns>
		protected static bool IsNumericCharacter(char character)
		{
			return IsNumberCharacter(character) || IsSignCharacter(character);
		}

		/// <summary>
		/// Maps a character to the set of known character for Hexa-Alpha part.
		/// </summary>
		/// <param name="character">The character to check against the set of characters.</param>
        /// <returns>True if the character is a member of the set of characters.</returns>
        protected static bool IsHexaAlphaCharacter(char character)
        {
            // Upper-casing first lets both 'a'..'f' and 'A'..'F' pass the single range check
            // below.
            character = Char.ToUpperInvariant(character);

            return 'A' <= character && character <= 'F';
        }

        /// <summary>
        /// Maps a character to the set of known ASCII numeral and hexadecimal letter characters.
        /// </summary> 
        /// <param name="character">The character to check against the set of characters.</param>
        /// <returns>True if the character is a member of the set of characters.</returns>
        protected static bool IsHexadecimalCharacter(char character)
        {
            return IsNumberCharacter(character) || IsHexaAlphaCharacter(character);
        }

		/// <summary>
		/// A minus sign passes the character filter, but NumberStyles.None does not allow a sign
		/// when parsing. The value is therefore converted through the general Convert.ChangeType
		/// path, which accepts a leading sign.
		/// </summary>
		internal static T DeserializeNumericString<T>(PeekableBinaryReader streamReader, Type valueType)
		{
			var value = DeserializeDelimitedString(streamReader, valueType, IsNumericCharacter);
			return ConvertStringToNumber<T>(value, valueType, NumberStyles.None);
		}

		/// <summary>
		/// The hex filter accepts no sign and no "0x" prefix, so a value such as "FF" is read as
		/// 255 for an int.
		/// </summary>
		internal static T DeserializeHexadecimalString<T>(PeekableBinaryReader streamReader, Type valueType)
		{
			var value = DeserializeDelimitedString(streamReader, valueType, IsHexadecimalCharacter);
			return ConvertStringToNumber<T>(value, valueType, NumberStyles.HexNumber);
		}

		/// <summary>
		/// Despite its name, the predicate decides which characters belong to the value: reading
		/// continues while it returns true, and the first rejected character is left unread.
		/// </summary>
		internal static string DeserializeDelimitedString(PeekableBinaryReader streamReader, Type valueType, Func<char, bool> isDelimiter)
		{
			var builder = new StringBuilder();

			char nextChar = (char)streamReader.PeekChar();

			while (isDelimiter(nextChar))
			{
				// PeekChar returns -1 at end of stream, and the char cast turns that into
				// char.MaxValue. A predicate that accepts that character would otherwise loop for
				// ever, so it is reported as a truncated value together with the text read so far.
				if (nextChar == char.MaxValue)
				{
					throw new LapiDeserializationException("Error.DeserializingPartialLLValueFailed", valueType.Name, builder);
				}

				var endOfNumericString = streamReader.ReadChar();
				builder.Append(endOfNumericString);
				nextChar = (char)streamReader.PeekChar();
			}

			return builder.ToString();
		}

		internal static T ConvertStringToNumber<T>(string value, Type valueType, NumberStyles numberStyle)
		{
			// A value with no accepted characters is an error here, never zero.
			if (String.IsNullOrEmpty(value))
			{
				throw new LapiDeserializationException("Error.DeserializingEmptyLLValueFailed", valueType.Name);
			}

			try
			{
				// Only the hexadecimal style takes the typed Parse branch; NumberStyles.None skips
				// this block.
				if (numberStyle != NumberStyles.None)
				{
					// This type is treated specially as calling Convert.ChangeType on a hexadecimal string fails as the format provider cannot convert to sbyte on ChangeType
					// Similarly unsigned types are treated the same although there is no specific issue with hexadecimal convert to them.

					if (typeof(T) == typeof(sbyte))
					{
						return (T)Convert.ChangeType(sbyte.Parse(value, numberStyle, CultureInfo.InvariantCulture), typeof(sbyte));
					}
					if (typeof(T) == typeof(byte))
					{
						return (T)Convert.ChangeType(byte.Parse(value, numberStyle, CultureInfo.InvariantCulture), typeof(byte));
					}

					if (typeof(T) == typeof(short))
					{
						return (T)Convert.ChangeType(short.Parse(value, numberStyle, CultureInfo.InvariantCulture), typeof(short));
					}

					if (typeof(T) == typeof(ushort))
					{
						return (T)Convert.ChangeType(ushort.Parse(value, numberStyle, CultureInfo.InvariantCulture), typeof(ushort));
					}

					if (typeof(T) == typeof(int))
					{
						return (T)Convert.ChangeType(Int32.Parse(value, numberStyle, CultureInfo.InvariantCulture), typeof(int));
					}

					if (typeof(T) == typeof(uint))
					{
						return (T)Convert.ChangeType(uint.Parse(value, numberStyle, CultureInfo.InvariantCulture), typeof(uint));
					}

					if (typeof(T) == typeof(long))
					{
						return (T)Convert.ChangeType(Int64.Parse(value, numberStyle, CultureInfo.InvariantCulture), typeof(long));
					}

					if (typeof(T) == typeof(ulong))
					{
						return (T)Convert.ChangeType(ulong.Parse(value, numberStyle, CultureInfo.InvariantCulture), typeof(ulong));
					}
				}

				// Any other T, or any style other than None for a type not listed above, falls
				// through to here. This path ignores numberStyle, so it cannot parse hexadecimal
				// text.
				return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			}
			catch (Exception exception)
			{
				// Overflow and format failures are wrapped with the type name and the raw text, so
				// callers only see LapiDeserializationException.
				throw new LapiDeserializationException(exception, "Error.DeserializingLLValueFailed", valueType.Name, value);
			}
		}
	}
}
