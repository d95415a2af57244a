using System;
using AlraVia.Imaging.LLAPI.Base;
using System.IO;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Datetime content value
	/// </summary>
	[Serializable]
	public class LLDate : LLValue
	{
		/// <summary>
		/// Specifies if only the date part of the value is used.
		/// </summary>
		public  bool DateOnly
		{
			get
			{
				return m_dateOnly;
			}
			set { m_dateOnly = value; }
		}

		/// <summary>
		/// A LLDate class instance that is flagged as not set.
		/// Useful when working with typed array values.
		/// </summary>
		public static LLDate NotSet
		{
			get
			{
				// Not-set singleton, created lazily without locking.
				return m_notSet ?? (m_notSet = new LLDate(null));
			}
		}

		/// <summary>
		/// DateTime value accessor.
		/// </summary>
		public DateTime Value
		{
			get
			{
				if (m_value == null)
					throw new LapiException("Error.LLValueNotSet");
				return (DateTime)m_value;
			}
			set { m_value = value; }
		}
		/// <summary>
		/// DateTime value accessor [operator]. Will return DateTime.MinValue if the instance is null,
		/// otherwise the value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static implicit operator DateTime(LLDate val)
		{
			if (val == null)
				return default (DateTime);
			if (val.m_value == null)
				throw new LapiException("Error.LLValueNotSet");
			return (DateTime)val.m_value;
		}
		/// <summary>
		/// Initializes a new LLDate instance.
		/// </summary>
		public LLDate():base(default(DateTime))
		{
		}

		/// <summary>
		/// Initializes a new LLDate instance using the specified value.
		/// </summary>
		/// <param name="value">DateTime value</param>
		public LLDate(DateTime value)
			: base(value)
		{
		}

		/// <summary>
		/// Initializes a new LLDate instance using the specified value.
		/// </summary>
		/// <param name="value">DateTime value</param>
		/// <param name="dateOnly">Specifies if only dates are sent and the time is discarded. This value gets sent to Property Server with serialization style <see cref="DateTimeSerializationStyle.DateOnlyWithZeroedTime"/></param>
		/// <remarks>This constructor is conveninent for Content Server Document System Metadata which only can contain date values without time</remarks>
		public LLDate(DateTime value, bool dateOnly)
			: base(value)
		{
			// Date-only values skip time-zone conversion on write and can use the date-only
			// styles.
			this.m_dateOnly=dateOnly;
		}

		private LLDate(Object value):base(value)
		{
		}


		protected override void SerializeValue(TextWriter writer, SerializationParameters serializationParameters)
		{
			// Date-only values are written as-is because shifting a zeroed time across zones could
			// change the day.
			var dt = DateOnly? (DateTime)m_value : serializationParameters.TimeZoneConverter.ToServerTimeZone((DateTime)m_value);

			if (serializationParameters.DateTimeSerialization == DateTimeSerializationStyle.RoundTripping)
			{
				// Round-tripping appends the kind (L, U or N) and D or T so Deserialize can
				// rebuild Kind and DateOnly; e.g. 2020-1-5 10:3:7.250 UTC not date-only is
				// "D/2020/1/5:10:3:7:250UT".
				String dtKindString = (dt.Kind == DateTimeKind.Local ? "L" : dt.Kind == DateTimeKind.Utc? "U" : "N");
				String dtKind = DateOnly ? "D" : "T";

                // Use format string litteral to avoid back and forth conversions string to int and int to string
                writer.Write($"D/{dt.Year}/{dt.Month}/{dt.Day}:{dt.Hour}:{dt.Minute}:{dt.Second}:{dt.Millisecond}{dtKindString}{dtKind}");
            }
			else if (DateOnly && ((serializationParameters.DateTimeSerialization == DateTimeSerializationStyle.DateOnlyJustDate) || (serializationParameters.DateTimeSerialization == DateTimeSerializationStyle.DateOnlyWithZeroedTime)))
			{
				// Use format string litteral to avoid back and forth conversions string to int and int to string
				if (serializationParameters.DateTimeSerialization == DateTimeSerializationStyle.DateOnlyWithZeroedTime)
					writer.Write($"D/{dt.Year}/{dt.Month}/{dt.Day}:0:0:0");
				else
					writer.Write($"D/{dt.Year}/{dt.Month}/{dt.Day}");
			}
			else
			{
                // Use format string litteral to avoid back and forth conversions string to int and int to string
                writer.Write($"D/{dt.Year}/{dt.Month}/{dt.Day}:{dt.Hour}:{dt.Minute}:{dt.Second}");
			}
		}

		public override void Deserialize(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{			
			// Skips the leading 'D' type character.
			streamReader.ReadChar();
			int year = ReadDatePart(streamReader,deserializationParameters);
			int month = ReadDatePart(streamReader, deserializationParameters);
			int day = ReadDatePart(streamReader, deserializationParameters);
			// The server may respond with a date only value. So we test further but not read more chars if more dateparts don't exist.
			if (streamReader.PeekChar()==':')
			{
				int hour = ReadDatePart(streamReader, deserializationParameters);
				int min = ReadDatePart(streamReader, deserializationParameters);
				int sec = ReadDatePart(streamReader, deserializationParameters);
				// .NET UTC or UTC server timestamp
				// If the next character is ':', then we have a UTC time stamp (not local server time stamp)
				if (streamReader.PeekChar() == ':') { 
					// A fourth colon part only appears in round-trip format, so kind and date-only
					// chars must follow.
					int ms = ReadDatePart(streamReader, deserializationParameters);
					switch (streamReader.ReadChar()) {
							case 'U':
								this.m_value = new DateTime(year, month, day, hour, min, sec, ms, DateTimeKind.Utc);
								break;
							case 'L':
								this.m_value = new DateTime(year, month, day, hour, min, sec, ms, DateTimeKind.Local);
								break;
							default:
								this.m_value = new DateTime(year, month, day, hour, min, sec, ms);
								break;
						}
					// The last char is D for date-only, anything else means a timed value.
					this.m_dateOnly = (streamReader.ReadChar() == 'D');
				}
				else {
						// Local server time stamp. This needs to be converted from the
						// server's local time to the client's local time.
						DateTime date = new DateTime(year, month, day, hour, min, sec);
						// Only the six-part server format is shifted; round-trip values keep their
						// written kind untouched.
						this.m_value = deserializationParameters.TimeZoneConverter.FromServerTimeZone(date);
				}
			}
			else
			{
				var d = new DateTime(year, month, day);
				// Date-only values keep midnight and the Unspecified kind from the constructor.
				m_value = DateTime.SpecifyKind(d.Date, d.Kind);
				m_dateOnly = true;
			}
		}

		private static int ReadDatePart(PeekableBinaryReader streamReader, DeserializationParameters deserializationParameters)
		{
			try
			{
				// Skips the separator ('/' or ':') before each numeric part.
				streamReader.ReadChar();
				LLInteger part = new LLInteger();
				part.Deserialize(streamReader, deserializationParameters);
				return part.Value;
			}
			catch (Exception e)
			{
				// Any parse failure in a part is wrapped so callers see a single date error type.
				throw new LapiDeserializationException(e, null, "Error.DeserializingLLDateFailed");
			}
		}

		/// <summary>
		/// Character identifying the LLDate structure
		/// </summary>
		public const char TYPE_CHAR = 'D';

		private bool m_dateOnly;

		private static LLDate m_notSet;
	}
}
