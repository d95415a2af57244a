/*
 * A stored sample that also exposes its lazily computed classification results, and whose Train
 * advances the training session.
 */
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using System.Globalization;

namespace DrabeTix.Act.Design.Training
{
    public class ActSampleResource : ActNeighborResource, IActTrainResource
    {
        private ActSampleResourceResults resourceResults;

        public ActSampleResource(int sampleID, ActTrainResources actResources)
            : base(sampleID, actResources)
        {
            resourceResults = new ActSampleResourceResults(this);
        }

        #region IActResource Members
        public ActResourceResults ResourceResults
        {
            get { return resourceResults; }
        }

        /// <summary>
        /// Retrains this sample if its display class changed and, unless it is the last document,
        /// selects the next one. With ActiveResource 4 and DocumentCount 5 the check 5 &lt; 5
        /// fails, so the summary is thrown as a MessageBoxException instead.
        /// </summary>
        public override void Train()
        {
            string message = "";
            try
            {
                if ((ActResources.ActiveResource + 1) < ActResources.DocumentCount)
                {
                    ActResources.ShowDocumentPending = true;
                    base.Train();
                    ActResources.ShowDocumentPending = false;
                    ActResources.MoveSelectedDocument(Move.Next);
                    return;

                }
                else
                {
                    base.Train();
                    if (ActResources.DocumentToTrainCount > 0)
                        message = string.Format(CultureInfo.InvariantCulture,
                            "All documents have been viewed. {0} documents are not trained.",
                            ActResources.DocumentToTrainCount);
                    else
                        message = "All documents have been trained.";

                    throw new MessageBoxException(message);
                }
            }
            finally
            {
                // Clears the pending flag even when training or the move throws.
                ActResources.ShowDocumentPending = false;
            }
        }

        #endregion
    }
}
