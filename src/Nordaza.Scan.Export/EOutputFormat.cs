/*
 * Enumerates output formats with implicit values from 0; OutputFormatMax is 5, so PdfAImage,
 * PdfAText and Unknown take 6 to 8.
 */
namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for EOutputFormat.
	/// </summary>
	public enum EOutputFormat 
	{
		OutputFormatTiffAndJpeg = 0,
		OutputFormatTiffOnly,
		OutputFormatJpeg2000,
		OutputFormatPdfImage,
		OutputFormatPdfText,
		OutputFormatMax,
		OutputFormatPdfAImage,
		OutputFormatPdfAText,
		OutputFormatUnknown
	}
}
