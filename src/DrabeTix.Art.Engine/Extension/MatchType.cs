namespace DrabeTix.Art.Engine.Extension
{
    /// <summary>
    /// Kind of a word match.
    /// </summary>
    public enum MatchType
    {
        /// <summary>
        /// Starts at 1, so the default 0 is not a defined member.
        /// </summary>
        Cut = 1,
        Expanded = 2
    }
}
