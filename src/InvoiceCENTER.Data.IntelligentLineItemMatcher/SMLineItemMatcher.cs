/*
 * Builds a table of line-item rows from a table match over a document and fills each row from a PO
 * item. PO items are grouped, and only the first item of each group is matched at priority 1. The
 * result and its alternatives are rescored, have same-valued price columns reordered, and are
 * filtered for validity and overlap. Each remaining candidate is attached to the groups whose
 * representative and amount it carries. Candidates whose column layout strays from the rest are
 * dropped, the survivors are copied into rows, and a second priority-2 match pairs rows with
 * single PO items inside each group. Rows are then sorted by image and reading direction, added to
 * a table already attached to the document, and marked ClosedSuggestion; the wider overload also
 * moves order-number and delivery-note cells onto the nearest equal-valued field.
 */
using DrabeTix.Data.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
    /// <summary>
    /// Column names per priority, output and download column mappings and decimal comparison all
    /// come from the MatchingPrimitives given to the constructor; the working lists are built anew
    /// in each call.
    /// </summary>
    internal class SMLineItemMatcher
    {
        private MatchingPrimitives matchingPrimitives;
        private String numberGroupSeparator = ".";

        internal SMLineItemMatcher(MatchingPrimitives matchingPrimitives)
        {
            this.matchingPrimitives = matchingPrimitives;
        }

        public String NumberGroupSeparator
        {
            get { return numberGroupSeparator; }
            set { numberGroupSeparator = value; }
        }

        /// <summary>
        /// Runs the three-argument overload first, then relocates the ItemOrderNumber and
        /// ItemDeliveryNote cells; the order matters because the relocation walks the rows that the
        /// first call created.
        /// </summary>
        internal Table ComputeSnapMatchPositions(Document parentDocument, POItem[] poItems, String baseFieldName, IField[] orderNumbers,
            IField[] deliveryNotes)
        {
            Table positions = ComputeSnapMatchPositions(parentDocument, poItems, baseFieldName);
            WriteGeo2Cells(positions, "ItemOrderNumber", orderNumbers);
            WriteGeo2Cells(positions, "ItemDeliveryNote", deliveryNotes);
            return positions;
        }

        /// <summary>
        /// For each row, picks among the candidates whose Value equals the cell's value the one
        /// with the smallest FieldDistance to the row, and copies its zone and a clone of its first
        /// source into the cell, replacing the cell's sources. OrderBy is stable, so ties keep the
        /// earlier candidate. With no equal-valued candidate, or when the chosen one has no
        /// sources, the cell stays as it was.
        /// </summary>
        private void WriteGeo2Cells(Table table, string cellName, IField[] orderNumbers)
        {
            foreach (TableRow row in table.Rows)
            {
                IField cell = row.Fields[cellName];
                IField nearestNumber = orderNumbers
                    .Where(f => f.Value == cell.Value)
                    .Select(f => new { f, dist = FieldDistance(f, row) })
                    .OrderBy(c => c.dist)
                    .Select(c => c.f)
                    .FirstOrDefault();
                if (nearestNumber != null && nearestNumber.Sources.Count > 0)
                {
                    cell.Zone = nearestNumber.Zone;
                    cell.Sources.Clear();
                    cell.Sources.Add(nearestNumber.Sources[0].Clone() as Source);
                }
            }
        }

        /// <summary>
        /// Returns the Manhattan gap between the two zones, which is 0 when they touch or overlap.
        /// It returns 10000 for fields on different images and 20000 when the first field has no
        /// source, so those rank after same-image candidates while real gaps stay small. Example:
        /// Top 100 to Bottom 120 against Top 150 to Bottom 170, with overlapping columns, gives dy
        /// = max(0, max(100-170, 150-120)) = 30, dx = 0, distance 30.
        /// </summary>
        private int FieldDistance(IField field0, IField field1)
        {
            if (field0.Sources.Count == 0)
                return 20000;
            if ((field0.Sources[0] as ImageSource).Url != (field1.Sources[0] as ImageSource).Url)
                return 10000;
            int dy = Math.Max(0, Math.Max(field0.Zone.Top - field1.Zone.Bottom, field1.Zone.Top - field0.Zone.Bottom));
            int dx = Math.Max(0, Math.Max(field0.Zone.Left - field1.Zone.Right, field1.Zone.Left - field0.Zone.Right));
            return dx + dy;
        }

        /// <summary>
        /// The new table, named baseFieldName plus "SM", is added to the document before it is
        /// filled, so it is present and empty even when the match finds nothing.
        /// </summary>
        internal Table ComputeSnapMatchPositions(Document document, POItem[] poItems, String baseFieldName)
        {
            var poItemsGroups = PODataSelector.BuildItemGroupDictionary(poItems);
            POItem[] representants = poItemsGroups.Select(r => r.POItems[0]).ToArray();

            IField snapMatchResultField = SnapMatchFindTable(representants, 1, document);

            Table positions = new Table(document.OwnerDataPool, baseFieldName + "SM");
            document.Fields.Add(positions);

            PostProcessMergeToPositions(positions, snapMatchResultField, poItemsGroups, document);

            return positions;
        }


        private void PostProcessMergeToPositions(Table positions, IField snapMatchResultField, List<POItemGroup> poItemsGroups, Document document)
        {
            if (snapMatchResultField == null)
                return;
            // Union drops a duplicate by default equality when the best result also appears among
            // its alternatives, so each candidate is handled once.
            IEnumerable<IField> snapMatchResultWithAlternatives = new List<IField>() { snapMatchResultField }.Union(snapMatchResultField.Alternatives.Cast<IField>());

            // ToArray runs the sort, which evaluates LineItemConfidence once per candidate. That
            // call overwrites each candidate's Confidence, so later steps and the rows copied from
            // candidates carry the rescored value. Equal scores prefer the taller zone.
            IField[] snapMatchResultWithAlternativesOrdered = snapMatchResultWithAlternatives.OrderByDescending((IField s) => LineItemConfidence(s)).ThenByDescending((IField s) => s.Zone.Height).ToArray();
            // The swap runs before validation, so the tolerance check and the AMOUNT comparison
            // below see the exchanged subfields.
            SwapUnitPriceAmount(snapMatchResultWithAlternativesOrdered);
            List<IField> validSnapMatchResultFieldWithAlternatives = snapMatchResultWithAlternativesOrdered.Where(s => SnapMatchResultIsValid(s)).ToList();
            // The list is in descending confidence, so where two candidates overlap the better one
            // stays.
            RemoveOverlappingSnapMatchResults(validSnapMatchResultFieldWithAlternatives);

            // es kann vorkommen, dass ein poitem gar nicht gematcht wird. Diese Gruppe wird geloescht.

            for (int groupIndex = 0; groupIndex < poItemsGroups.Count; ++groupIndex)
            {
                POItemGroup group = poItemsGroups[groupIndex];
                foreach (IField snapMatchResult in validSnapMatchResultFieldWithAlternatives)
                {
                    // A candidate joins a group when its Value equals the group's representative
                    // and its AMOUNT value equals the first PO item's AMOUNT. One candidate can
                    // join several groups that share both.
                    if (group.Representant == snapMatchResult.Value &&
                        group.POItems[0].AMOUNT == snapMatchResult.Fields["AMOUNT"].Value)
                        group.SnapMatchResults.Add(snapMatchResult);
                }

                // After RemoveAt the index steps back, so the group that shifted into this slot is
                // still visited.
                if (group.SnapMatchResults.Count == 0)
                {
                    poItemsGroups.RemoveAt(groupIndex);
                    --groupIndex;
                }
            }

            // Runs after grouping so that a dropped candidate can also be taken out of the group
            // that holds it.
            RemoveInhomogenSnapMatchResults(validSnapMatchResultFieldWithAlternatives, poItemsGroups);

            foreach (POItemGroup group in poItemsGroups)
            {
                // Each candidate is replaced by a fresh TableRow copy, so a candidate shared by
                // two groups becomes two separate rows.
                for (int sm_index = 0; sm_index < group.SnapMatchResults.Count; ++sm_index)
                {
                    group.SnapMatchResults[sm_index] = CreateTableRowFromSnapMatch(group.SnapMatchResults[sm_index]);
                }
            }

            // Runs on the row copies, so PO item values are written into rows, not into the
            // original candidates. Afterwards each group holds only rows that received an item.
            AssignBestFittingPOItemsToSnapMatchResults(poItemsGroups, document);

            // Flattens all group rows and sorts them by image Url, then by reading position for
            // the page orientation: Top ascending for "0", Top descending for "180", Left
            // ascending for "270" and Left descending for any other value.
            foreach (IField rowField in poItemsGroups.SelectMany(p => p.SnapMatchResults, (p, s) => new { p, s }).
                Select(c => new { c, imageSource = c.s.Sources[0] as ImageSource }).Select(c => new { c, orientation = MatchingPrimitives.GetSourceOrientation(c.imageSource) }).
                Select(c => new { c, sortVal = (c.orientation == "0") ? c.c.c.s.Zone.Top : (c.orientation == "180") ? -c.c.c.s.Zone.Top : (c.orientation == "270") ? c.c.c.s.Zone.Left : -c.c.c.s.Zone.Left}).
                OrderBy(c => c.c.c.imageSource.Url).ThenBy(c => c.sortVal).Select(c => c.c.c.c.s))
            {
                positions.Rows.Add(rowField as TableRow);
            }

            // Every subfield of every row is set to ClosedSuggestion, including those written from
            // PO items.
            foreach (TableRow tableRow in positions.Rows as IEnumerable)
                foreach (Field field in tableRow.Fields as IEnumerable)
                    field.State = DataState.ClosedSuggestion;
        }


        /// <summary>
        /// Removes a later candidate when it intersects an earlier kept one on the same image Url
        /// and at least one same-named subfield pair also intersects. After RemoveAt the index
        /// steps back so the shifted element is checked, and break ends the comparisons for the
        /// removed one.
        /// </summary>
        private void RemoveOverlappingSnapMatchResults(List<IField> validSnapMatchResultFieldWithAlternatives)
        {
            for (int index = 1; index < validSnapMatchResultFieldWithAlternatives.Count; ++index)
            {
                Rectangle zone = validSnapMatchResultFieldWithAlternatives[index].Zone;
                String url = (validSnapMatchResultFieldWithAlternatives[index].Sources[0] as ImageSource).Url;
                for (int itr = 0; itr < index; ++itr)
                {
                    if (zone.IntersectsWith(validSnapMatchResultFieldWithAlternatives[itr].Zone) &&
                        url == (validSnapMatchResultFieldWithAlternatives[itr].Sources[0] as ImageSource).Url && 
                        SubFieldOverlap(validSnapMatchResultFieldWithAlternatives[index], validSnapMatchResultFieldWithAlternatives[itr]))
                    {
                        validSnapMatchResultFieldWithAlternatives.RemoveAt(index);
                        --index;
                        break; 
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first subfield whose same-named subfield in the second field has an
        /// intersecting zone. Subfields missing from the second field are skipped.
        /// </summary>
        private bool SubFieldOverlap(IField iField, IField iField_2)
        {
            foreach(IField subField_1 in iField.Fields)
            {
                IField subField_2 = iField_2.Fields[subField_1.Name];
                if (subField_2 != null)
                {
                    if (subField_1.Zone.IntersectsWith(subField_2.Zone))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scales the field's confidence by the sum of its subfield confidences over 300 and by a
        /// decay for zones taller than 60, truncates the result and stores it in the field.
        /// Example: Confidence 90, subfield sum 300 and height 60 give 90; height 210 gives dy 150,
        /// a factor of exp(-0.7) of about 0.497, and a result of 44.
        /// </summary>
        private int LineItemConfidence(IField s)
        {
            int subfieldConfidenceSum = s.Fields.Cast<Field>().Aggregate(0, (int conf, Field f) => (conf + f.Confidence));
            int dy = Math.Max(s.Zone.Height - 60, 0);
            int confidence = (int)((double)s.Confidence * Math.Exp(-0.7 * dy / 150.0) * subfieldConfidenceSum / 300);
            s.Confidence = confidence;
            return confidence;
        }

        /// <summary>
        /// For each group, a single row with a single item is filled directly. Otherwise every row
        /// is scored against every alternative of a priority-2 match over the group's items, and
        /// pairs are taken greedily from the highest score.
        /// </summary>
        private void AssignBestFittingPOItemsToSnapMatchResults(IEnumerable<POItemGroup> poItemsGroups, Document document)
        {
            String[] columnsToMatch = matchingPrimitives.GetColumnsToMatch(2);
            foreach (var poItemsGroup in poItemsGroups)
            {
                if (poItemsGroup.SnapMatchResults.Count == 1 && poItemsGroup.POItems.Count() == 1)
                {
                    CompleteTableRowWithPoItem(poItemsGroup.SnapMatchResults[0] as TableRow, poItemsGroup.POItems[0]);
                    continue;
                }

                // Runs on this group's own items with the priority-2 columns; the Values of its
                // result are compared with PO item Ids below.
                IField descriptionSnapMatch = SnapMatchCaller.Call(poItemsGroup.POItems, 2, document, columnsToMatch);
                IEnumerable<IField> descriptionSnapMatchWithAlternatives = descriptionSnapMatch == null
                    ? new List<IField>()
                    : new List<IField>() { descriptionSnapMatch }.Union(descriptionSnapMatch.Alternatives.Cast<IField>());

                // bestMatch.Value is the poitem.Id.ToString()
                var matchings = poItemsGroup.SnapMatchResults.SelectMany(row => descriptionSnapMatchWithAlternatives, (row, alternative) => new {row, alternative}).
                    Select(c => new { c, matchConfidence = MatchConfidence(c.row, c.alternative) }).
                    OrderByDescending(c => c.matchConfidence).Where(c => c.matchConfidence > 0).Select(c => new { c.c.row, c.c.alternative.Value, c.matchConfidence });
                // Pairs scoring 0 or less are discarded, so a row on another image, or far from
                // every alternative, can get an item only through the fallback below.
                var snapmatchResultMatchings = matchings.ToArray();

                // ToList followed by Clear gives an empty list typed with the anonymous pair type,
                // which cannot be named otherwise.
                var usedSnapMatchResultFields = snapmatchResultMatchings.ToList();
                usedSnapMatchResultFields.Clear();
                // Picks stop at the row count, at the item count, or when no scored pair is left.
                for (int snapmatchIndex = 0; snapmatchIndex < poItemsGroup.SnapMatchResults.Count; ++snapmatchIndex)
                {
                    if (snapmatchIndex >= poItemsGroup.POItems.Length)
                        break;
                    if (snapmatchResultMatchings.Count() <= 0)
                        break;
                    var bestMatch = snapmatchResultMatchings[0];
                    // First expects the alternative's Value to equal the Id string of an item in
                    // this group.
                    var poItem = poItemsGroup.POItems.Where(p => p.Id.ToString() == bestMatch.Value).First();
                    CompleteTableRowWithPoItem(bestMatch.row as TableRow, poItem);
                    usedSnapMatchResultFields.Add(bestMatch);

                    // Filtering out every pair with the same item or the same row lets each item
                    // and each row be picked at most once.
                    snapmatchResultMatchings = snapmatchResultMatchings.Where(m => m.Value != bestMatch.Value && m.row != bestMatch.row).ToArray();
                }
                List<IField> newSnapmatchResults = usedSnapMatchResultFields.Select(m => m.row).ToList();
                List<string> usedPOItemValues = usedSnapMatchResultFields.Select(m => m.Value).ToList();
                // Rows without a pick take the remaining items in array order. Once the items run
                // out, leftover rows are not kept in the group and never reach the table.
                foreach(TableRow row in poItemsGroup.SnapMatchResults)
                {
                    if (!newSnapmatchResults.Contains(row))
                    {
                        var unusedPoItems = poItemsGroup.POItems.Where(p => !usedPOItemValues.Contains(p.Id.ToString()));
                        if (unusedPoItems.Count() == 0)
                            break;
                        var noMatchPoItem = unusedPoItems.First();
                        CompleteTableRowWithPoItem(row, noMatchPoItem);
                        usedPOItemValues.Add(noMatchPoItem.Id.ToString());
                        newSnapmatchResults.Add(row);
                    }
                }
                poItemsGroup.SnapMatchResults.Clear();
                poItemsGroup.SnapMatchResults.AddRange(newSnapmatchResults);
            }
        }

        /// <summary>
        /// Reads each output column as a POItem property by reflection and writes its ToString text
        /// into the subfield named by the download-column mapping. The subfield is created when
        /// absent, and an existing value is overwritten.
        /// </summary>
        private void CompleteTableRowWithPoItem(TableRow tableRow, POItem bestPoItem)
        {
            foreach (string name in matchingPrimitives.GetOutputColumns())
            {
                GetOrCreateSubFieldToDownloadColumn(tableRow, matchingPrimitives.GetItemNameToDownloadColumn(name)).Value = typeof(POItem).GetProperty(name).GetValue(bestPoItem, null).ToString();
            }
        }

        /// <summary>
        /// Scores how well a row and an alternative line up vertically, scaled by the alternative's
        /// Confidence; integer division truncates toward zero. A gap gives 100*overlap/3/maxHeight,
        /// clamped at -50: heights 30 and 40 with a 30-pixel gap give -3000/3/40 = -25, and
        /// Confidence 80 then yields 25*80/100 = 20. Gaps of 1.5 times the taller height or more
        /// give 0. Overlap gives 100*overlap/minHeight*Confidence/50 + 50, so full overlap at
        /// Confidence 80 gives 210 and zones that only touch give 50.
        /// </summary>
        private int MatchConfidence(IField row, IField descriptionSnapMatchResult)
        {
            // different file means different snapmatch result data model
            if ((row.Sources[0] as ImageSource).Url != (descriptionSnapMatchResult.Sources[0] as ImageSource).Url)
                return 0;
            int overlap = Math.Min(row.Zone.Bottom, descriptionSnapMatchResult.Zone.Bottom) - Math.Max(row.Zone.Top, descriptionSnapMatchResult.Zone.Top);
            if (overlap < 0)
            {
                int distanceConfidence = 100 * overlap / 3 / Math.Max(row.Zone.Height, descriptionSnapMatchResult.Zone.Height);
                if (distanceConfidence < -50)
                    distanceConfidence = -50;
                return ((distanceConfidence + 50) * descriptionSnapMatchResult.Confidence) / 100;
            }
            return ((100 * overlap) / Math.Min(row.Zone.Height, descriptionSnapMatchResult.Zone.Height)) * descriptionSnapMatchResult.Confidence / 50 + 50;
        }

        private bool MatchedZonesAreEqual(IField snapMatchResult, IField usedSnapMatchResult)
        {
            foreach (string columnName in matchingPrimitives.GetColumnsToMatch(1))
            {
                if (usedSnapMatchResult.Fields[columnName].Zone != snapMatchResult.Fields[columnName].Zone)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the named subfield, first adding an empty Field from the same data pool when it
        /// is missing.
        /// </summary>
        private IField GetOrCreateSubFieldToDownloadColumn(IField snapMatchResultField, String fieldName)
        {
            string itemNameToDownload = fieldName;
            IField snapMatchResultSubField = snapMatchResultField.Fields[itemNameToDownload];
            if (snapMatchResultSubField == null)
            {
                snapMatchResultField.Fields.Add(snapMatchResultSubField = new Field(snapMatchResultField.OwnerDataPool, itemNameToDownload));
            }
            return snapMatchResultSubField;
        }

        /// <summary>
        /// Scores the layout difference of every pair of candidates, then repeatedly sorts by
        /// summed difference and peels off the candidate with the largest sum, subtracting its
        /// differences from the rest. Slot k then holds the sum from the k-th peeled candidate to
        /// the k candidates still left, which is averaged. Example: d(A,B)=10, d(A,C)=300 and
        /// d(B,C)=290 give sums 310, 300 and 590. C is peeled with an average of 590/2 = 295, then
        /// B or A with 10/1 = 10, so two pass the threshold and C is removed.
        /// </summary>
        private void RemoveInhomogenSnapMatchResults(List<IField> validSnapMatchResultFieldWithAlternatives, List<POItemGroup> poItemsGroups)
        {
            double[,] differences = new double[validSnapMatchResultFieldWithAlternatives.Count, validSnapMatchResultFieldWithAlternatives.Count];
            double[] differenceIndex = new double[validSnapMatchResultFieldWithAlternatives.Count];
            int[] index = new int[validSnapMatchResultFieldWithAlternatives.Count];
            for (int count = 0; count < validSnapMatchResultFieldWithAlternatives.Count; ++count)
            {
                for (int itr = 0; itr < count; ++itr)
                {
                    double difference;
                    differences[count, itr] = differences[itr, count] = difference = SnapMatchResultDifference(validSnapMatchResultFieldWithAlternatives[count], validSnapMatchResultFieldWithAlternatives[itr]);
                    differenceIndex[count] += difference;
                    differenceIndex[itr] += difference;
                }
                index[count] = count;
            }

            for (int count = validSnapMatchResultFieldWithAlternatives.Count; count > 1; )
            {
                // Array.Sort with the index array keeps each sum paired with its candidate's
                // original position.
                Array.Sort<double, int>(differenceIndex, index, 0, count);
                --count;
                for (int itr = 0; itr < count; ++itr)
                {
                    differenceIndex[itr] -= differences[index[itr], index[count]];
                }
            }
            // Slot 0 ends at zero because the last subtraction cancels its only remaining
            // difference, so any non-empty list counts at least one candidate.
            int allowedMaxCount = 0;
            for (int itr = 1; itr < differenceIndex.Length; ++itr)
            {
                differenceIndex[itr] = differenceIndex[itr] / itr;
            }

            for (int itr = 0; itr < differenceIndex.Length; ++itr)
            {
                if (differenceIndex[itr] < 120.0)
                    ++allowedMaxCount;
            }

            // When every average is under 120, nothing is removed; this also covers empty and
            // single-candidate lists.
            if (validSnapMatchResultFieldWithAlternatives.Count == allowedMaxCount)
                return;

            var inhomogenFieldsToRemove = new List<IField>();
            // The candidates removed are the earliest peeled, at sorted positions from
            // allowedMaxCount upward.
            for (int count = allowedMaxCount; count < validSnapMatchResultFieldWithAlternatives.Count; ++count)
            {
                inhomogenFieldsToRemove.Add(validSnapMatchResultFieldWithAlternatives[index[count]]);
            }

            foreach (IField fieldToRemove in inhomogenFieldsToRemove)
            {
                FieldOverlaps(fieldToRemove, validSnapMatchResultFieldWithAlternatives);
                // The candidate is taken from the first group that holds it and from the candidate
                // list.
                POItemGroup owningGroup = poItemsGroups.Where(g => g.SnapMatchResults.Contains(fieldToRemove)).FirstOrDefault();
                if (owningGroup != null)
                    owningGroup.SnapMatchResults.Remove(fieldToRemove);
                validSnapMatchResultFieldWithAlternatives.Remove(fieldToRemove);
            }
        }

        private bool FieldOverlaps(IField compareTo, List<IField> validSnapMatchResultFieldWithAlternatives)
        {
            string refUrl = (compareTo.Sources[0] as ImageSource).Url;
            for (int index = 0; index < validSnapMatchResultFieldWithAlternatives.Count; ++index)
            {
                IField compareFrom = validSnapMatchResultFieldWithAlternatives[index];
                if (compareFrom == compareTo || (compareFrom.Sources[0] as ImageSource).Url != refUrl)
                    continue;

                if (compareFrom.Zone.IntersectsWith(compareTo.Zone))
                    return true;
            }
            return false;
        }

        private bool FieldOverlaps(int index, List<IField> validSnapMatchResultFieldWithAlternatives)
        {
            IField compareTo = validSnapMatchResultFieldWithAlternatives[index];
            string refUrl = (compareTo.Sources[0] as ImageSource).Url;
            for (int itr = 0; itr < validSnapMatchResultFieldWithAlternatives.Count; itr++)
            {
                if (itr == index)
                    continue;
                IField compareFrom = validSnapMatchResultFieldWithAlternatives[itr];
                if ((compareFrom.Sources[0] as ImageSource).Url != refUrl)
                    continue;

                if (compareFrom.Zone.IntersectsWith(compareTo.Zone))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sums absolute pixel differences in the column layout of two candidates. It compares the
        /// QUANTITY, UNITPRICE and AMOUNT widths and the horizontal gap from each column to the
        /// next present one, and counts a column only when both candidates have a source for it.
        /// Example: QUANTITY widths 40 and 44, gaps to UNITPRICE of 20 and 26, UNITPRICE widths
        /// both 50 and no AMOUNT give 4 + 6 + 0 = 10.
        /// </summary>
        private double SnapMatchResultDifference(IField snapMatchResult0, IField snapMatchResult1)
        {
            var quantity0 = snapMatchResult0.Fields["QUANTITY"];
            var quantity1 = snapMatchResult1.Fields["QUANTITY"];

            var unitprice0 = snapMatchResult0.Fields["UNITPRICE"];
            var unitprice1 = snapMatchResult1.Fields["UNITPRICE"];

            var amount0 = snapMatchResult0.Fields["AMOUNT"];
            var amount1 = snapMatchResult1.Fields["AMOUNT"];

            double retval = 0;
            if (quantity0.Sources.Count > 0 && quantity1.Sources.Count > 0)
            {
                retval = Math.Abs(quantity0.Zone.Width - quantity1.Zone.Width);

                if (unitprice0.Sources.Count > 0 && unitprice1.Sources.Count > 0)
                {
                    retval += Math.Abs(unitprice0.Zone.Left - quantity0.Zone.Right - (unitprice1.Zone.Left - quantity1.Zone.Right));
                    retval += Math.Abs(unitprice0.Zone.Width - unitprice1.Zone.Width);

                    if (amount0.Sources.Count > 0 && amount1.Sources.Count > 0)
                    {
                        retval += Math.Abs(amount0.Zone.Left - unitprice0.Zone.Right - (amount1.Zone.Left - unitprice1.Zone.Right));
                        retval += Math.Abs(amount0.Zone.Width - amount1.Zone.Width);
                    }
                }
                else if (amount0.Sources.Count > 0 && amount1.Sources.Count > 0)
                {
                    retval += Math.Abs(amount0.Zone.Left - quantity0.Zone.Right - (amount1.Zone.Left - quantity1.Zone.Right));
                    retval += Math.Abs(amount0.Zone.Width - amount1.Zone.Width);
                }
            }
            else if (unitprice0.Sources.Count > 0 && unitprice1.Sources.Count > 0)
            {
                retval += Math.Abs(unitprice0.Zone.Width - unitprice1.Zone.Width);

                if (amount0.Sources.Count > 0 && amount1.Sources.Count > 0)
                {
                    retval += Math.Abs(amount0.Zone.Left - unitprice0.Zone.Right - (amount1.Zone.Left - unitprice1.Zone.Right));
                    retval += Math.Abs(amount0.Zone.Width - amount1.Zone.Width);
                }
            }
            else if (amount0.Sources.Count > 0 && amount1.Sources.Count > 0)
            {
                retval += Math.Abs(amount0.Zone.Width - amount1.Zone.Width);
            }
            return retval;
        }

        /// <summary>
        /// When AMOUNT and UNITPRICE hold the same value but AMOUNT lies left of UNITPRICE,
        /// exchanges their state, confidence, textGeometry and foundValue attributes and their
        /// inner XML, so AMOUNT takes the geometry found further right. The subfield objects keep
        /// their places in Fields.
        /// </summary>
        private void SwapUnitPriceAmount(IEnumerable<IField> snapMatchResultFieldWithAlternatives)
        {
            foreach (var result in snapMatchResultFieldWithAlternatives)
            {
                var amount = result.Fields["AMOUNT"];
                var unitPrice = result.Fields["UNITPRICE"];
                if (amount == null || unitPrice == null || amount.Value != unitPrice.Value)
                    continue;
                if (amount.Zone.Left >= unitPrice.Zone.Left)
                    continue;
                
                int amountIndex = result.Fields.IndexOf(amount);
                int unitPriceIndex = result.Fields.IndexOf(unitPrice);

                string amountState = amount.GetAttribute("state");
                string amountConfidence = amount.GetAttribute("confidence");
                string amountTextGeo = amount.GetAttribute("textGeometry");
                string amountFoundValue = amount.GetAttribute("foundValue");
                string amountInnerXml = amount.InnerXmlNode.InnerXml;

                amount.SetAttribute("state", unitPrice.GetAttribute("state"));
                amount.SetAttribute("confidence", unitPrice.GetAttribute("confidence"));
                amount.SetAttribute("textGeometry", unitPrice.GetAttribute("textGeometry"));
                amount.SetAttribute("foundValue", unitPrice.GetAttribute("foundValue"));
                amount.InnerXmlNode.InnerXml = unitPrice.InnerXmlNode.InnerXml;
                
                unitPrice.SetAttribute("state", amountState);
                unitPrice.SetAttribute("confidence", amountConfidence);
                unitPrice.SetAttribute("textGeometry", amountTextGeo);
                unitPrice.SetAttribute("foundValue", amountFoundValue);
                unitPrice.InnerXmlNode.InnerXml = amountInnerXml;
            }
        }

        /// <summary>
        /// Rejects a candidate when its zone is taller than it is wide or taller than 100, when any
        /// priority-1 column is missing, when a non-empty column value has no source, or when the
        /// found text of AMOUNT or UNITPRICE disagrees with its value.
        /// </summary>
        private bool SnapMatchResultIsValid(IField snapMatchResult)
        {
            if (snapMatchResult.Zone.Width < snapMatchResult.Zone.Height)
                return false;
            if (snapMatchResult.Zone.Height > 100)
                return false;
            foreach (string columnName in matchingPrimitives.GetColumnsToMatch(1))
            {
                var columnField = snapMatchResult.Fields[columnName];
                if (columnField == null)
                    return false;
                if (columnField.Value != "" && columnField.Sources.Count == 0)
                    return false;
            }

            if (!ToleranceIsMet(snapMatchResult.Fields["AMOUNT"]))
                return false;

            if (!ToleranceIsMet(snapMatchResult.Fields["UNITPRICE"]))
                return false;

            return true;
        }

        /// <summary>
        /// A subfield without a foundValue attribute passes. Otherwise a separator between a digit
        /// and three digits followed by another separator is dropped, commas become dots and spaces
        /// are removed, so "1.234,56" becomes "1234.56" and "1.234.567,89" becomes "1234567.89".
        /// </summary>
        private bool ToleranceIsMet(IField subField)
        {
            if (!(subField.InnerXmlNode as XmlElement).HasAttribute("foundValue"))
                return true;
            String foundValue = (subField.InnerXmlNode as XmlElement).Attributes["foundValue"].Value;
            // "1.234,56" might occur
            foundValue = Regex.Replace(foundValue, @"(\d)[,\.](?=\d{3}[,\.])", "$1");
            foundValue = foundValue.Replace(",", ".");
            foundValue = foundValue.Replace(" ", "");
            return matchingPrimitives.DecimalStringsEqual(subField.Value, foundValue, subField.Name);
        }

        /// <summary>
        /// Copies the confidence, the zone and a clone of the first source into a new row. Only
        /// subfields with a non-empty download column name are cloned and renamed to it; all others
        /// are left out of the row.
        /// </summary>
        private TableRow CreateTableRowFromSnapMatch(IField snapMatchResult)
        {
            TableRow newRow = new TableRow(snapMatchResult.OwnerDataPool);
            newRow.Confidence = snapMatchResult.Confidence;
            newRow.Zone = snapMatchResult.Zone;
            newRow.Sources.Add(snapMatchResult.Sources[0].Clone() as Source);
            foreach (IField subField in snapMatchResult.Fields)
            {
                string itemNameToDownload = matchingPrimitives.GetItemNameToDownloadColumn(subField.Name);
                if (!String.IsNullOrEmpty(itemNameToDownload))
                {
                    IField itemNameClone = subField.Clone() as IField;
                    itemNameClone.Rename(itemNameToDownload);
                    newRow.Fields.Add(itemNameClone);
                }
            }
            return newRow;
        }

        /// <summary>
        /// Runs the match with the columns for the given priority; a null result leaves the
        /// positions table empty.
        /// </summary>
        private IField SnapMatchFindTable(POItem[] poItems, int priority, Document document)
        {
            String[] columnsToMatch = matchingPrimitives.GetColumnsToMatch(priority);
            return SnapMatchCaller.Call(poItems, priority, document, columnsToMatch);
        }
    }
}
