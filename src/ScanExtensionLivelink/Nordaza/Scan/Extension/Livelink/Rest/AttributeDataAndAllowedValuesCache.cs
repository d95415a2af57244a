/*
 * Keeps in-memory caches of allowed-value lists for attributes and of key-field lists per
 * category. Allowed values are stored under a string key built from the category, attribute, set
 * row, index and the existing names and values. A lookup saves that key in shared state so the add
 * that follows can reuse it. The expected order is GetAllowedValues, then AddAllowedValues with
 * the fetched list on a miss. Both caches drop all their entries at once when full rather than
 * removing one at a time.
 */
using System.Collections.Generic;
using System;
using System.Text;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    using SystemAttributes = Dictionary<string, object>;

    class AttributeData
    {

      public string Name { get; set; }
      public string Id { get; set; }
      public string SetName { get; set; }

    }

    class AttrExtKeyFields
    {
      /// <summary>
      /// KeyFields starts as an empty list, so callers can add to it without a null check.
      /// </summary>
      public AttrExtKeyFields()
      {
        KeyFields = new List<string>();
      }
      public string Name { get; set; }
      public string Id { get; set; }
      public string SetName { get; set; }
      public string SetKey { get; set; }
      public int SetRowIndex { get; set; }
      public List<string> KeyFields { get; set; }

    }

    /// <summary>
    /// Cached version storage and retrieval of allowed values
    /// </summary>
    class AllowedValuesCache
    {
        private Dictionary<string, List<string>> m_CacheAttrValues;
        private List<long> m_CacheCategory;
        private Dictionary<long, List<AttrExtKeyFields>> m_CacheAttrExtKeyFields;
        private int m_MaxCacheSize = 100;
        private int m_MaxCatCacheSize = 5;
        /// <summary>
        /// Key computed by the last GetAllowedValues call; AddAllowedValues uses it instead of
        /// recomputing while it is non-empty, and clears it after storing.
        /// </summary>
        private string m_LastHashKey = String.Empty;

        public AllowedValuesCache()
        {
            m_CacheAttrValues = new Dictionary<string, List<string>>();
            m_CacheCategory = new List<long>();
            m_CacheAttrExtKeyFields = new Dictionary<long, List<AttrExtKeyFields>>();
        }

        /// <summary>
        /// Joins the parts with '|', all names first and then all values. For category 12,
        /// attribute "Type", row 0, index 1, names {"A"} and values {"x"}, the key is
        /// "12|Type|0|1|A|x". Null arrays throw in the foreach loops.
        /// </summary>
        private static string GetHashKey(long categoryID, string attributeName, int setRowIndex, int index, String[] existingNames, String[] existingValues)
        {
          var buffer = new StringBuilder();
          buffer.AppendFormat("{0}|{1}|{2}|{3}", categoryID, attributeName, setRowIndex, index);

          foreach (var eName in existingNames)
          {
            buffer.AppendFormat("|{0}", eName);
          }
          foreach (var eValue in existingValues)
          {
            buffer.AppendFormat("|{0}", eValue);
          }

          return buffer.ToString();
        }

        public long GetCategory(long categoryID)
        {
            // Returns the ID itself on a hit and -1 on a miss, so -1 marks an uncached category.
            if (m_CacheCategory.Exists(p => p == categoryID))
            {
                return categoryID;
            }
            return -1;
        }

        public List<AttrExtKeyFields> GetAttrKeyFields(long categoryID)
        {
            if (m_CacheAttrExtKeyFields.ContainsKey(categoryID))
            {
                return m_CacheAttrExtKeyFields[categoryID];
            }
            return null;
        }

        public void AddCategory(long categoryID, List<AttrExtKeyFields> AttrExtKeyFieldsList)
        {
            // Once five IDs are held, the whole list is replaced, so adding a sixth leaves only
            // that one; m_CacheAttrExtKeyFields is not cleared here.
            if (m_CacheCategory.Count >= m_MaxCatCacheSize)
            {
                m_CacheCategory = new List<long>();
            }

            // Removing and then re-adding moves a repeated ID to the end instead of storing it
            // twice.
            if (m_CacheCategory.Exists(p => p == categoryID))
            {
                m_CacheCategory.Remove(categoryID);
            }
            m_CacheCategory.Add(categoryID);
            AddAttrExtKeyFields(categoryID, AttrExtKeyFieldsList);
        }

        public void AddAttrExtKeyFields(long categoryID, List<AttrExtKeyFields> AttrExtKeyFieldsList)
        {
            // The indexer assignment overwrites any earlier list for the category.
            m_CacheAttrExtKeyFields[categoryID] = AttrExtKeyFieldsList;
        }

        /// <summary>
        /// A new value only takes effect at the next size check in AddAllowedValues.
        /// </summary>
        internal int MaxCacheSize {
            get
            {
                return m_MaxCacheSize;
            }
            set
            {
                m_MaxCacheSize = value;
            }
        }
      
        public List<string> GetAllowedValues(long categoryID, string attributeName, int setRowIndex, int index, String[] existingNames, String[] existingValues)
        {
            // Saved in m_LastHashKey so a following AddAllowedValues stores its result under this
            // same key, even if its own arguments differ.
            m_LastHashKey = GetHashKey(categoryID, attributeName, setRowIndex, index, existingNames, existingValues);
            if (m_CacheAttrValues.ContainsKey(m_LastHashKey))
            {
                return m_CacheAttrValues[m_LastHashKey];
            }
            return null;
        }

        public void AddAllowedValues(long categoryID, string attributeName, int setRowIndex, int index, String[] existingNames, String[] existingValues, List<string> allowedValues)
        {
            // Only add cache entry is list is valid
            if (allowedValues.Count == 1 && String.IsNullOrEmpty(allowedValues[0]))
            {
                // We do not cache blank results.
                return;
            }
            // The key is rebuilt only when no lookup came before this call or an earlier add has
            // already cleared it.
            if (string.IsNullOrEmpty(m_LastHashKey))
            {
                m_LastHashKey = GetHashKey(categoryID, attributeName, setRowIndex, index, existingNames, existingValues);
            }
            // With the default limit of 100, the add that finds 100 keys starts a fresh
            // dictionary, which then holds just this entry.
            if (m_CacheAttrValues.Keys.Count >= m_MaxCacheSize)
            {
                m_CacheAttrValues = new Dictionary<string, List<string>>();
            }

            if (m_CacheAttrValues.ContainsKey(m_LastHashKey))
            {
                m_CacheAttrValues.Remove(m_LastHashKey);
            }
            m_CacheAttrValues.Add(m_LastHashKey, allowedValues);
            m_LastHashKey = string.Empty;
        }
    }
}
