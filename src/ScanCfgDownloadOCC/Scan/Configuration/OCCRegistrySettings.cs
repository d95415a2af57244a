/*
 * Reads and writes the scan configuration and server connection settings kept in the Windows
 * registry, split between per-user values under CurrentUser and machine-wide values under
 * LocalMachine. Each accessor opens its own key on every call and falls back to a fixed default
 * when the root, key or value is missing. Exceptions raised inside an accessor's try block are
 * traced and never passed on. Most members are static. Only the server name, port, protocol and
 * the URI built from the protocol depend on the usage scope fixed in the constructor, and
 * GetConfigServerUri lets a machine-wide URI value take priority over the per-protocol templates.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.Diagnostics;

namespace Scan.Configuration
{
    /// <summary>
    /// An instance holds only the usage scope and everything else is read fresh from the registry,
    /// so a value written by another instance or process shows up on the next read with no cache in
    /// between.
    /// </summary>
    public class OCCRegistrySettings
    {
        #region Registry key and value names
        /// <summary>
        /// Machine-wide key holding the scan configuration mode, read and written by ScanConfigMode
        /// under LocalMachine only.
        /// </summary>
        private const string c_NordazaModeKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan";
        /// <summary>
        /// Shared by both roots: name, port and protocol are looked up under either root depending
        /// on the usage scope, while ScanConfigServer, DisableOfflineModeSetting and the URI
        /// override are read under LocalMachine only.
        /// </summary>
        private const string c_NordazaOCCServerKey = @"Software\NORDAZA\OCC Server\Scan";
        /// <summary>
        /// Per-user group configuration key; the timestamp methods repeat this same path literal
        /// and append a configuration name to address one subkey per configuration.
        /// </summary>
        private const string c_NordazaGroupKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\GroupConfig";
        /// <summary>
        /// Opened under CurrentUser only, whatever the HKLM segment in the path suggests.
        /// </summary>
        private const string c_NordazaCurrentConfigKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM";
        /// <summary>
        /// Per-user key that holds the offline flag used by OfflineMode.
        /// </summary>
        private const string c_NordazaCwinArchiveLinkKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\CWin\ArchiveLink";
        /// <summary>
        /// Read only by CurrentProfile, and only under CurrentUser.
        /// </summary>
        private const string c_NordazaConfigurationProfilesKey = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\Configuration\Profiles";
        /// <summary>
        /// Value names with the S: prefix are stored and looked up literally, prefix included.
        /// </summary>
        private const string c_ScanConfigMode = @"S:SCANCONFIGMODE";
        private const string c_OfflineMode = @"OfflineMode";
        private const string c_ScanConfigServer = @"ScanConfigServer";
        private const string c_OCCServerName = @"ServerName";
        private const string c_OCCServerPort = @"ServerPort";
        private const string c_OCCServerProtocol = @"ServerProtocol";
        private const string c_OfflineModeSetting = @"DisableOfflineModeSetting";
        private const string c_ConfigServerUri = @"ConfigServerUri";
        private const string c_ProfileAutoSelect = @"ProfileAutoSelect";
        private const string c_ProfileTempName = @"ProfileTempName";
        private const string c_ProfileEnableStore = @"ProfileEnableStore";
        /// <summary>
        /// Written together with DownloadVersion by SetRegistryConfigurationDownloadTimeStamp, but
        /// only the timestamp is read back here.
        /// </summary>
        private const string c_DownloadTimeStamp = @"DownloadTimeStamp";
        private const string c_DownloadTimeVersion = @"DownloadVersion";
        private const string c_CurrentProfile = @"S:CurrentProfile";
        private const string c_NetTcpConnect = @"net.tcp://{0}:{1}/cc01/scpt/";
        /// <summary>
        /// The secure net.tcp template is also the fallback for any protocol without its own case
        /// in GetConfigServerUri.
        /// </summary>
        private const string c_NetTcpSecureConnect = @"net.tcp://{0}:{1}/cc01/scpt/secure/";
        private const string c_HttpConnect = @"http://{0}:{1}/cc01/scpt/";
        private const string c_HttpsConnect = @"https://{0}:{1}/cc01/scpt/";
        #endregion Registry key and value names

        /// <summary>
        /// Protocols are stored in the registry by member name and read back with Enum.TryParse, so
        /// renaming a member leaves existing stored values unparsable. Reordering members changes
        /// what numeric strings such as "2" parse to.
        /// </summary>
        public enum OCCProtocol
        {
            /// <summary>
            /// Fallback that a scope-1 read returns when the user has no entry; the setter deletes
            /// the user entry when given this value.
            /// </summary>
            undefined,
            netTcp,
            netTcpSecure,
            http,
            https,
            // the capture export's settings form (225): the protocol the registry settings give
            Default
        }

        /// <summary>
        /// Scope 0 reads and writes LocalMachine, scope 1 reads and writes CurrentUser, and scope 2
        /// reads CurrentUser then LocalMachine and refuses writes. The constructor always
        /// overwrites this initializer.
        /// </summary>
        private int m_iUsageScope = 2;

        public OCCRegistrySettings (int iUsageScope)
        {
            // Only 0, 1 and 2 pass. Anything else is traced and thrown before the field is
            // assigned, so no instance ends up with an out-of-range scope.
            if (iUsageScope < 0 || iUsageScope > 2)
            {
                Trace.WriteLine(@"error: invalid OccSettings usage scope", "2.LOGSEV");
                throw new Exception(@"invalid OccSettings usage scope");
            }
            m_iUsageScope = iUsageScope; 
        }


        #region static properties
        /// <summary>
        /// Returns the DownloadTimeStamp stored under the per-user subkey for configName. It
        /// returns -1 when the subkey or value is missing, when the value is not a 32-bit integer,
        /// or when any exception is caught.
        /// </summary>
        public static int GetRegistryConfigurationDownloadTimeStamp(string configName)
        {
            int downloadTimeStamp = -1;

            const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
            const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

            try
            {
                RegistryKey ccRegistryKey = Registry.CurrentUser;
                if (ccRegistryKey == null)
                {
                    Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                    return downloadTimeStamp;
                }
                // The path equals the group key with the name appended, so configName "Invoices"
                // gives ...\GroupConfig\Invoices; a name containing backslashes addresses a deeper
                // subkey.
                string registryTemplatePath = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\GroupConfig\" + configName;

                // Opened read-only, and a missing subkey is not created on this read path.
                RegistryKey registryTemplateKey = ccRegistryKey.OpenSubKey(registryTemplatePath);

                if (registryTemplateKey == null) return downloadTimeStamp;

                Object downloadTimeStampObject = registryTemplateKey.GetValue(c_DownloadTimeStamp);
                if (downloadTimeStampObject == null) return downloadTimeStamp;

                // The registry returns a DWORD as Int32, so only that kind passes; a string "123"
                // or a QWORD (returned as Int64) leaves the result at -1.
                if (downloadTimeStampObject is Int32)
                {
                    downloadTimeStamp = (Int32)downloadTimeStampObject;
                }

                return downloadTimeStamp;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message, "2.LOGSEV");
                return downloadTimeStamp;
            }
        }

        /// <summary>
        /// Stores the timestamp under the per-user subkey for configName, creating the subkey when
        /// needed. Returns true only after both SetValue calls complete. If the second write
        /// throws, the timestamp is already stored even though false comes back.
        /// </summary>
        public static bool SetRegistryConfigurationDownloadTimeStamp(string configName, int value)
        {
            const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
            const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

            try
            {
                RegistryKey ccRegistryKey = Registry.CurrentUser;
                if (ccRegistryKey == null)
                {
                    Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                    return false;
                }
                string registryTemplatePath = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\GroupConfig\" + configName;

                // Opened writable because SetValue below needs write access. With a read-only
                // handle, SetValue would throw into the catch and yield false.
                RegistryKey registryTemplateKey = ccRegistryKey.OpenSubKey(registryTemplatePath, true);

                if (registryTemplateKey == null)
                {
                    // key does not exist yet - create it 
                    registryTemplateKey = ccRegistryKey.CreateSubKey(registryTemplatePath);
                    // CreateSubKey returns a writable key and creates any missing parent keys
                    // along the path, so a first call on a fresh profile builds the whole chain.
                    if (registryTemplateKey == null)
                    {
                        Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                        return false;
                    }
                }

                // Written as DWORD so that the getter's Int32 check matches; storing 1700 reads
                // back as 1700.
                registryTemplateKey.SetValue(c_DownloadTimeStamp, value, RegistryValueKind.DWord);
                // DownloadVersion is always set to 1 alongside the timestamp.
                registryTemplateKey.SetValue(c_DownloadTimeVersion, 1, RegistryValueKind.DWord);

                return true;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message, "2.LOGSEV");
                return false;
            }
        }

        /// <summary>
        /// Returns the per-user group key, creating it when absent, or null when the root, the
        /// creation or any registry call fails. The caller owns the returned handle.
        /// </summary>
        public static RegistryKey GetNordazaUserGroupKey(bool write)
        {
            const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
            const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

            try
            {
                RegistryKey ccRegistryKey = Registry.CurrentUser;
                if (ccRegistryKey == null)
                {
                    Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                    return null;
                }

                // The write flag only affects how an existing key is opened. A key created on the
                // next line comes back writable even when write is false, because CreateSubKey
                // always opens for writing.
                RegistryKey occGroupStorageKey = ccRegistryKey.OpenSubKey(c_NordazaGroupKey, write);
                if (occGroupStorageKey == null)
                {
                    occGroupStorageKey = ccRegistryKey.CreateSubKey(c_NordazaGroupKey);

                    if (occGroupStorageKey == null)
                    {
                        Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                        return null;
                    }
                }

                return occGroupStorageKey;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message, "2.LOGSEV");
                return null;
            }
        }

        /// <summary>
        /// Same pattern as GetNordazaUserGroupKey, for the per-user Scan\HKLM key. Despite the HKLM
        /// in the path, this subkey lies under CurrentUser.
        /// </summary>
        public static RegistryKey GetNordazaUserCurrentConfigKey(bool write)
        {
            const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
            const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

            try
            {
                RegistryKey ccRegistryKey = Registry.CurrentUser;
                if (ccRegistryKey == null)
                {
                    Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                    return null;
                }

                // As with the group key, write applies only to an existing key, and a freshly
                // created one is always writable.
                RegistryKey occGroupStorageKey = ccRegistryKey.OpenSubKey(c_NordazaCurrentConfigKey, write);
                if (occGroupStorageKey == null)
                {
                    occGroupStorageKey = ccRegistryKey.CreateSubKey(c_NordazaCurrentConfigKey);

                    if (occGroupStorageKey == null)
                    {
                        Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                        return null;
                    }
                }

                return occGroupStorageKey;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message, "2.LOGSEV");
                return null;
            }
        }

        public static string GetConfigServerUri (OCCProtocol protocol)
        {
            // Only LocalMachine is consulted for the override, whatever the instance scope. The
            // stored text is returned verbatim, so it carries the {0} and {1} placeholders only if
            // the stored value does.
            string updatedURI = RegistrySeverUriOverride();
            // The helper already maps empty text to null, so any non-empty override wins here,
            // even one made only of spaces.
            if (!string.IsNullOrEmpty(updatedURI))
            {
                Trace.WriteLine(string.Format ("OCC server connection is set according to registry key {0} to '{1}'", c_ConfigServerUri, updatedURI), "3.LOGSEV");
                return updatedURI;
            }

            string connectURI = string.Empty;
            switch (protocol)
            {
                case OCCProtocol.netTcp:
                    connectURI = c_NetTcpConnect;
                    break;
                case OCCProtocol.netTcpSecure:
                    connectURI = c_NetTcpSecureConnect;
                    break;
                case OCCProtocol.http:
                    connectURI = c_HttpConnect;
                    break;
                case OCCProtocol.https:
                    connectURI = c_HttpsConnect;
                    break;
                // Reached by undefined and Default as well as by casts of numbers outside the
                // members. All of them fall back to the secure net.tcp template after a trace.
                default:
                    Trace.WriteLine(string.Format("Unknown server connection protocol type {0}. NetTcp Secure is used as default. ", protocol.ToString()), "3.LOGSEV");
                    connectURI = c_NetTcpSecureConnect;
                    break;
            }

            Trace.WriteLine(string.Format("OCC server connection: {0}.", connectURI), "6.LOGSEV");
            return connectURI;
        }

        /// <summary>
        /// Returns the server URI in case of an registry override or NULL if no override exists
        /// </summary>
        /// <returns></returns>
        private static string RegistrySeverUriOverride()
        {
            const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

            try
            {
                RegistryKey ccRegistryKey = Registry.LocalMachine;
                if (ccRegistryKey == null)
                {
                    Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                    return null;
                }

                // A missing key is the normal no-override case and returns null without any trace.
                RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaOCCServerKey);
                if (occSettingsKey == null)
                {
                    return null;
                }

                object ConfigServerUriObject = occSettingsKey.GetValue(c_ConfigServerUri);
                if (ConfigServerUriObject == null) return null;

                // Any stored type is turned into text, so a DWORD 5 would become the override "5";
                // an empty string value counts as no override.
                string configFilePath = ConfigServerUriObject.ToString();
                if (string.IsNullOrEmpty(configFilePath)) return null;

                return configFilePath;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message, "2.LOGSEV");
                return null;
            }
        }

        #endregion static properties

        #region instance properties
        #region static src

        /// <summary>
        /// The exposed paths are relative and carry no root, so a caller using them must pick
        /// CurrentUser itself, as the two key getters above do.
        /// </summary>
        public static string NordazaGroupKeyPath
        {
            get { return c_NordazaGroupKey; }
        }

        public static string NordazaCurrentConfigKeyPath
        {
            get { return c_NordazaCurrentConfigKey; }
        }

        /// <summary>
        /// False when ScanConfigMode is "1", or when it is "0" while ScanConfigServer is also "0";
        /// every other combination is true. With nothing stored the getters return "1" and "0", so
        /// the result is false. Mode "0" with server "1" gives true, and any other mode text such
        /// as "2" or " 1" gives true regardless of the server value, because the comparisons are
        /// exact.
        /// </summary>
        public static bool ConfigModeOCC
        {
            get 
            {
                string keyValueScanConfigMode = ScanConfigMode;
                if (keyValueScanConfigMode == "1" || (keyValueScanConfigMode == "0" && ScanConfigServer == "0"))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// An instance property because the protocol depends on the usage scope. In scope 1 with no
        /// user entry, the protocol is undefined, which GetConfigServerUri maps to the secure
        /// net.tcp template. A machine-wide override still wins in every scope.
        /// </summary>
        public string ConfigServerUri
        {
            get
            {
                return GetConfigServerUri(OCCServerProtocol);
            }
        }

        /// <summary>
        /// Reads the per-user current profile name, or an empty string when the key or value is
        /// missing or an exception is caught. Only a getter exists, so the value is never written
        /// here.
        /// </summary>
        public static string CurrentProfile
        {
            get
            {
                string retVar = String.Empty;

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

                try
                {
                    RegistryKey csRegistryKey = Registry.CurrentUser;
                    if (csRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return retVar;
                    }

                    RegistryKey occSettingsKey = csRegistryKey.OpenSubKey(c_NordazaConfigurationProfilesKey);
                    if (occSettingsKey == null)
                    {
                        return retVar;
                    }

                    Object configModeObject = occSettingsKey.GetValue(c_CurrentProfile);
                    if (configModeObject == null) return retVar;

                    return configModeObject.ToString();
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return retVar;
                }
            }
        }

        /// <summary>
        /// Per-user offline flag: any stored text other than "0" counts as true, while a missing
        /// key, a missing value or an exception gives false.
        /// </summary>
        public static bool OfflineMode
        {
            get
            {
                bool onlineMode = false;

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";

                try
                {
                    RegistryKey CWinRegistryKey = Registry.CurrentUser;
                    if (CWinRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return onlineMode;
                    }

                    RegistryKey OCCSettingsKey = CWinRegistryKey.OpenSubKey(c_NordazaCwinArchiveLinkKey);
                    if (OCCSettingsKey == null)
                    {
                        return onlineMode;
                    }

                    Object offlineModeObject = OCCSettingsKey.GetValue(c_OfflineMode);
                    if (offlineModeObject == null) return onlineMode;

                    // A DWORD 1 prints as "1" and yields true. A string "false" would also yield
                    // true, since only the exact text "0" means off.
                    return offlineModeObject.ToString() != @"0";
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return onlineMode;
                }
            }
            
            // Writes the flag as a DWORD under CurrentUser, creating the key when needed. The bool
            // is stored as 1 or 0, which the getter maps back through its "0" comparison.
            set
            {
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";
                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";

                try
                {
                    RegistryKey CWinRegistryKey = Registry.CurrentUser;
                    if (CWinRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    // Opened writable for the SetValue below, and created when it does not exist
                    // yet.
                    RegistryKey OCCSettingsKey = CWinRegistryKey.OpenSubKey(c_NordazaCwinArchiveLinkKey, true);
                    if (OCCSettingsKey == null)
                    {
                        OCCSettingsKey = CWinRegistryKey.CreateSubKey(c_NordazaCwinArchiveLinkKey);
                        if (OCCSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    OCCSettingsKey.SetValue(c_OfflineMode, value, RegistryValueKind.DWord);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// Machine-wide mode text, "1" when anything along the way is missing or fails;
        /// ConfigModeOCC is the member that interprets it.
        /// </summary>
        public static string ScanConfigMode
        {
            get
            {
                string configMode = @"1";

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

                try
                {
                    RegistryKey ccRegistryKey = Registry.LocalMachine;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return configMode;
                    }

                    // Read from LocalMachine, so every user of the machine sees the same mode.
                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaModeKey);
                    if (occSettingsKey == null)
                    {
                        return configMode;
                    }

                    Object configModeObject = occSettingsKey.GetValue(c_ScanConfigMode);
                    if (configModeObject == null) return configMode;

                    return configModeObject.ToString();
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return configMode;
                }
            }
            
            // Writes REG_SZ under LocalMachine, creating the key when needed. Any refusal, such as
            // missing rights to LocalMachine, is only traced, and the caller is not told that
            // nothing was stored.
            set
            {
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    RegistryKey ccRegistryKey = Registry.LocalMachine;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaModeKey, true);
                    if (occSettingsKey == null)
                    {
                        occSettingsKey = ccRegistryKey.CreateSubKey(c_NordazaModeKey);
                        if (occSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    // Stored as text, so the getter's ToString returns exactly what was written.
                    occSettingsKey.SetValue(c_ScanConfigMode, value, RegistryValueKind.String);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }
        
        /// <summary>
        /// Machine-wide server switch text, "0" when anything along the way is missing or fails.
        /// ConfigModeOCC looks at it only when the mode is exactly "0".
        /// </summary>
        public static string ScanConfigServer   
        {
            get
            {
                string serverMode = @"0";

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

                try
                {
                    RegistryKey ccRegistryKey = Registry.LocalMachine;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return serverMode;
                    }

                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaOCCServerKey);
                    if (occSettingsKey == null)
                    {
                        return serverMode;
                    }

                    Object serverModeObject = occSettingsKey.GetValue(c_ScanConfigServer);
                    if (serverModeObject == null) return serverMode;

                    return serverModeObject.ToString();
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return serverMode;
                }
            }
            
            set
            {
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    RegistryKey ccRegistryKey = Registry.LocalMachine;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    // Same create-if-missing pattern as ScanConfigMode, but on the shared server
                    // key under LocalMachine.
                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaOCCServerKey, true);
                    if (occSettingsKey == null)
                    {
                        occSettingsKey = ccRegistryKey.CreateSubKey(c_NordazaOCCServerKey);
                        if (occSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    occSettingsKey.SetValue(c_ScanConfigServer, value, RegistryValueKind.String);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// OCC server name.
        /// Write operation is non functional in usage scope = 2
        /// In usage scope = 1: operation is performed for user (HKCU) configuration update only.
        /// Empty values are ignored
        /// </summary>
        public string OCCServerName   
        {
            // Scope 0 reads LocalMachine only and scope 1 reads CurrentUser only, because every
            // path in those scopes returns or breaks during the first pass. Scope 2 starts at
            // CurrentUser and moves on to LocalMachine when the root, key or value is missing or
            // the value is blank, so a user value overrides the machine value. The result is empty
            // when nothing usable is found.
            get
            {
                string retVar = String.Empty;

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    int RegInfoStartLOOP = m_iUsageScope;
                    // Scope 2 is the only scope in which a miss falls through to the next root
                    // instead of ending the lookup.
                    bool FuzzyRegAccess = m_iUsageScope == 2;

                    // Without this reset, scope 2 would start the countdown at 2, which is not 1
                    // and so reads LocalMachine before CurrentUser. The reset makes the order
                    // CurrentUser then LocalMachine.
                    if ( FuzzyRegAccess ) RegInfoStartLOOP = 1;

                    for (int iT = RegInfoStartLOOP; iT >= 0; --iT)
                    {
                        RegistryKey csRegistryKey = Registry.LocalMachine;
                        // Index 1 selects CurrentUser and any other index selects LocalMachine.
                        // The loop counts down, so with a start of 1 the user root is checked
                        // before the machine root.
                        if (iT == 1) csRegistryKey = Registry.CurrentUser;

                        if (csRegistryKey == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue;
                            }

                            Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                            return retVar;
                        }

                        RegistryKey occSettingsKey = csRegistryKey.OpenSubKey(c_NordazaOCCServerKey);
                        if (occSettingsKey == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue;
                            }

                            return retVar;
                        }

                        Object OCCServerNameObject = occSettingsKey.GetValue(c_OCCServerName);
                        if (OCCServerNameObject == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue;
                            }

                            return retVar;
                        }

                        string retValue = OCCServerNameObject.ToString();
                        // Whitespace-only text is treated like a missing value. Scope 2 continues
                        // with the next root, while other scopes break and return the empty
                        // fallback.
                        if (!string.IsNullOrWhiteSpace(retValue))
                        {
                            return retValue;
                        }
                        else
                        {
                            if (!FuzzyRegAccess)
                            {
                                break;
                            }
                        }
                    }

                    return retVar;
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return retVar;
                }
            }

            // The scope-2 refusal is thrown before the try block, so unlike registry failures it
            // reaches the caller. Scope 0 writes LocalMachine and scope 1 writes CurrentUser.
            set
            {
                if (m_iUsageScope == 2)
                {
                    Trace.WriteLine(@"error: cannot write OccServerName while in reading mode", "2.LOGSEV");
                    throw new Exception(@"cannot write OccServerName while in reading mode");
                }

                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    RegistryKey csRegistryKey = Registry.LocalMachine;
                    if (m_iUsageScope == 1 ) csRegistryKey = Registry.CurrentUser;

                    if (csRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    RegistryKey occSettingsKey = csRegistryKey.OpenSubKey(c_NordazaOCCServerKey, true);
                    if (occSettingsKey == null)
                    {
                        occSettingsKey = csRegistryKey.CreateSubKey(c_NordazaOCCServerKey);
                        if (occSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    // Only in scope 1 does blank input remove the user entry, which lets a scope-2
                    // reader fall back to the machine value. DeleteValue with one argument throws
                    // when the value is absent, and that exception is traced in the catch. In
                    // scope 0 blank text is stored as it is.
                    if (m_iUsageScope == 1 && string.IsNullOrWhiteSpace(value))
                    {
                        occSettingsKey.DeleteValue(c_OCCServerName);
                    }
                    else
                    {
                        occSettingsKey.SetValue(c_OCCServerName, value, RegistryValueKind.String);
                    }
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }
        /// <summary>
        /// OCC server port
        /// Write operation is non functional in usage scope = 2
        /// In usage scope = 1: operation is performed for user (HKCU) configuration update only.
        /// Empty values are ignored
        /// Reading: default value is "19284"
        /// </summary>
        public string OCCServerPort
        {
            // Same lookup order as OCCServerName. The fallback is "19284" in scopes 0 and 2 but
            // empty in scope 1, so in scope 1 an absent user entry stays distinguishable from a
            // stored port.
            get
            {
                string retVar = @"19284";

                if (m_iUsageScope == 1)
                {
                    retVar = string.Empty;
                }

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    int RegInfoStartLOOP = m_iUsageScope;
                    bool FuzzyRegAccess = m_iUsageScope == 2;

                    if ( FuzzyRegAccess ) RegInfoStartLOOP = 1;

                    for (int iT = RegInfoStartLOOP; iT >= 0; --iT)
                    {
                        RegistryKey csRegistryKey = Registry.LocalMachine;
                        if (iT == 1) csRegistryKey = Registry.CurrentUser;

                        if (csRegistryKey == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue; 
                            }

                            Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                            return retVar;
                        }

                        RegistryKey occSettingsKey = csRegistryKey.OpenSubKey(c_NordazaOCCServerKey);
                        if (occSettingsKey == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue; 
                            }

                            return retVar;
                        }

                        Object OCCServerPortObject = occSettingsKey.GetValue(c_OCCServerPort);
                        if (OCCServerPortObject == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue; 
                            }

                            return retVar;
                        }

                        // Returned as text without any numeric check; a DWORD 8080 comes back as
                        // "8080".
                        string retValue = OCCServerPortObject.ToString();
                        if (!string.IsNullOrWhiteSpace(retValue))
                        {
                            return retValue;
                        }
                        else
                        {
                            if (!FuzzyRegAccess)
                            {
                                break;
                            }
                        }
                    }

                    return retVar;
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return retVar;
                }
            }

            // Mirrors the OCCServerName setter: scope 2 throws outside the try, scope 1 deletes
            // the entry on blank input, and other input is stored as REG_SZ.
            set
            {
                if (m_iUsageScope == 2)
                {
                    Trace.WriteLine(@"error: cannot write OccServerPort while in reading mode", "2.LOGSEV");
                    throw new Exception(@"cannot write OccServerPort while in reading mode");
                }

                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    RegistryKey csRegistryKey = Registry.LocalMachine;
                    if ( m_iUsageScope == 1 ) csRegistryKey = Registry.CurrentUser; 

                    if (csRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    RegistryKey occSettingsKey = csRegistryKey.OpenSubKey(c_NordazaOCCServerKey, true);
                    if (occSettingsKey == null)
                    {
                        occSettingsKey = csRegistryKey.CreateSubKey(c_NordazaOCCServerKey);
                        if (occSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    if (m_iUsageScope == 1 && string.IsNullOrWhiteSpace(value))
                    {
                        occSettingsKey.DeleteValue(c_OCCServerPort);
                    }
                    else
                    {
                        occSettingsKey.SetValue(c_OCCServerPort, value, RegistryValueKind.String);
                    }
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// OCC server protocol
        /// Write operation is non functional in usage scope = 2
        /// In usage scope = 1: operation is performed for user (HKCU) configuration update only.
        /// Undefined values remove the entry (but only in USER_CONFIG)
        /// Reading: default value is "netTcpSecure"
        /// </summary>
        public OCCProtocol OCCServerProtocol
        {
            // The fallback is netTcpSecure in scopes 0 and 2 and undefined in scope 1. The lookup
            // order matches OCCServerName. Here, however, blank text falls through in scope 2, and
            // so does unparsable text after a trace. In scopes 0 and 1, unparsable text breaks out
            // to the fallback.
            get
            {
                OCCProtocol retVar = OCCProtocol.netTcpSecure;

                if (m_iUsageScope == 1)
                {
                    retVar = OCCProtocol.undefined;
                }

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    int RegInfoStartLOOP = m_iUsageScope;
                    bool FuzzyRegAccess = m_iUsageScope == 2;

                    if ( FuzzyRegAccess ) RegInfoStartLOOP = 1;

                    for (int iT = RegInfoStartLOOP; iT >= 0; --iT)
                    {
                        RegistryKey csRegistryKey = Registry.LocalMachine;
                        if (iT == 1) csRegistryKey = Registry.CurrentUser;

                        if (csRegistryKey == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue;
                            }

                            Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                            return retVar;
                        }

                        RegistryKey occSettingsKey = csRegistryKey.OpenSubKey(c_NordazaOCCServerKey);
                        if (occSettingsKey == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue;
                            }

                            return retVar;
                        }

                        Object OCCServerProtocolObject = occSettingsKey.GetValue(c_OCCServerProtocol);
                        if (OCCServerProtocolObject == null)
                        {
                            if (FuzzyRegAccess)
                            {
                                continue;
                            }

                            return retVar;
                        }

                        string protocolString = OCCServerProtocolObject.ToString();
                        if (string.IsNullOrWhiteSpace(protocolString))
                        {
                            if (FuzzyRegAccess)
                            {
                                continue;
                            }
                            return retVar;
                        }

                        OCCProtocol protocol = retVar;
                        // TryParse is case-sensitive here and also accepts numbers, so "https" and
                        // "4" both give https while "HTTPS" fails. IsDefined rejects numbers
                        // outside the members, such as "9", which TryParse alone would accept.
                        // "undefined" and "Default" parse successfully and are returned as they
                        // are.
                        if (Enum.TryParse<OCCProtocol>(protocolString, out protocol) && Enum.IsDefined(typeof(OCCProtocol), protocol))
                        {
                            return protocol;
                        }
                        else
                        {
                            if (!FuzzyRegAccess)
                            {
                                break;
                            }

                            // Only scope 2 gets here; after the trace the loop moves on to
                            // LocalMachine.
                            Trace.WriteLine(@"Invalid occ server protocol value " + protocolString, "4.LOGSEV");

                        }
                    }

                    return retVar;
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return retVar;
                }
            }

            // Stores the member name rather than its number, as REG_SZ, so the getter's TryParse
            // reads it back by name.
            set
            {
                if (m_iUsageScope == 2)
                {
                    Trace.WriteLine(@"error: cannot write OccProtocol while in reading mode", "2.LOGSEV");
                    throw new Exception(@"cannot write OccProtocol while in reading mode");
                }

                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    RegistryKey csRegistryKey = Registry.LocalMachine;
                    if (m_iUsageScope == 1 ) csRegistryKey = Registry.CurrentUser;

                    if (csRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    RegistryKey occSettingsKey = csRegistryKey.OpenSubKey(c_NordazaOCCServerKey, true);
                    if (occSettingsKey == null)
                    {
                        occSettingsKey = csRegistryKey.CreateSubKey(c_NordazaOCCServerKey);
                        if (occSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    // GetName returns null for a value outside the members, such as a cast of 9.
                    // In scope 1 that null deletes the entry. In scope 0 the null goes to
                    // SetValue, whose exception is traced in the catch.
                    string keyValue = Enum.GetName(typeof(OCCProtocol), value);
                    if (m_iUsageScope == 1)
                    {
                        // Deleting the user entry for undefined lets a scope-2 reader fall back to
                        // the machine protocol instead of parsing a stored "undefined".
                        if (string.IsNullOrWhiteSpace(keyValue) || keyValue.CompareTo(Enum.GetName(typeof(OCCProtocol), OCCProtocol.undefined)) == 0)
                        {
                            occSettingsKey.DeleteValue(c_OCCServerProtocol);
                        }
                        else
                        {
                            occSettingsKey.SetValue(c_OCCServerProtocol, keyValue, RegistryValueKind.String);
                        }
                    }
                    else
                    {
                        // Scope 0 stores every member name, undefined and Default included, which
                        // later reads return as they are.
                        occSettingsKey.SetValue(c_OCCServerProtocol, keyValue, RegistryValueKind.String);
                    }
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// Machine-wide flag under the server key: empty, missing or unreadable values give false,
        /// and any text other than "0" gives true.
        /// </summary>
        public static bool DisableOfflineModeSetting
        {
            get
            {
                bool offlineSettingDisabled = false;

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    RegistryKey ccRegistryKey = Registry.LocalMachine;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return offlineSettingDisabled;
                    }

                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaOCCServerKey);
                    if (occSettingsKey == null)
                    {
                        return offlineSettingDisabled;
                    }

                    Object OfflineModeSettingObject = occSettingsKey.GetValue(c_OfflineModeSetting);
                    if (OfflineModeSettingObject == null) return offlineSettingDisabled;

                    // An empty string is treated like a missing value; otherwise "" would differ
                    // from "0" and read as true.
                    if (string.IsNullOrEmpty(OfflineModeSettingObject.ToString())) 
                        return offlineSettingDisabled;

                    return OfflineModeSettingObject.ToString() != @"0";
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return offlineSettingDisabled;
                }
            }

            // Written as DWORD under LocalMachine, creating the key when needed. The getter's text
            // comparison reads 1 as true and 0 as false.
            set
            {
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";
                const string c_errRegistryLocalMachineCannotBeRetrieved = @"Registry LocalMachine cannot be retrieved.";

                try
                {
                    RegistryKey ccRegistryKey = Registry.LocalMachine;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryLocalMachineCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaOCCServerKey, true);
                    if (occSettingsKey == null)
                    {
                        occSettingsKey = ccRegistryKey.CreateSubKey(c_NordazaOCCServerKey);
                        if (occSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    occSettingsKey.SetValue(c_OfflineModeSetting, value, RegistryValueKind.DWord);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }

#endregion static src : 

        #region static cfg_group
        /// <summary>
        /// Per-user group text that is not interpreted in this class; empty when the key or value
        /// is absent or a read fails.
        /// </summary>
        public static string ProfileAutoSelect   
        {
            get
            {
                string autoProfileSelect = "";

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

                try
                {
                    RegistryKey ccRegistryKey = Registry.CurrentUser;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return autoProfileSelect;
                    }

                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaGroupKey);
                    if (occSettingsKey == null)
                    {
                        return autoProfileSelect;
                    }

                    Object autoProfileSelectObject = occSettingsKey.GetValue(c_ProfileAutoSelect);
                    if (autoProfileSelectObject == null) return autoProfileSelect;

                    return autoProfileSelectObject.ToString();
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return autoProfileSelect;
                }
            }

            // Writes REG_SZ under the per-user group key, creating the key when needed; failures
            // are traced only.
            set
            {
                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

                try
                {
                    RegistryKey ccRegistryKey = Registry.CurrentUser;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaGroupKey, true);
                    if (occSettingsKey == null)
                    {
                        occSettingsKey = ccRegistryKey.CreateSubKey(c_NordazaGroupKey);
                        if (occSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    occSettingsKey.SetValue(c_ProfileAutoSelect, value, RegistryValueKind.String);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// Per-user group text with the same read and create-on-write pattern as ProfileAutoSelect;
        /// empty when absent.
        /// </summary>
        public static string ProfileTempName   
        {
            get
            {
                string retVar = "";

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";

                try
                {
                    RegistryKey ccRegistryKey = Registry.CurrentUser;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return retVar;
                    }

                    RegistryKey groupCfgKey = ccRegistryKey.OpenSubKey(c_NordazaGroupKey);
                    if (groupCfgKey == null)
                    {
                        return retVar;
                    }

                    Object profileTempNameObject = groupCfgKey.GetValue(c_ProfileTempName);
                    if (profileTempNameObject == null) return retVar;

                    return profileTempNameObject.ToString();
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return retVar;
                }
            }

            set
            {
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";
                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";

                try
                {
                    RegistryKey ccRegistryKey = Registry.CurrentUser;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    RegistryKey groupCfgKey = ccRegistryKey.OpenSubKey(c_NordazaGroupKey, true);
                    if (groupCfgKey == null)
                    {
                        groupCfgKey = ccRegistryKey.CreateSubKey(c_NordazaGroupKey);
                        if (groupCfgKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    groupCfgKey.SetValue(c_ProfileTempName, value, RegistryValueKind.String);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// ProfileEnableStore Registry-Setting (false/true) (0/1)
        /// </summary>
        public static bool ProfileEnableStore   
        {
            // Defaults to true, unlike the other flags here, so a missing key, a missing value or
            // an exception all leave storing enabled.
            get
            {
                bool retVar = true;

                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";

                try
                {
                    RegistryKey ccRegistryKey = Registry.CurrentUser;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return retVar;
                    }

                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaGroupKey);
                    if (occSettingsKey == null)
                    {
                        return retVar;
                    }

                    Object profileEnableStoreObject = occSettingsKey.GetValue(c_ProfileEnableStore);
                    if (profileEnableStoreObject == null) return retVar;

                    // A text comparison that works for the "1"/"0" strings the setter writes and
                    // also for a DWORD stored under the same name, since a DWORD 0 also prints as
                    // "0".
                    return profileEnableStoreObject.ToString() != @"0";
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                    return retVar;
                }
            }

            set
            {
                const string c_errRegistryCurrentUserCannotBeRetrieved = @"Registry CurrentUser cannot be retrieved.";
                const string c_errCannotCreateRequiredRegistryKey = @"Cannot create required registry key";

                try
                {
                    RegistryKey ccRegistryKey = Registry.CurrentUser;
                    if (ccRegistryKey == null)
                    {
                        Trace.WriteLine(c_errRegistryCurrentUserCannotBeRetrieved, "4.LOGSEV");
                        return;
                    }

                    RegistryKey occSettingsKey = ccRegistryKey.OpenSubKey(c_NordazaGroupKey, true);
                    if (occSettingsKey == null)
                    {
                        occSettingsKey = ccRegistryKey.CreateSubKey(c_NordazaGroupKey);
                        if (occSettingsKey == null)
                        {
                            Trace.WriteLine(c_errCannotCreateRequiredRegistryKey, "4.LOGSEV");
                            return;
                        }
                    }

                    // Stored as the strings "1" and "0", not as a DWORD as OfflineMode and
                    // DisableOfflineModeSetting are stored.
                    occSettingsKey.SetValue(c_ProfileEnableStore, value ? @"1" : @"0", RegistryValueKind.String);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message, "2.LOGSEV");
                }
            }
        }


        #endregion static cfg_group

        #endregion instance properties




    }
}
