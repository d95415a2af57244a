/*
 * Segment classes for dubious single-segment lines, which are then dropped.
 */
namespace DrabeTix.Algorithms.TextSorter {
    public enum DubiousSegmentType {
        None,
        Speckle,
        Stamp
    }
} // namespace
