/*
 * Wraps another ProcessingCore so that scanning runs against a Livelink session and exports to one
 * Livelink folder instead of to configured export subprofiles. Update takes the launch parameters,
 * opens the session on the static SessionManager, and builds an in-memory indexing mask from the
 * folder's category attributes, with a DocumentName field first. Profile queries return
 * LivelinkProfile wrappers, and their release calls come back to ExecuteRelease. ExecuteRelease
 * starts an Exporting thread that saves each selected document, records it through the base's
 * statistics and archive logging, and removes it from the stock. Update and the export thread lock
 * the same instance, and most other members forward to the base.
 */
using System;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Threading;
using System.Security;

using Nordaza.Clients.ClientsSettings;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

using Nordaza.Scan.Extension.Livelink;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Export;

namespace Nordaza.Scan.App
{
	public class LivelinkProcessing : ProcessingCore, IDisposable
	{
		/// <summary>
		/// Stock that the export thread removes saved documents from. It is kept separately from
		/// the stock reached through the document selection.
		/// </summary>
		IPersistentStock  m_persistentStock = null;
		/// <summary>
		/// Decorated core that receives every call not redirected here. It is null after Dispose.
		/// </summary>
		ProcessingCore    m_base = null;
		/// <summary>
		/// Only the "LivelinkBrowserIntegration" subnode is kept. Its "ExportFormat" child is
		/// written by ConfigureExportFormat and read by each export.
		/// </summary>
		IConfigNode       m_configRoot = null;

		/// <summary>
		/// Single instance handed out by GetSubProfileInfos; GetSubProfileInfo builds a fresh one
		/// instead.
		/// </summary>
		public readonly LivelinkSubProfile m_subProfile;

		/// <summary>
		/// Indexing mask served through IndexingConfiguration. It stays empty until Update runs,
		/// and each Update serializes a new mask into it.
		/// </summary>
		IConfigNode       m_indexingConfiguration = new MemoryConfigNode();

		/// <summary>
		/// Null until the first Update. ExecuteRelease passes it to the export thread, which reads
		/// the folder IDs from it, so Update must run before any release.
		/// </summary>
		LivelinkScan.ExecuteEventArgs m_llParams;

		public LivelinkProcessing(IConfigNode                 configRoot, 
								  IPersistentStock            a_persistentStock, 
								  Nordaza.Scan.ScanProcessing.ProcessingCore a_base)
		{
			m_configRoot = configRoot.GetSubNode("LivelinkBrowserIntegration");
			m_persistentStock = a_persistentStock;
			m_base = a_base;
			m_subProfile = new LivelinkSubProfile();
		}

		public void Update(LivelinkScan.ExecuteEventArgs llParams)
		{
			lock(this)
			{
				m_llParams = llParams;

                // conversion of parameters
                string name = m_llParams.userName == "" ? null : m_llParams.userName;
                SecureString pw = m_llParams.password.Length > 0 ? m_llParams.password : null;
                string server = m_llParams.server;
                int port = m_llParams.port;
                string cwsurl = m_llParams.cgiScript != null ? ((m_llParams.protocol == LivelinkScan.Protocol.HTTPS) ? "https" : "http") + "://" + m_llParams.server + ":" + m_llParams.port + m_llParams.cgiScript : null;

                // Empty user names become null. Plain HTTP selects ConnectionType.OTCS and any
                // other protocol selects CWS.
                LLConnectInfo lci =
                    new LLConnectInfo(name,
                        pw,
                        server,
                        port,
                        cwsurl,
                        m_llParams.protocol == LivelinkScan.Protocol.HTTPS,
                        m_llParams.verifyServerCert,
                        m_llParams.certPath,
                        m_llParams.protocol == LivelinkScan.Protocol.HTTP ? ConnectionType.OTCS : ConnectionType.CWS,
                        null,
                        false,
                        m_llParams.httpUsername == "" ? null : m_llParams.httpUsername,
                        m_llParams.httpPassword.Length > 0 ? m_llParams.httpPassword : null);

                // The flag is static, so it is reset on every call; otherwise a ticket cookie from
                // an earlier Update would keep REST switched on.
                SessionManager.UseRESTImplementation = false;
                if (!string.IsNullOrEmpty(m_llParams.cookie))
                {
                    // A cookie such as "otcsticket:abc" is cut after its first colon to "abc" and
                    // switches to the REST implementation. Any other cookie is passed through
                    // whole.
                    if (m_llParams.cookie.StartsWith("otcsticket:"))
                    {
                        int p = m_llParams.cookie.IndexOf(':');
                        lci.cookie = m_llParams.cookie.Substring(p + 1);

                        SessionManager.UseRESTImplementation = true;
                    }
                    else
                    {
                        lci.cookie = m_llParams.cookie;
                    }
                }
                else
                {
                    lci.cookie = string.Empty;
                }
                lci.tptcookie = m_llParams.tptcookie == "" ? null : m_llParams.tptcookie;

				// The session is stored statically, and the export thread reads it at save time,
				// so each Update replaces the session used by later exports.
				SessionManager.Session = SessionManager.GetApiManager().GetSession(lci);

				// read document attributes from Livelink:
				Nordaza.Scan.Indexing.Import.Livelink.LivelinkImport llimport = new Nordaza.Scan.Indexing.Import.Livelink.LivelinkImport(SessionManager.Session);
				IndexingMaskConfig indexingConfiguration = new IndexingMaskConfig();
				// Attributes are read from the target folder itself, described as a folder item
				// with the given folder ID.
				ArrayList attrs = llimport.GetAttributes(new Item(null, -1, m_llParams.folderID, null, EObjectType.Folder, 0));
				foreach (Indexing.Field attr in attrs)
				{
					// check whether the .name begins with catid: and contains an attribute listed
					// in m_llParams.attributes. If so, set it's init script from llparms
					int pos = attr.Name.IndexOf(":");
					if (pos != -1)
					{
						string name1 = attr.Name.Substring(pos + 1);
						int pos1 = attr.Name.IndexOf(".");
						if(pos1!=-1 && pos1 < pos)
							pos = pos1;
						long catid = 0;
						try
						{
							catid = long.Parse(attr.Name.Substring(0, pos));
						}
						catch(Exception)
						{
							continue;
						}
						// The first parameter attribute with the same category and name wins. A
						// null initScript leaves the field's existing script in place.
						foreach (LivelinkScan.Attribute la in llParams.attributes)
						{
							if (la.catID == catid && la.name == name1)
							{
								if (la.initScript != null)
									attr.InitScript = la.initScript;
								break;
							}
						}
					}
				}
				// create a document name field, update it's init script and add it as the first field
				indexingConfiguration.Fields.Add(new Field("DocumentName", StringTable.GetString("DocumentName"), new Nordaza.Scan.Indexing.FieldTypes.FieldTypeString(), true));
				((Field)(indexingConfiguration.Fields[0])).InitScript = m_llParams.nameScript;
				indexingConfiguration.Fields.AddRange(attrs);
				// The finished mask replaces what IndexingConfiguration hands to every
				// LivelinkProfile.
				indexingConfiguration.Serialize(m_indexingConfiguration);
			}
		}

		// ProcessingCore overrides:

		// forwarded
		public IManualOperation GetManualOperation(string UID)
		{
			return m_base.GetManualOperation(UID);
		}

		public event ProfileChangedEventHandler ProfileChanged;

		public ISubProfileInfo[] GetSubProfileInfos(ESubProfileType eType)
		{
			// Export subprofiles are limited to the fixed Livelink one; every other type comes
			// from the base.
			if (eType == ESubProfileType.Export)
			{
				// return only the fixed Livelink subprofile:
				return new ISubProfileInfo[] {m_subProfile};
			}

			return m_base.GetSubProfileInfos(eType);
		}
		
		/// <summary>
		/// Each base profile is wrapped so that its export and release go through this class while
		/// its input stays with the base.
		/// </summary>
		public IProfileInfo[] GetProfileInfos()
		{
			// decorate from base:

			IProfileInfo[] baseInfos = m_base.GetProfileInfos();
			IProfileInfo[] myInfos = new IProfileInfo[baseInfos.Length];
			for (int i=0 ; i < baseInfos.Length ; ++i)
			{
				myInfos[i] = new LivelinkProfile(this, baseInfos[i]);
			}
			return myInfos;
		}

		// forwarded property
		public string SelectedProfile
		{
			get  { return m_base.SelectedProfile; }
			set  { m_base.SelectedProfile = value; }
		}

		public IManualOperation[] GetManualOperations()
		{
			return m_base.GetManualOperations();
		}

		public void ReloadConfiguration()
		{
			m_base.ReloadConfiguration();
		}

		public IProfileInfo GetProfileInfo(string UID)
		{
			// A new wrapper is built on every call, so callers should not compare the returned
			// objects by reference.
			return new LivelinkProfile(this, m_base.GetProfileInfo(UID));
		}

		public ISubProfileInfo GetSubProfileInfo(ESubProfileType eType, string UID)
		{
			if (eType == ESubProfileType.Export)
			{
				// Any other export UID throws, because only the fixed Livelink subprofile exists
				// in this mode.
				if (UID != LivelinkProfile.LivelinkExportUID)
					throw new ApplicationException("Archivation subprofile " + UID +  " not available in LL integration mode");
				return new LivelinkSubProfile();
			}
			return m_base.GetSubProfileInfo(eType, UID);
		}

		public bool ConfigureProfile(IntPtr HWND)
		{
			return m_base.ConfigureProfile(HWND);
		}

		public bool ConfigureSubProfile(ESubProfileType eType, IntPtr HWND)
		{
			// The export subprofile cannot be configured here; the export format is set through
			// ConfigureExportFormat instead.
			if (eType == ESubProfileType.Export)
			{
				return false;
			}
			return m_base.ConfigureSubProfile(eType, HWND);
		}

		public bool ManageProfiles(IntPtr HWND)
		{
			return m_base.ManageProfiles(HWND);
		}

		public void AddPageArchivedToStats(IntPtr NoOfPages)
		{
			m_base.AddPageArchivedToStats(NoOfPages);
		}

		public void AddArchivedKBToStats(IntPtr AmountOfKB)
		{
			m_base.AddArchivedKBToStats(AmountOfKB);
		}

		public int ArcLogShowDialog(IntPtr HWND)
		{
			return m_base.ArcLogShowDialog(HWND);
		}

		public int ArcLogPing()
		{
			return m_base.ArcLogPing();
		}

		public int ArcLogAddDoc(string sTimeStamp, int iPages, string sIndex, string sGroup, string sBatch,
							    string sFolder, string sUser, string sMachine, string sType, string sTarget)
		{
			return m_base.ArcLogAddDoc(sTimeStamp, iPages, sIndex, sGroup, sBatch, sFolder, sUser, sMachine, sType, sTarget);
		}

		/// <summary>
		/// After disposal m_base is null, so the forwarding members can no longer be used.
		/// </summary>
		public void Dispose()
		{
			if (m_base is IDisposable)
			{
				(m_base as IDisposable).Dispose();
				m_base = null;
			}
		}


		//
		// Own methods
		//

		public void ConfigureExportFormat(IWin32Window parent)
		{
			// The settings are written back to the same "ExportFormat" subnode only when the
			// dialog ends with OK. The export thread reads them from there.
			ExportConfig config = new ExportConfig(m_configRoot.GetSubNode("ExportFormat"));
			if (config.ConfigureExportWithParent(parent.Handle, true) == System.Windows.Forms.DialogResult.OK)
			{
				config.SerializeConfiguration(m_configRoot.GetSubNode("ExportFormat"));
			}
		}


		public void ExecuteRelease(IDocumentSelection         documentSelection,
								   IIndexingValues            indexingValues,
								   IntPtr                     HWND,
								   Nordaza.Scan.ScanCore.Operations.IManualOperationCallback  operationCallback)
		{
			// The lock here covers the Exporting constructor, which starts its own thread. The
			// export thread takes the same lock while it saves, so Update waits for it.
			lock(this)
			{
				// start a thread and execute the processing
				new Exporting(m_llParams, documentSelection, indexingValues, HWND, operationCallback, m_configRoot, m_persistentStock, this);
			}
		}

		/// <summary>
		/// Returns the node that Update fills, so readers see whatever the latest Update
		/// serialized.
		/// </summary>
		public IConfigNode IndexingConfiguration
		{
			get { return m_indexingConfiguration; }
		}


		// private nested classes:

		class Exporting
		{
			LivelinkScan.ExecuteEventArgs m_llParams;

			private IDocumentSelection         m_documentSelection;
			private IIndexingValues            m_indexingValues;
			private IntPtr                     m_HWND;
			private IManualOperationCallback   m_operationCallback;
			private IConfigNode                m_configRoot;
			private IPersistentStock           m_persistentStock;
			private LivelinkProcessing         main_instance;

			public Exporting(LivelinkScan.ExecuteEventArgs llParams,
							 IDocumentSelection         documentSelection,
							 IIndexingValues            indexingValues,
							 IntPtr                     HWND,
							 IManualOperationCallback   operationCallback,
							 IConfigNode                configRoot,
							 IPersistentStock           persistentStock, 
							 LivelinkProcessing         mainInstance)
			{
				m_llParams = llParams;
				m_documentSelection = documentSelection;
				m_indexingValues = indexingValues;
				m_HWND = HWND;
				m_operationCallback = operationCallback;
				m_configRoot = configRoot;
				m_persistentStock = persistentStock;

				// The cultures are copied from the calling thread so that StringTable messages and
				// formatting on the export thread match the UI.
				m_exportThread = new Thread(new ThreadStart(ExportThread));
				m_exportThread.Name = "LL exporting";
				m_exportThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
				m_exportThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
				
				main_instance = mainInstance;

				// The thread is started last, after every field, main_instance included, has been
				// set.
				m_exportThread.Start();
			}

			Thread m_exportThread;

			void ExportThread()
			{
				try
				{
					// This lock is held for the whole batch, so an Update waits until every
					// document is done.
					lock(main_instance)
					{
					// create export config
					ExportLivelinkConfig config = new ExportLivelinkConfig();
					config.VersionWarning = true;
					config.AlreadyExists = true;
					// This matches the name of the DocumentName field that Update puts first in
					// the indexing mask.
					config.DocumentName = "<DocumentName>";
					config.DynamicFolder = "";
					config.FolderID = m_llParams.folderID;
					config.FolderVolID = m_llParams.folderVolID;
					config.StartWorkflow = false;
					config.ExportConfig = new ExportConfig(m_configRoot.GetSubNode("ExportFormat"));

					// init
					LivelinkExport export = new LivelinkExport();
					int docCounter = 0;
					// The total is taken once before the loop and shrinks by one for each document
					// that fails.
					int docCount = m_documentSelection.Count;

					// One timestamp is taken for the whole batch, so every archive-log record of
					// this release carries the same millisecond-precision time.
					String ArchivingDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

					// try saving
					m_documentSelection.PersistentStock.UseColorImage = true;
					foreach(IDocument doc in m_documentSelection)
					{
						string message;
						int size = 0;
						IntPtr pageCount=IntPtr.Zero;
						IntPtr memsize=IntPtr.Zero;

						// Ping Archive Logging server
						if (main_instance.ArcLogPing() != 0)
						{
							Trace.WriteLine("Archive Logging subsytem not ready. Archiving is cancelled", "2.LOGSEV");

							// put a message box to interrupt user
							message = StringTable.GetString("MSG_ARCLOG_NOT_READY");
							MessageBox.Show(new WindowWrapper(m_HWND),
								message,
								StringTable.GetString("ArchivingError"),
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
							
							// get out of this
							return;
						}

						// try save it
						EResult result = export.Save(SessionManager.Session, config, doc, m_persistentStock, m_indexingValues, out size, out message);
						if (result == EResult.Ok)
						{
							// get archiving information

							// mandantory columns
							string strUser = System.Environment.UserName;
							string strMachine = System.Environment.MachineName;
							string strType = "CS_WebModule";
							
							// not required columns
							string strTarget = "";
							int iNoOfPages = 0;

							// get from PS
							string strIndex = "";
							string strGroup = "";
							string strBatch = "";
							string strFolder = "";

							// fill obtained informations in Document Model
							using (new StockReadLock(m_documentSelection.PersistentStock))
							{
								// Get Page count
								pageCount = new IntPtr(doc.PageCount);
								memsize = new IntPtr(size / 1024);

								iNoOfPages = doc.PageCount;
								strIndex = doc.DocumentIndex.Index;
								strGroup = doc.Group;
								strBatch = doc.ScanBatch;
								strFolder = doc.ScanFolder;
							}

							// increase pages count in statistics
							main_instance.AddArchivedKBToStats(memsize);							
							main_instance.AddPageArchivedToStats(pageCount);

							// Archive Logging Server "Add Document" record creation
							if (main_instance.ArcLogAddDoc(ArchivingDate, iNoOfPages, strIndex, strGroup, strBatch,
								strFolder, strUser, strMachine, strType, strTarget) != 0) 
							{
								// Failed to put an entry in Archiving Logging DB
								Trace.WriteLine("Archive Logging failed to add record. Archiving is cancelled", "2.LOGSEV");
								
								// put a message box to interrupt user
								message = StringTable.GetString("MSG_ARCLOG_FAILED");
								MessageBox.Show(new WindowWrapper(m_HWND),
									message,
									StringTable.GetString("ArchivingError"),
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
							
								// get out of this
								return;
							}

							// now release the used pages
							m_documentSelection.Remove(doc, false);
							using (new StockWriteLock(m_persistentStock))
							{
								m_persistentStock.Stock.DocumentRemoveAt(m_persistentStock.Stock.DocumentIndexOf(doc));
							}

							// report progress
							m_operationCallback.Progress(++docCounter, docCount);
						}
						else
						{
							// A failed document leaves the selection and the total shrinks: with 3
							// of 5 done, a failure reports 3 of 4. Skipped goes on to the next
							// document, Aborted stops without a message, and any other result
							// shows Save's message and stops.
							m_documentSelection.Remove(doc, true);
							// report progress
							m_operationCallback.Progress(docCounter, --docCount);

							// skipped document: go on with the next one
							if (result == EResult.Skipped)
								continue;

							// abort?
							if (result == EResult.Aborted)
								break;

							// big error: handle it using message box (modal, to be MT-safe !!)
							MessageBox.Show(new WindowWrapper(m_HWND),
											message,
											StringTable.GetString("ArchivingError"),
											MessageBoxButtons.OK, 
											MessageBoxIcon.Warning);
							break;
						}
					}
					}
				}
				finally
				{
					// This runs on every exit, including a return or an exception, so the callback
					// always gets Finished.
					m_documentSelection.PersistentStock.UseColorImage = false;
					// back to parent
					m_operationCallback.Finished(m_documentSelection);
				}
			}
		}

	}
}
