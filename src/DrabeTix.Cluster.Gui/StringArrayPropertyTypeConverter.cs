/*
 * Lets the property grid show a StringArrayProperty as one comma-joined string. Other values and
 * target types fall back to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DrabeTix.Cluster.Gui
{
	public class StringArrayPropertyTypeConverter: TypeConverter
	{
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Example: elements a, b and c give "a,b,c", and no elements give an empty string.
			if( destinationType == typeof(string) && value is StringArrayProperty)
			{	StringArrayProperty stringArrayProperty = (StringArrayProperty)value;
				string result = string.Empty;
				foreach( string s in stringArrayProperty)
				{
					if( result != string.Empty)
					{
						result +=",";
					}
					result += s;
				}
				return result;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
