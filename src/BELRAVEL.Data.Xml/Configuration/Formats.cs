using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;

namespace BELRAVEL.Data.Xml.Configuration
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// Represents a collection of formats in the configuration.
	/// </summary>
	public class Formats : UniqueContainerBase, IFormats
	{
		/// <summary>
		/// Specifies the XML element name.
		/// </summary>
		public static readonly string XmlElementName = "formats";
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Formats"/> class.
		/// </summary>
		/// <param name="element">The XmlElement that is used to store the parameters.</param>
		internal Formats(XmlElement element) : base(element)
		{
		}

		/// <summary>
		/// Adds the specified format.
		/// </summary>
		/// <param name="format">The <see cref="IFormat"/> object to add to the collection.</param>
		/// <exception cref="BELRAVEL.Exceptions.ElementAlreadyExistsException">An attempt is made to add a format with duplicate id.</exception>
		/// <exception cref="System.ArgumentNullException">An attempt is made to add null format.</exception>
		public void Add(IFormat format)
		{
			// Null is rejected before the duplicate test.
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}
			if (Contains(format))
			{
				throw new BELRAVEL.Exceptions.ElementAlreadyExistsException("format", string.Format("{0} ({1})", format.Name, format.Id));

			}
			// Only concrete Format instances work; other IFormat implementations fail the cast.
			BELRAVEL.Data.Xml.Configuration.Format.Format casted = (BELRAVEL.Data.Xml.Configuration.Format.Format) format;
			// The element is deep-imported into this document so the appended node belongs to it;
			// the object then wraps the copy.
			casted.Element = (XmlElement) this.Element.OwnerDocument.ImportNode(casted.Element, true);
			Element.AppendChild(casted.Element);
		}

		/// <summary>
		/// Inserts the specified <see cref="IFormat"/> object at the location to the specified relative to the given position.
		/// </summary>
		/// <param name="position">The format before or after which the new format will be added.</param>
		/// <param name="format">The format to insert.</param>
		/// <exception cref="BELRAVEL.Exceptions.ElementAlreadyExistsException">An attempt is made to add another format with duplicate id.</exception>
		/// <exception cref="BELRAVEL.Exceptions.ElementNotExistException">An attempt is made to add after a noformat that doesn't exist in the collection.</exception>
		/// <exception cref="System.ArgumentNullException">An attempt is made to add null format.</exception>
		public void Insert(IFormat position, IFormat format)
		{
			// Argument and existence checks all run before any document change.
			if (position == null)
			{
				throw new ArgumentNullException("position");
			}
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}
			if (!Contains(position))
			{
				throw new BELRAVEL.Exceptions.ElementNotExistException("position", string.Format("{0} ({1})", position.Name, position.Id));

			}
			if (Contains(format))
			{
				throw new BELRAVEL.Exceptions.ElementAlreadyExistsException("format", string.Format("{0} ({1})", format.Name, format.Id));

			}
			// Both arguments must be concrete Format instances.
			BELRAVEL.Data.Xml.Configuration.Format.Format casted = (BELRAVEL.Data.Xml.Configuration.Format.Format) format;
			BELRAVEL.Data.Xml.Configuration.Format.Format relative = (BELRAVEL.Data.Xml.Configuration.Format.Format) position;
			casted.SetElement((XmlElement) this.element.OwnerDocument.ImportNode(casted.Element, true));
			// The new format goes right before position.
			Element.InsertBefore(casted.Element, relative.Element);
		}

		/// <summary>
		/// Removes the specified format.
		/// </summary>
		/// <param name="format">The format to remove.</param>
		public void Remove(IFormat format)
		{
			// Null is ignored without error.
			if (format == null)
			{
				return;
			}
			// If this collection belong to a Field, then check if the format is used by a field
			// on the same level
			if (Element.ParentNode != null)
			{
				// Only fields that are siblings of this formats element are checked for use.
				XmlElement siblings = (XmlElement) Element.ParentNode.SelectSingleNode("./" + Fields.XmlElementName);
				if (siblings != null)
				{
					Fields fields = new Fields(siblings);
					for (int i = 0; i < fields.Count; i++)
					{
						IField field = fields.GetByIndex(i);
						if (field != null)
						{
							// The inner loop repeats the same lookup for every format of the
							// field; the first hit throws, so the result equals a single check.
							for (int j = 0; j < field.Formats.Count; j++)
							{
								// A field that links to this format blocks removal with
								// ElementInUseException naming that field.
								if (field.Formats.GetById(format.Id) != null)
								{
									throw new BELRAVEL.Exceptions.ElementInUseException("format", field.Name);
								}
							}
						}
					}
				}
			}
			// If the format is not a child here, RemoveChild throws.
			BELRAVEL.Data.Xml.Configuration.Format.Format casted = (BELRAVEL.Data.Xml.Configuration.Format.Format) format;
			if (casted.Element != null)
			{
				Element.RemoveChild(casted.Element);
			}
			// The object is detached, so later use through it sees no element.
			casted.Element = null;
		}

		/// <summary>
		/// Returns the <see cref="IFormat"/> object with the specified identifier.
		/// </summary>
		/// <param name="id">The unique idetifier for the <see cref="IFormat"/> object to retrieve.</param>
		/// <returns>An <see cref="IFormat"/> object.</returns>
		public IFormat GetById(string id)
		{
			// The factory receives null for an unknown id.
			return BELRAVEL.Data.Xml.Configuration.Format.Factories.Create(Get(id));
		}

		/// <summary>
		/// Returns the <see cref="IFormat"/> object with the specified index.
		/// </summary>
		/// <param name="index">The index for the <see cref="IFormat"/> object to retrieve.</param>
		/// <returns>An <see cref="IFormat"/> object.</returns>
		public IFormat GetByIndex(int index)
		{
			return Format.Factories.Create(Get(index));
		}

		/// <summary>
		/// Determines whether the collection contains a spedific <see cref="IFormat"/> object.
		/// </summary>
		/// <param name="format">The <see cref="IFormat"/> to locate in the collection.</param>
		/// <returns>true if the format id is found; otherwise, false.</returns>
		public bool Contains(IFormat format)
		{
			// Null is never contained.
			return format != null && Contains(format.Id);
		}

		/// <summary>
		/// Determines whether the collection contains a spedific <see cref="IFormat"/> object.
		/// </summary>
		/// <param name="id">The format identifier to locate in the collection.</param>
		/// <returns>true if the format id is found; otherwise, false.</returns>
		public new bool Contains(string id)
		{
			return base.Contains(id);
		}

		/// <summary>
		/// Gets the first <see cref="IFormat"/> in the collection.
		/// </summary>
		public IFormat First
		{
			get
			{
				// An empty collection hands null to the factory.
				return BELRAVEL.Data.Xml.Configuration.Format.Factories.Create(GetFirst());
			}
		}


		/// <summary>
		/// Gets the last <see cref="IFormat"/> in the collection.
		/// </summary>
		public IFormat Last
		{
			get
			{
				return BELRAVEL.Data.Xml.Configuration.Format.Factories.Create(GetLast());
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
			// Unknown ids and the last format both pass null to the factory.
			return BELRAVEL.Data.Xml.Configuration.Format.Factories.Create(GetNext(id));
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
			// Unknown ids and the first format both pass null to the factory.
			return BELRAVEL.Data.Xml.Configuration.Format.Factories.Create(GetPrev(id));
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
		public new int IndexOf(string id)
		{
			return base.IndexOf(id);
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> that can iterate through the collection.</returns>
		public new IEnumerator GetEnumerator()
		{
			// Snapshot list, so edits during enumeration do not affect the loop.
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
	}
}
