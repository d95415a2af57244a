/*
 * Exports scanned images one file at a time, taking the document type, file extension and MIME
 * type from the runtime type of the configured encoder. A run calls Init to create the target
 * directory and seed the item counter from the filename generator, then Export once per image,
 * then Done to get the total bytes written. Export may ask the operator before reusing an existing
 * file name, saves through the image's own Save with the current encoder, and moves the generator
 * on to the next item number. Failures are traced with a severity tag and rethrown, and Dispose
 * releases the encoder.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Collections;

using XImaging;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Export
{
	public class ImageExport : IImageExport
	{
		#region member variables
		public const string DocTypeJpeg = "JPEG";
		public const string DocTypeFax = "FAX";
		public const string DocTypeJp2 = "JP2";

		private bool m_ignoreAll = false;
		protected IWin32Window m_Parent;
		private EncodeFormat m_EncodeFormat;
		private long m_exportedBytes = 0;
		protected int ItemCounter { get => m_itemCounter; set => m_itemCounter = value; }
		/// <summary>
		/// Starts at 1, but Init replaces it with the generator's current item number.
		/// </summary>
		private int m_itemCounter = 1;
		public bool IgnoreAll { get => m_ignoreAll; set => m_ignoreAll = value; }
		/// <summary>
		/// Defaults to true, so Export does not prompt about existing files unless a caller sets
		/// this to false.
		/// </summary>
		private bool m_overwriteAll = true;
		public bool OverwriteAll { get => m_overwriteAll; set => m_overwriteAll = value; }

		/// <summary>
		/// Keyed by the exact encoder Type, so any other encoder type, including a subclass of a
		/// mapped one, makes DocType, FileExtension and MimeType return null.
		/// </summary>
		private static Hashtable m_MapDocTypes;
		private static Hashtable m_MapFileExtensions;
		private static Hashtable m_MapMimeTypes;
		static ImageExport()
		{
            m_MapDocTypes = new Hashtable();
            m_MapDocTypes[typeof(EncodeJpegDefault)] = DocTypeJpeg;
			m_MapDocTypes[typeof(EncodeTiffDefault)] = DocTypeFax;
			m_MapDocTypes[typeof(EncodeJpeg2000Default)] = DocTypeJp2;
            m_MapFileExtensions = new Hashtable();
            m_MapFileExtensions[typeof(EncodeJpegDefault)] = "jpg";
			m_MapFileExtensions[typeof(EncodeTiffDefault)] = "tif";
			m_MapFileExtensions[typeof(EncodeJpeg2000Default)] = "jp2";
			m_MapMimeTypes = new Hashtable();
            m_MapMimeTypes[typeof(EncodeJpegDefault)] = "image/jpeg";
			m_MapMimeTypes[typeof(EncodeTiffDefault)] = "image/tiff";
            m_MapMimeTypes[typeof(EncodeJpeg2000Default)] = "image/jp2";
		}

		private IFilenameGenerator m_FileNameGenerator = new FilenameGenerator();
		private IExportConfig m_Config = new ExportConfig();
		#endregion
		#region Construction
		/// <summary>
		/// This overload leaves m_Parent null; only the three-argument constructor sets the owner
		/// passed to the message boxes.
		/// </summary>
		public ImageExport(IExportConfig config, EncodeFormat format)
		{
			Config = config;
			EncodingParam = format;
		}
		public ImageExport(IWin32Window parent, IExportConfig config, EncodeFormat format)
			: this(config, format)
		{
			m_Parent = parent;
		}
		#endregion
		#region IFilenameGenerator Member

		public virtual void Init()
		{
			// CreateDirectory does nothing when the directory already exists.
			Directory.CreateDirectory(FilenameGenerator.Directory);
			// Resetting the byte total here means Done reports only bytes written since the last
			// Init.
			ItemCounter = FilenameGenerator.ItemNumber;
			m_exportedBytes = 0;
		}

		public virtual void Export(XImage image)
		{
			try
			{
				// When the operator picks Overwrite All, later existing files are no longer asked
				// about. Overwrite keeps prompting for each one, and Abort throws
				// OperationAbortedException out of Export before anything is saved.
				if( !OverwriteAll && File.Exists(FilenameGenerator.FileName) )
				{
					OverwriteAll = OverwriteAllMsgBox();
				}
				// The generator is set to this item's number before saving, so SaveImage writes
				// under it, then moved on afterwards. For example, with the counter at 5 the image
				// is saved as item 5, and the counter and generator are both left at 6.
				FilenameGenerator.ItemNumber = ItemCounter;
				ItemCounter++;
				long bytes = SaveImage(image);
				// A zero or negative byte count is only logged and is still added to the running
				// total.
				if( bytes <= 0)
				{
					Trace.WriteLine("export - empty image", "3.LOGSEV");
				}
				m_exportedBytes += bytes;
				FilenameGenerator.ItemNumber = ItemCounter;
			}
			catch (XImaging.ImagingException imagingException)
			{
				Trace.WriteLine("error during export: " + imagingException.Message, "2.LOGSEV");
				throw imagingException;
			}
			catch (OperationAbortedException obe)
			{
                Trace.WriteLine("Operation aborted.", "4.LOGSEV");
				throw obe;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("error during export a2: " + ex.Message, "2.LOGSEV");
				throw ex;
			}
		}

		public virtual long Done()
		{
			Trace.WriteLine("export creation completed: " + m_exportedBytes.ToString(), "7.LOGSEV");
			return m_exportedBytes;
		}

        #endregion

        #region IDisposable Member
        ~ImageExport()
		{		
			Dispose(false);	
		}
		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The finalizer passes false, so the encoder is disposed only by an explicit Dispose.
			// Nulling the field makes a second Dispose skip it.
			if( disposing && m_EncodeFormat != null )
			{
				m_EncodeFormat.Dispose();
                m_EncodeFormat = null;
			}
		}
		#endregion

		#region IFileExport
		public virtual string DocType 
		{
			get
			{
				// Looks up the encoder's runtime type in the static map and returns null when that
				// type has no entry.
				return m_MapDocTypes[m_EncodeFormat.GetType()] as string;
			}
		}
		public virtual string FileExtension 
		{
			get
			{
				return m_MapFileExtensions[m_EncodeFormat.GetType()] as string;
			}
		}
		public virtual string MimeType 
		{
			get
			{
				return m_MapMimeTypes[m_EncodeFormat.GetType()] as string;
			}
		}
		public virtual bool IsMultipageAvailable
		{
			get{ return false; }
		}
		#endregion

		/// <summary>
		/// Returns the byte count reported by Save, which Export adds to the run total. Subclasses
		/// can override this to change how an image is written.
		/// </summary>
		protected virtual long SaveImage(XImage image)
		{
			return image.Save(FilenameGenerator.FileName, EncodingParam);
		}
		#region IFileExport properties
		public virtual EncodeFormat EncodingParam
		{
			get { return m_EncodeFormat; }
			set { m_EncodeFormat = value; }
		}
		
		public IFilenameGenerator FilenameGenerator
		{
			get { return m_FileNameGenerator; }
			set { m_FileNameGenerator = value; }
		}
        #endregion
        #region IExportConfig
        public IExportConfig Config
		{
			get { return m_Config; }
			set { m_Config = value; }
		}
		#endregion
		#region message boxes
		/// <summary>
		/// Yes is relabelled Ignore and returns false, No is relabelled Ignore All and returns
		/// true, and Cancel is relabelled Abort and throws OperationAbortedException. Any other
		/// result, such as closing the dialog, falls to the default and returns false.
		/// </summary>
		protected bool IgnoreAllErrorMsgBox()
		{
			Trace.WriteLine("prompting ignore message", "4.LOGSEV");
			
			Nordaza.SharedCode.CommonLibrary.MessageBox msgBox = new Nordaza.SharedCode.CommonLibrary.MessageBox(m_Parent);
			msgBox.StringMap[DialogResult.Yes] = StringTable.GetString("Ignore");
			msgBox.StringMap[DialogResult.No] = StringTable.GetString("Ignore All");
			msgBox.StringMap[DialogResult.Cancel] = StringTable.GetString("Abort");

			DialogResult result = msgBox.Show(
				String.Format(StringTable.GetString("ExportError"), FilenameGenerator.Directory),
				Caption.EnterpriseScan,
				MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Exclamation);
			switch(result)
			{
				case DialogResult.Cancel:
					Trace.WriteLine("ignore all - scan operator selected ABORT", "4.LOGSEV");
					throw new OperationAbortedException();
				case DialogResult.No:
					Trace.WriteLine("ignore all - scan operator selected IGNORE ALL", "3.LOGSEV");
					return true;
				default:
					Trace.WriteLine("ignore all - scan operator selected IGNORE", "3.LOGSEV");
					return false;
			}
		}

		/// <summary>
		/// Same button mapping as the ignore prompt. Overwrite returns false so the next existing
		/// file prompts again, Overwrite All returns true, and Abort throws.
		/// </summary>
		protected bool OverwriteAllMsgBox()
		{
			Trace.WriteLine("prompting overwrite message", "4.LOGSEV");
			Nordaza.SharedCode.CommonLibrary.MessageBox msgBox = new Nordaza.SharedCode.CommonLibrary.MessageBox(m_Parent);
			msgBox.StringMap[DialogResult.Yes] = StringTable.GetString("Overwrite");
			msgBox.StringMap[DialogResult.No] = StringTable.GetString("Overwrite All");
			msgBox.StringMap[DialogResult.Cancel] = StringTable.GetString("Abort");

			DialogResult res = msgBox.Show(
				StringTable.GetString("FileExists"),
				Caption.EnterpriseScan,
				MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Exclamation);
			switch(res)
			{
				case DialogResult.Cancel:
					Trace.WriteLine("overwrite all - scan operator selected ABORT", "4.LOGSEV");
					throw new OperationAbortedException();
				case DialogResult.No:
					Trace.WriteLine("overwrite all - scan operator selected OVERWRITE ALL", "3.LOGSEV");
					return true;
				default:
					Trace.WriteLine("overwrite all - scan operator selected OVERWRITE", "3.LOGSEV");
					return false;
			}
		}
		#endregion
	}
}
