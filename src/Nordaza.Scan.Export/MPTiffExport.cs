/*
 * Writes each document as one multipage TIFF. Init needs PageCount set to zero or more and creates
 * the MPTiff at the generator's file name; Export encodes each page to a uniquely named temp TIFF
 * and appends that file; Done closes the multipage file, deletes the temp files and returns the
 * size, or -1 when no multipage file was open. Imaging errors in Init and Export are logged and,
 * unless IgnoreAll is already true, the user is asked whether to ignore further ones, while other
 * errors are logged and rethrown.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using XImaging;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// MPTiff - Generator
	/// </summary>
	public class MPTiffExport : ImageExport, IExportPageCount
	{
		/// <summary>
		/// Created by Init, then closed and cleared by Done, or released by Dispose.
		/// </summary>
		private MPTiff m_MPTiff = null;
		/// <summary>
		/// Holds the per-page temp TIFFs; they are added with keepFile false, so Delete in Done
		/// removes them.
		/// </summary>
		private TempFileCollection m_Collection = new TempFileCollection();
		/// <summary>
		/// -1 means unset; Init throws until a caller sets PageCount, and the value is passed to
		/// the MPTiff constructor as an unsigned count.
		/// </summary>
		private int m_nPageCount = -1;

		public MPTiffExport(System.Windows.Forms.IWin32Window parent, IExportConfig config)
			:base(parent, config, new EncodeTiffDefault(config))
		{
		}

		public MPTiffExport(IExportConfig config)
			:this(null, config)
		{
		}

		public override string DocType
		{
			get { return DocTypeFax; }
		}

		public override string FileExtension
		{
			get { return "tif"; }
		}

		public override string MimeType
		{
			get { return "image/tiff"; }
		}

		public override bool IsMultipageAvailable
		{
			get { return true; }
		}

		/// <summary>
		/// Initializes the multipage tiff, called for each document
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
					if (File.Exists(FilenameGenerator.FileName))
					{
						OverwriteAll = OverwriteAllMsgBox();
					}
				}

				if (m_nPageCount < 0) 
					throw new InvalidOperationException("Page count not set.");

				m_MPTiff = new MPTiff(FilenameGenerator.FileName, (uint) m_nPageCount,0);
			}
			catch (ImagingException e)
			{
				// With IgnoreAll set the failure is only logged; otherwise the user's answer
				// becomes the new IgnoreAll for later failures.
				if (IgnoreAll)
				{
					Trace.WriteLine("tiff init error - ignore all - " + e.Message, "3.LOGSEV"); 
					return;
				}

				Trace.WriteLine("error during tiff init: " + e.Message, "2.LOGSEV");

				Trace.WriteLine("prompting user whether to ignore all", "4.LOGSEV");
				IgnoreAll = IgnoreAllErrorMsgBox();
			}
			catch(OperationAbortedException ex)
			{
				Trace.WriteLine("Operation aborted.", "4.LOGSEV"); 
				throw ex;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Init failed: " + ex.Message, "2.LOGSEV"); 
				throw ex;
			}
		}

		/// <summary>
		/// Adds an XImage to the MPTiff file, called for each page
		/// </summary>
		/// <param name="image"></param>
		public override void Export(XImage image)
		{
			try
			{
				// No multipage file exists when Init ignored an imaging error; the page is skipped.
				if (m_MPTiff == null)
				{
					Trace.WriteLine("tiff export skipped - no multipage file", "3.LOGSEV");
					return;
				}
				DateTime tNow = DateTime.Now;
				// Day, month and year are appended without padding, then the tick count; if that
				// path exists the loop appends 1, 2 and so on cumulatively, giving name1, then
				// name12, until a free path is found.
				string sFile = System.IO.Path.GetTempPath() + tNow.Day.ToString() 
					+ tNow.Month.ToString() + tNow.Year.ToString() + tNow.Ticks.ToString();
				int cnt = 0;
				while(File.Exists(sFile))
				{
					cnt++;
					sFile += cnt.ToString();
				}
				// Each page gets a fresh encoder built from the current Config; a size of zero or
				// less is only logged and the file is still appended.
				long lSize = image.Save(sFile, new EncodeTiffDefault(Config));
				if (lSize <= 0)
				{
					Trace.WriteLine("export - empty image mptiff", "3.LOGSEV"); 
				}
				// Registered before Add, so the collection holds the temp file even when Add
				// throws.
				m_Collection.AddFile(sFile,false);

				m_MPTiff.Add(sFile);
			}
			catch (ImagingException e)
			{
				if (IgnoreAll)
				{
					Trace.WriteLine("tiff export error - ignore all - " + e.Message, "3.LOGSEV"); 
					return;
				}

				Trace.WriteLine("error during tiff export: " + e.Message, "2.LOGSEV"); 
				Trace.WriteLine("prompting user whether to ignore all", "4.LOGSEV"); 
				IgnoreAll = IgnoreAllErrorMsgBox();
			}
			catch (Exception ex)
			{
				// Any other failure is shown in a message box owned by the parent window and then
				// rethrown.
				Trace.WriteLine("prompting error to user: " + ex.Message, "2.LOGSEV"); 
				MessageBox.Show(m_Parent, ex.Message, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
				throw ex;
			}
		}

		/// <summary>
		/// Finalizes the multipage tiff file, called for each document
		/// </summary>
		/// <returns>size of the file</returns>
		public override long Done()
		{
			long lSize = -1;
			if (m_MPTiff != null)
			{
				lSize = m_MPTiff.Close();
				m_MPTiff.Dispose();
				m_MPTiff = null;
			}

			// Temp page files are deleted whether or not a multipage file was open.
			m_Collection.Delete();

			Trace.WriteLine("export creation completed - MpTiff: " + lSize.ToString() + " - " + m_nPageCount.ToString(), "7.LOGSEV");

			return lSize;
		}

		/// <summary>
		/// Dispose the object
		/// </summary>
		override protected void Dispose (bool disposing)
		{
			if(disposing && m_MPTiff != null)
			{
				m_MPTiff.Dispose();
				m_MPTiff = null;
			}
			base.Dispose(disposing);
		}

		public int PageCount 
		{
			get { return m_nPageCount; }
			set { m_nPageCount = value; }
		}
	}
}
