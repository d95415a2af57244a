/*
 * Votes among several extraction engines' results for one field, using per-layout statistics of
 * how often each engine was right. Learn compares each engine's temporary result with the
 * validated value and updates its ok, wrong and all counters. The counters are kept as a
 * DataContract-serialised dictionary through the base class char model, keyed by layout or
 * template. Usage loads those counters, records the engines' raw results as temporary fields,
 * ranks the non-null results by their counters and returns the best one with a derived confidence.
 * Engines are keyed by their index in the result list, so that order must match between Usage and
 * Learn.
 */
using DrabeTix.Data.Xml; // DataPool
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using ContSelfAdapt;
//using zenratorFunctions;
using DalmeVia.Common;

namespace Bob
{
    // Erweiterung des CIO auf Info von beteiligten Feldern 
    public class ZENRATOR_Voting_Op : ZENRATOR_Instance
    {
        ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

        readonly string nameSuffix = "_Voting";

        public ZENRATOR_Voting_Op(string name)
            : base(name)
        {
        }

        /// <summary>
        /// For example, instance "Total" with table "Head" gives "Total_Voting.Total.Head".
        /// </summary>
        public override string GetInstRef(int ColIndex = -1)
        {
            return InstanceName + nameSuffix + "." + InstanceName + "." + TableName;
        }

        /// <summary>
        /// recData and valData must each hold exactly one field named InstanceName, otherwise
        /// Single throws. With an empty layout nothing is loaded, counted or saved.
        /// </summary>
        public void Learn(CompactField[] recData, CompactField[] tmpFields, CompactField[] valData, string layout, BobFieldRuleTransform fieldNormalizer)
        {
            Dictionary<string, VoterCount> dict = new Dictionary<string, VoterCount>();

            tmpFields = tmpFields.Where(x => x.Name == InstanceName + nameSuffix).ToArray(); //nur aus diesem Operator-Feld (speziell beim Regroup)
            CompactField FieldPost = valData.Where(f => f.Name == InstanceName).Single();
            CompactField FieldPre = recData.Where(f => f.Name == InstanceName).Single();    

            if (!string.IsNullOrEmpty(layout))
            {
                dict = GetVariableDict(layout);

                //Normalisierung vorab um die Tageszählung korrekt zu machen
                foreach (string EngineId in dict.Keys)
                {
                    dict[EngineId].NormIfNeccessary();
                }

                foreach (CompactField cfld in tmpFields)
                {
                    // Source holds the engine index string written by SaveResultsTmp. An engine
                    // missing from the stored counters starts with a fresh counter.
                    string engine = cfld.Source;
                    if (!dict.Keys.Contains(engine))
                    {
                        dict[engine] = new VoterCount();
                    }

                    // Every temp field counts towards all, including those with empty raw text, so
                    // all can exceed ok plus wrong.
                    ++dict[engine].ltAll;

                    if (!string.IsNullOrEmpty(cfld.RawValue))
                    {
                        int ok = 0;
                        if (EqualValue(FieldPost, cfld, InstanceName, fieldNormalizer))
                        {
                            ok = 1;
                            ++dict[engine].ltOk;
                        }
                        else
                        {
                            ++dict[engine].ltWrong;
                        }
                        trace.WriteFinest(string.Format("Engine:{0},ok={5}, valRaw={1},engRaw={2}, valNorm={3},engNorm={4}", engine, FieldPost.RawValue, cfld.RawValue, FieldPost.NormedValue, cfld.NormedValue, ok));
                    }
                    else
                    {
                        trace.WriteFinest(string.Format("Engine:{0} has no or empty result", engine));
                    }
                    trace.WriteFinest(string.Format("counterDict of relation {5}, field {0}: engine={1}, ok={2}, wrong={3}, all={4}", InstanceName, engine, dict[engine].ltOk, dict[engine].ltWrong, dict[engine].ltAll, layout));
                }

                SaveVariableDict(dict, layout);
            }
        }

        /// <summary>
        /// Three checks in turn: equal raw values, equal normed values, and finally the engine's
        /// normed value normalised again as raw text and compared. The last step overwrites
        /// cfld.RawValue.
        /// </summary>
        private static bool EqualValue(CompactField FieldPostVal, CompactField cfld, string fieldName, BobFieldRuleTransform fieldNormalizer)
        {
            if (cfld.RawValue == FieldPostVal.RawValue)
            {
                return true;
            }
            if (cfld.NormedValue == FieldPostVal.NormedValue)
            {
                return true;
            }
            cfld.RawValue = cfld.NormedValue;
            cfld.Normalize(fieldName, "", fieldNormalizer, new DataPool(), new NormActionPoint[1]);
            if (cfld.NormedValue == FieldPostVal.NormedValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Serialises the counters into a memory stream, rewinds it to read back the XML text, and
        /// stores that text as the char model under the relation key.
        /// </summary>
        private void SaveVariableDict(Dictionary<string, VoterCount> VariableDict, string Relation)
        {
            string charModel;
            DataContractSerializer mySerializer = new DataContractSerializer(typeof(Dictionary<string, VoterCount>));

            using (MemoryStream ms = new MemoryStream())
            using (StreamReader sr = new StreamReader(ms))
            {
                mySerializer.WriteObject(ms, VariableDict);
                ms.Position = 0;
                charModel = sr.ReadToEnd();
            }
            SetCharModel(charModel, Relation);
        }

        /// <summary>
        /// A missing or empty stored model gives an empty dictionary. Otherwise the text is read as
        /// UTF-8 and deserialised.
        /// </summary>
        private Dictionary<string, VoterCount> GetVariableDict(string relation)
        {
            Dictionary<string, VoterCount> result = new Dictionary<string, VoterCount>();

            string charModel = GetCharModel(relation);

            if (charModel != null && charModel != "")
            {
                result = new Dictionary<string, VoterCount>();
                using (MemoryStream mem_serializer = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(charModel.ToCharArray())))
                {
                    XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(mem_serializer, System.Text.Encoding.UTF8, new XmlDictionaryReaderQuotas(), null);
                    DataContractSerializer mySerializer = new DataContractSerializer(typeof(Dictionary<string, VoterCount>));
                    result = (Dictionary<string, VoterCount>)mySerializer.ReadObject(reader);
                }
            }

            return result;
        }

        public BobResult Usage(BobRuntimeDocument bobRuntimeDocument, BobResult[] OpResultList, string name)
        {
            Dictionary<string, VoterCount> CiODict = GetVariableDict(bobRuntimeDocument.Template);

            if (trace.IsFinestEnabled)
            {
                foreach(KeyValuePair<string,VoterCount> kv in CiODict)
                {
                    trace.WriteFinest(string.Format("counterDict of relation {5}, field {0}: engine={1}, ok={2}, wrong={3}, all={4}", InstanceName, kv.Key, kv.Value.ltOk, kv.Value.ltWrong, kv.Value.ltAll, bobRuntimeDocument.Template));
                }
            }

            // The temp fields are collected before voting so they can be attached to whichever
            // result is returned, the empty one included.
            List<CompactField> tempFields = SaveResultsTmp(OpResultList, bobRuntimeDocument);

            BobStringResult result = new BobStringResult(name);
            result.TempResultsCF = tempFields;

            Dictionary<string, VotingObject> resultDict = CreateResultDict(OpResultList, CiODict);
            // When every engine delivered null, an empty string result carrying the temp fields is
            // returned.
            if (!resultDict.Any())
            {
                return result;
            }

            foreach (KeyValuePair<string,VotingObject> kv in resultDict)
            {
                 kv.Value.Counter.engineId = kv.Key; 
            }

            // The ordering compares VoterCount objects directly, so the ranking follows
            // VoterCount's own comparison.
            KeyValuePair<string, VotingObject>[] kvps = resultDict.
                OrderByDescending(kv => kv.Value.Counter).ToArray();

            // A top-ranked engine with a negative difference count gives the empty result instead
            // of a value.
            if (kvps.Any() && kvps[0].Value.Counter.ltDifference >= 0)
            {
                // The index is only used for tracing. -1 means every engine delivered the same
                // text as the winner.
                int index = getFirstDifferingIndex(kvps);

                if (index == -1)
                {
                    trace.WriteFinest(string.Format("single result:{0} (engine={1}, ok={2}, wrong={3})", kvps[0].Value.bobRes.ToString(),
                        kvps[0].Key, kvps[0].Value.Counter.ltOk, kvps[0].Value.Counter.ltWrong));
                }
                else
                {
                    trace.WriteFinest(string.Format("multiple results:{0} (engine={1}, ok={2}, wrong={3}) much better than {4} (engine={5}, ok={6}, wrong={7})", kvps[0].Value.bobRes.ToString(), 
                        kvps[0].Key, kvps[0].Value.Counter.ltOk, kvps[0].Value.Counter.ltWrong,
                        kvps[index].Value.bobRes.ToString(), kvps[index].Key, kvps[index].Value.Counter.ltOk, kvps[index].Value.Counter.ltWrong));
                }

                // Confidence is 50 plus the winner's share of difference over delivered, scaled to
                // 50 with integer division. For example, difference 6 with 10 delivered gives 50 +
                // 300 / 10 = 80. An engine with nothing delivered gets 75.
                int OKDifConf = 50;
                VoterCount vc = kvps[0].Value.Counter;
                if (vc.ltDelivered > 0)
                {
                    kvps[0].Value.bobRes.Confidence = 50 + vc.ltDifference * OKDifConf / vc.ltDelivered;
                }
                else
                {
                    kvps[0].Value.bobRes.Confidence = 50 + (OKDifConf / 2);
                }
                BobResult bobRes = kvps[0].Value.bobRes;
                trace.WriteFinest("using " + kvps[0].Key);
                // The winning engine's own result object is returned, with the temp fields
                // attached to it.
                bobRes.TempResultsCF = tempFields;
                return bobRes;

            }
            else
            {
                trace.WriteFinest("empty result");
            }

            return result;
        }

        /// <summary>
        /// Compares results by their ToString text and returns the first position that differs from
        /// the winner.
        /// </summary>
        private int getFirstDifferingIndex(KeyValuePair<string, VotingObject>[] sortedResults)
        {
            string bestResult = sortedResults[0].Value.bobRes.ToString();
            for(int i=1; i<sortedResults.Length; ++i)
            {
                if(sortedResults[i].Value.bobRes.ToString() != bestResult)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Keys are the result indices as strings ("0", "1", ...). Null results are left out, and
        /// engines without stored counters get a fresh VoterCount.
        /// </summary>
        private Dictionary<string, VotingObject> CreateResultDict(BobResult[] OpResultList, Dictionary<string, VoterCount> CounterDict)
        {
            //bobResults are packaged toegether with it's algo counter

            Dictionary<string, VotingObject> resDict = new Dictionary<string, VotingObject>();

            for (int i = 0; i < OpResultList.Length; i++)
            {
                string engID = (i).ToString();
                if (OpResultList[i] != null)
                {
                    if (CounterDict.ContainsKey(engID))
                    {
                        resDict.Add(engID, new VotingObject(CounterDict[i.ToString()], OpResultList[i]));
                    }
                    else
                    {
                        resDict.Add(engID, new VotingObject(new VoterCount(), OpResultList[i]));
                    }
                }
            }

            return resDict;
        }


        /// <summary>
        /// Only results with non-empty raw text become temp fields. Each is named InstanceName +
        /// "_Voting", carries the result text as normed value, the raw result as raw value and the
        /// engine index as Source, which Learn later filters and counts by.
        /// </summary>
        private List<CompactField> SaveResultsTmp(BobResult[] OpResultList, BobRuntimeDocument bobRuntimeDocument)
        {
            Dictionary<string, VotingObject> resultDict = new Dictionary<string, VotingObject>();

            // durch vereinfachte Speicherung können mehrern "approved" Werte gespeichert werden
            // um die Spreu vom Weizen zu trennen, muT in trainingsdaten eine genereigung der Algos verwendet werden
            List<CompactField> tmpFieldsAdd = new List<CompactField>();
            for (int i = 0; i < OpResultList.Length; i++)
            {
                if (OpResultList[i] != null && !string.IsNullOrEmpty(OpResultList[i].RawResult))
                {
                    CompactField cfld = new CompactField(InstanceName + nameSuffix, OpResultList[i].ToString(), OpResultList[i].Zone, (short)OpResultList[i].PageNumber);

                    //hier wieder raw nach tmp
                    cfld.RawValue = OpResultList[i].RawResult;
                    cfld.Source = i.ToString();

                    tmpFieldsAdd.Add(cfld);

                    trace.WriteFinest(string.Format("Engine:{0}, engRaw={1}, engNorm={2}", i, cfld.RawValue, cfld.NormedValue));
                }
                else
                {
                    trace.WriteFinest(string.Format("Engine:{0} has no or empty result", i));
                }
            }

            return tmpFieldsAdd;
        }
    }
}
