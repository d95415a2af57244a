/*
 * Orders candidate lines from best to worst by their Temp scores, following the same pattern as
 * the cell comparer. The keys are: higher TempHasExpectedNumericalSize, lower TempDepthSum, higher
 * TempVertOverlap and higher TempOnExpectedHorPos. Remaining ties go to the smaller Top, then the
 * smaller Bottom, then fewer cells.
 */
using System;
using System.Collections.Generic;

namespace ZENRATOR.Table
{
    public class GraphicalLineComparerByQuality : IComparer<GraphicalLine>
    {
        public int Compare(GraphicalLine a, GraphicalLine b)
        {
            // b is compared with a, so larger scores come first.
            int comp = b.TempHasExpectedNumericalSize.CompareTo(a.TempHasExpectedNumericalSize);
            if (comp == 0)
            {
                comp = a.TempDepthSum.CompareTo(b.TempDepthSum);
                if (comp == 0)
                {
                    comp = b.TempVertOverlap.CompareTo(a.TempVertOverlap);
                    if (comp == 0)
                    {
                        comp = b.TempOnExpectedHorPos.CompareTo(a.TempOnExpectedHorPos);
                        if (comp == 0)
                        {
                            comp = a.Top.CompareTo(b.Top);
                            if (comp == 0)
                            {
                                comp = a.Bottom.CompareTo(b.Bottom);
                                if (comp == 0)
                                {
                                    comp = a.NumCells.CompareTo( b.NumCells );
                                }
                            }
                        }
                    }
                }
            }
            return comp;
        }
    }
}
