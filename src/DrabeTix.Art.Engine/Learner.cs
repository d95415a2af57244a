/*
 * Decides whether an annotated document should become a new sample in the learned-sample
 * repository, and then stores it. Configure builds the transformer engine and the train-document
 * optimizer. After that, each document gets a trial extraction against the existing samples. The
 * result is compared with a transformed learn copy of the input: documents already covered are
 * skipped, dirty ones are rejected, obsolete samples may be replaced, and neighbors or old
 * unconfirmed samples are trimmed before the new sample is stored. Most outcomes are written back
 * to the input as a learn-result annotation, and every repository change sets a flag that
 * UpdateInvertedIndexCache reads.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using ZENRATOR.Table;
using DrabeTix.Art.Repository;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using Table = DrabeTix.Data.Xml.Table;
using DrabeTix.Diagnostics.Tracing;

#endregion



namespace DrabeTix.Art.Engine
{
  /// <summary>
  /// Holds the engine, optimizer, parameters and index-dirty flag that all learning calls share.
  /// Configure must run before any learning method, because those fields stay null until then.
  /// </summary>
  public class Learner : IDisposable
  {
    #region Variables

        /// <summary>
        /// Static, so every Learner instance writes through the same tracer, and each constructor
        /// call reassigns it.
        /// </summary>
        private static ITrace trace;
        /// <summary>
        /// Set by Configure. It supplies UsesFullDynamics and MaxSampleCount to the learning path,
        /// MinimumSampleAge to cleanup, and ArtModuleName to the annotations.
        /// </summary>
        private LearnerParameters learnerParameters;

    #endregion

    #region Constructor and Destructor

        /// <summary>
        /// Class constructor.
        /// </summary>
        public Learner()
        {
            trace = TraceManager.GetTracer("DrabeTix.Art.Engine");
        }

        /// <summary>
        /// Dispose all objects within the engine.
        /// </summary>
        public void Dispose()
        {
            // Setting the field to null afterwards makes a repeated Dispose call do nothing.
            if (transformerEngine != null)
            {
                transformerEngine.Dispose();
            }
            transformerEngine = null;
        }

    #endregion

    #region Internal methods

        public void Configure(LearnerParameters learnerParameters, ArtEngineSettings settings, DataSchema schema)
        {
            this.learnerParameters = learnerParameters;
            // Without full dynamics and with several samples allowed, acceptance is raised to at
            // least two field results. For example, minimal 1 with maximum 3 becomes minimal 2.
            // This change is written into the settings object the caller passed in.
            if (!learnerParameters.UsesFullDynamics && settings.UseMultiSamples.MinimalFieldResultCountForAcceptance == 1 && settings.UseMultiSamples.MaxUsedSamplesCount > 1)
            {
                settings.UseMultiSamples.MinimalFieldResultCountForAcceptance = 2;
            }
            transformerEngine = new TransformerEngine();
            // The engine is configured with MaxUsedSamplesCount forced to 10 whenever it is above
            // 1. Afterwards the saved value is written into the engine's own settings, so later
            // checks in TryLearnDocument and RemoveInefficientNeighbors use the caller's original
            // limit.
            int saveMaxUsedSamplesCount = settings.UseMultiSamples.MaxUsedSamplesCount;
            if (settings.UseMultiSamples.MaxUsedSamplesCount > 1)
            {
                settings.UseMultiSamples.MaxUsedSamplesCount = 10;
            }
            transformerEngine.Configure(settings, schema);
            transformerEngine.ArtEngine.Settings.UseMultiSamples.MaxUsedSamplesCount = saveMaxUsedSamplesCount;
            // Turns off usage-counter updates on the engine. DocumentV3ForDeletionComparer orders
            // cleanup candidates by UsageCount.
            transformerEngine.ArtEngine.UsageCountersUpdateEnabled = false;
            // The optimizer wraps the same engine, so trial extractions and learning both act on
            // one repository.
            trainDocumentOptimizer = new TrainDocumentOptimizer(transformerEngine);
        }

        /// <summary>
        /// Loads each data pool file in order and tries to learn only its first document, which is
        /// wrapped with no compiled data. Returns how many documents were learned. A load failure
        /// propagates and ends the batch. The inverted index is not saved here; call
        /// UpdateInvertedIndexCache afterwards.
        /// </summary>
        public int LearnBatch(string[] dataPoolFileNames)
        {
            trace.WriteFiner(string.Format("Found {0} dataPools to learn", dataPoolFileNames.Length));
            int samplesLearned = 0;
            foreach (string dataPoolFileName in dataPoolFileNames)
            {
                DataPool dataPool = new DataPool();
                dataPool.Load(dataPoolFileName);
                DocumentData doc = new DocumentData(dataPool.RootNode.Documents[0], null);
                if (TryLearnOneDocument(doc))
                {
                    ++samplesLearned;
                }
            }
            trace.WriteFiner(string.Format("ART learning completed, {0} documents learned", samplesLearned));
            return samplesLearned;
        }

        public bool TryLearnOneDocument(DocumentData inputDocument)
        {
            // The Learn annotation is compared after ToLower, so "True" or "TRUE" passes. A
            // missing annotation, or any other value such as "yes", is annotated and rejected
            // without touching the repository.
            if (inputDocument.Doc.Annotations["Learn"] == null || inputDocument.Doc.Annotations["Learn"].Value.ToLower() != "true")
            {
                trace.WriteFine("ART SelfLearner: No 'Learn' annotation at the document with value 'true' found.");
                AddLearnResultAnnotation(inputDocument.Doc, "No 'Learn' annotation at document");
                return false;
            }
            return TryLearnDocument(inputDocument);
        }

        /// <summary>
        /// Tries to learn the specified document.
        /// First the document is taken to work as a sample. If there are problems learning this, a new document for learning is created.
        /// </summary>
        /// <param name="inputDocument">The document.</param>
        /// <returns>True, if learned successfully.</returns>
        public bool TryLearnDocument(DocumentData inputDocument)
        {
            string docName = GetDocumentName(inputDocument.Doc);
            trace.WriteFiner("---------------------");
            trace.WriteFine(string.Format("Try learn document {0}:", docName));
            // Fixed fields are corrected on the input itself before the trial extraction and the
            // learn copy, so both work with the corrected values.
            LearnerHelper.CorrectFixedFields(inputDocument.Doc);
            // Trial extraction against the current samples. The result may be null;
            // DocumentsGeometricEqual then returns false and RemoveInefficientNeighbors returns 0,
            // so the default path treats the document as new.
            Document resultDoc = trainDocumentOptimizer.PerformTrialExtraction(inputDocument);
            TraceResultSampleIds(resultDoc);
            // The learn copy is a transformed clone. Annotations are still written to the
            // untouched input document.
            Document learnDoc = GenerateLearnDocument(inputDocument.Doc);
            DocumentData learnDocument = new DocumentData(learnDoc, inputDocument.Compiled);
            bool learned = false;
            // The full-dynamics path first tries to merge the document into the matching samples
            // or to reject it as dirty. Any other outcome falls through to the default path below.
            if (learnerParameters.UsesFullDynamics)
            {
                trainDocumentOptimizer.OptimizeTemplateRows(learnDoc);
                SampleOptimizer sampleOptimizer = new SampleOptimizer(learnerParameters, this.transformerEngine);
                // A null state means no usable check was possible, and processing goes straight to
                // the default path.
                ExtractionCheckState? checkState = sampleOptimizer.CheckExtraction(learnDoc, resultDoc, transformerEngine.ArtEngine.Settings.ConfidenceThreshold);
                if (checkState != null)
                {
                    trace.WriteFiner(string.Format(" Trial extraction check state: {0}", Enum.GetName(typeof(ExtractionCheckState), checkState)));
                    // Relies on the declared order of ExtractionCheckState. States below
                    // LowFieldConf allow merging; states from LowFieldConf up to, but not
                    // including, LowDocConf trigger the dirty check. Higher states fall through.
                    if (checkState < ExtractionCheckState.LowFieldConf)
                    {
                        DocumentData mergedDocument = new DocumentData(TrainDocumentOptimizer.MergeToTrainDocument(learnDoc, resultDoc), inputDocument.Compiled);
                        // On success the input's Doc is replaced by the merged document, and the
                        // method returns without adding a learn-result annotation.
                        learned = sampleOptimizer.ReplaceObsolete(mergedDocument, resultDoc);
                        if (learned)
                        {
                            inputDocument.Doc = mergedDocument.Doc;
                            trace.WriteFine(string.Format("Learned document {0}.", docName));
                            indexIsDirty = true;
                            return true;
                        }
                    }
                    else if (checkState < ExtractionCheckState.LowDocConf && IsDirtyDocument(learnDoc, resultDoc))
                    {
                        trace.WriteFine(string.Format("Document is dirty -> not learned"));
                        AddLearnResultAnnotation(inputDocument.Doc, "Dirty");
                        return false;
                    }
                }
            }
            //Continue default treatment if cases that do not need special treatment; or fail by sample optimization above.
            bool resultGood = true;
            // Default path: a result matching the learn copy field by field means the existing
            // samples already cover this document.
            if (DocumentsGeometricEqual(learnDoc, resultDoc))
            {
                // With full dynamics, geometric equality is enough to skip learning even when the
                // result has rejects. Otherwise rejects make learning worthwhile.
                if (!ResultDocumentContainsRejects(resultDoc) || learnerParameters.UsesFullDynamics)
                {
                    trace.WriteFine("Document is geometrically equal and does not contain rejects -> not learned");
                    AddLearnResultAnnotation(inputDocument.Doc, "Geometrically equal and no rejects");
                    return false;
                }
                trace.WriteFiner("Document is geometrically equal but does contain rejects.");
            }
            // With multiple samples, surplus unconfirmed neighbors are removed first. Learning
            // proceeds only if fewer than the maximum remain. For example, maximum 3 with five
            // sample nodes, two of them unconfirmed: both are removed, leaving 3, which is not
            // below 3, so the result is "Enough neighbors found".
            if (transformerEngine.ArtEngine.Settings.UseMultiSamples.MaxUsedSamplesCount > 1)
            {
                resultGood = RemoveInefficientNeighbors(resultDoc) < transformerEngine.ArtEngine.Settings.UseMultiSamples.MaxUsedSamplesCount;
            }
            if (resultGood)
            {
                // Cleanup runs only when a positive sample limit is set. It returns true only when
                // the repository is at the limit and nothing could be removed.
                if (learnerParameters.MaxSampleCount > 0 && PerformRepositoryCleanup())
                {
                    AddLearnResultAnnotation(inputDocument.Doc, "Maximum repository size reached");
                    return false;
                }
                // A negative ID means the optimizer did not store the document; this is logged and
                // annotated as an inconsistency.
                int newDocumentId = trainDocumentOptimizer.LearnOneDocument(learnDocument);
                if (newDocumentId >= 0)
                {
                    trace.WriteFine(string.Format("Learned document {0} as ID {1}.", docName, newDocumentId));
                    AddLearnResultAnnotation(inputDocument.Doc, "Learned " + newDocumentId);
                    learned = true;
                    indexIsDirty = true;
                }
                else
                {
                    trace.WriteInfo(string.Format("Found inconsistency on document {0}! -> not learned.", docName));
                    AddLearnResultAnnotation(inputDocument.Doc, "Found inconsistency");
                }
            }
            else
            {
                trace.WriteFiner("Found enough neighbors -> not learned");
                AddLearnResultAnnotation(inputDocument.Doc, "Enough neighbors found");
            }
            return learned;
        }

        public Document GenerateLearnDocument(Document inputDoc)
        {
            // Cloning keeps TransformToLearnDocument's changes away from the caller's document.
            Document learnDoc = inputDoc.Clone() as Document;
            LearnerHelper.TransformToLearnDocument(learnDoc);
            return learnDoc;
        }

        public void UpdateInvertedIndexCache()
        {
            // Saves the inverted index only when samples were added or removed since the last
            // save, then clears the flag.
            if (indexIsDirty)
            {
                transformerEngine.ArtEngine.SaveInvertedIndex();
                indexIsDirty = false;
            }
        }

        /// <summary>
        /// Sorts deletion candidates ascending: fewer uses first, then the earlier sample date. For
        /// example, two samples both used 0 times are ordered by creation date, and the older one
        /// comes first.
        /// </summary>
        public class DocumentV3ForDeletionComparer : IComparer<DocumentV3>
        {
            public int Compare(DocumentV3 x, DocumentV3 y)
            {
                if (x.UsageCount > y.UsageCount)
                {
                    return 1;
                }
                if (x.UsageCount < y.UsageCount)
                {
                    return -1;
                }
                return GetSampleDate(x).CompareTo(GetSampleDate(y));
            }
        }

        public class NumberFieldsThenIdComparer : IComparer<Tuple<int, int>>
        {
            /// <summary>
            /// Tuples are (sample ID, field count). The fewer fields come first, and ties go to the
            /// lower ID. RemoveInefficientNeighbors deletes in this order.
            /// </summary>
            public int Compare(Tuple<int, int> x, Tuple<int, int> y)
            {
                if (x.Item2 > y.Item2)
                {
                    return 1;
                }
                if (x.Item2 < y.Item2)
                {
                    return -1;
                }
                return x.Item1.CompareTo(y.Item1);
            }
        }

        #endregion
        #region Pending Variables
        private TransformerEngine transformerEngine;
        private TrainDocumentOptimizer trainDocumentOptimizer;
        /// <summary>
        /// Set by every sample addition or removal in this class and cleared only by
        /// UpdateInvertedIndexCache.
        /// </summary>
        bool indexIsDirty;

        #endregion
        #region Private Methods
        /// <exclude/>
        /// Does a repository cleanup, deleting unused samples.
        private bool PerformRepositoryCleanup()
        {
            // The count is saved before the repository is fetched and sorted. If the count is
            // lower afterwards, the repository changed in the meantime, and cleanup is skipped
            // without stopping learning.
            int saveDocumentCount = this.transformerEngine.ArtEngine.GetDocumentCount();
            bool mustStopLearning = false;
            if (saveDocumentCount >= this.learnerParameters.MaxSampleCount)
            {
                DocumentV3[] repoLogs = transformerEngine.ArtEngine.FetchAllRepoDocuments();
                Array.Sort(repoLogs, new DocumentV3ForDeletionComparer());
                if (transformerEngine.ArtEngine.GetDocumentCount() < saveDocumentCount) //A parallel process changed repository. skip cleanup process
                {
                    trace.WriteInfo(string.Format("Parallel process alert -> Skip the repository cleanup process."));
                    return false;
                }
                Stopwatch deleteTimer = new Stopwatch();
                deleteTimer.Start();
                // Removes at most a quarter of the repository and at least one sample. For
                // example, 100 samples allow 25 removals, and 3 samples allow 1.
                int repositoryCountReducingFactor = Math.Max(repoLogs.Length / 4, 1);
                int repositoryCountReduction = 0;
                DateTime t0 = DateTime.Now;
                foreach (DocumentV3 repoDoc in repoLogs)
                {
                    if (repositoryCountReduction >= repositoryCountReducingFactor)
                    {
                        break;
                    }
                    // Only unconfirmed samples qualify, and only if their sample date (last usage,
                    // or creation if never used) is at least MinimumSampleAge days before the
                    // start of cleanup. A sample with no readable date gets DateTime.MinValue and
                    // therefore always counts as old.
                    if (repoDoc.State == "unconfirmed")
                    {
                        DateTime sampleDate = GetSampleDate(repoDoc);
                        bool sampleIsOld = t0.Subtract(sampleDate).TotalDays >= this.learnerParameters.MinimumSampleAge;
                        // Existence is checked again because the fetched list may no longer match
                        // the repository.
                        bool sampleStillExists = transformerEngine.ArtEngine.DocumentExists(repoDoc.DocumentId);
                        if (sampleIsOld && sampleStillExists)
                        {
                            try
                            {
                                transformerEngine.ArtEngine.RemoveDocument(repoDoc.DocumentId);
                                ++repositoryCountReduction;
                            }
                            catch (Exception ex)
                            {
                                trace.WriteInfo(string.Format("Could not remove sample {0} from repository! {1}", repoDoc.DocumentId, ex.Message));
                            }
                        }
                    }
                }
                // The logged new size is computed from the saved count rather than read back from
                // the repository. If nothing was removed, the caller stops learning this document.
                if (repositoryCountReduction > 0)
                {
                    int doccount = saveDocumentCount - repositoryCountReduction;
                    trace.WriteInfo(string.Format(" Maximum repository size reached: Repository {0} reduced from {1} to {2} documents.", transformerEngine.ArtEngine.Settings.RepositoryName, saveDocumentCount, doccount));
                    indexIsDirty = true;
                }
                else
                {
                    trace.WriteWarning(string.Format(" Couldn't reduce size {0} of repository {1}; no more documents are going to be learned.", saveDocumentCount, transformerEngine.ArtEngine.Settings.RepositoryName));
                    mustStopLearning = true;
                }
                deleteTimer.Stop();
                trace.WriteFiner(string.Format("Repository cleanup took {0} msecs.", deleteTimer.ElapsedMilliseconds));
            }
            return mustStopLearning;
        }
        /// <exclude/>
        /// Removes a maximum number of inefficient neighbors from repository.
        /// Repository Cleanup: Remove from repository those documents which does not match any new incoming document.
        /// </summary>
        private int RemoveInefficientNeighbors(Document resultDoc)
        {
            //The Condition docsCount < mParameter.MaxUsedNeighborCount can only be realized if NeighborsTest is not executed before.
            //NeighborsTest includes a ProcessAll to all existing repo docs and
            //is therefore significant much slower than the use of only SearchFingerPrint, specially for huge repos.
            //For the best performance, ensures NeighborsTest is not used before in extraction; For instance, execute repo cleanup first.
            if (resultDoc == null) {
                return 0;
            }
            // The result's sample nodes name the repository samples used in the trial extraction.
            // Each node's text must be an integer, or int.Parse throws.
            DataNodeCollection resultNodes = LearnerHelper.GetSampleNodes(resultDoc);
            int docsCount = resultNodes.Count;
            // Trimming starts only when the number of samples used has reached the maximum.
            // Samples that are missing or confirmed still count in docsCount but are never
            // removed.
            if (docsCount >= transformerEngine.ArtEngine.Settings.UseMultiSamples.MaxUsedSamplesCount)
            {
                List<Tuple<int, int>> sampleIds = new List<Tuple<int, int>>();
                foreach (DataNode resultDocId in resultNodes)
                {
                    int resultId = int.Parse(resultDocId.Text);
                    DocumentData resultDocument = (DocumentData)transformerEngine.ArtEngine.FetchDocument(resultId);
                    if (resultDocument != null && resultDocument.Doc != null)
                    {
                        if (ArtDataPoolHelper.GetState(resultDocument.Doc) == "unconfirmed")
                        {
                            sampleIds.Add(new Tuple<int, int>(resultId, resultDocument.Doc.Fields.Count));
                        }
                    }
                    else
                    {
                        trace.WriteInfo(string.Format("Sample with ID {0} does not exist anymore in repository!", resultId));
                    }
                }
                // Unconfirmed samples with the fewest fields are removed first. Removal stops as
                // soon as the count drops below the maximum, and the remaining count is returned.
                sampleIds.Sort(new NumberFieldsThenIdComparer());
                for (int index = 0; index < sampleIds.Count; ++index)
                {
                    int sampleIndex = sampleIds[index].Item1;
                    transformerEngine.ArtEngine.RemoveDocument(sampleIndex);
                    --docsCount;
                    indexIsDirty = true;
                    trace.WriteInfo(string.Format(CultureInfo.InvariantCulture, " Removed inefficient neighbour with sample id {0} from repository.", sampleIndex));
                    if (docsCount < transformerEngine.ArtEngine.Settings.UseMultiSamples.MaxUsedSamplesCount)
                    {
                        break;
                    }
                }
            }
            return docsCount;
        }

        /// <summary>
        /// Title: Detects if Document is dirty (Slobby).
        /// Description: Detect with a heuristic based on OCR-results and neighbour equivalence. (t3963)
        /// </summary>
        private bool IsDirtyDocument(Document learnDoc, Document resultDoc)
        {
            bool isDirty = false;
            int ocrConf = LearnerHelper.GetAverageConfidence(resultDoc, LearnerHelper.GetOcrConfidence);
            int artConf = LearnerHelper.GetAverageConfidence(resultDoc, LearnerHelper.GetArtConfidence);
            // Dirty means an average OCR confidence under 60 and an average extraction confidence
            // under the engine threshold. It also needs the first used sample, extracted on its
            // own, to have clearly higher OCR confidence.
            if (ocrConf < 60 && artConf < transformerEngine.ArtEngine.Settings.ConfidenceThreshold)
            {
                // Only the first SampleDocumentId of the result is checked.
                int resultId = int.Parse(resultDoc.SelectNodes("ART/SampleDocumentId")[0].Text);
                DocumentData resultDocument = (DocumentData)transformerEngine.ArtEngine.FetchDocument(resultId);
                if (resultDocument != null && resultDocument.Doc != null)
                {
                    // Relies on the order of ArtGeoSampleEquality: the check continues only when
                    // the comparison is at most Different.
                    if (SampleOptimizer.CompareSamples(resultDocument.Doc, learnDoc) <= ArtGeoSampleEquality.Different)
                    {
                        // Re-extracting the stored sample gives a baseline OCR confidence for the
                        // same layout.
                        Document resultDoc2 = transformerEngine.ExtractDocument(resultDocument);
                        int ocrConf0 = LearnerHelper.GetAverageConfidence(resultDoc2, LearnerHelper.GetOcrConfidence);
                        // Requires more than a 20% drop. For example, a sample baseline of 60
                        // gives a limit of 48, so 40 counts as dirty and 50 does not.
                        if (ocrConf < 0.8 * ocrConf0)//Significant smaller
                        {
                            isDirty = true;
                        }
                    }
                }
                else
                {
                    trace.WriteInfo(string.Format("Sample with ID {0} does not exist anymore in repository!", resultId));
                }
            }
            return isDirty;
        }

        /// <summary>
        /// Compares input document for learning with document from trial extraction.
        /// This is done to find out if it is necessary to do learning.
        /// </summary>
        /// <param name="learnDocument"></param>
        /// <param name="resultDocument"></param>
        /// <returns></returns>
        bool DocumentsGeometricEqual(Document learnDocument, Document resultDocument)
        {
            bool isEqual = true;
            // Returns false for a null result, a differing type name, a missing table, a learn
            // table with more rows than the result has sample rows, a learn row with no geometric
            // match, or any differing field or cell. The "Unknown" type name only suppresses the
            // trace message.
            if (resultDocument == null)
            {
                return false;
            }
            if (learnDocument.Name != resultDocument.Name)
            {
                if (resultDocument.Name != "Unknown")
                {
                    trace.WriteFiner(String.Format("  Document type differs: {0} {1}", learnDocument.Name, resultDocument.Name));
                }
                return false;
            }
            foreach (Field learnField in learnDocument.Fields)
            {
                if (learnField is Table)
                {
                    Table resultTable = resultDocument.Fields[learnField.Name] as Table;
                    if (resultTable == null)
                    {
                        trace.WriteFiner(String.Format("  Table {0} does not exist in the result", learnField.Name));
                        return false;
                    }
                    Table learnTable = learnField as Table;
                    // Only result rows that come from samples are candidates. Matched rows are not
                    // removed, so several learn rows may match the same sample row.
                    List<int> sampleIds = LearnerHelper.GetSampleRowIds(resultTable);
                    if (learnTable.Rows.Count > sampleIds.Count)
                    {
                        trace.WriteFiner(String.Format("  Learn table's {0} row count larger: {1} > {2}", learnField.Name, learnTable.Rows.Count, sampleIds.Count));
                        return false;
                    }
                    for (int i = 0; i < learnTable.Rows.Count; ++i)
                    {
                        TableRow learnRow = (TableRow)learnTable.Rows[i];
                        int sampleIndex = -1;
                        for (int j = 0; j < sampleIds.Count; ++j)
                        {
                            if (AlgorithmicHelper.FieldsGeometricEqual
                                (
                                    (IField)resultTable.Rows[sampleIds[j]],
                                    (IField)learnRow
                                ))
                            {
                                sampleIndex = sampleIds[j];
                                break;
                            }
                        }
                        if (sampleIndex >= 0)
                        {
                            TableRow sampleRow = (TableRow)resultTable.Rows[sampleIndex];
                            foreach (Field learnCell in learnRow.Fields)
                            {
                                // Cells are matched by name, and a missing result cell is passed
                                // to FieldsEqual as null.
                                Field sampleCell = (Field)sampleRow.Fields[learnCell.Name];
                                if (!FieldsEqual(learnCell, sampleCell))
                                {
                                    trace.WriteFiner(String.Format("  Table {0} row {1} cell {2} {3}.", learnField.Name, i, learnCell.Name, (sampleCell!=null) ? "differs" : "does not exist"));
                                    return false;
                                }
                            }
                        }
                        else        // kein RTemplate gefunden, >> Document not Good
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    Field resultField = (Field)resultDocument.Fields[learnField.Name];
                    if (!FieldsEqual(learnField, resultField))
                    {
                        trace.WriteFiner(String.Format("  Field {0} {1}.", learnField.Name, (resultField != null) ? "differs" : "does not exist"));
                        return false;
                    }
                }
            }
            return isEqual;
        }

        bool FieldsEqual(Field learnField, Field resultField)
        {
            // When both fields are fixed, their values are compared; otherwise their geometry is
            // compared.
            return (LearnerHelper.IsFixed(learnField) && LearnerHelper.IsFixed(resultField)) ?
                learnField.Value == resultField.Value :
                AlgorithmicHelper.FieldsGeometricEqual((IField)learnField, (IField)resultField);
        }

        private bool ResultDocumentContainsRejects(Document resultDocument)
        {
            // A document-level state other than accepted already counts as a reject. The loops
            // then add any rejected plain field or table cell, without stopping early.
            bool containsRejects = resultDocument.State != DataState.StateAccepted;
            foreach (Field field in resultDocument.Fields)
            {
                if (field is Table)
                {
                    Table table = field as Table;
                    for (int i = 0; i < table.Rows.Count; ++i)
                    {
                        foreach (IField cell in table.Rows[i].Fields)
                        {
                            if (cell.State == DataState.StateRejected)
                            {
                                containsRejects = true;
                            }
                        }
                    }
                }
                else if (field.State == DataState.StateRejected)
                {
                    containsRejects = true;
                }
            }
            return containsRejects;
        }

        private void AddLearnResultAnnotation(Document inputDocument, string message)
        {
            // Each annotation is tagged with the configured module name.
            LearnerHelper.AddLearnResultAnnotation(inputDocument, message, learnerParameters.ArtModuleName);
        }

        /// <summary>
        /// Collect all result sample ids in trial extraction; Display the list of sample for debugging pprpose.
        ///
        /// </summary>
        private void TraceResultSampleIds(Document resultDoc)
        {
            // The ID list is built only when finer tracing is enabled.
            if (resultDoc != null && trace.IsFinerEnabled)
            {
                List<int> resultSampleIds = LearnerHelper.GetResultSampleIds(resultDoc);
                if (resultSampleIds.Count > 0)
                {
                    string rsids = "";
                    foreach (int rsid in resultSampleIds)
                    {
                        rsids += rsid.ToString() + " ";
                    }
                    trace.WriteFiner(String.Format(" Samples used for trial extraction: {0}", rsids));
                }
            }
        }

        /// <summary>
        /// Get the most recent date of usage (if it was used or creation date (if it was never used))
        /// </summary>
        static DateTime GetSampleDate(DocumentV3 repoDoc)
        {
            // Samples that were used give their last usage date; unused ones give their creation
            // date. A null from either gives DateTime.MinValue, so the sample sorts first for
            // deletion and always passes the age test.
            DateTime? sampleDate = (repoDoc.UsageCount > 0) ? repoDoc.LastUsage : GetCreationDate(repoDoc);
            return (sampleDate != null) ? sampleDate.GetValueOrDefault() : DateTime.MinValue;
        }

        /// <summary>
        /// Get sample creation date from documemt repo log.
        /// Check different gegional setting possibilities.
        /// </summary>
        public static DateTime? GetCreationDate(DocumentV3 repoDoc)
        {
            DateTime? creDate = null;
            try
            {
                string s = repoDoc.CreationDate.Trim();
                DateTime t;
                // Tries invariant-culture parsing first, then the current culture, then two fixed
                // digit layouts: 14 characters as year, month, day, hour, minute, second with no
                // separators, or 19 characters with separators.
                if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
                {
                    creDate = t;
                }
                else if (DateTime.TryParse(s, out t))
                {
                    creDate = t;
                }
                else if (s.Length == 14)
                {
                    creDate = new DateTime
                    (
                        int.Parse(s.Substring(0,4)),
                        int.Parse(s.Substring(4, 2)),
                        int.Parse(s.Substring(6, 2)),
                        int.Parse(s.Substring(8, 2)),
                        int.Parse(s.Substring(10, 2)),
                        int.Parse(s.Substring(12, 2))
                    );
                }
                else if (s.Length == 19)
                {
                    // With 19 characters, a space at index 10 means the date comes before the
                    // time. Otherwise the time comes first and the date starts at index 9.
                    if (s[10] == ' ')
                    {
                        creDate = new DateTime
                        (   // dd.mm.yyyy hh:mm:ss
                            int.Parse(s.Substring(6, 4)),
                            int.Parse(s.Substring(3, 2)),
                            int.Parse(s.Substring(0, 2)),
                            int.Parse(s.Substring(11, 2)),
                            int.Parse(s.Substring(14, 2)),
                            int.Parse(s.Substring(17, 2))
                        );
                    }
                    else
                    {
                        creDate = new DateTime
                        (   // hh:mm:ss dd.mm.yyyy
                            int.Parse(s.Substring(15, 4)),
                            int.Parse(s.Substring(12, 2)),
                            int.Parse(s.Substring(9, 2)),
                            int.Parse(s.Substring(0, 2)),
                            int.Parse(s.Substring(3, 2)),
                            int.Parse(s.Substring(6, 2))
                        );
                    }
                }
            }
            catch (System.FormatException) { }
            // A FormatException from int.Parse leaves null, which GetSampleDate turns into
            // DateTime.MinValue.
            return creDate;
        }

        private static string GetDocumentName(Document doc)
        {
            // The name comes from the first source. If that source has a page instance, the ID of
            // the page's origin is used; otherwise the source's own ID is used.
            ImageSource source = (ImageSource)doc.Sources[0];
            if (source.PageInstance != null)
            {
                return ((SourceInstance)source.PageInstance.Origin).Id;
            }
            return source.Id;
        }

        #endregion
    }
}
