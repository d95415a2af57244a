/*
 * Keeps per-page layout data for a document and converts boxes between page coordinates and the
 * page-normalised frame. Shift and Unshift move a box by its page's HorShift and VerShift, and
 * Rotate and Unrotate turn it by the page's Angle in opposite directions. RedoImageRotation maps a
 * box back through the page's Orientation. Each method picks the page through Box.PageIndex and
 * returns a result built from box.Clone(). UnnormalizeGeometry chains the inverse steps in a fixed
 * order.
 */
using System.Collections.Generic;

namespace DrabeTix.Algorithms.TextSorter
{
    public class DocumentInformation
    {
        /// <summary>
        /// Indexed by Box.PageIndex; IsValid rejects any box whose index falls outside this list.
        /// </summary>
        private List<PageInformation> pages;
        private int maxRightBorder;
        private int maxBottomBorder;
        private int typicalHeight;

        public DocumentInformation()
        {
            pages = new List<PageInformation>();
            maxRightBorder = maxBottomBorder = 0;
            typicalHeight = 0;
        }

        public List<PageInformation> Pages
        {
            get
            {
                return pages;
            }
            set
            {
                pages = value;
            }
        }

        public int MaxRightBorder
        {
            get
            {
                return maxRightBorder;
            }
            set
            {
                maxRightBorder = value;
            }
        }

        public int MaxBottomBorder
        {
            get
            {
                return maxBottomBorder;
            }
            set
            {
                maxBottomBorder = value;
            }
        }

        public int TypicalHeight
        {
            get
            {
                return typicalHeight;
            }
            set
            {
                typicalHeight = value;
            }
        }

        /// <summary>
        /// Undoes the shift first, then the angle rotation, and only then reapplies the page
        /// orientation. A box without geometry or with an out-of-range page index comes back as an
        /// unchanged clone.
        /// </summary>
        public Box UnnormalizeGeometry(Box box)
        {
            Box result = box.Clone();
            if (IsValid(box))
            {
                result = Unshift(result);
                result = Unrotate(result);
                result = RedoImageRotation(result);
            }
            return result;
        }

        /// <summary>
        /// Unlike the other conversions, this method does not call IsValid, so the page index must
        /// already be in range. Page width and height are the largest right and bottom positions
        /// plus the page's shifts. Example with pageW 800 and pageH 1000, for a box at Left 100,
        /// Top 200, 50 wide and 20 high: 90 gives Left 780, Top 100, 20 by 50; 180 gives Left 650,
        /// Top 780; 270 gives Left 200, Top 650, 20 by 50.
        /// </summary>
        public Box RedoImageRotation(Box box)
        {
            int pageIndex = box.PageIndex;
            int orientation = pages[pageIndex].Orientation;
            int pageW = pages[pageIndex].MaxRightPos + pages[pageIndex].HorShift;
            int pageH = pages[pageIndex].MaxBottomPos + pages[pageIndex].VerShift;
            Box result = box.Clone();

            switch (orientation)
            {
                case 90:
                    result.Left = pageH - box.Height - box.Top;
                    result.Top = box.Left;
                    result.Width = box.Height;
                    result.Height = box.Width;
                    break;

                case 180:
                    result.Left = pageW - box.Left - box.Width;
                    result.Top = pageH - box.Top - box.Height;
                    result.Width = box.Width;
                    result.Height = box.Height;
                    break;

                case 270:
                    result.Left = box.Top;
                    result.Top = pageW - box.Left - box.Width;
                    result.Width = box.Height;
                    result.Height = box.Width;
                    break;

                // Any orientation other than 90, 180 or 270, including 0, leaves the box as it is.
                default:
                    result = box.Clone();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Subtracts the page offsets, and Unshift adds the same amounts, so the two cancel for a
        /// valid box. Example: HorShift 30 and VerShift 10 move Left 100, Top 50 to Left 70, Top
        /// 40.
        /// </summary>
        public Box Shift(Box box)
        {
            Box result = box.Clone();
            if (IsValid(box))
            {
                result.Left -= pages[box.PageIndex].HorShift;
                result.Top -= pages[box.PageIndex].VerShift;
            }
            return result;
        }

        public Box Unshift(Box box) // let something shift back to where it was
        {
            Box result = box.Clone();
            if (IsValid(box))
            {
                result.Left += pages[box.PageIndex].HorShift;
                result.Top += pages[box.PageIndex].VerShift;
            }
            return result;
        }

        public Box Rotate(Box box)
        {
            Box result = box.Clone();
            if (IsValid(box))
            {
                // The angle is negated here and used as is in Unrotate, so applying both turns the
                // box back by the same amount.
                double angle = -pages[box.PageIndex].Angle;
                result.Rotate(angle);
            }
            return result;
        }

        public Box Unrotate(Box box) // let something rotate back to where it was
        {
            Box result = box.Clone();
            if (IsValid(box))
            {
                double angle = pages[box.PageIndex].Angle;
                result.Rotate(angle);
            }
            return result;
        }

        /// <summary>
        /// A negative index and an index at or past Pages.Count both fail, as does a box without
        /// geometry.
        /// </summary>
        public bool IsValid(Box box)
        {
            return box.HasGeometry() && box.PageIndex >= 0 && box.PageIndex < pages.Count;
        }
    }
}
