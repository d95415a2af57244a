using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace DrabeTix.Runtime.Configuration
{
	/// <summary>A named item of a serialized object: a value or a group of items.</summary>
	public interface ISerializeElement
	{
		string Name { get; }
	}

	/// <summary>A property value as text, written as an element or as an attribute of its group.</summary>
	public class SerializeElement : ISerializeElement
	{
		public SerializeElement(string name, string value, bool asXmlAttribute)
		{
			Name = name;
			Value = value;
			AsXmlAttribute = asXmlAttribute;
		}

		public string Name { get; private set; }

		public string Value { get; private set; }

		public bool AsXmlAttribute { get; private set; }
	}

	/// <summary>An object as a group of its property items, with the name of its type.</summary>
	public class SerializeElementGroup : ISerializeElement
	{
		private List<ISerializeElement> elements = new List<ISerializeElement>();

		public SerializeElementGroup(string name, string typeName)
		{
			Name = name;
			TypeName = typeName;
		}

		public string Name { get; private set; }

		public string TypeName { get; private set; }

		public List<ISerializeElement> Elements
		{
			get { return elements; }
		}
	}

	/// <summary>Reads a settings element into items: attributes and text-only children are values, other children groups.</summary>
	public class SerializeElementsXmlReader
	{
		public ISerializeElement Read(XmlNode node)
		{
			XmlElement element = (XmlElement)node;
			SerializeElementGroup group = new SerializeElementGroup(element.Name, element.GetAttribute("type"));
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (attribute.Name != "type")
					group.Elements.Add(new SerializeElement(attribute.Name, attribute.Value, true));
			}
			foreach (XmlNode child in element.ChildNodes)
			{
				XmlElement childElement = child as XmlElement;
				if (childElement == null)
					continue;
				if (childElement.HasAttributes || childElement.SelectSingleNode("*") != null)
					group.Elements.Add(Read(childElement));
				else
					group.Elements.Add(new SerializeElement(childElement.Name, childElement.InnerText, false));
			}
			return group;
		}
	}

	/// <summary>
	/// Turns the public read-write properties of an object into items and back: values that
	/// convert to text become values, other objects groups named by their type.
	/// </summary>
	public class ObjectConfigurator2
	{
		public ISerializeElement Serialize(object obj, string name, Type customIgnoreAttribute = null)
		{
			SerializeElementGroup group = new SerializeElementGroup(name, obj.GetType().AssemblyQualifiedName);
			foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0
					|| property.IsDefined(typeof(XmlIgnoreAttribute), true) || (customIgnoreAttribute != null && property.IsDefined(customIgnoreAttribute, true)))
					continue;
				object value = property.GetValue(obj, null);
				if (value == null)
					continue;
				TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
				if (IsValue(property.PropertyType, converter))
					group.Elements.Add(new SerializeElement(property.Name, converter.ConvertToInvariantString(value), false));
				else if (value is System.Collections.IList && !property.PropertyType.IsArray)
					group.Elements.Add(SerializeList((System.Collections.IList)value, property.Name));
				else if (property.PropertyType.IsClass && !property.PropertyType.IsArray)
					group.Elements.Add(Serialize(value, property.Name));
			}
			return group;
		}

		public void Configure(object obj, ISerializeElement element)
		{
			SerializeElementGroup group = element as SerializeElementGroup;
			if (group == null)
				return;
			foreach (ISerializeElement item in group.Elements)
			{
				PropertyInfo property = obj.GetType().GetProperty(item.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (property == null || !property.CanWrite)
					continue;
				if (item is SerializeElement)
				{
					TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
					property.SetValue(obj, converter.ConvertFromInvariantString(((SerializeElement)item).Value), null);
				}
				else
				{
					SerializeElementGroup itemGroup = (SerializeElementGroup)item;
					Type type = string.IsNullOrEmpty(itemGroup.TypeName) ? property.PropertyType : Type.GetType(itemGroup.TypeName, true);
					object value = property.CanRead ? property.GetValue(obj, null) : null;
					if (value == null || value.GetType() != type)
						value = Activator.CreateInstance(type);
					if (value is System.Collections.IList)
						ConfigureList((System.Collections.IList)value, itemGroup);
					else
						Configure(value, itemGroup);
					property.SetValue(obj, value, null);
				}
			}
		}

		/// <summary>A list as a group of its objects, each an "Item" group named by its type.</summary>
		private ISerializeElement SerializeList(System.Collections.IList list, string name)
		{
			SerializeElementGroup group = new SerializeElementGroup(name, list.GetType().AssemblyQualifiedName);
			foreach (object item in list)
			{
				if (item != null)
					group.Elements.Add(Serialize(item, "Item"));
			}
			return group;
		}

		/// <summary>Fills a list with one object for each "Item" group, of the group's type.</summary>
		private void ConfigureList(System.Collections.IList list, SerializeElementGroup group)
		{
			list.Clear();
			foreach (ISerializeElement element in group.Elements)
			{
				SerializeElementGroup itemGroup = element as SerializeElementGroup;
				if (itemGroup == null)
					continue;
				object item = Activator.CreateInstance(Type.GetType(itemGroup.TypeName, true));
				Configure(item, itemGroup);
				list.Add(item);
			}
		}

		private static bool IsValue(Type type, TypeConverter converter)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
				|| (type.IsValueType && converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)));
		}
	}

	/// <summary>Writes objects to and reads them from text with the framework's XML serializer.</summary>
	public static class DotNetSerializer
	{
		public static string SerializeToXmlString(object obj, Encoding encoding)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (XmlTextWriter writer = new XmlTextWriter(stream, encoding))
				{
					new XmlSerializer(obj.GetType()).Serialize(writer, obj);
					writer.Flush();
					return encoding.GetString(stream.ToArray());
				}
			}
		}

		public static object DeserializeFromXmlString(string text, Type type, Encoding encoding)
		{
			using (MemoryStream stream = new MemoryStream(encoding.GetBytes(text)))
			{
				return new XmlSerializer(type).Deserialize(stream);
			}
		}
	}
}
