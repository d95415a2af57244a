/*
 * Writes each document as a PDF through a PixTools image storage of file type PdfA_1bA. Init
 * checks that PageCount is set, creates the storage at the generator's file name, writes the
 * document properties and turns the configured color compression into a JPEG mode tag. Export
 * converts each page to a bitmap, picks Group 4 for 1-bit bitonal pages and JPEG in gray or RGB
 * otherwise, and appends it. Done closes the storage and returns the file's size read from disk.
 * Init must run before Export and Done, since both use the storage without a null check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PixTools;
using PixTools.PixCore;
using PixTools.PixImaging;
using XImaging;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// PdfA - Generator
	/// </summary>
	public class PdfaExport : ImageExport, IExportPageCount
	{
		/// <summary>
		/// Created by Init, then disposed and cleared by Done or Dispose.
		/// </summary>
		PixImageStorage m_PdfaStorage;
		/// <summary>
		/// Rebuilt on each Init and passed to the settings of every JPEG page in Export.
		/// </summary>
		private List<ITag> m_compressionTags;
        public const String DocTypePdfa = "PDF";
		readonly PixFileType m_pdfFileType = PixFileType.PdfA_1bA;
		/// <summary>
		/// -1 means unset; Init throws until PageCount holds zero or more, and beyond that the
		/// value only appears in the log line written by Done.
		/// </summary>
		int m_nPageCount = -1;

		PdfDocProperties Properties = new PdfDocProperties();

		public PdfaExport(System.Windows.Forms.IWin32Window parent, IExportConfig config)
			: base(parent, config, null)
		{
		}

		public PdfaExport(IExportConfig config)
			: this(null, config)
		{
		}

		/// <summary>
		/// Initializes the pdfa export, called for each document
		/// </summary>
		public override void Init()
		{
			try
			{
				base.Init();

				// Once OverwriteAll is true, later documents are not asked again, since the
				// prompt's answer is stored there.
				if (!OverwriteAll)
				{
					if (System.IO.File.Exists(FilenameGenerator.FileName))
					{
						OverwriteAll = OverwriteAllMsgBox();
					}
				}

				if (m_nPageCount < 0)
					throw new InvalidOperationException("Page count not set.");

				// The same file type is checked again in Export against each page's chosen color
				// format and compression.
				m_PdfaStorage = PixImageStorage.Create(FilenameGenerator.FileName, m_pdfFileType);
				Properties.Write(m_PdfaStorage);

				m_compressionTags = new List<ITag>();
				ITag jpegModeTag = new Tag<int>(TagId.Jpeg_mode);

				// Only the exact values 0, 25, 50, 75 and 100 have their own mode; any other
				// value, such as 60, falls to the default and gets the poor JPEG mode, the same as
				// 25.
				switch (Config.CompressionColor)
				{
					case 0: //not compressed 
						jpegModeTag.Value = (int)JpegMode.jm_bitmap_only;
						break;
					case 25: //poor
						jpegModeTag.Value = (int)JpegMode.jm_jpeg_only_poor;
						break;
					case 50: //normal
						jpegModeTag.Value = (int)JpegMode.jm_jpeg_only_normal;
						break;
					case 75: //good
						jpegModeTag.Value = (int)JpegMode.jm_jpeg_only_good;
						break;
					case 100: //best
						jpegModeTag.Value = (int)JpegMode.jm_jpeg_only_lossless;
						break;
					default:
						jpegModeTag.Value = (int)JpegMode.jm_jpeg_only_poor;
						break;

				}
				m_compressionTags.Add(jpegModeTag);
			}
			catch (ImagingException ex)
			{
				Trace.WriteLine("error during pdfa init: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
			catch (PixException ex)
			{
				Trace.WriteLine("pixtools error during pdfa init: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("error during pdfa init a2: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
		}

		/// <summary>
		/// Adds an XImage to the pdfa file, called for each page
		/// </summary>
		/// <param name="image"></param>
		public override void Export(XImage image)
		{
			try
			{
				PixCompressionSettings compSetting = PixCompressionSettings.Empty;
				using (Bitmap bitmap = image.ToBitmap())
				{
					using (PixImage pixImage = new PixImage())
					{
						pixImage.Import(bitmap);

						// Only 1-bit bitonal pages get Group 4; a bitonal page with more bits
						// fails the gray check, which needs 8-bit greyscale, and is written as RGB
						// JPEG.
						if (image.ColorModel == ColorModel.Bitonal && image.BitsPerSample == 1)
						{
							compSetting = new PixCompressionSettings(ColorFormat.BlackWhite0, PixCompression.Group4);
						}
						else
						{
							bool isGrayScaleImg = IsGrayScaleImage(image, bitmap);
							if (isGrayScaleImg)
							{
								compSetting = new PixCompressionSettings(ColorFormat.Gray8White1, PixCompression.Jpeg, m_compressionTags);
							}
							else
							{
								compSetting = new PixCompressionSettings(ColorFormat.Rgb, PixCompression.Jpeg, m_compressionTags);
							}
						}

						// If the writer does not accept this color format and compression for the
						// file type, the page is appended with empty settings instead of failing.
						if (!WriteFileDriver.CheckFormat(m_pdfFileType, compSetting.ColorFormat, compSetting.Compression))
						{
							compSetting = PixCompressionSettings.Empty;
						}

						m_PdfaStorage.Append(pixImage, compSetting);
					}
				}
			}
			catch (ImagingException ex)
			{
				Trace.WriteLine("imaging error during pdfa export: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
			catch (PixException ex)
			{
				Trace.WriteLine("pixtools error during pdfa export: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("error during pdfa export a2: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
		}

		/// <summary>
		/// Finalizes the pdfa file, called for each document
		/// </summary>
		/// <returns>size of the file</returns>
		public override long Done()
		{
			// The returned value is the size of the written file in bytes.
			long lImageCount = m_PdfaStorage.Images.Count;
			// The image count is read before CloseFile because the storage is disposed and cleared
			// next; the size is then taken from the closed file on disk.
			m_PdfaStorage.CloseFile();
			m_PdfaStorage.Dispose();
			m_PdfaStorage = null;
			long lSize = new System.IO.FileInfo(FilenameGenerator.FileName).Length;

			Trace.WriteLine("export creation completed - PDFA: imageCount=" + lImageCount.ToString() + "; pageCount=" + m_nPageCount.ToString(), "7.LOGSEV");

			return lSize;
		}

		/// <summary>
		/// Dispose the object
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && m_PdfaStorage != null)
			{
				m_PdfaStorage.Dispose();
				m_PdfaStorage = null;
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Returns the document type.
		/// </summary>
		public override String DocType
		{
            get { return DocTypePdfa; }
		}

		/// <summary>
		/// Returns the file extension.
		/// </summary>
		public override String FileExtension
		{
			get { return "pdf"; }
		}

		/// <summary>
		/// Returns the mime type.
		/// </summary>
		public override String MimeType
		{
			get { return "application/pdf"; }
		}


		/// <summary>
		/// Returns true, if multipage documents is supported.
		/// </summary>
		public override bool IsMultipageAvailable
		{
			get { return true; }
		}

		/// <summary>
		/// True only for 8-bit greyscale images whose palette entries all have equal red, green and
		/// blue; an entry of 10, 10, 12 makes it false, and an empty palette counts as gray because
		/// the loop never runs.
		/// </summary>
		private bool IsGrayScaleImage(XImage image, Bitmap bitmap)
		{
			bool isGrayScaleImg = false;
			if (image.ColorModel == ColorModel.Greyscale && image.BitsPerSample == 8)//Gray Scale
			{
				isGrayScaleImg = true;
				for (int i=0, count=bitmap.Palette.Entries.Length;i < count; ++i)
				{
					Color pColor = bitmap.Palette.Entries[i];
					if (pColor.R != pColor.G || pColor.R != pColor.B)
					{
						isGrayScaleImg = false;
						break;
					}
				}
			}
			return isGrayScaleImg;
		}

		/// <summary>
		/// Must hold zero or more before Init.
		/// </summary>
		public int PageCount
		{
			get { return m_nPageCount; }
			set { m_nPageCount = value; }
		}
	}
}
