/*
 * Finds training samples that can be removed from the classifier without losing accuracy.
 * DetermineSamplesToDelete analyzes the classifier, then classifies each correct sample
 * leave-one-out and deactivates it in the engine if it stays correct and its class is above a
 * minimum size. A second pass reclassifies each deactivated sample against the reduced set and
 * reactivates those that are no longer correct. It then compares the costs of samples and
 * candidates with the original costs, reactivates the remaining deactivated samples, and reports
 * counts per class. Each step goes through OnReduceStepPerformed, which logs a message and lets
 * ReduceStepPerformed handlers cancel the run.
 */
using DrabeTix.Act.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace DrabeTix.Act.Engine
{
    public class RepositorySizeReducer
    {
        private ActEngine engine;
        /// <summary>
        /// Samples deactivated and still deletable; replaced by each DetermineSamplesToDelete run
        /// and emptied when that run is cancelled.
        /// </summary>
        List<int> deactivatedSampleIds = new List<int>();
        /// <summary>
        /// Null until DetermineSamplesToDelete creates it, so OnReduceStepPerformed needs that call
        /// first.
        /// </summary>
        List<string> reduceProtocoll;

        /// <summary>
        /// Costs of the samples before any reduction, computed by GetTotalCosts.
        /// </summary>
        double orignalTotalCosts;
        /// <summary>
        /// Costs of the samples analyzed after the reduction, while the deletable samples are still
        /// inactive.
        /// </summary>
        double samplesTotalCosts;
        /// <summary>
        /// Costs of the candidates after the ".Inactive" suffix is stripped from their class names.
        /// </summary>
        double candidatesTotalCosts;

        /// <summary>
        /// Raised after every protocol message; a handler stops the reduction by setting Cancel.
        /// </summary>
        public event EventHandler<CancelEventArgs> ReduceStepPerformed;

        public RepositorySizeReducer(ActEngine engine)
        {
            this.engine = engine;
        }

        public List<string> ReduceProtocoll { get { return reduceProtocoll; } }
        public List<int> DeactivatedSampleIds { get { return deactivatedSampleIds; } }
        public double OriginalTotalCosts { get { return orignalTotalCosts; } }
        public double SamplesTotalCosts { get { return samplesTotalCosts; } }
        public double CandidatesTotalCosts { get { return candidatesTotalCosts; } }

        /// <summary>
        /// Appends the message, then raises the event with fresh args; returns false when there are
        /// no subscribers or no handler sets Cancel.
        /// </summary>
        protected virtual bool OnReduceStepPerformed(string message)
        {
            reduceProtocoll.Add(message);
            CancelEventArgs args = new CancelEventArgs();
            if (ReduceStepPerformed != null)
            {
                ReduceStepPerformed(this, args);
            }
            return args.Cancel;
        }

        /// <summary>
        /// A sample is only tried if its class has more than minClassCount samples, e.g. with 5 and
        /// a class of 6, one removal drops it to 5 and later correct samples of that class are
        /// kept.
        /// </summary>
        public void DetermineSamplesToDelete(int minClassCount)
        {
            this.reduceProtocoll = new List<string>();
            Dictionary<string, int> deactivateCounts = new Dictionary<string, int>();

            // Analyze the whole classifier for class sizes
            IList<DocumentResult> originalResults = engine.Analysis.AnalyzeClassifier(AnalyzeMode.Samples);
            orignalTotalCosts = GetTotalCosts(originalResults);
            bool cancelled = this.OnReduceStepPerformed("Classifier Analyzed, totalCosts " + orignalTotalCosts.ToString("0.00"));
            Dictionary<string, ClassViewItem> classSizes = engine.ClassOverview.GetClassViewItems(false);
            // The step is called before the OR, so its message is always logged, and an earlier
            // cancel is not lost.
            cancelled = this.OnReduceStepPerformed("Class Sizes determined") || cancelled;

            ClassifySettings settings = new ClassifySettings();

            // For each document, which is correct, leave this document out and classify it again
            int correctCounter = 0;
            deactivatedSampleIds = new List<int>();

            foreach (DocumentResult origRes in originalResults)
            {
                if (cancelled)
                    break;
                // Every result name must parse as an integer id, even for samples that are not
                // correct, or int.Parse throws.
                int docID = int.Parse(origRes.DocumentName);

                if (engine.Parameters.Thresholds.GetDocumentState(origRes) == State.Correct)
                {
                    // Throws if the category has no entry in classSizes.
                    if (classSizes[origRes.CategoryName].SampleCount > minClassCount)
                    {
                        // Does this sample increase the acuracy?
                        DocumentResult reClassifiedRes = engine.ClassifyTextLeaveOneOut(origRes.DocumentName, settings);
                        // Flags must be set before Correct is read.
                        reClassifiedRes.SetCorrectAndClassifiedFlags();
                        if (reClassifiedRes.Correct == true)
                        {
                            // Deactivation is immediate, so later leave-one-out runs already lack
                            // earlier removals and the order of originalResults affects which
                            // samples go.
                            engine.DeactivateDocuments(new int[] { docID });
                            deactivatedSampleIds.Add(docID);
                            if (!deactivateCounts.ContainsKey(origRes.CategoryName))
                            {
                                deactivateCounts.Add(origRes.CategoryName, 0);
                            }

                            deactivateCounts[origRes.CategoryName]++;
                            // Keeping the class size current makes the minClassCount check hold
                            // for later samples of the same class.
                            classSizes[origRes.CategoryName].SampleCount--;
                            cancelled = this.OnReduceStepPerformed(string.Format("{0} deactivated sample {1} of class {2} with {3} samples",
                                correctCounter, docID, origRes.CategoryName, classSizes[origRes.CategoryName].SampleCount));
                        }
                        else
                        {
                            cancelled = this.OnReduceStepPerformed(string.Format("{0} kept sample {1} of class {2} with {3} samples, to stay correct",
                                correctCounter, docID, origRes.CategoryName, classSizes[origRes.CategoryName].SampleCount));
                        }
                    }
                    else
                    {
                        cancelled = this.OnReduceStepPerformed(string.Format("{0} kept sample {1} of class {2} with {3} samples, to keep enough samples in class",
                                correctCounter, docID, origRes.CategoryName, classSizes[origRes.CategoryName].SampleCount));
                    }

                    // Counts correct samples visited, whether kept or removed; serves as the
                    // running index in messages.
                    correctCounter++;
                }
            }

            cancelled = this.OnReduceStepPerformed(string.Format("{0} of {1} correct samples deactivated", deactivatedSampleIds.Count, correctCounter)) || cancelled;

            // Reactivate those samples, which without other samples are no longer correct
            int docCount = 0;
            for (int reactivateCounter = 0; !cancelled && reactivateCounter < deactivatedSampleIds.Count; reactivateCounter++)
            {
                int sampleId = deactivatedSampleIds[reactivateCounter];
                // The result gets the true class from the stored document data and only the scores
                // from ClassifyText, so the thresholds judge against the real class.
                DocumentResult reClassifiedRes = new DocumentResult();
                DocumentData documentData = engine.GetDocumentData(sampleId);
                reClassifiedRes.CategoryName = documentData.ClassName;

                ClassificationInput inputDocument = engine.GetContent(sampleId);
                // The sample itself is still inactive here, so it is classified against the
                // reduced set.
                DocumentResult result = engine.ClassifyEngine.ClassifyText(inputDocument, settings);

                reClassifiedRes.ClassificationResults.AddRange(result.ClassificationResults);
                reClassifiedRes.SetCorrectAndClassifiedFlags();
                if (engine.Parameters.Thresholds.GetDocumentState(reClassifiedRes) != State.Correct)
                {
                    engine.ActivateDocuments(new int[] { sampleId });
                    // This entry exists because the first pass only deactivates samples whose
                    // class key it already used.
                    classSizes[reClassifiedRes.CategoryName].SampleCount++;
                    // Removing the item and then stepping the counter back reads the next id at
                    // the same index, e.g. in [4, 9, 12] removing 4 gives [9, 12] and 9 is checked
                    // next.
                    deactivatedSampleIds.RemoveAt(reactivateCounter);
                    // The key was added in the first pass when this sample was deactivated, so the
                    // decrement cannot miss it.
                    deactivateCounts[reClassifiedRes.CategoryName]--;
                    cancelled = this.OnReduceStepPerformed(string.Format("{0} reactivated Sample {1} of class {2} with {3} samples",
                        docCount, sampleId, reClassifiedRes.CategoryName, classSizes[reClassifiedRes.CategoryName].SampleCount));
                    docCount++;
                    reactivateCounter--;
                }
            }

            if (cancelled)
            {
                // A cancelled reduction activates the samples deactivated so far again and leaves
                // none to delete.
                engine.ActivateDocuments(deactivatedSampleIds.ToArray());
                deactivatedSampleIds.Clear();
                return;
            }
            // The cancel result is ignored from here on; the reduction is finished.
            this.OnReduceStepPerformed(string.Format("{0} of {1} correct samples deactivated after reactivating {2} documents",
                    deactivatedSampleIds.Count, correctCounter, docCount));
            // reanalyze the classifier
            IList<DocumentResult> documentResults = engine.Analysis.AnalyzeClassifier(AnalyzeMode.Samples);
            samplesTotalCosts = GetTotalCosts(documentResults);
            // Candidate analysis still runs while the deletable samples are inactive.
            IList<DocumentResult> candidateResults = engine.Analysis.AnalyzeClassifier(AnalyzeMode.Candidates);
            foreach (DocumentResult result in candidateResults)
            {
                // Classes ending in ".Inactive" are mapped back to their base class and the flags
                // recomputed, so these results count as correct against it.
                if (result.CategoryName.EndsWith(".Inactive"))
                {
                    result.CategoryName = result.CategoryName.Substring(0, result.CategoryName.Length - ".Inactive".Length);
                    result.SetCorrectAndClassifiedFlags();
                }
            }
            candidatesTotalCosts = GetTotalCosts(candidateResults);

            this.OnReduceStepPerformed("Classifier Analyzed, Original totalCosts "
                 + orignalTotalCosts.ToString("0.00") + " compared to Samples " + samplesTotalCosts.ToString("0.00") + " + Candidates "
                 + candidatesTotalCosts.ToString("0.00") + " = " + (samplesTotalCosts + candidatesTotalCosts).ToString("0.00"));

            // Reactivate all removed samples
            engine.ActivateDocuments(deactivatedSampleIds.ToArray());

            // Sort the results and construct the list for the UI
            string[] keys = new string[deactivateCounts.Count];
            deactivateCounts.Keys.CopyTo(keys, 0);
            int[] values = new int[deactivateCounts.Count];
            deactivateCounts.Values.CopyTo(values, 0);
            // Sorts the counts ascending and moves the class names with them, e.g. {A:3, B:0, C:1}
            // gives values [0, 1, 3] and keys [B, C, A].
            Array.Sort(values, keys);

            for (int i = deactivateCounts.Count - 1; i >= 0; i--)
            {
                // Reactivation can leave a count at zero; since values are sorted, the first zero
                // from the top means all lower ones are zero too.
                if (values[i] == 0)
                    break;
                // Placeholders are swapped so the message shows the count before the class name.
                this.OnReduceStepPerformed(string.Format(CultureInfo.InvariantCulture, "Deactivated {1} Samples from Class {0}", keys[i], values[i]));
            }
        }

        /// <summary>
        /// Correct results cost nothing, wrong ones cost CostFactor and any other state 1, e.g. two
        /// wrong with CostFactor 3 plus one other gives 7.
        /// </summary>
        private double GetTotalCosts(IList<DocumentResult> documentResults)
        {
            double costs = 0;

            foreach (DocumentResult item in documentResults)
            {
                switch (engine.Parameters.Thresholds.GetDocumentState(item))
                {
                    case State.Correct: break;
                    case State.Wrong: costs += engine.Parameters.CostFactor; break;
                    default: costs += 1; break;
                }
            }
            return costs;
        }
    }
}
