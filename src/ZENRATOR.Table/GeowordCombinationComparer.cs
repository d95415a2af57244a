/*
 * Sorts geoword combinations by ascending Dist, then by number of geowords, then by zone top,
 * left, height and width, all ascending.
 */
using System.Collections.Generic;

namespace ZENRATOR.Table
{
    public class GeowordCombinationComparer : IComparer<GeowordCombination>
    {
        public int Compare(GeowordCombination a, GeowordCombination b)
        {
            /* the most important parameter is Dist !
             * the minimal distance ===> cells are more probable
             */

            int res = a.Dist.CompareTo(b.Dist);

            if (res == 0)
            {
                // Among equal distances, the combination built from fewer geowords sorts first;
                // the zone fields break any remaining ties.
                res = a.Geowords.Length.CompareTo(b.Geowords.Length);

                if (res == 0)
                {
                    res = a.Zone.Top.CompareTo(b.Zone.Top);

                    if (res == 0)
                    {
                        res = a.Zone.Left.CompareTo(b.Zone.Left);
                        if (res == 0)
                        {
                            res = a.Zone.Height.CompareTo(b.Zone.Height);
                            if (res == 0)
                            {
                                res = a.Zone.Width.CompareTo(b.Zone.Width);
                            }
                        }
                    }
                }
            }
            return res;
        }
    }
}
