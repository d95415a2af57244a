/*
 * Converts DateTime values between the caller's time and the Content Server time zone, in one of
 * two modes fixed by the constructor. With a TimeZoneInfo it uses TimeZoneInfo.ConvertTime; with
 * the obsolete offset constructor it delegates to a TimeZoneConverter, and a null m_timeZone is
 * what selects that mode. InputTimeZoneConversion steers ToServerTimeZone,
 * OutputTimeZoneConversion steers FromServerTimeZone and UndoFromServerTimeZoneConversion, and a
 * None setting in either passes values through unchanged. LapiRequest hands an instance to its
 * serialization and deserialization parameters, so these two settings decide how every date is
 * sent and received.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace AlraVia.Imaging.LLAPI.Base
{
    /// <summary>
    /// Converts date/time values to and from the Content Server time zone.
    /// </summary>
    public class ServerTimeZoneConverter : ICloneable
    {
        /// <summary>
        /// Constructs a new <see cref="ServerTimeZoneConverter"/> instance.
        /// </summary>
		/// <param name="targetUtcOffset">The UTC offset of the Content Server instance.</param>
		/// <remarks>
		/// This constructor is obsolete. It always fails if one date/time value is set with a 
		/// time zone different from local or UTC.
		/// Use the <see cref="ServerTimeZoneConverter(TimeZoneInfo)"/> constructor instead.
		/// </remarks>
		[Obsolete( "Use the constructor with the time zone." )]
		public ServerTimeZoneConverter( TimeSpan targetUtcOffset )
        {
			// This path leaves m_timeZone null, which makes every public conversion use the
			// TimeZoneConverter.
			m_timeZoneConverter = new TimeZoneConverter( targetUtcOffset );
        }

		/// <summary>
		/// Constructs a new <see cref="ServerTimeZoneConverter"/> instance.
		/// </summary>
		/// <param name="timeZone">The time zone of the Content Server instance.</param>
		public ServerTimeZoneConverter( TimeZoneInfo timeZone )
		{
			if ( timeZone == null )
			{
				throw new ArgumentNullException( "timeZone" );
			}

			// This path leaves m_timeZoneConverter null.
			m_timeZone = timeZone;
			
		}

		/// <summary>
		/// Lazily created backing instance for DummyConverter.
		/// </summary>
		private static ServerTimeZoneConverter m_dummyTimeZoneConverter;
		private TimeZoneConverter m_timeZoneConverter;

		private readonly TimeZoneInfo m_timeZone;

		/// <summary>
		/// By default, input honours DateTime.Kind and output produces UTC.
		/// </summary>
		private InputTimeZoneConversion m_inputTimeZoneConversion = InputTimeZoneConversion.UseKind;

		private OutputTimeZoneConversion m_outputTimeZoneConversion = OutputTimeZoneConversion.Utc;

		/// <summary>
		/// Gets or sets the input time zone conversion.
		/// </summary>
		/// <value>
		/// A value that defines the input time zone conversion of a <see cref="ServerTimeZoneConverter"/> instance.
		/// The default value is <see cref="AlraVia.Imaging.LLAPI.Base.InputTimeZoneConversion.UseKind"/>.
		/// </value>
		public InputTimeZoneConversion InputTimeZoneConversion
		{
			get { return m_inputTimeZoneConversion; }
			set { m_inputTimeZoneConversion = value; }
		}

		/// <summary>
		/// Gets or sets the output time zone conversion.
		/// </summary>
		/// <value>
		/// A value that defines the output time zone conversion of a <see cref="ServerTimeZoneConverter"/> instance.
		/// The default value is <see cref="AlraVia.Imaging.LLAPI.Base.OutputTimeZoneConversion.Utc"/>.
		/// </value>
		public OutputTimeZoneConversion OutputTimeZoneConversion
		{
			get { return m_outputTimeZoneConversion; }
			set { m_outputTimeZoneConversion = value; }
		}

        /// <summary>
        /// Converts a <see cref="DateTime"/> value to the Content Server time zone.
        /// </summary>
        /// <param name="value">The <see cref="DateTime"/> value.</param>
        /// <returns><paramref name="value"/> expressed in the Content Server time zone.</returns>
		/// <remarks>
		/// This method uses the <see cref="DateTime.Kind"/> property of the <paramref name="value"/> and the 
		/// <see cref="InputTimeZoneConversion"/> property. The latter must not have the value 
		/// <see cref="AlraVia.Imaging.LLAPI.Base.InputTimeZoneConversion.None"/> when calling this method.
		/// </remarks>
        /// <exception cref="TimeZoneConversionException">The <see cref="DateTime.Kind"/> property of <paramref name="value"/> is <see cref="DateTimeKind.Unspecified"/>.</exception>
		public DateTime ToServerTimeZone( DateTime value )
		{
			// The mode is tested again in every public method, because exactly one of m_timeZone
			// and m_timeZoneConverter is set.
			if ( m_timeZone == null )
			{
				return ToServerTimeZoneByTimeZoneConverter( value );
			}

			return ToServerTimeZoneByTimeZoneInfo( value );
		}

		private DateTime ToServerTimeZoneByTimeZoneInfo( DateTime value )
		{
			switch ( m_inputTimeZoneConversion )
			{
				case InputTimeZoneConversion.UseKind:
					// UseKind requires a value marked Local or Utc; UseForcedKind instead passes
					// Unspecified values to ConvertTime, which treats them as local time.
					if ( value.Kind == DateTimeKind.Unspecified )
						throw new TimeZoneConversionException(
							"Error.DateTimeKindMissing",
							value );
					// ConvertTime takes the value's kind as its source zone, so a Utc 12:00
					// converted to a server zone at +02:00 gives 14:00.
					return TimeZoneInfo.ConvertTime( value, m_timeZone );
				case InputTimeZoneConversion.UseForcedKind:
					return TimeZoneInfo.ConvertTime( value, m_timeZone );
				default:
					// Any other setting, such as None, leaves the value untouched.
					return value;
			}
		}

		private DateTime ToServerTimeZoneByTimeZoneConverter( DateTime value )
		{
			switch ( m_inputTimeZoneConversion )
			{
				case InputTimeZoneConversion.UseKind:
					return m_timeZoneConverter.TimeUsedKindToTarget( value );
				case InputTimeZoneConversion.UseForcedKind:
					return m_timeZoneConverter.TimeUsedForcedKindToTarget( value );
				default:
					return value;
			}
		}

        /// <summary>
        /// Converts a <see cref="DateTime"/> value from the Content Server time zone.
        /// </summary>
        /// <param name="value"><see cref="DateTime"/> expressed in the Content Server time zone.</param>
        /// <returns><paramref name="value"/> without time zone conversion.</returns>
        /// <remarks>
		/// The <see cref="DateTime.Kind"/> property of the converted <see cref="DateTime"/> value
		/// is set according to the <see cref="OutputTimeZoneConversion"/> property.
        /// </remarks>
        public DateTime FromServerTimeZone( DateTime value )
        {
			if ( m_timeZone == null )
			{
				return FromServerTimeZoneByTimeZoneConverter( value );
			}

			return FromServerTimeZoneByTimeZoneInfo( value );
        }

		private DateTime FromServerTimeZoneByTimeZoneInfo( DateTime value )
		{
			switch ( m_outputTimeZoneConversion )
			{
				case OutputTimeZoneConversion.Local:
					// The value is read as server-zone time, so 14:00 from a server at +02:00
					// becomes 12:00 with Utc output, and the matching local time with Local
					// output.
					return TimeZoneInfo.ConvertTime( value, m_timeZone, TimeZoneInfo.Local );
				case OutputTimeZoneConversion.Utc:
					return TimeZoneInfo.ConvertTime( value, m_timeZone, TimeZoneInfo.Utc );
				default:
					return value;
			}
		}

		private DateTime FromServerTimeZoneByTimeZoneConverter( DateTime value )
		{
			switch ( m_outputTimeZoneConversion )
			{
				case OutputTimeZoneConversion.Local:
					return m_timeZoneConverter.TimeTargetToLocal( value );
				case OutputTimeZoneConversion.Utc:
					return m_timeZoneConverter.TimeTargetToUtc( value );
				default:
					return value;
			}
		}

        /// <summary>
        /// Converts a <see cref="DateTime"/> value to the Content Server time zone,
        /// after it had been converted from the Content Server time zone earlier.
        /// </summary>
        /// <param name="value"><see cref="DateTime"/> expressed in the Content Server time zone.</param>
        /// <returns><paramref name="value"/> without time zone conversion.</returns>
		/// <remarks>
		/// This method uses the <see cref="DateTime.Kind"/> property of the <paramref name="value"/> and the 
		/// <see cref="OutputTimeZoneConversion"/> property. The latter must not have the value 
		/// <see cref="AlraVia.Imaging.LLAPI.Base.OutputTimeZoneConversion.None"/> when calling this method.
		/// </remarks>
        /// <exception cref="TimeZoneConversionException">The <see cref="DateTime.Kind"/> property of <paramref name="value"/> is <see cref="DateTimeKind.Unspecified"/>.</exception>
        public DateTime UndoFromServerTimeZoneConversion( DateTime value )
        {
			if ( m_timeZone == null )
			{
				return UndoFromServerTimeZoneConversionByTimeZoneConverter( value );
			}

			return UndoFromServerTimeZoneConversionByTimeZoneInfo( value );
        }

		private DateTime UndoFromServerTimeZoneConversionByTimeZoneInfo( DateTime value )
		{
			switch ( m_outputTimeZoneConversion )
			{
				case OutputTimeZoneConversion.Local:
				case OutputTimeZoneConversion.Utc:
					// An undo expects a value that FromServerTimeZone produced, which is Local or
					// Utc, so an Unspecified value is rejected before it is converted back to
					// server time.
					if ( value.Kind == DateTimeKind.Unspecified )
						throw new TimeZoneConversionException(
							"Error.DateTimeKindMissing",
							value );
					return TimeZoneInfo.ConvertTime( value, m_timeZone );
				default:
					return value;
			}
		}

		private DateTime UndoFromServerTimeZoneConversionByTimeZoneConverter( DateTime value )
		{
			switch ( m_outputTimeZoneConversion )
			{
				case OutputTimeZoneConversion.Local:
				case OutputTimeZoneConversion.Utc:
					// The forced variant is used so that an Unspecified value throws here too, as
					// in the TimeZoneInfo path.
					return m_timeZoneConverter.TimeUsedForcedKindToTarget( value );
				default:
					return value;
			}
		}

        /// <summary>
        /// Creates a new <see cref="ServerTimeZoneConverter"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="ServerTimeZoneConverter"/> that is a copy of this instance.</returns>
		public virtual object Clone()
		{
			// MemberwiseClone shares the TimeZoneInfo and copies both settings; the
			// TimeZoneConverter is cloned separately so the copy has its own instance.
			ServerTimeZoneConverter clone = (ServerTimeZoneConverter) this.MemberwiseClone();

			if ( m_timeZoneConverter != null )
			{
				clone.m_timeZoneConverter = (TimeZoneConverter) m_timeZoneConverter.Clone();
			}

			return clone;
		}

	    public static ServerTimeZoneConverter DummyConverter
	    {
		    get
		    {
			    if ( m_dummyTimeZoneConverter == null )
			    {
				    // Created on first access and then reused; with both settings None its
				    // conversions return values unchanged, so TimeZoneInfo.Local is never
				    // consulted while they stay None.
				    m_dummyTimeZoneConverter = new ServerTimeZoneConverter(TimeZoneInfo.Local);
					m_dummyTimeZoneConverter.InputTimeZoneConversion = InputTimeZoneConversion.None;
					m_dummyTimeZoneConverter.OutputTimeZoneConversion = OutputTimeZoneConversion.None;
			    }

			    return m_dummyTimeZoneConverter;
		    }
	    }
    }
}
