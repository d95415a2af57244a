using System;
using System.Collections;
using System.IO;

namespace AlraVia.Imaging.LLAPI.Base
{
	/// <summary>
	/// Base of all content server protocol values: holds the managed value, writes it in the wire
	/// text form and creates the value that a type character or a managed object stands for.
	/// </summary>
	[Serializable]
	public abstract class LLValue
	{
		/// <summary>
		/// The managed value; null marks a value that is not set.
		/// </summary>
		protected object m_value;

		protected LLValue()
		{
		}

		protected LLValue(object value)
		{
			m_value = value;
		}

		/// <summary>
		/// Writes the value in its wire form.
		/// </summary>
		protected abstract void SerializeValue(TextWriter writer, SerializationParameters serializationParameters);

		/// <summary>
		/// Reads the value from its wire form; the reader stands on the type character.
		/// </summary>
		public abstract void Deserialize(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters);

		public void Serialize(TextWriter writer, SerializationParameters serializationParameters)
		{
			SerializeValue(writer, serializationParameters);
		}

		/// <summary>
		/// The managed value that best represents this value.
		/// </summary>
		public virtual object ToObject()
		{
			return m_value;
		}

		public static bool IsNullOrNotSet(LLValue value)
		{
			return value == null || value.m_value == null;
		}

		public override bool Equals(object obj)
		{
			LLValue other = obj as LLValue;
			return other != null && other.GetType() == GetType() && Equals(m_value, other.m_value);
		}

		public override int GetHashCode()
		{
			return m_value == null ? 0 : m_value.GetHashCode();
		}

		public override string ToString()
		{
			return m_value == null ? string.Empty : m_value.ToString();
		}

		/// <summary>
		/// Wraps a managed object in the protocol value of its type; an LLValue is returned as it
		/// is. An unknown type throws if <paramref name="throwIfNotKnown"/>, else it goes as text.
		/// </summary>
		public static LLValue CreateLivelinkObject(object value, bool throwIfNotKnown)
		{
			if (value == null)
				return null;
			if (value is LLValue)
				return (LLValue)value;
			if (value is string)
				return new LLString((string)value);
			if (value is bool)
				return new LLBoolean((bool)value);
			if (value is int || value is short || value is byte)
				return new LLInteger(Convert.ToInt32(value));
			if (value is long)
				return new LLInteger((long)value);
			if (value is ulong || value is uint)
				return new LLULong(Convert.ToUInt64(value));
			if (value is double || value is float || value is decimal)
				return new LLDouble(Convert.ToDouble(value));
			if (value is DateTime)
				return new LLDate((DateTime)value);
			if (value is Guid)
				return new LLGuid((Guid)value);
			if (value is byte[])
				return new LLBytes((byte[])value);
			if (value is Point)
				return new LLPoint((Point)value);
			if (value is IDictionary)
				return new LLAssoc((IDictionary)value, throwIfNotKnown);
			if (value is IEnumerable)
				return new LLList((IEnumerable)value, throwIfNotKnown);
			if (throwIfNotKnown)
				throw new LapiException("Error.UnsupportedLLValueType", value.GetType().FullName);
			return new LLString(value.ToString());
		}

		/// <summary>
		/// Reads the next value of the stream: its type character tells which value it is.
		/// '?' stands for a null value.
		/// </summary>
		public static LLValue CreateLivelinkObject(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			char c = (char)streamReader.PeekChar();
			if (c == PeekableBinaryReader.NONE_CHAR)
				throw new LapiDeserializationException("Error.DeserializingEmptyLLValueFailed", typeof(LLValue).Name);
			LLValue value;
			if (c == '?')
			{
				streamReader.ReadChar();
				return null;
			}
			if (LLInteger.IsIntegerChar(c))
				value = new LLInteger();
			else if (LLBoolean.IsBooleanChar(c))
				value = new LLBoolean();
			else
			{
				switch (c)
				{
					case 'N': value = LLNotSet.Value; break;
					case LLString.TYPE_CHAR: value = new LLString(); break;
					case LLLong.TYPE_CHAR: value = new LLLong(); break;
					case LLULong.TYPE_CHAR: value = new LLULong(); break;
					case LLDouble.TYPE_CHAR: value = new LLDouble(); break;
					case LLDate.TYPE_CHAR: value = new LLDate(); break;
					case LLError.TYPE_CHAR: value = new LLError(); break;
					case LLGuid.TYPE_CHAR: value = new LLGuid(); break;
					case LLBytes.TYPE_CHAR: value = new LLBytes(); break;
					case LLPoint.TYPE_CHAR: value = new LLPoint(); break;
					case LLAssoc.TYPE_CHAR: value = new LLAssoc(); break;
					case LLRecord.TYPE_CHAR: value = new LLRecord(); break;
					case LLRecArray.TYPE_CHAR: value = new LLRecArray(); break;
					case LLList.TYPE_CHAR: value = new LLList(); break;
					case LLRecArrayList.TYPE_CHAR: value = new LLRecArrayList(); break;
					default:
						throw new LapiDeserializationException("Error.DeserializingLLValueFailed", typeof(LLValue).Name, c);
				}
			}
			value.Deserialize(streamReader, deserializationParameters);
			return value;
		}
	}
}
