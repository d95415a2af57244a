using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using BELRAVEL;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Conversion
{
	public class Convert
	{
		public Convert() { }

		/// <summary>
		/// Converts an object to a string understood by it's <see cref="System.ComponentModel.TypeConverter"/>.
		/// </summary>
		/// <param name="obj">The object to convert.</param>
		/// <returns>The converted string.</returns>
		/// <exception cref="InvalidConvertException">If one or both types affected can't be converted.</exception>
		public static string ToPersistString(object obj)
		{
			// obj must not be null.
			Type from = obj.GetType();
			Type to = typeof(string);

			TypeConverter conv = TypeDescriptor.GetConverter(from);

			// Both directions are required so that any string written here can be read back by
			// FromPersistString.
			if (conv != null && conv.CanConvertTo(to) && conv.CanConvertFrom(to))
				return (string)conv.ConvertTo(new XmlSerializerContext(), CultureInfo.InvariantCulture, obj, to);

			throw new InvalidConvertException(from, to);
		}

		/// <summary>
		/// Converts a string understood by a <see cref="System.ComponentModel.TypeConverter"/> to a object of type.
		/// </summary>
		/// <param name="persistString">The persisted string.</param>
		/// <param name="objectType">The type of object that should be returned.</param>
		/// <returns>The object.</returns>
		/// <exception cref="InvalidConvertException">If one or both types affected can't be converted.</exception>
		public static object FromPersistString(string persistString, Type objectType)
		{
			Type from = typeof(string);

			TypeConverter conv = TypeDescriptor.GetConverter(objectType);

			if (conv != null && conv.CanConvertTo(from) && conv.CanConvertFrom(from))
			{
				// The BooleanConverter does not honor the culture settings, so values
				// persisted in German ("Wahr"/"Falsch") are mapped explicitly.
				if (objectType == typeof(bool) && !string.IsNullOrEmpty(persistString))
				{
					// Comparing upper-cased text matches "wahr", "Wahr" and "WAHR" alike. Other
					// strings fall through to the converter.
					if (persistString.ToUpperInvariant() == "WAHR")
						return true;
					if (persistString.ToUpperInvariant() == "FALSCH")
						return false;
				}

				return conv.ConvertFrom(new XmlSerializerContext(), CultureInfo.InvariantCulture, persistString);
			}

			throw new InvalidConvertException(from, objectType);
		}
	}

	/// <summary>
	/// An empty context: no container, instance, property or services. Converters that need any of
	/// these get null.
	/// </summary>
	public class XmlSerializerContext : ITypeDescriptorContext
	{
		#region ITypeDescriptorContext Members

		public System.ComponentModel.IContainer Container
		{
			get { return null; }
		}

		public object Instance
		{
			get { return null; }
		}

		public void OnComponentChanged()
		{
			// do nothing
		}

		public bool OnComponentChanging()
		{
			// Returning false reports that the change may not go ahead.
			return false;
		}

		public System.ComponentModel.PropertyDescriptor PropertyDescriptor
		{
			get { return null; }
		}

		#endregion

		#region IServiceProvider Members

		public object GetService(Type serviceType)
		{
			return null;
		}

		#endregion
	}
}
