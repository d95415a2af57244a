using System.Security;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// The connection details a session manager (ILapiManager) opens a content server session
	/// with: the login, the server (host and port for a direct connection, the CGI url for a url
	/// connection), the certificate check, the HTTP login, and the cookies of an existing session.
	/// </summary>
	public class LLConnectInfo
	{
		public string user;
		public SecureString password;
		public string host;
		public int port;
		public string cgi;
		public bool https;
		public bool checkserver;
		public string certroot;
		public ConnectionType contype;
		public string domain;
		public bool usewincreds;
		public string httpuser;
		public SecureString httppwd;
		public string cookie;
		public string tptcookie;
		public bool twoFactorAuthentication;

		public LLConnectInfo(string user, SecureString password, string host, int port, string cgi, bool https, bool checkserver, string certroot,
			ConnectionType contype, string domain, bool usewincreds, string httpuser, SecureString httppwd)
		{
			this.user = user;
			this.password = password;
			this.host = host;
			this.port = port;
			this.cgi = cgi;
			this.https = https;
			this.checkserver = checkserver;
			this.certroot = certroot;
			this.contype = contype;
			this.domain = domain ?? string.Empty;
			this.usewincreds = usewincreds;
			this.httpuser = httpuser;
			this.httppwd = httppwd ?? new SecureString();
		}

		/// <summary>
		/// Takes the connection details of the login settings.
		/// </summary>
		public LLConnectInfo(Config config)
			: this(config.User, config.Password, config.Server, config.Port, config.Url, config.Https, config.CheckCert, config.CertFolder,
				config.ConnectionType, config.Domain, config.UseWindowsCredentials, config.HttpUser, config.HttpPassword)
		{
			twoFactorAuthentication = config.TwoFactorAuthentication;
		}

		/// <summary>
		/// True when other reaches the same server as the same user, so that its session can be
		/// used again.
		/// </summary>
		public bool IsSame(LLConnectInfo other)
		{
			return other != null
				&& other.user == user
				&& other.host == host
				&& other.port == port
				&& other.cgi == cgi
				&& other.https == https
				&& other.contype == contype
				&& other.domain == domain
				&& other.usewincreds == usewincreds
				&& other.cookie == cookie
				&& Text(other.password) == Text(password);
		}

		private static string Text(SecureString value)
		{
			return value == null ? null : new string(Nordaza.Clients.CommonLibrary.SecureStringHelper.ReadSecureString(value));
		}
	}
}
