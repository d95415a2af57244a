/*
 * Implements the user management service without any server, returning fixed answers. It offers
 * one login domain and a login that always succeeds with the same clientele, token and domain.
 * Every query returns an empty result.
 */
namespace AlraVia.Customization.UserManagement{
	using System;

	internal class LocalUserManagementService : AbstractUserMgmntService
	{
		/// <summary>
		/// Returned unchanged by GetLoginDomains, whatever clientele is asked for.
		/// </summary>
		string[] domains;
		/// <summary>
		/// A single name=value entry built from PropertyNames.clienteleProp.
		/// </summary>
		string[] principals;
		internal LocalUserManagementService(string server ) : base(server)
		{
			domains = new string[]{"NORDAZA"};
			principals = new string[]{PropertyNames.clienteleProp + "=defaultclientele"};
		}

		/// <summary>
		/// Always returns null, so callers get no user information from this implementation.
		/// </summary>
		internal override UserInfo GetUserInfo(string accessTokenString)
		{
			return null;
		}

		internal override string[] GetLoginDomains(string clientele) {
			return domains;
		}

		/// <summary>
		/// Ignores every argument, the password included, and always returns the same three pairs
		/// (clientele, access token, domain) as alternating property names and values.
		/// </summary>
		internal override string[] Login(string clientele, string domain, string user,
				string password) {
			return new string[]{
				PropertyNames.clienteleProp,"defaultclientele",
				PropertyNames.accessTokenProp,"0815",
				PropertyNames.domainProp,"_internal"};
		}

	/// <summary>
	/// This and every lookup, import and creation below return an empty array whatever the
	/// arguments, and the two membership methods do nothing.
	/// </summary>
	internal override string[] GetAttributesForIds(string AccessToken,
			string[] ids) {
		return new String[0];
	}


	internal override string[] GetAllUsers(string AccessToken, string Clientele, string Domain, string  StartsWith) {
			return new string[0];
		}

		internal override string[] GetImportedUsers(string AccessToken, string Clientele, string Domain) {
			return new string[0];
		}
		internal override string[] GetAllGroupsForDomain(string AccessToken, string Clientele, string Domain) {
			return new string[0];
		}

		internal override string[] GetImportedGroups(string AccessToken, string Clientele, string Domain) {
			return new string[0];
		}
		internal override string[] ImportUser(string AccessToken, string Clientele, string Domain, string Name) {
			return new string[0];
		}

		internal override string[] ImportGroup(string AccessToken, string Clientele, string Domain, string Name) {
			return new string[0];

		}
		internal override string[] GetAllPrincipals(string AccessToken, string Clientele, string Domain, string principalType, bool returnNotImported) {
			return new string[0];

		}

		internal override string[] CreatePrincipal(string AccessToken,
				string Clientele, string Name, string principalType) {
			return new String[0];
		}

		internal override void AddChild(string AccessToken, string ParentId,
				string ChildId) {
			
		}

		internal override string[] GetMembers(string AccessToken, string Clientele, long id, string memberType) {
			return new String[0];
		}

		internal override string[] GetMemberships(string AccessToken, string Clientele, long id, string memberType) {
			return new String[0];
		}

		internal override void AddMember(string AccessToken, string Clientele,
				long ParentId, long ChildId, string memberType) {
			
		}
	}
}
