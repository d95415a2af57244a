namespace DrabeTix.Modules.Art
{
    /// <summary>
    /// specifies the voting source
    /// </summary>
    public enum CollectSource
    {
        /// <summary>
        /// Source of Field was Extraction
        /// </summary>
        Extraction,

        /// <summary>
        /// Source of Field was Recognition
        /// </summary>
        Recognition,

        /// <summary>
        /// Source of Field was Art
        /// </summary>
        Art,

        /// <summary>
        /// Source of Field was Voter
        /// </summary>
        Voter,

        /// <summary>
        /// Any source of field should be taken
        /// </summary>
        Any,

        /// <summary>
        /// all fields will be taken and used for collection even if they are unmarked
        /// </summary>
        Unmarked
    }
}
