/*
 * Orders rectangles by descending Percent, e.g. 40 before 25, and breaks ties by ascending
 * ToString text, which for RectangleResult is its Result string.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public class RectanglePercentComparer : IComparer<IRectangle>
    {
        #region IComparer<IRectangle> Members

        public int Compare(IRectangle x, IRectangle y)
        {
            IRectangle rx = x;
            IRectangle ry = y;
            if (Math.Abs(rx.Percent - ry.Percent) < 1e-15)
            {
                return x.ToString().CompareTo(y.ToString());
            }
            else
            {
                return ry.Percent.CompareTo(rx.Percent);
            }
        }

        #endregion
    }
}
