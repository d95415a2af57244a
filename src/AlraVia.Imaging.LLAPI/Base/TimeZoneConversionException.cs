using System;

namespace AlraVia.Imaging.LLAPI.Base
{
    /// <summary>
    /// The exception that is thrown when time zone conversion errors occur.
    /// </summary>
    public class TimeZoneConversionException : LapiException
    {
        /// <summary>
        /// Constructs a new <see cref="TimeZoneConversionException"/> instance.
        /// </summary>
        /// <param name="resourceKey">The key to the exception message in the implementing assembly's resources.</param>
        public TimeZoneConversionException( string resourceKey )
            : base( resourceKey )
        {
        }

        /// <summary>
        /// Constructs a new <see cref="TimeZoneConversionException"/> instance.
        /// </summary>
        /// <param name="innerException">The inner exception of this exception.</param>
        /// <param name="resourceKey">The key to the exception message in the implementing assembly's resources.</param>
        public TimeZoneConversionException( Exception innerException, string resourceKey )
            : base( innerException, resourceKey, null )
        {
        }

        /// <summary>
        /// Constructs a new <see cref="TimeZoneConversionException"/> instance.
        /// </summary>
        /// <param name="resourceKey">The key to the exception message in the implementing assembly's resources.</param>
        /// <param name="values">Substitution values.</param>
        public TimeZoneConversionException( string resourceKey, params object[] values )
            : base( resourceKey, values )
        {
        }

        /// <summary>
        /// Constructs a new <see cref="TimeZoneConversionException"/> instance.
        /// </summary>
        /// <param name="innerException">The inner exception of this exception.</param>
        /// <param name="resourceKey">The key to the exception message in the implementing assembly's resources.</param>
        /// <param name="values">Substitution values.</param>
        public TimeZoneConversionException( Exception innerException, string resourceKey, params object[] values )
            : base( innerException, resourceKey, values )
        {
        }
    }
}
