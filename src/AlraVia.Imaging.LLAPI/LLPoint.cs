using System;
using System.IO;
using System.Text;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// A point travels as (x,y) with 16-bit integer coordinates.
    /// </summary>
    [Serializable]
    public class LLPoint : LLValue
	{
        #region Construction
        public LLPoint()
            : base(new Point())
        {
        }

        public LLPoint(Point value)
            : base(value)
        {
        }

        /// <summary>
        /// The flag is ignored; this constructor only exists to build the null-holding NotSet
        /// instance.
        /// </summary>
        private LLPoint(bool dummy)
            : base(null)
        {
        }
        #endregion CLASS Construction

        #region LLPoint
		/// <summary>
		/// Implicit cast from LLPoint to Point.
		/// </summary>
		/// <param name="val">The LLPoint for the cast.</param>
		public static implicit operator Point (LLPoint val)
		{
			if (null == val)
				return new Point();

			if (null == val.m_value)
				throw new LapiException("Error.LLValueNotSet");
			else
				return (Point)val.m_value;
		}

		/// <summary>
		/// The actual value.
		/// </summary>
		public Point Value
		{
			get
			{
                if (null == m_value)
                    throw new LapiException("Error.LLValueNotSet");
				return (Point) m_value;
			}
			set
			{
				m_value = value;
			}
		}
		#endregion

		#region NotSet
		static private LLPoint m_notSet = null;
		/// <summary>
		/// Value to denote that this attribute/LLValue has not been initialized.
		/// </summary>
		static public LLPoint NotSet
		{
			get
			{
				return m_notSet ?? (m_notSet = new LLPoint(false));
			}
		}
		#endregion NotSet

        private const char SEPARATOR_CHAR = ',';
        private const char END_CHAR = ')';
        public const char TYPE_CHAR = '(';

		#region ReaderWriter
		/// <summary>
		/// Serialize this value onto the supplied writer.
		/// </summary>
		/// <param name="writer">The destination.</param>
        /// <param name="serializationParameters">Specifies, e.g., how to handle date/time serialization.</param>
        protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			// The wire form depends on Point.ToString producing the parenthesised "(x,y)" text
			// that Deserialize reads back.
			writer.Write(((Point)m_value).ToString());
		}

        public override void Deserialize(PeekableBinaryReader streamReader,
            DeserializationParameters deserializationParameters)
		{
			// Skips the opening '(' without checking it.
			streamReader.ReadChar(); // Assumption: Our char is the Lapi type char...
			StringBuilder sb = new StringBuilder();

			// Search for the closing separator char.
            short? x = null;
			char c;
			while ((c = streamReader.ReadChar()) != END_CHAR)
			{
                if (c == PeekableBinaryReader.NONE_CHAR)
                {
                    throw new LapiDeserializationException("", 
                        "Error.DeserializingPartialLLValueFailed", typeof(LLPoint).Name, 
                        x == null ? sb.ToString() : x.Value.ToString() + SEPARATOR_CHAR + sb);
                }

				if (c == SEPARATOR_CHAR)
                {
                    // A second comma means more than two coordinates and is rejected.
                    if (x != null)
                    {
                        throw new LapiDeserializationException("", 
                            "Error.DeserializingPartialLLValueFailed", typeof(LLPoint).Name, 
                            x.Value.ToString() + SEPARATOR_CHAR + sb);
                    }

					// Convert.ToInt16 throws on empty text or values outside -32768..32767, so
					// "(,5)" or "(40000,1)" fail with a format or overflow error.
					x = Convert.ToInt16(sb.ToString());
					sb = new StringBuilder();
				}
				else
				{
					sb.Append(c);
				}
			}

            // Input with no comma, like "(5)", has only one coordinate and is rejected.
            if (x == null)
                throw new LapiDeserializationException("", 
                    "Error.DeserializingPartialLLValueFailed", typeof(LLPoint).Name, sb);

			short y = Convert.ToInt16(sb.ToString());

			m_value = new Point(x.Value, y);
		}
		#endregion ReaderWriter
    }
}
