/*
 * Caches Livelink category associations and attribute allowed-value lists so that repeated lookups
 * avoid refetching. Adding a category also parses each attribute's info into key-field lists,
 * which are kept per category ID. Allowed-value lists are keyed by a string built from the
 * category, the attribute, two indices, and the existing names and values. GetAllowedValues
 * remembers that key in m_LastHashKey, and the next AddAllowedValues reuses and clears it, so a
 * miss followed by an add stores under the looked-up key. Each size-capped map is emptied
 * wholesale when full; there is no per-entry eviction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;

namespace Nordaza.Scan.Extension.Livelink.LAPI
{
    /// <summary>
    /// One instance carries state between GetAllowedValues and AddAllowedValues, so it serves one
    /// lookup-then-add sequence at a time.
    /// </summary>
    class AllowedValuesCache
    {
        /// <summary>
        /// Value of an attribute's TYPE entry compared in AddAttrExtKeyFields. Attributes with this
        /// type are walked row by row through their sub-attributes.
        /// </summary>
        private const int AttrTypeTableSet = -18;

        /// <summary>
        /// Allowed-value lists keyed by the GetHashKey string. The map is replaced with an empty
        /// one once it reaches m_MaxCacheSize entries.
        /// </summary>
        private Dictionary<string, List<string>> m_CacheAttrValues;
        /// <summary>
        /// Category associations by category ID, capped at m_MaxCatCacheSize by the same wholesale
        /// reset.
        /// </summary>
        private Dictionary<long, LLAssoc> m_CacheCategory;
        /// <summary>
        /// Key-field lists per category ID, rebuilt by AddAttrExtKeyFields. AddCategory's reset
        /// does not touch this map.
        /// </summary>
        private Dictionary<long, List<AttrExtKeyFields>> m_CacheAttrExtKeyFields;
        /// <summary>
        /// Example: with 100 stored lists, the next AddAllowedValues empties the map first, so the
        /// map then holds one list.
        /// </summary>
        private int m_MaxCacheSize = 100;
        private int m_MaxCatCacheSize = 5;
        /// <summary>
        /// Key from the latest GetAllowedValues, consumed and cleared by the next AddAllowedValues.
        /// Empty means no lookup is pending.
        /// </summary>
        private string m_LastHashKey = string.Empty;

        public AllowedValuesCache()
        {
            m_CacheAttrValues = new Dictionary<string, List<string>>();
            m_CacheCategory = new Dictionary<long, LLAssoc>();
            m_CacheAttrExtKeyFields = new Dictionary<long, List<AttrExtKeyFields>>();
        }

        /// <summary>
        /// Returns null when the ID is not cached.
        /// </summary>
        public LLAssoc GetCategory(long categoryID)
        {
            if (m_CacheCategory.ContainsKey(categoryID))
                return m_CacheCategory[categoryID];
            else
                return null;
        }

        /// <summary>
        /// Null on a miss, which includes any ID that never went through AddAttrExtKeyFields.
        /// </summary>
        public List<AttrExtKeyFields> GetAttrKeyFields(long categoryID)
        {
            if (m_CacheAttrExtKeyFields.ContainsKey(categoryID))
                return m_CacheAttrExtKeyFields[categoryID];
            else
                return null;
        }

        /// <summary>
        /// Derives the key-field lists right after storing the category. Example: with five
        /// categories cached, adding a sixth clears the map first and leaves only the new one,
        /// while the five earlier key-field lists stay in their own map.
        /// </summary>
        public void AddCategory(long categoryID, LLAssoc cCategory)
        {
            //cache only n categories at a time
            if (m_CacheCategory.Keys.Count >= m_MaxCatCacheSize)
                m_CacheCategory = new Dictionary<long, LLAssoc>();

            // Dictionary.Add throws on a duplicate key, so an existing entry is removed first; the
            // net effect is a replacement.
            if (m_CacheCategory.ContainsKey(categoryID))
                m_CacheCategory.Remove(categoryID);

            m_CacheCategory.Add(categoryID, cCategory);

            AddAttrExtKeyFields(categoryID, cCategory);
        }

        /// <summary>
        /// Adds one entry for an attribute only when its info has a non-null customSQL value;
        /// otherwise the attribute leaves no entry.
        /// </summary>
        private void AddAttrExtKeyFieldsFromAttrInfo(LLAssoc aAttrInfo, 
                                                     string name,
                                                     string setname,
                                                     int setRow, 
                                                     List<AttrExtKeyFields> AttrExtKeyFieldsList)
        {
            LLValue temp, customSQLVal;
            AttrExtKeyFields AttrExtKeyFieldsItem = new AttrExtKeyFields { Name = name, SetName = setname, SetRowIndex = setRow };
            // a missing customSQL key is checked for null below
            bool customSQL = aAttrInfo.TryGetValue("customSQL", out customSQLVal) && customSQLVal != null ? (LLBoolean)customSQLVal : false;

            if (customSQLVal != null)
            {

                if (customSQL)
                {
                    // Custom SQL branch: only the first ValidValues element is read, unescaped and
                    // scanned for placeholders in angle brackets.
                    LLList tempList = aAttrInfo.TryGetValue("ValidValues", out temp) && temp != null ? (LLList)temp : null;
                    if (tempList != null)
                    {
                        string pattern = @"\<(.*?)\>";
                        // The lazy group stops at the first '>'. Text holding <a> and then <b>
                        // therefore yields a and b, not one span running from a to b.
                        MatchCollection matches = Regex.Matches(Regex.Unescape(tempList[0].ToString()), pattern);

                        // A placeholder used twice in the query is listed once.
                        foreach (Match match in matches)
                        {
                            /* Full match: ["<key_field>"]  
                             * Sub-Pattern Matches: "key_field"
                             */
                            if (!AttrExtKeyFieldsItem.KeyFields.Contains(match.Groups[1].Value)) AttrExtKeyFieldsItem.KeyFields.Add(match.Groups[1].Value);
                        }
                    }
                }
                else
                {
                    // Otherwise each ValidKeyAttr element names a key attribute. Unlike the SQL
                    // branch, this branch does not filter duplicates.
                    LLList tempList = aAttrInfo.TryGetValue("ValidKeyAttr", out temp) && temp != null ? (LLList)temp : null;
                    if (tempList != null)
                    {
                        // validKeyAttr: ["\'fo_floatattr0\'"]
                        // strip ' from the beginning/end of each attr
                        foreach (var li in tempList)
                        {
                            // Unescaping turns the backslash-quoted form into plain quotes.
                            // Trimming then removes every leading and trailing quote and leaves
                            // the bare attribute name.
                            AttrExtKeyFieldsItem.KeyFields.Add(Regex.Unescape(li.ToString()).TrimStart('\'').TrimEnd('\''));
                        }
                    }
                }

                // The entry is added even when KeyFields stayed empty, as long as customSQL was
                // present.
                AttrExtKeyFieldsList.Add(AttrExtKeyFieldsItem);
            }
        }

        /// <summary>
        /// Walks every top-level attribute of the category and replaces the category's key-field
        /// list with a newly built one.
        /// </summary>
        public void AddAttrExtKeyFields(long categoryID, LLAssoc cCategory)
        {
            string attrname;
            LLList attrListNames = LapiAttributes.AttrListNames(cCategory, null);
            LLList subattrListNames;
            LLValue temp;
            List<AttrExtKeyFields> ListOfAttrExtKeyFields = new List<AttrExtKeyFields>();

            for (int k = 0; k < attrListNames.Count; k++)
            {
                attrname = (LLString)attrListNames[k];
                LLAssoc attrInfo = LapiAttributes.AttrGetInfo(cCategory, attrname, null);
                // A missing or null TYPE becomes -1, which sends the attribute down the
                // plain-attribute branch.
                int attrType = attrInfo.TryGetValue("TYPE", out temp) && temp != null ? (LLInteger)temp : -1;
                if (attrType == AttrTypeTableSet)
                {
                    // The set's value list supplies the row count, and each row gets its own
                    // entries.
                    LLList attrValues = LapiAttributes.AttrGetValues(cCategory, attrname, 0, null);
                    LLList attrListForSubattrs = new LLList();
                    attrListForSubattrs.Add(new LLString(attrname));
                    // Passing the set name as the parent list scopes the name lookup to the set's
                    // sub-attributes.
                    subattrListNames = LapiAttributes.AttrListNames(cCategory, attrListForSubattrs);
                    for (int i = 0; i < attrValues.Count; i++)//i = row set
                    {
                        for (int j = 0; j < subattrListNames.Count; j++) //columns
                        {
                            string setChild = (LLString)subattrListNames[j];
                            // The sub-attribute info does not depend on the row, so rows differ
                            // only in SetRowIndex. Example: a set with 3 rows and 2 columns
                            // produces up to 6 entries.
                            LLAssoc childInfo = LapiAttributes.AttrGetInfo(cCategory, setChild, attrListForSubattrs);
                            AddAttrExtKeyFieldsFromAttrInfo(childInfo,
                                                            setChild,
                                                            attrname, 
                                                            i,
                                                            ListOfAttrExtKeyFields);
                        }
                    }
                }
                else
                {
                    // Plain attributes get an empty SetName and row index 0.
                    AddAttrExtKeyFieldsFromAttrInfo(attrInfo,
                                                    attrname,
                                                    "", 
                                                    0,
                                                    ListOfAttrExtKeyFields);
                }
            } //for k set

            // Indexer assignment overwrites any earlier list for this ID instead of throwing.
            m_CacheAttrExtKeyFields[categoryID] = ListOfAttrExtKeyFields;
        }

        /// <summary>
        /// Maximum entry count in cache
        /// </summary>
        internal int MaxCacheSize
        {
            // A lower limit takes effect at the next AddAllowedValues, which resets the map once
            // the count reaches that limit.
            set { m_MaxCacheSize = value; }
            get { return m_MaxCacheSize; }
        }

        /// <summary>
        /// Get the allowed values for a given attribute configuration (identified by the category ID and the attribute name).
        /// </summary>
        /// <param name="categoryID">category ID</param>
        /// <param name="attributeName">attribute name</param>
        /// <returns>allowed values</returns>
        public List<string> GetAllowedValues(long categoryID, string attributeName, int setRowIndex, int index, string[] existingNames, string[] existingValues)
        {
            // The key is stored even on a miss, so the following AddAllowedValues files its list
            // under it. A hit returns the stored list instance, so changes made by the caller
            // alter the cached entry.
            m_LastHashKey = GetHashKey(categoryID, attributeName, setRowIndex, index, existingNames, existingValues);

            // retrieve values
            if (m_CacheAttrValues.ContainsKey(m_LastHashKey))
                return m_CacheAttrValues[m_LastHashKey];
            else
                return null;
        }


        /// <summary>
        /// Add allowed values for a given attribute configuration (identified by the category ID and the attribute name).
        /// </summary>
        /// <param name="categoryID">category ID</param>
        /// <param name="attributeName">attribute name</param>
        /// <param name="index">attribute row index</param>
        /// <param name="existingNames">existing attribute names</param>
        /// <param name="existingValues">existing attribute values</param>
        /// <param name="allowedValues">current allowed values for the attribute row</param>
        public void AddAllowedValues(long categoryID, string attributeName, int setRowIndex, int index, string[] existingNames, string[] existingValues, List<string> allowedValues)
        {
            // A list holding one empty string is not cached. Returning here leaves m_LastHashKey
            // as the last lookup set it. A null list throws at Count.
            if (allowedValues.Count == 1 && string.IsNullOrEmpty(allowedValues[0]))
                return; // do not cache empty values  ==> could be the result of an error somewhere

            // This call's own arguments are used only when no lookup is pending. Otherwise the
            // list goes under the key of the last GetAllowedValues.
            if (string.IsNullOrEmpty(m_LastHashKey))
                m_LastHashKey = GetHashKey(categoryID, attributeName, setRowIndex, index, existingNames, existingValues);

            if (m_CacheAttrValues.Keys.Count >= m_MaxCacheSize)
                m_CacheAttrValues = new Dictionary<string, List<string>>();

            if (m_CacheAttrValues.ContainsKey(m_LastHashKey))
                m_CacheAttrValues.Remove(m_LastHashKey);

            m_CacheAttrValues.Add(m_LastHashKey, allowedValues);
            // Clearing the key makes a later add without a preceding lookup compute its own key.
            m_LastHashKey = string.Empty;
        }


        /// <summary>
        /// Example: category 42, attribute Status, setRowIndex 0, index 1, names {A} and values {x}
        /// give 42|Status|0|1|A|x. All names come before all values, and null arrays throw in the
        /// loops.
        /// </summary>
        private static string GetHashKey(long categoryID, string attributeName, int setRowIndex, int index, string[] existingNames, string[] existingValues)
        {
            // generate string of IDs and indexes of attributes
            StringBuilder hashKey = new StringBuilder();
            hashKey.AppendFormat("{0}|{1}|{2}|{3}", categoryID, attributeName, setRowIndex, index);
            foreach (string s in existingNames)
                hashKey.AppendFormat("|{0}", s);
            foreach (string v in existingValues)
                hashKey.AppendFormat("|{0}", v);

            return hashKey.ToString();
        }
    }
}
