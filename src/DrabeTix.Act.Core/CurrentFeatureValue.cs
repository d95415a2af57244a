/*
 * Pairs a document count with a float probability as two plain mutable fields.
 */
namespace DrabeTix.Act.Core {
    class CurrentFeatureValue {
        internal int NumberDocumentsWithCurrentFeature = default (int);
        internal float ProbCurrentFeature;

        public CurrentFeatureValue() {
        }
    }
}
