using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for IImageExport.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true), Guid("C0037AF1-F3F7-3057-84C9-656704D0B5F5")]
	public interface IImageExport : System.IDisposable
	{
		/// <summary>
		/// - initializes the export, must be called before any call to Export and Done
		/// </summary>
		void Init();
		
		/// <summary>
		/// - adds an image to the export, does no post processing but stores to the file
		/// </summary>
		/// <param name="image">xImage object</param>
		void Export(XImaging.XImage image);
		
		/// <summary>
		/// - finishes the whole export
		/// </summary>
		/// <return>size of the created file or -1 where no file was created</return>
		long Done();

		/// <summary>
		/// - get the associated  filename generator
		/// </summary>
		IFilenameGenerator FilenameGenerator {get;set;}
		
		/// <summary>
		/// - gets the associated config
		/// </summary>
		IExportConfig Config {get;set;}

		/// <summary>
		/// - GET/SET OverwriteAll flag
		/// </summary>
		bool OverwriteAll {get; set;}

		/// <summary>
		/// - GET/SET IgnoreAll flag
		/// </summary>
		bool IgnoreAll {get;set;}

		/// <summary>
		/// Returns the document type. The values can be used as iXBuilder doctype.
		/// </summary>
		string DocType {get;}

		/// <summary>
		/// Returns the file extension.
		/// </summary>
		string FileExtension {get;}

		/// <summary>
		/// Returns the mime type.
		/// </summary>
		string MimeType {get;}

		/// <summary>
		/// Returns true, if multipage documents is supported.
		/// </summary>
		bool IsMultipageAvailable {get;}
	}
}
