using System.Collections.Generic;
using ContSelfAdapt;

namespace Repository
{
    /// <summary>
    /// How a profile's model cache is opened: read and written by learning, or read for the
    /// feedback a document uses.
    /// </summary>
    public enum RepoCacheState
    {
        ReadWrite,
        UsedFb
    }

    /// <summary>
    /// A stored layout that shares layout keys with a document.
    /// </summary>
    public interface ILayoutCandidateListElement
    {
        string LayoutID { get; }

        int FoundTriCount { get; }

        int TotTriCount { get; }
    }

    /// <summary>
    /// The repository the self-adapting extraction keeps its per-profile data in: a request's
    /// temporary pools, the model cache of a layout, and the layouts found by their keys.
    /// </summary>
    public interface IRepo
    {
        Dictionary<TmpDataType, FB_TempPool> GetTemp(string profileID, string sessionID, string requestID);

        void SaveTemp(string profileID, string sessionID, string requestID, Dictionary<TmpDataType, FB_TempPool> pools);

        /// <summary>Drops the temporary pools of a learnt document (the feedback id and the profile's slot).</summary>
        void DeleteTemp(string sessionID, string profileID, string requestID);

        void LoadModelCache(string profileID, string requestID, RepoCacheState state, string layout);

        void SaveModelCache(string profileID, string requestID, RepoCacheState state, string layout);

        void SetLayoutID(string layoutID, string profileID, string requestID, ushort layoutClass, ulong[] layoutKeys);

        ILayoutCandidateListElement[] SearchLayoutIds(string profileID, string requestID, ushort layoutClass, ulong[] layoutKeys);
    }
}
