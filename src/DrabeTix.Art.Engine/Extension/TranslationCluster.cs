/*
 * Groups translations that agree on page and offset and scores how trustworthy each group is.
 * ClusterTranslationSet puts each translation into the first cluster on the same page whose median
 * offset is close enough, or opens a new one. Add recomputes the medians and Confidence after
 * every insertion. Clusters end up sorted by descending Confidence, and UpdateConfidence can later
 * rescale one by how near its sample key words lie to a rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace DrabeTix.Art.Engine.Extension
{
    class TranslationCluster : IComparable<TranslationCluster>
    {
        private const int MaximumClusterSizeX = 20;
        private const int MaximumClusterSizeY = 20;
        public TranslationCluster()
        {
            Translations = new List<Translation>();
        }
        public List<Translation> Translations { get; private set; }
        public double Confidence { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int PageIndex { get; set; }

        /// <summary>
        /// The first translation fixes PageIndex, and a later one from another page throws. X and Y
        /// become the element at Count/2 of the sorted offsets: X offsets 3, 5, 9, 12 give 9.
        /// </summary>
        private void Add(Translation translation)
        {
            if (Translations.Count > 0 && translation.PageIndex != PageIndex)
            {
                throw new InvalidOperationException("PageNumber differs");
            }
            Translations.Add(translation);
            if (Translations.Count == 1)
            {
                PageIndex = translation.PageIndex;
            }

            int[] valuesX = Translations.OrderBy(t => t.X).Select(t => t.X).ToArray();
            int[] valuesY = Translations.OrderBy(t => t.Y).Select(t => t.Y).ToArray();
            X = valuesX[Translations.Count / 2];
            Y = valuesY[Translations.Count / 2];

            // Calculate the confidence
            // First add up the confidences of all Translations
            double probability = 0;
            foreach (var item in Translations)
            {
                // Each member adds 0.5 + 0.5·0.5^((n−1)/3), where n is how often its word occurs
                // at runtime: n = 1 adds 1.0, n = 4 adds 0.75, n = 7 adds 0.625.
                probability += 0.5 + 0.5 * Math.Exp((item.WordLocation.Locations.Count - 1) * Math.Log(0.5) / 3);
            }
            // The sum becomes 1 − 0.5^sum and is then damped by the spread of offsets: two members
            // with n = 1 give 0.75, and an X spread of 16 multiplies that by exp(−0.02) ≈ 0.98.
            Confidence = 1 - Math.Pow(0.5, probability);
            Confidence *= Math.Exp(-0.05 * (valuesX[Translations.Count - 1] - valuesX[0]) / 40);
            Confidence *= Math.Exp(-0.05 * (valuesY[Translations.Count - 1] - valuesY[0]) / 40);
        }

        public override string ToString()
        {
            return string.Format("{0} translations Confidence: {1}", Translations.Count, this.Confidence);
        }

        #region IComparable<TranslationCluster> Members

        /// <summary>
        /// The comparison is reversed, so sorting puts the highest confidence first.
        /// </summary>
        public int CompareTo(TranslationCluster other)
        {
            return other.Confidence.CompareTo(Confidence);
        }

        #endregion

        internal static List<TranslationCluster> ClusterTranslations(List<Translation> translations)
        {
            var result = ClusterTranslationSet(translations);
            result.Sort();

            return result;
        }

        private static List<TranslationCluster> ClusterTranslationSet(IEnumerable<Translation> translations)
        {
            var translationClusters = new List<TranslationCluster>();

            foreach (var translation in translations)
            {
                // try to find a bucket for the translationkeyCandidates
                TranslationCluster candidateTranslationCluster = null;
                foreach (var translationCluster in translationClusters)
                {
                    // Medians move as members are added, so the cluster a translation joins can
                    // depend on input order; the strict comparison admits an offset difference of
                    // 19 but not 20.
                    if (translation.PageIndex == translationCluster.PageIndex && Math.Abs(translation.X - translationCluster.X) < MaximumClusterSizeX && Math.Abs(translation.Y - translationCluster.Y) < MaximumClusterSizeY)
                    {
                        candidateTranslationCluster = translationCluster;
                        break;
                    }
                }
                // none was found, therefore create a new one
                if (candidateTranslationCluster == null)
                {
                    candidateTranslationCluster = new TranslationCluster();
                    translationClusters.Add(candidateTranslationCluster);
                }
                // now, the translationCandidate is either in the chosen or the new translation cluster. Anay way, add it to the cluster
                candidateTranslationCluster.Add(translation);
            }
            translationClusters.Sort();
            return translationClusters;
        }

        /// <summary>
        /// For each member, the gap between its sample key word zone and the rectangle is measured
        /// per axis (0 where they overlap), vertical gaps count 15 times, and the member scores 0.2
        /// + 0.8·Sigmoid. The old Confidence is divided by 1 − 0.5^Count and multiplied by 1 −
        /// 0.5^(score sum). Two overlapping members score about 0.952 each, giving a factor of
        /// about 0.733/0.75 ≈ 0.98.
        /// </summary>
        internal void UpdateConfidence( System.Drawing.Rectangle rectangle)
        {
            double probability = 0;
            foreach (var translation in Translations)
            {
                int distX = Math.Max(translation.SampleKeyCandidate.Word.Location.Zone.Left - rectangle.Right, rectangle.Left - translation.SampleKeyCandidate.Word.Location.Zone.Right);
                if (distX < 0) { distX = 0; }
                int distY = Math.Max(translation.SampleKeyCandidate.Word.Location.Zone.Top - rectangle.Bottom, rectangle.Top - translation.SampleKeyCandidate.Word.Location.Zone.Bottom);
                if (distY < 0) { distY = 0; }
                int totalDist = distX + 15 * distY;
                double maxValue = 0.8;
                double confidnece = Sigmoid(totalDist, 1000, 800) * maxValue + (1 - maxValue);
                probability += confidnece;
            }
            // According to the definition of probalility of an event A that will
            // not occur but will be located in a location close to a sample location
            double probability2 = 1 - Math.Pow(0.5, probability);

            double confQuotient = Confidence / (1 - Math.Pow(0.5, Translations.Count));
            Confidence = probability2 * confQuotient;
        }

        /// <summary>
        /// Falling logistic curve: with the arguments used above it gives 0.9 at 200, 0.5 at 1000,
        /// 0.1 at 1800, and about 0.94 at a distance of 0.
        /// </summary>
        private double Sigmoid(int x, int wendePunkt, int nintyDistance)
        {
            // f(wendePunkt) => 0.5
            // f(wendePunkt - nintyDistance) => 0.9
            // f(wendePunkt + nintyDistance) => 0.1
            // results in f(x) = 1/(1+exp (-ln(0.111111)/nintyDistance*(x-wendePunkt)))
            double y = -1.0 / nintyDistance * Math.Log(1.0 / 9.0) * (x - wendePunkt);
            return 1 / (1 + Math.Exp(y));
        }
    }

}
