/*
 * Represents a candidate table cell as an outer rectangle with four border depths, and orders such
 * candidates beneath a given cell. GraphicalCell keeps the GeowordStore and TableParams it was
 * built with. On the first read of Value or GetInnerZone it asks the store to construct a
 * TableCell for its zone, then caches that result and reuses it for the text and inner zone.
 * NumAlternatives and the Temp properties are plain slots set from outside and read by the
 * comparers. GraphicalCellComparerGeo ranks candidates by how well they line up under its
 * cellAbove, then by depth, height match and position.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ZENRATOR.Table
{
    public class GraphicalCell
    {

        #region classdata

        private GeowordStore store;

        private readonly TableParams parameters;

        /// <summary>
        /// Lazily built by Finish and cached, so the store's ConstructCell is not repeated on later
        /// reads of Value or GetInnerZone.
        /// </summary>
        private TableCell cell;

        #endregion classdata

        #region ctrs

        /// <summary>
        /// Covers the store's whole zone with all four depths set to zero.
        /// </summary>
        public GraphicalCell(GeowordStore store, TableParams parameters)
            : this(store.Zone, store, 0, 0, 0, 0, parameters)
        {

        }

        public GraphicalCell(int x, int y, int width, int height, GeowordStore store, int depthLeft, int depthRight, int depthTop, int depthBottom, TableParams parameters):this(new Rectangle(x, y, width, height), store, depthLeft, depthRight, depthTop, depthBottom, parameters)
        {

        }
        
        private GraphicalCell(Rectangle zone, GeowordStore store, int depthLeft, int depthRight, int depthTop, int depthBottom, TableParams parameters)
        {
            Zone = zone;
            DepthLeft = depthLeft;
            DepthRight = depthRight;
            DepthTop = depthTop;
            DepthBottom = depthBottom;
            this.store = store;
            this.parameters = parameters;
        }

        #endregion ctrs

        #region props

        /// <summary>
        /// Largest of the four side depths; for example, depths 0, 2, 1, 0 give 2. DepthSum of the
        /// same values would be 3.
        /// </summary>
        public int Depth { get { return new[] { DepthLeft, DepthRight, DepthTop, DepthBottom }.Max(); } }

        public int DepthSum { get { return DepthLeft + DepthRight + DepthTop + DepthBottom; } }

        public int DepthLeft { get; private set; }

        public int DepthRight { get; private set; }

        public int DepthTop { get; private set; }

        public int DepthBottom { get; private set; }

        public bool Final { get; set; }

        public int NumAlternatives { get; set; }

        /// <summary>
        /// True for zero or one alternative, so a cell with no recorded alternatives also counts as
        /// secure.
        /// </summary>
        public bool IsSecure { get { return NumAlternatives <= 1; } }

        /// <summary>
        /// The Temp values are scores filled in by the caller before sorting with
        /// GraphicalCellComparerByQuality; nothing in this class computes them.
        /// </summary>
        public int TempHasExpectedNumericalSize { get; set; }

        public double TempOnExpectedHorPos { get; set; }

        public double TempVertOverlap { get; set; }

        public int TempRnd { get; set; }

        public Rectangle Zone { get; private set; }

        public string Value
        {
            get
            {
                // Reading Value can therefore call into the store the first time, including from
                // ToString.
                if (this.cell == null)
                {
                    Finish();
                }
                return this.cell.Value;
            }
        }

        #endregion props

        private void Finish()
        {
            // The column description and the remaining arguments are fixed placeholders; only Zone
            // and the parameters vary between cells.
            this.cell = this.store.ConstructCell(Zone, new ColumnDescription("dummy"), null, null, this.parameters, false);
        }

        /// <summary>
        /// clonen macht also alle cells „final“
        /// </summary>
        /// <returns></returns>
        public GraphicalCell Clone( )
        {
            // Copies zone, store, depths, parameters and Final, but not the cached TableCell,
            // NumAlternatives or the Temp scores. The clone therefore constructs its own TableCell
            // on first use.
            return new GraphicalCell(this.Zone, this.store, this.DepthLeft, this.DepthRight, this.DepthTop, this.DepthBottom, parameters) { Final = this.Final };
        }

        public Rectangle GetInnerZone()
        {
            if (this.cell == null)
            {
                Finish();
            }
            return this.cell.Zone;
        }

        public SeparatorLine[] GetBorders()
        {
            // The two edges at Zone.Left and Zone.Right get true, and the two at Top and Bottom
            // get false. Each edge carries the overall Depth, the maximum of the four, rather than
            // its own side's depth.
            return new[]
            {
                new SeparatorLine(true, this.Zone.Left, this.Zone.Top, this.Zone.Bottom, Depth, 0),
                new SeparatorLine(true, this.Zone.Right, this.Zone.Top, this.Zone.Bottom, Depth, 0),
                new SeparatorLine(false, this.Zone.Top, this.Zone.Left, this.Zone.Right, Depth, 0),
                new SeparatorLine(false, this.Zone.Bottom, this.Zone.Left, this.Zone.Right, Depth, 0)
            };
        }

        public override string ToString()
        {
            return this.Value.Replace('\n', ' ').Replace('\t', ' ');
        }
    }

    /// <summary>
    /// Sorts candidate cells so the best continuation of cellAbove comes first. Several keys call
    /// GetInnerZone, so sorting may construct the TableCell of each candidate and of cellAbove.
    /// </summary>
    public class GraphicalCellComparerGeo : IComparer<GraphicalCell>
    {
        private GraphicalCell cellAbove;

        private readonly int topLimit;

        private readonly int bottomLimit;

        /// <summary>
        /// Private so the comparer cannot exist without a cellAbove.
        /// </summary>
        private GraphicalCellComparerGeo()
        {

        }

        public GraphicalCellComparerGeo(GraphicalCell cellAbove, int topLimit, int bottomLimit)
        {
            this.cellAbove = cellAbove;
            this.topLimit = topLimit;
            this.bottomLimit = bottomLimit;
        }

        public int Compare(GraphicalCell a, GraphicalCell b)
        {
            double ahor = cellAbove.Zone.HorizontalOverlap(a.Zone);
            double bhor = cellAbove.Zone.HorizontalOverlap(b.Zone);
            // Arguments are swapped to give a descending order: the larger overlap with cellAbove
            // sorts first. HorizontalOverlap divides the shared width by the combined width, so it
            // goes negative for cells that lie side by side with a gap, and these sort last.
            int comp = bhor.CompareTo(ahor);
            if (comp == 0)
            {
                //because there could be nominal values that are deeper
                //than the maximum expected number depth, they are supposed
                //to be minor priority
                if (this.topLimit > int.MinValue && this.bottomLimit < int.MaxValue)
                {
                    // Depth is only used as a key when both limits differ from the
                    // int.MinValue/int.MaxValue sentinels; the shallower cell then wins.
                    comp = a.Depth.CompareTo(b.Depth);
                }
                if (comp == 0)
                {
                    //height different to expected height (of the cell above) is minor priority
                    //This is based on the observation that a „numeric column“ morally extends the description text above, while continuing one's own nominal descr. text is not that likely
                    int hDiffA = a.GetInnerZone().Height - cellAbove.GetInnerZone().Height;
                    if (hDiffA < 0)
                    {
                        hDiffA = -hDiffA;
                    }
                    // Absolute distance from the inner height of cellAbove. For example, with
                    // cellAbove at 20, heights 18 and 25 give 2 and 5, so the first candidate
                    // sorts ahead.
                    int hDiffB = b.GetInnerZone().Height - cellAbove.GetInnerZone().Height;
                    if (hDiffB < 0)
                    {
                        hDiffB = -hDiffB;
                    }
                    comp = hDiffA.CompareTo(hDiffB);
                    if (comp == 0)
                    {
                        //higher cells have a minor priority in order to avoid too tall cells for nominal columns
                        comp = a.Zone.Height.CompareTo(b.Zone.Height);
                        if (comp == 0)
                        {
                            // The final key makes the cell that starts higher on the page sort
                            // first.
                            comp = a.Zone.Top.CompareTo(b.Zone.Top);
                        }
                    }
                }
            }
            return comp;
        }
    }
}
