/*
 * Orders candidate cells from best to worst using the scores stored on each GraphicalCell. The
 * keys are: higher TempHasExpectedNumericalSize, then lower DepthSum, higher TempVertOverlap and
 * higher TempOnExpectedHorPos. Remaining ties go to the leftmost cell, then the topmost, then the
 * narrower one.
 */
using System;
using System.Collections.Generic;

namespace ZENRATOR.Table
{
    public class GraphicalCellComparerByQuality : IComparer<GraphicalCell>
    {
        public int Compare(GraphicalCell a, GraphicalCell b)
        {
            // Swapped operands sort larger scores first; the Temp values must already be set,
            // since unset ones are all zero and fall through to the geometric keys.
            int comp = b.TempHasExpectedNumericalSize.CompareTo(a.TempHasExpectedNumericalSize);
            if (comp == 0)
            {
                comp = a.DepthSum.CompareTo(b.DepthSum);
                if (comp == 0)
                {
                    comp = b.TempVertOverlap.CompareTo(a.TempVertOverlap);
                    if (comp == 0)
                    {
                        comp = b.TempOnExpectedHorPos.CompareTo(a.TempOnExpectedHorPos);
                        if (comp == 0)
                        {
                            // Purely geometric tie-breakers follow.
                            comp = a.Zone.Left.CompareTo(b.Zone.Left);
                            if (comp == 0)
                            {
                                comp = a.Zone.Top.CompareTo(b.Zone.Top);
                                if (comp == 0)
                                {
                                    comp = a.Zone.Width.CompareTo(b.Zone.Width);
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
