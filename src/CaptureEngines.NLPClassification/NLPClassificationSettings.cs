/*
 * An empty settings type, which Classify requires to be non-null.
 */
namespace CaptureEngines.NLPClassification
{
    public class NLPClassificationSettings
    {
        public NLPClassificationSettings()
        {
        }
    }
}
