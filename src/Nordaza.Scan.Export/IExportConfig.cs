using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for ICfg.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true), Guid("652696E0-2273-3964-B73D-9CCAC1D4E8AB")]
	public interface IExportConfig
	{
		/// <summary>
		/// - GET OCR options
		/// </summary>
		string UseOcrOptions {get;set;}
		/// <summary>
		/// - GET OCR language string like "Latin_Auto_Detect"
		/// </summary>
		string OcrLanguage {get;set;}
		/// <summary>
		/// - GET OCR language file extension
		/// </summary>
		string OcrLanguageExtension {get;set;}
		/// <summary>
		/// - GET searchable pdf
		/// </summary>
		string OcrTargetSearchable {get;set;}
		/// <summary>
		/// - GET pdf/A
		/// </summary>
		string OcrTargetPDFA {get;set;}
		/// <summary>
		/// - GET Source Type - TIFF or PDFA/PDF
		/// </summary>
		string OcrSourceType {get;set;}
		/// <summary>
		/// - GET Destination Type - Storage Destination - like TIFF, PDF, XMLPDF
		/// </summary>
		string OcrDestinationType {get;set;}
		/// <summary>
		/// - GET Multipage
		/// </summary>
		bool Multipage {get;set;}
		/// <summary>
		/// Selects the output format family; EOutputFormat lists the values.
		/// </summary>
		EOutputFormat OutputFormat {get;set;}

		/// <summary>
		/// Compression step for colour images; the encoders in this folder handle 0, 25, 50, 75 and
		/// 100.
		/// </summary>
		int CompressionColor {get;set;}

		/// <summary>
		/// TIFF compression used by the TIFF encoders.
		/// </summary>
		XImaging.EncodeTiff.Compression TiffCompressionStyle { get; set; }
	

		DialogResult ConfigureWithParent(IntPtr parent);

		/// <summary>
		/// DisableOcrItems greys out the OCR options in the dialog.
		/// </summary>
		DialogResult ConfigureExportWithParent(IntPtr parent, bool DisableOcrItems);
	
		/// <summary>
		/// - configures the object
		/// </summary>
		/// <returns>the dialog result of the configuration dialog</returns>
		DialogResult Configure();

		DialogResult ConfigureMultipageWithParent(IntPtr parent);
	
		/// <summary>
		/// - configures the object
		/// </summary>
		/// <returns>the dialog result of the configuration dialog</returns>
		DialogResult ConfigureMultipage();

		/// <summary>
		/// - deserialize the configuration
		/// </summary>
		/// <param name="configNode">Configuration node</param>
		void DeserializeConfiguration(Nordaza.Clients.ConfigManager.IConfigNode configNode);

		/// <summary>
		/// - store the configuration
		/// </summary>
		/// <param name="configNode">Configuration node</param>
		void SerializeConfiguration(Nordaza.Clients.ConfigManager.IConfigNode configNode);

		/// <summary>
		/// make an exact clone of the current instance
		/// </summary>
		/// <returns></returns>
		IExportConfig MakeClone();

    }
}
