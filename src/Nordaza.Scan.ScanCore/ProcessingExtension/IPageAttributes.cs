/*
 * Defines a COM-visible view of one page that IProcessingExtension.Execute receives. It covers
 * patch codes, 1D and 2D barcodes with checksum flags, barcode types, OCR and imprinter text,
 * named attributes, the bookmark, quality and delete markers, a blank-page flag and scan
 * identifiers.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Nordaza.Scan.ScanCore.ProcessingExtension
{
	[ComVisible(true)]
	[Guid("0E1E33D5-60E3-442c-A7CF-7184C4E5039F")]
	public interface IPageAttributes
	{
		/// <summary>
		/// Patch codes are read without an index, unlike barcodes, although a separate count is
		/// available.
		/// </summary>
		string GetPatchcode();

		int GetPatchcodeCount();

		void AddPatchcode(string pc);

		/// <summary>
		/// Barcodes, 2D barcodes and barcode types are read by index and added one value at a time,
		/// with each barcode paired with its own checksum flag.
		/// </summary>
		string GetBarcode(int index);

		bool GetBarcodeChecksumOk(int index);

		void AddBarcode(string bc, bool checksum);

		string Get2DBarcode(int index);

		bool Get2DBarcodeChecksumOk(int index);

		void Add2DBarcode(string bc, bool checksum);

		/// <summary>
		/// Named attributes are stored as untyped objects, so callers must cast the values they
		/// read back.
		/// </summary>
		object GetAttribute(string attrName);

		void SetAttribute(string attrName, object value);

		string GetOcrText();

		string GetSoftwareImprinterText();

		void SetSoftwareImprinterText(string text);

		void InitSoftwareImprinterText(string text);

		void InitOcrText(string text);

		bool GetMarkerBookMark();

		void SetMarkerBookMark(bool val);

		bool GetMarkerQuality();

		void SetMarkerQuality(bool val);

		bool GetMarkerDelete();

		void SetMarkerDelete(bool val);

		string GetBarcodeType(int index);

		void AddBarcodeType(string bcType);

		int GetRecognizedBarcodeCount();

		int GetScanPageId();

		int GetPageSide();

		string GetFilename();

		/// <summary>
		/// The area-set image is returned as a MemoryStream selected by area-set name, but it is
		/// set from a raw native pointer.
		/// </summary>
		MemoryStream GetAreaSetImage(string areaset);

		void SetAreaSetImage(IntPtr ilptimage);

		/// <summary>
		/// The page attribute container is handed over as a raw native pointer rather than as a
		/// managed object.
		/// </summary>
		void SetPageAttrContainer(IntPtr pageAttrContainer);

		void SetOcrText(string text);

		void SetBlankPage(bool flag);

		bool IsBlankPage();

		int GetScanPageNumber();
	}
}
