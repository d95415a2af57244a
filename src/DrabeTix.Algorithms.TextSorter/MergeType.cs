/*
 * Marks how a line took part in merging. Absorbed lines are then removed.
 */
namespace DrabeTix.Algorithms.TextSorter {
    public enum MergeType {
        None,
        HasAbsorbed,
        WasAbsorbed
    }
} // namespace
