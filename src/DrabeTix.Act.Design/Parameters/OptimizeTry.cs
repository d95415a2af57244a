/*
 * Evaluates one candidate classifier configuration. It tunes reject thresholds on the
 * classification results that the Optimize object returns for this try, then records the average
 * cost, substitution rate and reject rate. ComputeMinimalCosts drives everything: it can sweep an
 * OCR-quality threshold first, then runs a stepwise grid search over threshold/distance pairs,
 * once globally and optionally again per predicted class, writing the winners into the
 * ParameterSerializer's Thresholds. Every search scores candidates with one cost rule: a wrong
 * answer costs Optimize.CostFactor and a reject costs 1. Equality and hashing rest on ToString, so
 * tries with the same settings count as the same try.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Act.Engine;
using DrabeTix.Act.Core;

namespace DrabeTix.Act.Design.Parameters
{
[System.Diagnostics.DebuggerStepThrough()]
    internal class OptimizeTry
    {
        /// <summary>
        /// Holds the configuration under test; its Thresholds object is both read and overwritten
        /// by the searches below, so properties that read through it change while
        /// ComputeMinimalCosts runs.
        /// </summary>
        private ParameterSerializer parameterSerialzer;
        /// <summary>
        /// Supplies the classification results for this try, the cost factor for wrong answers and
        /// the poor OCR quality settings.
        /// </summary>
        private Optimize optimize;
        /// <summary>
        /// When true, ComputeMinimalCosts skips every search and only scores the serializer's
        /// current thresholds.
        /// </summary>
        private bool thresholdsFixed = false;
        private bool classSpecificThresholds = false;

        private float[] costArray = new float[21];
        /// <summary>
        /// Set only at the end of ComputeMinimalCosts; until then minimalCosts and both rates hold
        /// their default of zero.
        /// </summary>
        private bool computed = false;
        private float minimalCosts;
        private float substitutionRate;
        private float rejectRate;

        internal OptimizeTry(ParameterSerializer parameterSerialzer, Optimize optimize)
        {
            this.parameterSerialzer = parameterSerialzer;
            this.optimize = optimize;
        }

        public bool Computed
        {
            get { return computed; }
        }
        public float SubstitutionRate
        {
            get { return substitutionRate; }
        }
        public float RejectRate
        {
            get { return rejectRate; }
        }
        public float Threshold
        {
            get { return parameterSerialzer.Thresholds.Threshold; }
        }
        public float MinimalCosts
        {
            get { return minimalCosts; }
        }
        public ClassifierMode ClassifierMode
        {
            get { return parameterSerialzer.ClassifierMode; }
        }
        public int UsedPages
        {
            get { return parameterSerialzer.StopReadingAfterPage; }
        }
        public ParameterSerializer ParameterSerialzer
        {
            get { return parameterSerialzer; }
        }
        public bool Tuned
        {
            get { return parameterSerialzer.Tuned; }
        }
        public bool ThresholdsFixed
        {
            get { return thresholdsFixed; }
            set { thresholdsFixed = value; }
        }
        public bool ClassSpecificThresholds
        {
            get { return classSpecificThresholds; }
            set { classSpecificThresholds = value; }
        }

        /// <summary>
        /// Unlike ToString, this lists Tuned and leaves out the two threshold flags.
        /// </summary>
        internal string ResultDescription
        {
            get
            {
                return string.Format("{0} {1} {2}",
                    ParameterSerialzer.ClassifierMode.ToString(),
                    ParameterSerialzer.StopReadingAfterPage.ToString(),
                    ParameterSerialzer.Tuned.ToString());
            }
        }

        /// <summary>
        /// Must run before the cost and rate properties mean anything; the results list from
        /// Optimize may be replaced by modified copies and is sorted in place on the class-specific
        /// path.
        /// </summary>
        internal void ComputeMinimalCosts()
        {
            // The name is cleared before GetResults is called for this try and is written back,
            // together with the chosen OCR threshold, only at the end of the sweep.
            if (optimize.TryPoorOcrQualityThresholds && !thresholdsFixed)
            {
                parameterSerialzer.PoorOcrQualityClassName = "";
            }
            IList<DocumentResult> documentResults = optimize.GetResults(this);
            if (!thresholdsFixed)
            {
                // compute for poor OCR quality
                if (optimize.TryPoorOcrQualityThresholds && optimize.PoorOcrQualityClassName != "")
                {
                    IClassifierFactory classifierFactory = ClassifierFactory.CreateClassifier("DrabeTix.Act.Core.dll", "DrabeTix.Act.Core.ClassifyEngine");
                    int bestThreshold = 0;
                    float bestCosts = 0;
                    List<DocumentResult> bestDocumentResults = null;
                    // Tries OCR quality thresholds 0, 5, ..., 95, which is 20 values; each pass
                    // builds fresh copies of every result and its confidences, so what is inserted
                    // for one threshold does not carry into the next.
                    for (int ocrQualityThreshold = 0; ocrQualityThreshold < 100; ocrQualityThreshold += 5)
                    {
                        List<DocumentResult> ocrQualityDocumentResults = new List<DocumentResult>();
                        foreach (DocumentResult documentResult in documentResults)
                        {
                            DocumentResult newDocumentResult = new DocumentResult();
                            newDocumentResult.CategoryName = documentResult.CategoryName;
                            newDocumentResult.DocumentId = documentResult.DocumentId;
                            newDocumentResult.DocumentName = documentResult.DocumentName;
                            newDocumentResult.CategoryName = documentResult.CategoryName;
                            List<ClassificationResult> classificationResults = new List<ClassificationResult>();
                            foreach (ClassificationResult classificationResult in documentResult.ClassificationResults)
                            {
                                classificationResults.Add(new ClassificationResult(classificationResult.CategoryName, classificationResult.Confidence));
                            }
                            classifierFactory.GetInternalInterface().InsertPoorOcrQualityClass(ocrQualityThreshold, optimize.PoorOcrQualityClassName, documentResult.ClassificationInput.OcrQuality, classificationResults);
                            newDocumentResult.ClassificationResults.AddRange(classificationResults);
                            ocrQualityDocumentResults.Add(newDocumentResult);
                        }
                        // Each threshold is scored after a full default-threshold search, which
                        // resets and overwrites the serializer's Thresholds on every pass.
                        float ocrQualityCosts = ComputeMinimalCostsDefaultThresholds(ocrQualityDocumentResults);
                        // The first pass always sets the baseline; later passes win only when
                        // strictly cheaper, so ties keep the lower OCR threshold.
                        if (ocrQualityThreshold == 0 || ocrQualityCosts < bestCosts)
                        {
                            bestCosts = ocrQualityCosts;
                            bestDocumentResults = ocrQualityDocumentResults;
                            bestThreshold = ocrQualityThreshold;
                        }
                    }
                    // The Thresholds left behind come from the last pass at 95, not the winning
                    // one; the search below runs again on the chosen results and replaces them.
                    documentResults = bestDocumentResults;
                    parameterSerialzer.OcrQualityThreshold = bestThreshold;
                    parameterSerialzer.PoorOcrQualityClassName = optimize.PoorOcrQualityClassName;
                }
                // compute rest
                if (classSpecificThresholds)
                {
                    ComputeMinimalCostsClassSpecificThresholds(documentResults);
                }
                else
                {
                    ComputeMinimalCostsDefaultThresholds(documentResults);
                }
            }
            // Scores the serializer's Thresholds as they now stand: searched above, or left as
            // they were when thresholdsFixed is true.
            minimalCosts = ComputeCosts(documentResults, parameterSerialzer.Thresholds, out substitutionRate, out rejectRate);
            computed = true;
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}",
                UsedPages.ToString(),
                ClassifierMode.ToString(),
                ThresholdsFixed.ToString(),
                ClassSpecificThresholds.ToString());
        }

        /// <summary>
        /// Two tries are equal when UsedPages, ClassifierMode and both threshold flags match;
        /// computed results and Tuned play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            OptimizeTry other = obj as OptimizeTry;
            if (other == null)
            {
                return false;
            }
            return ToString() == other.ToString();
        }

        /// <summary>
        /// Hashes the same string that Equals compares, so equal tries hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Sets the global pair first, then groups results by top category and searches a pair per
        /// group. The cast requires the list to be a List&lt;DocumentResult&gt;, and the sort
        /// reorders the caller's list.
        /// </summary>
        private void ComputeMinimalCostsClassSpecificThresholds(IList<DocumentResult> documentResults)
        {
            // compute default
            ComputeMinimalCostsDefaultThresholds(documentResults);
            // process
            ((List<DocumentResult>)documentResults).Sort(new DocumentResultResultComparer());
            // Run-length grouping over the sorted list, where start and length mark the current
            // run of equal top categories; sorted as "", A, A, B, the calls are ("", 0, 1), (A, 1,
            // 2) and (B, 3, 1).
            int start = 0;
            int length = 0;
            string startResult = "";
            for (int i = 0; i < documentResults.Count; i++)
            {
                // Documents without results fall into a group keyed by the empty string.
                string result = "";
                if (documentResults[i].HasResults)
                {
                    result = documentResults[i].PrimeResult.CategoryName;
                }
                if (length == 0)
                {
                    startResult = result;
                    length++;
                }
                else if (result != startResult)
                {
                    CreateClassSpecificThreshold(documentResults, startResult, start, length);
                    startResult = result;
                    start = i;
                    length = 1;
                }
                else
                {
                    length++;
                }
            }
            // Flushes the last run; with an empty list this is a call with length 0, which creates
            // nothing.
            CreateClassSpecificThreshold(documentResults, startResult, start, length);
        }
        /// <summary>
        /// Reset returns the serializer's Thresholds to their reset state, so every default search
        /// starts from the same point regardless of earlier passes.
        /// </summary>
        private float ComputeMinimalCostsDefaultThresholds(IList<DocumentResult> documentResults)
        {
            parameterSerialzer.Thresholds.Reset();
            return ComputeMinimalCostsThresholdPair(documentResults, parameterSerialzer.Thresholds);
        }
        /// <summary>
        /// Searches from the global pair using only this class's documents, and stores a selected
        /// pair for the class only when the search moved away from the global values.
        /// </summary>
        private void CreateClassSpecificThreshold(IList<DocumentResult> documentResults, string startResult, int start, int length)
        {

            // GetRange returns a new list over the same document objects.
            List<DocumentResult> classDocumentResults = ((List<DocumentResult>)documentResults).GetRange(start, length);
            // only compute when represented class contains wrong classified
            if (ClassContainsWrongClassified(classDocumentResults))
            {
                // A separate pair is searched so the global Thresholds stay unchanged while this
                // class is tuned.
                ThresholdPair thresholdPair = new ThresholdPair(parameterSerialzer.Thresholds.Threshold,
                  parameterSerialzer.Thresholds.Distance);
                ComputeMinimalCostsThresholdPair(classDocumentResults, thresholdPair);
                // only create if new pair differs
                if (thresholdPair.Threshold != parameterSerialzer.Thresholds.Threshold
                  || thresholdPair.Distance != parameterSerialzer.Thresholds.Distance)
                {
                    // The class is selected and its pair created before the selected threshold and
                    // distance are written.
                    parameterSerialzer.Thresholds.SelectedClass = startResult;
                    parameterSerialzer.Thresholds.CreateSelectedThresholdPair();
                    parameterSerialzer.Thresholds.SelectedThreshold = thresholdPair.Threshold;
                    parameterSerialzer.Thresholds.SelectedDistance = thresholdPair.Distance;
                }
            }
        }
        /// <summary>
        /// True when at least one document has Correct set to false; an empty group gives false.
        /// </summary>
        private bool ClassContainsWrongClassified(List<DocumentResult> documentResults)
        {
            bool containsWrong = false;
            foreach (DocumentResult documentResult in documentResults)
            {
                if (documentResult.Correct == false)
                {
                    containsWrong = true;
                    break;
                }
            }
            return containsWrong;
        }
        /// <summary>
        /// Searches the 0.05 grid (threshold indexes 0 to 20, distance indexes 0 up to the
        /// threshold index) outward from the given pair, keeping only strictly cheaper candidates;
        /// the winner is written into thresholdPair, which callers read afterwards, and its cost is
        /// returned.
        /// </summary>
        private float ComputeMinimalCostsThresholdPair(IList<DocumentResult> documentResults, ThresholdPair thresholdPair)
        {
            float threshold = thresholdPair.Threshold;
            float distance = thresholdPair.Distance;
            // Trial values go into this scratch Thresholds, so thresholdPair changes only when a
            // candidate wins.
            Thresholds thresholds = new Thresholds(threshold, distance);
            float totalMinimalCosts = ComputeCosts(documentResults, thresholds);
            // Rounding turns a float quotient such as 0.35f / 0.05f, which need not be exact, into
            // grid index 7.
            int startThresholdIndex = (int)Math.Round(threshold / 0.05f);
            int startDistanceIndex = (int)Math.Round(distance / 0.05f);
            // Steps i away from the start index, trying above, then below; with a start index of
            // 14, i runs 1 to 13, upward reaching 15 to 20 before the range check skips the rest,
            // downward reaching 13 down to 1.
            for (int i = 1; i < Math.Max(startThresholdIndex, 20 - startThresholdIndex); i++)
            {
                for (int thresholdFlag = 1; thresholdFlag >= -1; thresholdFlag -= 2)
                {
                    int thresholdIndex = startThresholdIndex + thresholdFlag * i;
                    if (thresholdIndex < 0 || thresholdIndex > 20) continue;
                    float tryThreshold = thresholdIndex * 0.05f;
                    // Distances fan out from the start distance index, below first, then above; j
                    // of 0 tries the start distance itself, and indexes above the threshold index
                    // are skipped, so distance never exceeds threshold.
                    for (int j = 0; j <= Math.Max(startDistanceIndex, thresholdIndex - startDistanceIndex); j++)
                    {
                        for (int distanceFlag = -1; distanceFlag <= 1; distanceFlag += 2)
                        {
                            int distanceIndex = startDistanceIndex + distanceFlag * j;
                            if (distanceIndex < 0 || distanceIndex > thresholdIndex) continue;
                            float tryDistance = distanceIndex * 0.05f;
                            thresholds.Threshold = tryThreshold;
                            thresholds.Distance = tryDistance;
                            float minimalCosts = ComputeCosts(documentResults, thresholds);
                            // Strict comparison, so a tie keeps the earlier, nearer candidate.
                            if (minimalCosts < totalMinimalCosts)
                            {
                                totalMinimalCosts = minimalCosts;
                                thresholdPair.Threshold = tryThreshold;
                                thresholdPair.Distance = tryDistance;
                            }
                        }
                    }
                }
            }
            return totalMinimalCosts;
        }
        /// <summary>
        /// Average cost per document: Wrong adds CostFactor, Correct adds nothing, and any other
        /// state counts as a reject costing 1. With 10 documents, one wrong, two rejected and
        /// CostFactor 5, the result is (5 + 2) / 10 = 0.7. An empty list gives 0f / 0, which is
        /// NaN.
        /// </summary>
        private float ComputeCosts(IList<DocumentResult> documentResults, Thresholds thresholds)
        {
            float sum = 0;
            foreach (DocumentResult documentResult in documentResults)
            {
                switch (thresholds.GetDocumentState(documentResult))
                {
                    case State.Wrong:
                        sum += optimize.CostFactor;
                        break;
                    case State.Correct:
                        break;
                    default:
                        sum += 1;
                        break;
                }
            }
            return sum / documentResults.Count;
        }
        /// <summary>
        /// Same cost as the overload above, also returning the share of wrong and rejected
        /// documents; the example above gives 0.1 and 0.2.
        /// </summary>
        private float ComputeCosts(IList<DocumentResult> documentResults, Thresholds thresholds,
          out float substitutionRate, out float rejectRate)
        {
            float sum = 0;
            int rejectCount = 0;
            int substitutionCount = 0;
            foreach (DocumentResult documentResult in documentResults)
            {
                switch (thresholds.GetDocumentState(documentResult))
                {
                    case State.Wrong:
                        sum += optimize.CostFactor;
                        substitutionCount++;
                        break;
                    case State.Correct:
                        break;
                    default:
                        sum += 1;
                        rejectCount++;
                        break;
                }
            }
            substitutionRate = (float)substitutionCount / (float)documentResults.Count;
            rejectRate = (float)rejectCount / (float)documentResults.Count;
            return sum / documentResults.Count;
        }
    }

    /// <summary>
    /// Orders results by their prime result's category name; documents without results count as the
    /// empty string and so come before named ones, and String.CompareTo makes the order
    /// culture-sensitive.
    /// </summary>
    public class DocumentResultResultComparer : IComparer<DocumentResult>
    {
        public int Compare(DocumentResult x, DocumentResult y)
        {
            string xResult = "";
            string yResult = "";
            if (x.HasResults)
            {
                xResult = x.PrimeResult.CategoryName;
            }
            if (y.HasResults)
            {
                yResult = y.PrimeResult.CategoryName;
            }
            return xResult.CompareTo(yResult);
        }
    }
}
