using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// Class will expose the bulk permissions calls
    /// in addition to what's already exposed via <see cref="LapiNodePermissions"/> and <see cref="LapiNodePrivileges"/>
    /// </summary>
    public class LapiBulkPermissions : LLSessionHolder
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="session">LAPI Session</param>
        public LapiBulkPermissions(LLSession session) : base(session) { }

        /// <summary>
        /// Widens the int ID to long and forwards; int values always fit.
        /// </summary>
        [System.Obsolete("Data ID types are being retyped - User the long ID based overload instead.")]
        protected LLRecArray BulkExecute(string methodName, LLList nodeIds, int userId, string valueName) { return this.BulkExecute(methodName, nodeIds, (long)userId, valueName); }

        /// <summary>
        /// Shared path for the bulk calls: sends the node list and user, then casts the named
        /// response field to a record array.
        /// </summary>
        protected LLRecArray BulkExecute(string methodName, LLList nodeIds, long userId, string valueName)
        {
            LLResponseAssoc response = this.Session.Execute(methodName,
                LLDictionaryBase.CreateKeyValuePair("dataIDs", nodeIds),
                LLDictionaryBase.CreateKeyValuePair("userID", new LLInteger(userId)));
            // Throws if the response lacks valueName or it is not a record array.
            return (LLRecArray)response[valueName];
        }

        /// <summary>
        /// Returns the export permissions collection for a set of nodeIds
        /// export permissions determine if a node can be exported by a given user
        /// </summary>
        /// <param name="nodeIds">A list of nodeIds</param>
        /// <param name="userId">User ID of user who is exporting</param>
        /// <returns>The PERMCOLLECTION at the given index</returns>
        [System.Obsolete("Data ID types are being retyped - User the long ID based overload instead.")]
        public LLRecArray BulkPermExport(LLList nodeIds, int userId) { return this.BulkPermExport(nodeIds, (long)userId); }

        /// <summary>
        /// Returns the export permissions collection for a set of nodeIds
        /// export permissions determine if a node can be exported by a given user
        /// </summary>
        /// <param name="nodeIds">A list of nodeIds</param>
        /// <param name="userId">User ID of user who is exporting</param>
        /// <returns>The PERMCOLLECTION at the given index</returns>
        public LLRecArray BulkPermExport(LLList nodeIds, long userId)
        {
            // PERMCOLLECTION holds the per-node export permission results.
            return this.BulkExecute("BulkPermExport", nodeIds, userId, "PERMCOLLECTION");
        }

        /// <summary>
        /// Gets the permission masks based on nodeIds and user passed in
        /// </summary>
        /// <param name="nodeIds">A list of nodeIds</param>
        /// <param name="userId">User ID of user who is exporting</param>
        /// <returns>The PERMMASKS at the given index</returns>
        [System.Obsolete("Data ID types are being retyped - User the long ID based overload instead.")]
        public LLRecArray BulkPermMask(LLList nodeIds, int userId) {return this.BulkPermMask(nodeIds, (long)userId); }

        /// <summary>
        /// Gets the permission masks based on nodeIds and user passed in
        /// </summary>
        /// <param name="nodeIds">A list of nodeIds</param>
        /// <param name="userId">User ID of user who is exporting</param>
        /// <returns>The PERMMASKS at the given index</returns>
        public LLRecArray BulkPermMask(LLList nodeIds, long userId)
        {
            // PERMMASKS holds the per-node permission masks for the user.
            return this.BulkExecute("BulkPermMask", nodeIds, userId, "PERMMASKS");
        }

        /// <summary>
        /// BulkSeeContents
        /// </summary>
        /// <param name="nodeIds">A list of nodeIds</param>
        /// <param name="userId">User ID of user who is exporting</param>
        /// <returns>The SEECONTENTSCOLLECTION at the given index</returns>
        [System.Obsolete("Data ID types are being retyped - User the long ID based overload instead.")]
        public LLRecArray BulkSeeContents(LLList nodeIds, int userId) { return this.BulkSeeContents(nodeIds, (long)userId); }

        /// <summary>
        /// This long overload also carries the Obsolete mark, so callers get a warning whichever
        /// overload they use.
        /// </summary>
        [System.Obsolete("Data ID types are being retyped - User the long ID based overload instead.")]
        public LLRecArray BulkSeeContents(LLList nodeIds, long userId)
        {
            return this.BulkExecute("BulkSeeContents", nodeIds, userId, "SEECONTENTSCOLLECTION");
        }
        /// <summary>
        /// Checks whether the given nodes exist
        /// </summary>
        /// <param name="nodeIds">A list of node ids</param>
        /// <returns>Value and error of each nodeId</returns>
        public LLRecArray BulkNodesExist(LLList nodeIds)
        {
            // Takes no user ID, unlike the permission calls.
            LLResponseAssoc response = Session.Execute("BulkNodesExist",
                LLDictionaryBase.CreateKeyValuePair("dataIDs", nodeIds));
            // NODELIST holds one record per requested ID with its value and error.
            return (LLRecArray)response["NODELIST"];
        }
    }
}
