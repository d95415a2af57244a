using System;
using System.Collections;

namespace DrabeTix.Collections
{
	/// <summary>
	/// Provides the abstract base class for a collection of <c>type T</c>.
	/// This is a implementation to replace <see cref="System.Collections.CollectionBase"/>
	/// by a serializable, synchronized version.
	/// </summary>
	[Serializable()]
	public class SyncCollection<T> : IList
	{
		#region externally visible API

		/// <summary>
		/// Adding
		/// </summary>
		public int Add(T value)
		{
			// The cast to object selects the explicit IList members, which validate and run the
			// hooks.
			return List.Add((object)value);
		}

		/// <summary>
		/// Removing
		/// </summary>
		public void Remove(T value)
		{
			List.Remove((object)value);
		}

		/// <summary>
		/// Indexer
		/// </summary>
		public T this[int index]
		{
			get { return (T)List[index]; }
			set { List[index] = (object)value; }
		}

		/// <summary>
		/// Containing
		/// </summary>
		public bool Contains(T value)
		{
			return List.Contains((object)value);
		}

		/// <summary>
		/// Index of
		/// </summary>
		public int IndexOf(T value)
		{
			return List.IndexOf((object)value);
		}

		/// <summary>
		/// Inserting
		/// </summary>
		public void Insert(int index, T value)
		{
			List.Insert(index, (object)value);
		}

		/// <summary>
		/// Inner list
		/// </summary>
		protected ArrayList InnerList { get { return list; } }

		/// <summary>
		/// List
		/// </summary>
		protected IList List { get { return (IList)this; } }

		#endregion externally visible API

		#region Private variables

		/// <summary>
		/// List of items
		/// </summary>
		readonly ArrayList list = ArrayList.Synchronized(new ArrayList());

		#endregion Private variables

		#region Public properties
		public int Count
		{
			// Read without SyncRoot; the count can change right after.
			get { return list.Count; }
		}

		#endregion

		#region Public Methods

		public void Clear()
		{
			// Clear runs no per-item hooks, only OnClear and OnClearComplete.
			lock (InnerList.SyncRoot)
			{
				OnClear();

				InnerList.Clear();

				OnClearComplete();
			}
		}


		public void RemoveAt(int index)
		{
			lock (InnerList.SyncRoot)
			{
				if (index < 0 || index >= InnerList.Count)
					throw new System.ArgumentOutOfRangeException("index");

				object o = InnerList[index];

				OnValidate(o);
				OnRemove(index, o);

				InnerList.RemoveAt(index);

				// No rollback here; an exception leaves the item removed.
				OnRemoveComplete(index, o);
			}
		}

		#endregion


		#region IList implementation


		bool IList.IsReadOnly
		{
			get { return InnerList.IsReadOnly; }
		}


		bool IList.IsFixedSize
		{
			get { return InnerList.IsFixedSize; }
		}

		bool ICollection.IsSynchronized
		{
			get { return InnerList.IsSynchronized; }
		}


		public virtual object SyncRoot
		{
			get { return InnerList.SyncRoot; }
		}


		public void CopyTo(Array array, int index)
		{
			InnerList.CopyTo(array, index);
		}


		object IList.this[int index]
		{
			get
			{
				lock (InnerList.SyncRoot)
				{
					if (index < 0 || index >= InnerList.Count)
						throw new System.ArgumentOutOfRangeException("index");
					return InnerList[index];
				}
			}
			set
			{
				lock (InnerList.SyncRoot)
				{
					if (index < 0 || index >= InnerList.Count)
						throw new System.ArgumentOutOfRangeException("index");

					OnValidate(value);

					// The old value is read after validation so it can be restored if
					// OnSetComplete throws.
					object o = InnerList[index];

					OnSet(index, o, value);

					InnerList[index] = value;

					try
					{
						OnSetComplete(index, o, value);
					}
					catch (Exception)
					{
						// Restores the old value and rethrows, leaving the list unchanged.
						InnerList[index] = o;
						throw;
					}
				}
			}
		}


		bool IList.Contains(object value)
		{
			return InnerList.Contains(value);
		}


		int IList.Add(object value)
		{
			lock (InnerList.SyncRoot)
			{
				OnValidate(value);

				OnInsert(InnerList.Count, value);

				int index = InnerList.Add(value);

				try
				{
					OnInsertComplete(index, value);
				}
				catch (Exception)
				{
					InnerList.RemoveAt(index);
					throw;
				}

				return index;
			}
		}


		void IList.Remove(object value)
		{
			lock (InnerList.SyncRoot)
			{
				// A missing value returns quietly before validation, so null removal is a no-op
				// rather than an error.
				if (!InnerList.Contains(value))
					return;
				OnValidate(value);
				int index = InnerList.IndexOf(value);
				// Unreachable under the lock after the Contains check.
				if (index < 0)
					throw new ArgumentException("Object to remove not found.", "value");
				OnRemove(index, value);

				InnerList.RemoveAt(index);

				OnRemoveComplete(index, value);
			}
		}


		int IList.IndexOf(object value)
		{
			return InnerList.IndexOf(value);
		}


		void IList.Insert(int index, object value)
		{
			lock (InnerList.SyncRoot)
			{
				// An index equal to Count appends; the exception names "value" although the index
				// is out of range.
				if (index < 0 || index > InnerList.Count)
					throw new ArgumentOutOfRangeException("value");

				OnValidate(value);
				OnInsert(index, value);

				InnerList.Insert(index, value);

				try
				{
					OnInsertComplete(index, value);
				}
				catch (Exception)
				{
					// Rollback: the inserted item is removed when OnInsertComplete throws.
					InnerList.RemoveAt(index);
					throw;
				}
			}
		}
		#endregion

		#region IEnumerable

		/// <summary>
		/// Gets the <see cref="IEnumerator"/> for the <see cref="SyncCollection"/>.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// Not locked; concurrent modification makes the enumerator throw.
			return InnerList.GetEnumerator();
		}

		#endregion

		#region Additional processing hooks

		/// <summary>
		/// Performs additional custom processes before setting a value in the
		/// <see cref="SyncCollection"/>.
		/// </summary>
		/// <param name="index">The index of the item being set.</param>
		/// <param name="oldValue">The old value being set.</param>
		/// <param name="newValue">The new value being set.</param>
		protected virtual void OnSet(int index, object oldValue, object newValue) { }

		/// <summary>
		/// Performs additional custom processes before inserting a new item
		/// into the <see cref="SyncCollection"/> instance.
		/// </summary>
		/// <param name="index">The index of the item being inserted.</param>
		/// <param name="value">The value being inserted.</param>
		protected virtual void OnInsert(int index, object value) { }

		/// <summary>
		/// Performs additional custom processes when clearing the contents
		/// of the <see cref="SyncCollection"/> instance.
		/// </summary>
		protected virtual void OnClear() { }

		/// <summary>
		/// Performs additional custom processes when removing an item from the
		/// <see cref="SyncCollection"/>.
		/// </summary>
		/// <param name="index">The index of the item beng removed.</param>
		/// <param name="value">The value being removed.</param>
		protected virtual void OnRemove(int index, object value) { }

		/// <summary>
		/// Performs additional custom processes when validating a value.
		/// </summary>
		/// <param name="value">The object to validate.</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		protected virtual void OnValidate(object value)
		{
			// Null is always rejected, so stored items are never null.
			if (value == null) throw new ArgumentNullException("value");
		}

		/// <summary>
		/// Performs additional custom processes after setting a value in the
		/// <see cref="SyncCollection"/>.
		/// </summary>
		/// <param name="index">The index of the item being set.</param>
		/// <param name="oldValue">The old value being set.</param>
		/// <param name="newValue">The new value being set.</param>
		protected virtual void OnSetComplete(int index, object oldValue, object newValue) { }

		/// <summary>
		/// Performs additional custom processes after inserting a new item
		/// into the <see cref="SyncCollection"/> instance.
		/// </summary>
		/// <param name="index">The index of the item being inserted.</param>
		/// <param name="value">The value being inserted.</param>
		protected virtual void OnInsertComplete(int index, object value) { }

		/// <summary>
		/// Performs additional custom processes when clearing the contents
		/// of the <see cref="SyncCollection"/> instance.
		/// </summary>
		protected virtual void OnClearComplete() { }

		/// <summary>
		/// Performs additional custom processes when removing an item from the
		/// <see cref="SyncCollection"/>.
		/// </summary>
		/// <param name="index">The index of the item beng removed.</param>
		/// <param name="value">The value being removed.</param>
		protected virtual void OnRemoveComplete(int index, object value) { }

		#endregion Additional processing hooks
	}
}
