/*
 * Keeps a dictionary that can be shared by reference across remoting boundaries, with
 * CollectionBase-style hooks over a synchronized Hashtable. The typed Add, Remove and indexer go
 * through Dictionary, which is this instance seen as IDictionary, so they share the explicit
 * members' path. That path is: lock SyncRoot, OnValidate, the before hook, the Hashtable change,
 * then the after hook. A failing OnInsertComplete or OnSetComplete undoes the change and rethrows.
 * Only values are checked for null, and a null value is what the indexer treats as a missing key.
 */
using System;
using System.Collections;

namespace DrabeTix.Collections
{
	public abstract class MarshalByRefDictionary<TKey, TValue> : MarshalByRefObject, IDictionary
	{
		private Hashtable hashtable = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// Adds the specified key and value to the dictionary.
		/// </summary>
		/// <param name="key">The key of the element to add.</param>
		/// <param name="value">The value of the element to add.</param>
		public void Add(TKey key, TValue value)
		{
			Dictionary.Add(key, value);
		}

		/// <summary>
		/// Removes the element with the specified key from the dictionary. 
		/// </summary>
		/// <param name="key">The key of the element to remove.</param>
		public void Remove(TKey key)
		{
			Dictionary.Remove(key);
		}

		/// <summary>
		/// Gets or sets the value with the specified dictionary key.
		/// </summary>
		/// <param name="key">The dictionary key to find in the Hashtable and the element of the dictionary to get or set.</param>
		public TValue this[TKey key]
		{
			get
			{
				// A missing key yields null from the Hashtable; the cast passes it on for a
				// reference TValue and throws for a value type.
				return (TValue)Dictionary[key];
			}
			set
			{
				Dictionary[key] = value;
			}
		}

		/// <summary>
		/// Gets the Hashtable instance. 
		/// </summary>
		protected Hashtable InnerHashtable
		{
			get
			{
				return this.hashtable;
			}
		}

		/// <summary>
		/// Gets the current dictionary instance. 
		/// </summary>
		protected IDictionary Dictionary
		{
			get
			{
				return this;
			}
		}

		#region CollectionBase Members

		public int Count
		{
			get
			{
				return hashtable.Count;
			}
		}

		public void Clear()
		{
			// OnClear and OnClearComplete run, and the remove hooks are called for each entry.
			lock (this.InnerHashtable.SyncRoot)
			{
				this.OnClear();
				// The entries are copied first because the Hashtable is emptied before
				// OnRemoveComplete runs, and each hook still needs its key and value.
				ArrayList entries = new ArrayList(this.InnerHashtable);
				foreach (DictionaryEntry entry in entries)
				{
					this.OnRemove(entry.Key, entry.Value);
				}
				this.InnerHashtable.Clear();
				foreach (DictionaryEntry entry in entries)
				{
					this.OnRemoveComplete(entry.Key, entry.Value);
				}
				this.OnClearComplete();
			}
		}
		#endregion

		#region IDictionary Members

		void IDictionary.Add(object key, object value)
		{
			lock (this.InnerHashtable.SyncRoot)
			{
				this.OnValidate(key, value);
				this.OnInsert(key, value);
				// Hashtable.Add throws on a duplicate key only after OnValidate and OnInsert have
				// already run.
				this.InnerHashtable.Add(key, value);
				try
				{
					this.OnInsertComplete(key, value);
				}
				catch (Exception)
				{
					this.InnerHashtable.Remove(key);
					throw;
				}
			}
		}

		public bool Contains(object key)
		{
			return this.InnerHashtable.Contains(key);
		}

		public void Remove(object key)
		{
			lock (this.InnerHashtable.SyncRoot)
			{
				// A missing key returns silently without calling any hook.
				if (!this.InnerHashtable.Contains(key))
				{
					return;
				}
				object value = this.InnerHashtable[key];
				this.OnValidate(key, value);
				this.OnRemove(key, value);
				this.InnerHashtable.Remove(key);
				this.OnRemoveComplete(key, value);
			}
		}

		bool IDictionary.IsFixedSize
		{
			get
			{
				return this.InnerHashtable.IsFixedSize;
			}
		}

		bool IDictionary.IsReadOnly
		{
			get
			{
				return this.InnerHashtable.IsReadOnly;
			}
		}

		object IDictionary.this[object key]
		{
			get
			{
				return this.InnerHashtable[key];
			}
			set
			{
				lock (this.InnerHashtable.SyncRoot)
				{
					this.OnValidate(key, value);

					object oldValue = this.InnerHashtable[key];

					// A null lookup means the key is absent, because OnValidate in this class
					// refuses null values, so a stored key never maps to null.
					bool keyExists = this.InnerHashtable[key] != null;

					// For a new key, OnSet and OnInsert both run before the store and
					// OnSetComplete and OnInsertComplete both run after it; for an existing key
					// only the set hooks run.
					this.OnSet(key, oldValue, value);
					if (!keyExists)
					{
						this.OnInsert(key, value);
					}
					this.InnerHashtable[key] = value;

					try
					{
						this.OnSetComplete(key, oldValue, value);
						if (!keyExists)
						{
							this.OnInsertComplete(key, value);
						}
					}
					catch (Exception exception)
					{
						this.InnerHashtable[key] = oldValue;
						throw exception;
					}
				}
			}
		}

		/// <summary>
		/// Keys, Values and the enumerator are live views of the Hashtable and are read without the
		/// lock.
		/// </summary>
		public ICollection Keys
		{
			get
			{
				return this.InnerHashtable.Keys;
			}
		}

		public ICollection Values
		{
			get
			{
				return this.InnerHashtable.Values;
			}
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			return this.InnerHashtable.GetEnumerator();
		}
		#endregion

		#region ICollection Members

		bool ICollection.IsSynchronized
		{
			get
			{
				return this.InnerHashtable.IsSynchronized;
			}
		}

		public virtual object SyncRoot
		{
			get
			{
				return this.InnerHashtable.SyncRoot;
			}
		}

		/// <summary>
		/// Returns the inner table itself, not a copy, so changes made through it skip validation
		/// and every hook.
		/// </summary>
		public Hashtable ToHashtable()
		{
			return this.hashtable;
		}

		public void CopyTo(Array array, int index)
		{
			this.InnerHashtable.CopyTo(array, index);
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.InnerHashtable.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Copies the values into a new list under the lock, in the Hashtable's enumeration order.
		/// </summary>
		public ArrayList ToArrayList()
		{
			lock (this.SyncRoot)
			{
				ArrayList coll = new ArrayList();
				foreach (object col in this.Values)
				{
					coll.Add(col);
				}

				return coll;
			}
		}

		#region Virtual methods
		protected virtual void OnSet(object key, object oldValue, object newValue)
		{
		}

		protected virtual void OnGet(object key, object currentValue)
		{
		}

		protected virtual void OnInsert(object key, object value)
		{
		}

		protected virtual void OnClear()
		{
		}

		protected virtual void OnRemove(object key, object value)
		{
		}

		/// <summary>
		/// Only the value is checked here; a null key is refused by the Hashtable itself.
		/// </summary>
		protected virtual void OnValidate(object key, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
		}

		protected virtual void OnSetComplete(object key, object oldValue, object newValue)
		{
		}


		protected virtual void OnInsertComplete(object key, object value)
		{
		}

		protected virtual void OnClearComplete()
		{
		}

		protected virtual void OnRemoveComplete(object key, object value)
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
