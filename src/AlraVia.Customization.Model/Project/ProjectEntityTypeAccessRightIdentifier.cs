namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Constant names for entity type access rights
    /// </summary>
    public class ProjectEntityTypeAccessRightIdentifier
    {
        /// <summary>
        /// PropertyRead
        /// </summary>
        public const string PropertyRead = "PropertyRead";
        /// <summary>
        /// PropertyWrite
        /// </summary>
        public const string PropertyWrite = "PropertyWrite";
        /// <summary>
        /// ContentRead
        /// </summary>
        public const string ContentRead = "ContentRead";
        /// <summary>
        /// ContentWrite
        /// </summary>
        public const string ContentWrite = "ContentWrite";
        /// <summary>
        /// NoteRead
        /// </summary>
        public const string NoteRead = "NoteRead";
        /// <summary>
        /// NoteWrite
        /// </summary>
        public const string NoteWrite = "NoteWrite";
        /// <summary>
        /// AnnoRead
        /// </summary>
        public const string AnnoRead = "AnnoRead";
        /// <summary>
        /// AnnoWrite
        /// </summary>
        public const string AnnoWrite = "AnnoWrite";
        /// <summary>
        /// Create
        /// </summary>
        public const string Create = "Create";
        /// <summary>
        /// Dispose
        /// </summary>
        public const string Dispose = "Dispose";
        /// <summary>
        /// MailAsAttachment
        /// </summary>
        public const string MailAsAttachment = "MailAsAttachment";
        /// <summary>
        /// MailAsLink
        /// </summary>
        public const string MailAsLink = "MailAsLink";
        /// <summary>
        /// SaveToFile
        /// </summary>
        public const string SaveToFile = "SaveToFile";
        /// <summary>
        /// Print
        /// </summary>
        public const string Print = "Print";
        /// <summary>
        /// CopyToClipboard
        /// </summary>
        public const string CopyToClipboard = "CopyToClipboard";
    }
}
