/*
 * Holds unique, non-null strings on CollectionBase; edits made through List run the change hooks
 * that subclasses such as FilterList override.
 */
using System;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// This is the simplest collection there is, consisting of only strings.
	/// </summary>
	public class StringCollection : System.Collections.CollectionBase
	{

		/// <summary>
		/// Sorting goes through InnerList, which skips those hooks, so no subclass is notified.
		/// </summary>
		public void Sort()
		{
			InnerList.Sort();
		}

		public int Add(string value) 
		{
			if (value == null)
				throw new System.ArgumentNullException("value");

			// Duplicates are not stored twice; the existing index is returned instead.
			if (Contains(value)) 
				return IndexOf(value);
			else
				return List.Add(value);
		}

		public void Remove(string value) 
		{
			if (List.Contains(value))
				List.Remove(value);
		}

		public string this[int index] 
		{
			get { return (string)List[index]; }
			set { List[index] = value; }
		}

		public bool Contains(string value) 
		{
			return List.Contains(value);
		}

		public int IndexOf(string value) 
		{
			return List.IndexOf(value);
		}

		public virtual void Insert(int index, string value) 
		{
			List.Insert(index, value);
		}
	}
}
