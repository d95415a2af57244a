using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// Search functions for sorted lists
    /// </summary>
    internal static class SearchFunctions<T>
    {
        /// <summary>
        /// Binary Search with the default comparer
        /// </summary>
        internal static int BinarySearch(List<T> list, T key)
        {
            IComparer<T> comparer = Comparer<T>.Default;
            return BinarySearch(list, key, comparer);
        }

        /// <summary>
        /// Binary Search with comparer
        /// </summary>
        internal static int BinarySearch(IList<T> list, T key, IComparer<T> comparer)
        {
            // Returns the index of a match, or the bitwise complement of the insert position, so
            // any negative result means not found; the list must be sorted for the given comparer.
            int n = list.Count;
            if (n < 1)
            {
                // An empty list gives ~0, which is -1: the insert position is 0.
                return -1;
            }
            int lo = 0;
            int hi = n - 1;
            int pos = 0;
            int res = 0;

            while (lo <= hi)
            {
                pos = (lo + hi) / 2;
                res = comparer.Compare(key, list[pos]);
                if (res < 0)
                {
                    hi = pos - 1;
                }
                else
                    if (res > 0)
                    {
                        lo = pos + 1;
                    }
                    else  // res == 0
                    {
                        return pos;
                    }
            }
            // After a miss, pos is the last probed index; if the key sorts after that element, the
            // insert point is one to the right.
            if (res > 0) pos++;  //  did not succeed, return position of insert but negative
            return ~pos;
        }
     }
}
