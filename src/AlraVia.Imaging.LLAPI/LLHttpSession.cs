using System.IO;
using System.Net;

using System.Security;
using System.Text;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    using System.Net.Cache;
    using Nordaza.Clients.CommonLibrary;


    /// <summary>
    /// This session sends each request over HTTP(S) and can renew an expired cookie through
    /// DalmemexInfo.
    /// </summary>
    public class LLHttpSession : LLSession
	{
		private bool m_https = false;
		private string m_httpUserName = null;
		/// <summary>
		/// The constructors overwrite this with null, so callers must set HttpUserPassword for HTTP
		/// authentication to be used.
		/// </summary>
		private SecureString m_httpUserPassword = new SecureString();
		private string m_livelinkCgi = null;
		private bool m_verifyServer = false;
        private string m_additionalCookies = null;

        private string m_serverUrl;

		public static NetworkCredential ProxyCredentials = null;

		#region Constructors

		/// <summary>
		/// Creates a Probe session object for this host with login specified
		/// (normally user name password login).
		/// </summary>
		public LLHttpSession(
			string serverName,
			int port,
			string userName,
			SecureString password,
			string domain)
			: base(serverName, port, userName, password, domain)
		{
			m_https = false;
			m_httpUserName = null;
			m_httpUserPassword = null;
			m_livelinkCgi = null;
			m_verifyServer = false;
		}
        
		/// <summary>
		/// Creates a Probe session object for this host with a login cookie
		/// (previously retrieved from the host).
		/// </summary>
		public LLHttpSession(string serverName, int port, string cookie)
			: base(serverName, port, cookie)
		{
		}

            public LLHttpSession(string serverUrl, string serverName,
			int port,
			string userName,
			SecureString password,
			string domain,
			string livelinkCgi,
			bool verifyServer,
			bool https,
			string additionalCookies)
			: base(serverName, port, userName, password, domain) 
        {
            // m_serverUrl is set only by the URL-taking constructors. Without it, RenewConnection
            // sends an empty URL and fails.
            m_serverUrl = serverUrl;
			m_https = https;
			m_livelinkCgi = livelinkCgi;
			m_verifyServer = verifyServer;
			m_additionalCookies = additionalCookies;
			m_httpUserName = null;
			m_httpUserPassword = null;
		}
        /// <summary>
		/// Creates a Probe session object for this host with a login cookie
		/// (previously retrieved from the host).
		/// </summary>
		public LLHttpSession(
			string serverUrl,string serverName,
			int port,
			string cookie,
			string livelinkCgi,
			bool verifyServer,
			bool https,
			string additionalCookies)
			: base(serverName, port, cookie)
		{
            m_serverUrl = serverUrl;
			m_https = https;
			m_livelinkCgi = livelinkCgi;
			m_verifyServer = verifyServer;
			m_additionalCookies = additionalCookies;
			m_httpUserName = null;
			m_httpUserPassword = null;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Default false.<br>
		/// Set this true to use SSL with the HTTP POST request.
		/// </summary>
		public bool Https
		{
			get{ return m_https; }
			set{ m_https = value; }
		}

		/// <summary>
		/// Default null.<br>
		/// Set this to a user name if you have a HTTP server that requires
		/// HTTP authentication with forms like <i>user@domain.com</i> using
		/// the method controlled by <code>LLHttp::s_httpAuthentication</code>.
		/// </summary>
		public string HttpUserName
		{
			get{ return m_httpUserName; }
			set{ m_httpUserName = value; }
		}

		/// <summary>
		/// Default null.<br>
		/// Set this to the HTTP authentication password if HttpUserName is set.
		/// </summary>
		public SecureString HttpUserPassword
		{
			get{ return m_httpUserPassword; }
			set{ m_httpUserPassword = value; }
		}

		/// <summary>
		/// Default "/livelink/livelink.exe"
		/// </summary>
		public string LivelinkCgi
		{
			// The getter returns the default path when unset, but the request builders read the
			// raw field, which may be null.
			get{ return m_livelinkCgi == null ? "/livelink/livelink.exe" : m_livelinkCgi; }
			set{ m_livelinkCgi = value; }
		}

		/// <summary>
		/// Default false.
		/// </summary>
		public bool VerifyServer
		{
			get{ return m_verifyServer; }
			set{ m_verifyServer = value; }
		}

		/// <summary>
		/// Default null;
		/// </summary>
		public string AdditionalCookies
		{
			set{ m_additionalCookies = value; }
		}

		#endregion

		#region implemented by subclasses

		protected override LapiRequest CreateLapiRequest(
			LLAssoc parameters,
			Encoding encoding,
			ServerTimeZoneConverter timeZoneConverter)
		{
			string userPass = string.Empty;

			// A null or empty password leaves userPass empty, so no secret string is created.
			if (m_httpUserPassword != null && m_httpUserPassword.Length > 0)
			{
				userPass = new string(SecureStringHelper.ReadSecureString(m_httpUserPassword));
			}

			LapiHttpRequest apiCgi = new LapiHttpRequest(
				ServerName,
				Port,
				m_livelinkCgi,
				m_httpUserName,
				userPass,
				m_https,
				m_verifyServer,
				parameters,
				encoding,
				timeZoneConverter,
				m_additionalCookies);

			apiCgi.ProxyCredentials = ProxyCredentials;
			return apiCgi;
		}

		protected override LapiRequest CreateLapiRequest(
			LLAssoc parameters,
			Stream fileData,
			string fileName,
			Encoding encoding,
			ServerTimeZoneConverter timeZoneConverter)
		{
			LapiHttpRequest apiCgi = new LapiHttpRequest(
				ServerName,
				Port,
				m_livelinkCgi,
				m_httpUserName,
				new string(SecureStringHelper.ReadSecureString(m_httpUserPassword)),
				m_https,
				m_verifyServer,
				parameters,
				fileData,
				fileName,
				encoding,
				timeZoneConverter,
				m_additionalCookies);

			apiCgi.ProxyCredentials = ProxyCredentials;
			return apiCgi;
		}

        /// <summary>
        /// Function to Renew the connection i.e retrieve new Cookie
        /// of logged in user from DALMEMEX
        /// </summary>
        /// <returns>Returns true on success else false for failure</returns>
        public bool RenewConnection()
        {            
            try
            {
                // Renewal is attempted only for sessions that already hold a cookie, so a
                // login-based session without one gets false.
                if(string.IsNullOrEmpty(Cookie))
                {
                    return false;
                }

                //if dalmemex account user exists and logged in successfully
                //retrieve new Cookie from DALMEMEX
                string llCookie;
                // A direct credential-based fetch is tried first. The DALMEMEX ticket path runs only
                // if that yields nothing.
                llCookie = DalmemexInfo.GetLLCookie(m_serverUrl);
                //No Cookie is retrieved then attempt to get llcookie from the DALMEMEX ticket
                if (string.IsNullOrEmpty(llCookie))
                {
                    // Building DalmemexInfo makes a network call to get the resource ID.
                    DalmemexInfo dalmemexInfo = new DalmemexInfo(m_serverUrl);
                    if (dalmemexInfo.IsSSOEnabled)
                    {
                        llCookie = dalmemexInfo.GetLLCookieFromDALMEMEXTicket();
                    }
                }

                //If Unable to get llCookie return false
                if (string.IsNullOrEmpty(llCookie))
                {
                    return false;
                }                
                
                // The stored cookie is replaced only after a non-empty cookie is obtained, so a
                // failed renewal keeps the old one.
                Cookie = llCookie;
                return true; //return success
            }
            catch
            {
                //suppress exception
            }
            //on failure return false
            return false;
        }

		#endregion
	}
}
