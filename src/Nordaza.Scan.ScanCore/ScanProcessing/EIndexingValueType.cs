using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Type of a IndexingField. A IndexingField should always describe the type used to store the value.
	/// </summary>
	[ComVisible(true)]
	[Guid("5AF5138E-91CE-4FCA-9B79-472D1ADF7526")]
	public enum EIndexingValueType
	{
		/// <summary>
		/// field type is a text/string.
		/// </summary>
		EIVTString,

		/// <summary>
		/// field type is an integer number (4byte)
		/// </summary>
		EIVTInt,

		/// <summary>
		/// field type is a boolean value
		/// </summary>
		EIVTBool,

		/// <summary>
		/// field type is a decimal number
		/// </summary>
		EIVTDecimal,

		/// <summary>
		/// field type is a time
		/// </summary>
		EIVTTime,

		/// <summary>
		/// field type is a date
		/// </summary>
		EIVTDate,

		/// <summary>
		/// field type is a date&amp;time
		/// </summary>
		EIVTDateTime,

		/// <summary>
		/// field type is a user(not tested)
		/// </summary>
		EIVTUser,

		/// <summary>
		/// field type is a classification(not tested)
		/// </summary>
		EIVTClassification,

		/// <summary>
		/// field type is a connection to a stringTable(not tested)
		/// </summary>
		EIVTStringTableKeyLookup,

		// The types and value sources of the indexing fields that the capture export (225) uses.
		Long = EIVTStringTableKeyLookup + 1,
		IVT_CallBack,
		IVT_RFID,
		IVT_Statistics,
		IVT_ScanTime,
		IVT_ScanDate,
		IVT_ImageOperation,
		IVT_Barcode1D,
		IVT_Barcode2D,
		IVT_OCR,
		IVT_RegionOCR
	}
}
