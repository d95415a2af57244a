using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IProviderCache
	/// </summary>
	[ComVisible(false)]
	public interface IProviderCache
	{
		/// <summary>
		/// Indicate that a document exits in the cache.
		/// </summary>
		/// <param name="fileName">The name the file that the document refers to.</param>
		/// <returns>Returns true if a document have been cached otherwise false.</returns>
		bool ExistsCachedDocument(string fileName);

		/// <summary>
		/// Get a document for a filename
		/// </summary>
		/// <param name="fileName">The name of the file to get a document for.</param>
		/// <returns>Returns the document for the specifik file.</returns>
		BELRAVEL.Data.Xml.Document.IDocument GetCachedDocument(string fileName);

		/// <summary>
		/// Sets a document for a filename.
		/// </summary>
		/// <param name="fileName">The name of the file to set document for.</param>
		/// <param name="document">The document to set.</param>
		void SetCachedDocument(string fileName,BELRAVEL.Data.Xml.Document.IDocument document);

		/// <summary>
		/// Gets the cachefilename used for a specific conversion, or string.empty if the document have not been cached before.
		/// </summary>
		/// <param name="fileName">The name of the file to look up information for.</param>
		/// <returns>Returns the path to the cached version of the conversion</returns>
		string GetCacheFileName(string fileName);

		/// <summary>
		/// Add the pdf creator to the cache
		/// </summary>
		/// <param name="fileName">The name of the file that the pdfcreator is referring to.</param>
		/// <param name="pdfCreator">The pdfcreator object to cache</param>
		void SetCachedPdfDocument(string fileName,IPdfCreator pdfCreator);

		/// <summary>
		/// Get a special filename for the extension.
		/// </summary>
		/// <param name="fileName">The file to generate the specific name for</param>
		/// <param name="extension">The extension</param>
		/// <returns>A specific name</returns>
		string GetCacheFileName(string fileName,string extension);
	}
}
