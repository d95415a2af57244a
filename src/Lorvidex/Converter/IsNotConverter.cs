/*
 * Negates a boxed bool for one-way bindings. Null or non-bool input returns false rather than
 * being negated, and converting back throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Lorvidex.Converter
{
	public class IsNotConverter : IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(!(value is bool)) 
				return false;

			return !((bool)value);
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
