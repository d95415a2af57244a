/*
 * TrainDocument holds the sample ID, reference, document name and index of one training document
 * as plain mutable values.
 */
namespace DrabeTix.Act.Design.Training
{
    public class TrainDocument
    {
        #region Fields
        long sampleID;
        string reference;
        string documentName;
        int trainDocumentIndex;
        #endregion

        /// <summary>
        /// Stores the arguments unchanged; no value is checked, so null names or negative indexes
        /// pass through.
        /// </summary>
        public TrainDocument(long sampleID, string reference, string documentName, int trainDocumentIndex)
        {
            this.sampleID = sampleID;
            this.reference = reference;
            this.documentName = documentName;
            this.trainDocumentIndex = trainDocumentIndex;
        }

        #region Properties
        public long SampleID
        {
            get { return sampleID; }
            set { sampleID = value; }
        }

        public string Reference
        {
            get { return reference; }
            set { reference = value; }
        }

        public string DocumentName
        {
            get { return documentName; }
            set { documentName = value; }
        }

        public int TrainDocumentIndex
        {
            get { return trainDocumentIndex; }
            set { trainDocumentIndex = value; }
        }
        #endregion
    }
}
