/*
 * Public entry point of line-item matching. Configure hands an SQL connection and the header and
 * position table names to the PO data selector, and optionally sets the matching parameters on the
 * shared MatchingPrimitives; Match then uses both for one document's positions table. Match loads
 * purchase-order items and expense items for the vendor, company code, system and read order and
 * delivery numbers, and returns unchanged when both lists are empty. Depending on the selected
 * match mode, it assigns PO items to the read positions, replaces the positions with SnapMatch
 * rows, or merges both with LineItemsMerger. Unless diagnose fields are kept, the helper tables
 * left in the document are removed at the end.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlClient;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher;

public class LineMatcher
{
    /// <summary>
    /// Shares matchingPrimitives with the SnapMatch matcher and the merger created in Match, so all
    /// of them read the same parameters.
    /// </summary>
    private POItemsAssigner      poPositionAssigner;
    private PODataSelector poDataSelector = new PODataSelector();

    private ITrace trace;

    /// <summary>
    /// Created once per matcher; the second Configure overload replaces its parameters, and the
    /// first leaves them as they are.
    /// </summary>
    readonly MatchingPrimitives matchingPrimitives = new MatchingPrimitives();

    public LineMatcher()
    {
        this.trace = TraceManager.GetTracer(GetType());
        this.poPositionAssigner = new POItemsAssigner(this.matchingPrimitives);
    }

    public void Configure(SqlConnection connection, string headerTableName, string positionsTableName) {
        this.poDataSelector.Configure(connection, headerTableName, positionsTableName);
    }

    public void Configure(SqlConnection connection, string headerTableName, string positionsTableName, LineMatcherParameters lineMatcherParameters)
    {
        // Null parameters are refused before anything is configured.
        if (lineMatcherParameters == null)
            throw new ArgumentNullException("lineMatcherParameters");
        this.poDataSelector.Configure(connection, headerTableName, positionsTableName);
        this.matchingPrimitives.LineMatcherParameters = lineMatcherParameters;
    }

    public void CheckConnection() {
        this.poDataSelector.CheckConnection();
    }

    public void Match(string vendor, string companyCode, string system, IField[] orderNumbers, IField[] deliveryNotes, Table positions)
    {
        // Finds the document that owns positions, then matches exactly as the overload that takes
        // an explicit document.
        if (positions == null)
            throw new ArgumentNullException("positions");
        var document = GetParentDocument(positions);
        Match(vendor, companyCode, system, document, orderNumbers, deliveryNotes, positions);
    }

    public void Match(string vendor, string companyCode, string system, Document parentDocument, IField[] orderNumbers, IField[] deliveryNotes, Table positions)
    {
        // A period is passed on as the number group separator that SnapMatch uses.
        Match(vendor, companyCode, system, parentDocument, orderNumbers, deliveryNotes, ".", positions);
    }

    internal void Match(string vendor, string companyCode, string system, Document parentDocument, IField[] orderNumbers, IField[] deliveryNotes, string numberGroupSeparator, Table positions)
    {
        // vendor must not be null but may be empty; deliveryNotes is not checked and is passed on
        // as given.
        if (vendor == null)
            throw new ArgumentNullException("vendor");
        if (companyCode == null)
            throw new ArgumentNullException("companyCode");
        if (system == null)
            throw new ArgumentNullException("system");
        if (orderNumbers == null) 
            throw new ArgumentNullException("orderNumbers");
        if (numberGroupSeparator == null)
            throw new ArgumentNullException("numberGroupSeparator");
        if (positions == null)
            throw new ArgumentNullException("positions");
        if (companyCode == "")
            throw new ArgumentOutOfRangeException("companyCode", "is empty.");
        if (system == "")
            throw new ArgumentOutOfRangeException("system", "is empty.");
        if (numberGroupSeparator == "")
            throw new ArgumentOutOfRangeException("numberGroupSeparator", "is empty.");

        // PO items come from the configured match source and are then completed and filtered by
        // the selector's static helpers, in this order.
        POItem[] poItems = this.poDataSelector.GetPOItemsForDocument(vendor, companyCode, system, orderNumbers, deliveryNotes, this.matchingPrimitives.LineMatcherParameters.SelectedMatchSource, this.matchingPrimitives.LineMatcherParameters.MapOnlyWithReadPONumbers);
        poItems = PODataSelector.CompleteWithNettoPriceItems(poItems);
        poItems = PODataSelector.IgnoreDeliveredAsOrderedPOItems(poItems);
        this.trace.WriteFine(string.Format("using {0} po items for mapping", (object) poItems.Length));

        // select standard costs POItems for determine needed expense items count
        var expenseItems = this.poDataSelector.GetPOItemsForDocument(vendor, companyCode, system, orderNumbers, deliveryNotes, LineMatcherParameters.MatchSource.Expenses, this.matchingPrimitives.LineMatcherParameters.MapOnlyWithReadPONumbers);
        // Expense items are queried separately from the Expenses source and are only filtered, not
        // passed through CompleteWithNettoPriceItems.
        expenseItems = PODataSelector.IgnoreDeliveredAsOrderedPOItems(expenseItems);
        this.trace.WriteFine(string.Format("using {0} expense Items for mapping", (object) expenseItems.Length));

        // With no PO items and no expense items, the positions stay untouched and the cleanup of
        // internal fields below does not run.
        if (poItems.Length == 0 && expenseItems.Length == 0)
            return;

        switch (this.matchingPrimitives.LineMatcherParameters.SelectedMatchMode)
        {
            // The assigned positions stay in place. The PO items go to a ToMatch table, and the
            // merge result goes to a separate Merged table beside them. Both tables are removed at
            // the end unless diagnose fields are kept.
            case LineMatcherParameters.MatchMode.All: {
                // variant one - merge po data and snapmatch result.
                // First set po data positions to document
                WriteItemsToMatchToTable(parentDocument, positions.Name + "ToMatch", poItems);

                // Second variant: match po data to positions.
                this.poPositionAssigner.AssignPOPositions(positions, poItems, expenseItems, orderNumbers, deliveryNotes);

                // Third variant: should be match to SnapMatchResult
                var snapMatchValues = new SMLineItemMatcher(this.matchingPrimitives) { NumberGroupSeparator = numberGroupSeparator }.ComputeSnapMatchPositions(parentDocument, poItems, positions.Name, orderNumbers, deliveryNotes);


                // Merge SnapMatch results with matched Positions resullt.
                var lineItemsMerger = new LineItemsMerger(this.matchingPrimitives);
                // The merged table is added to the document before MergePositions fills it.
                Table mergedTable   = new Table(parentDocument.OwnerDataPool, positions.Name + "Merged");
                parentDocument.Fields.Add(mergedTable);
                lineItemsMerger.MergePositions(positions, snapMatchValues, mergedTable);
                break;
            }

            case LineMatcherParameters.MatchMode.AssignOnly: {
                // first variant: match po data to positions.
                this.poPositionAssigner.AssignPOPositions(positions, poItems, expenseItems, orderNumbers, deliveryNotes);
                break;
            }

            case LineMatcherParameters.MatchMode.SnapMatchOnly: {
                var snapMatchValues = new SMLineItemMatcher(this.matchingPrimitives) { NumberGroupSeparator = numberGroupSeparator }.ComputeSnapMatchPositions(parentDocument, poItems, positions.Name, orderNumbers, deliveryNotes);
                // The positions table takes the SnapMatch rows by copying its XML, even when
                // SnapMatch found no rows, and the temporary SnapMatch table is then removed from
                // the document.
                positions.InnerXmlNode.InnerXml = snapMatchValues.InnerXmlNode.InnerXml;
                parentDocument.Fields.Remove(snapMatchValues);
                break;
            }

            // The rows that SnapMatch finds on the document for the order lines take the place of
            // positions that were not read as valid; where it finds none, the read rows stay. The
            // assigner then gives the rows their order lines.
            case LineMatcherParameters.MatchMode.SnapmapAssignment: {
                var snapMatchValues = new SMLineItemMatcher(this.matchingPrimitives) { NumberGroupSeparator = numberGroupSeparator }.ComputeSnapMatchPositions(parentDocument, poItems, positions.Name, orderNumbers, deliveryNotes);
                if (snapMatchValues.Rows.Count > 0)
                    positions.InnerXmlNode.InnerXml = snapMatchValues.InnerXmlNode.InnerXml;
                parentDocument.Fields.Remove(snapMatchValues);
                this.poPositionAssigner.AssignPOPositions(positions, poItems, expenseItems, orderNumbers, deliveryNotes);
                break;
            }

            case LineMatcherParameters.MatchMode.Merge: {
                // Assignment runs before SnapMatch here, so the merge combines already assigned
                // positions with the SnapMatch rows. The merged XML then replaces positions, and
                // both helper tables are removed.
                this.poPositionAssigner.AssignPOPositions(positions, poItems, expenseItems, orderNumbers, deliveryNotes);
                var snapMatchValues = new SMLineItemMatcher(this.matchingPrimitives) { NumberGroupSeparator = numberGroupSeparator }.ComputeSnapMatchPositions(parentDocument, poItems, positions.Name, orderNumbers, deliveryNotes);
                LineItemsMerger lineItemsMerger = new LineItemsMerger(this.matchingPrimitives);
                Table mergedTable = new Table(parentDocument.OwnerDataPool, positions.Name + "Merged");
                parentDocument.Fields.Add(mergedTable);
                lineItemsMerger.MergePositions(positions, snapMatchValues, mergedTable);
                positions.InnerXmlNode.InnerXml = mergedTable.InnerXmlNode.InnerXml;
                parentDocument.Fields.Remove(mergedTable);
                parentDocument.Fields.Remove(snapMatchValues);
                break;
            }
        }

        // RemoveField ignores names that are absent, so this cleanup also works for modes that
        // already removed their tables or never created them.
        if (!this.matchingPrimitives.LineMatcherParameters.KeepDiagnoseFields)
        {
            // Remove internal field.
            RemoveField(parentDocument, SnapMatchCaller.GetSnapMatchFieldName(1));
            RemoveField(parentDocument, SnapMatchCaller.GetSnapMatchFieldName(2));
            RemoveField(parentDocument, positions.Name + "SM");
            RemoveField(parentDocument, positions.Name + "ToMatch");
            RemoveField(parentDocument, positions.Name + "Merged");
        }
    }

    private void RemoveField(Document parentDocument, string fieldName)
    {
        IField fieldToRemove = parentDocument.Fields[fieldName];
        if (fieldToRemove == null)
            return;

        parentDocument.Fields.Remove(fieldToRemove);
    }

    private void WriteItemsToMatchToTable(Document document, string tableName, POItem[] poItems)
    {
        // Reuses a table of that name if the document has one and clears its rows; otherwise it
        // creates the table and adds it. Each PO item then becomes one row.
        Table table = document.Fields[tableName] as Table;
        if (table == null) {
            table = new Table(document.OwnerDataPool, tableName);
            document.Fields.Add(table);
        }
        else
            table.Rows.Clear();

        foreach (var poItem in poItems)
            AddPOItemToTable(poItem, table);
    }

    internal static void AddPOItemToTable(POItem poItem, Table table)
    {
        // The row is added to the table before its fields. The fields are named after the POItem
        // members and are added in this fixed order, with Id written as text.
        TableRow row = new TableRow(table.OwnerDataPool);
        table.Rows.Add(row);
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "Id", poItem.Id.ToString()));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "ORDERID", poItem.ORDERID));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "POSITION", poItem.POSITION));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "ITEMTYPE", poItem.ITEMTYPE));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "QUANTITY", poItem.QUANTITY));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "UNITPRICE", poItem.UNITPRICE));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "AMOUNT", poItem.AMOUNT));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "DESCRIPTION", poItem.DESCRIPTION));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "UNIT", poItem.UNIT));
        row.Fields.Add(new Field(((DataNode) table).OwnerDataPool, "SYSTEM", poItem.SYSTEM));
    }


    private Document GetParentDocument(Table positions)
    {
        if (positions.ParentDocument != null)
            return positions.ParentDocument;
        // Falls back to the first element in the data pool marked with producer VOTER and base
        // type documentType; the result is null when the node found is not a Document.
        return (positions.OwnerDataPool.RootNode.SelectSingleNode("//*[@producer='VOTER' and @baseType='documentType']") as Document);
    }
}
