/*
 * Keeps an ArrayList of the XmlNodes that an XPath selects under a container data node, and hands
 * them out as data nodes by converting each one through the data pool's XmlToDataNode whenever it
 * is read. Writes go to the XML tree rather than to the list: the public members mostly route
 * through the explicit IList members, which insert, remove or replace children of the container's
 * XmlNode. The list itself is brought up to date by XmlNodeInserted, XmlNodeRemoved and
 * XmlNodeReplaced, and also by the IList indexer setter. hintIndex carries the target position
 * from IList.Insert to XmlNodeInserted, so an insert can be placed directly instead of re-running
 * the XPath.
 */
using System;
using System.Xml;
using System.Collections;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Provides a data node collection of xpath matching set of nodes in a data pool.
	/// </summary>
	public class DataNodeMergedCollection : DataNodeCollection, IList
	{
		/// <summary>
		/// Walks InnerList and converts the current XmlNode into a data node each time Current is
		/// read, so callers never see raw XmlNode objects.
		/// </summary>
		class DataNodeEnumerator: IEnumerator
		{
			IEnumerator innerEnumerator;
			DataNodeMergedCollection collection;

			public DataNodeEnumerator(DataNodeMergedCollection collection)
			{
				this.collection = collection;
				this.innerEnumerator = collection.InnerList.GetEnumerator();
			}

			public bool MoveNext()
			{
				return innerEnumerator.MoveNext();
			}

			public void Reset()
			{
				innerEnumerator.Reset();
			}

			public object Current
			{
				get { return collection.dataPool.XmlToDataNode((XmlNode)innerEnumerator.Current); }
			}
		}

		ArrayList list;

		/// <summary>
		/// A value of -1 means no insert is in progress; any other value is the position that
		/// XmlNodeInserted should use.
		/// </summary>
		int hintIndex = -1;

		DataPool dataPool;

		IDataNode containerDataNode;

		string xpath;

		internal DataNodeMergedCollection(DataPool dataPool, DataNode containerDataNode, string xpath)
		{
			this.dataPool = dataPool;
			this.containerDataNode = containerDataNode;
			this.xpath = xpath;

			// The null check comes after the fields are set, and the XPath matches are captured
			// once, in document order, to fill InnerList.
			if (containerDataNode == null)
				throw new ArgumentNullException("containerDataNode");
			var nodes = this.containerDataNode.InnerXmlNode.SelectNodes(xpath);
			foreach (XmlNode node in nodes)
				InnerList.Add(node);
		}

		/// <summary>
		/// The schema builds the child, and the child is added to the container's ChildNodes, not
		/// to InnerList; this collection learns of it only through its notification methods.
		/// </summary>
		public override IDataNode Add(string name)
		{
			DataSchema schema = dataPool.DataSchema;
			if (schema == null)
				throw new Exception("Creating and adding data node failed, DataPool has no DataSchema set.");

			IDataNode dataNode = schema.CreateChildDataNode(containerDataNode, name);
			containerDataNode.ChildNodes.Add(dataNode);
			return dataNode;
		}

		public override IDataNode Insert(int index, string name)
		{
			DataSchema schema = dataPool.DataSchema;
			if (schema == null)
				throw new Exception("Creating and inserting data node failed, DataPool has no DataSchema set.");

			IDataNode dataNode = schema.CreateChildDataNode(containerDataNode, name);
			containerDataNode.ChildNodes.Insert(index, dataNode);
			return dataNode;
		}

		/// <summary>
		/// List is this object cast to IList, so the call lands in IList.Add, which inserts at
		/// Count and returns that index.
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
			get { return (IDataNode)List[index]; }
			set { List[index] = value; }
		}

		public override IDataNode this[string name]
		{
			get
			{
                // Returns the first node whose name matches, or null when no node matches.
                foreach (XmlNode node in InnerList)
                {
                    if (node.Name == name)
                    {
                        return dataPool.XmlToDataNode(node);
                    }
                }
                return null;
            }
            set
            {
                OnValidate(value);
                XmlNode node = null;
                // The loop has no break, so when several nodes share the name, the last one is the
                // one replaced.
                foreach (XmlNode iter in InnerList)
                {
                    if (iter.Name == name)
                    {
                        node = iter;
                    }
                }
                // With no match, the value is appended through Add(IDataNode) instead of being
                // replaced.
                if (node == null)
                {
                    Add(value);
                    return;
                }
                // InnerList is not touched here; only the XML tree is changed.
                containerDataNode.InnerXmlNode.ReplaceChild(value.InnerXmlNode, node);
            }
        }

        public override bool Contains(IDataNode element)
        {
            // Membership is tested by the wrapped XmlNode reference, not by the data node object.
            return InnerList.Contains(element.InnerXmlNode);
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
            if (index < 0 || index >= InnerList.Count)
                throw new ArgumentOutOfRangeException("index");

            // Only the XML child is removed; InnerList shrinks when XmlNodeRemoved is called for
            // that node.
            containerDataNode.InnerXmlNode.RemoveChild((XmlNode)InnerList[index]);
        }

        public override void Clear()
        {
            // Iterating over a copy keeps the loop off an ArrayList that XmlNodeRemoved may shrink
            // during the removals.
            foreach (XmlNode node in InnerList.ToArray())
            {
                containerDataNode.InnerXmlNode.RemoveChild(node);
            }
        }

        public override int Count
        {
            get { return InnerList.Count; }
        }

        public override IEnumerator GetEnumerator()
        {
            return new DataNodeEnumerator(this);
        }

        int IList.Add(object element)
        {
            // Appending is an insert at Count; the returned value is the index of the new element.
            int index = InnerList.Count;
            List.Insert(index, element);
            return index;
        }

        void IList.Insert(int index, object element)
        {
            // index may equal Count, which means appending, but nothing beyond that.
            if (index < 0 || index > InnerList.Count)
                throw new ArgumentOutOfRangeException("index");

            OnValidate(element);

            hintIndex = index; // ugly hack, speeds up the system.xml notification
            try
            {
                XmlNode node = ((IDataNode)element).InnerXmlNode;
                // An empty collection has no sibling to position against, so the node is passed to
                // the container's ToSequence with its baseType attribute; the cast requires the
                // node to be an XmlElement.
                if (InnerList.Count == 0)
                {
                    ((DataNode)containerDataNode).ToSequence(node, ((XmlElement)node).GetAttribute("baseType"));
                }
                else
                {
                    // With 3 nodes, index 1 inserts before InnerList[1], while index 3 takes the
                    // else branch and inserts after InnerList[2].
                    if (index < InnerList.Count) // insert before
                        containerDataNode.InnerXmlNode.InsertBefore(node, (XmlNode)InnerList[index]);
                    else // last element
                        containerDataNode.InnerXmlNode.InsertAfter(node, (XmlNode)InnerList[index - 1]);
                }
            }
            finally
            {
                // Resetting in finally makes later notifications fall back to a full XPath rebuild
                // even if the insert throws.
                hintIndex = -1;
            }
        }

        void IList.Remove(object element)
        {
            OnValidate(element);
            containerDataNode.InnerXmlNode.RemoveChild(((IDataNode)element).InnerXmlNode);
        }

        bool IList.IsReadOnly
        {
            get { return InnerList.IsReadOnly; }
        }

        bool IList.IsFixedSize
        {
            get { return InnerList.IsFixedSize; }
        }

        object IList.this[int index]
        {
            get
            {
                if (index < 0 || index >= InnerList.Count)
                    throw new ArgumentOutOfRangeException("index");

                // The range check runs before any lookup, so a bad index throws
                // ArgumentOutOfRangeException instead of an ArrayList error.
                return dataPool.XmlToDataNode((XmlNode)InnerList[index]);
            }
            set
            {
                if (index < 0 || index >= InnerList.Count)
                    throw new ArgumentOutOfRangeException("index");

                OnValidate(value);

                XmlNode oldNode;
                oldNode = (XmlNode)InnerList[index];
                containerDataNode.InnerXmlNode.ReplaceChild(((IDataNode)value).InnerXmlNode, oldNode);
                // Unlike the other writers, this setter also updates InnerList itself after the
                // XML replacement.
                InnerList[index] = ((IDataNode)value).InnerXmlNode;
            }
        }

        bool IList.Contains(object element)
        {
            return InnerList.Contains(((IDataNode)element).InnerXmlNode);
        }

        int IList.IndexOf(object element)
        {
            return InnerList.IndexOf(((IDataNode)element).InnerXmlNode);
        }

        bool ICollection.IsSynchronized
        {
            get { return InnerList.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return InnerList.SyncRoot; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            // This loop covers only the nodes matched by the XPath, so it writes exactly Count items.
            for (int i = 0; i < InnerList.Count; i++)
            {
                // The target array must have room for Count items starting at index.
                array.SetValue(dataPool.XmlToDataNode((XmlNode)InnerList[i]), index + i);
            }
        }

        public void XmlNodeRemoved(XmlNode xmlNode)
        {
            // Nothing is removed when the node isn't in the list, but a pending hintIndex is still
            // lowered by one.
            InnerList.Remove(xmlNode);

            if (hintIndex != -1)
                hintIndex--;
        }

        public void XmlNodeInserted(XmlNode xmlNode)
        {
            if (hintIndex != -1)
            {
                // During IList.Insert the node goes straight to the recorded position, with no
                // XPath query.
                InnerList.Insert(hintIndex, xmlNode);
                return;
            }
            // Without a hint, the list is rebuilt from a fresh XPath query, so it follows document
            // order.
            var nodeCollection = containerDataNode.InnerXmlNode.SelectNodes(xpath);
            InnerList.Clear();
            foreach (XmlNode node in nodeCollection)
                InnerList.Add(node);
        }

        public void XmlNodeReplaced(XmlNode oldXmlNode, XmlNode newXmlNode)
        {
            // Every slot holding the old node is switched, not just the first.
            for (int i = 0; i < InnerList.Count; i++)
            {
                if (InnerList[i] == oldXmlNode)
                {
                    InnerList[i] = newXmlNode;
                }
            }
        }

        protected ArrayList InnerList
        {
            get
            {
                // Created on first use so that every member can rely on a non-null list.
                if (list == null)
                {
                    list = new ArrayList();
                }
                return list;
            }
        }
    }
}
