/*
 * Keeps an object graph in three physical storages, one main storage and two image containers, and
 * runs every change inside a transaction scoped by a reentrant lock on this instance. Callers take
 * a write lock, load or create items through FindObject and CreateObject, and declare them dirty
 * or removed while Notify calls collect change events in a buffer. Releasing the outermost write
 * lock saves the dirty items and commits the touched storages, or rolls everything back; the
 * buffered events are then raised after the lock is dropped. When the parameterless constructor is
 * used, OpenDirectory has to run first, because it creates the storages and the undo manager.
 * Static helpers write an optional timestamped log whose level is read from a file in the log
 * folder.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Nordaza.Scan.Storage;
using Nordaza.Clients.CommonLibrary;
using Microsoft.Win32;

namespace Nordaza.Scan.DocumentModel 
{
  /// <summary>
  /// The attribute exposes this class's events to COM clients through the IStockChangeEvent source
  /// interface, and COM matches events to that interface by name.
  /// </summary>
  [ComSourceInterfaces(typeof(IStockChangeEvent))]
  public class PersistentStock: IPersistentStock, IStockInternals, IChanges, ITransaction, IDisposable, IUndoable
  {
	#region Construction, destruction, and disposal

    /// <summary>
    /// -1 means the level has not been read yet, 0 turns the custom log off, and any positive value
    /// makes CustomTrace write. The value is static, so every instance shares it.
    /// </summary>
    static private int g_LogLevel = -1;

	/// <summary>
	/// Leaves the storages and the undo manager null. OpenDirectory must run before Reset, Flush,
	/// Undo, Redo or a write unlock, because all of them use those fields.
	/// </summary>
	public PersistentStock()
	{
      m_uncommittedStorage = new Dictionary<IPhysicalStorage, bool>();
      SetBehaviour();
	}

	/// <summary>
	/// The one storage given here serves as the main store and as both image containers.
	/// CreateUndoManager then registers that storage once for each of the three roles.
	/// </summary>
	public PersistentStock(IPhysicalStorage physicalStorage)
	{
      m_PhysicalStorage = physicalStorage;
      m_ImageStream1 = physicalStorage;
      m_ImageStream2 = physicalStorage;
      m_UndoManager = new UndoManager();
      CreateUndoManager();

      m_uncommittedStorage = new Dictionary<IPhysicalStorage, bool>();
      SetBehaviour();
	}

	/// <summary>
	/// The finalizer releases the storages through the same path as Dispose.
	/// </summary>
	~PersistentStock ()
	{
		Dispose(false);
	}


    private IPhysicalStorage m_PhysicalStorage;
    private IPhysicalStorage m_ImageStream1;
    private IPhysicalStorage m_ImageStream2;
    private UndoManager m_UndoManager;

    /// <summary>
    /// These are file names inside the storage directory. CheckAndCompactStorage tests for each
    /// file before it compacts or recreates that storage.
    /// </summary>
    private const string m_sStorageNameMain = "(Default)";
    private const string m_sStorageNameImage1 = "(ImageStream1)";
    private const string m_sStorageNameImage2 = "(ImageStream2)";

    private IDocumentSelection m_selectedDocuments;

    /// <summary>
    /// Used as a set. It holds storages that Undo touched for items not loaded in memory. The next
    /// Commit commits them and then empties it.
    /// </summary>
    private Dictionary<IPhysicalStorage, bool> m_uncommittedStorage;

    /// <summary>
    /// Points to the last instance whose OpenDirectory ran to the end, and stays null until then.
    /// </summary>
    private static PersistentStock g_Singleton;

 	public static PersistentStock Singleton
    {
      get { return g_Singleton; }
    }

    /// <summary>
    /// Forces the level up to 1 so that CustomTrace writes even when logging is off, then restores
    /// the stored level in the final finally block. Each step swallows its own exceptions, so
    /// reporting never throws to the caller; a null message is simply skipped.
    /// </summary>
    public static void ReportException(string message, Exception e)
    {
      int nLogLevelStored = g_LogLevel;
      try
      {
        if (g_LogLevel <= 0)
        {
          g_LogLevel = 1; // unconditionally perform exception and exceptional path logging
        }
        if (message != null)
        {
          CustomTrace(message);
          Trace.WriteLine(message, "2.LOGSEV");
        }
        CustomTrace(e.Message);
        Trace.WriteLine(e.Message, "2.LOGSEV");
      }
      catch (Exception)
      {
        // ignore
      }
      try
      {
        // Only the first non-empty stack line is logged, for example the innermost "at ..." frame.
        // If the exception was never thrown its StackTrace is null, and the resulting exception is
        // swallowed below.
        string msg = "In: " + e.StackTrace.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0];
        CustomTrace(msg);
        Trace.WriteLine(msg);
      }
      catch (Exception)
      {
        // ignore
      }
      finally
      {
        g_LogLevel = nLogLevelStored;
      }
    }


    public static void ReportException(Exception e)
    {
      ReportException(null, e);
    }


    /// <summary>
    /// Logs the failure like any other exception, then adds native and managed memory details; a
    /// failure while collecting those details is ignored.
    /// </summary>
    public static void ReportAllocationFailure(OutOfMemoryException e)
    {
      ReportException("Allocation failure", e);
      try
      {
        Trace.WriteLine(MemoryInfo.GetInfo(), "4.LOGSEV");
        Trace.WriteLine(MemoryInfo.GetManagedInfo(), "4.LOGSEV");
      }
      catch
      {
        // ignore
      }
    }


    private static string g_LogDirectory;
    private static string g_LogFileName;


    /// <summary>
    /// A value of -1 triggers OpenLog. If no level file exists, OpenLog leaves the value at -1, so
    /// each later read repeats it.
    /// </summary>
    public static int LogLevel
    {
      get
      {
        if (g_LogLevel < 0)
        {
          OpenLog();
        }
        return g_LogLevel;
      }
    }


    /// <summary>
    /// Reading the file name opens the log lazily when the directory has not been set yet.
    /// </summary>
    private static string LogFileName
    {
      get
      {
        if (g_LogDirectory == null)
        {
          OpenLog();
        }
        return g_LogFileName;
      }
    }


    /// <summary>
    /// Reads the static field directly rather than LogLevel, so this method never opens the log
    /// itself. File.AppendAllText creates the file if it is missing, and I/O errors reach the
    /// caller.
    /// </summary>
    public static void CustomTrace(string message)
    {
      if (g_LogLevel > 0)
      {
        // The timestamp runs down to milliseconds and ends in a tab, which separates it from the
        // message in each line.
        string dateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff\t");
        string text = dateTime + message + Environment.NewLine;
        File.AppendAllText(LogFileName, text);
      }
    }
    #endregion


    #region State

    /// <summary>
    /// Sets the log directory and file name, then reads the level from a sibling file. If the
    /// directory cannot be created, logging is off for this session. For example, a level file
    /// containing "2" sets the level to 2 and restarts the log with a header line.
    /// </summary>
    private static void OpenLog()
    {
      g_LogDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"AlraVia\Enterprise Scan\Log");
      try
      {
        if (!Directory.Exists(g_LogDirectory))
        {
          Directory.CreateDirectory(g_LogDirectory);
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.Message, "2.LOGSEV");
        g_LogLevel = 0; // disable logging for this session
      }
      g_LogFileName = Path.Combine(g_LogDirectory, "DocumentModel.log");

      const string logLevelFile = "DocumentModel.loglevel";
      string logLevelFileName = Path.Combine(g_LogDirectory, logLevelFile);
      if (File.Exists(logLevelFileName))
      {
        try
        {
          // Convert.ToInt32 accepts surrounding whitespace, so a trailing newline in the file is
          // fine. Text that is not a number overwrites the log with the exception and turns
          // logging off.
          g_LogLevel = Convert.ToInt32(File.ReadAllText(logLevelFileName));
        }
        catch (Exception e2)
        {
          File.WriteAllText(g_LogFileName, e2.ToString());
          g_LogLevel = 0;
        }
      }

      if (g_LogLevel > 0)
      {
        // (re)start the custom log
        try
        {
          // WriteAllText truncates the file, so every session that logs starts a fresh log. If the
          // file cannot be written, the operator sees a message box and logging stays off.
          File.WriteAllText(g_LogFileName, "Enterprise Scan Document Model Log File" + Environment.NewLine);
        }
        catch (Exception e3)
        {
          Trace.WriteLine("error accessing the custom document model log file. custom logging will be disabled!", "2.LOGSEV");
          Trace.WriteLine("prompting error message to the scan operator ...", "4.LOGSEV");
          MessageBox.Show(e3.Message,
                          "ERROR - custom logging disabled!",
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Warning,
                          MessageBoxDefaultButton.Button1,
                          MessageBoxOptions.DefaultDesktopOnly);
          g_LogLevel = 0; // disable logging for this session
        }
      }
    }


    /// <summary>
    /// The sequential layout mirrors the Win32 MEMORYSTATUSEX record. The API expects dwLength to
    /// hold the struct's size before the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct MEMORYSTATUSEX
    {
      public uint dwLength;
      public uint dwMemoryLoad;
      public ulong ullTotalPhys;
      public ulong ullAvailPhys;
      public ulong ullTotalPageFile;
      public ulong ullAvailPageFile;
      public ulong ullTotalVirtual;
      public ulong ullAvailVirtual;
      public ulong ullAvailExtendedVirtual;
    }

    [DllImport("kernel32.dll", EntryPoint = "GlobalMemoryStatusEx")]
    private static extern void GlobalMemoryStatusEx(ref MEMORYSTATUSEX status);

    /// <summary>
    /// Compacts the storage files in the given directory, or in the default per-user directory when
    /// none is given. It returns false when the directory is missing or when called at startup.
    /// Otherwise it compacts the main storage first. When that empties the index, it recreates both
    /// image containers and resets instead of compacting them.
    /// </summary>
    public bool CheckAndCompactStorage(string sStorageDirectory, bool bStartup)
    {
      if (string.IsNullOrEmpty(sStorageDirectory))
      {
        sStorageDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), 
                                         @"AlraVia\Enterprise Scan\StorageV1");
      }

      CustomTrace("Checking storage directory to compress: " + sStorageDirectory);
      Trace.WriteLine("Checking storage directory to compress: " + sStorageDirectory, "7.LOGSEV");
      if (!Directory.Exists(sStorageDirectory))
      {
        CustomTrace("Storage directory does not exist, so nothing to compress");
        Trace.WriteLine("Storage directory does not exist, so nothing to compress", "2.LOGSEV");
        return false;
      }

      // The undo history is dropped before the startup check, so even a skipped startup call
      // clears it.
      m_UndoManager.ClearUndoBuffer();

      if (bStartup)
      {
        Trace.WriteLine("StorageCompaction skipped during startup", "7.LOGSEV");
        return false;
      }

      bool bSkipCompressImages = false;
      bool bCompactSucceeded = false;

      // Default
      string sTestFile = sStorageDirectory + "\\" + m_sStorageNameMain;
      if (!bStartup && File.Exists(sTestFile))
      {
        this.m_PhysicalStorage.DeleteAllStreams("DummyStr*"); // required to activate the Index method to do its job
        bool bIndexDepleted = false;
        // The main storage gets a first argument of 0 and the mmf flag set. The image containers
        // below get the tuning size plus one and the flag cleared.
        bCompactSucceeded = m_PhysicalStorage.CompactStorage(0, bStartup, /*ss/mmf*/true, out bIndexDepleted);
        if (bIndexDepleted && bCompactSucceeded)
        {
          // only if the index has been depleted, the images have been deleted here as well
          // keep in sync and delete (and recreate) the image containers!
          sTestFile = sStorageDirectory + "\\" + m_sStorageNameImage1;
          if (File.Exists(sTestFile))
          {
            bCompactSucceeded = m_ImageStream1.RecreateStorage();
          }
          sTestFile = sStorageDirectory + "\\" + m_sStorageNameImage2;
          if (File.Exists(sTestFile))
          {
            bCompactSucceeded = m_ImageStream2.RecreateStorage();
          }

          Reset(); // after recreate image storage, otherwise the images come back during reset!

          bSkipCompressImages = true; // required after recreate
        }
      }

      // By default the tuning size of 50 reaches the image containers as 51. When SetBehaviour has
      // turned tuning off, the size of -1 reaches them as 0.
      bool mmf = false;

      bool bSkipSingleBaseOperation = false;
      if (!bSkipCompressImages)
      {
        // Image containers
        sTestFile = sStorageDirectory + "\\" + m_sStorageNameImage1;
        if (File.Exists(sTestFile))
        {
          bCompactSucceeded = m_ImageStream1.CompactStorage(m_iStorageFileMemTuningSize+1, bStartup, mmf, out bSkipSingleBaseOperation);
        }
        sTestFile = sStorageDirectory + "\\" + m_sStorageNameImage2;
        if (File.Exists(sTestFile))
        {
          bCompactSucceeded = m_ImageStream2.CompactStorage(m_iStorageFileMemTuningSize+1, bStartup, mmf, out bSkipSingleBaseOperation);
        }
      }

      CustomTrace("Storage compression completed");
      return true;
    }


    /// <summary>
    /// Attach to a folder on the disk and restart the container.
    /// </summary>
    /// <param name="path">
    /// directory where the storage container lives.
    /// if a custom setting is given, but does not exist or is invalid (no write access?)
    /// its reassigned (ByRef) to the internal storage path as fall-back.
    /// </param>
    public void OpenDirectory(ref string path)
    {
      OpenDirectory(ref path, false);
    }


    /// <summary>
    /// Attach to a folder on the disk and restart the container.
    /// </summary>
    /// <param name="path">
    /// directory where the storage container lives.
    /// if a custom setting is given, but does not exist or is invalid (no write access?)
    /// its reassigned (ByRef) to the internal storage path as fall-back.
    /// </param>
    /// <param name="bSilent">
    /// ommits operator msgbox on falling back to internal storage path.
    /// </param>
    public void OpenDirectory(ref string path, bool bSilent)
    {
      // A non-empty path is first probed. Environment variables are expanded, the folder is
      // created, and a key file is written and deleted to prove write access. Any failure warns
      // the operator, unless bSilent is set, and empties the path so the default applies. Because
      // path is passed by ref, the caller gets back the folder actually used.
      if (!string.IsNullOrEmpty(path))
      {
        try
        {
          path = Environment.ExpandEnvironmentVariables(path);
          Directory.CreateDirectory(path);

          // special use of Write to prohibit access from previously running locked non-64bit scan_svr.exe
          const string sKeyFile = "_#ESC_StorageFileLocation#_";
          string fn = Path.Combine(path, sKeyFile);
          if (File.Exists(fn))
          {
            Trace.WriteLine("StorageFileLocation dummy already exists", "2.LOGSEV");
          }
          else
          {
            // FileMode.CreateNew throws if the file already exists. The exists check above avoids
            // that and skips the probe instead.
            using (FileStream fs = new FileStream(fn, FileMode.CreateNew, FileAccess.Write))
            {
              fs.WriteByte(0xFF);
            }
            if (File.Exists(fn))
            {
              File.Delete(fn);
            }
          }

          Trace.WriteLine("Opening storage at custom path: " + path, "3.LOGSEV");
        }
        catch (Exception e)
        {
          Trace.WriteLine("Failed to access custom storage path: " + path, "2.LOGSEV");

          if (bSilent)
          {
            Trace.WriteLine("... silent fall-back to internal default.", "4.LOGSEV");
          }
          else
          {
            Trace.WriteLine("... prompting fall-back msgbox to scan operator.", "4.LOGSEV");
            string sMessage = string.Format(StringTable.GetString("Storage_Path_Error"), e.Message);
            MessageBox.Show(sMessage, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
          }
          path = string.Empty; // fall-back to a default defined below
        }
      }

      // This is reached both when no path was given and after the fall-back above. The result is a
      // folder under the user's LocalApplicationData.
      if (string.IsNullOrEmpty(path))
      {
        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"AlraVia\Enterprise Scan\StorageV1");
        Trace.WriteLine("Opening storage at path: " + path,  "4.LOGSEV");
      }

      if (LogLevel > 0)
      {
        CustomTrace("Open storage in " + path);
      } 
      Directory.CreateDirectory(path);

      bool bMMFFlushSwitch = false;

      // The flush switch only matters for silent 32-bit runs. It defaults to on there, and a
      // machine-wide registry value holding "true" or "false" can override it. A malformed value
      // is logged, and the switch stays on.
      if (bSilent && !Environment.Is64BitProcess)
      {
        bMMFFlushSwitch = true;

        try
        {
          RegistryKey c = Registry.LocalMachine.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings");
          if (c != null)
          {
            string bmf = (string)c.GetValue("B:UseOleMmfFlushOut");
            if (!string.IsNullOrEmpty(bmf))
            {
              bool olemmfflush = bool.Parse(bmf);
              bMMFFlushSwitch = olemmfflush;
            }
          }
        }
        catch (Exception e)
        {
          Trace.WriteLine("error reading UseOleMmfFlushOut (CustomRegistry)", "2.LOGSEV");
          Trace.WriteLine(e.ToString(), "2.LOGSEV");
        }
        if (!bMMFFlushSwitch)
        {
          Trace.WriteLine("disabling SilentScan MMF flush-out as per custom registry switch", "3.LOGSEV");
        }
      }

      // Each open creates fresh storage objects for all three roles. Anything the previous ones
      // held is not carried over to these fields.
      m_PhysicalStorage = CreateSimpleStorage(path, m_sStorageNameMain, 0);

      int iMFsize = -1;
      XImagingDiag.MemorySpoiler slowTalker = null;
      // Tuning applies only in a 32-bit process, with tuning enabled and a positive size. The
      // memory helper lives only while the two image containers are created, and is disposed right
      // after.
      if (!Environment.Is64BitProcess && m_bUseStorageFileMemTuning && m_iStorageFileMemTuningSize > 0)
      {
        iMFsize = m_iStorageFileMemTuningSize+1;

        slowTalker = new XImagingDiag.MemorySpoiler();
        if (bMMFFlushSwitch)
        {
          slowTalker.TaintVASx86(m_iStorageFileMemTuningSize);
        }
        else
        {
          slowTalker.TaintLower2GB(m_iStorageFileMemTuningSize);
        }
      }
      m_ImageStream1 = CreateSimpleStorage(path, m_sStorageNameImage1, iMFsize);
      m_ImageStream2 = CreateSimpleStorage(path, m_sStorageNameImage2, iMFsize);
      if (slowTalker != null)
      {
        slowTalker.Info();
        slowTalker.Dispose();
        slowTalker = null;
      }

      // A new undo manager registers the storages just created and starts with an empty history.
      CreateUndoManager();

      // A storage that has streams but no documents is reset like a missing one. Counting the
      // documents needs a read lock, because Stock goes through FindObject.
      if (StorageExists && m_PhysicalStorage.Count > 0)
      {
        int documents = -1;
        using (StockReadLock slock = new StockReadLock(this))
        {
          documents = this.Stock.Documents.Length;
        }

        if (documents == 0)
        {
          Reset();
        }
      }
      else
      {
        Reset();
      }

      g_Singleton = this;
    }


    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }


    /// <summary>
    /// The disposing flag is not consulted, so the finalizer path releases the same objects.
    /// Nulling each field makes a second call skip it.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (m_PhysicalStorage != null)
        {
            m_PhysicalStorage.Dispose();
            m_PhysicalStorage = null;
        }

        if (m_ImageStream1 != null)
        {
          m_ImageStream1.Dispose();
          m_ImageStream1 = null;
        }

        if (m_ImageStream2 != null)
        {
          m_ImageStream2.Dispose();
          m_ImageStream2 = null;
        }

        if (m_uncommittedStorage != null)
        {
          m_uncommittedStorage.Clear();
          m_uncommittedStorage = null;
        }
    }
    #endregion


    #region Locking

    /// <summary>
    /// The counts only change while this thread holds the monitor, so they always describe the
    /// nesting depth of the current owner.
    /// </summary>
    private int m_nReadLocks;
    private int m_nWriteLocks;
    private bool m_bRollback;

    /// <summary>
    /// Monitor is reentrant, so the same thread can nest read locks. Each ReadLock needs a matching
    /// ReadUnlock.
    /// </summary>
    public void ReadLock()
    {
      Monitor.Enter(this);
      Interlocked.Increment(ref m_nReadLocks);
    }


    /// <summary>
    /// An unlock without a matching lock restores the count and throws before exiting the monitor.
    /// </summary>
    public void ReadUnlock()
    {
      int nReadLocks = Interlocked.Decrement(ref m_nReadLocks);
      if (nReadLocks < 0)
      {
        Interlocked.Increment(ref m_nReadLocks); // restore
        throw new SynchronizationLockException("StockSync::ReadUnlock - missing ReadLock");
      }
      Monitor.Exit(this);
    }


    /// <summary>
    /// Upgrading from a read lock to a write lock is refused. Nested write locks on one thread are
    /// allowed and counted.
    /// </summary>
    public void WriteLock()
    {
      Monitor.Enter(this);
      // ReadLock -> WriteLock forbidden !
      if (m_nReadLocks != 0)
      {
        Monitor.Exit(this);
        Trace.WriteLine("WriteLock - must not be read-locked, readlocks = " + m_nReadLocks.ToString(), "2.LOGSEV");
        throw new SynchronizationLockException("StockSync::WriteLock - must not be read-locked");
      }
      Interlocked.Increment(ref m_nWriteLocks);
    }


    /// <summary>
    /// Only the outermost unlock, where the count drops to 0, commits or rolls back. It returns
    /// false on rollback or on a failed commit. Every unlock swaps out the pending notifications
    /// while still inside the lock.
    /// </summary>
    public bool WriteUnlock()
    {
      int nWriteLocks = Interlocked.Decrement(ref m_nWriteLocks);
      if (nWriteLocks < 0)
      {
        Interlocked.Increment(ref m_nWriteLocks); // restore
        throw new SynchronizationLockException("StockSync::WriteUnlock - missing WriteLock");
      }
      NotificationBuffer notificationBuffer = null;
      bool result = true;
      try
      {
        if (m_nWriteLocks == 0)
        {
          if (m_bRollback)
          {
            result = false;
            Rollback();
          }
          else
          {
            result = Commit();
          }
          m_bRollback = false;
        }

        // Handlers fired from SendNotification can record new changes. Those go into the fresh
        // buffer and are sent on a later unlock.
        notificationBuffer = PrepareNotification();
      }
      finally
      {
        Monitor.Exit(this);
      }

      // invoke events outside of the main lock; possible deadlock at least with REMSC client proxies
      if (notificationBuffer != null)
      {
        SendNotification(notificationBuffer);
      }

      return result;
    }


    /// <summary>
    /// Calling this without a write lock throws. With one, the outermost WriteUnlock rolls back
    /// instead of committing.
    /// </summary>
    public void MarkForRollback()
    {
      CheckWriteLock();
      m_bRollback = true;
    }


    /// <summary>
    /// TryEnter succeeds at once when this thread already owns the monitor, and it fails when
    /// another thread holds it. A free monitor has both counts at 0, so it throws as well; a write
    /// lock counts as a read lock here.
    /// </summary>
    public void CheckReadLock()
    {
      if (!Monitor.TryEnter(this))
      {
        throw new SynchronizationLockException("CheckReadLock - not locked at all");
      }
      bool bad = (m_nWriteLocks == 0) && (m_nReadLocks == 0);
      Monitor.Exit(this);
      if (bad)
      {
        StackTrace st = new StackTrace(true);
        Trace.WriteLine("Callstack: " + st.ToString(), "2.LOGSEV");
        throw new SynchronizationLockException("CheckReadLock - not read locked");
      }
    }


    /// <summary>
    /// This passes only for a thread that holds a write lock and no read lock. On failure it logs
    /// the call stack before throwing.
    /// </summary>
    public void CheckWriteLock()
    {
      if (!Monitor.TryEnter(this))
      {
        throw new SynchronizationLockException("CheckWriteLock - not locked at all");
      }
      bool bad = (m_nWriteLocks == 0) || (m_nReadLocks != 0);
      Monitor.Exit(this);
      if (bad)
      {
        StackTrace st = new StackTrace(true);
        Trace.WriteLine("Callstack: " + st.ToString(), "2.LOGSEV");
        throw new SynchronizationLockException("CheckWriteLock - not write locked");
      }
    }


    /// <summary>
    /// Returns false when the monitor is not obtained within the timeout. Otherwise the caller owns
    /// a read lock and must call ReadUnlock.
    /// </summary>
    public bool TryReadLock(int milliseconds)
    {
      if (!Monitor.TryEnter(this, milliseconds))
      {
        return false;
      }
      Interlocked.Increment(ref m_nReadLocks);
      return true;
    }
    #endregion


    /// <summary>
    /// Empties and commits each storage, then rebuilds the root Stock with id 0. The new root is
    /// saved when the write lock is released.
    /// </summary>
    public void Reset()
    {
      Trace.WriteLine("PersistentStock - RESET", "4.LOGSEV");
      using (StockWriteLock slock = new StockWriteLock(this))
      {
        m_PhysicalStorage.DeleteAllStreams();
        m_PhysicalStorage.Commit();
        m_ImageStream1.DeleteAllStreams();
        m_ImageStream1.Commit();
        m_ImageStream2.DeleteAllStreams();
        m_ImageStream2.Commit();

        // The cache is cleared first, so adding the new root under id 0 does not collide with the
        // old entry.
        m_InMemoryObjects.Clear();
        CreateObject(typeof(Stock), 0);
      }
    }


    /// <summary>
    /// The registry flag read in SetBehaviour can turn this into a no-op. Releasing the write lock
    /// also commits any pending changes, and the elapsed time is logged.
    /// </summary>
    public void Flush()
    {
      if (m_bSkipForcedFlush)
      {
        return;
      }

      Stopwatch sw = Stopwatch.StartNew();
      Trace.WriteLine("ForcedFlush enter", "7.LOGSEV");
      using (StockWriteLock slock = new StockWriteLock(this))
      {
        m_PhysicalStorage.Flush();
        m_ImageStream1.Flush();
        m_ImageStream2.Flush();
      }
      sw.Stop();
      Trace.WriteLine("ForcedFlush exit - ms: " + sw.ElapsedMilliseconds.ToString(), "7.LOGSEV");
    }


    public bool StorageExists
    {
      get { return m_PhysicalStorage.Exists; }
    }


    public void FlushInMemoryObjects()
    {
    }


    public void FlushInMemoryObjects(int iCacheMax, bool bIgnoreCacheSize)
    {
    }


    /// <summary>
    /// Each Notify method only records the change in the buffer and marks the stock changed. The
    /// events fire on the next WriteUnlock.
    /// </summary>
    public void NotifyStockChanged()
    {
      m_NotificationBuffer.StockChanged = true;
    }


    public void NotifyDocumentChanged(IDocument document)
    {
      m_NotificationBuffer.ChangedDocuments.Add(document as IPersistableItem);
      m_NotificationBuffer.StockChanged = true;
    }


    public void NotifyImageChanged(IAttrImage image)
    {
      m_NotificationBuffer.ChangedImages.Add(image as IPersistableItem);
      m_NotificationBuffer.StockChanged = true;
    }


    public void NotifyPageChanged(IPage page)
    {
      m_NotificationBuffer.ChangedPages.Add(page as IPersistableItem);
      m_NotificationBuffer.StockChanged = true;
    }


    public void NotifyPageCreated(IPage page)
    {
      m_NotificationBuffer.CreatedPages.Add(page as IPersistableItem);
      m_NotificationBuffer.StockChanged = true;
    }


    public void NotifyPageRemoved(IPage page)
    {
      m_NotificationBuffer.RemovedPages.Add(page as IPersistableItem);
      m_NotificationBuffer.StockChanged = true;
    }


    /// <summary>
    /// Gives the object a fresh id from the generator and marks it as newly created.
    /// </summary>
    public object CreateObject(Type type)
    {
      return CreateObject(type, UniqueIDGenerator.NewID);
    }


    // for StockChangeTimer
    public void OnStockChangeTimer(object ignored)
    {
      // On each tick the timer re-arms the next StockChange event, which SendNotification
      // suppresses after firing while an interval is active.
      m_StockChangeNotificationAllow = true;
    }

    // for the old background scanning
    public bool AllowDocSelChange
    {
      get { return m_bAllowDocSelChange; }
      set { m_bAllowDocSelChange = value; }
    }

    // for the page control event handling
    public bool BackGroundScanning
    {
      get { return m_bBackGroundScanning; }
      set { m_bBackGroundScanning = value; }
    }

    public bool PauseLastPageSelection
    {
      get { return m_bPauseLastPageSelection; }
      set { m_bPauseLastPageSelection = value; }
    }

    public bool RepaintPage
    {
      get { return m_bRepaintPage; }
      set { m_bRepaintPage = value; }
    }

    /// <summary>
    /// The interval is in seconds. A value of 3 starts a timer with a 3000 ms due time and period.
    /// Setting 0 stops the timer, fires StockChange at once, and selects the last page. Negative
    /// values are only stored.
    /// </summary>
    public int StockChangeNotificationOnAddInterval
    {
      get { return m_nStockupdateInterval; }
      set {
        m_nStockupdateInterval = value;
        if (value == 0 && m_StockChangeNotificationTimer != null)
        {
          m_StockChangeNotificationTimer.Change(Timeout.Infinite, Timeout.Infinite);
          m_StockChangeNotificationTimer = null;
          m_StockChangeNotificationAllow = true;
          if (StockChange != null)
          {
            StockChange(this);
          }
          SecureSelectLastPage();
          return;
        }
        else if (value == 0 && m_StockChangeNotificationTimer == null)
        {
          // With no timer running, setting 0 only flags background scanning, so the last page is
          // selected unconditionally.
          m_bBackGroundScanning = true; // allow unconditional active jump to dummy page
          SecureSelectLastPage();
          return;
        }
        else if (value > 0)
        {
          m_bBackGroundScanning = true;
          if (m_StockChangeNotificationTimer != null)
          {
            m_StockChangeNotificationTimer.Change(Timeout.Infinite, Timeout.Infinite);
            m_StockChangeNotificationTimer = null;
          }
          TimerCallback cb = new TimerCallback(OnStockChangeTimer);
          m_StockChangeNotificationTimer = new System.Threading.Timer(cb, this, value*1000, value*1000);
        }
      }
    }

    /// <summary>
    /// The last-page event is raised only when a handler is attached and selection is not paused.
    /// </summary>
    private void SecureSelectLastPage()
    {
      if (SelectLastPage != null && !PauseLastPageSelection)
      {
        SelectLastPage(this);
      }
    }

    public event StockChangeEventHandler StockChange;

    public event DocumentChangeEventHandler DocumentChange;

    public event PageChangeEventHandler PageChange;

    public event ImageChangeEventHandler ImageChange;

    public event PageCreatedEventHandler PageCreate;

    public event PageChangeEventHandler PageRemoved;

    public event SelectLastPageEventHandler SelectLastPage;

    /// <summary>
    /// The root object always has id 0. Reading it needs a read or write lock, because FindObject
    /// checks for one.
    /// </summary>
    public IStock Stock
    {
      get { return FindObject(typeof(Stock), 0) as IStock; }
    }

    public IDocumentSelection SelectedDocuments
    {
      get { return m_selectedDocuments; }
      set { m_selectedDocuments = value; }
    }


    /// <summary>
    /// Clears the pending sets, undoes the open undo transaction and the main storage's changes,
    /// and reverts every loaded item. The stock-changed flag ensures listeners refresh on unlock.
    /// </summary>
    private void Rollback()
    {
      m_DirtyObjects.Clear();
      m_RemovedObjects.Clear();

      m_UndoManager.Rollback();
      m_PhysicalStorage.Rollback();
      foreach (IPersistableItem item in m_InMemoryObjects.Values)
      {
        item.RevertChanges();
      }
      FinishTransaction();

      NotifyStockChanged();
    }


    /// <summary>
    /// Saves every dirty item, then commits each storage once. Storages are gathered both from the
    /// saved items and from Undo, with the dictionary acting as a set. Failures are counted rather
    /// than thrown, and any failure rolls back the whole transaction. With no dirty objects and no
    /// storage recorded by Undo nothing is written.
    /// </summary>
    private bool Commit()
    {
      int nErrors = 0;

      Dictionary<IPhysicalStorage, bool> storages = null;

      if (m_DirtyObjects.Count > 0 || m_uncommittedStorage.Count > 0)
      {
        storages = new Dictionary<IPhysicalStorage, bool>();
        foreach (IPersistableItemImpl item in m_DirtyObjects.Values)
        {
          // The storage is recorded before the save, so it is in the commit set even when that
          // save throws.
          storages[item.Storage] = true;
          try
          {
            item.SaveChanges();
          }
          catch (Exception e)
          {
            ++nErrors;
            ReportException(e);
          }
        }
        foreach (IPhysicalStorage storage in m_uncommittedStorage.Keys)
        {
          storages[storage] = true;
        }
        // The Undo-recorded set is emptied before the commits run, so it starts clean even when
        // this commit fails. For example, two dirty items on the main storage, one on
        // ImageStream1, plus ImageStream2 recorded by Undo, give three commits.
        m_uncommittedStorage.Clear();
        foreach (IPhysicalStorage storage in storages.Keys)
        {
          try
          {
            if (!storage.Commit())
            {
              ++nErrors;
            }
          }
          catch (Exception e)
          {
            ++nErrors;
            ReportException(e);
          }
        }
      }

      // Success closes the undo transaction and drops removed items from the cache. Any counted
      // error rolls back everything, including items that saved without error.
      if (nErrors == 0)
      {
        m_UndoManager.CloseTransaction();
        FinishTransaction(m_DirtyObjects.Values);
        m_DirtyObjects.Clear();
        return true;
      }
      else
      {
        Rollback();
        return false;
      }
    }


    /// <summary>
    /// Removed items are dropped from the cache only after their transaction has finished.
    /// </summary>
    private void FinishTransaction(ICollection<IPersistableItem> items)
    {
      foreach (IPersistableItem item in items)
      {
        item.FinishTransaction();
      }
      foreach (IPersistableItem item in m_RemovedObjects.Values)
      {
        m_InMemoryObjects.Remove(item.UniqueID);
      }
      m_RemovedObjects.Clear();
    }


    private void FinishTransaction()
    {
      FinishTransaction(m_InMemoryObjects.Values);
    }


    /// <summary>
    /// Builds the object through a constructor taking this stock and the id. Only persistable
    /// objects are cached, so other types get a new instance on every FindObject. Reusing an id
    /// throws, because Dictionary.Add rejects duplicate keys.
    /// </summary>
    private object AddObject(Type type, long uniqueID, bool create)
    {
      Type[] arguments = new Type[] { typeof(IStockInternals), typeof(long) };
      object[] parameters = new object[] { this, uniqueID };
      object obj = type.GetConstructor(arguments).Invoke(parameters);
      if (obj == null)
      {
        throw new Exception("Cannot create object of type " + type.ToString());
      }
      if (obj is IPersistableItem)
      {
        if (create)
        {
          (obj as IPersistableItem).Created();
        }
        m_InMemoryObjects.Add(uniqueID, obj as IPersistableItem);
      }
      return obj;
    }


    /// <summary>
    /// Returns the cached item for the id. Otherwise it constructs one as an existing item, loaded
    /// rather than created, and caches it.
    /// </summary>
    public object FindObject(Type type, long uniqueID)
    {
      CheckReadLock();
      if (m_InMemoryObjects.ContainsKey(uniqueID))
      {
        return m_InMemoryObjects[uniqueID];
      }
      else
      {
        return AddObject(type, uniqueID, false);
      }
    }


    public object CreateObject(Type type, long uniqueID)
    {
      return AddObject(type, uniqueID, true);
    }


    /// <summary>
    /// The dictionaries act as sets, so declaring the same item twice has no effect.
    /// </summary>
    public void DeclareDirty(IPersistableItem item)
    {
      if (!m_DirtyObjects.ContainsKey(item))
      {
        m_DirtyObjects.Add(item, item);
      }
    }


    public void DeclareRemoved(IPersistableItem item)
    {
      if (!m_RemovedObjects.ContainsKey(item))
      {
        m_RemovedObjects.Add(item, item);
      }
    }

    public IPhysicalStorage Persist
    {
      get { return m_PhysicalStorage; }
    }

    public IPhysicalStorage ImageStream1
    {
      get { return m_ImageStream1; }
    }

    public IPhysicalStorage ImageStream2
    {
      get { return m_ImageStream2; }
    }

    public IUndoManager UndoManager
    {
      get { return m_UndoManager; }
    }

    public bool UseColorImage
    {
      get { return m_bUseColorimage; }
      set { m_bUseColorimage = value; }
    }

    public bool UseColorImageData
    {
      get { return m_bUseColorimage; }
    }

    public bool CanUndo
    {
      get { return m_UndoManager.CanUndo; }
    }

    public bool CanRedo
    {
      get { return m_UndoManager.CanRedo; }
    }

    public bool UndoEnabled
    {
      get
      {
        return m_UndoManager.Enabled;
      }
      set
      {
        m_UndoManager.Enabled = value;
      }
    }

    /// <summary>
    /// Must run inside a write lock. For items not in memory, only their storage is recorded for
    /// the next Commit. Loaded items get the reverse of the recorded action: a create becomes a
    /// removal, and an update or delete becomes a modification. Any failure marks the transaction
    /// for rollback.
    /// </summary>
    public void Undo()
    {
      Transaction transaction = m_UndoManager.Undo();
      if (transaction == null)
      {
        return;
      }
      try
      {
        CheckWriteLock();
        m_uncommittedStorage.Clear();
        foreach (KeyValuePair<StorageId, Action> action in transaction.Actions)
        {
          if (!m_InMemoryObjects.ContainsKey(action.Key.UniqueID))
          {
            m_uncommittedStorage[action.Key.Storage] = true;
            continue;
          }
          else
          {
            IPersistableItem item = m_InMemoryObjects[action.Key.UniqueID];
            switch (action.Value)
            {
              case Action.Create:
                item.Removed();
                break;
              case Action.Update:
              case Action.Delete:
                item.Modified();
                break;
            }
            item.SaveUndoChanges();
          }
        }
        NotifyStockChanged();
        FinishTransaction();
      }
      catch (Exception e)
      {
        ReportException(e);
        MarkForRollback();
      }
    }

    /// <summary>
    /// Re-applies each recorded action to loaded items only. A create or update becomes a
    /// modification, and a delete becomes a removal. Items not in memory are skipped, and no
    /// storage is recorded for them.
    /// </summary>
    public void Redo()
    {
      Transaction transaction = m_UndoManager.Redo();
      if (transaction == null)
      {
        return;
      }
      try
      {
        CheckWriteLock();
        foreach (KeyValuePair<StorageId, Action> action in transaction.Actions)
        {
          if (m_InMemoryObjects.ContainsKey(action.Key.UniqueID))
          {
            IPersistableItem item = m_InMemoryObjects[action.Key.UniqueID];
            switch (action.Value)
            {
              case Action.Create:
              case Action.Update:
                item.Modified();
                break;
              case Action.Delete:
                item.Removed();
                break;
            }
            item.SaveUndoChanges();
          }
        }
        NotifyStockChanged();
        FinishTransaction();
      }
      catch (Exception e)
      {
        ReportException(e);
        MarkForRollback();
      }
    }

    /// <summary>
    /// The level is the number of transactions the undo manager can hold.
    /// </summary>
    public int Level
    {
      get { return m_UndoManager.Capacity; }
      set { m_UndoManager.Capacity = value; }
    }

    private static IPhysicalStorage CreateSimpleStorage(string path, string fileName, int iMinSize = -1)
    {
      return new SimpleStorage(path, fileName, iMinSize);  
    }



    /// <summary>
    /// Replacing the manager discards any undo history. It must run after the three storage fields
    /// are set, because it registers them.
    /// </summary>
    private void CreateUndoManager()
    {
      m_UndoManager = new UndoManager();
      m_UndoManager.AddUsedStorage(m_PhysicalStorage);
      m_UndoManager.AddUsedStorage(m_ImageStream1);
      m_UndoManager.AddUsedStorage(m_ImageStream2);
      m_UndoManager.ClearUndoBuffer();
    }

    /// <summary>
    /// This cache holds one instance per unique id. FindObject and AddObject read and fill it, and
    /// Reset clears it.
    /// </summary>
    private Dictionary<long, IPersistableItem> m_InMemoryObjects = new Dictionary<long, IPersistableItem>();
    /// <summary>
    /// Used as a set of items to save at commit. It is emptied on commit or rollback.
    /// </summary>
    private Dictionary<IPersistableItem, IPersistableItem> m_DirtyObjects = new Dictionary<IPersistableItem, IPersistableItem>();
    private Dictionary<IPersistableItem, IPersistableItem> m_RemovedObjects = new Dictionary<IPersistableItem, IPersistableItem>();

    /// <summary>
    /// The buffer collects changes during a transaction. PrepareNotification hands it off and swaps
    /// in an empty one.
    /// </summary>
    private NotificationBuffer m_NotificationBuffer = new NotificationBuffer();
    private System.Threading.Timer m_StockChangeNotificationTimer;
    /// <summary>
    /// Starts as true so that the first StockChange fires. While an interval is active, only the
    /// timer sets it back after a notification.
    /// </summary>
    private bool m_StockChangeNotificationAllow = true;

    private bool m_bSkipForcedFlush; // qa testing dangerous non-default resulting in fatal app crashes

    private bool m_bBackGroundScanning;
    private bool m_bPauseLastPageSelection;
    private bool m_bAllowDocSelChange;
    private int m_nStockupdateInterval;
    private bool m_bRepaintPage;

    private bool m_bUseStorageFileMemTuning = true;
    private int m_iStorageFileMemTuningSize = 50;
    private const int c_Megabyte = 1048576;

    private AutoResetEvent m_SerializerWork = new AutoResetEvent(false);

    // Because of unbearable overhead with color images
    // we should assure that users do not store color image at any case
    // when users scan with color option ON.
    private bool m_bUseColorimage = false;


    /// <summary>
    /// Raises the events in a fixed order: removed pages, images, pages, documents, then the stock
    /// change, and finally one PageCreate per created page. The last page is selected only after
    /// pages were created during background scanning with no interval.
    /// </summary>
    private void SendNotification(NotificationBuffer notificationBuffer)
    {
      if (LogLevel > 0)
      {
        CustomTrace(notificationBuffer.BuildMessage());
      }

      if (PageRemoved != null && notificationBuffer.RemovedPages.Count > 0)
      {
        PageRemoved(this, notificationBuffer.RemovedPages.ToArray(typeof(IPage)) as IPage[]);
      }

      if (ImageChange != null && notificationBuffer.ChangedImages.Count > 0)
      {
        ImageChange(this, notificationBuffer.ChangedImages.ToArray(typeof(IAttrImage)) as IAttrImage[]);
      }

      if (PageChange != null && notificationBuffer.ChangedPages.Count > 0)
      {
        PageChange(this, notificationBuffer.ChangedPages.ToArray(typeof(IPage)) as IPage[]);
      }

      if (DocumentChange != null && notificationBuffer.ChangedDocuments.Count > 0)
      {
        DocumentChange(this, notificationBuffer.ChangedDocuments.ToArray(typeof(IDocument)) as IDocument[]);
      }

      // until now, we are on the main thread... the timer thread does not step in

      if (StockChange != null && notificationBuffer.StockChanged && m_StockChangeNotificationAllow)
      {
        // With a running timer and a positive interval, later StockChange events wait for the next
        // timer tick.
        if (m_StockChangeNotificationTimer != null)
        {
          if (m_nStockupdateInterval > 0)
          {
            m_StockChangeNotificationAllow = false; // timer(n) setting
          }
        }

        StockChange(this);

        // lastpage only as soon as we're in foreground
        // until timer(n) notified us at the earliest
        if (notificationBuffer.CreatedPages.Count > 0 && m_bBackGroundScanning && m_nStockupdateInterval == 0)
        {
          SecureSelectLastPage();
        }
      }

      if (PageCreate != null && notificationBuffer.CreatedPages.Count > 0)
      {
        foreach (IPage page in notificationBuffer.CreatedPages.Values)
        {
          PageCreate(this, page);
        }
      }
    }


    /// <summary>
    /// Returns null when nothing changed, so the unlock raises no events.
    /// </summary>
    private NotificationBuffer PrepareNotification()
    {
      if (m_NotificationBuffer.IsEmpty())
      {
        return null;
      }
      else
      {
        NotificationBuffer result = m_NotificationBuffer;
        m_NotificationBuffer = new NotificationBuffer();
        return result;
      }
    }

    // check whether custom registrysettings for forced
    // flush at scanend apply
    private void SetBehaviour()
    {
      // Reads two "true"/"false" values from the current user's registry. A value that bool.Parse
      // rejects is logged, and the default stays. Only a value that differs from the default is
      // logged as forced.
      bool bFlushChanged = false;

      try
      {
        RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings");
        if (key != null)
        {
          string flush = (string)key.GetValue("B:QA_SkipForcedFlush");
          if (!string.IsNullOrEmpty(flush))
          {
            bool skipflush = bool.Parse(flush);
            if (skipflush != m_bSkipForcedFlush)
            {
              bFlushChanged = true;
            }
            m_bSkipForcedFlush = skipflush;
          }
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine("error reading ForcedFlush (CustomRegistry)", "2.LOGSEV");
        Trace.WriteLine(e.ToString(), "2.LOGSEV");
      }
      if (bFlushChanged)
      {
        if (m_bSkipForcedFlush)
        {
          Trace.WriteLine("ForcedFlush: SKIP (forced by CustomRegistry)", "3.LOGSEV");
        }
        else
        {
          Trace.WriteLine("ForcedFlush: YES (forced by CustomRegistry)", "3.LOGSEV");
        }
      }

      bool bUseStorageFileMemTuningChanged = false;

      try
      {
        RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings");
        if (key != null)
        {
          string istrg = (string)key.GetValue("B:QA_StorageFileMemTuning");
          if (!string.IsNullOrEmpty(istrg))
          {
            bool useStorageFileMemTuning = bool.Parse(istrg);
            if (useStorageFileMemTuning != m_bUseStorageFileMemTuning)
            {
              bUseStorageFileMemTuningChanged = true;
            }
            m_bUseStorageFileMemTuning = useStorageFileMemTuning;
          }
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine("error reading StorageFileMemTuning (CustomRegistry)", "2.LOGSEV");
        Trace.WriteLine(e.ToString(), "2.LOGSEV");
      }

      if (bUseStorageFileMemTuningChanged)
      {
        if (m_bUseStorageFileMemTuning)
        {
          Trace.WriteLine("StorageFileMemTuning: ON (forced by CustomRegistry)", "3.LOGSEV");
        }
        else
        {
          Trace.WriteLine("StorageFileMemTuning: OFF (forced by CustomRegistry)", "3.LOGSEV");
        }
      }


      // A size of -1 turns off the memory tuning branch in OpenDirectory. It also becomes 0 when
      // CheckAndCompactStorage adds one.
      if (!m_bUseStorageFileMemTuning)
      {
        m_iStorageFileMemTuningSize = -1;
      }
    }
  }
}
