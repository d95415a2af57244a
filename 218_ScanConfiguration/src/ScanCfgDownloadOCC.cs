using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Scan.Configuration
{
    /// <summary>
    /// The locks that the configuration tools share (the download tool's class is not in the first
    /// commit; these members are written from the upload tool's calls and match the configuration
    /// importer's own): one instance per tool, one configuration transfer at a time, and none
    /// while a scan application runs.
    /// </summary>
    public static class ScanCfgDownloadOCC
    {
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
