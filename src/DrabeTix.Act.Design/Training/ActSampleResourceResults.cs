/*
 * Classifies a stored sample for ActResourceResults. Active samples go through leave-one-out
 * classification by ID, and inactive ones have their content fetched and classified as fresh
 * input. By-class runs give the cached result, and by-document runs give the neighbors.
 */
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using System.Globalization;

namespace DrabeTix.Act.Design.Training
{
    class ActSampleResourceResults : ActResourceResults
    {
        private ActSampleResource actSampleResource;

        public ActSampleResourceResults(ActSampleResource actSampleResource)
            : base(actSampleResource)
        {
            this.actSampleResource = actSampleResource;
        }

        private string sampleIdString
        {
            get
            {
                // The invariant culture keeps the ID free of culture-specific formatting, matching
                // the invariant parse of neighbor category names.
                return actSampleResource.SampleID.ToString(CultureInfo.InvariantCulture);
            }
        }

        internal override DocumentResult ComputeNeighborsDiagnoseInformation(string referenceClass)
        {
            return Classify(true, referenceClass);
        }

        internal override void ComputeResult(string referenceClass)
        {
            SetClassificationResult(Classify(false, referenceClass));
        }

        protected override void ComputeResult()
        {
            SetClassificationResult(Classify(false, ""));
        }

        protected override void ComputeNeighbors()
        {
            ComputeNeighbors(Classify(true, ""), actSampleResource.ActResources);
        }

        private Core.DocumentResult Classify(bool byDocument, string referenceClass)
        {
            var engine = actSampleResource.ActResources.Engine;
            var classifySettings = new ClassifySettings(byDocument, "", referenceClass, true); // fill neighbor informations by classify of the knowledgebase
            DocumentResult documentResult;
            if (actSampleResource.Active)
            {
                // Leave-one-out leaves the sample's own training entry out, so it is not reported
                // as its own closest match.
                documentResult = engine.ClassifyTextLeaveOneOut(sampleIdString, classifySettings);
            }
            else
            {
                // Content is read from the engine by sample ID and classified like any new input.
                var classificationInput = engine.GetContent(actSampleResource.SampleID);
                documentResult = engine.ClassifyText(classificationInput, classifySettings);
            }
            return documentResult;
        }
    }

}
