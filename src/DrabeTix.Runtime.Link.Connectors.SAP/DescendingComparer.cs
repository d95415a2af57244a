/*
 * Orders values from largest to smallest by swapping the arguments of CompareTo.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    class DescendingComparer<T> : IComparer<T> where T : IComparable<T>
    {
        public int Compare(T x, T y)
        {
            return y.CompareTo(x);
        }
    }
}
