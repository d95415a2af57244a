using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BELRAVEL.Features;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Represents a collections of <see cref="PdfCreator"/>.
	/// </summary>
	[Guid("D0DEB05D-5083-43D6-A322-7FE0B6B2D2D3"), ClassInterface(ClassInterfaceType.None), ComVisible(true), ProgId("BELRAVEL.Data.PdfCreators")]
	public class PdfCreators : IPdfCreators, System.Collections.IEnumerable
	{
		public PdfCreators()
		{
			// This feature check runs on every construction; its effect on failure is decided by
			// FeaturesManager.
			FeaturesManager.Instance.CheckFeature<bool>("Allow PDF creation", true, false);
		}
		
		#region Properties

		/// <summary>
		/// Gets or sets a value indicating if results of image converison should be written to cache.<br />
		/// Will be used when adding a document with AddDocument().
		/// </summary>
		/// <seealso cref="AddDocument" />
		public bool WriteToCache { get; set; }

		bool searchableResults;

		/// <summary>
		/// Gets or sets a value indicating if the PDF creator should create searchable results for scanned/image based documents.
		/// </summary>
		public bool SearchableResults
		{
			get
			{
				return searchableResults;
			}
			set
			{
				searchableResults = value;
			}
		}
		
		#endregion
		#region Methods
		
		/// <summary>
		/// Adds a new <see cref="IDocument" /> to this <see cref="PdfCreators" />.
		/// </summary>
		/// <param name="originalFileName">The document to add.</param>
		public void AddDocument(string originalFileName)
		{
			// The previous creator is finalized before a new one is added, so only the last
			// creator can still be open.
			if (Current != null)
				Current.Term();
			
			// Each added creator is created fresh and a duplicate file name is added again.
			List.Add(new PdfCreator(originalFileName));
		}

		/// <summary>
		/// Gets or sets the document at the specified index.
		/// </summary>
		public IPdfCreator this[int Index]
		{
			get
			{
				return List[Index];
			}
			set
			{
				// Replacing an element does not call Term or Dispose on the one removed.
				List[Index] = value;
			}
		}
		
		/// <summary>
		/// Gets the last document in the collection.
		/// </summary>
		public IPdfCreator Current
		{
			get
			{
				// Current is the last element, or null when the collection is empty.
				return List.Count == 0 ? null : this[List.Count - 1];
			}
		}

		/// <summary>
		/// Implements IDynamicEnum for this <see cref="PdfCreators" />.
		/// </summary>
		/// <returns>An <see cref="System.Collections.IEnumerator" /> for this collection.</returns>
		System.Collections.IEnumerator IPdfCreators._NewEnum()
		{
			return List.GetEnumerator();
		}
		#endregion

		#region Member variables

		private readonly List<IPdfCreator> List = new List<IPdfCreator>();
		
		#endregion
		
		#region ICollection
		
		/// <summary>
		/// Gets the number of elements contained in the <see cref="PdfCreators" />.
		/// </summary>
		public int Count
		{
			get
			{
				return List.Count;
			}
		}
		
		/// <summary>
		/// Removes all elements from the <see cref="PdfCreators" />.
		/// </summary>
		public void Clear()
		{
			// Creators are disposed before clearing, which runs Term on any not yet finished.
			foreach (IPdfCreator creator in List)
			{
				IDisposable d = creator as IDisposable;
				if (d != null)
					d.Dispose();
			}
			List.Clear();
		}

		#endregion
		
		#region IEnumerable

		/// <summary>
		/// Returns an enumerator that can iterate through
		/// a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="System.Collections.IEnumerator" />
		/// that can be used to iterate through the collection.
		/// </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return List.GetEnumerator();
		}
		
		#endregion
	}
}
