using System;
using System.Collections;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// XmlPropertySet provides an implementation of the IPropertySet interface backed
	/// by an underlying XML node.  This class will retrieve and store XML attributes
	/// on the backing node.<br><br>
	/// 
	/// Implementation note: implementations depend on the source being a valid
	/// XML node having a backing document.
	/// </summary>
	public class XmlPropertySet : IPropertySetInternal
	{
		private XmlNode _XmlNode;

		/// <summary>
		/// Initialize an IPropertySet around the given node.
		/// </summary>
		public XmlPropertySet(XmlNode xmlNode)
		{
			_XmlNode = xmlNode;
		}

		public XmlNode XmlNode
		{
			get { return _XmlNode; }
			set { _XmlNode = value; }
		}

		#region IPropertySetInternal public methods..

		/// <summary>
		/// Returns a Collection of properties that are currently set.
		/// </summary>
		public virtual System.Collections.Generic.ICollection<string> PropertyKeys
		{
			get
			{
				System.Collections.Generic.ICollection<string> properties = new System.Collections.Generic.List<string>();
				if (_XmlNode == null)
				{
					return properties;
				}
				// Only attributes count as properties. Child elements of the node are never
				// listed.
				XmlAttributeCollection attributes = _XmlNode.Attributes;
				if (attributes == null)
				{
					return properties;
				}

				foreach(XmlAttribute attribute in attributes)
				{
					properties.Add(attribute.Name);
				}
				return properties;
			}
		}

		/// <summary>
		/// Set the specified property to the given value.  If val is <code>null</code> 
		/// the property value will be cleared.
		/// </summary>
		public virtual void setProperty(string name, object val)
		{
			// Unlike getProperty, this has no null check, so it throws when no node is attached.
			_XmlNode.SetAttributeValue(name, val);
		}

		/// <summary>
		/// Returns the value associated with the given property, or <code>null</code> if
		/// the property is not currently set.
		/// </summary>
		public virtual object getProperty(string name)
		{
			if (_XmlNode != null)
			{
				// Returns null when no node is attached, the same as for an unset property.
				return _XmlNode.GetAttributeValue(name);
			}
			return null;
		}

		/// <summary>
		/// Both accessors always throw. Code that takes this as a generic property set must not
		/// read Identifier.
		/// </summary>
		public string Identifier
		{
			get {
				throw new Exception("The method or operation is not implemented.");
			}
			set {
				throw new Exception("The method or operation is not implemented.");
			}
		}
		#endregion
	}
}
