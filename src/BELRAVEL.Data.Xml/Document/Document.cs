using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace BELRAVEL.Data.Xml.Document
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// Represents an Xml Document.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BELRAVEL.Data.Xml.Document")]
	[Guid("7A18D3E7-A5F2-4e02-8C6E-4121FB65165F")]
	[ComVisible(true)]
	public class Document : XmlDocument, IDocument, ISourceDocuments
	{ 
		/// <summary>
		/// The element name for this type og xml document..
		/// </summary>
		public static readonly string XmlElementName = "document";

		/// <summary>
		/// The supported major xml document version number.
		/// </summary>
		public const int VersionMajor = 22;

		/// <summary>
		/// The supported minor xml document version number.
		/// </summary>
		public const int VersionMinor = 4;

		/// <summary>
		/// The supported relase xml document version number.
		/// </summary>
		public const int VersionRelease = 0;

		/// <summary>
		/// The element name for the DocumentInfo element.
		/// </summary>
		public static readonly string XmlElementInfoName = "info";

		/// <summary>
		/// Create a new empty document.
		/// </summary>
		public Document()
		{
			// Creating the root first also stamps the version attribute.
			EnsureDocumentElement();
			sourceDocuments = new List<ISourceDocument>();
		}

		/// <summary>
		/// Creates an instance of the <see cref="BELRAVEL.Data.Xml.Document.Document"/> class 
		///	and load it from a file.
		/// </summary>
		/// <param name ="filename">A file name with a valid <see cref="BELRAVEL.Data.Xml.Document.Document"/> content.</param>
		public Document(string filename)
		{ 
			// Load calls Update, which assigns sourceDocuments.
			Load(filename);
		}

		/// <summary>
		/// Gets a string representing the marked up contents of the current node object and its child nodes.
		/// </summary>
		public string Xml
		{
			get 
			{ 
				return OuterXml;
			}

			set 
			{
				// LoadXml also rebuilds the list of source documents.
				LoadXml(value);
			}
		}

		/// <summary>
		/// Gets the wrapping XmlElement.
		/// </summary>
		public IXmlElement XmlElement
		{
			get 
			{
				EnsureDocumentElement();
				// The root is ensured first so the wrapper never receives null.
				return new BELRAVEL.Data.Xml.XmlElement(DocumentElement);
			}
		}

		/// <summary>
		/// Gets access to the pages element.
		/// </summary>
		public IPages Pages
		{
			get 
			{
				EnsureDocumentElement();
				// The pages element is created on first access, so reading Pages can modify the
				// document.
				System.Xml.XmlElement element = (System.Xml.XmlElement) DocumentElement.SelectSingleNode("./" + BELRAVEL.Data.Xml.Document.Pages.XmlElementName);
				if(element == null) {
					element = CreateElement(BELRAVEL.Data.Xml.Document.Pages.XmlElementName);
					DocumentElement.AppendChild(element);
				}
				return new Pages(element, this);
			}
		}

		/// <summary>
		/// Gets access to the ducument version.
		/// </summary>
		public IXmlVersion Version
		{
			get
			{
				// Reading Version writes the attribute when it is absent, using the document
				// constants and this fixed build number.
				return XmlVersion.FromXmlElement(this.DocumentElement, VersionMajor, VersionMinor, VersionRelease, 1289);
			}
		}

		/// <summary>
		/// Loads the <see cref="BELRAVEL.Data.Xml.Document.Document"/> from a file.
		/// </summary>
		/// <param name="filename">A file name with a valid <see cref="BELRAVEL.Data.Xml.Document.Document"/> content.</param>
		public override void Load(string filename)
		{
			base.Load(filename);
			// An empty file is rejected.
			if (this.DocumentElement == null)
				throw new ArgumentException(ResourceString.Load(this, "Document.Errors.EmptyFile"), "filename");
			// LocalName is compared, so a namespace prefix on the root is accepted.
			if (this.DocumentElement.LocalName != XmlElementName)
				throw new ArgumentException(ResourceString.Load(this, "Document.Errors.Content"), "filename");

			// Load the description in all source documents.
			((ISourceDocuments)this).Update();
		}

		/// <summary>
		/// Load an Xml document from a string.
		/// </summary>
		/// <param name="xml">The <see langword="string"/> with Xml markup to load.</param>
		public override void LoadXml(string xml)
		{
			// Unlike Load, this does not check the root element name.
			base.LoadXml(xml);

			// Load the description in all source documents.
			((ISourceDocuments)this).Update();
		}

		/// <summary>
		/// Saves the <see cref="Document"/> to the filename with UTF-8 encoding and will preserve formatting.
		/// </summary>
		/// <param name="filename">A file name where the <see cref="Document"/> saves its conents.</param>
		public override void Save(string filename)
		{
			EnsureDocumentElement();
			// UTF8Encoding(true) makes the file start with a byte order mark.
			XmlTextWriter writer = new XmlTextWriter(filename, new System.Text.UTF8Encoding(true));
			writer.Formatting = Formatting.Indented;
			try {
				base.Save(writer);
			}
			finally {
				// Closing in finally releases the file even when saving throws.
				writer.Close();
			}
		}

		/// <summary>
		/// Unload all sources, rebuild it and load them all again.
		/// </summary>
		void ISourceDocuments.Update()
		{ 
			// A fresh list discards the previous grouping, even when the method returns early.
			sourceDocuments = new List<ISourceDocument>();

			if(Pages.Count < 1) {
				return;
			}

			ArrayList sourceDocumentHash = new ArrayList();

			string currentFileName = Pages.First.FileName;
			// Pages are grouped by file name in order of first appearance, and non-adjacent pages
			// with the same file name share a group. For example, files A, B, A give A pages 1 and
			// 3, and B page 2.
			foreach(IPage page in Pages) {
				if(!page.FileName.Equals(currentFileName)) {
					currentFileName = page.FileName;
				}

				GetOrCreateSourceHashEntry(currentFileName, sourceDocumentHash).Pages.Add(page);
			}

			foreach(SourceHashEntry h in sourceDocumentHash) {
				if(h.Pages.Any()) {
					sourceDocuments.Add(new SourceDocument(h.Pages));
				}	
			}
		}
		
		/// <summary>
		/// Gets a <see cref="ISourceDocument"/> by the <see cref="IPage"/>.
		/// </summary>
		ISourceDocument ISourceDocuments.GetSourceDocument(IPage page)
		{
			if(page != null) {
				foreach(ISourceDocument source in (ISourceDocuments)this) { 
					foreach(IPage p in  source) { 
						// Pages are matched by id, not by reference.
						if(p.Id == page.Id) {
							return source;
						}
					}
				}
			}
			
			return null;
		}

		class SourceHashEntry
		{ 
			public string Name;
			public List<IPage> Pages = new List<IPage>() ;
		}

		SourceHashEntry GetOrCreateSourceHashEntry(string name, ArrayList hash)
		{
			// Linear search using string equality on the file name.
			foreach(SourceHashEntry e in hash) { 
				if(e.Name == name) {
					return e;
				}
			}
			SourceHashEntry entry = new SourceHashEntry();
			entry.Name = name;
			hash.Add(entry);
			return entry;
		}

		void EnsureDocumentElement()
		{
			if(DocumentElement == null) {
				AppendChild(CreateElement(Document.XmlElementName));

				// Setting the new version.
				IXmlVersion version = this.Version;
			}
		}

		/// <summary>
		/// Gets an <see cref="BELRAVEL.Data.Xml.Document.ISourceDocument"/> instance at a given index.
		/// </summary>
		ISourceDocument ISourceDocuments.this[int index]
		{
			get { return sourceDocuments[index]; }
		}

		/// <summary>
		/// Gets the <see cref="BELRAVEL.Data.Xml.Document.ISourceDocument"/> that contains a <see cref="BELRAVEL.Data.Xml.Document.IPage"/> instance.
		/// </summary>
		ISourceDocument ISourceDocuments.this[IPage page]
		{
			get { return ((ISourceDocuments)this).GetSourceDocument(page); }
		}

		/// <summary>
		/// Gets the number of <see cref="BELRAVEL.Data.Xml.Document.ISourceDocument"/> instances.
		/// </summary>
		int ISourceDocuments.Count
		{
			get { return sourceDocuments.Count; }
		}

		/// <summary>
		/// Gets an <see cref="IEnumerator"/> for the <see cref="IEnumerable"/> instance.
		/// </summary>
		IEnumerator ISourceDocuments.GetEnumerator()
		{
			return sourceDocuments.GetEnumerator();
		}

		/// <summary>
		/// Gets the first <see cref="ISourceDocument"/>.
		/// </summary>
		public ISourceDocument First
		{
			get { ISourceDocuments self = (ISourceDocuments)this;
				return self.Count > 0 ? self[0] : null; }
		}

		/// <summary>
		/// Gets the next <see cref="ISourceDocument"/>.
		/// </summary>
		public ISourceDocument Next(ISourceDocument sourceDocument)
		{
			ISourceDocuments self = (ISourceDocuments)this;
			int index = self.IndexOf(sourceDocument);
			// Returns null for the last item; for example, index 2 of 3 gives null. An unknown
			// document also gives null.
			return (index >= 0 && ++index < self.Count) ? self[index] : null;
		}

		/// <summary>
		/// Gets the previous <see cref="ISourceDocument"/>.
		/// </summary>
		public ISourceDocument Prev(ISourceDocument sourceDocument)
		{
			ISourceDocuments self = (ISourceDocuments)this;
			int index = self.IndexOf(sourceDocument);
			// Returns null for the first item or for an unknown document.
			return (index >= 0 && --index >= 0) ? self[index] : null;
		}

		/// <summary>
		/// Gets the last <see cref="ISourceDocument"/>.
		/// </summary>
		public ISourceDocument Last
		{
			get { ISourceDocuments self = (ISourceDocuments)this;
				return self.Count > 0 ? self[self.Count - 1] : null; }
		}

		/// <summary>
		/// Determines is the <see cref="ISourceDocument"/> exists in the <see cref="ISourceDocuments"/> instance.
		/// </summary>
		/// <param name="sourceDocument">An <see cref="ISourceDocument"/> instance.</param>
		/// <returns><see langword="true"/> if the <see cref="ISourceDocument"/> belongs to the <see cref="ISourceDocuments"/> instance; else <see langword="false"/>.</returns>
		bool ISourceDocuments.Contains(ISourceDocument sourceDocument)
		{
			return sourceDocuments.Contains(sourceDocument);
		}

		/// <summary>
		/// Gets an index to a<see cref="ISourceDocument"/> instance.
		/// </summary>
		/// <param name="sourceDocument">An <see cref="ISourceDocument"/> instance.</param>
		/// <returns>An index if the <see cref="ISourceDocument"/> is part of the <see cref="ISourceDocuments"/> instance, else a negative value.</returns>
		int ISourceDocuments.IndexOf(ISourceDocument sourceDocument)
		{
			return sourceDocuments.IndexOf(sourceDocument);
		}
		List<ISourceDocument> sourceDocuments;
	}
}
