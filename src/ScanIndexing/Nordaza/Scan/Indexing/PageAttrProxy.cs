using System.Diagnostics;
using System.Runtime.InteropServices;
using Nordaza.Scan.ScanCore.ProcessingExtension;
using Nordaza.Scan.Common;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.DocumentModel.CommronClass;

// dummy proxy for gfd testing
namespace Nordaza.Scan.Indexing
{
	/// <summary>
	/// This class encapsulates access to page attributes for GFD and
	/// barcode reconigtion
	/// </summary>
	[
        ComVisible(true)
	    ,Nordaza.Scan.App.Attributes.ExposeMembers(Nordaza.Scan.App.Attributes.ExposeMembersTarget.AssemblyThatContainsType)
	]
	public class PageAttrProxy
	{
		/// <summary>
		/// Every member forwards to this field. Only GetPatchcode and GetPatchcodeCount first log
		/// and show a message box, so their result is returned only after the box is closed.
		/// </summary>
		private IPageAttributes		m_pageAttrs;		
		
		public PageAttrProxy()
		{
			m_pageAttrs = new PageAttributes();
		}

		/// <summary>
		/// Returns the patchcode barcode
		/// </summary>
		/// <returns></returns>
		public string GetPatchcode()
		{	
            // The message box is modal and blocks the calling script until dismissed.
            System.Diagnostics.Trace.WriteLine("prompting msg for dummy proxy", "3.LOGSEV");
		    System.Windows.Forms.MessageBox.Show("GetPatchcode()", "GFD Dummy Proxy");
		    return m_pageAttrs.GetPatchcode();
		}

		/// <summary>
		/// Returns the patchcode count
		/// </summary>
		/// <returns></returns>
		public int GetPatchcodeCount()
		{
            System.Diagnostics.Trace.WriteLine("prompting msg for dummy proxy", "3.LOGSEV");
		    System.Windows.Forms.MessageBox.Show("GetPatchcodeCount()", "GFD Dummy Proxy");
		    return m_pageAttrs.GetPatchcodeCount();
		}

		/// <summary>
		/// returns a barcode for a given index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public string GetBarcode(int index)
		{
			// The index is passed on without a range check here. Its valid range and the result
			// for an out-of-range value are those of IPageAttributes.
			return m_pageAttrs.GetBarcode(index);
		}
		
		/// <summary>
		/// Return TRUE if the checksum of a barcode was Ok
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool GetBarcodeChecksumOk(int index)
		{
			// Uses the same index as GetBarcode and is not checked here either.
			return m_pageAttrs.GetBarcodeChecksumOk(index);
		}

		/// <summary>
		/// Gets the string of a 2d barcode specified by index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public string Get2DBarcode(int index)
		{	
			// Indexes 2D barcodes, a separate sequence from the one GetBarcode uses.
			return m_pageAttrs.Get2DBarcode(index);
		}

		/// <summary>
		/// Returns whether the checksum of a 2d barcode was ok
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool Get2DBarcodeChecksumOk(int index)
		{
			return m_pageAttrs.Get2DBarcodeChecksumOk(index);
		}
		
		/// <summary>
		/// Returns a defined attribute for a page
		/// </summary>
		/// <param name="attrName"></param>
		/// <returns></returns>
		public object GetAttribute(string attrName)
		{
			// The name is passed unchanged, with no null or empty check. The result is returned as
			// object, uncast, so the script handles its runtime type.
			return m_pageAttrs.GetAttribute(attrName);
		}
		
		/// <summary>
		/// Sets a defined attribute for a page
		/// </summary>
		/// <param name="attrName"></param>
		/// <param name="value"></param>
		public void SetAttribute(string attrName, object value)
		{
			// The value is stored as object with no conversion here.
			m_pageAttrs.SetAttribute(attrName, value);
		}

		/// <summary>
		/// Get OCR text
		/// </summary>
		/// <returns>OCR text object</returns>
		public string GetOcrText()
		{
			return m_pageAttrs.GetOcrText();
		}

		/// <summary>
		/// Set OCR text
		/// </summary>
		/// <param name="text">OCR text object</param>
		public void SetOcrText(string text)
		{
			// The text is forwarded unchanged, null included, with no trimming.
			m_pageAttrs.SetOcrText(text);
		}
		
		/// <summary>
		/// Get software imprinter text
		/// </summary>
		/// <returns></returns>
		public string GetSoftwareImprinterText()
		{	
			return m_pageAttrs.GetSoftwareImprinterText();		
		}

		/// <summary>
		/// Set software imprinter entry
		/// </summary>
		/// <param name="text"></param>
		public void SetSoftwareImprinterText(string text)
		{
			m_pageAttrs.SetSoftwareImprinterText(text);
		}
		
		/// <summary>
		/// Query whether a book mark is set for the page
		/// </summary>
		/// <returns>true if a bookmark is set</returns>
		public bool GetMarkerBookMark()
		{
			return m_pageAttrs.GetMarkerBookMark();
		}

		/// <summary>
		/// Set or reset the bookmark flag for the page
		/// </summary>
		/// <param name="val">true to set; false to reset</param>
		public void SetMarkerBookMark(bool val)
		{
			m_pageAttrs.SetMarkerBookMark(val);
		}

		/// <summary>
		/// Query whether a quality bit is set for the page
		/// </summary>
		/// <returns>true, if the quality bit is set</returns>
		public bool GetMarkerQuality()
		{
			return m_pageAttrs.GetMarkerQuality();
		}

		/// <summary>
		/// Set or reset the quality bit for the page
		/// </summary>
		/// <param name="val">true to set; false to reset</param>
		public void SetMarkerQuality(bool val)
		{
			m_pageAttrs.SetMarkerQuality(val);
		}

		/// <summary>
		/// Query whether a delete flag is set
		/// </summary>
		/// <returns>true, if the forced deletion bit is set</returns>
		public bool GetMarkerDelete()
		{
			return m_pageAttrs.GetMarkerDelete();
		}

		/// <summary>
		/// Set or reset the deletion bit
		/// </summary>
		/// <param name="val">true to set; false to reset</param>
		public void SetMarkerDelete(bool val)
		{
			m_pageAttrs.SetMarkerDelete(val);
		}

		/// <summary>
		/// Get the ID of the page
		/// </summary>
		/// <returns>the ID of the page</returns>
		public int GetScanPageId()
		{
			return m_pageAttrs.GetScanPageId();
		}

		/// <summary>
		/// Get the recto/verso information for the page
		/// </summary>
		/// <returns>recto==0, verso==1</returns>
		public int GetPageSide()
		{
			return m_pageAttrs.GetPageSide();
		}

		/// <summary>
		/// Get the physical file name of the image
		/// </summary>
		/// <returns>file name as string object</returns>
		public string GetFilename()
		{
			return m_pageAttrs.GetFilename();
		}

		/// <summary>
		/// Returns the tiff image of the areaset specified
		/// </summary>
		/// <param name="areaset"></param>
		/// <returns></returns>
		public System.IO.MemoryStream GetAreaSetImage(string areaset)
		{
			// The areaset name is passed on unchecked, and the stream comes straight from
			// IPageAttributes.
			return m_pageAttrs.GetAreaSetImage(areaset);
		}

		/// <summary>
		/// Is the page a blank page?
		/// </summary>
		/// <returns>true if page is blank</returns>
		public bool IsBlankPage()
		{
			return m_pageAttrs.IsBlankPage();
		}

		/// <summary>
		/// Determines the number of the page in the current batch.
		/// </summary>
		/// <returns>the page number</returns>
		public int GetScanPageNumber()
		{
			// Numbered within the current batch, unlike GetScanPageId, which returns the page's
			// ID.
			return m_pageAttrs.GetScanPageNumber();
		}
	}
}
