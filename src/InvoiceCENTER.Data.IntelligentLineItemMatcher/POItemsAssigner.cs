/*
 * Assigns purchase order items and expense items to invoice table rows and writes the matched
 * item's delivery note, order number, PO line number and condition type into each row.
 * AssignPOPositions runs MapItems in passes: first comparing amount, quantity and unit price
 * together, then amount alone for PO items, then amount alone for expense items. A last step pairs
 * one leftover PO item with one leftover row. Each pass groups the still-unmapped items, gathers
 * the rows each group could match and maps groups whose item and row counts agree.
 * MapPOItemToInvoiceItem removes mapped rows and items from the shared working lists, so each
 * later pass sees only what earlier passes left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
    /// <summary>
    /// This class is performing the actual mapping of the information we are extracting to the invoice positions.
    /// </summary>
    class POItemsAssigner
    {
        private ITrace trace;
        private MatchingPrimitives matchingPrimitives;


        public POItemsAssigner(MatchingPrimitives matchingPrimitives)
        {
            // The tracer is obtained for the runtime type of this instance.
            this.trace = TraceManager.GetTracer(GetType());
            this.matchingPrimitives = matchingPrimitives;

        }

        internal void AssignPOPositions(Table positions, POItem[] poItems, POItem[] expensesItems, IField[] orderNumbers, IField[] deliveryNotes)
        {
            // Working copy of the rows; mapped rows are removed from this list only, not from the
            // table.
            List<TableRow> invoiceRows = positions.Rows.Cast<TableRow>().ToList();

            // Working list of PO items still unassigned; MapPOItemToInvoiceItem removes entries
            // from it.
            List<POItem> unMappedPOItems = poItems.ToList();
            // Items with equal amount, quantity and unit price get the same key, e.g. "10.00 2
            // 5.00", and so fall into one group.
            Func<POItem, object> GroupCritiera = o => o.AMOUNT + " " + o.QUANTITY + " " + o.UNITPRICE;
            Func<POItemGroup, IField, bool> MapCriteria = (poItemsGroup, row) =>
            {
                string rowAmount = GetFieldsValue(row, "ItemAmount");
                string rowQuantity = GetFieldsValue(row, "ItemQuantity");
                string rowUnitPrice = GetFieldsValue(row, "ItemUnitPrice");

                // All items in a group share the grouping values, so the first item stands for the
                // whole group.
                POItem poItem = poItemsGroup.POItems[0];
                return EqualFloats(poItem.AMOUNT, rowAmount, "AMOUNT")
                    && EqualFloats(poItem.QUANTITY, rowQuantity, "QUANTITY")
                    && EqualFloats(poItem.UNITPRICE, rowUnitPrice, "UNITPRICE");
            };

            trace.WriteFine(string.Format("{0} invoice items to map by {1} poItems", invoiceRows.Count, unMappedPOItems.Count));
            MapItems(orderNumbers, deliveryNotes, invoiceRows, unMappedPOItems, GroupCritiera, MapCriteria);

            // The second pass only needs the amount to agree, so rows left over from the triple
            // comparison can still be matched.
            GroupCritiera = (o) => o.AMOUNT;
            MapCriteria = (poItemsGroup, row) =>
            {
                string rowAmount = GetFieldsValue(row, "ItemAmount");
                POItem poItem = poItemsGroup.POItems[0];
                return EqualFloats(poItem.AMOUNT, rowAmount, "AMOUNT");

            };

            trace.WriteFine(string.Format("after triple mapping: {0} invoice items to map by {1} poItems", invoiceRows.Count, unMappedPOItems.Count));

            MapItems(orderNumbers, deliveryNotes, invoiceRows, unMappedPOItems, GroupCritiera, MapCriteria);

            // Expenses have their own working list but share invoiceRows, so rows already taken by
            // PO items are not offered to expenses; the amount-only criteria set above are reused.
            var unMappedExpenses = expensesItems.ToList();

            trace.WriteFine(string.Format("for expense mapping: {0} invoice items to map by {1} expenses", invoiceRows.Count, unMappedExpenses.Count));

            MapItems(orderNumbers, deliveryNotes, invoiceRows, unMappedExpenses, GroupCritiera, MapCriteria);

            trace.WriteFine(string.Format("after expense mapping: {0} invoice items to map by {1} expenses", invoiceRows.Count, unMappedExpenses.Count));

            // When exactly one PO item and one row remain, they are paired without comparing any
            // values.
            if (unMappedPOItems.Count == 1 && invoiceRows.Count == 1)
            {
                MapPOItemToInvoiceItem(invoiceRows[0], unMappedPOItems[0], orderNumbers, deliveryNotes, invoiceRows, unMappedPOItems);
                trace.WriteFine("mapped last item");
            }
        }

        private void MapItems(IField[] orderNumbers, IField[] deliveryNotes, List<TableRow> unmappedRows, List<POItem> unMappedPOItems, Func<POItem, object> GroupCritiera, Func<POItemGroup, IField, bool> MapCriteria)
        {
            // Items are grouped by the given key; the grouping works on a copy of the unmapped
            // items.
            List<POItemGroup> invoiceItemsGrouped = PODataSelector.BuildItemGroupDictionary(unMappedPOItems.ToArray(), GroupCritiera);

            foreach (POItemGroup poItemsGroup in invoiceItemsGrouped)
            {
                // Every unmapped row is tested against each group, so one row can become a
                // candidate of several groups.
                IField[] adaptedInvoiceRows = unmappedRows.ToArray().Select(r => new { row = r }).Where(c => MapCriteria(poItemsGroup, c.row)).Select(c => c.row).ToArray();
                poItemsGroup.SnapMatchResults.AddRange(adaptedInvoiceRows);
            }

            // Groups without any candidate row cannot be mapped and are dropped.
            invoiceItemsGrouped = invoiceItemsGrouped.Where(p => p.SnapMatchResults.Count > 0).ToList();

            // Groups whose candidate lists hold the same rows in the same order are merged; e.g.
            // two groups that each match rows A and B become one group with both groups' items, so
            // its item count can equal its row count.
            for (int counter = 0; counter < invoiceItemsGrouped.Count; counter++)
            {
                for (int counter2 = counter + 1; counter2 < invoiceItemsGrouped.Count; counter2++)
                {
                    if (invoiceItemsGrouped[counter].SnapMatchResults.Count == invoiceItemsGrouped[counter2].SnapMatchResults.Count)
                    {
                        bool identical = true;
                        for (int counter3 = 0; counter3 < invoiceItemsGrouped[counter].SnapMatchResults.Count; counter3++)
                        {
                            if (invoiceItemsGrouped[counter].SnapMatchResults[counter3] != invoiceItemsGrouped[counter2].SnapMatchResults[counter3])
                            {
                                identical = false;
                                break;
                            }
                        }
                        if (identical)
                        {
                            invoiceItemsGrouped[counter].POItems = invoiceItemsGrouped[counter].POItems.Union(invoiceItemsGrouped[counter2].POItems).ToArray();
                            invoiceItemsGrouped.RemoveAt(counter2);
                            // Stepping back after RemoveAt keeps the next group from being
                            // skipped.
                            counter2--;
                        }

                    }
                }
            }

            //match all unique mapeer
            string[] columnsToMatch = this.matchingPrimitives.GetColumnsToMatch(2);
            foreach (POItemGroup poItemsGroup in invoiceItemsGrouped)
            {
                // One item against one row needs no text comparison.
                if (poItemsGroup.POItems.Count() == 1 && poItemsGroup.SnapMatchResults.Count == 1)
                {
                    MapPOItemToInvoiceItem(poItemsGroup.SnapMatchResults[0] as TableRow, poItemsGroup.POItems[0], orderNumbers, deliveryNotes, unmappedRows, unMappedPOItems);
                    continue;

                }
                // Groups whose item and row counts differ are ambiguous and are left for a later
                // pass.
                if (poItemsGroup.POItems.Count() != poItemsGroup.SnapMatchResults.Count)
                    continue;


                // For each candidate row, the text comes from ItemText, or from ItemDescription
                // when ItemText is missing, and is snap matched against the group's items. The
                // best result and its alternatives are flattened into one list of value, row and
                // confidence, sorted by confidence, highest first.
                var alternatives = poItemsGroup.SnapMatchResults.Select(row => new { row = row, textToMatch = row.Fields["ItemText"] == null ? ((IDataNode)row.Fields["ItemDescription"]).Value : ((IDataNode)row.Fields["ItemText"]).Value })
                                                                              .Select(c => new { cj = c, descriptionSnapMatch = SnapMatchCaller.Call(poItemsGroup.POItems, 2, c.textToMatch, columnsToMatch) })
                                                                              .Select(c => new { cj = c, descriptionSnapMatchWithAlternatives = c.descriptionSnapMatch == null ? new List<IField>() : new List<IField>() { c.descriptionSnapMatch }.Union(c.descriptionSnapMatch.Alternatives.Cast<IField>()) })
                                                                              .SelectMany(c => c.descriptionSnapMatchWithAlternatives, (c, alternative) => new { cj = c, alternative = alternative })
                                                                              .OrderByDescending(c => c.alternative.Confidence)
                                                                              .Select(c => new { Value = ((IDataNode)c.alternative).Value, row = c.cj.cj.cj.row, c.alternative.Confidence }).ToList();

                // Greedy pairing: the highest-confidence pair is mapped, then every pair sharing
                // its value or its row is dropped. E.g. (A,row1,0.9), (B,row1,0.8), (A,row2,0.7),
                // (B,row2,0.6) maps A to row1, leaving only (B,row2,0.6), which maps next.
                for (int counter = 0; counter < poItemsGroup.POItems.Count() && alternatives.Count > 0; counter++)
                {
                    var bestMatch = alternatives[0];

                    // A match value is tied to its PO item by comparing it with the string form of
                    // the item Id.
                    var bestMatchedPoItem = poItemsGroup.POItems.Where(p => p.Id.ToString() == bestMatch.Value).First();

                    MapPOItemToInvoiceItem(bestMatch.row as TableRow, bestMatchedPoItem, orderNumbers, deliveryNotes, unmappedRows, unMappedPOItems);
                    alternatives = alternatives.Where(m => m.Value != bestMatch.Value && m.row != bestMatch.row).ToList();
                }
            }

        }

        private void MapPOItemToInvoiceItem(TableRow row, POItem poItem, IField[] orderNumbers, IField[] deliveryNotes, List<TableRow> unmappedRows, List<POItem> unmappedPoItems)
        {
            // Delivery note and order number get their zone and source refreshed only when the
            // written value differs from what the row already held.
            IField field = GetOrCreateField(row, "ItemDeliveryNote");
            if (((IDataNode)field).Value != poItem.DELIVERY)
            {
                ((IDataNode)field).Value = poItem.DELIVERY;
                InsertZone(field, deliveryNotes);
            }

            field = GetOrCreateField(row, "ItemOrderNumber");
            if (((IDataNode)field).Value != poItem.ORDERID)
            {
                ((IDataNode)field).Value = poItem.ORDERID;
                InsertZone(field, orderNumbers);
            }

            // Line number and condition type are overwritten without any zone or source.
            field = GetOrCreateField(row, "ItemPOLineNumber");
            ((IDataNode)field).Value = poItem.POSITION;

            field = GetOrCreateField(row, "ItemConditionType");
            ((IDataNode)field).Value = poItem.CONDITION;

            // The row leaves the working list, and so do all unmapped items with the same order id
            // and position, not only the item passed in.
            unmappedRows.Remove(row);
            foreach (POItem unMappedPoItem in unmappedPoItems.Where(unmappedPoItem => unmappedPoItem.ORDERID == poItem.ORDERID && unmappedPoItem.POSITION == poItem.POSITION).ToArray())
            {
                unmappedPoItems.Remove(unMappedPoItem);
            }
        }

        private bool EqualFloats(string downloadValue, string readValue, string fieldName)
        {
            // Comparison of the decimal strings is left entirely to MatchingPrimitives.
            return matchingPrimitives.DecimalStringsEqual(downloadValue, readValue, fieldName);
        }

        private string GetFieldsValue(IField field, string fieldName)
        {
            IField foundSubField = field.Fields[fieldName];
            if (foundSubField == null)
            {
                // A missing sub-field yields an empty string rather than null.
                return "";
            }
            return ((IDataNode)foundSubField).Value;
        }

        /// <summary>
        /// The zone and sources are reset first, then taken from the first read field whose value
        /// equals the field's new value; if none matches, the field keeps an empty zone and no
        /// sources.
        /// </summary>
        private void InsertZone(IField field, IField[] readFields)
        {
            if (!field.Zone.IsEmpty)
            {
                field.Zone = Rectangle.Empty;
            }
            field.Sources.Clear();

            foreach (IField readField in readFields)
            {
                if (((IDataNode)readField).Value == ((IDataNode)field).Value)
                {
                    field.Zone = readField.Zone;
                    if (readField.Sources.Count > 0)
                    {
                        // Only the first source is copied, as a clone, so the read field's source
                        // is not shared.
                        field.Sources.Add(((DataNode)readField.Sources[0]).Clone() as Source);
                    }
                    break;
                }
            }
        }

        private IField GetOrCreateField(IField row, String fieldName)
        {
            IField field = row.Fields[fieldName];
            if (field == null)
            {
                // A missing field is created in the row's data pool and added to the row, so later
                // writes always have a target.
                field = new Field(((IDataNode)row).OwnerDataPool, fieldName);
                row.Fields.Add(field);
            }
            return field;
        }

    }
}
