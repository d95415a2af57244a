/*
 * Learns and applies a per-entity word-frequency model that picks out which partner entity a
 * document belongs to from the words on its first page. Learning loads the model string kept for a
 * layout through GetCharModel, parses it into Wrd entries, and counts each distinct word for the
 * validated entity. Once any of that entity's counts passes ten, it decays that entity's counts.
 * It then writes the model back as JSON grouped by entity and count through SetCharModel.
 * Extraction runs as the page filter registered in the constructor: it reads OCR words from the
 * XML, scores every entity whose learned "###" words occur on the document, and fills resultList
 * with candidates ordered by confidence.
 */
namespace Bob
{
    using ContSelfAdapt;
    using DrabeTix.Diagnostics.Tracing;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization.Json;
    using System.Xml;
    using System.Xml.Linq;

    public class ZENRATOR_EntityLearner_Op : IcFldListBase
    {
        private static readonly ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The filter container is bound to this instance's page filter, so extraction runs
        /// whenever the base class applies its filters.
        /// </summary>
        public ZENRATOR_EntityLearner_Op(string instanceName) : base(null, instanceName)
        {
            this.filterContainer = new FilterContainer() { PageFilter = this.ZENRATOR_FunctionsPartnerPageFilter };
        }

        public void Learn(string partnerRec, string partnerVal, ZENRATOR_TempReaderExt tempReader, string layout)
        {
            // Learning is skipped when the confirmed partner value is the empty string or when
            // there is no layout key under which to store the model.
            if (partnerVal != "" && !string.IsNullOrEmpty(layout))
            {
                // The model is read, changed and written back under the same layout key, so each
                // layout keeps its own word counts for all partners.
                string subPartnerModel = this.GetCharModel(layout);
                List<CompactField> allFieldsRec = tempReader.GetRawWords(0, 0, 3000);
                this.AnalyseAlgorithm(partnerVal, partnerRec, ref subPartnerModel, allFieldsRec);
                this.SetCharModel(subPartnerModel, layout);
            }
        }

        /// <summary>
        /// Works as a round trip on the stored text: parse into Wrd entries, update them in place,
        /// then replace the ref string with the new JSON.
        /// </summary>
        virtual public void AnalyseAlgorithm(string PartnerFromValidation,
            string PartnerFromExtraction,
            ref string SubPartnerModel,
            List<CompactField> AllFieldsRecIn)
        {
            var wordlist = Wrd.ParseWordList(SubPartnerModel);
            this.AnalyseSubModelData(PartnerFromValidation, PartnerFromExtraction,
                AllFieldsRecIn, wordlist);
            SubPartnerModel = SerializeWordList(wordlist);
        }

        protected void AnalyseSubModelData(string PartnerFromValidation, string PartnerFromExtraction,
                   List<CompactField> AllFieldsRecIn, List<Wrd> ModelInUse)
        {
            // Single-character words are dropped before characteristics are derived, and
            // duplicates are then removed by RawValue, keeping the first. A word that occurs many
            // times on one document therefore adds only 1 to its count.
            var characteristics = Wrd.DetermineCharacteristics(AllFieldsRecIn.Where(f => f.RawValue.Length > 1).ToList());
            List<CompactField> distinctFields = new List<CompactField>();
            foreach (var f in characteristics)
            {
                if (!distinctFields.Any(l => l.RawValue == f.RawValue))
                {
                    distinctFields.Add(f);
                }
            }
            // Any counter exceeding n (10) marks the entity for a decay pass once all of this
            // document's words have been counted.
            int n = 10;
            bool cleanup = false;
            foreach (var fld in distinctFields)
            {
                // Entries are keyed by the pair of word value and entity, so the same word can
                // hold separate counts for different entities.
                Wrd w = ModelInUse.Where(w => w.V == fld.RawValue && w.R == PartnerFromValidation).FirstOrDefault();
                if (w != null)
                {
                    w.C += 1;
                    if (w.C > n)
                    {
                        cleanup = true;
                    }
                }
                else
                {
                    ModelInUse.Add(new Wrd() { V = fld.RawValue, R = PartnerFromValidation, C = 1 });
                }
            }
            // Decay touches only the validated entity. Entries with count 1 or 2 are removed and
            // the rest lose 3. For example, counts {11, 5, 2} become {8, 2} and the 2 is dropped.
            if (cleanup)
            {
                trace.WriteFinest("Cleanup for entity " + PartnerFromValidation);
                // Removals are collected first and applied afterwards, because removing from
                // ModelInUse while enumerating a query over it would throw.
                List<Wrd> ModelCleanUp = new List<Wrd>();
                foreach (Wrd w in ModelInUse.Where(w => w.R == PartnerFromValidation))
                {
                    if (w.C < 3)
                    {
                        ModelCleanUp.Add(w);
                    }
                    else
                    {
                        w.C -= 3;
                    }
                }
                foreach (Wrd w in ModelCleanUp)
                {
                    ModelInUse.Remove(w);
                }
            }

            // Diagnostic only: logs the entity's "###" features in tiers of equal count, from the
            // highest count down, and stops at the first tier more than 2 below the maximum.
            if (trace.IsFinestEnabled)
            {
                var actCorpus = ModelInUse.Where(w => w.R == PartnerFromValidation);
                int actFeatureCount = int.MinValue;
                int maxFeatureCount = int.MinValue;
                string comment = "";
                int currentFeatureCount = 0;
                int lastFeatureCount = int.MinValue;
                foreach (var w in actCorpus.Where(w => w.V.Contains("###")).OrderByDescending(w => w.C))
                {
                    if (maxFeatureCount == int.MinValue)
                    {
                        maxFeatureCount = w.C;
                        trace.WriteFinest($"name={this.InstanceName}: maxCountFeatures = {maxFeatureCount}, entity = {w.R}");
                    }
                    if (w.C != actFeatureCount)
                    {
                        // A tier's line is written when the next, different count starts. The
                        // check after the loop writes the last tier if the loop ended without
                        // writing it.
                        if (actFeatureCount != int.MinValue)
                        {
                            trace.WriteFinest($"name={this.InstanceName}: count={actFeatureCount}, nofFeatures={currentFeatureCount}, {comment}");
                            lastFeatureCount = actFeatureCount;
                        }
                        actFeatureCount = w.C;
                        if (actFeatureCount < (maxFeatureCount - 2))
                        {
                            break;
                        }
                        currentFeatureCount = 0;
                        comment = "";
                    }
                    comment += " " + w.V;
                    currentFeatureCount++;
                }
                if (lastFeatureCount != actFeatureCount)
                {
                    trace.WriteFinest($"name={this.InstanceName}: count={actFeatureCount}, nofFeatures={currentFeatureCount}, {comment}");
                }
            }
        }

        /// <summary>
        /// Adjusts a model that holds more than one entity. The first case applies when extraction
        /// found nothing but the confirmed entity is well established (some count above 7). Every
        /// other entity's entries then lose 1, and those with count 1 are removed.
        /// </summary>
        private static void Check4ValueChange(string PartnerFromValidation, string PartnerFromExtraction, List<Wrd> WLmodel)
        {
            if (WLmodel.GroupBy(w => w.R).Select(g => g.Key).Count() > 1)
            {
                if (PartnerFromValidation != "" && PartnerFromExtraction == ""
                    &&
                    WLmodel.Where(w => w.R == PartnerFromValidation && w.C > 7).Any())
                {
                    List<Wrd> cleanup = new List<Wrd>();
                    foreach (var wrd in WLmodel.Where(w => w.R != PartnerFromValidation))
                    {
                        if (wrd.C < 2)
                        {
                            cleanup.Add(wrd);
                        }
                        else
                        {
                            wrd.C -= 1;
                        }
                    }
                    foreach (var wrd in cleanup)
                    {
                        WLmodel.Remove(wrd);
                    }
                }
                // The second case applies when extraction named a different entity than
                // validation. Words held by both with counts above 1 form the shared groups, and
                // each entity's strong words (count above 2) are reduced by that number of shared
                // groups.
                if (PartnerFromValidation != "" && PartnerFromExtraction != ""
                    && PartnerFromValidation != PartnerFromExtraction)
                {
                    var groups = WLmodel.Where(w => (w.R == PartnerFromValidation || w.R == PartnerFromExtraction)
                        && w.C > 1).GroupBy(w => w.V).Where(g => g.Count() > 1);
                    var nofGroups = groups.Count();
                    var nofCorrections = WLmodel.Where(
                        w => w.R == PartnerFromValidation && w.C > 2).Count() - nofGroups;
                    var nofOmissions = WLmodel.Where(w => w.R == PartnerFromExtraction
                        && w.C > 2).Count() - nofGroups;
                    // Example: 3 shared groups, 5 strong validation words and 4 strong extraction
                    // words give 2 corrections and 1 omission. Since 3 exceeds both, the shared
                    // words are removed from the extracted entity only.
                    if (nofGroups > nofCorrections && nofGroups > nofOmissions)
                    {
                        List<Wrd> cleanup = new List<Wrd>();
                        foreach (var w in WLmodel.Where(w => w.R == PartnerFromExtraction))
                        {
                            if (groups.Any(g => g.Key == w.V))
                            {
                                cleanup.Add(w);
                            }
                        }
                        foreach (var w in cleanup)
                        {
                            WLmodel.Remove(w);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The reader is opened on the same MemoryStream, and the position is reset to 0 after
        /// writing so that ReadToEnd returns the whole JSON text.
        /// </summary>
        protected static string SerializeWordList(List<Wrd> WL)
        {
            PartnerExIm exim = BuildWordsDict(WL);
            string json;
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(PartnerExIm));
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamReader reader = new StreamReader(ms))
                {
                    serializer.WriteObject(ms, exim);
                    ms.Position = 0;
                    json = reader.ReadToEnd();
                }
            }
            return json;
        }

        /// <summary>
        /// Builds the export shape: for each entity, a map from count to the word values with that
        /// count. For example, x(3), y(3), z(1) for entity A becomes A → {3: [x, y], 1: [z]}.
        /// </summary>
        private static PartnerExIm BuildWordsDict(List<Wrd> WL)
        {
            var entityGroups = WL.GroupBy(w => w.R).Select(g => g);
            PartnerExIm exim = new PartnerExIm() { Version = 1 };
            foreach (var entityGroup in entityGroups)
            {
                var countGroups = entityGroup.GroupBy(m => m.C)
                                             .OrderByDescending(g => g.Key)
                                             .Select(g => new { K = g.Key, S = g.Select(a => a.V).ToArray() });
                Dictionary<int, string[]> features = new Dictionary<int, string[]>();
                foreach (var countGroup in countGroups)
                {
                    features[countGroup.K] = countGroup.S;
                }
                exim.Features[entityGroup.Key] = features;
            }
            return exim;
        }

        /// <summary>
        /// Handles page 1 only. A later page gets the not-found State=false node and an Error
        /// result. Page 1 always returns Found with a null OutNode, and the outcome is left in
        /// resultList.
        /// </summary>
        public FilterResult ZENRATOR_FunctionsPartnerPageFilter(string relation, int OneBasedPageNumber, XmlDocument? InDoc, out System.Xml.XmlNode? OutNode)
        {
            XElement xElement = new XElement("PartnerNode", "");
            xElement.Add(new XAttribute("State", false)); // not found
            if (OneBasedPageNumber > 1)
            {
                OutNode = PrepareOutNode(xElement);
                return FilterResult.Error;
            }
            if (!string.IsNullOrEmpty(relation))
            {
                string charModel = this.GetCharModel(relation);
                List<CompactField> allFieldsRec = new List<CompactField>();
                foreach (XmlNode xnGeo in InDoc.SelectNodes("/drabetix/result/belravel/ocr/characterdetails/line/geoword"))
                {
                    CompactField cfld = FB_FrameWork.CreateCfldFromLineOrWord(0, xnGeo);
                    // The length > 1 rule matches the filter applied when learning, so usage
                    // scores the same kind of words that learning counted.
                    if (cfld.Rect.Y < 3000 && cfld.RawValue.Length > 1)
                    {
                        allFieldsRec.Add(cfld);
                    }
                }
                // The returned entity string is not used here; UsageAlgorithm reports its
                // candidates through resultList.
                this.UsageAlgorithm(charModel, allFieldsRec);
            }
            else
            {
                // Without a relation key there is no model to consult, so a single empty candidate
                // with confidence 0 is recorded.
                CompactField cfld = new CompactField("");
                cfld.Confidence = 0;
                this.resultList.Add(cfld);
            }
            OutNode = null;
            return FilterResult.Found;
        }

        virtual public string UsageAlgorithm(string SubPartnerModel, List<CompactField> AllFieldsRec)
        {
            string Result = null;
            var wordlist = Wrd.ParseWordList(SubPartnerModel);
            Result = this.ExtractFromSubModelData(AllFieldsRec, Result, wordlist);
            return Result;
        }

        /// <summary>
        /// Lowers a count threshold from the entity's highest count until at least 10 of its
        /// matched words reach it, or until it hits 0. For counts 9,9,8,5,5,5,5,5,5,5,2 the
        /// threshold stops at 5, where 10 words qualify. With fewer than 10 words it falls to 0.
        /// </summary>
        private int getRelevantCount(IGrouping<string, Wrd> g)
        {
            int relCount = g.Max(x => x.C);
            int freqFeaturesCount = g.Count(x => x.C >= relCount);
            while (relCount > 0 && freqFeaturesCount < 10)
            {
                relCount--;
                freqFeaturesCount = g.Count(x => x.C >= relCount);
                trace.WriteFinest($"name={this.InstanceName}: actRelCount={relCount}, freqFeaturesCount={freqFeaturesCount}, entity={g.Key}");
            }
            trace.WriteFinest($"name={this.InstanceName}: endRelCount={relCount}, freqFeaturesCount={freqFeaturesCount}, entity={g.Key}");
            return relCount;
        }

        private int getMaxCount(IGrouping<string, Wrd> g)
        {
            int relCount = g.Max(x => x.C);
            int freqFeaturesCount = g.Count(x => x.C >= relCount);
            trace.WriteFinest($"name={this.InstanceName}: endMaxCount={relCount}, freqFeaturesCount={freqFeaturesCount}, entity={g.Key}");
            return relCount;
        }

        /// <summary>
        /// Scores entities in three steps. First, each entity's matched words on the document are
        /// compared with all of its strong "###" words to give a coverage percentage, and entities
        /// below 20 are dropped. Next, that percentage is reduced by the best competing coverage.
        /// Finally, candidates are ranked.
        /// </summary>
        protected string ExtractFromSubModelData(List<CompactField> AllWordsOnDoc,
                   string? Result, List<Wrd> WLmodel)
        {
            List<CompactField> allFieldsRec = new List<CompactField>();
            int percentage = 20;

            // Only derived features containing "###" take part in scoring, and one field is kept
            // per distinct RawValue so that each model word joins at most once.
            var origFields = Wrd.DetermineCharacteristics(AllWordsOnDoc)
                                 .Where(f => f.RawValue.Contains("###"))
                                 .GroupBy(f => f.RawValue)
                                 .Select(f => f.FirstOrDefault())
                                 .ToList();
            trace.WriteFinest(ColNames + " maxCountList");
            // The threshold is computed per entity only from the model words that also occur on
            // this document. Entities with no match never appear here, and so they drop out of all
            // later lists.
            var maxCountList = origFields
                              .Join(WLmodel,
                                    f => f.RawValue,
                                    w => w.V,
                                    (f, w) => new { f, w })
                              .GroupBy(a => a.w.R,
                                   a => a.w)
                              .Select(g => new { EntityId = g.Key, maxCount = getRelevantCount(g) })
                              .OrderByDescending(n => n.EntityId)
                              .ToList();
            trace.WriteFinest(ColNames + " ActCountList");
            // ActCount is the number of matched words at or above the entity's threshold.
            var actCounterList = origFields
                              .Join(WLmodel,
                                    f => f.RawValue,
                                    w => w.V,
                                    (f, w) => new { f, w })
                              .Join(maxCountList,
                                    a => a.w.R,
                                    m => m.EntityId,
                                    (a, m) => new { a, m })
                              .Where(a =>  a.a.w.C >= a.m.maxCount)
                              .GroupBy(a => a.a.w.R, a => a.a.w)
                              .Select(g => new { EntityId = g.Key, ActCount = g.Count()})
                              .OrderByDescending(n => n.EntityId)
                              .ToList();
            trace.WriteFinest(ColNames + " TotalCountList");
            // TotalCount is the number of all of the entity's "###" words at or above that
            // threshold. Matched words are a subset of these, so the total is at least the
            // ActCount. For example, 8 of 20 gives 40 percent in integer arithmetic.
            var totalCounterList = WLmodel.Where(w => w.V.Contains("###"))
                                .Join(maxCountList,
                                      w => w.R,
                                      m => m.EntityId,
                                      (w, m) => new { w, m })
                                .Where(a => a.w.C >= a.m.maxCount)
                                .GroupBy(a => a.w.R, a => a.w)
                                .Select(g => new { EntityId = g.Key, TotalCount = g.Count() })
                                .OrderByDescending(n => n.EntityId)
                                .ToList();
            trace.WriteFinest(ColNames + " PercentageList");
            var percentageList = actCounterList
                                .Join(totalCounterList,
                                       a => a.EntityId,
                                       t => t.EntityId,
                                       (a,t) => new { EntityId = t.EntityId, 
                                                      percentage = t.TotalCount != 0 ? 100 * a.ActCount / t.TotalCount : 0})
                                .OrderByDescending(n => n.percentage)
                                .Where(p => p.percentage >= percentage)
                                .ToList();
            var counterEntities = percentageList.Select(p => p.EntityId).ToArray();

            trace.WriteFinest(ColNames + " PercentageList.Any");
            if (percentageList.Any())
            {
                int counter = 0;
                trace.WriteFinest(ColNames + " alternative in PercentageList");
                foreach (var alternative in percentageList)
                {
                    int maxCounterConf = 0;
                    // These are the alternative's words found on the document. Rival entities are
                    // not credited for words they share with the alternative.
                    var entityWords = origFields
                                     .Join(WLmodel,
                                           f => f.RawValue,
                                           w => w.V,
                                           (f, w) => new { f, w })
                                     .Where(a => a.w.R == alternative.EntityId)
                                     .Select(a => new {word = a.w.V})
                                     .Select(p => p.word)
                                     .ToArray();

                    // Rival coverage has no count threshold: it is the share of a rival's "###"
                    // words outside the alternative's set that occur on the document.
                    var counterEntityStats = origFields
                                             .Join(WLmodel,
                                                   f => f.RawValue,
                                                   w => w.V,
                                                   (f, w) => new { f, w })
                                             .Where(a => a.w.R != alternative.EntityId && !entityWords.Contains(a.w.V))
                                             .GroupBy(a => a.w.R, a => a.w)
                                             .Select(g => new { EntityId = g.Key, nofActCounterWords = g.Count() });
                    var totalCounterEntityStats = WLmodel
                                                  .Where(w => !entityWords.Contains(w.V) && w.V.Contains("###") && w.R != alternative.EntityId)
                                                  .GroupBy(w => w.R, w => w)
                                                  .Select(g => new { EntityId = g.Key, nofAllCounterWords = g.Count() });
                    var percentages = counterEntityStats.Join(
                        totalCounterEntityStats, a => a.EntityId, t => t.EntityId,
                        (a, t) => new { EntityId = t.EntityId, percentage = t.nofAllCounterWords != 0 ? 100 * a.nofActCounterWords / t.nofAllCounterWords : 0 });
                    // Only rivals that passed the 20 percent cut themselves are counted, and the
                    // highest of their coverages becomes maxCounterConf.
                    foreach (var actCounterEntity in counterEntities)
                    {
                        if (actCounterEntity != alternative.EntityId)
                        {
                            var percentageEntry = percentages.Where(x => x.EntityId == actCounterEntity);
                            if (percentageEntry.Any())
                            {
                                int counterPercentage = percentageEntry.First().percentage;
                                if (counterPercentage >= maxCounterConf)
                                {
                                    maxCounterConf = counterPercentage;
                                }
                            }
                        }
                    }

                    var result = new CompactField(alternative.EntityId);
                    // Confidence is the alternative's coverage minus the strongest rival's
                    // coverage, with a floor of 20. For example, 60 against 30 gives 30, and 60
                    // against 50 gives 10, which is raised to 20.
                    result.Confidence = Math.Max(alternative.percentage - maxCounterConf, 20);
                    trace.WriteFinest($"field={this.InstanceName}, alt={++counter}, entity{alternative.EntityId}, perc={percentage}, altPerc={alternative.percentage}, maxCounterConf={maxCounterConf}, Conf={result.Confidence}");
                    allFieldsRec.Add(result);
                }
            }

            if (allFieldsRec.Any())
            {
                // resultList is replaced with candidates ordered by confidence, and the best
                // entity id is returned.
                resultList = allFieldsRec.OrderByDescending(x => x.Confidence).ToList();
                return resultList.First().RawValue;
            }
            else
            {
                // With no candidate, an empty field with confidence 0 is appended and an empty
                // string is returned.
                var cfld = new CompactField("");
                cfld.Confidence = 0;
                resultList.Add(cfld);
                return "";
            }
        }

        /// <summary>
        /// Converts the XElement to XmlNode by serializing it and loading the text into a new
        /// XmlDocument. XElement.ToString writes no XML declaration, so FirstChild is the element
        /// itself.
        /// </summary>
        private static XmlNode PrepareOutNode(XElement Node)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Node.ToString());
            return doc.FirstChild;
        }
    }
}
