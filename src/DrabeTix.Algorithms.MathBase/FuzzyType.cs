/*
 * Defines the fuzzy threshold kinds that callers pass to MathFunctions.FuzzyThresh.
 */
namespace DrabeTix.Algorithms.MathBase
{
	/// <summary>
	/// AccumulationMaximum.ComputeSeparationConfidence passes Large when it grades the separation
	/// ratio.
	/// </summary>
	public enum FuzzyType {Large,Small};
}
