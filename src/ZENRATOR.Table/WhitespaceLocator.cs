/*
 * Splits a page area top-down into nested cells along blank gaps between word boxes, and merges
 * cell borders into separator lines. In each round, every cell from the previous round is cut into
 * a grid at the gaps kept after ranking. The sub-cells that still hold word boxes become the next
 * round's input. Borders of all sub-cells so far are merged per orientation, and their positions
 * go to gap detection in later rounds. Merging and crossing counting change SeparatorLine objects
 * in place.
 */
using ZENRATOR.Table;

namespace ZENRATOR.Table
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;

    public class WhitespaceLocator
    {
        /// <summary>
        /// Runs at most TopDownMaxRecursions rounds and stops early when a round yields no
        /// sub-cells. The result holds the sub-cells of every round, so a cell and its own
        /// sub-cells both appear, but the page area does not. For example, 4 cells that split into
        /// 2 each give 4 + 8 = 12.
        /// </summary>
        public static GraphicalCell[] Subdivide(GraphicalCell pageArea, GeowordStore store, TableParams parameters)
        {
            Geoword[] geowords = store.Geowords;
            // Only the rectangles are used to find gaps; the store is passed on to build new
            // cells.
            Rectangle[] geoZones = geowords.Select(x => x.Zone).ToArray();
            List<GraphicalCell> leaves = new List<GraphicalCell>();
            List<GraphicalCell> leafCandidates = new List<GraphicalCell> { pageArea };
            List<SeparatorLine> separatorsSoFarHorizontal = new List<SeparatorLine>();
            List<SeparatorLine> separatorsSoFarVertical = new List<SeparatorLine>();
            for (int recursion = 0; recursion < parameters.TopDownMaxRecursions && leafCandidates.Any(); ++recursion)
            {
                List<GraphicalCell> subcellsCurrentRecursion = new List<GraphicalCell>();
                foreach (var leafCandidate in leafCandidates)
                {
                    // Every candidate in one round sees the same offsets, taken from the
                    // separators merged after the previous round.
                    List<int> separatorsHorizontalOffsets = separatorsSoFarHorizontal.Select(x => x.Position).ToList();
                    List<int> separatorsVerticalOffsets = separatorsSoFarVertical.Select(x => x.Position).ToList();
                    List<GraphicalCell> subcells = Subdivide(leafCandidate, store, geoZones, separatorsHorizontalOffsets, separatorsVerticalOffsets, parameters);
                    subcellsCurrentRecursion.AddRange(subcells);
                }
                // An empty round ends the loop before leaves or separators change.
                if (!subcellsCurrentRecursion.Any())
                {
                    break;
                }
                leaves.AddRange(subcellsCurrentRecursion);
                // This round's borders are merged together with the earlier separators, so lines
                // at one Position that contain or continue each other collapse into one.
                var allBorders = subcellsCurrentRecursion.SelectMany(x => x.GetBorders());
                var newHorizontalSeparators = allBorders.Where(x => ! x.Vertical).Concat(separatorsSoFarHorizontal).ToList();
                var newVerticalSeparators = allBorders.Where(x => x.Vertical).Concat(separatorsSoFarVertical).ToList();
                separatorsSoFarHorizontal = MergeSeparators(newHorizontalSeparators);
                separatorsSoFarVertical = MergeSeparators(newVerticalSeparators);
                leafCandidates = subcellsCurrentRecursion;
            }
            return leaves.ToArray();
        }
        /// <summary>
        /// Cuts one cell into a grid. With h horizontal and v vertical gaps, it builds (h+1)*(v+1)
        /// candidates; for example, 1 and 2 gaps give 6. A cell without gaps returns an empty list,
        /// which lets the outer loop end. Outer edges keep the father's depth for that side, and
        /// edges cut at a gap get father.Depth + 1.
        /// </summary>
        private static List<GraphicalCell> Subdivide(GraphicalCell father, GeowordStore store, Rectangle[] geowords, List<int> separatorsSoFarHor, List<int> separatorsSoFarVer, TableParams parameters)
        {
            List<GraphicalCell> result = new List<GraphicalCell>();
            // Word boxes outside the father cannot affect its gaps or sub-cells.
            geowords = geowords.Where(x => father.Zone.IntersectsWith(x)).ToArray();
            var whitespacesOfUncovered = ComputeGaps(father.Zone, geowords, separatorsSoFarHor, separatorsSoFarVer, parameters);
            if (whitespacesOfUncovered.Any())
            {
                whitespacesOfUncovered.Sort(new WhitespaceComparerByArea());
                // Only the first KeepNBest after the area ranking are kept, counted across both
                // orientations together.
                if (whitespacesOfUncovered.Count > parameters.KeepNBest)
                {
                    whitespacesOfUncovered.RemoveRange(parameters.KeepNBest, whitespacesOfUncovered.Count - parameters.KeepNBest);
                }
                var whitespacesHor = whitespacesOfUncovered.Where(x => x.Horizontal).ToList();
                whitespacesHor.Sort(new WhitespaceComparerByPosition());
                var whitespacesVer = whitespacesOfUncovered.Where(x => !x.Horizontal).ToList();
                whitespacesVer.Sort(new WhitespaceComparerByPosition());
                // Runs Count + 1 times: band hor lies between gap hor-1 and gap hor. The father's
                // top edge comes before the first gap and its bottom edge after the last.
                for (int hor = 0; hor <= whitespacesHor.Count; ++hor)
                {
                    int top = father.Zone.Top;
                    int topSepDepth = father.DepthTop;
                    if (hor > 0)
                    {
                        // Center is an offset from the father's edge, matching the histogram index
                        // in ComputeGaps. With Top 100 and centers 20 and 50, the bands are
                        // 100-120, 120-150 and 150 to Bottom.
                        top += whitespacesHor[hor - 1].Center;
                        topSepDepth = father.Depth + 1;
                    }
                    int bottom = father.Zone.Bottom;
                    int bottomSepDepth = father.DepthBottom;
                    if (hor < whitespacesHor.Count)
                    {
                        bottom = father.Zone.Top + whitespacesHor[hor].Center;
                        bottomSepDepth = father.Depth + 1;
                    }
                    for (int ver = 0; ver <= whitespacesVer.Count; ++ver)
                    {
                        int left = father.Zone.Left;
                        int leftSepDepth = father.DepthLeft;
                        if (ver > 0)
                        {
                            left += whitespacesVer[ver - 1].Center;
                            leftSepDepth = father.Depth + 1;
                        }
                        int right = father.Zone.Right;
                        int rightSepDepth = father.DepthRight;
                        if (ver < whitespacesVer.Count)
                        {
                            right = father.Zone.Left + whitespacesVer[ver].Center;
                            rightSepDepth = father.Depth + 1;
                        }
                        GraphicalCell subCell = new GraphicalCell(left, top, right - left, bottom - top, store, leftSepDepth, rightSepDepth, topSepDepth, bottomSepDepth, parameters);
                        // Empty grid cells are dropped, so fewer than (h+1)*(v+1) cells may be
                        // returned.
                        if (geowords.Any(gw => gw.IntersectsWith(subCell.Zone)))
                        {
                            result.Add(subCell);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Marks each row and each column of the zone that any word box covers. Blank runs of rows
        /// become horizontal gaps and blank runs of columns become vertical gaps.
        /// </summary>
        private static List<Whitespace> ComputeGaps(Rectangle zone, Rectangle[] geowords, List<int> separatorsSoFarHor, List<int> separatorsSoFarVer, TableParams parameters)
        {
            // Zones no larger than TopDownMinGap in either direction are not split.
            if (zone.Height <= parameters.TopDownMinGap || zone.Width <= parameters.TopDownMinGap)
            {
                return new List<Whitespace>();
            }
            bool[] geoHistogramHor = new bool[zone.Height];
            bool[] geoHistogramVer = new bool[zone.Width];

            foreach (var geoZone in geowords)
            {
                // Clipping to the zone keeps line - zone.Top and col - zone.Left inside the
                // arrays.
                var zoneIntersect = Rectangle.Intersect(zone, geoZone);
                if (!zoneIntersect.IsEmpty)
                {
                    int bottom = zoneIntersect.Bottom;
                    for (int line = zoneIntersect.Top; line < bottom; ++line)
                    {
                        geoHistogramHor[line - zone.Top] = true;
                    }
                    int right = zoneIntersect.Right;
                    for (int col = zoneIntersect.Left; col < right; ++col)
                    {
                        geoHistogramVer[col - zone.Left] = true;
                    }
                }
            }
            var result = new List<Whitespace>();
            ComputeGaps(zone, geoHistogramHor, true, result, separatorsSoFarHor, parameters);
            ComputeGaps(zone, geoHistogramVer, false, result, separatorsSoFarVer, parameters);
            return result;
        }
        /// <summary>
        /// Reports only blank runs between two occupied runs; blank space before the first or after
        /// the last occupied entry is skipped. For [F,T,F,F,T,F], a gap opens at 2 and
        /// Whitespace(2, 4) is added at 4, with the start inclusive and the end exclusive. Index 5
        /// is ignored.
        /// </summary>
        private static void ComputeGaps(Rectangle zone, bool[] histogram, bool horizontal, List<Whitespace> gaps, List<int> separatorsSoFar, TableParams parameters)
        {
            bool encounteredValue = false;
            int startGap = -1;
            for (int x = 0; x < histogram.Length; ++x)
            {
                if (histogram[x])
                {
                    if (!encounteredValue)
                    {
                        encounteredValue = true;
                    }
                    else
                    {
                        // A startGap of -1 means no gap is open, so adjacent occupied entries add
                        // nothing.
                        if (startGap >= 0)
                        {
                            gaps.Add(new Whitespace(startGap, x, horizontal, zone, separatorsSoFar, parameters));
                            startGap = -1;
                        }
                    }
                }
                else if (encounteredValue && startGap == -1)
                {
                    startGap = x;
                }
            }
        }
        /// <summary>
        /// Tests each unordered pair once and increments both separators of every crossing pair.
        /// The counts add to any the separators already hold.
        /// </summary>
        public static void CountCrossings(SeparatorLine[] separators)
        {
            for (int x = 0; x < separators.Length; ++x)
            {
                for (int y = x + 1; y < separators.Length; ++y)
                {
                    if (separators[x].Crosses(separators[y]))
                    {
                        separators[x].IncrementCrossingPoints();
                        separators[y].IncrementCrossingPoints();
                    }
                }
            }
        }
        /// <summary>
        /// Merges the given separators into the smallest possible amount of separators by combining all separators that are on top of each other.
        /// </summary>
        /// <returns>the merged separators.</returns>
        public static List<SeparatorLine> MergeSeparators(List<SeparatorLine> separators)
        {
            // Sorts the caller's list in place. The new list that is returned holds the surviving
            // instances, some with a changed Depth or End.
            separators.Sort(new SeparatorLineComparer());
            separators = _MergeSeparators(separators);
            return separators;
        }
        /// <summary>
        /// Relies on the sort putting equal Positions next to each other. Each such run is merged
        /// on its own, and an empty input gives an empty list.
        /// </summary>
        private static List<SeparatorLine> _MergeSeparators(List<SeparatorLine> separators)
        {
            List<SeparatorLine> tmp = new List<SeparatorLine>(separators.Count);
            List<SeparatorLine> separatorsOfSamePosition = new List<SeparatorLine>();
            foreach (var currentSeparator in separators)
            {
                if (separatorsOfSamePosition.Any() && currentSeparator.Position != separatorsOfSamePosition[0].Position)
                {
                    MergeSeparatorsOfSamePosition(separatorsOfSamePosition);
                    tmp.AddRange(separatorsOfSamePosition);
                    separatorsOfSamePosition.Clear();
                }
                separatorsOfSamePosition.Add(currentSeparator);
            }
            // handle the last ones...
            MergeSeparatorsOfSamePosition(separatorsOfSamePosition);
            tmp.AddRange(separatorsOfSamePosition);
            return tmp;
        }
        /// <summary>
        /// Repeats passes until no pair at this position contains or continues another. The
        /// survivor takes the smaller Depth (for example, 2 and 3 give 2). An extended End can
        /// enable new merges, and each merge removes one element, so the recursion ends.
        /// </summary>
        private static void MergeSeparatorsOfSamePosition(List<SeparatorLine> separators)
        {
            bool merged = false;
            for (int i = 0; i < separators.Count; ++i)
            {
                for (int follower = i + 1; follower < separators.Count; ++follower)
                {
                    int bestDepth = separators[i].Depth < separators[follower].Depth ? separators[i].Depth : separators[follower].Depth;
                    if (separators[i].Contains(separators[follower]))
                    {
                        separators[i].Depth = bestDepth;
                        separators.RemoveAt(follower);
                        merged = true;
                        // Stepping back compares the entry that moved into this index.
                        --follower;
                    }
                    else if (separators[follower].Contains(separators[i]))
                    {
                        separators[follower].Depth = bestDepth;
                        separators.RemoveAt(i);
                        merged = true;
                        // With --i and break, the outer loop revisits this index, which now holds
                        // the next separator.
                        --i;
                        break;
                    }
                    else if (separators[i].Continues(separators[follower]))
                    {
                        // The follower keeps its start and takes i's End, and i is removed.
                        separators[follower].Depth = bestDepth;
                        separators[follower].End = separators[i].End;
                        separators.RemoveAt(i);
                        merged = true;
                        --i;
                        break;
                    }
                    else if (separators[follower].Continues(separators[i]))
                    {
                        // The mirror case: i keeps its start and takes the follower's End.
                        separators[i].Depth = bestDepth;
                        separators[i].End = separators[follower].End;
                        separators.RemoveAt(follower);
                        merged = true;
                        --follower;
                    }
                }
            }
            if (merged && separators.Count > 1)
            {
                MergeSeparatorsOfSamePosition(separators);
            }
        }
    }
}
