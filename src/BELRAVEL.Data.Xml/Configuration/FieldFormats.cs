using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections;

namespace BELRAVEL.Data.Xml.Configuration
{
	using XmlElement = System.Xml.XmlElement;
	using XmlAttribute = System.Xml.XmlAttribute;
	/// <summary>
	/// Represents the data formats for a field.
	/// </summary>
	public class FieldFormats : UniqueContainerBase, IFormats
	{
		/// <summary>
		/// Specifies the XML element name.
		/// </summary>
		public static readonly string XmlElementName = "formats";
		
		/// <summary>
		/// Specifies the XML link name.
		/// </summary>
		public static readonly string XmlLinkName = "link";

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldFormats"/> class.
		/// </summary>
		/// <param name="element">The XmlElement that is used to store the parameters.</param>
		internal FieldFormats(XmlElement element) : base(element)
		{
		}

		/// <summary>
		/// Adds the specified format.
		/// </summary>
		/// <param name="format">The <see cref="IFormat"/> object to add to the collection.</param>
		/// <exception cref="BELRAVEL.Exceptions.ElementAlreadyExistsException">An attempt is made to add a format with duplicate id.</exception>
		/// <exception cref="System.ArgumentNullException">An attempt is made to add null format.</exception>
		/// <remarks>It uses AddToGlobal() to make sure the format will be added to the global formats collection defined on the documnt level, before
		/// is create a link element and append to the links list. AddToGlobal() has no effect if a format element for the specific id already there.</remarks>
		public void Add(IFormat format)
		{
			// Null is rejected before Contains dereferences format.Id.
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}
			if (Contains(format))
			{
				throw new BELRAVEL.Exceptions.ElementAlreadyExistsException("format", string.Format("{0} ({1})", format.Name, format.Id));
			}

			// The global format is ensured before the link is appended so the link always
			// resolves.
			AddToGlobal(format);
			Element.AppendChild(CreateLink(format));
		}

		/// <summary>
		/// Inserts the specified <see cref="IFormat"/> object at the location to the specified relative to the given position.
		/// </summary>
		/// <param name="position">The format before or after which the new format will be added.</param>
		/// <param name="format">The format to insert.</param>
		/// <exception cref="BELRAVEL.Exceptions.ElementAlreadyExistsException">An attempt is made to add another format with duplicate id.</exception>
		/// <exception cref="BELRAVEL.Exceptions.ElementNotExistException">An attempt is made to add after a noformat that doesn't exist in the collection.</exception>
		/// <exception cref="System.ArgumentNullException">An attempt is made to add null format.</exception>
		/// <remarks>It uses AddToGlobal() to make sure the format will be added to the global formats collection defined on the documnt level, before
		/// is create a link element and insert to the links list. AddToGlobal() has no effect if a format element for the specific id already there.</remarks>
		public void Insert(IFormat position, IFormat format)
		{
			if (position == null)
			{
				throw new ArgumentNullException("position");
			}
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}
			// The position must already be linked and the new format must not be; both checks run
			// before any change.
			if (!Contains(position))
			{
				throw new BELRAVEL.Exceptions.ElementNotExistException("position", string.Format("{0} ({1})", position.Name, position.Id));
			}
			if (Contains(format))
			{
				throw new BELRAVEL.Exceptions.ElementAlreadyExistsException("format", string.Format("{0} ({1})", format.Name, format.Id));
			}
			
			AddToGlobal(format);

			// Finds the position's link element, not the global format, as the insertion anchor.
			XmlElement element = Get(position.Id, XmlLinkName);
			// The new link goes directly before position.
			Element.InsertBefore(CreateLink(format), element);
		}

		/// <summary>
		/// Removes the specified format.
		/// </summary>
		/// <param name="format">The format to remove.</param>
		/// <exception cref="BELRAVEL.Exceptions.ElementNotExistException">An attempt is made to remove a link with non-existed id.</exception>
		/// <remarks>Notice that XmlAttribute.Element will be set to null.</remarks>
		public void Remove(IFormat format)
		{
			// A null format is ignored; an unlinked one throws.
			if (format == null)
			{
				return;
			}
			if (!Contains(format))
			{
				throw new BELRAVEL.Exceptions.ElementNotExistException("format", string.Format("{0} ({1})", format.Name, format.Id));
			}
			// Only this field's link is removed; the shared global format remains.
			XmlElement element = Get(format.Id, XmlLinkName);
			if (element != null)
			{
				Element.RemoveChild(element);
			}
		}

		/// <summary>
		/// Returns the <see cref="IFormat"/> object with the specified identifier.
		/// </summary>
		/// <param name="id">The unique idetifier for the <see cref="IFormat"/> object to retrieve.</param>
		/// <returns>An <see cref="IFormat"/> object.</returns>
		public IFormat GetById(string id)
		{
			return BELRAVEL.Data.Xml.Configuration.Format.Factories.Create(GetLinkedElement(id));
		}

		/// <summary>
		/// Returns the <see cref="IFormat"/> object with the specified index.
		/// </summary>
		/// <param name="index">The index for the <see cref="IFormat"/> object to retrieve.</param>
		/// <returns>An <see cref="IFormat"/> object.</returns>
		public IFormat GetByIndex(int index)
		{
			return Format.Factories.Create(GetLinkedElement(index));
		}

		/// <summary>
		/// Determines whether the collection contains a spedific <see cref="IFormat"/> object.
		/// </summary>
		/// <param name="format">The <see cref="IFormat"/> to locate in the collection.</param>
		/// <returns>true if the format id is found; otherwise, false.</returns>
		public bool Contains(IFormat format)
		{
			// format.Id is read without a null check; internal callers test for null first.
			return Contains(format.Id);
		}

		/// <summary>
		/// Determines whether the collection contains a spedific <see cref="IFormat"/> object.
		/// </summary>
		/// <param name="id">The format identifier to locate in the collection.</param>
		/// <returns>true if the format id is found; otherwise, false.</returns>
		public bool Contains(string id)
		{
			// True only if both the link and the global element for the id exist.
			return GetLinkedElement(id) != null;
		}

		/// <summary>
		/// Gets the first <see cref="IFormat"/> in the collection.
		/// </summary>
		public IFormat First
		{
			get
			{
				return GetByIndex(0);
			}
		}


		/// <summary>
		/// Gets the last <see cref="IFormat"/> in the collection.
		/// </summary>
		public IFormat Last
		{
			get
			{
				// An empty collection gives null rather than calling GetByIndex(-1).
				if (Count <= 0)
				{
					return null;
				}
				return GetByIndex(Count - 1);
			}
		}

		/// <summary>
		/// Gets the next <see cref="IFormat"/> in the collection.
		/// </summary>
		/// <param name="format">The format to start from.</param>
		/// <returns>The format after the specified format.</returns>
		public IFormat Next(IFormat format)
		{
			if (format != null)
			{
				return Next(format.Id);
			}
			return null;
		}
		
		/// <summary>
		/// Gets the next <see cref="IFormat"/> in the collection.
		/// </summary>
		/// <param name="id">The id of the format to start from.</param>
		/// <returns>The format after the specified format.</returns>
		public IFormat Next(string id)
		{
			int index = IndexOf(id);
			if (index >= 0)
			{
				// Stepping past the end yields null, which stops walking.
				return GetByIndex(++index);
			}
			return null;
		}

		/// <summary>
		/// Gets the previous <see cref="IFormat"/> in the collection.
		/// </summary>
		/// <param name="format">The format to start from.</param>
		/// <returns>The format before the specified format.</returns>
		public IFormat Prev(IFormat format)
		{
			if (format != null)
			{
				return Prev(format.Id);
			}
			return null;
		}
		
		/// <summary>
		/// Gets the previous <see cref="IFormat"/> in the collection.
		/// </summary>
		/// <param name="id">The id of the format to start from.</param>
		/// <returns>The format before the specified format.</returns>
		public IFormat Prev(string id)
		{
			int index = IndexOf(id);
			// Index 0 and -1 (not found) both give null.
			if (index > 0)
			{
				return GetByIndex(--index);
			}
			return null;
		}

		/// <summary>
		/// Gets the index of the specified format in the collection.
		/// </summary>
		/// <param name="format">The format to locate in the collection.</param>
		/// <returns>The index of the specified format.</returns>
		public int IndexOf(IFormat format)
		{
			if (format != null)
			{
				return IndexOf(format.Id);
			}
			return -1;
		}

		/// <summary>
		/// Gets the index of the specified format in the collection.
		/// </summary>
		/// <param name="id">The format identifier to locate in the collection.</param>
		/// <returns>The index of the specified format.</returns>
		public int IndexOf(string id)
		{
			return IndexOf(id, XmlLinkName);
		}

		/// <summary>
		/// gets the number of elements in the collection.
		/// </summary>
		public new int Count
		{
			get
			{
				return base.Count;
			}
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> that can iterate through the collection.</returns>
		public new IEnumerator GetEnumerator()
		{
			// Builds a full list first, so the enumerator is unaffected by later edits.
			List<IFormat> list = new List<IFormat>();
			for (IFormat format = First; format != null; format = Next(format))
			{
				list.Add(format);
			}
			return list.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection for Visual Basic.
		/// </summary>
		System.Collections.IEnumerator IFormats._NewEnum()
		{
			return this.GetEnumerator();
		}
		
		private XmlElement GetLinkedElement(string id)
		{
			if (Element == null || Element.OwnerDocument == null)
			{
				return null;
			}
			// Without a local link the id is treated as absent even if defined globally.
			if (Get(id, XmlLinkName) == null)
			{
				return null;
			}
			return GetGlobalFormat(id);
		}
		
		private XmlElement GetLinkedElement(int index)
		{
			if (Element == null || Element.OwnerDocument == null)
			{
				return null;
			}
			XmlElement element = Get(index);
			if (element == null)
			{
				return null;
			}
			// The link's "link" attribute carries the target format id.
			return GetGlobalFormat(element.GetAttribute(XmlLinkName));
		}
		
		private XmlElement GetGlobalFormat(string id)
		{
			// Matches any element in the document with this id, first in document order; the id
			// goes unescaped into the XPath.
			return (XmlElement) Element.OwnerDocument.SelectSingleNode(".//*[@id='" + id + "']");
		}

		private void AddToGlobal(IFormat format)
		{
			// The formats list is expected three levels above this element; missing ancestors skip
			// the global step.
			if (Element.ParentNode != null && Element.ParentNode.ParentNode != null && Element.ParentNode.ParentNode.ParentNode != null)
			{
                // Only a direct "formats" child of that ancestor counts as the global list.
                XmlElement formats = (XmlElement) Element.ParentNode.ParentNode.ParentNode.SelectSingleNode("./" + Formats.XmlElementName);
				if (formats != null)
				{
					Formats formatsCollection = new Formats(formats);
					// Existing global formats are left as they are; only missing ids are added.
					if (formatsCollection.GetById(format.Id) == null)
					{
						formatsCollection.Add(format);
					}
				}
			}
		}

		private XmlElement CreateLink(IFormat format)
		{
			// A link has a new GUID as its own id and the target format id in "link".
			XmlElement link = element.OwnerDocument.CreateElement(Format.Format.XmlElementName);

			XmlAttribute attribute = element.OwnerDocument.CreateAttribute(UniqueXmlElement.XmlIdName);
			attribute.Value = Guid.NewGuid().ToString();
			link.Attributes.Append(attribute);

			attribute = element.OwnerDocument.CreateAttribute(XmlLinkName);
			attribute.Value = format.Id;
			link.Attributes.Append(attribute);

			return link;
		}
	}
}
