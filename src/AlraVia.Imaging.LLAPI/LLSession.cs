/*
 * Base for a server session that turns a function name and arguments into a request assoc, adds
 * authentication, and sends it through a LapiRequest that subclasses supply via CreateLapiRequest.
 * Authentication is a cookie or a user name and password, chosen by whether m_cookie is set when
 * CreateParameters runs. Cookie, server info, server version, encoding and time zone converter are
 * built lazily under one shared lock. Unless Encoding was set, the first Execute triggers a
 * GetServerInfo call, because Encoding derives from the server's reported character encoding.
 * Session and server-info calls use DefaultEncoding, since they can run before that encoding is
 * known.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using Nordaza.Clients.CommonLibrary;
using AlraVia.Imaging.LLAPI.Base;
using AlraVia.LLAPI.Utility;

namespace AlraVia.Imaging.LLAPI
{
	public abstract class LLSession
	{
		#region Exposed static members

		/// <summary>
		/// Single-byte encoding from code page LL_ASCII_CODEPAGE; GetEncoding returns it for any
		/// server encoding other than UTF-8.
		/// </summary>
		public static readonly Encoding EnglishEncoding = Encoding.GetEncoding(LL_ASCII_CODEPAGE);
		/// <summary>
		/// UTF-8 without a byte order mark. It is the fallback for DefaultEncoding and what
		/// GetEncoding returns when the server reports UTF-8.
		/// </summary>
		public static readonly Encoding UnicodeEncoding = new UTF8Encoding(false);

		#endregion

		#region Internal and private static constants

		internal const string USER_NAME_KEY = "_UserName";
		internal const string IMPERSONATED_USER_NAME_KEY = "_ImpersonateUser";
		/// <summary>
		/// The CHARACTERENCODING value in the server info that selects UnicodeEncoding.
		/// </summary>
		private const int LL_CHARACTER_ENCODING_UTF8 = 1;
		private const int LL_ASCII_CODEPAGE = 1252;
		/// <summary>
		/// Sent as _ClientVersion by SessionAlloc and SessionFree. It is also the only
		/// ServerVersion for which CreateFileParameters accepts files above Int32.MaxValue bytes.
		/// </summary>
		private const string LL971_VERSION_STRING = "9.7.1";

		#endregion

		#region Private fields

		private readonly string m_serverName;
		private readonly int m_port;
		private readonly string m_userName;
		/// <summary>
		/// Only the credential constructor assigns these, so a session built from a cookie keeps an
		/// empty SecureString and an empty domain.
		/// </summary>
		private readonly SecureString m_password = new SecureString();
		private readonly string m_domain = string.Empty;
		private string m_impersonatedUserName;
		private string m_impersonatedUserDomain;
		/// <summary>
		/// Once this is non-null, CreateParameters sends _Cookie instead of user name and password.
		/// </summary>
		private Cookie m_cookie;
		private bool m_forceTechnicalUser;
		private TimeZoneInfo m_serverTimeZone;
		private Encoding m_defaultEncoding;
		/// <summary>
		/// The two conversion modes live here only until m_timeZoneConverter exists.
		/// GetTimeZoneConverter copies them in, and the properties forward to the converter after
		/// that.
		/// </summary>
		private InputTimeZoneConversion m_inputTimeZoneConversion = InputTimeZoneConversion.UseKind;
		private OutputTimeZoneConversion m_outputTimeZoneConversion = OutputTimeZoneConversion.Utc;
		private ServerTimeZoneConverter m_timeZoneConverter;
		private LLAssoc m_serverInfo;
		private string m_serverVersion;
		private Encoding m_encoding;
		private string m_getServerInfoFunctionName = "GetServerInfo";
		/// <summary>
		/// Guards every lazy property. Monitor locks are reentrant, so a getter that reaches
		/// another lazy getter on the same thread, such as Encoding reaching ServerInfo, does not
		/// deadlock. A server call made inside one getter blocks the other getters on other
		/// threads.
		/// </summary>
		private readonly object m_initializationLock = new object();

		#endregion

		#region Constructors & destructors

		/// <summary>
		/// Every reference argument must be non-null; the port is stored without checks. No cookie
		/// is set, so requests carry user name and password until CookieObject is first read.
		/// </summary>
		protected LLSession(string serverName, int port, string userName, SecureString password, string domain)
		{
			if (serverName == null)
				throw new ArgumentNullException("serverName");

			if (userName == null)
				throw new ArgumentNullException("userName");

			if (password == null)
				throw new ArgumentNullException("password");

			if (domain == null)
				throw new ArgumentNullException("domain");

			m_serverName = serverName;
			m_port = port;
			m_userName = userName;
			m_password = password;
			m_domain = domain;
		}

		/// <summary>
		/// Assigning Cookie fills m_cookie at once, so GetCookie is never called and no user name
		/// is sent.
		/// </summary>
		protected LLSession(string serverName, int port, string cookie)
		{
			if (serverName == null)
				throw new ArgumentNullException("serverName");

			if (cookie == null)
				throw new ArgumentNullException("cookie");

			m_serverName = serverName;
			m_port = port;
			Cookie = cookie;
		}

		#endregion

		#region Public properties

		public string ServerName
		{
			[DebuggerStepThrough]
			get { return m_serverName; }
		}

		public int Port
		{
			[DebuggerStepThrough]
			get { return m_port; }
		}

		public string UserName
		{
			[DebuggerStepThrough]
			get { return m_userName; }
		}

		public SecureString Password
		{
			[DebuggerStepThrough]
			get { return m_password; }
		}

		public string Domain
		{
			[DebuggerStepThrough]
			get { return m_domain; }
		}

		public string ImpersonatedUserName
		{
			[DebuggerStepThrough]
			get { return m_impersonatedUserName; }
			[DebuggerStepThrough]
			set { m_impersonatedUserName = value; }
		}

		public string ImpersonatedUserDomain
		{
			[DebuggerStepThrough]
			get { return m_impersonatedUserDomain; }
			[DebuggerStepThrough]
			set { m_impersonatedUserDomain = value; }
		}

		/// <summary>
		/// On a credential session, the first read fetches a cookie from the server. Writing wraps
		/// the string in a new Cookie that has only Value set.
		/// </summary>
		public string Cookie
		{
			[DebuggerStepThrough]
			get { return CookieObject.Value; }
			[DebuggerStepThrough]
			set 
			{
				if(value == null)
					throw new ArgumentNullException("value");

				CookieObject = new Cookie { Value = value };
			}
		}

		/// <summary>
		/// Double-checked lazy init: the outer null test skips the lock once a cookie exists. After
		/// the first fetch, CreateParameters switches every later request from password to cookie
		/// authentication.
		/// </summary>
		public Cookie CookieObject
		{
			[DebuggerStepThrough]
			get 
			{
				if(m_cookie == null)
				{
					lock(m_initializationLock)
					{
						if (m_cookie == null)
						{
							m_cookie = GetCookie();
						}
					}
				}

				return m_cookie;
			}
			[DebuggerStepThrough]
			set 
			{
				if(value == null)
					throw new ArgumentNullException("value");

				m_cookie = value;
			}
		}

		/// <summary>
		/// Runs while m_initializationLock is held. Its server call goes out with m_cookie still
		/// null, so it authenticates with the password. Only the first element of the returned list
		/// is used.
		/// </summary>
		protected virtual Cookie GetCookie()
		{
			LLAssoc cookieInfo = (LLAssoc) new LapiUsers(this).GetCookieInfo()[0];

			return GetCookieFromAssoc(cookieInfo);
		}


		/// <summary>
		/// NAME and VALUE are always read; PATH, EXPIRES, SECURE and HTTPONLY are applied only when
		/// present. An EXPIRES that DateTime.TryParse rejects is ignored. A flag is true only when
		/// it equals 1, so a value of 2 gives false.
		/// </summary>
		public virtual Cookie GetCookieFromAssoc(LLAssoc cookieInfo)
		{
			if (cookieInfo == null)
				throw new ArgumentNullException("cookieInfo");

            Cookie result = new Cookie((LLString)cookieInfo["NAME"], (LLString)cookieInfo["VALUE"]);

			LLString value = cookieInfo.GetValue<LLString>("PATH");
			if(value != null) result.Path = value;

			value = cookieInfo.GetValue<LLString>("EXPIRES");
			DateTime expires;
			if (value != null && DateTime.TryParse(value, out expires)) result.Expires = expires;

			LLInteger iValue = cookieInfo.GetValue<LLInteger>("SECURE");
			if(iValue != null) result.Secure = iValue == 1;

			iValue = cookieInfo.GetValue<LLInteger>("HTTPONLY");
			if(iValue != null) result.HttpOnly = iValue == 1;

            // No domain is read from the assoc; the cookie's domain is the server name.
            result.Domain = m_serverName;

			return result;
		}

        #region dalmemexInfo
        /// <summary>
        /// Retrieves or sets the dalmemexInfo
        /// </summary>
        public DalmemexInfo dalmemexInfo { get; set; }
        #endregion

		/// <summary>
		/// When true, CreateParameters leaves out both impersonation keys even if they are set. It
		/// has no effect once a cookie exists.
		/// </summary>
		public bool ForceTechnicalUser
		{
			[DebuggerStepThrough]
			get { return m_forceTechnicalUser; }
			[DebuggerStepThrough]
			set { m_forceTechnicalUser = value; }
		}

		/// <summary>
		/// Defaults to this machine's local zone. The converter receives it when first built and is
		/// not rebuilt, so setting it after TimeZoneConverter was read does not change conversions.
		/// </summary>
		public TimeZoneInfo ServerTimeZone
		{
			[DebuggerStepThrough]
			get 
			{
				if (m_serverTimeZone == null)
				{
					lock (m_initializationLock)
					{
						if (m_serverTimeZone == null)
						{
							m_serverTimeZone = TimeZoneInfo.Local;
						}
					}
				}

				return m_serverTimeZone;
			}
			[DebuggerStepThrough]
			set 
			{
				if (value == null)
					throw new ArgumentNullException("value");

				m_serverTimeZone = value;
			}
		}

		public InputTimeZoneConversion InputTimeZoneConversion
		{
			[DebuggerStepThrough]
			get
			{
				// Reads the field once into a local, so the null test and the use see the same
				// converter.
				ServerTimeZoneConverter converter = m_timeZoneConverter;
				return converter == null ? m_inputTimeZoneConversion : converter.InputTimeZoneConversion;
			}
			[DebuggerStepThrough]
			set
			{
				ServerTimeZoneConverter converter = m_timeZoneConverter;
				if (converter == null)
					m_inputTimeZoneConversion = value;
				else
					converter.InputTimeZoneConversion = value;
			}
		}

		public OutputTimeZoneConversion OutputTimeZoneConversion
		{
			[DebuggerStepThrough]
			get
			{
				ServerTimeZoneConverter converter = m_timeZoneConverter;
				return converter == null ? m_outputTimeZoneConversion : converter.OutputTimeZoneConversion;
			}
			[DebuggerStepThrough]
			set
			{
				ServerTimeZoneConverter converter = m_timeZoneConverter;
				if (converter == null)
					m_outputTimeZoneConversion = value;
				else
					converter.OutputTimeZoneConversion = value;
			}
		}

		/// <summary>
		/// Timeout for connecting.
		/// </summary>
		public int ConnectionTimeout { [DebuggerStepThrough]get; [DebuggerStepThrough]set; }

		/// <summary>
		/// Timeout for sending and receiving.
		/// </summary>
		public int SendAndReceiveTimeout { [DebuggerStepThrough]get; [DebuggerStepThrough]set; }

		/// <summary>
		/// Used by SessionAlloc, SessionFree and GetServerInfo. GetServerInfo cannot use Encoding,
		/// because Encoding derives from the very server info it fetches.
		/// </summary>
		public Encoding DefaultEncoding
		{
			[DebuggerStepThrough]
			get 
			{
				if (m_defaultEncoding == null) 
				{
					lock (m_initializationLock)
					{
						if (m_defaultEncoding == null) 
						{
							m_defaultEncoding = UnicodeEncoding;
						}
					}
				}

				return m_defaultEncoding;
			}
			[DebuggerStepThrough]
			set 
			{
				if (value == null)
					throw new ArgumentNullException("value");

				m_defaultEncoding = value;
			}
		}

		public ServerTimeZoneConverter TimeZoneConverter
		{
			[DebuggerStepThrough]
			get 
			{
				if (m_timeZoneConverter == null)
				{
					lock (m_initializationLock)
					{
						if (m_timeZoneConverter == null)
						{
							m_timeZoneConverter = GetTimeZoneConverter();
						}
					}
				}

				return m_timeZoneConverter;
			}
		}

		/// <summary>
		/// The first read sends the server-info request; later reads return the cached assoc that
		/// ServerVersion and Encoding derive from.
		/// </summary>
		public LLAssoc ServerInfo
		{
			[DebuggerStepThrough]
			get 
			{
				if(m_serverInfo == null)
				{
					lock(m_initializationLock)
					{
						if (m_serverInfo == null)
						{
							m_serverInfo = GetServerInfo();
						}
					}
				}

				return m_serverInfo;
			}
		}

		public string GetServerInfoFunctionName
		{
			[DebuggerStepThrough]
			get { return m_getServerInfoFunctionName; }
			[DebuggerStepThrough]
			set 
			{
				// The name only matters for the first fetch, so changing it is refused once the
				// server info is cached.
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException("The name of the function getting server information must not be null or empty.");
				
				if(m_serverInfo != null)
					throw new InvalidOperationException("Livelink server information has been already retrieved.");

				m_getServerInfoFunctionName = value;
			}
		}
		
		/// <summary>
		/// Setting a version before the first read skips the server-info lookup for it; otherwise
		/// the getter takes SERVERVERSION from ServerInfo.
		/// </summary>
		public string ServerVersion
		{
			[DebuggerStepThrough]
			get 
			{
				if(m_serverVersion == null)
				{
					lock(m_initializationLock)
					{
						if (m_serverVersion == null)
						{
							m_serverVersion = GetServerVersion();
						}
					}
				}

				return m_serverVersion; 
			}
			[DebuggerStepThrough]
			set 
			{
				if(value == null)
					throw new ArgumentNullException("value");

				m_serverVersion = value; 
			}
		}

		/// <summary>
		/// Setting this avoids GetEncoding, and with it the server-info request that the first call
		/// would otherwise make.
		/// </summary>
		public Encoding Encoding
		{
			[DebuggerStepThrough]
			get 
			{
				if(m_encoding == null)
				{
					lock(m_initializationLock)
					{
						if (m_encoding == null)
						{
							m_encoding = GetEncoding();
						}
					}
				}

				return m_encoding; 
			}
			[DebuggerStepThrough]
			set 
			{
				if(value == null)
					throw new ArgumentNullException("value");

				m_encoding = value; 
			}
		}

		#endregion

		#region Public calling functions

		/// <summary>
		/// For an LLHttpSession failing with the status code tested below, the connection is
		/// renewed and the call is retried once with freshly built parameters. If renewal returns
		/// false or the status differs, the exception is rethrown.
		/// </summary>
		public virtual LLResponseAssoc Execute(string functionName, params KeyValuePair<LLValue, LLValue>[] inParameters)
		{
			if (functionName == null)
				throw new ArgumentNullException("functionName");

			try
			{
				return Call(CreateParameters(functionName, inParameters));
			}
			catch (LapiFunctionException ex)
			{
				if (this is LLHttpSession && ex.StatusLong == -2147482642L)
				{
					Trace.WriteLine(ex.Message);
					Trace.WriteLine("Renewing Connection...");
					if ((this as LLHttpSession).RenewConnection())
						return Call(CreateParameters(functionName, inParameters));
					throw ex;
				}
				throw ex;
			}
		}

		public virtual LLResponseAssoc Execute(string functionName, List<KeyValuePair<LLValue, LLValue>> inParameters)
		{
			return Execute(functionName, inParameters.ToArray());
		}

		/// <summary>
		/// Adds the password if needed, then builds the request with Encoding and
		/// TimeZoneConverter, either of which may first trigger a server call. It then sets the
		/// timeouts, and sends and reads the response inside a ServerCallLimiter. The finally
		/// closes the request on success and failure alike.
		/// </summary>
		protected virtual LLResponseAssoc Call(LLAssoc parameters)
		{
			LapiRequest request = null;

			try
			{
				AddSecretParameters(parameters);

				request = CreateLapiRequest(parameters, Encoding, TimeZoneConverter);

				LLResponseAssoc responseAssoc;
				using(new ServerCallLimiter())
				{
					request.ConnectionTimeout = ConnectionTimeout;
					request.SendAndReceiveTimeout = SendAndReceiveTimeout;

					request.Send();
					responseAssoc = request.GetResponseAssoc();
				}

				return responseAssoc;
			}
			finally
			{
				if(request != null) request.Close();
			}
		}

		public virtual LLResponseAssoc Execute(string functionName, out Stream contentStream, params KeyValuePair<LLValue, LLValue>[] inParameters)
		{
			if (functionName == null)
				throw new ArgumentNullException("functionName");

			return Call(CreateParameters(functionName, inParameters), out contentStream);
		}

		/// <summary>
		/// Unlike the other Call overloads, this closes the request only when something throws. On
		/// success the request stays open and the response is returned along with contentStream.
		/// </summary>
		protected virtual LLResponseAssoc Call(LLAssoc parameters, out Stream contentStream)
		{
			LapiRequest request = null;

			try
			{
				AddSecretParameters(parameters);

				request = CreateLapiRequest(parameters, Encoding, TimeZoneConverter);

				LLResponseAssoc responseAssoc;
				using(new ServerCallLimiter())
				{
					request.ConnectionTimeout = ConnectionTimeout;
					request.SendAndReceiveTimeout = SendAndReceiveTimeout;

					request.Send();
					responseAssoc = request.OpenContent(out contentStream);
				}

				return responseAssoc;
			}
			catch
			{
				if(request != null) request.Close();

				throw;
			}
		}

		public virtual LLResponseAssoc Execute(string functionName, Stream fileData, string fileName, DateTime createdDate, DateTime modifiedDate, params KeyValuePair<LLValue, LLValue>[] inParameters)
		{
			if (functionName == null)
				throw new ArgumentNullException("functionName");

			if (fileData == null)
				throw new ArgumentNullException("fileData");

			if (fileName == null)
				throw new ArgumentNullException("fileName");

			// The ordinary parameters get the file's attributes under FileAttributes and its name
			// under FilePath before the stream is handed to the request.
			LLAssoc parameters = CreateParameters(functionName, inParameters);
			LLAssoc fileParameters = CreateFileParameters(functionName, fileData, fileName, createdDate, modifiedDate);
			AddFileInputParameters(parameters, fileName, fileParameters);

			return Call(parameters, fileName, fileData);
		}

		protected virtual LLResponseAssoc Call(LLAssoc parameters, string fileName, Stream fileData)
		{
			LapiRequest request = null;

			try
			{
				AddSecretParameters(parameters);

				request = CreateLapiRequest(parameters, fileData, fileName, Encoding, TimeZoneConverter);

				LLResponseAssoc responseAssoc;
				using(new ServerCallLimiter())
				{
					request.ConnectionTimeout = ConnectionTimeout;
					request.SendAndReceiveTimeout = SendAndReceiveTimeout;

					request.Send();
					responseAssoc = request.GetResponseAssoc();
				}

				return responseAssoc;
			}
			finally
			{
				if(request != null) request.Close();
			}
		}

		#endregion

		#region Protected calling functions

		/// <summary>
		/// Every request starts with the connection, API, request, legacy-call and domain keys.
		/// Authentication tests the m_cookie field, not CookieObject, so building parameters never
		/// fetches a cookie. With a cookie only _Cookie is added. Otherwise it adds user name,
		/// clear-text password and, unless ForceTechnicalUser is set, any impersonation user and
		/// domain. Caller pairs come last, and a null array adds none.
		/// </summary>
		protected virtual LLAssoc CreateParameters(string functionName, params KeyValuePair<LLValue, LLValue>[] inParameters)
		{
			LLAssoc result = new LLResponseAssoc
						{
							{ "_ConnectionName", new LLString() },
							{ "_ApiName", new LLString(functionName) },
							{ "_Request", new LLString("llweb") },
							{ "_AllowLegacyAPICalls", new LLInteger(1) },
                            { "_DomainName", new LLString(m_domain) },
						};

			if (m_cookie != null)
			{
				result.Add("_Cookie", new LLString(Cookie));
			}
			else
			{
				result.Add(USER_NAME_KEY, new LLString(m_userName));
                result.Add("_UserPassword", new LLString(new string(SecureStringHelper.ReadSecureString(m_password))));

				if (!m_forceTechnicalUser)
				{
					if (m_impersonatedUserName != null)
					{
						result.Add(IMPERSONATED_USER_NAME_KEY, new LLString(m_impersonatedUserName));
					}

					if(m_impersonatedUserDomain != null)
					{
						result.Add("_ImpersonateUserDomain", new LLString(m_impersonatedUserDomain));
					}
				}
			}

			if(inParameters != null)
			{
				foreach (KeyValuePair<LLValue, LLValue> pair in inParameters)
				{
					result.Add(pair.Key, pair.Value);
				}
			}

			return result;
		}

		protected virtual LLAssoc CreateFileParameters(string functionName, Stream fileData, string fileName, DateTime createdDate, DateTime modifiedDate)
		{
			LLAssoc fileArguments = new LLAssoc
							{
								{ "Creator", null },
								{ "CreatedDate", new LLDate(createdDate) },
								{ "ResourceForkSize", new LLInteger() },
								{ "FinderFlags", new LLInteger() },
								{ "FileName", new LLString(fileName) },
								{ "ModifiedDate", new LLDate(modifiedDate) },
								{ "Platform", new LLInteger(2) },
								{ "Type", null }
							};
			
			// Up to Int32.MaxValue (2,147,483,647) the size is an LLInteger. A larger size, such
			// as 3,000,000,000, becomes an LLLong only when ServerVersion equals
			// LL971_VERSION_STRING; any other version throws. Reading ServerVersion here can
			// itself trigger a server call.
			long fileSize = fileData.Length;
			if (fileSize > Int32.MaxValue)
			{
				if (ServerVersion != LL971_VERSION_STRING)
					throw new LapiException("Error.LivelinkDoesNotSupportBigFiles", functionName, ServerVersion);

				fileArguments.Add("DataForkSize", new LLLong(fileData.Length));
			}
			else
			{
				fileArguments.Add("DataForkSize", new LLInteger((int)fileData.Length));
			}

			return fileArguments;
		}

		protected virtual void AddFileInputParameters(LLAssoc parameters, string fileName, LLAssoc fileParameters)
		{
			parameters.Add("FileAttributes", fileParameters);
			parameters.Add("FilePath", new LLString(fileName));
		}

		[DebuggerStepThrough]
        protected virtual void AddSecretParameters(LLDictionaryBase parameters)
		{
			// Adds the password only while no cookie exists and only when the key is absent, so it
			// does not duplicate what CreateParameters already added.
			if(m_cookie == null && !parameters.ContainsKey("_UserPassword"))
			{
                parameters.Add("_UserPassword", new LLString(new string(SecureStringHelper.ReadSecureString(m_password))));
			}
		}

		#endregion

		#region Session functions

		public virtual void SessionAlloc()
		{
			LapiRequest request = null;

			try
			{
				LLAssoc fileArguments = CreateParameters("SessionAlloc");
				
				AddSecretParameters(fileArguments);

				// The response of SessionAlloc is read but not used.
				fileArguments.Add("ApiVersion", new LLInteger(100));
				fileArguments.Add("_ClientVersion", new LLString(LL971_VERSION_STRING));

				request = CreateLapiRequest(fileArguments, DefaultEncoding, TimeZoneConverter);
				LLResponseAssoc responseAssoc;
				using (new ServerCallLimiter())
				{
					request.ConnectionTimeout = ConnectionTimeout;
					request.SendAndReceiveTimeout = SendAndReceiveTimeout;

					request.Send();
					responseAssoc = request.GetResponseAssoc();
				}
			}
			catch (WebException ex)
			{
				// When an HTTP proxy demands authentication, this asks the system proxy which
				// proxy serves the server's URL, built with the session's scheme, host and port.
				// It prompts for credentials for that proxy host, stores them in
				// LLHttpSession.ProxyCredentials, which all HTTP sessions share, and calls again.
				// Each repeated 407 prompts again, and a cancelled prompt rethrows.
				if (this is LLHttpSession && ex.Response is HttpWebResponse && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
				{
                    UriBuilder uriHelper = new UriBuilder((this as LLHttpSession).Https ? System.Uri.UriSchemeHttps : System.Uri.UriSchemeHttp, this.ServerName, this.Port);
					Uri proxyUrl = WebRequest.GetSystemWebProxy().GetProxy(uriHelper.Uri);

					NetworkCredential credentials = null;

					if (CredUIPrompt.GetCredentials(proxyUrl.Host, out credentials))
					{
						LLHttpSession.ProxyCredentials = credentials;
						SessionAlloc();
					}
					else
					{
						throw ex;
					}
				}
				else
				{
					throw ex;
				}
			}
			finally
			{
				if(request != null) request.Close();
			}
		}

		public virtual void SessionFree()
		{
			LLAssoc fileArguments = CreateParameters("SessionFree");

			AddSecretParameters(fileArguments);

            fileArguments.Add("_ClientVersion", new LLString(LL971_VERSION_STRING));

			// The request is created before the try, so the finally only runs for a request that
			// exists.
			LapiRequest request = CreateLapiRequest(fileArguments, DefaultEncoding, TimeZoneConverter);
			LLResponseAssoc responseAssoc;
			try
			{
				using (new ServerCallLimiter())
				{
					request.ConnectionTimeout = ConnectionTimeout;
					request.SendAndReceiveTimeout = SendAndReceiveTimeout;

					request.Send();
					responseAssoc = request.GetResponseAssoc();
				}
			}
			finally
			{
				request.Close();
			}
		}

		#endregion

		#region Private initialization functions

		[Obsolete("Disused. Do not use it. It is not called anymore.")]
		protected virtual void InitializeFromServerInfo()
		{
			m_serverInfo = GetServerInfo();
			ServerVersion = GetServerVersion();
			Encoding = GetEncoding();
		}

		/// <summary>
		/// Gets information about the server. Generally, this should not be done, as other functions call it behind the scenes.
		/// </summary>
		public virtual LLAssoc GetServerInfo()
		{
			LapiRequest request = null;

			try
			{
				LLAssoc fileArguments = CreateServerInfoParameters();

				AddSecretParameters(fileArguments);

				request = CreateLapiRequest(fileArguments, DefaultEncoding, TimeZoneConverter);
				LLResponseAssoc responseAssoc;
				using (new ServerCallLimiter())
				{
					request.ConnectionTimeout = ConnectionTimeout;
					request.SendAndReceiveTimeout = SendAndReceiveTimeout;

					request.Send();
					responseAssoc = request.GetResponseAssoc();					

					// extract the serverinfos from the responseassoc
					return ExtractServerInfo(responseAssoc);
				}
			}
			catch (WebException ex)
			{
                if (this is LLHttpSession && ex.Response is HttpWebResponse && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
				{
                    UriBuilder uriHelper = new UriBuilder((this as LLHttpSession).Https ? System.Uri.UriSchemeHttps : System.Uri.UriSchemeHttp, this.ServerName, this.Port);
					Uri proxyUrl = WebRequest.GetSystemWebProxy().GetProxy(uriHelper.Uri);

					NetworkCredential credentials = null;

					if (CredUIPrompt.GetCredentials(proxyUrl.Host, out credentials))
					{
						LLHttpSession.ProxyCredentials = credentials;
						return GetServerInfo();
					}
					else
					{
						throw ex;
					}
				}
				else
				{
                    throw ex;
				}
			}
			finally
			{
				if(request != null) request.Close();
			}
		}

		protected virtual LLAssoc CreateServerInfoParameters()
		{
			return CreateParameters(GetServerInfoFunctionName);
		}

		protected virtual LLAssoc ExtractServerInfo(LLResponseAssoc response)
		{
			return (LLAssoc)response["SERVERINFO"];
		}

		protected virtual string GetServerVersion()
		{
			LLString llstr = (LLString)ServerInfo["SERVERVERSION"];
            return (string)llstr;
		}

		protected virtual Encoding GetEncoding()
		{
			// A CHARACTERENCODING of 1 selects UTF-8; any other value, such as 0, selects the code
			// page encoding.
			if ((int)(LLInteger)ServerInfo["CHARACTERENCODING"] != LL_CHARACTER_ENCODING_UTF8)
				return EnglishEncoding;

			return UnicodeEncoding;
		}

		/// <summary>
		/// Seeds the converter with the modes stored so far, so values set before it exists carry
		/// over.
		/// </summary>
		protected virtual ServerTimeZoneConverter GetTimeZoneConverter()
		{
			ServerTimeZoneConverter result = new ServerTimeZoneConverter(ServerTimeZone)
			{
				InputTimeZoneConversion = m_inputTimeZoneConversion,
				OutputTimeZoneConversion = m_outputTimeZoneConversion
			};

			return result;
		}

		#endregion

		#region CreateLapiRequst

		/// <summary>
		/// Subclasses pick the transport; the base class sets timeouts, sends, reads and closes the
		/// returned request.
		/// </summary>
		protected abstract LapiRequest CreateLapiRequest(LLAssoc parameters, Encoding encoding, ServerTimeZoneConverter timeZoneConverter);

		protected abstract LapiRequest CreateLapiRequest(LLAssoc parameters, Stream fileData, string fileName, Encoding encoding, ServerTimeZoneConverter timeZoneConverter);


		#endregion
	}
}
