/*
 * Measures how well the classifier does on the repository's own documents. AnalyzeClassifier first
 * splits the documents into active samples and inactive candidates, honouring the engine's class
 * filter and a creation-date limit. RunAnalysis then classifies each sample leave-one-out and each
 * candidate with the full classifier, tagging each candidate with "<class>.Inactive". Both passes
 * share one progress counter on the engine's progress dialog. The merged results are then sorted.
 * RunCandidatesAnalysis classifies results that the caller supplies, in place, and
 * GetMaximalFulltextCount is a separate scan over the active documents.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Globalization;

using DrabeTix.Act.Core;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Art.Repository;
using DrabeTix.ImageClassification;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// Classification statistics.
    /// </summary>
    public class Analysis
    {
        private ActEngine engine;

        /// <summary>
        /// Creates an analysis instance.
        /// </summary>
        /// <param name="engine">Act engine to be tested.</param>
        public Analysis(ActEngine engine)
        {
            this.engine = engine;
        }

        /// <summary>
		/// Returns maximum fulltext count over all documents in database.
		/// </summary>
		public int GetMaximalFulltextCount()
		{
            // Starting at 1 keeps the result at least 1 even with no active documents; for
            // example, counts 0 and 0 give 1, and counts 1, 3 and 2 give 3.
            int maxFulltextCount = 1;

            foreach (int docID in engine.GetIDataAccess().GetAllIDsOfActiveDocuments())
            {
                int fulltextCount = engine.GetIDataAccess().GetFulltextCount(docID);
                if (fulltextCount > maxFulltextCount)
                {
                    maxFulltextCount = fulltextCount;
                }
            }

            return maxFulltextCount;
        }

        /// <summary>
		/// Determines additional documents that would be classified incorrectly.
		/// </summary>
		/// <param name="analyzeMode">What will be analyzed according to candidate state.</param>
        /// <returns>List of <see cref="DocumentResult"/></returns>
        public IList<DocumentResult> AnalyzeClassifier(AnalyzeMode analyzeMode)
        {
            // DateTime.MinValue means no date limit, because every parsed creation date is at or
            // after it.
            return this.AnalyzeClassifier(DateTime.MinValue, analyzeMode);
        }

        /// <summary>
        /// Active documents come back as IDs for leave-one-out classification, and non-active ones
        /// as result stubs through the out list. The mode decides which of the two is filled, and
        /// SamplesAndCandidates fills both. A document can land in only one of them, because the
        /// two state tests are complementary.
        /// </summary>
        private int[] GetDocumentIDsCreatedSince(DateTime createdSince, AnalyzeMode analyzeMode, out List<DocumentResult> inactiveDocumentResults)
        {
            List<int> activeDocumentIDs = new List<int>();
            inactiveDocumentResults = new List<DocumentResult>();

            IDataAccessV3_2 dataAccess = this.engine.GetIDataAccess();
            int[] allDocumentIDs = dataAccess.GetAllIDsForTable(Table.Document);
            string classFilter = this.engine.Parameters.ClassFilter;
            bool hasClassFilter = !string.IsNullOrEmpty(classFilter);

            foreach (int documentID in allDocumentIDs)
            {
                // Fields is read below only when the filter flag is set, and that flag is passed
                // on here.
                DocumentV3 repDoc = dataAccess.GetDocument(documentID, hasClassFilter);

                if (hasClassFilter)
                {
                    // The filter depends on the class being the first field; any other layout
                    // aborts the whole scan with an ActException instead of skipping the document.
                    if(repDoc.Fields[0].Name != "Class")
                    {
                        throw new ActException("First Field in ACT document is not 'Class'");
                    }

                    // This is a prefix match, so filter "B123" keeps "B123.xy" and "B1234" but
                    // skips "Y999.xy".
                    if(!repDoc.Fields[0].RawValue.StartsWith(classFilter))
                    {
                        continue;
                    }
                }

                // The stored date is a string parsed with the current culture, so a value that
                // cannot be parsed throws and ends the scan.
                DateTime creationDate = DateTime.Parse(repDoc.CreationDate);

                if (analyzeMode == AnalyzeMode.Samples || analyzeMode == AnalyzeMode.SamplesAndCandidates)
                {
                    // Only the exact, case-sensitive state "active" counts as a sample.
                    if (repDoc.State == "active" && creationDate >= createdSince)
                    {
                        activeDocumentIDs.Add(documentID);
                    }
                }

                if (analyzeMode == AnalyzeMode.Candidates || analyzeMode == AnalyzeMode.SamplesAndCandidates)
                {
                    if ((repDoc.State != "active") && (creationDate >= createdSince))
                    {
                        // The stub carries only the ID and the ID as an invariant-culture name;
                        // RunAnalysis fills in its category and hits later.
                        DocumentResult doc = new DocumentResult();
                        doc.DocumentId = documentID;
                        doc.DocumentName = documentID.ToString(CultureInfo.InvariantCulture);
                        inactiveDocumentResults.Add(doc);
                    }
                }
            }

            return activeDocumentIDs.ToArray();
        }

        private int[] GetDocumentIDsCreatedSince(AnalyzeMode analyzeMode, out List<DocumentResult> inactiveDocumentResults)
        {
            DateTime createdSince = DateTime.MinValue;
            return this.GetDocumentIDsCreatedSince(createdSince, analyzeMode, out inactiveDocumentResults);
        }

        /// <summary>
		/// Determines additional documents that would be classified incorrectly.
		/// </summary>
		/// <param name="createdSince">Analyze only documents created since this date (use DateTime.MinValue for all documents).</param>
		/// <param name="analyzeMode">What will be analyzed according to candidate state.</param>
        /// <returns>List of <see cref="DocumentResult"/></returns>
        public IList<DocumentResult> AnalyzeClassifier(DateTime createdSince, AnalyzeMode analyzeMode)
        {            
            List<DocumentResult> inactiveDocumentResults;
            // Selection and classification are separate steps; the inactive stubs pass through
            // unchanged, to be filled and merged by RunAnalysis.
            int[] activeDocumentIDs = this.GetDocumentIDsCreatedSince(createdSince, analyzeMode, out inactiveDocumentResults);
            return this.RunAnalysis(activeDocumentIDs, inactiveDocumentResults, createdSince);
        }

        private IList<DocumentResult> RunAnalysis(int[] documentIDs, List<DocumentResult> inactiveDocumentResults, DateTime createdSince)
        {
            List<DocumentResult> documentResults = new List<DocumentResult>();

            // The classifier is marked as needed and initialized before the empty check, so even
            // an analysis with nothing to analyze may trigger initialization.
            this.engine.SetClassifierNeeded(true);

            if (!this.engine.EngineIsUpToDate())
            {
                this.engine.InitializeClassifier();
            }

            try
            {
                // An early return here still runs the finally block, which hides the dialog.
                if((documentIDs.Length + inactiveDocumentResults.Count) == 0)
                {
                    return documentResults;
                }

                if (this.engine.ProgressDialog != null)
                {
                    if (createdSince != DateTime.MinValue)
                    {
                        this.engine.ProgressDialog.SetLabel(string.Format(CultureInfo.InvariantCulture, "Analyzing classifier, new Docuemnts since {0} ...", createdSince));
                    }
                    else
                    {
                        this.engine.ProgressDialog.SetLabel(string.Format(CultureInfo.InvariantCulture, "Analyzing classifier"));
                    }
                    // Maximum counts both kinds of documents, matching the single progress counter
                    // that runs through both loops.
                    this.engine.ProgressDialog.Maximum = documentIDs.Length + inactiveDocumentResults.Count;
                    this.engine.ProgressDialog.Show();
                    this.engine.ProgressDialog.Refresh();
                }

                DateTime start = DateTime.Now;

                // The dialog is updated on every 10th document when there are more than 50 active
                // documents, otherwise on every document; the interval depends only on the active
                // count, although the counter also runs through the inactive loop. For example,
                // 120 active documents set Value at 0, 10, …, 110.
                int cProgress = (documentIDs.Length > 50) ? 10 : 1;
                int progress = 0;

                string classFilter = this.engine.Parameters.ClassFilter;
                // One settings object, carrying the class filter, serves both passes.
                ClassifySettings settings = new ClassifySettings(false, classFilter);

                foreach (int docId in documentIDs)
                {
                    // ClassifyLeaveOneOut chooses text or image leave-one-out according to the
                    // engine's ClassificationType.
                    DocumentResult documentResult = this.ClassifyLeaveOneOut(docId, settings);
                    documentResults.Add(documentResult);

                    if ((progress % cProgress == 0) && (this.engine.ProgressDialog != null))
                    {
                        this.engine.ProgressDialog.Value = progress;
                    }
                    progress++;
                }

                foreach (DocumentResult documentResult in inactiveDocumentResults)
                {
                    // A candidate is labelled with its class plus ".Inactive", so "Invoice"
                    // becomes "Invoice.Inactive". It is then classified with the regular
                    // ClassifyText on its content, not leave-one-out.
                    DocumentData docData = this.engine.GetDocumentData(documentResult.DocumentId);
                    documentResult.CategoryName = docData.ClassName + ".Inactive";

                    ClassificationInput classificationInput = this.engine.GetContent(documentResult.DocumentId);
                    DocumentResult result = this.engine.ClassifyEngine.ClassifyText(classificationInput, settings);
                    // The hits are appended to the stub, and the flags are set only once
                    // CategoryName and the hits are in place.
                    documentResult.ClassificationResults.AddRange(result.ClassificationResults);
                    documentResult.SetCorrectAndClassifiedFlags();

                    if ((progress % cProgress == 0) && (this.engine.ProgressDialog != null))
                    {
                        this.engine.ProgressDialog.Value = progress;
                    }
                    progress++;
                }

                if (this.engine.ProgressDialog != null)
                {
                    // The final Value equals the total, which the interval may have skipped over.
                    this.engine.ProgressDialog.Value = progress;
                }

                double diff = DateTime.Now.Subtract(start).TotalMilliseconds;
                // The trace shows the count, the total seconds and the average milliseconds; the
                // guard yields "0.0" instead of dividing by zero.
                TraceManager.GetTracer(this.GetType()).WriteFine(string.Format("{0} documents analyzed successfully in {1} s average {2} ms ", progress, (diff / 1000).ToString("0.00"), (progress > 0) ? (diff / progress).ToString("0.00") : "0.0"));

                // The candidates are merged after both passes, so the comparer sorts samples and
                // candidates together.
                documentResults.AddRange(inactiveDocumentResults);
                documentResults.Sort(new DocumentResultCorrectConfidenceComparer());
            }
            finally
            {
                // The dialog is hidden on success, on the early return and on an exception.
                if (this.engine.ProgressDialog != null)
                {
                    this.engine.ProgressDialog.Hide();
                }
            }

            return documentResults;
        }

        /// <summary>
        /// Runs classification for class candidates analysis.
        /// </summary>
        /// <param name="documentResults">List of <see cref="DocumentResult"/> objects to be classified.</param>
        public void RunCandidatesAnalysis(IList<DocumentResult> documentResults)
        {
            // This mirrors RunAnalysis, but each caller-supplied result is classified from its own
            // ClassificationInput with default settings and no class filter. Because the hits are
            // appended, running again on the same objects adds a second set of hits.
            this.engine.SetClassifierNeeded(true);

            if (!this.engine.EngineIsUpToDate())
            {
                this.engine.InitializeClassifier();
            }

            try
            {
                if (documentResults.Count == 0)
                {
                    return;
                }

                if (this.engine.ProgressDialog != null)
                {
                    this.engine.ProgressDialog.SetLabel(string.Format(CultureInfo.InvariantCulture, "Analyzing candidates"));
                    this.engine.ProgressDialog.Maximum = documentResults.Count;
                    this.engine.ProgressDialog.Show();
                    this.engine.ProgressDialog.Refresh();
                }

                DateTime start = DateTime.Now;

                ClassifySettings settings = new ClassifySettings();
                // The interval uses the full count here, since there is only one loop.
                int cProgress = (documentResults.Count > 50) ? 10 : 1;
                int progress = 0;

                foreach (DocumentResult documentResult in documentResults)
                {
                    DocumentResult result = this.engine.ClassifyEngine.ClassifyText(documentResult.ClassificationInput, settings);
                    documentResult.ClassificationResults.AddRange(result.ClassificationResults);
                    documentResult.SetCorrectAndClassifiedFlags();

                    if ((progress % cProgress == 0) && (this.engine.ProgressDialog != null))
                    {
                        this.engine.ProgressDialog.Value = progress;
                    }
                    progress++;
                }

                if (this.engine.ProgressDialog != null)
                {
                    this.engine.ProgressDialog.Value = progress;
                }

                double diff = DateTime.Now.Subtract(start).TotalMilliseconds;
                TraceManager.GetTracer(this.GetType()).WriteFine(string.Format("{0} documents analyzed successfully in {1} s average {2} ms ", progress, (diff / 1000).ToString("0.00"), (progress > 0) ? (diff / progress).ToString("0.00") : "0.0"));
            }
            finally
            {
                if (this.engine.ProgressDialog != null)
                {
                    this.engine.ProgressDialog.Hide();
                }
            }
        }

        /// <summary>
        /// Text classification passes the ID string as the name. Image classification looks up the
        /// stored document name and class and then overwrites DocumentName with the ID string, so
        /// both branches report the ID. Any other ClassificationType returns null, and RunAnalysis
        /// adds that null to its list.
        /// </summary>
        private DocumentResult ClassifyLeaveOneOut(int docId, ClassifySettings settings)
        {
            DocumentResult result = null;
            string docName = docId.ToString(CultureInfo.InvariantCulture);
            switch (this.engine.Parameters.ClassificationType)
            {
                case ClassificationType.Text:
                    result = this.engine.ClassifyTextLeaveOneOut(docName, settings);
                    break;
                case ClassificationType.Image:
                    DocumentData docData = this.engine.GetDocumentData(docId);
                    result = this.engine.ClassifyImageLeaveOneOut(docData.DocumentName, docData.ClassName);
                    result.DocumentName = docName;
                    break;
            }

            return result;
        }
    }    
}
