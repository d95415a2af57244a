/*
 * Converts among four views of one field type (the web service's DocuLinkDataType enum, the
 * model's DataType enum, a .NET Type, and the type name used in the service's XML) and turns field
 * values into text and back. A type name read from XML goes through GetDocuLinkDataType, and the
 * resulting enum picks the formatting in ConvertToString and the parsing in ConvertToObject. Those
 * two methods use the same text layouts and share the two static invariant format objects, so text
 * written by one can be read by the other. DateTime values are written in UTC and read back as
 * local time. In every mapping method except ConvertDataTypeToDocuLinkDataType, an input with no
 * matching case falls back to the String type, and none of these methods throws for that.
 */
using System;
using System.Globalization;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// This class converts DocuLink data types to model classes
    /// </summary>
    public class DocuLinkDataTypeUtil
    {
        /// <summary>
        /// Invariant formats keep written and parsed text the same on every machine culture:
        /// numbers use a period as decimal separator, and the "/" and ":" in the date patterns stay
        /// literal slashes and colons.
        /// </summary>
        private static DateTimeFormatInfo dateTimeFormatInfo = DateTimeFormatInfo.InvariantInfo;
        private static NumberFormatInfo numberFormatInfo = NumberFormatInfo.InvariantInfo;

        //these constants are data type names in the XML code returned by the
        //web service
        private const string DataTypeXmlNameString = "string";
        /// <summary>
        /// Each name is used both for reading (GetDocuLinkDataType) and for writing
        /// (GetDocuLinkDataTypeXmlName), so editing one constant changes both directions together;
        /// matching against incoming names is case-sensitive.
        /// </summary>
        private const string DataTypeXmlNameBoolean = "boolean";
        private const string DataTypeXmlNameInteger = "integer";
        private const string DataTypeXmlNameDecimal = "decimal";
        private const string DataTypeXmlNameDate = "date";
        private const string DataTypeXmlNameTime = "time";
        private const string DataTypeXmlNameDateTime = "timestamp";

        /// <summary>
        /// This method converts DocuLinkDataType to DataType.
        /// </summary>
        /// <param name="docuLinkDataType">docuLinkDataType.</param>
        /// <returns>DataType.</returns>
        public static DataType ConvertDocuLinkDataTypeToDataType(
            DocuLinkDataType docuLinkDataType)
        {
            // The String start value is what any DocuLinkDataType value without a case below
            // returns, for example a number cast to the enum.
            DataType returnValue = DataType.String;
            switch(docuLinkDataType)
            {
                case DocuLinkDataType.String:
                    returnValue = DataType.String;
                    break;
                case DocuLinkDataType.Boolean:
                    returnValue = DataType.Boolean;
                    break;
                case DocuLinkDataType.Integer:
                    returnValue = DataType.Integer;
                    break;
                case DocuLinkDataType.Decimal:
                    returnValue = DataType.Decimal;
                    break;
                case DocuLinkDataType.Date:
                    returnValue = DataType.Date;
                    break;
                case DocuLinkDataType.Time:
                    returnValue = DataType.Time;
                    break;
                case DocuLinkDataType.DateTime:
                    returnValue = DataType.DateTime;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// This method converts DataType to DocuLinkDataType.
        /// </summary>
        /// <param name="dataType">DataType.</param>
        /// <returns>DocuLinkDataType.</returns>
        public static DocuLinkDataType ConvertDataTypeToDocuLinkDataType(
            DataType dataType)
        {
            // Any DataType without a case below keeps this String default.
            DocuLinkDataType returnValue = DocuLinkDataType.String;
            switch(dataType)
            {
                case DataType.String:
                    returnValue = DocuLinkDataType.String;
                    break;
                case DataType.Boolean:
                    returnValue = DocuLinkDataType.Boolean;
                    break;
                case DataType.Integer:
                    returnValue = DocuLinkDataType.Integer;
                    break;
                case DataType.Decimal:
                    returnValue = DocuLinkDataType.Decimal;
                    break;
                case DataType.Date:
                    returnValue = DocuLinkDataType.Date;
                    break;
                case DataType.Time:
                    returnValue = DocuLinkDataType.Time;
                    break;
                case DataType.DateTime:
                    returnValue = DocuLinkDataType.DateTime;
                    break;
                // OrdoWorks has no DocuLink counterpart and is sent as String, so converting back
                // with ConvertDocuLinkDataTypeToDataType gives DataType.String, not OrdoWorks.
                case DataType.OrdoWorks:
                    returnValue = DocuLinkDataType.String;
                    break;
            }

            return returnValue;
        }


        /// <summary>
        /// This method converts DocuLinkDataType to .NET type.
        /// </summary>
        /// <param name="docuLinkDataType">Type DocuLinkDataType to convert.</param>
        /// <returns>.NET Type that represents the type.</returns>
        public static Type ConvertDocuLinkDataTypeToType(
            DocuLinkDataType docuLinkDataType)
        {
            Type returnType = null;
            switch (docuLinkDataType)
            {
                case DocuLinkDataType.String:
                    returnType = typeof(String);
                    break;
                case DocuLinkDataType.Boolean:
                    returnType = typeof(Boolean);
                    break;
                case DocuLinkDataType.Integer:
                    // Int64 matches the Int64 cast in ConvertToString and the Int64 that
                    // ConvertToObject returns for Integer.
                    returnType = typeof(Int64);
                    break;
                case DocuLinkDataType.Decimal:
                    returnType = typeof(Decimal);
                    break;
                // Date, Time and DateTime all map to DateTime, so the returned Type alone cannot
                // tell these three kinds apart.
                case DocuLinkDataType.Date:
                    returnType = typeof(DateTime);
                    break;
                case DocuLinkDataType.Time:
                    returnType = typeof(DateTime);
                    break;
                case DocuLinkDataType.DateTime:
                    returnType = typeof(DateTime);
                    break;
                default:
                    returnType = typeof(String);
                    break;
            }

            return returnType;
        }


        /// <summary>
        /// This method converts an XML name of a DocuLink data type to DocuLinkDataType
        /// </summary>
        /// <param name="docuLinkDataTypeXmlName">The XML name of a DocuLink data type.</param>
        /// <returns>DocuLinkDataType represented by the XML name passed in.</returns>
        public static DocuLinkDataType GetDocuLinkDataType(
            string docuLinkDataTypeXmlName)
        {
            // A switch on a string compares exactly, so a null name or a name with other
            // capitalization, such as "Boolean", matches no case and stays String.
            DocuLinkDataType returnValue = DocuLinkDataType.String;
            switch (docuLinkDataTypeXmlName)
            {
                case DataTypeXmlNameString:
                    returnValue = DocuLinkDataType.String;
                    break;
                case DataTypeXmlNameBoolean:
                    returnValue = DocuLinkDataType.Boolean;
                    break;
                case DataTypeXmlNameInteger:
                    returnValue = DocuLinkDataType.Integer;
                    break;
                case DataTypeXmlNameDecimal:
                    returnValue = DocuLinkDataType.Decimal;
                    break;
                case DataTypeXmlNameDate:
                    returnValue = DocuLinkDataType.Date;
                    break;
                case DataTypeXmlNameTime:
                    returnValue = DocuLinkDataType.Time;
                    break;
                // The XML name "timestamp" is the one that means a combined date and time.
                case DataTypeXmlNameDateTime:
                    returnValue = DocuLinkDataType.DateTime;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// This method converts a DocuLink data type to an XML name.
        /// </summary>
        /// <param name="docuLinkDataType">DocuLinkDataType to convert to string.</param>
        /// <returns>String representation of the DocuLinkDataType.</returns>
        public static string GetDocuLinkDataTypeXmlName(
            DocuLinkDataType docuLinkDataType)
        {
            // An enum value without a case below is written as "string", which GetDocuLinkDataType
            // also reads as String.
            string returnValue = DataTypeXmlNameString;

            switch(docuLinkDataType)
            {
                case DocuLinkDataType.String:
                    returnValue = DataTypeXmlNameString;
                    break;
                case DocuLinkDataType.Boolean:
                    returnValue = DataTypeXmlNameBoolean;
                    break;
                case DocuLinkDataType.Integer:
                    returnValue = DataTypeXmlNameInteger;
                    break;
                case DocuLinkDataType.Decimal:
                    returnValue = DataTypeXmlNameDecimal;
                    break;
                case DocuLinkDataType.Date:
                    returnValue = DataTypeXmlNameDate;
                    break;
                case DocuLinkDataType.Time:
                    returnValue = DataTypeXmlNameTime;
                    break;
                case DocuLinkDataType.DateTime:
                    returnValue = DataTypeXmlNameDateTime;
                    break;
            }

            return returnValue;
        }


        /// <summary>
        /// This method converts an object to its string representation.
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="docuLinkDataType">Type of the object passed in</param>
        /// <returns>String that represents the object</returns>
        public static string ConvertToString(object value,
            DocuLinkDataType docuLinkDataType)
        {
            string returnValue = null;

            // A null value gives null for every type, without looking at the type.
            if (value != null)
            {
                switch (docuLinkDataType)
                {
                    // Unboxing needs the exact boxed type, so the value must be a boxed Int64; a
                    // boxed int throws InvalidCastException here, which is not caught. The Decimal
                    // and DateTime cases below have the same rule.
                    case DocuLinkDataType.Integer:
                        returnValue = (
                            (Int64)value).ToString(numberFormatInfo);
                        break;
                    case DocuLinkDataType.Decimal:
                        returnValue = (
                            (Decimal)value).ToString(numberFormatInfo);
                        break;
                    case DocuLinkDataType.Date:
                        // Only year, month and day are written, as four, two and two digits; any
                        // time of day is dropped.
                        returnValue = (
                            (DateTime)value).ToString("yyyy/MM/dd", dateTimeFormatInfo);
                        break;
                    case DocuLinkDataType.Time:
                        // HH is the 24-hour clock, so 9:05:07 PM is written as "21:05:07"; the
                        // date part is dropped.
                        returnValue = (
                            (DateTime)value).ToString("HH:mm:ss", dateTimeFormatInfo);
                        break;
                    case DocuLinkDataType.DateTime:
                        // A value whose Kind is Unspecified is treated as local time by
                        // ToUniversalTime; ConvertToObject undoes this step with ToLocalTime.
                        DateTime universalDateTime = ((DateTime)value).ToUniversalTime();
                        // In a DateTime pattern "000" is not a specifier, so it is copied as
                        // literal text and milliseconds are always written as zeros;
                        // ConvertToObject expects this colon-separated layout with its trailing
                        // part.
                        returnValue = universalDateTime.ToString("yyyy/MM/dd:HH:mm:ss:000", 
                            dateTimeFormatInfo);
                        break;
                    default:
                        // String and Boolean values come here; a Boolean gives "True" or "False",
                        // which Convert.ToBoolean reads back.
                        returnValue = value.ToString();
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Converts object from string to its value according to the DocuLinkDataType.
        /// </summary>
        /// <param name="value">value that needs to be converted</param>
        /// <param name="docuLinkDataType">The DocuLinkDataType to convert to</param>
        /// <returns>object that represents the DocuLink value</returns>
        public static object ConvertToObject(string value,
            DocuLinkDataType docuLinkDataType)
        {
            object returnValue = null;

            // A null text gives null for every type, which differs from the fallback values the
            // cases below produce when parsing fails.
            if (value != null)
            {
                switch(docuLinkDataType)
                {
                    // No parse failure reaches the caller in this switch. The date kinds give null
                    // for text that is not a date; the other cases fall back to a default value:
                    // false for Boolean, zero for numbers, and an empty string for String. A caller
                    // cannot tell such a fallback from a real value.
                    case DocuLinkDataType.Boolean:
                        try
                        {
                            // Convert.ToBoolean accepts only "True" or "False", in any case, with
                            // surrounding whitespace. Any other text, "1" included, ends up as
                            // false.
                            returnValue = Convert.ToBoolean(value);
                        }
                        catch
                        {
                            returnValue = false;
                            break;
                        }
                        break;
                    case DocuLinkDataType.Date:
                        try
                        {
                            // Text written as "yyyy/MM/dd" parses to midnight of that day.
                            returnValue = Convert.ToDateTime(value, dateTimeFormatInfo);
                        }
                        catch
                        {
                            returnValue = null;
                            break;
                        }
                        break;
                    case DocuLinkDataType.DateTime:
                        try
                        {
                            string newValue = value;
                            // Only text containing "/" is reshaped; other text goes to
                            // Convert.ToDateTime unchanged.
                            if (value.IndexOf("/") != -1)
                            {
                                // Worked on the layout ConvertToString writes:
                                // "yyyy/MM/dd:HH:mm:ss:000" has its first colon, the one after the
                                // day, turned into a space, giving "yyyy/MM/dd HH:mm:ss:000".
                                int pos = value.IndexOf(":");
                                if (pos > 0)
                                {
                                    newValue = value.Substring(0,pos) + " " + 
                                        value.Substring(pos+1,value.Length-pos-1);
                                }

                                // Everything from the last colon on is cut, so "yyyy/MM/dd
                                // HH:mm:ss:000" becomes "yyyy/MM/dd HH:mm:ss", a form
                                // Convert.ToDateTime can read. The search runs on newValue, so the
                                // colon already replaced by a space is not found again.
                                pos = newValue.LastIndexOf(":");
                                if (pos > 0)
                                {
                                    newValue = newValue.Substring(0,pos);
                                }
                            }

                            DateTime returnDateTime = Convert.ToDateTime(newValue,
                                dateTimeFormatInfo);
                            // Text without an offset parses with Kind Unspecified, and ToLocalTime
                            // treats such a value as UTC, which reverses the UTC conversion done
                            // when the text was written.
                            returnValue = returnDateTime.ToLocalTime();
                        }
                        catch
                        {
                            returnValue = null;
                            break;
                        }
                        break;
                    case DocuLinkDataType.Decimal:
                        try
                        {
                            // The invariant format reads a period as decimal separator, so "12.50"
                            // gives 12.50m.
                            returnValue = Convert.ToDecimal(value, numberFormatInfo);
                        }
                        catch
                        {
                            returnValue = 0m;
                            break;
                        }
                        break;
                    case DocuLinkDataType.Integer:
                        try
                        {
                            // Convert.ToInt64 reads only an optional sign and digits, with
                            // surrounding whitespace allowed, so "12.5", or a number outside the
                            // Int64 range, throws and ends up as 0L.
                            returnValue = Convert.ToInt64(value, numberFormatInfo);
                        }
                        catch
                        {
                            returnValue = 0L;
                            break;
                        }
                        break;
                    case DocuLinkDataType.String:
                        try
                        {
                            // For a string argument Convert.ToString gives the same text back.
                            returnValue = Convert.ToString(value);
                        }
                        catch
                        {
                            returnValue = "";
                            break;
                        }
                        break;
                    case DocuLinkDataType.Time:
                        try
                        {
                            // Time text such as "21:05:07" has no date, so the parsed DateTime
                            // gets the current date along with that time of day.
                            returnValue = Convert.ToDateTime(value, dateTimeFormatInfo);
                        }
                        catch
                        {
                            returnValue = null;
                            break;
                        }
                        break;
                    default:
                        // A DocuLinkDataType value without a case above returns the text
                        // unchanged, as a string.
                        returnValue = value;
                        break;
                }
            }

            return returnValue;
        }

    }
}
