/*
 * COM-visible entry point that turns files, URLs or raw bytes into pages of a document through the
 * plugin registered for the ICreateDocument extension point. The provider passes itself to that
 * plugin as the progress callback, so PreConvert and PostConvert handlers can set a shared cancel
 * flag. Local files go through an optional document cache and optional PDF creators looked up in
 * Services, while other URIs are downloaded and converted from bytes. ProviderCache keeps
 * converted documents beside the source or in a global directory and judges freshness by a stored
 * MD5 or by timestamps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Runtime.Remoting.Channels.Tcp;
using System.Net;
using System.IO;
using System.Reflection;

using SCEXML = BELRAVEL.Data.Xml;
using BELRAVELDocument = BELRAVEL.Data.Xml.Document;
using BELRAVELCrypt = BELRAVEL.Data.Crypt;
using BELRAVELRuntime = BELRAVEL.Runtime;
using BELRAVELMime = BELRAVEL.Data.Mime;
using BELRAVELImaging = BELRAVEL.Imaging;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// ClassInterfaceType.None exposes only the implemented interfaces to COM clients; the fixed
	/// Guid and ProgId are what COM registration uses to find this class.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("493F842B-3715-47A6-A63B-ED86032F7D32")]
	[ProgId("BELRAVEL.Data.Provider")]
	public class Provider : MarshalByRefObject, IProvider, IDisposable, IConvertProgressCallback, IConvertProgress
	{
		/// <summary>
		/// Entries are looked up by interface full name: the constructor adds IDefaultPlugins,
		/// while IDocumentCache and IPdfCreators are optional and skipped when absent.
		/// </summary>
		readonly Services services = new Services();
		readonly BELRAVELRuntime.IManifest providerManifest;
		/// <summary>
		/// Latched true by either progress callback when a handler cancels, and cleared at the
		/// start of each PrepareFile.
		/// </summary>
		bool canceled;

		#region IProvider Members

		public event PreConvertProgressEventHandler PreConvert;

		public event PostConvertProgressEventHandler PostConvert;

		public void Prepare(IFileList files, ref BELRAVELDocument.IDocument document)
		{
			foreach (string file in files)
			{
				PrepareFile(file, ref document);
				// A cancel stops the remaining files, but pages already appended for earlier files
				// stay in the document.
				if (canceled)
					break;
			}
		}

		public void PrepareFile(string file, ref BELRAVELDocument.IDocument document)
		{
			canceled = false;

			try
			{
				// Relative paths become absolute and web URLs are escaped, so the Uri constructor
				// accepts them.
				file = URIConverter.ConvertRelative(file);
				Uri uri = new Uri(file);

				if (uri.IsFile)
				{
					file = Uri.UnescapeDataString(uri.LocalPath);
					#region Cache

					IDocumentCache documentCache = Services.Get(typeof(IDocumentCache).FullName) as IDocumentCache;
					BELRAVELDocument.Pages pages = (BELRAVELDocument.Pages)document.Pages;

					IPdfCreators pdfCreators = Services.Get(typeof(IPdfCreators).FullName) as IPdfCreators;
					if (pdfCreators != null)
					{
						// A PDF creators service that is a COM object is refused with the
						// InvalidPDFService message before any conversion work is done.
						if (pdfCreators.GetType().IsCOMObject)
							throw new System.Exception(ResourceString.Load(this, "Provider.InvalidPDFService"));
						pdfCreators.AddDocument(file);
					}

					// On a cache hit the plugin isn't called, so no conversion runs and no
					// PreConvert or PostConvert events fire for this file.
					if (documentCache != null && documentCache.ExistsCachedDocument(file))
					{
						foreach (BELRAVELDocument.Page page in documentCache.GetCachedDocument(file).Pages)
						{
							BELRAVELDocument.Page cpage = pages.Create();
							cpage.Element.InnerXml = page.Element.InnerXml;
							pages.Append(cpage, false);
						}
					}
					else
					{
						#endregion
						// Converting into a separate document keeps a canceled file's pages out of
						// the target and gives the cache only this file's pages.
						BELRAVELDocument.IDocument cdoc = new BELRAVELDocument.Document();
						ICreateDocument plugin = (ICreateDocument)providerManifest.CreateExecutableExtension();
						plugin.Create(file, ref cdoc, this);
						if (pdfCreators != null && pdfCreators.Current != null)
							pdfCreators.Current.Term();
						// Caching needs a cache service, no cancel, and a source whose MIME type
						// isn't MimeType.BELRAVEL.
						if (documentCache != null && !canceled && !BELRAVELMime.MimeType.BELRAVEL.Equals(BELRAVELMime.MimeDatabase.Find(file)))
						{
							documentCache.SetCachedDocument(file, cdoc);
							// The PDF is cached only when the creators ask for it through
							// WriteToCache.
							if (pdfCreators != null && pdfCreators.WriteToCache && pdfCreators.Current != null)
								documentCache.SetCachedPdfDocument(file, pdfCreators.Current);
						}
						if (!canceled)
						{
							foreach (BELRAVELDocument.Page page in cdoc.Pages)
							{
								BELRAVELDocument.Page cpage = pages.Create();
								cpage.Element.InnerXml = page.Element.InnerXml;
								pages.Append(cpage, false);
							}
						}
						#region Cache
					}

					#endregion
				}
				else
				{
					// Other schemes are downloaded whole into memory and converted through the
					// plugin with the URI string as source name; these never touch the cache.
					byte[] data = GetWebData(uri);
					PrepareData(data, ref document, file);
				}
			}
			catch (OutOfMemoryException ex)
			{
				// Out-of-memory gets its own message; other failures, such as a bad path or a
				// plugin error, become InvalidFile with the original as inner exception.
				throw new ApplicationException(ResourceString.Load(this, "Provider.OutOfMemory"), ex);
			}
			catch (BELRAVEL.Data.Provider.Converter.InvalidRemoteServiceException ex)
			{
				// InvalidRemoteServiceException escapes unwrapped, so the caller still sees which
				// service type and key were rejected.
				throw ex;
			}
			catch (Exception ex)
			{
				throw new ApplicationException(ResourceString.Load(this, "Provider.InvalidFile"), ex);
			}
		}

		public void PrepareData(byte[] data, ref BELRAVELDocument.IDocument document)
		{
			// Byte input skips the cache and the cancel flag; only the plugin reacts to the
			// callback results.
			ICreateDocument plugin = GetCreateDocumentPlugin();
			plugin.Create(data, ref document, this);
		}

		/// <summary>
		/// Create document from data.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="document"></param>
		/// <param name="sourceFileName">Source file name</param>
		public void PrepareData(byte[] data, ref BELRAVELDocument.IDocument document, string sourceFileName)
		{
			ICreateDocument plugin = GetCreateDocumentPlugin();
			plugin.Create(data, ref document, this, sourceFileName);
		}

		/// <summary>
		/// Create document from data with specified imagedata.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="document"></param>
		/// <param name="imageData">image data</param>
		public void PrepareData(byte[] data, ref BELRAVELDocument.IDocument document, byte[] imageData)
		{
			ICreateDocument plugin = GetCreateDocumentPlugin();
			plugin.Create(data, ref document, this, imageData);
		}

		/// <summary>
		/// Dispose of Converter.
		/// </summary>
		public void DisposeEngine()
		{
			// Dispose of Plugin
			this.Dispose();
		}

		/// <summary>
		/// Get available MimeTypes
		/// </summary>
		public BELRAVELMime.IMimeType[] MimeTypes
		{
			get
			{
				// Passes the registered IDefaultPlugins, or null if that entry was removed, to the
				// plugin's GetMimeTypes.
				return ((ICreateDocument)providerManifest.CreateExecutableExtensionEx()).GetMimeTypes(Services.Get(typeof(IDefaultPlugins).FullName) as IDefaultPlugins);
			}
		}
		
		/// <summary>
		/// Get MimeType via ContentType.
		/// </summary>
		/// <param name="contentType"></param>
		/// <returns></returns>
		public BELRAVELMime.IMimeType GetMimeType(string contentType)
		{
			return BELRAVELMime.MimeDatabase.GetMimeType(contentType);
		}

		/// <summary>
		/// Get services
		/// </summary>
		public IServices Services
		{
			get { return services; }
		}

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public Provider()
		{
			BELRAVELRuntime.IPluginRegistry registry = BELRAVELRuntime.Platform.Instance.PluginRegistry;
			// Without a plugin for ICreateDocument, construction fails, so every Provider has a
			// manifest to create plugins from.
			this.providerManifest = registry.GetManifestFor("BELRAVEL.Data.Provider", "ICreateDocument");

			if (this.providerManifest == null)
			{
				throw new ApplicationException(string.Format("Missing plugin for extension point '{0}@{1}'", "BELRAVEL.Data.Provider", "ICreateDocument"));
			}

			// Services.Add throws on a duplicate key, so replacing this default requires removing
			// it first.
			services.Add(typeof(IDefaultPlugins).FullName, new DefaultPlugins());
		}

		#region IDisposable Members

		/// <summary>
		/// Dispose of resource.
		/// </summary>
		public void Dispose()
		{
			// Releases the executable extension created from the manifest; services and event
			// handlers are left as they are.
			this.providerManifest.DisposeExecutable();
		}

		#endregion

		#region Utility

		private byte[] GetWebData(Uri uri)
		{
			byte[] data = new byte[] { };

			// create webrequest
			WebRequest webRequest = WebRequest.Create(uri);

			#region Basic authentication

			if (!string.IsNullOrEmpty(uri.UserInfo))
			{
				string username = string.Empty;
				string password = string.Empty;
				// For user info "user:pw" the credential is user with password pw; "user" alone
				// gives an empty password.
				string[] userInfos = uri.UserInfo.Split(':');

				if (userInfos.Length > 0)
				{
					username = userInfos[0];
					if (userInfos.Length > 1)
						password = userInfos[1];
				}
				else
					username = uri.UserInfo;
				webRequest.Credentials = new NetworkCredential(username, password);
			}

			#endregion

			using (WebResponse webResponse = webRequest.GetResponse())
			{
				using (Stream stream = webResponse.GetResponseStream())
				{
					using (MemoryStream dataCache = new MemoryStream())
					{
						int size = 0;
						// Reads up to 4096 bytes at a time until Read returns 0; the final pass
						// writes nothing, so the whole body is copied whatever chunk sizes the
						// stream returns.
						do
						{
							byte[] buffer = new byte[4096];
							size = stream.Read(buffer, 0, buffer.Length);
							dataCache.Write(buffer, 0, size);
						} while (size != 0);

						data = dataCache.ToArray();
					}
				}
			}
			return data;
		}

		/// <summary>
		/// Get the plugin to create document
		/// </summary>
		private ICreateDocument GetCreateDocumentPlugin()
		{
			// Byte input has no file name, so any PDF creators get an empty one, mirroring
			// PrepareFile's AddDocument(file).
			IPdfCreators creators = Services.Get(typeof(IPdfCreators).FullName) as IPdfCreators;
			if (creators != null)
				creators.AddDocument(String.Empty);

			return (ICreateDocument)providerManifest.CreateExecutableExtension();
		}

		#endregion

		#region IConvertDocumentCallback Members

		bool IConvertProgressCallback.OnPreConvert(IDictionary dic, BELRAVELRuntime.IExtension extension, int index, int count, byte[] input)
		{
			// With no handlers every step continues; otherwise the handler's Cancel is latched in
			// canceled and its inverse is returned to the calling plugin.
			if (PreConvert != null)
			{
				PreConvertProgressEventArgs e = new PreConvertProgressEventArgs(dic, extension, index, count, input);
				PreConvert(this, e);
				// Only ever set true here, so a later handler can't undo an earlier cancel within
				// one file.
				if (e.Cancel)
					canceled = true;
				return !e.Cancel;
			}
			else
				return true;
		}

		bool IConvertProgressCallback.OnPostConvert(IDictionary dic, BELRAVELRuntime.IExtension extension, int index, int count, object[] objects)
		{
			if (PostConvert != null)
			{
				PostConvertProgressEventArgs e = new PostConvertProgressEventArgs(objects, dic, extension, index, count);
				PostConvert(this, e);
				if (e.Cancel)
					canceled = true;
				return !e.Cancel;
			}
			else
				return true;
		}

		#endregion
	}

	/// <summary>
	/// Cache of provider
	/// </summary>
	[ComVisible(false)]
	public class ProviderCache : IProviderCache
	{
		/// <summary>
		/// attribute name for md5 checksum
		/// </summary>
		public static readonly string SrcMd5AttributeName = "srcmd5sum";

		/// <summary>
		/// element name for cache file
		/// </summary>
		public static readonly string ProviderCacheElementName = "providerCache";

		/// <summary>
		/// False by default, where cache files sit in a .belravel folder beside each source, named
		/// after it; true puts them all in globalDirectory, named by the MD5 of the upper-cased
		/// path.
		/// </summary>
		private readonly bool useGlobalDirectory;

		/// <summary>
		/// Default directory name of global cache directory. 
		/// </summary>
		public static string DefaultGlobalDirectory
		{
			get
			{
				return Path.Combine(Lannevia.Version.Product.ApplicationDataFolder, "DocumentProviderCache");
			}
		}

		private readonly string globalDirectory = string.Empty;

		/// <summary>
		/// Create provider cache instance
		/// </summary>
		public ProviderCache()
		{
		}

		/// <summary>
		/// Create provider cache instance. Cache files creates in global directory.
		/// </summary>
		/// <param name="globalDirectory">global cache directory</param>
		public ProviderCache(string globalDirectory)
		{
			this.useGlobalDirectory = true;
			this.globalDirectory = globalDirectory;
		}

		/// <summary>
		/// Check exists document cache of indicated file.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public bool ExistsCachedDocument(string fileName)
		{
			try
			{
				fileName = URIConverter.ConvertRelative(fileName);
				Uri uri = new Uri(fileName);
				// Only local files are ever cached, so web URIs always report a miss.
				if (!uri.IsFile)
					return false;
				fileName = uri.LocalPath;
			}
			catch (OutOfMemoryException ex)
			{
				throw new ApplicationException(ResourceString.Load(this,"Provider.OutOfMemory"), ex);
			}
			catch (Exception ex)
			{
				throw new ApplicationException(ResourceString.Load(this,"Provider.InvalidFile"), ex);
			}
			// This call is outside the try, so a missing source surfaces as InvalidFileException
			// from GetCacheFileName rather than being wrapped.
			string cacheFileName = GetCacheFileName(fileName);
			if (!File.Exists(cacheFileName))
				return false;
			string md5 = GetMD5Cache(cacheFileName);
			// Without a stored checksum, freshness falls back to timestamps: a source written
			// after the cache file makes the entry stale.
			if (md5 == null || md5 == String.Empty)
			{
				// timestamp check
				FileInfo iasInfo = new FileInfo(fileName);
				FileInfo xmlInfo = new FileInfo(cacheFileName);
				if (iasInfo.LastWriteTime > xmlInfo.LastWriteTime)
					return false;
				return true;
			}
			else
			{
				// md5 check
				if (MD5Calculator.GetMD5ForFile(fileName) != md5)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Get document stored cache directory
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public BELRAVELDocument.IDocument GetCachedDocument(string fileName)
		{
			// Returns null for non-file URIs or a missing cache file but doesn't check freshness;
			// PrepareFile calls ExistsCachedDocument first.
			fileName = URIConverter.ConvertRelative(fileName);
			Uri uri = new Uri(fileName);
			if (!uri.IsFile)
				return null;
			fileName = uri.LocalPath;
			string cacheFilePath = GetCacheFileName(fileName);
			if (!File.Exists(cacheFilePath))
				return null;
			BELRAVELDocument.Document document = new BELRAVELDocument.Document();
			document.Load(cacheFilePath);
			return document;
		}

		/// <summary>
		/// Set document to cache directory
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="document"></param>
		public void SetCachedDocument(string fileName, BELRAVELDocument.IDocument document)
		{
			fileName = URIConverter.ConvertRelative(fileName);
			Uri uri = new Uri(fileName);
			if (!uri.IsFile)
				return;
			fileName = uri.LocalPath;
			// set md5 attribute
			SCEXML.IXmlAttributes attributes = document.XmlElement.Elements[ProviderCache.ProviderCacheElementName].Attributes;
			// A checksum already on the document is kept; only a document without one gets the MD5
			// of the source as it is now.
			if (!attributes.Contains(SrcMd5AttributeName))
				attributes[SrcMd5AttributeName].Value = MD5Calculator.GetMD5ForFile(fileName);
			try
			{
				string directory = GetCacheDirectoryForFile(fileName);
				if (!Directory.Exists(directory))
					Directory.CreateDirectory(directory);
				// Saving where access is denied is silently skipped by the catch below; other I/O
				// errors propagate.
				document.Save(GetCacheFileName(fileName));
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		public string GetCacheFileName(string file)
		{
			return this.GetCacheFileName(file, BELRAVELMime.MimeType.BELRAVEL.DefaultExtension);
		}

		public void SetCachedPdfDocument(string fileName, IPdfCreator pdfCreator)
		{
			fileName = URIConverter.ConvertRelative(fileName);
			Uri uri = new Uri(fileName);
			if (!uri.IsFile)
				return;
			fileName = uri.LocalPath;
			try
			{
				string directory = GetCacheDirectoryForFile(fileName);
				if (!Directory.Exists(directory))
					Directory.CreateDirectory(directory);
				pdfCreator.Save(GetCacheFileName(fileName, ".pdf"));
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		/// <summary>
		/// Get cache file path with extension
		/// </summary>
		/// <param name="file"></param>
		/// <param name="extension">extension of cache file</param>
		/// <returns></returns>
		public string GetCacheFileName(string file, string extension)
		{
			if (!File.Exists(file))
				throw new Exceptions.InvalidFileException(file);
			string directory = this.GetCacheDirectoryForFile(file);
			// In global mode C:\Docs\a.tif and c:\docs\A.TIF hash the same upper-cased path and so
			// share one cache file; in local mode the name is a.tif plus the extension.
			string name = useGlobalDirectory ? MD5Calculator.GetMD5ForText(file, true) : Path.GetFileName(file);
			return directory + Path.DirectorySeparatorChar + name + extension;
		}

		private string GetCacheDirectoryForFile(string file)
		{
			if (!File.Exists(file))
				throw new Exceptions.InvalidFileException(file);
			if (!useGlobalDirectory)
			{
				string directory = Path.GetDirectoryName(file);
				// For C:\a.tif, GetDirectoryName gives C:\, which is trimmed to C:, so the folder
				// becomes C:\.belravel rather than C:\\.belravel.
				if (directory.Length > 0 && directory[directory.Length - 1] == '\\')
					directory = directory.Remove(directory.Length - 1, 1);
				return directory + Path.DirectorySeparatorChar + ".belravel";
			}
			else
				return globalDirectory;
		}

		/// <summary>
		/// MD5 checksum in cache file
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		private string GetMD5Cache(string file)
		{
			try
			{
				using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
				{
					XmlTextReader reader = new XmlTextReader(stream);
					// A null resolver keeps the reader from fetching external DTDs or entities
					// named in the cache file.
					reader.XmlResolver = null;
					while (reader.Read())
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ProviderCacheElementName)
							return reader.GetAttribute(SrcMd5AttributeName);
				}
				return String.Empty;
			}
			catch
			{
				// Any read or parse error counts as no checksum, sending the caller to the
				// timestamp check.
				return String.Empty;
			}
		}
	}
}
