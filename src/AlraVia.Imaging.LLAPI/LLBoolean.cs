using System;
using System.Globalization;
using AlraVia.Imaging.LLAPI.Base;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Boolean content value.
	/// </summary>
	[Serializable]
	public class LLBoolean : LLValue
	{
		/// <summary>
		/// Not-set singleton, created lazily without locking.
		/// </summary>
		private static LLBoolean m_notSet;

		/// <summary>
		/// A LLBoolean class instance that is flagged as not set.
		/// Useful when working with typed array values.
		/// </summary>
		public static LLBoolean NotSet
		{
			get
			{
				return m_notSet ?? (m_notSet = new LLBoolean(null));
			}
		}
		/// <summary>
		/// LLBoolean value accessor.
		/// </summary>
		public bool Value
		{
			get
			{
				// An instance built with null has no value; reading it throws rather than
				// returning false.
				if (m_value == null)
					throw new LapiException("Error.LLValueNotSet");
				return (bool)m_value;
			}
			set { m_value = value; }
		}

		/// <summary>
		/// LLBoolean value accessor [operator].
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static implicit operator bool(LLBoolean val)
		{
			// A null reference converts to false, while a not-set instance throws; the two cases
			// are deliberately distinct.
			if (val == null)
				return false;
			if (val.m_value == null)
				throw new LapiException("Error.LLValueNotSet");
			return (bool)val.m_value;
		}
		/// <summary>
		/// Initializes a new LLBoolean instance.
		/// </summary>
		public LLBoolean():base(false)
		{
		}

		/// <summary>
		/// Initializes a new LLBoolean instance using the specified value.
		/// </summary>
		/// <param name="value">Boolean value</param>
		public LLBoolean(bool value):base(value)
		{
		}

		private LLBoolean(Object value):base(value)
		{
		}

		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			// Boolean.ToString gives "True" or "False", so lowering is needed to produce the wire
			// tokens "true" and "false".
			writer.Write(((bool)m_value).ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
		}

		public override void Deserialize(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			char ch = streamReader.ReadChar();
			if (ch=='t')
			{
				m_value = true;
				// Only the first char is checked; the remaining 3 of "true" are skipped without
				// validation.
				streamReader.ReadChars(3);
				return;
			}
			if (ch=='f')
			{
				m_value = false;	
				// Skips the remaining 4 chars of "false" without checking them.
				streamReader.ReadChars(4);
				return;
			}
			throw new LapiDeserializationException(null, "Error.DeserializingPartialLLValueFailed", typeof (LLBoolean).Name, ch);
		}

		/// <summary>
		/// Determines if the passed char is equals either 't' or 'f', indicating a serialized <see cref="LLBoolean"></see> value.
		/// </summary>
		/// <param name="character">Char to test.</param>
		/// <returns></returns>
		public static bool IsBooleanChar(char character)
		{
			return 't' == character  || 'f' == character;
		}
	}
}
