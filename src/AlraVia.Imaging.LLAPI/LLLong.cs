using System;
using System.Globalization;
using AlraVia.Imaging.LLAPI.Base;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Long content value.
	/// </summary>
	[Serializable]
	public class LLLong : LLNumberBase
	{
		/// <summary>
		/// Not-set singleton, created lazily without locking.
		/// </summary>
		private static LLLong m_notSet;

		/// <summary>
		/// Identifies the LLLong type character.
		/// </summary>
		public const char TYPE_CHAR = 'L';
		
		/// <summary>
		/// A LLLong class instance that is flagged as not set.
		/// Useful when working with typed array values.
		/// </summary>
		public static LLLong NotSet
		{
			get
			{
				return m_notSet ?? (m_notSet = new LLLong(null));
			}
		}

		/// <summary>
		/// Long value accessor.
		/// </summary>
		public long Value
		{
			get
			{
				if (m_value == null)
					throw new LapiException("Error.LLValueNotSet");
				return (long)m_value;
			}
			set { m_value = value; }
		}

		/// <summary>
		/// Long value accessor [operator].
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static implicit operator long(LLLong val)
		{
			// A null reference converts to 0; a not-set instance throws.
			if (val == null)
				return 0;
			if (val.m_value == null)
				throw new LapiException("Error.LLValueNotSet");
			return (long)val.m_value;
		}

		/// <summary>
		/// Initializes a new LLLong instance.
		/// </summary>
		public LLLong()
			: base(0L)
		{
		}

		/// <summary>
		/// Initializes a new LLLong instance using the specified value.
		/// </summary>
		/// <param name="value">Long value</param>
		public LLLong(long value)
			: base(value)
		{
		}

		private LLLong(Object value)
			: base(value)
		{
		}

		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			writer.Write(TYPE_CHAR);
			writer.Write(((long)m_value).ToString(CultureInfo.InvariantCulture));
		}

		protected override void SetValue(string value)
		{
			// NumberStyles.None is passed to the base conversion; how signs are then handled is
			// decided there.
			m_value = ConvertStringToNumber<long>(value, typeof (LLLong), NumberStyles.None);
		}

		protected override bool CheckCharacter(char character)
		{
			// Only digits and sign characters are collected, so a decimal point ends the number.
			return IsNumberCharacter(character) || IsSignCharacter(character);
		}

		protected override void DeserializeHeader(PeekableBinaryReader streamReader)
		{
			// Skips the 'L' type character.
			streamReader.ReadChar();
		}
	}
}
