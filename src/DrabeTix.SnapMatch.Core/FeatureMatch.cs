/*
 * Scores one feature found in a suspect document against the index. Matches must run first: it
 * turns the feature's length, the share of records holding it, an optional adaption count and the
 * match distance into confidencePart, and reports whether the feature is usable. ConfidencePart
 * multiplies that by CorrelationFactor, which Correlations.SetCorrelations lowers, and CompareTo
 * orders matches by the product, highest first.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core {
    /// <summary>
    /// This class encapsulate the comparing process of the feature and a suspect docment
    /// </summary>
    public class FeatureMatch : IComparable<FeatureMatch> {
        private string featureValue;
        private int matchDistance;
        private int[] documents;
        private List<MatchedFeatureStart> featureStarts = new List<MatchedFeatureStart>();

        private double correlationFactor = 1;
        /// <summary>
        /// Stays -1 until Matches runs, so ConfidencePart is negative before that.
        /// </summary>
        private double confidencePart = -1;

        public FeatureMatch(Feature feature, int matchDistance) {
            featureValue = feature.Value;

            this.matchDistance = matchDistance;
            this.documents = feature.Documents;
        }

        public string FeatureValue {
            get { return featureValue; }
            set { featureValue = value; }
        }

        public int[] Documents {
            get { return documents; }
            set { documents = value; }
        }

        public List<MatchedFeatureStart> FeatureStarts {
            get { return featureStarts; }
            set { featureStarts = value; }
        }

        public int MatchDistance {
            get { return matchDistance; }
            set { matchDistance = value; }
        }

        public double CorrelationFactor {
            get { return correlationFactor; }
            set { correlationFactor = value; }
        }

        public int DocumentCount {
            get { return documents.Length; }
        }

        public double ConfidencePart {
            get { return confidencePart * CorrelationFactor; }
        }

        public bool Matches(IInvertedIndex invertedIndex, double minProbability) {
            double complexity;
            if(featureValue.Length <= 3) {
                // Features of up to 3 characters score 1 - e^-1, about 0.632; length 6 gives 1 -
                // e^-2, about 0.865.
                complexity = 1 - Math.Exp(-1);
            } else {
                complexity = 1 - Math.Exp(-((double)featureValue.Length / 3));
            }

            // Rarer features score higher: one held by 10% of the records gives about 0.58, and
            // the floor of 0.2 applies from about 30% onward.
            double occurence = Math.Exp(-5.416884986154445 * DocumentCount / (double)invertedIndex.RecordCount);
            if(occurence < 0.2) {
                occurence = 0.2;
            }

            if(occurence < minProbability) {
                occurence = 0;
            }

            confidencePart = complexity * occurence;

            if(invertedIndex.DocumentsAdaption != null) {
                int featureCount = invertedIndex.DocumentsAdaption.GetFeatureCount(featureValue);
                if(featureCount > 0) {
                    // The 1605 terms cancel, leaving a factor of 0.5^(featureCount / 50), so a
                    // count of 50 halves the score.
                    confidencePart *= (float)Math.Exp(-(-Math.Log(0.5) * 1605d / 50.0 * featureCount / 1605d));
                }
            }

            float differencePortion = (float)matchDistance / (float)featureValue.Length;
            // A distance of 1 on an 8-character feature gives portion 0.125 and factor 0.75; from
            // half the length onward the factor is 0.
            float differenceFactor = differencePortion < 0.5f ? 1.0f - 2.0f * differencePortion : 0;

            confidencePart *= differenceFactor;

            // The result depends only on occurrence and DocumentCount, not on confidencePart.
            return DocumentCount * occurence > minProbability;
        }

        public int CompareTo(FeatureMatch other) {
            // The operands are swapped so sorting puts the highest ConfidencePart first.
            return other.ConfidencePart.CompareTo(ConfidencePart);
        }

        public override string ToString() {
            return $"{featureValue}, {DocumentCount} records {featureStarts.Count} occurences";
        }

        /// <summary>
        /// Auxiliary comparer
        /// </summary>
        public class FeatureMatchFeatureComparer : IComparer<FeatureMatch> {
            public int Compare(FeatureMatch x, FeatureMatch y) {
                // Uses string.CompareTo, which compares with the current culture.
                return x.FeatureValue.CompareTo(y.FeatureValue);
            }
        }
    }
}
