/*
 * COM-visible logon component that keeps a server and port, a set of credentials and the token
 * from the last successful authentication. Before any authentication it builds the UMS
 * authentication web service proxy from a URL that DmsServiceFactory derives from server and port,
 * and it asks the same factory for the default clientele. Logon shows LogonForm repeatedly until
 * the user cancels or an attempt completes. SilentLogon uses the stored credentials without a
 * dialog. Setting Server or Port discards the cached proxy so that the next logon builds it again
 * for the new address.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Principal;

using Nordaza.Dms.Services;


namespace Nordaza.Clients.LogonControl
{
    /// <summary>
    /// ActiveX Control class for UMS user login dialog.
    /// </summary>
    /// <remarks>
    /// Prerequisites to Create an Activex control:
    /// 1. Add to the Project - LogonForm form.
    /// 2. Make the Project class as a class shown to COM.
    /// </remarks>
    [ComVisible(true)]
    [Guid("5D4EEBA4-3C4B-4413-9BBF-F43EA5DD5A47")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Nordaza.Clients.LogonControl_Scan.LogonControl")]

    public class LogonControl : ILogonControl
    {
        /// <summary>
        /// Holds server and port; the server starts empty, so a server must be set before any logon
        /// can build the service URL.
        /// </summary>
        private UMSConfiguration m_Configuration;
        /// <summary>
        /// Clientele, domain, user name and password sent to authenticate; the clientele is
        /// overwritten by SetDefaultClientele on each logon.
        /// </summary>
        private Credentials m_Credentials;
        /// <summary>
        /// Last element of the array returned by authenticate; stays empty until an authentication
        /// succeeds.
        /// </summary>
        private string m_Token;
        private System.IO.Stream m_IconStream;
        private System.IO.Stream m_ImageStream;
        private IntPtr m_IconHandle;
        private IntPtr m_ImageHandle;
        private string m_Title;
        /// <summary>
        /// Cached web service proxy; null means SetParametrizedAuthenticationService must build it
        /// again before authenticate or the domain and clientele queries can run.
        /// </summary>
        private UmsAuthenticationWS.ServiceInterfaceAuthentication m_authenticationService;

        /// <summary>
        /// standard Constructor
        /// </summary>
        public LogonControl()
        {
            // Every string starts empty rather than null, so the Length checks in SilentLogon,
            // SetParametrizedAuthenticationService and GetUmsAuthenticationUrl work on a fresh
            // instance.
            m_Credentials = new Credentials();
            m_Configuration = new UMSConfiguration();
            m_IconStream  = null;
            m_ImageStream = null;
            m_IconHandle = (IntPtr)0;
            m_ImageHandle = (IntPtr)0;
            m_Title = "";
            m_authenticationService = null;
            m_Token = "";
        }


        /// <summary>
        /// after invoking this method
        /// 1. default clientele will be changed to matched by server:port
        /// 2. internal pre-configured authentication web service will be changed using the server:port
        /// 3. Token will be refreshed
        /// </summary>
        public bool Logon(IntPtr owner, int a_RetryCount)
        {
     
            // A count below one returns false before any server contact or dialog.
            if (a_RetryCount < 1)
            {
                return false;                   
            }

            try
            {
                // The proxy is set up before the dialog is shown, so a missing server or an empty
                // URL throws to the caller instead of showing the form.
                SetParametrizedAuthenticationService();
                SetDefaultClientele();
   
                LogonForm uilogon = new LogonForm(owner, this);
                // Post-decrement bounds the dialog count: with a_RetryCount 3 the test sees 3, 2
                // and 1, so at most three dialogs appear.
                while ((a_RetryCount--)>0)
                {
                    DialogResult DE = uilogon.ShowDialog();
                    // Cancel ends at once. A result other than OK or Cancel uses up an attempt
                    // without authenticating.
                    if(DE == DialogResult.Cancel)
                    {
                        return false;
                    }
                    else if(DE == DialogResult.OK)
                    {
                        try
                        {
                            // A false result from Authenticate is returned directly and ends the
                            // loop. Only a thrown exception shows a message box and lets the loop
                            // try again.
                            return Authenticate();
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show("Authentication failed\n" + e.Message);
                        }
                    }
                }
                // Reached when every attempt ended in an exception or in a dialog result other
                // than OK and Cancel.
                return false;

            }
            catch(SoapException)
            {
                throw;
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary> 
        /// For Dialogless logon (silent)
        /// </summary>
        public bool SilentLogon()
        {
            // Silent logon needs a domain to be set first. User name and password are not checked
            // here.
            if(m_Credentials.Domain.Length==0)
            {
                return false;
            }

            // Setup errors such as a missing server or an empty clientele still propagate to the
            // caller.
            try
            {
                SetParametrizedAuthenticationService();
                SetDefaultClientele();
            }
            catch(Exception)
            {
                throw;
            }

            // Unlike Logon, every authentication exception, SOAP faults included, turns into a
            // plain false here.
            try
            {
                return Authenticate();
            }
            catch(Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// set instance of UMS web service if it is not set yet
        /// </summary>
        private void SetParametrizedAuthenticationService()
        {
            // The proxy is reused until the Server or Port setter clears it.
            if(m_authenticationService!=null)
            {
                return;
            }

            using(UmsAuthenticationWS.ServiceInterfaceAuthentication authenticationProxy = new global::Nordaza.Clients.LogonControl.UmsAuthenticationWS.ServiceInterfaceAuthentication())
            {
                string url = GetUmsAuthenticationUrl();
                // An empty URL throws before the field is assigned, so the field stays null and
                // the next logon tries again.
                if(url.Length==0)
                {
                    throw new ApplicationException("Exception: SetUmsAuthenticationUrl() got an empty URL");
                }
                m_authenticationService = authenticationProxy;
                m_authenticationService.Url = url;
            }
        }

        /// <summary>
        /// get and set dynamically "default" logon clientele
        /// </summary>
        private void SetDefaultClientele()
        {
            // When there is no factory instance, the clientele keeps its current value, which is
            // empty on a new control.
            DmsServiceFactory factory = global::Nordaza.Dms.Services.DmsServiceFactory.getInstance();        
            if(factory == null)
            {
                return;
            }
            string clientele = factory.getClientele(m_Configuration.Server, m_Configuration.Port);
            // An empty clientele stops the logon with an exception instead of authenticating
            // against no clientele.
            if(clientele.Length == 0)
            {
                throw new ApplicationException("Exception: SetDefaultClientele() got an empty clientele");
            }
            m_Credentials.Clientele = clientele;

        }

        /// <summary>
        /// Authenticate with UMS
        /// </summary>
        private bool Authenticate()
        {
            try
            {
                // Requires m_authenticationService to be set. Logon and SilentLogon ensure this by
                // calling SetParametrizedAuthenticationService first.
                string[] authentication = m_authenticationService.authenticate(m_Credentials.Clientele, m_Credentials.Domain,
                    m_Credentials.UserName, m_Credentials.Password);
                // An empty result returns false and leaves any earlier token in place.
                if(authentication.Length == 0)
                {
                    return false;
                }
                // The token is the last entry: for a result of three strings, authentication[2] is
                // stored. If that entry is empty, the old token is still replaced and false is
                // returned.
                m_Token = authentication[authentication.Length-1];
                return (m_Token.Length>0);

            }
            catch(SoapException)
            {
                throw;
            }
            catch(System.IO.FileNotFoundException)
            {
                throw;
            }
        }


        /// <summary>
        /// Get UMS authentication URL
        /// </summary>
        private string GetUmsAuthenticationUrl()
        {
            // This check gives a clear error for an unset server. The port needs no check because
            // it defaults to 8080.
            if(m_Configuration.Server.Length == 0)
            {
                throw new ApplicationException("Server property not set!");                
            }
            return DmsServiceFactory.getInstance().getUserManagementURL(m_Configuration.Server, m_Configuration.Port);
        }

        /// <summary>
        /// returns the domains of the given clientele
        /// </summary>
        internal string[] GetDomains(string a_clientele)
        {
            try
            {
                // Uses the cached proxy, which is null until a logon has run and again after
                // Server or Port is changed.
                return m_authenticationService.getLoginDomainsForClientele(a_clientele);
            }
            catch(SoapException)
            {
                throw;
            }
        }

        /// <summary>
        /// returns all clienteles
        /// </summary>
        internal string[] GetClienteles()
        {
            try
            {
                // Depends on the cached proxy in the same way as GetDomains.
                return m_authenticationService.getClienteleNames();
            }
            catch(SoapException)
            {
                throw;
            }

        }

        /// <summary>
        /// Server name or IP address
        /// </summary>
        public string Server
        {
            get
            {
                return m_Configuration.Server;
            }
            set
            {
                m_Configuration.Server = value;
                // Clearing the proxy makes the next Logon or SilentLogon request a URL for the new
                // server.
                m_authenticationService = null;
            }
        }

        /// <summary>
        /// Port number
        /// </summary>
        public int Port
        {
            get
            {
                return m_Configuration.Port;
            }
            set
            {
                m_Configuration.Port = value;
                // Same reason as in the Server setter: the URL depends on the port.
                m_authenticationService = null;
            }
        }

        /// <summary>
        /// User name
        /// </summary>
        public string UserName
        {
            get
            {
                return m_Credentials.UserName;
            }
            set
            {
                m_Credentials.UserName = value;
            }
        }


        /// <summary>
        /// Passwort
        /// </summary> 
        public string Password
        {
            get
            {
                return m_Credentials.Password;
            }
            set
            {
                m_Credentials.Password = value;
            }
        }

        /// <summary>
        /// Domain
        /// </summary>
        public string Domain
        {
            get
            {
                return m_Credentials.Domain;
            }
            set
            {
                m_Credentials.Domain = value;
            }
        }

        /// <summary>
        /// Clientele
        /// </summary>
        public string Clientele
        {
            // Read-only because SetDefaultClientele sets the clientele from the server on every
            // logon.
            get
            {
                return m_Credentials.Clientele;
            }
        }

        /// <summary>
        /// Token
        /// </summary>
        public string Token
        {
            // Empty until Authenticate stores the last element of a non-empty result.
            get
            {
                return m_Token;
            }
        }
        /// <summary>
        /// Stream to icon that should be used
        /// </summary>
        public System.IO.Stream IconResourceStream
        {
            // This class only stores and returns the stream.
            get
            {
                return m_IconStream;
            }
            set
            {
                m_IconStream = value;
            }
        }

        /// <summary>
        /// Stream to image that should be used
        /// </summary>
        public System.IO.Stream ImageResourceStream
        {
            get
            {
                return m_ImageStream;
            }
            set
            {
                m_ImageStream = value;
            }
        }

        /// <summary>
        /// Title of the dialog
        /// Can be empty
        /// </summary>
        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
            }
        }

        /// <summary>
        /// Handle to an icon that should be used
        /// </summary>
        public IntPtr IconHandle
        {
            // This class only stores and returns the handle.
            get
            {
                return m_IconHandle;
            }
            set
            {
                m_IconHandle = value;
            }
        }

        /// <summary>
        /// Handle to an image that should be used
        /// </summary>
        public IntPtr ImageHandle
        {
            get
            {
                return m_ImageHandle;
            }
            set
            {
                m_ImageHandle = value;
            }
        }

    }


    /// <summary>
    /// connection server:port
    /// </summary>
    internal class UMSConfiguration
    {
        private int m_Port;
        private string m_Server;

        public UMSConfiguration()
        {
            // 8080 is the port used when the caller never sets Port.
            m_Port = 8080;
            // An empty server makes GetUmsAuthenticationUrl throw until a server is assigned.
            m_Server = "";              
        }
        /// <summary>
        /// Server name or IP address
        /// </summary>
        public string Server
        {
            get
            {
                return m_Server;
            }
            set
            {
                m_Server = value;
            }
        }

        /// <summary>
        /// Port number
        /// </summary>
        public int Port
        {
            get
            {
                return m_Port;
            }
            set
            {
                m_Port = value;
            }
        }
    } //UMSConfiguration

    /// <summary>
    /// logon credencials declaration
    /// </summary>
    internal class Credentials
    {
        private string m_Clientele;
        private string m_Domain;
        private string m_UserName;
        private string m_Password;

        /// <summary>
        /// Stores the four values as given, without validation.
        /// </summary>
        public Credentials(string a_Clientele, string a_Domain, string a_UserName, string a_Password)
        {
            m_Clientele = a_Clientele;
            m_Domain = a_Domain;
            m_UserName = a_UserName;
            m_Password = a_Password;                
        }

        public Credentials()
        {
            // Empty defaults let the control read Domain.Length and pass all four values to
            // authenticate before anything has been assigned.
            m_Clientele = "";
            m_Domain = "";
            m_UserName = "";
            m_Password = "";
        }

        /// <summary>
        /// Clientele name
        /// </summary>
        public string Clientele
        {
            get
            {
                return m_Clientele;
            }
            set
            {
                m_Clientele = value;
            }
        }

        /// <summary>
        /// Domain name
        /// </summary>
        public string Domain
        {
            get
            {
                return m_Domain;
            }
            set
            {
                m_Domain = value;
            }
        }

        /// <summary>
        /// User name
        /// </summary>
        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_UserName = value;
            }
        }

        /// <summary>
        /// user password
        /// </summary>
        public string Password
        {
            get
            {
                return m_Password        ;
            }
            set
            {
                m_Password = value;
            }
        }
    }
}
