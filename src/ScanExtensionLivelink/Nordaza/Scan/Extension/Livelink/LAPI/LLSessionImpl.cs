/*
 * Wraps one LAPI connection to a content server and runs the scan extension's create, version,
 * attribute, workflow, user-search and lookup calls through it. Initialize opens a socket or HTTP
 * session and reads the server's encoding and version. Only then does it build the document,
 * workflow, user, attribute-table and records-management interface objects that the later members
 * call, so it must run first. Indexing values reach the server along one path:
 * FetchAttributesFromDocument parses each field ID with _IndexingAttribute into a system map and a
 * per-category map, and UpdateObjectAttributes or LoadWorkFlowMap writes them out through
 * PopulateCatObject. The workflow calls share the loaded map, the work ID and the
 * attachment-folder fields, so LoadWorkFlowMap comes before StartWorkflow, and
 * FreeLoadedWorkFlowMap comes after it. Defining TRACE keeps the Trace logging calls compiled in.
 */
#define TRACE

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;
using System.DirectoryServices;
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.Extension.Livelink.LAPI
{
    /// <summary>
    /// Holds a single server session: Initialize returns at once when m_session is already set, so
    /// connecting elsewhere needs a new instance. The interface fields stay null until Initialize
    /// succeeds, and members that dereference them throw a NullReferenceException if called
    /// earlier.
    /// </summary>
    class LLSessionImpl : ILapiSession
    {
        /// <summary>
        /// Created by Initialize and replaced with an empty cache by ClearAttrAllowableCache.
        /// AttrAllowableValues and GetAttrExtKeyFields check it for null and then go to the server
        /// uncached, so lookups still work when it is absent.
        /// </summary>
        internal AllowedValuesCache m_AllowedValuesCache;
        /// <summary>
        /// Copied from the connect info in Initialize; only ConnectionType.Url leads Initialize to
        /// fill the Url property.
        /// </summary>
        private ConnectionType ConType;

        /// <summary>
        /// DataType codes compared against the DataType column of system attribute rows in
        /// UpdateObjectAttributes, and turned into names for trace output by LLGetAttrDataType.
        /// </summary>
        public const int LL_ATTR_DATATYPE_TEXT = 1;
        public const int LL_ATTR_DATATYPE_LONGTEXT = 2;
        public const int LL_ATTR_DATATYPE_INT = 3;
        public const int LL_ATTR_DATATYPE_BOOL = 3;
        public const int LL_ATTR_DATATYPE_DATE = 5;

        /// <summary>
        /// Display type names; UpdateObjectAttributes compares only the checkbox one, ignoring
        /// case, to decide how an integer system value is read.
        /// </summary>
        public const String LL_ATTR_DISPTYPE_CHECKBOX = "Checkbox";
        public const String LL_ATTR_DISPTYPE_POPUP = "Popup";
        public const String LL_ATTR_DISPTYPE_TEXT = "Field";
        public const String LL_ATTR_DISPTYPE_MULTITEXT = "MultiLine";
        public const String LL_ATTR_DISPTYPE_TEXTBOX = "Text Box";

        // LL_ATTR_USERTYPE enum constants
        private const Int32 LL_SYSTEM = 3;
        private const Int32 LL_USER = 0;
        private const Int32 LL_GROUP = 1;

        // LL_USERLISTREQUEST enum constants
        private const Int32 LL_NEXT = 0;
        /// <summary>
        /// LL_NEXT above and this value fill the Action and SearchOpr options of every user and
        /// group search in this class.
        /// </summary>
        private const Int32 LL_STARTSWITH = 1;

        // LL_DIRPARAMS enum constants
        private const Int32 LL_PREVIOUS = 1;

        // LL_DIRSEARCHCOLUMNS enum constants
        private const Int32 LL_NAME = 0;
        /// <summary>
        /// Column indexes sent as SearchColumn by FindUsers and ListUserGroup; LL_NAME above, at 0,
        /// is also the fixed column in FindGroups.
        /// </summary>
        private const Int32 LL_FIRSTNAME = 1;
        private const Int32 LL_LASTNAME = 2;
        private const Int32 LL_MAILADDRESS = 3;

        // LL_LISTRADIO enum constants
        private const Int32 LL_LISTRELEASES = 0;
        private const Int32 LL_LISTREVISIONS = 1;
        private const Int32 LL_LISTRELEASESORREVISIONS = 2;

        // LL_CONFIRMRESERVE enum constants
        private const Int32 LL_CD_RESERVEWARNING = 0;
        private const Int32 LL_CD_RESERVEERROR = 1;
        private const Int32 LL_CD_RESERVEIGNORE = 3;

        // LLLL_PERM_ enum constants
        private const Int32 LL_PERM_SEE = 2;
        private const Int32 LL_PERM_CREATENODE = 4;
        private const Int32 LL_PERM_DELETE = 8;
        private const Int32 LL_PERM_EDITPERMS = 16;
        private const Int32 LL_PERM_REMOVENODE = 128;

        // Livelink encodings
        private const Int32 LL_CHARACTER_ENCODING_UTF8 = 1;
        private const Int32 LL_CHARACTER_ENCODING_NONE = 0;

        /// <summary>
        /// Set once by Initialize and reset to null if reading the server info fails, so a failed
        /// Initialize can be retried; SessionFree does not clear it.
        /// </summary>
        private LLSession m_session = null;					// The LLAPI Session
        /// <summary>
        /// m_docs through m_recman are built on m_session in Initialize once the server info is
        /// read; the internal ones are also reachable from other classes of the assembly.
        /// </summary>
        internal LapiDocuments m_docs = null;				// Document Interface
        internal LapiWorkflow m_wf = null;					// Workflow Interface
        internal LapiUsers m_usrs = null;					// Users Interface
        internal LapiAttrTable m_table = null;			// Attribute Allowed Values Table Interface
        private LapiRecordsManagement m_recman = null;
        private LapiEScan m_escan = null;
        /// <summary>
        /// Read from SERVERVERSION in Initialize before IsEScanWebModuleInstalled runs; while it is
        /// empty that method skips the version shortcut and probes the server.
        /// </summary>
        private String m_serverVersion = String.Empty;
        /// <summary>
        /// Workflow category reused by AttrAllowableValues and GetAttrExtKeyFields while the map
        /// node held in m_workFlowId stays the same. ListWorkflowAttributes also writes it but
        /// leaves m_workFlowId as it was.
        /// </summary>
        private LLAssoc m_wfCatId = null;							// caching of wfMap Cat to avoid additional roundtrips
        /// <summary>
        /// The text before the first dot of the wfMapInfo last used to fetch m_wfCatId, for example
        /// 5123 for 5123.2.
        /// </summary>
        private String m_workFlowId = String.Empty;
        /// <summary>
        /// True only after GetLLHttpSession allocated the session with Windows credentials;
        /// SessionFree releases the server session only in that case.
        /// </summary>
        private bool IsSessionAlloc = false;

        /// <summary>
        /// Username through HTTPPassword are copied from the connect info only after the server
        /// info read succeeds, so a failed Initialize leaves them with their previous values.
        /// </summary>
        public string Username { get; private set; }
        public System.Security.SecureString Password { get; private set; }

        public string Cookie { get; private set; }
        public string TPTCookie { get; private set; }

        public string Server { get; private set; }
        public int Port { get; private set; }
        public string Url { get; private set; }
        public string Cgi { get; private set; }
        public string Domain { get; private set; }
        public bool EncodingUTF8 { get; private set; }
        public bool Https { get; private set; }
        /// <summary>
        /// Reset to false each time an HTTP session is built, and set true when the
        /// Windows-credential logon fails with the status or message that marks DALMEMEX
        /// credentials as needed.
        /// </summary>
        public bool IsDalmemexSSOEnabled { get; private set; }
        private bool VerifyServer { get; set; }
        private string CertPath { get; set; }
        private string HTTPUser { get; set; }
        private System.Security.SecureString HTTPPassword { get; set; }

        // Variables to store workflow specific info
        private LLRecord m_recMap = null;
        /// <summary>
        /// Zeroed at the start of StartWorkflow and set to the server's work ID when the start
        /// succeeds; read through workId.
        /// </summary>
        internal long m_nWorkID = 0;
        /// <summary>
        /// USERDATA of the first TYPE 1, SUBTYPE 1 package in the loaded map. LoadWorkFlowMap does
        /// not reset it, so a map without such a package leaves the value from the previous map.
        /// </summary>
        private long m_nAttachmentFolder = 0;

        public long workId { get { return m_nWorkID; } }
        public long attachmentFolder { get { return m_nAttachmentFolder; } }


        // Returns valid LLCookie.
        // NOTE: Will throw exception if DALMEMEX CGI is NULL
        private String GetLLCookieForOTDSSSO(LLConnectInfo info)
        {
            // Check if we have valid LLCookie for given LL CGI
            String cookie = DalmemexInfo.GetLLCookie(info.cgi);
            // The cookie lookup is keyed by the CGI string; a ticket-based cookie is attempted
            // only when that lookup yields null or empty.
            if (String.IsNullOrEmpty(cookie))
            {
                // Construct LLCookie from DALMEMEX Ticket
                DalmemexInfo dalmemexInfo = new DalmemexInfo(info.cgi);
                // When SSO is not enabled, the empty lookup result is returned as it is, and
                // GetLLHttpSession treats null or empty as failure.
                if (dalmemexInfo.IsSSOEnabled)
                {
                    cookie = dalmemexInfo.GetLLCookieFromDALMEMEXTicket();
                }
            }
            return cookie;
        }

        /// <summary>
        /// Builds the HTTP session. Order of attempts: an existing cookie, then a
        /// Windows-credential logon, then an DALMEMEX cookie when the server reports that DALMEMEX
        /// credentials are needed. Returns null only when DALMEMEX is required but no cookie can be
        /// obtained.
        /// </summary>
        private LLHttpSession GetLLHttpSession(LLConnectInfo info)
        {
            LLHttpSession session = null;
            // Both flags are reset on every build, so a reconnect does not inherit an earlier
            // allocation or SSO result.
            IsSessionAlloc = false;
            IsDalmemexSSOEnabled = false;
            bool useSSL = false;

            String fullLivelinkLogonCGI = GetLivelinkCGIFromURL(info.cgi, out useSSL);
            String cgiSessionParams = String.Empty;
            // The ObSSOCookie (plus LLCookie, when one exists) is passed to the CGI only when a
            // third-party cookie is supplied.
            if (!String.IsNullOrEmpty(info.tptcookie))
            {
                // For example tptcookie abc and cookie def give ObSSOCookie=abc,LLCookie=def. With
                // no tptcookie the parameter string stays empty, even when a cookie exists.
                cgiSessionParams = "ObSSOCookie=" + info.tptcookie;
                if (!String.IsNullOrEmpty(info.cookie))
                    cgiSessionParams = cgiSessionParams + ",LLCookie=" + info.cookie;
            } 

            if (info.usewincreds)
            {
                Trace.WriteLine("Connecting to Content Server: Use Windows Credentials is ON", "6.LOGSEV");
                // user selected to use windows credentials
                if (!string.IsNullOrEmpty(info.cookie))
                {
                    Trace.WriteLine("Connecting to Content Server: Cookie Session", "6.LOGSEV");
                    // A session built from an existing cookie skips SessionAlloc, so
                    // IsSessionAlloc stays false and SessionFree leaves it alone.
                    session = new LLHttpSession(info.cgi, info.host, info.port, info.cookie, fullLivelinkLogonCGI, info.checkserver, useSSL, cgiSessionParams);
                }
                else
                {
                    try
                    {
                        // NOTE: Don't remove "" for the User and System.Security.SecureString() for the Password, it's not a mistake
                        session = new LLHttpSession(info.cgi, info.host, info.port, "", new System.Security.SecureString(), "", fullLivelinkLogonCGI, info.checkserver, useSSL, cgiSessionParams);
                        // SessionAlloc performs the Windows-credential logon right away, so a
                        // failure surfaces here and drives the DALMEMEX fallback below instead of
                        // appearing at first use.
                        session.SessionAlloc();
                        // Only a session allocated here is released by SessionFree; sessions built
                        // from a cookie are never freed that way.
                        IsSessionAlloc = true;
                    }
                    catch (LapiFunctionException ex)
                    {
                        Trace.WriteLine(ex.Message, "3.LOGSEV");
                        Trace.WriteLine(ex.StackTrace, "3.LOGSEV");
                        // Determining DALMEMEX autehntication using StatusLong
                        if (ex.StatusLong == -2147482645L)
                        {
                            Trace.WriteLine("LapiFunctionException: DALMEMEX UserName and Password is required", "3.LOGSEV");
                            // The session stays null at this point; the block below replaces it
                            // with a cookie session or returns null.
                            IsDalmemexSSOEnabled = true;
                        }
                        else
                            throw ex;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message, "2.LOGSEV");
                        Trace.WriteLine(ex.StackTrace, "2.LOGSEV");
                        // Non-LAPI failures are likewise treated as DALMEMEX only when the message
                        // mentions DALMEMEX.
                        if (ex.Message.Contains("DALMEMEX"))
                            IsDalmemexSSOEnabled = true;
                        else
                            throw ex;
                    }

                    // We are here, Windows Authentication failed, Check if DALMEMEX SSO is Enabled
                    if (IsDalmemexSSOEnabled)
                    {
                        Trace.WriteLine("Connecting to Content Server: DALMEMEX SSO Connetion", "6.LOGSEV");
                        // Windows Auth. failed; get LLCookie
                        info.cookie = GetLLCookieForOTDSSSO(info);
                        if (String.IsNullOrEmpty(info.cookie))
                        {
                            Trace.WriteLine("Failed to get LLCookie", "2.LOGSEV");
                            // With a null session, Initialize fails when it reads ServerInfo,
                            // clears m_session and rethrows the NullReferenceException, so the
                            // caller sees an exception rather than a null.
                            return null;
                        }

                        // Create session
                        session = new LLHttpSession(info.cgi, info.host, info.port, info.cookie, fullLivelinkLogonCGI, info.checkserver, useSSL, cgiSessionParams);
                    }   // if (IsDalmemexSSOEnabled)
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(info.cookie))
                {
                    // Cookie sessions on this path also get the separate HTTP user name, and the
                    // HTTP password when it is non-null and non-empty.
                    session = new LLHttpSession(info.cgi, info.host, info.port, info.cookie, fullLivelinkLogonCGI, info.checkserver, useSSL, cgiSessionParams);

                    if (!string.IsNullOrEmpty(info.httpuser))
                        session.HttpUserName = info.httpuser;
                    if (info.httppwd != null && info.httppwd.Length > 0)
                        session.HttpUserPassword = info.httppwd;
                }
                else
                {
                    // Password logon with the scan user's credentials; info.domain must be
                    // non-null because it is trimmed, and the HTTP credentials are set on the
                    // session afterwards.
                    session = new LLHttpSession(info.cgi, info.host, info.port, info.user, info.password, info.domain.Trim(), fullLivelinkLogonCGI, info.checkserver, useSSL, cgiSessionParams);
                    if (!string.IsNullOrEmpty(info.httpuser))
                        session.HttpUserName = info.httpuser;
                    // Unlike the cookie branch, this line needs httppwd to be non-null.
                    if (info.httppwd.Length > 0)
                        session.HttpUserPassword = info.httppwd;

                    // With the registry option set, the cookie obtained at password logon is used
                    // to open a new session, and that cookie session replaces the password
                    // session.
                    if (IsCookieBasedLLSession())
                    {
                        String cookie = session.Cookie;
                        // The password session is dropped without SessionAlloc or SessionFree, and
                        // IsSessionAlloc stays false for the cookie session that replaces it.
                        session = new LLHttpSession(info.cgi, info.host, info.port, cookie, fullLivelinkLogonCGI, info.checkserver, useSSL, cgiSessionParams);
                        if (!string.IsNullOrEmpty(info.httpuser))
                            session.HttpUserName = info.httpuser;
                        if (info.httppwd.Length > 0)
                            session.HttpUserPassword = info.httppwd;
                    }
                }
            }
            return session;
        }


        /// <summary>
        /// Direct socket sessions follow the same cookie-first order as HTTP, but have no
        /// Windows-credential, DALMEMEX or HTTP-credential handling; info.domain must be non-null
        /// when no cookie is given.
        /// </summary>
        private LLSocketSession GetLLSocketSession(LLConnectInfo info)
        {
            LLSocketSession session = null;
            if (!string.IsNullOrEmpty(info.cookie))
                session = new LLSocketSession(info.host, info.port, info.cookie);
            else
            {
                session = new LLSocketSession(info.host, info.port, info.user, info.password, info.domain.Trim());
                if (IsCookieBasedLLSession())
                {
                    String cookie = session.Cookie;
                    session = new LLSocketSession(info.host, info.port, cookie);
                }
            }
            return session;
        }

        //---------------------------------------
        // Intialize
        //---------------------------------------
        public void Initialize(LLConnectInfo info)
        {
            // A second call is ignored even with different connect info, and the saved properties
            // keep their first values.
            if (m_session != null)
                return;

            // A contype other than Direct or Url leaves m_session null, and the ServerInfo read
            // below then throws.
            switch (info.contype)
            {
                case ConnectionType.Direct:
                    m_session = GetLLSocketSession(info);
                    break;
                case ConnectionType.Url:
                    m_session = GetLLHttpSession(info);
                    break;
            }

            try
            {
                // Reading ServerInfo is the first use of the new session; any failure here,
                // including a null session from the cases above, lands in the catch.
                LLAssoc serverInfo = m_session.ServerInfo;

                // Both the character encoding and the server version must be read first, because
                // the version later decides whether the eScan module check goes to the server at
                // all.
                EncodingUTF8 = (LL_CHARACTER_ENCODING_UTF8 == (LLInteger)serverInfo["CHARACTERENCODING"]);
                m_serverVersion = (LLString)serverInfo["SERVERVERSION"];
            }
            catch (Exception)
            {
                // Clearing m_session matters because the early return at the top looks only at
                // this field; if it were left set, a later Initialize would skip the connection
                // entirely.
                m_session = null;
                throw;
            }

            // save params
            Username = info.user;
            Password = info.password;
            Server = info.host;
            Port = info.port;
            Https = info.https;
            Cgi = info.cgi;
            Domain = info.domain;
            VerifyServer = info.checkserver;
            CertPath = info.certroot;
            HTTPUser = info.httpuser;
            HTTPPassword = info.httppwd;
            ConType = info.contype;

            // Url holds the CGI path only for URL connections, e.g. /cs/cs.exe, and is empty for
            // direct socket connections.
            Url = string.Empty;
            if (ConType == ConnectionType.Url)
            {
                bool useSSL = false;
                Url = GetLivelinkCGIFromURL(info.cgi, out useSSL);
            }

            // The interface objects are built only after the server info was read, so a failed
            // Initialize leaves them as they were.
            m_docs = new LapiDocuments(m_session);
            m_wf = new LapiWorkflow(m_session);
            m_usrs = new LapiUsers(m_session);
            m_table = new LapiAttrTable(m_session);
            m_recman = new LapiRecordsManagement(m_session);

            // m_escan stays null when the module is missing; GetArbitraryNodeType and
            // IsUnSupportedContainer then fall back to their defaults.
            if(IsEScanWebModuleInstalled())
                m_escan = new LapiEScan(m_session);

            // Initialize gets this far only once per instance, so the cache starts empty with the
            // session; later resets go through ClearAttrAllowableCache.
            m_AllowedValuesCache = new AllowedValuesCache();

        }


        public void SessionFree()
        {
            // Only the Windows-credential session is released on the server; m_session stays set,
            // so calls after SessionFree still go to the same session object.
            if (IsSessionAlloc)
                m_session.SessionFree();
        }


        //---------------------------------------
        // SetConnectionTimeOut
        //---------------------------------------
        public void SetConnectionTimeOut(int connectionTimeOut)
        {
            // Before Initialize this does nothing, so the timeout must be set afterwards to take
            // effect.
            if (m_session != null)
            {
                m_session.ConnectionTimeout = connectionTimeOut;
            }
        }


        //---------------------------------------
        // Attempt LLCookie based LLSession for good performance
        //---------------------------------------
        private bool IsCookieBasedLLSession()
        {
            // check registy setting
            try
            {
                // The setting is read from the current user's hive. OpenSubKey returns null when
                // the key is missing and GetValue returns null when the value is missing; either
                // null causes a NullReferenceException that the catch below turns into false.
                RegistryKey reg = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\ConfigurationSetting");
                String optValue = (String)reg.GetValue("B:CookieBasedLLSession");
                // Only the text true, in any case, enables cookie sessions; any other value
                // returns false without the not-set trace.
                if (optValue.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                {
                    Trace.WriteLine("CookieBasedLLSession key is set to true", "6.LOGSEV");
                    return true;
                }
            }
            catch
            {
                Trace.WriteLine("CookieBasedLLSession key not set", "6.LOGSEV");
            }            
            return false;
        }

        //---------------------------------------
        // CheckConnection
        //---------------------------------------
        public void CheckConnection()
        {
            // Only the round trip matters: the workspace info is discarded, and a dead or rejected
            // connection shows as the exception from AccessEnterpriseWS.
            LLAssoc enterpriseWS = m_docs.AccessEnterpriseWS();
        }

        /*
         * PopulateCatObjectDefaults
         */
        private Boolean PopulateCatObjectDefaults(ILapiAttributeInfo a_Info, ref LLAssoc cCategory)
        {
            // bRet turns false only when a popup's first value fails to parse, and even then the
            // default is still written. Types with no case below, and popups with no values, write
            // an empty value list.
            Boolean bRet = true;
            LLList cAttrValues = new LLList();

            switch (a_Info.type)
            {
                case EAttributeType.Date:
                    {
                        //default date January 1, 2000
                        DateTime oDefaultDate = DateTime.SpecifyKind(new DateTime(2000, 1, 1, 1, 1, 1), DateTimeKind.Local);
                        // The time part is 01:01:01 local. The LLDate flag is the negation of
                        // timeField, the same flag that Date indexing values pass as true and
                        // DateTime values pass as false.
                        cAttrValues.Add(new LLDate(oDefaultDate, !a_Info.timeField));
                        break;
                    }
                case EAttributeType.DatePopup:
                    {
                        if (a_Info.popupValues.Length != 0)
                        {
                            DateTime temp = DateTime.SpecifyKind(new DateTime(), DateTimeKind.Local);
                            // If parsing fails, temp ends up as DateTime.MinValue, and that value
                            // is still written.
                            bRet = DateTime.TryParse(a_Info.popupValues[0], out temp);//get first value
                            cAttrValues.Add(new LLDate(temp, !a_Info.timeField));
                        }
                        break;
                    }
                case EAttributeType.Int:
                    {
                        cAttrValues.Add(new LLInteger(0));//default int 0
                        break;
                    }
                case EAttributeType.IntPopup:
                    {
                        if (a_Info.popupValues.Length != 0)
                        {
                            // A first popup value that is not an integer writes 0 and makes the
                            // method return false.
                            Int64 temp = 0;
                            bRet = Int64.TryParse(a_Info.popupValues[0], out temp);
                            cAttrValues.Add(new LLInteger(temp));//get first value
                        }
                        break;
                    }
                case EAttributeType.Real:
                    {
                        cAttrValues.Add(new LLDouble(0));//default real 0
                        break;
                    }
                case EAttributeType.RealPopup:
                    {
                        if (a_Info.popupValues.Length != 0)
                        {
                            Double temp = 0;
                            // Parsed with the current culture, with only a decimal point and a
                            // leading sign allowed, as in PopulateCatObject; under en-US, -3.5
                            // gives -3.5, while 1,000 fails and writes 0.
                            bRet = double.TryParse(a_Info.popupValues[0], System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out temp);
                            cAttrValues.Add(new LLDouble(temp));//get first value
                        }
                        break;
                    }
                case EAttributeType.StrField:
                case EAttributeType.StrMulti:
                    {
                        // A single space is used, not an empty string, so a required text field
                        // holds a value.
                        cAttrValues.Add(new LLString(" "));
                        break;
                    }
                case EAttributeType.StrPopup:
                    {
                        if (a_Info.popupValues.Length != 0)
                        {
                            cAttrValues.Add(new LLString(a_Info.popupValues[0]));//get first value
                        }
                        break;
                    }
                case EAttributeType.StrTableKeyLookup:
                    {
                        if (a_Info.popupValues.Length != 0)
                        {
                            cAttrValues.Add(new LLString(a_Info.popupValues[0]));//get first value
                        }
                        break;
                    }
                case EAttributeType.User:
                    {
                        // The user default is the logged-in user's ID, which costs a server call
                        // for each such attribute.
                        Int64 userid = m_usrs.GetCurrentUserIDLong();
                        cAttrValues.Add(new LLInteger(userid));
                        break;
                    }
            }

            LLList cAttrPath = null;
            // Attributes inside a set are written to row 0 of that set.
            if (a_Info.setName != string.Empty)
            {
                LLList setAttrPath = new LLList();
                setAttrPath.Add(new LLString(a_Info.setName));
                setAttrPath.Add(new LLInteger(0));
                cAttrPath = setAttrPath;
            }
            // The written list is not checked here; the return value reflects only the popup
            // parses above.
            LapiAttributes.AttrSetValues(cCategory, a_Info.name, 0, cAttrPath, cAttrValues);

            return bRet;
        }


        //---------------------------------------
        // GetCreateInfo
        //---------------------------------------
        private LLAssoc GetCreateInfo(long nodeId, bool isStrictMode, IIndexingValues indexingValues)
        {
            // Only categories flagged for inheritance on the node are considered (see
            // GetCategoryIds); with none, the object is created with null options and so without
            // category create info.
            long[] ids = GetCategoryIds(nodeId);

            if (ids.Length == 0)
                return null;

            // Filled only in strict mode; in normal mode this dictionary stays empty and is never
            // read.
            Dictionary<long, long> catVersionList = GetImportedCategoryVersionList(isStrictMode, indexingValues, ids);
            LLAssoc options = new LLAssoc();
            // The attributes are read from the node given here, the container of the new object,
            // so the object starts with the values that node holds for each category.
            options["ID"] = new LLInteger(nodeId);

            LLList createInfo = new LLList(ids.Length);

            for (int i = 0; i < ids.Length; i++)
            {
                long catId = ids[i];

                LLAssoc catinfo = new LLAssoc();
                catinfo["ID"] = new LLInteger(catId);

                // Each category costs two reads of the same attributes, because ListObjectCategory
                // calls GetObjectAttributesEx again to build typed infos; attrInfo is the assoc
                // that is defaulted and sent.
                LLAssoc attrInfo = m_docs.GetObjectAttributesEx(options, catinfo);
                ILapiAttributeInfo[] attrs = ListObjectCategory(nodeId, catId);

                foreach (ILapiAttributeInfo attr in attrs)
                {
                    // Only required attributes are checked and defaulted; optional attributes keep
                    // whatever value the parent supplies.
                    if (!attr.required)
                    {
                        continue;
                    }
                    // In strict mode every required attribute's category must also appear in the
                    // indexing values, with the same version, or creation stops with an error.
                    if (isStrictMode)
                    {
                        if (catVersionList.ContainsKey(catId))
                        {
                            // For example, indexing fields naming category 5123 at version 2,
                            // while the container holds version 3, stop creation with the mismatch
                            // error. A category without required attributes is never checked, even
                            // in strict mode.
                            if (attr.version != catVersionList[catId])
                            {
                                throw new System.Exception(Nordaza.Clients.CommonLibrary.StringTable.GetString("CategoryVersionMismatchError"));
                            }
                        }
                        else
                        {
                            throw new System.Exception(Nordaza.Clients.CommonLibrary.StringTable.GetString("MissingMandatoryFolderAttributes"));
                        }
                    }

                    // Required attributes without a value get a type-based default so the server
                    // accepts the create; attributes that already have a value are left alone.
                    if (attr.setValues.Length == 0)
                    {
                        // The return value is ignored, so a popup default that fails to parse is
                        // still written without error; a set member's default goes to row 0.
                        PopulateCatObjectDefaults(attr, ref attrInfo);
                    }
                }
                createInfo.Add(attrInfo);
            }
            LLAssoc retVal = new LLAssoc();
            // The options sent to CreateObjectEx take the shape Categories mapped to a list of one
            // attribute assoc per inherited category.
            retVal.Add("Categories", createInfo);

            return retVal;
        }

        /// <summary>
        /// Maps category ID to the version given by the first indexing field seen for it. It stays
        /// empty unless strict mode is on. A parse failure is only logged and returns what was
        /// collected so far, and strict mode then reports the category as missing.
        /// </summary>
        private static Dictionary<long, long> GetImportedCategoryVersionList(bool isStrictMode, IIndexingValues indexingValues, long[] categoryIds)
        {
            Dictionary<long, long> catVersionList = new Dictionary<long, long>();
            try
            {
                if (categoryIds.Length > 0 && isStrictMode)
                {
                    long fieldCount = 0;
                    if (indexingValues != null && indexingValues.FieldIDs != null)
                        fieldCount = indexingValues.FieldIDs.GetLength(0);
                    for (long i = 0; i < fieldCount; i++)
                    {
                        String fieldID = indexingValues.FieldIDs[i];
                        for (int j = 0; j < indexingValues.GetCount(fieldID); j++)
                        {
                            // Create returns null for a field ID without a colon, so attrib.CatID
                            // throws and the catch returns what was collected. The j loop repeats
                            // the same field ID, and only the first version seen per category is
                            // kept; system fields add key 0 and RM fields key -1.
                            _IndexingAttribute attrib = _IndexingAttribute.Create(fieldID);
                            if (!catVersionList.ContainsKey(attrib.CatID))
                                catVersionList.Add(attrib.CatID, attrib.CatVersion);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Error in GetImportedCategoryVersionList: {0}", ex.Message), "3.LOGSEV");
            }
            return catVersionList;
        }

        //---------------------------------------
        // CreateObject
        //---------------------------------------
        public ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType subType, String name, out bool alreadyCreated)
        {
            // This overload is never strict and has no indexing values, so required attributes are
            // only defaulted, never checked.
            return CreateObject(volumeId, nodeId, subType, name, false, null, out alreadyCreated, String.Empty);
        }

        //---------------------------------------
        // CreateObject for strict mode
        //---------------------------------------
        public ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType subType, String name, bool isStrictMode, IIndexingValues indexingValues, out bool alreadyCreated, string filePath)
        {
            alreadyCreated = false;
            int lSubType = -1;

            switch (subType)
            {
                case EObjectType.Folder:
                    lSubType = 0;//LL_SUBTYPE_FOLDER
                    break;
                case EObjectType.Document:
                    lSubType = 144;//LL_SUBTYPE_DOCUMENT
                    break;
                case EObjectType.CompoundDocument:
                    lSubType = 136;//LL_SUBTYPE_COMPOUNDDOC
                    break;
                // Any other type, including Unknown, is created as a document.
                default:
                    lSubType = 144;//LL_SUBTYPE_DOCUMENT
                    break;
            }

            LLAssoc options = null;
            // Folders (subtype 0) are created without category create info; only documents and
            // compound documents get required attributes filled in.
            if (lSubType != 0)
            {
                // A volume ID equal to the negated node ID marks a volume root. For subtypes 141
                // and 142 the categories come from the node itself, for any other subtype they
                // come from the volume ID.
                if (volumeId == (-1 * nodeId))
                {
                    LLValue type;
                    // The node's SubType is read with a separate GetObjectInfo call; when the key
                    // is absent, the value -1 sends the lookup to the volume ID.
                    int innerSubType = (m_docs.GetObjectInfo(volumeId, nodeId).TryGetValue("SubType", out type) && type != null) ? (LLInteger)type : -1;
                    if (innerSubType == 141 || innerSubType == 142)
                        options = GetCreateInfo(nodeId, isStrictMode, indexingValues);
                    else
                        options = GetCreateInfo(volumeId, isStrictMode, indexingValues);
                }
                else
                    options = GetCreateInfo(nodeId, isStrictMode, indexingValues);
            }

            LLAssoc createInfo = null;

            try
            {
                // options is null for folders and for containers without inheriting categories.
                createInfo = m_docs.CreateObjectEx(volumeId, nodeId, 0, lSubType, name, options);
            }
            catch (LapiFunctionException ex)
            {
                // Only this status is treated as a name clash; every other LAPI failure is
                // rethrown unchanged.
                if (ex.StatusLong == 101104L)
                {
                    // Single quotes in the name are doubled so the name can sit inside the quoted
                    // query literal, e.g. O'Hara becomes Name = N'O''Hara'.
                    String query = @"Name = N'";
                    if(name.IndexOf("\'") >= 0)
                        query += name.Replace("\'", "\'\'");
                    else
                        query += name;
                    query += @"'";
                    // The lookup runs only after the clash, under the same volume and node that
                    // the create targeted.
                    LLRecArray childs = m_docs.ListObjects(volumeId, nodeId, String.Empty, query, 2);
                    foreach (LLRecord obj in childs)
                    {
                        LLValue value;
                        string objName = (obj.TryGetValue("Name", out value) && value != null) ? (LLString)value : "";
                        // The query may match names that differ only in case, so the match is
                        // checked here case-insensitively; if nothing matches, the original server
                        // error is rethrown with its detail text.
                        if (name.Equals(objName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            int objSubType = (obj.TryGetValue("SubType", out value) && value != null) ? (LLInteger)value : -1;
                            // A match of another subtype raises the localized Different Type
                            // Exists error with the name. A match of the same subtype is returned
                            // as the created object with alreadyCreated true, so callers reuse it
                            // instead of failing.
                            if (objSubType != lSubType)
                            {
                                throw new Exception(String.Format(Clients.CommonLibrary.StringTable.GetString("Different Type Exists"), name));
                            }
                            else
                            {
                                alreadyCreated = true;
                                return new LLObjectInfoImpl(obj, this);
                            }
                        }
                    }
                    throw new Exception(ex.Message + " " + ex.ErrorMessage, ex);
                }
                else
                    throw;
            }
            // A null reply from CreateObjectEx returns null, with alreadyCreated still false.
            if (createInfo == null)
                return null;

            return new LLObjectInfoImpl((LLAssoc)createInfo, this);
        }

        //---------------------------------------
        // DeleteObject
        // Note: through LLAPI
        //---------------------------------------
        public void DeleteObject(long volumeId, long nodeId)
        {
            m_docs.DeleteObject(volumeId, nodeId);
        }

        //---------------------------------------
        // CreateVersion
        // Note: through LLAPI
        //---------------------------------------
        public void CreateVersion(long volumeId, long nodeId, String filename, string mime)
        {
            // Create new Version
            LLAssoc newVersion = m_docs.CreateVersion(volumeId, nodeId, filename);

            LLValue t;

            // get the new version number, needed for update version info
            int versionNum = (newVersion.TryGetValue("NUMBER", out t) && t != null) ? (LLInteger)t : -1;

            // set mime type
            newVersion["MIMETYPE"] = new LLString(mime);

            // save version data
            m_docs.UpdateVersionInfo(volumeId, nodeId, versionNum, newVersion);
        }

        //---------------------------------------
        // StartWorkflow
        //---------------------------------------
        public void StartWorkflow(String workflowName, long[] attachment, int draftProcessId)
        {
            try
            {
                // Zeroing first means workId reads 0 after a failed start rather than an earlier
                // work ID.
                m_nWorkID = 0;
                LLList AttachmentList = new LLList();

                // Add all given attachments to the work package
                if (attachment != null && attachment.Length > 0)
                {
                    for (int i = 0; i < attachment.Length; i++)
                    {
                        AttachmentList.Add(new LLInteger(attachment[i]));
                    }
                }

                // m_recMap is whatever LoadWorkFlowMap loaded last; this method loads nothing
                // itself, so without that call the map sent is null or one left from an earlier
                // load.
                m_nWorkID = m_wf.StartWorkflowLong(m_recMap, workflowName, AttachmentList);
            }
            catch
            {
                // Cleanup runs only when a work ID was recorded; an error thrown by StopWorkflow
                // or DeleteWorkflow replaces the original exception.
                if (m_nWorkID > 0)
                {
                    StopWorkflow(m_nWorkID);
                    DeleteWorkflow(m_nWorkID);
                }
                throw;
            }
        }

        // Under LAPI the attributes come from the indexing values and the loaded workflow map
        // alone, so the document is not needed here.
        public ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType subType, String name, bool isStrictMode, IIndexingValues indexingValues, out bool alreadyCreated, string filePath, IDocument document)
        {
            return CreateObject(volumeId, nodeId, subType, name, isStrictMode, indexingValues, out alreadyCreated, filePath);
        }

        public void StartWorkflow(String workflowName, long[] attachment, long nodeId, IIndexingValues indexingValues, IDocument document)
        {
            // Passes -1 as the draft process ID; nodeId, indexingValues and document are not used,
            // so attribute values must already be in the loaded map.
            StartWorkflow(workflowName, attachment, -1);
        }

        //---------------------------------------
        // SearchItem: the children of nodeId of the browsed types whose name holds searchText
        //---------------------------------------
        public Dictionary<long, string> SearchItem(long nodeId, string searchText, STypePair[] TypePairsForFolderBrowsing)
        {
            // Matching is a case-insensitive substring test, e.g. inv finds Invoices 2020. The
            // children are listed with volume 0, a null type list accepts every type, and results
            // are keyed by node ID.
            Dictionary<long, string> found = new Dictionary<long, string>();
            foreach (ILapiObjectInfo info in ListObjects(0, nodeId))
                if (info.name.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0
                    && (TypePairsForFolderBrowsing == null || TypePairsForFolderBrowsing.Any(pair => pair.m_type == info.type)))
                    found[info.nodeId] = info.name;
            return found;
        }

        //---------------------------------------
        // LoadWorkFlowMap
        //---------------------------------------
        public int LoadWorkFlowMap(long volumeId, long nodeId, int version, String workflowName, IIndexingValues indexingValues, IDocument document)
        {
            SystemAttributeMap oSystemMap = new SystemAttributeMap();
            CategoryAttributeMap oIndexingMap = new CategoryAttributeMap();

            // The map stays in m_recMap after this method returns, for StartWorkflow to use, until
            // FreeLoadedWorkFlowMap frees it.
            m_recMap = m_wf.LoadMap(volumeId, nodeId, version);

            if (m_recMap != null)
            {
                LLRecArray map = (LLRecArray)m_recMap["WORK_PACKAGES"];
                foreach (LLRecord package in map)
                {
                    // The attachment folder is taken from the first package with TYPE 1 and
                    // SUBTYPE 1, whose USERDATA holds the folder's node ID.
                    int pkgType = (int)(LLInteger)package["TYPE"];
                    int pkgSubType = (int)(LLInteger)package["SUBTYPE"];
                    if (pkgType == 1 && pkgSubType == 1)
                    {
                        m_nAttachmentFolder = ((LLInteger)package["USERDATA"]).SafeLongValue;
                        break;
                    }
                }
            }
            // With the Workflow origin, only fields whose category is 1 are collected into
            // oIndexingMap; system fields still fill oSystemMap, which this method does not write.
            // With no values or no fields, the method ends with 0.
            if (!FetchAttributesFromDocument(indexingValues, document, EAttributeOrigin.Workflow, ref oSystemMap, ref oIndexingMap))
                return 0;

            if (oIndexingMap.Count > 0)
            {
                LLAssoc cCategory = null;

                LLAssoc cWFInfo = null;

                LLRecArray map = (LLRecArray)m_recMap["WORK_PACKAGES"];
                foreach (LLRecord package in map)
                {
                    // check for workflow specific entry
                    int subType = (int)(LLInteger)package["SUBTYPE"];
                    // The SUBTYPE 3 package carries the workflow attributes in its USERDATA under
                    // CATVERSION; the first one found is used.
                    if (subType == 3)
                    {
                        cWFInfo = (LLAssoc)package["USERDATA"];
                        cCategory = (LLAssoc)cWFInfo["CATVERSION"];
                        break;
                    }
                }

                // Sanity check; if no workflow map specific entry has been found - exit
                if (cWFInfo == null || cCategory == null)
                    return 0;

                // populate values
                KeyValuePair<long, long> key = new KeyValuePair<long, long>(1, 0);
                NameValuePair m = oIndexingMap[key];
                foreach (KeyValuePair<string, ValueTypeList> value in m)
                {
                    bool bCascading = false;
                    // Names are passed unsplit and without a set path, unlike in
                    // UpdateObjectAttributes, and the parse result left in bCascading is not used.
                    PopulateCatObject(ref bCascading, ref cCategory, value, value.Key, null);
                }
            }
            // The result is 0 on every path, so callers cannot tell a completed update from a
            // skipped one.
            return 0;
        }

        //---------------------------------------
        // FreeLoadedWorkFlowMap
        //---------------------------------------
        public void FreeLoadedWorkFlowMap()
        {
            if (m_recMap == null)
                return;

            // m_recMap keeps its reference after the map is freed.
            m_wf.FreeMap(m_recMap);
        }


        //---------------------------------------
        // StopWorkflow
        //---------------------------------------
        public void StopWorkflow(long workId)
        {
            // Also used by StartWorkflow to clean up after a failed start.
            m_wf.StopWorkflow(workId);
        }

        //---------------------------------------
        // DeleteWorkflow
        //---------------------------------------
        public void DeleteWorkflow(long workId)
        {
            m_wf.DeleteWorkflow(workId);
        }


        //---------------------------------------
        // ListWorflowAttributes
        //---------------------------------------
        public ILapiAttributeInfo[] ListWorkflowAttributes(long volumeId, long nodeId, int version)
        {
            // Loads its own copy of the map, separate from m_recMap, and always frees it. Returns
            // null when the map has no SUBTYPE 3 package; with several, only the last one's
            // attributes are returned, because retVal is recreated for each.
            List<ILapiAttributeInfo> retVal = null;

            LLRecord m_map = null;
            try
            {
                m_map = m_wf.LoadMap(volumeId, nodeId, version);

                LLRecArray map = (LLRecArray)m_map["WORK_PACKAGES"];
                foreach (LLRecord package in map)
                {
                    // check for workflow specific entry
                    if (3 == (int)(LLInteger)package["SUBTYPE"])
                    {
                        LLAssoc addUserData = (LLAssoc)package["USERDATA"];
                        LLAssoc catVersion = (LLAssoc)addUserData["CATVERSION"];
                        // Stores the category for AttrAllowableValues and GetAttrExtKeyFields to
                        // reuse; m_workFlowId is not updated alongside it.
                        m_wfCatId = catVersion;
                        LLList names = LapiAttributes.AttrListNames(catVersion, null);
                        retVal = new List<ILapiAttributeInfo>();

                        foreach (LLValue tmp in names)
                        {
                            string name = (LLString)tmp;
                            LLAssoc info = LapiAttributes.AttrGetInfo(catVersion, name, null);
                            // Values are read with index argument 1 here, where ListCategory and
                            // ListObjectCategory pass 0.
                            LLList value = LapiAttributes.AttrGetValues(catVersion, name, 1, null);

                            int type = (int)(LLInteger)info["TYPE"];

                            // The map version, not a category version, is stored with each
                            // attribute info.
                            retVal.Add(new LLAttrInfoImpl(m_usrs, name, string.Empty, type, version, info, value));
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                try
                {
                    // Errors while freeing are swallowed, so they neither hide the result nor
                    // replace an exception from the lookup.
                    if (m_map != null) m_wf.FreeMap(m_map);
                }
                catch { }
            }
            return retVal != null ? retVal.ToArray() : null;
        }

        //---------------------------------------
        // GetWorkflowCategory
        //---------------------------------------
        public LLAssoc GetWorkflowCategory(long volumeId, long nodeId, int version)
        {
            // Same scan as ListWorkflowAttributes: the category of the last SUBTYPE 3 package
            // wins, and null comes back when there is none. The map is freed before returning.
            LLAssoc result = null;
            LLRecord m_map = null;

            try
            {
                m_map = m_wf.LoadMap(volumeId, nodeId, version);

                LLRecArray map = (LLRecArray)m_map["WORK_PACKAGES"];

                foreach (LLRecord package in map)
                {
                    // check for workflow specific entry
                    if (3 == (int)(LLInteger)package["SUBTYPE"])
                    {
                        LLAssoc addUserData = (LLAssoc)package["USERDATA"];
                        result = (LLAssoc)addUserData["CATVERSION"];
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                try
                {
                    if (m_map != null) m_wf.FreeMap(m_map);
                }
                catch { }
            }

            return result;
        }

        //---------------------------------------
        // AccessWS
        //---------------------------------------
        public ILapiObjectInfo AccessWS(EWorkspaceType type)
        {
            LLAssoc info = null;
            // Only the personal, enterprise and category workspaces are handled; any other value
            // throws with the type in the message.
            switch (type)
            {
                case EWorkspaceType.Personal:
                    info = m_docs.AccessPersonalWS();
                    break;
                case EWorkspaceType.Enterprise:
                    info = m_docs.AccessEnterpriseWS();
                    break;
                case EWorkspaceType.Category:
                    info = m_docs.AccessCategoryWS();
                    break;
                default:
                    throw new Exception(String.Format("Unsupported Workspace type: {0}", type.ToString()));
            }

            return new LLObjectInfoImpl(info, this);
        }

        //---------------------------------------
        // ListObjects
        //---------------------------------------
        public ILapiObjectInfo[] ListObjects(long volumeId, long nodeId)
        {
            // An empty query lists every child the server returns for the node.
            return ListObjectsWithQuery(volumeId, nodeId, string.Empty);
        }

        //---------------------------------------
        // ListCategory
        //---------------------------------------
        public ILapiAttributeInfo[] ListCategory(long categoryId)
        {
            // Which version of the category should be fetched?
            // For now I will fetch the latest version
            LLAssoc cat = new LLAssoc();
            cat["ID"] = new LLInteger(categoryId);

            List<ILapiAttributeInfo> list = new List<ILapiAttributeInfo>();

            LLAssoc versionInfo = m_docs.FetchCategoryVersion(cat);
            // The version comes from the CATID entry of the fetched definition and is stored with
            // every attribute returned.
            cat = (LLAssoc)versionInfo["CATID"];
            int version = (int)(LLInteger)cat["VERSION"];

            LLValue t;

            LLList names = LapiAttributes.AttrListNames(versionInfo, null);
            for (int j = 0; j < names.Count; j++)
            {
                string name = (string)(LLString)names[j];
                LLAssoc info = LapiAttributes.AttrGetInfo(versionInfo, name, null);
                LLList values = LapiAttributes.AttrGetValues(versionInfo, name, 0, null);

                // WARNING: NOT OPTIMAL!!!
                // We need to check, whether this is an empty set...
                int type = (info.TryGetValue("TYPE", out t) && t != null) ? (LLInteger)t : -1;
                // Type -18 is handled as a set. A set with one value row and no sub-attributes is
                // skipped; otherwise a header entry is added, then one entry per row and
                // sub-attribute, so a set Addr with 2 rows and sub-attributes City and Zip yields
                // Addr, City 0, Zip 0, City 1, Zip 1.
                if (type == -18)
                {
                    LLList pathInfo = new LLList();
                    pathInfo.Add(new LLString(name));
                    LLList subnames = LapiAttributes.AttrListNames(versionInfo, pathInfo);
                    if (values.Count == 1 && subnames.Count == 0)
                    {
                        Trace.WriteLine(string.Format("Empty SET {0} found, ignoring", name), "6.LOGSEV");
                        continue;
                    }

                    // Add the header row
                    list.Add(new LLAttrInfoImpl(m_usrs, name, string.Empty, type, version, info, values));

                    // Iterate through all values
                    for (int k = 0; k < values.Count; k++)
                    {
                        for (int l = 0; l < subnames.Count; ++l)
                        {
                            string subname = (string)(LLString)subnames[l];
                            // Only the first AttrGetInfo call uses the path [name]; each later
                            // call reuses the [name, row] path left by the previous step, while
                            // values are always read with the current [name, k] path.
                            LLAssoc subinfo = LapiAttributes.AttrGetInfo(versionInfo, subname, pathInfo);
                            LLList path = new LLList();
                            path.Add(new LLString(name));
                            path.Add(new LLInteger(k));
                            pathInfo = path;
                            LLList subvalue = LapiAttributes.AttrGetValues(versionInfo, subname, 0, pathInfo);

                            int subAttrType = (subinfo.TryGetValue("TYPE", out t) && t != null) ? (LLInteger)t : -1;
                            list.Add(new LLAttrInfoImpl(m_usrs, subname, name, k, subAttrType, version, subinfo, subvalue));
                        }
                    }
                }
                else
                    list.Add(new LLAttrInfoImpl(m_usrs, name, string.Empty, type, version, info, values));
            }

            return list.ToArray();
        }

        //---------------------------------------
        // ListObjectCategory
        //---------------------------------------
        public ILapiAttributeInfo[] ListObjectCategory(long nodeId, long categoryId)
        {
            LLValue t;
            LLAssoc cstr = new LLAssoc();
            cstr["ID"] = new LLInteger(nodeId);

            LLAssoc catinfo = new LLAssoc();
            catinfo["ID"] = new LLInteger(categoryId);

            // Reads the node's own values for this category, so unlike ListCategory the infos
            // reflect what is applied to the node, at the version it holds.
            LLAssoc attrInfo = m_docs.GetObjectAttributesEx(cstr, catinfo);

            catinfo = (LLAssoc)attrInfo["CATID"];
            int version = (int)(LLInteger)catinfo["VERSION"];

            LLList names = LapiAttributes.AttrListNames(attrInfo, null);

            List<ILapiAttributeInfo> retVal = new List<ILapiAttributeInfo>();

            for (int i = 0; i < names.Count; i++)
            {
                string name = (string)(LLString)names[i];
                LLAssoc info = LapiAttributes.AttrGetInfo(attrInfo, name, null);

                LLList values = LapiAttributes.AttrGetValues(attrInfo, name, 0, null);

                int type = (info.TryGetValue("TYPE", out t) && t != null) ? (LLInteger)t : -1;
                // Sets are expanded exactly as in ListCategory, including the skip of an empty set
                // and the reuse of the previous path for AttrGetInfo.
                if (type == -18)
                {
                    LLList pathInfo = new LLList();
                    pathInfo.Add(new LLString(name));
                    LLList subnames = LapiAttributes.AttrListNames(attrInfo, pathInfo);
                    if (values.Count == 1 && subnames.Count == 0)
                    {
                        Trace.WriteLine(string.Format("Empty SET {0} found, ignoring", name), "6.LOGSEV");
                        continue;
                    }

                    // Add the header row
                    retVal.Add(new LLAttrInfoImpl(m_usrs, name, string.Empty, type, version, info, values));

                    // Iterate through all values
                    for (int k = 0; k < values.Count; k++)
                    {
                        for (int l = 0; l < subnames.Count; ++l)
                        {
                            string subname = (string)(LLString)subnames[l];
                            LLAssoc subinfo = LapiAttributes.AttrGetInfo(attrInfo, subname, pathInfo);
                            LLList path = new LLList();
                            path.Add(new LLString(name));
                            path.Add(new LLInteger(k));
                            pathInfo = path;
                            LLList subvalue = LapiAttributes.AttrGetValues(attrInfo, subname, 0, pathInfo);

                            int subAttrType = (subinfo.TryGetValue("TYPE", out t) && t != null) ? (LLInteger)t : -1;
                            retVal.Add(new LLAttrInfoImpl(m_usrs, subname, name, k, subAttrType, version, subinfo, subvalue));
                        }
                    }
                }
                else
                    retVal.Add(new LLAttrInfoImpl(m_usrs, name, string.Empty, type, version, info, values));
            }

            return retVal.ToArray();
        }

        //---------------------------------------
        // ListSystemAttributes
        //---------------------------------------
        public ILapiAttributeInfo[] ListSystemAttributes()
        {
            // Definitions of the system attributes only; each record becomes an info without
            // values.
            LLRecArray defs = m_docs.ListAttributes("<System>");

            List<ILapiAttributeInfo> retVal = new List<ILapiAttributeInfo>();
            foreach (LLRecord rec in defs)
            {
                retVal.Add(new LLAttrInfoImpl(rec));
            }

            return retVal.ToArray();
        }


        //---------------------------------------
        // ListSystemAttributesWithDefaultValues
        //---------------------------------------
        public ILapiAttributeInfo[] ListSystemAttributesWithDefaultValues(long nodeId)
        {
            // nodeId is not used and no default values are fetched; the result equals
            // ListSystemAttributes.
            return ListSystemAttributes();
        }

        //---------------------------------------
        // GetCategoryIds
        //---------------------------------------
        public long[] GetCategoryIds(long nodeId)
        {
            LLAssoc options = new LLAssoc();
            options["ID"] = new LLInteger(nodeId);

            LLList cats = m_docs.ListObjectCategoryIDs(options);
            List<long> l = new List<long>();
            foreach (LLAssoc cat in cats)
            {
                // Categories not flagged INHERITANCE are left out, so GetCreateInfo carries only
                // inheriting categories onto new objects.
                if ((LLBoolean)cat["INHERITANCE"])
                    l.Add(((LLInteger)cat["ID"]).SafeLongValue);
            }

            return l.ToArray();
        }


        //---------------------------------------
        // CreateReference
        //---------------------------------------
        public ILapiObjectInfo CreateReference(long volumeId, long nodeId, long parenVolumeId, long parentNodeId, String name, EReferenceType type)
        {
            // Any failure, LAPI or otherwise, returns null, so callers cannot tell why no
            // reference was made. Generation gives link type 1; Alias and any other value give 0.
            int linkType;

            try
            {
                linkType = 0;//CONNECTING_NODE
                switch (type)
                {
                    case EReferenceType.Alias:
                        linkType = 0;//CONNECTING_NODE
                        break;
                    case EReferenceType.Generation:
                        linkType = 1;//GENERATION_REFERENCE_NODE
                        break;
                    default:
                        linkType = 0;//CONNECTING_NODE
                        break;
                }

                LLAssoc opts = new LLAssoc();
                // The options assoc is sent empty.
                LLAssoc reference = m_docs.CreateReferenceEx(volumeId, nodeId, parenVolumeId, parentNodeId, name, linkType, opts);
                return new LLObjectInfoImpl(reference, this);
            }
            catch (LapiException)
            {
            }
            catch
            {
            }
            return null;
        }

        //---------------------------------------
        // UpdateObjectAttributes
        //---------------------------------------
        public void UpdateObjectAttributes(long volumeId, long nodeId, IIndexingValues indexingValues, IDocument document)
        {

            SystemAttributeMap oSystemMap = new SystemAttributeMap();
            CategoryAttributeMap oIndexingMap = new CategoryAttributeMap();

            // The Unknown origin routes fields as follows: 0:Description goes to the system map,
            // and 5123.2:Title goes to the (5123, 2) category entry. 1:Reviewer and RM fields go
            // to neither. A false result skips both updates.
            bool indexingStatus = FetchAttributesFromDocument(indexingValues, document, EAttributeOrigin.Unknown, ref oSystemMap, ref oIndexingMap);
           

            if (!indexingStatus) return;

            bool bCascading = false;
            // System attributes are read, changed and written back in one call; only rows whose
            // Name matches an indexing value are changed, and only the first value of each is
            // used.
            if (oSystemMap.Count > 0)
            {
                // The whole attribute table is read once, changed row by row, and written back in
                // one SetObjectAttributes call.
                LLRecArray attrs = m_docs.GetObjectAttributes(volumeId, nodeId);
                int attrLen = attrs.Rows.Count;

                Trace.WriteLine(String.Format("Start <System> Attributes enumeration, attrLen: {0}", attrLen), "7.LOGSEV");
                // When any system value is present, the map's only key is System, so this lookup
                // finds it.
                NameValuePair m = oSystemMap[EAttributeOrigin.System];
                for (int row = 0; row < attrs.RowCount; row++)
                {
                    string curAttrName = (LLString)attrs.GetValue(row, "AttrName");
                    // Rows are matched on the Name column; AttrName appears only in the trace.
                    string matchedAttrName = (LLString)attrs.GetValue(row, "Name");

                    //Search for required attributes
                    int required = (LLInteger)attrs.GetValue(row, "Required");
                    
                    int type = (LLInteger)attrs.GetValue(row, "DataType");
                    string displayType = (LLString)attrs.GetValue(row, "DisplayType");
                    Trace.WriteLine(string.Format("<System> Attribute: {0}, Type: {1}, DispType: {2}, isRequired: {3}", curAttrName, LLGetAttrDataType(type), displayType, required == 1 ? "true" : "false"), "7.LOGSEV");

                    ValueTypeList values = null;
                    m.TryGetValue(matchedAttrName, out values);
                    // A row with no matching indexing value is written back unchanged.
                    if (values == null) continue;

                    string value = values[0].Key;
                    // Rows of any data type other than text, long text, integer and date keep
                    // their value, even when an indexing value names them.
                    switch (type)
                    {
                        case LL_ATTR_DATATYPE_INT:
                            {
                                if (!string.IsNullOrEmpty(value))
                                {
                                    //added Checkbox Attribute handling check as it does not support as true/false
                                    long intVal;
                                    // Checkbox integers take "true" (any case) as 1 and anything
                                    // else as 0; other integers fall back to 0 when the value does
                                    // not parse.
                                    if (string.Compare(displayType, LL_ATTR_DISPTYPE_CHECKBOX, true) == 0)
                                    {
                                        // For example TRUE gives 1 and yes gives 0.
                                        intVal = string.Compare(value, "true", true) == 0 ? 1 : 0;
                                    }
                                    else
                                    {
                                        long.TryParse(value, out intVal);
                                    }
                                    attrs.SetValue(row, "Value", new LLInteger(intVal));
                                    Trace.WriteLine(string.Format("<System> Attributes: {0} set to {1}", matchedAttrName, value), "7.LOGSEV");
                                }
                                else
                                {
                                    // An empty value clears the attribute by writing null.
                                    attrs.SetValue(row, "Value", null);
                                    Trace.WriteLine(string.Format("<System> Attributes: {0} Value not set", matchedAttrName), "7.LOGSEV");
                                }
                                break;
                            }
                        case LL_ATTR_DATATYPE_DATE:
                            {
                                int intYear = 0;
                                int intMonth = 0;
                                int intDay = 0;
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // System dates must be "year month day" separated by spaces,
                                    // e.g. "2021 3 15". Any other number of parts throws, and
                                    // invalid numbers make the DateTime constructor throw.
                                    string[] dates = value.Split(' ');
                                    if (dates == null || (dates != null && dates.Length != 3))
                                    {
                                        throw new Exception(String.Format("Unexpected Date attribute: {0}", value));
                                    }

                                    bCascading = int.TryParse(dates[0], out intYear);
                                    bCascading = int.TryParse(dates[1], out intMonth);
                                    bCascading = int.TryParse(dates[2], out intDay);
                                    attrs.SetValue(row, "Value", new LLDate(new DateTime(intYear, intMonth, intDay, 0, 0, 0), true));
                                    Trace.WriteLine(string.Format("<System> Attributes: {0} set to Year: {1}, Month: {2}, Day: {3}", matchedAttrName, intYear, intMonth, intDay), "7.LOGSEV");
                                }
                                else
                                {
                                    attrs.SetValue(row, "Value", null);
                                    Trace.WriteLine(string.Format("<System> Attributes: {0} Value not set", matchedAttrName), "7.LOGSEV");
                                }
                                break;
                            }
                        // Text values are written as given, so an empty value writes an empty
                        // string rather than the null that the integer and date types write.
                        case LL_ATTR_DATATYPE_TEXT:
                        case LL_ATTR_DATATYPE_LONGTEXT:
                            {
                                attrs.SetValue(row, "Value", new LLString(value));
                                Trace.WriteLine(string.Format("<System> Attributes: {0} set to {1}", matchedAttrName, value), "7.LOGSEV");
                                break;
                            }
                    }
                }

                //Save the attributes values
                try
                {
                    // All rows, changed or not, are sent back together.
                    m_docs.SetObjectAttributes(volumeId, nodeId, attrs);
                }
                catch (Exception dcpEx)
                {
                    throw dcpEx;
                }

            }

            if (oIndexingMap.Count > 0)
            {
                LLAssoc cstr = new LLAssoc();
                cstr["ID"] = new LLInteger(nodeId);
                
                // Each key is the (category ID, version) pair taken from the field IDs, so the
                // same category named at two versions is fetched and saved twice.
                foreach (var category in oIndexingMap.Keys)
                {
                    LLAssoc catinfo = new LLAssoc();
                    catinfo["ID"] = new LLInteger(category.Key);
                    catinfo["Version"] = new LLInteger(category.Value);

                    // Fetched at the version from the key; the values are written into this
                    // definition, which SetObjectAttributesEx then applies to the node.
                    LLAssoc catVersion = m_docs.FetchCategoryVersion(catinfo);

                    foreach (KeyValuePair<string, ValueTypeList> value in oIndexingMap[category])
                    {
                        //added an optimization to allow indexing values as ":"+attribute name
                        //in this case, cat id is set to -1 and version is 0. This approach ensures that indexing rule of
                        //checking number of categories and version can be resused even if there are more than one category.
                        LLList attrPath = null;
                        String attrName = value.Key;                        
                        // Attribute names may address a set row: Addr:2:City gives path [Addr, 2]
                        // and name City, Addr:City gives [Addr, 0] and City, and a name without a
                        // colon has no path. A non-numeric middle part makes Int32.Parse throw.
                        int len = attrName.IndexOf(':');
                            
                        if (len != -1)
                        {
                            string substr = attrName.Substring(0, len); //selectedAttributeName
                            attrName = attrName.Substring(len + 1);

                            int secondColon = attrName.IndexOf(':');
                            if (secondColon != -1)
                            {
                                int index = Int32.Parse(attrName.Substring(0, secondColon));
                                attrName = attrName.Substring(secondColon + 1);

                                LLList attrInfo = new LLList();

                                attrInfo.Add(new LLString(substr));
                                attrInfo.Add(new LLInteger(index));
                                attrPath = attrInfo;
                            }
                            else
                            {
                                LLList attrInfo = new LLList();
                                attrInfo.Add(new LLString(substr));
                                attrInfo.Add(new LLInteger(0));
                                attrPath = attrInfo;
                            }
                        }

                        PopulateCatObject(ref bCascading, ref catVersion, value, attrName, attrPath);
                    }

                    // Each category is fetched at the version given by the indexing values and is
                    // saved on its own, after all of its values are populated.
                    m_docs.SetObjectAttributesEx(cstr, catVersion);
                }
            }
        }


        // Use this method to populate attribute values for category object
        // Generic Method to Populare Scan Indexing Value into Categories
        // for example: PopulateCatObject(ref bCascading, ref cCategory, value, attrName, null);
        private void PopulateCatObject(ref bool bRet, ref LLAssoc cCategory, KeyValuePair<string, ValueTypeList> j, string AttrName, LLList cAttrPath)
        {

            // attrValues grows across the loop, and after each value the whole list so far is
            // written again, so two string values A and B write [A] and then [A, B]. A user that
            // cannot be resolved is neither added nor written.
            LLList attrValues = new LLList();

            for (int iIndex = 0; iIndex < j.Value.Count; iIndex++)
            {
                switch (j.Value[iIndex].Value)
                {
                    case EIndexingValueType.EIVTUser:
                        {
                            if (!string.IsNullOrEmpty(j.Value[iIndex].Key))    //perform key lookup only if order list element
                            {        //key is non-empty
                                Int64 lId = -1;     //initialize identitifer
                                
                                string wUserName = j.Value[iIndex].Key;
                                //added check to validate if provided value is actually ID save time performing key lookup again
                                int idPos = wUserName.IndexOf("ID=");
                                // The ID= marker must sit after position 1, e.g. Smith ID=1001
                                // gives 1001. Text after the marker that does not parse gives 0,
                                // which is still written, and a value starting with ID= is looked
                                // up as a login name instead.
                                if (idPos > 1)
                                {
                                    string wId = wUserName.Substring(idPos + "ID=".Length);
                                    bRet = Int64.TryParse(wId,out lId);
                                }
                                else
                                {
                                    // A name lookup costs a server call per value; a reply without
                                    // an ID gives -1, and the value is skipped.
                                    LLRecord user = m_usrs.GetUserInfo(wUserName);
                                    LLValue t;
                                    lId = (user.TryGetValue("ID", out t) && t != null) ? ((LLInteger)t).SafeLongValue : -1;
                                }
                                if (lId > -1)
                                {
                                    attrValues.Add(new LLInteger(lId));
                                    LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                                }
                            }
                            else
                            {
                                // An empty value is written as a null entry, here and in every
                                // type below.
                                attrValues.Add(null);
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }

                            break;
                        }
                    case EIndexingValueType.EIVTString:
                    case EIndexingValueType.EIVTStringTableKeyLookup:
                        {
                            if (!string.IsNullOrEmpty(j.Value[iIndex].Key))
                            {
                                attrValues.Add(new LLString(j.Value[iIndex].Key));
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            else
                            {
                                attrValues.Add(null);
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }

                            break;
                        }

                    case EIndexingValueType.EIVTDecimal:
                        {
                            if (!string.IsNullOrEmpty(j.Value[iIndex].Key))
                            {
                                String tempReal = j.Value[iIndex].Key;
                                Double real;
                                // The parse uses the current culture, and only a decimal point and
                                // a leading sign are allowed, so a thousands separator fails and 0
                                // is written.
                                bRet = double.TryParse(tempReal, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out real);

                                attrValues.Add(new LLDouble(real));
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            else
                            {
                                attrValues.Add(null);
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            break;
                        }

                    case EIndexingValueType.EIVTInt:
                        {
                            if (!string.IsNullOrEmpty(j.Value[iIndex].Key))
                            {
                                long intval;
                                // A value that is not an integer writes 0 and sets bRet false.
                                bRet = long.TryParse(j.Value[iIndex].Key, out intval);
                                attrValues.Add(new LLInteger(intval));
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            else
                            {
                                attrValues.Add(null);
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            break;
                        }

                    case EIndexingValueType.EIVTBool:
                        {
                            //added to fix SCAN-51611 where Boolean value were set as false when configured in one of the combo of  plugin + category attribute type
                            if (!string.IsNullOrEmpty(j.Value[iIndex].Key))
                            {
                                // Only "True", in any case, gives true; any other non-empty text
                                // gives false.
                                attrValues.Add(new LLBoolean(String.Compare(j.Value[iIndex].Key, "True", true) == 0));                           
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            else
                            {
                                attrValues.Add(null);
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            break;

                        }

                    case EIndexingValueType.EIVTDateTime:
                        {
                            if (!string.IsNullOrEmpty(j.Value[iIndex].Key))
                            {
                                int year = 2000;
                                int month = 1;
                                int day = 1;
                                int hour = 1;
                                int minute = 1;
                                int second = 1;


                                // DateTime values need at least six space-separated parts in the
                                // order year month day hour minute second; parts that fail to
                                // parse become 0.
                                string[] dates = j.Value[iIndex].Key.Split(' ');
                                if (dates == null || (dates != null && dates.Length < 6))
                                {
                                    throw new Exception(String.Format("Unexpected DateTime attribute: {0}", j.Value[iIndex].Key));
                                }
                                // Example: 2021 3 15 14 30 0 gives 15 March 2021 14:30:00 local,
                                // with the LLDate flag false; parts after the sixth are ignored.
                                int.TryParse(dates[0], out year);
                                int.TryParse(dates[1], out month);
                                int.TryParse(dates[2], out day);
                                int.TryParse(dates[3], out hour);
                                int.TryParse(dates[4], out minute);
                                int.TryParse(dates[5], out second);

                                DateTime temp = DateTime.SpecifyKind(new DateTime(year, month, day, hour, minute, second), DateTimeKind.Local);
                                attrValues.Add(new LLDate(temp, false));
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            else
                            {
                                attrValues.Add(null);
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            break;
                        }

                    case EIndexingValueType.EIVTDate:
                        {
                            if (!string.IsNullOrEmpty(j.Value[iIndex].Key))
                            {
                                int year = 2000;
                                int month = 1;
                                int day = 1;

                                // Date values need exactly three parts, e.g. 2021 3 15 gives 15
                                // March 2021 at midnight with the LLDate flag true. A part that
                                // fails to parse becomes 0, and a 0 month or day makes the
                                // DateTime constructor throw.
                                string[] dates = j.Value[iIndex].Key.Split(' ');
                                if (dates == null || (dates != null && dates.Length != 3))
                                {
                                    throw new Exception(String.Format("Unexpected Date attribute: {0}", j.Value[iIndex].Key));
                                }

                                bRet = int.TryParse(dates[0], out year);
                                bRet = int.TryParse(dates[1], out month);
                                bRet = int.TryParse(dates[2], out day);

                                attrValues.Add(new LLDate(new DateTime(year, month, day, 0, 0, 0), true));
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            else
                            {
                                attrValues.Add(null);
                                LapiAttributes.AttrSetValues(cCategory, AttrName, 0, cAttrPath, attrValues);
                            }
                            break;
                        }
                    // Other value types write nothing; FetchAttributesFromDocument has already
                    // dropped them through IsSupportedIndexingType.
                    default:
                        break;
                }
            }
        }

        //---------------------------------------
        // CreateRelease
        //---------------------------------------
        public void CreateRelease(long volumeId, long nodeId, String name)
        {
            // The existing entries are listed with list type 0, matching LL_LISTRELEASES, to
            // number the new one: with 2 rows, name Contract becomes Contract 3.0. A null reply
            // counts as 0.
            LLRecArray retVal = m_docs.ListReleasesRevisions(volumeId, nodeId, 0);

            long cnt = 0;
            if (retVal != null)
                cnt = retVal.Rows.Count;

            if (cnt < 0)
                cnt = 0;

            string numeratedName = String.Format("{0} {1}.0", name, (cnt + 1));

            LLAssoc info = m_docs.CreateReleaseRevision(volumeId, nodeId, 0, numeratedName, 0, 1);
            // After the release is created, every object listed under the node is deleted, each by
            // the VOLUMEID and ID of its record, or -1 when a field is missing.
            LLRecArray finalized = m_docs.ListObjects(volumeId, nodeId, String.Empty, String.Empty, 2);
            foreach (LLRecord rec in finalized)
            {
                LLValue t;
                long lVol = (rec.TryGetValue("VOLUMEID", out t) && t != null) ? ((LLInteger)t).SafeLongValue : -1;
                long lNode = (rec.TryGetValue("ID", out t) && t != null) ? ((LLInteger)t).SafeLongValue : -1;
                m_docs.DeleteObject(lVol, lNode);
            }
        }

        //---------------------------------------
        // FindUsers
        //---------------------------------------
        public ILapiUserInfo[] FindUsers(ESearchColumn column, string pattern)
        {
            LLAssoc options = new LLAssoc();
            // Users are searched with a starts-with match on the chosen column, e.g. the FirstName
            // column with pattern Jo finds John and Joan.
            options.Add("TargetType", new LLInteger(LL_SYSTEM));
            options.Add("SearchType", new LLInteger(LL_NAME));
            options.Add("Action", new LLInteger(LL_NEXT));
            options.Add("SearchOpr", new LLInteger(LL_STARTSWITH));
            options.Add("SearchValue", new LLString(pattern));

            // Map ESearchColumn to indexes for LL session
            int colIndex = 0;
            switch (column)
            {
                case ESearchColumn.Name:
                    colIndex = LL_NAME;
                    break;
                case ESearchColumn.FirstName:
                    colIndex = LL_FIRSTNAME;
                    break;
                case ESearchColumn.LastName:
                    colIndex = LL_LASTNAME;
                    break;
                case ESearchColumn.Mail:
                    colIndex = LL_MAILADDRESS;
                    break;
                default:
                    throw new Exception(String.Format("Unknown search column given. column={0}", column));
            }
            options.Add("SearchColumn", new LLInteger(colIndex));

            List<ILapiUserInfo> users = new List<ILapiUserInfo>();

            try
            {
                // Errors from the extended search are only logged; the code below then falls back
                // to the plain search.
                LLRecArray recs = m_usrs.ListUserGroupEx(int.MaxValue, "", 0, options);
                foreach (LLRecord rec in recs)
                    users.Add(new LLUserInfoImpl(rec, m_usrs));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "7.LOGSEV");
                Trace.WriteLine(ex.StackTrace, "7.LOGSEV");
            }
            // TEMP HACK...ALTERNATIVE FIX
            if (users.Count <= 0)
            {
                Trace.WriteLine("ListUserGroupEx count: 0", "7.LOGSEV");
                // The fallback runs whenever the extended search returned nobody, not only after
                // an error, and its own errors propagate.
                ILapiUserInfo[] retVal = ListUserGroup(column, pattern);
                Trace.WriteLine("ListUserGroup count: " + Convert.ToString(retVal.Length), "7.LOGSEV");
                return retVal;
            }
            return users.ToArray();
        }


        //---------------------------------------
        // ListUserGroup (TEMPORARY HACK!!!)
        //---------------------------------------
        private ILapiUserInfo[] ListUserGroup(ESearchColumn column, string pattern)
        {
            // Builds the same options as FindUsers, but calls ListUserGroup and lets any error
            // reach the caller.
            LLAssoc options = new LLAssoc();

            options.Add("TargetType", new LLInteger(LL_SYSTEM));
            options.Add("SearchType", new LLInteger(LL_NAME));
            options.Add("Action", new LLInteger(LL_NEXT));
            options.Add("SearchOpr", new LLInteger(LL_STARTSWITH));
            options.Add("SearchValue", new LLString(pattern));

            // Map ESearchColumn to indexes for LL session
            int colIndex = 0;
            switch (column)
            {
                case ESearchColumn.Name:
                    colIndex = LL_NAME;
                    break;
                case ESearchColumn.FirstName:
                    colIndex = LL_FIRSTNAME;
                    break;
                case ESearchColumn.LastName:
                    colIndex = LL_LASTNAME;
                    break;
                case ESearchColumn.Mail:
                    colIndex = LL_MAILADDRESS;
                    break;
                default:
                    throw new Exception(String.Format("Unknown search column given. column={0}", column));
            }
            options.Add("SearchColumn", new LLInteger(colIndex));

            LLRecArray recs = m_usrs.ListUserGroup(int.MaxValue, 0, "", 0, options);
            List<ILapiUserInfo> users = new List<ILapiUserInfo>();
            foreach (LLRecord rec in recs)
                users.Add(new LLUserInfoImpl(rec, m_usrs));

            return users.ToArray();
        }

        //---------------------------------------
        // FindGroups
        //---------------------------------------
        public ILapiGroupInfo[] FindGroups(ESearchColumn column, string pattern)
        {
            LLAssoc options = new LLAssoc();
            options.Add("TargetType", new LLInteger(LL_SYSTEM));
            // This sets SearchType from LL_STARTSWITH, whose value is 1, and not from LL_NAME as
            // in the user search.
            options.Add("SearchType", new LLInteger(LL_STARTSWITH));
            options.Add("Action", new LLInteger(LL_NEXT));
            options.Add("SearchOpr", new LLInteger(LL_STARTSWITH));
            options.Add("SearchValue", new LLString(pattern));
            // Groups are always searched on the name column, with no fallback, and errors
            // propagate.
            options.Add("SearchColumn", new LLInteger(LL_NAME));

            LLRecArray recs = m_usrs.ListUserGroupEx(int.MaxValue, "", 0, options);
            List<ILapiGroupInfo> groups = new List<ILapiGroupInfo>();
            foreach (LLRecord rec in recs)
                groups.Add(new LLGroupInfoImpl(rec));

            return groups.ToArray();
        }

        //---------------------------------------
        // GetUserIDByLoginName
        //---------------------------------------
        public long GetUserIDByLoginName(String loginName)
        {
            LLRecord user = m_usrs.GetUserInfo(loginName);
            LLValue t;
                
            // -1 means the reply had no ID.
            return (user.TryGetValue("ID", out t) && t != null) ? ((LLInteger)t).SafeLongValue : -1;
        }


        //---------------------------------------
        // DeleteVersion
        //---------------------------------------
        public void DeleteVersion(long volumeId, long nodeId, int versionId)
        {
            m_docs.DeleteVersion(volumeId, nodeId, versionId);
        }

        //---------------------------------------
        // ListObjectsWithQuery
        //---------------------------------------
        public ILapiObjectInfo[] ListObjectsWithQuery(long volumeId, long nodeId, String query)
        {
            LLRecArray retVal = null;
            try
            {
                // The DTree view is requested; a LAPI error reaches the caller as the same
                // exception type.
                retVal = m_docs.ListObjects(volumeId, nodeId, "DTree", query, 2);//arrayFields
            }

            // Returns LAPI functione errors
            catch (LapiFunctionException ex) { throw ex; }


            List<ILapiObjectInfo> list = new List<ILapiObjectInfo>();
            foreach (LLRecord rec in retVal)
            {
                list.Add(new LLObjectInfoImpl(rec, this));
            }
            return list.ToArray();
        }

        //---------------------------------------
        // GetBarcodelinkedData
        //---------------------------------------
        public void GetBarcodelinkedData(int _barcodevalue, out long _nodeid, out long _volid, out string _docname, out string _path)
        {
            // A new barcode interface is created on the shared session for each call, and the four
            // outputs get defaults before the lookup, so they are assigned even when it throws.
            LapiBarcode barcode = new LapiBarcode(m_session);
            _nodeid = 0;
            _volid = 0;
            _docname = string.Empty;
            _path = string.Empty;
            LLAssoc barcodeInfo = barcode.GetBarcodeLinkedData(_barcodevalue);
            _nodeid = ((LLInteger)barcodeInfo["NODEID"]).SafeLongValue;
            _volid = ((LLInteger)barcodeInfo["VOLID"]).SafeLongValue;
            _docname = (LLString)barcodeInfo["DOCNAME"];
            _path = (LLString)barcodeInfo["PATH"];
        }

        /// <summary>
        /// Servers whose major version is 16 or higher report the module present at once; older
        /// servers are probed by reading node 2000 through the eScan interface, and any failure
        /// counts as not installed.
        /// </summary>
        public bool IsEScanWebModuleInstalled()
        {
            bool IsEScanWebModuleInstalled = false;

            try
            {
                //Since content server CS16.1 , eScanWeb module combined with Content Server Web Client,
                //therefore, CS16.1 will support folder selection by default
                if(!String.IsNullOrEmpty(m_serverVersion))
                {
                    // Version.Parse throws on a version string it cannot parse; the catch below
                    // then reports the module as missing.
                    int serverVersion = Version.Parse(m_serverVersion).Major;
                    // For example 16.2 gives 16 and true, while 10.5 falls through to the probe.
                    // Version.Parse needs at least two parts, so a bare 16 throws and is reported
                    // as not installed.
                    if(serverVersion >= 16)
                        return true;
                }

                LapiEScan testEScanWebModuleObj = new LapiEScan(m_session);
                long testNodeId = 2000; //Doc root (Enterprise Workspace) should be always exists and should be a Folder
                LLAssoc nodeAdditionalInfo = testEScanWebModuleObj.GetNodeAdditionalInfo(testNodeId);
                // Node 2000 must answer with isContainer equal to 1; any other value also counts
                // as not installed.
                int isContainer = (LLInteger)nodeAdditionalInfo["isContainer"];
                if (isContainer == 1) IsEScanWebModuleInstalled = true; // Folder exists
            }
            catch (LapiException lex)
            {
                Trace.WriteLine("LapiEScan interface not found", "4.LOGSEV");
                Trace.WriteLine(lex.Message, "4.LOGSEV");
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("LapiEScan interface not found", "4.LOGSEV");
                Trace.WriteLine(ex.Message, "4.LOGSEV");
            }
            return IsEScanWebModuleInstalled;
        }

        /// <summary>
        /// Returns Unknown when the eScan interface is absent, when documents are not an allowed
        /// subtype, or when the lookup fails. Associated volume is checked before container.
        /// </summary>
        public EObjectType GetArbitraryNodeType(long _nodeid)
        {
            EObjectType type = EObjectType.Unknown;

            if (m_escan == null)
                return type;

            try
            {
                LLAssoc nodeInfo = m_escan.GetNodeAdditionalInfo(_nodeid);

                // Example: isDocSubtypeAllowed 1, isDocChildNodeAllowed 0 and isContainer 1 give
                // ArbitraryContainerOnly. Only LapiException is caught, so other failures reach
                // the caller.
                bool isAssociatedVol = ((LLInteger)nodeInfo["isAssociatedVolume"] == 1) ? true : false;
                bool isContainer = ((LLInteger)nodeInfo["isContainer"] == 1) ? true : false;
                bool docSubTypeAllowed = ((LLInteger)nodeInfo["isDocSubtypeAllowed"] == 1) ? true : false;
                bool docChildNodeAllowed = ((LLInteger)nodeInfo["isDocChildNodeAllowed"] == 1) ? true : false;

                if (docSubTypeAllowed)  // both are impossible, but according to LL documentation need to check it
                {
                    if (docChildNodeAllowed && isAssociatedVol)
                        type = EObjectType.ArbitraryAssociatedVolume;
                    else if (docChildNodeAllowed && isContainer)
                        type = EObjectType.ArbitraryContainer;

                    else if (isAssociatedVol)
                        type = EObjectType.ArbitraryAssociatedVolumeOnly;
                    else if (isContainer)
                        type = EObjectType.ArbitraryContainerOnly;
                }

            }
            catch (LapiException lex)
            {
                Trace.WriteLine("Error while GetNodeAdditionalInfo", "2.LOGSEV");
                Trace.WriteLine(lex.Message, "2.LOGSEV");
            }

            return type;
        }

        public bool IsUnSupportedContainer(long _lSubtype)
        {
            if (m_escan == null)
                return true;    // on old CS versions not supported

            // Delegated to the eScan interface when it is present; without it, every subtype
            // counts as unsupported.
            return m_escan.IsUnSupportedContainer(_lSubtype);
        }

        private int GetSetId(LLAssoc cCategory, string setName)
        {
            // Returns the ID of the set attribute, type -18, whose name matches setName ignoring
            // case; -1 when no set matches or its info has no ID. AttrAllowableValues uses it to
            // scope a lookup to that set.
            int catId = -1;

            LLValue t;

            LLList names = LapiAttributes.AttrListNames(cCategory, null);
            for (int j = 0; j < names.Count; j++)
            {
                string name = (string)(LLString)names[j];
                LLAssoc info = LapiAttributes.AttrGetInfo(cCategory, name, null);
                int type = (info.TryGetValue("TYPE", out t) && t != null) ? (LLInteger)t : -1;
                if (type == -18)
                {
                    if (name.Equals(setName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        catId = (info.TryGetValue("ID", out t) && t != null) ? (LLInteger)t : -1;
                        break;
                    }
                }

            }
            return catId;
        }

        /// <summary>
        /// Splits "node.version", e.g. "5123.2" into node 5123 and version 2. Bad input leaves both
        /// refs as they were, which by default is 0.
        /// </summary>
        private void ParseWorkFlowMapInfo(string wfMapInfo, ref long nodeID, ref long version)
        {
            try
            {
                int index = wfMapInfo.IndexOf(".");
                if (index > 0)
                {
                    nodeID = Int64.Parse(wfMapInfo.Substring(0, index));
                    // If the node part parses but the version part does not, nodeID is already
                    // changed, while version keeps its old value.
                    version = Int64.Parse(wfMapInfo.Substring(index + 1));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The workflow category (ID 1) is cached per map node, using the text before the dot of
        /// "node.version"; other categories use the allowed-values cache, keyed by the existing key
        /// values as well.
        /// </summary>
        public string[] AttrAllowableValues(long categoryID, string attrName,string[] attrExistingNames, string[] attrExistingValues, string[] attrKeySetNames, int index, string fieldName, string wfMapInfo)
        {
            int indexFieldId = 0;

            int setId = -1;
            // A field name of the form "set:index:attr" makes the lookup run inside that set. The
            // index is parsed, but it is not passed to the server.
            int pos1 = fieldName.IndexOf(':');
            if (pos1 != -1)
            {
                string filedInfo = fieldName.Substring(pos1 + 1);
                int pos2 = filedInfo.IndexOf(':');
                if (pos2 != -1)
                {
                    // Example: Addr:1:City gives set name Addr and index 1; a non-numeric index
                    // makes Int32.Parse throw to the caller.
                    indexFieldId = Int32.Parse(filedInfo.Substring(0, pos2));
                }
            }

            LLAssoc cCategory = null;

            if (categoryID == 1) // workflow specific entry
            {
                LLAssoc cat = new LLAssoc();
                cat["ID"] = new LLInteger(categoryID);
                cat["Type"] = new LLInteger(2);

                // is wfmap changed?
                if ((m_workFlowId == wfMapInfo.Split(new char[] { '.' }).FirstOrDefault()) && m_wfCatId != null) // no - reuse wfmap id
                    cCategory = m_wfCatId;
                else
                {   // yes - re-fetch category id from server
                    long nodeId = 0;
                    long version = 0;
                    ParseWorkFlowMapInfo(wfMapInfo, ref nodeId, ref version);
                    // This passes -2000 as the volume, while GetAttrExtKeyFields passes 0 for the
                    // same map.
                    cCategory = GetWorkflowCategory(-2000, nodeId, (int)version);
                    m_wfCatId = cCategory;
                    m_workFlowId = wfMapInfo.Split(new char[] { '.' }).FirstOrDefault();
                }

                // A catID entry with ID 1 and Type 2 is attached to the category before the
                // lookup.
                cCategory["catID"] = cat;
            }
            else
            {
                if (m_AllowedValuesCache != null)
                {
                    // Non-workflow categories are cached by ID, at the version that
                    // FetchCategoryVersion returns when no version is given.
                    cCategory = m_AllowedValuesCache.GetCategory(categoryID);
                }

                if (cCategory == null)
                {
                    LLAssoc cat = new LLAssoc();
                    cat["ID"] = new LLInteger(categoryID);
                    cCategory = m_docs.FetchCategoryVersion(cat);

                    if (m_AllowedValuesCache != null)
                    {
                        m_AllowedValuesCache.AddCategory(categoryID, cCategory);
                    }
                }
            }

            // Set value ?
            if (pos1 != -1)
            {
                string setName = fieldName.Substring(0, pos1);
                // When the set name is not found, setId stays -1 and the plain lookup without a
                // set is used below.
                setId = GetSetId(cCategory, setName);
            }

            if (m_AllowedValuesCache != null && categoryID != 1)
            {
                // Cached results are keyed by category, attribute, set ID and the existing key
                // names and values; the workflow category is never cached.
                List<string> cachedValues = m_AllowedValuesCache.GetAllowedValues(categoryID, attrName, setId, 1, attrExistingNames, attrExistingValues);
                if (cachedValues != null)
                {
                    return cachedValues.ToArray();
                }
            }

            LLList names = new LLList(attrExistingNames, true);
            LLList values1 = new LLList(attrExistingValues, true);

            Trace.Write(string.Format("TKL server call - start"), "7.LOGSEV");
            Trace.Write(string.Format("TKL Category: {0} | Name: {1} | Existing Names: {2} | Existing values: {3}", categoryID, attrName, String.Join(",", attrExistingNames), String.Join(",", attrExistingValues)), "7.LOGSEV");
            LLList values = new LLList();
            if (setId == -1)
                values = m_table.AttrAllowableValues(cCategory, attrName, names, values1, 1);
            else
                values = m_table.AttrAllowableValues(cCategory, attrName, names, values1, 1, setId, 1);

            List<string> result = new List<string>();
            foreach (LLValue value in values)
                result.Add(value.ToObject().ToString());

            if (m_AllowedValuesCache != null && categoryID != 1)
            {
                m_AllowedValuesCache.AddAllowedValues(categoryID, attrName, setId, 1, attrExistingNames, attrExistingValues, result);
            }
            Trace.Write(string.Format("TKL server call - end"), "7.LOGSEV");
            return result.ToArray();
        }

        public string[] GetAttrExtKeyFields(long categoryID, string attrName, string attrSetName, string wfMapInfo)
        {
            // Returns the key-field names an attribute's lookup depends on, or an empty array when
            // there are none. The workflow category is resolved as in AttrAllowableValues but
            // fetched with volume 0; other categories come from the cache, filled from a fresh
            // FetchCategoryVersion on a miss.
            LLAssoc cCategory = null;
            List<AttrExtKeyFields> attrExtKeyFieldsList = null;
            List<String> lst = new List<string>();

            if (categoryID == 1)// workflow specific entry
            {
                LLAssoc cat = new LLAssoc();
                cat["ID"] = new LLInteger(categoryID);
                cat["Type"] = new LLInteger(2);

                // is wfmap changed?
                if ((m_workFlowId == wfMapInfo.Split(new char[] { '.' }).FirstOrDefault()) && m_wfCatId != null) // no - reuse wfmap id
                    cCategory = m_wfCatId;
                else
                {   // yes - re-fetch category id from server
                    long nodeId = 0;
                    long version = 0;
                    ParseWorkFlowMapInfo(wfMapInfo, ref nodeId, ref version);
                    cCategory = GetWorkflowCategory(0, nodeId, (int)version);
                    m_wfCatId = cCategory;
                    m_workFlowId = wfMapInfo.Split(new char[] { '.' }).FirstOrDefault();
                }

                cCategory["catID"] = cat;

                attrExtKeyFieldsList = GetAttrExtKeyFieldsFromCategory(cCategory);
            }
            else
            {
                if (m_AllowedValuesCache != null)
                {
                    attrExtKeyFieldsList = m_AllowedValuesCache.GetAttrKeyFields(categoryID);
                }

                if (attrExtKeyFieldsList == null)
                {
                    LLAssoc cat = new LLAssoc();
                    cat["ID"] = new LLInteger(categoryID);
                    cCategory = m_docs.FetchCategoryVersion(cat);


                    if (m_AllowedValuesCache != null)
                    {
                        m_AllowedValuesCache.AddCategory(categoryID, cCategory);
                    }
                    // With a cache, the key fields come from the cache entry just added; without
                    // one, they are parsed directly by GetAttrExtKeyFieldsFromCategory.
                    attrExtKeyFieldsList = m_AllowedValuesCache != null ? m_AllowedValuesCache.GetAttrKeyFields(categoryID) : GetAttrExtKeyFieldsFromCategory(cCategory);
                }
            }

            // The match is exact and case-sensitive and takes the first entry, so for a set
            // member, which is listed once per row, the row 0 entry is used.
            AttrExtKeyFields aek = attrExtKeyFieldsList.Find(p => p.Name == attrName);
            if (aek != null)
            {
                foreach (string fld in (aek.KeyFields))
                {
                    lst.Add(fld);
                }
            }

            string[] keyFields = lst.ToArray();
            return keyFields;
        }

        private void AddAttrExtKeyFieldsFromAttrInfo(LLAssoc aAttrInfo, string name, string setname, int setRow, List<AttrExtKeyFields> AttrExtKeyFieldsList)
        {
            LLValue t;

            AttrExtKeyFields ak = new AttrExtKeyFields() { Name = name, SetName = setname, SetRowIndex = setRow };

            // Attributes without a customSQL entry get no key-field record at all.
            bool customSql = (aAttrInfo.TryGetValue("customSQL", out t) && t != null) ? (LLBoolean)t : false;

            if (t != null)
            {
                if (customSql == true) //Might have key fields in the SQL statement, need to parse it
                {
                    LLList lvalue = (aAttrInfo.TryGetValue("ValidValues", out t) && t != null) ? (LLList)t : null;                
                    if (lvalue != null)
                    {
                        // With custom SQL, the key fields are the names in angle brackets, e.g.
                        // "<Region>" gives Region; each name is kept only once.
                        String pattern = @"\<(.*?)\>";
                        // Only the first ValidValues entry is parsed. For example, a statement
                        // using <Region> twice and <Country> once gives Region, Country.
                        MatchCollection mtch = Regex.Matches(Regex.Unescape(lvalue[0].ToString()), pattern);
                        foreach (Match m in mtch)
                        {
                            if (!ak.KeyFields.Contains(m.Groups[1].Value))
                                ak.KeyFields.Add(m.Groups[1].Value);
                        }
                    }
                }
                else // Need to get Attribute Info Content directly 
                {
                    LLList arrForKeyAttr = (aAttrInfo.TryGetValue("ValidKeyAttr", out t) && t != null) ? (LLList)t : null;
                    if (arrForKeyAttr != null)
                    {
                        foreach (LLValue value in arrForKeyAttr)
                        {
                            // Otherwise each listed key attribute is unescaped, and quotes at
                            // either end are removed.
                            ak.KeyFields.Add(Regex.Unescape(value.ToString()).TrimStart(new char[] {'\''}).TrimEnd(new char[] {'\''}));
                        }
                    }
                }
                // A record is added whenever customSQL is present, even if no key fields were
                // found.
                AttrExtKeyFieldsList.Add(ak);
            }
        }

        public List<AttrExtKeyFields> GetAttrExtKeyFieldsFromCategory(LLAssoc cCategory)
        {
            // Builds one key-field record per plain attribute at row 0, and one per set member for
            // each set row, with that row index; attributes without customSQL get none.
            LLList names = LapiAttributes.AttrListNames(cCategory, null);

            LLValue t;
            List<AttrExtKeyFields> AttrExtKeyFieldsList = new List<AttrExtKeyFields>();

            for (int i = 0; i < names.Count; i++)
            {
                string name = (string)(LLString)names[i];

                LLAssoc info = LapiAttributes.AttrGetInfo(cCategory, name, null);
                int type = (info.TryGetValue("TYPE", out t) && t != null) ? (LLInteger)t : -1;

                if (type == -18)
                {
                    LLList values = LapiAttributes.AttrGetValues(cCategory, name, 0, null);

                    LLList pathInfo = new LLList();
                    pathInfo.Add(new LLString(name));
                    LLList subnames = LapiAttributes.AttrListNames(cCategory, pathInfo);

                    for (int k = 0; k < values.Count; k++)
                    {
                        for (int l = 0; l < subnames.Count; l++)
                        {
                            string subname = (string)(LLString)subnames[l];

                            // Every row reads the same info through the [name] path, so the
                            // records for different rows of one set member carry the same key
                            // fields.
                            LLAssoc subinfo = LapiAttributes.AttrGetInfo(cCategory, subname, pathInfo);

                            AddAttrExtKeyFieldsFromAttrInfo(subinfo, subname, name, k, AttrExtKeyFieldsList);
                        }
                    }
                }
                else
                {
                    AddAttrExtKeyFieldsFromAttrInfo(info, name, string.Empty, 0, AttrExtKeyFieldsList);
                }
            }
            return AttrExtKeyFieldsList;
        }

        //-------------------------------
        // RM Classifications
        //-------------------------------

        public IList<RMClassInfo> GetRMClassificationRootItems()
        {
            // The classification root's NodeID is read first and then its children are listed,
            // costing two server calls.
            LLAssoc nodeId = m_recman.GetClassificationRoot();
            long id = ((LLInteger)nodeId["NodeID"]).SafeLongValue;
            LLRecArray children = m_recman.GetClassificationChildren(id);

            return ConvertToRMClassInfos(children);
        }

        public IList<RMClassInfo> GetRMClassificationPickList(int type)
        {
            LLRecArray children = m_recman.GetClassificationPickList(type);
            return ConvertToRMClassInfos(children);
        }

        public IList<RMClassInfo> GetRMClassificationFavorites()
        {
            LLRecArray children = m_recman.GetClassificationFavorites();
            return ConvertToRMClassInfos(children);
        }

        private IList<RMClassInfo> ConvertToRMClassInfos(AlraVia.Imaging.LLAPI.LLRecArray children)
        {
            List<RMClassInfo> rootItem = new List<RMClassInfo>();

            foreach (LLRecord child in children)
            {
                RMClassInfo classCode = new RMClassInfo();
                // Each record must carry NodeID, Name and Selectable; other columns are ignored.
                classCode.NodeID = ((LLInteger)child["NodeID"]).SafeLongValue;
                classCode.Name = (LLString)child["Name"];
                classCode.Selectable = (LLBoolean)child["Selectable"];

                rootItem.Add(classCode);
            }
            return rootItem;
        }

        public IList<RMAttributes> GetRMAttributes()
        {
            List<RMAttributes> attributes = new List<RMAttributes>();

            LLAssoc options = new LLAssoc();
            // Settings are requested for object type 144 with selectCodes true. Entries of
            // fieldsToShow are read by integer keys 1 to Count, and each one flagged Add becomes a
            // text attribute named by its Label.
            options.Add("objType", new LLInteger(144));
            options.Add("selectCodes", new LLBoolean(true));

            LLAssoc settings = m_recman.Settings(options);
            LLAssoc fields = (LLAssoc)settings["fieldsToShow"];
            for (int j = 1; j <= fields.Count; j++)
            {
                LLAssoc nameValuePair = (LLAssoc)fields[j];
                LLBoolean add = (LLBoolean)nameValuePair["Add"];
                if (add)
                {
                    string label = (LLString)nameValuePair["Label"];
                    attributes.Add(new RMAttributes(label, EAttributeType.StrField, string.Empty, null));
                }
            }
            return attributes;
        }


        // Note: In one version of hit , You could set values using any one of the two attribute keys
        // In this version of ScanExtensionLivelink, You will not get one value for both keys 
        private bool FetchAttributesFromDocument(
          IIndexingValues indexingValues,
          IDocument document,
          EAttributeOrigin attrOrigin,
          ref SystemAttributeMap oSystemMap,
          ref CategoryAttributeMap oIndexingMap)
        {
            if (null == indexingValues || null == document)
                return false;

            long lFields = 0;
            // Returns false when there are no values, no document or no fields, and also after
            // showing a message box when a map insert fails. Callers then skip every update.
            if (null != indexingValues.FieldIDs) lFields = (long)indexingValues.FieldIDs.GetLength(0);
            if (0 == lFields)
                return false;
            Trace.WriteLine(string.Format("Indexing Attributes count: {0}", lFields));
            // Distribute the field values among category collections
            for (long lField = 0; lField < lFields; lField++)
            {
                string sFieldID = indexingValues.FieldIDs[lField];
                for (int i = 0; i < indexingValues.GetCount(sFieldID); i++)
                {
                    // A field ID without a colon gives null and is skipped. The inner loop runs
                    // GetCount times, so each value index of a multi-valued field is read.
                    _IndexingAttribute oAttrib = _IndexingAttribute.Create(sFieldID);
                    if (null == oAttrib)
                        continue;

                    // Records-management fields are skipped here and never reach the maps.
                    if (EAttributeOrigin.RM == oAttrib.CatOrigin)
                        continue; // not handled within this context

                    string sValue;
                    EIndexingValueType eValueType;
                    // Both the value and its type come from the document for value index i.
                    indexingValues.GetValueFromDocument(sFieldID, i, document, out sValue, out eValueType);

                    // Check for supported indexing types
                    if (!IsSupportedIndexingType(eValueType))
                        continue;

                    // Put the value into the map (key: Category Id, value: pair list)
                    try
                    {
                        //all system attributes will be set in old way.

                        if (EAttributeOrigin.System == oAttrib.CatOrigin && null != oSystemMap)
                        {
                            // check if a different entry (with the same category id) exists
                            if (oSystemMap.ContainsKey(EAttributeOrigin.System))
                            {
                                // check for category
                              
                                if (oSystemMap[EAttributeOrigin.System].ContainsKey(oAttrib.CatName))
                                oSystemMap[EAttributeOrigin.System][oAttrib.CatName].Add(new KeyValuePair<string, EIndexingValueType>(sValue, eValueType));
                                else
                                {
                                    // no - save new value pair
                                    ValueTypeList value = new ValueTypeList();
                                    value.Add(new KeyValuePair<string, EIndexingValueType>(sValue, eValueType));
                                    oSystemMap[EAttributeOrigin.System].Add(oAttrib.CatName,value);
                                }
                            }
                            else
                            {
                                // yes - save new entry with values
                                ValueTypeList value = new ValueTypeList();
                                // System fields are collected under the single System key,
                                // whatever attrOrigin the caller gave, keyed by attribute name.
                                value.Add(new KeyValuePair<string, EIndexingValueType>(sValue, eValueType));
                                NameValuePair attribute = new NameValuePair();
                                attribute.Add(oAttrib.CatName, value);
                                oSystemMap.Add(EAttributeOrigin.System,attribute);
                            }
                        }

                        // Category values are collected only when the field's origin matches the
                        // caller, so Unknown collects plain categories and Workflow collects ID 1.
                        if (oAttrib.CatOrigin == attrOrigin && null != oIndexingMap)
                        {
                            // Generate key with Cat Id and version
                            KeyValuePair<long, long> key = new KeyValuePair<long, long>(oAttrib.CatID, oAttrib.CatVersion);

                            // check if a different entry (with the same category id) exists
                            if (oIndexingMap.ContainsKey(key))
                            {
                                // check for new attribute
                                if (oIndexingMap[key].ContainsKey(oAttrib.CatName))
                                oIndexingMap[key][oAttrib.CatName].Add(new KeyValuePair<string, EIndexingValueType>(sValue, eValueType));
                                else
                                {
                                    // no - save new value pair
                                    ValueTypeList value = new ValueTypeList();
                                    value.Add(new KeyValuePair<string, EIndexingValueType>(sValue, eValueType));
                                    oIndexingMap[key].Add(oAttrib.CatName,value);
                                }
                            }
                            else
                            {
                                // yes - save new entry with values
                                ValueTypeList value = new ValueTypeList();
                                // The first value for a new (category, version) key creates its
                                // name map; later values for the same name append, keeping read
                                // order.
                                value.Add(new KeyValuePair<string, EIndexingValueType>(sValue, eValueType));
                                NameValuePair attribute = new NameValuePair();
                                attribute.Add(oAttrib.CatName, value);
                                oIndexingMap.Add(key,attribute);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed insert shows a message box with the product name as title and
                        // abandons the whole collection, so nothing is written for any field.
                        MessageBox.Show(ex.Message, Application.ProductName);
                        return false;
                    }
                }
            }
            return true;
        }

        // return value: true - cascading values found, false - no cascading values
        private bool AttrSetCascadingValues(long volumeId, long nodeId, IIndexingValues indexingValues, IDocument document)
        {
            // Groups string-table-key-lookup fields by the category TableKeyLookup reads from each
            // ID, then sends each category's non-empty document values to the node as cascading
            // values against the category's current version. Returns false, after logging, when no
            // such field exists or a server call fails.
            bool bRet = true;

            // check for existing cascading attributes
            Dictionary<long, List<string>> cascAttributes = new Dictionary<long, List<string>>();
            foreach (String fieldID in indexingValues.FieldIDs)
            {
                string sTypeName = indexingValues.GetTypeName(fieldID);
                // Fields with no type name are kept too, not only table-key-lookup fields.
                if (sTypeName != null && !sTypeName.Equals("StringTableKeyLookup", StringComparison.InvariantCultureIgnoreCase) && !sTypeName.Equals("String Table Key Lookup", StringComparison.InvariantCultureIgnoreCase))
                    continue;

                long catId = TableKeyLookup.GetCategoryID(fieldID);

                if (!cascAttributes.ContainsKey(catId))
                {
                    List<string> fields = new List<string>();
                    fields.Add(fieldID);
                    cascAttributes.Add(catId, fields);
                }
                else
                {
                    cascAttributes[catId].Add(fieldID);
                }
            }

            if (cascAttributes.Keys.Count <= 0)
                return false;

            LLList typePath = new LLList();
            LLList stringValues = new LLList();

            foreach (KeyValuePair<long, List<string>> uniqueCategory in cascAttributes)
            {

                // iterate for all Cascading Attribte from the same category and build a string
                foreach (string wField in uniqueCategory.Value)
                {
                    string tempValue;
                    EIndexingValueType eTempValueType;
                    indexingValues.GetValueFromDocument(wField, document, out tempValue, out eTempValueType);
                    // Fields with empty document values are not sent.
                    if (string.IsNullOrEmpty(tempValue)) continue;
                    string name = TableKeyLookup.GetFieldName(wField);
                    typePath.Add(new LLString(name));
                    stringValues.Add(new LLString(tempValue));
                }

                try
                {
                    LLAssoc catInfo = new LLAssoc();
                    catInfo["ID"] = new LLInteger(uniqueCategory.Key);
                    LLAssoc catVersion = m_docs.FetchCategoryVersion(catInfo);

                    LLAssoc cstr = new LLAssoc();
                    cstr["ID"] = new LLInteger(nodeId);

                    // set attribute
                    m_docs.AttrSetCascadingValues(cstr, typePath, stringValues, catVersion);
                }
                catch (LapiFunctionException dcpEx)
                {
                    Trace.WriteLine(String.Format("Failed to set cascading attributes values. Error: {0}, LapiStatus: {1} ", dcpEx.Message, dcpEx.StatusLong), "2.LOGSEV");
                    return false;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Failed to set cascading attributes values. Error: " + ex.Message + "\n" + ex.StackTrace, "2.LOGSEV");
                    return false;
                }
            }
            return bRet;
        }

        // Returns Livelink CGI from URL
        // .e.g: http://<host>/otcs/cs.exe/developerBrowse.asp?nodeid=1279&nexturl=defaultBrowse.asp
        // should return: /otcs/cs.exe/developerBrowse.asp
        private string GetLivelinkCGIFromURL(string url, out bool bSSL)
        {
            bSSL = false;   // SSL protocol not in use
            // Null or empty input is returned unchanged.
            if(string.IsNullOrEmpty(url)) return url;
            url = url.Trim();
            string sPrefix = "://";
            string sDelim = "/";
            string sLivelinkCGIQry = "?";

            if (url.StartsWith("https://", true, null))
                bSSL = true;

            int indexProto = url.IndexOf(sPrefix);
            if (indexProto > 0)
            {
                indexProto = url.IndexOf(sDelim, indexProto + 3);
                if (indexProto > 0)
                {
                    int queryStart = url.IndexOf(sLivelinkCGIQry);
                    if (queryStart >= 0)
                        return url.Substring(indexProto, queryStart - indexProto);
                    else
                        return url.Substring(indexProto);
                }
            }

            return "";
        }


       
        private bool IsSupportedIndexingType (EIndexingValueType eValueType)
        {
            // Eight value types pass; FetchAttributesFromDocument drops any other type before it
            // reaches the maps.
            switch ( eValueType )   
            {
                case EIndexingValueType.EIVTString:
                case EIndexingValueType.EIVTInt:
                case EIndexingValueType.EIVTBool:
                case EIndexingValueType.EIVTDateTime:
                case EIndexingValueType.EIVTDate:
                case EIndexingValueType.EIVTDecimal:
                case EIndexingValueType.EIVTUser:
                case EIndexingValueType.EIVTStringTableKeyLookup:
                {
                    return true;
                }
                default:
                    return false;
            } // switch ( eValueType )
        }
        
        private static String LLGetAttrDataType(long type)
        {
            // Used only for trace output; any code outside the four named values shows as Unknown.
            string result = "Unknown";
            switch (type)
            {
                case LL_ATTR_DATATYPE_TEXT:
                    result = "LL_ATTR_DATATYPE_TEXT";
                    break;
                case LL_ATTR_DATATYPE_LONGTEXT:
                    result = "LL_ATTR_DATATYPE_LONGTEXT";
                    break;
                case LL_ATTR_DATATYPE_INT:
                    result = "LL_ATTR_DATATYPE_INT";
                    break;
                case LL_ATTR_DATATYPE_DATE:
                    result = "LL_ATTR_DATATYPE_DATE";
                    break;
                default:
                    result = "Unknown";
                    break;
            }
            return result;
        }

        //---------------------------------------
        // ClearAttrAllowableCache
        //---------------------------------------
        public void ClearAttrAllowableCache()
        {
            // Only the allowed-values cache is replaced; the workflow category in m_wfCatId and
            // m_workFlowId is kept.
            m_AllowedValuesCache = new AllowedValuesCache();
        }


        //---------------------------------------
        // Indexing Attribute Handling Class
        // Could be used for maintaining ID/Origin/Name maping (over "."/":" separated list of values)
        //---------------------------------------
        private class _IndexingAttribute
        {
            /// <summary>
            /// The fields are set only through Create, since the constructor is private.
            /// </summary>
            private string pCatName = null;

            private long pCatID = 0;
            private long pCatVersion = 0;
            private EAttributeOrigin pOrigin = EAttributeOrigin.Unknown;

            private _IndexingAttribute()
            {
            } // private _IndexingAttribute()

            /// <summary>
            /// Parses IDs like "12.3:Name" (category 12, version 3), "0:..." for system attributes,
            /// "1:..." for workflow and "RM:..." for records management. A leading ":" skips up to
            /// the next colon. Without a colon it returns null.
            /// </summary>
            public static _IndexingAttribute Create(string sFieldID)
            {
                if (string.IsNullOrEmpty(sFieldID))
                    return null;

                int iSeparatorPos = sFieldID.IndexOf(':');
                // special case handling: ':' as first character
                if(iSeparatorPos == 0)
                {
                    // Example: :x:5123.2:Title is cut to 5123.2:Title. With no second colon, or
                    // one at the very end, the ID is kept and the separator stays at 0, so :Title
                    // yields an empty category text that parses to 0 and becomes a system
                    // attribute named Title.
                    int iOldPos = sFieldID.IndexOf(':', iSeparatorPos + 1);
                    if (iOldPos > -1 && iOldPos < sFieldID.Length -1)
                    {
                        sFieldID = sFieldID.Substring(iOldPos + 1);
                        iSeparatorPos = sFieldID.IndexOf(':');
                    }
                }
                if (-1 == iSeparatorPos)
                    return null;

                string sCatInfo = sFieldID.Substring(0, iSeparatorPos);
                int iVersPos = sCatInfo.IndexOf('.');

                Int64 lCatID = -1;
                Int64 lCatVersion = 0;
                EAttributeOrigin eOrigin = EAttributeOrigin.Unknown;

                if (-1 == iVersPos)
                {
                    // maybe RM
                    if(sCatInfo.Equals("RM"))
                    {
                        // RM IDs keep category -1 and version 0.
                        eOrigin = EAttributeOrigin.RM;
                    }
                    else
                        Int64.TryParse(sCatInfo, out lCatID);
                }
                else
                {
                    // 12.3 gives category 12 and version 3; a version part that does not parse
                    // gives 0.
                    Int64.TryParse(sCatInfo.Substring(0, iVersPos), out lCatID);
                    Int64.TryParse(sCatInfo.Substring(iVersPos + 1), out lCatVersion);
                }
                if (0 == lCatID)
                {
                    // When the category ID cannot be parsed it becomes 0, so it is treated as a
                    // system attribute.
                    eOrigin = EAttributeOrigin.System;
                }
                else if (1 == lCatID)
                {
                    eOrigin = EAttributeOrigin.Workflow;
                }

                // delete the Cat Info & extract the Cat name
                string sAttrName = sFieldID.Substring(iSeparatorPos + 1);

                _IndexingAttribute oRet = new _IndexingAttribute();
                oRet.pCatID = lCatID;
                oRet.pCatVersion = lCatVersion;
                oRet.pOrigin = eOrigin;
                oRet.pCatName = sAttrName;

                return oRet;
            } // public static _IndexingAttribute Create(string sFieldID)

            public Int64 CatID { get { return pCatID; } }
            public Int64 CatVersion { get { return pCatVersion; } }
            public EAttributeOrigin CatOrigin { get { return pOrigin; } }
            public string CatName { get { return pCatName; } }
        } // class _IndexingAttribute

        /// <summary>
        /// The values of one attribute name, each with its indexing type, in read order.
        /// </summary>
        private class ValueTypeList : List<KeyValuePair<string, EIndexingValueType>>
        {
        }
        /// <summary>
        /// Maps an attribute name to its values.
        /// </summary>
        private class NameValuePair : Dictionary<string, ValueTypeList>
        {
        }
        /// <summary>
        /// Keyed by the (category ID, version) pair from the field IDs.
        /// </summary>
        private class CategoryAttributeMap : Dictionary<KeyValuePair<long, long>, NameValuePair>
        {
        }
        /// <summary>
        /// Keyed by origin; only the System key is ever added.
        /// </summary>
        private class SystemAttributeMap : Dictionary<EAttributeOrigin, NameValuePair>
        {
        }

        public ArrayList GetRMClassifications(long id)
        {
            return null;
        }//GetRMClassifications

        //Get UserName for nodeId
        public string GetUserName(long nodeId)
        {
            return string.Empty;
        }
        /// <summary>
        /// Get Document Latest Version
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public int GetLatestVersion(long nodeId)
        {
            return 1;
        }

        public bool CheckNodeExists(long nodeId, string name, out ILapiObjectInfo objectInfo)
        {
            // objectInfo is always set, to an info built from 0, and false is returned, with no
            // server call.
            objectInfo = new LLObjectInfoImpl(0);
            return false;
        }

        public string Ticket
        {
            get { return string.Empty; }
        }
   
    }// public class LLSessionImpl

} // namespace Nordaza.Scan.Extension.Livelink.LAPI
