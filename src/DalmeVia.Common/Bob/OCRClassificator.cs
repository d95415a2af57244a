/*
 * Pairs an OCR classifier type with a display name; both are fixed at construction, since their
 * setters are private.
 */
namespace Bob
{
    public class OCRClassificator
    {
        public OCRClassificator(BobOcrClassifierType bobOcrClassifier, string displayName)
        {
            this.BobOcrClassifier = bobOcrClassifier;
            this.DisplayName = displayName;
        }

        public BobOcrClassifierType BobOcrClassifier { get; private set; }
        public string DisplayName { get; private set; }
    }
}
