/*
 * Reads purchase-order headers and items from two SQL tables through a LINQ to SQL data context,
 * and narrows them to the items an invoice can be matched against. Configure must run first: it
 * stores the connection and table names and builds the mapping XML that CheckConnection and
 * GetPOItemsForDocument parse on each call. GetPOItemsForDocument filters headers by vendor,
 * company code and system, then picks items by order or delivery note number and by the item types
 * the match source allows. The static helpers post-process such an item array: they add net-amount
 * variants, drop ordered or reserved items that are repeated by a delivery note or expenses item,
 * and group items into POItemGroup objects.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
    class PODataSelector
    {
        ITrace trace;

        public PODataSelector()
        {
            trace = TraceManager.GetTracer(GetType());
        }

        /// <summary>
        /// Shared by every query method; mappingXml stays null until Configure succeeds, so the
        /// query methods use it as the "configured" flag.
        /// </summary>
        SqlConnection connection;
        string headerTableName, positionsTableName, mappingXml;

        /// <summary>
        /// Null arguments are rejected before empty ones, so a null name gives
        /// ArgumentNullException and "" gives ArgumentOutOfRangeException; nothing is stored unless
        /// all checks pass.
        /// </summary>
        internal void Configure(SqlConnection connection, string headerTableName, string positionsTableName)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (headerTableName == null)
                throw new ArgumentNullException("headerTableName");
            if (positionsTableName == null)
                throw new ArgumentNullException("positionsTableName");
            if (headerTableName == "")
                throw new ArgumentOutOfRangeException("headerTableName", "is empty");
            if (positionsTableName == "")
                throw new ArgumentOutOfRangeException("positionsTableName", "is empty");

            this.connection = connection;
            this.headerTableName = headerTableName;
            this.positionsTableName = positionsTableName;
            // The embedded map is patched by position, not by name: the first child of the
            // document's last top-level node gets headerTableName, and its next sibling element
            // gets positionsTableName, so the table elements in the resource must stay in that
            // order.
            using (Stream stream = GetType().Assembly.GetManifestResourceStream("InvoiceCENTER.Data.IntelligentLineItemMatcher.PODownloads.map"))
            {
                XmlDocument mapDocument = new XmlDocument();
                mapDocument.Load(stream);
                XmlElement headerTable = mapDocument.LastChild.FirstChild as XmlElement;
                headerTable.SetAttribute("Name", headerTableName);
                XmlElement positionsTable = headerTable.NextSibling as XmlElement;
                positionsTable.SetAttribute("Name", positionsTableName);
                // Only the serialized text is kept, so each query method builds its own
                // XmlMappingSource from it.
                mappingXml = mapDocument.OuterXml;
            }
        }

        /// <summary>
        /// Probes the configured database in stages: database existence, row counts of both tables,
        /// then one full row from each. Every failure is traced and rethrown as ArgumentException
        /// with the SqlException as inner exception, so callers can tell which stage failed.
        /// </summary>
        internal void CheckConnection()
        {
            if (mappingXml == null)
            {
                trace.WriteError("LineItemMatching has not been configured properly. Call Configure first.");
                throw new InvalidOperationException("LineItemMatching has not been configured properly. Call Configure first.");
            }

            XmlMappingSource mappingSource = XmlMappingSource.FromXml(mappingXml);
            PODataClassesDataContext dataContext = new PODataClassesDataContext(connection, mappingSource);
            if (!dataContext.DatabaseExists())
            {
                trace.WriteError(string.Format("Database [{0}] does not exist.", connection.Database));
                throw new ArgumentException("Database does not exist");
            }

            int headerCount = 0;
            try
            {
                // Any SqlException from the count is reported as a missing table, whatever its
                // real cause.
                headerCount = dataContext.POHeaders.Count();
            }
            catch (SqlException e)
            {
                trace.WriteError(string.Format("HeaderTable {0} does not exist.", headerTableName));
                throw new ArgumentException("HeaderTable does not exist.", e);
            }

            int itemCount = 0;
            try
            {
                itemCount = dataContext.POItems.Count();
            }
            catch (SqlException e)
            {
                trace.WriteError(string.Format("PositionsTable {0} does not exist.", positionsTableName));
                throw new ArgumentException("PositionsTable does not exist.", e);
            }

            // Check all relevant fields exist
            try
            {
                // Unlike Count, this query selects every mapped column, so a table that exists but
                // lacks a mapped column fails here rather than above.
                POHeader header = dataContext.POHeaders.FirstOrDefault();
            }
            catch (SqlException e)
            {
                trace.WriteError(string.Format("Unexpected header table {0}.", headerTableName));
                throw new ArgumentException("Unexpected header table.", e);
            }

            try
            {
                POItem item = dataContext.POItems.FirstOrDefault();
            }
            catch (SqlException e)
            {
                trace.WriteError(string.Format("Unexpected positions table {0}.", positionsTableName));
                throw new ArgumentException("Unexpected positions table.", e);
            }

            trace.WriteFine(string.Format("Check Connection: Database contains {0} headers and {1} items.", headerCount, itemCount));
        }

        /// <summary>
        /// Returns the items of the matching POs for one document, or an empty array when the
        /// fallback search finds too many orders. orderNumbers and deliveryNotes must be non-null,
        /// since the trace line reads their Length before any other check.
        /// </summary>
        internal POItem[] GetPOItemsForDocument(string vendor, string companyCode, string system, IField[] orderNumbers, IField[] deliveryNotes, LineMatcherParameters.MatchSource selectedMatchSource, bool mapOnlyWithReadPONumbers)
        {
            trace.WriteFine(string.Format("To vendor {0} companycode {1} system {2}: {3} orderNumbers {4}, {5}  deliveryNoteNumbers {6} are given. Mapsource: {7}.", vendor, companyCode, system, orderNumbers.Length, orderNumbers.Length > 0 ? " e.g. [" + orderNumbers[0].Value + "]" : "", deliveryNotes.Length, deliveryNotes.Length > 0 ? "e.g. [" + deliveryNotes[0].Value + "]" : "", selectedMatchSource));

            if (mappingXml == null)
            {
                trace.WriteError("LineItemMatching has not been configured properly. Call Configure first.");
                throw new InvalidOperationException("LineItemMatching has not been configured properly. Call Configure first.");
            }

            XmlMappingSource mappingSource = XmlMappingSource.FromXml(mappingXml);
            using (PODataClassesDataContext dataContext = new PODataClassesDataContext(connection, mappingSource))
            {
                // The context is only read from, so no change tracking is kept for the returned
                // items.
                dataContext.ObjectTrackingEnabled = false;

                // Typed as IEnumerable, so the Where calls below bind to LINQ to Objects: each
                // query reads the whole table and filters in memory, and the header table is read
                // twice, once for order numbers and once for delivery notes.
                IEnumerable<POHeader> cachedHeaders = dataContext.POHeaders;
                IEnumerable<POItem> cachedItems = dataContext.POItems;

                // Nur die nicht-leeren Bestellnummern behalten
                string[] orderNumberValues = orderNumbers
                    .Select(orderNumberField => new { field = orderNumberField, value = orderNumberField.Value })
                    .Where(c => c.value != "")
                    .Select(c => c.value)
                    .ToArray();

                if (orderNumberValues.Count() == 0)
                    trace.WriteFine(string.Format("All {0} PONumbers are empty", orderNumbers.Count()));

                // Keeps only numbers that exist in the header table for the same vendor, company
                // code and system; Distinct folds several headers sharing one ORDERID into one
                // entry.
                string[] fittingOrderNumbers = cachedHeaders
                    .Where(h => orderNumberValues.Contains(h.ORDERID) && h.VENDORID == vendor && h.COMPANYCODE == companyCode && h.SYSTEM == system)
                    .Select(h => h.ORDERID)
                    .Distinct()
                    .ToArray();

                // Nur die nicht-leeren Lieferscheinnummern behalten
                string[] deliveryNotesValues = deliveryNotes
                    .Select(deliveryNotesField => new { field = deliveryNotesField, value = deliveryNotesField.Value })
                    .Where(c => c.value != "")
                    .Select(c => c.value)
                    .ToArray();

                if (deliveryNotesValues.Count() == 0)
                    trace.WriteFine(string.Format("All {0} DeliveryNotes are empty", deliveryNotes.Count()));

                // Same filter applied to delivery note numbers via the DELIVERY column.
                string[] fittingDeliveryNotes = cachedHeaders
                    .Where(h => deliveryNotesValues.Contains(h.DELIVERY) && h.VENDORID == vendor && h.COMPANYCODE == companyCode && h.SYSTEM == system)
                    .Select(h => h.DELIVERY)
                    .Distinct()
                    .ToArray();

                // Fallback when no read number matched and the caller allows it: every ORDERID of
                // that vendor, company code and system is taken. No Distinct here, so duplicate
                // ORDERIDs count toward the limit.
                if (fittingOrderNumbers.Count() == 0 && fittingDeliveryNotes.Length == 0 && !mapOnlyWithReadPONumbers)  // Only consider search without PONumbers if there is no search with PONumbers
                {
                    fittingOrderNumbers = cachedHeaders
                        .Where(h => h.VENDORID == vendor && h.COMPANYCODE == companyCode && h.SYSTEM == system)
                        .Select(h => h.ORDERID)
                        .ToArray();

                    //Max number of POItems which the SnapMatch engine may handle
                    int orderNumbersLimit = 200;

                    // Example: 201 order numbers exceed the limit of 200 and the method returns an
                    // empty array; exactly 200 still goes on to the item query.
                    if (fittingOrderNumbers.Length > orderNumbersLimit)
                    {
                        trace.WriteInfo(string.Format("{0} PONumbers to vendor {1},{2},{3} found: Too many, don't try Line Item Match.", fittingOrderNumbers.Count(), vendor, companyCode, system));
                        return new POItem[] { };
                    }
                    else
                        trace.WriteFine(string.Format("{0} PONumbers to vendor {1},{2},{3} found", fittingOrderNumbers.Count(), vendor, companyCode, system));
                }
                else
                    trace.WriteFine(string.Format("{0} fitting PONumbers and {1} fitting DeliveryNotes found", fittingOrderNumbers.Length, fittingDeliveryNotes.Length));

                // An item qualifies when its ORDERID is a fitting order number, or its DELIVERY is
                // a fitting delivery note and mapOnlyWithReadPONumbers is false, and its SYSTEM
                // matches. Its type must also suit the source: PURCHASE_ORDER_ITEM for
                // DeliveryNotes or POAndDeliveryNotes, DELIVERY_NOTE_ITEM only for
                // POAndDeliveryNotes, RESERVATION and EXPENSES only for Expenses. Any other source
                // value yields no items.
                POItem[] poItems = cachedItems
                    .Where(item => ((fittingOrderNumbers.Contains(item.ORDERID) ||
                                            (fittingDeliveryNotes.Contains(item.DELIVERY) && !mapOnlyWithReadPONumbers)) &&
                                            item.SYSTEM == system) &&
                                            (
                                                (item.ITEMTYPE == POItemType.PURCHASE_ORDER_ITEM && (selectedMatchSource == LineMatcherParameters.MatchSource.DeliveryNotes || selectedMatchSource == LineMatcherParameters.MatchSource.POAndDeliveryNotes)) ||
                                                (item.ITEMTYPE == POItemType.DELIVERY_NOTE_ITEM && selectedMatchSource == LineMatcherParameters.MatchSource.POAndDeliveryNotes) ||
                                                (item.ITEMTYPE == POItemType.RESERVATION && selectedMatchSource == LineMatcherParameters.MatchSource.Expenses) ||
                                                (item.ITEMTYPE == POItemType.EXPENSES && selectedMatchSource == LineMatcherParameters.MatchSource.Expenses)
                                            )
                    )
                     .ToArray();

                trace.WriteFine(string.Format("{0} POItems found for matching.", poItems.Count()));
                return poItems;
            }
        }

        /// <summary>
        /// Adds a copy whose AMOUNT is quantity times unit price wherever the stored amount differs
        /// from that product. The original is dropped only when its AMOUNT is exactly "0.00" while
        /// UNITPRICE and QUANTITY are both other than "0.00". These are string comparisons, so "0"
        /// or "0.000" do not count as zero. Example: QUANTITY "2.00", UNITPRICE "5.00", AMOUNT
        /// "0.00" gives a copy with "10.00" and drops the original; with AMOUNT "12.00" both are
        /// kept.
        /// </summary>
        internal static POItem[] CompleteWithNettoPriceItems(POItem[] poItems)
        {
            // POItems with virtual NettoAmounts
            POItem[] nettoItems = poItems
                .Select(p => new { item = p, nettoItem = NettoAmountPOItem(p)} )
                .Where(c => c.nettoItem != null)
                .Select(c => c.nettoItem)
                .ToArray();
            
            // Remove all POItems where netto amount can be calculated
            // Keep only POItem where gross amounts are not 0
            poItems = poItems.Where(p => p.AMOUNT != "0.00" || p.UNITPRICE == "0.00" || p.QUANTITY == "0.00").ToArray();
            // Union appends the netto copies after the kept originals and removes duplicates as
            // judged by POItem's equality.
            poItems = poItems.Union(nettoItems).ToArray();

            return poItems;
        }

        /// <summary>
        /// Returns null when quantity or unit price does not parse, or when a parsable amount is
        /// within 0.01 of their product. An amount that does not parse always yields a copy.
        /// Example: 3 × 1.50 = 4.50 against AMOUNT "4.00" differs by 0.50, so the copy gets AMOUNT
        /// "4.50".
        /// </summary>
        private static POItem NettoAmountPOItem(POItem poItem)
        {
            decimal quantity;
            if (!decimal.TryParse(poItem.QUANTITY, NumberStyles.Any, CultureInfo.InvariantCulture, out quantity))
                return null;

            decimal unitprice;
            if (!decimal.TryParse(poItem.UNITPRICE, NumberStyles.Any, CultureInfo.InvariantCulture, out unitprice))
                return null;

            decimal calculatedNetAmount = quantity * unitprice;

            decimal existingAmount;
            if (decimal.TryParse(poItem.AMOUNT, NumberStyles.Any, CultureInfo.InvariantCulture, out existingAmount))
            {
                if (Math.Abs(existingAmount - calculatedNetAmount) < 0.01M)
                {
                    return null;
                }
            }

            // The copy keeps the original Id, so a netto variant and its source share the same
            // Representant value when grouped.
            return new POItem
            {
                AMOUNT = calculatedNetAmount.ToString("0.00", CultureInfo.InvariantCulture),
                Id = poItem.Id,
                CONDITION = poItem.CONDITION,
                CUSTOM1 = poItem.CUSTOM1,
                CUSTOM2 = poItem.CUSTOM2,
                DELIVERY = poItem.DELIVERY,
                DESCRIPTION = poItem.DESCRIPTION,
                ITEMTYPE = poItem.ITEMTYPE,
                ORDERID = poItem.ORDERID,
                POSITION = poItem.POSITION,
                QUANTITY = poItem.QUANTITY,
                RESERVE1 = poItem.RESERVE1,
                RESERVE2 = poItem.RESERVE2,
                SYSTEM = poItem.SYSTEM,
                UNIT = poItem.UNIT,
                UNITPRICE = poItem.UNITPRICE
            };
        }

        /// <summary>
        /// Always keeps delivery note and expenses items. A reservation is kept only if no expenses
        /// item has the same ORDERID, POSITION and every compared value. A purchase order item is
        /// kept only if no such delivery note item exists. Items of any other type are dropped. The
        /// inner Count calls see the input array, because poItems is reassigned only after ToArray
        /// finishes. Each item is compared with every item, so cost grows with the square of the
        /// count.
        /// </summary>
        internal static POItem[] IgnoreDeliveredAsOrderedPOItems(POItem[] poItems)
        {
            poItems = poItems
                .Where(p =>
                    p.ITEMTYPE == POItemType.DELIVERY_NOTE_ITEM || //Item is deliverednotesitem
                    p.ITEMTYPE == POItemType.EXPENSES || //or is expensesitem
                    (p.ITEMTYPE == POItemType.RESERVATION && poItems.Count(q => q.ORDERID == p.ORDERID && q.POSITION == p.POSITION && q.ITEMTYPE == POItemType.EXPENSES &&
                        q.AMOUNT == p.AMOUNT && q.CONDITION == p.CONDITION && q.DESCRIPTION == p.DESCRIPTION && q.QUANTITY == p.QUANTITY && q.UNITPRICE == p.UNITPRICE && q.UNIT == p.UNIT &&
                        q.RESERVE1 == p.RESERVE1 && q.RESERVE2 == p.RESERVE2 && q.CUSTOM1 == p.CUSTOM1 && q.CUSTOM2 == p.CUSTOM2 && q.SYSTEM == p.SYSTEM) == 0) || // or is reservationitem without expensesitem
                    (p.ITEMTYPE == POItemType.PURCHASE_ORDER_ITEM && poItems.Count(q => q.ORDERID == p.ORDERID && q.POSITION == p.POSITION && q.ITEMTYPE == POItemType.DELIVERY_NOTE_ITEM &&
                        q.AMOUNT == p.AMOUNT && q.CONDITION == p.CONDITION && q.DESCRIPTION == p.DESCRIPTION && q.QUANTITY == p.QUANTITY && q.UNITPRICE == p.UNITPRICE && q.UNIT == p.UNIT &&
                        q.RESERVE1 == p.RESERVE1 && q.RESERVE2 == p.RESERVE2 && q.CUSTOM1 == p.CUSTOM1 && q.CUSTOM2 == p.CUSTOM2 && q.SYSTEM == p.SYSTEM) == 0)).ToArray();  // or is PO-Item without deliverednotesitem
            return poItems;
        }

        internal static List<POItemGroup> BuildItemGroupDictionary(POItem[] poItems)
        {
            // Default key is AMOUNT, QUANTITY and UNITPRICE joined by spaces, e.g. "10.00 2.00
            // 5.00". Items differing in any of these, even only in formatting, fall into separate
            // groups.
            return BuildItemGroupDictionary(poItems, o => o.AMOUNT + ' ' + o.QUANTITY + ' ' + o.UNITPRICE);
        }

        internal static List<POItemGroup> BuildItemGroupDictionary(POItem[] poItems, Func<POItem, object> groupCriteria)
        {
            // GroupBy keeps groups in order of each key's first appearance, and items within a
            // group in input order.
            return poItems.GroupBy(o => groupCriteria(o)).Select(g => new POItemGroup(g.ToArray())).ToList();
        }
    }

    /// <summary>
    /// Holds items that share one grouping key, plus the SnapMatch results collected for them.
    /// </summary>
    class POItemGroup
    {
        public POItemGroup(POItem[] poItems)
        {
            POItems = poItems;
            // Uses the first item's Id as the group's identifier; GroupBy never produces an empty
            // group, so index 0 always exists when called from BuildItemGroupDictionary.
            Representant = poItems[0].Id.ToString();
            // Starts empty; the setter is private, so callers add results to this list instead of
            // replacing it.
            SnapMatchResults = new List<IField>();
        }
        public POItem[] POItems { get; set; }
        public string Representant { get; private set; }
        public List<IField> SnapMatchResults { get; private set; }
    }
}
