using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using XImaging;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for PdfExportImage.
	/// </summary>
	public class PdfExportImage : ImageExport, IExportPageCount
	{
		/// <summary>
		/// Created in Init and released in Done, one per document.
		/// </summary>
		Pdf m_Pdf = null;
        public const String DocTypePdf = "PDF";

		TempFileCollection m_Collection = new TempFileCollection();
		/// <summary>
		/// -1 means not set; Init refuses to start until a caller sets PageCount.
		/// </summary>
		int m_nPageCount = -1;

		public PdfExportImage(System.Windows.Forms.IWin32Window parent, IExportConfig config)
			:base(parent, config, null)
		{
		}

		public PdfExportImage(IExportConfig config)
			:this(null, config)
		{
		}

		/// <summary>
		/// Initializes the pdf, called for each document
		/// </summary>
		public override void Init()
		{
			try
			{
				base.Init();

				if (!OverwriteAll)
				{
					if (File.Exists(FilenameGenerator.FileName))
					{
						OverwriteAll = OverwriteAllMsgBox();
					}
				}

				if (m_nPageCount < 0) 
					throw new InvalidOperationException("Page count not set.");

				m_Pdf = new Pdf(FilenameGenerator.FileName, (uint) m_nPageCount);
				// The PDF JPEG quality takes the colour compression setting as it stands, 0 to
				// 100.
				m_Pdf.JpegQuality = Config.CompressionColor;
			}
			catch (ImagingException ex )
			{
				Trace.WriteLine("error during pdf init: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
			catch(Exception ex)
			{
				Trace.WriteLine("error during pdf init a2: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
		}

		/// <summary>
		/// Adds an XImage to the pdf file, called for each page
		/// </summary>
		/// <param name="image"></param>
		public override void Export(XImage image)
		{
			try
			{
				m_Pdf.Add(image);
			}
			catch (ImagingException ex)
			{
				Trace.WriteLine("error during pdf export: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
			catch(Exception ex)
			{
				Trace.WriteLine("error during pdf export a2: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
		}

		/// <summary>
		/// Finalizes the pdf file, called for each document
		/// </summary>
		/// <returns>size of the file</returns>
		public override long Done()
		{
			// The return value of Close is reported as the size of the finished file.
			long lSize = m_Pdf.Close();
			m_Pdf.Dispose();
			m_Pdf = null;

			Trace.WriteLine("export creation completed - PDF: " + lSize.ToString() + " - " + m_nPageCount.ToString(), "7.LOGSEV");

			return lSize;
		}

		/// <summary>
		/// Dispose the object
		/// </summary>
		override protected void Dispose (bool disposing)
		{
			// Frees the PDF if Done was never reached.
			if(disposing && m_Pdf != null)
			{
				m_Pdf.Dispose();
				m_Pdf = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns the document type.
		/// </summary>
		public override String DocType
		{
			get { return DocTypePdf; }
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
		public int PageCount 
		{
			get { return m_nPageCount; }
			set { m_nPageCount = value; }
		}
	}
}
