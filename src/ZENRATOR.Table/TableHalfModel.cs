using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZENRATOR.Table
{
    /// <summary>
    /// a whole half page of a table (header or footer) has
    /// the column models of all columns
    /// the vector models (one to each other column)
    /// </summary>
    public class TableHalfModel
    {
        /// <summary>
        /// create a new instance, one for each page header and footer.
        /// A few of those model instances have no column description. They are the
        /// page-splitable header or footer (PageBreak1Header, PageBreak2Header,
        /// PageBreak1Footer, PageBreak2Footer)
        /// </summary>
        /// <param name="columnDescriptions"></param>
        /// <param name="parameters"></param>
        public TableHalfModel(ColumnDescription[] columnDescriptions, TableParams parameters)
        {
            ColumnModels = new ColumnModel[columnDescriptions.Length];
            for (int i = 0; i < columnDescriptions.Length; i++)
            {
                ColumnModels[i] = new ColumnModel(columnDescriptions[i], parameters);
            }
            // a vector from each column to each other column, but never more than one in one
            // direction
            int numVectors = (ColumnModels.Length * ColumnModels.Length - ColumnModels.Length) / 2;
            Vectors = new Vector[numVectors];
            for (int i = 0; i < numVectors; i++)
            {
                Vectors[i] = new Vector(parameters.StartDeviationVectorHor, parameters.StartDeviationVectorVer);
            }
        }

        internal ColumnModel[] ColumnModels { get; private set; }

        /// <summary>
        /// between two columns there is one of these, but the order is never
        /// the other way round
        /// </summary>
        public Vector[] Vectors { get; private set; }
        /// <summary>
        /// there were this many lines in the custom table before
        /// it was used for training. A page break header removal can
        /// reduce this number 
        /// </summary>
        public int NumTrainedRows { get; set; }

        /// <summary>
        /// The model has trained all individual models and vectors
        /// sufficiently to be useful.
        /// It only gets reset, when a change to the vectors between controls 
        /// takes place
        /// </summary>
        public bool Usable
        {
            get
            {
                // A single untrained vector makes the whole half unusable. Column models are not
                // consulted here.
                foreach (Vector vector in Vectors)
                {
                    if (!vector.Usable)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// extract the text from the specific zones given by this model half
        /// When trained, predicted boundaries are tested against the given text 
        /// in order to mould the model to the pulled text
        /// </summary>
        /// <param name="storeThisPage">the page content on the page, where this line of the header or footer was found</param>
        /// <param name="storeNextPage">the page content of the next page or null, if this line of the header or footer was found on the last page</param>
        /// <param name="line">a line with the same structure (same {0} as many cells as columns in headerModels) or empty (length of {1}) </param>
        /// <param name="tableModel">the parent object of this object</param>
        /// <param name="topLimit">the top border of this half at this column (which may be different on different pages)</param>
        /// <param name="bottomLimit">the bottom border of this half at this column, which may be misleading on page breaks</param>
        /// <param name="parameters"></param>
        public TableLine ConstructLine(GeowordStore storeThisPage, GeowordStore storeNextPage,
            TableCell[] line, TableModel tableModel, int topLimit, int bottomLimit, TableParams parameters)
        {
            int pageTopLimit = topLimit;
            int pageBottomLimit = bottomLimit;
            foreach (int index in DetermineProcessingOrder())
            {
                ColumnModel colModel = ColumnModels[index];
                if (colModel.Description.Active)
                {
                    GeowordStore geoStore = colModel.Description.OnFollowingPage
                        ? storeNextPage : storeThisPage;
                    // No page to read from, for example a column on the following page when this
                    // is the last page. The whole line is abandoned.
                    if (geoStore == null)
                    {
                        return null;
                    }
                    // Cells supplied by the caller are kept as they are and only get their feature
                    // results initialised.
                    if (line[index] != null)
                    {
                        TableCell cell = line[index];
                        tableModel.InitCellFeatureResults(cell, index, geoStore, parameters);
                        line[index] = cell;
                    }
                    else
                    {
                        // try to predict, where column to left is
                        int prev = DeterminePreviousColumn(index, line);
                        Rectangle predicted;
                        Rectangle expanded;
                        double stdDevD;
                        double stdDevL;
                        double stdDevR;
                        PredictNextCell(line[prev].Zone,
                            prev, index, parameters, out predicted, out expanded,
                            out stdDevL, out stdDevR, out stdDevD);
                        // A column on the next page has no meaningful limits from this page. Both
                        // limits are set to their sentinels, meaning unbounded. Columns on this
                        // page get the limits passed in by the caller.
                        if (colModel.Description.OnFollowingPage)
                        {
                            topLimit = int.MinValue;
                            bottomLimit = int.MaxValue;
                        }
                        else
                        {
                            topLimit = pageTopLimit;
                            bottomLimit = pageBottomLimit;
                        }
                        // int.MinValue and int.MaxValue act as "no limit". The predicted zone is
                        // only clipped when the expanded zone crosses the limit, because predicted
                        // normally lies inside expanded.
                        if (topLimit != int.MinValue && expanded.Top < topLimit)
                        {
                            expanded = new Rectangle(expanded.Left, topLimit, expanded.Width,
                                expanded.Bottom - topLimit);
                            if (predicted.Top < topLimit)
                            {
                                predicted = new Rectangle(predicted.Left, topLimit,
                                    predicted.Width, predicted.Bottom - topLimit);
                            }
                        }
                        if (bottomLimit != int.MaxValue && expanded.Bottom > bottomLimit)
                        {
                            expanded = new Rectangle(expanded.Left, expanded.Top,
                            expanded.Width, bottomLimit - expanded.Top);
                            if (predicted.Bottom > bottomLimit)
                            {
                                predicted = new Rectangle(predicted.Left, predicted.Top,
                                    predicted.Width, bottomLimit - predicted.Top);
                            }
                        }
                        Rectangle[] dynamicWhitespace = new Rectangle[0];
                        TableCell cell = geoStore.GetCell(predicted, expanded,
                            stdDevL, stdDevR, stdDevD, dynamicWhitespace,
                            colModel, geoStore, parameters, topLimit, bottomLimit);
                        // One missing cell fails the whole line. Cells filled earlier in this call
                        // stay written into the caller's line array.
                        if (cell == null)
                        {
                            // header not found
                            return null;
                        }
                        tableModel.InitCellFeatureResults(cell, index, geoStore, parameters);
                        line[index] = cell;
                    }
                }
            }
            // The line is attributed to this page even when some cells came from the next page.
            TableLine result = new TableLine(line, storeThisPage.PageNumber, tableModel.Id);
            return result;
        }
        /// <summary>
        /// determine order based on column model's priority, not on the number of the column
        /// for all columns of this object
        /// </summary>
        /// <returns></returns>
        private int[] DetermineProcessingOrder()
        {
            int[] result = new int[ColumnModels.Length];
            for (int i = 0; i < ColumnModels.Length; i++)
            {
                // SearchOrder is used as a slot index, so the search orders must be exactly 0..n-1
                // with no gaps or duplicates. A value out of range throws. A duplicate overwrites
                // a slot and leaves another slot at 0, so column 0 would be processed twice.
                result[ColumnModels[i].Description.SearchOrder] = i;
            }
            return result;
        }
        /// <summary>
        /// What is the index of the previous column, that left and right
        /// neighbours around current had, when filled?
        /// </summary>
        /// <param name="current">index of current column, when called in sequence</param>
        /// <param name="cells"></param>
        /// <returns></returns>
        private int DeterminePreviousColumn(int current, TableCell[] cells)
        {
            int result = -1;
            // Walks outward from current, one step left and one step right each round, and returns
            // the nearest filled neighbour. Returns -1 when no other cell is filled yet, so
            // callers need at least one filled cell before predicting.
            for (int i = current - 1, j = current + 1; i >= 0 || j < cells.Length; i--, j++)
            {
                TableCell lower = i >= 0 ? cells[i] : null;
                TableCell higher = j >= cells.Length ? null : cells[j];
                if (lower != null && higher == null)
                {
                    return i;
                }
                else if (lower == null && higher != null)
                {
                    return j;
                }
                else if (lower != null && higher != null)
                {
                    // if the higher column has higher priority, take distance from that one
                    // otherwise use the column with greater priority
                    if (ColumnModels[j].Description.SearchOrder < ColumnModels[i].Description.SearchOrder)
                    {
                        return j;
                    }
                    else
                    {
                        return i;
                    }
                }
            }

            return result;
        }

        #region FinalizeTable
        public void Dump(StreamWriter sw, FulltextContainer pages)
        {
            // Only vectors between neighbouring columns are dumped. For an alignment other than
            // Left or Right, no horizontal line is written.
            for (int i = 0; i < ColumnModels.Length - 1; i++)
            {
                Vector v = Vectors[GetVectorIndex(i, i + 1)];
                if (ColumnModels[i].Description.Alignment == Alignment.Left
                    && ColumnModels[i + 1].Description.Alignment == Alignment.Left)
                {
                    sw.WriteLine("\t\tHorVector {0}-{1} LL: {2}",
                  i, i + 1, v.DistHorLL.Dump());
                }
                else if (ColumnModels[i].Description.Alignment == Alignment.Left
                   && ColumnModels[i + 1].Description.Alignment == Alignment.Right)
                {
                    sw.WriteLine("\t\tHorVector {0}-{1} LR: {2}",
                  i, i + 1, v.DistHorLR.Dump());
                }
                else if (ColumnModels[i].Description.Alignment == Alignment.Right
                   && ColumnModels[i + 1].Description.Alignment == Alignment.Left)
                {
                    sw.WriteLine("\t\tHorVector {0}-{1} RL: {2}",
                  i, i + 1, v.DistHorRL.Dump());
                }
                else if (ColumnModels[i].Description.Alignment == Alignment.Right
                   && ColumnModels[i + 1].Description.Alignment == Alignment.Right)
                {
                    sw.WriteLine("\t\tHorVector {0}-{1} RR: {2}",
                  i, i + 1, v.DistHorRR.Dump());
                }
                sw.WriteLine("\t\tVerVector {0}-{1}: {2}",
                    i, i + 1, v.DistVer.Dump());
            }
            foreach (ColumnModel model in ColumnModels)
            {
                model.Dump(sw, pages);

            }
        }
        #endregion

        /// <summary>
        /// Find the index of the vector between two colums. the vector
        /// always reaches from the left column to the right column
        /// </summary>
        /// <param name="colIndex1">the column, that has the fixed point</param>
        /// <param name="colIndex2">the column, that starts where the vector indicates</param>
        /// <returns></returns>
        public int GetVectorIndex(int colIndex1, int colIndex2)
        {
            // Vectors are stored only for pairs with colIndex1 < colIndex2, so a reversed or equal
            // pair is rejected here. Callers that go right to left must swap the indexes and
            // invert the vector, as PredictNextCell does.
            if(colIndex2 <= colIndex1 
                || colIndex2 >= ColumnModels.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Row-major index into the upper triangle without the diagonal. For 4 columns:
            // (0,1)=0, (0,2)=1, (0,3)=2, (1,2)=3, (1,3)=4, (2,3)=5. For (1,3) that is 1*4 + 3 - 1
            // - (1 + 3)/2 = 4.
            int result = colIndex1 * ColumnModels.Length + colIndex2 - 1
                - (colIndex1 * colIndex1 + 3 * colIndex1) / 2;
            return result;
        }

        /// <summary>
        /// predict the position of the next cell, based on the last cell
        /// col arguments is given to allow for much smartness in the future
        /// </summary>
        /// <param name="start">The position of the last cell</param>
        /// <param name="colCurrent"></param>
        /// <param name="colNext"></param>
        /// <param name="predicted">is the place where the cell is actually expected</param>
        /// <param name="expanded"></param>
        /// <param name="stdDevLeft">standard deviation on the left hand side</param>
        /// <param name="stdDevRight">standard deviation on the right hand side</param>
        /// <param name="stdDevTop">the standard deviation of the vertical boundary. this is used, when
        /// seeking for a new line</param>
        public void PredictNextCell(Rectangle start, int colCurrent, int colNext,
            TableParams parameters,
            out Rectangle predicted, out Rectangle expanded,
            out double stdDevLeft, out double stdDevRight, out double stdDevTop)
        {
            Vector vector;
            if (colNext > colCurrent)
            {
                vector = Vectors[GetVectorIndex(colCurrent, colNext)];
            }
            else
            {
                // Going right to left uses the stored left-to-right vector inverted, so only one
                // vector per pair is ever trained.
                vector = Vectors[GetVectorIndex(colNext, colCurrent)].Inverted;
            }
            PredictCell(start, vector, ColumnModels[colCurrent].Description.Alignment, colNext, parameters,
                out predicted, out expanded, out stdDevLeft, out stdDevRight, out stdDevTop);
        }
        public void PredictCell(Rectangle start, Vector vector, 
            Alignment alignment, int column, 
            TableParams parameters,
            out Rectangle predicted, out Rectangle expanded,
            out double stdDevLeft, out double stdDevRight, out double stdDevTop)
        {
            stdDevTop = vector.DistVer.StdDev;
            bool left;
            // The side of the current cell that anchors the prediction follows that column's
            // alignment.
            if (alignment == Alignment.Left)
            {
                left = true;
            }
            else if (alignment == Alignment.Right)
            {
                left = false;
            }
            else
            {
                // debatable. ?
                double leftEst = Vector.Min(vector.DistHorLL.StdDev,
                    vector.DistHorLR.StdDev);
                double rightEst = Vector.Min(vector.DistHorRL.StdDev,
                    vector.DistHorRR.StdDev);
                left = leftEst < rightEst;
            }
            if (left)
            {
                stdDevLeft = vector.DistHorLL.StdDev;
                stdDevRight = vector.DistHorLR.StdDev;
                PredictCell(column, start.Left, vector.DistHorLL, vector.DistHorLR, start.Top, vector.DistVer, parameters,
                    out predicted, out expanded);
            }
            else
            {
                stdDevLeft = vector.DistHorRL.StdDev;
                stdDevRight = vector.DistHorRR.StdDev;
                PredictCell(column, start.Right, vector.DistHorRL, vector.DistHorRR, start.Top, vector.DistVer, parameters,
                    out predicted, out expanded);
            }
        }
        /// <summary>
        /// Speaks for itself really. What you start with here is a place, 
        /// where a coordinate from which to start the prediction.
        /// You can say: If it's any distance to the left of the starting point, is this the most likely place
        /// for an item in column A? and from this derive new predictions. Also, there may be several 
        /// places for new A coordinates, and if so, are all of those individual places 
        /// most likely for a B coordinate?
        /// </summary>
        /// <param name="colNext"></param>
        /// <param name="horStart"></param>
        /// <param name="vectorToLeft">the vector to the left boundary of cells</param>
        /// <param name="vectorToRight"></param>
        /// <param name="verStart"></param>
        /// <param name="vectorToTop"></param>
        /// <param name="parameters"></param>
        /// <param name="predicted"></param>
        /// <param name="expanded"></param>
        private void PredictCell(int colNext, int horStart, StatisticsNumber vectorToLeft, StatisticsNumber vectorToRight, int verStart, StatisticsNumber vectorToTop, 
            TableParams parameters,
            out Rectangle predicted, out Rectangle expanded)
        {
            // left(A-style) boundary of the first of the new next columns
            double posHorLeft = horStart + vectorToLeft.Average;

            // right(A-style) boundary of the new column, where the old boundary is moved right
            // by Avg. 
            double posHorRight = horStart + vectorToRight.Average;

            // upper boundary of the new column, old boundary moved down Avg
            double posVerTop = verStart + vectorToTop.Average;

            // lower boundary is a tad more dodgy
            double posVerDown = posVerTop + ColumnModels[colNext].Height.Average;

            // Description cells get a predicted zone widened on both sides by StdDev *
            // DescriptionExpandFactor. Other types use the plain average position.
            if (ColumnModels[colNext].Description.Type == TableItemType.Description)
            {
                double posHorLeftPred = posHorLeft - (vectorToLeft.StdDev * parameters.DescriptionExpandFactor);
                double posHorRightPred = posHorRight + (vectorToRight.StdDev * parameters.DescriptionExpandFactor);
                predicted = new Rectangle((int)(Math.Round(posHorLeftPred)),
                         (int)(Math.Round(posVerTop)),
                         (int)(Math.Round(posHorRightPred - posHorLeftPred)),
                         (int)(Math.Round(posVerDown - posVerTop)));
            }
            else
            {
                predicted = new Rectangle((int)(Math.Round(posHorLeft)),
                         (int)(Math.Round(posVerTop)),
                         (int)(Math.Round(posHorRight - posHorLeft)),
                         (int)(Math.Round(posVerDown - posVerTop)));
            }

            #region end of GetNextCell, start of ComputeSearchRange
            // The search zone is widened by ExpandZoneByStddeviations standard deviations. For
            // example, StdDev 4 with factor 2 moves that boundary 8 pixels outward.
            posHorLeft -= ExpandValue(vectorToLeft.StdDev, parameters);
            posHorRight += ExpandValue(vectorToRight.StdDev, parameters);

            // this standard deviation is not a true standard deviation.
            // we do not know where the boundary really is
            // add the height of the column!
            posVerTop -= ExpandValue(vectorToTop.StdDev, parameters);
            // The bottom uncertainty combines the vertical vector spread with the spread of the
            // column height.
            double posVerDownStandardDeviation =
                GeowordStore.EstimateStdDevCellBottom(vectorToTop.StdDev, ColumnModels[colNext].Height.StdDev);
            posVerDown += ExpandValue(posVerDownStandardDeviation, parameters);

            expanded = new Rectangle((int)(Math.Round(posHorLeft)),
                                (int)(Math.Round(posVerTop)),
                                (int)(Math.Round(posHorRight - posHorLeft)),
                                (int)(Math.Round(posVerDown - posVerTop)));
            #endregion
        }
        /// <summary>
        /// Converts a standard deviation into pixels of zone expansion.
        /// </summary>
        private static double ExpandValue(double d, TableParams parameters)
        {
            return d * parameters.ExpandZoneByStddeviations;
        }

        /// <summary>
        /// after all tables are trained and the columns have their train set
        /// reduced to the middle vector, they must all call FinishTraining on
        /// their vectors
        /// </summary>
        public void FinishTrain(TableParams parameters)
        {
            // Column models finish before vectors. Vectors are finished independently of column
            // results here, so the order only matters if those calls share state elsewhere.
            foreach (ColumnModel model in ColumnModels)
            {
                model.FinishTrain(parameters);
            }
            foreach (Vector vector in Vectors)
            {
                vector.FinishTrain(parameters);
            }
        }
        /// <summary>
        /// Calls each single column model's train method and the vectors' 
        /// train method with the pair of TableCells. The vectors handling currently
        /// works only when line is from a page break 1 model
        /// </summary>
        /// <param name="line">the table data to train on</param>
        /// <param name="isPageBreak0Model">at least one existing column is not in the actual data</param>
        /// <param name="pages">the data from where the data was taken</param>
        /// <param name="parameters"></param>
        public void TrainLine(TableLine line, bool isPageBreak0Model, FulltextContainer pages,
           TableParams parameters)
        {
            for (int i = 0; i < ColumnModels.Length; i++)
            {
                // Every cell in line must be non-null, because its Zone is read for the vectors
                // below.
                TableCell cell = line.Cells[i];
                int pageNumber = line.PageNumber;
                // A column marked OnFollowingPage is trained from the page after the line's page,
                // matching how ConstructLine reads it.
                if (ColumnModels[i].Description.OnFollowingPage)
                {
                    pageNumber++;
                }
                GeowordStore geoStore = pages.GetNthPage(pageNumber);
                ColumnModels[i].Train(cell, geoStore, parameters);
                for (int j = i + 1; j < ColumnModels.Length; j++)
                {
                    TableCell colFollower = line.Cells[j];
                    int vectorIndex = GetVectorIndex(i, j);
                    // With no first-row anchor on this page, the vector is trained from an empty
                    // rectangle to the follower's zone.
                    if (isPageBreak0Model && ColumnModels[j].Description.OnFollowingPage)
                    {
                        // if the table does not have a first row, the connection cannot know
                        // the scale, so the next height is set to Max
                        Vectors[vectorIndex].Train(Rectangle.Empty, colFollower.Zone);
                    }
                    else
                    {
                        Vectors[vectorIndex].Train(cell.Zone, colFollower.Zone);
                    }
                }
            }
            // Counts every trained line, including page break lines.
            NumTrainedRows++;
        }
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            // Layout is rows ◇ column●column… ◇ vector●vector…. Deserialize depends on exactly two
            // ◇ separators, so the column and vector strings must not contain ◇ or ●.
            sb.Append(NumTrainedRows.ToString());
            sb.Append('◇');
            for (int i = 0; i < ColumnModels.Length; i++)
            {
                sb.Append(ColumnModels[i].Serialize());
                if (i == ColumnModels.Length - 1)
                {
                    // The ◇ follows the last column only, so zero columns would produce a single ◇
                    // and fail to deserialize.
                    sb.Append('◇');
                }
                else
                {
                    sb.Append('●');
                }

            }
            for (int i = 0; i < Vectors.Length; i++)
            {
                sb.Append(Vectors[i].Serialize());
                if (i < Vectors.Length - 1)
                {
                    sb.Append('●');
                }
            }
            return sb.ToString();
        }

        public static TableHalfModel Deserialize(int modelVersion, string str,
            ColumnDescription[] columnDescriptions, TableParams parameters)
        {
            string[] parts = str.Split('◇');
            // Exactly three parts are required: row count, columns, vectors.
            if (parts.Length != 3)
            {
                throw new System.ArgumentOutOfRangeException("Cannot deserialize to TableHalfModel: " + parts.ToString());
            }
            string[] cols = parts[1].Split('●');
            // The stored columns must match the current column descriptions one to one and in
            // order.
            if (cols.Length != columnDescriptions.Length)
            {
                throw new ArgumentOutOfRangeException("Cannot deserialize to TableHalfModel: Unexpected number of columns");
            }
            // Built first so that the vectors exist with start deviations when no vectors were
            // stored.
            TableHalfModel result = new TableHalfModel(columnDescriptions, parameters);
            if (modelVersion < 9)
            {
                // older models stored the number of trained rows as a floating point number
                double numTrainedRows = double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
                result.NumTrainedRows = (int)Math.Round(numTrainedRows);
            }
            else
            {
                // Parsed with the current culture, while Serialize writes with the current culture
                // too.
                result.NumTrainedRows = int.Parse(parts[0]);
            }
            result.ColumnModels = new ColumnModel[cols.Length];
            for (int i = 0; i < cols.Length; i++)
            {
                result.ColumnModels[i] = ColumnModel.Deserialize(modelVersion, cols[i], columnDescriptions[i],parameters);
            }
            // An empty vector part, as written for a single column, keeps the vectors created by
            // the constructor.
            if (parts[2].Length > 0)
            {
                string[] vecs = parts[2].Split('●');
                // The vector count is taken from the stored data and is not checked against the
                // column count, so GetVectorIndex assumes the stored data is consistent.
                result.Vectors = new Vector[vecs.Length];
                for (int i = 0; i < vecs.Length; i++)
                {
                    result.Vectors[i] = Vector.Deserialize(modelVersion, vecs[i], parameters);
                }

            }
            return result;
        }
    }
}
