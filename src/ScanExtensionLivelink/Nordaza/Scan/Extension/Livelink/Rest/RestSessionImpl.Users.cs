using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Alravia.REST;
using Microsoft.CSharp.RuntimeBinder;
using System.Text.RegularExpressions;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    /// <summary>
    /// A ILapiSession implementation using the REST API.
    /// </summary>
    partial class RestSessionImpl : ILapiSession, IRMSession
    {
        #region ILapiSession Member

        /// <summary>
        /// Finds the records of all users matching the given pattern.
        /// </summary>
        /// <param name="column">The column to compare.</param>
        /// <param name="pattern">The pattern.</param>
        /// <returns>
        /// An array of user infos to all valid matches.
        /// </returns>
        public ILapiUserInfo[] FindUsers(ESearchColumn column, string pattern)
        {
            var userInfos = new List<RestUserInfoImpl>();

            // Find all users by calling otcs api
            dynamic findUsersResult = m_usrs.FindMembers(MemberType.User, pattern);
            // Fetch all results from request
            var users = new List<RestUserInfoImpl>();
            foreach (var user in findUsersResult.results)
            {
                var uinfo = user["data"]["properties"];
                users.Add(new RestUserInfoImpl(uinfo, m_usrs));
            }

            // Retrieve query response paging for additional (paged) requests
            int pageTotal = findUsersResult.collection.paging.page_total;
            // Get all other search pages if any
            if (pageTotal > 1)
            {
                // Page 1 came from the first call, so paging resumes at 2. With page_total 3,
                // pages 2 and 3 are fetched and appended in order.
                for (int page = 2; page <= pageTotal; page++)
                {
                    findUsersResult = m_usrs.FindMembersByPage(MemberType.User, pattern, page);

                    foreach (var user in findUsersResult.results)
                    {
                        var uinfo = user["data"]["properties"];
                        users.Add(new RestUserInfoImpl(uinfo, m_usrs));
                    }
                }
            }
            // Further search filter results
            switch (column)
            {
                case ESearchColumn.Name:
                    // The server returns every user matching the pattern on any field, so the
                    // chosen column is narrowed here with a case-insensitive substring test. A
                    // null field value in the chosen column throws NullReferenceException.
                    userInfos = users.FindAll((user) => user.s_uiUsername.ToLower().Contains(pattern.ToLower()));
                    break;
                case ESearchColumn.FirstName:
                    userInfos = users.FindAll((user) => user.s_Firstname.ToLower().Contains(pattern.ToLower()));
                    break;
                case ESearchColumn.LastName:
                    userInfos = users.FindAll((user) => user.s_Lastname.ToLower().Contains(pattern.ToLower()));
                    break;
                case ESearchColumn.Mail:
                    userInfos = users.FindAll((user) => user.s_uiEmail.ToLower().Contains(pattern.ToLower()));
                    break;
                case ESearchColumn.Group:
                    userInfos = users.FindAll((user) => user.s_uiGroupname.ToLower().Contains(pattern.ToLower()));
                    break;
                default:
                    // Reached only for enum values not listed above; nothing is returned in that
                    // case.
                    throw new Exception(string.Format("Unknown search column given. column={0}", column));
            }

            // FindAll never returns null, so the list is always non-null by this point.
            if (userInfos == null)
                userInfos = new List<RestUserInfoImpl>();

            ILapiUserInfo[] arrUsers = userInfos.ToArray();
            return arrUsers;
        }

        /// <summary>
        /// Find one or more groups by the given pattern.
        /// </summary>
        /// <param name="column">The column to compare.</param>
        /// <param name="pattern">The pattern.</param>
        /// <returns></returns>
        public ILapiGroupInfo[] FindGroups(ESearchColumn column, string pattern)
        {
            var groupInfos = new List<ILapiGroupInfo>();

            // API call to check only for group members
            dynamic findGroupResult = m_usrs.FindMembers(MemberType.Group, pattern);
            // Only the first result page is read here, unlike FindUsers, and the column is not
            // applied as a filter.
            foreach (var group in findGroupResult.results)
            {
                var uinfo = group["data"]["properties"];

                groupInfos.Add(new RestGroupInfoImpl(uinfo));
            }

            return groupInfos.ToArray();
        }

        /// <summary>
        /// Gets the userid by loginname.
        /// </summary>
        /// <param name="loginName">Name of the login.</param>
        /// <returns>
        /// Users id or -1 if no user exists with loginName.
        /// </returns>
        public long GetUserIDByLoginName(string loginName)
        {
            // -1 is returned when no user name equals loginName, ignoring case under the current
            // culture.
            long id = -1;

            // Search every result page for the user matching the given loginName
            var usersResult = Array.FindAll(FindUsers(ESearchColumn.Name, loginName), (user) => user.s_uiUsername.Equals(loginName, StringComparison.CurrentCultureIgnoreCase));
            // With several exact matches the first one in server order wins.
            if (usersResult.Length > 0)
                id = usersResult[0].i_uiUserId;

            return id;
        }

        #endregion

        /// <summary>
        /// Converts a base url (public Content Server URL) into the corresponding
        /// CGI url (to which the eLAPI functions will connect).
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="bSSL">if set to <c>true</c> [b SSL].</param>
        /// <returns></returns>
        private string GetLivelinkCGIFromURL(string url, out bool bSSL)
        {
            bSSL = false;
            // A null or empty URL is returned unchanged and bSSL stays false.
            if (String.IsNullOrEmpty(url))
                return url;
            url = url.Trim();

            string sProtocol = "://";
            string sLLCgi = "/";
            //Cut off the possibly following query parameter.
            string sParamstart = "?";

            if (url.StartsWith("https://", true, null))
                bSSL = true;

            //Search for "://", and the first "/" thereafter...
            int i = url.IndexOf(sProtocol);
            // A URL that begins with "://" (i == 0) counts as having no protocol and also ends up
            // with an empty result.
            if (i > 0)
            {
                i = url.IndexOf(sLLCgi, i + 3);
                if (i > 0)
                {
                    //...and cut off the stuff after any following '?'.
                    int i2 = url.IndexOf(sParamstart);
                    // A '?' that precedes the path slash gives i2 < i and a negative length, so
                    // Substring throws ArgumentOutOfRangeException.
                    if (i2 >= 0)
                    {
                        return url.Substring(i, i2 - i);
                    }
                    return url.Substring(i);
                }
            }
            //else: Apparently, no protocol specified; return an empty URL.
            return "";
        }

        /// <summary>
        /// Gets or sets the username used for the session authentication
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// Gets or sets the password used for the session authentication
        /// </summary>
        public SecureString Password { get; private set; }

        public string Cookie { get; private set; }
    }
}
