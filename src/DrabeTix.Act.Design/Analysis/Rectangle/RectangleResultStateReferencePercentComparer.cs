/*
 * Groups rectangles by ascending State and, within one state, orders them by descending Percent,
 * so each state's largest share comes first.
 */
using System.Collections.Generic;

using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public class RectangleResultStateReferencePercentComparer : IComparer<IRectangle>
    {
        #region IComparer<IRectangle> Members

        public int Compare(IRectangle x, IRectangle y)
        {
            IRectangle rx = x;
            IRectangle ry = y;
            if (rx.State == ry.State)
            {
                return ry.Percent.CompareTo(rx.Percent);
            }
            else
            {
                return rx.State.CompareTo(ry.State);
            }
        }

        #endregion
    }
}
