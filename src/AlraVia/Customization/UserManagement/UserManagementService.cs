/*
 * Keeps one process-wide logged-in UserManagementDirectory. The Login overloads build a directory,
 * log it in and register it as CurrentDirectory, and Logout logs it out and clears the slot. A
 * second Login while one is registered throws, so callers must call Logout in between.
 * GetDirectory builds a directory without logging in or registering it.
 */
using System;
using AlraVia.Cafe.Exceptions;

namespace AlraVia.Customization.UserManagement
{
    /// <summary>
    /// Handles authentication service inquiries. 
    /// </summary>
    public class UserManagementService
    {
        /// <summary>
        /// the default clientele for the user management system
        /// </summary>
        public static readonly string defaultClientele = "defaultclientele";
        /// <summary>
        /// Constructor is hidden, because all members are static.
        /// </summary>
        private UserManagementService()
        {

        }

        /// <summary>
        /// Set by a Login and cleared by Logout; while it is non-null, both Login overloads refuse
        /// to run.
        /// </summary>
        static UserManagementDirectory currentDirectory = null;
        /// <summary>
        /// Creates a directory for the given server url and clientele.
        /// </summary>
        /// <param name="serverurl"></param>
        /// <param name="clientele"></param>
        /// <returns></returns>
        public static UserManagementDirectory GetDirectory(string serverurl, string clientele)
        {
            UserManagementDirectory userdirectory = new UserManagementDirectory(serverurl, clientele);
            return userdirectory;
        }

        [Obsolete("This method is not implemented fully, the using application has to set the Username and Domain properties of the return Directory object")]
        public static UserManagementDirectory Login(string serverurl, string clientele, string AccessToken)
        {
            if (currentDirectory != null)
            {
                throw new CafeException("Automatic re-login is not support, client must logoff first");
            }

            UserManagementDirectory dir = new UserManagementDirectory(serverurl, clientele);
            // The directory is registered before the token is applied, unlike the password
            // overload, which registers only after login succeeds.
            currentDirectory = dir;
            //Use access token to get the currently logged in user
            dir.Login(AccessToken);
            dir.Clientele = GetClienteleForToken(AccessToken);
            dir.Username = GetUserNameForToken(AccessToken);
            dir.DefaultDomain = GetDomainForToken(AccessToken);
            dir.Server = GetServerForToken(AccessToken);

            return dir;
        }
        /// <summary>
        /// Gets the current directory that is logged in
        /// </summary>
        public static UserManagementDirectory CurrentDirectory
        {
            get { return UserManagementService.currentDirectory; }
        }

        public static UserManagementDirectory Login(String clientele, String domain, String username, String passwd, String server)
        {
            if (currentDirectory != null)
            {
                throw new CafeException("Automatic re-login is not support, client must logoff first");
            }

            UserManagementDirectory dir = new UserManagementDirectory(server, clientele);
            // If the directory login throws, the exception propagates and nothing is registered;
            // the properties are copied onto the directory only after success.
            if (dir.Login(domain, username, passwd))
            {
                dir.Clientele = clientele;
                dir.Username = username;
                dir.DefaultDomain = domain;
                dir.Server = server;
                currentDirectory = dir;
                return dir;
            }
            return null;
        }

        public static void Logout()
        {
            if (currentDirectory != null)
            {
                // The slot is cleared unconditionally, and the directory's own Logout swallows its
                // errors, so a new Login is always possible afterwards.
                currentDirectory.Logout();
            }
            currentDirectory = null;
        }

        private static string GetAccessToken(string clientele, string domain, string username, string passwd, string server, int port)
        {
            return "MyToken";
        }
        private static string GetClienteleForToken(string AccessToken)
        {
            return UserManagementService.defaultClientele;
        }
        private static string GetUserNameForToken(string AccessToken)
        {
            return "Admin";
        }
        private static string GetDomainForToken(string AccessToken)
        {
            return "_internal";
        }
        private static string GetServerForToken(string AccessToken)
        {
            return "appserver.example";
        }
    }
}
