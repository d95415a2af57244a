/*
 * Holds a byte array as an LLValue and writes it as the type char '[', two uppercase hex digits
 * per byte, then ']'. For example, bytes 0x0A and 0xFF become "[0AFF]". SerializeValue and
 * Deserialize both go through PrintBytes for the hex text. A null value means the value is not
 * set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
	[Serializable]
	public class LLBytes : LLValue
	{
		#region Private static fields

		// Note: It should, technically, not be a mutable object. However, we cannot do otherwise, as a arrays are mutable and cannot be entirely protected - and we wouldn't want that anyway.
		private static LLBytes m_notSet;

		#endregion

		#region Public static constants

		public const char TYPE_CHAR = '[';

		#endregion

		#region Private static constants

		private const char END_CHAR = ']';

		#endregion

		#region Constructors

		internal LLBytes()
			: base(null)
		{
		}

		public LLBytes(byte[] value)
			: base(value)
		{
		}
		#endregion

		#region Public conversion operators

		/// <summary>
		/// A null LLBytes converts to a null array, but an instance whose value was never set
		/// throws.
		/// </summary>
		[DebuggerStepThrough]
		public static implicit operator byte[] (LLBytes val)
		{
			if (val == null)
				return null;

			if (val.m_value == null)
				throw new LapiException("Error.LLValueNotSet");

			return (byte[])val.m_value;
		}

		#endregion

		#region Public properties

		public byte[] Value
		{
			get
			{
				if (m_value == null)
					throw new LapiException("Error.LLValueNotSet");

				return (byte[])m_value;
			}
			set { m_value = value; }
		}

		/// <summary>
		/// Lazily creates one shared instance whose value is null, so its Value getter throws.
		/// </summary>
		public static LLBytes NotSet
		{
			get { return m_notSet ?? (m_notSet = new LLBytes()); }
		}

		#endregion

		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			writer.Write(TYPE_CHAR);
			PrintBytes(writer, (byte[])m_value);
			writer.Write(END_CHAR);
		}

		/// <summary>
		/// The first char is consumed without being checked. Chars are then gathered in pairs up to
		/// ']', and each pair is parsed as hex, so "0aFF]" gives 0x0A and 0xFF. A non-hex pair
		/// makes Convert.ToByte throw.
		/// </summary>
		public override void Deserialize(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			// Ignoring the TYPE_CHAR:
			streamReader.ReadChar();

			List<byte> byteList = new List<byte>();
			char charToRead;

			string pendingChars = string.Empty;
			while ((charToRead = streamReader.ReadChar()) != END_CHAR)
			{
				if (charToRead == '\uffff')
				{
					StringWriter previousCharactersWriter = new StringWriter();
					PrintBytes(previousCharactersWriter, byteList);
					throw new LapiDeserializationException("", "Error.DeserializingPartialLLValueFailed", typeof(LLBytes).Name, previousCharactersWriter + pendingChars);
				}

				pendingChars += charToRead;

				if (pendingChars.Length == 2)
				{
					byteList.Add(Convert.ToByte(pendingChars, 16));
					pendingChars = string.Empty;
				}
			}

			// An odd digit count, such as "0AF]", leaves one char pending and is rejected.
			if (pendingChars != string.Empty)
			{
				var previousCharactersWriter = new StringWriter();
				PrintBytes(previousCharactersWriter, byteList);
				throw new LapiDeserializationException("", "Error.DeserializingLLBytesFailed", typeof(LLBytes).Name, previousCharactersWriter + pendingChars);
			}

			m_value = byteList.ToArray();
		}

		private static void PrintBytes(TextWriter writer, IEnumerable<byte> bytes)
		{
			foreach (byte b in bytes)
				writer.Write(b.ToString("X2"));

		}
	}
}
