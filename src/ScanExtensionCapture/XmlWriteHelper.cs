/*
 * Writes document fields into an OccBatch, dropping empty values and, for zoned fields, passing
 * the owning page image's resolution. Each list method writes its first item as the main element
 * and nests any later items in an "alternatives" element inside it. It tracks position in
 * m_ItemIndex, which StartList resets and EndList uses to close whatever is still open.
 */
using Nordaza.Scan.DocumentModel;
using System;
using System.Collections.Generic;

namespace Nordaza.Scan.Extension.Capture
{
	internal class XmlWriteHelper
	{
#region Private Members

		private OccBatch m_OccBatch;

		private int m_ItemIndex;

#endregion

#region Public Methods

		public XmlWriteHelper(OccBatch occBatch)
		{
			m_OccBatch = occBatch;
		}

		public void WriteField(String name, String value)
		{
			if (!String.IsNullOrEmpty(value))
				this.m_OccBatch.WriteField(name, value);
		}

		public void WriteField(String name, String value, String dataType, String kind)
		{
			if (!String.IsNullOrEmpty(value))
				this.m_OccBatch.WriteField(name, value, dataType, kind);
		}

		/// <summary>
		/// Fields without a zone get a resolution of 0 by 0; zoned ones look up their page, so
		/// m_PageIndex must be within document.Pages.
		/// </summary>
		public void WriteField(IDocument document, OccObject field)
		{
			if (field.HasZone)
			{
				IPage page = document.Pages[field.m_PageIndex];
				IAttrImage image = page.Image;
				this.m_OccBatch.WriteField(field, image.ResolutionX, image.ResolutionY, false);
			}
			else 
			{
				this.m_OccBatch.WriteField(field, 0, 0, false);
			}
		}

		public void WriteEndorsers(IDocument document, List<OccEndorser> endorsers)
		{
			this.StartList();
			foreach (OccEndorser endorser in endorsers)
			{
				this.StartElement(endorser);
				this.m_OccBatch.WriteField(null, endorser.m_Text, null, endorser.m_PageIndex, false);
				this.EndElement();
				this.m_ItemIndex++;
			}
			this.EndList();
		}

		public void WriteBarcodes(IDocument document, List<OccBarcode> barcodes)
		{
			this.StartList();
			foreach (OccBarcode barcode in barcodes)
			{
				this.StartElement(barcode);
				IPage page = document.Pages[barcode.m_PageIndex];
				IAttrImage image = page.Image;
				this.m_OccBatch.WriteField(barcode, image.ResolutionX, image.ResolutionY, true);
				this.EndElement();
				this.m_ItemIndex++;
			}
			this.EndList();
		}

		public void WritePatchcodes(IDocument document, List<OccPatchcode> patchcodes)
		{
			this.StartList();
			foreach (OccPatchcode patchcode in patchcodes)
			{
				this.StartElement(patchcode);
				this.m_OccBatch.WriteField(null, patchcode.m_Name, null, patchcode.m_PageIndex, false);
				this.EndElement();
				this.m_ItemIndex++;
			}
			this.EndList();
		}

#endregion

#region Private Methods
		
		/// <summary>
		/// The first item's element stays open because EndElement skips index 0, so the second item
		/// opens "alternatives" inside it; e.g. three barcodes give first, alternatives{second,
		/// third}.
		/// </summary>
		private void StartElement(OccObject item)
		{
			if (this.m_ItemIndex == 1)
				this.m_OccBatch.WriteStartElement("alternatives");
			this.m_OccBatch.WriteStartElement(item.XmlName);
			this.m_OccBatch.WriteAttributeString("baseType", "fieldType");
		}

		private void EndElement()
		{
			if (this.m_ItemIndex > 0)
				this.m_OccBatch.WriteEndElement();
		}

		private void StartList()
		{
			this.m_ItemIndex = 0;
		}

		/// <summary>
		/// Closes "alternatives" only if a second item opened it, then closes the first item's
		/// element; an empty list writes nothing.
		/// </summary>
		private void EndList()
		{
			if (this.m_ItemIndex > 1)
				this.m_OccBatch.WriteEndElement();
			if (this.m_ItemIndex > 0)
				this.m_OccBatch.WriteEndElement();
		}

#endregion
	}
}
