/*
 * Groups one row of candidate cells, indexed by column, and measures how it fits the row above it.
 * A line may hold null entries; IsComplete reports whether it has none. Top and Bottom are derived
 * once in the constructor from the inner zones of the non-null cells, which triggers each cell's
 * lazy construction. The Temp scores are set from outside for GraphicalLineComparerByQuality, and
 * AvrgHorOverlap and GetAvrgHorDist expect every cell to be present.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;


namespace ZENRATOR.Table
{
    public class GraphicalLine
    {
        #region ctors

        public GraphicalLine(GraphicalCell[] cells)
            : this(cells, false)
        {
        }

        public GraphicalLine(GraphicalCell[] cells, bool confirmed)
        {
            this.Cells = cells;
            this.Confirmed = confirmed;
            // Computing limits here calls GetInnerZone on every non-null cell, so building a line
            // constructs their TableCells.
            ComputeLimits();
        }

        #endregion ctors

        #region props

        public GraphicalCell[] Cells { get; private set; }

        public bool Confirmed { get; private set; }

        public bool IsComplete { get { return !Cells.Any(x => x == null); } }

        public int NumCells { get { return this.Cells.Length; } }

        public int Top { get; private set; }

        public int Bottom { get; private set; }

        public int TempDepthSum { get; set; }

        public int TempHasExpectedNumericalSize { get; set; }

        public double TempOnExpectedHorPos { get; set; }

        public double TempVertOverlap { get; set; }

        #endregion props

        /// <summary>
        /// Compares column i with column i of lineAbove, so lineAbove needs at least as many cells
        /// and no nulls. For each column it keeps the larger of the outer-zone and inner-zone
        /// overlaps, then averages them. For example, 0.9 and 0.5 in two columns give 0.7. An empty
        /// Cells array yields 0.0/0, which is NaN.
        /// </summary>
        public double AvrgHorOverlap(GraphicalLine lineAbove)
        {
            var ret = 0.0;
            for (int i = 0; i < Cells.Length; i++)
            {
                double outerOverlap = Cells[i].Zone.HorizontalOverlap(lineAbove.Cells[i].Zone);
                double innerOverlap = Cells[i].GetInnerZone().HorizontalOverlap(lineAbove.Cells[i].GetInnerZone());
                ret += outerOverlap > innerOverlap ? outerOverlap : innerOverlap;
            }
            return ret / this.Cells.Length;
        }

        private void ComputeLimits()
        {
            // Start from the extremes so the first cell sets both bounds. If every cell is null,
            // Top stays int.MaxValue and Bottom stays int.MinValue.
            Top = int.MaxValue;
            Bottom = int.MinValue;
            foreach (var cell in this.Cells)
            {
                if (cell != null)
                {
                    Rectangle innerZone = cell.GetInnerZone();
                    RestrictTop(innerZone.Top);
                    RestrictBottom(innerZone.Bottom);
                }
            }
        }

        /// <summary>
        /// obj must be a GraphicalLine. Null slots must coincide, and the other slots are compared
        /// with GraphicalCell.Equals. GraphicalCell does not override Equals, so this means the
        /// same cell instances.
        /// </summary>
        public override bool Equals(object obj)
        {
            GraphicalLine glObj = (GraphicalLine)obj;
            if (this.NumCells != glObj.NumCells)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.NumCells; i++)
                {
                    if (this.Cells[i] == null)
                    {
                        if (glObj.Cells[i] != null)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (glObj.Cells[i] == null)
                        {
                            return false;
                        }
                        else
                        {
                            if (!this.Cells[i].Equals(glObj.Cells[i]))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Averages the padding between outer and inner zones at the internal column boundaries.
        /// The first cell's left gap and the last cell's right gap are excluded. For example, with
        /// two cells where cell 0 has a right gap of 4 and cell 1 a left gap of 5, the average is
        /// 4.5. Math.Round rounds that to the even value 4. A single-cell line gives 0.
        /// </summary>
        public int GetAvrgHorDist()
        {
            var distances = new List<int>( );
            for (int i = 0; i < NumCells; i++)
            {
                Rectangle innerZone = Cells[i].GetInnerZone();
                if (i > 0)
                {
                    distances.Add(innerZone.Left - Cells[i].Zone.Left);
                }

                if (i < NumCells - 1)
                {
                    distances.Add(Cells[i].Zone.Right - innerZone.Right);
                }
            }

            if (distances.Any())
            {
                return (int)Math.Round(distances.Average());
            }
            return 0;
        }

        /// <summary>
        /// Only ever widens the span upward; a larger value leaves Top unchanged.
        /// </summary>
        public void RestrictTop(int value)
        {
            if (value < this.Top)
            {
                this.Top = value;
            }
        }

        public void RestrictBottom(int value)
        {
            if (value > this.Bottom)
            {
                this.Bottom = value;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder( );
            foreach (GraphicalCell cell in Cells)
            {
                if (cell != null)
                {
                    sb.Append(cell.Value);
                }

                // The separator is appended even for null cells, so columns keep their position in
                // the text.
                sb.Append("  ");
            }
            return sb.ToString();
        }
    }
}
