/*
 * Stores a long sequence as a list of sub-lists of at most MaxSubListLength elements, so that
 * inserts and removals shift only one sub-list. counts holds running totals, where counts[i] is
 * the number of elements in sub-lists 0 through i, so a global index maps to a sub-list by binary
 * search over counts. Add, Insert and RemoveAt split full sub-lists in two and merge small
 * neighbours, updating counts each time. BinarySearch and the split branch of Insert use the
 * comparer, so the elements must stay sorted by it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.Act.Core {
    [Serializable]
    class ListArray<T> {
        private List<List<T>> array;
        private Comparer<T> comparer;
        /// <summary>
        /// Running totals, e.g. sub-list sizes 3 and 4 give [3, 7]; the last entry is Count.
        /// </summary>
        List<int> counts;
        /// <summary>
        /// A sub-list this full is split before another element goes into it.
        /// </summary>
        int maxSubListLength = 10000;

        internal int MaxSubListLength {
            get { return maxSubListLength; }
            set { maxSubListLength = value; }
        }

        internal ListArray(Comparer<T> comparer) {
            this.comparer = comparer;
            array = new List<List<T>>();
            counts = new List<int>();
        }

        internal int Count {
            get {
                if (counts.Count > 0) {
                    return counts[counts.Count - 1];
                }
                return 0;
            }
        }

        /// <summary>
        /// An out-of-range read writes a line to the console and returns default(T) instead of
        /// throwing.
        /// </summary>
        internal T this[int index] {
            get {
                int[] indexPair = ToIndexPair(index);
                try {
                    return array[indexPair[0]][indexPair[1]];
                } catch {
                    Console.WriteLine("EX");
                    return default(T);
                }
            }
            set { int[] indexPair = ToIndexPair(index);
                array[indexPair[0]][indexPair[1]] = value;
            }
        }

        /// <summary>
        /// Appends after the last element. If the last sub-list is full it is split first and the
        /// call repeats, landing in the new half-empty last sub-list.
        /// </summary>
        internal void Add(T newElement) {
            if (array.Count > 0) {
                int lastSubListIndex = array.Count - 1;
                List<T> lastSubList = array[lastSubListIndex];
                if (lastSubList.Count < maxSubListLength) {
                    // insert in last list to enhance speed
                    lastSubList.Add(newElement);
                    //adjust counts:
                    while (lastSubListIndex < counts.Count) {
                        counts[lastSubListIndex++]++;
                    }
                    return;
                } else {
                    SplitSubList(lastSubListIndex);
                    Add(newElement);
                    return;
                }
            }
            // no lists existing
            List<T> newSubList = new List<T>();
            newSubList.Add(newElement);
            array.Add(newSubList);
            counts.Add(1);
            return;
        }



        internal void Insert(int index, T newElement) {
            if (array.Count < 1) {
                Add(newElement);
                return;
            }

            int[] indexPair = ToIndexPair(index);
            int indexHigh = indexPair[0];
            List<T> subList = array[indexHigh];
            // Every running total from this sub-list onward grows by one.
            if (subList.Count < maxSubListLength) {
                subList.Insert(indexPair[1], newElement);
                //adjust counts:
                int highIndex = indexHigh;
                while (highIndex < counts.Count) {
                    counts[highIndex++]++;
                }
            } else {
                // After the split the given index is no longer used: the half is chosen by
                // comparing with the first element of the upper half and the position is found by
                // binary search, so index must be the element's sorted position.
                SplitSubList(indexHigh);
                int higherSubListIndex = indexHigh + 1;
                int insertHighIndex = CompareToMember(newElement, higherSubListIndex, 0) < 0
                     ? indexHigh
                     : higherSubListIndex;

                List<T> insertSubList = array[insertHighIndex];
                int searchIndex = SearchFunctions<T>.BinarySearch(insertSubList, newElement, comparer);
                insertSubList.Insert(searchIndex < 0 ? ~searchIndex : searchIndex, newElement);
                //adjust counts:
                int highIndex = insertHighIndex;
                while (highIndex < counts.Count) {
                    counts[highIndex++]++;
                }
            }
        }

        /// <summary>
        /// After the removal the sub-list is merged with the previous one if their sizes sum below
        /// MaxSubListLength, else with the next one under the same test; a sole sub-list that
        /// empties stays as an empty sub-list.
        /// </summary>
        internal void RemoveAt(int index) {
            int[] indexPair = ToIndexPair(index);
            int indexHigh = indexPair[0];
            int indexLow = indexPair[1];
            List<T> subList = array[indexHigh];
            subList.RemoveAt(indexLow);
            //adjust counts:
            int highIndex = indexHigh;
            while (highIndex < counts.Count) {
                counts[highIndex++]--;
            }
            // Merge n-1 with n or n with n+1?
            if (indexHigh > 0) {
                if ((array[indexHigh - 1].Count + subList.Count) < maxSubListLength) {
                    MergeSubLists(indexHigh - 1, indexHigh);
                    return;
                }
            }
            if (indexHigh < (array.Count - 1)) {
                if ((array[indexHigh + 1].Count + subList.Count) < maxSubListLength) {
                    MergeSubLists(indexHigh, indexHigh + 1);
                }
            }
        }

        /// <summary>
        /// Returns the global index of key, or the complement of its global insertion point.
        /// Example: with counts [3, 7] and key belonging at position 2 of sub-list 1, the result is
        /// ~5, i.e. -6.
        /// </summary>
        internal int BinarySearch(T key) {
            if (array.Count < 1) {
                return -1;
            }
            int indexHigh = SearchInListArray(key);
            int indexLow = SearchFunctions<T>.BinarySearch(array[indexHigh], key, comparer);
            int indexTotal;
            if (indexLow < 0) {
                indexTotal = ~ToIndex(indexHigh, ~indexLow);
            } else {
                indexTotal = ToIndex(indexHigh, indexLow);
            }
            return indexTotal;
        }

        /// <summary>
        /// Writes each element's ToString on its own line in order, replacing any existing file.
        /// </summary>
        internal void Dump(string fileName) {
            using (StreamWriter writer = new StreamWriter(fileName)) {
                foreach (List<T> subList in array) {
                    foreach (T element in subList) {
                        writer.WriteLine(element.ToString());
                    }
                }
            }
        }
        #region internal methods

        private int ToIndex(int highIndex, int lowIndex) {
            int[] indexPair = { highIndex, lowIndex };
            return ToIndex(indexPair);
        }

        /// <summary>
        /// Adds the running total of all earlier sub-lists to the local index.
        /// </summary>
        private int ToIndex(int[] indexPair) {
            var result = indexPair[1];
            if (indexPair[0] > 0) {
                result += counts[indexPair[0] - 1];
            }
            return result;
        }

        /// <summary>
        /// Example with counts [3, 7]: index 5 is not a total, so insertion point 1 gives sub-list
        /// 1 at local 2. Index 3 equals counts[0] and moves on to sub-list 1 at local 0. Index 7
        /// equals the last total and stays in sub-list 1 at local 4, one past its end, which is how
        /// Insert appends at Count.
        /// </summary>
        private int[] ToIndexPair(int index) {
            var highIndex = SearchFunctions<int>.BinarySearch(counts, index);
            int lowIndex = 0;
            if (highIndex < 0) {
                highIndex = ~highIndex;
            } else if ((counts[highIndex] == index) && ((highIndex + 1) < counts.Count)) {
                highIndex++;
            }
            if (highIndex > 0) {
                lowIndex = index - counts[highIndex - 1];
            } else {
                lowIndex = index;
            }
            return new int[] { highIndex, lowIndex };
        }

        /// <summary>
        /// Picks the sub-list whose first element is the last one not greater than key. Fewer than
        /// ten sub-lists are scanned linearly, and a key below every first element maps to sub-list
        /// 0.
        /// </summary>
        private int SearchInListArray(T key) {
            int result;
            if (array.Count == 0) {
                result = -1;
            } else if (array.Count == 1) {
                result = 0;
            } else if (array.Count < 10) {
                result = LinearSearchInListArray(key);
            } else {
                result = BinarySearchInListArray(key);
                if (result < 0) {
                    result = ~result;
                    // Stepping back from the insertion point gives the sub-list whose first
                    // element precedes key.
                    if (result > 0) {
                        result--;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the sub-list before the first one whose first element exceeds key, or the last
        /// sub-list if none does.
        /// </summary>
        private int LinearSearchInListArray(T key) {
            for (int i = 1; i < array.Count; i++) {
                if (CompareToMember(key, i, 0) < 0) {
                    return i - 1;
                }
            }
            return (array.Count - 1);
        }

        private int BinarySearchInListArray(T key) {
            int listCount = array.Count;
            int low = 0;
            int high = listCount - 1;
            int middle = 0;
            int compareResult = 0;
            while (low <= high) {
                middle = (low + high) / 2;
                compareResult = CompareToMember(key, middle, 0);
                if (compareResult < 0) {
                    high = middle - 1;
                } else if (compareResult > 0) {
                    low = middle + 1;
                } else {
                    return middle;
                }
            }
            if (compareResult > 0) {
                middle++;
            }
            return ~middle;
        }

        private int CompareToMember(T key, int highIndex, int lowIndex) {
            return comparer.Compare(key, array[highIndex][lowIndex]);
        }

        /// <summary>
        /// The lower half keeps Count / 2 elements and the upper half takes the rest. The upper
        /// half's running total equals the old one, and the lower half's is reduced by the upper
        /// size. Example: a 10000-element sub-list with total 10000 becomes totals [5000, 10000].
        /// </summary>
        private void SplitSubList(int index) {
            List<T> subList = array[index];
            var newGreaterLength = subList.Count / 2;
            int newGreaterIndex = index + 1;
            List<T> newLesserList = subList.GetRange(0, newGreaterLength);
            List<T> newGreaterList = subList.GetRange(newGreaterLength, subList.Count - newGreaterLength);
            array[index] = newLesserList;
            array.Insert(newGreaterIndex, newGreaterList);
            counts.Insert(newGreaterIndex, counts[index]);
            counts[index] -= (subList.Count - newGreaterLength);
        }

        /// <summary>
        /// index2 must directly follow index1. Dropping counts[index1] leaves index2's running
        /// total, which already covers both, at position index1, e.g. [3, 7] becomes [7].
        /// </summary>
        private void MergeSubLists(int index1, int index2) {
            array[index1].AddRange(array[index2]);
            array.RemoveAt(index2);
            counts.RemoveAt(index1);
        }

        #endregion internal methods

        #region debug functions
        void CheckConsistency() {
            var totalCountList = 0;
            var totalCount = 0;
            foreach (List<T> subList in array) {
                totalCountList += subList.Count;
                totalCount++;
            }
        }
        #endregion
    }
}
