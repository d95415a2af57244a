using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// This class represents a collection of <see cref="BELRAVEL.Data.Xml.XmlElements"/>.
	/// </summary>
	public class XmlElements : InternalXmlElement, IXmlElements
	{ 
		/// <summary>
		/// Create a new instance of <see cref="BELRAVEL.Data.Xml.XmlElements"/> class.
		/// </summary>
		/// <param name="element">An <see cref="System.Xml.XmlElement"/>
		///	that it's <see langword="XmlElement"/> sub elements are to be added to the collection.</param>
		public XmlElements(System.Xml.XmlElement element) : base(element)
		{ 
		}

		/// <summary>
		/// Test for the existence of an <see cref="BELRAVEL.Data.Xml.IXmlElement"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="BELRAVEL.Data.Xml.IXmlElement"/> to look for.</param>
		/// <returns><see langword="true"/> if the element contains such an element; else <see langword="false"/>.</returns>
		public bool Contains(string name)
		{
			// Matches by name through XPath and considers only the first such child.
			return GetChild( name ) != null;
		}

		/// <summary>
		/// Gets a specified <see cref="BELRAVEL.Data.Xml.IXmlElement"/> 
		///	and create it if it dos not exist.
		/// </summary>
		public IXmlElement this[ string name ]
		{
			get
			{
				// Reading the indexer creates the child when it is missing, so a lookup changes
				// the document.
				if ( ! Contains( name ) )
				{
					return Add( name );
				}
				else
				{
					return new XmlElement( GetChild( name ) );
				}
			}
		}

		/// <summary>
		/// Add a new <see cref="BELRAVEL.Data.Xml.IXmlElement"/> to the 
		///	<see cref="BELRAVEL.Data.Xml.IXmlElements"/> collection.
		/// </summary>
		public IXmlElement Add(string name)
		{
			// create just one element
			System.Xml.XmlElement childElement = 
				element.OwnerDocument.CreateElement ( name ) ;
			// Always appends, even when a child with this name exists, so duplicates can occur.
			// The indexer returns only the first of them.
			element.AppendChild ( childElement ) ;
			return new XmlElement ( childElement ) ;
		}

		/// <summary>
		/// Removes the specified element.
		/// </summary>
		/// <param name="element">The element to remove.</param>
		public void Remove ( IXmlElement element )
		{
			element.Remove() ;
		}

		/// <summary>
		/// Gets an <see cref="Enumerator"/> that can be used to iterate through the collection.
		/// </summary>
		/// <returns>An <see cref="Enumerator"/> that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			List<XmlElement> list = new List<XmlElement>();
			// Only element nodes are included, and the list is a snapshot taken now.
			foreach(System.Xml.XmlNode n in Element.ChildNodes) { 
				if(n.NodeType == XmlNodeType.Element) {
					list.Add(new XmlElement((System.Xml.XmlElement) n));
				}
			}
			return list.GetEnumerator();
		}

		IEnumerator IXmlElements._NewEnum()
		{
			return GetEnumerator();
		}
	}
}
