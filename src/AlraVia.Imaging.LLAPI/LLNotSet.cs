/*
 * Represents an unset value as one shared instance holding null, written as the single marker
 * character 'N' and read back by consuming one character.
 */
using System;
using AlraVia.Imaging.LLAPI.Base;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Specific LLValue singleton to account for NotSet LLValue.
	/// </summary>
	[Serializable]
	internal class LLNotSet : LLValue
	{
		private static LLNotSet m_notSet;

		internal static LLNotSet Value
		{
			get
			{
				return m_notSet ?? (m_notSet = new LLNotSet());
			}
		}

		protected LLNotSet()
			: base(null)
		{
		}


		public override void Deserialize(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			// Consumes only the marker character, leaving the reader at the next token.
			streamReader.ReadChar();
		}

		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			writer.Write('N');
		}
	}
}
