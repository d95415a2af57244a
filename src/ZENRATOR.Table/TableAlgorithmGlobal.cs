using System;
using System.Collections.Generic;
using System.Linq;
using ZENRATOR.Table;

namespace ZENRATOR.Table
{
    public class TableAlgorithmGlobal
    {
        /// <summary>
        /// Extract the tables from the page, assuming that the tables span the whole page.
        /// Algorithm is very similar to TableAlgorithmTopDownOnePage.Extract.
        /// The only difference is that there is not one table model searched for, but several.
        /// </summary>
        /// <param name="pages">
        /// List of cells corresponding to the cells of each page in the document
        /// </param>
        /// <param name="models">
        /// Model specifying the actual table structure with Columns and Dividers
        /// </param>
        /// <param name="parameters">
        /// Parameter object to specify the various parameters
        /// </param>
        /// <returns>
        /// List of tables generated in a specified order (page wise).
        /// </returns>
        public static TableLine[] Extract(FulltextContainer pages, TableModelGlobal[] models, TableParams parameters)
        {
            Random rnd = new Random(0);

            List<TableLine> result = new List<TableLine>();

            try
            {
                for (int p = 0; p < pages.Length; p++)
                {
                    // find the best start lines for the given model on this page
                    // => each model can have many start lines, 
                    // => all start lines for all tables together form a starting population
                    TableLine[][] allStartLinesOfPage = new TableLine[models.Length][];

                    // first, break each cell of this page into subcells surrounded by large whitespaces
                    // if we would use the cells directly, our model would not correspond to the regions on the page
                    GeowordStore page = pages.GetNthPage(p);
                    GraphicalCell[] allCells = WhitespaceLocator.Subdivide(new GraphicalCell(page, parameters), page, parameters);

                    // Change the order of cells randomly per page. This is important (evaluated) for
                    // learning the optimal de-crossing promise, but otherwise this is a free choice.
                    // We could also allow the user to specify a sort order for page breaks or other
                    // information specifying this, but currently, we just sort pages arbitrarily randomly.
                    GraphicalCell[] allCellsRandomSort = RandomSortCells(allCells, rnd);

                    // Estimate the specifity of the individual columns for each document.
                    // Specifity is needed for a more informed line search algorithm.
                    // The specifity is related to the width of the column, but assumes
                    // also that the table is surrounded with whitespace, which often is
                    // erroneous.
                    // Therefore, specifity of the global scenario is estimated over all
                    // pages and cannot be directly copied from the local ones.
                    // Please aware: on the local page model, this is an expensive call,
                    // because take-cells is usualy a large value (1000).
                    GraphicalCell[] allCellsSpecifity = allCellsRandomSort.Take(parameters.CrossLayoutSpecifityTakeCells).ToArray();
                    for (int m = 0; m < models.Length; m++)
                    {
                        // estimate the specifity by sampling from all possible cells
                        models[m].EstimateColumnsSpecifity(allCellsSpecifity);
                        allStartLinesOfPage[m] = FindStartLines(models[m], parameters, rnd, p, allCellsRandomSort);
                    }

                    // run the actual cross page table extraction
                    TableLine[] tables = TableAlgorithmTopDown.ExtractPageForAllModels(
                        page,
                        allCells,
                        models,
                        allStartLinesOfPage,
                        true, // page
                        parameters);

                    result.AddRange(tables);
                }
            }
            catch (System.Text.RegularExpressions.RegexMatchTimeoutException)
            {
            }

            // Sort lines vertically (by position). We do not have to sort by page because
            // the page is stored as its own element.
            result.Sort(new TableLineComparerByVerPos());

            // return the best lines
            TableLine[] lines = result.ToArray();
#if TRACE
            TableAlgorithm.TraceResult(lines, "Extract_Global");
#endif
            return lines;
        }

        /// <summary>
        /// Try to find a line (well, many lines) and therefore a table where all column
        /// patterns match, using different strategies.
        /// Specifity of the model is expected to be already estimated with EstimateColumnsSpecifity.
        /// This can be done with all models avaiable to gain higher quality.
        /// 
        /// Please aware that this code is quite memory and CPU hungry...
        /// 
        /// In difference to the local page model, we do not return only a single best start line,
        /// but return all pages with found candidates because we need huge starting populations
        /// for the subsequent evolution/search algorithm.
        /// </summary>
        private static TableLine[] FindStartLines(TableModelGlobal model, TableParams parameters, Random rnd, int page, GraphicalCell[] allCells)
        {
            // Order comparison columns descending by specifity...
            // most specific columns first improves stability significantly.
            List<ColumnModelGlobal> sortModels = model.ColumnModels.ToList();
            sortModels.Sort(new ColumnModelGlobalComparerBySpecifity());

            int limitNum = 0;
            List<GraphicalLine> foundStartLines = new List<GraphicalLine>();
            foreach (GraphicalCell graphicalCell in allCells)
            {
                if (!sortModels[0].Matches(graphicalCell))
                    continue;

                // add a first cell in the line and descend
                GraphicalLine graphicalLine = new GraphicalLine(new GraphicalCell[model.ColumnModels.Length], true);

                // Choose all cells which do overlap the current line with at least
                // overlapThreshold => fast. At least we can build lines of e.g. NumColumns > 60
                List<GraphicalCell> filteredLines = new List<GraphicalCell>(allCells.Length);
                foreach (GraphicalCell cell in allCells)
                {
                    if (graphicalCell.Zone.VerticalOverlap2(cell.Zone) > 0)
                        filteredLines.Add(cell);
                }

                // find start line for this model
                graphicalLine.Cells[0] = graphicalCell;
                foreach (GraphicalLine cand in model.FindStartLine(sortModels.ToArray(), filteredLines.ToArray(), graphicalLine, rnd))
                {
                    // ignore duplicate entries
                    if (!foundStartLines.Any(x => x.Equals(cand)))
                        foundStartLines.Add(cand);

                    // limit => otherwise we get too slow!
                    limitNum++;
                    if (limitNum >= parameters.CrossLayoutMaxNumStartLines)
                        break;
                }
            }

            // order columns by descending quality index (quality*numcol*numrows).
            // This corresponds to the estimated quality of the table
            foundStartLines.Sort(new GraphicalLineComparerByQuality());
            TableLine[] result = new TableLine[foundStartLines.Count];
            for (int i = 0; i < result.Length; i++)
            {
                // sort result to previous order
                GraphicalLine line = model.SortToOriginalOrder(
                    foundStartLines[i],
                    sortModels.ToArray());

                result[i] = new TableLine(
                        line,
                        page,
                        model.ColumnModels.Select(x => x.Description).ToArray(),
                        parameters);
            }

            return result;
        }

        /// <summary>
        /// Sorts cells randomly.
        /// Returns an array with the same cells sorted randomly.
        /// Each cell will stay arround once.
        /// 
        /// Please note that this implementation is not optimal because
        /// it uses List, which is super slow, but simple.
        /// However, if needed, this can be further optimized.
        /// 
        /// Complexity: O(n^2)
        /// </summary>
        private static GraphicalCell[] RandomSortCells(GraphicalCell[] cells, Random rnd)
        {
            List<GraphicalCell> result = new List<GraphicalCell>(cells.Length);
            List<GraphicalCell> input = cells.ToList();

            while (input.Any())
            {
                // find a random index => anything equally distributed is fine
                int rndIndex = rnd.Next(input.Count);
                result.Add(input[rndIndex]);
                input.RemoveAt(rndIndex);
            }

            return result.ToArray();
        }        
    }
}
