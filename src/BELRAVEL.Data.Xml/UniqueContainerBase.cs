using System.Xml;

namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// This class can be used to create unique containers of any kind.
	/// </summary>
	/// <remarks>
	/// A unique container contains objects that have a unique id (a guid as a string) for every element in the container.
	/// </remarks>
	public class UniqueContainerBase : InternalXmlElement
	{
		/// <summary>
		/// Create a new instance of the container <see cref="BELRAVEL.Data.Xml.UniqueContainerBase"/> class.
		/// </summary>
		internal UniqueContainerBase()
		{ 
		}

		/// <summary>
		/// Create a new instance of the container <see cref="BELRAVEL.Data.Xml.UniqueContainerBase"/> class.
		/// </summary>
		/// <param name="element">A <see cref="System.Xml.XmlElement"/> to bee innclused into it.</param>
		public UniqueContainerBase(System.Xml.XmlElement element) : base(element)
		{ 
		}

		/// <summary>
		/// Get a count of elements. 
		/// </summary>
		public int Count
		{
			get {
				return Nodes.Count;
			}
		}

		/// <summary>
		/// Appends an <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> to the <see cref="BELRAVEL.Data.Xml.UniqueContainerBase"/>.
		/// </summary>
		/// <param name="element">A element <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/>.</param>
		protected void  Append(IUniqueXmlElement element)
		{
			// The new child becomes the last item, at index Count - 1. No check is made for an
			// existing element with the same id.
			this.element.AppendChild(element.Element);
		}

		/// <summary>
		/// Removes the specified child <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/>.
		/// </summary>
		/// <param name="element">A element <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/>.</param>
		protected void Remove(IUniqueXmlElement element)
		{
			// XmlNode.RemoveChild throws if the element is not a child of this container.
			this.element.RemoveChild(element.Element);
		}

		/// <summary>
		/// Gets a <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> with a specific id.
		/// </summary>
		/// <param name="id">The unique id.</param>
		/// <returns>A <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> with a specific id, or <see langword="null"/>.</returns>
		/// <remarks>
		/// If no such element exist has no <see cref="UniqueXmlElement.XmlIdName"/> attribute with that value, <see langword="null"/> is returned. 
		/// </remarks>
		protected System.Xml.XmlElement Get(string id)
		{
			return Get(id, UniqueXmlElement.XmlIdName);
		}

		/// <summary>
		/// Gets a <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> with a specified attribute
		///	value, or <see langword="null"/> if no such element exist. 
		/// </summary>
		/// <param name="id">
		/// The attribute value the element should have.
		/// </param>
		/// <param name="attributeName">
		/// The attribute name the attribute should have.
		/// </param>
		/// <returns>A <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> with a specified attribute
		///	value, or <see langword="null"/> if no such element exist. 
		///</returns>
		protected System.Xml.XmlElement Get(string id, string attributeName)
		{
			// The value is placed inside a single-quoted XPath literal, so it must not contain a
			// single quote. Only the first match is returned.
			return (System.Xml.XmlElement) element.SelectSingleNode("./*[@" + attributeName + "='" + id + "']");
		}

		/// <summary>
		/// Gets a <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> at a specified index.
		/// </summary>
		/// <param name="index">The specified index.</param>
		/// <returns>A <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> at the specified index </returns>
		protected System.Xml.XmlElement Get(int index)
		{
			// The index counts element children only. An index out of range gives null from
			// XmlNodeList.Item.
			return (System.Xml.XmlElement)Nodes.Item(index);
		}

		/// <summary>
		/// Test for the existence of the specified element in the collection..
		/// </summary>
		/// <param name="element"> The element <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> to look for.</param>
		/// <returns><see langword="true"/> if the collection contains the element; else <see langword="false"/>.</returns>
		protected bool Contains(IUniqueXmlElement element)
		{
			if(element == null) {
				return false;
			}

			// Lookup goes by id, so another wrapper over an element with the same id also counts
			// as contained.
			return Contains(element.Id);
		}

		/// <summary>
		/// Test for the existence of the specified element id in the collection..
		/// </summary>
		/// <param name="id"> The element unique id if the <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> to look for.</param>
		/// <returns><see langword="true"/> if the collection contains an element with such an id; else <see langword="false"/>.</returns>
		protected bool Contains(string id)
		{
			return Get(id) != null;
		}

		/// <summary>
		/// Gets the first element in the collection.
		/// </summary>
		/// <returns>The first <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> in the collection.</returns>
		protected System.Xml.XmlElement GetFirst()
		{
			// Returns null when the container is empty, because Item(0) returns null.
			return (System.Xml.XmlElement)Nodes.Item(0);
		}

		/// <summary>
		/// Gets the last element in the collection.
		/// </summary>
		/// <returns>The last <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> in the collection.</returns>
		protected System.Xml.XmlElement GetLast()
		{
			int count = Count;
			if(count == 0) {
				return null;
			}
			// The last index is Count - 1; for example, three children give index 2.
			return (System.Xml.XmlElement)Nodes.Item(count - 1);
		}

		/// <summary>
		/// Returns the next element from the specified element.
		/// </summary>
		/// <param name="element">The next element from this <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/>.</param>
		/// <returns>The next element from the specified element.</returns>
		protected System.Xml.XmlElement GetNext(IUniqueXmlElement element)
		{
			if(element == null) {
				return null;
			}
			return GetNext(element.Id);
		}

		/// <summary>
		///  Returns the next element from the specified element id.
		/// </summary>
		/// <param name="id">The next element from this unique element id.</param>
		/// <returns>The next element from the specified element id.</returns>
		protected System.Xml.XmlElement GetNext(string id)
		{
			System.Xml.XmlElement current = Get(id);
			if(current != null) { 
				// Returns null when the element is the last child.
				return (System.Xml.XmlElement)current.SelectSingleNode("following-sibling::*[1]");
			}
			return null;
		}

		/// <summary>
		/// Returns the previous element from the specified element.
		/// </summary>
		/// <param name="element">The previous element from this <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/>.</param>
		/// <returns>The previous element from the specified element.</returns>
		protected System.Xml.XmlElement GetPrev(IUniqueXmlElement element)
		{
			if (element == null) {
				return null;
			}
			return GetPrev(element.Id);
		}

		/// <summary>
		/// Returns the previous element from the specified element id.
		/// </summary>
		/// <param name="id">The previous element from this unique element id.</param>
		/// <returns>The previous element from the specified element id.</returns>
		protected System.Xml.XmlElement GetPrev(string id)
		{
			System.Xml.XmlElement current = Get(id);
			
			if(current != null) { 
				// Returns null when the element is the first child.
				return (System.Xml.XmlElement)current.SelectSingleNode("preceding-sibling::*[1]");
			}

			return null;
		}

		/// <summary>
		/// Gets the index of an element.
		/// </summary>
		/// <param name="element">The element <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> to get the index of.</param>
		/// <returns>The index of the element in the collection.</returns>
		protected int IndexOf(IUniqueXmlElement element)
		{
			if (element == null)
				return - 1;
			return IndexOf(element.Id);
		}

		/// <summary>
		/// Gets the index of an element from a specified id.
		/// </summary>
		/// <param name="id">The element <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> id to get the index of.</param>
		/// <returns>The index of the element in the collection.</returns>
		protected int IndexOf(string id)
		{
			return IndexOf(id, UniqueXmlElement.XmlIdName);
		}

		/// <summary>
		/// Gets the index of an element from a specified attribute name and id.
		/// </summary>
		/// <param name="id">The element <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> id to get the index of.</param>
		/// <param name="attributeName">The attribut name for the element <see cref="BELRAVEL.Data.Xml.IUniqueXmlElement"/> to get the index of.</param>
		/// <returns>The index of the element in the collection.</returns>
		protected int IndexOf(string id, string attributeName)
		{
			// Uses the same quoted-literal lookup as Get, so the same rule on single quotes
			// applies.
			System.Xml.XmlElement current = (System.Xml.XmlElement) element.SelectSingleNode("./*[@" + attributeName + "='" + id + "']");
			if(current == null) {
				return -1;
			}
			int index = 0;

			// Counting preceding element siblings gives the zero-based position; an element with two
			// element siblings before it yields 2.
			System.Xml.XmlNode sibling = current.PreviousSibling;
			while (sibling != null)
			{
				if (sibling is System.Xml.XmlElement)
					index++;
				sibling = sibling.PreviousSibling;
			}

			return index;
		}

		/// <summary>
		/// Gets the collection of <see cref="System.Xml.XmlNode"/> elements.
		/// </summary>
		protected System.Xml.XmlNodeList Nodes
		{
			get 
			{
				// Evaluated on every access, so it reflects changes made since the previous call.
				return element.SelectNodes("./*");
			}
		}
	}
}
