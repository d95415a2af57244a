/*
 * Manages the "datatypes" section as an ordered set of data type descriptions keyed by their id
 * attribute. Lookup, ordering and navigation come from UniqueContainerBase, and every IDataType
 * returned is a fresh object built by DataType.Factories.Create from the found element. Add and
 * Insert copy the given type's element into this section's document and repoint the caller's
 * object at the copy. Remove refuses a type that a field in the sibling "fields" section still
 * references.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;
using ns = BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL.Data.Xml.Configuration
{
	using XmlElement = System.Xml.XmlElement;
    /// <summary>
    /// Представляет объект для работы с набором описаний типов данных
    /// (Реализует интерфейс IDataTypes)
    /// </summary>
    [Guid("9FF6249E-6C9D-40ff-8952-1874F8cB5C35"), ProgId("BELRAVEL.Data.Xml.Configuration.DataTypes")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class DataTypes : UniqueContainerBase, IDataTypes
    {
        public static readonly string XmlElementName = "datatypes";

        /// <summary>
        /// Creates a detached container whose private XmlDocument holds only a "datatypes" root;
        /// types added to it are imported into that private document.
        /// </summary>
        public DataTypes()
        {
            XmlDocument doc = new XmlDocument();
            element = doc.CreateElement(DataTypes.XmlElementName);
            doc.AppendChild(this.element);
        }

        internal DataTypes(XmlElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Rejects null and any type whose Id is already present, naming it in the exception as
        /// "Name (Id)". The argument must be the concrete DataType class, since it is cast before
        /// use. ImportNode makes a deep copy owned by this container's document, and the caller's
        /// object is switched to that copy before it is appended at the end. Later edits through
        /// the same object therefore change this container.
        /// </summary>
        public void Add(IDataType datatype)
        {
            if (datatype == null)
            {
                throw new ArgumentNullException("datatype");
            }

            if (Contains(datatype))
            {
                throw new BELRAVEL.Exceptions.ElementAlreadyExistsException(
                    "datatype",
                    string.Format("{0} ({1})", datatype.Name, datatype.Id)
                    );
            }

            var dt = (ns.DataType.DataType)datatype;
            dt.Element = (XmlElement)Element.OwnerDocument.ImportNode(dt.Element, true);
            Element.AppendChild(dt.Element);
        }

        /// <summary>
        /// Places datatype directly before position. Both are checked by Id: position must already
        /// be in the container and datatype must not. As in Add, the element is deep-imported and
        /// attached to the caller's object before insertion.
        /// </summary>
        public void Insert(IDataType position, IDataType datatype)
        {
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
                throw new BELRAVEL.Exceptions.ElementNotExistException(
                    "position",
                    String.Format("{0} ({1})", position.Name, position.Id)
                    );
            }

            if (Contains(datatype))
            {
                throw new BELRAVEL.Exceptions.ElementAlreadyExistsException(
                    "datatype",
                    String.Format("{0} ({1})", datatype.Name, datatype.Id)
                    );
            }

            var dt = (ns.DataType.DataType)datatype;
            var pos = (ns.DataType.DataType)position;
            dt.SetElement((XmlElement)element.OwnerDocument.ImportNode(dt.Element, true));
            Element.InsertBefore(dt.Element, pos.Element);
        }

        /// <summary>
        /// Null is ignored. When this section sits under a parent, each field in the sibling
        /// "fields" section is checked. The first field whose own DataTypes holds this Id causes
        /// ElementInUseException with that field's name, leaving the document unchanged. Otherwise
        /// the element is removed from this section and the object's Element is set to null,
        /// detaching it from the document.
        /// </summary>
        public void Remove(IDataType datatype)
        {
            if (datatype == null)
            {
                return;
            }

            if (Element.ParentNode != null)
            {
                XmlElement fieldsElement = (XmlElement)Element.ParentNode.SelectSingleNode("./" + ns.Fields.XmlElementName);
                if (fieldsElement != null)
                {
                    Fields fields = new Fields(fieldsElement);
                    for (int i = 0; i < fields.Count; i++)
                    {
                        IField field = fields.GetByIndex(i);
                        if (field != null)
                        {
                            for (int j = 0; j < field.DataTypes.Count; j++)
                            {
                                if (field.DataTypes.GetById(datatype.Id) != null)
                                {
                                    throw new BELRAVEL.Exceptions.ElementInUseException("datatype", field.Name);
                                }
                            }
                        }
                    }
                }
            }

            var dt = (ns.DataType.DataType)datatype;
            if (dt.Element != null)
            {
                this.Element.RemoveChild(dt.Element);
            }
            dt.Element = null;
        }

        /// <summary>
        /// GetById, GetByIndex, First, Last, Next and Prev all pass the element found by the base
        /// class to DataType.Factories.Create, so every call returns a new object over the same
        /// element.
        /// </summary>
        public IDataType GetById(string id)
        {
            return ns.DataType.Factories.Create(base.Get(id));
        }

        public IDataType GetByIndex(int index)
        {
            return ns.DataType.Factories.Create(base.Get(index));
        }

        /// <summary>
        /// False for null; otherwise membership is decided by Id alone, so a different object
        /// describing the same id counts as contained.
        /// </summary>
        public bool Contains(IDataType datatype)
        {
            return datatype != null && base.Contains(datatype.Id);
        }

        public bool Contains(string id)
        {
            return base.Contains(id);
        }

        public IDataType First
        {
            get
            {
                return ns.DataType.Factories.Create(base.GetFirst());
            }
        }

        public IDataType Last
        {
            get
            {
                return ns.DataType.Factories.Create(base.GetLast());
            }
        }

        /// <summary>
        /// Null argument gives null; otherwise navigation is by Id, so the given object need not be
        /// one returned by this container.
        /// </summary>
        public IDataType Next(IDataType datatype)
        {
            if (datatype != null)
            {
                return this.Next(datatype.Id);
            }
            return null;
        }

        public IDataType Next(string id)
        {
            return ns.DataType.Factories.Create(base.GetNext(id));
        }

        public IDataType Prev(IDataType datatype)
        {
            if (datatype != null)
            {
                return this.Prev(datatype.Id);
            }
            return null;
        }

        public IDataType Prev(string id)
        {
            return ns.DataType.Factories.Create(base.GetPrev(id));
        }

        /// <summary>
        /// -1 for a null argument; otherwise the position comes from UniqueContainerBase by Id.
        /// </summary>
        public int IndexOf(IDataType datatype)
        {
            if (datatype != null)
            {
                return this.IndexOf(datatype.Id);
            }
            return -1;
        }

        public int IndexOf(string id)
        {
            return base.IndexOf(id);
        }

        /// <summary>
        /// Builds a snapshot list by walking First and Next before returning, so adding or removing
        /// types while enumerating does not disturb the loop; each step looks the current item up
        /// again by Id.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            System.Collections.Generic.List<IDataType> dataTypes = new System.Collections.Generic.List<IDataType>();
            for (IDataType field = this.First; field != null; field = this.Next(field))
            {
                dataTypes.Add(field);
            }
            return dataTypes.GetEnumerator();
        }

        /// <summary>
        /// COM enumeration entry point; returns the same snapshot enumerator.
        /// </summary>
        IEnumerator IDataTypes._NewEnum()
        {
            return this.GetEnumerator();
        }
    }
}
