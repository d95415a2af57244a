/*
 * Caches the classification of one resource: a per-class result, and a neighbor list of up to 100
 * samples built from a by-document run. Subclasses supply the engine calls by overriding
 * ComputeResult and ComputeNeighbors, and the getters run them only while the cached value is
 * null. Reset clears both caches so the next get recomputes. The selected neighbor is remembered
 * by sample ID so the selection survives a recompute.
 */
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using System.Collections.Generic;
using System.Globalization;

namespace DrabeTix.Act.Design.Training
{
    /// <summary>
    /// Represents the classification result. In case of ActSampleResource the neighbors are retrieved.
    /// </summary>
    public class ActResourceResults
    {

        private DocumentResult classifyResult;
        private IList<ActNeighborResource> neighborResources;
        /// <summary>
        /// Sample ID of the selected neighbor; Reset does not clear it, which lets ComputeNeighbors
        /// find the same sample again.
        /// </summary>
        private int activeNeighborSampleID;
        private int activeNeighbor;
        private ActResource actResource;

        protected ActResourceResults(ActResource actResource)
        {
            this.actResource = actResource;
        }

        protected void SetClassificationResult(DocumentResult classifyResult)
        {
            this.classifyResult = classifyResult;
        }

        public int ActiveNeighbor
        {
            get { return activeNeighbor; }
            set
            {
                // Indexes neighborResources, so neighbors must already be computed and the value
                // must be below their count.
                activeNeighbor = value;
                activeNeighborSampleID = neighborResources[activeNeighbor].SampleID;
            }
        }

        public DocumentResult GetClassificationResult()
        { // requires by-class-classification


            if (classifyResult == null)
            {
                ComputeResult();
            }
            return classifyResult;
        }

        public IList<ActNeighborResource> GetNeighborResources()
        { // requires by-document-classification

            if (neighborResources == null)
            {
                ComputeNeighbors();
            }

            return neighborResources;
        }

        public State GetState()
        {
            // The scores are copied into a fresh result whose category is the user's DisplayClass,
            // so the state is judged against the class shown rather than the trained one, and the
            // cached result is not modified.
            DocumentResult documentResult = new DocumentResult();
            documentResult.ClassificationResults.AddRange(GetClassificationResult().ClassificationResults);
            documentResult.CategoryName = actResource.DisplayClass;
            documentResult.SetCorrectAndClassifiedFlags();
            if (actResource is ActSampleResource)
            {
                // Inactive train samples are judged with the overload that also takes the poor OCR
                // quality class name; all other resources use the plain overload.
                bool isInactiveTrainSample = ((ActSampleResource)actResource).Active == false;
                if (isInactiveTrainSample)
                {
                    string poorOcrQualityClassName = actResource.ActResources.Engine.Parameters.PoorOcrQualityClassName;
                    return actResource.ActResources.Engine.Parameters.Thresholds.GetDocumentState(documentResult, poorOcrQualityClassName);
                }
            }
            return actResource.ActResources.Engine.Parameters.Thresholds.GetDocumentState(documentResult);
        }

        protected virtual void ComputeResult()
        {

        }

        internal virtual void ComputeResult(string reference)
        {

        }

        protected virtual void ComputeNeighbors()
        {

        }

        internal virtual DocumentResult ComputeNeighborsDiagnoseInformation(string reference)
        {
            return null;
        }

        private void ResetResult()
        {
            classifyResult = null;
        }

        protected void ComputeNeighbors(DocumentResult neighborsResult, ActTrainResources actResources)
        {
            List<ClassificationResult> listResult = neighborsResult.ClassificationResults;
            int neighborCount = 100;

            List<ClassificationResult> list = new List<ClassificationResult>(listResult);
            // Only the first 100 matches are kept; for example, 250 results leave indices 0 to 99.
            if (list.Count > neighborCount)
            {
                list.RemoveRange(neighborCount, list.Count - neighborCount);
            }

            neighborResources = new List<ActNeighborResource>();
            activeNeighbor = 0;
            int i = 0;
            foreach (ClassificationResult result in list)
            {
                // Each category name is parsed as a sample ID with the invariant culture, and a
                // non-numeric name makes int.Parse throw.
                int sampleID = int.Parse(result.CategoryName, CultureInfo.InvariantCulture);
                neighborResources.Add(new ActNeighborResource(sampleID, actResources));
                // Restores the selection: if sample 42 was selected and now sits at index 5,
                // activeNeighbor becomes 5, and if it is gone it stays 0.
                if (sampleID == activeNeighborSampleID)
                {
                    activeNeighbor = i;
                }
                ++i;
            }
        }

        private void ResetNeighbors()
        {
            neighborResources = null;
            activeNeighbor = 0;
        }

        internal void Reset()
        {
            ResetNeighbors();
            ResetResult();
        }
    }
}
