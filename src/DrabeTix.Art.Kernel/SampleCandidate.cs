/*
 * Pairs a document id with a double confidence score; both are set in the constructor and read
 * only through getters.
 */
namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Summary description for SampleCandidate.
    /// </summary>
    public class SampleCandidate
    {
        private int docId;
        private double confidence;

        public double Confidence { get { return confidence; } }
        public int DocId { get { return docId; } }

        public SampleCandidate(int _docId, double _confidence)
        {
            docId = _docId;
            confidence = _confidence;
        }
    }
}
