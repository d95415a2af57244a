using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IProviderDataList
	/// </summary>
	public interface IProviderDataList : IList
	{
		/// <summary>
		/// The number of items in the list
		/// </summary>
		int Count
		{
			// This redeclares IList members typed to IProviderData for callers of this list.
			get;
		}

		/// <summary>
		/// Gets or sets the IProviderData at the specified index.
		/// </summary>
		IProviderData this[int Index]{get;set;}

		/// <summary>
		/// Add a filename to collection
		/// </summary>
		/// <param name="Data">Object to store in the list.</param>
		void Add(IProviderData Data);

		/// <summary>
		/// Insert a filename at a specific index.
		/// </summary>
		/// <param name="Index">The index in the collection to insert the filename at.</param>
		/// <param name="Data">The object to store in the list.</param>
		void Insert(int Index,IProviderData Data);

		/// <summary>
		/// Determines the index of a specific filename in the collection.
		/// </summary>
		/// <param name="Data">The filename to locate</param>
		/// <returns>The index of the filename if found in the list; otherwise, -1</returns>
		int IndexOf(IProviderData Data);

		/// <summary>
		/// Determines whether the collection contains a specific filename.
		/// </summary>
		/// <param name="Data">The filename to search for.</param>
		/// <returns>Return true if the string is found otherwise false</returns>
		bool Contains(IProviderData Data);

		/// <summary>
		/// Removes the first occurrence of a specific filename from the collection.
		/// </summary>
		/// <param name="Data">The filename to remove from the collection</param>
		void Remove(IProviderData Data);

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="Index">The zero-based index of the item to remove.</param>
		new void RemoveAt(int Index);

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		new void Clear();

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>IEnumerator</returns>
		[DispId(-4)]
		new IEnumerator _NewEnum();
	}
}
