/*
 * Orders column models by descending Specifity, then puts those without a preconfigured regexp
 * first, then longer pattern text first, and finally orders by description name, so the most
 * specific model sorts to the front.
 */
using System.Collections.Generic;

namespace ZENRATOR.Table
{
    public class ColumnModelGlobalComparerBySpecifity : IComparer<ColumnModelGlobal>
    {
        public int Compare(ColumnModelGlobal a, ColumnModelGlobal b)
        {
            int res = b.Specifity.CompareTo(a.Specifity);
            if (res == 0)
            {
                res = a.Description.PreconfiguredRegexpAvailable.CompareTo(b.Description.PreconfiguredRegexpAvailable);
                if (res == 0)
                {
                    res = b.RegularExpression.ToString().Length.CompareTo(a.RegularExpression.ToString().Length);
                    if (res == 0)
                    {
                        res = a.Description.Name.CompareTo(b.Description.Name);
                    }
                }
            }
            return res;
        }
    }
}
