/*
 * Compares strings with string.Compare and negates the result when built for descending order, so
 * sorting through it reverses order.
 */
using System.Collections.Generic;

namespace DalmeVia.Common
{
    public class StringSorter : IComparer<string>
    {
        private bool asc;
        public StringSorter(bool ascending)
        {
            asc = ascending;
        }

        public int Compare(string a, string b)
        {
            int cmp = string.Compare(a, b);
            if (!asc)
                return cmp * (-1);
            else
                return cmp;
        }
    }
}
