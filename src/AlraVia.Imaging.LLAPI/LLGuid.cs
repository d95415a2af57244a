/*
 * Holds a Guid as an LLValue and writes it as '@', '[', the hyphenated "D" form, then ']'.
 * Deserialize reads that same form back. A null value means the value is not set.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
	[Serializable]
	public class LLGuid : LLValue
	{
		#region Private static fields

		private static LLGuid m_notSet;

		#endregion

		#region Public static constants

		public const char TYPE_CHAR = '@';

		#endregion

		#region Private static constants

		private const char GUID_BEGIN_CHAR = '[';
		private const char GUID_END_CHAR = ']';

		#endregion

		#region Constructors

		/// <summary>
		/// Starts with the empty Guid, so a new instance counts as set.
		/// </summary>
		public LLGuid() : base(new Guid()) { }

		public LLGuid(Guid value)
			: base(value)
		{
		}

		/// <summary>
		/// The bool is never read; it only selects a constructor that leaves the value null for
		/// NotSet.
		/// </summary>
		private LLGuid(bool dummy) : base(null)
		{}
		#endregion

		#region Public conversion operators

		/// <summary>
		/// A null LLGuid converts to the empty Guid instead of throwing; only an instance whose
		/// value is unset throws.
		/// </summary>
		[DebuggerStepThrough]
		public static implicit operator Guid(LLGuid val)
		{
			if (val == null)
				return new Guid();

			if (val.m_value == null)
				throw new LapiException("Error.LLValueNotSet");

			return (Guid)val.m_value;
		}

		#endregion

		#region Public properties

		public Guid Value
		{
			get
			{
				if (m_value == null)
					throw new LapiException("Error.LLValueNotSet");

				return (Guid)m_value;
			}
			set { m_value = value; }
		}

		public static LLGuid NotSet
		{
			get { return m_notSet ?? (m_notSet = new LLGuid(false)); }
		}

		#endregion

		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			writer.Write(TYPE_CHAR);
			writer.Write(GUID_BEGIN_CHAR);
			writer.Write(((Guid)m_value).ToString("D"));
			writer.Write(GUID_END_CHAR);
		}

		public override void Deserialize(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			// Ignoring the TYPE_CHAR:
			streamReader.ReadChar();

			// Reading and discarding the GUID_BEGIN_CHAR:
			if (streamReader.ReadChar() != GUID_BEGIN_CHAR)
			{
				throw new LapiDeserializationException("", "Error.DeserializingLLGuidFailed");
			}

			var previousString = new StringBuilder();
			char charToRead;
			while ((charToRead = streamReader.ReadChar()) != GUID_END_CHAR)
			{
				if (charToRead == '\uffff')
					throw new LapiDeserializationException("", "Error.DeserializingPartialLLValueFailed", typeof(LLGuid).Name, previousString);

				previousString.Append(charToRead);
			}

			m_value = new Guid(previousString.ToString());
		}
	}
}
