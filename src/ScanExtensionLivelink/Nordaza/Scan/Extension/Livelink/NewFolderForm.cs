/*
 * A small fixed dialog collects a folder name, and two classes reach a records-management web
 * service through the generated RecordsManagement and Authentication proxies. RMManager hands out
 * RMSession objects. Each RMSession constructor chooses the service URLs, authenticates, then
 * loads the classification root as a connection test and throws if that fails. Callers then browse
 * classification lists and fetch the attribute list for documents as RMClassInfo and RMAttributes
 * objects. The proxies and the cached root are held in static fields, so every RMSession shares
 * them and each new session rewrites their URL and token. RMWebModule follows a similar flow with
 * its own static state, a fixed login and Hashtable results.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net;
using System.Security;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Export;

namespace Nordaza.Scan.Extension.Livelink {	
	//=================================================================
	public class NewFolderForm : System.Windows.Forms.Form {
		/// <summary>
		/// The controls are created in InitializeComponent, and their text, position and size come
		/// from the form's resource file through ApplyResources rather than from code.
		/// </summary>
		private System.Windows.Forms.TextBox	textBoxFolderName;
		private System.Windows.Forms.Label		label1;
		private System.Windows.Forms.Button		buttonOK;
		private System.Windows.Forms.Button		buttonCancel;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewFolderForm() {
			InitializeComponent();

			this.Icon = App.Icons.App;
			
			// This runs after InitializeComponent because it walks the Controls collection, which
			// is empty until the designer code has added the four controls.
			WindowsXPControl.SetXPLook( Controls );
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Managed components are released only when disposing is true, which is the path taken
			// by an explicit Dispose call; the base class runs in both cases.
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode kann nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewFolderForm));
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxFolderName = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// textBoxFolderName
			// 
			resources.ApplyResources(this.textBoxFolderName, "textBoxFolderName");
			this.textBoxFolderName.Name = "textBoxFolderName";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			// 
			// NewFolderForm
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxFolderName);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewFolderForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Reads the text box at the moment of the call, so callers read it after ShowDialog
		/// returns OK (Enter presses buttonOK through AcceptButton). The value is not trimmed or
		/// checked and may be empty.
		/// </summary>
		public string FolderName {
			get {
				return this.textBoxFolderName.Text;
			}
		}
	}

	//=================================================================

    public class RMManager
    {
        public RMManager()
        {
        }

        /// <summary>
        /// Each call builds a new RMSession. That constructor authenticates and tests the
        /// connection over the network, and its exceptions pass straight through to the caller.
        /// </summary>
        public IRMSession GetSession(IWin32Window window, string username,SecureString password, string server, string server_url, string Authws_url, string Rws_url, string llcookie)
        {
            return new RMSession(window, username, password, server, server_url, Authws_url, Rws_url, llcookie);
        }
    }

    //=================================================================

    public class RMSession : IRMSession
    {
        // server session
        private static Nordaza.Scan.Extension.Livelink.LLRM.RecordsManagement rmObj;
        /// <summary>
        /// Static, so it is shared by every RMSession. The constructor creates it together with
        /// rmObj only while rmObj is still null.
        /// </summary>
        private static Nordaza.Scan.Extension.Livelink.LLAuthentication.Authentication authObj;
        /// <summary>
        /// Cached by GetClassificationsRoot; GetClassificationsRootitems needs it non-null to
        /// refresh the child list.
        /// </summary>
        private static Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo rmClRoot;
        private static Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo[] rmClRootItems;
        /// <summary>
        /// Holds the last field-definition group read by GetAttributes.
        /// </summary>
        private static Nordaza.Scan.Extension.Livelink.LLRM.RMAttributeGroupDefinition rma;

        /// <summary>
        /// Set only on the explicit-credential path. It stays null when a cookie token or the
        /// default Windows credentials are used.
        /// </summary>
        private string m_authenticationtoken = null;

        /// <summary>
        /// GetAttributes clears and refills this same list, so a reference taken earlier through
        /// RMattributes changes on every later call.
        /// </summary>
        public ArrayList m_RMAttributes=new ArrayList();
        private string m_Username = "";
        /// <summary>
        /// The constructor replaces this empty instance with the caller's SecureString and does not
        /// copy it.
        /// </summary>
        private SecureString m_Password = new SecureString();
        private string m_Server = "";
        private string m_AWSUrl = "";
        private string m_RWSUrl = "";
        /// <summary>
        /// The base server URL. The private lookup helpers append a "?func=" query to it, so it is
        /// expected to carry no query string of its own.
        /// </summary>
        private string m_serverurl = string.Empty;


        public RMSession(IWin32Window window, string username, SecureString password, string server, string server_url, string Authws_url, string Rws_url, string llcookie)
        {
            m_Username = username;
            m_Password = password;
            m_Server = server;
            m_serverurl = server_url;
            m_AWSUrl = Authws_url;
            m_RWSUrl = Rws_url;


            try
            {
                // The proxies are built only once per process. Later sessions reuse them and only
                // overwrite their Url and authentication header below.
                if (rmObj == null)
                {
                    authObj = new Nordaza.Scan.Extension.Livelink.LLAuthentication.Authentication();
                    rmObj = new Nordaza.Scan.Extension.Livelink.LLRM.RecordsManagement();
                }

                // Both endpoint URLs must be non-empty to be used. If either one is missing, both
                // are replaced by https URLs built from m_Server and the two fixed service paths.
                if (m_AWSUrl != "" && m_AWSUrl != null && m_RWSUrl != "" && m_RWSUrl != null)
                {
                    authObj.Url = m_AWSUrl;
                    rmObj.Url = m_RWSUrl;
                }
                else
                {
                    Trace.WriteLine("no valid urls found for RM. Using the default values");

                    m_AWSUrl = "https://" + m_Server + "/les-services/Authentication.svc?wsdl";
                    m_RWSUrl = "https://" + m_Server + "/les-services-recordsmanagement/RecordsManagement.svc?wsdl";

                    Trace.WriteLine( "https://" + m_Server + "/les-services/Authentication.svc?wsdl");
                    Trace.WriteLine( "https://" + m_Server + "/les-services-recordsmanagement/RecordsManagement.svc?wsdl");

                    authObj.Url = m_AWSUrl;
                    rmObj.Url = m_RWSUrl;
                }
               
                
                // A fresh header object per session, so the shared proxy drops any token left by
                // an earlier session.
                rmObj.OTAuthenticationValue = new Nordaza.Scan.Extension.Livelink.LLRM.OTAuthentication();

                // The pass-through branch is taken only when both the user name and the password
                // are empty. A password without a user name still goes to AuthenticateUser with an
                // empty user name.
                if (String.IsNullOrEmpty(m_Username) == true && m_Password.Length <= 0)
                {
                    if(!string.IsNullOrEmpty(llcookie))
                    {
                        // The cookie value is used directly as the service token, with no
                        // AuthenticateUser call.
                        rmObj.OTAuthenticationValue.AuthenticationToken = llcookie;
                    }
                    else
                    {
                        Trace.WriteLine("IWA is effective, no DALMEMEX SSO detected", "6.LOGSEV");
                        m_authenticationtoken = null;

                        // DefaultCredentials supplies the identity of the current Windows user at
                        // the HTTP level, and the null token leaves the header without a token.
                        rmObj.Credentials = System.Net.CredentialCache.DefaultCredentials;
                        rmObj.OTAuthenticationValue.AuthenticationToken = null;
                    }
                    
                }
                else
                {
                    Trace.WriteLine("Authenticating user using explicit credentials..", "6.LOGSEV");
                    // The password is read out of the SecureString into a plain string for the
                    // call. A rejected login throws from AuthenticateUser and ends in the catch
                    // below.
                    m_authenticationtoken = authObj.AuthenticateUser(m_Username, new string(SecureStringHelper.ReadSecureString(m_Password)));
                    rmObj.OTAuthenticationValue.AuthenticationToken = m_authenticationtoken;
                }
                
                //test connection
                RMClassInfo rangeIndexMponent = GetClassificationsRoot();
                // GetClassificationsRoot turns every service error into null, so null here means
                // the endpoints or the login did not work. It becomes an exception with a
                // localized message.
                if (rangeIndexMponent == null)
                {
                    string errMessage = StringTable.GetString("Check webservice endpoints");
                    throw new Exception(errMessage);
                }
                
            }
            catch (Exception e)
            {
                Trace.WriteLine("RMSessionInialize:Exception: " + e.Message, "2.LOGSEV");
                // Logged at severity 2 and rethrown, so RMManager.GetSession fails and no
                // half-built session reaches the caller.
                throw e;
            }
        }

        /// <summary>
        /// Returns the live list, which stays empty until GetAttributes has run.
        /// </summary>
        public ArrayList RMattributes
        {
            get
            {
                return (m_RMAttributes);
            }
        }

        /// <summary>
        /// Tries the two HTTP header lookups first and accepts them only if both return non-empty
        /// text. Otherwise it falls back to registry values. The ref arguments may already hold the
        /// empty strings from the HTTP attempt when false is returned.
        /// </summary>
        private bool IsOTDSSSOEnabled(ref string dalmemexResourceid, ref string dalmemexUrl)
        {
            Trace.WriteLine("Trying to DALMEMEX details using http calls", "6.LOGSEV");
            dalmemexResourceid = GetDALMEMEXResourceId(m_serverurl);
            dalmemexUrl = GetDALMEMEXUrl(m_serverurl);

            if (!string.IsNullOrEmpty(dalmemexResourceid) && !string.IsNullOrEmpty(dalmemexUrl))
            {
                Trace.WriteLine("DALMEMEX details successfully retrieved using http calls", "6.LOGSEV");
                return true;
            }

            try
            {
                Trace.WriteLine("Unable to fetch DALMEMEX details using http calls. Reading from registry", "6.LOGSEV");
                // A missing key makes OpenSubKey return null, and a missing value makes isEnabled
                // null. Either case throws inside the try, the empty catch swallows it, and the
                // method returns false.
                string isEnabled = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\CustomSettings").GetValue("B:OTDSSSOENABLED");
                // The flag is compared to "true" without regard to case. When it matches, the two
                // location values are read as they are and may be null.
                if (isEnabled.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                {
                    dalmemexResourceid = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\CustomSettings").GetValue("S:OTDSRESOURCEID");
                    dalmemexUrl =(string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\CustomSettings").GetValue("S:OTDSSERVERLOCATION");
                    return true;
                }
            }
            catch { }
            
            Trace.WriteLine("DALMEMEX is not enabled", "6.LOGSEV");
            return false;
        }

        /// <summary>
        /// Sends a GET request and returns the first "ResourceID" response header. Any failure
        /// yields an empty string: network errors, non-success status codes, or a missing header
        /// (GetValues returns null, so reading Length throws and the catch takes over).
        /// </summary>
        private string GetDALMEMEXResourceId(string serverUrl)
        {
            try
            {
                string resourceIdRequestUrl = serverUrl + "?func=otdsintegration.getresourceid";
                HttpWebRequest httpwebrequest = (HttpWebRequest)HttpWebRequest.Create(resourceIdRequestUrl);
                HttpWebResponse response1 = (HttpWebResponse)httpwebrequest.GetResponse();
                // Only the first value is used if the header repeats.
                string[] headerValues = response1.Headers.GetValues("ResourceID");
                if (headerValues.Length > 0) return headerValues[0];
            }
            catch
            {
                Trace.WriteLine("Unable to get DALMEMEX resource id using http request: Check whether DALMEMEX is enabled", "6.LOGSEV");
            }
            return string.Empty;
        }

        /// <summary>
        /// Works the same way as GetDALMEMEXResourceId, but asks a different function and reads the
        /// "OTDSURL" header instead.
        /// </summary>
        private string GetDALMEMEXUrl(string serverUrl)
        {
            try
            {
                string dalmemexUrlRequestUrl = serverUrl + "?func=otdsintegration.getserverurl";
                HttpWebRequest httpwebrequest = (HttpWebRequest)HttpWebRequest.Create(dalmemexUrlRequestUrl);
                HttpWebResponse response1 = (HttpWebResponse)httpwebrequest.GetResponse();
                string[] headerValues = response1.Headers.GetValues("OTDSURL");
                if (headerValues.Length > 0) return headerValues[0];
            }
            catch
            {
                Trace.WriteLine("Unable to get DALMEMEX url using http request", "6.LOGSEV");
            }
            return string.Empty;
        }

        /// <summary>
        /// Creates a client for the given server URL and logs in as the current Windows user. It
        /// then asks for a ticket for the resource id, passing an empty attribute dictionary. The
        /// result is an empty string if the login returns false or anything throws; the client
        /// library's own exception type is logged apart from all others.
        /// </summary>
        private string GetDALMEMEXTicket(string dalmemexUrl, string dalmemexResourceId)
        {
            string dalmemexTicket = string.Empty;
            try
            {
                //1. Set Dalmemex server Url 
                Dalmemex.Client.CSharp.DalmemexRichClient dalmemexClient = new Dalmemex.Client.CSharp.DalmemexRichClient(dalmemexUrl);

                //2. To get the ticket, you need to login current user.
                if (dalmemexClient.LoginCurrentUser())
                {
                    //3. Create Dictionary for User attributes, since the requirement is optional pass the empty dictionary as shown below.
                    System.Collections.Generic.Dictionary<string, string> dalmemexUserAttributes = new System.Collections.Generic.Dictionary<string, string>();

                    //4. Create DALMEMEX authenticator                    
                    Dalmemex.Client.CSharp.DalmemexAuthenticator dalmemexAuthenticator = new Dalmemex.Client.CSharp.DalmemexAuthenticator();

                    //5. Request ticket for resource
                    dalmemexTicket = dalmemexClient.RequestTicketForResource(dalmemexResourceId, ref dalmemexAuthenticator, ref dalmemexUserAttributes);
                }
            }
            catch (Dalmemex.Client.CSharp.DalmemexException exe)
            {
                Trace.WriteLine("DalmemexException " +  exe.Message, "2.LOGSEV");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Failed to get DALMEMEX Ticket: " + ex.Message, "2.LOGSEV");
            }
            return dalmemexTicket;
        }

        #region private methods
        /// <summary>
        /// Maps a RM attribute to a ScanApp attribute
        /// </summary>
        /// <param name="rmField">The RM field to be mapped</param>
        /// <returns>The ScanApp equivalent type for the RM field</returns>
        private EAttributeType GetRMFieldAttrType(LLRM.RMField rmField)
        {
            // Compares InputType as an exact string. Any value not listed stays Unknown; for
            // example "TEXTAREA" maps to StrMulti and "7" maps to Unknown.
            EAttributeType attrType = EAttributeType.Unknown;
            
            switch (rmField.InputType)
            {
                case "-7":
                    attrType = EAttributeType.Date;
                    break;
                case "SELECT":
                    attrType = EAttributeType.StrPopup;
                    break;
                case "5":
                    attrType = EAttributeType.Bool;
                    break;
                case "TEXTAREA":
                    attrType = EAttributeType.StrMulti;
                    break;
                case "TEXT":
                    attrType = EAttributeType.StrField;
                    break;
            }

            return attrType;
        }

        /// <summary>
        /// Chooses a code list by the field's exact, case-sensitive Label and appends to the
        /// caller's list without clearing it. A label not listed adds nothing, so GetAttributes
        /// drops such a SELECT field because it has no codes.
        /// </summary>
        private void GetRMCodesOfField(LLRM.RMField rmField, LLRM.RMCodesInfo rmcodes, ref ArrayList codes)
        {
            switch (rmField.Label)
            {
                case "Status":
                    if (rmcodes.RMStatusCode != null)
                    {
                        foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMStatusCode statusCode in rmcodes.RMStatusCode)
                        {
                            codes.Add(statusCode.Status);
                        }
                    }
                    break;
                case "Essential":
                    if (rmcodes.RMEssCode != null)
                    {
                        foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMEssCode essCode in rmcodes.RMEssCode)
                        {
                            codes.Add(essCode.Essential);
                        }
                    }
                    break;
                case "Storage Medium":
                    if (rmcodes.RMStorage != null)
                    {
                        foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMStorage storageMedium in rmcodes.RMStorage)
                        {
                            codes.Add(storageMedium.Storage);
                        }
                    }
                    break;
                case "Update Cycle Period":
                    if (rmcodes.RMCyclePeriod != null)
                    {
                        foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMCyclePeriod cyclePeriod in rmcodes.RMCyclePeriod)
                        {
                            // Each cycle-period code joins the description and the period with a
                            // slash; a description "Monthly" with period 30 becomes "Monthly/30".
                            object value = cyclePeriod.Description + "/" + cyclePeriod.CyclePeriod;
                            codes.Add(value);
                        }
                    }
                    break;
                case "Accession":
                    if (rmcodes.RMAccession != null)
                    {
                        foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMAccession accession in rmcodes.RMAccession)
                        {
                            codes.Add(accession.Accession);
                        }
                    }
                    break;
            }
        }
        #endregion
        //=================================================================
        public RMClassInfo GetClassificationsRoot() {
            // Refreshes the shared root and its children. If the service returns no root, reading
            // NodeID throws, and the catch returns null just as it does for any service error.
            try {
                rmClRoot = rmObj.RMGetClassificationRoot();
                if (rmClRoot != null) {
                    rmClRootItems = rmObj.RMGetClassificationChildren(rmClRoot.NodeID);
                }
                // A null Selectable flag counts as not selectable.
                return new RMClassInfo(rmClRoot.NodeID, rmClRoot.Name, rmClRoot.Selectable ?? false);
            } catch ( System.Exception e ) {
				Trace.WriteLine("getClassification" + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Reloads the children only when a root is cached; otherwise it converts whatever child
        /// array was cached earlier. A null cache gives an empty list, and only an exception gives
        /// null.
        /// </summary>
        public List<RMClassInfo> GetClassificationsRootitems() {
            try {
                if (rmClRoot != null) {
                    rmClRootItems = rmObj.RMGetClassificationChildren(rmClRoot.NodeID);
                }
                return ConvertToRMClassInfos(rmClRootItems);
            } catch ( System.Exception e ) {
				Trace.WriteLine("getClassificationsRootitems" + e.Message);
                return null;
            }
        }

        /// <summary>
        /// A null proxy or a null reply from the service both give an empty list. Null is returned
        /// only when an exception is thrown.
        /// </summary>
        public List<RMClassInfo> GetClassificationFavorites() {
            try {
                LLRM.RMClassDefInfo[] rMClassDefArray = null;
                if (rmObj != null) {
                    rMClassDefArray = rmObj.RMClassificationFavorites();
                }
                return ConvertToRMClassInfos(rMClassDefArray);
            } catch ( System.Exception e ) {
				Trace.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Something like the 'user pick list'
        /// </summary>
        public List<RMClassInfo> GetClassificationUser() {
            // Works like GetClassificationGroup; the two differ only in the argument passed to
            // RMClassificationPickList.
            try {
                LLRM.RMClassDefInfo[] rMClassDefArray = null;
                if (rmObj != null) {
                    rMClassDefArray = rmObj.RMClassificationPickList(0);
                }
                return ConvertToRMClassInfos(rMClassDefArray);
            } catch ( System.Exception e ) {
				Trace.WriteLine(e.Message);
                return null;
            }
        }

        public List<RMClassInfo> GetClassificationGroup() {
            try {
                LLRM.RMClassDefInfo[] rMClassDefArray = null;
                if (rmObj != null) {
                    rMClassDefArray=  rmObj.RMClassificationPickList(1);
                }
                return ConvertToRMClassInfos(rMClassDefArray);
            } catch ( System.Exception e ) {
				Trace.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// classId is passed to the service unchecked. An id with no children or a null reply gives
        /// an empty list.
        /// </summary>
        public List<RMClassInfo> GetClassificationChildren(int classId) {
            try {
                LLRM.RMClassDefInfo[] rMClassDefArray = null;
                if (rmObj != null) {
                    rMClassDefArray=  rmObj.RMGetClassificationChildren(classId);
                }
                return ConvertToRMClassInfos(rMClassDefArray);
            } catch ( System.Exception e ) {
				Trace.WriteLine(e.Message);
                return null;
            }
        }

        //=================================================================
        public ArrayList GetAttributes() {
            // Builds the import list for document fields. It keeps fields flagged Add, maps each
            // input type, and drops popup fields with no codes and five labels excluded by name.
            // It always ends with a Classification pseudo-attribute. For fields Status (SELECT,
            // with codes), Comments (TEXTAREA) and Foo (SELECT, no codes), the result is Status as
            // StrPopup, Comments as StrMulti, then Classification.
            try {
                // The shared list is emptied first, so a failure later in the method leaves it
                // partly filled while the method returns null.
                m_RMAttributes.Clear();

                if (rmObj == null) {
                    Trace.WriteLine("RMSession is not estalished", "2.LOGSEV");
                    return (m_RMAttributes);
                }
                // Two service calls fetch the field definitions and every code list in one pass;
                // each field's codes are then picked out of rmcodes.
                rma = rmObj.RMGetFieldInfos("Document");
                LLRM.RMField[] rmfield = rma.RMField;
                LLRM.RMCodesInfo rmcodes = rmObj.RMGetCodes();

                ArrayList codes = new ArrayList();

                EAttributeType attributeType = EAttributeType.Unknown;

                foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMField rmField in rmfield) {
                    if (rmField == null) continue;
                    if (rmField.Add) {
                        attributeType = GetRMFieldAttrType(rmField);

                        // One buffer is reused for all fields, which is why each attribute below
                        // gets its own copy of it.
                        codes.Clear();
                        if (attributeType == EAttributeType.StrPopup) {
                            GetRMCodesOfField(rmField, rmcodes, ref codes);

                            // A popup with nothing to choose from is logged at severity 3 and not
                            // imported.
                            if (codes.Count <= 0) {
                                Trace.WriteLine("No codes defined for RM Attribute " + rmField.Label.ToString(), "3.LOGSEV");
                                Trace.WriteLine("skipping the importing of RM attribute" + rmField.Label.ToString(), "3.LOGSEV");
                                continue;
                            }

                        }
                        // Labels are compared with the StringTable results, so whether a field is
                        // excluded depends on those strings matching the labels the server sends.
                        if (rmField.Label != StringTable.GetString("Record Type") && rmField.Label != StringTable.GetString("RSI") && rmField.Label != StringTable.GetString("Other Addressee(s)") && rmField.Label != StringTable.GetString("Update Cycle Period") && rmField.Label != StringTable.GetString("Originating Organization") )
                         m_RMAttributes.Add(new RMAttributes(rmField.Label, attributeType, "", new ArrayList(codes)));
                        else
                        {
                            Trace.WriteLine("skipping the importing of RM attribute" + rmField.Label.ToString(), "6.LOGSEV"); 
                        }
                    }
                }

                // add classification root
                m_RMAttributes.Add(new RMAttributes("Classification", EAttributeType.Classification, "", null));

                // The same instance that RMattributes exposes is returned.
                return m_RMAttributes;
            } catch ( Exception e ) {
	            Trace.WriteLine("Exception:getAttributes->" + e.Message);
	            Trace.WriteLine("Exception:getAttributes->" + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Keeps the input order. A null or empty array gives an empty list, never null.
        /// </summary>
        private List<RMClassInfo> ConvertToRMClassInfos(LLRM.RMClassDefInfo[] rMClassDefArray)
        {
            List<RMClassInfo> result = new List<RMClassInfo>();
            if (rMClassDefArray != null && rMClassDefArray.Length >0)
            {
                foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo rMClassDef in rMClassDefArray)
                {
                    result.Add(new RMClassInfo(rMClassDef.NodeID, rMClassDef.Name, rMClassDef.Selectable??false));
                }
            }
            return result;
        }
    }
    
    /// <summary>
    /// Keeps a second, separate set of static proxies. The constructor runs IntializeRM and ignores
    /// its result, so the object exists even when setup fails and reported an error in a message
    /// box.
    /// </summary>
    public class RMWebModule
    {
        // server session
        private static Nordaza.Scan.Extension.Livelink.LLRM.RecordsManagement rmObj;
        private static Nordaza.Scan.Extension.Livelink.LLAuthentication.Authentication authObj;
        private static Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo rmClRoot;
        private static Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo[] rmClRootItems;
        private static Nordaza.Scan.Extension.Livelink.LLRM.RMAttributeGroupDefinition rma;

        //RM attributes
        public ArrayList m_RMAttributes;

        /// <summary>
        /// Set by IntializeRM and copied into the request header by setAuthentication.
        /// </summary>
        private string m_authenticationtoken = null; 

        public RMWebModule()
        {
            IntializeRM();
        }

        /// <summary>
        /// Unlike RMSession, it builds new proxies on every call and replaces the static ones
        /// shared by all RMWebModule instances. No Url is assigned, so the proxies keep whatever
        /// Url they are built with. The order matters: token, then header, then service calls.
        /// </summary>
        public bool IntializeRM()
        {
            try
            {
                authObj = new Nordaza.Scan.Extension.Livelink.LLAuthentication.Authentication();
                rmObj = new Nordaza.Scan.Extension.Livelink.LLRM.RecordsManagement();
                m_RMAttributes = new ArrayList();
                
                // A failed login throws here, so none of the later steps run and the method
                // returns false after showing the message.
                m_authenticationtoken = authObj.AuthenticateUser("Admin", "PASSWORD_PLACEHOLDER");
                
                // Must follow the login, since it copies m_authenticationtoken into the header the
                // next calls send.
                setAuthentication();                
                getClassificationsRoot();
                // getAttributes returns null on failure, so m_RMAttributes can be null even when
                // this method returns true.
                m_RMAttributes = getAttributes();

                return true;
            }            
            catch (Exception ex)
            {              
                System.Windows.Forms.MessageBox.Show("IntializeRM:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds the shared static proxy only on the first call and authenticates it, then fetches
        /// the root and its children as a connection check. Those results go into locals, not the
        /// static fields.
        /// </summary>
        public static Nordaza.Scan.Extension.Livelink.LLRM.RecordsManagement RMSession2()
        {
            try
            {
                if (rmObj == null)
                {
                    // This local shadows the static authObj, so the static field is not set here.
                    Nordaza.Scan.Extension.Livelink.LLAuthentication.Authentication authObj = new Nordaza.Scan.Extension.Livelink.LLAuthentication.Authentication();
                    rmObj = new Nordaza.Scan.Extension.Livelink.LLRM.RecordsManagement();
                    string authenticationtoken = authObj.AuthenticateUser("Admin", "PASSWORD_PLACEHOLDER");

                    rmObj.OTAuthenticationValue = new Nordaza.Scan.Extension.Livelink.LLRM.OTAuthentication();
                    rmObj.OTAuthenticationValue.AuthenticationToken = authenticationtoken;

                    // If the login or these calls throw after rmObj was assigned, the message box
                    // is shown and the proxy is still returned. Later calls then skip the setup
                    // because rmObj is no longer null.
                    Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo rmClRoot = rmObj.RMGetClassificationRoot();
                    Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo[] rmClRootItems = rmObj.RMGetClassificationChildren(rmClRoot.NodeID);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("error: RMSession" + ex.Message);
            }
            return rmObj;
        }

        /// <summary>
        /// Replaces the header with the stored token. It needs rmObj to exist, which IntializeRM
        /// ensures.
        /// </summary>
        public bool setAuthentication()
        {
            try
            {
                rmObj.OTAuthenticationValue = new Nordaza.Scan.Extension.Livelink.LLRM.OTAuthentication();
                rmObj.OTAuthenticationValue.AuthenticationToken = m_authenticationtoken;
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("SetRMauthentication"+ ex.Message);
                return false;
            }

        }

        /// <summary>
        /// A null root makes reading NodeID throw, so the method returns false; on success both
        /// static caches are refreshed.
        /// </summary>
        public bool getClassificationsRoot()
        {
            try
            {
                rmClRoot = rmObj.RMGetClassificationRoot();
                rmClRootItems = rmObj.RMGetClassificationChildren(rmClRoot.NodeID);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("getClassification" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds a NodeID-string to name table from the cached children. A null cache or a
        /// duplicate id throws, and the method returns null instead of a partial table.
        /// </summary>
        public Hashtable getClassificationsRootitems()
        {
            try
            {
                Hashtable classificationRootitems = new Hashtable();

                foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo rmClRootItem in rmClRootItems)
                {
                    // Hashtable.Add throws on a duplicate key, unlike an indexer assignment.
                    classificationRootitems.Add(rmClRootItem.NodeID.ToString(), rmClRootItem.Name.ToString());
                }
                return classificationRootitems;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("getClassificationsRootitems" + ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Unlike GetClassificationFavorites in RMSession, a null array from the service makes the
        /// loop throw, so the result is null rather than an empty collection.
        /// </summary>
        public Hashtable getClassificationFavorites()
        {
            try
            {
                Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo[] rMClassDefArray = rmObj.RMClassificationFavorites();
                Hashtable favoritesItems = new Hashtable();

                foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo rMClassDef in rMClassDefArray)
                {
                    favoritesItems.Add(rMClassDef.NodeID.ToString(), rMClassDef.Name.ToString());
                }
                return favoritesItems;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("getClassificationFavorites" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same table shape as getClassificationFavorites, filled from pick list 0. A null array
        /// from the service gives null.
        /// </summary>
        public Hashtable getClassificationUser()
        {
            try
            {

                Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo[] rMClassDefArray = rmObj.RMClassificationPickList(0);
                Hashtable UserItems = new Hashtable();

                foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo rMClassDef in rMClassDefArray)
                {
                    UserItems.Add(rMClassDef.NodeID.ToString(), rMClassDef.Name.ToString());
                }
                return UserItems;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("getClassificationUser" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same table shape as getClassificationUser, filled from pick list 1 instead of 0.
        /// </summary>
        public Hashtable getClassificationGroup()
        {
            try
            {
                Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo[] rMClassDefArray = rmObj.RMClassificationPickList(1);
                Hashtable GroupItems = new Hashtable();

                foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMClassDefInfo rMClassDef in rMClassDefArray)
                {
                    GroupItems.Add(rMClassDef.NodeID.ToString(), rMClassDef.Name.ToString());
                }
                return GroupItems;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("getClassificationGroup" + ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Maps input types inline. Only the Status and Essential labels get code lists; every
        /// other field gets an empty list. Unlike RMSession.GetAttributes, it neither skips popups
        /// without codes nor excludes any label.
        /// </summary>
        public ArrayList getAttributes()
        {
            try
            {
                ArrayList attributes = new ArrayList();
                rma = rmObj.RMGetFieldInfos("Document");
                Nordaza.Scan.Extension.Livelink.LLRM.RMField[] rmfield = rma.RMField;
                Nordaza.Scan.Extension.Livelink.LLRM.RMCodesInfo rmcodes = rmObj.RMGetCodes();
                
                ArrayList Codes = new ArrayList();

                EAttributeType attributeType = EAttributeType.Unknown;

                foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMField rmField in rmfield)
                {
                    if (rmField.Add)
                    {
                        switch (rmField.InputType)
                        {
                            case "-7":
                                attributeType = EAttributeType.Date;
                                break;
                            case "SELECT":
                                attributeType = EAttributeType.StrPopup;
                                break;
                            case "5":
                                attributeType = EAttributeType.Bool;
                                break;
                            case "TEXTAREA":
                                attributeType = EAttributeType.StrMulti;
                                break;
                            case "TEXT":
                                attributeType = EAttributeType.StrField;
                                break;
                        }

                        // A new list per field, so each RMAttributes keeps its own codes without a
                        // copy.
                        Codes = new ArrayList();
                        switch (rmField.Label)
                        {
                            case "Status":                                
                                 foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMStatusCode statusCode in rmcodes.RMStatusCode)
                                     {
                                         Codes.Add(statusCode.Status);
                                     }
                                break;
                            case "Essential":                                
                                 if (rmcodes.RMEssCode != null)
                                 foreach (Nordaza.Scan.Extension.Livelink.LLRM.RMEssCode essCode in rmcodes.RMEssCode)
                                    {
                                        Codes.Add(essCode.Essential);                                                                                                                                                                        
                                    }
                                break;
                           }
                        attributes.Add(new RMAttributes(rmField.Label,attributeType,"",Codes));                        
                    }
                }
                // zusätliche Classification Attribute
                attributes.Add(new RMAttributes("Classification", EAttributeType.Classification, "", null));
                // The Classification pseudo-attribute is always last, just as in
                // RMSession.GetAttributes.
                return attributes;

            }
            catch (Exception ex)
            {
                Trace.WriteLine("getAttributes" + ex.Message);
                return null;
            }
        }
    }
}
