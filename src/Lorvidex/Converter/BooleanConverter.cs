/*
 * Maps a bool, or an array of bools, to one of two configurable objects, TrueValue or FalseValue.
 * The single-value Convert returns TrueValue only for a boxed true. The multi-value Convert
 * combines all inputs according to Mode, which defaults to And. Both result objects are dependency
 * properties, so they can themselves be bound or styled.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Lorvidex.Converter
{
	public class BooleanConverter : DependencyObject, IValueConverter, IMultiValueConverter
	{
		#region Type
		/// <summary>
		/// Because the members are explicitly 1 and 2, the default enum value 0 matches neither,
		/// and the multi-value Convert then returns FalseValue.
		/// </summary>
		public enum ModeState { Or = 1, And = 2 }
		#endregion

		#region Attributes
		public static readonly DependencyProperty TrueValueProperty;
		public static readonly DependencyProperty FalseValueProperty;
        #endregion

        #region Properties
        public ModeState Mode { get; set; }
        #endregion
        
        #region Constructor
        public BooleanConverter()
        {
            Mode = ModeState.And;
        }

        /// <summary>
        /// Registers both properties with a null default, so Convert returns null for whichever
        /// result is unset. Each registration gets its own metadata object, because WPF seals
        /// metadata once it has been registered.
        /// </summary>
        static BooleanConverter()
        {
            FrameworkPropertyMetadata meta = new FrameworkPropertyMetadata();
            meta.DefaultValue = null;
            meta.AffectsMeasure = false;
            meta.Inherits = false;
            TrueValueProperty = DependencyProperty.Register("TrueValue", typeof(object), typeof(BooleanConverter), meta);
            meta = new FrameworkPropertyMetadata();
            meta.DefaultValue = null;
            meta.AffectsMeasure = false;
            meta.Inherits = false;
            FalseValueProperty = DependencyProperty.Register("FalseValue", typeof(object), typeof(BooleanConverter), meta);
        }
		#endregion

	    #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
  
            // Null and any non-bool value fall through to FalseValue rather than raising an error.
            if (!(value is bool))
                return FalseValue;

            if (!((bool)value))
                return FalseValue;

            return TrueValue;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            // Passes the target value back unchanged and does not map TrueValue or FalseValue back
            // to a bool.
            return value;
        }

        #endregion

        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return FalseValue;

            // And mode returns FalseValue at the first non-bool or false element, so TrueValue
            // needs every element to be true. An empty array yields TrueValue. Example: {true,
            // false} gives FalseValue.
            if (Mode == ModeState.And)
            {
                foreach (object obj in values)
                {
                    if (!(obj is bool))
                        return FalseValue;

                    if (!((bool)obj))
                        return FalseValue;
                }
                return TrueValue;
            }
            else if (Mode == ModeState.Or)
            {
                // Or mode scans in order and returns TrueValue at the first true, but returns
                // FalseValue at any non-bool seen before a true. {true, null} gives TrueValue,
                // {null, true} gives FalseValue, and an empty array gives FalseValue.
                foreach (object obj in values)
                {
                    if (!(obj is bool))
                        return FalseValue;

                    if ((bool)obj)
                        return TrueValue;
                }
                return FalseValue;
            }

            // Reached only when Mode is neither And nor Or.
            return FalseValue;	        
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Dependency Properties
        public object TrueValue
        {
            get { return GetValue(TrueValueProperty); }
            set { SetValue(TrueValueProperty, value); }
        }
        public object FalseValue
        {
            get { return GetValue(FalseValueProperty); }
            set { SetValue(FalseValueProperty, value); }
        }
        #endregion

	}
}
