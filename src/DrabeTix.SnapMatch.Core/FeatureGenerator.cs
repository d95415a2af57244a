using System;
using System.Collections.Generic;
using System.Globalization;

namespace DrabeTix.SnapMatch.Core {
    /// <summary>
    /// This class encapsulate the process to extract the features or pseudo-search-words of a document
    /// </summary>
    [Serializable]
    internal class FeatureGenerator {
        /// <summary>
        /// required Constructor
        /// </summary>
        private FeatureGenerator() {
        }

        /// <summary>
        /// Return the searchable words out of a set of words
        /// </summary>
        /// <param name="content"></param>
        /// <param name="minimumFeatureLength"></param>
        /// <returns></returns>
        internal static List<FeatureStart> GetWordFeatures(string content, int minimumFeatureLength) {
            // Word features are split also on spaces and keep one entry per distinct word.
            return GetFeatures(content, minimumFeatureLength, true);
        }

        /// <summary>
        /// Return the searchable lines out of a set of words
        /// </summary>
        /// <param name="content"></param>
        /// <param name="minimumFeatureLength"></param>
        /// <returns></returns>
        internal static List<FeatureStart> GetLineFeatures(string content, int minimumFeatureLength) {
            // Line features are split only on tabs and line breaks, and duplicate lines are kept.
            return GetFeatures(content, minimumFeatureLength, false);
        }

        /// <summary>
        /// The auxiliary Method is able to distingish between lines and words
        /// </summary>
        /// <param name="content"></param>
        /// <param name="minimumFeatureLength"></param>
        /// <param name="takeWords"></param>
        /// <returns></returns>
        private static List<FeatureStart> GetFeatures(string content, int minimumFeatureLength, bool takeWords) {
            // Uppercased with the invariant culture, so matching ignores case independently of the
            // machine's locale.
            content = content.ToUpper(CultureInfo.InvariantCulture);

            char[] separator = "\t\n\r".ToCharArray();
            if(takeWords) {
                separator = "\t\n\r ".ToCharArray();
            }

            string[] words = content.Split(separator);

            List<FeatureStart> result = new List<FeatureStart>();
            int position = 0;
            foreach(string word in words) {
                // Pieces shorter than the minimum are skipped, but position still advances past
                // them.
                if(word.Length >= minimumFeatureLength) {
                    FeatureStart fs = new FeatureStart(word, position);
                    // The result is kept sorted by insertion at the binary search position; a
                    // negative result is the complement of the insert position.
                    int insertIndex = SearchFunctions<FeatureStart>.BinarySearch(result, fs);

                    if(takeWords) {
                        if(insertIndex < 0) {
                            insertIndex = ~insertIndex;
                            result.Insert(insertIndex, fs);
                        }
                    } else {
                        if(insertIndex < 0) {
                            insertIndex = ~insertIndex;
                        }
                        result.Insert(insertIndex, fs);
                    }
                }

                // Position is the piece's start offset in content; +1 counts the one-character
                // separator, e.g. "AB CD" gives 0 and 3.
                position += word.Length + 1;
            }

            return result;
        }
    }
}
