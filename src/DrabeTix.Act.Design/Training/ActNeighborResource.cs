/*
 * Wraps one sample stored in the engine, identified by its sample ID. The constructor copies the
 * class, name and active flag from the engine, and page count, images, content, deletion and
 * retraining are all delegated to the engine by that ID. Each call here that changes the engine
 * (activate, deactivate, delete, update) is followed by FinishTraining.
 */
using DrabeTix.Act.Engine;
using System;
using System.Xml.Serialization;

namespace DrabeTix.Act.Design.Training
{
    /// <summary>
    /// Represents a found neighbor of a sample (line in the article).
    /// </summary>
    public class ActNeighborResource : ActResource
    {

        private int sampleID;

        // Active Train Mode stuff
        private bool active;
        /// <summary>
        /// The setter only changes the local flag and makes no engine call.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set
            {
                if (value != Active)
                {
                    active = value;
                }
            }
        }

        /// <summary>
        /// Pushes the active state to the engine for this sample but leaves the Active property
        /// untouched, so a caller that wants both must set each.
        /// </summary>
        public void SetState(bool active)
        {
            if (active)
            {
                ActResources.Engine.ActivateDocuments(new int[] { SampleID });
            }
            else
            {
                ActResources.Engine.DeactivateDocuments(new int[] { SampleID });
            }
            ActResources.Engine.FinishTraining();
        }

        [XmlIgnore]
        public int SampleID
        {
            get { return sampleID; }
            set { sampleID = value; }
        }

        public ActNeighborResource()
        {
        }

        public ActNeighborResource(int sampleID, ActTrainResources actResources)
            : base(actResources, 0)
        {
            if (actResources == null)
            {
                throw new ArgumentNullException("actResources");
            }
            DocumentData documentData = actResources.Engine.GetDocumentData(sampleID);
            this.sampleID = sampleID;
            // Both classes start as the engine's stored class name, so Train sees no pending
            // change until DisplayClass is edited.
            DisplayClass = TrainedClass = documentData.ClassName;

            Name = documentData.DocumentName;
            active = documentData.Active;
        }

        public override int GetPageCount()
        {
            return ActResources.Engine.GetPageCount(sampleID);
        }

        public override System.IO.Stream GetImageStream()
        {
            Engine.Source image = ActResources.Engine.GetImage(sampleID, Page);
            // Caches the orientation the engine returned for the current page; SourceInformations
            // is sized from GetPageCount, so Page must be below that count.
            SourceInformations[Page].LoadedOrientation = image.Orientation;
            return image.Image;
        }

        public override Core.ClassificationInput GetContent()
        {
            return ActResources.Engine.GetContent(sampleID);
        }

        public override void Delete()
        {
            var ids = new int[] { sampleID };
            ActResources.Engine.DeleteDocuments(ids);
            ActResources.Engine.FinishTraining();
        }

        public override void Train()
        {
            // in case a neighbor has a different Display Class than the Trained Class
            // then the Neighbor's Display Class is trained (by the system)
            if (TrainedClass != DisplayClass)
            {
                // Retrains only when the user moved the sample to another class, and TrainedClass
                // is then reset so a repeated Train does nothing.
                ActResources.Engine.UpdateDocuments(new int[] { sampleID }, DisplayClass);
                ActResources.Engine.FinishTraining();
                TrainedClass = DisplayClass;
            }
        }
    }
}
