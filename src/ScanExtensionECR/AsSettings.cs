/*
 * Reads and writes server connection settings (an offline flag, the administration server name,
 * its HTTP port and its protocol) directly in the Windows registry. A flag fixed at construction
 * chooses whether the server name, port and protocol accessors use the machine hive (HKLM) or the
 * current-user hive (HKCU); the offline flag always lives in HKCU. Getters swallow every failure
 * and fall back to null, 0 or an empty string, so a missing key reads as "not configured". The
 * server name and port setters first ask GetCurrentProfile for a profile name and write under that
 * profile's key, or under the Default profile when none is found. The protocol is kept under the
 * Default profile's ArchiveLink key for every profile.
 */
using System;


namespace ScanExtensionECR
{
    /// <summary>
    /// Every accessor opens its registry key again on each call; the instance caches no key or
    /// value, only the hive choice.
    /// </summary>
    public class AsSettings
    {
        /// <summary>
        /// False selects HKLM and true selects HKCU for ADMServerName, Port and ADMProtocol;
        /// OffLineMode does not look at it.
        /// </summary>
        private bool m_bUserSettings;

        /// <summary>
        /// The default constructor targets the machine hive.
        /// </summary>
        public AsSettings()
        {
            m_bUserSettings = false;
        }

        /// <summary>
        /// Passing true makes every hive-dependent accessor read and write HKCU instead of HKLM.
        /// </summary>
        public AsSettings(bool bLocal)
        {
            m_bUserSettings = bLocal;
        }

        /// <summary>
        /// Per-user switch stored as a DWORD named OfflineMode under the offline key.
        /// </summary>
        public bool OffLineMode
        {
            get
            {
                try
                {
                    // Always HKCU, whatever m_bUserSettings says; a missing key gives null and the
                    // getter falls through to false.
                    Microsoft.Win32.RegistryKey registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KEY_NORDAZA_AL_OFFLINE);
                    if (registry != null)
                    {
                        // The (int) cast unboxes the stored DWORD; a missing value (GetValue
                        // returns null) or a non-integer value makes the cast throw, and the empty
                        // catch turns that into false.
                        int value = (int)registry.GetValue("OfflineMode");
                        if (value == 1)
                            return true;
                    }
                }
                catch
                {
                }
                // Reached for a missing key, any read failure and any number other than 1, e.g. a
                // stored 2 also reads as false.
                return false;
            }
            set
            {
                Microsoft.Win32.RegistryKey registry;
                try
                {
                    // CreateSubKey opens the key writable, creating it if needed; if creation is
                    // refused with UnauthorizedAccessException, the fallback reopens the existing
                    // key for writing.
                    registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(KEY_NORDAZA_AL_OFFLINE);
                }
                catch (UnauthorizedAccessException)
                {
                    registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KEY_NORDAZA_AL_OFFLINE, true);
                }

                // Stored as DWORD 1 or 0, matching the exact test for 1 in the getter.
                if (value)
                {
                    registry.SetValue("OfflineMode", 1, Microsoft.Win32.RegistryValueKind.DWord);
                }
                else
                {
                    registry.SetValue("OfflineMode", 0, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Machine-wide Common key, outside the Profile subtree.
        /// </summary>
        private static readonly string COMMON_KEY = "SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\Common";
        private Microsoft.Win32.RegistryKey CommonKey
        {
            get
            {
                // Opened read-only; OpenSubKey yields null when the key does not exist.
                return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(COMMON_KEY, false);
            }
        }

        private Microsoft.Win32.RegistryKey CreateCommonKey()
        {
            // Creates the key or opens it writable; CreateSubKey throws
            // UnauthorizedAccessException when the process may not write this HKLM path.
            return Microsoft.Win32.Registry.LocalMachine.CreateSubKey(COMMON_KEY);
        }

        /// <summary>
        /// Offline flag key, outside the Profile subtree.
        /// </summary>
        private static readonly string KEY_NORDAZA_AL_OFFLINE = "SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\CWin\\ArchiveLink";
        /// <summary>
        /// Same path as KEY_NORDAZA_PROFILEPATH_DEFAULT; the server name getter always reads here,
        /// from the Default profile.
        /// </summary>
        private static readonly string KEY_NORDAZA_AL_ADMSERVER_SCAN = "SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\Profile\\Default\\CWin\\ArchiveLink\\Archive-0";
        /// <summary>
        /// Format template whose {0} is the current profile name, e.g. profile "Site1" gives
        /// ...\Profile\Site1\CWin\ArchiveLink\Archive-0.
        /// </summary>
        private static readonly string KEY_NORDAZA_PROFILEPATH = "SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\Profile\\{0}\\CWin\\ArchiveLink\\Archive-0";
        /// <summary>
        /// Used by the setters when GetCurrentProfile yields null or an empty string.
        /// </summary>
        private static readonly string KEY_NORDAZA_PROFILEPATH_DEFAULT = "SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\Profile\\Default\\CWin\\ArchiveLink\\Archive-0";
        /// <summary>
        /// Parent of the Default profile's Archive-0 key; the protocol is read and written only
        /// here.
        /// </summary>
        private static readonly string KEY_NORDAZA_AL_ADMSERVER_SCAN_PROTO = "Software\\NORDAZA\\NORDAZA_ARCHIVE\\Profile\\Default\\CWin\\ArchiveLink";
        /// <summary>
        /// Alias of the default profile path, so the port is read from the same key as the server
        /// name.
        /// </summary>
        private static readonly string KEY_NORDAZA_AL_ADMS_HTTP_PORT_SCAN = KEY_NORDAZA_PROFILEPATH_DEFAULT;
        /// <summary>
        /// Root of the profile tree; GetCurrentProfile combines it with ProfileTempName.
        /// </summary>
        private static readonly string KEY_NORDAZA_CUR_PROFILE_ADM = "SOFTWARE\\NORDAZA\\NORDAZA_ARCHIVE\\Profile";

        // OK, roughly, the ADM server name lives either in HKLM or HKCU, depending on whether the ADM settings were made by a usermode ('HKCU') or
        // admin ('HKLM') applications. In the 'HK(L|C)U' case the value lives at the AS DocID (per document mode) and example paths might look like
        // these:
        // HKLM/Software/NORDAZA/NORDAZA_ARCHIVE/Profile/Default/CWin/ArchiveLink/Archive-0
        // HKLM/Software/NORDAZA/NORDAZA_ARCHIVE/Profile/{first special character}/{current profile}/CWin/ArchiveLink/Archive-0
        // HKCU/Software/NORDAZA/NORDAZA_ARCHIVE/Profile/Default/CWin/ArchiveLink/Archive-0
        // HKCU/Software/NORDAZA/NORDAZA_ARCHIVE/Profile/{first special character}/{current profile}/CWin/ArchiveLink/Archive-0
        //
        // Typically actons shold happen in HKCU if the ADM was opened/configured by a non-(local)-admin user, on the other hand, an AS DocID
        // access/setting might happen in HKLM if ADM was started by an admin user.
        //
        public string ADMServerName
        {
            get
            {
                string strADMServer = "";
                try
                {
                    // get value admin-specific
                    Microsoft.Win32.RegistryKey registry;
                    // The hive follows the constructor flag; both branches open the same relative
                    // path.
                    if (m_bUserSettings == false)
                    {
                        // settings made through Scan and ISIS admin applications (the latter write their data to HKLM)
                        registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KEY_NORDAZA_AL_ADMSERVER_SCAN);
                    }
                    else
                    {
                        // settings made through ProfileManager api (set by Scan and maybe by ECM AddIn)
                        registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KEY_NORDAZA_AL_ADMSERVER_SCAN);
                    }

                    // If the key is absent, registry is null and this call throws, which the catch
                    // turns into null; if the key exists without the value, GetValue returns the
                    // supplied default, also null.
                    strADMServer = (string)registry.GetValue("ADMServerName", null);
                    return (strADMServer);
                }
                catch (System.Exception)
                {
                    // Callers therefore get null both for a missing key and for a missing value,
                    // and never an exception.
                    return null;
                }
            }
            set
            {
                // allow setting of admin-independed ADM server name for ISIS/ECM AddIn/Scan
                string strRegKey;
                // The profile lookup runs on every set; an empty or failed lookup routes the write
                // to the Default profile path.
                string strProfile = GetCurrentProfile();
                if (!string.IsNullOrEmpty(strProfile))
                {
                    // e.g. a stored profile name "Site1" makes the write go to the Site1 profile's
                    // Archive-0 key.
                    strRegKey = string.Format(KEY_NORDAZA_PROFILEPATH, strProfile);
                }
                else
                {
                    strRegKey = KEY_NORDAZA_PROFILEPATH_DEFAULT;
                }

                Microsoft.Win32.RegistryKey registry;
                if (m_bUserSettings == false)
                {
                    try
                    {
                        // Machine-hive writes store the value as given; an empty string becomes an
                        // empty REG_SZ here rather than being deleted as in the user-hive branch.
                        registry = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(strRegKey);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Fallback when creation is refused: reopen the existing key with write
                        // access.
                        registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strRegKey, true);
                    }
                    registry.SetValue("ADMServerName", value, Microsoft.Win32.RegistryValueKind.String);
                }
                else
                {
                    try
                    {
                        // The user-hive branch uses the same create-then-reopen sequence on HKCU.
                        registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strRegKey);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strRegKey, true);
                    }

                    // delete empty entry (otherwise this value could not be reset)
                    if (string.IsNullOrEmpty(value))
                    {
                        // Passing false keeps DeleteValue from throwing when the value is already
                        // absent, so clearing twice is harmless; the getter then returns null.
                        registry.DeleteValue("ADMServerName", false);
                    }
                    else
                    {
                        registry.SetValue("ADMServerName", value, Microsoft.Win32.RegistryValueKind.String);
                    }
                }
            }
        }

        public int Port
        {
            get
            {
                int intPort = 0;
                try
                {
                    // get value admin-specific
                    Microsoft.Win32.RegistryKey registry;
                    // Reads the default-profile key in the selected hive, like the server name
                    // getter.
                    if (m_bUserSettings == false)
                    {
                        // settings made through Scan and ISIS admin applications (the latter write their data to HKLM)
                        registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KEY_NORDAZA_AL_ADMS_HTTP_PORT_SCAN);
                    }
                    else
                    {
                        // settings made through ProfileManager api (set by Scan and maybe by ECM AddIn)
                        registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KEY_NORDAZA_AL_ADMS_HTTP_PORT_SCAN);
                    }

                    // The (int) cast unboxes a DWORD; a missing key (null registry) or a missing
                    // value (null default) makes it throw, and the catch reports 0, so 0 means
                    // "not set".
                    intPort = (int)registry.GetValue("AdmsHttpPort", null);
                    return (intPort);
                }
                catch (System.Exception)
                {
                    return 0;
                }
            }
            set
            {
                // see comment on accessors above
                string strProfile = GetCurrentProfile();
                string strRegKey;
                if (!string.IsNullOrEmpty(strProfile))
                {
                    // Same profile-path choice as the server name setter.
                    strRegKey = string.Format(KEY_NORDAZA_PROFILEPATH, strProfile);
                }
                else
                {
                    strRegKey = KEY_NORDAZA_PROFILEPATH_DEFAULT;
                }
                Microsoft.Win32.RegistryKey registry;
                if (m_bUserSettings == false)
                {
                    try
                    {
                        registry = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(strRegKey);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strRegKey, true);
                    }

                    // The machine hive stores any number as a DWORD, including 0 or a negative
                    // value.
                    registry.SetValue("AdmsHttpPort", value, Microsoft.Win32.RegistryValueKind.DWord);
                }
                else
                {
                    try
                    {
                        registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strRegKey);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strRegKey, true);
                    }

                    // close enough to emtpy (otherwise this value could not be reset)
                    if (value <= 0)
                    {
                        // In the user hive, 0 or any negative value deletes the entry, e.g.
                        // setting -1 clears it and the getter then returns 0.
                        registry.DeleteValue("AdmsHttpPort", false);
                    }
                    else
                    {
                        registry.SetValue("AdmsHttpPort", value, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
            }
        }

        public string ADMProtocol
        {
            get
            {
                string strADMProtocol = "";
                try
                {
                    // get value admin-specific
                    Microsoft.Win32.RegistryKey registry;
                    if (m_bUserSettings == false)
                    {
                        // settings made through Scan and ISIS admin applications (the latter write their data to HKLM)
                        registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KEY_NORDAZA_AL_ADMSERVER_SCAN_PROTO);
                    }
                    else
                    {
                        // settings made through ProfileManager api (set by Scan and maybe by ECM AddIn)
                        registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KEY_NORDAZA_AL_ADMSERVER_SCAN_PROTO);
                    }

                    // Returns null when the key exists but the value does not, yet "" when the key
                    // is missing and the call throws, so callers should test with
                    // string.IsNullOrEmpty.
                    strADMProtocol = (string)registry.GetValue("UsedAdmsProtocol", null);
                    return (strADMProtocol);
                }
                catch (System.Exception)
                {
                    return "";
                }
            }
            set
            {
                // allow setting of admin-independed ADM server name for ISIS/ECM AddIn/Scan
                string strRegKey = KEY_NORDAZA_AL_ADMSERVER_SCAN_PROTO;

                Microsoft.Win32.RegistryKey registry;
                if (m_bUserSettings == false)
                {
                    try
                    {
                        registry = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(strRegKey);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strRegKey, true);
                    }
                    // The machine hive writes the string as given, including a single dash.
                    registry.SetValue("UsedAdmsProtocol", value, Microsoft.Win32.RegistryValueKind.String);
                }
                else
                {
                    try
                    {
                        registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strRegKey);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strRegKey, true);
                    }

                    // delete empty ADM keys an overrite existing keys, otherwise those settings could be reset:
                    if (string.IsNullOrEmpty(value) || string.Equals(value, "-"))
                    {
                        // In the user hive, an empty value and a single dash "-" both delete the
                        // entry, after which the getter yields null.
                        registry.DeleteValue("UsedAdmsProtocol", false);
                    }
                    else
                    {
                        registry.SetValue("UsedAdmsProtocol", value, Microsoft.Win32.RegistryValueKind.String);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name used by the setters to build a profile-specific key path.
        /// </summary>
        private string GetCurrentProfile()
        {
            string strProfile = "";
            try
            {
                // The string cast returns null when nothing is stored, and a non-string value
                // throws and is swallowed; either way the setters fall back to the Default profile
                // path.
                strProfile = (string)Microsoft.Win32.Registry.LocalMachine.GetValue(KEY_NORDAZA_CUR_PROFILE_ADM + "\\ProfileTempName");
            }
            catch (System.Exception)
            {
                // ignore here
            }

            // null or "" both mean "no profile" to the callers, since they test with
            // string.IsNullOrEmpty.
            return strProfile;
        }
    }
}
