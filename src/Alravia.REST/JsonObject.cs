using System.Collections;
using System.Collections.Generic;
using System.Dynamic;

namespace Alravia.REST
{
    /// <summary>
    /// A JSON object as the <see cref="JsonConverter"/> builds it from a parsed reply: a dictionary
    /// of member names to values (strings, numbers, booleans, arrays and nested JSON objects)
    /// whose members can also be read dynamically (<c>obj.data.id</c>).
    /// </summary>
    public class JsonObject : DynamicObject, IDictionary<string, object>
    {
        private readonly IDictionary<string, object> _members;

        public JsonObject(IDictionary<string, object> dictionary)
        {
            _members = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> member in dictionary)
                _members.Add(member.Key, Wrap(member.Value));
        }

        /// <summary>
        /// Nested objects, also those inside arrays, become JSON objects too, whether or not the
        /// serializer handed them to the converter.
        /// </summary>
        private static object Wrap(object value)
        {
            var dictionary = value as IDictionary<string, object>;
            if (dictionary != null && !(dictionary is JsonObject))
                return new JsonObject(dictionary);
            var array = value as object[];
            if (array != null)
                return System.Array.ConvertAll(array, Wrap);
            var list = value as ArrayList;
            if (list != null)
                return new ArrayList(System.Array.ConvertAll(list.ToArray(), Wrap));
            return value;
        }

        /// <summary>
        /// The member's value as <typeparamref name="T"/>, or the default of T if there is no such member.
        /// </summary>
        public T GetValue<T>(string name)
        {
            object value;
            return _members.TryGetValue(name, out value) && value != null ? (T)value : default(T);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return _members.TryGetValue(binder.Name, out result);
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = null;
            return indexes.Length == 1 && indexes[0] is string && _members.TryGetValue((string)indexes[0], out result);
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _members.Keys;
        }

        public object this[string key]
        {
            get { return _members[key]; }
            set { _members[key] = value; }
        }

        public ICollection<string> Keys => _members.Keys;
        public ICollection<object> Values => _members.Values;
        public int Count => _members.Count;
        public bool IsReadOnly => false;
        public void Add(string key, object value) => _members.Add(key, value);
        public bool ContainsKey(string key) => _members.ContainsKey(key);
        public bool Remove(string key) => _members.Remove(key);
        public bool TryGetValue(string key, out object value) => _members.TryGetValue(key, out value);
        public void Add(KeyValuePair<string, object> item) => _members.Add(item);
        public void Clear() => _members.Clear();
        public bool Contains(KeyValuePair<string, object> item) => _members.Contains(item);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => _members.CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, object> item) => _members.Remove(item);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _members.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _members.GetEnumerator();
    }
}
