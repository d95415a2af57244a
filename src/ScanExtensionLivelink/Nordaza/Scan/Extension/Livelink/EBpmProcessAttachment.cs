namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// Enumeration used to specify how to handle process attachments
    /// </summary>
    public enum EBpmProcessAttachment
    {
        /// <summary>
        /// Link attaches the document, Copy attaches a copy, Only attaches without archiving
        /// elsewhere.
        /// </summary>
        Link,
        Copy,
        Only
    }
}
