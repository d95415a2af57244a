/*
 * Sorts an IList in place with a stable bottom-up merge sort. Runs of width 1, 2, 4 and so on are
 * merged from one half of a double-length buffer into the other, switching direction each pass,
 * and the sorted result is copied back into the list at the end. Equal items keep their original
 * order because ties take the left run.
 */
using System;
using System.Collections;

namespace AlraVia.Cafe.Util
{
    public class ListSorterStable
    {
        public ListSorterStable() {
        }

        /// <summary>
        /// stable merge sort 
        /// </summary>
        /// <param name="items">list to sort</param>
        /// <param name="comparer">compare object should return -1,0,1</param>
        public static void Sort(IList items, IComparer comparer)
        {
            Sort(items, 0, items.Count, comparer);
        }

        private static void Sort(IList items, int index, int count, IComparer comparer)
        {
            int width = 1;
            int left = index;
            int right = index + count - 1;
            int length = items.Count;
            // The lower half [0, length) and the upper half [length, 2*length) take turns as
            // source and destination.
            object[] buffer = new Object[2 * length];

            items.CopyTo(buffer, 0);
            
            int l, lend;
            int rend = -1;
            bool leftToRight=true;
            // An empty or one-item list skips the loop and is written back unchanged.
            while (width < (right - left + 1)) {
                rend = left - 1;
                while (rend + width < right) {
                    l = rend+1;
                    lend = l + width - 1;
                    if (lend + width <= right)
                        rend = lend + width;
                    else
                        rend = right;


                    if (leftToRight)
                        Merge(buffer, comparer, 0, l, lend, rend, length);
                    else
                        Merge(buffer, comparer, length, l, lend, rend, 0);

                }
                // An unpaired trailing run is copied across unchanged, so the destination half
                // holds every element.
                for (; rend < right; rend++)
                {
                    int source = leftToRight ? rend + 1 : length + rend + 1;
                    int dest = leftToRight ? length + rend + 1 : rend + 1;
                    buffer[dest] = buffer[source];
                }
                width <<= 1;
                leftToRight = !leftToRight;
            }

            // Example: 5 items take passes of width 1, 2 and 4; after three passes the result sits
            // in the upper half, so it is copied down.
            if (!leftToRight)
            {
                for (int i = 0; i < length; i++)
                    buffer[i] = buffer[i + length];
            }
            for (int i = 0; i < length; i++)
                items[i] = buffer[i];
        }

        /// <summary>
        /// Merges [left, middle] and [middle+1, right], read at the sourceIndex offset, into the
        /// same positions at the destIndex offset.
        /// </summary>
        private static void Merge(object[] buffer, IComparer comparer,int sourceIndex, int left, int middle, int right, int destIndex)
        {
            int i, j, kk;
            int n1 = middle - left + 1;
            int n2 = right - middle;
            i = 0;
            j = 0;
            for (kk = 0; kk < n1 + n2; kk++)
            {
                if (i == n1) {
                    buffer[destIndex+left + kk] = buffer[sourceIndex+middle + 1 + j];
                    j = j + 1;
                }
                else
                {
                    if (j == n2)
                    {
                        buffer[destIndex+left + kk] = buffer[sourceIndex+left + i];
                        i = i + 1;
                    }
                    else
                    {
                        // Using <= takes the left item on ties, which keeps the sort stable.
                        if (comparer.Compare(buffer[sourceIndex+left + i], buffer[sourceIndex+middle + 1 + j]) <= 0)
                        {
                            buffer[destIndex+left + kk] = buffer[sourceIndex+left + i];
                            i = i + 1;
                        }
                        else{
                            buffer[destIndex+left + kk] = buffer[sourceIndex+middle + 1 + j];
                            j = j + 1;
                        }
                    }
                }
            }
        }
    }

}
