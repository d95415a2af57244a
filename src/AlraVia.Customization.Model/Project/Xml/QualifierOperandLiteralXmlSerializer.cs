/*
 * Converts literal operands of a qualifier between XML literal elements and QualifierArgument
 * tokens. On Load, parseDOM reads the value, datatype and format attributes. When either type hint
 * is present, objectFromString turns the text into a typed value such as a long, decimal,
 * TimeSpan, DateTime, ModelDate or bool, and GetString renders that value as one token added to
 * the argument's Tokens. On Save, domForObject writes the data type name, the pattern from
 * formatForDataType and the first token converted by DataTypeConvert. dataTypeForFormat maps each
 * written format pattern back to its type.
 */
using System;
using AlraVia.Cafe.Model;
using System.Xml;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using System.Collections;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataTypes;

namespace AlraVia.Customization.Model.Project.Xml
{
	public class QualifierOperandLiteralXmlSerializer : AbstractModelObjectSerializer
	{
	    public override
		object Load(IModelItem item,
		            object parentItem,
		            object persistenceObject,
		            params object[] context)
		{
			AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument = item as AlraVia.Customization.Model.Project.WS.QualifierArgument;
			if ( null == qualifierArgument )
			{
				qualifierArgument = new AlraVia.Customization.Model.Project.WS.QualifierArgument();
			}

			// The argument type is set to Literal even when an existing item is passed in.
			qualifierArgument.ArgumentType = AlraVia.Customization.Model.Project.WS.QualifierArgumentType.Literal;

			XmlNode node = persistenceObject as XmlNode;

			parseDOM( node, qualifierArgument );

			return qualifierArgument;
		}

	    public override
		object Save(object modelItem,
					object parentPersistentObject)
		{
			XmlElement newXmlNode = domForObject(
							modelItem as AlraVia.Customization.Model.Project.WS.QualifierArgument,
							parentPersistentObject as XmlNode );

			return newXmlNode;
		}
	
		/// <summary>
		/// Compares exactly and with case. Any unknown pattern, including the empty one used for
		/// strings, gives DT_STRING, so "#0" gives DT_INTEGER but "#,0" gives DT_STRING. Several
		/// time and timestamp patterns share one type.
		/// </summary>
		private static DataType dataTypeForFormat( String format)
		{
			DataType outDataType = DataType.DT_NULL;
			if ( format.Equals( "#;0" ) )
			{
				outDataType = DataType.DT_BOOLEAN;
			}
			else if ( format.Equals( "#0" ) )
			{
				outDataType = DataType.DT_INTEGER;
			}
			else if ( format.Equals( "#0.##" ) )
			{
				outDataType = DataType.DT_FLOAT;
			}
			else if ( format.Equals( "yyyy.MM.dd" ) )
			{
				outDataType = DataType.DT_DATE;
			}
			else if ( format.Equals( "HH:mm:ss" ) )
			{
				outDataType = DataType.DT_TIME;
			}
			else if ( format.Equals( "HH:mm:ss z" ) )
			{
				outDataType = DataType.DT_TIME;
			}
			else if ( format.Equals( "yyyy.MM.dd HH:mm:ss Z" ) )
			{
				outDataType = DataType.DT_TIMESTAMP;
			}
			else if ( format.Equals( "yyyy.MM.dd HH:mm:ss z" ) )
			{
				outDataType = DataType.DT_TIMESTAMP;
			}
			else if ( format.Equals( "yyyy.MM.dd HH:mm:ss zzz" ) )
			{
				outDataType = DataType.DT_TIMESTAMP;
			}
			else if ( format.Equals( "LONG_STRING" ) )
			{
				outDataType = DataType.DT_DATA;
			}
			else
			{
				outDataType = DataType.DT_STRING;
			}
			return outDataType;
		}
	
	
		/// <summary>
		/// DT_DATE and DT_TIMESTAMP both give System.DateTime; a data type not listed gives null.
		/// </summary>
		public static String classNameForDataType(  DataType dataType )
		{
			String outClassName = null;
			if ( dataType.Equals( DataType.DT_STRING ) )
			{
				outClassName = "System.String";
			}
			else if ( dataType.Equals( DataType.DT_BOOLEAN ) )
			{
				outClassName = "System.Boolean";
			}
			else if ( dataType.Equals( DataType.DT_INTEGER ) )
			{
				outClassName = "System.Int64";
			}
			else if ( dataType.Equals( DataType.DT_FLOAT ) )
			{
				outClassName = "System.Decimal";
			}
			else if ( dataType.Equals( DataType.DT_DATE ) )
			{
				outClassName = "System.DateTime";
			}
			else if ( dataType.Equals( DataType.DT_TIME ) )
			{
				outClassName = "System.TimeSpan";
			}
			else if ( dataType.Equals( DataType.DT_TIMESTAMP ) )
			{
				outClassName = "System.DateTime";
			}
			else if ( dataType.Equals( DataType.DT_DATA ) )
			{
				outClassName = "System.Object";
			}
			return outClassName;
		}
	
		/// <summary>
		/// className may be a class name, matched by its suffix, or a data type name as
		/// domForObject writes it; when it is null, the type comes from formatString. Any failure
		/// inside is rethrown as a SystemException that names the class and the input text.
		/// </summary>
		public static Object objectFromString(  String objectString,  String className,  String formatString )
		{
			QualifierArgument dataTypeHolder = new AlraVia.Customization.Model.Project.WS.QualifierArgument();
			if ( className == null )
			{
				DataType dataType = dataTypeForFormat( formatString );
				// The data type's own name selects the branch below; the C# class name of a date
				// and a timestamp is the same, System.DateTime.
				className = dataType.ToString();
			}
			Object outObj = null;
			try
			{

				// A null input or the marker "java.null" gives null, whatever the type.
				if ( objectString == null || objectString.Equals( "java.null" ) )
				{
					outObj = null;
				}
				else if ( className.EndsWith( ".String" ) || className.Equals( DataType.DT_STRING.ToString() ) )
				{
					outObj = new String( objectString.ToCharArray());
				}
				else if ( className.EndsWith( ".Boolean" ) || className.Equals( DataType.DT_BOOLEAN.ToString() ) )
				{
					// Any text other than "true" in any letter case, such as "yes" or "1", gives
					// false.
					outObj = objectString.ToUpper().Equals( "TRUE" );
				}
				else if ( className.EndsWith( ".Long" ) || className.Equals( DataType.DT_INTEGER.ToString() ) )
				{
					outObj = Int64.Parse(objectString);
				}
				else if ( className.EndsWith( ".BigDecimal" ) || className.Equals( DataType.DT_FLOAT.ToString() ) )
				{
					// A fresh NumberFormatInfo with "." as separator makes "3.25" parse as 3.25
					// under any current culture.
					System.Globalization.NumberFormatInfo nbrFormatInfoDEdit = new System.Globalization.NumberFormatInfo();
					nbrFormatInfoDEdit.NumberDecimalSeparator = ".";
					outObj = decimal.Parse(objectString,nbrFormatInfoDEdit);
				}
				else if ( className.EndsWith( ".Time" ) || className.Equals( DataType.DT_TIME.ToString() ) )
				{
					System.Globalization.DateTimeFormatInfo dateFormatInfo = new System.Globalization.DateTimeFormatInfo();
					dateFormatInfo.DateSeparator = ".";
					dateFormatInfo.TimeSeparator = ":";

					try
					{
						// Text with an inner space or tab, such as "10:20:30 +1", is tried with
						// the offset pattern, and the time of day is kept. Plain "10:20:30", or a
						// failed exact parse, falls through to TimeSpan.Parse.
						int zzzIdx = objectString.Trim().LastIndexOfAny( " \t".ToCharArray() );
						if ( zzzIdx >= 0 )
						{
							outObj = System.DateTime.ParseExact(objectString,"HH:mm:ss z",dateFormatInfo).TimeOfDay;
						}
					}
					catch ( Exception )
					{
					}

					if (outObj == null)
					{
						outObj = System.TimeSpan.Parse(objectString);
					}
				}
				else if  (   className.EndsWith( ".Timestamp" ) || className.Equals( DataType.DT_TIMESTAMP.ToString() ) )
				{
					System.Globalization.DateTimeFormatInfo dateFormatInfo = new System.Globalization.DateTimeFormatInfo();
					dateFormatInfo.DateSeparator = ".";
					dateFormatInfo.TimeSeparator = ":";

					// A given format replaces any trailing z or Z with zzz, so "yyyy.MM.dd
					// HH:mm:ss Z" becomes "yyyy.MM.dd HH:mm:ss zzz", which expects an offset like
					// +01:00.
					String fmt = "yyyy.MM.dd HH:mm:ss zzz";
					String str = objectString.Trim();
					if ( formatString != null )
					{
						fmt = formatString.Trim();
						if ( fmt.EndsWith( "z" ) || fmt.EndsWith( "Z" ) )
						{
							fmt = fmt.TrimEnd( new char[] { 'z', 'Z' } );
							fmt += "zzz";
						}
					}
					// When the pattern ends in an offset, GMT and UTC labels are removed and
					// double spaces are collapsed. A sign after the last time separator starts an
					// offset that is rewritten to +hh:mm; an offset that already has its colon is
					// skipped, because the colon then follows the sign.
					if ( fmt.EndsWith( "z" ) )
					{
						str = str.Replace( "GMT", "" );
						str = str.Replace( "UTC", "" );
						while ( str.IndexOf( "  ") >= 0 )
						{
							str = str.Replace( "  ", " " );
						}
						int zzzIdx = str.LastIndexOfAny( "+-".ToCharArray() );
						int tSep = str.LastIndexOf( dateFormatInfo.TimeSeparator );
						// The branch depends on the digit count after the sign: "+1" and "+01"
						// become "+01:00", and "+130" and "+0130" become "+01:30". After one
						// rewrite the sign sits six characters from the end, so no later check
						// fires.
						if ( tSep < zzzIdx )
						{
							if ( zzzIdx == (str.Length - 2) )
							{
								String zzz2 = "0" + str.Substring( str.Length - 1, 1 );
								String zzz3 = "00";
								str = str.Substring( 0, str.Length - 1 ) + zzz2 + dateFormatInfo.TimeSeparator + zzz3;
							}
							if ( zzzIdx == (str.Length - 3) )
							{
								String zzz2 = str.Substring( str.Length - 2, 2 );
								String zzz3 = "00";
								str = str.Substring( 0, str.Length - 2 ) + zzz2 + dateFormatInfo.TimeSeparator + zzz3;
							}
							if ( zzzIdx == (str.Length - 4) )
							{
								String zzz2 = "0" + str.Substring( str.Length - 3, 1 );
								String zzz3 = str.Substring( str.Length - 2, 2 );
								str = str.Substring( 0, str.Length - 3 ) + zzz2 + dateFormatInfo.TimeSeparator + zzz3;
							}
							if ( zzzIdx == (str.Length - 5) )
							{
								String zzz2 = str.Substring( str.Length - 4, 2 );
								String zzz3 = str.Substring( str.Length - 2, 2 );
								str = str.Substring( 0, str.Length - 4 ) + zzz2 + dateFormatInfo.TimeSeparator + zzz3;
							}
						}
					}
					try
					{
						outObj = System.DateTime.ParseExact(str, fmt, dateFormatInfo);
					}
					catch ( Exception )
					{
					}
					// If the exact parse fails, the untrimmed original text goes to the lenient
					// DateTime.Parse, and a failure there ends in the outer catch.
					if (outObj == null)
					{
						outObj = System.DateTime.Parse( objectString, dateFormatInfo );
					}
				}
				else if ( className.EndsWith( ".Date" ) || className.Equals( DataType.DT_DATE.ToString() ) )
				{
					System.Globalization.DateTimeFormatInfo dateFormatInfo2 = new System.Globalization.DateTimeFormatInfo();
					dateFormatInfo2.DateSeparator = ".";
					dateFormatInfo2.TimeSeparator = ":";

					// Only text like "2004.01.05" is accepted. The tick arithmetic truncates to
					// whole milliseconds of 10000 ticks, counted from a fixed offset, which leaves
					// a date-only value at its midnight.
					DateTime dt = System.DateTime.ParseExact(objectString,"yyyy.MM.dd",dateFormatInfo2);
					outObj = new  ModelDate( new DateTime(((dt.Ticks - 621355968000000000L) / 10000L) * 10000L + 621355968000000000L) );
				}
				else if ( className.EndsWith( ".NSData" ) || className.Equals( DataType.DT_DATA.ToString() ) )
				{
					outObj = objectString;
				}
				else
				{
					// For another class name of the known data types, the type is found among the
					// runtime's own types and built by reflection from its string constructor; with
					// no such constructor the result stays null. dataTypeForClassName throws for
					// any other name.
					QualifierTypes.DataTypeUtil.dataTypeForClassName(className);
					System.Type t = typeof(System.Object).Assembly.GetType(className);
					System.Reflection.ConstructorInfo ctor = t.GetConstructor(new System.Type[] {typeof(string)} );
					if  ( ctor != null )
					{
						outObj = ctor.Invoke( new System.Object[] {objectString} );
					}
				}
			}
			catch ( Exception e )
			{
				throw new System.SystemException( "Problems to parse " + className + " from " + objectString + ": " + e );
			}
			return outObj;
		}
		public virtual
    void parseDOM( XmlNode node, AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument)
		{
			Object tok = null;

			// value is required, because its Value is read without a check; datatype and format
			// are optional.
			XmlNode dataTypeNode = node.Attributes.GetNamedItem("datatype");
			XmlNode formatNode = node.Attributes.GetNamedItem("format");
			XmlNode valueNode = node.Attributes.GetNamedItem("value");

			String valueString = valueNode.Value;
			String dataTypeString = null;
			String formatString = null;
			if ( dataTypeNode != null )
			{
				dataTypeString = dataTypeNode.Value;
			}
			if ( formatNode != null )
			{
				formatString = formatNode.Value;
			}
			// With no type hint, value "abc" stays a string and becomes the token "abc" in double
			// quotes. With datatype naming DT_INTEGER, value "42" becomes a long and the token 42.
			if (dataTypeString != null || formatString != null)
			{
				tok = objectFromString( valueString, dataTypeString, formatString );
			}
			else
			{
				tok = valueString;
			}

			qualifierArgument.Tokens.Add( GetString(tok) );
		}


		/// <summary>
		/// Numbers are bare, dates and times go in single quotes, and strings go in double quotes
		/// with inner quotes escaped, so He said "hi" becomes "He said \"hi\"". List elements are
		/// joined with single spaces, null gives an empty token, and a bool falls to ToString,
		/// giving True or False.
		/// </summary>
		private String GetString(Object comparearg)
		{
			if(comparearg is int) 
			{
				return ((int)comparearg).ToString();
			}
			else if(comparearg is long) 
			{
				return ((long)comparearg).ToString();
			}
			else if(comparearg is DateTime) 
			{
				return "'" + ((DateTime)comparearg).ToString() + "'";
			}
			else if(comparearg is TimeSpan)
			{
				return "'" + AlraVia.Base.Types.Convert.ToString((TimeSpan) comparearg) + "'";
			}
			else if(comparearg is AlraVia.Cafe.Model.ModelDate)
			{
				return "'" + AlraVia.Base.Types.Convert.ToString((AlraVia.Cafe.Model.ModelDate) comparearg) + "'";
			}
			else if(comparearg is decimal) 
			{
				return ((Decimal)comparearg).ToString();
			}
			else if(comparearg is String) 
			{
				String strtmp = comparearg as String;
				strtmp = strtmp.Replace("\"", "\\\"");
				return "\"" + strtmp + "\"";
			}
			else if(comparearg is IList)
			{
				String comma = "";
				String tokenString = "";
				foreach(object arg in comparearg as IList)
				{
					tokenString += comma;
					tokenString += GetString(arg);
					comma = " ";
				}
				return tokenString;
			}
			else if(comparearg != null) 
			{
				return comparearg.ToString();
			}
			else
			{
				return "";
			}
 
		}

		public static 
		XmlElement domForObject( AlraVia.Customization.Model.Project.WS.QualifierArgument qualifierArgument,
								 XmlNode xmlNode)
		{
			XmlDocument xmlDoc = CafeXmlUtil.GetDocument(xmlNode);
			XmlElement newXmlNode = xmlDoc.CreateElement("literal");

			DataType dataType = qualifierArgument.DataType;
			newXmlNode.SetAttribute("datatype", dataType.ToString() );

			// Strings get an empty format, which is not written, so a string literal carries only
			// datatype and value.
			String formatString = formatForDataType( dataType );
			if ( formatString != null && !formatString.Equals(""))
			{
				newXmlNode.SetAttribute("format", formatString );
			}

			// Only the first token is written, so the argument must hold at least one; it is
			// converted from display form to the qualifier XML form for the data type.
			String valueString = DataTypeConvert.ToTechnicalDataType(
						qualifierArgument.Tokens[0], 
						TechnicalDataType.DisplayString, 
						TechnicalDataType.XmlQualifierTypeString, 
						dataType ) as String;

			newXmlNode.SetAttribute("value", valueString );

			return newXmlNode;
		}
	
		/// <summary>
		/// Gives back patterns that dataTypeForFormat maps to the same type; for example,
		/// DT_TIMESTAMP gives "yyyy.MM.dd HH:mm:ss Z" and back. Types not listed give null, which
		/// domForObject skips.
		/// </summary>
		public static String formatForDataType( DataType dataType )
		{
			String outFormat = null;
			if ( dataType.Equals( DataType.DT_STRING ) )
			{
				outFormat = "";
			}
			else if ( dataType.Equals( DataType.DT_BOOLEAN ) )
			{
				outFormat = "#;0";
			}
			else if ( dataType.Equals( DataType.DT_INTEGER ) )
			{
				outFormat = "#0";
			}
			else if ( dataType.Equals( DataType.DT_FLOAT ) )
			{
				outFormat = "#0.##";
			}
			else if ( dataType.Equals( DataType.DT_DATE ) )
			{
				outFormat = "yyyy.MM.dd";
			}
			else if ( dataType.Equals( DataType.DT_TIME ) )
			{
				outFormat = "HH:mm:ss";
			}
			else if ( dataType.Equals( DataType.DT_TIMESTAMP ) )
			{
				outFormat = "yyyy.MM.dd HH:mm:ss Z";
			}
			else if ( dataType.Equals( DataType.DT_DATA ) )
			{
				outFormat = "LONG_STRING";
			}
			return outFormat;
		}
	
		public static String stringForObject( Object obj )
		{
			String valueString = null;
			if ( obj is String )
			{
				valueString = (String)obj;
			}
			else if ( obj is AlraVia.Cafe.Model.ModelDate)
			{
				AlraVia.Cafe.Model.ModelDate date = obj as AlraVia.Cafe.Model.ModelDate;
				System.Globalization.DateTimeFormatInfo dateFormat = new System.Globalization.DateTimeFormatInfo();
				dateFormat.DateSeparator = ".";
				dateFormat.TimeSeparator = ":";
				valueString = AlraVia.Base.Types.Convert.ToString(date, dateFormat, "yyyy.MM.dd" );
			}
			else if ( obj is System.DateTime )
			{
				System.Globalization.DateTimeFormatInfo dateFormat = new System.Globalization.DateTimeFormatInfo();
				dateFormat.DateSeparator = ".";
				dateFormat.TimeSeparator = ":";

				DateTime dt = (DateTime)obj;
				String dtstr = dt.ToString( "yyyy.MM.dd HH:mm:ss zzz", dateFormat );
				dtstr = ((DateTime)obj).ToString( "yyyy.MM.dd HH:mm:ss", dateFormat );

				// The offset is written without its colon, as in "2004.01.05 10:20:30 +0100";
				// objectFromString turns "+0100" back into "+01:00" before parsing.
				String tzstr = ((DateTime)obj).ToString( "zzz", dateFormat ).Replace( dateFormat.TimeSeparator, "" );
				dtstr = dtstr + " " + tzstr;
				valueString = dtstr ;
			}
			else if ( obj is TimeSpan )
			{
				System.Globalization.DateTimeFormatInfo dateFormat = new System.Globalization.DateTimeFormatInfo();
				dateFormat.DateSeparator = ".";
				dateFormat.TimeSeparator = ":";
				valueString = AlraVia.Base.Types.Convert.ToString((TimeSpan) obj, dateFormat, "HH:mm:ss" );
			}
			else if ( obj is decimal )
			{
				System.Globalization.NumberFormatInfo nbrFormat = new System.Globalization.NumberFormatInfo();
				nbrFormat.NumberDecimalSeparator = ".";
				decimal decimalVal = (decimal)obj;
				valueString = decimalVal.ToString(nbrFormat);
			}
			else if ( obj is bool )
			{
				System.Globalization.CultureInfo USfmt =  new System.Globalization.CultureInfo("en-US");
				bool booleanValue = (bool)obj;
				valueString = booleanValue.ToString().ToLower();
			}
			else if ( obj != null )
			{
				valueString = obj.ToString();
			}
			else
			{
				valueString = null;
			}
			return valueString;
		}
	}
}
