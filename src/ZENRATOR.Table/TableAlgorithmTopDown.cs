/*
 * Grows table lines on document pages from seed lines. On each page and for each model, the seeds
 * are either the confirmed lines or the lines of the traditional extractor. Each seed becomes a
 * row of whitespace-separated graphical cells and is extended row by row, downward and optionally
 * upward. Growth alternates between proposing cells for the next row and settling the cells with
 * the fewest alternatives, and it repeats until no new cells appear. The grown rows are pruned by
 * horizontal alignment, footer spacing and a numeric header/footer test. They are then turned into
 * TableLine objects with costs and merged across models and pages, with overlapping lines removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRATOR.Table
{
    /// <summary>
    /// Every member is static and works only on its arguments.
    /// </summary>
    public class TableAlgorithmTopDown
    {
        /// <summary>
        /// Lines spanning a page break are ignored. Only the confirmed lines on the highest page
        /// number that still has any are kept as seeds, and extraction runs from that page to the
        /// end. Example: confirmed lines on pages 2 and 3 mean only page 3's lines seed, and pages
        /// 3 onward are scanned. The result is empty if no non-break line remains.
        /// </summary>
        public static TableLine[] TableAutoCompletion(TableModel[] models, TableLine[] confirmedLines, FulltextContainer pages,
            TableParams parameters)
        {
            confirmedLines = confirmedLines.Where(x => !x.WithPageBreak).ToArray();
            if (!confirmedLines.Any())
                return new TableLine[0];

            var startPage = confirmedLines.Max(x => x.PageNumber);
            confirmedLines = confirmedLines.Where(x => x.PageNumber == startPage).ToArray();
            return Extract(pages, models, confirmedLines, startPage, parameters);
        }

        /// <summary>
        /// Without seeds, extraction starts at page 0. Every page's seeds then come from the
        /// traditional extractor, and growth runs in both directions.
        /// </summary>
        public static TableLine[] Extract(FulltextContainer pages, TableModel[] models, TableParams parameters)
            => Extract(pages, models, new TableLine[0], 0, parameters);

        private static TableLine[] Extract(FulltextContainer pages, TableModel[] models, TableLine[] confirmedLines,
            int startPage, TableParams parameters)
        {
            bool confirmedLinesExist = confirmedLines.Any();
            var result = new List<TableLine>();

            for (int p = startPage; p < pages.Length; p++)
            {
                var store = pages.GetNthPage(p);
                // Each page is cut into graphical cells along whitespace once, and the same cells
                // serve every model on that page.
                var gcells = WhitespaceLocator.Subdivide(new GraphicalCell(store, parameters), store, parameters);
                var lines0 = new TableLine[models.Length][];
                for (int m = 0; m < models.Length; m++)
                {
                    lines0[m] = new TableLine[0];
                    // Confirmed lines seed only the start page, and only for the model that
                    // created them. A model with none there falls back to the traditional
                    // extractor below.
                    if (confirmedLinesExist && p == startPage)
                        lines0[m] = confirmedLines.Where(x => x.CreatorModelId == models[m].Id).ToArray();

                    if (!lines0[m].Any())
                    {
                        // The traditional extractor runs on a one-page container with just this
                        // model. Its lines are sorted with TableLineComparerByCosts, so
                        // ExtractPageForOneModel tries them in that order and stops at the first
                        // seed that yields results.
                        var lines_filas = TableAlgorithm.Extract_Traditional(new FulltextContainerSimple(new[] {store}),
                            new[] {models[m]},
                            new TableLine[0], confirmedLinesExist, parameters).ToList();

                        if (lines_filas.Any())
                        {
                            lines_filas.Sort(new TableLineComparerByCosts());
                            lines0[m] = lines_filas.ToArray();
                        }
                    }
                }

                // On the start page with confirmed lines, growth goes only downward, so nothing is
                // built above them. On every other page, and when there are no confirmed lines,
                // growth also goes upward.
                bool alsoUpward = !confirmedLinesExist || p != startPage;
                result.AddRange(ExtractPageForAllModels(store, gcells, models, lines0, alsoUpward, parameters));
            }


            // ExtractPageForAllModels clears Confirmed on every line it returns, confirmed seeds
            // included, so the flag is set again here after the page loop.
            foreach (var confirmedLine in confirmedLines)
                confirmedLine.Confirmed = true;

            // Any confirmed line not present in the result by reference is appended, so every
            // confirmed line reaches the final sort and overlap removal.
            foreach (var confirmed in confirmedLines)
            {
                if (!result.Any(x => ReferenceEquals(x, confirmed)))
                    result.Add(confirmed);
            }

            // Lines from all pages and models are ordered by vertical position before overlaps are
            // removed across the whole result.
            result.Sort(new TableLineComparerByVerPos());
            result = TableAlgorithm.RemoveOverlappingLines(result, models, parameters);

            TableAlgorithm.TraceResult(result.ToArray(), "Extract_TopDown");

            return result.ToArray();
        }

        /// <summary>
        /// startLines is indexed in parallel with models: a length mismatch throws
        /// ArgumentOutOfRangeException, and a null entry skips that model. Confirmed seeds are
        /// passed through, grown lines are appended, and every Confirmed flag is cleared before
        /// overlaps between models are removed.
        /// </summary>
        public static TableLine[] ExtractPageForAllModels(GeowordStore store, GraphicalCell[] gcells,
            TableModel[] models, TableLine[][] startLines, bool alsoUpward, TableParams parameters)
        {
            if (models.Length != startLines.Length)
                throw new ArgumentOutOfRangeException();

            var result = new List<TableLine>();

            // Suche mit allen Modellen nach Tabellen
            for (int m = 0; m < models.Length; m++)
            {
                var startLines_forModel = startLines[m];
                if (startLines_forModel == null)
                    continue;

                // Growth returns only newly built lines, so confirmed seeds are copied into the
                // result as they are.
                var confirmedLines = startLines_forModel.Where(x => x.Confirmed);
                result.AddRange(confirmedLines);
                result.AddRange(
                    ExtractPageForOneModel(store, gcells, models[m], startLines_forModel, alsoUpward, parameters));
            }

            foreach (var line in result)
                line.Confirmed = false;

            result = TableAlgorithm.RemoveOverlappingLines(result, models, parameters);

            return result.ToArray();
        }

        /// <summary>
        /// Seeds are tried in order, and the first seed that yields any result line ends the
        /// search. Later seeds are used only when earlier ones fail to convert or grow.
        /// </summary>
        private static TableLine[] ExtractPageForOneModel(GeowordStore store, GraphicalCell[] gcells, TableModel model,
            TableLine[] startLines, bool alsoUpward, TableParams parameters)
        {
            // Zones of every word on the page, used when mapping a TableLine onto graphical cells.
            var allZones = store.Geowords.Select(x => x.Zone).ToArray();

            // This is the bottom of the lowest confirmed seed, or Int32.MinValue when there is
            // none. ExtractInternal raises every top limit to at least this value, so new rows
            // stay below the confirmed lines.
            int confirmedBottom = Int32.MinValue;
            foreach (var line in startLines)
            {
                if (line != null && line.Confirmed && line.Bottom > confirmedBottom)
                    confirmedBottom = line.Bottom;
            }

            var resultLines = new List<TableLine>();

            // Versuche von jeder Zeile aus zu wachsen
            foreach (var startLine in startLines)
            {
                if (startLine == null)
                    continue;

                // Conversion can return null, and such a seed is skipped.
                var gStartLine = startLine.ToGraphicalLine(gcells, allZones, true);

                if (gStartLine != null)
                {
                    var lineCandidates = new List<GraphicalLine> {gStartLine};

                    // Downward growth appends rows to this shared list, and upward growth inserts
                    // them at the front, so the list stays ordered top to bottom.
                    Extract(lineCandidates, gcells, store, true, confirmedBottom, parameters);

                    if (alsoUpward)
                    {
                        Extract(lineCandidates, gcells, store, false, confirmedBottom, parameters);
                    }

                    // Rows that are not IsComplete are dropped before any filtering.
                    for (int j = 0; j < lineCandidates.Count;)
                    {
                        if (!lineCandidates[j].IsComplete)
                            lineCandidates.RemoveAt(j);
                        else
                            j++;
                    }

                    // Neu: Linie unterer Zeile auf horizontale Übereinstimmung mit oberer Zeile prüfen
                    CheckHorizontalAlignment(lineCandidates, parameters);

                    // Footer and header filtering, cost computation and TableModelGlobal mismatch
                    // rejection all happen inside CreateResultLines.
                    var zeilen = CreateResultLines(store, model, startLine, lineCandidates, parameters);

                    Add(resultLines, zeilen);

                    if (resultLines.Any())
                    {
                        break;
                    }
                }
            }

            resultLines.Sort(new TableLineComparerByVerPos());
            return resultLines.ToArray();
        }

        /// <summary>
        /// Removes from newResultLines, in place, every line that Equals one already in
        /// oldResultLines, then appends the rest. Duplicates within newResultLines itself are kept.
        /// </summary>
        private static void Add(List<TableLine> oldResultLines, List<TableLine> newResultLines)
        {
            for (int nеw = 0; nеw < newResultLines.Count();)
            {
                if (oldResultLines.Any(x => x.Equals(newResultLines[nеw])))
                    newResultLines.RemoveAt(nеw);
                else
                    nеw++;
            }

            oldResultLines.AddRange(newResultLines);
        }


        private static List<TableLine> CreateResultLines(GeowordStore store, TableModel model, TableLine startLine,
            List<GraphicalLine> lineCandidates, TableParams parameters)
        {
            // Footer filtering works on graphical rows before conversion. If it removed anything,
            // the numeric footer test in FilterHeaderLine is skipped.
            bool footerFound = FilterFooterLines(lineCandidates, parameters);

            var resultLines = new List<TableLine>(lineCandidates.Count);

            for (int c = 0; c < lineCandidates.Count; c++)
            {
                int depth = 0;
                // Cell n takes the column description of the seed's cell n, so each row carries
                // the seed's column layout. The cells' DepthSum values add up to the row's depth.
                var cells = new TableCell[lineCandidates[c].NumCells];
                for (int n = 0; n < cells.Length; n++)
                {
                    cells[n] = store.ConstructCell(lineCandidates[c].Cells[n].Zone,
                        startLine.Cells[n].ColumnDescription, null, null, parameters, false);
                    depth += lineCandidates[c].Cells[n].DepthSum;
                }

                ITableLineCosts costs;
                // For a TableModelGlobal, a row with more than one cell not matching the model is
                // discarded, while a single mismatch is tolerated and recorded in the cost. Other
                // models get a cost from depth alone.
                if (model is TableModelGlobal)
                {
                    int numMismatches = (model as TableModelGlobal).CountNonmatchingCells(cells);

                    if (numMismatches > 1)
                        continue;

                    costs = new TableLineCostsGlobal(depth, numMismatches);
                }
                else
                {
                    costs = new TableLineCostsTopDown(depth);
                }

                // Every row inherits the seed's page number and creator model id, and the
                // Confirmed flag of its graphical row.
                var resultLine = new TableLine(cells, startLine.PageNumber, startLine.CreatorModelId)
                {
                    Confirmed = lineCandidates[c].Confirmed,
                    Costs = costs,
                };

                resultLines.Add(resultLine);
            }

            FilterHeaderLine(resultLines, alsoFooter: !footerFound);

            return resultLines;
        }


// Eliminiere untere Zeilen, deren relativer horizontaler Abstand außerhalb der Toleranz liegt
//      Diese ist ausschlaggebend für das Beenden des Wachstums in diese Richtung (Fußzeileneliminierung)
        private static bool FilterFooterLines(List<GraphicalLine> lineCandidates, TableParams parameters)
        {
            // Each row's average horizontal distance is divided by the mean over all rows. Walking
            // up from the last row, unconfirmed rows whose ratio is above TopDownFooterTolerance
            // or below its reciprocal are removed, stopping at the first row inside the band or at
            // a confirmed row. Example: tolerance 2 and distances 10, 10, 10, 40 give a mean of
            // 17.5 and ratios 0.57, 0.57, 0.57, 2.29, so only the last row goes.
            if (lineCandidates.Count < 2)
                return false;

            bool footerFound = false;

            double[] avrgDist = new double[lineCandidates.Count];

            for (int c = 0; c < lineCandidates.Count; c++)
                avrgDist[c] = lineCandidates[c].GetAvrgHorDist();

            double globAvrgDist = avrgDist.Average();

            // Relativieren
            for (int i = 0; i < lineCandidates.Count; i++)
                avrgDist[i] = avrgDist[i]/globAvrgDist;

            for (int i = avrgDist.Length - 1; i >= 0; i--)
            {
                if (!lineCandidates[i].Confirmed && (avrgDist[i] > parameters.TopDownFooterTolerance ||
                                                     avrgDist[i] < 1.0/parameters.TopDownFooterTolerance))
                {
                    lineCandidates.RemoveAt(i);
                    footerFound = true;
                }
                else
                    break;
            }

            return footerFound;
        }

        // Neu: Entferne Kopfzeilen, wenn drunter eine Zeile kommt, die in allen Spalten numerisch ist
        //      Damit soll das Abdriften des Wachstums impliziert von Spalten geringer Breite neutralisiert werden 
        private static void FilterHeaderLine(List<TableLine> lines, bool alsoFooter)
        {
            // The first row is dropped if it is unconfirmed and, in some column where it isn't
            // numeric, the rows below it are numeric. With more than two rows, the last row is
            // left out of that check. Example: four rows, text in column 0 of row 0, rows 1 and 2
            // numeric there, so row 0 is removed.
            if (lines.Count < 2)
                return;

            // twoLinesOnly keeps the count from before any header removal, while the footer range
            // below is computed from the current count.
            bool twoLinesOnly = lines.Count == 2;

            var header = lines.First();
            if (!header.Confirmed)
            {
                for (int i = 0; i < header.NumCells; i++)
                {
                    if (!header.Cells[i].IsNumeric())
                    {
                        if (WholeColumnIsNumeric(lines, i, 1, twoLinesOnly ? 1 : lines.Count - 2))
                        {
                            lines.Remove(header);
                            break;
                        }
                    }
                }
            }

            // With two rows, the footer's only reference row is row 0. Otherwise the reference
            // rows are 1 through Count-2, leaving out the first and last. If the header was
            // removed from three rows, that range is 1..0, WholeColumnIsNumeric returns false and
            // the footer stays.
            var footer = lines.Last();
            if (alsoFooter && !footer.Confirmed)
            {
                for (int i = 0; i < footer.NumCells; i++)
                {
                    if (!footer.Cells[i].IsNumeric())
                    {
                        if (WholeColumnIsNumeric(lines, i, twoLinesOnly ? 0 : 1, twoLinesOnly ? 0 : lines.Count - 2))
                        {
                            lines.Remove(footer);
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the array with more lines, or res1 on a tie.
        /// </summary>
        private static TableLine[] SelectBetter(TableLine[] res1, TableLine[] res2)
        {
            if (res2.Length > res1.Length)
                return res2;
            else
                return res1;
        }

        /// <summary>
        /// The range is inclusive. An empty range (toLine below fromLine) counts as not numeric.
        /// </summary>
        private static bool WholeColumnIsNumeric(List<TableLine> lines, int column, int fromLine, int toLine)
        {
            if (toLine < fromLine)
                return false;

            for (int i = fromLine; i <= toLine; i++)
            {
                if (!lines[i].Cells[column].IsNumeric())
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Neu: Filter #Zeilen mit keiner oder wenig Horizontalem Overlap mit anderen Kandidaten raus
        /// </summary>
        private static void CheckHorizontalAlignment(List<GraphicalLine> lineCandidates, TableParams parameters)
        {
            if (lineCandidates.Count <= 1)
                return;

            var removeIndices = new List<int>();

            // A symmetric matrix of AvrgHorOverlap between every pair of candidates; the diagonal
            // stays zero.
            double[,] overlaps = new double[lineCandidates.Count, lineCandidates.Count];

            // Paarbildung über Index-Waagrechtesbreiten-Tabelle
            for (int a = 0; a < lineCandidates.Count; a++)
            {
                for (int b = a + 1; b < lineCandidates.Count; b++)
                {
                    double overlap = lineCandidates[a].AvrgHorOverlap(lineCandidates[b]);
                    overlaps[a, b] = overlap;
                    overlaps[b, a] = overlap;
                }
            }

            int aClear;
            // Each pass picks the unconfirmed candidate with the lowest average of its nonzero
            // overlaps, if that average is below TopDownMinHorOverlap. Zeroing its row and column
            // changes the other averages, so the search repeats. A picked candidate has no nonzero
            // entries left, so it can't be picked twice and the loop ends.
            do
            {
                aClear = -1;
                double minDistance = parameters.TopDownMinHorOverlap;

                // suche Problemkandidat
                for (int a = 0; a < lineCandidates.Count; a++)
                {
                    if (lineCandidates[a].Confirmed)
                        continue;

                    int aPartner = 0;
                    double aOverlap = 0;
                    for (int b = 0; b < lineCandidates.Count; b++)
                    {
                        // Zero entries don't count as partners, so a candidate with no nonzero
                        // overlap gets no average and is never picked.
                        if (overlaps[a, b] != 0)
                        {
                            aPartner++;
                            aOverlap += overlaps[a, b];
                        }
                    }

                    if (aPartner > 0)
                    {
                        var avrgOverlap = aOverlap/aPartner;

                        if (avrgOverlap < minDistance)
                        {
                            minDistance = avrgOverlap;
                            aClear = a;
                        }
                    }
                }

                // Paar zerstören
                if (aClear >= 0)
                {
                    removeIndices.Add(aClear);

                    for (int b = 0; b < lineCandidates.Count; b++)
                    {
                        overlaps[b, aClear] = 0;
                        overlaps[aClear, b] = 0;
                    }
                }
            } while (aClear >= 0);

            // Indices are removed from the highest down, so earlier removals don't shift later
            // ones.
            removeIndices.Sort();
            for (int i = removeIndices.Count - 1; i >= 0; i--)
                lineCandidates.RemoveAt(removeIndices[i]);
        }


        /// <summary>
        /// Alternates ExtractInternal, which proposes cells for empty slots, with
        /// ActivateSecurestNodes, which keeps only the least ambiguous proposals. It repeats while
        /// the number of non-null cells across all rows grows. A round with no net gain ends the
        /// loop.
        /// </summary>
        private static void Extract(List<GraphicalLine> lines, GraphicalCell[] gcells, GeowordStore store, bool downward,
            int globalTopLimit, TableParams parameters)
        {
            int protection1 = 0;
            int protection2 = lines.SelectMany(x => x.Cells).Count(y => y != null);

            do
            {
                protection1 = protection2;
                ExtractInternal(lines, gcells, store, downward, globalTopLimit, parameters);
                ActivateSecurestNodes(lines, downward);
                protection2 = lines.SelectMany(x => x.Cells).Count(y => y != null);
            } while (protection2 > protection1);
        }

        /// <summary>
        /// Cells with NumAlternatives 0 are settled. Among the rest, those with the smallest
        /// positive count are settled, and every other unsettled cell is reset to null so it is
        /// searched again next round. Example: unsettled counts 1, 3, 3 mean the cell with 1 is
        /// settled and both cells with 3 are cleared.
        /// </summary>
        private static void ActivateSecurestNodes(List<GraphicalLine> lines, bool downward)
        {
            int minNumAlternatives = Int32.MaxValue;
            foreach (var line in lines)
            {
                foreach (var node in line.Cells)
                {
                    if (node != null && node.NumAlternatives > 0 && node.NumAlternatives < minNumAlternatives)
                        minNumAlternatives = node.NumAlternatives;
                }
            }

            // MaxValue remains only when no cell is unsettled, and then nothing changes.
            if (minNumAlternatives != Int32.MaxValue)
            {
                foreach (var line in lines)
                {
                    for (int c = 0; c < line.NumCells; c++)
                    {
                        if (line.Cells[c] != null && line.Cells[c].NumAlternatives != 0)
                        {
                            if (line.Cells[c].NumAlternatives == minNumAlternatives)
                            {
                                // A cell settled from several alternatives passes its inner zone's
                                // top and bottom to its row's RestrictTop and RestrictBottom.
                                if (line.Cells[c].NumAlternatives > 1)
                                {
                                    var zone = line.Cells[c].GetInnerZone();
                                    line.RestrictTop(zone.Top);
                                    line.RestrictBottom(zone.Bottom);
                                }

                                line.Cells[c].NumAlternatives = 0;
                            }
                            else
                            {
                                line.Cells[c] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a TableModel from the first confirmed line's column descriptions and trains it on
        /// every confirmed line that Fits, using the empty OnTrace handler. Returns null when there
        /// are no confirmed lines.
        /// </summary>
        private static TableModel ComputeModel(TableLine[] confirmedLines, FulltextContainer pages,
            TableParams parameters)
        {
            if (confirmedLines.Any())
            {
                var model = new TableModel(confirmedLines[0].GetColumnDescriptions(), parameters, PageBreak.False,
                    OnTrace);
                foreach (var confirmedLine in confirmedLines)
                {
                    if (model.Fits(confirmedLine))
                        model.TrainLine(confirmedLine, false, pages, parameters);
                }

                return model;
            }

            return null;
        }

        /// <summary>
        /// Downward growth starts from the last confirmed row and upward growth from the first,
        /// since rows are ordered top to bottom. Throws if no row is confirmed.
        /// </summary>
        private static int GetStartI(List<GraphicalLine> lines, bool downward)
        {
            if (downward)
            {
                for (int i = lines.Count - 1; i >= 0; i--)
                {
                    if (lines[i].Confirmed)
                        return i;
                }
            }
            else
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    if (lines[i].Confirmed)
                        return i;
                }
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Walks from the start row in the growth direction. An existing row is worked on only if
        /// it has an empty cell. Past either end a fresh row is built, and the walk stops at the
        /// first fresh row for which GetNextLine places no cell at all.
        /// </summary>
        private static void ExtractInternal(List<GraphicalLine> lines, GraphicalCell[] gcells, GeowordStore store,
            bool downward, int globalTopLimit, TableParams parameters)
        {
            int i = GetStartI(lines, downward);
            int step = downward ? 1 : -1;
            int nextI = i + step;

            do
            {
                var prev = lines[i];
                // A fresh row with one empty slot per column is used when nextI lies outside the
                // list. Otherwise next refers to the row in the list, and it is filled in place.
                var next = new GraphicalLine(new GraphicalCell[prev.NumCells], false);
                if (nextI >= 0 && nextI < lines.Count)
                    next = lines[nextI];

                if (next.Cells.Any(x => x == null))
                {
                    GetLimits(lines, nextI, out var topLimit, out var bottomLimit);
                    // The top limit is raised to the bottom of the lowest confirmed seed, so no
                    // cell is placed above it.
                    if (globalTopLimit > topLimit)
                        topLimit = globalTopLimit;

                    GetNextLine(prev, ref next, topLimit, bottomLimit, downward, gcells, store, parameters);

                    if (!next.Cells.Any(x => x != null))
                        break;

                    // Inserting at index 0 shifts every row down one, so nextI is incremented to
                    // point at the new row. With i = 0 and nextI = -1, the walk then continues
                    // upward from it.
                    if (nextI < 0)
                    {
                        lines.Insert(0, next);
                        nextI++;
                    }
                    else if (nextI >= lines.Count)
                        lines.Add(next);
                }

                i = nextI;
                nextI += step;
            } while (true);
        }

        /// <summary>
        /// Limits are the bottom of the row above and the top of the row below, with Int32.MinValue
        /// and Int32.MaxValue where there is no neighbour. For nextI = -1 only the top of row 0
        /// applies, and for nextI = Count only the bottom of the last row.
        /// </summary>
        private static void GetLimits(List<GraphicalLine> lines, int nextI, out int topLimit, out int bottomLimit)
        {
            topLimit = Int32.MinValue;
            bottomLimit = Int32.MaxValue;
            if (nextI > 0)
                topLimit = lines[nextI - 1].Bottom;
            if (nextI < lines.Count - 1)
                bottomLimit = lines[nextI + 1].Top;
        }

        /// <summary>
        /// For each empty column under or over a prev cell that IsSecure, the candidates are the
        /// graphical cells vertically adjacent to that cell whose inner zone lies strictly within
        /// the limits. After the cross-column vertical filter, each column still empty takes a
        /// clone of its best candidate by GraphicalCellComparerGeo. It records how many candidates
        /// remained as NumAlternatives.
        /// </summary>
        private static void GetNextLine(GraphicalLine prev, ref GraphicalLine next, int topLimit, int bottomLimit,
            bool downward, GraphicalCell[] gcells, GeowordStore store, TableParams parameters)
        {
            var columnCands = new List<GraphicalCell>[next.NumCells];

            // 1 pro Node

            for (int c = 0; c < next.NumCells; c++)
            {
                if (prev.Cells[c] != null && prev.Cells[c].IsSecure && next.Cells[c] == null)
                {
                    IEnumerable<GraphicalCell> gcellCands;
                    // AreAdjacentVertically takes the upper zone first: prev is above the
                    // candidate when going down and below it when going up.
                    if (downward)
                        gcellCands = gcells.Where(x => Rectangle.AreAdjacentVertically(prev.Cells[c].Zone, x.Zone, parameters));
                    else
                        gcellCands = gcells.Where(x => Rectangle.AreAdjacentVertically(x.Zone, prev.Cells[c].Zone, parameters));

                    columnCands[c] = gcellCands
                        .Where(x => x.GetInnerZone().Top > topLimit
                                    && x.GetInnerZone().Bottom < bottomLimit).ToList();
                    if (columnCands[c].Count == 0)
                        columnCands[c] = null;
                }
            }

            // Empty lists were set to null, so numFound is 0 only when no column has any
            // candidate, and next is then left untouched.
            int numFound = 0;
            var columnCands2 = columnCands.Where(x => x != null);
            if (columnCands2.Any())
                numFound = columnCands2.Min(x => x.Count);

            if (numFound == 0)
                return;

            FilterVertically(columnCands, parameters);

            // Columns go left to right, so a cell placed in column c-1 during this pass already
            // constrains column c in FilterHorizontally.
            for (int c = 0; c < next.NumCells; c++)
            {
                var cellCands = columnCands[c];
                if (cellCands != null)
                {
                    FilterHorizontally(cellCands, prev, next, c, parameters);
                    FilterLine(cellCands, next);
                    if (next.Cells[c] == null && cellCands.Any())
                    {
                        // Einzel: nehme den passendsten
                        cellCands.Sort(new GraphicalCellComparerGeo(prev.Cells[c], topLimit, bottomLimit));
                        next.Cells[c] = cellCands[0].Clone();
                        next.Cells[c].NumAlternatives = cellCands.Count;

                        // The highest inner top and lowest inner bottom among the remaining
                        // candidates are passed to RestrictTop and RestrictBottom of the row.
                        int top = cellCands.Max(x => x.GetInnerZone().Top);
                        int bottom = cellCands.Min(x => x.GetInnerZone().Bottom);

                        next.RestrictTop(top);
                        next.RestrictBottom(bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only candidates whose horizontal adjacency to a filled neighbour cell in next
        /// matches the adjacency between the same two columns in prev. The left and right
        /// neighbours are each checked when filled.
        /// </summary>
        private static void FilterHorizontally(List<GraphicalCell> cellCands, GraphicalLine prev, GraphicalLine next,
            int c, TableParams parameters)
        {
            if (c > 0 && next.Cells[c - 1] != null)
            {
                bool prevIsAdjacent = Rectangle.AreAdjacentHorizontally(prev.Cells[c - 1].Zone, prev.Cells[c].Zone);
                for (int i = 0; i < cellCands.Count;)
                {
                    if (Rectangle.AreAdjacentHorizontally(next.Cells[c - 1].Zone, cellCands[i].Zone)
                        != prevIsAdjacent)
                        cellCands.RemoveAt(i);
                    else
                        i++;
                }
            }

            if (c < next.NumCells - 1 && next.Cells[c + 1] != null)
            {
                bool prevIsAdjacent = Rectangle.AreAdjacentHorizontally(prev.Cells[c].Zone, prev.Cells[c + 1].Zone);
                for (int i = 0; i < cellCands.Count;)
                {
                    if (Rectangle.AreAdjacentHorizontally(cellCands[i].Zone, next.Cells[c + 1].Zone)
                        != prevIsAdjacent)
                        cellCands.RemoveAt(i);
                    else
                        i++;
                }
            }
        }

        /// <summary>
        /// Each column i is paired with the first later column j that still has candidates. A
        /// candidate on either side is dropped if its largest VertOverlap with the other side is
        /// below TopDownMinVerOverlap, and emptied lists become null. Example: with a threshold of
        /// 0.5, a candidate whose best overlap is 0.2 is dropped and one at 0.8 stays.
        /// </summary>
        private static void FilterVertically(List<GraphicalCell>[] columnCands, TableParams parameters)
        {
            for (int i = 0; i < columnCands.Length; i++)
            {
                for (int j = i + 1; j < columnCands.Length; j++)
                {
                    var candsI = columnCands[i];
                    var candsJ = columnCands[j];
                    if (candsI != null && candsJ != null)
                    {
                        double[] maxI = new double[candsI.Count];
                        double[] maxJ = new double[candsJ.Count];
                        for (int c = 0; c < candsI.Count; c++)
                        {
                            for (int cc = 0; cc < candsJ.Count; cc++)
                            {
                                double overlap = candsI[c].Zone.VertOverlap(candsJ[cc].Zone);
                                if (overlap > maxI[c])
                                    maxI[c] = overlap;
                                if (overlap > maxJ[cc])
                                    maxJ[cc] = overlap;
                            }
                        }

                        // Mindestüberlappung
                        for (int c = 0; c < candsI.Count; c++)
                        {
                            if (maxI[c] < parameters.TopDownMinVerOverlap)
                                candsI[c] = null;
                        }

                        for (int cc = 0; cc < candsJ.Count; cc++)
                        {
                            if (maxJ[cc] < parameters.TopDownMinVerOverlap)
                                candsJ[cc] = null;
                        }

                        columnCands[i] = columnCands[i].Where(x => x != null).ToList();
                        if (!columnCands[i].Any())
                            columnCands[i] = null;
                        columnCands[j] = columnCands[j].Where(x => x != null).ToList();

                        // Either way the inner loop ends after the first pair, so each column is
                        // compared with only one later column.
                        if (columnCands[j].Any())
                            break;
                        columnCands[j] = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Drops candidates whose Zone is == to the zone of a cell already placed in next, so one
        /// graphical cell can't fill two columns of the same row.
        /// </summary>
        private static void FilterLine(List<GraphicalCell> cellCands, GraphicalLine next)
        {
            for (int i = 0; i < cellCands.Count;)
            {
                bool removed = false;
                for (int cc = 0; cc < next.NumCells; cc++)
                {
                    if (next.Cells[cc] != null && next.Cells[cc].Zone == cellCands[i].Zone)
                    {
                        removed = true;
                        cellCands.RemoveAt(i);
                        break;
                    }
                }

                if (!removed)
                    i++;
            }
        }

        /// <summary>
        /// Empty trace handler given to the TableModel built in ComputeModel; messages are
        /// discarded.
        /// </summary>
        private static void OnTrace(string msg, int level)
        {
        }
    }
}
