using System;
using System.Globalization;
using AlraVia.Imaging.LLAPI.Base;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Error content value.
	/// </summary>
	[Serializable]
	public class LLError : LLValue
	{
		/// <summary>
		/// Not-set singleton, created lazily without locking.
		/// </summary>
		private static LLError m_notSet;

		/// <summary>
		/// Identifies the LLError type character.
		/// </summary>
		public const char TYPE_CHAR = 'E';
		
		/// <summary>
		/// A LLError class instance that is flagged as not set.
		/// Useful when working with typed array values.
		/// </summary>
		public static LLError NotSet	{
			get	{
				// The bool argument only selects the private constructor that leaves the code
				// unset.
				return m_notSet ?? (m_notSet = new LLError(false));
			}
		}

		/// <summary>
		/// Error value accessor.
		/// </summary>
		public int Code
		{
			get
			{
				if (m_value == null)
					throw new LapiException("Error.LLValueNotSet");
				return (int)m_value;
			}
			set { m_value = value; }
		}

		/// <summary>
		/// Initializes a new LLError instance.
		/// </summary>
		public LLError()
			: base(0)
		{
		}

		/// <summary>
		/// Initializes a new LLError instance using the specified value.
		/// </summary>
		/// <param name="code">Error code value</param>
		public LLError(int code)
			: base(code)
		{
		}

		/// <summary>
		/// The parameter exists only to differ from the public int constructor.
		/// </summary>
		private LLError(bool dummy)
			: base(null)
		{
		}

		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			writer.Write(TYPE_CHAR);
			writer.Write(((int) m_value).ToString(CultureInfo.InvariantCulture));
		}

		public override void Deserialize(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			streamReader.ReadChar();
			// Codes are parsed as int; the type passed is used to name LLError in failure
			// messages.
			m_value = LLNumberBase.DeserializeNumericString<int>(streamReader, typeof(LLError));
		}
	}
}
