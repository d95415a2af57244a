/*
 * Exposes a set of indexing values to scripts as a named field collection. Every read, write or
 * typed setter builds a throwaway AutoField over the current IIndexingValues and the field name,
 * so the list keeps no field state of its own and only forwards calls. Enumeration takes one
 * snapshot of the field IDs and yields a fresh AutoField for each. The parameterless constructor
 * leaves the values unset, so IndexingValues must be assigned before any field is used.
 */
using System;
using System.Collections;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.Indexing {
    public class AutoFieldList: IEnumerable {
        private IIndexingValues m_indexingValues;

        public AutoFieldList() {
        }

        public AutoFieldList(IIndexingValues indexingValues) {
            m_indexingValues = indexingValues;
        }

        /// <summary>
        /// Write-only, so owning code can point one long-lived list at each new document's values,
        /// and scripts already holding this object then see those values.
        /// </summary>
        internal IIndexingValues IndexingValues
        {
            set
            {
                m_indexingValues = value;
            }
        }

        /// <summary>
        /// Uses the two-argument AutoField with no type label, unlike the Set* methods below, which
        /// pass labels such as "Flag" or "Integer".
        /// </summary>
        public object this[string name]
        {
            get
            {
                AutoField autoField = new AutoField(m_indexingValues, name);
                return autoField.Value;
            }
            set
            {
                AutoField autoField = new AutoField(m_indexingValues, name);
                autoField.Value = value;
            }
        }

        public void SetBool(string name, object val) {
            AutoField autoField = new AutoField(m_indexingValues, name, "Flag");
            autoField.SetBool(val);
        }

        public void SetString(string name, object val) {
            AutoField autoField = new AutoField(m_indexingValues, name, "String");
            autoField.SetString(val);
        }

        public void SetInt(string name, object val) {
            AutoField autoField = new AutoField(m_indexingValues, name, "Integer");
            autoField.SetInt(val);
        }

        public void SetDecimal(string name, object val) {
            AutoField autoField = new AutoField(m_indexingValues, name, "Decimal");
            autoField.SetDecimal(val);
        }
        
        public void SetDate(string name, object val) {
            AutoField autoField = new AutoField(m_indexingValues, name, "Date");
            autoField.SetDate(val);
        }
        
        public void SetDateTime(string name, object val) {
            AutoField autoField = new AutoField(m_indexingValues, name, "DateTime");
            autoField.SetDateTime(val);
        }
        
        public void SetTime(string name, object val) {
            AutoField autoField = new AutoField(m_indexingValues, name, "Time");
            autoField.SetTime(val);
        }
        
        public void RemoveField(string name) {
            m_indexingValues.RemoveField(name);
        }

        #region Implementation of IEnumerable
        public IEnumerator GetEnumerator() {
            return new Enumerator(m_indexingValues);
        }

        private class Enumerator: IEnumerator
        {
            private IIndexingValues m_indexingValues;
            /// <summary>
            /// Read once at construction, so adding or removing fields while enumerating does not
            /// change which IDs are visited.
            /// </summary>
            private string[] m_ids;
            private int m_pos = -1;

            public Enumerator(IIndexingValues indexingValues) {
                m_indexingValues = indexingValues;
                m_ids = m_indexingValues.FieldIDs;
                m_pos = -1;
            }

            public object Current
            {
                get
                {
                    // Rejects the -1 start position, which is the state before the first MoveNext
                    // or after Reset.
                    if (m_pos >= m_ids.Length || m_pos < 0)
                        throw new InvalidOperationException();
                    return new AutoField(m_indexingValues, m_ids[m_pos]);
                }
            }

            public bool MoveNext() {
                // Stops at the last index. With three IDs, m_pos goes -1, 0, 1, 2, and the fourth
                // call returns false without moving. With no IDs, Length-1 is -1, so the first
                // call returns false.
                if (m_pos < (m_ids.Length - 1)) {
                    m_pos++;
                    return true;
                }
                return false;
            }

            public void Reset() {
                m_pos = -1;
            }
        }
        #endregion
    }
}
