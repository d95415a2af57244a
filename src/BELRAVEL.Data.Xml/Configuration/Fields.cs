using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;

namespace BELRAVEL.Data.Xml.Configuration
{
	using XmlElement = System.Xml.XmlElement;
    /// <summary>
    /// Represents a collection of fields in the parameters.
    /// </summary>
    public class Fields : UniqueContainerBase, IFields, IFields2
    {
        /// <summary>
        /// Specifies the XML element name.
        /// </summary>
        public static readonly string XmlElementName = "fields";

        /// <summary>
        /// Initializes a new instance of the <see cref="Fields"/> class.
        /// </summary>
        /// <param name="element">The XmlElement that is used to store the parameters.</param>
        public Fields(XmlElement element) : base(element)
        {
        }

        /// <summary>
        /// Adds the specified field.
        /// </summary>
        /// <param name="field">The <see cref="IField"/> object to add to the collection.</param>
        /// <exception cref="BELRAVEL.Exceptions.ElementAlreadyExistsException">An attempt is made to add a field with duplicate id.</exception>
        /// <exception cref="System.ArgumentNullException">An attempt is made to add null field.</exception>
        public void Add(IField field)
        {
            // Null is rejected up front; Contains itself returns false for null.
            if (field == null)
            {
                throw new ArgumentNullException("field");

            }
            // Uniqueness is by id, so two field objects sharing an id cannot both be added.
            if (Contains(field))
            {
                throw new BELRAVEL.Exceptions.ElementAlreadyExistsException("field", string.Format("{0} ({1})", field.Name, field.Id));

            }

            // Only the concrete Field type is accepted; any other IField implementation throws
            // InvalidCastException here.
            Field casted = (Field) field;
            // Duplicate the field element into this document so we wouldn't worry about if the field is existed in other document or in the installed product paths.
            casted.SetElement((XmlElement) this.element.OwnerDocument.ImportNode(casted.Element, true));
            // The imported copy is the one appended, and the passed object now wraps it.
            element.AppendChild(casted.Element);
        }

        /// <summary>
        /// Inserts the specified <see cref="IField"/> object at the location to the specified relative to the given position.
        /// </summary>
        /// <param name="position">The field before or after which the new field will be added.</param>
        /// <param name="field">The field to insert.</param>
        /// <exception cref="BELRAVEL.Exceptions.ElementAlreadyExistsException">An attempt is made to add another field with duplicate id.</exception>
        /// <exception cref="BELRAVEL.Exceptions.ElementNotExistException">An attempt is made to add after a nofield that doesn't exist in the collection.</exception>
        /// <exception cref="System.ArgumentNullException">An attempt is made to add null field.</exception>
        public void Insert(IField position, IField field)
        {
            // All argument checks come before the import, so a failed insert leaves the document
            // untouched.
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }
            if (!Contains(position))
            {
                throw new BELRAVEL.Exceptions.ElementNotExistException("position", string.Format("{0} ({1})", position.Name, position.Id));

            }
            if (Contains(field))
            {
                throw new BELRAVEL.Exceptions.ElementAlreadyExistsException("field", string.Format("{0} ({1})", field.Name, field.Id));

            }
            
            // Both arguments must be concrete Field instances.
            Field casted = (Field) field;
            Field relative = (Field) position;
            // Duplicate the field element into this document so we wouldn't worry about if the field is existed in other document or in the installed product paths.
            casted.SetElement((XmlElement) this.element.OwnerDocument.ImportNode(casted.Element, true));
            // relative.Element must be a child of this element for InsertBefore to succeed, which
            // Contains(position) is relied on for.
            Element.InsertBefore(casted.Element, relative.Element);
        }

        /// <summary>
        /// Removes the specified field.
        /// </summary>
        /// <param name="field">The field to remove.</param>
        public void Remove(IField field)
        {
            // Null is silently ignored.
            if (field == null)
            {
                return;
            }
            // There is no Contains check; RemoveChild throws if the element is not a child here.
            Field casted = (Field) field;
            if (casted.Element != null)
            {
                element.RemoveChild(casted.Element);
            }
            // To make sure the field will be removed from all other collections to which it belonged.
            casted.SetElement(null);
        }

        /// <summary>
        /// Returns the <see cref="IField"/> object with the specified identifier.
        /// </summary>
        /// <param name="id">The unique idetifier for the <see cref="IField"/> object to retrieve.</param>
        /// <returns>An <see cref="IField"/> object.</returns>
        public IField GetById(string id)
        {
            // A missing id gives null rather than an empty field.
            XmlElement element = Get(id);
            if (element == null)
            {
                return null;
            }
            return new Xml.Configuration.Field(element);
        }

        /// <summary>
        /// Returns the <see cref="IField"/> object with the specified name.
        /// </summary>
        /// <param name="id">The unique name for the <see cref="IField"/> object to retrieve.</param>
        /// <returns>An <see cref="IField"/> object.</returns>
        public IField GetByName(string id)
        {
            // Looks up by the "name" attribute; the parameter named id holds a field name.
            XmlElement element = Get(id, "name");
            if (element == null)
            {
                return null;
            }
            return new Xml.Configuration.Field(element);
        }

        /// <summary>
        /// Returns the <see cref="IField"/> object with the specified index.
        /// </summary>
        /// <param name="index">The index for the <see cref="IField"/> object to retrieve.</param>
        /// <returns>An <see cref="IField"/> object.</returns>
        public IField GetByIndex(int index)
        {
            // An out-of-range index gives null.
            XmlElement element = Get(index);
            if (element == null)
            {
                return null;
            }
            return new Xml.Configuration.Field(element);
        }

        /// <summary>
        /// Determines whether the collection contains a spedific <see cref="IField"/> object.
        /// </summary>
        /// <param name="field">The <see cref="IField"/> to locate in the collection.</param>
        /// <returns>true if the field id is found; otherwise, false.</returns>
        public bool Contains(IField field)
        {
            // A null field is never contained in the collection.
            return field != null && Contains(field.Id);
        }

        /// <summary>
        /// Determines whether the collection contains a spedific <see cref="IField"/> object.
        /// </summary>
        /// <param name="id">The field identifier to locate in the collection.</param>
        /// <returns>true if the field id is found; otherwise, false.</returns>
        public new bool Contains(string id)
        {
            // Hides the base member only to expose it through this class's interfaces.
            return base.Contains(id);
        }

        /// <summary>
        /// Gets the first <see cref="IField"/> in the collection.
        /// </summary>
        public IField First
        {
            get
            {
                // An empty collection returns null.
                XmlElement element = GetFirst();
                if (element == null)
                {
                    return null;
                }
                return new Xml.Configuration.Field(element);
            }
        }

        /// <summary>
        /// Gets the last <see cref="IField"/> in the collection.
        /// </summary>
        public IField Last
        {
            get
            {
                XmlElement element = GetLast();
                if (element == null)
                {
                    return null;
                }
                return new Xml.Configuration.Field(element);
            }
        }

        /// <summary>
        /// Gets the next <see cref="IField"/> in the collection.
        /// </summary>
        /// <param name="field">The field to start from.</param>
        /// <returns>The field after the specified field.</returns>
        public IField Next(IField field)
        {
            if (field != null)
            {
                return Next(field.Id);
            }
            return null;
        }
        
        /// <summary>
        /// Gets the next <see cref="IField"/> in the collection.
        /// </summary>
        /// <param name="id">The id of the field to start from.</param>
        /// <returns>The field after the specified field.</returns>
        public IField Next(string id)
        {
            // An unknown id or the last field both return null.
            XmlElement element = GetNext(id);
            if (element == null)
            {
                return null;
            }
            return new Xml.Configuration.Field(element);
        }

        /// <summary>
        /// Gets the previous <see cref="IField"/> in the collection.
        /// </summary>
        /// <param name="field">The field to start from.</param>
        /// <returns>The field before the specified field.</returns>
        public IField Prev(IField field)
        {
            if (field != null)
            {
                return Prev(field.Id);
            }
            return null;
        }
        
        /// <summary>
        /// Gets the previous <see cref="IField"/> in the collection.
        /// </summary>
        /// <param name="id">The id of the field to start from.</param>
        /// <returns>The field before the specified field.</returns>
        public IField Prev(string id)
        {
            // An unknown id or the first field both return null.
            XmlElement element = GetPrev(id);
            if (element == null)
            {
                return null;
            }
            return new Xml.Configuration.Field(element);
        }

        /// <summary>
        /// Gets the index of the specified field in the collection.
        /// </summary>
        /// <param name="field">The field to locate in the collection.</param>
        /// <returns>The index of the specified field.</returns>
        public int IndexOf(IField field)
        {
            if (field != null)
            {
                return IndexOf(field.Id);
            }
            return -1;
        }

        /// <summary>
        /// Gets the index of the specified field in the collection.
        /// </summary>
        /// <param name="id">The field identifier to locate in the collection.</param>
        /// <returns>The index of the specified field.</returns>
        public new int IndexOf(string id)
        {
            // Hides the base method to expose it through IFields.
            return base.IndexOf(id);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> that can iterate through the collection.</returns>
        public new IEnumerator GetEnumerator()
        {
            // Snapshot enumeration; edits during iteration do not disturb the loop.
            List<IField> list = new List<IField>();
            for (IField field = First; field != null; field = Next(field))
            {
                list.Add(field);
            }
            return list.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the collection for Visual Basic.
        /// </summary>
        System.Collections.IEnumerator IFields._NewEnum()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adds a new field with the specified name to the end of the collection.
        /// </summary>
        /// <param name="fieldName">The name of the field to add to the collection.</param>
        void IFields2.Add(string fieldName)
        {
            // The new field gets a fresh id from the Field constructor, so the duplicate check
            // rarely triggers here.
            Field field = new Field(fieldName);
            Add(field);
        }
    }
}
