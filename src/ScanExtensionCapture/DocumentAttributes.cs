using System;
using System.Collections.Generic;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Extension.Capture
{
	/// <summary>
	/// Encapsulates the attributes of a document.
	/// </summary>
	internal class DocumentAttributes
	{
#region Public Members

		public List<OccEndorser> Endorsers = new List<OccEndorser>();

		public List<OccBarcode> Barcodes = new List<OccBarcode>();

		public List<OccBarcode> Barcodes2D = new List<OccBarcode>();

		public List<OccPatchcode> Patchcodes = new List<OccPatchcode>();

		public OccDocumentIndex DocumentIndex;

		public string HostName;

		public string UserName;

		public string ScanTime;

#endregion

#region Public Methods

		public DocumentAttributes()
		{
			this.HostName = Environment.MachineName;
			this.UserName = Environment.UserName;
			// Stored as UTC in the sortable "u" format, e.g. "2024-01-31 14:05:09Z", so the value
			// does not depend on the scanning machine's time zone.
			this.ScanTime = DateTime.Now.ToUniversalTime().ToString("u");
		}

		/// <summary>
		/// Replaces any earlier index. The error flag is the inverse of IsValid, and the zone is
		/// only filled when the recognized area is non-empty.
		/// </summary>
		public void SetDocumentIndex(IDocumentIndex documentIndex)
		{
			this.DocumentIndex = new OccDocumentIndex();
			this.DocumentIndex.m_Index = documentIndex.Index;
			this.DocumentIndex.m_Error = !documentIndex.IsValid;

			// Store recognized area.
			System.Drawing.Rectangle recognizedArea = documentIndex.RecognizedArea;
			// A zero width or height gives a zero product, so an empty rectangle leaves the zone
			// fields unset.
			if (recognizedArea.Width * recognizedArea.Height > 0)
			{
				this.DocumentIndex.m_PageIndex = 0; // the index attribute always belongs to the first page.
				this.DocumentIndex.m_Left = recognizedArea.X;
				this.DocumentIndex.m_Top = recognizedArea.Y;
				// Right and bottom are stored as edges rather than sizes, e.g. X=10 and Width=200
				// give Right=210.
				this.DocumentIndex.m_Right = this.DocumentIndex.m_Left + recognizedArea.Width;
				this.DocumentIndex.m_Bottom = this.DocumentIndex.m_Top + recognizedArea.Height;
			}
		}

		/// <summary>
		/// Pages without a binary "ATTRIBUTES" entry contribute nothing. Each page appends to the
		/// shared lists, so pageIndex is what tells entries apart later.
		/// </summary>
		public void AddPageAttributes(IPage page, int pageIndex)
		{
			// Get the "PAGE" attributes. Some page-related attributes are stored here.
			IAttrBinary attribute = page["ATTRIBUTES"] as IAttrBinary;
			if (attribute == null)
				return;

			// These attributes for this page are wanted.
			Dictionary<string, string> attrDump = AttributesWrapper.DumpAttributes(attribute.Data);

			// Helper Object to dump the attributes.
			AttrDumpHelper helper = new AttrDumpHelper(attrDump);

			// Try to retrieve an endorser from document page attributes.
			this.AddEndorser(pageIndex, AttributesWrapper.GetAttribute(attribute.Data, "Endorser") as string);

			// Retrieve all barcodes of the page.
			this.AddBarcodes(pageIndex, helper);

			// Retrieve all 2D barcodes of the page.
			this.AddBarcodes2D(pageIndex, helper);

			// Try to retrieve a patchcode from document page attributes.
			this.AddPatchcode(pageIndex, AttributesWrapper.GetAttribute(attribute.Data, "Patchcode") as string);
		}

		/// <summary>
		/// A null text means the page has no endorser and is ignored. An empty string is still
		/// added.
		/// </summary>
		public void AddEndorser(int pageIndex, string text)
		{
			if (text != null)
			{
				OccEndorser endorser = new OccEndorser();
				endorser.m_PageIndex = pageIndex;
				endorser.m_Text = text;

				Endorsers.Add(endorser);
			}
		}
#endregion

#region Private Methods

		/// <summary>
		/// Barcode keys are numbered from 1 with no gaps, e.g. "PA_BARCODE__NAME (1)". The first
		/// missing NAME ends the scan, so any later numbers after a gap are never read.
		/// </summary>
		private void AddBarcodes(int pageIndex, AttrDumpHelper helper)
		{
			for (int barcodeCounter = 1; true; ++barcodeCounter)
			{
				helper.m_Suffix = String.Format(" ({0})", barcodeCounter);
				// The prefix and suffix stay set on the shared helper after the loop, so
				// AddBarcodes2D must set both again before reading.
				helper.m_Prefix = "PA_BARCODE__";

				string name = helper.GetString("NAME");
				if (name == null)
					break;

				this.Barcodes.Add(helper.CreateBarcode(name, pageIndex));
			}
		}

		private void AddBarcodes2D(int pageIndex, AttrDumpHelper helper)
		{
			for (int barcodeCounter = 1; true; ++barcodeCounter)
			{
				helper.m_Suffix = String.Format(" ({0})", barcodeCounter);
				// "PA_BARCODE__" is not a prefix of "PA_BARCODE_2D__", so 1D and 2D keys never
				// collide.
				helper.m_Prefix = "PA_BARCODE_2D__";

				string name = helper.GetString("NAME");
				if (name == null)
					break;

				this.Barcodes2D.Add(helper.CreateBarcode2D(name, pageIndex));
			}
		}

		/// <summary>
		/// A null name means the page has no patch code.
		/// </summary>
		public void AddPatchcode(int pageIndex, string name)
		{
			if (name != null)
			{
				OccPatchcode patchcode = new OccPatchcode();
				patchcode.m_PageIndex = pageIndex;
				patchcode.m_Name = name;

				Patchcodes.Add(patchcode);
			}
		}

#endregion
	}
}
