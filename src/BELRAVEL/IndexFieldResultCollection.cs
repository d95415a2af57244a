/*
 * Keeps index field results in a generic list, forwards the COM count, indexer and enumerator to
 * it, and adds an internal lookup by field name.
 */
using System.Collections;
using System.Collections.Generic;

namespace BELRAVEL
{
	internal class IndexFieldResultCollection : List<IndexFieldResult>, BELRAVEL.COM.IIndexFieldResultCollection
	{
		#region IIndexFieldResultCollection Members
		int COM.IIndexFieldResultCollection.Count {
			get
			{
				return Count;
			}
		}
		COM.IIndexFieldResult COM.IIndexFieldResultCollection.this[int index] {
			get
			{
				return this[index];
			}
		}

		IEnumerator COM.IIndexFieldResultCollection._NewEnum() {
			return GetEnumerator();
		}   
		#endregion

		internal IndexFieldResult this[string name]
		{
			get
			{
				if (string.IsNullOrEmpty(name))
				{
					return null;
				}

				// Linear, case-sensitive ordinal scan where the first matching field wins; a null
				// or empty name, or no match, yields null.
				foreach (IndexFieldResult indexFieldResult in this)
				{
					if (name.Equals(indexFieldResult.Name))
					{
						return indexFieldResult;
					}
				}
				return null;
			}
		}
	}
}
