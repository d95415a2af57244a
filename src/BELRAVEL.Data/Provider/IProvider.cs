using System;
using System.Runtime.InteropServices;
using BELRAVEL.Data.Mime;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IConvert
	/// </summary>
	[ComVisible(true), Guid("8CF65396-455D-41B9-9A57-51CF21B4C328")]
	public interface IProvider : IDisposable
	{
		/// <summary>
		/// Take the list of filenames list as input and fills the document with the information from the files.
		/// </summary>
		/// <param name="Files">A list of filenames.</param>
		/// <param name="Document">Document as input and output.</param>
		void Prepare(IFileList Files,ref IDocument Document);

		/// <summary>
		/// Convert a file into the xml document supplied.
		/// The document is extended with the new data.
		/// </summary>
		/// <param name="File">The name of the file to convert.</param>
		/// <param name="Document">Document as input and output.</param>
		void PrepareFile(string File,ref IDocument Document);

		/// <summary>
		/// Dispose current engine.
		/// </summary>
		void DisposeEngine();

		/// <summary>
		/// List of supported mimetypes.
		/// </summary>
		IMimeType[] MimeTypes
		{
			// Returns null for an unsupported content type rather than throwing.
			get;
		}

		/// <summary>
		/// Gets a mimetype from a mimetype string.
		/// </summary>
		/// <param name="contentType">The mimetype to look for</param>
		/// <returns>Returns a IMimeType object if the mimetype is supported otherwise null.</returns>
		IMimeType GetMimeType(string contentType);

		/// <summary>
		/// Service Providers.
		/// </summary>
		IServices Services
		{
			// This is a key/value registry; Get returns null for unknown keys.
			get;
		}
	}
}
