/*
 * Chooses when TransformDocument renames a document to its result; each value has its own case
 * there.
 */
namespace DrabeTix.Act.Engine
{
    public enum SetDocumentType
    {
        Never,
        FoundUnknown,
        ActSucceeded,
        FoundUnknownAndActSucceeded,
        Always
    }
}
