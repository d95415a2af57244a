/*
 * Converts values between the web service's string-coded form and the model's typed values, and
 * turns SOAP context faults into readable cause messages. On the WSConvert side, data type codes
 * "1" to "8" map both ways to DataDict.DataType. ToType names the CLR type that ToModelValue
 * produces for each data type, and ToWSValue formats those same types back into invariant-culture
 * text. Project types map to and from their enum names. WSException fills two parallel lists of
 * cause keys and messages from a fault, and GetDetailsMessage and Message read them afterwards, so
 * any change to one list's order must keep the other aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using AlraVia.Cafe;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using WSDD = AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Cafe.Exceptions;
using AlraVia.Customization.Model.Project;
using System.Xml.Serialization;
using AlraVia.Cafe.Util;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.WS
{
    /// <summary>
    /// Carries a query string and its named parameters; the dictionary has the shape that
    /// ToWSQueryParameters turns into WSSimpleProperty entries.
    /// </summary>
    public class EditContextQueryData
    {
        public string queryString;
        public IDictionary<string, string> parameters;
    }

    #region WSConvert class

    public class WSConvert
    {
        /// <summary>
        /// Any code not listed, including null, falls to String: "3" gives Integer, while "9" or
        /// null gives String.
        /// </summary>
        public static DataDict.DataType ToModelDataType(string wsDataType)
        {
            DataDict.DataType modeldataTypeEnum;

            switch (wsDataType)
            {
                case "2":
                    modeldataTypeEnum = DataDict.DataType.Boolean;
                    break;
                case "5":
                    modeldataTypeEnum = DataDict.DataType.Date;
                    break;
                case "7":
                    modeldataTypeEnum = DataDict.DataType.DateTime;
                    break;
                case "4":
                    modeldataTypeEnum = DataDict.DataType.Decimal;
                    break;
                case "3":
                    modeldataTypeEnum = DataDict.DataType.Integer;
                    break;
                case "6":
                    modeldataTypeEnum = DataDict.DataType.Time;
                    break;
                case "8":
                    modeldataTypeEnum = DataDict.DataType.XString;
                    break;
                case "1":
                default:
                    modeldataTypeEnum = DataDict.DataType.String;
                    break;
            }

            return modeldataTypeEnum;
        }

        /// <summary>
        /// Inverse of ToModelDataType, so each listed code survives a round trip; any enum value
        /// not listed is sent as "1".
        /// </summary>
        public static string ToWSDataType(DataDict.DataType modelDataType)
        {
            string ws_primitive_type;
            switch (modelDataType)
            {
                case DataDict.DataType.Boolean:
                    ws_primitive_type = "2";
                    break;
                case DataDict.DataType.Date:
                    ws_primitive_type = "5";
                    break;
                case DataDict.DataType.DateTime:
                    ws_primitive_type = "7";
                    break;
                case DataDict.DataType.Decimal:
                    ws_primitive_type = "4";
                    break;
                case DataDict.DataType.Integer:
                    ws_primitive_type = "3";
                    break;
                case DataDict.DataType.Time:
                    ws_primitive_type = "6";
                    break;
                case DataDict.DataType.XString:
                    ws_primitive_type = "8";
                    break;
                case DataDict.DataType.String:
                default:
                    ws_primitive_type = "1";
                    break;
            }

            return ws_primitive_type;
        }

        /// <summary>
        /// Integer maps to long and Time to TimeSpan, matching the Int64 and TimeOfDay values that
        /// ToModelValue builds; String, XString and anything unlisted give string.
        /// </summary>
        public static Type ToType(DataDict.DataType modelDataType)
        {
            Type dataType = null;
            switch (modelDataType)
            {
                case DataDict.DataType.Date:
                    dataType = typeof(ModelDate);
                    break;
                case DataDict.DataType.DateTime:
                    dataType = typeof(System.DateTime);
                    break;
                case DataDict.DataType.Decimal:
                    dataType = typeof(decimal);
                    break;
                case DataDict.DataType.Boolean:
                    dataType = typeof(bool);
                    break;
                case DataDict.DataType.Integer:
                    dataType = typeof(long);
                    break;
                case DataDict.DataType.Time:
                    dataType = typeof(System.TimeSpan);
                    break;
                default:
                    dataType = typeof(string);
                    break;
            }

            return dataType;
        }

        /// <summary>
        /// A null value stays null whatever the data type. Parsing uses invariant culture, so "1.5"
        /// is one and a half on any machine; malformed text makes Convert throw.
        /// </summary>
        public static object ToModelValue(string value, DataDict.DataType wsDataTypeEnum)
        {
            Object returnValue = value;
            if (value != null)
            {
                switch (wsDataTypeEnum)
                {
                    case DataDict.DataType.Boolean:
                        returnValue = Convert.ToBoolean(value);
                        break;
                    case DataDict.DataType.Integer:
                        returnValue = Convert.ToInt64(value, System.Globalization.NumberFormatInfo.InvariantInfo);
                        break;
                    case DataDict.DataType.Date:
                        returnValue = new ModelDate(Convert.ToDateTime(value, System.Globalization.DateTimeFormatInfo.InvariantInfo));
                        break;
                    case DataDict.DataType.DateTime:
                        returnValue = Convert.ToDateTime(value, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        break;
                    case DataDict.DataType.Time:
                        // Time text is parsed as a full DateTime and only the time of day is kept,
                        // so "12:30:05" yields a TimeSpan of 12:30:05 with the date part dropped.
                        System.DateTime dateTime = Convert.ToDateTime(value, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        returnValue = dateTime.TimeOfDay;
                        break;
                    case DataDict.DataType.Decimal:
                        returnValue = Convert.ToDecimal(value, System.Globalization.NumberFormatInfo.InvariantInfo);
                        break;
                    case DataDict.DataType.XString:
                    case DataDict.DataType.String:
                        // CRLF is folded to LF here, and ToWSValue does the same, so strings in
                        // both directions use bare LF line breaks.
                        returnValue = value.Replace("\r\n", "\n");
                        break;
                    default:
                        returnValue = value;
                        break;
                }
            }

            return returnValue;
        }

        #region ws value to model value

        /// <summary>
        /// A simple property converts to one value. A list property converts to an ArrayList of
        /// converted items, which is empty when values is null. Any other property kind, or a null
        /// property, gives null.
        /// </summary>
        public static object ToModelValue(WSProperty wsProperty, DataDict.DataType dataType)
        {
            object returnValue = null;
            if (wsProperty is WSSimpleProperty)
            {
                WSSimpleProperty simpleProperty = wsProperty as WSSimpleProperty;
                returnValue = ToModelValue(simpleProperty.value, dataType);
            }
            else if (wsProperty is WSListProperty)
            {
                WSListProperty listProperty = wsProperty as WSListProperty;
                IList returnValueList = new ArrayList();
                if (listProperty.values != null)
                {
                    foreach (string stringValue in listProperty.values)
                    {
                        returnValueList.Add(ToModelValue(stringValue, dataType));
                    }
                }
                returnValue = returnValueList;
            }
            return returnValue;
        }
        #endregion

        #region model value to ws value

        /// <summary>
        /// The casts below expect the value types that ToModelValue produces for the same data
        /// type, for example ModelDate for Date and TimeSpan for Time; a value of another type
        /// throws.
        /// </summary>
        public static string ToWSValue(object modelValue, DataDict.DataType wsDataTypeEnum)
        {
            string returnValue = null;
            if (modelValue == null)
            {
                returnValue = null;
            }
            else
            {
                switch (wsDataTypeEnum)
                {
                    case DataDict.DataType.Boolean:
                        // Convert.ToString gives "True" or "False", which is lowercased to "true"
                        // or "false".
                        returnValue = Convert.ToString(modelValue).ToLower();
                        break;
                    case DataDict.DataType.Date:
                        ModelDate modelDate = modelValue as ModelDate;
                        // The slashes are quoted so they stay literal instead of taking the
                        // culture's date separator, giving the pattern yyyy/MM/dd.
                        returnValue = modelDate.DateTime.ToString("yyyy'/'MM'/'dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        break;
                    case DataDict.DataType.DateTime:
                        DateTime dateTimeValue = (DateTime)modelValue;
                        // Milliseconds are written as a literal ".000", so any fractional seconds
                        // in the value are dropped.
                        returnValue = dateTimeValue.ToString("yyyy'/'MM'/'dd' 'HH':'mm':'ss'.'000", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        break;
                    case DataDict.DataType.Decimal:
                        decimal decimalValue = (decimal)modelValue;
                        returnValue = decimalValue.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                        break;
                    case DataDict.DataType.Integer:
                        returnValue = Convert.ToString(modelValue);
                        break;
                    case DataDict.DataType.Time:
                        TimeSpan tsVal = (TimeSpan)modelValue;
                        // Only the Hours, Minutes and Seconds components are used, so a span of 1
                        // day and 2 hours is written as "02:00:00.000".
                        returnValue = String.Format(@"{0:00}:{1:00}:{2:00}.000", tsVal.Hours, tsVal.Minutes, tsVal.Seconds);
                        break;
                    case DataDict.DataType.XString:
                    case DataDict.DataType.String:
                        returnValue = modelValue.ToString().Replace("\r\n", "\n");
                        break;
                    default:
                        returnValue = modelValue.ToString();
                        break;
                }
            }
            return returnValue;
        }

        #region primitive type support (lenght, format, scale)

        /// <summary>
        /// Applies the primitive type's Scale to decimals only; every other data type is handed to
        /// the DataType overload, which ignores length and scale.
        /// </summary>
        public static string ToWSValue(object modelValue, DataDict.IPrimitiveType primitiveType)
        {
            string returnValue = null;
            if (modelValue == null)
            {
                returnValue = null;
            }
            else
            {
                switch (primitiveType.DataType)
                {
                    case DataDict.DataType.Decimal:
                        decimal decimalValue = (decimal)modelValue;
                        // Builds a custom format with Scale zero placeholders; with Scale 2, the
                        // value 3.14159 becomes "{0:0.00}" and is written as "3.14".
                        string format = @"{0:0." + new string('0', (int)primitiveType.Scale) + @"}";
                        returnValue = String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, format, decimalValue);
                        break;
                    default:
                        returnValue = ToWSValue(modelValue, primitiveType.DataType);
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// The array is sized from Count and filled in the dictionary's enumeration order, with
        /// each key becoming the property id; a null dictionary throws.
        /// </summary>
        public static WSSimpleProperty[] ToWSQueryParameters(IDictionary<string, string> queryParameters)
        {
            WSSimpleProperty[] parameters = new WSSimpleProperty[queryParameters.Count];

            int i = 0;
            foreach (KeyValuePair<string, string> keyValuePair in queryParameters)
            {
                WSSimpleProperty property = new WSSimpleProperty();
                property.id = keyValuePair.Key;
                property.value = keyValuePair.Value;
                parameters[i++] = property;
            }

            return parameters;
        }

        #endregion
        #endregion

        #endregion

        #region ws value to model value (here for easy integration)

        /// <summary>
        /// Resolves the code string first, so "4" parses the value as a decimal and an unknown code
        /// keeps it as a string.
        /// </summary>
        public static object ToModelValue(WSSimpleProperty wsSimpleProperty, string wsDataType)
        {
            DataDict.DataType modelDataTypeEnum = ToModelDataType(wsDataType);
            return ToModelValue(wsSimpleProperty.value, modelDataTypeEnum);
        }

        public static object ToModelValue(WSSimpleProperty wsSimpleProperty, DataDict.DataType modelDataType)
        {
            return ToModelValue(wsSimpleProperty.value, modelDataType);
        }

        #endregion

        /// <summary>
        /// Any value other than Standard or Enhanced is sent as "Undefined".
        /// </summary>
        public static string ToWSProjectType(ProjectType projectType)
        {
            string returnValue = null;
            switch (projectType)
            {
                case ProjectType.Standard:
                    returnValue = "Standard";
                    break;

                case ProjectType.Enhanced:
                    returnValue = "Enhanced";
                    break;

                default:
                    returnValue = "Undefined";
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "standard" or null maps to Undefined.
        /// </summary>
        public static ProjectType ToModelProjectType(string wsProjectType)
        {
            ProjectType returnValue = ProjectType.Undefined;
            if (wsProjectType == "Standard")
            {
                returnValue = ProjectType.Standard;
            }
            else if (wsProjectType == "Enhanced")
            {
                returnValue = ProjectType.Enhanced;
            }
            return returnValue;
        }
    }

    /// <summary>
    /// Wraps a caught exception and, when that exception is a FaultException carrying a
    /// ContextException, extracts its cause keys and messages for display.
    /// </summary>
    public class WSException : CafeException
    {
        #region public fields

        /// <summary>
        /// Parallel lists, where entry i of soapExceptionKeys labels entry i of
        /// soapExceptionValues; both stay null unless the inner exception is a context fault.
        /// </summary>
        public IList<string> soapExceptionKeys;
        public IList<string> soapExceptionValues;

        #endregion

        #region constructors

        public WSException(string message, Exception innerException, CafeExceptionOptions exceptionOptions)
            : base(message, innerException, exceptionOptions)
        {
            Initialize(CafeLog.LogAllExceptions, 0);

            //analyze SOAP Context Exception
            if (innerException is System.ServiceModel.FaultException<ContextException>)
            {
                System.ServiceModel.FaultException<ContextException> soap_exception = (innerException as System.ServiceModel.FaultException<ContextException>);
                ContextException ce = soap_exception.Detail;
                {
                    // SortedDictionary orders the entries by key and keeps the last value for a
                    // repeated key. With keys "1.CAUSE_KEY", "1.CAUSE_MESSAGE", "2.CAUSE_KEY" and
                    // "2.CAUSE_MESSAGE", the sort yields keys [k1, k2] and messages [m1, m2], and
                    // that order is what pairs them by index.
                    IDictionary<string, string> parametersMap = new SortedDictionary<string, string>();
                    soapExceptionKeys = new List<string>();
                    soapExceptionValues = new List<string>();

                    foreach (ContextExceptionEntry cee in ce.parameters)
                    {
                        parametersMap[cee.key] = cee.value;
                    }

                    if (0 < parametersMap.Count)
                    {
                        foreach (KeyValuePair<string, string> kv in parametersMap)
                        {
                            // Only the key suffix decides which list an entry joins; entries
                            // ending in neither suffix are ignored.
                            if (kv.Key.EndsWith("CAUSE_KEY"))
                            {
                                soapExceptionKeys.Add(kv.Value);
                            }
                            else if (kv.Key.EndsWith("CAUSE_MESSAGE"))
                            {
                                soapExceptionValues.Add(kv.Value);
                            }
                        }

                        // For each message, strips a leading "(key) " when a key exists at the
                        // same index and turns a trailing "!" into "."; with key "E12", "(E12) Not
                        // found!" becomes "Not found.".
                        for (int i = 0; i < soapExceptionValues.Count; i++)
                        {
                            string message2 = soapExceptionValues[i];
                            if (i < soapExceptionKeys.Count)
                            {
                                // remove soap key from message
                                string key = soapExceptionKeys[i];
                                string key_test = "(" + key + ") ";
                                if (message2.StartsWith(key_test))
                                {
                                    message2 = message2.Substring(key_test.Length);
                                }
                            }
                            if (message2.EndsWith("!"))
                            {
                                message2 = message2.Substring(0, message2.Length - 1) + ".";
                            }
                            soapExceptionValues[i] = message2;
                        }
                    }

                    // find additional key in inner exception message
                    if (soapExceptionKeys != null)
                    {
                        string key = "";
                        string innerMessage = innerException.Message;
                        {
                            // An inner message shaped like "(X1) Failed!" yields key "X1" and
                            // message "Failed.", and both go in at index 0 ahead of the sorted
                            // causes. A message with no opening parenthesis, or with no closing
                            // one, adds nothing.
                            if (innerMessage.StartsWith("("))
                            {
                                int i = innerMessage.IndexOf(")");
                                if (-1 != i)
                                {
                                    key = innerMessage.Substring(1, i - 1);
                                    innerMessage = innerMessage.Substring(i + 1);
                                    innerMessage = innerMessage.Trim();
                                    if (innerMessage.EndsWith("!"))
                                    {
                                        innerMessage = innerMessage.Substring(0, innerMessage.Length - 1) + ".";
                                    }

                                    soapExceptionKeys.Insert(0, key);
                                    soapExceptionValues.Insert(0, innerMessage);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region protected methods, overrides, properties

        /// <summary>
        /// Lists each key with its message, separated by blank lines and stopping at the shorter
        /// list; when there was no context fault, it falls back to the inner exception chain text
        /// instead.
        /// </summary>
        public override string GetDetailsMessage()
        {
            StringBuilder s = new StringBuilder("");
            s.Append(IXCafe.GetString("CafeException.ExceptionChain"));

            if (soapExceptionKeys != null)
            {
                for (int i = 0; i < soapExceptionKeys.Count; i++)
                {
                    if (i < soapExceptionValues.Count)
                    {
                        s.Append("\r\n\r\n");
                        s.Append(soapExceptionKeys[i] + ": " + soapExceptionValues[i]);
                    }
                }
            }

            else
            {
                s.Append(GetInnerChainDetailsText(this, false, this.ExceptionCount));
                s.Append("\r\n");
            }
            return s.ToString();
        }

        /// <summary>
        /// Unless the outermost message is preferred, returns the last cause message. That is the
        /// final one in key order, and it is the inserted inner-message cause only when no other
        /// cause exists; with no causes at all, the innermost exception's message is used.
        /// </summary>
        public override string Message
        {
            get
            {
                string returnValue = "";
                if (UseMessageFromOutermostException)
                {
                    returnValue = base.Message;
                }
                else
                {
                    if (soapExceptionValues != null && 0 < soapExceptionValues.Count)
                    {
                        returnValue = soapExceptionValues[soapExceptionValues.Count - 1];
                    }
                    else
                    {
                        returnValue = this.InnermostException.Message;
                    }
                }
                return returnValue;
            }
        }

        #endregion

    }
}
