using System;
using System.IO;
using BELRAVEL.Runtime;
using BELRAVEL.Data.Mime.Recognition;

namespace BELRAVEL.Data.Mime
{
	/// <summary>
	/// Provides supported MIME types.
	/// </summary>
	/// <remarks>
	/// <p>
	/// If a MIME type is not supported a <see cref=" MimeType" /> is returned containing only MIME type infos.
	/// It also supplies a <see cref="IMimeType.DialogFilter" /> a <see cref="IMimeType.DefaultExtension" /> for using this
	/// MIME type in <see cref="System.Windows.Forms.OpenFileDialog" /> or <see cref="System.Windows.Forms.SaveFileDialog" />.
	/// </p>
	/// </remarks>
	/// <example>
	/// <code lang="C#">
	/// using System;
	/// using System.Windows.Forms;
	/// using BELRAVEL.Data.Mime;
	///
	/// public class LoadDocumentHelper
	/// {
	/// 	public static String GetExtension(String filename)
	/// 	{
	/// 		IMimeType type = MimeDatabase.Find(filename);
	/// 		if (type == null)
	/// 			throw new ApplicationException("Unsupported document format!");
	/// 		return type.DefaultExtension;
	/// 	}
	///
	/// 	public static String GetDialogFilter(String file)
	/// 	{
	/// 		IMimeType[] types = MimeDatabase.GetMimeTypes();
	/// 		String filter = String.Empty;
	/// 		foreach (IMimeType type in types)
	/// 			filter += "|" + type.DialogFilter;
	/// 		return filter;
	/// 	}
	/// }
	/// </code>
	/// </example>
	public class MimeDatabase
	{
		/// <summary>
		/// Finds out document type that is supported by e.g. a recognition extension.
		/// </summary>
		/// <param name="bytes">Bytes of document.</param>
		/// <returns>Document type or null if not supported.</returns>
		public static IMimeType Find(byte[] bytes)
		{
			// Recognition extensions are asked in registry order and the first non-null answer
			// wins, so an earlier extension shadows any later one that would also match the same
			// bytes.
			foreach( IExtension ex in Platform.Instance.PluginRegistry.GetExtensionsFor(typeof(MimeDatabase).FullName, typeof(IMimeRecognition).Name) )
			{
				// An extension whose executable is not an IMimeRecognition is skipped rather than
				// failing the whole lookup.
				IMimeRecognition recognition = ex.Manifest.CreateExecutableExtension() as IMimeRecognition;
				if (recognition == null)
					continue;
				IMimeType type = recognition.Find(bytes);
				if (type != null)
					return type;
			}
			// Null means no registered recognition claimed the bytes; callers such as
			// CreateDocument turn this into an exception.
			return null;
		}
		
		/// <summary>
		/// Finds out document type that is supported by e.g. a recognition extension.
		/// </summary>
		/// <param name="filename">Filename of document.</param>
		/// <returns>Document type or null if not supported.</returns>
		public static IMimeType Find(string filename)
		{
			try
			{
				// A missing file raises FileNotFoundException, which is not caught below and so
				// reaches the caller unchanged.
				if (!File.Exists(filename))
					throw new FileNotFoundException(filename);
				using( FileStream fs = File.OpenRead(filename) )
				{
					// The whole file is read into memory at once; Convert.ToInt32 throws
					// OverflowException for files longer than Int32.MaxValue bytes.
					Byte[] bytes = new Byte[fs.Length];
					// A single Read may return fewer bytes than requested; a short read is
					// reported as OutOfMemoryException and then wrapped below.
					if ( fs.Read(bytes, 0, Convert.ToInt32(fs.Length)) != fs.Length )
						throw new OutOfMemoryException();
					return Find(bytes);
				}
			}
			catch(OutOfMemoryException e)
			{
				// Only OutOfMemoryException is wrapped into an ApplicationException with the
				// localized message; other exceptions propagate unchanged.
				throw new ApplicationException(ResourceString.Load(typeof(BELRAVEL.Data.Provider.Provider), "Provider.OutOfMemory"), e);
			}
		}

		/// <summary>
		/// Gets <see cref="IMimeType"/> of given mime type.
		/// </summary>
		/// <param name="contentType">Mime type string to resolve.</param>
		/// <returns>Document type.</returns>
		public static IMimeType GetMimeType(String contentType)
		{
			// Comparison is case-sensitive and the first match wins when several recognitions
			// declare the same name.
			foreach(IMimeType type in GetMimeTypes())
				if (type.Name.Equals(contentType))
					return type;
			// Unknown content types still yield an object, with only the name set and no filter or
			// extensions, so this never returns null.
			return new MimeType(contentType, null, null);
		}
		
		/// <summary>
		/// Gets a list of supported mime types.
		/// </summary>
		/// <returns>All supported mime types.</returns>
		/// <example>
		/// <para>To get your filters execut:</para>
		/// <code lang="CPP">
		/// using System;
		/// using System.Windows.Forms;
		/// using BELRAVEL.Data.Mime;
		///
		/// public class ReadFilter
		/// {
		/// 	public static String GetFilters()
		/// 	{
		/// 		IMimeType[] types = MimeDatabase.GetMimeTypes();
		/// 		String	filter = String.Empty;
		///
		/// 		foreach (IMimeType type in types)
		///				filter += filter.Length == 0 ? type.DialogFilter : "|" + type.DialogFilter;
		///		}
		///	}
		/// </code>
		/// </example>
		public static IMimeType[] GetMimeTypes()
		{
			// Each call creates fresh extension instances, so the result reflects the registry at
			// the time of the call.
			System.Collections.ArrayList types = new System.Collections.ArrayList();
			foreach(IExtension ext in Platform.Instance.PluginRegistry.GetExtensionsFor(typeof(MimeDatabase).FullName, typeof(IMimeRecognition).Name))
			{
				IMimeRecognition recognition = ext.Manifest.CreateExecutableExtension() as IMimeRecognition;
				if (recognition != null)
				{
					IMimeType[] mimeTypes = recognition.MimeTypes;
					// A recognition that declares no types contributes nothing instead of
					// throwing.
					if (mimeTypes != null)
					{
						types.AddRange(mimeTypes);
					}
				}
			}
			return types.ToArray(typeof(IMimeType)) as IMimeType[];
		}
	}
}
