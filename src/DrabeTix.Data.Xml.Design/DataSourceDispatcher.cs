/*
 * Wraps a list and calls OnItemInsert for every item placed through Add, Insert or the indexer
 * setter, so a subclass can configure each new member. RemoveAt, Remove and Clear pass straight to
 * the inner list with no callback. CopyTo throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Data.Xml.Design
{
	public abstract class DataSourceDispatcher<T> : IList<T>
	{
		public DataSourceDispatcher()
		{
		}

		System.Collections.Generic.List<T> innerList = new List<T>();

		protected abstract void OnItemInsert(T item);

		#region IList<T> 成員

		public int IndexOf(T item)
		{
			return innerList.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			innerList.Insert(index, item);
			// The hook runs after the item is stored, so OnItemInsert sees it already in the list.
			// If the hook throws, the item stays in the list.
			OnItemInsert(item);
		}

		public void RemoveAt(int index)
		{
			innerList.RemoveAt(index);
		}

		public T this[int index]
		{
			get
			{
				return innerList[index];
			}
			set
			{
				innerList[index] = value;
				OnItemInsert(value);
			}
		}

		#endregion

		#region ICollection<T> 成員

		public void Add(T item)
		{
			innerList.Add(item);
			OnItemInsert(item);
		}

		public void Clear()
		{
			innerList.Clear();
		}

		public bool Contains(T item)
		{
			return innerList.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			throw new NotSupportedException();
		}

		public int Count
		{
			get { return innerList.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(T item)
		{
			return innerList.Remove(item);
		}

		#endregion

		#region IEnumerable<T> 成員

		public IEnumerator<T> GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		#endregion

		#region IEnumerable 成員

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		#endregion
	}
}
