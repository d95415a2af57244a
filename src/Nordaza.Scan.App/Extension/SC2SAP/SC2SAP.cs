/*
 * Provides a remotable object that lets an outside leading application drive the scan GUI: archive
 * a document, save the active document, select a document and query documents by index. Each
 * public entry point locks the shared static instance and runs its work on the GUI thread through
 * Control.Invoke on Server. It then calls WaitForInvoke, which polls until the top state is a
 * StateBrowseDocuments again. The internal methods build an ArchivingProfile in m_ArchivingProfile
 * and push a GUI state that does the actual work. Callers read the outcome afterwards through
 * ErrorID, DocID, DocPathName, ReturnedBarcode and DocFormat, which reflect only the most recent
 * call. Server must be assigned before any call, because it is cast both to Control and to
 * IStateManager.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Nordaza.Clients;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Export;
using Nordaza.Scan.Extension;

namespace Nordaza.Scan.Extension.SC2SAP
{
	public class SC2SAP : MarshalByRefObject
	{
		/// <summary>
		/// Shared instance; every public method locks on it through Instance, so calls serialize on
		/// one monitor whichever SC2SAP object receives them.
		/// </summary>
		private static SC2SAP m_instance = new SC2SAP();
		
		private object m_server = null;
		private ArchivingProfile 	m_ArchivingProfile;
		/// <summary>
		/// Set by SaveActiveDocInternal so that DocPathName can later report the saved path; while
		/// it is null, DocPathName returns "".
		/// </summary>
		private SaveActiveDoc  		m_LastSaveActiveCommand = null;
		private string				m_ReturnedBarcode = null;
		private string				m_DocFormat = null;
		/// <summary>
		/// When false, SendDoc2DP brings the front-end window forward after archiving, then resets
		/// the flag to true.
		/// </summary>
		private bool				m_bKeepOnTop = true;

		const string PdfType = "PDF";

		private delegate string DocIDDelegate(int a_DocID);
		private delegate void SendDoc2DPDelegate(string a_ArchiveID, string a_Note, ArchivingFromLeadingAppCfg cfg);
		private delegate int  GetNumberDelPagesDelegate(int a_DocID);		

		/// <summary>
		/// Tells SaveActiveDocInternal what to gather; only Document makes it add every page of the
		/// selected documents to the page selection.
		/// </summary>
		internal enum SaveActive
		{
			Document = 0,
			Page	 
		}
		private delegate void SaveActiveDelegate(bool a_bRemove, ExportConfiguration config, SaveActive what);

		private delegate void SelectDelegate(int a_DocID, int a_PageID);

		
		/// <summary>
		/// Win32 imports used by FocusSAPWindow to locate a window by class and raise it.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);
		
		/// <summary>
		/// Reads the KeepOnTop flag from the HKLM configuration node. If reading fails, the field
		/// keeps its initializer value true, and true is written back to the registry so later
		/// reads find a value.
		/// </summary>
		public SC2SAP()
		{
			try
			{
				Nordaza.Clients.ConfigManager.RegistryConfigNode configRoot = new Nordaza.Clients.ConfigManager.RegistryConfigNode(Nordaza.Clients.ConfigManager.RegistryRoot.HKLM, 
					"Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM");
				m_bKeepOnTop = configRoot.GetSubNode("ConfigurationSetting").GetBool("KeepOnTop");
			}
			catch
			{
				// if settings cannot be read, Keep on TOP
				Nordaza.Clients.ConfigManager.RegistryConfigNode configRoot = new Nordaza.Clients.ConfigManager.RegistryConfigNode(Nordaza.Clients.ConfigManager.RegistryRoot.HKLM, 
					"Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM");
				configRoot.GetSubNode("ConfigurationSetting").SetBool("KeepOnTop", true);
			}
		}

		/// <summary>
		/// A null lease gives the remoted object an unlimited lifetime, so a long-running client
		/// does not lose it to lease expiry.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
		
		/// <summary>
		/// Get/Set the GUI's server object ( always as object in order avoid
		/// dependencies to the server assemblies )
		/// </summary>
		public object Server
		{
			get
			{
				return m_server;
			}
			set
			{
				m_server = value;
			}
		}

		/// <summary>
		/// Returns the static instance regardless of which object it is called on.
		/// </summary>
		public SC2SAP Instance
		{
			get
			{
				return m_instance;
			}
		}

		/// <summary>
		/// Any failure, including no save issued yet, yields "" instead of an exception crossing
		/// the remoting boundary.
		/// </summary>
		public string DocPathName
		{
			get
			{
				try
				{
					return m_LastSaveActiveCommand.Command.DocPathName;
				}
				catch
				{
					return "";
				}
			}
		}

		/// <summary>
		/// The error is the numeric ArchivingErrorEnum value as a string; before any profile
		/// exists, the null reference is caught and "0" is returned.
		/// </summary>
		public string ErrorID
		{
			get
			{
				try
				{
					return m_ArchivingProfile.Error;
				}
				catch
				{
					return "0";
				}
			}
		}

		public string DocID
		{
			get
			{
				try
				{
					return m_ArchivingProfile.DocId;
				}
				catch
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Filled by SendDoc2DPInternal from the chosen document's index; "" when that document has
		/// no index.
		/// </summary>
		public string ReturnedBarcode
		{
			get
			{
				return m_ReturnedBarcode;
			}
		}

		/// <summary>
		/// Set by SendDoc2DPInternal to "PDF", "JPG", "FAX" or "".
		/// </summary>
		public  string DocFormat
		{
			get
			{
				return m_DocFormat;
			}
		}

		/// <summary>
		/// Reads a fresh configuration on every call and runs SendDoc2DPInternal synchronously on
		/// the GUI thread; WaitForInvoke then holds the caller while another state is on top.
		/// </summary>
		public void SendDoc2DP( string a_ArchiveID, string a_Note )
		{
			System.Diagnostics.Trace.WriteLine("SendDoc2DP");
			lock(this.Instance)
			{
				(this.Instance.Server as Control).Invoke
					(new SendDoc2DPDelegate(this.SendDoc2DPInternal), 
					new object[] {a_ArchiveID, a_Note, this.Config});

				WaitForInvoke();

				// restore if it has changed, otherwise set
				if(!m_bKeepOnTop)
				{
					FocusSAPWindow();
				}
				m_bKeepOnTop = true;
			}
		}

		/// <summary>
		/// Chooses the document, derives the barcode and format, optionally drops pages marked for
		/// deletion, builds the selection to send, and pushes StateGUIReleaseSimple to do the
		/// archiving.
		/// </summary>
		internal void SendDoc2DPInternal( string a_ArchiveID, string a_Note, ArchivingFromLeadingAppCfg cfg)
		{
			// A null State means the top state is not the browse state. The error is recorded only
			// if an earlier profile exists; otherwise ErrorID still returns "0".
			if(this.State == null)
			{
				if(m_ArchivingProfile != null)
				{
					m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.NO_PAGES_TO_SEND).ToString();
				}

				if(!m_bKeepOnTop)
				{
					FocusSAPWindow();
				}
				m_bKeepOnTop = true;
				System.Diagnostics.Trace.WriteLine("Scan in progress. Cannot archive");
				return;
			}

			// Only an empty note is replaced by NoteDefault; a null note passes through unchanged.
			m_ArchivingProfile = new ArchivingProfile(a_ArchiveID, 
				a_Note == "" ? cfg.NoteDefault : a_Note, 
				cfg.NoteFormat, 
				new ExportConfig(cfg.ExportConfig)
				);

			IDocument doc;
			using(new StockReadLock(this.State.Selection.PersistentStock))
			{
				try
				{
					// AllFromTop takes stock document 0, CurrentDocument takes selection item 0.
					// An empty stock or selection throws, and the outer catch reports
					// NO_PAGES_TO_SEND.
					doc = cfg.ArchivingSelection == ArchivingSelectionEnum.AllFromTop ? 
						this.State.Selection.PersistentStock.Stock.Documents[0] : this.State.Selection[0];

					if(doc.DocumentIndex != null)
					{
						m_ReturnedBarcode = doc.DocumentIndex.Index;
					}
					else
					{
						m_ReturnedBarcode = "";
					}

					string docType = string.Empty;
					// Case-insensitive, so "YES" also forces PDF without asking the exporter for
					// its type.
					if(string.Compare(cfg.ExportConfig.UseOCROptions, "yes", true) == 0)
					{
						m_DocFormat = PdfType;
					}
					else
					{
						try
						{
							IImageExport imageExport;
							imageExport = ImageExportFactory.Instance.GetImageExport(null, doc, 
															new ExportConfig(cfg.ExportConfig));
							docType = imageExport.DocType;
						}
						catch(Exception ex)
						{
							System.Diagnostics.Trace.WriteLine("Error while retrieving document format: " + ex.Message);
						}

						// Example: exporter type "JP2" gives DocFormat "JPG". If the exporter
						// throws, docType stays empty and falls through to the default case,
						// giving "".
						switch(docType)
						{
							case "FAX":
								m_DocFormat = "FAX";
								break;
							case "JPEG":
							case "JP2":
								m_DocFormat = "JPG";
								break;
							case PdfType:
								m_DocFormat = PdfType;
								break;
							default:
								m_DocFormat = string.Empty;
								System.Diagnostics.Trace.WriteLine("unknown document format: " + docType);
								break;
						}
					}
				}
				catch(Exception e)
				{
					Trace.WriteLine("Error during archive : " + e.Message);
					m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.NO_PAGES_TO_SEND).ToString();
					return;
				}
			}

			// Runs outside the read lock, under a write lock, because pages are removed from the
			// persistent stock.
			if(cfg.RemoveDeletedPages)
			{
				using(new StockWriteLock(this.State.Selection.PersistentStock))
				{
					//	delete masked pages from persistent stock
					for(int i = doc.PageCount - 1; i >= 0; --i)
					{
						IPage page = doc.PageAt(i);
						if(page.IsInGroup("marker:delete"))
						{
							doc.PageRemoveAt(i);
						}
					}
				}
			}

			IDocumentSelection selection = null;
			// If the UI selection holds exactly one document it is reused; otherwise the document
			// is sent in its own selection and removed from the UI selection.
			if(cfg.ArchivingSelection == ArchivingSelectionEnum.CurrentDocument)
			{
				if(this.State.Selection.Count == 1)
				{
					selection = this.State.Selection;
				}
				else
				{
					selection = new DocumentSelection(State.Selection.PersistentStock);
					selection.AddDocument(doc);
					State.Selection.Remove(doc, true);
				}
			}
			else // take all
			{
				using(new StockReadLock(this.State.Selection.PersistentStock))
				{
					try
					{
						// The UI selection is reused only when it is exactly the top document.
						// Every other case sends the top document in a separate selection and
						// leaves the UI selection untouched.
						if(this.State.Selection.Count == 1)
						{
							if(this.State.Selection.PersistentStock.Stock.Documents[0] == State.Selection[0])
							{
								selection = this.State.Selection;
							}
							else
							{
								// Separate document selection allows us to move the documents if it spans 
								// more than one
								selection = new DocumentSelection(State.Selection.PersistentStock);
								selection.AddDocument(doc);
							}
						}
						else
						{
							// Separate document selection allows us to move the documents if it spans 
							// more than one
							selection = new DocumentSelection(State.Selection.PersistentStock);
							selection.AddDocument(doc);
						}
					}
					catch(Exception e)
					{
						Trace.WriteLine("Error during archive : " + e.Message);
						m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.NO_PAGES_TO_SEND).ToString();
						return; 
					}
				}
			}

			// A snapshot of the current top window is passed to the pushed state; it stays null
			// when there is no top state.
			Image img = null;
			if (this.State.StateManager.TopState != null)
			{
				img = this.State.StateManager.TopState.GetWindowAsImage();
			}

			this.State.StateManager.SetWaitCursor(true);
			this.State.StateManager.EnableMenuAndKeyboard(false);
			// Menus and keyboard are disabled and the wait cursor is shown before the release
			// state takes over. That state receives m_ArchivingProfile, which ErrorID and DocID
			// read afterwards.
			this.State.StateManager.PushState(
				typeof (StateGUIReleaseSimple), 
				new object[]{this.State.AppGlobals, img, 
					this.State.StateManager, 
					selection,
					m_ArchivingProfile,
					null});
		}

		public void SaveActiveDoc( bool a_bRemove )
		{
			System.Diagnostics.Trace.WriteLine("SaveActiveDoc");
			lock(this.Instance)
			{
				(this.Instance.Server as Control).Invoke
					(new SaveActiveDelegate(this.SaveActiveDocInternal), 
					     new object[] {a_bRemove, this.Config.ExportConfig, SaveActive.Document});
				WaitForInvoke();
			}
		}

		/// <summary>
		/// Builds a profile with a fixed archive ID and no note, sets its error from the
		/// selection's page count, and pushes StateGUIManualOperation with a new SaveActiveDoc
		/// command.
		/// </summary>
		internal void SaveActiveDocInternal( bool a_bRemove, ExportConfiguration config, SaveActive what )
		{
			if (this.State == null)
			{
				return;
			}

			string strArchiveID = "9F196D6B-5489-4092-82E4-6EF81EBF88A8"; 
		
			m_ArchivingProfile = new ArchivingProfile(strArchiveID, 
				null,
				null,
				new ExportConfig(config) );

			try
			{
				if(what == SaveActive.Document)
				{
					// With Document, every page of each selected document joins that document's
					// page selection, so whole documents are saved rather than just the selected
					// pages.
					using(new StockReadLock(this.State.Selection.PersistentStock))
					{
						foreach (IDocument doc in this.State.Selection)
						{
							IPageSelection pageSelection = this.State.Selection.GetPageSelection(doc);
							foreach(IPage page in doc.Pages)
							{
								pageSelection.AddPage(page);
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine("Error during archive : " + e.Message);
				m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.TARGET_OR_COPY_IO_ERROR).ToString();
				return; 
			}
		
			// Zero selected pages records NO_PAGES_TO_SEND, yet the manual-operation state is
			// still pushed below.
			if(this.State.Selection.TotalPageCount == 0)
			{
				m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.NO_PAGES_TO_SEND).ToString();
			}
			else
			{
				m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.NO_ERROR).ToString();
			}
			try
			{
				Image img = null;
				if (this.State.StateManager.TopState != null)
				{
					img = this.State.StateManager.TopState.GetWindowAsImage();
				}
			
				this.State.StateManager.SetWaitCursor(true);
				this.State.StateManager.EnableMenuAndKeyboard(false);
			
				// Kept in a field so DocPathName can read the command's output path once the
				// operation has run.
				m_LastSaveActiveCommand = new SaveActiveDoc(a_bRemove, new ExportConfig(config) );

				// The UI selection serves as both source and target selection.
				this.State.StateManager.PushState( 
					typeof(StateGUIManualOperation), 
					new object[] {img, this.State.AppGlobals, 
						this.State.StateManager, 
						this.State.Selection, 		// source selection (UI)
                        this.State.Selection,		// target selection (global)
						m_LastSaveActiveCommand,
				
					});
			}
			catch(Exception e)
			{
				Trace.WriteLine("Error during archive : " + e.Message);
				m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.TARGET_OR_COPY_IO_ERROR).ToString();
			}
		}

		public void SaveActivePage( bool a_bRemove )
		{
			System.Diagnostics.Trace.WriteLine("SaveActivePage");
			lock(this.Instance)
			{
				(this.Instance.Server as Control).Invoke
					(new SaveActiveDelegate(this.SaveActiveDocInternal), 
					new object[] {a_bRemove, this.Config.ExportConfig, SaveActive.Page});
				WaitForInvoke();
			}
		}

		/// <summary>
		/// a_DocID is a zero-based index into the stock's documents. An index out of range or any
		/// other failure returns "". Unlike the send calls, this runs on the caller's thread under
		/// the stock read lock.
		/// </summary>
		public string GetGroupName( int  a_DocID )
		{
			try
			{
				lock(this.Instance)
				{
					using(new StockReadLock(this.State.Selection.PersistentStock))
					{
						return this.State.Selection.Stock.Documents[ a_DocID ].Group;
					}
				}
			}
			catch
			{	
				return "";
			}
		}

		public int GetNumberOfPages( int a_DocID)
		{
			try
			{
				lock(this.Instance)
				{
					using(new StockReadLock(this.State.Selection.PersistentStock))
					{
						return this.State.Selection.Stock.Documents[ a_DocID ].PageCount;
					}
				}
			}
			catch
			{	
				return 0;
			}
		}

		/// <summary>
		/// Counts pages whose image Marker equals 2; pages without an image are skipped, and any
		/// failure yields 0.
		/// </summary>
		private int GetNumberDelPagesInternal(int a_DocID)
		{
			int nDelPages = 0;
			try
			{
				using(new StockReadLock(this.State.Selection.PersistentStock))
				{
					IDocument doc = this.State.Selection.Stock.Documents[ a_DocID ];
					foreach( IPage page in doc.Pages)
					{
						if(page.Image != null)
							if( page.Image.Marker == 2 ) nDelPages ++;
					}
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine("Error during GetNumberDelPages : " + e.Message);
				nDelPages = 0;
			}

			return nDelPages;
		}

		/// <summary>
		/// Runs the count on the GUI thread. Invoke returns the delegate's int boxed as an object,
		/// which is unboxed here.
		/// </summary>
		public int GetNumberDelPages( int a_DocID )
		{
			int nDelPages = 0;
			lock(this.Instance)
			{
				Object retval = (this.Instance.Server as Control).Invoke
					(new GetNumberDelPagesDelegate(this.GetNumberDelPagesInternal), 
					new object[] {a_DocID});
				WaitForInvoke();
				nDelPages = (int)retval;
			}

			return nDelPages;
		}

		public string GetFormat( int a_DocID)
		{
			try 
			{
				lock(this.Instance)
				{
					using(new StockReadLock(this.State.Selection.PersistentStock))
					{
						string docType;
						IImageExport imageExport;
						// The format comes from the whole current selection and the configured
						// export settings.
						imageExport = ImageExportFactory.Instance.GetImageExport(null, this.State.Selection, 
							new ExportConfig(this.Config.ExportConfig));
						docType = imageExport.DocType;
						return docType;
					}
				}
			}
			catch
			{	
				return "";
			}
		}

		public string GetBarcode( int  a_DocID )
		{
			try
			{
				lock(this.Instance)
				{
					using(new StockReadLock(this.State.Selection.PersistentStock))
					{
						// A document without a DocumentIndex throws here and so returns "".
						return this.State.Selection.Stock.Documents[ a_DocID ].DocumentIndex.Index;
					}
				}
			}
			catch
			{
				return "";
			}
		}

		public bool CanBeArchived( int a_DocID)
		{
			try
			{	
				lock(this.Instance)
				{
					using(new StockReadLock(this.State.Selection.PersistentStock))
					{
						return InternalCanBeArchived(this.State.Selection.Stock.Documents[ a_DocID ]);
					}
				}
			}
			catch
			{	
				return false;
			}
		}

		/// <summary>
		/// True when every page that has an image shares one BitsPerSample value. For example,
		/// values 1, 1, 8 return false at the third page. A document with no imaged pages returns
		/// true, and an exception returns false.
		/// </summary>
		internal static bool InternalCanBeArchived(IDocument document)
		{
			int bps = 0;
			try
			{ 
				foreach(IPage page in document.Pages)
				{
					if(page.Image != null)
					{
						if (bps == 0)
						{
							bps = page.Image.BitsPerSample;
						}
						else if (bps != page.Image.BitsPerSample)
						{
							// inhomogenous document. Bits per pixel value differ
							return false;
						}
					}
				}
			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLine("Error during CanBeArchived : " + e.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// a_StartFrom 0 means AllFromTop; any other value means CurrentDocument.
		/// </summary>
		public void SendDoc2DPEx( string a_ArchiveId, string a_Note, int a_StartFrom, bool a_ReturnIndex, bool a_RemoveDeletedPages)
		{
			System.Diagnostics.Trace.WriteLine("SendDoc2DPEx");
			lock(this.Instance)
			{
				// Config builds a new object on each read, so these overrides affect only this
				// call.
				ArchivingFromLeadingAppCfg cfg = this.Config;
				cfg.ArchivingSelection = a_StartFrom == 0 ? ArchivingSelectionEnum.AllFromTop : ArchivingSelectionEnum.CurrentDocument;
				cfg.RemoveDeletedPages = a_RemoveDeletedPages;

				(this.Instance.Server as Control).Invoke
					(new SendDoc2DPDelegate(this.SendDoc2DPInternal), 
					new object[] {a_ArchiveId, a_Note, cfg});

				WaitForInvoke();
			}
		}

		public void SendDoc2DPCfg( string a_ArchiveID, string a_Note, 
			[MarshalAs(UnmanagedType.IUnknown)] object a_Config)
		{
			System.Diagnostics.Trace.WriteLine("SendDoc2DPCfg");
			lock(this.Instance)
			{
				ArchivingFromLeadingAppCfg cfg = this.Config;
				// Export settings are replaced only when the argument is an ExportConfig; any
				// other object keeps the configured settings.
				if(a_Config is ExportConfig)
				{
					cfg.ExportConfig = (a_Config as ExportConfig).ExportConfiguration;
				}

				(this.Instance.Server as Control).Invoke
					(new SendDoc2DPDelegate(this.SendDoc2DPInternal), 
					new object[] {a_ArchiveID, a_Note, cfg});

				WaitForInvoke();
			}
		}


		public void SendDoc2DPExCfg( string a_ArchiveId, string a_Note, int a_StartFrom, bool a_ReturnIndex, 
			bool a_RemoveDeletedPages, [MarshalAs(UnmanagedType.IUnknown)] object a_Config)
		{
			System.Diagnostics.Trace.WriteLine("SendDoc2DPExCfg");
			lock(this.Instance)
			{
				ArchivingFromLeadingAppCfg cfg = this.Config;
				cfg.ArchivingSelection = a_StartFrom == 0 ? ArchivingSelectionEnum.AllFromTop : ArchivingSelectionEnum.CurrentDocument;
				cfg.RemoveDeletedPages = a_RemoveDeletedPages;
				if(a_Config is ExportConfig)
				{
					cfg.ExportConfig = (a_Config as ExportConfig).ExportConfiguration;
				}

				(this.Instance.Server as Control).Invoke
					(new SendDoc2DPDelegate(this.SendDoc2DPInternal), 
					new object[] {a_ArchiveId, a_Note, cfg});

				WaitForInvoke();
			}
		}

		public void SaveActiveDocCfg( bool a_bRemove, [MarshalAs(UnmanagedType.IUnknown)] object a_Config)
		{
			System.Diagnostics.Trace.WriteLine("SaveActiveDocCfg");

			lock(this.Instance)
			{
				// Defaults to a copy of the configured export settings, replaced by the caller's
				// object when it is an ExportConfig.
				ExportConfig cfg = new ExportConfig(this.Config.ExportConfig);
				if(a_Config is ExportConfig)
				{
					cfg = a_Config as ExportConfig;
				}

				(this.Instance.Server as Control).Invoke
					(new SaveActiveDelegate(this.SaveActiveDocInternal), 
					new object[] {a_bRemove, cfg.ExportConfiguration, SaveActive.Document});
				
				WaitForInvoke();
			}
		}

		public void SaveActivePageCfg( bool a_bRemove, [MarshalAs(UnmanagedType.IUnknown)] object a_Config)
		{
			System.Diagnostics.Trace.WriteLine("SaveActivePageCfg");

			lock(this.Instance)
			{
				ExportConfig cfg = new ExportConfig(this.Config.ExportConfig);
				if(a_Config is ExportConfig)
				{
					cfg = a_Config as ExportConfig;
				}

				(this.Instance.Server as Control).Invoke
					(new SaveActiveDelegate(this.SaveActiveDocInternal), 
					new object[] {a_bRemove, cfg.ExportConfiguration, SaveActive.Page});
				
				WaitForInvoke();
			}
		}

		/// <summary>
		/// Forwards only the archive ID and note to SendDoc2DP.
		/// </summary>
		public void SendDoc2Archive( string a_ArchiveID, string a_reserved, string a_URL, string a_note )
		{
			System.Diagnostics.Trace.WriteLine("SendDoc2Archive");
			SendDoc2DP(a_ArchiveID, a_note);
		}


		/// <summary>
		/// Selects the document at index a_DocID, focuses page a_PageID and copies the result into
		/// the UI selection under a write lock. The outcome is recorded as NO_ERROR or
		/// SEND_MODULE_ERROR in a fresh profile.
		/// </summary>
		private void SelectDocInternal(int a_DocID, int a_PageID)
		{
			if (this.State == null)
			{
				return;
			}

			try
			{
				string strArchiveID = "9F196D6B-5489-4092-82E4-6EF81EBF88A8"; 
		
				m_ArchivingProfile = new ArchivingProfile(strArchiveID, 
					null,
					null,
					new ExportConfig(this.Config.ExportConfig));

				using(new StockWriteLock(this.State.Selection.PersistentStock))
				{
					DocumentSelection selection = new DocumentSelection(State.Selection.PersistentStock);
					SelectionOperation.SelectDocAtIndex(selection, a_DocID, a_PageID);
					// The focus is set from the temporary selection before CopyFrom replaces the
					// UI selection's contents.
					State.Selection.SetFocus(selection[0], selection[0].PageAt(a_PageID));
					State.Selection.CopyFrom(selection);
				}
				m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.NO_ERROR).ToString();
			}
			catch(Exception e)
			{
				Trace.WriteLine("Error during select document operation : " + e.Message);
				m_ArchivingProfile.Error = ((int)ArchivingErrorEnum.SEND_MODULE_ERROR).ToString();
			}
		}

		public void SelectDoc( int a_DocID, int a_PageID)
		{
			System.Diagnostics.Trace.WriteLine("SelectDoc");
			lock(this.Instance)
			{
				(this.Instance.Server as Control).Invoke
					(new SelectDelegate(this.SelectDocInternal), 
					new object[] {a_DocID, a_PageID});
				
				WaitForInvoke();
			}
		}

		/// <summary>
		/// Polls every 10 ms until the top state is StateBrowseDocuments again.
		/// </summary>
		private void WaitForInvoke()
		{
			while(this.State == null)
			{
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Null whenever the top state is anything other than StateBrowseDocuments.
		/// </summary>
		private StateBrowseDocuments State
		{
			get
			{
				return (this.Instance.Server as IStateManager).TopState as StateBrowseDocuments;
			}
		}

		/// <summary>
		/// Filled from the extension's configuration node; if the transform fails, the error is
		/// traced and the partly or wholly default object is still returned.
		/// </summary>
		private ArchivingFromLeadingAppCfg Config
		{
			get
			{
				ArchivingFromLeadingAppCfg cfg = new ArchivingFromLeadingAppCfg();
				try
				{
					ConfigNodeOperations.Transform(cfg, Extension.ConfigNode, false);
				}
				catch(Exception ex)
				{
					Trace.WriteLine(ex.Message + Environment.NewLine + ex.StackTrace);
				}
				return cfg;
			}
		}

		/// <summary>
		/// Implementation only for SAPGUI since the other Leading apps do not have 
		/// a windowname
		/// Brings the window to top
		/// </summary>
		private void FocusSAPWindow()
		{
			// Looks up the window by class name, ignoring its title; a zero handle means no such
			// window, and nothing is raised.
			IntPtr hWindow = FindWindow("SAP_FRONTEND_SESSION", null);
			if(!hWindow.Equals(new IntPtr(0)))
			{
				SetForegroundWindow(hWindow);
			}
		}
	}
}
