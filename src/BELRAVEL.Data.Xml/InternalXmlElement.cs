using System;
using System.Collections.Generic;
using System.Xml;

namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// This class can be inharitated from to create descendant classes that 
	/// will provide a good base for typed xml.
	/// </summary>
	/// <remarks>
	/// It does only provide a few protected utility methods and should not be 
	/// used outside the inharitance line. For similar functionality that do not
	/// require inharitance, use the <see cref="BELRAVEL.Data.Xml.XmlElement"/> class.
	/// </remarks>
	public class InternalXmlElement : IInternalXmlElement
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		internal InternalXmlElement()
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="BELRAVEL.Data.Xml.InternalXmlElement"/> class.
		/// </summary>
		/// <param name="element">
		/// A <see cref="System.Xml.XmlElement"/> to bee innclused into it.
		/// This element can not be <see langword="null"/>.
		/// </param>
		internal InternalXmlElement(System.Xml.XmlElement element)
		{
			// The parameterless constructor leaves element null, which is why several helpers
			// check for null.
			if(element == null) { 
				throw new ArgumentNullException("element");
			}
			this.element = element;
		}

		/// <summary>
		/// The <see cref="System.Xml.XmlElement"/> this class encapsulate.
		/// </summary>
		public System.Xml.XmlElement Element
		{
			get 
			{
				return element;
			}
		}

		/// <summary>
		/// Gets the xml element.
		/// </summary>
		public IXmlElement XmlElement
		{
			get 
			{
				// Each access returns a new wrapper over the same node.
				return new XmlElement(Element);
			}
		}

		/// <summary>
		/// The element should contain a <see cref="System.Xml.XmlElement"/>.
		/// </summary>
		protected System.Xml.XmlElement element;

		/// <summary>
		/// Gets the value of an <see cref="System.Xml.XmlAttribute"/> for this element.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix,otherwise <see langword="null"/> is returned.
		/// </param>
		/// <returns>
		/// The value of the <see cref="System.Xml.XmlAttribute"/> or <see langword="null"/> if 
		/// no such element exist.
		/// </returns>
		/// <seealso cref="BELRAVEL.Data.Xml.InternalXmlElement.SetAttribute"/>
		protected string GetAttribute(string name)
		{
			if(element == null) {
				return null;
			}

			// GetNamedItem matches on the qualified name.
			System.Xml.XmlNode attribute = element.Attributes.GetNamedItem(name);
			
			// must exist and be an attribute
			if(attribute == null || attribute.NodeType != System.Xml.XmlNodeType.Attribute) {
				return null;
			}

			return attribute.Value;
		}

		/// <summary>
		/// Sets the value an <see cref="System.Xml.XmlAttribute"/> for this element.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <param name="value">
		/// The value the atribute should have.
		/// </param>
		/// <seealso cref="BELRAVEL.Data.Xml.InternalXmlElement.GetAttribute"/>
		protected void SetAttribute(string name, string value)
		{
			if (element != null) {
				this.GetOrCreateAttribute(name).Value = value;
			}
		}

		/// <summary>
		/// Test for the existence of an attribute for this element.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <returns><see langword="true"/> if the attribute exists; else <see langword="false"/>.</returns>
		protected bool HasAttribute(string name)
		{
			// Unlike GetAttribute, this does not check element for null.
			return element.Attributes.GetNamedItem(name) != null;
		}

		/// <summary>
		/// Removes the specified <see cref="System.Xml.XmlElement"/>.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <seealso cref="BELRAVEL.Data.Xml.InternalXmlElement.SetAttribute"/>
		protected void RemoveAttribute(string name)
		{
			System.Xml.XmlAttribute xmlAttrib = 
				( System.Xml.XmlAttribute ) element.Attributes.GetNamedItem ( name );
			if ( null != xmlAttrib )
			{
				// A missing attribute is ignored.
				element.Attributes.Remove ( xmlAttrib );
			}
		}

		/// <summary>
		/// Gets an <see cref="System.Xml.XmlAttribute"/> for this element
		/// and creates it if it dos not exists.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <returns>
		/// The <see cref="System.Xml.XmlAttribute"/> or a new 
		///	<see cref="System.Xml.XmlAttribute"/> if no such element exist.
		/// </returns>
		protected System.Xml.XmlAttribute GetOrCreateAttribute(string name)
		{
			return InternalXmlElement.GetOrCreateAttribute(element, name);
		}

		/// <summary>
		/// Gets an <see cref="System.Xml.XmlAttribute"/> for an element
		/// and creates it if it dos not exists.
		/// </summary>
		/// <param name="element">
		/// The <see cref="System.Xml.XmlElement"/> that is the owner of the attribute..
		/// </param>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <returns>
		/// The <see cref="System.Xml.XmlAttribute"/> or a new 
		///	<see cref="System.Xml.XmlAttribute"/> if no such element exist.
		/// </returns>
		public static System.Xml.XmlAttribute GetOrCreateAttribute(System.Xml.XmlElement element, string name)
		{
			// got it?
			System.Xml.XmlAttribute xmlAttrib = 
				( System.Xml.XmlAttribute ) element.Attributes.GetNamedItem ( name );
			if ( null == xmlAttrib )
			{
				// nope, lets create one.
				xmlAttrib = element.OwnerDocument.CreateAttribute ( name );
				// CreateAttribute alone leaves the attribute detached; appending it is what
				// attaches it to the element.
				element.Attributes.Append ( xmlAttrib );
			}
			return xmlAttrib;
		}

		/// <summary>
		/// Gets the first child Element with the specified name.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlElement"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <returns>
		/// The first child Element with the name or <see langword="null"/>.
		/// </returns>
		protected System.Xml.XmlElement GetChild(string name)
		{
			// The name is used as an XPath step, so a prefix or predicate in it changes the query.
			// Only the first match is returned.
			return (System.Xml.XmlElement) element.SelectSingleNode("./" + name);
		}

		/// <summary>
		/// Gets the first child Element with the specified name or create 
		/// one if they do not exist.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlElement"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <returns>
		/// The first child Element with the name or a newly created one.
		/// </returns>
		protected System.Xml.XmlElement GetOrCreateChild(string name)
		{
			System.Xml.XmlElement element = (System.Xml.XmlElement) this.element.SelectSingleNode("./" + name);
			if(element == null) {
				// The child must be created by this element's own document, because AppendChild
				// rejects nodes from another document.
				element = this.element.OwnerDocument.CreateElement(name);
				this.element.AppendChild(element);
			}
			return element;
		}

		/// <summary>
		/// Gets the InnerText value of a specified sub element.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlElement"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <returns>
		/// Returns <see langword="null"/> if the sub element is not found else 
		/// its InnerText value.
		/// </returns>
		protected string GetSubText(string name)
		{
			System.Xml.XmlElement element = (System.Xml.XmlElement) Element.SelectSingleNode("./" + name);
			if(element == null) {
				return null;
			}
			return element.InnerText;
		}

		/// <summary>
		/// Sets the InnerText value of a specified sub element.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlElement"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <param name="value">
		/// The new sub element's InnerText value.
		/// </param>
		protected void SetSubText(string name, string value)
		{
			System.Xml.XmlElement element = (System.Xml.XmlElement) Element.SelectSingleNode("./" + name);
			if(element == null) {
				element = Element.OwnerDocument.CreateElement(name);
				Element.AppendChild(element);
			}
			// Setting InnerText replaces all existing children of the sub element.
			element.InnerText = value;
		}

		/// <summary>
		/// Gets an <see cref="System.Xml.XmlDocument"/> document to be used.
		/// </summary>
		protected static XmlDocument document = new XmlDocument();
	}
}
