using System;
using System.Windows.Data;
using System.Globalization;

namespace Lorvidex.Converter
{
	/// <summary>
	/// Diese Klasse kann für die MultiBinding verwendet werden, um immer
	/// die erste Ressource zurückzuliefern, die nicht null.
	/// </summary>
	public class FirstMultiConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if(values == null) 
				return null;

			foreach(object o in values)
			{
				// DependencyProperty.UnsetValue is not null, so an unresolved binding placed
				// before a real value is the one returned.
				if(o != null)
				{
					return o;
				}
			}

			return null;
		}

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
	}
}
