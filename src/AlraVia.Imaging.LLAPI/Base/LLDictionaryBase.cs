using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Utility;
namespace AlraVia.Imaging.LLAPI.Base {
	/// <summary>
	/// Base class for Livelink dictionaries. This serves both as a standalone class as well as a 
	/// base class for <see cref="LLAssoc"/> <see cref="LLResponseAssoc"/> and <see cref="LLRecArray"/>
	/// </summary>
	[Serializable]
	public abstract class LLDictionaryBase : LLCollectionBase, IDictionary<LLValue, LLValue>, 
		 ICollection {
		#region Constructors
		/// <summary>
		/// Constructor for LLDictionaryBase, creating an empty collection
		/// </summary>
		protected LLDictionaryBase()
			: base(new Dictionary<LLValue, LLValue>(KeyComparer)) {
		}

		/// <summary>
		/// Constructor for LLDictionaryBase that specifies a capacity
		/// </summary>
		/// <param name="capacity">Desired capacity of underlying collection</param>
		protected LLDictionaryBase(int capacity)
			: base(new Dictionary<LLValue, LLValue>(capacity, KeyComparer)) {
		}

		/// <summary>
		/// Constructor for LLDictionaryBase that takes a collection
		/// </summary>
		/// <param name="dictionary">Dictionary which is wrapped in this object</param>
		/// <param name="throwIfNotKnown">if true, throws an exception if contained object is not supported</param>
		protected LLDictionaryBase(IDictionary dictionary, bool throwIfNotKnown)
			: this() {
			// Each key and value is converted with LLValue.CreateLivelinkObject before it is
			// added, so the dictionary holds only LLValue entries. Add throws if two source keys
			// convert to keys that KeyComparer treats as equal, even though the source held them
			// as distinct keys.
			IDictionaryEnumerator iter = dictionary.GetEnumerator();
			while (iter.MoveNext()) {
				InternalDictionary.Add(
					LLValue.CreateLivelinkObject(iter.Key, throwIfNotKnown),
					LLValue.CreateLivelinkObject(iter.Value, throwIfNotKnown));
			}
		}

		/// <summary>
		/// Constructor for LLDictionaryBase that takes a generic dictionary of LLValue to LLValue
		/// </summary>
		/// <param name="collection">Dictionary which is wrapped in this object</param>
		protected LLDictionaryBase(IDictionary<LLValue, LLValue> collection)
			: base((ICollection)collection) {
		}
		#endregion

		#region System.Object overrides

		/// <summary>
		/// Tests two LLDictionaryBase objects (or derived classes) for equality.
		/// </summary>
		/// <param name="obj">Item to compare this item with</param>
		/// <returns>true if objects are equal, false otherwise</returns>
		public override bool Equals(object obj) {
			// Anything that is not an LLDictionaryBase, including null, becomes null here and so
			// compares unequal.
			return Equals(obj as LLDictionaryBase);
		}

		/// <summary>
		/// Tests two LLDictionaryBase objects (or derived classes) for equality.
		/// </summary>
		/// <param name="other">Item to compare this item with</param>
		/// <returns>true if objects are equal, false otherwise</returns>
		public bool Equals(LLDictionaryBase other) {
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;

			// A null wrapped collection equals only another null wrapped collection.
			if (m_value == null)
				return other.m_value == null;
			if (other.m_value == null)
				return false;

			// Both casts assume each wrapped value is an IDictionary<LLValue, LLValue>; any other
			// type throws InvalidCastException.
			IDictionary<LLValue, LLValue> lhs = (IDictionary<LLValue, LLValue>)m_value;
			IDictionary<LLValue, LLValue> rhs = (IDictionary<LLValue, LLValue>)other.m_value;
			// Count is compared before the null-tolerant matching below, so a key mapped to null
			// only stands in for an absent key when both sides have the same number of entries.
			// For example {a: null, b: 1} equals {c: null, b: 1}, but {a: null} does not equal an
			// empty dictionary.
			if (lhs.Count != rhs.Count)
				return false;

			// First pass: every lhs entry must be matched in rhs. Keys are looked up through rhs,
			// so the rhs comparer decides which keys match.
			foreach (KeyValuePair<LLValue, LLValue> de in lhs) {
				if (de.Value == null) {
					// Value is null in lhs dictionary, so a missing key
					// or a null value in rhs is OK
					LLValue val;
					if (!rhs.TryGetValue(de.Key, out val) || val == null)
						continue;
					return false;
				} else {
					LLValue val;
					// Non-null values are compared with the lhs value's Equals, so a null value in
					// rhs never matches a non-null one here.
					if (!rhs.TryGetValue(de.Key, out val) || !de.Value.Equals(val))
						return false;
				}
			}

			// Make sure there aren't any keys in rhs that aren't in lhs
			foreach (KeyValuePair<LLValue, LLValue> de in rhs) {
				// If the value is non-null, then if there's no associated
				// value in lhs, we're done
				if (de.Value != null) {
					// Only rhs entries with non-null values need checking, since an rhs key
					// holding null may be absent from lhs. Values present on both sides were
					// already compared in the first pass.
					LLValue val;
					if (!lhs.TryGetValue(de.Key, out val) || val == null)
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Obtains hash code for object
		/// </summary>
		/// <returns>Hash value for object</returns>
		public override int GetHashCode() {
			// A null wrapped collection hashes to 0, matching the null branch of Equals.
			if (m_value == null)
				return 0;
			// Equals requires equal entry counts, so the count is a hash that stays consistent
			// with it.
			return InternalDictionary.Count;
		}
		#endregion

		#region LLValue overrides
		/// <summary>
		/// Converts the Livelink value to a managed type that best represents the Livelink value
		/// </summary>
		/// <returns>Object containing the value which best represents this Livelink value in a managed type</returns>
		public override object ToObject() {
			// Keys of the result are compared with
			// UniversalStringComparer<object>.InvariantCultureIgnoreCase, not KeyComparer.
			// Hashtable.Add throws if two converted keys are equal under that comparer. A null
			// value is stored as a null entry instead of calling ToObject on it.
			Hashtable result = new Hashtable(InternalDictionary.Count, UniversalStringComparer<object>.InvariantCultureIgnoreCase);
			foreach (KeyValuePair<LLValue, LLValue> pair in InternalDictionary) {
				LLValue val = pair.Value;
				result.Add(pair.Key.ToObject(), val != null ? val.ToObject() : null);
			}
			return result;
		}
		#endregion

		#region IDictionary members
		/// <summary>
		/// Gets a value from the dictionary and assigns it to an LLValue, if it is found, or leaves
		/// it unassigned if it isn't found.
		/// </summary>
		/// <typeparam name="T">T must be an LLValue type</typeparam>
		/// <param name="key">Key associated with value</param>
		/// <returns>Value associated with key, or null if it isn't found</returns>
		public T GetValue<T>(LLValue key) where T : LLValue {
			// Returns null both when the key is missing and when it maps to null; use TryGetValue
			// to tell the two apart. A value of a different LLValue type makes the cast throw
			// InvalidCastException.
			LLValue value;
			if (!TryGetValue(key, out value))
				return default(T);
			// Do the cast;  if it fails, will throw.
			return (T)value;
		}

		/// <summary>
		/// Gets a value from the dictionary and assigns it to an LLValue, if it is found, or leaves
		/// it unassigned if it isn't found.
		/// </summary>
		/// <typeparam name="T">T must be an LLValue type</typeparam>
		/// <param name="key">Key associated with value</param>
		/// <returns>Value associated with key, or null if it isn't found</returns>
		public T GetValue<T>(string key) where T : LLValue {
			// Checked before the string is wrapped in an LLString; the int and long overloads
			// cannot receive null.
			if (key == null)
				throw new ArgumentNullException("key");

			return GetValue<T>((LLValue)new LLString(key));
		}

		/// <summary>
		/// Gets a value from the dictionary and assigns it to an LLValue, if it is found, or leaves
		/// it unassigned if it isn't found.
		/// </summary>
		/// <typeparam name="T">T must be an LLValue type</typeparam>
		/// <param name="key">Key associated with value</param>
		/// <returns>Value associated with key, or null if it isn't found</returns>
		public T GetValue<T>(int key) where T : LLValue {
			// The key is wrapped as an LLInteger, while the long overload wraps it as an LLLong.
			// Which stored keys each form finds is decided by KeyComparer.
			return GetValue<T>((LLValue)new LLInteger(key));
		}

		/// <summary>
		/// Gets a value from the dictionary and assigns it to an LLValue, if it is found, or leaves
		/// it unassigned if it isn't found.
		/// </summary>
		/// <typeparam name="T">T must be an LLValue type</typeparam>
		/// <param name="key">Key associated with value</param>
		/// <returns>Value associated with key, or null if it isn't found</returns>
		public T GetValue<T>(long key) where T : LLValue {
			return GetValue<T>((LLValue)new LLLong(key));
		}

		/// <summary>
		/// Adds an entry to the dictionary, overriding a method in IDictionary
		/// </summary>
		/// <param name="key">Key to add</param>
		/// <param name="value">Value associated with the key</param>
		public void Add(LLValue key, LLValue value) {
			// A key that is already present makes Add throw ArgumentException; use the indexer to
			// overwrite.
			InternalDictionary.Add(key, value);
		}

		/// <summary>
		/// Adds an entry to the dictionary using a key that's an integer
		/// </summary>
		/// <param name="key">Key to add</param>
		/// <param name="value">Value associated with the key</param>
		public void Add(int key, LLValue value) {
			InternalDictionary.Add(new LLInteger(key), value);
		}

		/// <summary>
		/// Adds an entry to the dictionary using a key that's a long
		/// </summary>
		/// <param name="key">Key to add</param>
		/// <param name="value">Value associated with the key</param>
		public void Add(long key, LLValue value) {
			InternalDictionary.Add(new LLLong(key), value);
		}

		/// <summary>
		/// Adds an entry to the dictionary using a key that's a string
		/// </summary>
		/// <param name="key">Key to add</param>
		/// <param name="value">Value associated with the key</param>
		public void Add(string key, LLValue value) {
			InternalDictionary.Add(new LLString(key), value);
		}

		/// <summary>
		/// Checks for the existence of an item in the dictionary, overrides an abstract method in IDictionary
		/// </summary>
		/// <param name="key">Key to search for</param>
		/// <returns>True if the key exists in the dictionary, false otherwise</returns>
		public bool ContainsKey(LLValue key) {
			return InternalDictionary.ContainsKey(key);
		}

		/// <summary>
		/// Checks for the existence of an item in the dictionary, using an integer key
		/// </summary>
		/// <param name="key">Key to search for</param>
		/// <returns>True if the key exists in the dictionary, false otherwise</returns>
		public bool ContainsKey(int key) {
			return ContainsKey((LLValue)new LLInteger(key));
		}

		/// <summary>
		/// Checks for the existence of an item in the dictionary, using a long key
		/// </summary>
		/// <param name="key">Key to search for</param>
		/// <returns>True if the key exists in the dictionary, false otherwise</returns>
		public bool ContainsKey(long key) {
			return ContainsKey((LLValue)new LLLong(key));
		}

		/// <summary>
		/// Checks for the existence of an item in the dictionary, using a string key
		/// </summary>
		/// <param name="key">Key to search for</param>
		/// <returns>True if the key exists in the dictionary, false otherwise</returns>
		public bool ContainsKey(string key) {
			return ContainsKey((LLValue)new LLString(key));
		}

		/// <summary>
		/// Collection of keys. (This is an abstract property in IDictionary, overriding it here)
		/// </summary>
		public virtual ICollection<LLValue> Keys {
			get { return InternalDictionary.Keys; }
		}

		/// <summary>
		/// Removes a specified key from the dictionary.
		/// </summary>
		/// <param name="key">Key to remove</param>
		/// <returns>True if the key was found and removed, false if the key was not found.</returns>
		public bool Remove(LLValue key) {
			return InternalDictionary.Remove(key);
		}

		/// <summary>
		/// Removes a specified key from the dictionary, using an integer as a key
		/// </summary>
		/// <param name="key">Key to remove</param>
		/// <returns>True if the key was found and removed, false if the key was not found.</returns>
		public bool Remove(int key) {
			return InternalDictionary.Remove(new LLInteger(key));
		}

		/// <summary>
		/// Removes a specified key from the dictionary, using a long as a key
		/// </summary>
		/// <param name="key">Key to remove</param>
		/// <returns>True if the key was found and removed, false if the key was not found.</returns>
		public bool Remove(long key) {
			return InternalDictionary.Remove(new LLLong(key));
		}

		/// <summary>
		/// Removes a specified key from the dictionary, using a string as a key
		/// </summary>
		/// <param name="key">Key to remove</param>
		/// <returns>True if the key was found and removed, false if the key was not found.</returns>
		public bool Remove(string key) {
			return InternalDictionary.Remove(new LLString(key));
		}

		/// <summary>
		/// Attempts to find a key / value pair in the dictionary, using an integer as a key.
		/// </summary>
		/// <param name="key">Key to search for</param>
		/// <param name="value">Value corresponding to the key</param>
		/// <returns>True if the key was found, false otherwise</returns>
		public bool TryGetValue(int key, out LLValue value) {
			return InternalDictionary.TryGetValue(new LLInteger(key), out value);
		}

		/// <summary>
		/// Attempts to find a key / value pair in the dictionary, using a long as a key.
		/// </summary>
		/// <param name="key">Key to search for</param>
		/// <param name="value">Value corresponding to the key</param>
		/// <returns>True if the key was found, false otherwise</returns>
		public bool TryGetValue(long key, out LLValue value) {
			return InternalDictionary.TryGetValue(new LLLong(key), out value);
		}

		/// <summary>
		/// Attempts to find a key / value pair in the dictionary, using a string as a key.
		/// </summary>
		/// <param name="key">Key to search for</param>
		/// <param name="value">Value corresponding to the key</param>
		/// <returns>True if the key was found, false otherwise</returns>
		public bool TryGetValue(string key, out LLValue value) {
			return InternalDictionary.TryGetValue(new LLString(key), out value);
		}

		/// <summary>
		/// Attempts to find a key / value pair in the dictionary, using an LLValue as a key.
		/// </summary>
		/// <param name="key">Key to search for</param>
		/// <param name="value">Value corresponding to the key</param>
		/// <returns>True if the key was found, false otherwise</returns>
		public bool TryGetValue(LLValue key, out LLValue value) {
			return InternalDictionary.TryGetValue(key, out value);
		}

		/// <summary>
		/// Collection of values (this overrides an abstract method of IDictionary)
		/// </summary>
		public ICollection<LLValue> Values {
			get { return InternalDictionary.Values; }
		}

		/// <summary>
		/// Retrieves or sets a value associated w/ a key
		/// </summary>
		/// <param name="key">Livelink value used as a key</param>
		/// <returns>Value associated with the key</returns>
		public LLValue this[LLValue key] {
			get {
				try {
					// A missing key throws from the underlying dictionary, and that error is
					// wrapped in a LapiException carrying the key and its type name.
					return InternalDictionary[key];
				} catch (ArgumentNullException) {
					// A null key is rethrown unchanged because the message below calls
					// key.GetType(), which would itself fail on null.
					throw;
				} catch (Exception e) {
					throw new LapiException(e, "Error.DictionaryIndexerFailed", key,
						key.GetType().FullName);
				}
			}
			set {
				// Unlike Add, the setter replaces an existing value instead of throwing.
				InternalDictionary[key] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value associated with an integer key
		/// </summary>
		/// <param name="key">Key associated with the value</param>
		/// <returns>A value associated with the key</returns>
		public LLValue this[int key] {
			get {
				// The int and long getters go through the LLValue indexer so missing keys raise
				// the same LapiException; their setters write to InternalDictionary directly.
				return this[(LLValue)new LLInteger(key)];
			}
			set {
				InternalDictionary[new LLInteger(key)] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value associated with a long key
		/// </summary>
		/// <param name="key">Key associated with the value</param>
		/// <returns>A value associated with the key</returns>
		public LLValue this[long key] {
			get {
				return this[(LLValue)new LLLong(key)];
			}
			set {
				InternalDictionary[new LLLong(key)] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value associated with a string key
		/// </summary>
		/// <param name="key">Key associated with the value</param>
		/// <returns>A value associated with the key</returns>
		public LLValue this[string key] {
			get {
				if (key == null)
					throw new ArgumentNullException("key");

				return this[(LLValue)new LLString(key)];
			}
			set {
				InternalDictionary[new LLString(key)] = value;
			}
		}

		/// <summary>
		/// Adds an entry to the dictionary
		/// </summary>
		/// <param name="item">Key/Value pair</param>
		public void Add(KeyValuePair<LLValue, LLValue> item) {
			InternalDictionary.Add(item.Key, item.Value);
		}

		/// <summary>
		/// Clears the collection
		/// </summary>
		public void Clear() {
			InternalDictionary.Clear();
		}

		/// <summary>
		/// Tests for the existance of an element
		/// </summary>
		/// <param name="item">Element to look for (just the key is used)</param>
		/// <returns>True if item found, false otherwise</returns>
		public bool Contains(KeyValuePair<LLValue, LLValue> item) {
			// A pair whose value differs from the stored one still reports true.
			return InternalDictionary.ContainsKey(item.Key);
		}

		/// <summary>
		/// Copy elements to destination array, version for the IDictionary&lt;&gt;
		/// interface
		/// </summary>
		/// <param name="array">Destination array</param>
		/// <param name="arrayIndex">Starting index in the destination array</param>
		public void CopyTo(KeyValuePair<LLValue, LLValue>[] array, int arrayIndex) {
			InternalDictionary.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Copy to an array using the ICollection interface
		/// </summary>
		/// <param name="array">Destnation array</param>
		/// <param name="index">Index to copy to</param>
		public void CopyTo(Array array, int index) {
			((ICollection)InternalDictionary).CopyTo(array, index);
		}

		/// <summary>
		/// Count of elements in the collection
		/// </summary>
		public int Count {
			get { return InternalDictionary.Count; }
		}

		/// <summary>
		/// Sync root used for thread-safe access
		/// </summary>
		public object SyncRoot {
			// The dictionary itself is the lock object. No member here takes a lock, so threads
			// sharing an instance must lock SyncRoot themselves.
			get { return this; }
		}

		/// <summary>
		/// True if the collection is synchronized
		/// </summary>
		public bool IsSynchronized {
			get { return false; }
		}

		/// <summary>
		/// Always false, since collection is mutable
		/// </summary>
		public bool IsReadOnly {
			get { return false; }
		}

		/// <summary>
		/// Removes an element from the collection
		/// </summary>
		/// <param name="item">Item used to determine element to remove (only the key is used)</param>
		/// <returns>True if item is removed, false otherwise</returns>
		public bool Remove(KeyValuePair<LLValue, LLValue> item) {
			// The stored entry is removed even when its value differs from item.Value.
			return InternalDictionary.Remove(item.Key);
		}

		/// <summary>
		/// Gets a generic enumerator for the elements in the collection
		/// </summary>
		/// <returns>IEnumerator for enumerating elements in the collection</returns>
		public IEnumerator<KeyValuePair<LLValue, LLValue>> GetEnumerator() {
			return InternalDictionary.GetEnumerator();
		}

		/// <summary>
		/// Non-generic enumerator for the elements in the collections
		/// </summary>
		/// <returns>IEnumerator for enumerating elements in the collection</returns>
		IEnumerator IEnumerable.GetEnumerator() {
			return InternalDictionary.GetEnumerator();
		}
		#endregion

		#region LLDictionaryBase
		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, bool value) {
			// These helpers build pairs for Add(KeyValuePair). Plain values are wrapped in the
			// matching LLValue type, and LLValue arguments are stored as given, including null.
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key),
				new LLBoolean(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, int value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key),
				new LLInteger(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, long value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key),
				new LLInteger(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, double value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key),
				new LLDouble(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, string value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key),
				new LLString(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, DateTime value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key),
				new LLDate(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, LLAssoc value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, LLError value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, LLList value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, LLRecArray value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(int key, LLRecord value) {
			return new KeyValuePair<LLValue, LLValue>(new LLInteger(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, bool value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key),
				new LLBoolean(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, int value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key),
				new LLInteger(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, long value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key),
				new LLInteger(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, double value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key),
				new LLDouble(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, string value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key),
				new LLString(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, DateTime value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key),
				new LLDate(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, LLAssoc value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, LLError value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, LLList value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, LLRecArray value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(long key, LLRecord value) {
			return new KeyValuePair<LLValue, LLValue>(new LLLong(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, bool value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key),
				new LLBoolean(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, int value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key),
				new LLInteger(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, long value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key),
				new LLInteger(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, double value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key),
				new LLDouble(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, string value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key),
				new LLString(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, DateTime value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key),
				new LLDate(value));
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, LLInteger value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, LLLong value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, LLAssoc value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, LLError value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key), value);
		}
		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, LLList value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, LLRecArray value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key), value);
		}

		/// <summary>
		/// Creates a key value pair
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <returns>A key/value pair</returns>
		public static KeyValuePair<LLValue, LLValue> CreateKeyValuePair(string key, LLRecord value) {
			return new KeyValuePair<LLValue, LLValue>(new LLString(key), value);
		}

		/// <summary>
		/// Gets a reference to the internal dictionary that stores entries in this collection
		/// </summary>
		/// <remarks>
		/// This exists to give a strongly typed reference to the internal member for those
		/// methods that need it.  The actual underlying collection type may need to be
		/// changed, and this avoids the need to modify LLDictionaryBase in multiple places.
		/// </remarks>
		protected IDictionary<LLValue, LLValue> InternalDictionary {
			get {
				// Every member reaches the entries through this cast, so m_value must always hold
				// an IDictionary<LLValue, LLValue>; any other wrapped type throws
				// InvalidCastException here.
				return (IDictionary<LLValue, LLValue>)m_value;
			}
		}

		/// <summary>
		/// Gets the key comparer
		/// </summary>
		internal static IEqualityComparer<LLValue> KeyComparer {
			// Used by the constructors that build their own Dictionary. The constructor that wraps
			// a supplied IDictionary<LLValue, LLValue> keeps that dictionary's comparer, so its
			// keys may match differently.
			get {
				return LLValueComparer<LLValue>.InvariantCultureIgnoreCase;
			}
		}
		#endregion
	}
}
