using System;
using System.Runtime.InteropServices;

using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Caches a <see cref="IDocument"/> implicitly.
	/// </summary>
	[Guid("3054B405-596A-4f45-8BC5-8252CD28554E"), ClassInterface(ClassInterfaceType.None), ComVisible(true), ProgId("BELRAVEL.Data.DocumentCache")]
	public class DocumentCache : MarshalByRefObject, IDocumentCache
	{
		/// <summary>
		/// An empty directory means the default ProviderCache location is used.
		/// </summary>
		private string cacheDirectory = String.Empty;
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentCache"/> class.
		/// </summary>
		public DocumentCache()
		{
			// A cache exists from construction, so the methods below can be called before any
			// directory is set.
			SetCache();
		}
		
		/// <summary>
		/// Gets or sets the <see cref="DocumentCache"/> cache directory.
		/// </summary>
		public string CacheDirectory
		{
			get
			{
				return cacheDirectory;
			}
			set
			{
				cacheDirectory = value;
				// Every assignment replaces the cache instance, so documents held by the previous
				// instance are no longer reachable through this object.
				SetCache();
			}
		}
		
		/// <summary>
		/// Gets DefaultGlobalCacheDirectory from ProviderCache instance.
		/// </summary>
		public string DefaultGlobalCacheDirectory
		{
			get
			{
				return ProviderCache.DefaultGlobalDirectory;
			}
		}
		
		/// <summary>
		/// Checks if document is already cached.
		/// </summary>
		/// <param name="fileName">The file to check for.</param>
		/// <returns>True if a BELRAVEL document with the name properly exsits.</returns>
		public bool ExistsCachedDocument(string fileName)
		{
			return providerCache.ExistsCachedDocument(fileName);
		}
		
		/// <summary>
		/// Gets cached document.
		/// </summary>
		/// <param name="fileName">The file to get cached document for.</param>
		/// <returns>The cached document or null.</returns>
		public BELRAVEL.Data.Xml.Document.IDocument GetCachedDocument(string fileName)
		{
			return providerCache.GetCachedDocument(fileName);
		}
		
		/// <summary>
		/// Sets cached document.
		/// </summary>
		/// <param name="fileName">The file the cached document returns for.</param>
		/// <param name="document">The cached document.</param>
		public void SetCachedDocument(string fileName, BELRAVEL.Data.Xml.Document.IDocument document)
		{
			providerCache.SetCachedDocument(fileName, document);
		}
		
		/// <summary>
		/// Gets cached file name.
		/// </summary>
		/// <param name="fileName">The file to get cached name for.</param>
		/// <returns>The cached file name.</returns>
		public string GetCacheFileName(string fileName)
		{
			return providerCache.GetCacheFileName(fileName);
		}
		
		/// <summary>
		/// Sets cached pdf document.
		/// </summary>
		/// <param name="fileName">The file the pdf document returns for.</param>
		/// <param name="pdfCreator">The pdf document creator.</param>
		public void SetCachedPdfDocument(string fileName, IPdfCreator pdfCreator)
		{
			providerCache.SetCachedPdfDocument(fileName, pdfCreator);
		}
		
		/// <summary>
		/// Gets cached file name.
		/// </summary>
		/// <param name="fileName">The file to get cached name for.</param>
		/// <param name="extension">The cache sub directory to use.</param>
		/// <returns>The cached file name.</returns>
		public string GetCacheFileName(string fileName, string extension)
		{
			return providerCache.GetCacheFileName(fileName, extension);
		}
				
		private void SetCache()
		{
			// Null and empty both select the default cache.
			if (String.IsNullOrEmpty(cacheDirectory))
				providerCache = new ProviderCache();
			else
				providerCache = new ProviderCache(this.CacheDirectory);
		}
		
		/// <summary>
		/// This initializer runs before the constructor body, which then replaces the instance once
		/// more.
		/// </summary>
		private ProviderCache providerCache = new ProviderCache();		
	}
}
