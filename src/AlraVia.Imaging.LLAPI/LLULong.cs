/*
 * Wraps an unsigned 64-bit number for the server text format, written as 'W' followed by
 * culture-independent decimal digits, so 42 becomes "W42". Reading goes through the LLNumberBase
 * overrides: DeserializeHeader skips the type character, CheckCharacter accepts only what
 * IsNumberCharacter allows, and SetValue converts the gathered text. A cached NotSet instance
 * holds a null value, for which Value and the ulong conversion throw LapiException.
 */
using System;
using System.Globalization;
using System.IO;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    [Serializable]
    public class LLULong : LLNumberBase
    {
        #region Construction
        public LLULong()
            : base(0UL)
        {
        }

        public LLULong(ulong value)
            : base (value)
        {
        }

        /// <summary>
        /// Called only by NotSet, to store null, which no public constructor allows.
        /// </summary>
        private LLULong(object value)
            : base(value)
        {
        }
        #endregion Construction

        #region ULong
        public static implicit operator ulong (LLULong val)
        {
            // A null reference converts to 0, while an instance that is unset throws.
            if (null == val)
                return 0U;

            if (null == val.m_value)
                throw new LapiException("Error.LLValueNotSet");
            else
                return (ulong)val.m_value;
        }

        public ulong Value
        {
            get
            {
                if (null == m_value)
                    throw new LapiException("Error.LLValueNotSet");
                else
                    return (ulong)m_value;
            }
            set
            {
                m_value = value;
            }
        }
        #endregion ULong

        static private LLULong m_notSet = null;

        #region NotSet
        /// <summary>
        /// Value to denote that this attribute/LLValue has not been initialized.
        /// </summary>
        static public LLULong NotSet
        {
            get
            {
                return m_notSet ?? (m_notSet = new LLULong(null));
            }
        }
        #endregion NotSet

        public const char TYPE_CHAR = 'W';

        #region ReaderWriter
        /// <summary>
        /// Serialize this value onto the supplied writer.
        /// </summary>
        /// <param name="writer">The destination.</param>
        /// <param name="serializationParameters">Specifies, e.g., how to handle date/time serialization.</param>
        protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
        {
            writer.Write(TYPE_CHAR);
            writer.Write(((ulong)m_value).ToString(CultureInfo.InvariantCulture));
        }

        protected override void SetValue(string value)
        {
            // Null or empty text is rejected before conversion, so it reports an empty-value error
            // rather than a parse error.
            if (string.IsNullOrEmpty(value))
                throw new LapiDeserializationException("", 
                    "Error.DeserializingEmptyLLValueFailed", typeof(LLULong).Name);

            try
            {
                // Convert.ToUInt64 parses with the current culture; "-1" or "18446744073709551616"
                // raise OverflowException and text like "4a" raises FormatException, each wrapped
                // below with the original text and the inner exception.
                m_value = Convert.ToUInt64(value);
            }
            catch (Exception e)
            {
                throw new LapiDeserializationException(e, 
                    "", "Error.DeserializingLLValueFailed", 
                    typeof(LLULong).Name, value);
            }
        }

        protected override bool CheckCharacter(char character)
        {
            return IsNumberCharacter(character);
        }

        protected override void DeserializeHeader(PeekableBinaryReader streamReader)
        {
            // The type char is potentially still on the stream, so jump over it...
            streamReader.ReadChar();
        }
        #endregion ReaderWriter
    }
}
