/*
 * Converts an attribute value between its technical forms (Native, XmlQualifierTypeString and
 * DisplayString) according to the attribute's DataType. ToTechnicalDataType picks one private
 * converter per DataType, and each converter uses the same three-way pattern. A pair of different
 * non-native forms is bridged through the native value by calling itself twice. Equal forms return
 * the value unchanged. Otherwise only two steps are implemented: Native to XmlQualifierTypeString,
 * which formats with fixed separators, and DisplayString to Native, which parses with the current
 * culture. The class is static and keeps no state between calls.
 */
using System;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.DataTypes
{
    /// <summary>
    /// Represents a static library for changing the type of data that is stored in a IModelItemAttribute to one 
    /// appropriate for the type of the Attribute.
    /// </summary>
    public static class DataTypeConvert
    {
        /// <summary>
        /// Takes the value of the IModelItemAttribute and converts it to the same type as the Attribute.
        /// This is important only for the XmlQualifierTypeString sourceTechnicalDataType.
        /// </summary>
        public static object ToTechnicalDataType(object value, TechnicalDataType sourceTechnicalDataType, TechnicalDataType targetTechnicalDataType, DataType dataType)
        {
            // Json and String pass through unchanged; a DataType with no case here returns null.
            object returnValue = null;
            // Every typed converter gets null as its default, so a source/target pair a converter
            // does not handle comes back as null rather than as a fallback value.
            switch (dataType)
            {
                case DataType.Boolean:
                    // Example: "TRUE" from DisplayString to XmlQualifierTypeString is parsed to
                    // the native true and then formatted as "true".
                    returnValue = ToBooleanTechnicalDataType(value, sourceTechnicalDataType, targetTechnicalDataType);
                    break;
                // Date and DateTime use different native types: a ModelDate for Date, a
                // System.DateTime for DateTime and a TimeSpan for Time.
                case DataType.Date:
                    returnValue = ToDateTechnicalDataType(value, sourceTechnicalDataType, targetTechnicalDataType, null);
                    break;
                case DataType.DateTime:
                    returnValue = ToDateTimeTechnicalDataType(value, sourceTechnicalDataType, targetTechnicalDataType, null);
                    break;
                case DataType.Decimal:
                    // The native form of Decimal is a boxed decimal and that of Integer is a boxed
                    // int, which the casts and Parse calls in the converters rely on.
                    returnValue = ToDecimalTechnicalDataType(value, sourceTechnicalDataType, targetTechnicalDataType, null);
                    break;
                case DataType.Integer:
                    returnValue = ToIntegerTechnicalDataType(value, sourceTechnicalDataType, targetTechnicalDataType, null);
                    break;
                case DataType.Json:
                    returnValue = value;
                    break;
                case DataType.String:
                    returnValue = value;
                    break;
                case DataType.Time:
                    returnValue = ToTimeTechnicalDataType(value, sourceTechnicalDataType, targetTechnicalDataType, null);
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Converts booleans whose native form is a bool; unlike the other converters it takes no
        /// default value, so an unhandled pair returns null directly.
        /// </summary>
        private static object ToBooleanTechnicalDataType(object value, TechnicalDataType sourceTechnicalDataType, TechnicalDataType targetTechnicalDataType)
        {
            object returnValue = null;
            // Between two different non-native forms the conversion goes through the native value: first
            // parse, then format.
            if (sourceTechnicalDataType != TechnicalDataType.Native && targetTechnicalDataType != TechnicalDataType.Native && sourceTechnicalDataType != targetTechnicalDataType)
                {
                // The inner call always targets Native and so falls into the switch below; the
                // recursion never goes deeper than one level.
                object nativeValue = ToBooleanTechnicalDataType(value, sourceTechnicalDataType, TechnicalDataType.Native);
                // The "as string" means that a native-to-target result that is not a string
                // becomes null.
                returnValue = ToBooleanTechnicalDataType(nativeValue, TechnicalDataType.Native, targetTechnicalDataType) as string;
            }
            else if (sourceTechnicalDataType == targetTechnicalDataType)
            {
                // Native to Native lands here as well; the value is returned as given, with no
                // check of its runtime type.
                returnValue = value;
            }
            else
            {
                // Only Native to XmlQualifierTypeString and DisplayString to Native are handled;
                // any other pair returns null.
                switch (sourceTechnicalDataType)
                {
                    // XmlQualifierTypeString is never handled as a source, so from it to
                    // DisplayString the bridge yields a null native value and then null overall.
                    case TechnicalDataType.Native:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.XmlQualifierTypeString:
                                // A null native value stays null, because the guard skips
                                // formatting.
                                if (value != null)
                                {
                                    // Lowercased so that the qualifier form is "true"/"false"
                                    // rather than the "True"/"False" of bool.ToString().
                                    returnValue = value.ToString().ToLower();
                                }
                                break;
                        }
                        break;
                    case TechnicalDataType.DisplayString:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.Native:
                                // A null display string is left as null rather than parsed.
                                if (value != null)
                                {
                                    // bool.Parse ignores case and surrounding whitespace but
                                    // throws on anything other than true/false, for example "1".
                                    returnValue = bool.Parse(value as string);
                                }
                                break;
                        }
                        break;
                }
            }
            // Callers get null both for a null input and for a pair of forms with no case above.
            return returnValue;
        }

        /// <summary>
        /// Converts DateTime values; the qualifier form holds the date, the time and a numeric UTC
        /// offset, separated by single spaces.
        /// </summary>
        private static object ToDateTimeTechnicalDataType(object value, TechnicalDataType sourceTechnicalDataType, TechnicalDataType targetTechnicalDataType, object defaultValue)
        {
            object returnValue = null;
            // Same bridge as for booleans: for example DisplayString to XmlQualifierTypeString
            // parses with the current culture and then formats with the fixed pattern below.
            if (sourceTechnicalDataType != TechnicalDataType.Native && targetTechnicalDataType != TechnicalDataType.Native && sourceTechnicalDataType != targetTechnicalDataType)
            {
                object nativeValue = ToDateTimeTechnicalDataType(value, sourceTechnicalDataType, TechnicalDataType.Native, null);
                returnValue = ToDateTimeTechnicalDataType(nativeValue, TechnicalDataType.Native, targetTechnicalDataType, null) as string;
            }
            else if (sourceTechnicalDataType == targetTechnicalDataType)
            {
                returnValue = value;
            }
            else
            {
                switch (sourceTechnicalDataType)
                {
                    case TechnicalDataType.Native:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.XmlQualifierTypeString:
                                if (value != null)
                                {
                                    // Only TimeSeparator affects the output, through HH:mm:ss and
                                    // the Replace below; the dots in the date pattern are literal
                                    // characters in a custom format string.
                                    System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = new System.Globalization.DateTimeFormatInfo();
                                    dateTimeFormatInfo.DateSeparator = ".";
                                    dateTimeFormatInfo.TimeSeparator = ":";
                                    // A fresh DateTimeFormatInfo is culture-invariant, so the
                                    // output does not depend on the current culture; for example 5
                                    // Mar 2021 14:07:09 gives "2021.03.05 14:07:09".
                                    string dateTime = ((DateTime)value).ToString("yyyy.MM.dd HH:mm:ss", dateTimeFormatInfo);
                                    // The colon is taken out of the offset, so +01:00 becomes
                                    // "+0100". For a Utc or Unspecified DateTime, "zzz" uses the
                                    // local offset.
                                    string timezone = ((DateTime)value).ToString("zzz", dateTimeFormatInfo).Replace(dateTimeFormatInfo.TimeSeparator, "");
                                    // Combined example: a local 5 Mar 2021 14:07:09 in a +01:00
                                    // zone gives "2021.03.05 14:07:09 +0100".
                                    returnValue = dateTime + " " + timezone;
                                }
                                break;
                        }
                        break;
                    case TechnicalDataType.DisplayString:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.Native:
                                if (value != null)
                                {
                                    // Display strings are parsed with the current culture, so the
                                    // same text can give different dates on different machines.
                                    returnValue = DateTime.Parse(value as string);
                                }
                                break;
                        }
                        break;
                }
            }
            // Every call in this class passes null for defaultValue, so the ?? only matters to a
            // caller that supplies one.
            return returnValue ?? defaultValue;
        }

        /// <summary>
        /// Converts times of day whose native form is a TimeSpan; the qualifier form is HH:mm:ss in
        /// 24-hour notation.
        /// </summary>
        private static object ToTimeTechnicalDataType(object value, TechnicalDataType sourceTechnicalDataType, TechnicalDataType targetTechnicalDataType, object defaultValue)
        {
            object returnValue = null;
            if (sourceTechnicalDataType != TechnicalDataType.Native && targetTechnicalDataType != TechnicalDataType.Native && sourceTechnicalDataType != targetTechnicalDataType)
            {
                object nativeValue = ToTimeTechnicalDataType(value, sourceTechnicalDataType, TechnicalDataType.Native, null);
                returnValue = ToTimeTechnicalDataType(nativeValue, TechnicalDataType.Native, targetTechnicalDataType, null) as string;
            }
            else if (sourceTechnicalDataType == targetTechnicalDataType)
            {
                returnValue = value;
            }
            else
            {
                switch (sourceTechnicalDataType)
                {
                    case TechnicalDataType.Native:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.XmlQualifierTypeString:
                                if (value != null)
                                {
                                    // The native value must be a boxed TimeSpan; any other type
                                    // makes the cast throw InvalidCastException.
                                    TimeSpan timeSpan = (TimeSpan)value;
                                    System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = new System.Globalization.DateTimeFormatInfo();
                                    dateTimeFormatInfo.DateSeparator = ".";
                                    dateTimeFormatInfo.TimeSeparator = ":";
                                    // Only hours, minutes and seconds are kept; days and
                                    // milliseconds of the TimeSpan are dropped, so 1.02:03:04
                                    // becomes "02:03:04".
                                    DateTime dt = new DateTime(1, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                                    // Returning here skips the ?? below; the formatted string is
                                    // never null, so the default could not apply anyway.
                                    return dt.ToString("HH:mm:ss", dateTimeFormatInfo);
                                }
                                break;
                        }
                        break;
                    case TechnicalDataType.DisplayString:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.Native:
                                if (value != null)
                                {
									// Text with only a time, for example "14:05", is parsed onto
									// the current date, and TimeOfDay then gives 14:05:00.
									DateTime dt = DateTime.Parse(value as string);
                                    // Only the time of day is kept; a parsed date part is
                                    // discarded.
                                    returnValue = (dt).TimeOfDay;
                                }
                                break;
                        }
                        break;
                }
            }
            return returnValue ?? defaultValue;
        }

        /// <summary>
        /// Converts dates whose native form is a ModelDate wrapping a DateTime; the qualifier form
        /// holds the date only.
        /// </summary>
        private static object ToDateTechnicalDataType(object value, TechnicalDataType sourceTechnicalDataType, TechnicalDataType targetTechnicalDataType, object defaultValue)
        {
            object returnValue = null;
            if (sourceTechnicalDataType != TechnicalDataType.Native && targetTechnicalDataType != TechnicalDataType.Native && sourceTechnicalDataType != targetTechnicalDataType)
            {
                object nativeValue = ToDateTechnicalDataType(value, sourceTechnicalDataType, TechnicalDataType.Native, null);
                // As with the other types, only a string result survives the "as string" after the
                // bridge.
                returnValue = ToDateTechnicalDataType(nativeValue, TechnicalDataType.Native, targetTechnicalDataType, null) as string;
            }
            else if (sourceTechnicalDataType == targetTechnicalDataType)
            {
                returnValue = value;
            }
            else
            {
                switch (sourceTechnicalDataType)
                {
                    case TechnicalDataType.Native:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.XmlQualifierTypeString:
                                if (value != null)
                                {
                                    // A native value that is not a ModelDate becomes null here and
                                    // causes a NullReferenceException on the next line.
                                    ModelDate modelDate = value as ModelDate;
                                    System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = new System.Globalization.DateTimeFormatInfo();
                                    dateTimeFormatInfo.DateSeparator = ".";
                                    dateTimeFormatInfo.TimeSeparator = ":";
                                    // Only the date is written, as yyyy.MM.dd with dots, for
                                    // example "2021.03.05".
                                    returnValue = modelDate.DateTime.ToString("yyyy.MM.dd", dateTimeFormatInfo);
                                }
                                break;
                        }
                        break;
                    case TechnicalDataType.DisplayString:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.Native:
                                if (value != null)
                                {
									DateTime dt = DateTime.Parse(value as string);
                                    // The parsed DateTime, including any time part the text
                                    // contained, is handed to the ModelDate constructor.
                                    returnValue = new ModelDate(dt);
                                }
                                break;
                        }
                        break;
                }
            }
            return returnValue ?? defaultValue;
        }

        /// <summary>
        /// Converts decimals; the qualifier form uses a dot as the decimal separator whatever the
        /// current culture.
        /// </summary>
        private static object ToDecimalTechnicalDataType(object value, TechnicalDataType sourceTechnicalDataType, TechnicalDataType targetTechnicalDataType, object defaultValue)
        {
            object returnValue = null;
            if (sourceTechnicalDataType != TechnicalDataType.Native && targetTechnicalDataType != TechnicalDataType.Native && sourceTechnicalDataType != targetTechnicalDataType)
            {
                object nativeValue = ToDecimalTechnicalDataType(value, sourceTechnicalDataType, TechnicalDataType.Native, null);
                returnValue = ToDecimalTechnicalDataType(nativeValue, TechnicalDataType.Native, targetTechnicalDataType, null) as string;
            }
            else if (sourceTechnicalDataType == targetTechnicalDataType)
            {
                returnValue = value;
            }
            else
            {
                switch (sourceTechnicalDataType)
                {
                    case TechnicalDataType.Native:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.XmlQualifierTypeString:
                                if (value != null)
                                {
                                    // A dot is forced as the decimal separator so the qualifier
                                    // form does not depend on the culture; 1234.5m gives "1234.5"
                                    // with no grouping.
                                    System.Globalization.NumberFormatInfo numberFormatInfo = new System.Globalization.NumberFormatInfo();
                                    numberFormatInfo.NumberDecimalSeparator = ".";
                                    // Unboxing needs a boxed decimal; a boxed int or double here
                                    // throws InvalidCastException.
                                    decimal decimalValue = (decimal)value;
                                    // Trailing zeros kept in the decimal's scale are printed, so
                                    // 1.50m gives "1.50" and not "1.5".
                                    return decimalValue.ToString(numberFormatInfo);
                                }
                                break;
                        }
                        break;
                    case TechnicalDataType.DisplayString:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.Native:
                                // Parsing uses the current culture, so the same text can give a
                                // different value than the qualifier form produced by the branch
                                // above.
                                if (value != null)
                                {
                                    // The current culture is used for parsing, so "1,5" means 1.5
                                    // only where the comma is the decimal separator.
                                    returnValue = decimal.Parse(value as string);
                                }
                                break;
                        }
                        break;
                }
            }
            return returnValue ?? defaultValue;
        }

        /// <summary>
        /// Converts integers whose native form is a boxed int, following the same bridge, identity
        /// and two-step pattern as the other converters.
        /// </summary>
        private static object ToIntegerTechnicalDataType(object value, TechnicalDataType sourceTechnicalDataType, TechnicalDataType targetTechnicalDataType, object defaultValue)
        {
            object returnValue = null;
            if (sourceTechnicalDataType != TechnicalDataType.Native && targetTechnicalDataType != TechnicalDataType.Native && sourceTechnicalDataType != targetTechnicalDataType)
            {
                object nativeValue = ToIntegerTechnicalDataType(value, sourceTechnicalDataType, TechnicalDataType.Native, null);
                // Example: " 42 " from DisplayString to XmlQualifierTypeString is parsed to 42,
                // since int.Parse accepts surrounding whitespace, and then formatted as "42".
                returnValue = ToIntegerTechnicalDataType(nativeValue, TechnicalDataType.Native, targetTechnicalDataType, null) as string;
            }
            else if (sourceTechnicalDataType == targetTechnicalDataType)
            {
                returnValue = value;
            }
            else
            {
                switch (sourceTechnicalDataType)
                {
                    case TechnicalDataType.Native:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.XmlQualifierTypeString:
                                if (value != null)
                                {
                                    // int.ToString with the current culture; for ordinary integers
                                    // this gives plain digits with an optional minus sign.
                                    returnValue = value.ToString();
                                }
                                break;
                        }
                        break;
                    case TechnicalDataType.DisplayString:
                        switch (targetTechnicalDataType)
                        {
                            case TechnicalDataType.Native:
                                if (value != null)
                                {
                                    // Throws FormatException on non-numeric text and
                                    // OverflowException outside the Int32 range.
                                    returnValue = int.Parse(value as string);
                                }
                                break;
                        }
                        break;
                }
            }
            // Null input, an unhandled pair or a non-string bridge result all end here as the
            // given default, which is null for every call in this class.
            return returnValue ?? defaultValue;
        }
    }
}
