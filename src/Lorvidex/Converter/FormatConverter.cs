using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Lorvidex.Converter
{
    /// <summary>
    /// Formats bound values with the ConverterParameter as a String.Format pattern. DefaultValue is
    /// used when no pattern applies.
    /// </summary>
    public class FormatConverter : IValueConverter, IMultiValueConverter
    {
        #region Properties
        /// <summary>
        /// Der Standardwert, wenn die Konvertierung nicht funktioniert.
        /// </summary>
        public String DefaultValue { get; set; }
        #endregion
        
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Wenn kein Paramter da ist, dann nimm den vorgegebenen
            // Wert (bzw. value, wenn es einen string gibt).
            if(parameter == null)
            {
                return GetDefaultValue(value);
            }

            // Wenn value null ist, dann nimm einfach
            // den vorgegebenen Wert (bzw. value, wenn es einen string gibt).
            if(value == null)
            {
                return GetDefaultValue(value);
            }

            if(!(parameter is String))
            {
                return GetDefaultValue(value);
            }

            string format = (string)parameter;

            try
            {
                // A pattern that needs more arguments, e.g. "{1}", throws here. The raw value is
                // then returned, not DefaultValue.
                return String.Format(format, value);
            } 
            catch
            {
                // Exceptions werden geschluckt und der Wert wird unverändert zurückgegeben.
                return value;
            }            
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Die Methoden gibt <see cref="DefaultValue"/> zurück, oder <paramref name="value"/>,
        /// wenn es ein <see cref="String"/> Typ ist, oder null.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected string GetDefaultValue(object value)
        {
            // DefaultValue takes precedence even when value is itself a string.
            if (DefaultValue != null)
            {
                return DefaultValue;
            }

            if (value is String)
            {
                return (string)value;
            }

            return null;
        }
        #endregion

        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if(values == null) 
                return GetDefaultValue(null);

            // Without a string pattern the values are concatenated.
            if(parameter == null)
                return ConcatValues(values);

            // Wenn der Parameter kein String ist, werden die Werte verkettet.
            if(!(parameter is String))
                return ConcatValues(values);

            // If any binding has not produced a value yet, nothing is formatted and DefaultValue,
            // or null, is returned.
            foreach(object o in values)
            {
                if(DependencyProperty.UnsetValue.Equals(o))
                    return GetDefaultValue(null);
            }

            try
            {
                string format = (string)parameter;
                // A single leading backslash is dropped, so "\{0} of {1}" formats as "{0} of {1}".
                // With [3, 10] that gives "3 of 10".
                if(format.Length > 0 && format[0] == '\\')
                {
                    format = format.Substring(1);
                }

                // values is passed as the whole argument array, so {0} refers to values[0].
                return String.Format(format, values);
            } 
            catch
            {
                // Exceptions werden geschluckt und der Standardwert wird verwendet.
                return GetDefaultValue(null);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Null entries are skipped, e.g. ["a", null, 5] gives "a5". An UnsetValue anywhere gives
        /// the default instead.
        /// </summary>
        protected string ConcatValues(object[] values)
        {
            string result = String.Empty;

            foreach(object obj in values)
            {
                if(DependencyProperty.UnsetValue.Equals(obj))
                    return GetDefaultValue(null);

                if(obj != null)
                    result += obj.ToString();
            }
            
            return result;
        }
        #endregion
    }
}
