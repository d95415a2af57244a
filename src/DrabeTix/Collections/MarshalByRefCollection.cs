using System;
using System.Collections;

namespace DrabeTix.Collections
{
	/// <summary>
	/// This class serves as the basis for strongly typed collections which need 
	/// to be usable in a <see cref="System.AppDomain">cross AppDomain</see> manner. 
	/// This is meant primarily for collections which need to be synchronized
	/// and which contain serializable types.
	/// </summary>
	/// <remarks>
	/// Although this class provides methods and properties for collection modification
	/// these methods and properties are declared protected.  This is to prevent the 
	/// derived collection from implementing an improper public API.  The modification
	/// methods on this object MAY be exposed on the derived object as long as the
	/// signatures dictate strongly typed operations.
	/// </remarks>
	public class MarshalByRefCollection<T> : MarshalByRefObject, IList
	{
		/// <summary>
		/// Adding
		/// </summary>
		public int Add(T value)
		{
			// Routes through the explicit IList.Add so that validation, the insert hooks and the
			// rollback on a failing OnInsertComplete all apply.
			return List.Add(value);
		}

		/// <summary>
		/// Removing
		/// </summary>
		public void Remove(T value)
		{
			// Does nothing when the value is absent; no hook is called and no exception is thrown.
			List.Remove(value);
		}

		/// <summary>
		/// Indexer
		/// </summary>
		public T this[int index]
		{
			// Goes through the explicit IList indexer, which checks the range under the list lock
			// before reading.
			get { return (T)List[index]; }
			// The setter validates, calls OnSet, and restores the old value if OnSetComplete
			// throws.
			set { List[index] = value; }
		}

		/// <summary>
		/// Containing
		/// </summary>
		public bool Contains(T value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Index of
		/// </summary>
		public int IndexOf(T value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserting
		/// </summary>
		public void Insert(int index, T value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Inner list
		/// </summary>
		protected ArrayList InnerList { get { return list; } }

		/// <summary>
		/// List
		/// </summary>
		protected IList List { get { return (IList)this; } }

		/// <summary>
		/// List of items
		/// </summary>
		readonly ArrayList list = ArrayList.Synchronized(new ArrayList());

		#region Count
		/// <summary>
		/// Gets the number of objects contained in the <see cref="MarshalByRefCollection"/>.
		/// </summary>
		public int Count
		{
			// Reads the count of the synchronized inner list without taking SyncRoot, so the value
			// can be stale by the time the caller uses it.
			get { return list.Count; }
		}
		#endregion Count

		#region Clear
		/// <summary>
		/// Removes all objects from the <see cref="MarshalByRefCollection"/>.
		/// </summary>
		public void Clear()
		{
			// OnClear, the clear itself and OnClearComplete all run under one lock, so no other
			// writer can interleave between the hooks and the change.
			lock (InnerList.SyncRoot)
			{
				// No per-item remove hooks fire on Clear; derived classes see only OnClear and
				// OnClearComplete.
				OnClear();

				InnerList.Clear();

				OnClearComplete();
			}
		}
		#endregion Clear

		#region RemoveAt
		public void RemoveAt(int index)
		{
			lock (InnerList.SyncRoot)
			{
				// Checked under the lock so the index cannot go stale between this check and the
				// removal.
				if (index < 0 || index >= InnerList.Count)
					throw new System.ArgumentOutOfRangeException("index");

				object o = InnerList[index];

				// The stored item is validated before removal, so a stricter override of
				// OnValidate can block removing existing items.
				OnValidate(o);
				OnRemove(index, o);

				InnerList.RemoveAt(index);

				// Unlike insert and set, an exception here is not rolled back; the item stays
				// removed.
				OnRemoveComplete(index, o);
			}
		}
		#endregion RemoveAt

		#region IsReadOnly
		bool IList.IsReadOnly
		{
			// All of these delegate to the synchronized ArrayList, which reports false for
			// read-only and fixed-size and true for synchronized.
			get { return InnerList.IsReadOnly; }
		}
		#endregion IsReadOnly

		#region IsFixedSize
		bool IList.IsFixedSize
		{
			get { return InnerList.IsFixedSize; }
		}
		#endregion IsFixedSize

		#region IsSynchronized
		bool ICollection.IsSynchronized
		{
			get { return InnerList.IsSynchronized; }
		}
		#endregion IsSynchronized

		#region SyncRoot
		public virtual object SyncRoot
		{
			// Shared by every locked operation here and in derived classes; callers that enumerate
			// should lock on it too.
			get { return InnerList.SyncRoot; }
		}
		#endregion SyncRoot

		#region CopyTo
		public void CopyTo(Array array, int index)
		{
			// Not locked; a concurrent writer can change the count while copying.
			InnerList.CopyTo(array, index);
		}
		#endregion CopyTo

		#region ToArray
		public T[] ToArray()
		{
			// Throws InvalidCastException if any stored element is not assignable to T.
			return (T[])InnerList.ToArray(typeof(T));
		}
		#endregion ToArray

		#region Item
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

					// Validation comes before the old value is read, so a rejected value leaves
					// the list unchanged and no hooks run.
					OnValidate(value);

					object o = InnerList[index];

					OnSet(index, o, value);

					// Stored before OnSetComplete so handlers observe the new value at its index.
					InnerList[index] = value;

					try
					{
						OnSetComplete(index, o, value);
					}
					catch (Exception)
					{
						// Rollback: the old value is put back and the exception rethrown, so a
						// failing completion hook leaves the list as it was.
						InnerList[index] = o;
						throw;
					}
				}
			}
		}
		#endregion Item

		#region Contains
		bool IList.Contains(object value)
		{
			// Not locked; a single synchronized call is consistent only for that moment.
			return InnerList.Contains(value);
		}
		#endregion Contains

		#region Add
		int IList.Add(object value)
		{
			lock (InnerList.SyncRoot)
			{
				OnValidate(value);

				// The index passed is the position the appended item will take.
				OnInsert(InnerList.Count, value);

				int index = InnerList.Add(value);

				try
				{
					OnInsertComplete(index, value);
				}
				catch (Exception)
				{
					// Rollback of the append when OnInsertComplete throws; the index is still
					// valid because the lock is held.
					InnerList.RemoveAt(index);
					throw;
				}

				return index;
			}
		}
		#endregion Add

		#region Remove
		void IList.Remove(object value)
		{
			lock (InnerList.SyncRoot)
			{
				// The index is looked up first, so removing a missing value is a silent no-op and
				// skips validation.
				int index = InnerList.IndexOf(value);

				if (index < 0)
					return;

				OnValidate(value);
				OnRemove(index, value);

				InnerList.RemoveAt(index);

				OnRemoveComplete(index, value);
			}
		}
		#endregion Remove

		#region IndexOf
		int IList.IndexOf(object value)
		{
			return InnerList.IndexOf(value);
		}
		#endregion IndexOf

		#region Insert
		void IList.Insert(int index, object value)
		{
			lock (InnerList.SyncRoot)
			{
				// Insert allows index == Count, which appends; the exception names "value"
				// although the index is out of range.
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
					InnerList.RemoveAt(index);
					throw;
				}
			}
		}
		#endregion Insert

		#region GetEnumerator
		/// <summary>
		/// Gets the <see cref="IEnumerator"/> for the <see cref="MarshalByRefCollection"/>.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// The enumerator is not locked; modifying the list while enumerating makes the next
			// MoveNext throw.
			return InnerList.GetEnumerator();
		}
		#endregion

		#region Sort

		public void Sort(IComparer comparer)
		{
			// Sorts without raising any hooks, so change tracking in derived classes does not see
			// the reorder.
			InnerList.Sort(comparer);
		}

		#endregion

		#region OnSet
		/// <summary>
		/// Performs additional custom processes before setting a value in the
		/// <see cref="MarshalByRefCollection"/>.
		/// </summary>
		/// <param name="index">The index of the item being set.</param>
		/// <param name="oldValue">The old value being set.</param>
		/// <param name="newValue">The new value being set.</param>
		protected virtual void OnSet(int index, object oldValue, object newValue)
		{
		}
		#endregion OnSet

		#region OnInsert
		/// <summary>
		/// Performs additional custom processes before inserting a new item
		/// into the <see cref="MarshalByRefCollection"/> instance.
		/// </summary>
		/// <param name="index">The index of the item being inserted.</param>
		/// <param name="value">The value being inserted.</param>
		protected virtual void OnInsert(int index, object value)
		{
		}
		#endregion OnInsert

		#region OnClear
		/// <summary>
		/// Performs additional custom processes when clearing the contents
		/// of the <see cref="MarshalByRefCollection"/> instance.
		/// </summary>
		protected virtual void OnClear()
		{
		}
		#endregion OnClear

		#region OnRemove
		/// <summary>
		/// Performs additional custom processes when removing an item from the
		/// <see cref="MarshalByRefCollection"/>.
		/// </summary>
		/// <param name="index">The index of the item beng removed.</param>
		/// <param name="value">The value being removed.</param>
		protected virtual void OnRemove(int index, object value)
		{
		}
		#endregion OnRemove

		#region OnValidate
		/// <summary>
		/// Performs additional custom processes when validating a value.
		/// </summary>
		/// <param name="value">The object to validate.</param>
		/// <exception cref="System.ArgumentNullException"></exception>
		protected virtual void OnValidate(object value)
		{
			// Null is always rejected, so every stored item is non-null and lookups by reference
			// or Equals never see null.
			if (value == null)
				throw new System.ArgumentNullException("value");
		}
		#endregion OnValidate

		#region OnSetComplete
		/// <summary>
		/// Performs additional custom processes after setting a value in the
		/// <see cref="MarshalByRefCollection"/>.
		/// </summary>
		/// <param name="index">The index of the item being set.</param>
		/// <param name="oldValue">The old value being set.</param>
		/// <param name="newValue">The new value being set.</param>
		protected virtual void OnSetComplete(int index, object oldValue, object newValue)
		{
		}
		#endregion OnSetComplete

		#region OnInsertComplete
		/// <summary>
		/// Performs additional custom processes after inserting a new item
		/// into the <see cref="MarshalByRefCollection"/> instance.
		/// </summary>
		/// <param name="index">The index of the item being inserted.</param>
		/// <param name="value">The value being inserted.</param>
		protected virtual void OnInsertComplete(int index, object value)
		{
		}
		#endregion OnInsertComplete

		#region OnClearComplete
		/// <summary>
		/// Performs additional custom processes when clearing the contents
		/// of the <see cref="MarshalByRefCollection"/> instance.
		/// </summary>
		protected virtual void OnClearComplete()
		{
		}
		#endregion OnClearComplete

		#region OnRemoveComplete
		/// <summary>
		/// Performs additional custom processes when removing an item from the
		/// <see cref="MarshalByRefCollection"/>.
		/// </summary>
		/// <param name="index">The index of the item beng removed.</param>
		/// <param name="value">The value being removed.</param>
		protected virtual void OnRemoveComplete(int index, object value)
		{
		}
		#endregion OnRemoveComplete

		#region InitializeLifetimeService
		/// <summary>
		/// Disables <see cref="MarshalByRefObject"/> lease expiration.
		/// </summary>
		/// <returns>null indicating an infinite lifetime.</returns>
		public override object InitializeLifetimeService()
		{
			// A null lease means the remoted instance is never collected by lifetime expiry; it
			// lives until its AppDomain unloads.
			return null;
		}
		#endregion InitializeLifetimeService
	}
}
