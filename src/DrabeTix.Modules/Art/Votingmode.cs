namespace DrabeTix.Modules.Art
{
    /// <summary>
    /// specifies the voting mode
    /// </summary>
    public enum VotingMode
    {
        /// <summary>
        /// preferred voting from extraction
        /// </summary>
        PreferExtraction,

        /// <summary>
        /// preferred voting from Art
        /// </summary>
        PreferArt,

        /// <summary>
        /// Act votes only if Extraction has been unmarked
        /// </summary>
        OnlyExtraction,

        /// <summary>
        /// Act votes only if Extraction is Erroneous
        /// </summary>
        OnlyArt,

        /// <summary>
        /// Act decides automtically
        /// </summary>
        Automatic
    }
}
