using System;
using BELRAVEL.Data.Mime;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for creation an document object.
	/// </summary>
	public interface ICreateDocument
	{
		/// <summary>
		/// Create a document from a file.
		/// </summary>
		/// <param name="file">The name of the file to create Document from.</param>
		/// <param name="document">The Document</param>
		/// <param name="convertProgressCallback">The progress events.</param>
		void Create(string file,ref BELRAVEL.Data.Xml.Document.IDocument document,IConvertProgressCallback convertProgressCallback);

		/// <summary>
		/// Create a document from a file.
		/// </summary>
		/// <param name="data">Array of data to create the document from</param>
		/// <param name="document">The Document</param>
		/// <param name="convertProgressCallback">The progress events.</param>
		void Create(byte[] data,ref BELRAVEL.Data.Xml.Document.IDocument document,IConvertProgressCallback convertProgressCallback);

        /// <summary>
        /// Create a document from a file.
        /// </summary>
        /// <param name="data">Array of data to create the document from</param>
        /// <param name="document">The Document</param>
        /// <param name="convertProgressCallback">The progress events.</param>
		/// <param name="sourceFileName">The original source file name of the converted document.</param>
        void Create(byte[] data, ref BELRAVEL.Data.Xml.Document.IDocument document, IConvertProgressCallback convertProgressCallback, string sourceFileName);

        /// <summary>
        /// Create a document from a file.
        /// </summary>
        /// <param name="data">Array of data to create the document from</param>
        /// <param name="document">The Document</param>
        /// <param name="convertProgressCallback">The progress events.</param>
		/// <param name="imageData">The image data associated with the document.</param>
        void Create(byte[] data, ref BELRAVEL.Data.Xml.Document.IDocument document, IConvertProgressCallback convertProgressCallback, byte[] imageData);

		/// <summary>
		/// Get a list of mimetypes
		/// </summary>
		/// <param name="defaults">The default plugins.</param>
		/// <returns>The list of mimetypes.</returns>
		IMimeType[] GetMimeTypes(IDefaultPlugins defaults);
	}
}
