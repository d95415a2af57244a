// Written from its caller (Learner's dirty-document check, which compares SampleOptimizer.CompareSamples'
// result against it): the bound up to which a stored sample counts as geometrically no worse than the
// learn document, so that both are the same kind of document.
namespace DrabeTix.Art.Engine
{
    public static class ArtGeoSampleEquality
    {
        /// <summary>The stored sample is better than or equal to the learn document.</summary>
        public const SampleCompareValue Different = SampleCompareValue.Equal;
    }
}
