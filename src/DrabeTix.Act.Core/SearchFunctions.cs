using System.Collections.Generic;

namespace DrabeTix.Act.Core {
    /// <summary>
    /// Binary search returning the index of a match, or the complement of the insertion point.
    /// </summary>
    static class SearchFunctions<T> {
        /// <summary> 
        ///	Searches a sorted Array for a given Object using the binary search algorithm.
        /// If Comparable.CompareTo ( Object obj ) is implemented correctly for the object <c>o</c> 
        /// searched for  the return value will be equal to o.
        /// </summary>
        /// <param name="list">The sorted Array to be searched.</param>
        /// <param name="key">The value to be searched for.</param>
        /// <returns>
        /// Index of key if it is contained in the list;
        /// Otherwise,  the two's complement of the index where key should be inserted.
        /// (Which is negative in any case)
        /// </returns>
        /// <seealso cref="System.IComparable" />
        internal static int BinarySearch(List<T> list, T key) {
            Comparer<T> comparer = Comparer<T>.Default;
            return BinarySearch(list, key, comparer);
        }

        /// <summary>
        /// An empty list gives -1, the complement of insertion point 0.
        /// </summary>
        internal static int BinarySearch(List<T> list, T key, IComparer<T> comparer) {
            int listCount = list.Count;
            if (listCount < 1) {
                return -1;
            }
            int low = 0;
            int high = listCount - 1;
            int middle = 0;
            int compareResult = 0;
            while (low <= high) {
                middle = (low + high) / 2;
                compareResult = comparer.Compare(key, list[middle]);
                if (compareResult < 0) {
                    high = middle - 1;
                } else if (compareResult > 0) {
                    low = middle + 1;
                } else {
                    return middle;
                }
            }
            // When the last comparison found the key larger, the insertion point is one past the
            // last probe.
            if (compareResult > 0) {
                middle++;
            }
            return ~middle;
        }
    }
}
