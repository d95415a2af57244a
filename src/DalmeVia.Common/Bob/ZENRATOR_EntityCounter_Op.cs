using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ContSelfAdapt;
using System.Runtime.Serialization;
using System.Xml;
using System.IO;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    /// <summary>
    /// One observed situation: the two string model inputs, the two phrase inputs and the validated
    /// entity id.
    /// </summary>
    [DataContract]
    public class EntitySituation
    {
        [DataMember]
        public string SM1;
        [DataMember]
        public string SM2;
        [DataMember]
        public string P1;
        [DataMember]
        public string P2;
        [DataMember]
        public string Validated;
        public EntitySituation(string sm1, string sm2, string p1, string p2, string validated)
        {
            SM1 = sm1;
            SM2 = sm2;
            P1 = p1;
            P2 = p2;
            Validated = validated;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is EntitySituation))
            {
                return false;
            }
            EntitySituation i = obj as EntitySituation;
            if (SM1 != i.SM1 ||
                SM2 != i.SM2 ||
                P1 != i.P1 ||
                P2 != i.P2 ||
                Validated != i.Validated)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Hashes only SM1 and Validated, which stays consistent with Equals because equal objects
        /// share those fields.
        /// </summary>
        public override int GetHashCode()
        {
            return (SM1 ?? "").GetHashCode() + (Validated ?? "").GetHashCode();
        }
    }

    [DataContract]
    public class EntityCounterModel
    {
        [DataMember]
        public int Version;
        [DataMember]
        public Dictionary<EntitySituation, int> Counters = new Dictionary<EntitySituation, int>();

        public EntityCounterModel()
        {
            Counters = new Dictionary<EntitySituation, int>();
        }

        // select the subset of results which have the same input constellation
        public IEnumerable<KeyValuePair<EntitySituation, int>> extractionSituations(string smFirst, string smSecond, string pFirst, string pSecond)
        {
            return Counters.Where(c => c.Key.SM1 == smFirst && c.Key.SM2 == smSecond && c.Key.P1 == pFirst && c.Key.P2 == pSecond);
        }

        // select the subset of results that were validated in favour of the given EntityId
        public IEnumerable<KeyValuePair<EntitySituation, int>> feedbackSituations(string entityId)
        {
            return Counters.Where( c => c.Key.Validated == entityId );
        }

        // select the subset of results which have the same first StringModelInterface input (both alone or together with the second)
        public IEnumerable<KeyValuePair<EntitySituation, int>> sm1Situations(string smFirst)
        {
            return Counters.Where(c => c.Key.SM1 == smFirst);
        }

        // select the subset of results which have the same first PhraseInterface input (both alone or together with the second)
        public IEnumerable<KeyValuePair<EntitySituation, int>> p1Situations(string pFirst)
        {
            return Counters.Where(c => c.Key.P1 == pFirst);
        }

        // select the subset of results which have the same first StringModelInterface and first PhraseInterface as input
        public IEnumerable<KeyValuePair<EntitySituation, int>> extractionSituations(string smFirst, string pFirst)
        {
            return Counters.Where(c => c.Key.SM1 == smFirst && c.Key.P1 == pFirst);
        }

        // results that were validated in favour of the first StringModelInterface EntityId, in percent of the given subset
        public int SM1Percentage(IEnumerable<KeyValuePair<EntitySituation, int>> situations, int allSituationsCount)
        {
            // Rule: get 50% weight, if there is no experience at all
            if (allSituationsCount == 0)
                return 50;
            // Share of the given subset validated in favour of SM1, as a percentage of
            // allSituationsCount, with a floor of 10; e.g. 3 of 20 gives 15, 1 of 20 gives 10
            // rather than 5.
            return Math.Max(situations.Where(k => k.Key.Validated == k.Key.SM1).Sum( v => v.Value) * 100 / allSituationsCount, 10);
        }
        // results that were validated in favour of the first PhraseInterface EntityId, in percent of the given subset
        public int P1Percentage(IEnumerable<KeyValuePair<EntitySituation, int>> situations, int allSituationsCount)
        {
            // Rule: get 50% weight, if there is no experience at all
            if (allSituationsCount == 0)
                return 50;
            // Same rule for P1: integer percent with a floor of 10, and 50 when no situations
            // exist.
            return Math.Max(situations.Where(k => k.Key.Validated == k.Key.P1).Sum(v => v.Value) * 100 / allSituationsCount, 10);
        }

        private static readonly ITrace trace = TraceManager.GetTracer(typeof(EntityCounterModel));
        public void PrintDiag(IEnumerable<KeyValuePair<EntitySituation, int>> situations, string headerString)
        {
            // Skips the enumeration entirely unless the finest trace level is on.
            if (!trace.IsFinestEnabled)
                return;
            trace.WriteFinest("");
            trace.WriteFinest(headerString + ", Count=" + situations.Count().ToString() + ", Sum=" + situations.Sum(v => v.Value).ToString());
            foreach (KeyValuePair<EntitySituation, int> kv in situations.OrderByDescending(v => v.Value))
                trace.WriteFinest(String.Format("{0,-12} {1,-12} {2,-12} {3,-12} = {4,-12} : {5}",
                    print(kv.Key.SM1),
                    print(kv.Key.SM2),
                    print(kv.Key.P1),
                    print(kv.Key.P2),
                    print(kv.Key.Validated),
                    kv.Value));
        }

        private string print(string s)
        {
            if (String.IsNullOrEmpty(s))
                return "xxxxxxxxxx";
            return s;
        }
    }

    /// <summary>
    /// Concept for the ZENRATOR:
    /// When evaluating an observation results of recognitions O = { O1, O2, ..., On }, validated results { üO1, üO2, ..., üOm },
    /// we can record
    /// o the configuration of the ENTITY evaluation formula, with which O was determined
    /// o the recognition values O = { O1, O2, ..., On }
    /// o the situation: how many Oi were success, ie. how many Oi are contained in üO
    /// and store it in a zenrator model.
    /// 
    /// If we found a generalizable correlation between these data, we can refine the ENTITY evaluation formula,
    /// over a new ENTITY (ENTITY2) formula, where we can use information about the already recorded results
    /// of the evaluation formula, with the configuration as given, and weight the results of the ENTITY and
    /// ENTITY2 evaluation formula together for a new total result.
    /// </summary>
    public class ZENRATOR_EntityCounter_Op : ZENRATOR_Instance
    {
        #region private fields
        private readonly ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        #endregion


        #region classes and methods
        public ZENRATOR_EntityCounter_Op(string name)
            : base(name)
        {
        }

        public void setEntityCounterModel(string Relation, EntityCounterModel ecm)
        {
            string model;
            DataContractSerializer dcs = new DataContractSerializer(typeof(EntityCounterModel));
            using (MemoryStream ms = new MemoryStream())
            using (StreamReader textReader = new StreamReader(ms))
            {
                // The XML is written into the stream and rewound before it is read back as text
                // for the character model.
                dcs.WriteObject(ms, ecm);
                ms.Position = 0;
                model = textReader.ReadToEnd();
            }

            SetCharModel(model, Relation);
        }

        public EntityCounterModel getEntityCounterModel(string relation)
        {
            EntityCounterModel ecm = new EntityCounterModel();

            string characterString = GetCharModel(relation);

            // An empty or missing model yields a new empty counter model instead of failing.
            if (characterString != null && characterString != "")
            {
                using (MemoryStream mem = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(characterString.ToCharArray())))
                {
                    // Create the XmlDictionaryReader
                    XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(mem, System.Text.Encoding.UTF8, new XmlDictionaryReaderQuotas(), null);
                    DataContractSerializer dcs = new DataContractSerializer(typeof(EntityCounterModel));
                    ecm=(EntityCounterModel)dcs.ReadObject(reader);
                }
            }
            return ecm;
        }
        #endregion
    }
}
