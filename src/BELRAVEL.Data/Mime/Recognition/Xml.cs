using System;
using System.IO;
using System.Xml;
using BELRAVEL.Runtime;

namespace BELRAVEL.Data.Mime.Recognition
{
	/// <summary>
	/// Recognition for XML documents.
	/// </summary>
	/// <remarks>
	/// Supported <see cref="IMimeType" />s are:<br />
	/// BELRAVEL (Structured Content Extraction) <see cref="BELRAVELMimeType" /><br />
	/// DrabeTix result <see cref="DrabeTixResultMimeType" />
	/// </remarks>
	public class Xml : BELRAVEL.Data.Mime.Recognition.IMimeRecognition
	{
		/// <summary>
		/// Finds out document types of supported XML documents.
		/// </summary>
		/// <param name="bytes">Bytes of document.</param>
		/// <returns>Document type or null if not supported.</returns>
		public IMimeType Find(Byte[] bytes)
		{
			// Any parse failure, including non-XML binary input, is swallowed and reported as null
			// so the other recognitions can still be tried.
			try
			{
				XmlTextReader reader = new XmlTextReader(new MemoryStream(bytes));
				// Clearing the resolver stops external DTDs and entities from being fetched while
				// sniffing untrusted bytes.
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				while (reader.Read())
				{
					// Only the first element is examined; the method returns before Close, leaving
					// the reader to be collected.
					if (reader.NodeType == XmlNodeType.Element)
						return OnRootElement(bytes, reader);
				}
				reader.Close();
			} catch {}
			return null;
		}
		/// <summary>
		/// List of supported mime types.
		/// </summary>
		public IMimeType[] MimeTypes
		{
			get
			{
				// The two built-in types come first, followed by whatever XML sub-extensions
				// declare.
				System.Collections.ArrayList list = new System.Collections.ArrayList(
					new IMimeType[] { BELRAVELMimeType, DrabeTixResultMimeType }
					);
				foreach (IMimeXmlRecognition recognition in GetExtensions())
				{
					IMimeType[] types = recognition.MimeTypes;
					if (types != null)
						list.AddRange(types);
				}
				return list.ToArray(typeof(IMimeType)) as IMimeType[];
			}
		}
		/// <summary>
		/// <see cref="IMimeType" /> for BELRAVEL documents.
		/// </summary>
		public static IMimeType BELRAVELMimeType
		{
			get
			{
				return MimeType.BELRAVEL;
			}
		}
		/// <summary>
		/// <see cref="IMimeType" /> for DrabeTix results.
		/// </summary>
		public static IMimeType DrabeTixResultMimeType
		{
			get
			{
				return new MimeType("application/drabetix.extraction.result",
					ResourceString.Load("BELRAVEL.Data.Provider.Mime.MimeRecognition", "Mime.Description.DrabeTix")
					+ " (*.res;*.xml)|*.res;*.xml",
					new String[] { ".xml", ".res" }
				);
			}
		}
		/// <summary>
		/// Processing of recongition of first (document) element.
		/// </summary>
		/// <param name="bytes">Bytes of document.</param>
		/// <param name="root">XmlTextReader pointing to root element.</param>
		/// <returns><see cref="IMimeType" /> of xml document.</returns>
		private IMimeType OnRootElement(Byte[] bytes, XmlTextReader root)
		{
			// Sub-extensions are asked before the built-in root names, so a plugin can claim a
			// "document" or "drabetix" root.
			foreach (IMimeXmlRecognition recognition in GetExtensions())
			{
				IMimeType type = recognition.GetMimeType(bytes, root);
				if (type != null)
					return type;
			}
			// The element name comparison is case-sensitive and namespace prefixes are part of
			// Name.
			switch (root.Name)
			{
				case "document":
					return BELRAVELMimeType;
				case "drabetix":
					return DrabeTixResultMimeType;
				default:
					break;
			}
			return null;
		}
		/// <summary>
		/// Gets sub-extensions for xml-recognitions.
		/// </summary>
		/// <returns>An array of new instances of sub-extensions.</returns>
		private IMimeXmlRecognition[] GetExtensions()
		{
			System.Collections.ArrayList extensions = new System.Collections.ArrayList();
			// Sub-extensions are registered against this class's full type name, not against
			// MimeDatabase.
			foreach (IExtension extension in Platform.Instance.PluginRegistry.GetExtensionsFor(GetType().FullName, typeof(IMimeXmlRecognition).Name))
			{
				IMimeXmlRecognition recognition = extension.Manifest.CreateExecutableExtension() as IMimeXmlRecognition;
				if (recognition != null)
					extensions.Add(recognition);
			}
			return extensions.ToArray(typeof(IMimeXmlRecognition)) as IMimeXmlRecognition[];
		}
	}
}
