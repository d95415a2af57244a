/*
 * Carries one feature of a diagnosed classification: the string it maps to, its positions in the
 * transformed and original text, float shares and normalized values for the reference and the
 * found result, and their difference. CompareTo orders instances by Difference, then
 * ReferenceNormed, then FeatureOriginal text, so sorting a list of them with the default comparer
 * puts the smallest difference first.
 */
using System;

namespace DrabeTix.Act.Core {
    class RelevantFeature : IComparable<RelevantFeature> {
        private string featureMappedTo;
        private int transformedStart;
        private string featureOriginal;
        private int originalStart;
        private int originalLength;
        private float referencePart;
        private float referenceNormed;
        private float resultPart;
        private float resultNormed;
        private float difference;

        /// <summary>
        /// Sets only FeatureMappedTo and TransformedStart; the other fields keep their defaults
        /// until assigned.
        /// </summary>
        internal RelevantFeature(string feature, string featureMappedTo, int transformedStart) {
            FeatureMappedTo = featureMappedTo;
            TransformedStart = transformedStart;
        }

        internal string FeatureMappedTo {
            get {
                return featureMappedTo;
            }
            set {
                featureMappedTo = value;
            }
        }

        internal int TransformedStart {
            get {
                return transformedStart;
            }
            set {
                transformedStart = value;
            }
        }

        internal string FeatureOriginal {
            get {
                return featureOriginal;
            }
            set {
                featureOriginal = value;
            }
        }

        internal int OriginalStart {
            get {
                return originalStart;
            }
            set {
                originalStart = value;
            }
        }

        internal int OriginalLength {
            get {
                return originalLength;
            }
            set {
                originalLength = value;
            }
        }

        internal float ReferencePart {
            get {
                return referencePart;
            }
            set {
                referencePart = value;
            }
        }

        internal float ReferenceNormed {
            get {
                return referenceNormed;
            }
            set {
                referenceNormed = value;
            }
        }

        /// <summary>
        /// Write-only: the stored value has no getter.
        /// </summary>
        internal float ResultPart {
            set {
                resultPart = value;
            }
        }

        internal float ResultNormed {
            get {
                return resultNormed;
            }
            set {
                resultNormed = value;
            }
        }

        internal float Difference {
            get {
                return difference;
            }
            set {
                difference = value;
            }
        }

        #region IComparable<RelevantFeature> Members

        /// <summary>
        /// Each key sorts ascending, e.g. Difference 0.2 sorts before 0.5. With equal Difference,
        /// ReferenceNormed 0.1 sorts before 0.4, and only when both are equal does the
        /// culture-sensitive string comparison of FeatureOriginal decide. The floats are compared
        /// for exact equality.
        /// </summary>
        public int CompareTo(RelevantFeature other) {
            if (Difference == other.Difference) {
                if (ReferenceNormed == other.ReferenceNormed) {
                    return FeatureOriginal.CompareTo(other.FeatureOriginal);
                }
                return ReferenceNormed.CompareTo(other.ReferenceNormed);

            }
            return Difference.CompareTo(other.Difference);
        }

        #endregion
    }
}
