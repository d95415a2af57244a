namespace AlraVia.Imaging.LLAPI.Base
{
	using System;

	/// <summary>
	/// Provides functionality similar to that of the .NET Framework class <see cref="Convert"/>.
	/// In addition to the original functionalities this class also performs conversions of 
	/// date/time ranges that might be affected by different time zone effects, e.g. when 
	/// deserializing LL API responses.
	/// </summary>
    /// <seealso cref="Convert"/>
	public static class ServerConvert 
	{
		/// <summary>
		/// In addition to <see cref="Convert.ChangeType(object,Type)"/> this changes date/time values 
		/// automatically from server time zone to client local time zone if the target type is 
		/// <see cref="DateTime"/>. This might happen in the following context to deserialized LL API
		/// date/time values in Lines of a dataset.
		/// </summary>
		public static object ChangeType(object value, Type conversionType, ServerTimeZoneConverter timeZoneConverter)
		{
		    // Only DateTime targets get time zone handling; every other type goes straight to
		    // Convert.ChangeType.
		    if(conversionType == typeof(DateTime))
			    value = EnsureCorrectTimeZone(value, null, timeZoneConverter);

            return Convert.ChangeType(value, conversionType);
		}

		/// <summary>
		/// In addition to <see cref="Convert.ChangeType(object,Type,IFormatProvider)"/> this changes 
		/// date/time values automatically from server time zone to client local time zone if the target
		/// type is <see cref="DateTime"/>. This might happen in the following context to deserialized LL 
		/// API date/time values in Lines of a dataset.
		/// </summary>
		public static object ChangeType(object value, Type conversionType, IFormatProvider formatProvider, ServerTimeZoneConverter timeZoneConverter)
		{
		    if(conversionType == typeof(DateTime))
			    value = EnsureCorrectTimeZone(value, formatProvider, timeZoneConverter);

            return Convert.ChangeType(value, conversionType, formatProvider);
		}

		/// <summary>
		/// In addition to <see cref="Convert.ChangeType(object,TypeCode)"/> this changes date/time values 
		/// automatically from server time zone to client local time zone if the target type is 
		/// <see cref="DateTime"/>. This might happen in the following context to deserialized LL API
		/// date/time values in Lines of a dataset.
		/// </summary>
		public static object ChangeType(object value, TypeCode typeCode, ServerTimeZoneConverter timeZoneConverter)
		{
            if (typeCode == TypeCode.DateTime)
			    value = EnsureCorrectTimeZone(value, null, timeZoneConverter);
			
            return Convert.ChangeType(value, typeCode);
		}

		/// <summary>
		/// In addition to <see cref="Convert.ChangeType(object,TypeCode,IFormatProvider)"/> this changes 
		/// date/time values automatically from server time zone to client local time zone if the target
		/// type is <see cref="DateTime"/>. This might happen in the following context to deserialized LL 
		/// API date/time values in Lines of a dataset.
		/// </summary>
		public static object ChangeType(object value, TypeCode typeCode, IFormatProvider formatProvider, ServerTimeZoneConverter timeZoneConverter)
		{
            if (typeCode == TypeCode.DateTime)
			    value = EnsureCorrectTimeZone(value, formatProvider, timeZoneConverter);

            return Convert.ChangeType(value, typeCode, formatProvider);
		}

        /// <summary>
        /// A missing converter throws even when the value is not text, so DateTime conversions
        /// always need one.
        /// </summary>
        private static object EnsureCorrectTimeZone(object value, IFormatProvider formatProvider, ServerTimeZoneConverter timeZoneConverter)
        {
            if (null == timeZoneConverter)
                throw new ArgumentNullException("timeZoneConverter");
            
            // Try to determine the date by evaluating the string representation.
			var stringValue = value as string;
			// Non-string values such as a DateTime that has already been parsed are passed on
			// untouched, so they are never shifted a second time.
			if(null == stringValue)
				return value;

            // The text is parsed with the given format provider (the current culture when null)
            // and then treated as server time converted to local time.
            return timeZoneConverter.FromServerTimeZone(Convert.ToDateTime(value, formatProvider));
        }
	}
}
