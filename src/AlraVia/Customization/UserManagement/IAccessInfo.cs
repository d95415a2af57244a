/*
 * Read-only contract describing an access holder's identity, group memberships, token, locale and
 * two long time values, with a parallel Represented set of identity members for a represented
 * user.
 */
using System.Collections.Generic;
namespace AlraVia.Customization.UserManagement
{
    public interface IAccessInfo
    {
        /// <summary>
        /// Group and user ids are exposed in two forms, string and long.
        /// </summary>
        IList<string> GroupIdsAsString { get; }
        IList<long> GroupIds { get; }
        IAccessToken Token { get; }
        string UserIdAsString { get; }
        long UserId { get; }
        string Domain { get; }
        string Clientele { get; }
        string Name { get; }
        string Locale { get; }
        long ExpirationTime { get; }
        long InvalidationTime { get; }
        /// <summary>
        /// Flags whether the Represented members below apply.
        /// </summary>
        bool IsRepresentingUser { get; }
        string RepresentedClientele { get; }
        string RepresentedDomain { get; }
        string RepresentedName { get; }
        string RepresentedUserIdAsString { get; }
        long RepresentedUserId { get; }
        IList<string> RepresentedGroupIdsAsString { get; }
        IList<long> RepresentedGroupIds { get; }
        bool IsRestricted { get; }
    }
}
