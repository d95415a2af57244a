/*
 * Reads and writes optimisation parameters held in the in-memory list RepoCache.FbParamList, plus
 * one helper that makes sure a usage counter row exists in the feedback database. The setters
 * check Key1, resolve an existing cache entry or build a new one through SetParam and CreatePar,
 * then store the value and set Key5 to a CacheParamState value marking the entry as new or already
 * in the database. Lookups go through GetParam, which filters the cache on OptID 0, the two keys,
 * the string-or-binary flag and Conf 1; the getters return the first match or null.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Linq;
using System.Linq;

namespace ContSelfAdapt
{
    public class ZenratorBaseFunctions
    {

        static ITrace trace = TraceManager.GetTracer(typeof(ZenratorBaseFunctions));


        public ZenratorBaseFunctions()
        {
        }

        /// <summary>
        /// Assert that a usage counter is in the DB. If not: Create with value zero.
        /// </summary>
        /// <param name="Type">type of counter according to CounterType enumeration</param>
        /// <param name="Relation">The P_Reg_n</param>
        /// <param name="Fb_DB_Conn">Connection to the Feedback-DB</param>
        public static void InsertNewUsageCounter(CounterType Type, string Relation, DbConnection Fb_DB_Conn)
        {
            using (var dataContext = new FeedbackDBDataContext(Fb_DB_Conn))
            {
                short l_Type = (short)Type;
                // Only a missing type and instance pair gets a new counter starting at 0; an
                // existing one is left untouched, so repeated calls change nothing.
                if (dataContext.FB_UsageCounters.Any(c => c.CounterType == l_Type && c.Instance == Relation))
                    return;
                // create a new dummy counter
                FB_UsageCounter l_UsageCounter = new FB_UsageCounter
                {
                    CounterType = (short)Type,
                    Instance = Relation,
                    CounterValue = 0
                };
                // insert it into the DB
                dataContext.FB_UsageCounters.InsertOnSubmit(l_UsageCounter);
                dataContext.SubmitChanges();
            }
        }

        public FB_Param GetOptParamStr(String Key1 = null, String Key2 = null)
        {
            int isCharParam = (int)1;
            var param = GetParam(0, Key1, Key2, null, null, null, isCharParam);

            // If several entries match, the first in list order is returned; no match gives null.
            if (param.Any())
                return param.First();
            else
                return null;

        }

        public FB_Param GetOptParamBin(String Key1 = null, String Key2 = null)
        {
            int isCharParam = (int)0;
            var param = GetParam(0, Key1, Key2, null, null, null, isCharParam);

            if (param.Any())
                return param.First();
            else
                return null;

        }
        public void SetOptParamBin(byte[] OptParam, String Key1 = null, String Key2 = null)
        {
            //Key1 is vital. Example: key1 = OptID in TrainingSessionHist
            if (String.IsNullOrEmpty(Key1))
            {
                // Nothing is stored and no exception is thrown; the warning is the only sign of
                // the rejected call.
                trace.WriteWarning("SetParam: empty Key1 not allowed, model will not be stored, Key2 = " + (String.IsNullOrEmpty(Key2) ? "" : Key2));
            }
            else
            {

                byte isCharParam = (byte)0;
                FB_Param par;
                IQueryable<FB_Param> parInDB;
                SetParam(0, Key1, Key2, null, null, null, isCharParam, out par, out parInDB);

                // parInDB is evaluated again here against the cache; a freshly created par is not
                // in the list yet, so this branch means an existing entry.
                if (parInDB.Any())
                {
                    par.ParamBin = OptParam;
                    // An entry added earlier and still flagged newInDB keeps that flag instead of
                    // being switched to inDB.
                    if (par.Key5 != CacheParamState.newInDB)
                    {
                        par.Key5 = CacheParamState.inDB;
                    }
                }
                else
                {
                    par.ParamBin = OptParam;
                    par.Key5 = CacheParamState.newInDB;
                    // Adding it lets later GetParam calls with the same keys find it, since
                    // CreatePar sets Conf 1 and U_Id 0.
                    RepoCache.FbParamList.Add(par);
                }

            }

        }

        ///<summary>
        ///set Option-Parameter String
        ///</summary>
        public void SetOptParamStr(string OptParam, String Key1 = null, String Key2 = null)
        {
            trace.WriteFinest($"@start@ SetOptParamStr");
            //Key1 is vital. Example: key1 = OptID in TrainingSessionHist
            if (String.IsNullOrEmpty(Key1))
            {
                trace.WriteWarning("SetParam: empty Key1 not allowed, model will not be stored, Key2 = " + (String.IsNullOrEmpty(Key2) ? "" : Key2));
                trace.WriteFinest($"@end@ SetOptParamStr new model: {OptParam}");
            }
            else
            {
                byte isCharParam = (byte)1;
                FB_Param par;
                IQueryable<FB_Param> parInDB;
                SetParam(0, Key1, Key2, null, null, null, isCharParam, out par, out parInDB);
                if (parInDB.Any())
                {
                    par.ParamChar = OptParam;
                    if (par.Key5 != CacheParamState.newInDB)
                    {
                        par.Key5 = CacheParamState.inDB;
                    }
                }
                else
                {
                    // Unlike the binary setter, a null or empty string creates no entry, while an
                    // existing entry is still overwritten with it.
                    if (OptParam != "" && OptParam != null)
                    {
                        par.ParamChar = OptParam;
                        par.Key5 = CacheParamState.newInDB;
                        RepoCache.FbParamList.Add(par);
                    }
                }

                trace.WriteFinest($"@end@ SetOptParamStr new model: {OptParam}");
            }

        }

        public IQueryable<FB_Param> GetParam(int OptID, string Key1, string Key2, string Key3, string Key4, string Key5, int isCharParam)
        {

            // The query is deferred and AsQueryable only wraps it, so each Any or First on the
            // result rescans RepoCache.FbParamList; entries whose Conf is not 1 are never
            // returned.
            IEnumerable<FB_Param> fbl = (from p in RepoCache.FbParamList where p.U_Id == OptID && p.Key1 == Key1 && p.Key2 == Key2 && Key5 == null && p.IsCharParam == isCharParam && p.Conf == 1 select p);
            return fbl.AsQueryable<FB_Param>();
        }

        private void SetParam(int OptID, String Key1, String Key2, String Key3, String Key4, String Key5, byte isCharParam,
          out FB_Param par, out IQueryable<FB_Param> parInDB)
        {
            // Conf 1 matches GetParam's filter, so an entry created here can be found again once
            // it is in the cache.
            int Conf = 1;

            SetParam(OptID, Key1, Key2, Key3, Key4, Key5, isCharParam, out par, out parInDB, Conf);

        }

        private void SetParam(int OptID, String Key1, String Key2, String Key3, String Key4, String Key5, byte isCharParam,
          out FB_Param par, out IQueryable<FB_Param> parInDB, int Conf)
        {
            trace.WriteFinest($"@start@ SetParam ");

            //Key1 is vital. Example: key1 = OptID in TrainingSessionHist

            parInDB = GetParam(OptID, Key1, Key2, Key3, Key4, Key5, isCharParam);
            // par is the first match when one exists; otherwise a new FB_Param is built that is
            // not in the cache, and the caller decides whether to add it.
            if (parInDB.Any())
            {
                par = parInDB.First();
            }
            else
            {
                par = CreatePar(OptID, Key1, Key2, Key3, Key4, Key5, isCharParam, Conf);
            }
            trace.WriteFinest($"@end@ SetParam ");
        }

        private FB_Param CreatePar(int OptID, String Key1, String Key2, String Key3, String Key4, String Key5, byte isCharParam, int Conf)
        {
            // Created takes the local clock time and M_Id is fixed at 0; the object is only
            // returned, not added to the cache.
            return new FB_Param
            {
                Created = System.DateTime.Now,
                M_Id = 0,
                U_Id = OptID,
                Key1 = Key1,
                Key2 = Key2,
                Key3 = Key3,
                Key4 = Key4,
                Key5 = Key5,
                IsCharParam = isCharParam,
                Conf = (byte)Conf
            };
        }
    }
}
