/*
 * Exposes scanning, archiving and configuration commands to COM scripts by driving a processing
 * core over a persistent page store. Init must run first: it sets up tracing, takes a named system
 * mutex so only one instance runs, makes this assembly's folder the working directory, opens
 * registry nodes and the store, and builds the settings, extension manager and processing core.
 * Scan, Archive, ManualOperation and GetProfileId use that shared state and block until their
 * operation finishes; on an exception they call Exit and throw a COMException. Exit flushes,
 * compacts and disposes the store, closes the mutex and removes the trace listener.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Configuration;
using System.Threading;
using System.Reflection;

using Nordaza.Scan.ScanProcessing;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.App;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Sysinfo;
using Nordaza.Scan.Extension;
using Nordaza.Clients.CommonLibrary.MemoryDiag.MemoryInfo2;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Security;

namespace Nordaza.Scan.ScanProcessingScript
{

  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [Guid("4061F802-4B81-4D5C-9941-FACBC3FC4D1E")]
  [ProgId("NORDAZA.ScanProcessingScript")]
  public class ScanProcessingScript : IScanProcessingScript
  {

    // fields

    private string m_strErrorMessage = string.Empty;
    /// <summary>
    /// Set by Init and cleared by Exit; Init refuses to run while it is set, so a new Init is
    /// accepted only after Exit.
    /// </summary>
    private bool m_bInitialized;
    /// <summary>
    /// Name of the system-wide mutex; if a mutex with this name already exists, Init stops.
    /// </summary>
    const string ESC_APPLICATION_MUTEX = "EnterpriseScanRunning";
    /// <summary>
    /// Created by Init with initial ownership and closed by Exit.
    /// </summary>
    private System.Threading.Mutex m_EscRunningMutex;
    private PersistentStock m_stock;
    /// <summary>
    /// Read from the registry in Init; OpenDirectory takes it by ref and can rewrite it, and Exit
    /// passes the resulting value to CheckAndCompactStorage.
    /// </summary>
    private string m_sStoragePath = string.Empty;
    private ProcessingCore m_ProcessingCore;
    private ExtensionManager m_ExtensionManager;
    private CCTraceListener m_Listener;
    private GroupSettings m_GroupSettings;
    private ScanBatchSettings m_BatchSettings;
    private ScanFolderSettings m_FolderSettings;
    private IndexSettings m_IndexSettings;
    /// <summary>
    /// Mode handed to each Archive callback; SetSilentArchiveMode keeps it in the range 0 to 2, and
    /// the default is 0.
    /// </summary>
    private int m_nSilentArchiveMode;

    /// <summary>
    /// Three registry nodes named by hive and branch: the Scan\HKLM key under the local machine,
    /// the same key under the current user, and the current user's Scan\HKCU key. Most settings
    /// come from the current-user HKLM branch, while extensions read all three.
    /// </summary>
    private IConfigNode a_NodeHklmHklm;
    private IConfigNode a_NodeHkcuHklm;
    private IConfigNode a_NodeHkcuHkcu;

    /// <summary>
    /// Native initializer of the areas manager; Init calls it last, passing the AreasManager
    /// subnode.
    /// </summary>
    [DllImport("AreasMgr.dll")]
    private static extern void SAInit(IConfigNode configNode);


    /// <summary>
    /// Each new instance adds its own subscription to the application domain's AssemblyResolve
    /// event.
    /// </summary>
    public ScanProcessingScript()
    {
      m_nSilentArchiveMode = 0;

      // Hook Assembly.Resolve event of current domain
      System.AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ScriptResolveEventHandler);
    }

    /// <summary>Our own assembly resolve event handler for the case that the runtime is unable to
    /// locate Nordaza.Scan.Extension.

    /// This is necessary because EntScanMmc is not running in the context of our scanAppDir SetCurrDir,
    /// while our libraries reside in that dir and Nordaza.Scan.Extension.Dll, which is referenced
    /// by Nordaza.Scan.ScanProcessing.dll, can be resolved only by guessing the right relative path.
    /// We still need to reference the right version explicitly, so that projects joining versions dont 
    /// break our building process.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    /// <returns>The assembly that resolves the type, assembly, or resource; or null if the assembly cannot be resolved.</returns>
    static Assembly ScriptResolveEventHandler(object sender, ResolveEventArgs args)
    {
      try
      {
        Trace.WriteLine("Resolving assembly " + args.Name, "6.LOGSEV");
        if (args.RequestingAssembly != null)
        {
          Trace.WriteLine("Requested by " + args.RequestingAssembly, "6.LOGSEV");
        }
        string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        AssemblyName asname = new AssemblyName(args.Name);
        string filename = asname.Name + ".dll";
        string assemblyPath = Path.Combine(path, filename);

        
        // Returning null lets the runtime go on with its normal failure for that name rather than
        // throwing from the handler.
        if (!File.Exists(assemblyPath))
        {
          Trace.WriteLine("Ignore non existing assembly: " + assemblyPath, "7.LOGSEV");
          return null;
        }

        Trace.WriteLine("AssemblyPath = " + assemblyPath, "6.LOGSEV");
        // Loads whatever file sits at that path; the requested version is not compared with the
        // file's here.
        Assembly asm = Assembly.LoadFrom(assemblyPath);
        return asm;
      }
      catch (Exception ex)
      {
        // Any load error is logged and turned into null, so the handler itself never throws.
        Trace.WriteLine("Exception when loading assembly: " + ex.Message, "2.LOGSEV");
        return null;
      }
    }

    // IScanProcessingScript implementation

    public void Init()
    {
      #region INIT
      // switch logger into 'silent' mode
      NativeMethods.SetLogSilentModeW(true);
      // Both native loggers are silenced before the double-init check, so a refused second call
      // still switches them.
      NativeMethods.SetLogSilentModeA(true);

      if (m_bInitialized)
      {
        Trace.WriteLine("usage error. already initialized. 2nd init cancelled.", "2.LOGSEV");
        throw new COMException("double init error. bailing out.");
      }
      m_bInitialized = true;

      // The listener is added before the host and memory diagnostics below so that they reach the
      // log; Exit removes it again.
      m_Listener = new CCTraceListener();
      System.Diagnostics.Trace.Listeners.Add(m_Listener);
      Trace.WriteLine("OLE Command init after defining trace listener ", "4.LOGSEV");

      // reveal some magic infos early, even before someone invokes a single ole api call.

      string archinfo = "x86";
      if (System.Environment.Is64BitProcess)
        archinfo = "x64";

      Trace.WriteLine("TraceListener added: " + Query.BuildNumber + " (" + archinfo + ")"
        + " - SILENT", "4.LOGSEV");
      Trace.WriteLine("ComponentRevisions: " + Query.GetComponentRevisions(false), "4.LOGSEV");

      Trace.WriteLine("LocaleInfo: " + Query.GetLocaleInfo(), "4.LOGSEV");
      Trace.WriteLine("HostInfo: " + Query.GetHostFQDN_MD5(), "4.LOGSEV");

      int cpucount = 0;
      bool bAppMoP = Query.CheckAppMoP_ESC(true, ref cpucount);

      AppMemInfoBasic appmem = new AppMemInfoBasic();
      Trace.WriteLine("MemInfo: " + appmem.GetCoreSpecs(), "4.LOGSEV");

      UserRights acc = new UserRights();
      Trace.WriteLine("FullAccess: " + acc.IsUserAdministrator(false), "4.LOGSEV");
      
      // Create mutex so that only one instance of this application is running.
      if (!CreateEnterpriseScanRunningMutex())
      {
        Trace.WriteLine("Exiting the application as EnterpriseScan is already running. Please, check the log file.", "2.LOGSEV");
        // Exit runs before the throw so a refused start still releases what exists so far,
        // including the mutex handle and the listener.
        Exit();
        throw new COMException("Exiting the application as EnterpriseScan is already running. Please, check the log file.");
      }

      JSharpLoader.LoadNativeDll();

      // Only major, minor and revision are passed to the native layer; the build number is not.
      Version version = Assembly.GetExecutingAssembly().GetName().Version;
      Trace.WriteLine("Setting product version.", "4.LOGSEV");
      // A missing native library or entry point would fail here; the failure is only logged and
      // Init carries on.
      try
      {
        NativeMethods.SetProductVersion(version.Major, version.Minor, version.Revision);
      }
      catch
      {
        Trace.WriteLine("Cannot set the product version", "2.LOGSEV");
      }

      Trace.WriteLine("Getting module name.", "4.LOGSEV");
      
      string module = Assembly.GetExecutingAssembly().GetName().Name + ".dll";

      Trace.WriteLine("Getting current process modules.", "4.LOGSEV");
      ProcessModuleCollection modules = Process.GetCurrentProcess().Modules;

      Trace.WriteLine("Setting working directory.", "4.LOGSEV");
      // Finds this assembly's module among the process modules by case-insensitive name and makes
      // its folder the current directory, so later relative lookups resolve there; if no module
      // matches, the directory is left as it was.
      foreach (ProcessModule processModule in modules)
      {
        if (processModule.ModuleName.ToLower() == module.ToLower())
        {
          string directory = Directory.GetParent(processModule.FileName).FullName;
          Directory.SetCurrentDirectory(directory);
          Trace.WriteLine(string.Format("Working directory set to: {0}", directory));
          break;
        }
      }

      Trace.WriteLine("Getting local machine HKLM registry node.", "4.LOGSEV");
      a_NodeHklmHklm = new RegistryConfigNode(RegistryRoot.LocalMachine, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\" +
                  "Scan\\HKLM");

      Trace.WriteLine("Getting current user HKLM registry node.", "4.LOGSEV");
      a_NodeHkcuHklm = new RegistryConfigNode(RegistryRoot.CurrentUser, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\" +
                  "Scan\\HKLM");

      Trace.WriteLine("Getting current user HKCU registry node.", "4.LOGSEV");
      a_NodeHkcuHkcu = new RegistryConfigNode(RegistryRoot.CurrentUser, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\" +
                "Scan\\HKCU");

      Trace.WriteLine("Getting storage path.", "4.LOGSEV");
      // If the node or value is missing, the path keeps its initial value and OpenDirectory
      // receives it unchanged.
      try
      {
        m_sStoragePath = a_NodeHkcuHklm.GetSubNode( @"CustomSettings" ).GetString( "StoragePath" );
      }
      catch ( Exception )
      {
        ; // avoid NRE: set later
      }

      Trace.WriteLine("Before calling PersistentStock. ", "4.LOGSEV");
      m_stock = new PersistentStock();
      Trace.WriteLine("After calling PersistentStock. ", "4.LOGSEV");
      try
      {
        // Because the path goes by ref, the value logged on failure and later used by Exit is
        // whatever OpenDirectory left in it.
        m_stock.OpenDirectory(ref m_sStoragePath, true);
        
      }
      catch (Exception e)
      {
        Trace.WriteLine("Failed to access storage in path: " + m_sStoragePath, "1.LOGSEV");
        Trace.WriteLine(e, "4.LOGSEV");
        Exit();
        throw new System.Runtime.InteropServices.COMException("Error occurred during storage initialization. Please, check the log file.");
      }

      Trace.WriteLine("Before user rights creation. ", "4.LOGSEV");
      UserRights userRights = new UserRights();
      // User rights are set up before the processing core, which receives this instance.
      userRights.Initialize(a_NodeHkcuHklm.GetSubNode("UserRights"));
      Trace.WriteLine("After user rights creation. ", "4.LOGSEV");

      // All four settings objects read from the current-user HKLM branch.
      m_GroupSettings = new GroupSettings(a_NodeHkcuHklm);
      m_BatchSettings = new ScanBatchSettings(a_NodeHkcuHklm);
      m_FolderSettings = new ScanFolderSettings(a_NodeHkcuHklm);
      m_IndexSettings = new IndexSettings(a_NodeHkcuHklm);

      Trace.WriteLine("Initializing extension manager. ", "4.LOGSEV");

      // Extension settings are layered from the three registry nodes; the fourth argument is null.
      m_ExtensionManager = new ExtensionManager(a_NodeHklmHklm.GetSubNode("Extensions"),a_NodeHkcuHklm.GetSubNode("Extensions"),
        a_NodeHkcuHkcu.GetSubNode("Extensions"),null);

      // initialize processing chassis
      Trace.WriteLine("Initializing processing core. ", "4.LOGSEV");

      // The core receives the settings, both current-user nodes, the opened store and the user
      // rights; every later command goes through it.
      m_ProcessingCore = new ProcessingCoreFlowCfg(m_GroupSettings,
                      m_BatchSettings,
                      m_FolderSettings,
                      m_IndexSettings,
                      a_NodeHkcuHklm,
                      a_NodeHkcuHkcu,
                      null,
                      m_stock,
                      userRights);

      // initialize the areas manager
      SAInit(a_NodeHkcuHklm.GetSubNode("AreasManager"));
      #endregion
      Trace.WriteLine("Init successfully finished");
      Trace.WriteLine("OLE Command init end.", "4.LOGSEV");
    }

    /// <summary>
    /// Returns true only when this call created the named mutex; an existing mutex of that name, or
    /// any error while creating it, returns false.
    /// </summary>
    private bool CreateEnterpriseScanRunningMutex()
    {
      Trace.WriteLine("CreateEnterpriseScanRunningMutex begin", "4.LOGSEV");

      m_EscRunningMutex = null;
      try
      {
        bool createdNew;
        // With initiallyOwned set, this thread owns the mutex only if it is new; createdNew
        // reports which case happened. The handle is kept in either case, so Exit closes it.
        this.m_EscRunningMutex = new System.Threading.Mutex(true, ESC_APPLICATION_MUTEX, out createdNew);
        if (!createdNew)
        {
          Trace.WriteLine("Exiting the application as EnterpriseScan is already running!", "4.LOGSEV");
          return false;
        }
      }
      catch (System.Exception ex)
      {
        Trace.WriteLine("Error creating application mutex: " + ex.Message, "4.LOGSEV");
        return false;
      }
      Trace.WriteLine("CreateEnterpriseScanRunningMutex end", "4.LOGSEV");
      return true;
    }

		/// <summary>
		/// Runs the input step of the named profile into the store, then blocks until the
		/// callback's Finished is invoked.
		/// </summary>
		public void Scan(string profile)
		{
			Trace.WriteLine("OLE Command scan invoked. ", "4.LOGSEV");

			try
			{
				IProfileInfo profileInfo = m_ProcessingCore.GetProfileInfo(profile);
        NoCallback callback = new NoCallback();
        // Only Scan sets this flag; Archive and ManualOperation leave it false.
        callback.SilentScanOfFax = true;

        // A zero window handle is passed and the thread priority is Normal; the wait that follows
        // keeps the COM call from returning before Finished is signalled.
        profileInfo.ExecuteInput(m_stock, new IntPtr(0), callback, ThreadPrio.Normal);
        callback.WaitForFinish(); // <- required to avoid ta-dump aka mini-dump
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message, "2.LOGSEV");
				Trace.WriteLine(e.StackTrace, "2.LOGSEV");
				// Any failure tears down the whole session through Exit before the COMException
				// goes back to the caller, so Init must run again before further commands.
				Exit();
				throw new System.Runtime.InteropServices.COMException("Error occurred during scanning. Please, check log file.");
			}

      Trace.WriteLine("OLE Command scan end. ", "4.LOGSEV");
		}

		public void Archive(string profile)
		{
			Trace.WriteLine("OLE Command archive invoked. ", "4.LOGSEV");

			try
			{
        IProfileInfo profileInfo = m_ProcessingCore.GetProfileInfo(profile);
        // get all pages from storage
        DocumentSelection selection = new DocumentSelection(m_stock);
        // The read lock is held only while the selection is built; the release itself runs after
        // the lock is dropped.
        using (new StockReadLock(m_stock))
        {
          // Every page of every stored document is selected, so the release covers the whole
          // store.
          foreach (IDocument doc in m_stock.Stock.Documents)
          {
            selection.AddDocument(doc);
            IPageSelection pageSelection = selection.GetPageSelection(doc);
            foreach (IPage page in doc.Pages)
            {
              pageSelection.AddPage(page);
            }
          }
        }

        // Carries the mode chosen with SetSilentArchiveMode into the release step.
        NoCallback callback = new NoCallback(m_nSilentArchiveMode);

        // exec the silent archival of all existing batches
				DocumentSelection newSelection = new DocumentSelection(m_stock);
				// The indexing values get a fresh, empty selection, separate from the pages being
				// released.
				profileInfo.ExecuteRelease( selection, new IndexingValues(null,newSelection), new IntPtr(0), callback);
        callback.WaitForFinish(); // <- required to avoid ta-dump aka mini-dump

        Trace.WriteLine("calling ForcedFlush after SilentScan SCAN", "7.LOGSEV");

        // Flushed after the release has finished, so the store's changes are written before the
        // call returns.
        m_stock.Flush();
			}
			catch (System.Exception e)
			{
				Trace.WriteLine(e.Message, "2.LOGSEV");
				Trace.WriteLine(e.StackTrace, "2.LOGSEV");
				Exit();
        throw new COMException("Error occurred during archivation. Please, check log file.");
			}

      Trace.WriteLine("OLE Command archive end. ", "4.LOGSEV");
		}

		/// <summary>
		/// Builds the same all-pages selection as Archive, then runs the named manual operation
		/// with a default callback whose silent archive mode is 0.
		/// </summary>
		public void ManualOperation(string operation)
		{
			try
			{
				IManualOperation manualOperation = m_ProcessingCore.GetManualOperation(operation);

				DocumentSelection selection = new DocumentSelection(m_stock);
				// get all pages from storage
				using (new StockReadLock(m_stock))
				{
					foreach (IDocument doc in m_stock.Stock.Documents)
					{
						selection.AddDocument(doc);
						IPageSelection pageSelection = selection.GetPageSelection(doc);
						foreach (IPage page in doc.Pages)
						{
							pageSelection.AddPage(page);
						}
					}
				}

				NoCallback callback = new NoCallback();
				manualOperation.Execute(new IntPtr(0), selection, callback);

				callback.WaitForFinish(); // <- required to avoid ta-dump aka mini-dump
			}
			catch (System.Exception e)
			{
				Trace.WriteLine(e.Message, "2.LOGSEV");
				Trace.WriteLine(e.StackTrace);
				Exit();
				throw new System.Runtime.InteropServices.COMException("Error occurred during manual operation. Please, check log file.");
			}
		}

    /// <summary>
    /// Export all profiles, groups and extension info to a file
    /// </summary>
    /// <param name="strOutputPath">FQ path of the output SCP file</param>
    /// <param name="bOverWriteFile">true/false for overwriting an existing file with the same name</param>
    public bool ExportConfiguration(string strOutputPath, bool bOverWriteFile)
    {
      // Cleared first so ErrorMessage describes only this call.
      m_strErrorMessage = string.Empty;

      // A null path throws NullReferenceException here rather than returning false.
      if (strOutputPath.Length <= 0)
      {
        m_strErrorMessage = "Output file path missing";
        Trace.WriteLine(m_strErrorMessage, "2.LOGSEV");
        return false;
      }

      bool blnOverWrite = false;
      if (!bool.TryParse(bOverWriteFile.ToString(), out blnOverWrite))
      {
        m_strErrorMessage = "Invalid parameter specified for overwriting file.";
        Trace.WriteLine(m_strErrorMessage, "6.LOGSEV");
        return false;
      }

      int configMode = 1; // default: server mode
      try
      {
        // The mode is read from the local-machine Scan key; a missing or non-numeric value falls
        // back to 1.
        RegistryConfigNode registry = new RegistryConfigNode(RegistryRoot.LocalMachine, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan");
        string mode = registry.GetString("SCANCONFIGMODE");
        configMode = System.Convert.ToInt32(mode);
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Exception while reading config mode", "3.LOGSEV");
        Trace.WriteLine(ex.Message);
        Trace.WriteLine(ex.StackTrace);
        configMode = 1;
      }

      ConfigurationManipulator cMani = new ConfigurationManipulator(a_NodeHklmHklm,
        a_NodeHkcuHklm, true, null, TARGET_PLATFORM.LOCAL_MACHINE);
      cMani.ShowGUI = false;
      cMani.OutputPath = strOutputPath;
      cMani.OverWrite = bOverWriteFile;
      // False is returned only when the export fails and the manipulator also supplies a message;
      // a failure with an empty message returns true.
      if (!cMani.ExportConfiguration())
      {
        if (cMani.Message.Length > 0)
        {
          m_strErrorMessage = cMani.Message;
          Trace.WriteLine(cMani.Message, "2.LOGSEV");
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Imports all scan profiles and also overwrites all values in Scan HKCU and HKLM 
    /// </summary>
    /// <param name="strInputPath">FQ path of the input SCP file</param>
    /// <param name="bReplace">true - to overwrite all profiles already in registry and all miscellaneaous HKCU values (overwrites whole HKCU profile hive),
    /// false - to overwrite only profiles with same id/name and all miscellaneous HKCU values with same name
    /// </param>
    public bool ImportConfiguration(string strInputPath, bool bReplace)
    {
      m_strErrorMessage = string.Empty;

      if (strInputPath.Length <= 0)
      {
        m_strErrorMessage = "Input file path missing";
        Trace.WriteLine(m_strErrorMessage, "2.LOGSEV");
        return false;
      }

      bool blnReplace = true;
      if (!bool.TryParse(bReplace.ToString(), out blnReplace))
      {
        m_strErrorMessage = "Invalid parameter specified for replacing profile";
        Trace.WriteLine(m_strErrorMessage, "6.LOGSEV");
        return false;
      }

      int configMode = 1; // default: server mode
      try
      {
        RegistryConfigNode registry = new RegistryConfigNode(RegistryRoot.LocalMachine, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan");
        string mode = registry.GetString("SCANCONFIGMODE");
        configMode = System.Convert.ToInt32(mode);

        // Mode 0 refuses the import. The check sits inside the try, so if reading the mode fails,
        // the default of 1 lets the import go ahead.
        if (configMode == 0)
        {
          m_strErrorMessage = "Import configuration not possible while server based configuration management is enabled.";
          Trace.WriteLine(ErrorMessage, "6.LOGSEV");
          return false;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine("Exception while reading config mode", "3.LOGSEV");
        Trace.WriteLine(ex.Message);
        Trace.WriteLine(ex.StackTrace);
        configMode = 1;
      }

      ConfigurationManipulator cMani = new ConfigurationManipulator(a_NodeHklmHklm,
                                                                    a_NodeHkcuHklm, true, null, TARGET_PLATFORM.LOCAL_MACHINE);
      cMani.ShowGUI = false;
      cMani.InputPath = strInputPath;
      cMani.Replace = bReplace;
      // As with export, a failed import with an empty message still returns true.
      if (!cMani.ImportConfiguration())
      {
        if (cMani.Message.Length > 0)
        {
          m_strErrorMessage = cMani.Message;
          Trace.WriteLine(cMani.Message, "2.LOGSEV");
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Can be called more than once: each resource is released only while its field is non-null,
    /// and a repeated call just logs a usage warning.
    /// </summary>
    public void Exit()
    {
		  Trace.WriteLine("OLE Command exit invoked. ", "7.LOGSEV");
      if (!m_bInitialized)
      {
        Trace.WriteLine("usage error. already detached.", "2.LOGSEV");
      }
      m_bInitialized = false;

      // Flush comes before compaction and disposal so pending data is written first; compaction
      // uses the path that OpenDirectory settled on.
      if (m_stock != null)
      {
        m_stock.Flush();
        m_stock.CheckAndCompactStorage(m_sStoragePath, false);
        m_stock.Dispose();
        m_stock = null;
      }

      // The core is released and its field cleared only if it implements IDisposable; otherwise
      // the reference is kept.
      IDisposable dProcessingCore = m_ProcessingCore as IDisposable;
      if (dProcessingCore != null)
      {
        dProcessingCore.Dispose();
        m_ProcessingCore = null;
      }

      if (m_EscRunningMutex != null)
      {
        // Closes this object's handle to the named mutex and clears the field, so a second Exit
        // skips this step.
        m_EscRunningMutex.Close();
        m_EscRunningMutex = null;
      }

		  Trace.WriteLine("OLE Command exit end. ", "7.LOGSEV");

      // Removed last so the exit messages above still reach the log; the m_Listener field itself
      // is not cleared.
      if (m_Listener != null)
      {
        Trace.WriteLine("TraceListener removed (after this call ;-))", "4.LOGSEV");
        Trace.Listeners.Remove(m_Listener);
      }
    }

    /// <summary>
    /// Searches the core's profiles by exact, case-sensitive name; the first match's UID is
    /// returned and no match gives an empty string. Called before Init, the null core throws inside
    /// the try, which leads to Exit and a COMException.
    /// </summary>
    public string GetProfileId(string profilename)
    {
      try
      {
        IProfileInfo[] profiles = m_ProcessingCore.GetProfileInfos();
        foreach (IProfileInfo profile in profiles)
        {
          if (profile.Name == profilename)
            return profile.UID;
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.Message, "2.LOGSEV");
        Trace.WriteLine(ex.StackTrace);
        Exit();
        throw new System.Runtime.InteropServices.COMException("Error occurred while getting profile id. Please, check log file.");
      }
      return "";
    }

    /// <summary>
    /// Accepts 0, 1 or 2; any other value, such as 5 or -1, resets the mode to 0. Only Archive
    /// calls made afterwards see the change.
    /// </summary>
    public void SetSilentArchiveMode(int nSilentArchiveMode)
    {
      if (nSilentArchiveMode >= 0 && nSilentArchiveMode <= 2)
      {
        m_nSilentArchiveMode = nSilentArchiveMode;
        return;
      }
      m_nSilentArchiveMode = 0;
    }

    /// <summary>
    /// Only the configuration methods set this; the scan, archive and manual-operation paths report
    /// errors through COMException and leave it unchanged.
    /// </summary>
    public string ErrorMessage
    {
      get
      {
        return m_strErrorMessage;
      }
      set
      {
        m_strErrorMessage = value;
      }
    }
  }
}
