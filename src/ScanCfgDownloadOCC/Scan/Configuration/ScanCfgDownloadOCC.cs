using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

using Nordaza.Clients.CommonLibrary;

namespace Scan.Configuration
{
    /// <summary>
    /// The configuration download tool that ConfigurationDownload starts in OCC mode, and the locks
    /// that the configuration tools share (the class is not in the first commit; written from the
    /// launcher, the command line settings, and the upload tool's calls, which match the
    /// configuration importer's own): one instance per tool, one configuration transfer at a time,
    /// and none while a scan application runs.
    /// </summary>
    public static class ScanCfgDownloadOCC
    {
        /// <summary>
        /// Downloads the configuration named by -GROUP: (else the stored automatic selection) from
        /// the server of -SERVER: and -PORT: (else the registry) into the current configuration;
        /// -f downloads even when the local copy is as new. Returns 0 when it was updated.
        /// </summary>
        [STAThread]
        public static int Main()
        {
            Mutex instance = null, download = null;
            CCTraceListener traceListener = new CCTraceListener();
            Trace.Listeners.Add(traceListener);
            try
            {
                instance = CreateInstanceRunningMutex("ESC_ScanCfgDownloadOCC_Running");
                if (instance == null)
                    return 1;
                DisableBlocking();
                download = LockConfigDownloadMutexExclusively();
                if (download == null || EnterpriseScanIsRunning())
                    return 1;

                DownloadSettings settings = new DownloadSettings();
                settings.ProcessCommandline();
                if (string.IsNullOrEmpty(settings.SelectedConfiguration))
                {
                    Trace.WriteLine("No configuration selected for the download.", DiagnosticLogging.DefaultLevel);
                    return 1;
                }
                string serverUri = LinkConfigurationHandler.GetUri(settings.ServerName, settings.ServerPort);
                return ConfigurationManagement.DownloadConfiguration(serverUri, settings.SelectedConfiguration, settings.Verbose, settings.ForceDownload) ? 0 : 1;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, DiagnosticLogging.DefaultLevel);
                return 1;
            }
            finally
            {
                if (download != null) download.Close();
                if (instance != null) instance.Close();
                Trace.Listeners.Remove(traceListener);
            }
        }

        private const string CFG_DOWNLOAD_ACTIVE_SCAN = "NORDAZA_PROFILE_DOWNLOAD_SCAN";
        private const string ESC_APPLICATION_MUTEX = "EnterpriseScanRunning";
        private const string LIVELINKSCAN_APPLICATION_MUTEX = "LivelinkScanRunning";

        [DllImport("IXConfig_Scan.dll", EntryPoint = "DisableBlocking")]
        private static extern int NativeDisableBlocking(Int32 nMagicId);

        /// <summary>Returns the owned mutex of that name, or null when another process holds it.</summary>
        public static Mutex CreateInstanceRunningMutex(string mutexName)
        {
            bool mutexIsNew;
            Mutex mutex = new Mutex(true, mutexName, out mutexIsNew);
            if (!mutexIsNew)
            {
                mutex.Close();
                return null;
            }
            return mutex;
        }

        /// <summary>Returns the owned download lock, or null when another tool holds it.</summary>
        public static Mutex LockConfigDownloadMutexExclusively()
        {
            bool bFirst;
            Mutex mutex = new Mutex(true, CFG_DOWNLOAD_ACTIVE_SCAN, out bFirst);
            if (!bFirst)
            {
                mutex.Close();
                return null;
            }
            Trace.WriteLine("initialized with download mutex", DiagnosticLogging.Debug);
            return mutex;
        }

        public static void DisableBlocking()
        {
            if (NativeDisableBlocking(13091964) == 0)
                Trace.WriteLine("disable mutex blocking failed", DiagnosticLogging.DefaultLevel);
        }

        /// <summary>True when the scan application or the Livelink scan application runs.</summary>
        public static bool EnterpriseScanIsRunning()
        {
            foreach (string name in new[] { ESC_APPLICATION_MUTEX, LIVELINKSCAN_APPLICATION_MUTEX })
            {
                bool createdNew;
                using (Mutex mutex = new Mutex(true, name, out createdNew))
                {
                    if (!createdNew)
                    {
                        Trace.WriteLine("Conflicting application " + name, DiagnosticLogging.Debug);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
