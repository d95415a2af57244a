using System;

namespace DalmeVia.Common
{
    /// <summary>
    /// One entry of a KeyValueList: a phrase and its phrase type, or a phrase type and its flag
    /// ("deliver" or "delete"), as the invoice strategy's phrase lists hold them.
    /// </summary>
    [Serializable]
    public class KeyValue
    {
        public KeyValue()
        {
        }

        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }
}
