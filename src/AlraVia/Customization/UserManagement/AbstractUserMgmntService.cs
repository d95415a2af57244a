using System;
using System.Collections.Generic;

namespace AlraVia.Customization.UserManagement
{
    /// <summary>
    /// Base for the service connectors. Every member is abstract, so a concrete connector must
    /// implement the whole contract, and the only state kept here is the server value from the
    /// constructor.
    /// </summary>
    abstract class AbstractUserMgmntService
    {
        /// <summary>
        /// Private, so derived connectors cannot read it and must keep their own copy if they need
        /// the server. It is assigned only in the constructor.
        /// </summary>
        private string server;
        /// <summary>
        /// Get the user information for an access token.
        /// </summary>
        /// <param name="accessTokenString"></param>
        internal abstract UserInfo GetUserInfo(string accessTokenString);

        /// <summary>
        /// Get all login Domains from the the server.
        /// </summary>
        /// <param name="clientele">client_ticket</param>
        /// <returns>string[]  of domains</returns>
        internal abstract string[] GetLoginDomains(string clientele);

        /// <summary>
        /// Login user.
        /// </summary>
        /// <param name="clientele">client_ticket</param>
        /// <param name="domain">domain name</param>
        /// <param name="user">user name</param>
        /// <param name="password">password</param>
        /// <returns>string[]  </returns>
        internal abstract string[] Login(string clientele, string domain, string user, string password);

        /// <summary>
        /// Gets  the attribute users for the id list. 
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="ids">List of IDs</param>
        /// <returns>string[] of users</returns>
        internal abstract string[] GetAttributesForIds(string AccessToken, string[] ids);


        /// <summary>
        /// Returns a list of users which starts with the prefix string
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client</param>
        /// <param name="Domain">Domain</param>
        /// <param name="StartsWith">Pattern begining with</param>
        /// <returns>string[] of user names</returns>
        internal abstract string[] GetAllUsers(string AccessToken, string Clientele, string Domain, string StartsWith);
   
      
        /// <summary>
        /// Get all the Imported users on the server.
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client ticket</param>
        /// <param name="Domain">Domain</param>
        /// <returns>string[] of users</returns>
        internal abstract string[] GetImportedUsers(string AccessToken, string Clientele, string Domain);


        /// <summary>
        /// Returns a list of groups for the domain
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client</param>
        /// <param name="Domain">Domain</param>
        /// <returns>string[] of group names</returns>
        internal abstract string[] GetAllGroupsForDomain(string AccessToken, string Clientele, string Domain);

        /// <summary>
        /// Returns a list of imported groups
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client</param>
        /// <param name="Domain">Domain</param>
        /// <returns>string[] of groups</returns>
        internal abstract string[] GetImportedGroups(string AccessToken, string Clientele, string Domain);

        /// <summary>
        /// method for importing a user
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client</param>
        /// <param name="Domain">Domain</param>
        /// <param name="Name">Principal name</param>
        /// <returns>string[] of principal information</returns>
        internal abstract string[] ImportUser(string AccessToken, string Clientele,string Domain, string Name);

                /// <summary>
        /// method for importing a group
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client</param>
        /// <param name="Domain">Domain</param>
        /// <param name="Name">Principal name</param>
        /// <returns>Array of strings with the id - name - type - imported? </returns>
        internal abstract string[] ImportGroup(string AccessToken, string Clientele, string Domain, string Name);

        /// <summary>
        /// Get users and or groups.  
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client</param>
        /// <param name="Domain">Domain</param>
        /// <param name="principalType">Type of principal [group | user ]</param>     
        /// <param name="returnNotImported">true- return all user/group false-return imported.</param>       
        /// <returns>Array of strings with the id - name - type - imported? </returns>
        internal abstract string[] GetAllPrincipals(string AccessToken, string Clientele, string Domain, string principalType,bool returnNotImported);

        /// <summary>
        /// Method to create user or member on the  connect server. 
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">clientele server</param>
        /// <param name="Name">Name of the user or group</param>
        /// <param name="principalType">Type of principal could be group or user</param>
        /// <returns>[user|group], Principal id, Principal name</returns>
        internal abstract string[] CreatePrincipal(string AccessToken, string Clientele,string Name, string principalType);

        /// <summary>
        /// Add a child to a group.
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="ParentId">Parent id</param>
        /// <param name="ChildId">Child Id</param>
        internal abstract void AddChild(string AccessToken, string ParentId, string ChildId);

        /// <summary>
        /// Get the groups or users for a group
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client</param>
        /// <param name="id">Group id </param>
        /// <param name="memberType">Type of group to get (user or group)</param>
        /// <returns>Array of all strings ids</returns>
        internal abstract string[] GetMembers(string AccessToken, string Clientele, long id, string memberType);

        /// <summary>
        /// Get the groups that a user or group belongs to.
        /// </summary>
        /// <param name="AccessToken">Access Token</param>
        /// <param name="Clientele">Client</param>
        /// <param name="id">id to to look for</param>
        /// <param name="memberType">user or group</param>
        internal abstract string[] GetMemberships(string AccessToken, string Clientele, long id, string memberType);
        /// <summary>
        /// Membership counterpart to AddChild, but this one takes the parent and child ids as long
        /// while AddChild takes them as strings. Connectors must convert ids consistently so both
        /// paths address the same principals. memberType follows the same user or group choice as
        /// GetMembers and GetMemberships.
        /// </summary>
        internal abstract void AddMember(string AccessToken, string Clientele,long PerntId, long ChildId, string memberType);

        /// <summary>
        /// Internal, so only connectors in this assembly can derive from the class, and each must
        /// pass its server through base(server). The value is stored as given, with no check for
        /// null or empty.
        /// </summary>
        internal AbstractUserMgmntService(string server)
        {
            this.server = server;
        }
    }
}
