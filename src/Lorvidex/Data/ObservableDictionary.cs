namespace Lorvidex.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    /// <summary>
    /// A dictionary implementation that automatically notifies attached listeners of collection changes.
    /// </summary>
    /// <typeparam name="TKey">The type of the dictionary keys.</typeparam>
    /// <typeparam name="TValue">The type of the dictionary values.</typeparam>
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// Constructs a new, empty observable dictionary.
        /// </summary>
        public ObservableDictionary() { }
        /// <summary>
        /// Constructs a new, empty observable dictionary with the given initial capacity.
        /// </summary>
        /// <param name="capacity">Capacity of this dictionary.</param>
        public ObservableDictionary(int capacity) : base(capacity) { }
        /// <summary>
        /// Constructs a new, empty observable dictionary. This dictionary uses a specified IEqualityComparer implementation to compare keys.
        /// </summary>
        /// <param name="comparer">The IEqualityComparer implementation to use when comparing keys, or null to use the default EqualityComparer for the type of the key.</param>
        public ObservableDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
        /// <summary>
        /// Constructs a new observable dictionary containing contents of an existing dictionary.
        /// </summary>
        /// <param name="dictionary">A dictionary whose contents are to be copied to the new dictionary.</param>
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
        /// <summary>
        /// Constructs a new, empty observable dictionary. This dictionary uses a specified IEqualityComparer implementation to compare keys.
        /// </summary>
        /// <param name="capacity">Capacity of this dictionary.</param>
        /// <param name="comparer">The IEqualityComparer implementation to use when comparing keys, or null to use the default EqualityComparer for the type of the key.</param>
        public ObservableDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) { }
        /// <summary>
        /// Constructs a new observable dictionary containing contents of an existing dictionary and uses a specific IEqualityComparer implementation to compare keys.
        /// </summary>
        /// <param name="dictionary">A dictionary whose contents are to be copied to the new dictionary.</param>
        /// <param name="comparer">The IEqualityComparer implementation to use when comparing keys, or null to use the default EqualityComparer for the type of the key.</param>
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer) { }
        #endregion

        #region INotifyCollectionChanged & INotifyPropertyChanged
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Overridden Base Method & Properties
        /// <summary>
        /// This hides the base indexer rather than overriding it. Writes made through a Dictionary
        /// or IDictionary reference raise no events.
        /// </summary>
        public new TValue this[TKey key]
        {
            get
            {
                return base[key];
            }
            set
            {
                TValue oldValue;
                // Look up the old value before writing, so the event can report it and tell a
                // replace from an add.
                bool replacingExisting = base.TryGetValue(key, out oldValue);
                KeyValuePair<TKey, TValue> oldItem = new KeyValuePair<TKey, TValue>(key, oldValue);
 
                base[key] = value;
 
                KeyValuePair<TKey, TValue> newItem = new KeyValuePair<TKey, TValue>(key, value);
 
                if (replacingExisting) {
                    // The index comes from a fresh copy of Keys on every write. This is O(n) per
                    // change, and it relies on the dictionary's enumeration order.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem, new List<TKey>(this.Keys).IndexOf(key)));
                } else {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem, new List<TKey>(this.Keys).IndexOf(key)));
                    // Count changes only on an add. A replace leaves Count as it was, so no
                    // property change is raised.
                    OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                }
            }
        }

        /// <summary>
        /// Hides the base Add. A duplicate key is ignored silently and raises no event, where the
        /// base method would throw.
        /// </summary>
        public new void Add(TKey key, TValue value)
        {
            if (!base.ContainsKey(key)) {
                KeyValuePair<TKey, TValue> newItem = new KeyValuePair<TKey, TValue>(key, value);
                base.Add(key, value);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem, new List<TKey>(this.Keys).IndexOf(key)));
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            }
        }
        
        public new bool Remove(TKey key)
        {
            TValue oldValue;
            // A missing key returns false and raises no event.
            if (base.TryGetValue(key, out oldValue)) {
                KeyValuePair<TKey, TValue> oldItem = new KeyValuePair<TKey, TValue>(key, base[key]);
                int index = new List<TKey>(this.Keys).IndexOf(key);
                bool result = base.Remove(key);
                // The index is taken before the key is removed, so listeners get its position.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItem, index));
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                return result;
            } else {
                return false;
            }
        }
 
        public new void Clear()
        {
            base.Clear();
            // Raises Reset even when the dictionary was already empty.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        }
        #endregion

        #region Private Methods
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null) {
                CollectionChanged(this, e);
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) {
                PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
