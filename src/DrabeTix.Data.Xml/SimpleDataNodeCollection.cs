/*
 * A list that stores raw XmlNode objects and converts each one back into a data node through the
 * pool's XmlToDataNode on every read, whether by enumerator, indexer or CopyTo. The explicit IList
 * members do the real storage work: Add, Insert and Remove store or drop the element's
 * InnerXmlNode, and Contains and IndexOf compare stored nodes by reference. The typed overrides
 * pass through the List member inherited from DataNodeCollection. The pool given to the
 * constructor is needed for every read.
 */
using System; 
using System.Collections;
using System.Xml; 

namespace DrabeTix.Data.Xml 
{
	public class SimpleDataNodeCollection : DataNodeCollection, IList
	{
		private DataPool dataPool = null;
		private ArrayList xmlNodes = new ArrayList();

		/// <summary>
		/// Wraps the ArrayList enumerator, so changing xmlNodes during a foreach makes MoveNext
		/// throw, as ArrayList does.
		/// </summary>
		private class DataNodeEnumerator : IEnumerator 
		{
			private IEnumerator innerEnumerator;
			private SimpleDataNodeCollection collection;

			public DataNodeEnumerator(SimpleDataNodeCollection collection) 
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
				get 
				{
					// Conversion happens on each access to Current, not once per MoveNext.
					return collection.dataPool.XmlToDataNode((XmlNode)innerEnumerator.Current);
				}
			}

		}

		public SimpleDataNodeCollection(DataPool dataPool) : base() 
		{
			this.dataPool = dataPool;
		}
	
		public override IDataNode this[int index]
		{
			get 
			{
				return (IDataNode)this.List[index];
		    } 
            set 
			{		
				this.List[index] = value;		 
			}
		}
		public override IDataNode this[string name]
		{
			get 
			{
				// Returns the first node whose XML name matches exactly and case-sensitively, or
				// null when none does.
				for(int i=0;i<xmlNodes.Count;i++) {
					if (((XmlNode)xmlNodes[i]).Name == name) {
						return dataPool.XmlToDataNode((XmlNode)xmlNodes[i]);
					}
				}
				return null;
			} 
			set 
			{		
				throw new Exception("Setting element to collection failed. This collection is readonly.");		 
			}
		}
		public override int Count
		{
			get 
			{
				return xmlNodes.Count;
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
		/// Like the enumerator and indexer, copies data nodes rather than the stored XmlNode
		/// objects. The array needs room from index to index + Count - 1.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			for (int i=0;i<xmlNodes.Count;i++) 
			{
				// Writes slot index + i for each node in order, so an array that is too short
				// throws partway through.
				array.SetValue(dataPool.XmlToDataNode((XmlNode)xmlNodes[i]), index+i);
			}		
		}

		public override IEnumerator GetEnumerator()
		{
			return new DataNodeEnumerator(this);
		}
		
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
			return List.Contains(element);
		}
		
		public override void Clear()
		{
			// Empties only this list; the XML nodes stay in their document.
			xmlNodes.Clear();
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
			// Removes by position from the stored nodes; out-of-range indexes throw from
			// ArrayList.
			xmlNodes.RemoveAt(index);
		}
		
		bool IList.Contains(object element)
		{
			// Matches by XmlNode reference, so two data node objects over the same XML node count
			// as the same element; a non-IDataNode argument throws on the cast.
			XmlNode node = ((IDataNode)element).InnerXmlNode;
			for (int i=0;i<xmlNodes.Count;i++) 
			{
				if (xmlNodes[i] == node)
					return true;
			}
			return false;
		}
		
		int IList.IndexOf(object element)
		{
			XmlNode node = ((IDataNode)element).InnerXmlNode;
			for (int i=0;i<xmlNodes.Count;i++) 
			{
				if (xmlNodes[i] == node)
					return i;
			}
			return -1;			
		}
		
		int IList.Add(object element)
		{
			// Returns the new node's position; duplicates are allowed.
			return xmlNodes.Add(((IDataNode)element).InnerXmlNode);
		}

		void IList.Insert(int index, object element)
		{
			xmlNodes.Insert(index, ((IDataNode)element).InnerXmlNode);
		}
		
		void IList.Remove(object element)
		{
			// Removes only the first occurrence and does nothing when the node is absent.
			xmlNodes.Remove(((IDataNode)element).InnerXmlNode);
		}
		
		object IList.this[int index]
		{
			get 
			{
				// Builds a fresh data node from the stored XmlNode at this position.
				return dataPool.XmlToDataNode((XmlNode)xmlNodes[index]);
			}
			set 
			{		
				throw new Exception("Setting element to collection failed. This collection is readonly.");		 
			}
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
	}
}
