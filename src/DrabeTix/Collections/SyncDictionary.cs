using System;
using System.Collections;

namespace DrabeTix.Collections
{
	#region CLASS SyncDictionary ################################
	/// <summary>
	/// Type-checked dictionary over a synchronized Hashtable. Every write, including the typed Add,
	/// Remove and indexer, goes through the explicit IDictionary members, which check key and value
	/// types and run the hooks while holding SyncRoot.
	/// </summary>
	[Serializable]
	public class SyncDictionary<TKey, TValue> : IDictionary
	{
		/// <summary>
		/// Adds an element with the specified key and value into the Collections.SyncDictionary.
		/// </summary>
		public void Add(TKey key, TValue value)
		{
			// Dictionary returns this, so the call reaches IDictionary.Add with its type checks
			// and hooks.
			this.Dictionary.Add(key, value);
		}

		/// <summary>
		/// Removes the element with the specified key from the Collections.SyncDictionary.
		/// </summary>
		public void Remove(TKey key)
		{
			this.Dictionary.Remove(key);
		}

		/// <summary>
		/// Gets or sets the IDictionary.this[object] to associate with the specified key.
		/// </summary>
		public TValue this[TKey key]
		{
			get
			{
				// A missing key yields null; the cast then gives null for reference types and
				// throws for value types.
				return (TValue)this.Dictionary[key];
			}
			set
			{
				this.Dictionary[key] = value;
			}
		}

		/// <summary>
		/// Gets an Collections.ICollection containing the keys in the Collections.SyncDictionary.
		/// </summary>
		public ICollection Keys
		{
			get
			{
				return this.Dictionary.Keys;
			}
		}

		/// <summary>
		/// Gets an Collections.ICollection containing the Values in the Collections.SyncDictionary.
		/// </summary>
		public ICollection Values
		{
			get
			{
				return this.Dictionary.Values;
			}
		}

		/// <summary>
		/// Gets the inner Collections.Hashtable the Collections.SyncDictionary.
		/// </summary>
		protected Hashtable InnerHashtable
		{
			get
			{
				return this.hashtable;
			}
		}

		/// <summary>
		/// Gets the inner Collections.IDictionary the Collections.SyncDictionary.
		/// </summary>
		protected IDictionary Dictionary
		{
			get
			{
				// Returns this object, not the inner table, so writes through it keep the checks
				// and hooks.
				return this;
			}
		}

		/// <summary>
		/// Gets the number of elements contained in the Collections.SyncDictionary.
		/// </summary>
		public int Count
		{
			get
			{
				return this.hashtable.Count;
			}
		}

		#region IDictionary Members
		void IDictionary.Add(Object key, Object value)
		{
			// The lock makes check, hooks and write one step for other writers; single reads rely
			// on the synchronized wrapper instead.
			lock (InnerHashtable.SyncRoot)
			{
				// Null keys and null values fail the is checks, so neither can be stored, even
				// when TValue is a reference type.
				OnValidate(key, value);
				OnInsert(key, value);
				InnerHashtable.Add(key, value);
				try
				{
					// If the completion hook throws, the new entry is taken out again before the
					// exception propagates.
					OnInsertComplete(key, value);
				}
				catch (Exception)
				{
					InnerHashtable.Remove(key);
					throw;
				}
			}
		}

		/// <summary>
		/// Clears the entire Collections.SyncDictionary.
		/// </summary>
		public void Clear()
		{
			lock (InnerHashtable.SyncRoot)
			{
				OnClear();
				InnerHashtable.Clear();
				OnClearComplete();
			}
		}

		/// <summary>
		/// Determines whether the Collections.SyncDictionary contains a specific key.
		/// </summary>
		public bool Contains(Object key)
		{
			return InnerHashtable.Contains(key);
		}

		void IDictionary.Remove(Object key)
		{
			lock (InnerHashtable.SyncRoot)
			{
				// Removing an absent key does nothing and runs no hooks.
				if (!InnerHashtable.Contains(key))
				{
					return;
				}
				Object oldValue = InnerHashtable[key];
				OnValidate(key, oldValue);
				OnRemove(key, oldValue);
				InnerHashtable.Remove(key);
				OnRemoveComplete(key, oldValue);
			}
		}
		bool IDictionary.IsFixedSize
		{
			get
			{
				return InnerHashtable.IsFixedSize;
			}
		}

		bool IDictionary.IsReadOnly
		{
			get
			{
				return InnerHashtable.IsReadOnly;
			}
		}

		Object IDictionary.this[Object key]
		{
			get
			{
				return InnerHashtable[key];
			}
			set
			{
				lock (InnerHashtable.SyncRoot)
				{
					OnValidate(key, value);
					Object item = InnerHashtable[key];
					OnSet(key, item, value);
					InnerHashtable[key] = value;
					try
					{
						// If the completion hook throws, the previous value is written back first.
						OnSetComplete(key, item, value);
					}
					catch (Exception ex)
					{
						InnerHashtable[key] = item;
						throw ex;
					}
				}
			}
		}

		ICollection IDictionary.Keys
		{
			get
			{
				return InnerHashtable.Keys;
			}
		}

		ICollection IDictionary.Values
		{
			get
			{
				return InnerHashtable.Values;
			}
		}

		/// <summary>
		/// Returns an Collections.IDictionaryEnumerator interface to iterate over the elements of the Collections.SyncDictionary.
		/// </summary>
		public IDictionaryEnumerator GetEnumerator()
		{
			// Enumeration takes no lock; hold SyncRoot while iterating if other threads may write.
			return InnerHashtable.GetEnumerator();
		}
		#endregion


		#region ICollection Members
		bool ICollection.IsSynchronized
		{
			get
			{
				return InnerHashtable.IsSynchronized;
			}
		}

		/// <summary>
		/// Gets the object used to synchronize access to the collection.
		/// </summary>
		public virtual object SyncRoot
		{
			get
			{
				return InnerHashtable.SyncRoot;
			}
		}

		/// <summary>
		/// Copies the elements of the ICollection to an Array, starting at a particular Array index.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			InnerHashtable.CopyTo(array, index);
		}
		#endregion

		#region IEnumerable Members
		IEnumerator IEnumerable.GetEnumerator()
		{
			return InnerHashtable.GetEnumerator();
		}
		#endregion

		#region virtual overrides
		/// <summary>
		/// Override this to choose what should happen on process of removing to internal dictionary.
		/// </summary>
		protected virtual void OnRemove(Object key, Object value)
		{
			if (!(key is TKey))
			{
				throw new ArgumentException(String.Format("key must be of type {0}.", typeof(TKey).ToString()), "key");
			}
		}

		/// <summary>
		/// Override this to choose what should happen on process of setting (replacing) to internal dictionary.
		/// </summary>
		protected virtual void OnSet(Object key, Object oldValue, Object newValue)
		{
			if (!(key is TKey))
			{
				throw new ArgumentException(String.Format("key must be of type {0}.", typeof(TKey).ToString()), "key");
			}
			if (!(newValue is TValue))
			{
				throw new ArgumentException(String.Format("newValue must be of type {0}.", typeof(TValue).ToString()), "newValue");
			}
		}

		/// <summary>
		/// Override this to validate the conditions on process of inserting or setting an element.
		/// </summary>
		protected virtual void OnValidate(Object key, Object value)
		{
			if (!(key is TKey))
			{
				throw new ArgumentException(String.Format("key must be of type {0}.", typeof(TKey).ToString()), "key");
			}
			if (!(value is TValue))
			{
				throw new ArgumentException(String.Format("value must be of type {0}.", typeof(TValue).ToString()), "value");
			}
		}

		/// <summary>
		/// Override this to Get transactionachter confirmation on retrieving element from internal dictionary.
		/// </summary>
		protected virtual void OnGet(Object key, Object currentValue)
		{ }

		/// <summary>
		/// Override this to Get transactionachter confirmation on inserting to internal dictionary.
		/// </summary>
		protected virtual void OnInsert(Object key, Object value)
		{ }

		/// <summary>
		/// Override this to Get transactionachter confirmation when clearing the complete dictionary.
		/// </summary>
		protected virtual void OnClear()
		{ }

		/// <summary>
		/// Override this to Get transactionachter confirmation on already completed setting (replacing) to internal dictionary.
		/// </summary>
		protected virtual void OnSetComplete(Object key, Object oldValue, Object newValue)
		{ }

		/// <summary>
		/// Override this to Get transactionachter confirmation on already completed insertion to internal dictionary.
		/// </summary>
		protected virtual void OnInsertComplete(Object key, Object value)
		{ }

		/// <summary>
		/// Override this to Get transactionachter confirmation on already completed clearing of internal dictionary.
		/// </summary>
		protected virtual void OnClearComplete()
		{ }

		/// <summary>
		/// Override this to Get transactionachter confirmation on already completed removing of internal dictionary.
		/// </summary>
		protected virtual void OnRemoveComplete(Object key, Object value)
		{ }
		#endregion

		/// <summary>
		/// Hashtable.Synchronized makes single calls thread-safe; compound steps above still lock
		/// SyncRoot.
		/// </summary>
		private Hashtable hashtable = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// Creates an empty Collections.SyncDictionary.
		/// </summary>
		public SyncDictionary()
		{
		}
	}
	#endregion
}
