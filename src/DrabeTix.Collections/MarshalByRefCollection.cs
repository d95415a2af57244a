/*
 * Keeps a list that can be shared by reference across remoting boundaries, with
 * CollectionBase-style hooks over a synchronized ArrayList. The typed members go through List,
 * which is this instance seen as IList, so they reach the explicit IList members. These take the
 * lock on SyncRoot, check the index, call OnValidate and the before hook, change the inner list,
 * then call the after hook. If OnInsertComplete or OnSetComplete throws, the change is undone and
 * the exception rethrown, but a failing OnRemoveComplete leaves the item removed. Contains,
 * IndexOf, Count and enumeration take no lock of their own.
 */
using System;
using System.Collections;

namespace DrabeTix.Collections
{
	public class MarshalByRefCollection<T> : MarshalByRefObject, IList
	{
		/// <summary>
		/// The wrapper's SyncRoot is the object every locking member here locks, so the hooks run
		/// while other threads are kept out of the mutators.
		/// </summary>
		private ArrayList list = ArrayList.Synchronized(new ArrayList());

		public int Add(T value)
		{
			return List.Add(value);
		}

		public void Remove(T value)
		{
			List.Remove(value);
		}

		public T this[int index]
		{
			get
			{
				return (T)this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		public bool Contains(T value)
		{
			return List.Contains(value);
		}

		public int IndexOf(T value)
		{
			return this.List.IndexOf(value);
		}

		public void Insert(int index, T value)
		{
			this.List.Insert(index, value);
		}

		protected ArrayList InnerList
		{
			get
			{
				return this.list;
			}
		}

		/// <summary>
		/// Returning this routes the typed calls through the explicit IList implementations, so
		/// typed and untyped members share one validation and hook path.
		/// </summary>
		protected IList List
		{
			get
			{
				return this;
			}
		}

		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		public void Clear()
		{
			lock (this.InnerList.SyncRoot)
			{
				// Only the clear hooks run; OnRemove and OnRemoveComplete are not called for the
				// cleared items.
				this.OnClear();
				this.InnerList.Clear();
				this.OnClearComplete();
			}
		}

		public void RemoveAt(int index)
		{
			lock (this.InnerList.SyncRoot)
			{
				if (index < 0 || index >= this.InnerList.Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				object value = this.InnerList[index];
				this.OnValidate(value);
				this.OnRemove(index, value);
				this.InnerList.RemoveAt(index);
				this.OnRemoveComplete(index, value);
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return this.InnerList.IsReadOnly;
			}
		}

		bool IList.IsFixedSize
		{
			get
			{
				return this.InnerList.IsFixedSize;
			}
		}

		#region ICollection Members
		bool ICollection.IsSynchronized
		{
			get { return this.InnerList.IsSynchronized; }
		}

		public virtual object SyncRoot
		{
			get { return this.InnerList.SyncRoot; }
		}

		public void CopyTo(Array array, int index)
		{
			this.InnerList.CopyTo(array, index);
		}

		public T[] ToArray()
		{
			return (T[])this.InnerList.ToArray(typeof(T));
		}
		#endregion

		#region IList Members

		object IList.this[int index]
		{
			get
			{
				object value;
				lock (this.InnerList.SyncRoot)
				{
					if (index < 0 || index >= this.InnerList.Count)
					{
						throw new ArgumentOutOfRangeException("index");
					}

					value = this.InnerList[index];
				}
				return value;
			}
			set
			{
				lock (this.InnerList.SyncRoot)
				{
					if (index < 0 || index >= this.InnerList.Count)
					{
						throw new ArgumentOutOfRangeException("index");
					}

					this.OnValidate(value);

					object oldValue = this.InnerList[index];

					// OnSet runs before the store and can veto the change by throwing, since
					// nothing has been changed at that point.
					this.OnSet(index, oldValue, value);
					this.InnerList[index] = value;
					try
					{
						this.OnSetComplete(index, oldValue, value);
					}
					catch (Exception)
					{
						this.InnerList[index] = oldValue;
						throw;
					}
				}
			}
		}

		bool IList.Contains(object value)
		{
			return this.InnerList.Contains(value);
		}

		int IList.Add(object value)
		{
			int index;
			lock (this.InnerList.SyncRoot)
			{
				this.OnValidate(value);
				// Count is the index the item will get, because ArrayList.Add appends; with three
				// items, for example, OnInsert sees 3.
				this.OnInsert(this.InnerList.Count, value);
				index = this.InnerList.Add(value);
				try
				{
					this.OnInsertComplete(index, value);
				}
				catch (Exception)
				{
					this.InnerList.RemoveAt(index);
					throw;
				}
			}
			return index;
		}

		void IList.Remove(object value)
		{
			lock (this.InnerList.SyncRoot)
			{
				// An absent value returns silently without calling any hook.
				int index = this.InnerList.IndexOf(value);
				if (index < 0)
				{
					return;
				}
				OnValidate(value);
				this.OnRemove(index, value);
				this.InnerList.RemoveAt(index);
				this.OnRemoveComplete(index, value);
			}
		}

		int IList.IndexOf(object value)
		{
			return this.InnerList.IndexOf(value);
		}

		void IList.Insert(int index, object value)
		{
			lock (this.InnerList.SyncRoot)
			{
				if (index < 0 || index > this.InnerList.Count)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this.OnValidate(value);
				this.OnInsert(index, value);
				this.InnerList.Insert(index, value);

				try
				{
					this.OnInsertComplete(index, value);
				}
				catch (Exception)
				{
					this.InnerList.RemoveAt(index);
					throw;
				}
			}
		}
		#endregion

		#region IEnumerable Members

		/// <summary>
		/// The enumerator is taken without the lock; if the list changes while it is in use,
		/// ArrayList's enumerator throws InvalidOperationException.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.InnerList.GetEnumerator();
		}
		#endregion

		public void Sort(IComparer comparer)
		{
			this.InnerList.Sort(comparer);
		}

		#region Virtual Events
		protected virtual void OnSet(int index, object oldValue, object newValue)
		{
		}

		protected virtual void OnInsert(int index, object value)
		{
		}

		protected virtual void OnClear()
		{
		}

		protected virtual void OnRemove(int index, object value)
		{
		}

		/// <summary>
		/// Null is refused for every insert, set and remove that goes through the IList members,
		/// unless a subclass overrides this.
		/// </summary>
		protected virtual void OnValidate(object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
		}

		protected virtual void OnSetComplete(int index, object oldValue, object newValue)
		{
		}

		protected virtual void OnInsertComplete(int index, object value)
		{
		}

		protected virtual void OnClearComplete()
		{
		}

		protected virtual void OnRemoveComplete(int index, object value)
		{
		}
		#endregion

		#region MarshalByRefObject Members
		public override object InitializeLifetimeService()
		{
			return null; // live forever
		}
		#endregion
	}
}
