/*
 * Combines the line items read from a document with the rows SnapMatch found: every read row is
 * kept, and a SnapMatch row is added only when its zone overlaps none of the read rows' matched
 * fields on the same image. Each input's rows are first taken from a clone of its table and given
 * a row source and a row zone built from their filled fields, because the overlap test and the
 * sort use those row-level values. The combined rows are ordered per image along the page's
 * reading direction and written into the caller's output table. The other private helpers score a
 * read row against a SnapMatch row and copy SnapMatch field values into a read row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher;

internal class LineItemsMerger
{
    /// <summary>
    /// Supplies the column lists, the mapping from DTD column names to position column names,
    /// decimal comparison and the parameters that the merge and comparison methods read.
    /// </summary>
    private MatchingPrimitives matchingPrimitives;

    internal LineItemsMerger(MatchingPrimitives matchingPrimitives)
    {
        this.matchingPrimitives = matchingPrimitives;
    }

    /// <summary>
    /// Fills mergedTable with the rows of positions plus the SnapMatch rows they do not cover;
    /// positions and snapMatchPositions are only read through clones, and any rows already in
    /// mergedTable are dropped.
    /// </summary>
    internal void MergePositions(DrabeTix.Data.Xml.Table positions, DrabeTix.Data.Xml.Table snapMatchPositions, DrabeTix.Data.Xml.Table mergedTable)
    {
        // CompleteRowsZone below sets sources and zones on these rows, which belong to clones of
        // the input tables rather than to the tables themselves.
        var positionRows = new List<TableRow>(((Table) ((DataNode)positions).Clone()).Rows.Cast<TableRow>());
        var snapMatchPositionsRows = new List<TableRow>(((Table) ((DataNode)snapMatchPositions).Clone()).Rows.Cast<TableRow>());
        // Row zones must be set before the overlap query, which compares a SnapMatch row's zone
        // with field zones, and before the sort, which orders by row zone.
        CompleteRowsZone(positionRows);
        CompleteRowsZone(snapMatchPositionsRows);

        // The DTD match column names mapped to position column names; these are the only position
        // fields checked for overlap.
        var columnsToMap = this.matchingPrimitives.GetColumnsToMatch(MatchingPrimitives.POItemFieldNameType.DTD).Select(c => this.matchingPrimitives.GetItemNameToDownloadColumn(c)).ToArray();

        // Every read position goes into the result; a SnapMatch row is added only when
        // FieldIntersectsWith is false for every position row and every mapped column, so one
        // overlapping field on the same image drops it.
        var combinedRows = new List<TableRow>();
        combinedRows.AddRange(positionRows);

        // merge SPLIT positions
        var unmatchedSnapMatchRows = (from s in snapMatchPositionsRows
                 let intersects = (from p in positionRows
                                   from c in columnsToMap
                                   where FieldIntersectsWith(s, p.Fields[c])
                                   select c)
                 where intersects.Count() == 0
                 select s).ToArray();
        combinedRows.AddRange(unmatchedSnapMatchRows);

        // Rows are grouped by the URL of their first image source, where rows without one have a
        // null URL and sort first. Within a group they follow the reading direction: ascending Top
        // for orientation 0, descending Top for 180, ascending Left for 270 and descending Left
        // otherwise. Example: at 180, rows with Top 300 and 100 get keys -300 and -100 and sort as
        // 300 then 100.
        var sortedLines =
            (from s in combinedRows
                let imageSource = s.Sources.Count > 0 ? s.Sources[0] as ImageSource : null
                let orientation = imageSource != null ? MatchingPrimitives.GetSourceOrientation(imageSource) : "0"
                let sortval =
                orientation == "0" ? s.Zone.Top :
                orientation == "180" ? -s.Zone.Top :
                orientation == "270" ? s.Zone.Left :
                -s.Zone.Left // orientation = 90     
                orderby imageSource?.Url, sortval
                select s);

        // The sort is lazy and runs during the loop below, after the existing rows have been
        // cleared.
        mergedTable.Rows.Clear();
        foreach (var r in sortedLines)
            mergedTable.Rows.Add(r as TableRow);
    }

    /// <summary>
    /// Tells whether two fields lie on the same image and have intersecting zones; a missing second
    /// field, a field without sources or a field with an empty zone gives false.
    /// </summary>
    private bool FieldIntersectsWith(IField field1, IField field2)
    {
        if (field2 == null)
            return false;
        if (field1.Sources.Count == 0)
            return false;
        if (field2.Sources.Count == 0)
            return false;
        if (field1.Zone.IsEmpty)
            return false;
        if (field2.Zone.IsEmpty)
            return false;
        // Only the first source of each field is compared, and both are read as image sources.
        if ((field1.Sources[0] as ImageSource).Url != (field2.Sources[0] as ImageSource).Url)
            return false;
        return field1.Zone.IntersectsWith(field2.Zone);
    }

    /// <summary>
    /// MultiCall SnapMatch does not complete the given field zone.
    /// We have only to complete the ItemNetAmount,.... SourceArea,
    /// because these fields were matched.
    /// </summary>
    private void CompleteRowsZone(List<TableRow> snapMatchPositionsRows)
    {
        foreach (var snapMatchRow in snapMatchPositionsRows)
        {
            // For each row, the fields that carry a source, except ItemOrderNumber and
            // ItemDeliveryNote, decide the row's source and zone.
            var columnsUsedForMatching = from f in snapMatchRow.Fields.Cast<IField>() where f.Sources.Count > 0 && f.Name != "ItemOrderNumber" && f.Name != "ItemDeliveryNote" select f;
            var columnsUsedForMatching1 = columnsUsedForMatching.ToArray();

            // Check if recognised snapmatch fields without source. Add source for these fields
            if (snapMatchRow.Sources.Count == 0) {
                // A row without a source gets a clone of the first such field's first source; when
                // there is no such field, the row stays without a source.
                var addThisSource = from f in columnsUsedForMatching1 select f.Sources[0];
                if (addThisSource.Count() > 0)
                    snapMatchRow.Sources.Add(addThisSource.First().Clone() as Source);
            }

            // Set SnapMatch fields zone. This should to be set only for teachabled fileds.
            var snapMatchFieldZones = (from f in columnsUsedForMatching1 where !f.Zone.IsEmpty select f.Zone).ToArray();
            // The row zone becomes the union of those fields' non-empty zones, and it is left
            // unchanged when none has a zone. Example: zones (10,10,20,5) and (50,12,30,5) give
            // (10,10,70,7).
            for (int i = 0; i < snapMatchFieldZones.Length; i++) {
                if (i == 0)
                    snapMatchRow.Zone = snapMatchFieldZones[i];
                else
                    snapMatchRow.Zone = Rectangle.Union(snapMatchRow.Zone, snapMatchFieldZones[i]);
            }
        }
    }

    private int MatchConfidence(TableRow positionRow, TableRow snapMatchResult)
    {
        // Confidence criteria:
        // 1. position match ItemOrderNumber, ItemPOLineNumber Two fields -> confidence override!
        // Or:
        // 1. zone intersection (half)
        // 2. matched value equal

        IField itemOrderNumber      = positionRow.Fields["ItemOrderNumber"];
        IField itemPOLineNumber     = positionRow.Fields["ItemPOLineNumber"];
        // When the read row has both an order number and a PO line number, equal values in the
        // SnapMatch row decide the score at once, whatever the zones.
        if (itemOrderNumber != null && itemPOLineNumber != null) {
            if (itemOrderNumber     .Value == snapMatchResult.Fields["ItemOrderNumber"] .Value &&
                itemPOLineNumber    .Value == snapMatchResult.Fields["ItemPOLineNumber"].Value)
                return 100;
        }


        // Otherwise the zones must overlap and all match columns must agree. The score is 10 plus
        // 80 times the overlap area divided by the smaller zone area, in integer arithmetic, so it
        // ranges from 10 to 90. Example: zones of 100 and 400 units sharing 50 give 10 + 50*80/100
        // = 50.
        if (snapMatchResult.Zone.IntersectsWith(positionRow.Zone) && MatchedValuesAreEqual(snapMatchResult, positionRow)) {
            Rectangle intersection = Rectangle.Intersect(snapMatchResult.Zone, positionRow.Zone);
            int intersectionSurface = intersection.Width * intersection.Height;
            int surfaceMin = Math.Min((snapMatchResult.Zone.Width * snapMatchResult.Zone.Height), (positionRow.Zone.Width * positionRow.Zone.Height));
            return 10 + intersectionSurface * 80 / surfaceMin;
        }

        // No overlap, or any differing value, scores 0.
        return 0;
    }

    /// <summary>
    /// True only when every DTD match column holds decimal-equal values in both rows, as judged by
    /// DecimalValueEqual.
    /// </summary>
    private bool MatchedValuesAreEqual(IField snapMatchResult, TableRow positionRow)
    {
        foreach (string columnName in this.matchingPrimitives.GetColumnsToMatch(MatchingPrimitives.POItemFieldNameType.DTD)) {
            IField snapMatchField = snapMatchResult.Fields[columnName];
            // The SnapMatch side may hold a column under its DTD name or its mapped name, whereas
            // the position row is always read by the mapped name.
            if (snapMatchField == null)
                snapMatchField = snapMatchResult.Fields[this.matchingPrimitives.GetItemNameToDownloadColumn(columnName)];
            if (this.matchingPrimitives.DecimalValueEqual(snapMatchField, positionRow.Fields[this.matchingPrimitives.GetItemNameToDownloadColumn(columnName)]) == false)
                return false;

        }
        return true;
    }

    /// <summary>
    /// Copies SnapMatch values into a read row for the output columns and the match columns; Union
    /// lists a name only once when it appears in both.
    /// </summary>
    private void MergeSnapMatchResultToPosition(TableRow positionRow, IField snapMatchResult)
    {
        // names of columns to copy from snapmatch result to positions
        var columnsTodownload = this.matchingPrimitives.GetOutputColumns().Union(this.matchingPrimitives.GetColumnsToMatch(MatchingPrimitives.POItemFieldNameType.DTD)).ToArray();
        foreach (string columnName in columnsTodownload) {
            // name of field to copy to
            string itemColumnName = this.matchingPrimitives.GetItemNameToDownloadColumn(columnName);
            
            var snapMatchField = snapMatchResult.Fields[itemColumnName];

            var positionField  = positionRow.Fields[itemColumnName];
            // copy the field if the position field is not set or is empty
            if (positionField == null || positionField.Value == "") {
                // A missing or empty position field is replaced by a clone of the SnapMatch field,
                // while a filled one keeps the value that was read.
                if (positionField != null)
                    positionRow.Fields.Remove(positionField);

                // copy snapmatch field to position
                positionField = (Field)(snapMatchField.Clone() as IField);
                positionRow.Fields.Add(positionField);
            }

            // When diagnose fields are kept, each SnapMatch value is also added under its name
            // plus SM, and the row zone is widened to cover that value's zone.
            if (this.matchingPrimitives.LineMatcherParameters.KeepDiagnoseFields) {
                IField snapMatchField1 = snapMatchField.Clone() as IField;
                snapMatchField1.Rename(itemColumnName + "SM");
                positionRow.Fields.Add(snapMatchField1);

                // update positionRow zone
                if (snapMatchField.Zone.IsEmpty == false)
                    positionRow.Zone = Rectangle.Union(positionRow.Zone, snapMatchField1.Zone);
            }
        }
    }
}
