using System;
using System.ComponentModel;
using System.Globalization;

namespace DrabeTix.Data.Xml.Design
{
	/// <summary>
	/// Shows a field proxy as its value, and its properties below it.
	/// </summary>
	public class FieldProxyTypeConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			FieldBindingProxy proxy = value as FieldBindingProxy;
			if (proxy != null && destinationType == typeof(string))
				return proxy.Value;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
