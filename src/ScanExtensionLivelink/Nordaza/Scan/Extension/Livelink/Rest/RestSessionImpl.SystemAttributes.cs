using System;
using Nordaza.Scan.Extension;
using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        #region public methods

        /// <summary>
        /// Gets the user name for the supplied node.
        /// </summary>
        /// <param name="nodeId">The identifier of the node from which to retrieve the user name.</param>
        /// <returns>The name of the user the supplied node belongs to.</returns>
        public string GetUserName(long nodeId)
        {
            try
            {
                // Any exception from the member lookup or from reading its data is swallowed by
                // the catch below.
                dynamic node = m_usrs.GetMemberInfo(nodeId);
                return node.data.name;
            }
            catch
            {
                // User does not exist
            }
            // Reached for any failure in the lookup, including a missing user, so callers get an
            // empty name rather than an exception and must treat empty as unknown.
            return String.Empty;
        }

        /// <summary>
        /// Returns an array of all available Attribute names.
        /// </summary>
        /// <returns>Array of attributes</returns>
        public ILapiAttributeInfo[] ListSystemAttributes()
        {
            // Delegates with a fixed argument of 2000 for every caller.
            return ListSystemAttributesWithDefaultValues(2000);
        }

        #endregion
    }
}
