using System.Collections.Generic;
using System.Linq;
using ContSelfAdapt;

namespace Repository
{
    /// <summary>
    /// The repository of one process: a request's temporary pools and the layouts with their keys
    /// are kept here, and a layout's models stay in the process-wide RepoCache, which the
    /// operators read and write. Extraction on a local repo creates no layouts; learning does
    /// (BobApplication.GetTemplate).
    /// </summary>
    public class LocalRepo : IRepo
    {
        private readonly Dictionary<string, Dictionary<TmpDataType, FB_TempPool>> temps = new Dictionary<string, Dictionary<TmpDataType, FB_TempPool>>();

        private readonly List<StoredLayout> layouts = new List<StoredLayout>();

        public Dictionary<TmpDataType, FB_TempPool> GetTemp(string profileID, string sessionID, string requestID)
        {
            Dictionary<TmpDataType, FB_TempPool> pools;
            lock (temps)
            {
                temps.TryGetValue(profileID + "/" + sessionID + "/" + requestID, out pools);
            }

            return pools ?? new Dictionary<TmpDataType, FB_TempPool>();
        }

        public void SaveTemp(string profileID, string sessionID, string requestID, Dictionary<TmpDataType, FB_TempPool> pools)
        {
            lock (temps)
            {
                temps[profileID + "/" + sessionID + "/" + requestID] = new Dictionary<TmpDataType, FB_TempPool>(pools);
            }
        }

        public void LoadModelCache(string profileID, string requestID, RepoCacheState state, string layout)
        {
            // The models of every layout stay in RepoCache for the life of the process.
        }

        public void SaveModelCache(string profileID, string requestID, RepoCacheState state, string layout)
        {
            // RepoCache already holds what the operators set.
        }

        public void SetLayoutID(string layoutID, string profileID, string requestID, ushort layoutClass, ulong[] layoutKeys)
        {
            lock (layouts)
            {
                layouts.RemoveAll(l => l.LayoutID == layoutID);
                layouts.Add(new StoredLayout { LayoutID = layoutID, ProfileID = profileID, LayoutClass = layoutClass, Keys = new HashSet<ulong>(layoutKeys) });
            }
        }

        public ILayoutCandidateListElement[] SearchLayoutIds(string profileID, string requestID, ushort layoutClass, ulong[] layoutKeys)
        {
            lock (layouts)
            {
                return layouts.Where(l => l.ProfileID == profileID && l.LayoutClass == layoutClass)
                    .Select(l => new LayoutCandidate { LayoutID = l.LayoutID, FoundTriCount = layoutKeys.Distinct().Count(l.Keys.Contains), TotTriCount = l.Keys.Count })
                    .Where(c => c.FoundTriCount > 0)
                    .ToArray();
            }
        }

        private class StoredLayout
        {
            public string LayoutID;
            public string ProfileID;
            public ushort LayoutClass;
            public HashSet<ulong> Keys;
        }

        private class LayoutCandidate : ILayoutCandidateListElement
        {
            public string LayoutID { get; set; }

            public int FoundTriCount { get; set; }

            public int TotTriCount { get; set; }
        }
    }
}
