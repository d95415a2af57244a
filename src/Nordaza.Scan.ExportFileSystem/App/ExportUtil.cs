using System;
using System.IO;
using System.Text;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.App
{
	public static class ExportUtil
	{

		public const String IndexPlaceholder = "<INDEX>";
		public const String GroupPlaceholder = "<GROUP>";
		public const String BarcodePlaceholder = "<BARCODE>";
		public const String PatchcodePlaceholder = "<PATCHCODE>";
		public const String EndorserPlaceholder = "<ENDORSER>";
		public const String UserPlaceholder = "<USER>";
		public const String ComputerPlaceholder = "<COMPUTER>";
		public const String GuidPlaceholder = "<GUID>";
		public const String ScanBatchPlaceholder = "<BATCH>";
		public const String ScanFolderPlaceholder = "<FOLDER>";

		/// <summary>
		/// Only the first page is written, as the raw bytes of its image. When there are further
		/// pages a warning is logged and those pages are not exported.
		/// </summary>
		public static void ExportPdf(IDocument document, string filename)
		{
			if (document.PageCount > 1)
			{
				// we log here that we could not produce a valid pdf file.
				System.Diagnostics.Trace.WriteLine("Documents that include a pdf file must not have additional pages.", "2.LOGSEV");
			}

			IPage page = document.PageAt(0);
			byte[] data = page.Image.GetRawBytes();

			File.WriteAllBytes(filename, data);
		}

		/// <summary>
		/// Determines if at least one page of our document is an pdf export page type and therefore contains
		/// the raw bytes of the pdf document instead of the image data that represents the pdf as image
		/// </summary>
		/// <param name="document"></param>
		/// <returns></returns>
		public static bool IsPdfExport(IDocument document )
		{
			// An empty document returns false. The loop stops at the first page that holds PDF
			// data.
			if (document.PageCount > 0)
			{
				for (int i = 0; i < document.PageCount; i++)
				{
					IPage page = document.PageAt(i);
					if (PageIsTransparentPdf(page))
					{
						// a document can only contain up to one pdf page but this is how we want to test it...
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Determines if the given page represents a pdf page
		/// </summary>
		/// <param name="page"></param>
		/// <returns></returns>
		private static bool PageIsTransparentPdf(IPage page)
		{
			// Only pages that report color data are checked for PDF content.
			if (page.Image.ColorDataAvailable)
			{
				byte[] pdfBytes = page.Image.GetRawBytes();
				// A valid PDF file always has the contents %PDF-x.x with the X = Major and Y = Minor version 
				String pdfHead = "%PDF";
				// The data must be longer than the four header bytes, so a page holding exactly
				// "%PDF" does not count. The header comparison ignores case.
				if (pdfBytes.Length > pdfHead.Length)
				{
					String head = Encoding.ASCII.GetString(pdfBytes, 0, pdfHead.Length);
					if (String.Compare(pdfHead, head, StringComparison.OrdinalIgnoreCase) == 0)
					{
						// yes, is a pdf
						return true;
					}
				}
			}
			return false;
		}
	}
}
