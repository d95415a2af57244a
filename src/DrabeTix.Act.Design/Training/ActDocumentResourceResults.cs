/*
 * Classifies a train document that is not yet a stored sample by reading its content and passing
 * it to the engine's ClassifyText. A by-class run fills the cached result, and a by-document run
 * becomes the neighbor list. The base-class lazy getters call the parameterless overrides with an
 * empty reference class, while the internal overloads pass one through.
 */
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Training
{
    class ActDocumentResourceResults : ActResourceResults
    {
        private ActTrainDocumentResource actTrainDocumentResource;

        public ActDocumentResourceResults(ActTrainDocumentResource actTrainDocumentResource)
            : base(actTrainDocumentResource)
        {
            this.actTrainDocumentResource = actTrainDocumentResource;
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
            ComputeNeighbors(Classify(true, ""), actTrainDocumentResource.ActResources);
        }

        /// <summary>
        /// byDocument true asks for per-document matches, which ComputeNeighbors turns into
        /// neighbors, while false asks for per-class scores.
        /// </summary>
        private DocumentResult Classify(bool byDocument, string referenceClass)
        {
            var classificationInput = actTrainDocumentResource.GetContent();
            var classifySettings = new ClassifySettings(byDocument, "", referenceClass, true); // fill neighbor informations by classify of the knowledgebase
            var documentResult = actTrainDocumentResource.ActResources.Engine.ClassifyText(classificationInput, classifySettings);
            return documentResult;

        }
    }
}
