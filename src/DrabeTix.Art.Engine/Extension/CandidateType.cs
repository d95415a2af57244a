namespace DrabeTix.Art.Engine.Extension
{
    /// <summary>
    /// Vertical relation of a zone to a reference zone.
    /// </summary>
    public enum CandidateType
    {
        /// <summary>
        /// Numeric values may be stored or compared, so they should stay fixed.
        /// </summary>
        Above = 0,
        Aligned = 1,
        Below = 2
    }
}
