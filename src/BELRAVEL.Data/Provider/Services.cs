/*
 * String-keyed registry of service objects handed to conversion plugins; as a MarshalByRefObject
 * it crosses remoting by reference.
 */
using System;
using System.Collections.Generic;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Implementation of IServices.
	/// </summary>
	public class Services : MarshalByRefObject, IServices, IEnumerable<KeyValuePair<string, object>>, System.Collections.IEnumerable
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();

		#region IServices Members

		public void Add(string key, object value)
		{
			// A duplicate key throws ArgumentException; Remove first to replace an entry.
			this.dic.Add(key, value);
		}

		public object Get(string key)
		{
			object o = null;
			// Get returns null for an unknown key, whereas the indexer throws
			// KeyNotFoundException.
			this.dic.TryGetValue(key, out o);
			return o;
		}

		public object this[string key]
		{
			get { return this.dic[key]; }
		}

		public void Remove(string key)
		{
			this.dic.Remove(key);
		}

		#endregion

		#region IEnumerable<KeyValuePair<string,object>> Members

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			// Enumeration follows the dictionary's order, which isn't guaranteed to match the
			// order of Add calls.
			return this.dic.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.dic.GetEnumerator();
		}

		#endregion
	}
}
