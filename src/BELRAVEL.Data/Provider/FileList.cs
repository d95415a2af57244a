using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Represents a collection of strings.
	/// </summary>
	[Guid("1DCF2B45-CCEE-411f-9538-1AC236767EE8"), ClassInterface(ClassInterfaceType.None), ComVisible(true), ProgId("BELRAVEL.Data.FileList")]
	public class FileList : CollectionBase, IFileList
	{
		/// <summary>
		/// Initializes a new instance of the FileList class that is empty and has the default initial capacity.
		/// </summary>
		public FileList() : base() {}

		/// <summary>
		/// Gets or set a string at the specified index.
		/// </summary>
		public String this[int index]
		{
			get
			{
				// Each element is cast to String on read.
				return (String)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Adds a filename to this <see cref="FileList" />.
		/// </summary>
		/// <param name="filename">Filename to be added.</param>
		public void Add(String filename)
		{
			// Duplicates are allowed; Remove and IndexOf act only on the first occurrence.
			List.Add(filename);
		}

		/// <summary>
		/// Inserts a filename into the <see cref="FileList" /> at the specified index.
		/// </summary>
		/// <param name="index">The index at which file name should be inserted.</param>
		/// <param name="filename">Filename to be inserted.</param>
		public void Insert(int index, String filename)
		{
			List.Insert(index, filename);
		}

		/// <summary>
		/// Gets the index of a specified filename in the <see cref="FileList" />.
		/// </summary>
		/// <param name="filename">Filename for which the index is returned.</param>
		/// <returns>The index of the first occurrence of filename in the <see cref="FileList" />, if found; otherwise, -1.</returns>
		public int IndexOf(String filename)
		{
			return List.IndexOf(filename);
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="FileList" /> contains a specific filename.
		/// </summary>
		/// <param name="filename">Filename to be checked.</param>
		/// <returns>true if filename is found in the <see cref="FileList" />; otherwise, false.</returns>
		public bool Contains(String filename)
		{
			return List.Contains(filename);
		}

		/// <summary>
		/// Removes the first occurrence of a specific filename from the <see cref="FileList" />.
		/// </summary>
		/// <param name="filename">Filename to remove from the <see cref="FileList" />.</param>
		public void Remove(String filename)
		{
			List.Remove(filename);
		}

		#region Dynamic COM casting
		/// <summary>
		/// Implements IDynamicEnum.
		/// </summary>
		/// <returns>An <see cref="IEnumerator" /> for this <see cref="FileList" />.</returns>
		IEnumerator IFileList._NewEnum()
		{
			// This gives COM clients enumeration through the _NewEnum member.
			return List.GetEnumerator();
		}
		#endregion
	}
}
