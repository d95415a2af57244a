/*
 * Converts values between typed objects and the text stored in literal XML elements, using the
 * model's DataType as the link. One group of static methods maps a DataType to a .NET type name
 * and a format string, and another maps names and formats back to a DataType. objectFromString
 * parses value text into an object chosen by a class name, or by the format when no class name is
 * given. stringForObject writes objects back in the text forms that parsing expects. objectFromDOM
 * reads the datatype, format and value attributes of a node, while domForObject and xmlForObject
 * write a literal element from an object; no state is shared between calls.
 */
using System;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    /// <summary>
    /// Holds no fields, so the static members can be called in any order and from any caller
    /// without setup.
    /// </summary>
    public class DataTypeUtil
    {
        /// <summary>
        /// Maps each DataType to the full name of the .NET type that holds its values, and gives
        /// null for any other value. DATE and TIMESTAMP both give System.DateTime, so passing the
        /// result back through dataTypeForClassName turns a DATE into TIMESTAMP.
        /// </summary>
        public static String classNameForDataType(DataType dataType) 
        {
            String className = null;

            if (dataType.Equals(DataType.STRING))
            {
                className = "System.String";
            }
            else if (dataType.Equals(DataType.BOOLEAN))
            {
                className = "System.Boolean";
            }
            else if (dataType.Equals(DataType.INTEGER))
            {
                className = "System.Int64";
            }
            else if (dataType.Equals(DataType.FIXED_POINT))
            {
                className = "System.Decimal";
            }
            else if (dataType.Equals(DataType.DATE))
            {
                className = "System.DateTime";
            }
            else if (dataType.Equals(DataType.TIME))
            {
                className = "System.TimeSpan";
            }
            else if (dataType.Equals(DataType.TIMESTAMP))
            {
                className = "System.DateTime";
            }
            else if (dataType.Equals(DataType.BINARY))
            {
                className = "System.Object";
            }
            
            return className;
        }

        /// <summary>
        /// Gives the format written next to a value of the given DataType, or null for a type that
        /// matches no branch. Every non-null result here is mapped back to the same DataType by
        /// dataTypeForFormat.
        /// </summary>
        public static String formatForDataType(DataType dataType) 
        {
            String format = null;

            if (dataType.Equals(DataType.STRING))
            {
                // An empty format is treated as no format by domForObject and xmlForObject, so
                // strings are written without a format attribute.
                format = "";
            }
            else if (dataType.Equals(DataType.BOOLEAN))
            {
                format = "#;0";
            }
            else if (dataType.Equals(DataType.INTEGER))
            {
                format = "#0";
            }
            else if (dataType.Equals(DataType.FIXED_POINT))
            {
                format = "#0.##";
            }
            else if (dataType.Equals(DataType.DATE))
            {
                format = "yyyy.MM.dd";
            }
            else if (dataType.Equals(DataType.TIME)) 
            {
                format = "HH:mm:ss";
            }
            else if (dataType.Equals(DataType.TIMESTAMP))
            {
                format = "yyyy.MM.dd HH:mm:ss Z";
            }
            else if (dataType.Equals(DataType.BINARY))
            {
                format = "LONG_STRING";
            }
            return format;
        }

        /// <summary>
        /// Reverses formatForDataType when objectFromString gets no class name. It also accepts the
        /// 'z' and 'zzz' time-zone variants for TIME and TIMESTAMP. The format must not be null,
        /// and any unknown text, including the empty format, falls back to STRING.
        /// </summary>
        private static DataType dataTypeForFormat(String format)
        {
            DataType dataType = DataType.STRING;
            if (format.Equals("#;0"))
            {
                dataType = DataType.BOOLEAN;
            }
            else if (format.Equals("#0"))
            {
                dataType = DataType.INTEGER;
            }
            else if (format.Equals("#0.##"))
            {
                dataType = DataType.FIXED_POINT;
            }
            else if (format.Equals("yyyy.MM.dd"))
            {
                dataType = DataType.DATE;
            }
            else if (format.Equals("HH:mm:ss"))
            {
                dataType = DataType.TIME;
            }
            else if (format.Equals("HH:mm:ss z"))
            {
                dataType = DataType.TIME;
            }
            else if (format.Equals("yyyy.MM.dd HH:mm:ss Z"))
            {
                dataType = DataType.TIMESTAMP;
            }
            else if (format.Equals("yyyy.MM.dd HH:mm:ss z"))
            {
                dataType = DataType.TIMESTAMP;
            }
            else if (format.Equals("yyyy.MM.dd HH:mm:ss zzz"))
            {
                dataType = DataType.TIMESTAMP;
            }
            else if (format.Equals("LONG_STRING"))
            {
                dataType = DataType.BINARY;
            }
            else
            {
                dataType = DataType.STRING;
            }

            return dataType;
        }

        /// <summary>
        /// Matches only the suffix of the name, so any namespace is accepted: "System.Int32" gives
        /// INTEGER and "System.Double" gives FIXED_POINT. Several .NET types fold into one
        /// DataType, which means the reverse mapping in classNameForDataType does not restore them.
        /// </summary>
        public static DataType dataTypeForClassName(String className) 
        {
            DataType dataType;
            if (className.EndsWith(".String"))
            {
                dataType = DataType.STRING;
            }
            else if (className.EndsWith(".Boolean"))
            {
                dataType = DataType.BOOLEAN;
            }
            else if (className.EndsWith(".Int64"))
            {
                dataType = DataType.INTEGER;
            }
            else if (className.EndsWith(".Int32"))
            {
                dataType = DataType.INTEGER;
            }
            else if (className.EndsWith(".Int16"))
            {
                dataType = DataType.INTEGER;
            }
            else if (className.EndsWith(".Double"))
            {
                dataType = DataType.FIXED_POINT;
            }
            else if (className.EndsWith(".Decimal"))
            {
                dataType = DataType.FIXED_POINT;
            }
            else if (className.EndsWith(".BigDecimal"))
            {
                dataType = DataType.FIXED_POINT;
            }
            else if (className.EndsWith(".DateTime"))
            {
                dataType = DataType.TIMESTAMP;
            }
            else if (className.EndsWith(".Date"))
            {
                dataType = DataType.DATE;
            }
            else if (className.EndsWith(".ModelDate"))
            {
                dataType = DataType.DATE;
            }
            else if (className.EndsWith(".TimeSpan"))
            {
                dataType = DataType.TIME;
            }
            else if (className.EndsWith(".Object"))
            {
                dataType = DataType.BINARY;
            }
            else
            {
                // Any unmatched name ends here, and domForObject and xmlForObject let this
                // exception reach their callers. The message carries the name that failed.
                throw new NotImplementedException("DataTypeUtil.dataTypeForClassName(className) for className=" + className);
            }

            return dataType;
        }

        /// <summary>
        /// Each branch accepts either a type-name suffix or the DataType's own name, and a null
        /// className is replaced by the name of the DataType derived from formatString. Any
        /// exception from the branches is caught at the end and thrown again as a SystemException.
        /// </summary>
        public static Object objectFromString(String objectString, String className, String formatString) 
        {
            if (className == null) 
            {
                DataType type = dataTypeForFormat(formatString);
                // The data type's own name selects the branch below; the C# class name of a date
                // and a timestamp is the same, System.DateTime.
                className = type.ToString();
            }

            Object obj = null;
            try
            {
                // This test comes before any type test, so the marker "java.null" or a null string
                // gives a null object whatever the class name is.
                if (objectString == null || "java.null".Equals(objectString))
                {
                    obj = null;
                }
                else if (className.EndsWith(".String") || className.Equals(DataType.STRING.ToString()))
                {
                    DataType.STRING.ToString();
                    obj = new String(objectString.ToCharArray());
                }
                else if (className.EndsWith(".Boolean") || className.Equals(DataType.BOOLEAN.ToString()))
                {
                    DataType.BOOLEAN.ToString();
                    // Any casing of "true" gives true, and every other text, such as "1" or "yes",
                    // gives false instead of an error.
                    obj = objectString.ToUpper().Equals("TRUE");
                }
                else if (className.EndsWith(".Long") || className.Equals(DataType.INTEGER.ToString()))
                {
                    DataType.INTEGER.ToString();
                    // Text outside the Int64 range throws OverflowException, which the outer catch
                    // wraps.
                    obj = Int64.Parse(objectString);
                }
                else if (className.EndsWith(".BigDecimal") || className.Equals(DataType.FIXED_POINT.ToString()))
                {
                    DataType.FIXED_POINT.ToString();
                    // A fresh NumberFormatInfo with "." as the decimal separator makes "12.5"
                    // parse as 12.5 whatever the machine's culture is.
                    NumberFormatInfo info = new NumberFormatInfo();
                    info.NumberDecimalSeparator = ".";
                    obj = Decimal.Parse(objectString, info);
                }
                else if (className.EndsWith(".Time") || className.Equals(DataType.TIME.ToString())) 
                {
                    DataType.TIME.ToString();
                    DateTimeFormatInfo format = new DateTimeFormatInfo();
                    
                    // A fresh DateTimeFormatInfo with fixed separators keeps time parsing
                    // independent of the machine's culture.
                    format.DateSeparator = ".";
                    format.TimeSeparator = ":";

                    //test if the date contains of a timezone, e.g. 23:59:59 CEST or 23:59:59+02:00
                    int tco = objectString.Trim().LastIndexOfAny(" \t".ToCharArray());
                    // Whitespace inside the trimmed text marks a trailing zone, as in "23:59:59
                    // +02:00". The zone pattern is then tried first, and a failure is swallowed so
                    // that TimeSpan.Parse gets the text next.
                    if (tco >= 0)
                    {
                        try
                        {
                            // ParseExact adjusts a value that carries an offset to local time, so
                            // TimeOfDay is the local clock time, not the time as written.
                            obj = DateTime.ParseExact(objectString, "HH:mm:ss z", format).TimeOfDay;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (obj == null)
                    {
                        // Reached when there is no zone or the zone pattern failed; plain text
                        // such as "23:59:59" parses here, and anything unreadable throws.
                        obj = TimeSpan.Parse(objectString);
                    }
                }
                else if (className.EndsWith(".Timestamp") || className.Equals(DataType.TIMESTAMP.ToString()))
                {
                    DataType.TIMESTAMP.ToString();
                    DateTimeFormatInfo format = new DateTimeFormatInfo();

                    format.DateSeparator = ".";
                    format.TimeSeparator = ":";
                    // This default is used when no format is passed, and it expects a numeric
                    // offset with a colon, such as "+02:00".
                    String bestFormatString = "yyyy.MM.dd HH:mm:ss zzz";
                    String processedObjectString = objectString.Trim();
                    //handle timestamps: the default format (for storing to *.idml file) does not support timezones like "GMT-03:30"
                    //however old idml files contain timestamps like "2013.07.15 14:32:44 GMT-03:30"
                    //while the case "2013.07.15 14:32:44 -03:30" must work as well. see #924
                    //this action amends the given format string to what is actually found (whether 'z' or 'zzz') (#924 part 3)
                    if (formatString != null)
                    {
                        bestFormatString = formatString.Trim();
                        if (bestFormatString.EndsWith("z") || bestFormatString.EndsWith("Z"))
                        {
                            // Every trailing 'z' or 'Z' is replaced by "zzz", so the "yyyy.MM.dd
                            // HH:mm:ss Z" from formatForDataType becomes "yyyy.MM.dd HH:mm:ss
                            // zzz".
                            bestFormatString = bestFormatString.TrimEnd(new char[] { 'z', 'Z' }); bestFormatString += "zzz";
                        }
                    }

                    // The offset in the input is rewritten only when the pattern ends in a zone,
                    // because "zzz" accepts only the "+hh:mm" form.
                    if (bestFormatString.EndsWith("z"))
                    {
                        // Zone names are removed and repeated spaces collapsed, so "2013.07.15
                        // 14:32:44 GMT-03:30" becomes "2013.07.15 14:32:44 -03:30".
                        processedObjectString = processedObjectString.Replace("GMT", "");
                        processedObjectString = processedObjectString.Replace("UTC", "");
                        while (processedObjectString.IndexOf("  ") >= 0)
                            processedObjectString = processedObjectString.Replace("  ", " ");
                        //example: "2013.04.09 18:15:55 -05:30"
                        int posSign = processedObjectString.LastIndexOfAny("+-".ToCharArray()); //finds '-'
                        int posTimeSep = processedObjectString.LastIndexOf(format.TimeSeparator);
                        // The offset needs a colon only when its sign stands after the last ':'.
                        // In "... 18:15:55 -05:30" the last ':' lies inside the offset, so the
                        // text is left as it is. With no sign at all, posSign is -1 and the text
                        // is also left unchanged.
                        if (posTimeSep < posSign)
                        {
                            //if necessary, add minutes: 
                            if (posSign == processedObjectString.Length - 2)//GMT-5
                            {
                                String h = "0" + processedObjectString.Substring(processedObjectString.Length - 1, 1);
                                String m = "00";
                                processedObjectString = processedObjectString.Substring(0, processedObjectString.Length - 1) + h + format.TimeSeparator + m;
                            }
                            else if (posSign == processedObjectString.Length - 3)//GMT-30
                            {
                                String h = processedObjectString.Substring(processedObjectString.Length - 2, 2);
                                String m = "00";
                                processedObjectString = processedObjectString.Substring(0, processedObjectString.Length - 2) + h + format.TimeSeparator + m;
                            }
                            else if (posSign == processedObjectString.Length - 4)//GMT-300
                            {
                                String h = "0" + processedObjectString.Substring(processedObjectString.Length - 3, 1);
                                String m = processedObjectString.Substring(processedObjectString.Length - 2, 2);
                                processedObjectString = processedObjectString.Substring(0, processedObjectString.Length - 3) + h + format.TimeSeparator + m;
                            }
                            else if (posSign == processedObjectString.Length - 5)//GMT-3000
                            {
                                String h = processedObjectString.Substring(processedObjectString.Length - 4, 2);
                                String m = processedObjectString.Substring(processedObjectString.Length - 2, 2);
                                processedObjectString = processedObjectString.Substring(0, processedObjectString.Length - 4) + h + format.TimeSeparator + m;
                            }

                        }
                    }

                    try
                    {
                        // A failed exact parse is swallowed so that the looser parse below can
                        // try.
                        obj = DateTime.ParseExact(processedObjectString, bestFormatString, format);
                    }
                    catch (Exception)
                    {
                    }
                    if (obj == null)
                    {
                        // The fallback reads the original text, not the trimmed and rewritten one.
                        // An error here reaches the outer catch.
                        obj = DateTime.Parse(objectString, format);
                    }

                }
                else if (className.EndsWith(".Date") || className.Equals(DataType.DATE.ToString()))
                {
                    DateTimeFormatInfo format = new DateTimeFormatInfo();

                    //schemas need to ignore the time: chopping off the milliseconds not enough
                    format.DateSeparator = ".";
                    format.TimeSeparator = ":";
                    // Only an exact date such as "2013.07.15" is accepted, and any time part makes
                    // ParseExact throw.
                    DateTime t = DateTime.ParseExact(objectString, "yyyy.MM.dd", format);
                    DataType.DATE.ToString(); //to cope with .net optimizer
                    // The tick count, measured from the fixed offset, is cut to whole milliseconds
                    // (10000 ticks each) before the offset is added back. For example, a
                    // difference of 123456789 ticks becomes 12345 * 10000 = 123450000.
                    obj = new AlraVia.Cafe.Model.ModelDate(new DateTime((t.Ticks - 621355968000000000L) / 10000 * 10000 + 621355968000000000L));
                }
                else if (className.EndsWith(".NSData") || className.Equals(DataType.BINARY.ToString()))
                {
                    DataType.BINARY.ToString(); //to cope with .net optimizer
                    // Binary values stay as the raw text, and no decoding happens here.
                    obj = objectString;
                }
                else
                {
                    // Only a class name of the known data types is resolved, and only among the
                    // runtime's own types; dataTypeForClassName throws for any other.
                    dataTypeForClassName(className);
                    // The name is looked up only in the core library that defines Object.
                    Type type = typeof(Object).Assembly.GetType(className);

                    ConstructorInfo constructorInfo = type.GetConstructor(new Type[]{typeof(String)});

                    // When the type has no constructor that takes one string, the result stays
                    // null instead of causing an error.
                    if( constructorInfo != null ) 
                    {
                        obj = constructorInfo.Invoke(new Object[] {objectString});
                    }
                }
            } 
            catch(Exception e) 
            {
                // The inner exception is joined into the message as text and is not set as
                // InnerException.
                throw new System.SystemException(
                  "Problems to parse " + className + " from " + objectString + ": " + e);
            }

            return obj;
        }

        /// <summary>
        /// Writes values in the text forms that objectFromString reads back. Null gives null, and
        /// types not listed below are converted with the invariant culture.
        /// </summary>
        public static String stringForObject(Object obj) 
        {
            String str = null;
            if (obj is String) 
            {
                str = (String)obj;
            }
            else if (obj is AlraVia.Cafe.Model.ModelDate)
            {
                AlraVia.Cafe.Model.ModelDate date = obj as AlraVia.Cafe.Model.ModelDate;
                DateTimeFormatInfo format = new DateTimeFormatInfo();
                format.DateSeparator = ".";
                format.TimeSeparator = ":";
                // Dates use the same "yyyy.MM.dd" pattern that the DATE branch of objectFromString
                // parses.
                str = AlraVia.Base.Types.Convert.ToString(date, format, "yyyy.MM.dd");
            }
            else if (obj is DateTime)
            {
                DateTimeFormatInfo format = new DateTimeFormatInfo();
                format.DateSeparator = ".";
                format.TimeSeparator = ":";
                String a = ((DateTime)obj).ToString("yyyy.MM.dd HH:mm:ss zzz", format);
                String b = ((DateTime)obj).ToString("yyyy.MM.dd HH:mm:ss", format);
                // The offset loses its colon, so a timestamp is written as "2013.07.15 14:32:44
                // -0330". The four-digit branch of objectFromString turns this back into "-03:30"
                // when it parses.
                String c = ((DateTime)obj).ToString("zzz", format).Replace(format.TimeSeparator, "");
                str = b + " " + c;
            }
            else if (obj is TimeSpan)
            {
                DateTimeFormatInfo format = new DateTimeFormatInfo();
                format.DateSeparator = ".";
                format.TimeSeparator = ":";
                str = AlraVia.Base.Types.Convert.ToString((TimeSpan)obj, format, "HH:mm:ss");
            }
            else if (obj is decimal) 
            {
                NumberFormatInfo info = new NumberFormatInfo();
                info.NumberDecimalSeparator = ".";
                // The "." separator matches the FIXED_POINT parse, so 12.5m is written as "12.5".
                str = ((decimal)obj).ToString(info);
            } 
            else if (obj is bool)
            {
                CultureInfo culture = new CultureInfo("en-US");
                // "True" and "False" are lowered to "true" and "false", which the case-insensitive
                // Boolean parse reads back.
                str = ((bool)obj).ToString().ToLower();
            }
            else if (obj != null)
            {
                // For example, an Int64 of 1234 is written as "1234", with no group separators.
                str = System.Convert.ToString(obj, CultureInfo.InvariantCulture);
            }
            else 
            {
                str = null;
            }

            return str;
        }

        /// <summary>
        /// The value attribute must exist. When a datatype or format attribute is present,
        /// objectFromString parses the value, with datatype used as the class name; otherwise the
        /// raw text comes back as a string.
        /// </summary>
        public static Object objectFromDOM(XmlNode node)
        {
            Object obj = null;

            XmlNode datatype = node.Attributes.GetNamedItem("datatype");
            XmlNode format = node.Attributes.GetNamedItem("format");
            XmlNode value = node.Attributes.GetNamedItem("value");
            String str = value.Value;

            String dataTypeName = null;
            String formatName = null;

            if (datatype != null)
                dataTypeName = datatype.Value;
            if (format != null)
                formatName = format.Value;

            // domForObject writes the DataType name into datatype, and objectFromString matches
            // that name through its DataType-name tests.
            if (dataTypeName != null || formatName != null)
            {
                obj = objectFromString(str, dataTypeName, formatName);
            }
            else
            {
                obj = str;
            }

            return obj;
        }

        /// <summary>
        /// Builds a literal element with datatype, an optional format and value attributes. The
        /// object must be non-null and of a type that dataTypeForClassName knows, or that call
        /// throws. For example, a DateTime gets datatype TIMESTAMP, format "yyyy.MM.dd HH:mm:ss Z"
        /// and a value ending in an offset like "-0330".
        /// </summary>
        public static XmlElement domForObject(Object obj, XmlDocument document)
        {
            XmlElement element = document.CreateElement("literal");

            DataType dataType = dataTypeForClassName(obj.GetType().FullName);

            element.SetAttribute("datatype", dataType.ToString());

            String format = formatForDataType(dataType);

            // Strings get no format attribute, so reading them back relies on the datatype
            // attribute alone.
            if (format != null && !"".Equals(format))
            {
                element.SetAttribute("format", format);
            }

            element.SetAttribute("value", stringForObject(obj));

            return element;
        }

        /// <summary>
        /// Appends a self-closing literal element as text and returns the buffer so calls can
        /// chain, creating a buffer when none is given. No datatype attribute is written, so
        /// objectFromDOM reads this output through the format alone, and a string with no format
        /// comes back as raw text.
        /// </summary>
        public static StringBuilder xmlForObject(Object obj, StringBuilder buffer) 
        {
            if (buffer == null) 
            {
                buffer = new StringBuilder();
            }

            buffer.Append("<literal value=\"");
            // The value sits in a quoted attribute, so characters such as quotes and ampersands
            // are escaped before appending.
            buffer.Append(System.Security.SecurityElement.Escape(stringForObject(obj)));
            buffer.Append("\"");

            // The value is appended before the type is checked, so if dataTypeForClassName throws,
            // the buffer already holds the opening part of the element.
            DataType type = dataTypeForClassName(obj.GetType().FullName);

            String format = formatForDataType(type);
            if (format != null && !"".Equals(format)) 
            {
                buffer.Append(" format=\"");
                buffer.Append(format);
                buffer.Append("\"");
            }

            buffer.Append("/>");

            return buffer;
        }
    }
}
