using System.Collections.Generic;

namespace DrabeTix.Act.Core {
    /// <summary>
    /// Holds two categories to diagnose a classification and links them together with a bunch of features.
    /// </summary>
    class DiagnoseInformation {
        private int referenceCategory;
        private int foundCategory;
        private List<RelevantFeature> relevantFeatures = new List<RelevantFeature>();

        /// <summary>
        /// Category IDs are positions in the index's category list and shift when a category is
        /// removed.
        /// </summary>
        internal int ReferenceCategory {
            get {
                return referenceCategory;
            }
            set {
                referenceCategory = value;
            }
        }

        internal int FoundCategory {
            get {
                return foundCategory;
            }
            set {
                foundCategory = value;
            }
        }

        /// <summary>
        /// Gets the list RelevantFeature object that opjects the both categories
        /// </summary>
        internal List<RelevantFeature> RelevantFeatures { get { return relevantFeatures; } }
   }
}
