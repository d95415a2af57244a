/*
 * Orders geowords by ascending averaged centre-and-edge distance to one fixed rectangle, so the
 * nearest comes first.
 */
using System;
using System.Collections.Generic;

namespace ZENRATOR.Table
{
    public class GeowordComparerByDistance : IComparer<Geoword>
    {
        private readonly Rectangle center;

        public GeowordComparerByDistance(Rectangle center)
        {
            this.center = center;
        }

        public int Compare(Geoword a, Geoword b)
        {
            return a.GetDistanceToRectangle(center).CompareTo(b.GetDistanceToRectangle(center));
        }
    }
}
