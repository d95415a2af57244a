using System;
using System.Collections.Generic;

namespace ZENRATOR.Table
{
    /// <summary>
    /// This comparer is used to order Geowords left to right, top to bottom 
    /// (for creating a string representation in the way it is read in a text document)
    /// </summary>
    public class GeowordComparerByPosition : IComparer<Geoword>
    {
        private readonly TableParams parameters;
        public GeowordComparerByPosition(TableParams parameters)
        {
            this.parameters = parameters;
        }

        public int Compare(Geoword a, Geoword b)
        {
            // Words that overlap vertically are treated as one text line and ordered by horizontal
            // centre. Others are ordered by vertical centre. This can be non-transitive across
            // lines that overlap only partly.
            if (a.Zone.VerticalOverlap(b.Zone, parameters))
            {
                return a.Zone.HorCenter.CompareTo(b.Zone.HorCenter);
            }
            else
            {
                return a.Zone.VerCenter.CompareTo(b.Zone.VerCenter);
            }
        }
    }
}
