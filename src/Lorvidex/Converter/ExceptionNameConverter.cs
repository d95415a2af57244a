/*
 * Converts an exception to its full runtime type name, for example System.ArgumentNullException.
 * Null or non-exception input yields null, and ConvertBack is unsupported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Lorvidex.Converter
{
	public class ExceptionNameConverter : IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Exception x = value as Exception;
			if(x == null) 
				return null;

			return x.GetType().ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
