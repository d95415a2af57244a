namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// Enumeration of the possible extraction result states.
	/// </summary>
    public enum ExtractionCheckState
    {
        /// <summary>
        /// The extraction may be good.
        /// </summary>
        Good,
        /// <summary>
        /// At least one field is probaply not correctly readable or missing.
        /// </summary>
        Misplaced,
        /// <summary>
        /// At least one field has a low confidence.
        /// </summary>
        LowFieldConf,
        /// <summary>
        /// The extracted values are probaply bad, i.e readable and no sample case.
        /// </summary>
        Bad,
        /// <summary>
        /// The saple voting confidence is not sufficient, i.e. PostProssesConfidence is to low.
        /// </summary>
        LowDocConf,
        /// <summary>
        /// No result, i.e. no sample and no table was found.
        /// </summary>
        NoResult
    }
}
