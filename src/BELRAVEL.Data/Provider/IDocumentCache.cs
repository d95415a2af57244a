using System;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IDocumentCache
	/// </summary>
	[ComVisible(true), Guid("FDA31610-3DC7-453a-B86D-31A3B76E0425")]
	public interface IDocumentCache
	{
		/// <summary>
		/// The cachedirectory.
		/// </summary>
		string CacheDirectory
		{
			// Changing this moves where entries are looked up; documents cached under the old
			// directory are not found through the new one.
			get;set;
		}

		/// <summary>
		/// The default cache directory
		/// </summary>
		string DefaultGlobalCacheDirectory
		{
			// This value is used when no CacheDirectory has been set.
			get;
		}

		/// <summary>
		/// Indicate that a document exits in the cache.
		/// </summary>
		/// <param name="FileName">The name the file that the document refers to.</param>
		/// <returns>Returns true if a document have been cached otherwise false.</returns>
		bool ExistsCachedDocument(string FileName);

		/// <summary>
		/// Get a document for a filename
		/// </summary>
		/// <param name="FileName">The name of the file to get a document for.</param>
		/// <returns>Returns the document for the specifik file.</returns>
		BELRAVEL.Data.Xml.Document.IDocument GetCachedDocument(string FileName);

		/// <summary>
		/// Sets a document for a filename.
		/// </summary>
		/// <param name="FileName">The name of the file to set document for.</param>
		/// <param name="Document">The document to set.</param>
		void SetCachedDocument(string FileName,BELRAVEL.Data.Xml.Document.IDocument Document);

		/// <summary>
		/// Gets the cachefilename used for a specific conversion, or string.empty if the document have not been cached before.
		/// </summary>
		/// <param name="FileName">The name of the file to look up information for.</param>
		/// <returns>Returns the path to the cached version of the conversion</returns>
		string GetCacheFileName(string FileName);

		/// <summary>
		/// Add the pdf creator to the cache
		/// </summary>
		/// <param name="fileName">The name of the file that the pdfcreator is referring to.</param>
		/// <param name="pdfCreator">The pdfcreator object to cache</param>
		[ComVisible(false)]
		void SetCachedPdfDocument(string fileName,IPdfCreator pdfCreator);

		/// <summary>
		/// Get a special filename for the extension.
		/// </summary>
		/// <param name="fileName">The file to generate the specific name for</param>
		/// <param name="extension">The extension</param>
		/// <returns>A specific name</returns>
		[ComVisible(false)]
		string GetCacheFileName(string fileName,string extension);
	}
}
