using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for a collection of pdfcreators.
	/// </summary>
	[ComVisible(true), Guid("B02221C8-4D5B-43E2-AFBB-0BA0202E297E")]
	public interface IPdfCreators : IEnumerable
	{
		/// <summary>
		/// The number of IPdfCreator elements in the collection
		/// </summary>
		int Count
		{
			// DispId -4 marks the enumerator that COM clients use for each-style iteration.
			get;
		}

		/// <summary>
		/// Retrieve indexed item.
		/// </summary>
		IPdfCreator this[int Index]
		{
			get;
		} 
		
		/// <summary>
		/// Remove all elements from the collection
		/// </summary>
		void Clear();

		/// <summary>
		/// Get the current item in the enumeration
		/// </summary>
		[ComVisible(false)]
		IPdfCreator Current
		{
			get;
		}

		/// <summary>
		/// Indicates that cached results are included in the collection result.
		/// </summary>
		bool WriteToCache
		{
			// When set, results that were already cached are added to the collection as well.
			get;set;
		}

		/// <summary>
		/// Indicates if the results should be made searchable (PDF only)
		/// </summary>
		bool SearchableResults
		{
			get; set;
		}

		/// <summary>
		/// Get an enumerator for this class
		/// </summary>
		/// <returns>IEnumerator</returns>
		[DispId(-4)]
		new IEnumerator _NewEnum();

		/// <summary>
		/// Add a document to the collection.
		/// </summary>
		/// <param name="originalFileName">The name of the file the document was created from.</param>
		[ComVisible(false)]
		void AddDocument(string originalFileName);
	}
}
