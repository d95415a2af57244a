/*
 * A serializable list of KeyValue records with a lookup that returns the first record whose Key
 * equals a given string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace DalmeVia.Common
{
    #region KeyValueList

    [Serializable]
    public class KeyValueList : List<KeyValue>
    {
        public KeyValueList()
            : base()
        { }

        public KeyValue GetValue(String key)
        {
            // The match is an ordinal, case-sensitive string comparison, and Find returns null
            // when no record matches.
            return this.Find((KeyValue record) =>
            {
                if (record.Key != key)
                    return false;

                return true;
            });

        }
    }
    #endregion
}
