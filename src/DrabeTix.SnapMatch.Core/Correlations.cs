/*
 * Finds pairs of frequently used features in an inverted index whose document sets largely
 * overlap, and stores for each ordered pair "A B" the share of A's documents that also hold B.
 * CollectCorrelations clears and refills the shared correlations dictionary, SetCorrelations reads
 * it to damp the weight of matches that earlier matches already imply, and ReadWrite saves the
 * dictionary or replaces it from a stream. One of the filling calls must run before
 * SetCorrelations can find anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.SnapMatch.Core {
    /// <summary>
    /// this class encapsulate the correlation compute process
    /// </summary>
    [Serializable]
    public class Correlations {
        /// <summary>
        /// value to result object correlations
        /// </summary>
        protected Dictionary<string, double> correlations = new Dictionary<string, double>();

        /// <summary>
        /// Keys join the two feature values with a single space, and each stored value is a ratio
        /// above 0.5 and at most 1.
        /// </summary>
        public void CollectCorrelations(IInvertedIndex invertedIndex, IProgressDialog progressDialog) {
            const int totalprogress = 3;
            correlations.Clear();
            // Only features found in more than max(RecordCount / 2000, 100) documents take part;
            // with 500000 records the limit is 250, with 100000 records it stays at 100.
            int minimumDocCount = invertedIndex.RecordCount / 2000;
            if(minimumDocCount < 100) {
                minimumDocCount = 100;
            }

            // One flag per document id; ids are used directly as indexes, so every id must be
            // below RecordCount.
            bool[] helpcheckdocmerk = new bool[invertedIndex.RecordCount];

            List<Feature> bigfeats = new List<Feature>();
            IEnumerable features = invertedIndex.GetFeatures();
            // collect bigfeats
            foreach(Feature feat in features) {
                if(feat.Documents.Length > minimumDocCount) {
                    bigfeats.Add(feat);
                }
            }

            // The enumerable is disposed after the single pass; the loops below only use the
            // Feature objects kept in bigfeats.
            if(features is IDisposable) {
                (features as IDisposable).Dispose();
            }

            int progressstart = progressDialog != null ? progressDialog.Value : 0;
            for(int i = 0; i < bigfeats.Count; i++) {
                Feature feat = bigfeats[i];

                // The documents of feat are reset and marked here, so each later feature's overlap
                // is counted in one pass over its own documents.
                Array.Clear(helpcheckdocmerk, 0, invertedIndex.RecordCount);

                foreach(int doc in feat.Documents) {
                    helpcheckdocmerk[doc] = true;
                }

                for(int j = i + 1; j < bigfeats.Count; j++) {
                    Feature feat2 = bigfeats[j];
                    int foundcount = 0;

                    foreach(int doc in feat2.Documents) {
                        if(helpcheckdocmerk[doc]) {
                            foundcount++;
                        }
                    }

                    // Both directions are checked: with 200 documents in feat, 150 in feat2 and
                    // 120 shared, 240 > 200 stores "feat feat2" = 0.6 and 240 > 150 stores "feat2
                    // feat" = 0.8. Dictionary.Add throws if the same key is produced twice.
                    if(foundcount * 2 > feat.Documents.Length) {
                        correlations.Add(feat.Value + " " + feat2.Value, (double)foundcount / feat.Documents.Length);
                    }

                    if(foundcount * 2 > feat2.Documents.Length) {
                        correlations.Add(feat2.Value + " " + feat.Value, (double)foundcount / feat2.Documents.Length);
                    }
                }

                if(progressDialog != null) {
                    // Integer arithmetic spreads totalprogress = 3 units over the features,
                    // counted from the dialog's value at entry.
                    progressDialog.Value = progressstart + i * totalprogress / bigfeats.Count;
                }
            }

            if(progressDialog != null) {
                progressDialog.Value = progressstart + totalprogress;
            }
        }

        /// <summary>
        /// Pairs are taken in array order and only the later match of a pair is damped, by exp(-10
        /// * ratio); a ratio of 0.6 gives a factor of about 0.0025. Match i is summed only after
        /// every earlier match has damped it, so the returned total uses final factors.
        /// </summary>
        public double SetCorrelations(FeatureMatch[] featureMatches) {
            double wholeConfidence = 0;

            for(int i = 0; i < featureMatches.Length; i++) {
                for(int j = i + 1; j < featureMatches.Length; j++) {
                    double correlationvalue;

                    if(correlations.TryGetValue(
                            featureMatches[i].FeatureValue + " " + featureMatches[j].FeatureValue, out correlationvalue)) {
                        featureMatches[j].CorrelationFactor *= Math.Exp(-10.0 * correlationvalue);
                    }
                }

                wholeConfidence +=featureMatches[i].ConfidencePart;
            }

            return wholeConfidence;
        }

        public void ReadWrite(Stream stream, bool write) {
            int correlationCount = correlations.Count;

            // Layout is an int count, then each entry's key string and double value; reading
            // clears the dictionary first and adds exactly count entries.
            Persistence.ReadWrite(stream, write, ref correlationCount);
            string key = null;
            double value = 0;

            if(write) {
                foreach(KeyValuePair<string, double> kvp in correlations) {
                    key = kvp.Key;
                    value = kvp.Value;
                    Persistence.ReadWrite(stream, write, ref key);
                    Persistence.ReadWrite(stream, write, ref value);
                }
            } else {
                correlations.Clear();

                for(int i = 0; i < correlationCount; i++) {
                    Persistence.ReadWrite(stream, write, ref key);
                    Persistence.ReadWrite(stream, write, ref value);

                    correlations.Add(key, value);
                }
            }

        }
    }
}
