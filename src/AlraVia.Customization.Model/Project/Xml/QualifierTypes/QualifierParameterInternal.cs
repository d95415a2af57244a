/*
 * Represents a named qualifier parameter and the property it refers to, held both as a name string
 * and as a QualifierPropertyInternal. Constructors and setters keep the string in step with the
 * property object when one is given. It writes a "parameter" element with a name attribute plus
 * either a nested property element or a "property" attribute. parseDOM reads these back,
 * preferring a nested relationship or property child. Equality is by identifier.
 */
using System;
using System.Xml;
using System.Text;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	public class QualifierParameterInternal : IQualifierArgumentInternal, XMLSerializable
	{

		// Constructors/Destructors
		public QualifierParameterInternal(String identifier)
		{
			_identifier = identifier;
			_propertyType = null;
			_property = null;
			dataType = DataType.None;
			
		}
		/// <summary>
		/// The property object is built by splitting the string into a path.
		/// </summary>
		public QualifierParameterInternal(String identifier, String propertyType)
		{
			_identifier = identifier;
			_propertyType = propertyType;
			_property = new QualifierPropertyInternal(propertyType);
			dataType = DataType.None;
			
		}
		/// <summary>
		/// The property must not be null. The stored type is its last path segment, so for property
		/// "a.b.c" the type becomes "c".
		/// </summary>
		public QualifierParameterInternal(String identifier, QualifierPropertyInternal property)
		{
			_identifier = identifier;
			_propertyType = property.getPropertyName();
			_property = property;
			dataType = DataType.None;
		}
		public QualifierParameterInternal(String identifier,DataType dataType,String propertyTypeName)
		{
			_identifier = identifier;
			_propertyType = propertyTypeName;
			_property = null;
			this.dataType = dataType;
		}

		public virtual String getIdentifier()
		{
			return _identifier;
		}
		protected internal virtual void setIdentifier(String identifier)
		{
			_identifier = identifier;
		}

		public virtual String getPropertyType()
		{
			return _propertyType;
		}
		/// <summary>
		/// Rebuilds the property object from the string and resets dataType to None.
		/// </summary>
		protected internal virtual void setPropertyType(String propertyType)
		{
			_propertyType = propertyType;
			_property = new QualifierPropertyInternal(propertyType);
			this.dataType = DataType.None;
		}

		public virtual QualifierPropertyInternal getProperty()
		{
			return _property;
		}
		protected internal virtual void setProperty(QualifierPropertyInternal property)
		{
			_propertyType = property.getPropertyName();
			_property = property;
			this.dataType = DataType.None;
		}

		public virtual int getType()
		{
			return -1;
		}

		public virtual bool isActive()
		{
			return true;
		}
		public virtual StringBuilder toXML(StringBuilder buffer)
		{
			return buffer;
		}

		#region DOM implementation
		public virtual XmlElement toDOM(XmlDocument document)
		{
			// A property object takes precedence over the attribute; when both are null, only the
			// name is written.
			XmlElement result = document.CreateElement("parameter");
			result.SetAttribute("name", _identifier);
			if (null != _property)
			{
				result.AppendChild(_property.toDOM(document));
			}
			else if (null != _propertyType)
			{
				result.SetAttribute("property", _propertyType);
			}

			return result;
		}
		public virtual void parseDOM(XmlNode node)
		{
			XmlNamedNodeMap map = node.Attributes;
			// get name attribute
			XmlNode attr = map.GetNamedItem("name");
			if (null != attr)
				_identifier = attr.Value;
			// get property attribute
			attr = map.GetNamedItem("property");
			if (null != attr)
				_propertyType = attr.Value;
			// get child node
			attr = XMLFactory.getNodeNamed(node, "relationship");
			if (null == attr)
				attr = XMLFactory.getNodeNamed(node, "property");
			if (null != attr)
			{
				_property = new QualifierPropertyInternal(attr);
				_propertyType = _property.getPropertyName();
			}
			else if (null != _propertyType)
			{
				_property = new QualifierPropertyInternal(_propertyType);
			}
		}
		public QualifierParameterInternal(XmlNode node)
		{
			parseDOM(node);
		}
		#endregion DOM implementation

		#region Object operators (overrides)
		public override String ToString()
		{
			return _identifier;
		}
		/// <summary>
		/// This does not override Equals. It compares identifiers case-sensitively, and a null
		/// identifier never matches.
		/// </summary>
		public virtual bool equal(Object obj)
		{
			if (obj is QualifierParameterInternal)
			{
				return ((null != this._identifier)
					&& this._identifier.Equals(((QualifierParameterInternal)obj)._identifier));
			}
			return false;
		}
		#endregion

		// data fields
		private String _identifier;
		private String _propertyType;
		private QualifierPropertyInternal _property;
		private DataType dataType;
	}
}
