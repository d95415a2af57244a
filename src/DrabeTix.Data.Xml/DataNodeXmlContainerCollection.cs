/*
 * Presents the child nodes of one XML element as an IList of IDataNode, converting each XmlNode
 * through the DataPool when it is read and appending or removing the wrapped InnerXmlNode when it
 * is written. Positions in the list are positions in the container's ChildNodes, so the XML
 * element is the only storage for the elements. There are two modes. In the fixed mode the
 * container element is given and kept. In the optional mode the container is a named child of a
 * DataNode: it is created on the first insert and detached again once it has no children, so code
 * must allow xmlContainerNode to be null.
 */
using System;
using System.Collections;
using System.Xml;

namespace DrabeTix.Data.Xml
{
    public class DataNodeXmlContainerCollection : DataNodeCollection, IList
    {
        /// <summary>
        /// Turns each XmlNode child into the IDataNode returned to callers.
        /// </summary>
        protected DataPool dataPool;

        /// <summary>
        /// Parent whose InnerXmlNode holds the optional container; it stays null when the
        /// fixed-mode constructor is used.
        /// </summary>
        protected IDataNode containerDataNode;

        /// <summary>
        /// Element whose ChildNodes are the elements of this list; null while an optional container
        /// does not exist.
        /// </summary>
        protected XmlNode xmlContainerNode;

        /// <summary>
        /// XPath used to find the optional container, and the name passed to
        /// GetSequencedXmlChildNode when it is created.
        /// </summary>
        protected string subNodeName;

        /// <summary>
        /// When true, emptying the list removes the container element from its parent.
        /// </summary>
        protected bool isOptional;

        /// <summary>
        /// Fixed mode: the container must exist, and with isOptional false
        /// RemoveXmlContainerIfEmpty never nulls it.
        /// </summary>
        internal DataNodeXmlContainerCollection(DataPool dataPool, XmlNode xmlContainerNode)
        {
            if (xmlContainerNode == null)
            {
                throw new ArgumentNullException("xmlContainerNode");
            }

            this.dataPool = dataPool;
            this.xmlContainerNode = xmlContainerNode;

            this.isOptional = false;
        }

        /// <summary>
        /// Optional mode: an empty name is rejected like null, because it is used both to find the
        /// container and to create it.
        /// </summary>
        internal DataNodeXmlContainerCollection(DataPool dataPool, DataNode containerDataNode, string subNodeName)
        {
            if (subNodeName == null || subNodeName == String.Empty)
            {
                throw new ArgumentNullException("subNodeName", "subNodeName must not be null or empty string");
            }

            this.dataPool = dataPool;
            this.containerDataNode = containerDataNode;
            this.subNodeName = subNodeName;

            // SelectSingleNode returns null when the container is absent, so the collection can
            // start out empty with no element.
            this.xmlContainerNode = this.containerDataNode.InnerXmlNode.SelectSingleNode(subNodeName);
            this.isOptional = true;
        }

        /// <summary>
        /// Add, Remove, Contains, IndexOf and Insert pass the element on to the base List rather
        /// than touching the XML directly.
        /// </summary>
        public override int Add(IDataNode element)
        {
            return List.Add(element);
        }

        public override void Remove(IDataNode element)
        {
            List.Remove(element);
        }

        public override IDataNode this[int index]
        {
            get
            {
                return (IDataNode)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Looks up a child with name as an XPath relative to the container and wraps the first
        /// match. It returns null when there is no container or no match.
        /// </summary>
        public override IDataNode this[string name]
        {
            get
            {
                if (this.xmlContainerNode == null)
                {
                    return null;
                }
                XmlNode resultXmlNode = this.xmlContainerNode.SelectSingleNode(name);
                if (resultXmlNode == null)
                {
                    return null;
                }
                else
                {
                    return this.dataPool.XmlToDataNode(resultXmlNode);
                }
            }
            set
            {
                if (this.xmlContainerNode == null)
                {
                    // With no container there is nothing to replace, so the value is added
                    // instead.
                    Add(value);
                    return;                   
                }

                XmlNode resultXmlNode = this.xmlContainerNode.SelectSingleNode(name);
                if (resultXmlNode == null)
                {
                    Add(value);
                }
                else
                {
                    // The new node takes the matched child's place, so order is kept; only the
                    // first match is replaced.
                    xmlContainerNode.ReplaceChild(value.InnerXmlNode, resultXmlNode);
                }
            }
        }

        public override bool Contains(IDataNode element)
        {
            return List.Contains(element);
        }

        public override int IndexOf(IDataNode element)
        {
            return List.IndexOf(element);
        }

        public override void Insert(int index, IDataNode element)
        {
            List.Insert(index, element);
        }

        public override void RemoveAt(int index)
        {
            // Checks the index against the live ChildNodes before anything is removed, so an
            // invalid index leaves the XML unchanged.
            if (this.xmlContainerNode == null || index < 0 || index >= this.xmlContainerNode.ChildNodes.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            XmlNode childNode = this.xmlContainerNode.ChildNodes[index];
            // Lets the base validation run against the wrapped node before the XML is changed.
            OnValidate(dataPool.XmlToDataNode(childNode));
            this.xmlContainerNode.RemoveChild(childNode);
            RemoveXmlContainerIfEmpty();
        }

        public override void Clear()
        {
            if (this.xmlContainerNode != null)
            {
                // ChildNodes is live and shifts after each removal, so the loop always removes the
                // first node until none are left.
                while (this.xmlContainerNode.ChildNodes.Count > 0)
                {
                    this.xmlContainerNode.RemoveChild(this.xmlContainerNode.ChildNodes[0]);
                }
            }
            // In optional mode this detaches the container too, and the next Add creates a new
            // one.
            RemoveXmlContainerIfEmpty();
        }

        /// <summary>
        /// Counts every child node of the container, with zero when the container does not exist.
        /// </summary>
        public override int Count
        {
            get
            {
                if (this.xmlContainerNode != null)
                {
                    return this.xmlContainerNode.ChildNodes.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public override IEnumerator GetEnumerator()
        {
            return new DataNodeEnumerator(this);
        }

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        object IList.this[int index]
        {
            get
            {
                // Each read wraps the child node at that position through the DataPool.
                if (this.xmlContainerNode == null || index < 0 || index >= this.xmlContainerNode.ChildNodes.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return dataPool.XmlToDataNode(xmlContainerNode.ChildNodes[index]);
            }
            set
            {
                if (this.xmlContainerNode == null || index < 0 || index >= this.xmlContainerNode.ChildNodes.Count)
                {
                    throw new ArgumentOutOfRangeException("indexer");
                }
                // OnValidate runs before the cast, so the element's type is checked before the XML
                // is touched.
                OnValidate(value);

                // value is IDataNode, it's checked in OnValidate()
                XmlNode replacedXmlNode = xmlContainerNode.ChildNodes[index];
                // ReplaceChild keeps the new node at the same index as the one it replaces.
                xmlContainerNode.ReplaceChild(((IDataNode)value).InnerXmlNode, replacedXmlNode);
            }
        }

        /// <summary>
        /// Equality here is XmlNode reference identity, not value equality; the element is cast to
        /// IDataNode without a type check.
        /// </summary>
        bool IList.Contains(object element)
        {
            if (this.xmlContainerNode == null)
            {
                return false;
            }

            for (int i = 0; i < this.xmlContainerNode.ChildNodes.Count; i++)
            {
                if ((object)this.xmlContainerNode.ChildNodes[i] == (object)((IDataNode)element).InnerXmlNode)
                {
                    return true;
                }
            }
            return false;
        }

        int IList.Add(object element)
        {
            OnValidate(element);
            // The returned index is the count before the append. For example, with 3 children the
            // new node lands at index 3 and 3 is returned; with no container it returns 0.
            int result = this.xmlContainerNode == null ? 0 : this.xmlContainerNode.ChildNodes.Count;

            if (this.xmlContainerNode == null)
            {
                // Creates the optional container on demand; this branch is reachable only in
                // optional mode, because only there can the field become null.
                this.xmlContainerNode = containerDataNode.GetSequencedXmlChildNode(subNodeName);
            }

            // value is IDataNode, it's checked in OnValidate()
            this.xmlContainerNode.AppendChild(((IDataNode)element).InnerXmlNode);
            return result;
        }

        void IList.Remove(object element)
        {
            OnValidate(element);

            if (this.xmlContainerNode == null)
            {
                throw new ArgumentException("Remove argument not found", "element");
            }

            // value is IDataNode, it's checked in OnValidate()
            this.xmlContainerNode.RemoveChild(((IDataNode)element).InnerXmlNode);
            // Removing the last child detaches an optional container.
            RemoveXmlContainerIfEmpty();
        }

        int IList.IndexOf(object element)
        {
            if (xmlContainerNode == null)
            {
                return -1;
            }
            // Finds the position by reference identity of the wrapped node, so an equal but
            // different node gives -1.
            XmlNode elementNode = ((IDataNode)element).InnerXmlNode;
            for (int i = 0; i < this.xmlContainerNode.ChildNodes.Count; i++)
            {
                if ((object)this.xmlContainerNode.ChildNodes[i] == elementNode)
                {
                    return i;
                }
            }
            return -1;
        }

        void IList.Insert(int index, object element)
        {
            int count = (this.xmlContainerNode == null) ? 0 : this.xmlContainerNode.ChildNodes.Count;
            // index may equal count to allow appending. For example, with 2 children 0 to 2 are
            // valid and 3 throws.
            if (index < 0 || index > count) throw new ArgumentOutOfRangeException("index");
            OnValidate(element);

            if (this.xmlContainerNode == null)
            {
                this.xmlContainerNode = containerDataNode.GetSequencedXmlChildNode(subNodeName);
            }

            // value is IDataNode, it's checked in OnValidate()
            if (index == xmlContainerNode.ChildNodes.Count)
            {
                this.xmlContainerNode.AppendChild(((IDataNode)element).InnerXmlNode);
            }
            else
            {
                this.xmlContainerNode.InsertBefore(((IDataNode)element).InnerXmlNode, xmlContainerNode.ChildNodes[index]);
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the wrapped children to array[index], array[index+1] and onward; Array.SetValue
        /// throws if the target is too short.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            if (this.xmlContainerNode == null)
            {
                return;
            }
            for (int i = 0; i < this.xmlContainerNode.ChildNodes.Count; i++)
            {
                IDataNode element = this.dataPool.XmlToDataNode(this.xmlContainerNode.ChildNodes[i]);
                array.SetValue(element, index + i);
            }
        }

        /// <summary>
        /// Called after removals; only in optional mode does an empty container leave its parent,
        /// and the field is reset so Add and Insert create it again.
        /// </summary>
        protected void RemoveXmlContainerIfEmpty()
        {
            if (this.isOptional && this.xmlContainerNode != null && this.xmlContainerNode.ChildNodes.Count == 0)
            {
                this.containerDataNode.InnerXmlNode.RemoveChild(xmlContainerNode);
                this.xmlContainerNode = null;
            }
        }

        /// <summary>
        /// Walks the container's ChildNodes and wraps each node as it is read.
        /// </summary>
        private class DataNodeEnumerator : IEnumerator
        {
            IEnumerator innerEnumerator;

            DataNodeXmlContainerCollection collection;

            public DataNodeEnumerator(DataNodeXmlContainerCollection collection)
            {
                this.collection = collection;
                // The container is captured when the enumerator is made, so if it was null then,
                // enumeration yields nothing even after a later Add creates it.
                this.innerEnumerator = (collection.xmlContainerNode == null ? null : collection.xmlContainerNode.ChildNodes.GetEnumerator());
            }

            public bool MoveNext()
            {
                return (this.innerEnumerator == null) ? false : this.innerEnumerator.MoveNext();
            }

            public void Reset()
            {
                if (this.innerEnumerator != null) this.innerEnumerator.Reset();
            }

            public object Current
            {
                get
                {
                    if (this.innerEnumerator != null)
                        return collection.dataPool.XmlToDataNode((XmlNode)this.innerEnumerator.Current);
                    return null;
                }
            }
        }
    }
}
