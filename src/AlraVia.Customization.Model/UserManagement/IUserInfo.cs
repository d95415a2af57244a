using System.Collections.Generic;
using System.Linq;

namespace AlraVia.Customization.Model.UserManagement
{
    /// <summary>
    /// Identity of the signed-in user, together with the user that person represents, if any.
    /// </summary>
    public interface IUserInfo
    {
        /// <summary>
        /// When logging in through the web, the user could be using an alternate login, like "username@ExtranetAA".  thus the "username" 
        /// portion would be passed in as the "Name" and the "ExtranetAA" would be the "Clientele".
        /// When logging in from the client, using  the X-Office Client, the "Name" field will hold the DomainName followed by a '\', and then the user's logon name.
        /// </summary>
        string Clientele { get; }

        /// <summary>
        /// The Domain of the logged in user
        /// </summary>
        string Domain { get; }

        /// <summary>
        /// The Name of the logged in user
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Id number for the logged in user
        /// </summary>
        long UserId { get; }

        /// <summary>
        /// List of IDs of all the user's groups
        /// </summary>
        IList<long> GroupIds { get; }

        /// <summary>
        /// List of IDs of all the user's groups and the user's ID itself
        /// </summary>
        IList<long> AllIds { get; }
        /// <summary>
        /// No summary is given; the Represented counterpart is described as the full context of the
        /// represented user.
        /// </summary>
        string UserString { get; }

        /// <summary>
        /// Retrieves name/value pairs that are not signed by the server (sent via DUR, for example) 
        /// </summary>
        /// <param name="key">name/key identifier</param>
        /// <returns>value at the given key </returns>
        string GetUnsignedParam(string key);

        /// <summary>
        /// User's locale
        /// If empty the user's locale is the system's locale.
        /// </summary>
        string Locale { get; }

        /// <summary>
        /// Returns <code>true</code> if a user is a represented user.
        /// </summary>
        bool IsRepresentingUser { get; }

        /// <summary>
        /// The Clientele of the represented user.
        /// </summary>
        string RepresentedClientele { get; }

        /// <summary>
        /// The Domain of the represented user.
        /// </summary>
        string RepresentedDomain { get; }

        /// <summary>
        /// The Name of the user being represented.
        /// </summary>
        string RepresentedName { get; }

        /// <summary>
        /// Id number of the user being represented.
        /// </summary>
        long RepresentedUserId { get; }

        /// <summary>
        /// List of IDs of all the groups of the user being represented.
        /// </summary>
        IList<long> RepresentedGroupIds { get; }

        /// <summary>
        /// List of IDs of all the groups and the user ID of the user being represented.
        /// </summary>
        IList<long> RepresentedAllIds { get; }

        /// <summary>
        /// The full context of the represented user.
        /// </summary>
        string RepresentedUserString { get; }

    }  //End: IUserInfo
}
