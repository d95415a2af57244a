using System.Collections.Generic;
using System.Linq;
using ContSelfAdapt;

namespace Repository
{
    /// <summary>
    /// The repository of one process: a request's temporary pools, the layouts with their keys and
    /// each profile's models are kept here. The operators read and write the models in RepoCache,
    /// which LoadModelCache fills and SaveModelCache empties into the repository. Extraction on a
    /// local repo creates no layouts; learning does (BobApplication.GetTemplate).
    /// </summary>
    public class LocalRepo : IRepo
    {
        private readonly Dictionary<string, Dictionary<TmpDataType, FB_TempPool>> temps = new Dictionary<string, Dictionary<TmpDataType, FB_TempPool>>();

        private readonly List<StoredLayout> layouts = new List<StoredLayout>();

        private readonly Dictionary<string, List<FB_Param>> models = new Dictionary<string, List<FB_Param>>();

        public Dictionary<TmpDataType, FB_TempPool> GetTemp(string profileID, string sessionID, string requestID)
        {
            Dictionary<TmpDataType, FB_TempPool> pools;
            lock (temps)
            {
                temps.TryGetValue(profileID + "/" + sessionID + "/" + requestID, out pools);
            }

            pools = pools == null ? new Dictionary<TmpDataType, FB_TempPool>() : new Dictionary<TmpDataType, FB_TempPool>(pools);

            // Extraction saves its analysis (the export CSV with the results), metadata and
            // fulltext; learning reads them back as the file content, metadata and export layout.
            AddAs(pools, TmpDataType.FbAnalyseResult, TmpDataType.FileContent);
            AddAs(pools, TmpDataType.FbMetaData, TmpDataType.MetaData);
            AddAs(pools, TmpDataType.FbFulltext, TmpDataType.ExportLayout);
            return pools;
        }

        private static void AddAs(Dictionary<TmpDataType, FB_TempPool> pools, TmpDataType saved, TmpDataType read)
        {
            if (pools.TryGetValue(saved, out FB_TempPool pool) && !pools.ContainsKey(read))
            {
                pools[read] = pool;
            }
        }

        public void SaveTemp(string profileID, string sessionID, string requestID, Dictionary<TmpDataType, FB_TempPool> pools)
        {
            lock (temps)
            {
                temps[profileID + "/" + sessionID + "/" + requestID] = new Dictionary<TmpDataType, FB_TempPool>(pools);
            }
        }

        public void DeleteTemp(string sessionID, string profileID, string requestID)
        {
            lock (temps)
            {
                temps.Remove(profileID + "/" + sessionID + "/" + requestID);
            }
        }

        /// <summary>
        /// Hands the profile's stored models to RepoCache, where the operators read them.
        /// </summary>
        public void LoadModelCache(string profileID, string requestID, RepoCacheState state, string layout)
        {
            lock (models)
            {
                if (models.TryGetValue(profileID, out List<FB_Param> stored))
                {
                    RepoCache.FbParamList.AddRange(stored.Where(p => !RepoCache.FbParamList.Contains(p)));
                }
            }
        }

        /// <summary>
        /// Keeps what the operators set in RepoCache as the profile's models; a model of the same
        /// keys is replaced.
        /// </summary>
        public void SaveModelCache(string profileID, string requestID, RepoCacheState state, string layout)
        {
            lock (models)
            {
                if (!models.TryGetValue(profileID, out List<FB_Param> stored))
                {
                    models[profileID] = stored = new List<FB_Param>();
                }

                foreach (FB_Param param in RepoCache.FbParamList)
                {
                    stored.RemoveAll(p => p != param && p.U_Id == param.U_Id && p.Key1 == param.Key1 && p.Key2 == param.Key2 && p.IsCharParam == param.IsCharParam);
                    if (!stored.Contains(param))
                    {
                        stored.Add(param);
                    }
                }
            }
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
