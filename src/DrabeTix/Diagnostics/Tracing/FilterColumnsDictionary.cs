using System;
using System.Collections;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	///		Strongly typed collection of <see cref="FilterColumn"/> objects.
	/// </summary>
	[Serializable()]
	public class FilterColumnsDictionary : DictionaryBase 
	{
		/// <summary>
		///		Strongly typed access to the filter columns.
		/// </summary>
		public FilterColumn this[string key]
		{
			get{return (FilterColumn)Dictionary[key];}
			set{Dictionary[key] = value;}
		}
		
		/// <summary>
		///		The names of the filter columns.
		/// </summary>
		public ICollection Keys
		{
			get{return Dictionary.Keys;}
		}

		/// <summary>
		///		Removes a filter column from the collection.
		/// </summary>
		public void Remove(string key)
		{
			Dictionary.Remove(key);
		}
		
		/// <summary>
		///		Clone this <see cref="FilterColumnsDictionary"/> object.
		/// </summary>
		public virtual object Clone()
		{
			// For DictionaryBase, Dictionary is the instance itself, so this locks the inner
			// hashtable's SyncRoot.
			lock(Dictionary.SyncRoot)
			{
				FilterColumnsDictionary clone = new FilterColumnsDictionary();
				foreach(DictionaryEntry entry in this.InnerHashtable)
					clone[(string)entry.Key] = (FilterColumn)entry.Value;
				return clone;
			}
		}
	}
}
