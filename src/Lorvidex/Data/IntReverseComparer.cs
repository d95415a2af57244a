/*
 * Sorts integers in descending order by negating the default comparison: Compare(2, 5) is
 * positive, so 5 comes before 2.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
#endregion


namespace Lorvidex.Data
{
    public class IntReverseComparer : IComparer<int>
    {
        #region IComparer Member
        public int Compare(int i1, int i2)
        {
            return i1.CompareTo(i2)*-1;

        }
        #endregion
    }
}
