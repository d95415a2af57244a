/*
 * Extracts address-like entities (sets of named cells such as NAME1, NAME2, STRAS and ID) from a
 * document and ranks the alternatives by confidence. WorkDocument takes the snap-match
 * alternatives from the base class and fills in cells that lack a position. It then reweights the
 * alternatives using nearby keyword phrases, geometric agreement with stored feedback entities and
 * usage counters, and blends the result with the entity learner's ranked IDs using situation
 * counters. Learn stores the validated entity in the per-layout EntityModel, normalises usage
 * counters and, for EntityMatcherFunction, updates the learner and the situation counters.
 * TempReader is the shared state between the two: Learn sets it and WorkDocument clears it, and it
 * decides where page text is read from.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Xml;
using ContSelfAdapt;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using FENVABEX;
using Melvazo;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// Serializable snap-match function whose result is a BobStringSetsResult, with one
    /// BobStringSetResult per candidate entity, ordered by descending Confidence after each
    /// reweighting step.
    /// </summary>
    [Serializable]
    public class EntityExtractorFunction : SnapmatchFunction
    {
        /// <summary>
        /// One tracer shared by all instances; the many PrintDiag and WriteFinest calls below only
        /// emit diagnostics and do not change results.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(EntityExtractorFunction));

        /// <summary>
        /// Stores and returns the EntityModel (feedback entities with their usage counters) for a
        /// template or layout name.
        /// </summary>
        protected ZENRATOR_EntityExtractor_Op ZENRATOR_Handle;
        /// <summary>
        /// Produces the learner's ranked entity IDs in WorkDocument and is trained with the
        /// validated ID in Learn.
        /// </summary>
        protected ZENRATOR_EntityLearner_Op entityLearner_Handle;
        /// <summary>
        /// Holds the EntityCounterModel, which counts how often each combination of snap-match and
        /// learner first and second choices ended in a given validated ID.
        /// </summary>
        protected ZENRATOR_EntityCounter_Op entityCounter_Handle;

        
        /// <summary>
        /// Selects the keyword phrase lists in WorkDocument and is compared lower-cased against
        /// shipto, soldto, recipient and supplier; "none" or any other value selects no lists. Init
        /// takes it from the parameters and Configure can override it.
        /// </summary>
        public string ProfileCategory { get; set; } = "none";

        /// <summary>
        /// Does not call Init, so the three handles stay unset and ProfileCategory keeps its
        /// default.
        /// </summary>
        public EntityExtractorFunction()
        {
        }

        public EntityExtractorFunction(string name, EntityExtractorParams parameters) : base(name, parameters)
        {
            // Init runs after the base constructor, because it casts BobFunctionParams, which the
            // base is expected to have set, and it names the handles after Name.
            Init();
        }
        
        public EntityExtractorFunction(NormFieldManager nfm, DataSourceField dataSourceField,
            AutomationProperties ap, CommonProperties cp, PresentationProperties pp) 
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            // Init casts BobFunctionParams to EntityExtractorParams, so a default instance is
            // supplied when the base left it null; a parameter object of another type would make
            // that cast throw InvalidCastException.
            if (BobFunctionParams == null)
                BobFunctionParams = new EntityExtractorParams();

            Init();
        }

        /// <summary>
        /// Creates the three engine handles named after Name, with distinct suffixes for the
        /// learner and counter, and registers each with the base so they are tied to this function
        /// instance.
        /// </summary>
        private void Init()
        {
            ZENRATOR_Handle = new ZENRATOR_EntityExtractor_Op(Name);
            entityLearner_Handle = new ZENRATOR_EntityLearner_Op(Name+"_EntityLearner");
            entityCounter_Handle = new ZENRATOR_EntityCounter_Op(Name+"_EntityCounter");
            // Reads the category from the parameters; a later Configure call with a category
            // element overrides it.
            ProfileCategory = ((EntityExtractorParams)BobFunctionParams).ProfileCategory;
            RegisterZENRATORInstance(ZENRATOR_Handle);
            RegisterZENRATORInstance(entityLearner_Handle);
            RegisterZENRATORInstance(entityCounter_Handle);
        }

        /// <summary>
        /// WorkDocument casts the base result to BobStringSetsResult, which relies on ResultType
        /// being set here.
        /// </summary>
        protected override void DefineTypes()
        {
            Parameters = typeof(EntityExtractorParams);
            ResultType = typeof(BobStringSetsResult);
        }
        
        /// <summary>
        /// Set by Learn and reset to null at the start of WorkDocument; while non-null,
        /// getDrabeTixOcrPage reads page XML from it instead of asking the fulltext engine.
        /// </summary>
        private ZENRATOR_TempReaderExt TempReader = null;

        /// <summary>
        /// Both names tag the intermediate results in TempResults; Learn finds them again by
        /// exactly these names, so changing one side breaks the lookup.
        /// </summary>
        private const string EntityLearner = "EntityLearner";
        private const string SnapMatchExtractor = "SnapMatchExtractor";
        /// <summary>
        /// Learn trims the model to three quarters of this (75 entities) once it holds this many.
        /// </summary>
        private readonly int MaxEntityIdsPerTemplate = 100;

        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);
            // The ZENRATOR engine is created in addition to whatever the base registers, because
            // all three handles depend on it.
            applicationData.CreateZENRATOREngine();
        }

        public override void Configure(XmlNode node)
        {
            // A null node leaves ProfileCategory unchanged.
            if (node == null)
                return;

            // The XPath picks the first child element of any name whose name attribute is
            // "category"; if none exists the current category is kept.
            XmlNode category = node.SelectSingleNode("*[@name='category']");
            if (category != null)
                ProfileCategory = category.InnerText;
        }

        /// <summary>
        /// Runs the full ranking pipeline over the snap-match alternatives. The order matters: cell
        /// repair, positive then negative keyword checks, then (only without a positive keyword
        /// hit) page, geometry and usage reweighting, doublette punishment, feedback fallbacks,
        /// Distinct, quasi-doublettes and finally the blend with the entity learner.
        /// EntityAttributesFunction instances stop before the blend.
        /// </summary>
        public override BobResult WorkDocument(ApplicationData applicationData, ProjectBaseIEE.UsedPages usedPages, 
            string[] cultures, string parentname)
        {
            // needed for learning:
            TempReader = null;
            // Both models are loaded for the current template; em drives geometry, usage and the
            // fallbacks, and ecm drives the final blend.
            EntityModel em = ZENRATOR_Handle.getEntityModel(runtimeDocument.Template);
            EntityCounterModel ecm = entityCounter_Handle.getEntityCounterModel(runtimeDocument.Template);
            trace.WriteFine($"EntityExtractor {Name}: number of used EntityIDs: {em.Entities.Count()}");
            em.PrintDiag(trace, $"{Name}: WorkDocument in");
            // Only for shipto are the used pages sent through the fulltext engine before the
            // snap-match run.
            if (ProfileCategory.ToLower() == "shipto")
                foreach (int pageNr in runtimeDocument.GetUsedPageNumbers(usedPages))
                    applicationData.GetFulltextEngine().WorkPage(pageNr);
            
            // The base result must already be a BobStringSetsResult, as declared in DefineTypes.
            BobStringSetsResult smResult = (BobStringSetsResult)base.WorkDocument(
                applicationData, usedPages, cultures, parentname);
            smResult.PrintDiag(trace, $"{smResult.Elements.Count()} entities found by snapMatch:");
            searchMissingCells(applicationData, smResult);
            smResult.PrintDiag(trace, $"{smResult.Elements.Count()} entities after searchMissingCells");
            // An empty phraseList makes keywordCheck return false without touching confidences;
            // phraseExclusionList stays empty for every category.
            List<string> phraseList = new List<string>();
            List<string> phraseExclusionList = new List<string>();
            List<string> exclusionList = new List<string>();
            List<string> exclusionExclusionList = new List<string>();
            // shipto and soldto use the supplier phrases as a negative list, with "Supplier
            // Portal" excluded from it. recipient and supplier only get a positive list, and any
            // other category gets no lists.
            if (ProfileCategory.ToLower() == "shipto")
            {
                phraseList = SO_shipToPhrases.ToList();
                exclusionList = SO_supplierPhrases.ToList();
                exclusionExclusionList = SO_supplierExclusionPhrases.ToList();
            }
            else if (ProfileCategory.ToLower() == "soldto")
            {
                phraseList = SO_soldToPhrases.ToList();
                exclusionList = SO_supplierPhrases.ToList();
                exclusionExclusionList = SO_supplierExclusionPhrases.ToList();
            }
            else if (ProfileCategory.ToLower() == "recipient")
            {
                phraseList = INV_billToPhrases.ToList();
            }
            else if (ProfileCategory.ToLower() == "supplier")
            {
                phraseList = INV_remitToPhrases.ToList();
            }

            // Returns true when a name cell of some alternative lies near a positive keyword; the
            // others are then halved.
            bool positiveFound = keywordCheck(applicationData, smResult, phraseList, phraseExclusionList, true);
            smResult.PrintDiag(trace, $"after keywordCheck:");
            // Negative pass: the alternatives nearest a supplier keyword are halved, and its
            // return value is ignored.
            keywordCheck(applicationData, smResult, exclusionList, exclusionExclusionList, false);
            smResult.PrintDiag(trace, $"after exclusionList:");
            // A positive keyword hit is treated as decisive, so the page, geometry and usage steps
            // are skipped.
            if (!positiveFound)
            {
                deleteFollowingPageEntities(smResult);
                smResult.PrintDiag(trace, $"after deleteFollowingPageEntities:");
                geoCheck(smResult, em);
                smResult.PrintDiag(trace, $"after geoCheck:");
                confidenceByGeoAndUsage(smResult, em);
                smResult.PrintDiag(trace, $"after confidenceByGeoAndUsage:");
            }
            // Runs on every path to push down alternatives that repeat the first choice's
            // positions.
            checkConfidences(smResult);
            smResult.PrintDiag(trace, $"{smResult.Elements.Count()} entities after checkConfidences");

            // When nothing survived, an attributes function rebuilds every stored feedback entity
            // unchecked, while a matcher function (next block) keeps only stored entities whose
            // text is still found at their trained zones.
            if (this is EntityAttributesFunction && smResult.Elements.Count() == 0)
            {
                smResult.Elements = buildUncomparedTextEntities(applicationData, em).ToArray();
                smResult.PrintDiag(trace, $"after buildUncomparedTextEntities:");
            }

            if (this is EntityMatcherFunction && smResult.Elements.Count() == 0)
            {
                smResult.Elements = buildComparedTextEntities(applicationData, em).ToArray();
                smResult.PrintDiag(trace, $"after buildComparedTextEntities:");
            }

            ((BobListResult) smResult).Distinct();
            smResult.PrintDiag(trace, $"after Distinct:");
            // Among leading alternatives that describe the same cells, the most used entity is
            // lifted above the rest.
            checkQuasiDoublettes(smResult, em);
            smResult.PrintDiag(trace, $"after checkQuasiDoublettes:");
            // Copies each entity's confidence into its ID cell, where it is kept for evaluation.
            SetIdConfidences(smResult);
            // Attribute functions return the snap-match ranking without the learner blend or temp
            // results.
            if (this is EntityAttributesFunction)
                return smResult;
            // The learner returns plain ID strings, which are turned into entity sets from the
            // stored feedback so both sources can be merged by ID.
            BobStringsResult entityLearnerResult = entityLearner_Handle.Usage(applicationData, runtimeDocument, usedPages, Name);
            BobStringSetsResult entityLearnerStringSetsResult = createEntityLearnerStringSetsResult(entityLearnerResult, em);
            entityLearnerStringSetsResult.PrintDiag(trace, $"entityLearner:");
            // Blend weights come from how often the current snap-match and learner first choices
            // were right in the past.
            BobStringSetsResult finalResult = combineByPercentage(ecm, smResult, entityLearnerStringSetsResult);
            finalResult.PrintDiag(trace, $"finalResult:");
            // Renamed and attached so Learn can read SM1/SM2 and P1/P2 back from TempResults under
            // these exact names.
            smResult.Name = SnapMatchExtractor;
            finalResult.TempResults.Add(smResult);
            entityLearnerResult.Name = EntityLearner;
            finalResult.TempResults.Add(entityLearnerResult);
            // combineByFactors changes confidences on copies, so the ID cells must be refreshed on
            // the final result as well.
            SetIdConfidences(finalResult);
            return finalResult;
        }

        /// <summary>
        /// Picks weights for the two rankings from situation counts. Case1 needs at least two
        /// recorded situations with the same four first and second choices and uses their
        /// percentages. Otherwise the counts for SM1 with P1, for SM1 alone and for P1 alone decide
        /// between Case2, the one-and-one case, or the hard cuts Case3 to Case5, which return
        /// directly. For example, Case1 with SM1ok=70 and P1ok=30 yields factors 70 and 30; if both
        /// percentages are 0, the weights stay 50/50.
        /// </summary>
        private BobStringSetsResult combineByPercentage(EntityCounterModel ecm, BobStringSetsResult smResult, BobStringSetsResult entityLearnerResult)
        {
            // Missing positions come back as "", so lists with fewer than two elements still
            // produce a lookup key.
            getEntityIds(smResult, out string SM1, out string SM2);
            getEntityIds(entityLearnerResult, out string P1, out string P2);
            ecm.PrintDiag(ecm.Counters, "allSituations(" + Name + ")");
            var suchSituations = ecm.extractionSituations(SM1, SM2, P1, P2);
            ecm.PrintDiag(suchSituations , "suchSituations(" + Name + ")");
            int SM1_Perc = 0; int P1_Perc = 0;
            int totalOfSuchSituations = suchSituations.Sum(v => v.Value);
            // Two recorded situations are required before the exact four-ID match is trusted.
            if(totalOfSuchSituations >= 2)
            {
                SM1_Perc = ecm.SM1Percentage(suchSituations, totalOfSuchSituations);
                P1_Perc = ecm.P1Percentage(suchSituations, totalOfSuchSituations);
                trace.WriteFinest($"Case1, nofSuchSituations={totalOfSuchSituations}, SM1ok={SM1_Perc}, P1ok={P1_Perc}");
            }
            else // fallback if #situations not sufficient
            {
                var suchSituations1 = ecm.extractionSituations(SM1, P1);
                int nofFirstChoiceSituations = suchSituations1.Sum(v => v.Value);
                var suchSituations2 = ecm.sm1Situations(SM1);
                int nofSmFirstSituations = suchSituations2.Sum(v => v.Value);
                var suchSituations3 = ecm.p1Situations(P1);
                int nofPFirstSituations = suchSituations3.Sum(v => v.Value);
                SM1_Perc = ecm.SM1Percentage(suchSituations1, nofFirstChoiceSituations);
                P1_Perc = ecm.P1Percentage(suchSituations1, nofFirstChoiceSituations);
                int SmFirst_Percentage = ecm.SM1Percentage(suchSituations2, nofSmFirstSituations);
                int PFirst_Percentage = ecm.P1Percentage(suchSituations3, nofPFirstSituations);
                // With at least two SM1-first situations, the SM1-with-P1 percentages from above
                // are kept, and only the trace differs.
                if (nofSmFirstSituations >= 2)
                {
                    trace.WriteFinest($"Case2, nofFirstChoiceSituations={nofFirstChoiceSituations}, " +
                                      $"SM1ok={SM1_Perc}, P1ok={P1_Perc}, SmFirstOk={SmFirst_Percentage}, " +
                                      $"nofSmFirstSituations={nofSmFirstSituations}, nofPFirstSituations={nofPFirstSituations}");
                }
                else if (nofSmFirstSituations == 1 && nofPFirstSituations == 1)
                {
                    // With exactly one situation each, the single-ID percentages replace the
                    // pairwise ones.
                    SM1_Perc = SmFirst_Percentage;
                    P1_Perc = PFirst_Percentage;
                }
                // catch cases where SM1 is useful, but too seldom known in situations
                else if (nofPFirstSituations == 0 && entityLearnerResult.Elements.Count() > 0 &&
                         entityLearnerResult.Elements[0].Confidence == 100)
                {
                    // Learner-only result: the snap-match factor is 0, so entities found only by
                    // snap-match drop out and shared ones keep the learner's confidence.
                    trace.WriteFinest($"Case3, nofFirstChoiceSituations={nofFirstChoiceSituations}, " +
                                      $"SM1ok={SM1_Perc}, P1ok={P1_Perc}, SmFirstOk={SmFirst_Percentage}, " +
                                      $"nofSmFirstSituations={nofSmFirstSituations}, nofPFirstSituations={nofPFirstSituations}");
                    return combineByFactors(smResult, 0, entityLearnerResult, 100);
                    // hard cut is necessary in this case, there will never be situations with nofPFirstSituations 
                    // after some runs, as SM1 results are not tracked for P1 not being == 100.
                }
                else if (smResult.Elements.Count() > 0)
                {
                    // Snap-match-only result whenever snap-match found anything and none of the
                    // earlier cases applied.
                    trace.WriteFinest($"Case4, nofFirstChoiceSituations={nofFirstChoiceSituations}, " +
                                      $"SM1ok={SM1_Perc}, P1ok={P1_Perc}, SmFirstOk={SmFirst_Percentage}, " +
                                      $"nofSmFirstSituations={nofSmFirstSituations}, nofPFirstSituations={nofPFirstSituations}");
                    return combineByFactors(smResult, 100, entityLearnerResult, 0);
                }
                else
                {
                    // Reached only when snap-match found nothing, so the learner's ranking is
                    // taken unchanged.
                    trace.WriteFinest($"Case5, nofFirstChoiceSituations={nofFirstChoiceSituations}, " +
                                      $"SM1ok={SM1_Perc}, P1ok={P1_Perc}, SmFirstOk={SmFirst_Percentage}, " +
                                      $"nofSmFirstSituations={nofSmFirstSituations}, nofPFirstSituations={nofPFirstSituations}");
                    return combineByFactors(smResult, 0, entityLearnerResult, 100);
                }
            }

            // Equal weights are the fallback when both percentages are 0, for example when no
            // situation confirmed either first choice.
            int smFactor = 50; int pFactor = 50;
            if (SM1_Perc + P1_Perc != 0)
            {
                smFactor = SM1_Perc;
                pFactor = P1_Perc;
            }

            return combineByFactors(smResult, smFactor, entityLearnerResult, pFactor);
        }

        /// <summary>
        /// Merges both rankings by entity ID, taking the first element with each ID from each list.
        /// Confidences are scaled as conf * factor / 100 with integer division. If both lists
        /// contain an ID, the snap-match copy is kept with the larger scaled value: for example 80
        /// at factor 70 gives 56 and 90 at factor 30 gives 27, so the result is 56. Entries found
        /// on one side only are dropped when their scaled value is 0. Entities without an ID cell
        /// all share the ID "" and merge into one.
        /// </summary>
        private BobStringSetsResult combineByFactors(BobStringSetsResult smResult, int smFac, BobStringSetsResult entityLearnerResult, int pFac)
        {
            List<BobStringSetResult> combinedResult = new List<BobStringSetResult>();
            foreach (string entityId in smResult.Elements
                .Concat(entityLearnerResult.Elements)
                .Select(v => GetEntityId((BobStringSetResult) v))
                .Distinct())
            {
                // The first match in rank order is used, so lower-ranked duplicates of an ID are
                // ignored.
                BobResult smAlt = smResult.Elements
                    .Where(v => GetEntityId((BobStringSetResult) v) == entityId)
                    .FirstOrDefault();
                BobResult elAlt = entityLearnerResult.Elements
                    .Where(v => GetEntityId((BobStringSetResult) v) == entityId)
                    .FirstOrDefault();
                BobStringSetResult sas = null;
                if (smAlt != null && elAlt != null)
                {
                    int smAltConf = smAlt.Confidence * smFac / 100;
                    int elAltConf = elAlt.Confidence * pFac / 100;
                    // The snap-match copy is preferred because it carries the page positions,
                    // which learner-built entities have cleared.
                    sas = ((BobStringSetResult) smAlt).Copy();
                    sas.Confidence = Math.Max(smAltConf, elAltConf);
                    trace.WriteFinest($"combineByFactors: Id={entityId}, smAltConf={smAltConf}, " +
                                      $"elAltConf={elAltConf}, resultConf={sas.Confidence}");
                }
                else if (smAlt != null)
                {
                    int conf = smAlt.Confidence * smFac / 100;
                    if (conf > 0)
                    {
                        sas = ((BobStringSetResult) smAlt).Copy();
                        sas.Confidence = conf;
                        trace.WriteFinest($"combineByFactors: Id={entityId}, adding smAlt conf={conf}");
                    }
                }
                else if (elAlt != null)
                {
                    int conf = elAlt.Confidence * pFac / 100;
                    if (conf > 0)
                    {
                        sas = ((BobStringSetResult) elAlt).Copy();
                        sas.Confidence = conf;
                        trace.WriteFinest($"combineByFactors: Id={entityId}, adding elAlt conf={conf}");
                    }
                }

                if (sas != null)
                    combinedResult.Add(sas);
            }
            // Re-sorted by the new confidences and named after this function.
            return new BobStringSetsResult(Name,
                combinedResult
                    .OrderByDescending(v => v.Confidence)
                    .ToArray());
        }

        /// <summary>
        /// Turns the learner's ranked ID strings into entity sets from the stored feedback,
        /// preferring the snap-match geometry, then reverse reading, then the text builder. Each
        /// copy takes the learner's confidence for that rank. IDs that are empty or unknown in the
        /// model are skipped, and unknown ones are traced as warnings.
        /// </summary>
        private BobStringSetsResult createEntityLearnerStringSetsResult(BobStringsResult entityLearnerRes, EntityModel em)
        {
            List<BobStringSetResult> entities = new List<BobStringSetResult>();
            for (int altInd = 0; altInd < entityLearnerRes.Elements.Length; altInd++)
            {
                string entityLearnerId = ((BobStringResult) entityLearnerRes.Elements[altInd]).Value;
                if (string.IsNullOrEmpty(entityLearnerId))
                    continue;
                FeedbackEntity fb = em.Entities.Where(x => x.Id == entityLearnerId).FirstOrDefault();
                BobStringSetResult entity = null;
                if (fb?.snapMatch != null)
                    entity = fb.snapMatch.Copy();
                else if (fb?.reverseReading != null)
                    entity = fb.reverseReading.Copy();
                else if (fb?.textBuilder != null)
                    entity = fb.textBuilder.Copy();

                if (entity != null)
                {
                    // The learner's rank confidence replaces whatever confidence the stored
                    // feedback entity had.
                    entity.Confidence = entityLearnerRes.Elements[altInd].Confidence;
                    foreach (BobStringResult col in entity.Components)
                    {
                        // Positions and raw text are cleared because they belong to the document
                        // that was learned, not to this one; this also makes getPageInd return -1
                        // for these entities.
                        col.PageNumber = -1;
                        col.Zone = Rectangle.Empty;
                        col.RawResult = "";
                        col.Confidence = 0;
                    }
                    entities.Add(entity);
                }
                else
                {
                    trace.WriteWarning($"No feedbackEntity found for id {entityLearnerId} delivered by EntityLearner");
                }
            }
            return new BobStringSetsResult(Name, entities.ToArray());
        }
        
        // Hints:
        // 1. The remittance address is typically listed in close proximity to the words Payment Terms
        // 2. The term remittance address is typically selected mainly when remitting the payment.
        //    Similarly, the bill to address is typically selected when billing.
        //    There is no need to point out that the address has to vary for that purpose.
        //    In addition, the bill to address may also stand for the address that will be used during the registration of the vendor.
        // 3. The Company on the invoice that is to receive payment is normally small and is listed directly under the word SUPPLIER.
        //    Benelux is one example and China is another one. The Company paying the invoice also tends to be small and to be listed under various different names.
        //    Examples are sold to, bill to, invoice to, customer, purchaser and buyer.

        // Excerpt from at least 90% of Shiptos within BILL_0032:
        private static string[] SO_shipToPhrases = new string[] { 
            "Lieferanschrift", "Versandanschrift", "Empfänger", "Abladestelle", "Bitte liefern",
            // corrected occurrences:
            "Delivery Address", "Ship To", "Ship-To", 
            "Shipped To", "Shipping Address", "Deliver To", 
            "Delivered To", "Delivering Address", "Please deliver to", 
            "Anlieferung", "Consegna", "Destinazione/Deliver to",
            "Destinazione della merce", "Destinazione merce", "Indirizzo di consegna",
            "Indirizzo magazzino consegna", "Lieferaddresse", "Lugar de entrega", 
            "Please deliver at", "Speditione merce", "Spedisci a", 
            "Lief. an Addresse", "Direccion de entrega", "cons. mercre", 
            "Veuillez livrer à", "Direccion envio del material", "Luogo di consegna", 
            "Place of delivery", "Direccion Entrega", "adress de livraison", 
            "luogo di ritiro", "Indirizzo Spedizione", "Indirizzo di consegna", 
            "Entregar a", "Dispatch to", "Morada de entrega",
            "Warehouse delivery address" 
        };

        // for soldToPhrases
        private static string[] SO_supplierPhrases = { 
            "Lieferant",
            // corrected occurrences
            "Vendor", "Supplier", "Seller", 
            "Vendor Details", "Supplier's Name", "Ordering Address",
            "Fornitore", "Indirizzo Fornitore", "Per Fornitore",
            "Proveedor", "Spett.le Fornitore", "Spettabile/Messrs",
            "Adresse fournisseur" 
        };

        // for soldToPhrases
        private static string[] SO_supplierExclusionPhrases = {
            "Supplier Portal"
        };

        /// <summary>
        /// Positive phrases for the soldto category; shipto uses the array above, and both
        /// categories also use the supplier phrases as a negative list. All lists are matched
        /// case-insensitively, with blanks ignored and an 85 match rate, as set in getKeyWords.
        /// </summary>
        private static string[] SO_soldToPhrases = {
            "Käufer" ,
            // corrected ocurrences:
            "Buyer", "Sender Information","Customer", 
            "Morada fiscal", "Bill To", "Sold To", "Billing Address", 
            "Billed To", "Submit to"
        };

        /// <summary>
        /// Positive phrases for the recipient category, which uses no negative list.
        /// </summary>
        private static string[] INV_billToPhrases = {
            "Bill To", "Sold To", "Billing Address", 
            "Billed To", "Submit to"
        };

        /// <summary>
        /// Positive phrases for the supplier category, which uses no negative list.
        /// </summary>
        private static string[] INV_remitToPhrases = {
            "Supplier", "Rechnungsanschrift", "Rechnung schicken an", "Invoice address", "Collection Address",
            "check payment mailing address", 
            "cheque payable to", 
            "mail payment to", 
            "mail payments to",
            "mail your payment to",
            "make all checks payable to", 
            "make all payments to", 
            "make check payable to", 
            "make checks payable to", 
            "make payment only to", 
            "new remit To", 
            "payable only to", 
            "payable to", 
            "please mail remittance to", 
            "please remit payment to", 
            "please remit to",
            "please send all remittances to",
            "please send remittance to",
            "remit by",
            "remit check payable to",
            "remit payment to",
            "remit to",
            "remittance address",
            "return remittance to",
            "return this portion with check payable to",
            "send payment to", 
            "this account has been assigned to",
            "this account is assigned to",
            "make check payable and remit to"
        };

        /// <summary>
        /// Searches the whole page for any phrase in phraseList, minus the exclusions; the 10000 by
        /// 10000 rectangle serves as the whole-page search area. A null page yields an empty list,
        /// which callers treat as "no keyword".
        /// </summary>
        private List<SearchResult> getKeyWords(DrabeTixOcrPage ocrPage, List<string> phraseList, List<string> phraseExclusionList)
        {
            if (ocrPage == null) 
                return new List<SearchResult>();

            PhraseSearch keywordSearcher = new PhraseSearch("entityKwSearch", new Rectangle(0, 0, 10000, 10000), phraseList, phraseExclusionList);
            keywordSearcher.CaseSensivity = SearchField.CS.Off;
            keywordSearcher.MatchRate = 85;
            keywordSearcher.BlankSuppress = SearchField.BS.IgnoreAll;
            
            return keywordSearcher.search(ocrPage);
        }
        
        /// <summary>
        /// Same tolerant search as getKeyWords, but for one phrase and only inside box; used to
        /// relocate a cell's text above a reference cell.
        /// </summary>
        private List<SearchResult> getPhrases(DrabeTixOcrPage ocrPage, string searchPhrase, Rectangle box)
        {
            if (ocrPage == null) 
                return new List<SearchResult>();
            List<string> phraseList = new List<string>();
            phraseList.Add(searchPhrase);
            PhraseSearch keywordSearcher = new PhraseSearch("entityPhraseSearch", box, phraseList);
            keywordSearcher.CaseSensivity = SearchField.CS.Off;
            keywordSearcher.MatchRate = 85;
            keywordSearcher.BlankSuppress = SearchField.BS.IgnoreAll;
            
            return keywordSearcher.search(ocrPage);
        }

        /// <summary>
        /// Returns the page of the first component whose PageNumber is not -1, or -1 when no
        /// component carries one (as in learner-built entities).
        /// </summary>
        private int getPageInd(BobStringSetResult entitiy)
        {
            int pageInd = -1;
            foreach (BobStringResult col in entitiy.Components)
                if (col.PageNumber != -1)
                {
                    pageInd = col.PageNumber;
                    break;
                }

            return pageInd;
        }

        /// <summary>
        /// Returns null when the entity has no page or the fulltext engine has no result for it;
        /// callers then skip the page-based checks. During Learn, TempReader is set and its page
        /// XML is used instead.
        /// </summary>
        private DrabeTixOcrPage getDrabeTixOcrPage(ApplicationData applicationData, BobStringSetResult entity)
        {
            int pageInd = getPageInd(entity);
            if (pageInd == -1)
                return null;
            
            // use Xml directly if available, otherwise Fulltexts
            if (TempReader == null)
            {
                Page page = applicationData.GetFulltextEngine().GetPageResult(pageInd);
                if (page == null) 
                    return null;
                return new DrabeTixOcrPage(page.DseFulltext, page.FileName, Rectangle.Empty, true);
            }
            return new DrabeTixOcrPage(TempReader.GetPageDataXml(pageInd), null, Rectangle.Empty, true);
        }
        
        /// <summary>
        /// Tries the names in order and returns the first one present. SingleOrDefault throws
        /// InvalidOperationException if an entity holds two components with the same name.
        /// </summary>
        BobStringResult getNamedCol(BobStringSetResult res, string[] colNames)
        {
            foreach (string colName in colNames)
            {
                BobStringResult ret = res.Components.SingleOrDefault( x => x.Name == colName);
                if (ret != null)
                    return ret;
            }
            return null;
        }

        /// <summary>
        /// Repairs NAME1/NAME2 positions relative to the street cell (STRAS) in two passes. The
        /// first pass handles NAME1 that has a value but no zone while the street has one, by
        /// searching for NAME1's text in a 1100 by 300 box above the street; on success the entity
        /// gains 20 confidence, capped at 100, and the list is re-sorted. For example, a street at
        /// (500, 900) gives the box (200, 600, 1100, 300).
        /// </summary>
        private void searchMissingCells(ApplicationData applicationData, BobStringSetsResult smResult)
        {
            for (int altInd = smResult.Elements.Length -1; altInd >= 0; altInd--)
            {
                BobStringSetResult sas = (BobStringSetResult) smResult.Elements[altInd];
                BobStringResult name1 = getNamedCol(sas, new[] { "NAME1" });
                BobStringResult street = getNamedCol(sas, new[] { "STRAS" });
                if (name1 != null && name1.Zone == Rectangle.Empty
                              && street != null && street.Zone != Rectangle.Empty
                              && !string.IsNullOrEmpty(name1.Value))
                {
                    Rectangle box = new Rectangle(Math.Max(0,street.Zone.X-300), Math.Max(0,street.Zone.Y-300), 1100, 300);
                    // check cell content (node) in area above
                    List<SearchResult>  res = getPhrases(getDrabeTixOcrPage(applicationData, sas), name1.Value, box);
                    if (searchCellAbove(applicationData, name1, street, sas))
                    {
                        // with some bonus
                        sas.Confidence = Math.Min(100, sas.Confidence+20);
                        smResult.Elements = smResult.Elements.OrderByDescending(x => x.Confidence).ToArray();
                    }
                }
            }
            
            // The second pass handles name cells positioned more than 50 px below the street
            // (street Y 400, name Y 460 qualifies). Such a cell is moved to a match above the
            // street if one is found, without any confidence change or re-sort.
            for (int altInd = smResult.Elements.Length -1; altInd >= 0; altInd--)
            {
                BobStringSetResult sas = (BobStringSetResult) smResult.Elements[altInd];
                BobStringResult name1 = getNamedCol(sas, new[] { "NAME1" });
                BobStringResult street = getNamedCol(sas, new[] { "STRAS" });
                BobStringResult name2 = getNamedCol(sas, new[] { "NAME2" });
                if (name1 != null && name1.Zone != Rectangle.Empty
                    && street != null && street.Zone != Rectangle.Empty
                    && !string.IsNullOrEmpty(name1.Value))
                {
                    if (name1.Zone.Y > street.Zone.Y + 50)
                    {                        
                        searchCellAbove(applicationData, name1, street, sas);
                    }
                }
                if (name2 != null && name2.Zone != Rectangle.Empty
                          && street != null && street.Zone != Rectangle.Empty
                         && !string.IsNullOrEmpty(name2.Value))
                {
                    if (name2.Zone.Y > street.Zone.Y + 50)
                    {                        
                        searchCellAbove(applicationData, name2, street, sas);
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses only the first hit. The cell takes its raw text, zone and confidence, and the
        /// reference cell's page, while Value stays unchanged. Returns false without changing
        /// anything when there is no hit or the hit is empty.
        /// </summary>
        private bool searchCellAbove(ApplicationData applicationData, BobStringResult cell, BobStringResult referenceCell, BobStringSetResult res)
        {
            // X and Y are clamped at 0, so near the page's top or left edge the box is narrower
            // than the 300 px look-back.
            Rectangle box = new Rectangle(Math.Max(0,referenceCell.Zone.X-300), 
                Math.Max(0,referenceCell.Zone.Y-300), 1100, 300);
            // check cell content (node) in area above
            List<SearchResult>  sr = getPhrases(getDrabeTixOcrPage(applicationData, res), cell.Value, box);
            if (sr.Count >= 1 && !string.IsNullOrEmpty(sr[0].Value))
            {
                cell.RawResult = sr[0].Value;
                cell.Zone = sr[0].Zone;
                cell.Confidence = sr[0].Confidence;
                // (for consistency reasons)
                cell.PageNumber = referenceCell.PageNumber;
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each alternative with nonzero confidence, searches the keywords on its page and
        /// measures the squared vertical distance from every NAME1/NAME2 zone to every hit. An
        /// alternative counts as near only if a name cell overlaps the area from a hit's top-left
        /// corner extending 800 px right and 500 px down. Among near alternatives, those with the
        /// smallest distance are collected, ties included. Returns true only if that distance is
        /// below 20000 (about 141 px).
        /// </summary>
        private bool keywordCheck(ApplicationData applicationData, BobStringSetsResult smResult, List<string> phraseList, List<string> phraseExclusionList, bool positive)
        {
            if (phraseList.Count == 0) 
                return false;
            List<int> minIndices = new List<int>();
            double minKeywordDist = double.MaxValue;

            for (int altInd = 0; altInd < smResult.Elements.Length; altInd++)
            {
                BobStringSetResult res = (BobStringSetResult) smResult.Elements[altInd];
                if (res.Confidence == 0) 
                    continue;

                List<SearchResult> sr = getKeyWords(getDrabeTixOcrPage(applicationData, res), phraseList, phraseExclusionList);
                if (sr.Count == 0 || string.IsNullOrEmpty(sr[0].Value)) 
                    continue;
                
                // assume equal names in Name1/Name2 found in line allowed as duplicates on one page for shipTo/SoldTo -
                // not on the same page
                // and assume at least one entity field in 500x1000 px beside the keyword after page 1
                // only one of these duplicates is kept
                
                // calculate nearest node (for Name1/Name2 only) to keyword nodes
                double altMin = double.MaxValue;
                        
                // altMin covers every name cell against every hit, near or not; near only decides
                // whether the alternative takes part.
                bool near = false;
                foreach (SearchResult key in sr)
                {
                    foreach (BobStringResult col in res.Components)
                    {
                        if (col.Zone.IsEmpty) 
                            continue;
                        if ((col.Name != "NAME1") && (col.Name != "NAME2")) 
                            continue;
                        int minDist = yDist(col.Zone, key.Zone);
                        if ( (col.Zone.Y + col.Zone.Height >= key.Zone.Y) 
                          && (col.Zone.Y <= key.Zone.Y + 500 ) 
                          && (col.Zone.X + col.Zone.Width >= key.Zone.X) 
                          && (col.Zone.X <= key.Zone.X + 800) )
                            near = true;
                        if (minDist < altMin) altMin = minDist;
                    }
                }
                // A strictly smaller distance starts a new set of nearest alternatives, and an
                // equal one joins the set.
                if (near && altMin <= minKeywordDist && altMin < double.MaxValue)
                {
                    if (altMin < minKeywordDist)
                    {
                        minKeywordDist = altMin;
                        minIndices = new List<int>();
                    }
                    minIndices.Add(altInd);
                }                
            }
                    
            // reduce first choice (if near) and multiple NAME1/NAME2 combinations 
            // if NAME1=NAME2
            // doesn't need to be changed on page 2
            if (minKeywordDist < 20000)
            {
                for (int altInd = 0; altInd < smResult.Elements.Length; altInd++)
                {
                    if (positive && !minIndices.Contains(altInd))
                    { 
                        smResult.Elements[altInd].Confidence = Math.Max(1,smResult.Elements[altInd].Confidence/2); 
                    }
                    else if (!positive && minIndices.Contains(altInd))
                    { 
                        smResult.Elements[altInd].Confidence = Math.Max(1,smResult.Elements[altInd].Confidence/2); 
                    }
                }
                smResult.Elements = smResult.Elements.OrderByDescending(x => x.Confidence).ToArray();
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Picks the single alternative whose component top-left corner, over all zoned components,
        /// is closest to any keyword hit, measured by squared distance; it then acts only if that
        /// distance is below 14142 (about 119 px).
        /// </summary>
        private BobStringSetsResult keywordCheckAllgemein(ApplicationData applicationData, BobStringSetsResult smResult, List<string> phraseList, List<string> phraseExclusionList)
        {
            // generally - independent of page
            if (phraseList.Count == 0) 
                return smResult;
            int minIndex = -1;
            double minKeywordDist = double.MaxValue;
            for (int altInd = 0; altInd < smResult.Elements.Length; altInd++)
            {
                BobStringSetResult res = (BobStringSetResult) smResult.Elements[altInd];
                if (res.Confidence == 0) 
                    continue;
                
                List<SearchResult> sr = getKeyWords(getDrabeTixOcrPage(applicationData, res), phraseList, phraseExclusionList);
                
                if (sr.Count == 0 || string.IsNullOrEmpty(sr[0].Value)) 
                    continue;
                
                
                // calculate nearest node to keyword nodes
                foreach (SearchResult key in sr)
                {
                    foreach (BobStringResult col in res.Components)
                    {
                        if (col.Zone.IsEmpty)
                            continue;
                        int minDist = leftUpperDist(col.Zone, key.Zone);
                        if (minDist < minKeywordDist)
                        {
                            minKeywordDist = minDist;
                            minIndex = altInd;
                        }
                    }
                }
            }
            // assume equal names in Name1/Name2 found in line allowed as duplicates for shipTo/SoldTo
            // and same position (diff <= 15) 
            // and assume at least one entity field in 500x1000 px beside the keyword
            // only one of these duplicates is kept

            // only compare one of the duplicates in post processing
            // keep one of theses first choice duplicates to make better third extractor options possible
            // if near keyword found reduce first choice
            if (minKeywordDist < 14142)
            {
                for (int altInd = 0; altInd < smResult.Elements.Length; altInd++)
                    if (altInd != minIndex)
                        smResult.Elements[altInd].Confidence = Math.Min(1,smResult.Elements[altInd].Confidence); 
                smResult.Elements = smResult.Elements.OrderByDescending(x => x.Confidence).ToArray();
            }
            return smResult;
        }

        /// <summary>
        /// Squared Euclidean distance between top-left corners: (100,200) and (130,240) give 900 +
        /// 1600 = 2500.
        /// </summary>
        protected static int leftUpperDist(Rectangle rect1, Rectangle rect2)
        {
            return  (rect1.X - rect2.X)*(rect1.X - rect2.X) +
                    (rect1.Y - rect2.Y)*(rect1.Y - rect2.Y);
        }

        /// <summary>
        /// Squared vertical distance between top edges: Y 1000 and Y 1100 give 10000.
        /// </summary>
        protected static int yDist(Rectangle rect1, Rectangle rect2)
        {
            return (rect1.Y - rect2.Y)*(rect1.Y - rect2.Y);
        }

        // Make confidence values of alternatives higher than the first choice confidence and 
        // compare all the components of the third entity that differ to the second.
        // If all cells are compareable and identical
        // we identify both third extractor alternatives posing an ambiguity either as noise or as
        // a "OR" choice in the entity.
        // To learn a possible "OR" choice we step the confidence of the comparable first choice a
        // level below the third extractors and attach the distinct values of the two similar alternatives 
        // to the entity's components.
        private void checkConfidences(BobStringSetsResult smResult)
        {
            // Only alternatives within 15 of the first choice are compared, and the loop stops at
            // the first one below that band. Cells other than ID are compared in the first
            // choice's order. A cell unzoned in both is skipped, and one zoned only in the
            // alternative ends the comparison as not a doublette. isDoublette becomes true only
            // when the first choice has a zone and the alternative lacks one, so a punished
            // alternative needs such a cell and no later mismatch. For example, first 90 and
            // alternative 85 becomes 79.
            int maxConfDiff = 15; // don't compare drastically lower results than first choice
            int punishBy = 11;
            if (smResult.Elements.Count() < 2)
                return;
            BobStringSetResult first = (BobStringSetResult) smResult.Elements[0];
            bool changed = false;
            for (int altInd = 1; altInd < smResult.Elements.Length; altInd++)
            {
                if (smResult.Elements[altInd].Confidence < smResult.Elements[0].Confidence-maxConfDiff)
                    break;
                BobStringSetResult other = (BobStringSetResult) smResult.Elements[altInd];
                bool isDoublette = false;
                foreach (BobStringResult res1Col in first.Components)
                {
                    if (res1Col.Name == "ID")
                        continue;
                    BobStringResult res2Col = other.Components.SingleOrDefault( x => x.Name == res1Col.Name);
                    Rectangle z1 = res1Col.Zone;
                    Rectangle z2 = res2Col.Zone;
                    if (z1 == Rectangle.Empty && z2 == Rectangle.Empty)
                        continue;
                    if (z1 == Rectangle.Empty && z2 != Rectangle.Empty)
                    {
                        isDoublette = false;
                        break;
                    }
                    if (z2 == Rectangle.Empty && z1 != Rectangle.Empty)
                    {
                        isDoublette = true;
                        continue;
                    }
                    // test only for inflated rectangles
                    int inflate = 5;
                    // Each zone grows 5 px on every side, so zones up to about 10 px apart still
                    // overlap.
                    z1.Inflate(new Size(inflate,inflate));
                    z2.Inflate(new Size(inflate,inflate));
                    // zones need not be absolute equal !! to allow different results on OCR level!!
                    // but intersection has to be less empty than zone size, else they are regarded as not intersecting
                    // i.d. not identical
                    // in addition we demand similar results
                    if (Rectangle.Intersect(z1, z2) == Rectangle.Empty
                        || !similiarNonEmptyText(res1Col.RawResult.ToLower(), res2Col.RawResult.ToLower()))
                    {
                        isDoublette = false;
                        break;
                    }
                }
                if (isDoublette &&
                    smResult.Elements[altInd].Confidence > smResult.Elements[0].Confidence-punishBy)  
                {
                    trace.WriteFinest($"checkConfidences punishing alternative {altInd}");
                    smResult.Elements[altInd].Confidence = Math.Max(1,smResult.Elements[0].Confidence-punishBy);
                    changed = true;
                }
            }
            if (changed)
            {
                smResult.Elements = smResult.Elements.OrderByDescending(x => x.Confidence).ToArray();
            }
        }
        
        /// <summary>
        /// Finds the leading run of alternatives within 15 of the top confidence whose cells match
        /// the top's according to EntityFoundCellsSimiliar. If the run has more than one member, it
        /// sums the feedback usage for each member's ID and lifts the most used member (the
        /// earliest on ties). newMax = min(top + 11, 100) and punish = newMax - 11. For example,
        /// top 95 gives newMax 100 and punish 89: the top drops to 89, the chosen one gets 100, and
        /// the run is re-sorted.
        /// </summary>
        private BobStringSetsResult checkQuasiDoublettes(BobStringSetsResult smResult, EntityModel em)
        {
            int maxConfDiff = 15; // don't compare drastically lower results than first choice
            int punishBy = 11;
            if (smResult.Elements.Count() == 0 || em.Entities.Count() == 0)
                return smResult;
            // make same step for elements considered to be same entity
            // that have same rounded confidences
            // find step
            int[] usedEntities = new int[smResult.Elements.Length];
            int nextConf = smResult.Elements[0].Confidence;
            int l = 1;
            // The run stops at the first alternative that is too low or not similar to the top, so
            // later similar ones are ignored.
            for (int i = 1; i < smResult.Elements.Length; i++)
            {
                if (smResult.Elements[i].Confidence < nextConf - maxConfDiff
                    || !EntityFoundCellsSimiliar((BobStringSetResult) smResult.Elements[0], (BobStringSetResult) smResult.Elements[i]))
                    break;
                l++;
            }
            if (l <= 1)
                return smResult;
            for (int i = 0; i < l; i++)
            {
                BobStringResult col = ((BobStringSetResult) smResult.Elements[i]).Components.SingleOrDefault( x => x.Name == "ID");
                // A missing ID cell gives a null ID, which matches no entity, so that member's
                // usage stays 0.
                string elementId = col?.Value;
                var foundEntities = em.Entities.Where(x => x.Id == elementId);
                foreach (FeedbackEntity fb in foundEntities)
                    usedEntities[i] += fb.UsageCounter;
            }

            int max = usedEntities[0];
            int ind = 0;
            for (int i = 1; i < l; i++)
            {
                if (usedEntities[i] > max)
                {
                    max = usedEntities[i];
                    ind = i;
                }
            }
            int newMax = Math.Min(nextConf + punishBy, 100);
            int punish = newMax - punishBy;
            // Every element, not only the run, is capped at punish; elements at or below it are
            // untouched.
            for (int i = 0; i < smResult.Elements.Length; i++)
            {
                if (smResult.Elements[i].Confidence > punish)
                    smResult.Elements[i].Confidence = Math.Max(0,punish);
            }
            smResult.Elements[ind].Confidence = newMax;
            smResult.Elements = smResult.Elements.OrderByDescending(x => x.Confidence).ToArray();
            return smResult;
        }

        // take shipto from first page only
        private void deleteFollowingPageEntities(BobStringSetsResult smResult)
        {
            // Indices are collected from high to low, so each RemoveAt leaves the remaining
            // indices valid. A component with page number -1 does not trigger removal, and the
            // result may end up empty.
            List<int> delList = new List<int>();
            for (int i= smResult.Elements.Length-1; i >= 0; i--)
            {
                if (((BobStringSetResult) smResult.Elements[i]).Components.Where(x => x.PageNumber > 0).Count() > 0)
                    delList.Add(i);
            }
            List<BobResult> fl = smResult.Elements.ToList();
            foreach (int i in delList)
                fl.RemoveAt(i);
            smResult.Elements = fl.ToArray();
        }
        // check if predicted fieldvalues have same geometry and text parts as found in entities in feedback
        // if not exluded by geometry, positive (increase confidence if geometry fits)
        // for equal text in feedback and snapmatch:
        // if not punish (no change) because textPart may be extracted from entity geometry by ZENRATOR  
        private BobStringSetsResult geoCheck(BobStringSetsResult smResult, EntityModel em)
        {
            // Compares each alternative with the snap-match geometry of every feedback entity;
            // punish is never set to true, so the text fallback in EntityGeoCompare is not used
            // here. An alternative with no conflicting zone against some feedback entity stops
            // being a desertor. If no alternative matched any feedback entity, nothing changes.
            // Otherwise each remaining desertor drops to two thirds with integer division (60
            // becomes 40), and the list is re-sorted.
            if (em.Entities.Count == 0)
                return smResult;

            // first check results
            // delete all alternatives, where the prediction differs from geo of all feedback geoEntities
            // if no alternative geoEntity remains, withdraw the result
            // otherwise reduce confidence of non-geo conform predictions
            // modified: next nevarice is done in ConfidenceByUsage:
            // if in more than one position the same feedback entities has been found (geo Match) 
            // punish alternatives that do not fit to any of these postions less
            // than those not fitting into any of those positions

            // create list cont idxs of all alternatives
            List<int> desertorInds = new List<int>();
            for (int i = 0; i < smResult.Elements.Length; i++)
                desertorInds.Add(i);

            foreach (FeedbackEntity fb in em.Entities)
            {
                BobStringSetResult geoEntity = fb.snapMatch;
                bool punish = false;
                if (geoEntity != null)
                {
                    // Iterates backwards because matching entries are removed from desertorInds
                    // during the loop.
                    for (int i = desertorInds.Count()-1; i >= 0; i--)
                    {
                        if (EntityGeoCompare((BobStringSetResult) smResult.Elements[desertorInds[i]], geoEntity, punish).negCount == 0)
                        {
                            trace.WriteFinest("not punishing alternative " + desertorInds[i]);
                            desertorInds.RemoveAt(i);
                        }
                        else
                        {
                            trace.WriteFinest("punishing alternative " + desertorInds[i]);
                        }
                    }
                }
            }

            if (desertorInds.Count() == smResult.Elements.Length)
            {
                trace.WriteFinest("withdrawing geoCheck results as no alternatives remained");
            }
            else if (desertorInds.Count() > 0)
            {
                // change confidence of all desertors
                List<BobResult> gl = smResult.Elements.ToList(); 
                for (int i = gl.Count(); i >= 0; i--) 
                {
                    if (desertorInds.Contains(i))
                    {
                        gl[i].Confidence = 2*gl[i].Confidence/3;
                    }
                }
                smResult.Elements = gl.ToArray();

                trace.WriteFinest("nof alternatives changed by geoCheck: " + desertorInds.Count());
                // order anew
                smResult.Elements = smResult.Elements.OrderByDescending(x => x.Confidence).ToArray();
            }
            else
            {
                trace.WriteFinest("geoCheck didn't find alternatives to be changed");
            }
            return smResult;
        }
        
        // check if predicted fieldvalues have same geometry and text parts as found in entities in feedback
        // if not exluded by geometry, positive (increase confidence if geometry fits)
        private BobStringSetsResult confidenceByGeoAndUsage(BobStringSetsResult smResult, EntityModel em)
        {
            // With more than one alternative, sums the UsageCounter of every feedback entity whose
            // snap-match geometry overlaps the alternative in at least one cell. Confidences are
            // then scaled by usage / max usage, with a floor of 2. For example, usage 6, 3 and 0
            // at confidences 80, 70 and 60 become 80, 35 and 2. If no alternative matches any
            // feedback entity, the confidences stay but the list is still re-sorted.
            if (smResult.Elements.Count() > 1)
            {
                int[] usedEntities = new int[smResult.Elements.Length];
                foreach (FeedbackEntity fb in em.Entities)
                {
                    for (int i = 0; i < smResult.Elements.Length; i++)
                    {
                        BobStringSetResult geoEntity = fb.snapMatch;
                        if (geoEntity != null && EntityGeoCompare((BobStringSetResult) smResult.Elements[i], geoEntity).posCount > 0)
                            usedEntities[i] += fb.UsageCounter;
                    }
                }

                int max = 0;
                for (int i = 0; i < smResult.Elements.Length; i++)
                    if (usedEntities[i] > max)
                        max = usedEntities[i];
                if (max > 0)
                {
                    for (int i = 0; i < smResult.Elements.Length; i++)
                    {
                        smResult.Elements[i].Confidence =
                            Math.Max(usedEntities[i] * smResult.Elements[i].Confidence / max, 2);
                    }
                }

                smResult.Elements = smResult.Elements.OrderByDescending(x => x.Confidence).ToArray();
            }

            return smResult;
        }
        /// <summary>
        /// True when neither string is empty and one equals or contains the other, so "main st" and
        /// "12 main st" match. The test is case-sensitive, and callers lower-case where needed.
        /// </summary>
        private bool similiarNonEmptyText(string s1, string s2)
        {
            if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2))
                return false; 
            if (s1 == s2 || s1.Contains(s2) || s2.Contains(s1))
                return true;
            return false;
        }
        
        // test if two are identical - ignoring zone information
        private EntityMatchCounters EntityTextCompare(BobStringSetResult res, BobStringSetResult fb)
        {
            // Counts over the feedback entity's cells. Empty feedback text is neutral when the
            // result is empty too, otherwise negative. Non-empty feedback text is positive when
            // the result's raw text is similar, and a positive match also copies the feedback
            // cell's confidence into the result cell.
            EntityMatchCounters ret = new EntityMatchCounters();
            foreach (BobStringResult fbCol in fb.Components)
            {
                BobStringResult resCol = res.Components.SingleOrDefault( x => x.Name == fbCol.Name);
                if (string.IsNullOrEmpty(fbCol.RawResult))
                {
                    if (resCol == null || string.IsNullOrEmpty(resCol.RawResult)) 
                        ret.neutralCount++;
                    else 
                        ret.negCount++;
                }
                else
                {
                    if (resCol == null) ret.negCount++;
                    else if (similiarNonEmptyText(fbCol.RawResult, resCol.RawResult)) 
                    {
                        resCol.Confidence = fbCol.Confidence;
                        ret.posCount++;
                    }
                    else ret.negCount++;
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Asymmetric check over res1's cells except ID. A cell missing in res2 fails the check,
        /// and a cell without a zone in res1 is skipped. If only res1 has a zone, either res1's raw
        /// text or its value must be similar to res2's value. If both are zoned, the zones inflated
        /// by 5 px must overlap and their raw texts must be similar.
        /// </summary>
        private bool EntityFoundCellsSimiliar(BobStringSetResult res1, BobStringSetResult res2)
        {
            foreach (BobStringResult res1Col in res1.Components)
            {
                if (res1Col.Name == "ID")
                    continue;
                // name of col = rule name here!!
                BobStringResult res2Col = res2.Components.SingleOrDefault( x => x.Name == res1Col.Name);
                if (res2Col == null)
                {
                    return false;
                }
                Rectangle z1 = res1Col.Zone;
                Rectangle z2 = res2Col.Zone;
                if (z1 == Rectangle.Empty && z2 == Rectangle.Empty)
                    continue;
                if (z1 == Rectangle.Empty && z2 !=  Rectangle.Empty)
                {
                    continue;
                }
                if (z2 == Rectangle.Empty && z1 != Rectangle.Empty)
                {
                    if (!similiarNonEmptyText(res1Col.RawResult.ToLower(), res2Col.Value.ToLower()) &&
                        !similiarNonEmptyText(res1Col.Value.ToLower(),res2Col.Value.ToLower()))
                        return false;
                    continue;
                }
                // test only for inflated rectangles
                int inflate = 5;
                z1.Inflate(new Size(inflate,inflate));
                z2.Inflate(new Size(inflate,inflate));
                // zones need not be absolute equal!! because of some inconsistencies of OCR(?)
                // but intersection has to be less empty than zone size 
                // else they are regarded as not intersecting, i.d. not equal
                // in addition we demand similar results
                if (Rectangle.Intersect(z1, z2) == Rectangle.Empty
                    || !similiarNonEmptyText(res2Col.RawResult.ToLower(), res1Col.RawResult.ToLower()))
                {
                    return false;
                }
            }
            return true;
        }
        
        // check results for geometric match
        // certain anomalies according to text found anywhere in snapMatch results are
        // allowed, as text positions zone only refer to zone of first appearance in OCR
        // but e.g. zip codes may be at differing places in SnapMatch result and FB-entity
        // match = Compare all zone informations.
        // Compare with entity(i.e. reference entity from feedback).
        // Additionally text can be used in case of non-identical
        //    zone informations(if text is equal) to allow for cell layout changes while layout stays same
        // returns counters of matching, neutral and non-matching components
        private EntityMatchCounters EntityGeoCompare(BobStringSetResult res, BobStringSetResult fb, 
            bool useText = false)
        {
            // Counts over res's cells. A cell is neutral when feedback lacks it or either zone is
            // empty, positive when the zones inflated by 5 px overlap, and otherwise negative,
            // unless useText is set and the texts are similar, in which case it is neutral.
            // geoCheck uses negCount == 0, and confidenceByGeoAndUsage uses posCount > 0.
            EntityMatchCounters ret = new EntityMatchCounters();
            fb.PrintDiag(trace, $"EntityGeoCompare to feedback entity, useText = {useText}");
            foreach (BobStringResult resCol in res.Components)
            {
                BobStringResult fbCol = fb.Components.SingleOrDefault( x => x.Name == resCol.Name);
                if (fbCol == null || fbCol.Zone == Rectangle.Empty || resCol.Zone == Rectangle.Empty)
                {
                    ret.neutralCount++;
                    continue;
                }
                Rectangle z2 = fbCol.Zone;
                Rectangle z1 = resCol.Zone;
                // test only for inflated rectangles
                int inflate = 5;
                z1.Inflate(new Size(inflate,inflate));
                z2.Inflate(new Size(inflate,inflate));
                // zones need not be absolute equal !! to allow different results on OCR level!!
                // but intersection has to be less empty than zone size, else they are regarded as not intersecting
                // i.d. not identical
                if (Rectangle.Intersect(z1, z2) != Rectangle.Empty) 
                    ret.posCount++;
                else if (useText && similiarNonEmptyText(fbCol.Value, resCol.RawResult)) 
                    ret.neutralCount++;
                else 
                    ret.negCount++;
            }
            trace.WriteFinest($"pos/neu/neg={ret.posCount}/{ret.neutralCount}/{ret.negCount}");
            return ret;
        }
        
        // used in all error cases if real result has to be returned
        // getting a BobStringsResult from feedback:
        private List<BobStringSetResult> buildUncomparedTextEntities(ApplicationData applicationData, EntityModel em)
        {
            // Builds one text entity per feedback entity, in model order, from the first available
            // source (snap-match, then reverse reading, then text builder), without checking it
            // against the page. Entities with no source are skipped.
            List<BobStringSetResult> ret = new List<BobStringSetResult>();
            if (em.Entities.Count == 0)
            {
                return ret;
            }
            foreach (FeedbackEntity fb in em.Entities)
            {
                if (fb.snapMatch != null)
                    ret.Add(buildTextEntity(applicationData, fb.snapMatch));
                else if (fb.reverseReading != null)
                    ret.Add(buildTextEntity(applicationData, fb.reverseReading));
                else if (fb.textBuilder != null)
                    ret.Add(buildTextEntity(applicationData, fb.textBuilder));
            }

            return ret;
        }

        private List<BobStringSetResult> buildComparedTextEntities(ApplicationData applicationData, EntityModel em)
        {
            // Rebuilds each stored text-builder entity by reading the current page at its trained
            // zones, keeping the trained values. An entity is kept only if the freshly read raw
            // text agrees with the trained raw text in at least one cell and conflicts in none,
            // and it gets its ID cell set. Confidences are then scaled by usage / max usage, so
            // usages 4 and 2 at confidence 100 give 100 and 50.
            List<BobStringSetResult> ret = new List<BobStringSetResult>();
            List<int> usageList = new List<int>();
            
            if (em.Entities.Count == 0)
                return ret;
            
            foreach (FeedbackEntity fb in em.Entities)
            {
                // remember reference element result was trained with
                if (fb.textBuilder != null)
                {
                    BobStringSetResult res = buildTextEntity(applicationData, fb.textBuilder, fb.textBuilder);
                    EntityMatchCounters cmp = EntityTextCompare(res, fb.textBuilder);
                    if (cmp.posCount > 0 && cmp.negCount == 0)
                    {
                        res.SetComponent(new BobStringResult("ID", fb.Id));
                        ret.Add(res);
                        usageList.Add(fb.UsageCounter);
                    }
                }
            }
            
            // adjust confidences comparable to usage counters
            int max = 0;
            for (int i = 0; i < usageList.Count(); i++)
            {
                if (usageList[i] > max)
                    max = usageList[i];
            }

            // usageList is filled in step with ret, so index i refers to the same entity in both
            // lists.
            if (max > 0)
            {
                for (int i= 0; i < ret.Count(); i++)
                    ret[i].Confidence = usageList[i] * ret[i].Confidence/max;
            }

            return (ret.OrderByDescending(x => x.Confidence)).ToList();
        }

        /// <summary>
        /// Builds one cell per cell of geoEntity, taking the page from that cell. The zone starts
        /// as the whole entity's zone, and when the page can be resolved, RestrictedContent reads
        /// the raw text inside the cell's zone and may adjust the zone through ref. The value comes
        /// from valueEntity's cell of the same name, or "" if it has none; without valueEntity the
        /// value is the raw text read. Cells that exist only in valueEntity are appended without a
        /// zone. When called from Learn, applicationData is null, so page text must come from
        /// TempReader.
        /// </summary>
        private BobStringSetResult buildTextEntity(ApplicationData applicationData, BobStringSetResult geoEntity, BobStringSetResult valueEntity = null)
        {
            List<BobStringResult> comps = new List<BobStringResult>();
            foreach (BobStringResult geoEntityCol in geoEntity.Components)
            {
                string value = geoEntityCol.Value;
                Rectangle zone = geoEntity.Zone;
                int pageNr = geoEntityCol.PageNumber;
                string raw = "";
                // complete raw values and zones by learnEntity/entity and referenceValue
                // but observe changes in raw value, if norm not fits -> normed value not changed
                DrabeTixOcrPage ocrPage = getDrabeTixOcrPage(applicationData, geoEntity);
                if (ocrPage != null)
                {
                    int testOriginalOffset0;
                    raw = ocrPage.RestrictedContent(geoEntityCol.Zone, ref zone, out testOriginalOffset0, true).Trim();
                }

                if (valueEntity != null)
                {
                    BobStringResult valueCol = 
                        valueEntity.Components.SingleOrDefault( x => x.Name == geoEntityCol.Name);
                    if (valueCol != null)
                    {
                        value = valueCol.Value;
                    }
                    else
                        value = "";
                }
                else
                    value = raw;
                
                BobStringResult res = new BobStringResult(geoEntityCol.Name, value, pageNr, zone) 
                {
                    Confidence = geoEntityCol.Confidence, 
                    RawResult = raw
                };
                comps.Add(res);
            }
            if (valueEntity != null)
                foreach (BobStringResult valueEntityCol in valueEntity.Components)
                    if (comps.SingleOrDefault(x => x.Name == valueEntityCol.Name) == null)
                        comps.Add(new BobStringResult(valueEntityCol.Name, valueEntityCol.Value));

            // The value entity's confidence wins when given, since it represents the validated or
            // trained entity.
            int confidence = valueEntity != null ? valueEntity.Confidence :geoEntity.Confidence;
            return new BobStringSetResult(Name, comps.ToArray(), confidence, true);
        }

        /// <summary>
        /// Returns "" when there is no ID cell; two ID cells make SingleOrDefault throw.
        /// </summary>
        public static string GetEntityId(BobStringSetResult res)
        {
            BobStringResult col = res.Components.SingleOrDefault(x => x.Name == "ID");
            if (col == null)
                return "";
            return col.Value;
        }

        /// <summary>
        /// Entities without an ID cell are left unchanged.
        /// </summary>
        public static void SetIdConfidence(BobStringSetResult res)
        {
            // cell "ID" hold confidence values for evaluation 
            BobStringResult col = res.Components.SingleOrDefault(x => x.Name == "ID");
            if (col != null)
                col.Confidence = res.Confidence;
        }

        public static void SetIdConfidences(BobStringSetsResult res)
        {
            foreach (BobResult alt in res.Elements)
                SetIdConfidence((BobStringSetResult) alt);
        }

        /// <summary>
        /// Unfilled positions stay "", which combineByPercentage and the situation key use as an
        /// ordinary value.
        /// </summary>
        private void getEntityIds(BobStringSetsResult res, out string firstChoice, out string secondChoice)
        {
            firstChoice = "";
            secondChoice = "";
            if (res.Elements.Count() >= 1)
                firstChoice = GetEntityId((BobStringSetResult) res.Elements[0]);
            if (res.Elements.Count() >= 2)
                secondChoice = GetEntityId((BobStringSetResult) res.Elements[1]);
        }

        /// <summary>
        /// Overload for the learner's plain string result, where each element's Value is the ID
        /// itself.
        /// </summary>
        private void getEntityIds(BobStringsResult res, out string firstChoice, out string secondChoice)
        {
            firstChoice = "";
            secondChoice = "";
            if (res.Elements.Count() >= 1)
                firstChoice = ((BobStringResult) res.Elements[0]).Value;
            if (res.Elements.Count() >= 2)
                secondChoice = ((BobStringResult) res.Elements[1]).Value;
        }

        /// <summary>
        /// Learns from the first validated entity only. It merges that entity into the layout's
        /// EntityModel (geometry, reverse reading and text builder), increments and normalises its
        /// usage counter, and writes the model back. For a matcher it also trains the learner and
        /// counts the situation formed by the earlier snap-match and learner choices. TempReader is
        /// set first because buildTextEntity, called here with null applicationData, reads pages
        /// through it.
        /// </summary>
        public override void Learn(BobResult recResultInput, ZENRATOR_TempReaderExt tempReader, BobResult valResultInput, 
            string layout, BobFieldRuleTransform fieldNormalizer)
        {
            TempReader = tempReader;
            BobStringSetsResult recResult = (BobStringSetsResult)recResultInput;
            BobStringSetsResult valResult = (BobStringSetsResult)valResultInput;
            // Nothing is learned from an empty validation.
            if (valResult.Elements.Length == 0)
                return;
            // backwards compatibility: still only one result filled
            BobStringSetResult validatedEntity = (BobStringSetResult) valResult.Elements[0];
            string validatedId = GetEntityId(validatedEntity);
            if (string.IsNullOrEmpty(validatedId))
            {
                trace.WriteWarning($"BobFunction {Name} received feedbackentity without ID");
                return;
            }

            EntityModel em = ZENRATOR_Handle.getEntityModel(layout);
            // Moving from model version 1 to 2 marks every entity as version 1. Entities still at
            // version 0 get their snap-match geometry replaced by the next validation that has
            // zones.
            if (em.Version == 1)
                foreach (FeedbackEntity fb in em.Entities)
                    fb.Version = 1;
            em.Version = 2;
            
            em.PrintDiag(trace, $"{Name}: start Learning");
            
            // At 100 or more entities, only the 75 most used are kept, and the others are dropped
            // with their stored geometry.
            if (em.Entities.Count() >= MaxEntityIdsPerTemplate)
            {
                int newMax = (MaxEntityIdsPerTemplate*3)/4;
                trace.WriteInfo($"EntityExtractor {Name} reducing number of used EntityIDs from {em.Entities.Count()} to {newMax}");
                em.Entities =  em.Entities.OrderByDescending(x => x.UsageCounter).Take(newMax).ToList();
                trace.WriteInfo($"EntityExtractor {Name} reduced number of used EntityIDs to {em.Entities.Count()}");
                em.PrintDiag(trace, "after shrinking");
            }
            trace.WriteFine($"EntityExtractor {Name}: number of used EntityIDs: {em.Entities.Count()}");
            
            // Duplicate IDs in the model would make SingleOrDefault throw.
            FeedbackEntity newFbEntity = em.Entities.SingleOrDefault(x=>x.Id == validatedId);
            
            if (newFbEntity == null)
            {
                newFbEntity = new FeedbackEntity { Id = validatedId };
                em.Entities.Add(newFbEntity);
            }

            // A validation with at least one zone replaces the geometry only when there is none
            // yet or it dates from version 0. It also rebuilds the text builder from that geometry
            // and drops any reverse reading. Without zones, a reverse reading is created only when
            // the entity has no geometry source yet.
            if (validatedEntity.Components.Any(x => x.Zone != Rectangle.Empty)
                && (newFbEntity.snapMatch == null || newFbEntity.Version == 0))
            {
                newFbEntity.snapMatch = validatedEntity;
                newFbEntity.textBuilder = buildTextEntity(null, newFbEntity.snapMatch, newFbEntity.snapMatch);
                if (newFbEntity.reverseReading != null)
                    newFbEntity.reverseReading = null;
                newFbEntity.Version = 1;
            }
            else if (newFbEntity.snapMatch == null && newFbEntity.reverseReading == null)
                newFbEntity.reverseReading = reverseReading(validatedEntity, tempReader, fieldNormalizer);

            
            // Without its own geometry, the entity borrows the zones of the first other entity
            // that has snap-match geometry, with the validated values; if there is none, it stays
            // without a text builder.
            if (newFbEntity.textBuilder == null)
            {
                FeedbackEntity geoFB = em.Entities.FirstOrDefault(x => x.Id != validatedId && x.snapMatch != null);
                // if no geoEntity of other IDs could be found, textBuilder can't be build
                if (geoFB != null)
                    newFbEntity.textBuilder = buildTextEntity(null, geoFB.snapMatch, validatedEntity);
            }

            // update usage count
            ++newFbEntity.UsageCounter;
            
            // check count consistency
            int maxUsageCounter = 6; // thus 7 in one layout is maximum. deletion of old entities in entity model happens < 10. Test shows best result
            // The limit of 6 keeps every counter low, so recent validations quickly shift the
            // ranking between entities.
            reduceCountersIfNeccessary(em, newFbEntity, maxUsageCounter);

            // write back data
            em.PrintDiag(trace, $"after Learning");
            // The model is saved before the matcher-only steps, so attribute and extractor
            // functions persist the same way.
            ZENRATOR_Handle.setEntityModel(layout, em);

            // learning of positions and weights of entityId according to snap-match results
            if (this is EntityMatcherFunction)
            {
                // Reads the learner's and snap-match's earlier choices from the TempResults that
                // WorkDocument attached under their fixed names. The learner is trained with its
                // own top ID, or "" when it had none, against the validated ID.
                BobStringsResult res2 = (BobStringsResult) recResultInput.TempResults.Where(x => x is BobStringsResult && x.Name == EntityLearner).FirstOrDefault();
                entityLearner_Handle.Learn(res2.Elements.Length > 0 ? ((BobStringResult)res2.Elements[0]).Value : "", validatedId, tempReader, layout);
                string P1;
                string P2;
                getEntityIds(res2, out P1, out P2);
                BobStringSetsResult res1 = (BobStringSetsResult) recResultInput.TempResults.Where(x => x is BobStringSetsResult && x.Name == SnapMatchExtractor).FirstOrDefault();
                string SM1;
                string SM2;
                getEntityIds(res1, out SM1, out SM2);

                EntityCounterModel ecm = entityCounter_Handle.getEntityCounterModel(layout);
                // The key combines both first and second choices with the ID that turned out
                // correct; combineByPercentage later reads these counts.
                EntitySituation situation = new EntitySituation(SM1, SM2, P1, P2, validatedId);
                incrementSituationCounter(situation, ecm);
                entityCounter_Handle.setEntityCounterModel(layout, ecm);

            }
            


        }

        /// <summary>
        /// Adds one to the counter for this situation, starting new situations at 1. Once a counter
        /// has reached 10, every situation sharing the same four choices is first halved with
        /// integer division. For example, 10 becomes 5 and then 6, while a sibling at 3 drops to 1,
        /// which keeps the ratios while bounding the counts.
        /// </summary>
        private void incrementSituationCounter(EntitySituation entitySituation, EntityCounterModel ecm)
        {
            int OverflowLimiter = 10;
            if (ecm.Counters.ContainsKey(entitySituation))
            {
                if (ecm.Counters[entitySituation] >= OverflowLimiter)
                {
                    var suchSituations = ecm.extractionSituations(entitySituation.SM1, entitySituation.SM2,
                        entitySituation.P1, entitySituation.P2);
                    ecm.PrintDiag(suchSituations, $"suchSituations({Name}) before overflow handling");
                    foreach (EntitySituation sit in suchSituations.Select(x=>x.Key).ToList())
                        ecm.Counters[sit] = (ecm.Counters[sit] / 2);
                    ecm.PrintDiag(suchSituations, $"suchSituations({Name}) after overflow handling");
                }
                ecm.Counters[entitySituation]++;
            }
            else
            {
                ecm.Counters[entitySituation] = 1;
            }

            // Builds the one-entry array only when finest tracing is on, so normal runs skip the
            // diagnostic work.
            if (trace.IsFinestEnabled)
            {
                KeyValuePair<EntitySituation, int> kvp = new KeyValuePair<EntitySituation, int>(entitySituation,
                    ecm.Counters[entitySituation]);
                KeyValuePair<EntitySituation, int>[] kvps = { kvp };
                ecm.PrintDiag(kvps, $"incrementSituationCounter ({Name})");
            }
           
        }

        /// <summary>
        /// Acts only when some counter exceeds the limit. The learned entity then gets one more
        /// increment, and every counter becomes max(1, min((limit + 1) / 2, (counter + 1) / 2)).
        /// With limit 6, counters 8, 4 and 1 become 3, 2 and 1, so afterwards all counters lie
        /// between 1 and 3.
        /// </summary>
        private void reduceCountersIfNeccessary(EntityModel em, FeedbackEntity fb, int  maxUsageCounter)
        {
            bool doit = false;
            foreach (FeedbackEntity entity in em.Entities)
            {
                if (entity.UsageCounter > maxUsageCounter)
                {
                    trace.WriteFinest($"norming counters due to ID {entity.Id}");
                    doit = true;
                    break;
                }
            }
            if (!doit)
                return;
            
            ++fb.UsageCounter;
            foreach (FeedbackEntity entity in em.Entities)
            {
                int val = Math.Min((int) ((maxUsageCounter + 1) / 2) , (int) ((entity.UsageCounter + 1) / 2));
                entity.UsageCounter = Math.Max(1, val);
            }
        }

        /// <summary>
        /// Modifies valResult in place and returns the same object. Every cell that has a value but
        /// no zone is replaced by whatever FieldCompletion.CompleteZoneAndRawvalue returns for it,
        /// which the trace reports as an added zone and raw value. Cells that already have a zone
        /// or have no value are left unchanged.
        /// </summary>
        private BobStringSetResult reverseReading(BobStringSetResult valResult, ZENRATOR_TempReaderExt tempReader, BobFieldRuleTransform fieldNormalizer)
        {
            // complete fields with zone = empty from existing results by reverse reading
            // so new fields can be created
            // these cannot be found by snapmatch because there are no zone informations - the field is extracted
            // by other means
            for (int fInd = 0; fInd < valResult.Components.Length; fInd++)
            {
                BobStringResult inCol = (BobStringResult) valResult.Components[fInd];
                if (inCol.Zone.IsEmpty && !string.IsNullOrEmpty(inCol.Value))
                {
                    valResult.Components[fInd] = 
                        (BobStringResult) FieldCompletion.CompleteZoneAndRawvalue(inCol, "", tempReader, fieldNormalizer);
                    trace.WriteFinest(
                        $"ReverseReading added zone and rawValue '{valResult.Components[fInd].RawResult}' for normedValue" +
                        $" '{valResult.Components[fInd].ToString()}'" +
                        $" to field {valResult.Components[fInd].Name}");
                }
            }
            return valResult;
        }

        public override BobResult ConvertToBobResult(IField datapoolField)
        {
            // Wraps the pool field in the same result type that DefineTypes declares.
            return new BobStringSetsResult(datapoolField);
        }
    }
}
