using System;
using System.Globalization;
using AlraVia.Imaging.LLAPI.Base;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Double content value.
	/// </summary>
	[Serializable]
	public class LLDouble : LLNumberBase
	{
		/// <summary>
		/// Not-set singleton, created lazily without locking.
		/// </summary>
		private static LLDouble m_notSet;

		/// <summary>
		/// Identifies the LLDouble type character.
		/// </summary>
		public const char TYPE_CHAR = 'G';

		/// <summary>
		/// A LLDouble class instance that is flagged as not set.
		/// Useful when working with typed array values.
		/// </summary>
		public static LLDouble NotSet => m_notSet ?? (m_notSet = new LLDouble(null));

		/// <summary>
		/// Double value accessor.
		/// </summary>
		public double Value
		{
			get
			{
				if (m_value == null)
					throw new LapiException("Error.LLValueNotSet");
				return (double) m_value;
			}
			set { m_value = value; }
		}

		/// <summary>
		/// Double value accessor [operator].
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static implicit operator double(LLDouble val)
		{
			// A null reference converts to 0.0; a not-set instance throws.
			if (val == null)
				return 0.0;
			if (val.m_value == null)
				throw new LapiException("Error.LLValueNotSet");
			return (double) val.m_value;
		}

		/// <summary>
		/// Initializes a new LLDouble instance.
		/// </summary>
		public LLDouble()
			: base(0.0)
		{
		}

		/// <summary>
		/// Initializes a new LLDouble instance using the specified value.
		/// </summary>
		/// <param name="value">Double value</param>
		public LLDouble(double value)
			: base(value)
		{
		}

		private LLDouble(Object value)
			: base(value)
		{
		}

		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			// "R" with invariant culture keeps a value that parses back to the same double and
			// always uses '.' as decimal point.
			writer.Write($"{TYPE_CHAR}{((double)m_value).ToString("R", CultureInfo.InvariantCulture)}");
		}

		protected override void SetValue(string value)
		{
			if (String.IsNullOrEmpty(value))
				throw new LapiDeserializationException(null, "Error.DeserializingEmptyLLValueFailed",
					typeof (LLDouble).Name);
			try
			{
				// Invariant culture matches the writer, so a comma decimal never appears
				// regardless of the machine locale.
				m_value = Double.Parse(value, CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				throw new LapiDeserializationException(e, null, "Error.DeserializingLLValueFailed",
					typeof (LLDouble).Name, value);
			}
		}


		protected override bool CheckCharacter(char character)
		{
			// Accepts exponent and sign chars so forms like "G-1.5E+10" are collected whole before
			// parsing.
			return IsNumberCharacter(character) || IsSignCharacter(character) || character == '+' ||
			       character == '.' || character == 'e' || character == 'E';
		}

		protected override void DeserializeHeader(PeekableBinaryReader streamReader)
		{
			// Skips the 'G' type character.
			streamReader.ReadChar();
		}
	}
}
