/*
 * Keeps its entries in a synchronized Hashtable and sends every change through virtual hooks, so
 * derived classes can validate, observe or undo each change. The typed Add, Remove and indexer
 * cast this object to IDictionary, which lands in the interface members below. Those members take
 * the table's SyncRoot lock and call the hooks in a fixed order: validate, before-hook, change the
 * table, then the complete-hook. Reads such as Contains, Keys, Values, CopyTo and the enumerators
 * go straight to the table and call no hook. A null lifetime service keeps a remoting lease from
 * expiring.
 */
using System;
using System.Collections;

namespace DrabeTix.Collections
{
	/// <summary>
	/// Abstract dictionary to enable serialization.
	/// </summary>
	public abstract class MarshalByRefDictionary<TKey, TValue> : MarshalByRefObject, IDictionary
	{
		#region externally visible API

		public void Add(TKey key, TValue value)
		{
			// Calling through Dictionary reaches the explicit IDictionary.Add, so validation and
			// the insert hooks run; calling hashtable.Add here would skip them.
			Dictionary.Add(key, value);
		}


		public void Remove(TKey key)
		{
			Dictionary.Remove(key);
		}

		/// <summary>
		/// Indexer
		/// </summary>
		public TValue this[TKey key]
		{
			get { return (TValue)Dictionary[key]; }
			set { Dictionary[key] = value; }
		}

		#endregion externally visible API

		#region Private variables

		/// <summary>
		/// Private collection of items.
		/// </summary>
		readonly Hashtable hashtable = Hashtable.Synchronized(new Hashtable());

		#endregion Private variables

		#region Protected variables

		protected Hashtable InnerHashtable { get { return hashtable; } }

		protected IDictionary Dictionary { get { return (IDictionary)this; } }

		#endregion Protected variables

		#region Constructors

		/// <summary>
		/// Prevents base class from being instantiated.
		/// </summary>
		protected MarshalByRefDictionary()
		{

		}
		#endregion Constructors

		#region Public properties

		/// <summary>
		/// Get the number of items contained in the dictionary.
		/// </summary>
		public int Count
		{
			get { return hashtable.Count; }
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Remove all items from the dictionary.
		/// </summary>
		public void Clear()
		{
			// The remove hooks fire for each entry, between OnClear and OnClearComplete.
			lock (hashtable.SyncRoot)
			{
				OnClear();
				// The entries are copied first so that OnRemoveComplete can still be given each
				// key and value once the table is empty.
				ArrayList entries = new ArrayList(hashtable);
				foreach (DictionaryEntry entry in entries)
					OnRemove(entry.Key, entry.Value);
				hashtable.Clear();
				foreach (DictionaryEntry entry in entries)
					OnRemoveComplete(entry.Key, entry.Value);
				OnClearComplete();
			}
		}

		/// <summary>
		/// Implemention of <see cref="IDictionary.Add(object,object)"/>
		/// </summary>
		void IDictionary.Add(Object key, Object value)
		{
			lock (hashtable.SyncRoot)
			{
				OnValidate(key, value);
				OnInsert(key, value);

				// A duplicate key makes Hashtable.Add throw at this point, after OnInsert has run
				// but before OnInsertComplete.
				hashtable.Add(key, value);

				try
				{
					OnInsertComplete(key, value);
				}
				catch (Exception)
				{
					// If the completion hook throws, the new entry is taken out again and the
					// exception goes on to the caller, so the table holds what it held before the
					// call.
					hashtable.Remove(key);
					throw;
				}
			}
		}


		public bool Contains(object key)
		{
			return hashtable.Contains(key);
		}

		public void Remove(Object key)
		{
			lock (hashtable.SyncRoot)
			{
				// A key that is not present returns at once, and no hook is called.
				if (!hashtable.Contains(key))
					return;

				object value = hashtable[key];

				OnValidate(key, value);
				OnRemove(key, value);

				hashtable.Remove(key);

				OnRemoveComplete(key, value);
			}
		}

		#endregion Public methods

		#region IDictionary implementation

		bool IDictionary.IsFixedSize
		{
			get { return hashtable.IsFixedSize; }
		}

		bool IDictionary.IsReadOnly
		{
			get { return hashtable.IsReadOnly; }
		}

		/// <summary>
		/// Index.
		/// </summary>
		Object IDictionary.this[Object key]
		{
			get { return hashtable[key]; }
			set
			{
				lock (hashtable.SyncRoot)
				{
					OnValidate(key, value);

					object o = hashtable[key];
					// OnValidate rejects null values, so reading null here means the key is
					// absent. For example, setting an absent key runs OnSet(key, null, v), then
					// OnInsert, stores v, then OnSetComplete and OnInsertComplete.
					bool found = (hashtable[key] != null);

					OnSet(key, o, value);

					if (!found)
						OnInsert(key, value);

					hashtable[key] = value;

					try
					{
						OnSetComplete(key, o, value);
						if (!found)
							OnInsertComplete(key, value);
					}
					catch (System.Exception ex)
					{
						// When a hook fails, the previous value is written back. For a key that
						// was new, this stores null under the key rather than removing it.
						hashtable[key] = o;
						throw ex;
					}
				}
			}
		}

		public ICollection Keys
		{
			get { return hashtable.Keys; }
		}

		public ICollection Values
		{
			get { return hashtable.Values; }
		}

		/// <summary>
		/// Get an enumator for the hashtable.
		/// </summary>
		public IDictionaryEnumerator GetEnumerator()
		{
			return hashtable.GetEnumerator();
		}
		#endregion

		#region ICollection implementation

		bool ICollection.IsSynchronized
		{
			get { return hashtable.IsSynchronized; }
		}

		public virtual object SyncRoot
		{
			get { return hashtable.SyncRoot; }
		}

		/// <summary>
		/// Returns the live inner table itself, so any change made through it bypasses every hook.
		/// </summary>
		public Hashtable ToHashtable()
		{
			return hashtable;
		}

		public void CopyTo(Array array, int index)
		{
			hashtable.CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return hashtable.GetEnumerator();
		}

		#endregion ICollection

		#region IValueCollection implementation

		public ArrayList ToArrayList()
		{
			// The lock is the table's SyncRoot unless a subclass overrides it, so no writer can
			// change the values while they are copied.
			lock (SyncRoot)
			{
				ArrayList al = new ArrayList();
				foreach (object o in Values)
					al.Add(o);
				return al;
			}
		}
		#endregion

		#region Additional processing hooks

		protected virtual void OnSet(Object key, Object oldValue, Object newValue) { }

		protected virtual void OnGet(Object key, Object currentValue) { }

		protected virtual void OnInsert(Object key, Object value) { }

		protected virtual void OnClear() { }

		protected virtual void OnRemove(Object key, Object value) { }

		protected virtual void OnValidate(Object key, Object value)
		{
			// Only null values are rejected here; for a null key, the Hashtable itself throws
			// ArgumentNullException.
			if (value == null) throw new ArgumentNullException("value");
		}

		protected virtual void OnSetComplete(Object key, Object oldValue, Object newValue) { }

		protected virtual void OnInsertComplete(Object key, Object value) { }

		protected virtual void OnClearComplete() { }

		protected virtual void OnRemoveComplete(Object key, Object value) { }
		#endregion Additional processing hooks

		#region InitializeLifetimeService
		/// <summary>
		/// Disables <see cref="MarshalByRefObject"/> lease expiration.
		/// </summary>
		/// <returns>null indicating an infinite lifetime.</returns>
		public override object InitializeLifetimeService()
		{
			return null;
		}
		#endregion InitializeLifetimeService
	}
}
