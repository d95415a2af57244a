/*
 * Orders confusions by descending count after negating the counts of correct pairs (reference
 * equals result). All misclassifications therefore come before correct ones, and among correct
 * pairs the smaller count comes first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DrabeTix.Act.Core {
	public class CategoryConfusionCountComparer : IComparer<CategoryConfusion> {
		#region IComparer Members

		public int Compare(
			CategoryConfusion x, 
			CategoryConfusion y
		) {
			int xx = x.Count;
			if( x.ReferenceCategory == x.ResultCategory ) {
				xx = -xx;
			}
			int yy = y.Count;
			if( y.ReferenceCategory == y.ResultCategory ) {
				yy = -yy;
			}
			return yy.CompareTo(xx);	// descending
		}
		#endregion
	}
}
