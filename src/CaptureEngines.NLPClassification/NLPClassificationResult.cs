/*
 * Holds one class label together with its cosine-similarity score, as built by the engine's
 * similarity methods.
 */
namespace CaptureEngines.NLPClassification
{
    public class NLPClassificationResult
    {
        public double Score { get; set; }
        public string ClassLabel { get; set; } = string.Empty;

        public NLPClassificationResult(string classLabel, double score)
        {
            ClassLabel = classLabel;
            Score = score;
        }
    }
}
