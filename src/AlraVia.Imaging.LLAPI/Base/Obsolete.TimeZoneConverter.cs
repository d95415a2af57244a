/*
 * Shifts DateTime values by a fixed target UTC offset, either into the target zone from a Utc or
 * Local value, or back out of it to Local or Utc, and applies these shifts in place to every
 * LLDate inside an LLValue tree. The public Time methods and the LLValue methods all lead to four
 * private conversions. ConvertDates walks collections and dictionary values recursively and hands
 * each date to one of them through the ConvertDate delegate. The only state is the offset fixed at
 * construction, so the shallow copy made by Clone is a full copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace AlraVia.Imaging.LLAPI.Base
{
    /// <summary>
    /// Converts a date/time value to another time zone.
    /// </summary>
	[Obsolete( "Do not use it. Date/time value conversions are based on the Livelink time zone. This class will be removed." )]
	public class TimeZoneConverter : ICloneable
    {
        /// <summary>
        /// Constructs a new <see cref="TimeZoneConverter"/> instance.
        /// </summary>
        /// <param name="targetUtcOffset">The UTC offset of the target time zone.</param>
        public TimeZoneConverter( TimeSpan targetUtcOffset )
        {
            // The offset is a constant TimeSpan, so daylight saving changes in the target zone are
            // never reflected.
            m_targetUtcOffset = targetUtcOffset;
        }

        /// <summary>
        /// Converts a <see cref="DateTime"/> value to the target time zone
        /// using its <see cref="DateTime.Kind"/> property to decide which value of the two
        /// <see cref="DateTime"/> values is to use as source time zone value.
        /// </summary>
        /// <param name="value">The <see cref="DateTime"/> value.</param>
        /// <returns><paramref name="value"/> converted to the target time zone.</returns>
        public DateTime TimeUsedKindToTarget( DateTime value )
        {
            return ConvertUsedKindToTarget( value );
        }

        /// <summary>
        /// Converts a <see cref="DateTime"/> value to the target time zone
        /// ignoring its <see cref="DateTime.Kind"/> property and forcing usage
        /// of the source time zone value of the two <see cref="DateTime"/> values.
        /// </summary>
        /// <param name="value">The <see cref="DateTime"/> value.</param>
        /// <returns><paramref name="value"/> converted to the target time zone.</returns>
        /// <exception cref="TimeZoneConversionException">The <see cref="DateTime.Kind"/> property of <paramref name="value"/> is <see cref="DateTimeKind.Unspecified"/>.</exception>
        public DateTime TimeUsedForcedKindToTarget( DateTime value )
        {
            return ConvertUsedForcedKindToTarget( value );
        }

        /// <summary>
        /// Converts a <see cref="DateTime"/> value from the target time zone to the local time zone.
		/// The time of the returned <see cref="DateTime"/> value has the <b>Local</b> <see cref="DateTime.Kind"/>.
        /// </summary>
        /// <param name="value">The <see cref="DateTime"/> value to convert.</param>
        /// <returns><paramref name="value"/> converted to local time.</returns>
        public DateTime TimeTargetToLocal( DateTime value )
        {
            return ConvertTargetToLocal( value );
        }

        /// <summary>
        /// Converts a <see cref="DateTime"/> value from the target time zone to the UTC time zone.
		/// The time of the returned <see cref="DateTime"/> value has the <b>Utc</b> <see cref="DateTime.Kind"/>.
        /// </summary>
        /// <param name="value">The <see cref="DateTime"/> value to convert.</param>
        /// <returns><paramref name="value"/> converted to universal time.</returns>
        public DateTime TimeTargetToUtc( DateTime value )
        {
            return ConvertTargetToUtc( value );
        }

        /// <summary>
        /// Converts <see cref="LLDate"/> values in an <see cref="LLValue"/> object
        /// using <see cref="TimeUsedKindToTarget"/> for conversion.
        /// </summary>
        /// <param name="value">The <see cref="LLValue"/> object which dates shall be converted.</param>
        public void UsedKindToTarget( LLValue value )
        {
            ConvertDates( value, ConvertUsedKindToTarget );
        }


        /// <summary>
        /// Converts <see cref="LLDate"/> values in an <see cref="LLValue"/> object
        /// using <see cref="TimeUsedForcedKindToTarget"/> for conversion.
        /// </summary>
        /// <param name="value">The <see cref="LLValue"/> object which dates shall be converted.</param>
        public void UsedForcedKindToTarget( LLValue value )
        {
            ConvertDates( value, ConvertUsedForcedKindToTarget );
        }

        /// <summary>
        /// Converts <see cref="LLDate"/> values in an <see cref="LLValue"/> object
        /// using <see cref="TimeTargetToLocal"/> for conversion.
        /// </summary>
        /// <param name="value">The <see cref="LLValue"/> object which dates shall be converted.</param>
        public void TargetToLocal( LLValue value )
        {
            ConvertDates( value, ConvertTargetToLocal );
        }

        /// <summary>
        /// Converts <see cref="LLDate"/> values in an <see cref="LLValue"/> object
        /// using <see cref="TimeTargetToUtc"/> for conversion.
        /// </summary>
        /// <param name="value">The <see cref="LLValue"/> object which dates shall be converted.</param>
        public void TargetToUtc( LLValue value )
        {
            ConvertDates( value, ConvertTargetToUtc );
        }

        /// <summary>
        /// Creates a new <see cref="TimeZoneConverter"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="TimeZoneConverter"/> that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        internal TimeSpan TargetUtcOffset
        {
            get { return m_targetUtcOffset; }
        }

        private static void ConvertDates( LLValue value, ConvertDate converter )
        {
            // Null or unset values are skipped, which also ends the recursion at empty leaves.
            if ( LLValue.IsNullOrNotSet( value ) )
                return;

            LLDate dateValue = value as LLDate;
            if ( dateValue != null )
            {
                // The LLDate is modified in place; nothing is returned to the caller.
                dateValue.Value = converter( dateValue.Value );
                return;
            }

            ICollection<LLValue> collection = value as ICollection<LLValue>;
            if ( collection != null )
            {
                // Collection elements are converted one by one, at any nesting depth.
                foreach ( LLValue childValue in collection )
                {
                    ConvertDates( childValue, converter );
                }
                return;
            }

            IDictionary<LLValue, LLValue> table = value as IDictionary<LLValue, LLValue>;
            if ( table != null )
            {
                // Only the dictionary's values are visited; its keys are never converted.
                foreach ( LLValue key in table.Values )
                {
                    ConvertDates( key, converter );
                }
            }
        }

        private DateTime ConvertUsedKindToTarget( DateTime date )
        {
            TimeSpan offset;
            // With a target offset of +02:00, a Utc 12:00 becomes 14:00, and a Local 12:00 on a
            // machine at +01:00 on that date gets +02:00 - 01:00 = +1 h and becomes 13:00.
            switch ( date.Kind )
            {
                case DateTimeKind.Utc:
                    offset = m_targetUtcOffset;
                    break;
                case DateTimeKind.Local:
                    offset = m_targetUtcOffset - TimeZone.CurrentTimeZone.GetUtcOffset( date );
                    break;
                default:
                    // An Unspecified value is returned as is, with no shift and its kind
                    // unchanged.
                    return date;
            }
            // The result is marked Unspecified, since DateTime has no kind for an arbitrary fixed
            // offset.
            return DateTime.SpecifyKind( date.Add( offset ), DateTimeKind.Unspecified );
        }

        private DateTime ConvertUsedForcedKindToTarget( DateTime date )
        {
            TimeSpan offset;
            switch ( date.Kind )
            {
                case DateTimeKind.Utc:
                    offset = m_targetUtcOffset;
                    break;
                case DateTimeKind.Local:
                    offset = m_targetUtcOffset - TimeZone.CurrentTimeZone.GetUtcOffset( date );
                    break;
                default:
                    // Unlike ConvertUsedKindToTarget, this conversion rejects an Unspecified value
                    // instead of passing it through.
                    throw new TimeZoneConversionException( "Error.DateTimeKindMissing", date );
            }
            return DateTime.SpecifyKind( date.Add( offset ), DateTimeKind.Unspecified );
        }

        private DateTime ConvertTargetToLocal( DateTime date )
        {
            // The local offset is taken for the incoming target-zone value, not for the resulting
            // local time; with a target of +02:00 and a local zone of +01:00, 14:00 becomes 13:00
            // Local.
            TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset( date ) - m_targetUtcOffset;
            return DateTime.SpecifyKind( date.Add( offset ), DateTimeKind.Local );
        }

        private DateTime ConvertTargetToUtc( DateTime date )
        {
            // The input kind is ignored: with a target of +02:00, 14:00 becomes 12:00 Utc.
            return DateTime.SpecifyKind( date.Subtract( m_targetUtcOffset ), DateTimeKind.Utc );
        }

        /// <summary>
        /// Signature shared by the four private conversions, so that ConvertDates can apply any of
        /// them.
        /// </summary>
        private delegate DateTime ConvertDate( DateTime date );

        private readonly TimeSpan m_targetUtcOffset;
    }
}
