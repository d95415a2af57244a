/*
 * Wraps an XmlNodeList supplied by the caller and presents each entry as a data node, converting
 * it through the data pool's XmlToDataNode on every read. Lookups and Count read the node list
 * directly. Every mutating member throws, either directly or by routing through the base List
 * property to an explicit IList member that throws.
 */
using System;
using System.Xml;
using System.Collections;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Provides a readonly data node collection of xpath matching set of nodes in a data pool.
	/// </summary>
	public class DataNodeReadOnlyCollection : DataNodeCollection, IList
	{
		DataPool dataPool;

		XmlNodeList xmlNodes;

		/// <summary>
		/// The node list is stored as given, so Count and contents follow whatever xmlNodes holds.
		/// </summary>
		internal DataNodeReadOnlyCollection(DataPool dataPool, XmlNodeList xmlNodes)
		{
			this.dataPool = dataPool;
			this.xmlNodes = xmlNodes;
		}

		public override IDataNode this[int index]
		{
			// The getter reaches IList's indexer and so returns a converted data node; the setter
			// reaches IList's setter, which throws.
			get { return (IDataNode)List[index]; }
			set { List[index] = value; }
		}

		public override IDataNode this[string name]
		{
			get
			{
				// Linear scan returning the first node with a matching name, or null when none
				// matches.
				for (int i = 0; i < xmlNodes.Count; i++)
				{
					if (xmlNodes[i].Name == name)
						return dataPool.XmlToDataNode(xmlNodes[i]);
				}
				return null;
			}
			set { throw new Exception("Setting an element to collection failed. This collection is readonly."); }
		}

		public override int Count
		{
			get { return xmlNodes.Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			// No lock object is offered, so callers can't synchronize through SyncRoot.
			get { return null; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			for (int i = 0; i < xmlNodes.Count; i++)
			{
				// Like the enumerator and indexer, this copies data nodes rather than the raw
				// XmlNode objects.
				array.SetValue(dataPool.XmlToDataNode(xmlNodes[i]), index + i);
			}
		}

		public override IEnumerator GetEnumerator()
		{
			return new DataNodeEnumerator(this);
		}

		#region DataNodeCollection Members

		/// <summary>
		/// Routes to IList.Add, which throws; Remove and Insert below fail the same way.
		/// </summary>
		public override int Add(IDataNode element)
		{
			return List.Add(element);
		}

		public override void Remove(IDataNode element)
		{
			List.Remove(element);
		}

		public override bool Contains(IDataNode element)
		{
			// Resolves to IList.Contains, which compares wrapped XmlNode references.
			return List.Contains(element);
		}

		public override void Clear()
		{
			throw new Exception("Clearing collection failed. This collection is readonly.");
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
			throw new Exception("Clearing collection failed. This collection is readonly.");
		}

		#endregion

		#region IList Members

		bool IList.Contains(object element)
		{
			var node = ((IDataNode)element).InnerXmlNode;
			// Compares by reference against each node in turn, so a data node that wraps another
			// copy of the XML isn't found.
			for (int i = 0; i < xmlNodes.Count; i++)
			{
				if (xmlNodes[i] == node)
					return true;
			}
			return false;
		}

		int IList.IndexOf(object element)
		{
			var node = ((IDataNode)element).InnerXmlNode;
			for (int i = 0; i < xmlNodes.Count; i++)
			{
				if (xmlNodes[i] == node)
					return i;
			}
			// -1 signals that the node isn't in the list, as in IList convention.
			return -1;
		}

		int IList.Add(object element)
		{
			throw new Exception("Adding elements to collection failed. This collection is readonly.");
		}

		void IList.Insert(int index, object element)
		{
			throw new Exception("Inserting element into collection failed. This collection is readonly.");
		}

		void IList.Remove(object element)
		{
			throw new Exception("Removing element from collection failed. This collection is readonly.");
		}

		object IList.this[int index]
		{
			get { return dataPool.XmlToDataNode(xmlNodes[index]); }
			set { throw new Exception("Setting element to collection failed. This collection is readonly."); }
		}

		bool IList.IsReadOnly
		{
			get { return true; }
		}

		bool IList.IsFixedSize
		{
			// Reported as not fixed-size even though every size-changing member throws.
			get { return false; }
		}

		/// <summary>
		/// Enumerates xmlNodes and converts each current XmlNode into a data node on every read of
		/// Current.
		/// </summary>
		class DataNodeEnumerator : IEnumerator
		{
			IEnumerator innerEnumerator;
			DataNodeReadOnlyCollection collection;

			public DataNodeEnumerator(DataNodeReadOnlyCollection collection)
			{
				this.collection = collection;
				this.innerEnumerator = collection.xmlNodes.GetEnumerator();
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

		#endregion
	}
}
