using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Reflection;

using BELRAVEL.Runtime;
using BELRAVEL.Data.Xml;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Mime;
using System.Collections;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Creates an <see cref="IDocument" /> of a given input file.
	/// </summary>
	public class CreateDocument : IConfigurable, ICreateDocument
	{
		public static readonly String PluginName			= "BELRAVEL.Data.Provider.CreateDocument";
		public static readonly String IConvertDocumentExtensionName		= "IConvertDocument";
		public static readonly String ImageDataEntry		= "ImageData";
		public static readonly String SourceFileNameEntry	= "SourceFileName";
		public static readonly String CurrentIndexEntry		= "CurrentIndex";
		public static readonly String ProviderEntry			= "Provider";
		private IExtension extensionCreateDocument;
		bool cancel = false;

		/// <summary>
		/// Initializes a new instance of the CreateDocument class.
		/// </summary>
		public CreateDocument() {}

		/// <summary>
		/// Configures a plugin referenced by <paramref name="manifest" />.<br />
		/// Only <see cref="ConfigurationSchemaChecker" /> should use this function because the configuration must be checked against the schema only once.
		/// </summary>
		/// <param name="manifest">Plugin manifest to get configuration from.</param>
		public void Configure(IManifest manifest) {}

		/// <summary>
		/// Configures operator for usage of given extension.
		/// </summary>
		/// <param name="extension">Extension to be configured.</param>
		public void Configure(IExtension extension)
		{
			// Only the extension bound at the "ICreateDocument" point is kept; other extension
			// points are ignored.
			if (extension.ExtensionPoint.Equals("ICreateDocument"))
				extensionCreateDocument = extension;
		}

		/// <summary>
		/// Creates a <see cref="IDocument" /> from given input file.
		/// </summary>
		/// <param name="file">Source filename.</param>
		/// <param name="document">Destination document.</param>
		/// <param name="convertProgressCallback">Callback for convert progress.</param>
		public void Create(String file, ref IDocument document, IConvertProgressCallback convertProgressCallback)
		{
			// Clearing the flag lets an instance be reused after an earlier cancelled run.
			cancel = false;
			if (!File.Exists(file))
				throw new FileNotFoundException(file);
			// Native documents are copied page by page without any converter and get no plugin
			// info recorded.
			if (BELRAVEL.Data.Mime.MimeType.BELRAVEL.HasFileContentType(file))
			{
				Document src = new Document();
				src.Load(file);
				Pages pages = document.Pages as Pages;
				foreach (IPage p in src.Pages)
				{
					Page ext = pages.Create();
					// Copying the inner XML moves the content into pages owned by the destination
					// document instead of appending foreign nodes.
					ext.Element.InnerXml = (p as Page).Element.InnerXml;
					pages.Append(ext);
				}
				return;
			}
			else
			{
				// Resolution happens before reading the bytes, so unsupported or unconvertible
				// files fail before any conversion starts.
				String typeSource = GetContentType(file);
				IProvider provider = GetProvider(convertProgressCallback) as IProvider;
				IDefaultPlugins defaults = GetDefaults(provider);
				IExtension extension = GetExtension(typeSource, defaults);
				Byte[] bytes = null;
				using( FileStream fs = File.OpenRead(file) )
				{
					bytes = new Byte[fs.Length];
					// A short read is treated like the same check in MimeDatabase; here the
					// OutOfMemoryException is not wrapped.
					if ( fs.Read(bytes, 0, Convert.ToInt32(fs.Length)) != fs.Length )
						throw new OutOfMemoryException();
				}
				ArrayList usedExtensionList = new ArrayList();
				// Only the file path records the first converter here; the byte overloads start
				// with an empty list, so their pages list only the later converters.
				usedExtensionList.Add(extension);
				Create(null, file, bytes, extension, ref document, usedExtensionList, convertProgressCallback, 1, 1);			
				return;
			}
		}

		/// <summary>
		/// Creates a <see cref="IDocument" /> from given input data.
		/// </summary>
		/// <param name="data">Input data.</param>
		/// <param name="document">Destination document.</param>
		/// <param name="convertProgressCallback">Callback for convert progress.</param>
		public void Create(Byte[] data, ref IDocument document, IConvertProgressCallback convertProgressCallback)
		{
			cancel = false;
			Create(data, ref document, convertProgressCallback, (String)null);
		}

		/// <summary>
		/// Creates a <see cref="IDocument" /> from given input data.
		/// </summary>
		/// <param name="data">Input data.</param>
		/// <param name="document">Destination document.</param>
		/// <param name="convertProgressCallback">Callback for convert progress.</param>
		/// <param name="imageData">Input data for image data element.</param>
		public void Create(Byte[] data, ref IDocument document, IConvertProgressCallback convertProgressCallback, Byte[] imageData)
		{
			cancel = false;
			String typeSource = GetContentType(data);
			IProvider provider = GetProvider(convertProgressCallback) as IProvider;
			IDefaultPlugins defaults = GetDefaults(provider);
			IExtension extension = GetExtension(typeSource, defaults);
			ArrayList usedExtensionList = new ArrayList();
			// The image data is passed on but the source file name stays null, so the page's "src"
			// attribute is set to null.
			Create(imageData, null, data, extension, ref document, usedExtensionList, convertProgressCallback, 1, 1);
		}

		/// <summary>
		/// Creates a <see cref="IDocument" /> from given input data.
		/// </summary>
		/// <param name="data">Input data.</param>
		/// <param name="document">Destination document.</param>
		/// <param name="convertProgressCallback">Callback for convert progress.</param>
		/// <param name="sourceFileName">Source file name for image data element.</param>
		public void Create(Byte[] data, ref IDocument document, IConvertProgressCallback convertProgressCallback, String sourceFileName)
		{
			cancel = false;
			String typeSource = GetContentType(data);
			IProvider provider = GetProvider(convertProgressCallback) as IProvider;
			IDefaultPlugins defaults = GetDefaults(provider);
			IExtension extension = GetExtension(typeSource, defaults);
			ArrayList usedExtensionList = new ArrayList();
			Create(null, sourceFileName, data, extension, ref document, usedExtensionList, convertProgressCallback, 1, 1);
		}
		
		/// <summary>
		/// Creates the document recursivly, to guarantee that a PDF/BELRAVEL document is generated in the end.
		/// </summary>
		/// <param name="imageData">Input data for image data element.</param>
		/// <param name="file">Source filename.</param>
		/// <param name="input">Input data for conversion.</param>
		/// <param name="extension">Currently used extension.</param>
		/// <param name="document">Currently created document.</param>
		/// <param name="usedExtensionList">List of used extensions for conversion.</param>
		/// <param name="convertProgressCallback">Callback for convert progress.</param>
		/// <param name="index">Current index of output.</param>
		/// <param name="count">Last index of output.</param>
		private void Create(Byte[] imageData, String file, Byte[] input, IExtension extension, ref IDocument document, ArrayList usedExtensionList, IConvertProgressCallback convertProgressCallback, int index, int count)
		{
			// A cancel requested at any depth stops all remaining siblings and further levels.
			if (cancel)
				return;
			// The converter's declared target type decides whether this level ends the chain or
			// recurses.
			IMimeType targetType = GetTargetContent(extension);
			IConvertDocument convert = (IConvertDocument)extension.Manifest.CreateExecutableExtension();
			IProvider provider = GetProvider(convertProgressCallback) as IProvider;
			Hashtable configuration = new Hashtable();
			if (imageData != null)
				configuration[ImageDataEntry] = imageData;
			configuration[SourceFileNameEntry] = file;
			configuration[ProviderEntry] = provider;
			configuration[CurrentIndexEntry] = index;
			// Either callback can cancel by returning false; the check after OnPreConvert skips
			// the conversion itself.
			if (convertProgressCallback != null)
				cancel = !convertProgressCallback.OnPreConvert(configuration, extension, index, count, input);
			if (cancel)
				return;
			Object[] output = convert.Convert(input, configuration);
			if (convertProgressCallback != null)
				cancel = !convertProgressCallback.OnPostConvert(configuration, extension, index, count, output);
			if (cancel)
				return;
			// stop recursion: break condition
			if (targetType.Equals(BELRAVEL.Data.Mime.MimeType.BELRAVEL))
			{
				foreach(Object o in output)
					AddPage(file, o, ref document, usedExtensionList, convertProgressCallback as IProvider);
				return;
			}
			// recursion
			IExtension newExtension = GetExtension(targetType.Name, GetDefaults(provider));
			// The list is shared across all branches, so each page records every converter added
			// so far, not only those on its own branch.
			usedExtensionList.Add(newExtension);
			int newCurrent = 0;
			// Intermediate outputs must be byte arrays; any other element type throws
			// InvalidCastException.
			foreach(Byte[] newInput in output)
			{
				newCurrent = newCurrent + 1;
				// The index is 1-based within this level's output, and the count is this level's
				// output length.
				Create(imageData, file, newInput, newExtension, ref document, usedExtensionList, convertProgressCallback, newCurrent, output.Length);
				if (cancel)
					return;
			}
			return;
		}

		/// <summary>
		/// Lists source types from which some chain of available converters reaches the native
		/// type; duplicates collapse by name and order is unspecified.
		/// </summary>
		public IMimeType[] GetMimeTypes(IDefaultPlugins defaults)
		{
			Hashtable susp = new Hashtable();
			foreach (IExtension extension in Platform.Instance.PluginRegistry.GetExtensionsFor(CreateDocument.PluginName, CreateDocument.IConvertDocumentExtensionName))
			{
				if (extension.Configuration == null)
					continue;
				if (!IsAvailable(extension))
					continue;
				if (!IsConversionPossible(extension, defaults))
					continue;
				foreach(IMimeType m in GetSourceContents(extension))
					susp[m.Name] = m;
			}
			ICollection col = susp.Values;
			IMimeType[] suspm = new IMimeType[col.Count];
			col.CopyTo(suspm, 0);
			return suspm;
		}

		/// <summary>
		/// Adds a new page to document.
		/// </summary>
		/// <param name="file">Source filename.</param>
		/// <param name="t">Content of page.</param>
		/// <param name="document">Currently created document.</param>
		/// <param name="usedExtensionList">List of used extensions for conversion.</param>
		/// <param name="provider">Provider supplying services.</param>
		void AddPage(String file, Object t, ref IDocument document, ArrayList usedExtensionList, IProvider provider)
		{
			// The page content replaces the new page's element wholesale, so the info nodes read
			// next must come from this XML.
			String text = (String)t;
			Pages pages = document.Pages as Pages;
			Page page = pages.Create();
			page.Element.InnerXml = text;
			IXmlElement infONode = page.Info.Elements["provider"];
			
			IXmlElement orginalNode = infONode.Elements["original"];
			// The "provider" and "original" nodes are expected to exist in the converter output; a
			// missing one causes a NullReferenceException.
			orginalNode.Attributes["src"].Value = file;
			
			String country = provider != null ? provider.Services.Get("Country") as String : null;
			// The country attribute is written only when the service returns a non-empty string.
			if (!String.IsNullOrEmpty(country))
				infONode.Attributes["country"].Value = country;
			
			IXmlElement pluginsNode = infONode.Elements["plugins"];
			// Converters are recorded in list order, together with their configuration XML.
			foreach(IExtension extension in usedExtensionList)
			{
				IXmlElement pluginNode = pluginsNode.Elements.Add("plugin") as BELRAVEL.Data.Xml.XmlElement;
				pluginNode.Attributes.Add("name").Value = extension.Manifest.PluginName;
				if (extension.Manifest.Assembly != null)
					pluginNode.Attributes.Add("lib").Value = extension.Manifest.Assembly;
				if (extension.Configuration != null)
					pluginNode.InnerElement.InnerXml = extension.Configuration.OuterXml;
			}
			
			pages.Append(page);
		}

		/// <summary>
		/// Gets content type of <paramref name="file" /> by retrieving recognition extensions.
		/// </summary>
		/// <param name="file">File to convert.</param>
		/// <returns>Source content type.</returns>
		private String GetContentType(String file)
		{
			IMimeType type = null;
			try
			{
				type = BELRAVEL.Data.Mime.MimeDatabase.Find(file);
			}
			catch(Exception ex)
			{
				// Any recognition failure, including a missing file, surfaces as one generic
				// exception with the original as inner exception.
				throw new Exception(String.Format(ResourceString.Load(this, "CreateDocument.UnsupportedContentTypeFile"), file), ex);
			}
			if (type == null)
				throw new Exception(String.Format(ResourceString.Load(this, "CreateDocument.UnsupportedContentTypeFile"), file));
			return type.Name;
		}

		/// <summary>
		/// Gets content type of <paramref name="data" /> by retrieving recognition extensions.
		/// </summary>
		/// <param name="data">Data to convert.</param>
		/// <returns>Source content type.</returns>
		private String GetContentType(Byte[] data)
		{
			IMimeType type = null;
			try
			{
				type = BELRAVEL.Data.Mime.MimeDatabase.Find(data);
			}
			catch(Exception ex)
			{
				throw new Exception(ResourceString.Load(this, "CreateDocument.UnsupportedContentTypeData"), ex);
			}
			if (type == null)
				throw new Exception(ResourceString.Load(this, "CreateDocument.UnsupportedContentTypeData"));
			return type.Name;
		}

		/// <summary>
		/// Gets extension for given source content type.
		/// </summary>
		/// <param name="contentType">Source content type.</param>
		/// <param name="defaults">Default plugins for specific mimetypes.</param>
		/// <returns>An extension with source content type given by <paramref name="contentType" />.</returns>
		private IExtension GetExtension(String contentType, IDefaultPlugins defaults)
		{
			IPluginRegistry registry = Platform.Instance.PluginRegistry;
			String me = PluginName;
			String ce = IConvertDocumentExtensionName;
			String default_plugin = GetDefaultPlugin(contentType, defaults);
			bool availability_check_failed = false;
			ArrayList found_plugins = new ArrayList();
			// Among matching available converters the default plugin wins immediately; otherwise
			// the first match in registry order is used.
			foreach (IExtension extension in registry.GetExtensionsFor(me, ce))
			{
				// Converters without configuration are skipped because their source and target
				// types cannot be read.
				if (extension.Configuration == null)
					continue;
				if (!IsAvailable(extension))
				{
					availability_check_failed = true;
					continue;
				}
				IMimeType[] sourceContentTypes = GetSourceContents(extension);
				if (!ContainsContentType(sourceContentTypes, contentType))
					continue;
				// GetDefaultPlugin returns the empty string when no defaults exist, so this
				// comparison then never matches.
				if (default_plugin.Equals(extension.Manifest.PluginName))
				{
					return extension;
				}
				found_plugins.Add(extension);
			}
			
			if (found_plugins.Count == 0)
			{
				if (availability_check_failed)
					throw new Exception(String.Format("Plugins for content-type '{0}' are not ready for operation", contentType));
				else
					throw new Exception(String.Format("Missing plugin for content-type: {0}", contentType));
			}
			
			return found_plugins[0] as IExtension;
		}
		
		private string GetDefaultPlugin(string contentType, IDefaultPlugins defaults)
		{
			if (defaults == null) return String.Empty;
			// The result of Get is used as is; if it is null the Equals call in GetExtension
			// throws NullReferenceException.
			return defaults.Get(contentType);			
		}
		
		/// <summary>
		/// Gets source content as string array from a given extension.
		/// </summary>
		/// <param name="extension">Extension with source content declaration.</param>
		/// <returns>String array containing source content of extension.</returns>
		private IMimeType[] GetSourceContents(IExtension extension)
		{
			// Reads the "source" attribute of the "type" node as a semicolon-separated list, e.g.
			// "image/tiff;image/jpeg" gives two types.
			String[] s = extension.Configuration.SelectSingleNode("type").Attributes.GetNamedItem("source").Value.Split(";".ToCharArray());
			System.Collections.ArrayList m = new System.Collections.ArrayList(s.Length);
			// Names unknown to any recognition still map to a name-only MimeType, so matching is
			// by name.
			foreach(String type in s)
				m.Add(BELRAVEL.Data.Mime.MimeDatabase.GetMimeType(type));
			IMimeType[] sources = new IMimeType[m.Count];
			m.CopyTo(sources);
			return sources;
		}

		/// <summary>
		/// Gets target content as string.
		/// </summary>
		/// <param name="extension">Extension with target content declaration.</param>
		/// <returns>String containing target content of extension.</returns>
		private IMimeType GetTargetContent(IExtension extension)
		{
			return BELRAVEL.Data.Mime.MimeDatabase.GetMimeType(extension.Configuration.SelectSingleNode("type").Attributes.GetNamedItem("target").Value);
		}

		/// <summary>
		/// Checks for containing a content type in source content type array.
		/// </summary>
		/// <param name="sourceContentTypes">Array of content types.</param>
		/// <param name="contentType">Content type to check.</param>
		/// <returns>True if sourceContentTypes contain contentType.</returns>
		private bool ContainsContentType(IMimeType[] sourceContentTypes, String contentType)
		{
			foreach(IMimeType type in sourceContentTypes)
				if (type.Name.Equals(contentType))
					return true;
			return false;
		}

		/// <summary>
		/// Checks if a conversion extensions is available.
		/// </summary>
		/// <param name="extension">Conversion extension to check.</param>
		/// <returns>True if instance contains at least one available converter feature.</returns>
		private bool IsAvailable(IExtension extension)
		{
			return ((IConvertDocument)extension.Manifest.CreateExecutableExtension()).Available;
		}
		
		/// <summary>
		/// Checks if the target type of an extension can be converted further to a BELRAVEL document.
		/// </summary>
		/// <param name="extension">Extension to check.</param>
		/// <param name="defaults">Default plugins for specific mimetypes.</param>
		/// <returns>true if extension there is a conversion plugin for targettype.</returns>
		private bool IsConversionPossible(IExtension extension, IDefaultPlugins defaults)
		{
			// Recursion follows target types until the native type is reached; a cycle of
			// converters would recurse without end.
			IMimeType targetType = GetTargetContent(extension);
			if (targetType.Equals(BELRAVEL.Data.Mime.MimeType.BELRAVEL))
				return true;
			IExtension con = null;
			try
			{
				// Failure to find any converter for the target type means the chain cannot finish,
				// so the answer is false.
				con = GetExtension(targetType.Name, defaults);
			}
			catch(Exception)
			{
				return false;
			}
			return IsConversionPossible(con, defaults);
		}
		
		private IProvider GetProvider(IConvertProgressCallback convertProgressCallback)
		{
			// The callback doubles as the provider; callbacks that do not implement IProvider
			// leave no provider and no defaults.
			return convertProgressCallback as IProvider;
		}
		
		private IDefaultPlugins GetDefaults(IProvider provider)
		{
			if (provider == null) return null;
			return provider.Services.Get(typeof(IDefaultPlugins).FullName) as IDefaultPlugins;
		}
	}
}
