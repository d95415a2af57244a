using System;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Interface for a list of string links.
	/// </summary>
	public interface IStringLinkList
	{
		/// <summary>
		/// Add a new <see cref="StringLink">String Link</see> to container.
		/// </summary>
		/// <param name="item">Link to add.</param>
		void Add(StringLink item);

		/// <summary>
		/// Performs a binary search for the specified string in the specified sorted container and returns the zero-based index.
		/// </summary>
		/// <param name="searchValue">String to search for.</param>
		/// <param name="item">Corresponding splitted string link in container.</param>
		/// <returns>The zero-based index of item in the sorted container, if item is found;otherwise, a negative number that is the bitwise complement of the index of the next element that is larger than value or, if there is no larger element, the bitwise complement of Features.Count.</returns>
		int BinarySearch(string searchValue, StringLink item);

		/// <summary>
		/// Clears the <see cref="IStringLinkList"> container</see>.
		/// </summary>
		void Clear();				
		
		/// <summary>
		/// Gets the number of elements actually contained in the container.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Insert a new <see cref="StringLink">String Link</see> into index of the container. All other links will be copied.
		/// </summary>
		/// <param name="index">Zero-based index of insertation.</param>
		/// <param name="item">Link to insert.</param>
		void Insert(int index, StringLink item);

		/// <summary>
		/// Removes the element at the specified index of the container. All other links will be copied.
		/// </summary>
		/// <param name="index">Zero-based index of remove.</param>
		void RemoveAt(int index);

		/// <summary>
		/// Gets or sets the element.
		/// </summary>
		StringLink this[int index] { get; set; }
	}
}
