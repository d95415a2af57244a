using System;
using System.Globalization;
using System.IO;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// Holds either an int or a long in m_value; values that fit 32 bits are stored as int, larger
    /// ones as long.
    /// </summary>
    [Serializable]
    public class LLInteger : LLNumberBase
	{
        #region Construction
		public LLInteger()
            : base(0)
		{
		}

		public LLInteger(int value)
            : base(value)
		{
		}

		public LLInteger(long value)
            : base(value)
        {
        }

        private LLInteger(object value)
            : base(value)
        {
        }

        #endregion CLASS Construction

        #region Value
        /// <summary>
		/// A standard 32-Bit signed integer.
		/// </summary>
		public int Value
		{
			// A stored long outside the int range is truncated here, e.g. 4294967297 comes back as
			// 1.
			get
			{
				if (null == m_value)
					throw new LapiException("Error.LLValueNotSet");
				else if (m_value is int)
					return (int) m_value;
				else
					return (int) (long) m_value;
			}
			set
			{
				m_value = value;
			}
		}

		/// <summary>
		/// A standard 64-Bit signed integer.
		/// </summary>
		public long LongValue
		{
			get
			{
				return SafeLongValue;
			}
			set
			{
				m_value = value;
			}
		}

        /// <summary>
        /// Returns a long value if "IsLong" or int value otherwise.
        /// </summary>
        /// <seealso cref="IsLong" />
        public long SafeLongValue
        {
            get
            {
                if (null == m_value)
                    throw new LapiException("Error.LLValueNotSet");
                else
                    return IsLong ? (long)m_value : (int)m_value;;
            }
        }

        /// <summary>
        /// Returns true if the value is a long value or false otherwise.
        /// </summary>
        public bool IsLong
        {
            get
            {
                if (null == m_value)
                    throw new LapiException("Error.LLValueNotSet");
                else
                    return (m_value is long);
            }
        }

        #endregion Value

        #region NotSet
        static private LLInteger m_notSet = null;
		/// <summary>
		/// Value to denote that this attribute/LLValue has not been initialized.
		/// </summary>
		static public LLInteger NotSet
		{
			get
			{
				// Passing null leaves m_value empty, which every accessor treats as not set; the
				// instance is shared and lazily created without locking.
				return m_notSet ?? (m_notSet = new LLInteger(null));
			}
		}
		#endregion NotSet
		
		#region ReaderWriter
		/// <summary>
		/// Serialize this value onto the supplied writer.
		/// </summary>
		/// <param name="writer">The destination.</param>
        /// <param name="serializationParameters">Specifies, e.g., how to handle date/time serialization.</param>
        protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
            // The unbox must match the stored type, so IsLong picks between long and int.
            if (IsLong)
                writer.Write((long)m_value);
            else
                writer.Write((int)m_value);
		}

        /// <summary>
        /// Returns true if the character is a digit or a sign character.
        /// </summary>
        public static bool IsIntegerChar(char character)
        {
            return IsNumberCharacter(character) ||
                IsSignCharacter(character);
        }

        /// <summary>
        /// Implicit cast from LLInteger to Int32.
        /// </summary>
        public static implicit operator int (LLInteger val)
        {
            // A null reference converts to 0, while a NotSet instance throws.
            if (null == val)
                return 0;

            if (null == val.m_value)
                throw new LapiException("Error.LLValueNotSet");
            else
                return val.IsLong ? (int)(long)val.m_value : (int)val.m_value;
        }

        /// <summary>
        /// Implicit cast from LLInteger to Int64.
        /// </summary>
        public static implicit operator long (LLInteger val)
        {
            if (null == val)
                return 0L;

            if (null == val.m_value)
                throw new LapiException("Error.LLValueNotSet");
            else
                return val.SafeLongValue;
        }

        #endregion ReaderWriter

        #region ReaderWriter Helpers
        protected override bool CheckCharacter(char character)
        {
            return IsNumberCharacter(character) ||
                IsSignCharacter(character);
        }

        /// <summary>
        /// Integers carry no type prefix on the wire; the first digit or sign starts the value.
        /// </summary>
        protected override void DeserializeHeader(PeekableBinaryReader streamReader)
        {
            // No type char in front of an "integer value".
        }

        protected override void SetValue(string value)
        {
            // NumberStyles.None lets through only digits, so hex, exponents and separators are
            // rejected.
            long buffer = ConvertStringToNumber<long>(
                value,
                typeof(LLInteger),
                NumberStyles.None /* no hex or exponent allowed, only digits */);

            // Narrowing to int when possible keeps small values int-typed, which Value and
            // GetHashCode rely on.
            if (buffer <= int.MaxValue && buffer >= int.MinValue)
                m_value = (int)buffer;
            else
                m_value = buffer;
        }
        #endregion

        /// <summary>
        /// Compares through SafeLongValue so an int 5 and a long 5 count as equal.
        /// </summary>
        public override bool Equals(object other)
        {
            if (null != other)
            {
                var rhs = other as LLInteger;
                if (null != rhs &&
                    null != rhs.m_value &&
                    null != m_value &&
                    rhs.SafeLongValue == SafeLongValue)
                    return true;
            }
            return base.Equals(other);
        }

        /// <summary>
        /// Equal values must hash alike whether stored as int or long, so small longs use the int
        /// hash, e.g. 7L and 7 both give 7.
        /// </summary>
        public override int GetHashCode()
        {
            // Some LLInteger values may be Int32 and some may be Int64.  This affects their
            // hash codes.  If the value is 'small enough', we will try to use the
            // hash code of the Int32 version...

            if (null != m_value)
            {
                if (m_value is int)
                    return (int)m_value;
                var rhsLong = m_value as long?;
                // Negative longs below int.MinValue also pass this test and are truncated; only
                // values above int.MaxValue fall through to the base hash.
                if (rhsLong.HasValue && rhsLong.Value <= Int32.MaxValue)
                    return (int)rhsLong.Value;
            }
            // Otherwise, go with the base implementation
            return base.GetHashCode();
        }
    }
}
