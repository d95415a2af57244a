using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IFileList
	/// </summary>
	[ComVisible(true), Guid("D61A1247-A32B-4a08-91DB-B45E072BDCE9")]
	public interface IFileList : IList
	{
		/// <summary>
		/// The number of items in the list
		/// </summary>
		int Count
		{
			// This redeclares the IList count for COM callers, restricting the list to string file
			// names.
			get;
		}

		/// <summary>
		/// Gets or sets the item at the specified index.
		/// </summary>
		string this[int Index]{get;set;}

		/// <summary>
		/// Add a filename to collection
		/// </summary>
		/// <param name="FileName">The name of the file to add</param>
		void Add(string FileName);

		/// <summary>
		/// Insert a filename at a specific index.
		/// </summary>
		/// <param name="Index">The index in the collection to insert the filename at.</param>
		/// <param name="FileName">The name of the file to insert into the collection</param>
		void Insert(int Index,string FileName);

		/// <summary>
		/// Determines the index of a specific filename in the collection.
		/// </summary>
		/// <param name="FileName">The filename to locate</param>
		/// <returns>The index of the filename if found in the list; otherwise, -1</returns>
		int IndexOf(string FileName);

		/// <summary>
		/// Determines whether the collection contains a specific filename.
		/// </summary>
		/// <param name="FileName">The name of the file to search for.</param>
		/// <returns>Return true if the string is found otherwise false</returns>
		bool Contains(string FileName);

		/// <summary>
		/// Removes the first occurrence of a specific filename from the collection.
		/// </summary>
		/// <param name="FileName">The filename to remove from the collection</param>
		void Remove(string FileName);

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
