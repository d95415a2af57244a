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
	/// Represents the data types for a field.
	/// </summary>
	public class FieldDataTypes : UniqueContainerBase, IDataTypes
	{
		/// <summary>
		/// Specifies the XML element name.
		/// </summary>
		public static readonly string XmlElementName = "datatypes";
		
		/// <summary>
		/// Specifies the XML link name.
		/// </summary>
		public static readonly string XmlLinkName = "link";

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldDataTypes"/> class.
		/// </summary>
		/// <param name="element">The XmlElement that is used to store the parameters.</param>
		internal FieldDataTypes(XmlElement element) : base(element)
		{
		}

		/// <summary>
		/// Adds the specified datatype.
		/// </summary>
		/// <param name="datatype">The <see cref="IDataType"/> object to add to the collection.</param>
		/// <exception cref="BELRAVEL.Exceptions.ElementAlreadyExistsException">An attempt is made to add a datatype with duplicate id.</exception>
		/// <exception cref="System.ArgumentNullException">An attempt is made to add null datatype.</exception>
		/// <remarks>It uses AddToGlobal() to make sure the datatype will be added to the global datatypes collection defined on the documnt level, before
		/// is create a link element and append to the links list. AddToGlobal() has no effect if a datatype element for the specific id already there.</remarks>
		public void Add(IDataType datatype)
		{
			// Null is rejected before Contains, which would otherwise dereference datatype.Id.
			if (datatype == null)
			{
				throw new ArgumentNullException("datatype");
			}
			if (Contains(datatype))
			{
				throw new BELRAVEL.Exceptions.ElementAlreadyExistsException("datatype", string.Format("{0} ({1})", datatype.Name, datatype.Id));
			}
			// The global entry is added first so the link written next always resolves;
			// AddToGlobal skips ids that are already there.
			AddToGlobal(datatype);
			Element.AppendChild(CreateLink(datatype));
		}

		/// <summary>
		/// Inserts the specified <see cref="IDataType"/> object at the location to the specified relative to the given position.
		/// </summary>
		/// <param name="position">The datatype before or after which the new datatype will be added.</param>
		/// <param name="datatype">The datatype to insert.</param>
		/// <exception cref="BELRAVEL.Exceptions.ElementAlreadyExistsException">An attempt is made to add another datatype with duplicate id.</exception>
		/// <exception cref="BELRAVEL.Exceptions.ElementNotExistException">An attempt is made to add after a nodatatype that doesn't exist in the collection.</exception>
		/// <exception cref="System.ArgumentNullException">An attempt is made to add null datatype.</exception>
		/// <remarks>It uses AddToGlobal() to make sure the datatype will be added to the global datatypes collection defined on the documnt level, before
		/// is create a link element and insert to the links list. AddToGlobal() has no effect if a datatype element for the specific id already there.</remarks>
		public void Insert(IDataType position, IDataType datatype)
		{
			// Order of checks: nulls, then the position must exist, then the new datatype must
			// not, so nothing is written on any failure.
			if (position == null)
			{
				throw new ArgumentNullException("position");
			}
			if (datatype == null)
			{
				throw new ArgumentNullException("datatype");
			}
			if (!Contains(position))
			{
				throw new BELRAVEL.Exceptions.ElementNotExistException("position", string.Format("{0} ({1})", position.Name, position.Id));
			}
			if (Contains(datatype))
			{
				throw new BELRAVEL.Exceptions.ElementAlreadyExistsException("datatype", string.Format("{0} ({1})", datatype.Name, datatype.Id));
			}
			
			AddToGlobal(datatype);

			// The lookup uses FieldFormats.XmlLinkName; both link names are "link", so it finds
			// the datatype link.
			XmlElement element = Get(position.Id, FieldFormats.XmlLinkName);
			// InsertBefore places the new link ahead of position, so position shifts one index up.
			Element.InsertBefore(CreateLink(datatype), element);
		}

		/// <summary>
		/// Removes the specified datatype.
		/// </summary>
		/// <param name="datatype">The datatype to remove.</param>
		/// <exception cref="BELRAVEL.Exceptions.ElementNotExistException">An attempt is made to remove a link with non-existed id.</exception>
		/// <remarks>Notice that XmlAttribute.Element will be set to null.</remarks>
		public void Remove(IDataType datatype)
		{
			// Removing null is a silent no-op, while an unknown datatype throws.
			if (datatype == null)
			{
				return;
			}
			if (!Contains(datatype))
			{
				throw new BELRAVEL.Exceptions.ElementNotExistException("datatype", string.Format("{0} ({1})", datatype.Name, datatype.Id));
			}
			// Only the link is removed; the global datatype element stays for other fields that
			// may link to it.
			XmlElement element = Get(datatype.Id, XmlLinkName);
			if (element != null)
			{
				Element.RemoveChild(element);
			}
		}

		/// <summary>
		/// Returns the <see cref="IDataType"/> object with the specified identifier.
		/// </summary>
		/// <param name="id">The unique idetifier for the <see cref="IDataType"/> object to retrieve.</param>
		/// <returns>An <see cref="IDataType"/> object.</returns>
		public IDataType GetById(string id)
		{
			return DataType.Factories.Create(GetLinkedElement(id));
		}

		/// <summary>
		/// Returns the <see cref="IDataType"/> object with the specified index.
		/// </summary>
		/// <param name="index">The index for the <see cref="IDataType"/> object to retrieve.</param>
		/// <returns>An <see cref="IDataType"/> object.</returns>
		public IDataType GetByIndex(int index)
		{
			return DataType.Factories.Create(GetLinkedElement(index));
		}

		/// <summary>
		/// Determines whether the collection contains a spedific <see cref="IDataType"/> object.
		/// </summary>
		/// <param name="datatype">The <see cref="IDataType"/> to locate in the collection.</param>
		/// <returns>true if the datatype id is found; otherwise, false.</returns>
		public bool Contains(IDataType datatype)
		{
			// Throws on null because datatype.Id is read unguarded; callers in this class check
			// null first.
			return Contains(datatype.Id);
		}

		/// <summary>
		/// Determines whether the collection contains a spedific <see cref="IDataType"/> object.
		/// </summary>
		/// <param name="id">The datatype identifier to locate in the collection.</param>
		/// <returns>true if the datatype id is found; otherwise, false.</returns>
		public bool Contains(string id)
		{
			// A datatype counts as contained only if the link exists and its id also resolves in
			// the document.
			return GetLinkedElement(id) != null;
		}

		/// <summary>
		/// Gets the first <see cref="IDataType"/> in the collection.
		/// </summary>
		public IDataType First
		{
			get
			{
				return GetByIndex(0);
			}
		}

		/// <summary>
		/// Gets the last <see cref="IDataType"/> in the collection.
		/// </summary>
		public IDataType Last
		{
			get
			{
				// With no elements the Last index would be -1, so null is returned instead.
				if (Count <= 0)
				{
					return null;
				}
				return GetByIndex(Count - 1);
			}
		}

		/// <summary>
		/// Gets the next <see cref="IDataType"/> in the collection.
		/// </summary>
		/// <param name="datatype">The datatype to start from.</param>
		/// <returns>The datatype after the specified datatype.</returns>
		public IDataType Next(IDataType datatype)
		{
			if (datatype != null)
			{
				return Next(datatype.Id);
			}
			return null;
		}
		
		/// <summary>
		/// Gets the next <see cref="IDataType"/> in the collection.
		/// </summary>
		/// <param name="id">The id of the datatype to start from.</param>
		/// <returns>The datatype after the specified datatype.</returns>
		public IDataType Next(string id)
		{
			int index = IndexOf(id);
			if (index >= 0)
			{
				// Past the last link GetByIndex finds no element and returns null, which ends the
				// enumeration loop.
				return GetByIndex(++index);
			}
			return null;
		}

		/// <summary>
		/// Gets the previous <see cref="IDataType"/> in the collection.
		/// </summary>
		/// <param name="datatype">The datatype to start from.</param>
		/// <returns>The datatype before the specified datatype.</returns>
		public IDataType Prev(IDataType datatype)
		{
			if (datatype != null)
			{
				return Prev(datatype.Id);
			}
			return null;
		}
		
		/// <summary>
		/// Gets the previous <see cref="IDataType"/> in the collection.
		/// </summary>
		/// <param name="id">The id of the datatype to start from.</param>
		/// <returns>The datatype before the specified datatype.</returns>
		public IDataType Prev(string id)
		{
			int index = IndexOf(id);
			// Index 0 has no predecessor and -1 means not found; both return null.
			if (index > 0)
			{
				return GetByIndex(--index);
			}
			return null;
		}

		/// <summary>
		/// Gets the index of the specified datatype in the collection.
		/// </summary>
		/// <param name="datatype">The datatype to locate in the collection.</param>
		/// <returns>The index of the specified datatype.</returns>
		public int IndexOf(IDataType datatype)
		{
			if (datatype != null)
			{
				return IndexOf(datatype.Id);
			}
			return -1;
		}

		/// <summary>
		/// Gets the index of the specified datatype in the collection.
		/// </summary>
		/// <param name="id">The datatype identifier to locate in the collection.</param>
		/// <returns>The index of the specified datatype.</returns>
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
			// The enumerator walks a snapshot, so changing the collection while iterating does not
			// affect the loop.
			List<IDataType> list = new List<IDataType>();
			for (IDataType datatype = First; datatype != null; datatype = Next(datatype))
			{
				list.Add(datatype);
			}
			return list.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection for Visual Basic.
		/// </summary>
		System.Collections.IEnumerator IDataTypes._NewEnum()
		{
			return this.GetEnumerator();
		}

		private XmlElement GetLinkedElement(string id)
		{
			if (Element == null || Element.OwnerDocument == null)
			{
				return null;
			}
			// A link must exist for this id in this collection; a global entry alone is not
			// enough.
			if (Get(id, XmlLinkName) == null)
			{
				return null;
			}
			return GetGlobalDataType(id);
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
			// The link element's "link" attribute holds the target id; that id is resolved against
			// the whole document.
			return GetGlobalDataType(element.GetAttribute(XmlLinkName));
		}
		
		private XmlElement GetGlobalDataType(string id)
		{
			// Searches every element with this id anywhere in the document, returning the first
			// match in document order. The id is put straight into the XPath, so an id containing
			// a single quote breaks the query.
			return (XmlElement) Element.OwnerDocument.SelectSingleNode(".//*[@id='" + id + "']");
		}

		private void AddToGlobal(IDataType datatype)
		{
			// The global collection is looked for three levels up from this element; if any
			// ancestor is missing, nothing is added globally.
			if (Element.ParentNode != null && Element.ParentNode.ParentNode != null && Element.ParentNode.ParentNode.ParentNode != null)
			{
                XmlElement datatypes = (XmlElement) Element.ParentNode.ParentNode.ParentNode.SelectSingleNode("./" + DataTypes.XmlElementName);
				if (datatypes != null)
				{
					DataTypes datatypesCollection = new DataTypes(datatypes);
					// Adding happens only when the id is absent, so repeated adds never duplicate
					// a global datatype.
					if (datatypesCollection.GetById(datatype.Id) == null)
					{
						datatypesCollection.Add(datatype);
					}
				}
			}
		}

		private XmlElement CreateLink(IDataType datatype)
		{
			// Each link gets its own fresh GUID as id and points to the datatype through the
			// "link" attribute.
			XmlElement link = element.OwnerDocument.CreateElement(DataType.DataType.XmlElementName);

			XmlAttribute attribute = element.OwnerDocument.CreateAttribute(UniqueXmlElement.XmlIdName);
			attribute.Value = Guid.NewGuid().ToString();
			link.Attributes.Append(attribute);

			attribute = element.OwnerDocument.CreateAttribute(XmlLinkName);
			attribute.Value = datatype.Id;
			link.Attributes.Append(attribute);

			return link;
		}
	}
}
