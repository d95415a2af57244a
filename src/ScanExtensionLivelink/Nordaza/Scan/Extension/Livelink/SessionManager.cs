/*
 * Keeps one process-wide logon state for the scan extension. A lazily created singleton holds the
 * API session and, optionally, a second session from the RM manager, and static members send every
 * caller to that instance. The static constructor reads a connection timeout from the registry,
 * and UpdateRESTImplementationFlag reads which API implementation to use; that second call must
 * run before Instance is first touched, because the constructor picks the manager only once.
 * Reading Session or RMSession when none exists builds a Config from the three config nodes and
 * calls Connect or RMConnect, falling back to a login dialog when the settings are incomplete or
 * logon fails. ConfigManager must run before any Config* property, since those properties read
 * only the separate m_Config it creates.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Nordaza.Scan.Extension.Livelink;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;
using Microsoft.Win32;
using AlraVia.Imaging.LLAPI;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// Centralized session state handling
    /// </summary>
    [ComVisible(true), Guid("746C34E0-2BD8-4707-89DB-FF4FDB17E745")]
    public class SessionManager : ISessionManager
    {
        /// <summary>
        /// The single shared instance, created on the first read of Instance and never replaced
        /// afterwards.
        /// </summary>
        private static SessionManager m_SessionManager = null;

        /// <summary>
        /// Holds the single sign-on flag reported by the last session. GetLapiSession sets it after
        /// each session it creates, and ConfigUser reads it; it is static, so it outlives any one
        /// session.
        /// </summary>
        private static bool m_bOTDSSSO = false;

        /// <summary>
        /// Chooses between the REST and the LL manager. The constructor, GetApiManager, Connect,
        /// GetLapiSession, DisplayLogin and IsCSREST read it; it defaults to true and
        /// UpdateRESTImplementationFlag may change it.
        /// </summary>
        public static bool UseRESTImplementation = true;

        /// <summary>
        /// Holds the registry value multiplied by 1000, set by GetConnectionTimeOutValue; it stays
        /// 0 when the value is absent or cannot be read.
        /// </summary>
        private static int ConnectionTimeOut = 0;

        private ILapiManager m_ApiManager = null;
        /// <summary>
        /// Created only in LL mode. RMConnect treats null as REST mode and takes the RM session
        /// from the API session instead.
        /// </summary>
        private RMManager m_RMManager = null;
        private ILapiSession m_Session = null;
        private IRMSession m_RMSession = null;
        /// <summary>
        /// Filled only by ConfigManager and read only by the Config* properties; logon builds fresh
        /// Config objects from the three node fields instead.
        /// </summary>
        private Config m_Config = null;
        /// <summary>
        /// These three nodes are passed, in this order, to every Config built for logon and for the
        /// login dialog, and they stay null until set through the matching properties.
        /// </summary>
        private IConfigNode m_NodeHklmHklm = null;
        private IConfigNode m_NodeHkcuHklm = null;
        private IConfigNode m_NodeHkcuHkcu = null;
        private IWin32Window m_Parent = null;
        private string m_CurrentUser = null;

        public SessionManager()
        {
            // The flag is read only once here, so a later change to UseRESTImplementation neither
            // swaps m_ApiManager nor creates m_RMManager for this instance.
            if (UseRESTImplementation)
            {
                m_ApiManager = new RestManagerImpl();
            }
            else
            {
                m_ApiManager = new LLManagerImpl();
                m_RMManager = new RMManager();
            }

            m_CurrentUser = Environment.UserDomainName + @"\" + Environment.UserName;
            m_CurrentUser = m_CurrentUser.ToLower();
        }

        /// <summary>
        /// Get UploadId from Username
        /// </summary>
        /// <param name="username">User's username</param>
        /// <returns>Id of the user</returns>
        public Int64 GetUniqueIDofUser(String username)
        {
            // Reading Session may itself start a logon and show the login dialog when no session
            // exists yet.
            ILapiSession session = SessionManager.Session;
            try
            {
                // Returns -1 when no session could be obtained or the lookup throws; the exception
                // is only logged.
                if (session != null)
                    return session.GetUserIDByLoginName(username);
                else
                    return -1;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
            return -1;
        }

        /// <summary>
        /// Runs once before the class is first used, so ConnectionTimeOut is loaded before any
        /// logon.
        /// </summary>
        static SessionManager()
        {
            GetConnectionTimeOutValue();
        }

        public static SessionManager Instance
        {
            get
            {
                // The first read creates the instance, and its constructor picks the API
                // implementation from the flag's current value.
                if (m_SessionManager == null)
                {
                    m_SessionManager = new SessionManager();
                }
                return m_SessionManager;
            }
        }

        /// <summary>
        /// Gives instance-level access to the static session, so callers that hold an instance
        /// reach the same lazily connected session.
        /// </summary>
        public ILapiSession StaticSession
        {
            get { return SessionManager.Session; }
        }


        /// <summary>
        /// Both accessors go through Instance, so first use creates the singleton. The getter may
        /// connect and show the login dialog.
        /// </summary>
        public static ILapiSession Session
        {
            get { return SessionManager.Instance.PrivateSession; }
            set { SessionManager.Instance.PrivateSession = value; }
        }

        /// <summary>
        /// Read-only. While no RM session exists, the getter connects only when the config has
        /// UseRMService set, and otherwise returns null.
        /// </summary>
        public static IRMSession RMSession
        {
            get { return SessionManager.Instance.PrivateRMSession; }
        }

        /// <summary>
        /// Builds a new implementation object on each call and returns its Manager property; the
        /// singleton's m_ApiManager is not touched.
        /// </summary>
        public static ILapiManager GetApiManager()
        {
            ILapiManager mgr = null;
            if (UseRESTImplementation)
            {
                mgr = new RestManagerImpl().Manager;
            }
            else
            {
                mgr = new LLManagerImpl().Manager;
            }
            return mgr;
        }

        /// <summary>
        /// Update B:UseREST flag for switching between CS REST implemntation and RMI implementation
        /// </summary>
        public static void UpdateRESTImplementationFlag()
        {
            Trace.WriteLine("Reading B:UseREST key", "6.LOGSEV");

            try
            {
                object rval = "";

                // If the subkey is missing, OpenSubKey returns null and this line throws; a value
                // that is not a string makes the cast throw too. In both cases the catch logs it
                // and the flag keeps its current value.
                rval = ((string)Registry.CurrentUser.OpenSubKey
                (@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\ConfigurationSetting").GetValue("B:UseREST"));

                if (!string.IsNullOrEmpty((string)rval))
                {
                    // Any non-empty value other than "true" (case-insensitive) turns REST off,
                    // while an empty or absent value leaves the flag unchanged.
                    UseRESTImplementation = ((string)rval).Equals("true", StringComparison.CurrentCultureIgnoreCase);
                    Trace.WriteLine("UseRESTImplementation " + Convert.ToString(UseRESTImplementation), "6.LOGSEV");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to read UseREST flag", "3.LOGSEV");
                Trace.WriteLine(ex.Message, "3.LOGSEV");
            }
        }

        public IConfigNode ConfigNodeHklmHklm
        {
            get { return m_NodeHklmHklm; }
            set { m_NodeHklmHklm = value; }
        }
        public IConfigNode ConfigNodeHkcuHklm
        {
            get { return m_NodeHkcuHklm; }
            set { m_NodeHkcuHklm = value; }
        }
        public IConfigNode ConfigNodeHkcuHkcu
        {
            get { return m_NodeHkcuHkcu; }
            set { m_NodeHkcuHkcu = value; }
        }
        public IWin32Window Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        private static void GetConnectionTimeOutValue()
        {
            Trace.WriteLine("Reading L:ConnectionTimeOut key value", "6.LOGSEV");
            try
            {
                RegistryKey openSubKey = Registry.CurrentUser.OpenSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\ConfigurationSetting");
                if (openSubKey != null)
                {
                    string connectionTimeout = (string)openSubKey.GetValue("L:ConnectionTimeOut");
                    if (!string.IsNullOrEmpty(connectionTimeout))
                    {
                        // int.Parse throws on non-numeric text; the catch then logs it and
                        // ConnectionTimeOut stays 0.
                        SessionManager.ConnectionTimeOut = int.Parse(connectionTimeout);
                        // The cap keeps the product within int range: 2147483 * 1000 = 2147483000,
                        // which is below int.MaxValue, while 2147484 * 1000 would overflow.
                        if (SessionManager.ConnectionTimeOut > 2147483)
                        {
                            SessionManager.ConnectionTimeOut = 2147483;
                        }
                        SessionManager.ConnectionTimeOut *= 1000;
                        Trace.WriteLine("ConnectionTimeOut: " + Convert.ToString(SessionManager.ConnectionTimeOut), "6.LOGSEV");
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to read ConnectionTimeOut value", "6.LOGSEV");
                Trace.WriteLine(ex.Message, "6.LOGSEV");
            }
        }

        private IRMSession PrivateRMSession
        {
            get
            {
                // Connects lazily only once. After an RM session exists, later reads return it
                // without looking at the config.
                if (m_RMSession == null)
                {
                    // Load session configuration
                    Config lConfig = new Config(
                        m_NodeHklmHklm,
                        m_NodeHkcuHklm,
                        m_NodeHkcuHkcu
                        );

                    // When the config does not ask for the RM service, no connection is attempted
                    // and the getter returns null.
                    if (lConfig.UseRMService)
                    {
                        // An incomplete config skips the connect attempt and goes straight to the
                        // login dialog. The dialog's result is not used; whatever m_RMSession
                        // holds afterwards is returned, possibly null.
                        if (lConfig.IsFilled == false
                            || SessionManager.Instance.RMConnect(lConfig, m_Parent) == null)
                        {
                            DialogResult dr = SessionManager.Instance.DisplayLogin(
                                out lConfig,
                                m_Parent);
                        }
                        return m_RMSession;
                    }
                    else
                        return null;
                }
                else
                    return m_RMSession;
            }
        }

        private ILapiSession PrivateSession
        {
            get
            {
                // Same pattern as PrivateRMSession but with no RM-service check: try Connect with
                // the stored config, fall back to the login dialog, then return m_Session, which
                // is null if neither produced a session.
                if (m_Session == null)
                {
                    // Load session configuration
                    Config lConfig = new Config(
                        m_NodeHklmHklm,
                        m_NodeHkcuHklm,
                        m_NodeHkcuHkcu
                        );

                    if (lConfig.IsFilled == false
                        || SessionManager.Instance.Connect(lConfig, m_Parent) == null)
                    {
                        DialogResult dr = SessionManager.Instance.DisplayLogin(
                            out lConfig,
                            m_Parent);
                    }
                    return m_Session;
                }
                else
                    return m_Session;
            }
            set
            {
                m_Session = value;
            }
        }

        public IRMSession RMConnect(Config config, IWin32Window window)
        {
            // The saved cursor is restored after the try/catch, both on success and after the
            // error message.
            Cursor saveCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Clearing first means a failed attempt returns null rather than an older session.
                if (m_RMSession != null)
                {
                    m_RMSession = null;
                }

                // Branch order: in REST mode (no RM manager) the RM session is the API session
                // itself, reused or newly connected and cast to IRMSession, so it is null if that
                // object does not implement the interface. Otherwise, Windows credentials log on
                // with a null user, an empty password and an empty bootstrap. Otherwise, an
                // existing API session lends its username and password. Otherwise, Connect runs,
                // and in LL mode it sets m_RMSession itself when the config asks for the RM
                // service.
                if (m_RMManager == null)
                    m_RMSession = (m_Session ?? Instance.Connect(config, m_Parent)) as IRMSession;
                else if (config.UseWindowsCredentials == true)
                    m_RMSession = m_RMManager.GetSession(
                    window,
                    null,
                    new System.Security.SecureString(),
                    config.Server,
                    config.Url,
                    config.RMAWSUrl,
                    config.RMRWSUrl,
                    string.Empty);

                // Use session of Livelink connector if existing
                else if (m_Session != null)
                    m_RMSession = m_RMManager.GetSession(
                    window,
                    m_Session.Username,
                    m_Session.Password,
                    config.Server,
                    config.Url,
                    config.RMAWSUrl,
                    config.RMRWSUrl,
                    string.Empty);
                else
                    Instance.Connect(config, m_Parent);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
                // On failure the API session is released as a COM object and cleared, so the next
                // read of Session logs on again.
                if (m_Session != null)
                {
                    Marshal.ReleaseComObject(m_Session);
                    m_Session = null;
                }

                MessageBox.Show(window,
                    StringTable.GetString("Error occured during logon. ") +
                    ex.Message,
                    Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
            Cursor.Current = saveCursor;

            // Null when any step failed or the chosen branch produced no RM session.
            return m_RMSession;
        }

        /// <summary>
        /// Opens a session through the given manager and passes its connection cookie back through
        /// cookie. On any exception it shows a message box and returns null.
        /// </summary>
        private ILapiSession GetLapiSession(ILapiManager lapiManager, Config config, IWin32Window window, ref string cookie)
        {
            ILapiSession session = null;
            LLConnectInfo connectInfo = new LLConnectInfo(config);

            try
            {
                session = lapiManager.GetSession(connectInfo);
                cookie = connectInfo.cookie;
                // Recorded on every successful session creation; ConfigUser reads it later.
                m_bOTDSSSO = session.IsDalmemexSSOEnabled;

                // With REST, two-factor logon and no ticket mean the logon did not complete, so
                // the session is dropped and the caller sees null.
                if (UseRESTImplementation && connectInfo.twoFactorAuthentication == true && string.IsNullOrEmpty(session.Ticket))
                    session = null;

                // The timeout is applied only above 100000, that is, a registry value over 100.
                // For example, 300 becomes 300000 and is set, while 50 becomes 50000 and is not
                // set.
                if (SessionManager.ConnectionTimeOut > 100000)
                {
                    lapiManager.SetConnectionTimeOut(SessionManager.ConnectionTimeOut);
                }

                return session;
            }
            catch (LapiFunctionException lf_ex)
            {
                Trace.WriteLine(lf_ex.Message);
                Trace.WriteLine(lf_ex.StackTrace);

                // Get LAPI's message
                uint lapiMsg = 0;
                lapiMsg = (uint)lf_ex.StatusLong;
                // One specific status code selects a warning that appends the
                // EScanModuleNotInstalled text and has no owner window; every other code gets the
                // generic error.
                if (lapiMsg == 2147484648u) //If LAPI returns Not Installed Module,
                {
                    MessageBox.Show(
                        string.Format("{0}{1} {2}", StringTable.GetString("Error occured during logon. "),
                        lf_ex.Message, StringTable.GetString("EScanModuleNotInstalled")),
                        Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(window,
                       StringTable.GetString("Error occured during logon. ") +
                       lf_ex.Message,
                       Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan,
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
                // This message box has no owner and is shown with DefaultDesktopOnly.
                MessageBox.Show(
                    StringTable.GetString("Error occured during logon. ") +
                    ex.Message,
                    Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            return session;
        }

        public ILapiSession Connect(Config config, IWin32Window window)
        {
            Cursor saveCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Cleared first, so any failure below returns null rather than the previous
                // session.
                m_Session = null;
                string bootstrap = "";

                // Attribute values are reset before every logon attempt, whether or not the
                // attempt succeeds.
                Nordaza.Scan.Indexing.FieldTypes.FieldTypeStringTableKeyLookup.ResetArributeValues();

                if (UseRESTImplementation)
                {
                    // The bootstrap cookie is not used in REST mode. The RM session is the same
                    // object, or null if it does not implement IRMSession.
                    m_Session = GetLapiSession(m_ApiManager, config, window, ref bootstrap);
                    m_RMSession = m_Session as IRMSession;
                }
                else
                {
                    // Reset RM Session to avoid problems after a change from other 
                    // LAPI connectors e.g. DMS implementation
                    m_RMSession = null;

                    m_Session = GetLapiSession(m_ApiManager, config, window, ref bootstrap);
                    
                    
                    // The RM logon reuses the cookie from the API logon and, without Windows
                    // credentials, also the API session's username and password, so it runs only
                    // after a successful API logon.
                    if (config.UseRMService == true && m_Session != null)
                    {
                        if (config.UseWindowsCredentials == true)
                            m_RMSession = m_RMManager.GetSession(
                            window,
                            null,
                            new System.Security.SecureString(),
                            config.Server,
                            config.Url,
                            config.RMAWSUrl,
                            config.RMRWSUrl,
                            bootstrap);
                        else
                            m_RMSession = m_RMManager.GetSession(
                                window,
                                m_Session.Username,
                                m_Session.Password,
                                config.Server,
                                config.Url,
                                config.RMAWSUrl,
                                config.RMRWSUrl,
                                bootstrap);
                    }
                }

            }
            catch (Exception ex)
            {
                string lm = @"Error occured during logon. ";
                // A non-null m_Session at this point means the API logon worked and the RM logon
                // threw. The message therefore names the RM logon, and the API session is dropped
                // as well.
                if (m_Session != null)
                {
                    lm = @"Error occured during RM logon.";
                    m_Session = null;
                }

                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
                MessageBox.Show(window,
                    StringTable.GetString(lm) +
                    ex.Message,
                    Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
            Cursor.Current = saveCursor;

            // Null after any failure; when it is non-null, m_RMSession may be set as well.
            return m_Session;
        }

        public DialogResult DisplayLogin(out Config config, IWin32Window Parent)
        {
            // A fresh Config is built from the three nodes and handed back through config whatever
            // the dialog returns; the dialog shown depends on the current flag.
            config = new Config(
                m_NodeHklmHklm,
                m_NodeHkcuHklm,
                m_NodeHkcuHkcu);

            if (UseRESTImplementation)
            {
                return DisplayCSRestLogin(config, Parent);
            }
            else
            {
                return DisplayLLLogin(config, Parent);
            }
        }

        public DialogResult DisplayLLLogin(Config config, IWin32Window Parent)
        {
            FormLogin form = new FormLogin(config);
            // An Abort result reopens the same dialog until it closes with any other result. The
            // owner falls back to m_Parent when Parent is null.
            while (form.ShowDialog(Parent != null ? Parent : m_Parent) == DialogResult.Abort)
            { }

            if (form.DialogResult == DialogResult.OK)
            {
                // Only an OK result saves the edited config.
                config.Serialize();
                return DialogResult.OK;
            }
            else
            {
                return form.DialogResult;
            }

        }

        public DialogResult DisplayCSRestLogin(Config config, IWin32Window Parent)
        {
            RestFormLogin form = new RestFormLogin(config);
            // Same reopen loop and save rule as DisplayLLLogin, using the REST login form.
            while (form.ShowDialog(Parent != null ? Parent : m_Parent) == DialogResult.Abort)
            { }

            if (form.DialogResult == DialogResult.OK)
            {
                config.Serialize();
                return DialogResult.OK;
            }
            else
            {
                return form.DialogResult;
            }
        }

        /// <summary>
        /// Builds m_Config from the ChangeLogin extension subkey of three registry trees, passed in
        /// this order: the HKLM tree under LocalMachine, the HKLM tree under CurrentUser and the
        /// HKCU tree under CurrentUser.
        /// </summary>
        public void ConfigManager()
        {
            // Get configuration settings from upstream registration
            IConfigNode configNodeM = new RegistryConfigNode(RegistryRoot.LocalMachine, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM");
            IConfigNode configNodeMM = new RegistryConfigNode(RegistryRoot.CurrentUser, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM");
            IConfigNode configNodeMU = new RegistryConfigNode(RegistryRoot.CurrentUser, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKCU");
            IConfigNode configNodeMExt = configNodeM.GetSubNode(@"Extensions\Nordaza.Scan.Extension.Livelink.ChangeLogin");
            IConfigNode configNodeMMExt = configNodeMM.GetSubNode(@"Extensions\Nordaza.Scan.Extension.Livelink.ChangeLogin");
            IConfigNode configNodeMUExt = configNodeMU.GetSubNode(@"Extensions\Nordaza.Scan.Extension.Livelink.ChangeLogin");

            m_Config = new Config(
                            configNodeMExt,
                            configNodeMMExt,
                            configNodeMUExt);
        }

        public string ConfigServer
        {
            get { return m_Config.Server; }
        }
        public int ConfigPort
        {
            get { return m_Config.Port; }
        }
        public bool ConfigSSOMode
        {
            // True only for a URL connection that uses Windows credentials.
            get { return (m_Config.UseWindowsCredentials && m_Config.ConnectionType == ConnectionType.Url); }
        }
        public string ConfigUser
        {
            get
            {
                // Checked first: when the last logon had DALMEMEX SSO, the name is user@DNS-domain
                // regardless of the other settings.
                if (m_bOTDSSSO)
                    return Environment.UserName + "@" + System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain().Name;

                if (m_Config.ConnectionType == ConnectionType.Url &&
                    m_Config.UseWindowsCredentials &&
                    !m_Config.DomainUsernameFormat)
                    return Environment.UserName;
                else
                    return m_CurrentUser;
            }
        }

        public string ConfigRMAuthenticationUrl
        {
            get { return m_Config.RMAWSUrl; }
        }

        public string ConfigRMRecordsManagementUrl
        {
            get { return m_Config.RMRWSUrl; }
        }

        public bool ConfigUseRMService
        {
            get { return m_Config.UseRMService; }
        }

        public bool IsCSREST
        {
            // Reports the static flag, so it can differ from the implementation this instance was
            // built with if the flag changed later.
            get { return UseRESTImplementation; }
        }
    }
}
