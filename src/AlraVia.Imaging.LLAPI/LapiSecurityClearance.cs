using System;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// LAPI methods for Security Clearance
    /// </summary>
    public class LapiSecurityClearance : LLSessionHolder
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="session"></param>
        public LapiSecurityClearance(LLSession session) : base(session) { }

        /// <summary>
        /// Applies supplemental markings to items.
        /// </summary>
        /// <param name="nodeId">Node ID</param>
        /// <param name="suppMarks">List of supplemental markings</param>
        [System.Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SetItemSupplementalMarkings(int nodeId, LLList suppMarks)
        {
            this.SetItemSupplementalMarkings((long)nodeId, suppMarks);
        }

        public void SetItemSupplementalMarkings(long nodeId, LLList suppMarks)
        {
            // The result is discarded; server failures surface as exceptions from Execute.
            Session.Execute("RMSecSetItemSuppMarks",
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("suppMarks", suppMarks));
        }

        /// <summary>
        /// Gets User Supplemental Markings.
        /// By default, the Supplemental Markings for a user are returned unsorted. If the markings need to be
        /// sorted according to display order, add the sort to the KScript calling this function.
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <returns>SUPPMARKS at the given index</returns>
        [System.Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray GetUserSupplementalMarkings(int userId) { return this.GetUserSupplementalMarkings((long)userId); }

        public LLRecArray GetUserSupplementalMarkings(long userId)
        {
            // The markings come back in server order, unsorted.
            LLAssoc response = Session.Execute("RMSecGetUserSuppMarks",
                LLDictionaryBase.CreateKeyValuePair("UserID", new LLInteger(userId)));
            return (LLRecArray)response["SUPPMARKS"];
        }

        /// <summary>
        /// Gets the node subtypes that support security clearance.
        /// </summary>
        /// <returns>SUBTYPEINFO at the given index</returns>
        public LLRecArray GetSupportedTypes()
        {
            LLAssoc response = Session.Execute("RMSecGetSupportedSubTypes");
            return (LLRecArray)response["SUBTYPEINFO"];
        }
    }
}
