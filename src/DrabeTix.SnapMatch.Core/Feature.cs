using System;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core {
    /// <summary>
    /// This object encapsulates the link between fragment an the documents that containt them in string representation exactly
    /// </summary>
    [Serializable]
    public class Feature : IComparable<Feature> {
        private string Value_;
        /// <summary>
        /// Holds null, a single int, a List&lt;int&gt;, or an int[], depending on how documents
        /// were added.
        /// </summary>
        private object documents;

        /// <summary>
        /// Constructor ....
        /// </summary>
        /// <param name="aValue"></param>
        public Feature(string aValue) {
            Value_ = aValue;
        }

        /// <summary>
        /// The fragment string value
        /// </summary>
        public string Value {
            get { return Value_; }
        }

        /// <summary>
        /// A list of integer values that are the references to the documents that store the given fragment i.e. keyword
        /// </summary>
        public int[] Documents {
            get {
                if(documents == null) {
                    return null;
                }

                // Each get returns a new array for a list or int, but the stored array itself for
                // int[], so changes to that array affect this feature.
                if(documents is List<int>) {
                    return ((List<int>)documents).ToArray();
                } else if(documents is int) {
                    return new int[] { (int)documents };
                } else {
                    return (int[])documents;
                }
            }
            set {
                documents = value;
            }
        }

        /// <summary>
        /// modifier for feature and its auxiliary documents
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public bool InsertDocumentId(int documentId) {
            if(documents == null) {
                documents = documentId;
                return true;
            }

            List<int> docs;
            // This assignment is always overwritten below; both branches that follow create a new
            // list.
            if(documents is List<int>) {
                docs = (List<int>)documents;
            }

            if(documents is int) {
                int docI = (int)documents;

                if(docI == documentId) {
                    return false;
                }

                documents = docs = new List<int>();

                docs.Add(docI);
            } else {
                // Assumes an int[] when documents is neither null, int nor list.
                documents = docs = new List<int>((int[])documents);
            }

            // Keeps ids sorted and unique; it returns false for a duplicate, and either way the
            // storage ends up as an int[].
            int index = SearchFunctions<int>.BinarySearch(docs, documentId);
            if(index < 0) {
                index = ~index;
                docs.Insert(index, documentId);
                ConvertToArray();
                return true;
            } else {
                ConvertToArray();
                return false;
            }
        }

        public void ConvertToArray() {
            if(documents is List<int>) {
                int[] docs = ((List<int>)documents).ToArray();
                documents = docs;
            }
        }

        public int CompareTo(Feature other) {
            // Ordinal or culture order comes from string.CompareTo, so it is culture-sensitive and
            // may differ from the StdStringComparer order.
            return Value_.CompareTo(other.Value_);
        }
    }
}
