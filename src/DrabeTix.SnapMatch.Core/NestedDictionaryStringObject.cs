/*
 * A string-keyed map spread over several Dictionary instances, each key going to the one picked by
 * its hash code modulo the dictionary count, which is fixed at construction. ContainsKey hands
 * back that dictionary index, and the indexer and Remove take it as an argument, so a caller
 * reuses it instead of hashing again. The total count is kept by hand in Add and Remove, and the
 * nested enumerator walks the dictionaries one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core {
    /// <summary>
    /// This class encapsulates a dictionary with feature as key and documentlist/-value as element value.
    /// In the most use cases it is faster than to work with an index (inverted) based approach
    /// </summary>
    public class NestedDictionaryStringObject {
        private int count;
        private List<Dictionary<string, object>> dictionaries = new List<Dictionary<string, object>>();
        private int maximalDictionaryLength = 3750;

        internal NestedDictionaryStringObject(int maximaleExpectedNumberOfFeatures) {
            // For example, 10000 expected features give (int)(12000 / 3750) + 1 = 4 dictionaries,
            // and 0 gives 1, so there is always at least one.
            int dictionaryCount = (int)(maximaleExpectedNumberOfFeatures * 1.2 / maximalDictionaryLength) + 1;

            for(int i = 0; i < dictionaryCount; i++) {
                // Every dictionary is presized to 3750 entries and uses
                // Definitions.StdStringComparer.
                dictionaries.Add(new Dictionary<string, object>(maximalDictionaryLength, Definitions.StdStringComparer));
            }
        }

        internal object this[string key, int dictionaryIndex] {
            get {
                object value;
                // A missing key yields null instead of an exception.
                if(dictionaries[dictionaryIndex].TryGetValue(key, out value)) {
                    return value;
                }

                return null;
            }
            set {
                // Adds or replaces without changing count; DictionaryFeatures only uses it for
                // keys already present.
                dictionaries[dictionaryIndex][key] = value;
            }
        }

        internal int Count {
            get { return count; }
        }

        internal string[] Keys {
            get {
                // Sized from count and filled dictionary by dictionary, so the keys come out
                // unsorted.
                string[] result = new string[Count];
                int index = 0;

                foreach(Dictionary<string, object> dictionary in dictionaries) {
                    foreach(string key in dictionary.Keys) {
                        result[index++] = key;
                    }
                }
                return result;
            }
        }

        internal void Add(string key, object obj) {
            int index = GetDictionaryIndex(key);
            // Dictionary.Add throws on a duplicate key before count is increased.
            dictionaries[index].Add(key, obj);
            count++;
        }

        internal bool ContainsKey(string key, out int dictionaryIndex) {
            dictionaryIndex = GetDictionaryIndex(key);
            return dictionaries[dictionaryIndex].ContainsKey(key);
        }

        internal void Clear() {
            foreach(Dictionary<string, object> dictionary in dictionaries) {
                dictionary.Clear();
            }
            // The emptied dictionaries stay in the list, so Add, ContainsKey and the enumerator
            // still have a dictionary to index.
            count = 0;
        }

        internal void Remove(string key, int dictionaryIndex) {
            // count is decremented whether or not the key was present, so the key must exist;
            // CompressFeatures only passes keys it has just looked up.
            dictionaries[dictionaryIndex].Remove(key);
            count--;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() {
            return new FeaturesEnumerator(this);
        }

        internal int GetMaximumDocIdCount() {
            // Only IntegerList values are measured; a boxed int counts as 1, and an empty map also
            // yields 1.
            int maximum = 1;

            foreach(Dictionary<string, object> dictionary in dictionaries) {
                foreach(object obj in dictionary.Values) {
                    IntegerList intList = obj as IntegerList;
                    if(intList != null) {
                        int cnt = intList.Count;
                        if(cnt > maximum) {
                            maximum = cnt;
                        }
                    }
                }
            }
            return maximum;
        }

        /// <summary>
        /// auxiliary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private int GetDictionaryIndex(string key) {
            // A negative hash gives a negative remainder: with hash -7 and 4 dictionaries, -3 + 4
            // = 1, so the index always lies in [0, count). The hash is string.GetHashCode, not the
            // comparer's.
            int index = key.GetHashCode() % dictionaries.Count;

            if(index < 0) {
                index += dictionaries.Count;
            }

            return index;
        }

        internal class FeaturesEnumerator : IEnumerator<KeyValuePair<string, object>> {
            private int nIndex;

            private IEnumerator<KeyValuePair<string, object>> currentDictionary;
            private NestedDictionaryStringObject features;

            internal FeaturesEnumerator(NestedDictionaryStringObject feats) {
                features = feats;
                nIndex = 0;
                Reset();
            }

            public KeyValuePair<string, object> Current {
                get { return currentDictionary.Current; }
            }

            object IEnumerator.Current {
                get { return Current; }
            }

            public void Reset() {
                nIndex = 0;
                // Throws when the dictionary list is empty.
                currentDictionary = features.dictionaries[nIndex].GetEnumerator();
            }

            public bool MoveNext() {
                // When the current dictionary is exhausted the walk moves to the next one, and
                // returns false once past the last.
                while(!currentDictionary.MoveNext()) {
                    nIndex++;
                    if(nIndex >= features.dictionaries.Count) {
                        return false;
                    }

                    currentDictionary = features.dictionaries[nIndex].GetEnumerator();
                    // An empty next dictionary is skipped, so later dictionaries are still
                    // enumerated.
                }

                return true;
            }

            public void Dispose() {
            }
        }
    }
}
