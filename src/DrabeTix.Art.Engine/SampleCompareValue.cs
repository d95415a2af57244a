namespace DrabeTix.Art.Engine
{
    /// <summary>
    /// An enumeration of the possible results of a sample comparison.
    /// </summary>
    public enum SampleCompareValue
    {
        /// <summary>
        /// Reference sample is better.
        /// </summary>
        RefIsBetter = 0,
        /// <summary>
        /// Both samples are equal.
        /// </summary>
        Equal = 1,
        /// <summary>
        /// Comparison sample is better.
        /// </summary>
        CompIsBetter = 2,
        /// <summary>
        /// Samples have no relation.
        /// </summary>
        Incomparable = 3
    }
}
