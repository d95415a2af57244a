using System;
using System.Globalization;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using System.Reflection;
using AlraVia.Base.Types;
using AlraVia.Cafe.Model.Impl;
using System.Xml;
using AlraVia.Customization.Model.Req;
using System.Text;
using System.Security;

namespace AlraVia.adc.ido.util {
	/// <summary>
	/// This class maps between Java data types used in the Services layer
	/// and C# data types used in the UI layer.
	/// 
	/// In particular, the class provides methods for translating from a
	/// Java type to a C# type.
	/// These translations are made when .Net UI code invokes a Java-implemented Service call.
	/// Arguments given to the Service call or 
	/// results returned from the Service call must be translated.
	/// 
	/// Translations may also be made within C# code.
	/// These translations are made when Java code doesn't handle each
	/// scenario equivalently.  In particular, this is the case of Dates,
	/// times and timestamps.
	/// </summary>
	public class DataTypeUtil {
		#region Java/C# data type translations
		/// <summary>
		/// Given a dataType, answer a C#-compatible class name based upon the
		/// Java/Services library's value.
		/// </summary>
		/// <param name="dataType"></param>
		/// <returns></returns>
		public static string classNameForDataType(DataType dataType) {
			string className = null;

			if (dataType.Equals(DataType.DTString)) {
				className = "System.String";
			}
			else if (dataType.Equals(DataType.DTBoolean)) {
				className = "System.Boolean";
			}
			else if (dataType.Equals(DataType.DTInteger)) {
				className = "System.Int64";
			}
			else if (dataType.Equals(DataType.DTDecimal)) {
				className = "System.Decimal";
			}
			else if (dataType.Equals(DataType.DTDate)) {
				className = "System.DateTime";
			}
			else if (dataType.Equals(DataType.DTTime)) {
				className = "System.TimeSpan";
			}
			else if (dataType.Equals(DataType.DTTimeStamp)) {
				className = "System.DateTime";
			}
			else if (dataType.Equals(DataType.DTNSData)) {
				className = "System.Object";
			}
			return className;
		}

		/// <summary>
		/// Given a data type, answer a format string appropriate for the value.
		/// </summary>
		/// <param name="dataType"></param>
		/// <returns></returns>
		public static string formatForDataType(DataType dataType) {
			string format = null;

			if (dataType.Equals(DataType.DTString)) {
				format = "";
			}
			else if (dataType.Equals(DataType.DTBoolean)) {
				format = "#;0";
			}
			else if (dataType.Equals(DataType.DTInteger)) {
				format = "#0";
			}
			else if (dataType.Equals(DataType.DTDecimal)) {
				format = "#0.##";
			}
			else if (dataType.Equals(DataType.DTDate)) {
				format = "yyyy.MM.dd";
			}
			else if (dataType.Equals(DataType.DTTime)) {
				format = "HH:mm:ss";
			}
			else if (dataType.Equals(DataType.DTTimeStamp)) {
				format = "yyyy.MM.dd HH:mm:ss Z";
			}
			else if (dataType.Equals(DataType.DTNSData)) {
				format = "LONG_STRING"; // a constant custom to our ido.core styles
			}
			return format;
		}

		private static DataType dataTypeForFormat(string format) {
			DataType dataType = default(DataType);

			if (format.Equals("#;0")) {
				dataType = DataType.DTBoolean;
			}
			else if (format.Equals("#0")) {
				dataType = DataType.DTInteger;
			}
			else if (format.Equals("#0.##")) {
				dataType = DataType.DTDecimal;
			}
			else if (format.Equals("yyyy.MM.dd")) {
				dataType = DataType.DTDate;
			}
			else if (format.Equals("HH:mm:ss")) {
				dataType = DataType.DTTime;
			}
			else if (format.Equals("HH:mm:ss z")) {
				dataType = DataType.DTTime;
			}
			else if (format.Equals("yyyy.MM.dd HH:mm:ss Z")) {
				dataType = DataType.DTTimeStamp;
			}
			else if (format.Equals("yyyy.MM.dd HH:mm:ss z")) {
				dataType = DataType.DTTimeStamp;
			}
			else if (format.Equals("yyyy.MM.dd HH:mm:ss zzz")) {
				dataType = DataType.DTTimeStamp;
			}
			else if (format.Equals("LONG_STRING")) {
				dataType = DataType.DTNSData;
			}
			else {
				dataType = DataType.DTString;
			}
			return dataType;
		}

		public static DataType dataTypeForClassName(string className) {
			DataType dataType;

			if (className.EndsWith(".String")) {
				dataType = DataType.DTString;
			}
			else if (className.EndsWith(".Boolean")) {
				dataType = DataType.DTBoolean;
			}
			else if (className.EndsWith(".Int64")) {
				dataType = DataType.DTInteger;
			}
			else if (className.EndsWith(".Int32")) {
				dataType = DataType.DTInteger;
			}
			else if (className.EndsWith(".Int16")) {
				dataType = DataType.DTInteger;
			}
			else if (className.EndsWith(".Double")) {
				dataType = DataType.DTDecimal;
			}
			else if (className.EndsWith(".Decimal")) {
				dataType = DataType.DTDecimal;
			}
			else if (className.EndsWith(".BigDecimal")) {
				dataType = DataType.DTDecimal;
			}
			else if (className.EndsWith(".DateTime")) {
				dataType = DataType.DTTimeStamp;
			}
			else if (className.EndsWith(".Date")) {
				dataType = DataType.DTDate;
			}
			else if (className.EndsWith(".ModelDate")) {
				dataType = DataType.DTDate;
			}
			else if (className.EndsWith(".TimeSpan")) {
				dataType = DataType.DTTime;
			}
			else if (className.EndsWith(".Object")) {
				dataType = DataType.DTNSData;
			}
			else {
				throw new System.NotImplementedException("DataTypeUtil.dataTypeForClassName(className) for className=" + className);
			}
			return dataType;
		}

		/// <summary>
		/// Given a string containing a Java object's string representation, and
		/// a class name, answer an object of that type with that string value.
		/// </summary>
		/// <param name="objectString"></param>
		/// <param name="className"></param>
		/// <returns></returns>
		public static object objectFromString(string objectString, string className, string formatString) {
			if (className == null) {
				DataType dataType = DataTypeUtil.dataTypeForFormat(formatString);
				// The data type's own name selects the branch below; the C# class name of a date
				// and a timestamp is the same, System.DateTime.
				className = dataType.ToString();
			}
			object obj = null;

			try {
				if (objectString == null || "java.null".Equals(objectString)) {
					obj = null;	
				}
				else if (className.EndsWith(".String") || className.Equals(DataType.DTString.ToString())) {
					String t1 = DataType.DTString.ToString();
					obj = new string(objectString.ToCharArray());
				}
				else if (className.EndsWith(".Boolean") || className.Equals(DataType.DTBoolean.ToString())) {
					String t1 = DataType.DTBoolean.ToString();
					obj = objectString.ToUpper().Equals("TRUE");
				}		
				else if (className.EndsWith(".Long") || className.Equals(DataType.DTInteger.ToString())) {
					String t1 = DataType.DTInteger.ToString();
					obj = (long) Int64.Parse(objectString);
				}
				else if (className.EndsWith(".BigDecimal") || className.Equals(DataType.DTDecimal.ToString())) {
					String t1 = DataType.DTDecimal.ToString();
					NumberFormatInfo format = new NumberFormatInfo();
					format.NumberDecimalSeparator = ".";
					obj = Decimal.Parse(objectString, format);
				}
				else if (className.EndsWith(".Time") || className.Equals(DataType.DTTime.ToString())) {
					String t1 = DataType.DTTime.ToString();
					DateTimeFormatInfo format = new DateTimeFormatInfo();
					format.DateSeparator = ".";
					format.TimeSeparator = ":";

					//  Parse this Time or TimeZ string into TimeZ in the local timezone
					int spaceIndex = objectString.Trim().LastIndexOfAny(" \t".ToCharArray());
					if (0 <= spaceIndex) {
						try {
							obj = DateTime.ParseExact(objectString, "HH:mm:ss z", format).TimeOfDay;
						} catch (Exception x) {
							//  Ignore exceptions
						}
					}
					// If that's not a valid timez string
					if (obj == null) {
						obj = System.TimeSpan.Parse(objectString);
					}
				}
				else if (className.EndsWith(".Timestamp") || className.Equals(DataType.DTTimeStamp.ToString())) {
					String t1 = DataType.DTTimeStamp.ToString();
					DateTimeFormatInfo format = new DateTimeFormatInfo();
					format.DateSeparator = ".";
					format.TimeSeparator = ":";
					string dateFormatString = "yyyy.MM.dd HH:mm:ss zzz";
					string dateString = objectString.Trim(); 
					if (formatString != null) {
						dateFormatString = formatString.Trim();
						if (dateFormatString.EndsWith("z") || dateFormatString.EndsWith("Z")) {
							dateFormatString = dateFormatString.TrimEnd('z','Z');
							dateFormatString += "zzz";
						}
					}

					if (dateFormatString.EndsWith("z")) {
						//  Strip off any 'GMT' or 'UTC' prefix of the offset
						dateString = dateString.Replace("GMT", "");
						dateString = dateString.Replace("UTC", "");		
						//  Removing the prefix may leave two spaces... simplify all multiple spaces to single
						while (0 <= dateString.IndexOf("  ")) {
							dateString = dateString.Replace("  ", " ");
						}
	
						//  Look for the offset sign after the last ':' of the time
						int offsetIndex = dateString.LastIndexOfAny("+-".ToCharArray());
						int idxOfTimeSeperator = dateString.LastIndexOf(format.TimeSeparator);
						if (idxOfTimeSeperator < offsetIndex) {
							if (offsetIndex == dateString.Length - 2) {
								//   ...TimeZ is just Hour offset, -H
								//  Normalize to             -HH:00
								string h = "0" + dateString.Substring(dateString.Length - 1, 1);
								string m = "00";								
								dateString = dateString.Substring(0, dateString.Length - 1) + h + format.TimeSeparator + m;
							} 
							else if (offsetIndex == dateString.Length - 3) {
								//   ...TimeZ is -HH
								//  Normalize to -HH:00
								string h = dateString.Substring(dateString.Length - 2, 2);
								string m = "00";								
								dateString = dateString.Substring(0, dateString.Length - 2) + h + format.TimeSeparator + m;
							} 
							else if (offsetIndex == dateString.Length - 4) {
								string h = "0" + dateString.Substring(dateString.Length - 3, 1);
								string m = dateString.Substring(dateString.Length - 2, 2);
								//   ...TimeZ is  -HMM
								//  Normalize to -HH:MM
								dateString = dateString.Substring(0, dateString.Length - 3) + h + format.TimeSeparator + m;
							} 
							else if (offsetIndex == dateString.Length - 5) {
								//   ...TimeZ is -HHMM
								//  Normalize to -HH:MM
								string h = dateString.Substring(dateString.Length - 4, 2);
								string m = dateString.Substring(dateString.Length - 2, 2);
								dateString = dateString.Substring(0, dateString.Length - 4) + h + format.TimeSeparator + m;
							}
						}
					}
					try {
						obj = DateTime.ParseExact(dateString, dateFormatString, format);
					} catch (Exception x) {
						// Suppress the exception, a lenient parse follows
					}
					//  Or if that was not a fully qualified DateTime in TimeZ, just parse the original string
					if (obj == null) {
						obj = DateTime.Parse(objectString, format);
					}
				}
				else if (className.EndsWith(".Date") || className.Equals(DataType.DTDate.ToString())) {
					DateTimeFormatInfo format = new DateTimeFormatInfo();
					format.DateSeparator = ".";
					format.TimeSeparator = ":";
					System.DateTime nativeDate = DateTime.ParseExact(objectString, "yyyy.MM.dd", format);

					// Mimic IX using ModelDate for easier access to UIDatePicker
					String t1 = DataType.DTDate.ToString();
					obj = new AlraVia.Cafe.Model.ModelDate(new DateTime(((nativeDate.Ticks - 621355968000000000L) / 10000L) * 10000L + 621355968000000000L));
				}
				else if (className.EndsWith(".NSData") || className.Equals(DataType.DTNSData.ToString())) {
					String t1 = DataType.DTNSData.ToString();
					obj = objectString;
				}
				else {
					// Only a class name of the known data types is resolved, and only among the
					// runtime's own types; dataTypeForClassName throws for any other.
					dataTypeForClassName(className);
					Type clazz = typeof(Object).Assembly.GetType(className);				
					ConstructorInfo c = clazz.GetConstructor(new Type[] {typeof(String)});
					if (c != null) {
						obj = c.Invoke(new Object[] { objectString});
					}
				}
			}
			catch (Exception x) {
				throw new SystemException("Problems to parse " + className + " from " + objectString + ": " + x);
			}

			return obj;
		}
		/// <summary>
		/// Given an object, answer a string representation.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static string stringForObject(Object obj) {
			string result = null;
			if (obj is string) {
				result = (string) obj;
			}
			else if (obj is ModelDate) {
				ModelDate md = obj as ModelDate;
				DateTimeFormatInfo format = new DateTimeFormatInfo();
				format.DateSeparator = ".";
				format.TimeSeparator = ":";
				result = AlraVia.Base.Types.Convert.ToString(md, format, "yyyy.MM.dd");
			}
			else if (obj is System.DateTime) {
				DateTimeFormatInfo format = new DateTimeFormatInfo();
				format.DateSeparator = ".";
				format.TimeSeparator = ":";
				string dateStr = ((System.DateTime) obj).ToString("yyyy.MM.dd HH:mm:ss zzz", format);
				String zNumeric = null;
				string justTimeStr = ((System.DateTime) obj).ToString("yyyy.MM.dd HH:mm:ss", format);
				// Offset without separator, e.g. -0800
				zNumeric = ((System.DateTime) obj).ToString("zzz", format).Replace(format.TimeSeparator, "");
				
				result = justTimeStr + " " + zNumeric;
			}
			else if (obj is System.TimeSpan) {
				DateTimeFormatInfo format = new DateTimeFormatInfo();
				format.DateSeparator = ".";
				format.TimeSeparator = ":";
					result = AlraVia.Base.Types.Convert.ToString((System.TimeSpan) obj, format, "HH:mm:ss"); 
			}
			else if (obj is decimal) {
				NumberFormatInfo format = new NumberFormatInfo();
				format.NumberDecimalSeparator = ".";
				result = ((decimal) obj).ToString(format);
			}
			else if (obj is bool) {
				CultureInfo format = new CultureInfo("en-US");
				result = ((bool) obj).ToString().ToLower();
			}
			else if (obj != null) {
				result = System.Convert.ToString(obj, CultureInfo.InvariantCulture);
			}
			else {
				result = null;
			}
			return result; 
		}
		#endregion 

		/// <summary>
		/// Given a DOM node, answer the object it represents.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public static Object objectFromDOM(XmlNode node) {
			object obj = null;

			XmlNode dataTypeAttrNode = node.Attributes.GetNamedItem("datatype");
			XmlNode formatAttrNode = node.Attributes.GetNamedItem("format");
			XmlNode valueAttrNode = node.Attributes.GetNamedItem("value");
	
			string objectString = valueAttrNode.Value;

			string className = null;
			string format = null;
			if (dataTypeAttrNode != null) {
				className = dataTypeAttrNode.Value;
			}
			if (formatAttrNode != null) {
				format = formatAttrNode.Value;
			}
			if (className != null || format != null) {
				obj = DataTypeUtil.objectFromString(objectString, className, format);
			}
			else {
				obj = objectString;
			}
			
			return obj;
		}

		public static XmlElement domForObject(Object obj, XmlDocument document) {
			XmlElement node = document.CreateElement("literal");
	
			String className = obj.GetType().FullName;
			DataType dt = dataTypeForClassName(className);
			node.SetAttribute("datatype", dt.ToString());
	
			string format  = DataTypeUtil.formatForDataType(dt);
			if (format != null && !"".Equals(format)) {
				node.SetAttribute("format", format);
			}
	
			string objectString = stringForObject(obj);
			node.SetAttribute("value", objectString);
	
			return node;
		}

		public static StringBuilder xmlForObject(Object obj, StringBuilder buffer) {
			if (buffer == null) {
				buffer = new StringBuilder();
			}
			buffer.Append("<literal value=\"");
			buffer.Append(SecurityElement.Escape(DataTypeUtil.stringForObject(obj)));
			buffer.Append("\"");
			String className = obj.GetType().FullName;
			DataType dt = dataTypeForClassName(className);
			string format  = DataTypeUtil.formatForDataType(dt);
			if (format != null && !"".Equals(format)) {
				buffer.Append(" format=\"");
				buffer.Append(format);
				buffer.Append("\"");
			}
			buffer.Append("/>");
			return buffer;
		}
	}
}
