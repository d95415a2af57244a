/*
 * Presents one row of an LLRecArray as a read-only dictionary, mapping each column value to the
 * row value at the same position. The constructor keeps the array's column collection and the
 * chosen row. Every lookup finds the key's position in the columns with IndexOf and reads the row
 * at that index, so keys and row entries must stay aligned by position. Enumeration pairs columns
 * with row entries in column order, and every member that would change the dictionary throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AlraVia.Imaging.LLAPI.Base
{
    [Serializable]
    public class LLRecordDictionary : IDictionary<LLValue, LLValue>, ICollection
    {
        /// <summary>
        /// Position i here is the key for m_row[i]; lookups, enumeration and Count all depend on
        /// that pairing.
        /// </summary>
        private readonly ReadOnlyCollection<LLValue> m_columns;
        private readonly ReadOnlyCollection<LLValue> m_row;

        /// <summary>
        /// <para>
        /// Initialize an instance of the <see cref="LLRecordDictionary"/>
        /// class as a read-only view of one row of the given <see cref="LLRecArray"/>,
        /// keyed by its columns.
        /// </para>
        /// <para>
        /// Note that array and rowIndex indices both start at zero (0).
        /// </para>
        /// </summary>
        public LLRecordDictionary(LLRecArray array, int rowIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            m_columns = array.Columns;
            // rowIndex is passed to Rows as given, with no range check here.
            m_row = array.Rows[rowIndex];
        }

        /// <summary>
        /// Determines whether this LLRecordDictionary is equal to the specified object.
        /// </summary>
        /// <param name="obj">The LLRecordDictionary to compare with this LLRecordDictionary.</param>
        /// <returns>true if the objects are equal; false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not an LLRecordDictionary becomes null here, so it compares
            // unequal.
            return Equals(obj as LLRecordDictionary);
        }

        /// <summary>
        /// Determines whether this LLRecordDictionary is equal to another LLRecordDictionary.
        /// </summary>
        /// <param name="other">The LLRecordDictionary to compare with this LLRecordDictionary.</param>
        /// <returns>true if the objects are equal; false otherwise.</returns>
        public bool Equals(LLRecordDictionary other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            // Count is the number of columns, so two rows with different column counts are never
            // equal.
            if (Count != other.Count)
            {
                return false;
            }

            // First pass: each non-null value here must have its key in other with an equal value.
            // A null value matches when other either lacks the key or maps it to null.
            foreach (var kvp in this)
            {
                LLValue value;
                if (kvp.Value == null)
                {
                    if (other.TryGetValue(kvp.Key, out value) && value != null)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!other.TryGetValue(kvp.Key, out value) || !kvp.Value.Equals(value))
                    {
                        return false;
                    }
                }
            }

            // Second pass: catches keys in other whose values are non-null but are missing or null
            // here. For example, this {A: null} against other {B: x} passes the count check and
            // the first pass, then fails here on B.
            foreach (var kvp in other)
            {
                if (kvp.Value != null)
                {
                    LLValue value;
                    if (!TryGetValue(kvp.Key, out value) || value == null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public IEnumerator<KeyValuePair<LLValue, LLValue>> GetEnumerator()
        {
            // Select's index i pairs column i with m_row[i], so the row must have at least as many
            // entries as there are columns.
            return m_columns
                .Select((column, i) => new KeyValuePair<LLValue, LLValue>(column, m_row[i]))
                .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region ICollection<KeyValuePair<LLValue, LLValue>> Implementation
        public void Add(KeyValuePair<LLValue, LLValue> item)
        {
            throw new NotSupportedException("Columns can be added only by the RecArray.AddColumn.");
        }

        public void Clear()
        {
            throw new NotSupportedException("All columns can be cleared only by the RecArray.RemoveAllColumns.");
        }

        public bool Contains(KeyValuePair<LLValue, LLValue> item)
        {
            var index = m_columns.IndexOf(item.Key);
            // IndexOf picks the first matching column. The two-argument Equals is object.Equals,
            // so a null value matches a null stored value.
            return index >= 0 && Equals(m_row[index], item.Value);
        }

        public void CopyTo(KeyValuePair<LLValue, LLValue>[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // An arrayIndex equal to the array length is accepted and copies nothing.
            if (arrayIndex < 0 || arrayIndex > array.Length)
            {
                throw new ArgumentOutOfRangeException("arrayindex");
            }
            foreach (var entry in this)
            {
                // Copying stops silently when the destination is full instead of throwing. For
                // example, with length 3, arrayIndex 1 and 5 columns, two entries are copied.
                if (arrayIndex >= array.Length)
                {
                    return;
                }
                array[arrayIndex++] = entry;
            }
        }

        public bool Remove(KeyValuePair<LLValue, LLValue> item)
        {
            throw new NotSupportedException("Columns can be removed only by the RecArray.AddColumn.");
        }
        #endregion

        #region ICollection Implementation
        public void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (index < 0 || index > array.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            foreach (var entry in this)
            {
                if (index >= array.Length)
                {
                    return;
                }
                // Each KeyValuePair is boxed through SetValue, so the array's element type must
                // accept it.
                array.SetValue(entry, index++);
            }
        }

        public int Count
        {
            get
            {
                return m_columns.Count;
            }
        }

        public object SyncRoot
        {
            get
            {
                // The instance itself serves as the lock object.
                return this;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region IDictionary<LLValue, LLValue> Implementation
        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public bool ContainsKey(LLValue key)
        {
            return m_columns.Contains(key);
        }

        public void Add(LLValue key, LLValue value)
        {
            throw new NotSupportedException("Columns can be added only by the RecArray.AddColumn.");
        }

        public bool Remove(LLValue key)
        {
            throw new NotSupportedException("Columns can be removed only by the RecArray.AddColumn.");
        }

        public bool TryGetValue(LLValue key, out LLValue value)
        {
            // With duplicate column keys, the first match wins. A missing key sets value to null
            // and returns false.
            var index = m_columns.IndexOf(key);
            if (index >= 0)
            {
                value = m_row[index];
                return true;
            }
            value = null;
            return false;
        }

        public LLValue this[LLValue key]
        {
            get
            {
                try
                {
                    // A missing key makes IndexOf return -1, so the row indexer throws
                    // ArgumentOutOfRangeException. That exception reaches the general catch and is
                    // wrapped in a LapiException carrying the key and its runtime type name.
                    return m_row[m_columns.IndexOf(key)];
                }
                catch (ArgumentNullException)
                {
                    // An ArgumentNullException passes through unchanged rather than being wrapped.
                    throw;
                }
                catch (Exception e)
                {
                    throw new LapiException(e, "Error.DictionaryIndexerFailed", key, key.GetType().FullName);
                }
            }
            set
            {
                throw new NotSupportedException("The record is read-only.");
            }
        }

        public ICollection<LLValue> Keys
        {
            get
            {
                // The column collection is returned as held, so Keys and Values line up by
                // position.
                return m_columns;
            }
        }

        public ICollection<LLValue> Values
        {
            get
            {
                return m_row;
            }
        }
        #endregion
    }
}
