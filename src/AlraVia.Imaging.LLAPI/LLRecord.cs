/*
 * Represents a keyed record value and its text form: SerializeHeader writes "R<", SerializeItem
 * writes each entry as the key's serialized text, then '=', then the value, and EndChar gives '>'
 * as the closing character. Reading mirrors this: DeserializeHeader consumes the two header
 * characters, then DeserializeItem reads a string key, the '=' separator and a value, and adds the
 * pair. A shared NotSet instance marks a record that was never initialized.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    [Serializable]
    public class LLRecord : LLDictionaryBase
    {
        #region Construction
        public LLRecord()
            : base()
        {
        }

        public LLRecord(int capacity)
            : base(capacity)
        {
        }

        public LLRecord(IDictionary dictionary, bool throwIfNotKnown)
            : base(dictionary, throwIfNotKnown)
        {
        }

		internal LLRecord(IDictionary<LLValue, LLValue> collection)
			: base(collection)
		{
		}
        #endregion

        #region NotSet
        private static LLRecord m_notSet = null;
        /// <summary>
        /// Value to denote that this attribute/LLValue has not been initialized.
        /// </summary>
        public static LLRecord NotSet
        {
            get
            {
                // Only the internal IDictionary<LLValue, LLValue> constructor accepts a lone null,
                // so NotSet passes a null collection to the base; the instance is created once and
                // reused by every caller.
                return m_notSet ?? (m_notSet = new LLRecord(null));
            }
        }
        #endregion

        public const char TYPE_CHAR = 'R';
        public const char RECORD_OPEN_CHAR = '<';
        public const char RECORD_CLOSE_CHAR = '>';
        public const char RECORD_ITEM_SEPARATOR = '=';

        protected override char EndChar
        {
            get
            {
                return RECORD_CLOSE_CHAR;
            }
        }

        #region Reader/Writer
        /// <summary>
        /// Neither header character is checked, so the reader must already be positioned at the
        /// "R".
        /// </summary>
        protected override void DeserializeHeader(PeekableBinaryReader streamReader,
            DeserializationParameters deserializationParameters)
        {
            // A record header is "R<".

            // Read "R".
            streamReader.ReadChar();
            // Read "<".
            streamReader.ReadChar();
        }

        protected override void SerializeHeader(TextWriter writer)
        {
            writer.Write(TYPE_CHAR);
            writer.Write(RECORD_OPEN_CHAR);
        }

        protected override void DeserializeItem(PeekableBinaryReader streamReader, 
            DeserializationParameters deserializationParameters)
        {
            // The key must deserialize to an LLString; any other LLValue type fails the cast with
            // InvalidCastException, and an unset LLString throws LapiException from its string
            // conversion.
            string key = (string)(LLString)LLValue.CreateLivelinkObject(streamReader, deserializationParameters);
            if (key == null)
                throw new LapiDeserializationException("", "Error.DeserializedAssocKeyMustNotBeNull");

            if (streamReader.ReadChar() != RECORD_ITEM_SEPARATOR)
                throw new LapiDeserializationException("", "Error.DeserializingLLRecordFailed", key);

            LLValue val = LLValue.CreateLivelinkObject(streamReader, deserializationParameters);

            this.Add(key, val);
        }

        protected override void SerializeItem(TextWriter writer, IEnumerator iter,
            SerializationParameters serializationParameters)
        {
            // The enumerator handed in must yield KeyValuePair<LLValue, LLValue>, otherwise this
            // cast throws InvalidCastException.
            var enumerator = (IEnumerator<KeyValuePair<LLValue, LLValue>>)iter;
            KeyValuePair<LLValue, LLValue> current = enumerator.Current;
            current.Key.Serialize(writer, serializationParameters);
            writer.Write(RECORD_ITEM_SEPARATOR);
            SerializeItemValue(writer, current.Value, serializationParameters);
        }
        #endregion
    }
}
