/*
 * Implements the user management service over three web service proxies (authentication,
 * user/group and principal), all pointed at the same server URL. Each method forwards its
 * arguments to one proxy call. Most methods catch any failure, write it to CafeLog and rethrow it
 * as an IXUserManagementException with a numeric code and the arguments that identify the request.
 * Creating an instance also installs a certificate validation callback on ServicePointManager,
 * which applies to every HTTPS connection in the application domain.
 */
namespace AlraVia.Customization.UserManagement{
	using System;
	using AlraVia.Cafe.Util;
	using AlraVia.Customization.UserManagement.Exceptions;

	internal class RemoteUserManagementService : AbstractUserMgmntService
	{
		/// <summary>
		/// The proxies are internal and can be reassigned, which is why several methods test them
		/// for null and then return an empty array.
		/// </summary>
		internal AlraVia.UserManagementServer.ServiceInterfaceUserGroup service;
		internal AlraVia.AuthenticationServer.ServiceInterfaceAuthentication authenticationServer;
		internal AlraVia.UserManagementPrincipalServer.ServiceInterfacePrincipal principalService;

		internal RemoteUserManagementService(string server ) : base(server)
		{
			authenticationServer = new AlraVia.AuthenticationServer.ServiceInterfaceAuthentication();
			service = new AlraVia.UserManagementServer.ServiceInterfaceUserGroup();
			principalService = new AlraVia.UserManagementPrincipalServer.ServiceInterfacePrincipal();
			// Assigning this static property replaces any callback registered earlier, and each
			// new instance assigns it again.
			System.Net.ServicePointManager.ServerCertificateValidationCallback = 
				new System.Net.Security.RemoteCertificateValidationCallback (
				RemoteUserManagementService.TrustAllCertificatePolicyCallback );
			authenticationServer.Url = server;
			service.Url = server;
			principalService.Url = server;
		}

		/// <summary>
		/// Accepts a server certificate only when sslPolicyErrors is None; any name mismatch, chain
		/// error or missing certificate makes the connection fail.
		/// </summary>
		internal static bool TrustAllCertificatePolicyCallback(Object sender, 
			System.Security.Cryptography.X509Certificates.X509Certificate certificate, 
			System.Security.Cryptography.X509Certificates.X509Chain chain, 
			System.Net.Security.SslPolicyErrors sslPolicyErrors) 
		{
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}

		/*
		 * Replaces the server in an URL with a different name
		 */
		private string ReplaceServer(string url, string newserver ) 
		{
			int start = url.IndexOf("://");
			if (start > 0)
			{
				start = start + 3;
			} 
			else 
			{
				start = 0;
			}

			int end = url.IndexOf("/", start);

			if (end < 0)
			{
				end = url.Length;
			}

			String newurl = url.Substring(0, start);
			// replace server name 
			newurl += newserver;
			// add rest of url
			newurl += url.Substring(end);
			return newurl;
		}

		/**
		 * Returns the server from an url.
		 */
		private String GetServerFromUrl(String url) 
		{
			int start = url.IndexOf("://");
			if (start > 0) 
			{
				start = start + 3;
			} 
			else 
			{
				start = 0;
			}

			int end = url.IndexOf("/", start);
			if (end < 0) 
			{
				end = url.Length;
			}

			String server = url.Substring(start, end - start);
			return server;
		}


		internal override UserInfo GetUserInfo(string accessTokenString)
		{
			// Token validation is not caught here, so a failure reaches the caller as the proxy's
			// own exception.
			AccessInfo accessInfo = new AccessInfo(authenticationServer.validate(accessTokenString));
			AccessToken accessToken = new AccessToken(accessTokenString);
			UserInfo userInfo = new UserInfo(accessToken, accessInfo, accessInfo.Locale);
			return userInfo;
		}

		internal override string[] GetLoginDomains(string clientele) {
			string[] ret;
			try{
				// Any exception from the server call yields a fixed two-domain list instead of an
				// error.
				ret = authenticationServer.getLoginDomainsForClientele(clientele);
			} catch {
				return new string[]{"_internal","NORDAZA"};
			}
			return ret;
		}

		internal override string[] Login(string clientele, string domain, string user,
				string password) {
			try
			{
				// login to external server
				LogType logType = LogType.Info;
				// The log line names the URL, clientele, domain and user; the password goes to
				// authenticate but is never logged.
				String mesg = "Authenticating to UMS with URL '{0}', clientele '{1}', domain '{2}' and user '{3}'";
				object[] args = new object[]{authenticationServer.Url, clientele, domain, user};
				CafeLog.WriteMessage(logType, mesg, args);
				String[] ret = authenticationServer.authenticate(clientele, domain, user, password);
				return ret;
			}
			catch (Exception e)
			{
				// Any exception from the call becomes code 50001, carrying user, domain and
				// clientele.
				throw new IXUserManagementException(50001, e, user, domain, clientele);
			}
		}
		internal override string[] GetAttributesForIds(string AccessToken,
			string[] ids) {
			try {
				// A null proxy falls through to the empty array instead of throwing; the query
				// methods below follow the same pattern.
				if (service != null) {
					return service.getAttributesForIds(AccessToken, ids);
				}
			} catch (Exception e) {

				// The original exception is logged before it is wrapped, so it is recorded even if
				// the caller discards the wrapper.
				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50004, e);
			}
			return new String[0];
		}


		internal override string[] GetAllUsers(string AccessToken, string Clientele, string Domain, string  StartsWith) {
			try {
				if (service != null) {
					return service.getAllUsers(AccessToken, Clientele, Domain, StartsWith);
				}
			} catch (Exception e) {

				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50001, e, StartsWith, Domain, Clientele);
			}
			return new String[0];
		}

		internal override string[] GetImportedUsers(string AccessToken, string Clientele, string Domain) {
			try {
				if (service != null) {
					return service.getImportedUsers(AccessToken, Clientele, Domain);
				}
			} catch (Exception e) {

				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50005, e, Domain, Clientele);
			}
			return new String[0];
		}

		internal override string[] GetAllGroupsForDomain(string AccessToken, string Clientele, string Domain) {
			try {
				if (service != null) {
					return service.getAllGroupsForDomain(AccessToken, Clientele, Domain);
				}
			} catch (Exception e) {

				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50006, e, Domain, Clientele);
			}
			return new String[0];
		}

		internal override string[] GetImportedGroups(string AccessToken, string Clientele, string Domain) {
		try {
			if (service != null) {
				return service.getImportedGroups(AccessToken, Clientele, Domain);
			}
		} catch (Exception e) {

			CafeLog.WriteMessage(LogType.Error, e, true);
			// Uses the same code, 50005, as GetImportedUsers, so the code alone does not tell the
			// two calls apart.
			throw new IXUserManagementException(50005, e, Domain, Clientele);
		}
			return new String[0];
		}
		/// <summary>
		/// ImportUser and ImportGroup catch nothing, so proxy exceptions reach the caller unwrapped
		/// and unlogged.
		/// </summary>
		internal override string[] ImportUser(string AccessToken, string Clientele, string Domain, string Name) {
			if (service != null) {
				return service.importUser(AccessToken, Clientele, Domain, Name);
			}
			return new String[0];
		}

		internal override string[] ImportGroup(string AccessToken, string Clientele, string Domain, string Name) {
			if (service != null) {
				return service.importGroup(AccessToken, Clientele, Domain, Name);
			}
			return new String[0];
		}

		internal override string[] GetAllPrincipals(string AccessToken, string Clientele, string Domain, string principalType, bool returnNotImported) {
			try {
				if (principalService != null) {
					// True selects getAll, which includes principals not yet imported; false
					// restricts the result to getAllImported.
					if (returnNotImported) {
						return principalService.getAll(AccessToken, Clientele, Domain, principalType);
					} else {
						return principalService.getAllImported(AccessToken, Clientele, Domain, principalType);
					}

				}
			} catch (Exception e) {
				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50007, e, principalType, Domain, Clientele);
			}
			return new String[0];
		}

		internal override string[] CreatePrincipal(string AccessToken, string Clientele, string Name, string principalType) {

			try {
				// Passes an empty String array as the last argument.
				return principalService.createPrincipal(AccessToken, Clientele, Name, principalType, new String[0]);
			} catch (Exception e) {

				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50001, e, principalType, Name, Clientele);
			}
		}

		internal override void AddChild(string AccessToken, string ParentId,
		string ChildId) {
			try {
				// Always uses the member type "MemberRT", and the parent and child IDs are passed
				// as given.
				principalService.addMember(AccessToken, ParentId, ChildId, "MemberRT");
			} catch (Exception e) {

				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50003, e, ParentId, ChildId);
			}
		}

		internal override string[] GetMembers(string AccessToken, string Clientele, long ParentId, string memberType) {
			try {
				// The numeric ID is sent as its decimal string, e.g. 42 becomes "42"; Clientele is
				// not passed on.
				return principalService.getMembers(AccessToken, ParentId.ToString(), memberType);
			} catch (Exception e) {

				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50020, e, ParentId.ToString());
			}
		}

		internal override string[] GetMemberships(string AccessToken, string Clientele, long ChildId, string memberType) {
			try {
				// Mirrors GetMembers in the other direction: the child ID goes out as a string and
				// failures become code 50021.
				return principalService.getMemberships(AccessToken, ChildId.ToString(), memberType);
			} catch (Exception e) {

				CafeLog.WriteMessage(LogType.Error, e, true);
				throw new IXUserManagementException(50021, e, ChildId.ToString());
			}
		}

		internal override void AddMember(string AccessToken, string Clientele,
				long ParentId, long ChildId, string memberType)
		{
		}
	}
}
