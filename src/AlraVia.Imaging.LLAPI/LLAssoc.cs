using System;
using System.Collections.Generic;
using System.Linq;
using AlraVia.Imaging.LLAPI.Base;
using System.Collections;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Livelink Associative Structure
	/// </summary>
	[Serializable]
	public class LLAssoc : LLDictionaryBase
	{
		/// <summary>
		/// Lazily created on first access of NotSet; the check-then-assign is not locked, so
		/// concurrent first callers may briefly see different instances.
		/// </summary>
		private static LLAssoc m_notSet;

		/// <summary>
		/// Array opening character
		/// </summary>
		protected const string LL_ASSOC_OPEN_TAG = "A<1,";

		/// <summary>
		/// Character identifying the LLASSOC structure
		/// </summary>
		public const char TYPE_CHAR = 'A';

		/// <summary>
		/// Array closing character
		/// </summary>
		public const char LL_ASSOC_CLOSE_CHAR = '>';

		private const char LL_ASSOC_VALUE_SEPARATOR = '=';
		
		/// <summary>
		/// A LLAssoc class instance that is flagged as not set.
		/// Useful when working with typed Assoc values.
		/// </summary>
		public static LLAssoc NotSet
		{
			get
			{
				// The private dictionary constructor with null gives an instance whose value is
				// unset, which is what marks it as not set.
				return m_notSet ?? (m_notSet = new LLAssoc(null));
			}
		}

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public LLAssoc()
		{
		}

		/// <summary>
		/// Initializes a new instance with specified array capacity.
		/// </summary>
		/// <param name="capacity">Capacity</param>
		public LLAssoc(int capacity)
			: base(capacity)
		{
		}

		/// <summary>
		/// Initializes a new instance with from specified Dictionary object.
		/// </summary>
		/// <param name="dictionary">Dictionary containing LLValue objects</param>
		/// <param name="throwIfNotKnown">Determines if Dictionary objects not derived from LLValue shall throw an exception.</param>
		public LLAssoc(IDictionary dictionary, bool throwIfNotKnown)
			: base(dictionary, throwIfNotKnown)
		{
		}

		private LLAssoc(IDictionary<LLValue, LLValue> collection)
			: base(collection)
		{
		}

		protected override void SerializeHeader(TextWriter writer)
		{
			writer.Write(LL_ASSOC_OPEN_TAG);
			// The header always writes '?' as the type slot before the first item, so serialized
			// assocs carry no element type.
			writer.Write('?');
		}

		protected override void SerializeItem(TextWriter writer,IEnumerator iter, SerializationParameters serializationParameters)
		{
			// Items of this collection enumerate as key-value pairs of LLValue; the cast fails if
			// the base enumerates anything else.
			var item = (KeyValuePair <LLValue,LLValue>)iter.Current;
			item.Key.Serialize(writer, serializationParameters);
			writer.Write(LL_ASSOC_VALUE_SEPARATOR);
			// SerializeItemValue is used for the value, not value.Serialize, so null values go
			// through the base's handling.
			SerializeItemValue(writer, item.Value, serializationParameters);
		}

		protected override void DeserializeItem(PeekableBinaryReader streamReader,DeserializationParameters deserializationParameters)
		{
			LLValue item = LLValue.CreateLivelinkObject(streamReader, deserializationParameters);
			// Every key must be followed by '='; any other character aborts deserialization
			// instead of resynchronizing.
			char seper = streamReader.ReadChar();
			if (seper != LL_ASSOC_VALUE_SEPARATOR)
				throw new LapiDeserializationException(null, "Error.DeserializingLLAssocValueSeparatorFailed", item, seper);

			LLValue val = LLValue.CreateLivelinkObject(streamReader, deserializationParameters);
			// The value is always read to keep the stream position right, but a pair whose key
			// parses to null is dropped.
			if (item!=null) 
				Add(item,val);
		}

		protected override void DeserializeHeader(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			// Typed before first element
			char[] header = streamReader.ReadChars(2);
			// ReadChars may return fewer than two chars at end of stream, so the length is checked
			// before indexing.
			if (header.Length < 2 || header[0] != TYPE_CHAR || header[1] != '<')
				throw new LapiDeserializationException(null, "Error.DeserializingLLAssocHeaderFailed");
			// The two header values are read only to advance the stream; their content is
			// discarded.
			LLValue.CreateLivelinkObject(streamReader,deserializationParameters);
			char seper = streamReader.ReadChar();
			if (seper != ',')
				throw new LapiDeserializationException(null, "Error.DeserializingLLAssocItemSeparatorFailed", typeof (LLAssoc).Name, seper);									
			LLValue.CreateLivelinkObject(streamReader, deserializationParameters);
			// The comma after the header is optional, so an empty assoc can close directly with
			// '>'.
			if(streamReader.PeekChar() == ',')
				streamReader.ReadChar();
		}
		protected override char EndChar => LL_ASSOC_CLOSE_CHAR;
	}
}
