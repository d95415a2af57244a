/*
 * Keeps the positioned words of one page in a fixed order and indexes them in a coarse grid, so
 * that rectangle queries only scan the grid cells a rectangle touches. GetCell is the main path:
 * it collects words near an expanded prediction and keeps at most GeowordLimit of them closest to
 * the predicted rectangle. It then builds combinations of one to three words plus the words lying
 * mainly inside the prediction, scores every combination against a ColumnModel, and tries trimming
 * characters from either edge in CutCell. The four whitespace probes and
 * ExpandHorizontallyUntilGaps use the same grid. Init must run before any query; the parameterless
 * constructor leaves gridSize at zero and builds no grid, so candidate queries then find nothing
 * and whitespace probes return WhitespaceMax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZENRATOR.IntelligentNormalization;

namespace ZENRATOR.Table {

    public class GeowordStore {

        /// <summary>
        /// Distance in zone coordinates above which two words on one line are joined with a tab
        /// instead of a space. It is also the bound for ExpandHorizontallyUntilGaps, which only
        /// bridges gaps strictly smaller than it.
        /// </summary>
        private const int ShortlineGap = 100;

        /// <summary>
        /// Edge length of one square grid cell in zone coordinates. It stays zero only when Init
        /// was never called, and PrepareGetGeowordCandidates treats zero as having no grid.
        /// </summary>
        internal int gridSize;
        /// <summary>
        /// Indexed [column, row], counted from minX and minY in steps of gridSize. A word is listed
        /// in every cell its zone spans, so queries must remove duplicates; cells that no word
        /// touches stay null.
        /// </summary>
        private List<Geoword>[,] grid;

        /// <summary>
        /// Returns the left boundary for geowords in this store.
        /// </summary>
        internal int minX = Int32.MaxValue;
        /// <summary>
        /// Returns the top boundary for geowords in this store.
        /// </summary>
        internal int minY = Int32.MaxValue;
        /// <summary>
        /// Returns the right boundary for geowords in this store.
        /// </summary>
        internal int maxX = Int32.MinValue;
        /// <summary>
        /// Returns the bottom boundary for geowords in this store.
        /// </summary>
        internal int maxY = Int32.MinValue;


        /// <summary>
        /// Builds no grid and leaves Zone at its default value, so every grid query on this store
        /// finds no words.
        /// </summary>
        internal GeowordStore() {
            Geowords = new Geoword[0];
            PageNumber = 0;
        }


        public GeowordStore(Geoword[] geowords, int pageNumber, TableParams parameters) {
            PageNumber = pageNumber;
            Init(geowords, parameters.GridSize, parameters);
            // The margin shrinks to the smallest left or top word coordinate, so the zone does not
            // start left of or above 0 unless a word already does, and it is never negative.
            // Example: PageZoneMargin 20, minX 8 and minY 50 give margin 8 and a zone starting at
            // x 0 and y 42.
            int zoneMargin = parameters.PageZoneMargin;
            if (minX < zoneMargin) zoneMargin = minX;
            if (minY < zoneMargin) zoneMargin = minY;
            if (zoneMargin < 0) zoneMargin = 0;
            // Zone is the word bounding box grown by the margin on every side. With no words, minX
            // and maxX keep their start values, so the zone is left empty.
            if (Geowords.Length == 0) Zone = Rectangle.Empty;
            else Zone = new Rectangle(minX - zoneMargin, minY - zoneMargin, maxX - minX + 2 * zoneMargin, maxY - minY + 2 * zoneMargin);
        }


        /// <summary>
        /// Static factory that behaves exactly like the public constructor.
        /// </summary>
        public static GeowordStore Construct(Geoword[] geowords, int pageNumber, TableParams parameters) {
            return new GeowordStore(geowords, pageNumber, parameters);
        }


        public Geoword[] Geowords { get; private set; }
        public int PageNumber { get; private set; }
        public Rectangle Zone { get; private set; }


        /// <summary>
        /// Orders the words, numbers them, computes the bounds and then fills the grid; the grid
        /// dimensions depend on the bounds, so this order of steps matters.
        /// </summary>
        internal void Init(Geoword[] geowords, int gridSize, TableParams parameters) {
            List<Geoword> lGeowords = geowords.ToList();
            lGeowords.Sort(new GeowordComparerByPosition(parameters));
            Geowords = lGeowords.ToArray();
            // PositionInStore must equal the index in Geowords: DetermineLeftKeys reads
            // neighbouring words by it, and GetGeowordCandidates uses it as a slot to drop
            // duplicates.
            for (int i = 0; i < Geowords.Length; i++) {
                Geowords[i].PositionInStore = i;
            }
            // The bounds fields are not reset before GetMinMaxValues, so a second Init call keeps
            // extremes from the words of the earlier call.
            this.gridSize = gridSize;
            GetMinMaxValues();
            // One column per started gridSize step of the span: minX 100, maxX 1050 and gridSize
            // 100 give 950 / 100 + 1 = 10 columns, indices 0 to 9.
            int numIndices1 = GetGridRowOrColumn(maxX, minX) + 1;
            int numIndices2 = GetGridRowOrColumn(maxY, minY) + 1;
            grid = new List<Geoword>[numIndices1, numIndices2];
            foreach (Geoword geoword in Geowords) {
                EntryToGrid(geoword);
            }
        }


        /// <summary>
        /// Registers the combination made by every filtered word lying mainly inside the bounding
        /// box of subset, keyed by the bitmask of those words, so two subsets whose boxes capture
        /// the same words give one entry. Example: picking words 0 and 2 when word 1 lies mainly
        /// between them yields mask 0b111 = 7. The list is a shared buffer whose contents are
        /// copied into the combination, and numValidCombis rises only when an empty slot is filled.
        /// </summary>
        private int AddIfNew(Geoword[] geowords, Geoword[] subset, Geoword[] enlargedSet, List<Geoword> list, GeowordCombination[] combinations, ColumnDescription colDescription, TableParams parameters, ref int numValidCombis) {
            Rectangle zone = GetCircumscribingZoneFromGeowords(subset);
            int idx = GetGeowordsInRectangle(list, geowords, zone);
            if (combinations[idx] == null) {
                GeowordCombination combi1 = new GeowordCombination(list.ToArray(), enlargedSet, zone, colDescription, this, false, parameters);
                combinations[idx] = combi1;
                numValidCombis++;
            }
            return idx;
        }

        /// <summary>
        /// Widens the four bounds fields to cover every word's zone; with no words they keep their
        /// starting extremes.
        /// </summary>
        private void GetMinMaxValues() {
            foreach (Geoword geoword in Geowords) {
                if (geoword.Zone.Left < minX)
                    minX = geoword.Zone.Left;
                if (geoword.Zone.Right > maxX)
                    maxX = geoword.Zone.Right;
                if (geoword.Zone.Top < minY)
                    minY = geoword.Zone.Top;
                if (geoword.Zone.Bottom > maxY)
                    maxY = geoword.Zone.Bottom;
            }
        }


        /// <summary>
        /// Adds the word to each cell of the inclusive column and row ranges its zone spans.
        /// Example: minX 0, gridSize 100, Left 150 and Right 320 give columns 1 to 3.
        /// </summary>
        private void EntryToGrid(Geoword geoword) {
            int left = GetGridRowOrColumn(geoword.Zone.Left, minX);
            int right = GetGridRowOrColumn(geoword.Zone.Right, minX);
            int top = GetGridRowOrColumn(geoword.Zone.Top, minY);
            int bottom = GetGridRowOrColumn(geoword.Zone.Bottom, minY);
            for (int i = left; i <= right; i++) {
                for (int n = top; n <= bottom; n++) {
                    if (grid[i, n] == null) grid[i, n] = new List<Geoword>();
                    grid[i, n].Add(geoword);
                }
            }
        }


        /// <summary>
        /// Returns the values of the one and two words preceding from in store order, or null where
        /// there is none. from must carry a PositionInStore set by this store's Init.
        /// </summary>
        public void DetermineLeftKeys(Geoword from, out string leftKey, out string leftKey2) {
            leftKey = null;
            leftKey2 = null;
            if (from.PositionInStore > 0) {
                leftKey = Geowords[from.PositionInStore - 1].Value;
                if (from.PositionInStore > 1) {
                    leftKey2 = Geowords[from.PositionInStore - 2].Value;
                }
            }
        }


        /// <summary>
        /// A bottom edge is top plus height, so the two spreads are combined as for a sum of
        /// independent values: the root of the sum of squares. Example: 3 and 4 give 5.
        /// </summary>
        public static double EstimateStdDevCellBottom(double stdDevCellTop, double stdDevCellHeight) {
            return Math.Sqrt(stdDevCellTop * stdDevCellTop + stdDevCellHeight * stdDevCellHeight);
        }


        /// <summary>
        /// Collects words that intersect expanded, lie between topLimit and bottomLimit and are not
        /// wholly inside any exclude zone, then picks the best cell near predicted. The store
        /// argument, not this, is what the cost functions measure whitespace against.
        /// </summary>
        public TableCell GetCell(Rectangle predicted, Rectangle expanded, double stdDevLeft, double stdDevRight, double stdDevTop, Rectangle[] excludeZones, ColumnModel colModel, GeowordStore store, TableParams parameters, int topLimit = int.MinValue, int bottomLimit = int.MaxValue) {
            Geoword[] expandedCells = GetGeowordCandidates(expanded, parameters, excludeZones, topLimit, bottomLimit);

            return GetCell(expandedCells, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters);
        }


        /// <summary>
        /// Returns null when there are no words or no combinations. Two winners are kept: the best
        /// by full costs, and the best by the costs that cover only position, both left keys and
        /// whitespace above and below.
        /// </summary>
        internal TableCell GetCell(Geoword[] geowords, Rectangle predicted, double stdDevLeft, double stdDevRight, double stdDevTop, ColumnModel colModel, GeowordStore store, TableParams parameters) {

            if (geowords.Length == 0) return null;
            // Keeps at most GeowordLimit words, the ones nearest predicted;
            // GetAllGeowordCombinations indexes its slot array by bit positions in this array, so
            // the limit is required.
            Geoword[] filteredByDist = FilterGeowordCandidates(geowords, predicted, parameters);
            GeowordCombination[] combinations = GetAllGeowordCombinations(predicted, geowords, filteredByDist, colModel.Description, parameters);
            if (combinations.Length == 0) return null;

            GeowordCombination bestCombination;
            GeowordCombination bestCombBeforeCut;
            GetBestGeowordCombination(combinations, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters, out bestCombination, out bestCombBeforeCut);
            TableCell bestCell = bestCombination.Cell;
            TableCellCosts costs;
            bestCell = CutCell(bestCell, bestCombination, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters, out costs);

            // Both winners go through CutCell; the before-cut winner is cut and compared only when
            // it covers a different zone, and it replaces the first result when its trimmed costs
            // compare lower.
            if (bestCombBeforeCut.Zone != bestCombination.Zone) {
                TableCell bestCellBeforeCut = bestCombBeforeCut.Cell;
                TableCellCosts costsBeforeCut;
                bestCellBeforeCut = CutCell(bestCellBeforeCut, bestCombBeforeCut, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters, out costsBeforeCut);
                int costComparisonResult = costsBeforeCut.CompareTo(costs, true);
                if (costComparisonResult < 0) bestCell = bestCellBeforeCut;
            }

            return bestCell;
        }


        /// <summary>
        /// Builds a cell from the words intersecting zone, starting from an empty cell with the
        /// given keys and index -1.
        /// </summary>
        public TableCell ConstructCell(Rectangle zone, ColumnDescription descr, string leftKey, string leftKey2, TableParams parameters, bool allowCut) {
            Geoword[] candidates = GetGeowordCandidates(zone, parameters, new Rectangle[] { }, Int32.MinValue, Int32.MaxValue);
            TableCell cell = new TableCell(Rectangle.Empty, String.Empty, descr, leftKey, leftKey2, -1);
            return ConstructCell(candidates, zone, cell, parameters, allowCut);
        }


        /// <summary>
        /// With allowCut, each word is clipped to zone by Intersect and kept when the clipped part
        /// has a zone and text, so words crossing the border contribute only their inside part.
        /// Without it, whole words are kept only when mainly inside. Normalize then receives all
        /// the given words, not only those kept.
        /// </summary>
        public TableCell ConstructCell(Geoword[] geowords, Rectangle zone, TableCell cell, TableParams parameters, bool allowCut = true) {
            List<Geoword> containedAndSplit = new List<Geoword>(geowords.Length);
            foreach (Geoword gw in geowords) {
                if (allowCut) {
                    Geoword cut = gw.Intersect(zone);
                    if (!cut.Zone.IsEmpty && cut.Value.Length > 0) containedAndSplit.Add(cut);
                }
                else {
                    if (gw.Zone.MainlyInRectangle(zone)) containedAndSplit.Add(gw);
                }
            }
            cell = ConstructCell(containedAndSplit, cell, parameters);
            cell.Normalize(geowords);
            return cell;
        }


        /// <summary>
        /// Grows the cell from its top-left corner toward rightLimit and bottomLimit, but at most
        /// to MaxExpansion times its current size. Example: width 80, MaxExpansion 1.5 and
        /// rightLimit 200 past the left edge give width 120. Words are then taken whole, and only
        /// when mainly inside.
        /// </summary>
        public TableCell ConstructExpandedCell(TableCell cell, int rightLimit, int bottomLimit, TableParams parameters) {
            int width = rightLimit - cell.Zone.Left;
            if (width * 1.0 > cell.Zone.Width * parameters.MaxExpansion)
                width = (int)(cell.Zone.Width * parameters.MaxExpansion);
            int height = bottomLimit - cell.Zone.Top;
            if (height * 1.0 > cell.Zone.Height * parameters.MaxExpansion)
                height = (int)(cell.Zone.Height * parameters.MaxExpansion);
            Rectangle expandedZone = new Rectangle(cell.Zone.Left, cell.Zone.Top, width, height);
            return ConstructCell(expandedZone, cell.ColumnDescription, cell.LeftKey, cell.LeftKey2, parameters, false);
        }


        /// <summary>
        /// Takes the words mainly overlapping zone. If the zone of one such word, inflated by
        /// CellTolerance, contains the whole zone, the cell is that word alone and scanning stops;
        /// otherwise the cell joins all of them. Both left keys stay null.
        /// </summary>
        public TableCell ConstructExpandedCell(Rectangle zone, ColumnDescription descr, TableParams parameters) {
            Geoword[] candidates = GetGeowordCandidates(zone, parameters, new Rectangle[] { }, Int32.MinValue, Int32.MaxValue);
            TableCell cell = new TableCell(Rectangle.Empty, String.Empty, descr, null, null, -1);
            List<Geoword> containedAndSplit = new List<Geoword>(candidates.Length);
            foreach (Geoword gw in candidates) {
                if (gw.Zone.MainlyOverlapping(zone)) {
                    if (gw.Zone.Inflate(parameters.CellTolerance).Contains(zone)) {
                        List<Geoword> l = new List<Geoword> { gw };
                        return ConstructCell(l, cell, parameters);
                    }
                    else {
                        containedAndSplit.Add(gw);
                    }
                }
            }
            return ConstructCell(containedAndSplit, cell, parameters);
        }


        /// <summary>
        /// Sorts the list in place by position and appends each word with a separator chosen
        /// against the previous word: newline when the two do not overlap vertically, tab when they
        /// share a line with a gap above ShortlineGap, otherwise space.
        /// </summary>
        private static TableCell ConstructCell(List<Geoword> geowords, TableCell cell, TableParams parameters) {
            geowords.Sort(new GeowordComparerByPosition(parameters));
            for (int i = 0; i < geowords.Count; i++) {
                char separator = ' ';
                if (i > 0) {
                    if (!geowords[i - 1].Zone.VerticalOverlap(geowords[i].Zone, parameters)) {
                        separator = '\n';
                    }
                    else if (geowords[i - 1].Zone.Right < geowords[i].Zone.Left - ShortlineGap) {
                        separator = '\t';
                    }
                }
                cell = cell.Union(geowords[i], separator);
            }
            return cell;
        }


        /// <summary>
        /// Scores a cell with no cost bound and no precomputed top likelihood, discarding the
        /// before-cut costs.
        /// </summary>
        private static TableCellCosts ComputeCellCosts(TableCell cell, Rectangle predicted, double stdDevLeft, double stdDevRight, double stdDevTop, ColumnModel colModel, GeowordStore store, TableParams parameters) {
            TableCellCosts costsBeforeCut;
            return ComputeCellCosts(cell, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters, null, null, out costsBeforeCut);
        }


        /// <summary>
        /// Each feature adds the reciprocal of a likelihood, so likelihood 0.25 costs 4 and
        /// likelihood 0 gives positive infinity. As soon as an Add call on costs returns false, the
        /// method returns null. costsBeforeCut collects position, both keys and whitespace above
        /// and below, and it is complete before the first possible null return, so callers may use
        /// it even when the result is null.
        /// </summary>
        private static TableCellCosts ComputeCellCosts(TableCell cell, Rectangle predicted, double stdDevLeft, double stdDevRight, double stdDevTop, ColumnModel colModel, GeowordStore store, TableParams parameters, TableCellCosts bestCostsSoFar, double? topLikelihood, out TableCellCosts costsBeforeCut) {
            // bool.CompareTo ranks true above false, and an unknown normalizability counts as true
            // here. A bound taken from a non-normalizable best is therefore dropped when this cell
            // is normalizable, and the cell is scored without a limit.
            if (bestCostsSoFar != null && (cell.IsNormalizable ?? true).CompareTo(bestCostsSoFar.IsNormalizableBool) > 0) {
                bestCostsSoFar = null;
            }

            // The limit passed to TableCellCosts is the best total so far, or infinity when there
            // is none.
            double limit = (bestCostsSoFar == null) ? Double.PositiveInfinity : bestCostsSoFar.Costs;

            TableCellCosts costs = new TableCellCosts(cell.IsCut, cell.IsNormalizable, limit, parameters);
            // Before-cut costs are always built as uncut and normalizable, regardless of the cell.
            costsBeforeCut = new TableCellCosts(false, true, limit, parameters);

            double relCostsPosition = ComputeCellCosts_Position(cell.Zone, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, topLikelihood, parameters);
            costsBeforeCut.AddPositionCosts(relCostsPosition);
            costs.AddPositionCosts(relCostsPosition);

            double leftKeyLikelihood = colModel.GetKeyLikelihood(cell.LeftKey, parameters);
            double relCostsKey = 1.0 / leftKeyLikelihood;
            costsBeforeCut.AddKeyCosts(relCostsKey);
            costs.AddKeyCosts(relCostsKey);

            double leftKey2Likelihood = colModel.GetKey2Likelihood(cell.LeftKey2, parameters);
            double relCostsKey2 = 1.0 / leftKey2Likelihood;
            costsBeforeCut.AddKey2Costs(relCostsKey2);
            costs.AddKey2Costs(relCostsKey2);

            double whiteAbove = ColumnModel.GetWhiteAbove(cell.Zone, store, parameters);
            double whiteAboveLikelihood = colModel.WhiteAbove.GetLikelihood(whiteAbove, parameters);
            double relCostsWhiteAbove = 1.0 / whiteAboveLikelihood;
            costsBeforeCut.AddWhiteAboveCosts(relCostsWhiteAbove);
            costs.AddWhiteAboveCosts(relCostsWhiteAbove);

            double whiteBelow = ColumnModel.GetWhiteBelow(cell.Zone, store, parameters);
            double whiteBelowLikelihood = colModel.WhiteBelow.GetLikelihood(whiteBelow, parameters);
            double relCostsWhiteBelow = 1.0 / whiteBelowLikelihood;
            costsBeforeCut.AddWhiteBelowCosts(relCostsWhiteBelow);
            // From here on only the full costs are fed, and the first rejected Add ends scoring.
            if (!costs.AddWhiteBelowCosts(relCostsWhiteBelow)) return null;

            int numChars = ColumnModel.GetNumChars(cell.Value);
            double numCharsLikelihood = colModel.NumChars.GetLikelihood(numChars, parameters);
            double relCostsNumChars = 1.0 / numCharsLikelihood;
            if (!costs.AddNumCharsCosts(relCostsNumChars)) return null;

            int numGeowords = ColumnModel.GetNumGeowords(cell.Value);
            double numGeowordsLikelihood = colModel.NumGeowords.GetLikelihood(numGeowords, parameters);
            double relCostsNumGeowords = 1.0 / numGeowordsLikelihood;
            if (!costs.AddNumGeowordsCosts(relCostsNumGeowords)) return null;

            int numLines = ColumnModel.GetNumLines(cell.Value);
            double numLinesLikelihood = colModel.NumLines.GetLikelihood(numLines, parameters);
            double relCostsNumLines = 1.0 / numLinesLikelihood;
            if (!costs.AddNumLinesCosts(relCostsNumLines)) return null;

            int numShortlines = ColumnModel.GetNumShortlines(cell.Value);
            double numShortlinesLikelihood = colModel.NumShortlines.GetLikelihood(numShortlines, parameters);
            double relCostsNumShortlines = 1.0 / numShortlinesLikelihood;
            if (!costs.AddNumShortlinesCosts(relCostsNumShortlines)) return null;

            double syntaxLikelihood = colModel.GetSyntaxLikelihood(cell.Value, parameters);
            double relCostsSyntax = 1.0 / syntaxLikelihood;
            if (!costs.AddSyntaxCosts(relCostsSyntax)) return null;

            double digitPercentage = ColumnModel.GetDigitPercentage(cell.Value);
            double digitPercentageLikelihood = colModel.DigitPercentage.GetLikelihood(digitPercentage, parameters);
            double relCostsDigitPercentage = 1.0 / digitPercentageLikelihood;
            if (!costs.AddSyntaxSimpleCosts(relCostsDigitPercentage)) return null;

            double boxHeightLikelihood = colModel.Height.GetLikelihood(cell.Zone.Height, parameters);
            double relCostsBoxHeight = 1.0 / boxHeightLikelihood;
            if (!costs.AddBoxHeightCosts(relCostsBoxHeight)) return null;

            double boxWidthLikelihood = colModel.Width.GetLikelihood(cell.Zone.Width, parameters);
            double relCostsBoxWidth = 1.0 / boxWidthLikelihood;
            if (!costs.AddBoxWidthCosts(relCostsBoxWidth)) return null;

            double whiteLeft = ColumnModel.GetWhiteLeft(cell.Zone, store, parameters);
            double whiteLeftLikelihood = colModel.WhiteLeft.GetLikelihood(whiteLeft, parameters);
            double relCostsWhiteLeft = 1.0 / whiteLeftLikelihood;
            if (!costs.AddWhiteLeftCosts(relCostsWhiteLeft)) return null;

            double whiteRight = ColumnModel.GetWhiteRight(cell.Zone, store, parameters);
            double whiteRightLikelihood = colModel.WhiteRight.GetLikelihood(whiteRight, parameters);
            double relCostsWhiteRight = 1.0 / whiteRightLikelihood;
            if (!costs.AddWhiteRightCosts(relCostsWhiteRight)) return null;

            return costs;
        }


        /// <summary>
        /// Each edge cost is the reciprocal of its likelihood, and a given topLikelihood is reused
        /// rather than recomputed. The four edge costs are averaged.
        /// </summary>
        private static double ComputeCellCosts_Position(Rectangle candidate, Rectangle predicted, double stdDevLeft, double stdDevRight, double stdDevTop, ColumnModel colModel, double? topLikelihood, TableParams parameters) {

            if (topLikelihood == null) topLikelihood = StatisticsNumber.GetLikelihood(candidate.Top, predicted.Top, stdDevTop, parameters);
            double relCostsLeft = 1.0 / StatisticsNumber.GetLikelihood(candidate.Left, predicted.Left, stdDevLeft, parameters);
            double relCostsRight = 1.0 / StatisticsNumber.GetLikelihood(candidate.Right, predicted.Right, stdDevRight, parameters);

            #region Balance concerning too narrow boxes
            // Both horizontal costs become the smaller of the two, so a box matching one predicted
            // side is scored by that side alone. Example: left 2, right 6, top 3 and bottom 5 give
            // (2 + 2 + 3 + 5) / 4 = 3.
            if (relCostsLeft > relCostsRight) {
                relCostsLeft = relCostsRight;
            }
            else {
                relCostsRight = relCostsLeft;
            }
            #endregion

            double relCostsTop = 1.0 / (double)topLikelihood;
            // The bottom spread is derived from the top spread and the column model's height
            // spread, since the bottom edge depends on both.
            double stdDevBottom = EstimateStdDevCellBottom(stdDevTop, colModel.Height.StdDev);
            double relCostsBottom = 1.0 / StatisticsNumber.GetLikelihood(candidate.Bottom, predicted.Bottom, stdDevBottom, parameters);
            double positionCosts = (relCostsLeft + relCostsRight + relCostsTop + relCostsBottom) / 4.0;

            return positionCosts;
        }


        /// <summary>
        /// Grows copies of the given rectangles sideways by absorbing nearby words, nearest pair
        /// first, until no free word lies closer than ShortlineGap to any rectangle. The input
        /// rectangles are left unchanged.
        /// </summary>
        public Rectangle[] ExpandHorizontallyUntilGaps(Rectangle[] origs, TableParams parameters) {
            Rectangle circ = Rectangle.GetCircumscribingRectangle(origs);
            // The search band reaches from x 0 to 5000 at the height of all the rectangles
            // together, and its words are kept only when they overlap that height vertically.
            Rectangle middle = new Rectangle(0, circ.Top, 5000, circ.Height);
            Rectangle[] c = new Rectangle[origs.Length];
            for (int i = 0; i < c.Length; i++) c[i] = new Rectangle(origs[i]);
            Geoword[] Gs = GetGeowordCandidates(middle, parameters, new Rectangle[] { }, Int32.MinValue, Int32.MaxValue).Where(x => x.Zone.VerticalOverlapExact(circ)).ToArray();
            bool[] Gtaken = new bool[Gs.Length];
            int[,] distances = new int[c.Length, Gs.Length];
            for (int i = 0; i < c.Length; i++) {
                for (int x = 0; x < Gs.Length; x++) {
                    int d = c[i].GetDist(Gs[x].Zone);
                    distances[i, x] = d;
                    // A distance of -1 marks the word as taken, so it is skipped as a candidate
                    // for every rectangle.
                    if (d == -1) Gtaken[x] = true;
                }
            }
            while (true) {
                int minDist; int minC; int minG;
                GetClosestDist(c, Gs, Gtaken, distances, out minDist, out minC, out minG);
                // GetClosestDist reports ShortlineGap when no free word is closer, which ends the
                // loop. Example: a gap of 60 is bridged, while a gap of 100 or more is not.
                if (minDist >= ShortlineGap) break;
                c[minC] = Rectangle.Union(c[minC], Gs[minG].Zone);
                // Only the grown rectangle's row of distances is refreshed. An absorbed word
                // leaves later rounds only once its distance reads -1 here and it is marked taken.
                for (int i = 0; i < Gs.Length; i++) {
                    int d = c[minC].GetDist(Gs[i].Zone);
                    distances[minC, i] = d;
                    if (d == -1) Gtaken[i] = true;
                }
            }
            return c;
        }


        /// <summary>
        /// Finds the smallest distance below ShortlineGap between a free word and any rectangle,
        /// with both indices -1 when none exists. Ties keep the first pair found, in word order and
        /// then rectangle order, and a zero distance stops the search at once.
        /// </summary>
        private static void GetClosestDist(Rectangle[] cells, Geoword[] geowords, bool[] geowordsUsedUp, int[,] distances, out int minDist, out int minC, out int minG) {
            minDist = ShortlineGap;
            minC = -1;
            minG = -1;
            for (int n = 0; n < geowords.Length; n++) {
                if (geowordsUsedUp[n]) continue;
                for (int i = 0; i < cells.Length; i++) {
                    if (distances[i, n] < minDist) {
                        minDist = distances[i, n];
                        minC = i;
                        minG = n;
                        if (minDist == 0) return;
                    }
                }
            }
        }


        /// <summary>
        /// Top likelihoods are computed once per combination and passed on. Each combination is
        /// scored with the best full costs so far as a bound, so weaker ones can stop early with
        /// null. Combinations arrive sorted by CreateResultArray, and the strict comparisons let
        /// earlier ones win ties. The before-cut winner is chosen with CompareTo(..., false) over
        /// every combination, including those whose full costs were null.
        /// </summary>
        private static void GetBestGeowordCombination(GeowordCombination[] combinations, Rectangle predictedZone, double stdDevLeft, double stdDevRight, double stdDevTop, ColumnModel colModel, GeowordStore store, TableParams parameters, out GeowordCombination best, out GeowordCombination bestBeforeCut) {
            best = new GeowordCombination();
            TableCellCosts costs = null;
            bestBeforeCut = new GeowordCombination();
            TableCellCosts costsBeforeCut = null;
            double[] topLikelihood = new double[combinations.Length];
            double topLikelihoodMax = 0.0;
            for (int i = 0; i < combinations.Length; i++) {
                double t = StatisticsNumber.GetLikelihood(combinations[i].Zone.Top, predictedZone.Top, stdDevTop, parameters);
                if (t > topLikelihoodMax) topLikelihoodMax = t;
                topLikelihood[i] = t;
            }

            for (int i = 0; i < combinations.Length; i++) {
                TableCellCosts cellCosts;
                TableCellCosts cellCostsBeforeCut;
                cellCosts = ComputeCellCosts(combinations[i].Cell, predictedZone, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters, costs, topLikelihood[i], out cellCostsBeforeCut);
                if (cellCosts != null) {
                    if (costs == null || cellCosts.CompareTo(costs, true) < 0) {
                        best = combinations[i];
                        costs = cellCosts;
                    }
                }
                if (costsBeforeCut == null || cellCostsBeforeCut.CompareTo(costsBeforeCut, false) < 0) {
                    bestBeforeCut = combinations[i];
                    costsBeforeCut = cellCostsBeforeCut;
                }
            }
        }

        /// <summary>
        /// Collects candidate cells in a slot array indexed by the bitmask of the filtered words
        /// each one contains, which removes duplicates; GeowordLimit 10 gives 1024 slots. With n
        /// filtered words the result holds at most n + n(n-1)/2 + n(n-1)(n-2)/6 + 1 entries, which
        /// is 26 for n = 5.
        /// </summary>
        internal GeowordCombination[] GetAllGeowordCombinations(Rectangle predicted, Geoword[] geowordsUnfiltered, Geoword[] geowordsFiltered, ColumnDescription colDescription, TableParams parameters) {
            GeowordCombination[] combinations = new GeowordCombination[1 << parameters.GeowordLimit];
            int numCombis = 0;
            for (int i = 0; i < geowordsFiltered.Length; i++) {
                GeowordCombination combi = new GeowordCombination(new Geoword[] { geowordsFiltered[i] }, geowordsUnfiltered, geowordsFiltered[i].Zone, colDescription, this, false, parameters);
                // A single word fills slot 1 << i directly, without a duplicate check.
                combinations[1 << i] = combi;
                numCombis++;
            }
            List<Geoword> list = new List<Geoword>(2);
            for (int ii = 0; ii < geowordsFiltered.Length; ii++) {
                for (int jj = ii + 1; jj < geowordsFiltered.Length; jj++) {
                    AddIfNew(geowordsFiltered, new Geoword[] { geowordsFiltered[ii], geowordsFiltered[jj] }, geowordsUnfiltered, list, combinations, colDescription, parameters, ref numCombis);
                }
            }
            list = new List<Geoword>(3);
            for (int ii = 0; ii < geowordsFiltered.Length; ii++) {
                for (int jj = ii + 1; jj < geowordsFiltered.Length; jj++) {
                    for (int kk = jj + 1; kk < geowordsFiltered.Length; kk++) {
                        AddIfNew(geowordsFiltered, new Geoword[] { geowordsFiltered[ii], geowordsFiltered[jj], geowordsFiltered[kk] }, geowordsUnfiltered, list, combinations, colDescription, parameters, ref numCombis);
                    }
                }
            }
            // Things of this scale, additional to the above, are needed as for expansion reasons in some cases a geoword has to be added even to a combination of cardinality 3.
            if (geowordsUnfiltered.Length > parameters.GeowordLimit) {
                // Masks cannot address unfiltered words beyond the limit, so the combination of
                // words mainly inside predicted goes to slot 0, which the empty mask leaves free
                // otherwise.
                list = new List<Geoword>(geowordsUnfiltered.Length);
                GetGeowordsInRectangle(list, geowordsUnfiltered, predicted);
                if (list.Any()) {
                    GeowordCombination combi = new GeowordCombination(list.ToArray(), geowordsUnfiltered, predicted, colDescription, this, false, parameters);
                    combinations[0] = combi;
                    numCombis++;
                }
            }
            else {
                // When the unfiltered words fit the limit, the mask over the filtered words
                // indexes the array directly, and an existing combination in that slot is not
                // replaced.
                list = new List<Geoword>(geowordsFiltered.Length);
                int idx = GetGeowordsInRectangle(list, geowordsFiltered, predicted);
                if (combinations[idx] == null && list.Any()) {
                    GeowordCombination combi = new GeowordCombination(list.ToArray(), geowordsUnfiltered, predicted, colDescription, this, false, parameters);
                    combinations[idx] = combi;
                    numCombis++;
                }
            }
            return CreateResultArray(combinations, numCombis, predicted);
        }

        /// <summary>
        /// Compacts the non-null slots into an array of numCombis entries, so numCombis must equal
        /// the count of filled slots. It then stores each combination's GetDist2 to predicted in
        /// Dist and sorts with GeowordCombinationComparer.
        /// </summary>
        private static GeowordCombination[] CreateResultArray(GeowordCombination[] combinations, int numCombis, Rectangle predicted) {
            GeowordCombination[] result = new GeowordCombination[numCombis];
            numCombis = 0;
            foreach (GeowordCombination combination in combinations) {
                if (combination != null) {
                    combination.Dist = combination.Zone.GetDist2(predicted);
                    result[numCombis] = combination;
                    numCombis++;
                }
            }
            List<GeowordCombination> l = result.ToList();
            l.Sort(new GeowordCombinationComparer());
            return l.ToArray();
        }

        /// <summary>
        /// Clears gws, fills it with the candidates lying mainly inside zone, and returns a mask
        /// with bit i set for candidate i. Example: candidates 0 and 3 inside give 1 + 8 = 9. The
        /// mask can only index the combination array when there are at most GeowordLimit
        /// candidates.
        /// </summary>
        internal static int GetGeowordsInRectangle(List<Geoword> gws, Geoword[] gwCandidates, Rectangle zone) {
            gws.Clear();
            int idx = 0;
            for (int i = 0; i < gwCandidates.Length; i++) {
                if (gwCandidates[i].Zone.MainlyInRectangle(zone)) {
                    gws.Add(gwCandidates[i]);
                    idx += (1 << i);
                }
            }
            return idx;
        }


        /// <summary>
        /// Returns the cell, possibly trimmed, together with its costs; Description columns are
        /// never trimmed. On each side, while the best variant so far is not known to be
        /// normalizable, one margin character at a time is removed. A variant replaces that side's
        /// best only when it compares lower under the cut-aware comparison.
        /// </summary>
        internal TableCell CutCell(TableCell cell, GeowordCombination combination, Rectangle predicted, double stdDevLeft, double stdDevRight, double stdDevTop, ColumnModel colModel, GeowordStore store, TableParams parameters, out TableCellCosts costs) {
            costs = ComputeCellCosts(cell, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters);

            if (colModel.Description.Type == TableItemType.Description) return cell;

            TableCellCosts costsLeft = costs;
            TableCellCosts costsRight = costs;
            TableCell resultCutLeft = cell;
            TableCell resultCutRight = cell;
            GeowordCombination workCombiLeft = combination;
            GeowordCombination workCombiRight = combination;

            bool leftCutInRowRepeated = false;
            // The loop ends when the trimmed zone becomes empty or on the second step that fails
            // to improve. The flag is never cleared, so at most one such step is tolerated in
            // total.
            while (costsLeft.IsNormalizable != true) {
                workCombiLeft = workCombiLeft.RemoveMarginCharacter(true, this, parameters);
                TableCell resultLeft = workCombiLeft.Cell;
                resultLeft.IsCut = true;
                TableCellCosts costLeft = ComputeCellCosts(resultLeft, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters);
                // An empty zone means nothing remains to trim on this side; the check comes after
                // scoring, so that last score is discarded.
                if (resultLeft.Zone.IsEmpty) break;
                // A step that is not worse by the first comparison but not better by the second
                // changes nothing, and trimming continues.
                if (costLeft.CompareTo(costsLeft, false) >= 0) {
                    if (leftCutInRowRepeated) break;
                    leftCutInRowRepeated = true;
                } else if (costLeft.CompareTo(costsLeft, true) < 0) {
                    costsLeft = costLeft;
                    resultCutLeft = resultLeft;
                }
            }
            bool rightCutInRowRepeated = false;
            while (costsRight.IsNormalizable != true) {
                workCombiRight = workCombiRight.RemoveMarginCharacter(false, this, parameters);
                TableCell resultRight = workCombiRight.Cell;
                resultRight.IsCut = true;
                TableCellCosts costRight = ComputeCellCosts(resultRight, predicted, stdDevLeft, stdDevRight, stdDevTop, colModel, store, parameters);
                if (resultRight.Zone.IsEmpty) break;
                if (costRight.CompareTo(costsRight, false) >= 0) {
                    if (rightCutInRowRepeated) break;
                    rightCutInRowRepeated = true;
                } else if (costRight.CompareTo(costsRight, true) < 0) {
                    costsRight = costRight;
                    resultCutRight = resultRight;
                }
            }

            // A trimmed side wins only if it beats the other side and also beats the uncut costs
            // under CompareToSecure. If neither side does, the uncut cell and its costs stay.
            if ((costsLeft.CompareTo(costsRight, true) < 0) && (costsLeft.CompareToSecure(costs, parameters) < 0)) {
                cell = resultCutLeft;
                costs = costsLeft;
            } else if ((costsRight.CompareTo(costsLeft, true) < 0) && (costsRight.CompareToSecure(costs, parameters) < 0)) {
                cell = resultCutRight;
                costs = costsRight;
            }
            return cell;
        }


        /// <summary>
        /// Maps zone to an inclusive range of grid indices. It returns false when there is no grid
        /// or the range lies wholly outside it; otherwise each index is clamped into the grid. The
        /// rejection test still lets a range start at the column count or end at -1, and clamping
        /// moves such a range onto the edge cell, where later intersection checks filter the words.
        /// </summary>
        private bool PrepareGetGeowordCandidates(Rectangle zone, out int xStart, out int yStart, out int xEnd, out int yEnd) {
            xStart = yStart = xEnd = yEnd = 0;
            if (gridSize == 0) return false;
            xStart = GetGridRowOrColumn(zone.Left, minX);
            yStart = GetGridRowOrColumn(zone.Top, minY);
            xEnd = GetGridRowOrColumn(zone.Right, minX);
            yEnd = GetGridRowOrColumn(zone.Bottom, minY);

            if (xStart > grid.GetLength(0) || yStart > grid.GetLength(1) || xEnd < -1 || yEnd < -1) return false;

            xStart = SecureLimits(xStart, 0, grid.GetLength(0) - 1);
            yStart = SecureLimits(yStart, 0, grid.GetLength(1) - 1);
            xEnd = SecureLimits(xEnd, 0, grid.GetLength(0) - 1);
            yEnd = SecureLimits(yEnd, 0, grid.GetLength(1) - 1);
            return true;
        }


        /// <summary>
        /// Uses one slot per PositionInStore, so a word listed in several grid cells is kept once.
        /// A word must lie within topLimit and bottomLimit, not be wholly inside any exclude zone,
        /// and intersect zone. The result is sorted by position.
        /// </summary>
        private Geoword[] GetGeowordCandidates(Rectangle zone, TableParams parameters, Rectangle[] excludeZones, int topLimit = Int32.MinValue, int bottomLimit = Int32.MaxValue) {
            Geoword[] candidates = new Geoword[Geowords.Length];
            int xStart, yStart, xEnd, yEnd;
            if (PrepareGetGeowordCandidates(zone, out xStart, out yStart, out xEnd, out yEnd)) {
                for (int i = xStart; i <= xEnd; i++) {
                    for (int n = yStart; n <= yEnd; n++) {
                        if (grid[i, n] != null) {
                            foreach (Geoword add in grid[i, n]) {
                                if ((add.Zone.Top >= topLimit) && (add.Zone.Bottom <= bottomLimit) && !excludeZones.Any(x => x.Contains(add.Zone))) {
                                    if (zone.IntersectsWith(add.Zone)) {
                                        candidates[add.PositionInStore] = add;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            List<Geoword> result = candidates.Where(x => x != null).ToList();
            result.Sort(new GeowordComparerByPosition(parameters));
            return result.ToArray();
        }


        /// <summary>
        /// Above GeowordLimit, keeps the GeowordLimit words nearest predicted under
        /// GeowordComparerByDistance and restores position order; 14 candidates with limit 10 lose
        /// the 4 farthest. Otherwise the same array is returned.
        /// </summary>
        private static Geoword[] FilterGeowordCandidates(Geoword[] candidates, Rectangle predicted, TableParams parameters) {
            int geowordLimit = parameters.GeowordLimit;
            if (candidates.Length > geowordLimit) {
                GeowordComparerByDistance comparer = new GeowordComparerByDistance(predicted);
                List<Geoword> temp = new List<Geoword>(candidates);
                temp.Sort(comparer);
                temp.RemoveRange(geowordLimit, temp.Count - geowordLimit);
                temp.Sort(new GeowordComparerByPosition(parameters));
                candidates = temp.ToArray();
            }
            return candidates;
        }


        /// <summary>
        /// Measures the gap to the nearest word left of zone, searching a strip WhitespaceMax wide
        /// that ends just before zone.Left and shares the zone's height. Columns are scanned from
        /// the one nearest zone outward, and scanning stops after the first column holding a
        /// qualifying word. The result is at most WhitespaceMax and at least 1. Example:
        /// WhitespaceMax 200, zone.Left 500 and a nearest word with Right 430 give 70.
        /// </summary>
        public int GetWhiteLeft(Rectangle zone, TableParams parameters) {
            Rectangle searchZone = new Rectangle(zone.Left - parameters.WhitespaceMax - 1, zone.Top, parameters.WhitespaceMax, zone.Height);
            int result = parameters.WhitespaceMax;
            int startX;
            int startY;
            int endX;
            int endY;
            if (PrepareGetGeowordCandidates(searchZone, out startX, out startY, out endX, out endY)) {
                bool brk = false;
                for (int i = endX; (i >= startX) && !brk; i--) {
                    for (int n = startY; n <= endY; n++) {
                        if (grid[i, n] != null) {
                            foreach (Geoword add in grid[i, n]) {
                                if ((add.Zone.Right < searchZone.Right) && (searchZone.IntersectsWith(add.Zone))) {
                                    brk = true;
                                    int value = zone.Left - add.Zone.Right;
                                    if (value < result) {
                                        if (value < 1) value = 1;
                                        result = value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Mirror of GetWhiteLeft to the right: the strip starts just after zone.Right, columns are
        /// scanned from left to right, and the gap runs from zone.Right to a word's Left.
        /// </summary>
        public int GetWhiteRight(Rectangle zone, TableParams parameters) {
            Rectangle searchZone = new Rectangle(zone.Right + 1, zone.Top, parameters.WhitespaceMax, zone.Height);
            int result = parameters.WhitespaceMax;
            int startX;
            int startY;
            int endX;
            int endY;
            if (PrepareGetGeowordCandidates(searchZone, out startX, out startY, out endX, out endY)) {
                bool brk = false;
                for (int i = startX; (i <= endX) && !brk; i++) {
                    for (int n = startY; n <= endY; n++) {
                        if (grid[i, n] != null) {
                            foreach (Geoword add in grid[i, n]) {
                                if ((add.Zone.Left > searchZone.Left) && (searchZone.IntersectsWith(add.Zone))) {
                                    brk = true;
                                    int value = add.Zone.Left - zone.Right;
                                    if (value < result) {
                                        if (value < 1) value = 1;
                                        result = value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Vertical counterpart of GetWhiteLeft: the strip lies above zone with the zone's width,
        /// rows are scanned from the lowest upward, and the gap runs from a word's Bottom to
        /// zone.Top. The grid is indexed [column, row], hence grid[n, i] with i as the row.
        /// </summary>
        public int GetWhiteAbove(Rectangle zone, TableParams parameters) {
            Rectangle searchZone = new Rectangle(zone.Left, zone.Top - parameters.WhitespaceMax - 1, zone.Width, parameters.WhitespaceMax);
            int result = parameters.WhitespaceMax;
            int startX;
            int startY;
            int endX;
            int endY;
            if (PrepareGetGeowordCandidates(searchZone, out startX, out startY, out endX, out endY)) {
                bool brk = false;
                for (int i = endY; (i >= startY) && !brk; i--) {
                    for (int n = startX; n <= endX; n++) {
                        if (grid[n, i] != null) {
                            foreach (Geoword add in grid[n, i]) {
                                if ((add.Zone.Bottom < searchZone.Bottom) && (searchZone.IntersectsWith(add.Zone))) {
                                    brk = true;
                                    int value = zone.Top - add.Zone.Bottom;
                                    if (value < result) {
                                        if (value < 1) value = 1;
                                        result = value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Like GetWhiteAbove but below zone: rows are scanned downward from the one just under
        /// zone.Bottom, and the gap is measured to a word's Top.
        /// </summary>
        public int GetWhiteBelow(Rectangle zone, TableParams parameters) {
            Rectangle searchZone = new Rectangle(zone.Left, zone.Bottom + 1, zone.Width, parameters.WhitespaceMax);
            int result = parameters.WhitespaceMax;
            int startX;
            int startY;
            int endX;
            int endY;
            if (PrepareGetGeowordCandidates(searchZone, out startX, out startY, out endX, out endY)) {
                bool brk = false;
                for (int i = startY; (i <= endY) && !brk; i++) {
                    for (int n = startX; n <= endX; n++) {
                        if (grid[n, i] != null) {
                            foreach (Geoword add in grid[n, i]) {
                                if ((add.Zone.Top > searchZone.Top) && (searchZone.IntersectsWith(add.Zone))) {
                                    brk = true;
                                    int value = add.Zone.Top - zone.Bottom;
                                    if (value < result) {
                                        if (value < 1) value = 1;
                                        result = value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Returns Rectangle.Empty for no words; otherwise the smallest box covering all the zones,
        /// with width right - left and height bottom - top.
        /// </summary>
        internal static Rectangle GetCircumscribingZoneFromGeowords(Geoword[] geowords) {
            int left = int.MaxValue;
            int top = int.MaxValue;
            int right = int.MinValue;
            int bottom = int.MinValue;
            foreach (Geoword geoword in geowords) {
                Rectangle zone = geoword.Zone;
                if (zone.Left < left) left = zone.Left;
                if (zone.Top < top) top = zone.Top;
                if (zone.Right > right) right = zone.Right;
                if (zone.Bottom > bottom) bottom = zone.Bottom;
            }
            if (left == int.MaxValue) return Rectangle.Empty;
            return new Rectangle(left, top, right - left, bottom - top);
        }


        /// <summary>
        /// Clamps x into the inclusive range min to max.
        /// </summary>
        private int SecureLimits(int x, int min, int max) {
            if (x < min) return min;
            if (x > max) return max;
            return x;
        }


        /// <summary>
        /// Integer division truncates toward zero, so values up to gridSize - 1 below minValue
        /// still map to index 0. Example: value 275, minValue 50 and gridSize 100 give 2.
        /// </summary>
        private int GetGridRowOrColumn(int value, int minValue) {
            return (value - minValue) / gridSize;
        }

    }
}
