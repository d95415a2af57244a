/*
 * Holds two process-wide static lists, parameters and temp pools, that any code can read or
 * replace through the properties. It also removes parameters bound to given instance names.
 */
namespace ContSelfAdapt
{
    using System.Collections.Generic;
    using System.Linq;
    using System;

    public class RepoCache
    {
        private static List<FB_Param> fbParamList = new List<FB_Param>();

        /// <summary>
        ///     Die ID-Blob-Pools
        /// </summary>
        private static List<FB_TempPool> fbTempList = new List<FB_TempPool>();

        public static List<FB_TempPool> FbTempList
        {
            get
            {
           
                return fbTempList;
            }
            set
            {
                fbTempList = value;
            }
        }

        public static List<FB_Param> FbParamList
        {
            get
            {
                return fbParamList;
            }
            set
            {
                fbParamList = value;
            }
        }

        /// <summary>
        ///     Löscht Eigenschaften aus dem Repo-Cache, die an den angegebenen Instanzen gebunden sind
        /// </summary>
        /// <param name="zenratorInstanceNames">Namen von (C)SA-Instanzen</param>
        public static void DeleteModelsByNames(IEnumerable<string> zenratorInstanceNames)
        {
            // Builds a new list keeping only parameters whose Key2 matches none of the names,
            // ignoring case, so names {"abc"} drop a Key2 of "ABC". Lists fetched earlier through
            // FbParamList keep their old entries.
            fbParamList = fbParamList.Where(p => !zenratorInstanceNames.Contains(p.Key2, StringComparer.OrdinalIgnoreCase)).ToList();
        }
    }
}
