/*
 * Collects feature values with their document ids during training in a
 * NestedDictionaryStringObject, keeping one id as a boxed int and several as an IntegerList, and
 * converts the result into a packed Features object. Add merges ids for a value already present
 * without removing duplicates; CompressFeatures sorts the values, sorts and deduplicates each id
 * list and then drops the dictionary, so no other member can be used afterwards. ReadWrite writes
 * the raw entries, and MergeDictionaryFeatures reads that layout back through Add, merging it into
 * whatever is already held. Members that would need positional access throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.SnapMatch.Core {
    /// <summary>
    /// this object encapsulate the IFeatures interface as a wrapper about the dictionary lookup
    /// </summary>
    internal class DictionaryFeatures : IFeatures {
        /// <summary>
        /// Each value is either an int for one document or an IntegerList for several, possibly
        /// unsorted and repeated.
        /// </summary>
        private NestedDictionaryStringObject featuresDictionary;

        internal DictionaryFeatures(int maximaleExpectedNumberOfFeatures) {
            featuresDictionary = new NestedDictionaryStringObject(maximaleExpectedNumberOfFeatures);
        }

        public int Count {
            get { return featuresDictionary.Count; }
        }

        public Feature this[int index] {
            get { throw new NotSupportedException("The method or operation is not supported."); }
            set { throw new NotSupportedException("The method or operation is not supported."); }
        }

        public bool IsReadOnly {
            get { throw new NotSupportedException("The method or operation is not supported."); }
        }

        public void Add(Feature feature) {
            int index;
            // ContainsKey also returns the dictionary index, which is reused below with the
            // indexer so the key is not hashed again.
            if(!featuresDictionary.ContainsKey(feature.Value, out index)) {
                // A single id is kept as a boxed int; any other length, an empty array included,
                // becomes an IntegerList.
                if(feature.Documents.Length == 1) {
                    featuresDictionary.Add(feature.Value, feature.Documents[0]);
                } else {
                    IntegerList il = new IntegerList();
                    il.AddRange(feature.Documents);
                    featuresDictionary.Add(feature.Value, il);
                }
                return;
            }

            object docs = featuresDictionary[feature.Value, index];

            IntegerList docList = docs as IntegerList;

            // An int entry is promoted to a list holding that id: an existing 7 plus new [3, 7]
            // gives [7, 3, 7], and the repeats stay until CompressFeatures.
            if(docList == null) {
                int docId = (int)docs;

                docList = new IntegerList();
                docList.Add(docId);
            }

            docList.AddRange(feature.Documents);
            
            // Written back because a promoted list is a new object; for an existing list this
            // reassigns the same reference.
            featuresDictionary[feature.Value, index] = docList;
        }

        public void Clear() {
            featuresDictionary.Clear();
        }

        public IFeatures CompressFeatures() {
            // The largest id-list length, at least 1, is passed to the Features constructor.
            Features fi = new Features(featuresDictionary.GetMaximumDocIdCount());
            string[] keys = new string[featuresDictionary.Count];
            featuresDictionary.Keys.CopyTo(keys, 0);
            // Values reach AddPacked in Definitions.StdStringComparer order.
            Array.Sort(keys, Definitions.StdStringComparer);

            foreach(string value in keys) {
                Feature cash = new Feature(value);

                int index;
                featuresDictionary.ContainsKey(value, out index);

                object docs = featuresDictionary[value, index];
                IntegerList docList = docs as IntegerList;

                if(docList != null) {
                    docList.Sort();

                    // remove double
                    for(int i = docList.Count - 1; i > 0; i--) {
                        // Walking backwards means RemoveAt never shifts an element not yet
                        // compared; sorted [3, 7, 7] becomes [3, 7].
                        if(docList[i] == docList[i - 1]) {
                            docList.RemoveAt(i);
                        }
                    }

                    cash.Documents = docList.ToArray();
                    docList.Clear();
                    docList = null;
                } else {
                    cash.Documents = new int[] { (int)docs };
                }
                // Each entry is removed as soon as it is converted, so the dictionary shrinks
                // while fi grows.
                featuresDictionary.Remove(value, index);

                fi.AddPacked(cash);
            }

            featuresDictionary.Clear();
            // From here on the instance holds no dictionary, and any later call that touches
            // featuresDictionary throws NullReferenceException.
            featuresDictionary = null;
            return fi;
        }

        public bool Contains(Feature value) {
            int index;
            return featuresDictionary.ContainsKey(value.Value, out index);
        }

        /// <summary>
        /// The position is ignored; the feature is merged exactly as by Add.
        /// </summary>
        public void Insert(int index, Feature feature) {
            Add(feature);
        }

        public void AddFeature(string featureString, int documentId) {
            Feature cash = new Feature(featureString);
            cash.InsertDocumentId(documentId);

            Add(cash);
        }

        public void ReadWrite(Stream stream, bool write) {
            if(write) {
                int dictionaryCount = featuresDictionary.Count;
                // Layout is the entry count, then per entry the value string and its id array as
                // stored, unsorted and with any repeats.
                Persistence.ReadWrite(stream, write, ref dictionaryCount);

                foreach(KeyValuePair<string, object> kvp in featuresDictionary) {
                    string feature = kvp.Key;

                    int[] documents;
                    if(kvp.Value is IntegerList) {
                        documents = ((IntegerList)kvp.Value).ToArray();
                    } else {
                        documents = new int[] { (int)kvp.Value };
                    }

                    Persistence.ReadWrite(stream, write, ref feature);
                    Persistence.ReadWrite(stream, write, ref documents);
                }
            } else {
                throw new NotSupportedException("The method or operation is not supported.");
            }
        }

        public void Dump(string path) {
            // Writes one value per line only when the file does not exist yet; an existing file is
            // left untouched.
            if(!File.Exists(path)) {
                using(StreamWriter sw = new StreamWriter(path)) {
                    foreach(KeyValuePair<string, object> kvp in featuresDictionary) {
                        sw.WriteLine(kvp.Key);
                    }
                }
            }

        }

        internal void MergeDictionaryFeatures(Stream stream) {
            bool write = false;

            int dictionaryCount = 0;
            string feature = null;
            int[] documents = null;

            // Reads the layout written by ReadWrite; each entry goes through Add, so values
            // already present get the read ids appended.
            Persistence.ReadWrite(stream, write, ref dictionaryCount);

            for(int i = 0; i < dictionaryCount; i++) {
                Persistence.ReadWrite(stream, write, ref feature);
                Persistence.ReadWrite(stream, write, ref documents);

                Feature cash = new Feature(feature);
                cash.Documents = documents;
                Add(cash);
            }

        }

        public void PackIndex() {
            //noop
        }

        public int AllocSize {
            get { throw new NotSupportedException("The method or operation is not supported."); }
        }

        public int BinarySearch(Feature feat) {
            throw new NotSupportedException("The method or operation is not supported.");
        }

        public void CopyTo(Feature[] array, int index) {
            throw new NotSupportedException("The method or operation is not supported.");
        }

        public IEnumerator GetEnumerator() {
            throw new NotSupportedException("The method or operation is not supported.");
        }

        public int IndexOf(Feature value) {
            throw new NotSupportedException("The method or operation is not supported.");
        }

        public bool Remove(Feature value) {
            throw new NotSupportedException("The method or operation is not supported.");
        }

        public void RemoveAt(int index) {
            throw new NotSupportedException("The method or operation is not supported.");
        }

        public void RemoveDocumentId(int documentId) {
            throw new NotSupportedException("The method or operation is not supported.");
        }

        public void TestRemove() {
            throw new NotSupportedException("The method or operation is not supported.");
        }

    }
}
