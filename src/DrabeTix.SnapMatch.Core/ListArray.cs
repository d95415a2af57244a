/*
 * Keeps a long sequence of T as a list of sublists, each capped at maxSubListLength, so an insert
 * or removal shifts only one sublist. A parallel list of running totals turns a flat index into a
 * sublist and offset by binary search, and turns it back by adding the total before that sublist.
 * Add, Insert and RemoveAt keep those totals in step. They split a full sublist in half and merge
 * neighbours whose combined size falls under the cap. BinarySearch picks a sublist by comparing
 * the key with each sublist's first element and then searches inside it, so it relies on the
 * elements being kept in comparer order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
    [Serializable]
    public class ListArray<T>
    {
        /// <summary>
        /// Sublists in sequence order; read one after another, they form the whole collection.
        /// </summary>
        protected List<List<T>> array;
        /// <summary>
        /// Cumulative sizes with one entry per sublist: sublists of 3 and 4 elements give [3, 7],
        /// and the last entry is Count.
        /// </summary>
        protected List<int> counts;
        /// <summary>
        /// Used when Insert must choose a half of a split sublist, and wrapped by BinarySearch in a
        /// StringLinkValueComparer.
        /// </summary>
        protected Comparer<T> comparer;
        /// <summary>
        /// Add and Insert split a sublist that already holds this many elements. RemoveAt merges
        /// neighbours only while their combined size stays below it.
        /// </summary>
        protected int maxSubListLength = 10000;

        public ListArray(Comparer<T> comparer)
        {
            this.comparer = comparer;
            // Clear creates the empty lists, so the constructor relies on it to leave array and
            // counts non-null.
            Clear();
        }

        internal int MaxSubListLength
        {
            get
            {
                return maxSubListLength;
            }
            set
            {
                maxSubListLength = value;
            }
        }
        public int Count { 
            get {
                // With no sublists the size is 0; otherwise the last running total is the size.
                if (counts.Count > 0)
                    return counts[counts.Count - 1];
                return 0;
            }
        }
        public T this[int index]
        {
            get
            {
                // ToIndexPair does no range check. An index at or past Count, or a negative one,
                // lands outside a sublist, and the List<T> indexer then throws.
                int[] pos = ToIndexPair(index);
                return array[pos[0]][pos[1]];
            }
            set
            {
                int[] pos = ToIndexPair(index);
                array[pos[0]][pos[1]] = value;
            }
        }

        public void Clear()
        {
            // Empties each old sublist before dropping the lists, then starts again with no
            // sublists and no totals.
            if (array != null)
            {
                foreach (List<T> ar in array)
                {
                    if(ar!=null)
                        ar.Clear();
                }
                array.Clear();
                array = null;
            }
            if (counts != null)
            {
                counts.Clear();
                counts = null;
            }
            array = new List<List<T>>();
            counts = new List<int>();
        }

        public void Add(T newElement)
        {
            if (array.Count > 0)
            {
                int lastArrayIndex = array.Count - 1;
                List<T> lastSubList = array[lastArrayIndex];
                // The last sublist has room, so only the last running total grows; the loop from
                // lastArrayIndex touches just that entry.
                if (lastSubList.Count < maxSubListLength)
                {
                    lastSubList.Add(newElement);
                    for (int i = lastArrayIndex; i < counts.Count; i++)
                    {
                        counts[i]++;
                    }
                }
                else
                {
                    // A full last sublist is halved first, and the recursive call then finds room
                    // in the new right half.
                    SplitSubList(lastArrayIndex);
                    Add(newElement);
                }
            }
            else
            {
                // The first element creates the first sublist, with running total 1.
                List<T> list = new List<T>();
                list.Add(newElement);
                array.Add(list);
                counts.Add(1);
            }
        }
        public void Insert(int index, T newElement)
        {
            // With no sublists the index is ignored and the element becomes the first one.
            if (array.Count < 1)
            {
                Add(newElement);
            }
            else
            {
                // An index equal to Count maps to the end of the last sublist, so inserting there
                // appends.
                int[] pos = ToIndexPair(index);
                int highIndex = pos[0]; 
                List<T> sublist = array[highIndex];
                if (sublist.Count < maxSubListLength)
                {
                    sublist.Insert(pos[1], newElement);

                    for (int i = highIndex; i < counts.Count; i++)
                    {
                        counts[i]++;
                    }
                }
                else
                {
                    // When the target sublist is full, the index is not used again. After halving,
                    // the element goes to the left half if it sorts before the right half's first
                    // element, otherwise to the right half. Its position there comes from the
                    // comparer's binary search, so this path keeps sorted order instead of the
                    // requested position.
                    SplitSubList(highIndex);
                    int nextHighIndex = highIndex + 1;
                    int subListIndex = comparer.Compare(newElement, array[nextHighIndex][0]) < 0 ?
                        highIndex : nextHighIndex;
                    sublist = array[subListIndex];
                    int i = SearchFunctions<T>.BinarySearch(sublist, newElement, comparer);
                    // A negative search result is the complement of the insertion point. A found
                    // position puts the new element before the equal one.
                    sublist.Insert(i < 0 ? ~i : i, newElement);

                    for (int z = subListIndex; z < counts.Count; z++)
                    {
                        counts[z]++;
                    }
                }
            }
        }
        public void RemoveAt(int index)
        {
            int[] pair = ToIndexPair(index);
            int arrIndex = pair[0];
            int subLstindex = pair[1];
            List<T> subLst = array[arrIndex];
            subLst.RemoveAt(subLstindex);
            for (int i = arrIndex; i < counts.Count; i++)
            {
                counts[i]--;
            }
            // The sublist is merged into its left neighbour when both together stay under the cap,
            // otherwise into its right neighbour under the same test. A sublist emptied by the
            // removal merges whenever a neighbour is below the cap.
            if (arrIndex > 0 && array[arrIndex - 1].Count + subLst.Count < maxSubListLength)
            {
                MergeSubLists(arrIndex - 1, arrIndex);
            }
            else if (arrIndex < array.Count - 1 && array[arrIndex + 1].Count + subLst.Count < maxSubListLength)
            {
                MergeSubLists(arrIndex, arrIndex + 1);
            }
        }
        public int BinarySearch(string searchValue, T key)
        {
            // The as-cast yields null when StringLinkValueComparer is not an IComparer<T> for this
            // T.
            IComparer<T> stringLinkValueComparer = (object)new StringLinkValueComparer(comparer, searchValue) as IComparer<T>;
            // An empty collection gives -1, which is the complement of insertion index 0.
            if (array.Count < 1)
                return -1;

            int arrIndex = SearchInListArray(stringLinkValueComparer, key);

            int subIndex = SearchFunctions<T>.BinarySearch(array[arrIndex], key, stringLinkValueComparer);
            int result;

            // A miss turns the in-sublist insertion point into a flat index and complements it.
            // Example: sublist 1 after 3 elements with inner insertion point 2 gives ~5.
            if (subIndex < 0)
            {
                result = ~ToIndex(arrIndex, ~subIndex);
            }
            else
            {
                result = ToIndex(arrIndex, subIndex);
            }
            return result;
        }

        public void Dump(string fileName)
        {
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                foreach (List<T> list in array)
                {
                    foreach (T v in list)
                    {
                        sw.WriteLine(v.ToString());
                    }
                }
            }
        }

        public int ToIndex(int highIndex, int lowIndex)
        {
            int[] pair = new int[] { highIndex, lowIndex };
            return ToIndex(pair);
        }

        /// <summary>
        /// Flat index is the offset plus the running total of all earlier sublists. With counts [3,
        /// 7], the pair (1, 2) gives 5.
        /// </summary>
        int ToIndex(int[] indexPair)
        {
            int index = indexPair[1];
            if (indexPair[0] > 0)
                index += counts[indexPair[0] - 1];
            return index;
        }

        int[] ToIndexPair(int index)
        {
            int arrayNumber;
            int indexInArray = 0;
            // A miss in the running totals gives the first sublist whose total exceeds the index.
            // A hit means the index is the first element of the next sublist, so the number moves
            // on by one, unless there is no next sublist; that case gives the append slot. With
            // counts [3, 7]: index 5 gives (1, 2), index 3 gives (1, 0) and index 7 gives (1, 4).
            arrayNumber = SearchFunctions<int>.BinarySearch(counts, index);
            if (arrayNumber < 0)
            {
                arrayNumber = ~arrayNumber;
            }
            else if (counts[arrayNumber] == index && arrayNumber + 1 < counts.Count)
            {
                arrayNumber++;
            }

            if (arrayNumber > 0)
            {
                indexInArray = index - counts[arrayNumber - 1];
            }
            else
            {
                indexInArray = index;
            }
            return new int[] { arrayNumber, indexInArray };
        }

        int SearchInListArray(IComparer<T> stringLinkValueComparer, T key)
        {
            int arrIndex;
            // Fewer than ten sublists are scanned linearly, ten or more are binary searched. Both
            // compare the key only with each sublist's first element.
            if (array.Count == 0)
            {
                arrIndex = -1;
            }
            else if (array.Count == 1)
            {
                arrIndex = 0;
            }
            else if (array.Count < 10)
            {
                arrIndex = LinearSearchInListArray(stringLinkValueComparer, key);
            }
            else
            {
                arrIndex = BinarySearchInListArray(stringLinkValueComparer, key);
                // A miss selects the sublist before the insertion point, whose first element sorts
                // below the key. A key before the very first element still uses sublist 0.
                if (arrIndex < 0)
                {
                    arrIndex = ~arrIndex;
                    if (arrIndex > 0)
                        arrIndex--;
                }
            }
            return arrIndex;
        }

        int LinearSearchInListArray(IComparer<T> stringLinkValueComparer, T key)
        {
            // Returns the sublist just before the first one whose first element exceeds the key,
            // or the last sublist if none does.
            for (int i = 1; i < array.Count; i++)
            {
                if (CompareToMember(stringLinkValueComparer, key, i, 0) < 0)
                    return i - 1;
            }
            return array.Count - 1;
        }
        // binary search included
        int BinarySearchInListArray(IComparer<T> stringLinkValueComparer, T key)
        {
            int count = array.Count;
            int lo = 0; int hi = count - 1;
            int m = 0; int lastCompare = 0;
            while (lo <= hi)
            {
                m = (lo + hi) / 2;
                lastCompare = CompareToMember(stringLinkValueComparer, key, m, 0);
                if (lastCompare < 0)
                    hi = m - 1;
                else if (lastCompare > 0)
                    lo = m + 1;
                else
                {
                    return m;
                }
            }
            // If the loop ended with the key above element m, the insertion point is m + 1. It is
            // complemented so that a miss is negative.
            if (lastCompare > 0)
                m++;
            return ~m;
        }

       int CompareToMember(IComparer<T> stringLinkValueComparer, T key, int highIndex, int lowIndex)
        {
            return stringLinkValueComparer.Compare(key, array[highIndex][lowIndex]);
        }

        void SplitSubList(int index)
        {
            // Example: 7 elements at index 0 with counts [7] become sublists of 3 and 4 with
            // counts [3, 7]. The new right half keeps the old running total, and the left half
            // loses the size of the right half.
            List<T> rightList = array[index];
            int splitPos = rightList.Count / 2;
            int newListIndex = index + 1;

            // new right list
            List<T> leftList = rightList.GetRange(0, splitPos);
            int restCount = rightList.Count - splitPos;
            List<T> newRightList = rightList.GetRange(splitPos, restCount);

            array[index] = leftList;
            array.Insert(newListIndex, newRightList);
            counts.Insert(newListIndex, counts[index]); // counts are the same as indices
            counts[index] -= rightList.Count - splitPos;
        }

        void MergeSubLists(int index1, int index2)
        {
            // The two indices must be adjacent, index1 first. Dropping index1's running total
            // leaves index2's total at the merged position, and that total already covers both
            // sublists.
            array[index1].AddRange(array[index2]);
            array.RemoveAt(index2);
            counts.RemoveAt(index1);
        }

        void CheckConsistency()
        {
            int cnt=0;
            int lcnt=0;
            foreach (List<T> l in array)
            {
                cnt += l.Count;
                lcnt++;
            }
        }
    }
}
