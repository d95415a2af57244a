/*
 * Exports the pages of a document selection to image files in the temp folder's scSave directory
 * and can remove those pages afterwards. SaveActiveDoc is the manual operation: Execute builds a
 * SaveActiveDocCommand and runs it through the command processor. It keeps the command so callers
 * can read DocPathName once it has run. The command reports progress per page and records the path
 * of the output file.
 */
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Export;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Nordaza.Scan.Extension.SC2SAP
{
    /// <summary>
    /// saves (with CompuImportHelperFileSystem) the complete active document
    /// </summary>
    internal class SaveActiveDocCommand : AbstractModifyCommand
	{
		private IWin32Window parent;
		private bool remove;
		private ExportConfig config;
		private string m_DocPathName;

        public SaveActiveDocCommand(IDocumentSelection documentSelection, IManualOperationCallback callback, IWin32Window parent, bool remove, ExportConfig config )
            :base(documentSelection, callback)
		{
			this.parent = parent;
			this.remove = remove;
			this.config = config;
		}

		protected override IDocumentSelection ProcessSelection()
		{
			// TotalPageCount sets the progress range; the loop below advances it by one per
			// exported page.
			int pageCount = DocumentSelection.TotalPageCount;
			
			// Initialize the Progress page.
			Callback.Progress(0, pageCount);
			
			#region save stock to temp directory
			using (IImageExport iie = Nordaza.Scan.Export.ImageExportFactory.Instance.GetImageExport(parent, this.DocumentSelection, config))
			{
				// One generator is used when a single file can hold everything, either one page or
				// an exporter with multipage support; otherwise GeneratorSaveDocMP is used.
				if (pageCount == 1 || iie.IsMultipageAvailable)
				{	
					iie.FilenameGenerator = new GeneratorSaveDoc();
				}
				else
				{
					iie.FilenameGenerator = new GeneratorSaveDocMP();
				}

                iie.FilenameGenerator.Directory = Path.Combine(Path.GetTempPath(), "scSave");
				
				// remember the output file name...
				m_DocPathName = iie.FilenameGenerator.File;

                // and some special treatment...
				if (iie.IsMultipageAvailable)
				{
					// With multipage export the name is cut at its first {0} placeholder, so a
					// name such as scan{0}.tif would become scan.
					int iRev = m_DocPathName.IndexOf("{0}");
					if (iRev > -1)
						m_DocPathName = m_DocPathName.Remove(iRev, (m_DocPathName.Length - iRev));
				}
				m_DocPathName = Path.Combine(iie.FilenameGenerator.Directory, m_DocPathName);

				// Exporters implementing IExportPageCount receive the total before Init is called.
				if (iie is IExportPageCount)
				{
					((IExportPageCount)iie).PageCount = pageCount;
				}
				// Initialize the export
				iie.Init();
				// Save each document
				int counter = 0;
				foreach (IDocument doc in DocumentSelection)
				{
					foreach (IPage p in DocumentSelection.GetPageSelection(doc))
					{
						iie.Export(p.Image.Data);
						// Update the progress page.
						counter ++;
						Callback.Progress(counter, pageCount);
					}
				}
				// Tell the export plugin that you are finished
				iie.Done();
			}
			#endregion

			// Removal happens only after the export has finished. Each selected page is removed
			// from its document by index, then documents left without pages are deleted from the
			// stock.
			if (remove)
			{
				// remove doc content if selected...
				foreach (IDocument doc in DocumentSelection)
				{
					foreach (IPage p in DocumentSelection.GetPageSelection(doc))
					{
						doc.PageRemoveAt(doc.PageIndexOf(p));
					}
				}
				DocumentSelection.Stock.DeleteEmptyDocuments();
				return DocumentSelection;
			}
			
			return DocumentSelection;
			
		}

		public string DocPathName
		{
			get
			{
				return m_DocPathName;
			}
		}
	}
	/// <summary>
	/// Save current doc to temp directory with local CCIHelper
	/// </summary>
	public class SaveActiveDoc : IManualOperation
	{
		private bool remove;
		private ExportConfig config;
		private SaveActiveDocCommand m_Command;

		public SaveActiveDoc(bool remove, ExportConfig config)
		{
			this.remove = remove;
			this.config = config;
		}

		internal SaveActiveDocCommand Command
		{
			get
			{
				return m_Command;
			}
		}


		#region IManualOperation Members

		public IManualOperationControl Execute(IntPtr HWND, IDocumentSelection documentSelection, IManualOperationCallback operationCallback)
		{
            // A new command is created per call and kept in Command, replacing any earlier one.
            m_Command = new SaveActiveDocCommand(documentSelection, operationCallback, new Nordaza.Scan.ScanCore.Operations.WindowWrapper(HWND), this.remove, this.config);
			return new CommandProcessor().DoWithControl(new InteractiveCommand(m_Command, null));
		}

		public bool Configure(IntPtr HWND, IDocumentSelection documentSelection)
		{
			return false;
		}

		public Shortcut Shortcut
		{
			get { return Shortcut.None;}
		}

		public string Description
		{
			get { return null;}
		}

		public string UID
		{
			get { return null;}
		}

        public string Name
        {
			get { return null;}
        }

        public EManualOperationType Type
        {
			get { return EManualOperationType.MANIPULATION; }
        }

		public byte[] Icon
		{
			get { return null;}
		}

		/// <summary>
		/// Enabled whenever the selection holds at least one item.
		/// </summary>
		public bool IsEnabled(IDocumentSelection selection)
		{
			return selection.Count > 0;
		}

		#endregion

	}

}
