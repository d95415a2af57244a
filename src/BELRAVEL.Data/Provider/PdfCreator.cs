using System;
using System.IO;
using BELRAVEL.Runtime;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Represents an explicit PDF document after conversion of image content of BELRAVEL documents.
	/// </summary>
	/// <seealso cref="IPdfCreator"/>
	public sealed class PdfCreator : IPdfCreator, IDisposable
	{
		#region Constructors

		/// <summary>
		/// Constructor of instance to store information about the Pdf.
		/// </summary>
		/// <param name="originalFileName">The file name of the <see cref="IDocument"/> the PDF was generated from.</param>
		public PdfCreator(string originalFileName)
		{
			this.originalFileName = originalFileName;
		}

		#endregion
		
		#region Properties
		
		public string OriginalFileName
		{
			get
			{
				return originalFileName;
			}
		}
		
		public void Save(string fileName)
		{
			// Nothing is checked before writing; if Term has not produced data, Pdf is null.
			File.WriteAllBytes(fileName, Pdf);
		}
		
		public byte[] Pdf { get; private set; } = null;
		
		public bool HasData
		{
			get
			{
				// An empty array counts as having no data.
				return Pdf != null && Pdf.Length > 0;
			}
		}		
		#endregion
		
		#region Methods
		
		public void Term()
		{
			// Term runs only once successfully; once Pdf is set, later calls such as Dispose do
			// nothing.
			if (Pdf != null)
				return;
				
			IResultPdfConverter pdfConverter = this.Converter;
			
			// Without a registered IResultPdfConverter, Pdf stays null and HasData stays false.
			if (pdfConverter != null)
				Pdf = pdfConverter.Term(this);
		}

		public void Dispose()
		{
			Term();
		}

		#endregion

		#region Helpers

		IResultPdfConverter Converter 
		{
			get
			{
				// The converter is looked up anew on each access; only one extension is taken for
				// this point.
				IExtension extension = Platform.Instance.PluginRegistry.GetExtensionFor(typeof(Provider).FullName, typeof(IResultPdfConverter).Name);
				
				if (extension == null)
					return null;
				
				return extension.Manifest.CreateExecutableExtension() as IResultPdfConverter;
			}
		}
		
		#endregion
		
		#region Member variables
		
		private readonly string originalFileName;
		
		#endregion
	}
}
