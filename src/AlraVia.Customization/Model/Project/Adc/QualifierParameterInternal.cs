using System;
using System.Text;
using System.Xml;
using AlraVia.adc.ido.util;

using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.Adc
{
	/// <summary>
	/// Title:       QualifierParameter_Internal
	///
	/// Description: This class represents a QualifierParameter_Internal qualifier argument.
	///
	/// </summary>
	/// <version>BPM.8.0.0.GA</version>
	public class QualifierParameterInternal : IQualifierArgumentInternal, XMLSerializable
	{
		/// <summary>
		/// Identifier of the parameter in the script
		/// </summary>
		private string _identifier = null;

		/// <summary>
		/// Property that is retrieved for the object instance.
		/// </summary>
		private string _propertyType = null;

		private QualifierPropertyInternal _property = null;

		/// <summary>
		/// Property with data type being set
		/// </summary>
		private DataType dataType;

		/// <summary>
		/// Returns the identifier of the parameter
		/// </summary>
		public virtual string getIdentifier()
		{
			return _identifier;
		}

		/// <summary>
		/// Sets the identifier of the parameter
		/// </summary>
		/// <param name="identifier"></param>
		protected internal virtual void setIdentifier(string identifier)
		{
			_identifier = identifier;
		}

		/// <summary>
		/// Returns the property type
		/// </summary>
		public virtual string getPropertyType()
		{
			return _propertyType;
		}

		/// <summary>
		/// Sets the property type
		/// </summary>
		protected internal virtual void setPropertyType(string propertyType)
		{
			_propertyType = propertyType;
			_property = new QualifierPropertyInternal(propertyType);
			// Changing the property type rebuilds the property from the name and resets the data
			// type to UNKNOWN.
			dataType = DataType.UNKNOWN;

		}

		/// <summary>
		/// Returns the property of the parameter
		/// </summary>
		public virtual QualifierPropertyInternal getProperty()
		{
			return _property;
		}

		/// <summary>
		/// Sets the property of the parameter
		/// </summary>
		/// <param name="property"></param>
		protected internal virtual void setProperty(QualifierPropertyInternal property)
		{
			// The property type becomes the property's last path segment. For example, a path of
			// Owner.Name gives "Name".
			_propertyType = property.getPropertyName();
			_property = property;
            dataType = DataType.UNKNOWN;
		}

		/// <summary>
		/// Returns the type of the argument.
		/// </summary>
		public virtual int getType()
		{
			return -1;
		}

		/// <summary>
		/// Constructor just with the identifier of the parameter
		/// </summary>
		public QualifierParameterInternal(string identifier)
		{
			_identifier = identifier;
			_propertyType = null;
			_property = null;
            dataType = DataType.UNKNOWN;
		}

		/// <summary>
		/// Constructor to get an object instance using the property type.
		/// <param name="identifier">Identifier of the parameter in the script.</param>
		/// <param name="propertyType">Property name that will be retrieved for the object instance.</param>
		/// </summary>
		public QualifierParameterInternal(string identifier, string propertyType)
		{
			_identifier = identifier;
			_propertyType = propertyType;
			_property = new QualifierPropertyInternal(propertyType);
			dataType = DataType.UNKNOWN;
		}

		/// <summary>
		/// Constructor to get an object instance using the property type.
		/// <param name="identifier">Identifier of the parameter in the script.</param>
		/// <param name="property">Property name that will be retrieved for the object instance.</param>
		/// </summary>
		public QualifierParameterInternal(string identifier, QualifierPropertyInternal property)
		{
			_identifier = identifier;
			_propertyType = property.getPropertyName();
			_property = property;
			dataType = DataType.UNKNOWN;
		}

		/// <summary>
		/// Constructor to get an object by data type
		/// </summary>
		/// <param name="identifier"></param>
		/// <param name="dataType"></param>
		/// <param name="propertyTypeName"></param>
		public QualifierParameterInternal(string identifier, DataType dataType, string propertyTypeName)
		{
			_identifier = identifier;
			_propertyType = propertyTypeName;
			_property = null;
			this.dataType = dataType;
		}

		/// <summary>
		/// returns if it's active
		/// </summary>		
		public virtual bool isActive()
		{
			return true;
		}

		/// <summary>
		/// Returns the given buffer unchanged; XML conversion is left to external systems.
		/// <param name="buffer">String buffer used to create the XML string.</param>
		/// </summary>
		/// <returns>Returns the String buffer containing the toXML</returns>
		public virtual System.Text.StringBuilder toXML(StringBuilder buffer)
		{
			return buffer;
		}

		/// <summary>
		/// Returns the object in XML format
		/// </summary>		
		public virtual XmlElement toDOM(XmlDocument document)
		{
			XmlElement parameter = document.CreateElement("parameter");
			parameter.SetAttribute("name", _identifier);

			// A property child element takes precedence over the plain property attribute.
			if (_property != null)
			{
				parameter.AppendChild(_property.toDOM(document));
			}
			else if (_propertyType != null)
			{
				parameter.SetAttribute("property", _propertyType);
			}

			return parameter;
		}

		/// <summary>
		/// Fills the parameter from XML, reading its name, property attribute and property or relationship child node.
		/// </summary>
		/// <param name="node">The XMLnode the XSLQualifierItemObject is contained in.</param>
		public virtual void parseDOM(XmlNode node)
		{
			XmlNamedNodeMap attrs = node.Attributes;
			XmlNode n;

			n = attrs.GetNamedItem("name");
			if (n != null)
			{
				_identifier = n.Value;
			}

			n = attrs.GetNamedItem("property");
			if (n != null)
			{
				_propertyType = n.Value;
			}

			// A relationship child is preferred over a property child. Whichever is found replaces
			// any property attribute read above.
			n = XMLFactory.getNodeNamed(node, "relationship");
			if (n == null)
			{
				n = XMLFactory.getNodeNamed(node, "property");
			}

			if (n != null)
			{
				_property = new QualifierPropertyInternal(n);
				_propertyType = _property.getPropertyName();
			}
			else
			{
				if (_propertyType != null)
				{
					// With no child element, a property is built from the attribute alone.
					_property = new QualifierPropertyInternal(_propertyType);
				}
			}
		}

		/// <summary>
		/// Constructor requiring the XML document to create the object.
		/// </summary>
		/// <param name="node">The node containing the object information</param>
		public QualifierParameterInternal(XmlNode node)
		{
			parseDOM(node); /* parse attributes and fields */
		}

		/// <summary>
		/// To string representation to be used for getting object ids for example
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return _identifier;
		}

		/// <summary>
		/// Check if an object is equals to this object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public virtual bool equal(System.Object obj)
		{
			// Equality uses the identifier only, and a parameter with a null identifier never
			// equals anything.
			return (obj is QualifierParameterInternal) && (_identifier != null) && (_identifier.Equals(((QualifierParameterInternal) obj)._identifier));
		}
	}
}
