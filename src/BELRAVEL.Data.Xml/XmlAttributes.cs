using System;
using System.Collections;
using System.Collections.Generic;

namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// This class represents a collection of <see cref="BELRAVEL.Data.Xml.XmlAttributes"/>.
	/// </summary>
	public class XmlAttributes : InternalXmlElement, IXmlAttributes
	{
		/// <summary>
		/// Create a new instance of <see cref="BELRAVEL.Data.Xml.XmlAttributes"/> class.
		/// </summary>
		/// <param name="element">An <see cref="System.Xml.XmlElement"/>
		///	that it's <see langword="Attributes"/> is to be added to the collection.</param>
		public XmlAttributes(System.Xml.XmlElement element) : base(element)
		{ 
		}

		/// <summary>
		/// Test for the existence of an <see cref="BELRAVEL.Data.Xml.IXmlAttribute"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="BELRAVEL.Data.Xml.IXmlAttribute"/> to look for.</param>
		/// <returns><see langword="true"/> if the element contains such an attribute; else <see langword="false"/>.</returns>
		public bool Contains(string name)
		{
			// Returns true even when the attribute's value is empty.
			return HasAttribute(name);
		}

		/// <summary>
		/// Gets a specified <see cref="BELRAVEL.Data.Xml.IXmlAttribute"/> 
		///	and created it if it dos not exist.
		/// </summary>
		public IXmlAttribute this[ string name ]
		{
			get
			{
				// Reading the indexer creates a missing attribute with an empty value, so a lookup
				// changes the document.
				if ( ! Contains( name ) )
				{
					return Add( name );
				}
				else
				{
					return new XmlAttribute( GetOrCreateAttribute ( name ) );
				}
			}
		}

		/// <summary>
		/// Add a new <see cref="BELRAVEL.Data.Xml.IXmlAttribute"/> to the 
		///	<see cref="BELRAVEL.Data.Xml.IXmlAttributes"/> collection.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		public IXmlAttribute Add(string name)
		{
			// Returns the existing attribute when one is present rather than adding a duplicate.
			return new XmlAttribute ( GetOrCreateAttribute ( name ) ) ;
		}

		/// <summary>
		/// Removes the specified attribute.
		/// </summary>
		/// <param name="att">The attribute to remove.</param>
		public void Remove ( IXmlAttribute att )
		{
			att.Remove() ;
		}

		/// <summary>
		/// Sets a <see cref="BELRAVEL.Data.Xml.IXmlAttribute"/> value and creates it if it dos not exist.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <param name="value">The value to be set..</param>
		public void SetValue(string name, string value)
		{
			// Creates the attribute when it is missing.
			SetAttribute ( name, value ) ;
		}

		/// <summary>
		/// Gets a <see cref="BELRAVEL.Data.Xml.IXmlAttribute"/> value.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <returns>The value if the attribute exists; else <see langword="null"/>.</returns>
		public string GetValue(string name)
		{
			return GetAttribute( name );
		}

		/// <summary>
		/// Gets a <see cref="BELRAVEL.Data.Xml.IXmlAttribute"/> value.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="System.Xml.XmlAttribute"/>, this has to be 
		/// the name without any namespace prefix.
		/// </param>
		/// <param name="defaultValue">
		/// The value returned if the attribute does not exists.
		/// </param>
		/// <returns>The value if the attribute exists; else the provided <paramref name="defaultValue"/>.</returns>
		public string GetValue(string name, string defaultValue)
		{
			string result = GetAttribute(name);
			// An empty value counts as present and is returned instead of the default.
			if(result == null) {
				return defaultValue;
			}
			else {
				return result;
			}
		}

		/// <summary>
		/// Gets an <see cref="Enumerator"/> that can be used to iterate through the collection.
		/// </summary>
		/// <returns>An <see cref="Enumerator"/> that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			// Takes a snapshot now, so removing attributes during enumeration does not disturb the
			// iteration.
			List<XmlAttribute> list = new List<XmlAttribute>(Element.Attributes.Count);
			foreach(System.Xml.XmlAttribute attribute in Element.Attributes) {
				list.Add(new XmlAttribute(attribute));
			}

			return list.GetEnumerator();
		}

		/// <summary>
		/// Enumeration entry point for COM and script callers.
		/// </summary>
		IEnumerator IXmlAttributes._NewEnum()
		{
			return GetEnumerator();
		}
	}
}
