/*
 * Pairs a feature index with a float score: the natural order sorts by score, while
 * FeatureSortIndex orders by index, so a list of them can be sorted either way.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Act.Core
{
    internal class FeatureSort : IComparable<FeatureSort>
    {
        private int featureIndex;
        private float sortValue;

        internal int FeatureIndex
        {
            get { return featureIndex; }
            set { featureIndex = value; }
        }

        internal float SortValue
        {
            get { return sortValue; }
            set { sortValue = value; }
        }

        #region IComparable<FeatureSort> Members

        public int CompareTo(FeatureSort other)
        {
            // Equal scores compare as 0, so sorting by score gives no defined order among ties.
            return SortValue.CompareTo(other.SortValue);
        }



        #endregion
    }

    internal class FeatureSortIndex : IComparer<FeatureSort>
    {
        #region IComparer<FeatureSort> Members

        public int Compare(FeatureSort x, FeatureSort y)
        {
            FeatureSort a = (FeatureSort)x;
            FeatureSort b = (FeatureSort)y;

            return a.FeatureIndex.CompareTo(b.FeatureIndex);
        }

        #endregion
    }
}
