/*
 * Exports each selected document's selected pages through an image exporter and, if configured,
 * afterwards deletes them with DeletePageCommand. SaveDocument holds a stock read lock and asks
 * the factory for a fresh exporter per document. It carries the user's overwrite-all and
 * ignore-all answers from one document to the next. Each document is written into a subdirectory
 * of the export path named after its zero-based position in the run. Process returns the original
 * selection on abort or error, showing errors in a message box unless the callback is in silent
 * archive mode. ExportCommandConfig keeps its settings in a serialisable
 * ExportCommandConfiguration.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Export;

using System.Diagnostics;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class ExportCommand: AbstractCommand, ICommand
	{
		private IExportCommandConfig m_config;

		/// <summary>
		/// The exporter for the document being written. Filename reads its file extension, so it is
		/// set before FilenameGenerator is assigned and is cleared after each document.
		/// </summary>
		protected IImageExport ImageExport	= null;

		private int m_documentCounter;

		public ExportCommand(IExportCommandConfig config, IDocumentSelection documentSelection, IManualCommandAbortEventRaiser abortEventRaiser, IManualCommandProgress progress) 
			: base(documentSelection, abortEventRaiser, progress)
		{
			m_config = config;
		}

		public ExportCommand(IExportCommandConfig config, IDocumentSelection documentSelection, IManualOperationCallback callback, IntPtr parent) 
			: base(documentSelection, callback, parent)
		{
			m_config = config;
		}

		#region ICommand implementation

		/// <summary>
		/// Deletion runs only after SaveDocument finished without an exception; any failure or
		/// abort skips it.
		/// </summary>
		public virtual IDocumentSelection Process()
		{
			IDocumentSelection selection = DocumentSelection;
			try
			{
				SaveDocument();

				if (m_config.RemovePages)
				{
					// The deletion command works on the original selection, and its result becomes
					// the returned selection.
					selection = (new DeletePageCommand(DocumentSelection, Window)).Process();
				}

				return selection;
			}
			catch(OperationAbortedException)
			{
				return DocumentSelection;
			}
			catch (CommandAbortedException) 
			{
				return DocumentSelection;
			}
			catch(Exception e)
			{
				Trace.WriteLine(e,"2.LOGSEV");

				// Zero means interactive. Any other value suppresses the box, but the error is
				// still traced and the original selection returned.
				if (Callback.SilentArchiveMode == 0) //not silent mode
				{
					Trace.WriteLine("displaying error msgbox 4 exportcommand","4.LOGSEV");


					MessageBox.Show(Window, e.Message, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}

				return DocumentSelection;
			}
			finally
			{
				Callback.Finished(selection);
			}
		}

		#endregion

		#region functional methodes

		protected void SaveDocument()
		{
			using (new StockReadLock(DocumentSelection.PersistentStock))
			{
				int progress = 0;
				int total = DocumentSelection.TotalPageCount;
				Callback.Progress(progress, total);

				m_documentCounter = 0;

				// Answers given to overwrite or ignore prompts during one document are copied into
				// the next document's exporter.
				bool overwriteAll = false;
				bool ignoreAll = false;

				foreach(IDocument document in DocumentSelection)
				{
					IPageSelection pages = DocumentSelection.GetPageSelection(document);
					// a separate image export object is created for every document
					IImageExport imageExport = ImageExport = ImageExportFactory.Instance.GetImageExport(Window, pages, m_config.OutputFormat);
					
					try
					{
						
						imageExport.IgnoreAll	= ignoreAll;
						imageExport.OverwriteAll	= overwriteAll;

						try
						{
							// The assignment evaluates Filename, which builds the target
							// directory. On failure the error is shown against the process main
							// window and rethrown.
							imageExport.FilenameGenerator = Filename;
						}
						catch(Exception ex)
						{
							Trace.WriteLine(ex,"2.LOGSEV");

						
							IntPtr mainWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
							MessageBox.Show(Control.FromHandle(mainWindowHandle), ex.Message, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Stop);

							throw ex;
						}
						// tell the exportclass how many pages are to be exported
						IExportPageCount ipc = imageExport as IExportPageCount;
						// Only exporters that implement IExportPageCount are told the page count
						// before Init.
						if (ipc != null)
							ipc.PageCount = pages.Count;

						// throws an exception if Init not possible
						imageExport.Init();

						// Colour images are switched on only around the page loop and switched off
						// in finally, even when export throws or is aborted.
						DocumentSelection.PersistentStock.UseColorImage = true;
						try 
						{
							foreach(IPage page in pages)
							{
								throwIfAborted();
								imageExport.Export(page.Image.Data);
								Callback.Progress(++progress, total);
							}
						}
						finally 
						{
							DocumentSelection.PersistentStock.UseColorImage = false;
							imageExport.Done();
						}

						// The counter and the carried-over answers advance only after a document
						// is exported without an exception.
						m_documentCounter++;
						ignoreAll = imageExport.IgnoreAll;
						overwriteAll = imageExport.OverwriteAll;
					}
					finally
					{
						// The exporter is always disposed through a cast, so every object the
						// factory returns must implement IDisposable.
						if (imageExport != null)
						{
							((IDisposable)imageExport).Dispose();
						}
					}

					ImageExport = null;
				} // end of foreach documentcollection
			}
		}

		protected int DocumentNumber
		{
			get { return m_documentCounter; }
		}

		/// <summary>
		/// Example: with ExportPath "out" and the third exported document, files go to out\2,
		/// numbered from item 0, with the exporter's extension after a dot.
		/// </summary>
		protected virtual IFilenameGenerator Filename
		{
			get 
			{
				IFilenameGenerator gen = new GeneratorPageExport();
				gen.Directory = Path.Combine(m_config.ExportPath, DocumentNumber.ToString());
				gen.ItemNumber = 0;
				gen.Extension = "."+ImageExport.FileExtension;
				return gen;
			}
		}
		#endregion
	}
	#region "config"

	/// <summary>
	/// zu speichernde werte
	/// </summary>
	[Nordaza.Clients.ConfigManager.ConfigNodeValue]
	internal class ExportCommandConfiguration
	{
		public Nordaza.Scan.Export.ExportConfiguration Config	= new Nordaza.Scan.Export.ExportConfiguration();
		/// <summary>
		/// Defaults to the user's Personal folder; RemovePages defaults to false.
		/// </summary>
		public string								Path	= System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
		public bool									RemovePages = false;
	}

	[
		Guid("512526B2-5B78-4cbd-B68E-78AC6FC91BFD"),
		ComVisible(true)
		]
	public class ExportCommandConfig: IExportCommandConfig
	{
		public ExportCommandConfig()
		{
		}

		/// <summary>
		/// Copies the four format fields one by one instead of keeping a reference to the passed
		/// config.
		/// </summary>
		internal ExportCommandConfig(Nordaza.Scan.Export.IExportConfig config, string path, bool removePages)
		{
			m_configuration.Config.CompressionColor		= config.CompressionColor;
			m_configuration.Config.Multipage				= config.Multipage;
			m_configuration.Config.OutputFormat				= config.OutputFormat;
			m_configuration.Config.TiffCompressionStyle	= config.TiffCompressionStyle;
			m_configuration.Path							= path;
			m_configuration.RemovePages					= removePages;
		}

		#region "ICommandNode implementation"

		/// <summary>
		/// Reads the stored node into m_configuration; SerializeConfiguration calls Transform with
		/// the arguments swapped to write it back.
		/// </summary>
		public void DeserializeConfiguration(Nordaza.Clients.ConfigManager.IConfigNode configNode)
		{
			Nordaza.Clients.ConfigManager.ConfigNodeOperations.Transform(m_configuration, configNode, false);
		}

		public void SerializeConfiguration(Nordaza.Clients.ConfigManager.IConfigNode configNode)
		{
			Nordaza.Clients.ConfigManager.ConfigNodeOperations.Transform(configNode, m_configuration);
		}

		#endregion

		#region "IExportCommandConfig implementation"

		public Nordaza.Scan.Export.IExportConfig OutputFormat
		{
			// Get wraps the stored node in a new ExportConfig; set copies the same four fields as
			// the internal constructor.
			get { return new Nordaza.Scan.Export.ExportConfig(m_configuration.Config); }
			set
			{
				m_configuration.Config.CompressionColor		 = value.CompressionColor;
				m_configuration.Config.Multipage			 = value.Multipage;
				m_configuration.Config.OutputFormat			 = value.OutputFormat;
				m_configuration.Config.TiffCompressionStyle	 = value.TiffCompressionStyle;
			}
		}

		public string ExportPath
		{
			get { return m_configuration.Path; }
			set { m_configuration.Path = value; }
		}

		public bool RemovePages
		{
			get { return m_configuration.RemovePages; }
			set { m_configuration.RemovePages = value; }
		}
		/// <summary>
		/// Initialised before any constructor body runs, so both constructors and the deserialiser
		/// start from the defaults.
		/// </summary>
		private ExportCommandConfiguration m_configuration = new ExportCommandConfiguration();
		#endregion
	}
	#endregion
}
