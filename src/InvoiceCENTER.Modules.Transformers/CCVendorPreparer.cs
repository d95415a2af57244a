using Table = DrabeTix.Data.Xml.Table;
using ColumnSettings = System.Collections.Generic.List<DrabeTix.SnapMatch.Engine.Filter.ColumnSetting>;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;

using DrabeTix.Data;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

using DalmeVia.Common;

using DrabeTix.SnapMatch.Engine;
using DrabeTix.SnapMatch.Engine.Filter;



// PreconfiguredVendorPreparer
//  removes effectively unmatches
//  or removes recur fuzzy items (only 0-confidence) if non-fuzzy value exists

// Version 534: VendorNumber : get some more digits from OCR (loose, 25L)
// Version 620: recoStar, use RecostarDocument
// Version 690: do not exclude fuzzy items because of defineZone (zone could be wrong)
// Version 809: new columnset -> Vendor and Recipient detail removed -> preparation only for Vendor detail
// Version 819: huge refactoring (SnapMatch). We don't want and canno't test all the Fxd values.
//    - Check only Keyfield order
namespace InvoiceCENTER.Modules.Transformers
{
    public class CCVendorPreparer
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(CCVendorPreparer));


        public string mCacheDir;

        public CCVendorPreparer(string cacheDir)
        {
            this.mCacheDir = cacheDir;
        }

        public void work(DataPool pool)
        {
            // The main document is the first document under the pool root. A second extraction or
            // recognition document is handled the same way when present.
            Document doc = (Document)((Field)pool.RootNode).Documents[0];
            Document RSdoc = (Document)((DataNode)pool.RootNode).SelectSingleNode("*/*[@producer='DrabeTix Extraction' or @producer='RecoStar']");

            // only check/evaluate deciding key fields before try to match alternatives
            this.checkCCVendorByKeywords(doc);
            if (RSdoc != null)
                this.checkCCVendorByKeywords(RSdoc);
            // This intermediate snapshot is written before table conversion so the
            // keyword-filtered state can be inspected separately.
            pool.Save(Path.Combine(this.mCacheDir, "__PreconfiguredInvoicePipe.X.CCVendorPreparer.xml"));

            // Copy Alternatives under Vendor and Recipient field
            // Snapmatch.AlternativesMerger.prepare() copies alts only if Vendor and Recipient absent - but not with value empty
            this.snapMatch2Table(doc, "InvoiceVendor");
            this.snapMatch2Table(doc, "InvoiceRecipient");
            if (RSdoc != null)
            {
                this.snapMatch2Table(RSdoc, "InvoiceVendor");
                this.snapMatch2Table(RSdoc, "InvoiceRecipient");
            }
            pool.Save(Path.Combine(this.mCacheDir, "__PreconfiguredInvoicePipe.X.snapMatch2Table.xml"));
        }

        // BillTo keys and ShipTo keys indicate recipient
        //  if they are near Vendor-Snapmatches then remove these alternatives
        // evaluatePositive, RemitTo/CommercialCharge keys indicate Vendor
        //  if only one alternative remains, then use it als sole Vendor value.
        private void checkCCVendorByKeywords(Document doc)
        {
            this.evaluateExclusions(doc, "InvoiceVendor", "BillToKeys_US", "ShipToKeys_US");
            // Recipient has only one exclusion key set. The empty second name is skipped by
            // addZones.
            this.evaluateExclusions(doc, "InvoiceRecipient", "RemitToKeys_US", "");
            this.evaluatePositives(doc, "InvoiceVendor", "RemitToKeys_US");
            this.evaluatePositives(doc, "InvoiceRecipient", "BillToKeys_US"); //!!! in prov_bill "Sold to" is evaluated instead of "Bill to"
            this.evaluatePositives(doc, "InvoiceRecipient", "ShipToKeys_US");
        }


        // conversion of single field (SnapMatch.InvoiceVendor) to table
        //   + optional "inverse reading" - table rows with _no_ row found value
        //     are exchanged with 2nd (inverse reading) row;
        //     then NEW row with "no row found value" is added 
        public static List<TableRow> field2TableRows(Field field, bool inverseReading)
        {
            List<TableRow> rows = new List<TableRow>();
            if (field == null)
                return rows;
            
            // One pass per candidate. A null field gives an empty list.
            foreach (Field snapMatch in new FieldList(field))
            {
                // "table row 1"
                TableRow rec = new TableRow(field.OwnerDataPool);
                rec.Annotations.Add(new Annotation(field.OwnerDataPool, "database"));

                foreach (Field f in snapMatch.Fields)
                {
                    // Columns keep their names, and an empty value marks the column Empty
                    // instead of Verified.
                    if (f.Name != "Id")
                    {  // Id value does not belong to a column (and if so, snapMatch2Column procedure would be confused)
                        Field fi = (Field)f.Clone();
                        if (string.IsNullOrEmpty(fi.Value))
                            fi.State = DataState.Empty;
                        else
                            fi.State = DataState.Verified;
                        rec.Fields.Add(fi);
                    }
                }
                rows.Add(rec);

                // "table row 2"
                if (inverseReading)
                {
                    rec = new TableRow(field.OwnerDataPool);
                    rec.Annotations.Add(new Annotation(field.OwnerDataPool, "recognition"));
                    foreach (Field f in snapMatch.Fields)
                    {
                        // Only columns already verified on the candidate are copied, so the
                        // recognition row can have fewer columns than its database row.
                        if (f.State == DataState.Verified && f.Name != "Id")
                        {
                            Field fi = (Field)f.Clone();
                            if (string.IsNullOrEmpty(fi.Value))
                                fi.State = DataState.Empty;
                            else
                                fi.State = DataState.Verified;

                            // no 'row not found'
                            XmlNode attrFoundValue = fi.InnerXmlNode.SelectSingleNode("@foundValue");
                            if (attrFoundValue != null)
                                fi.Value = attrFoundValue.Value;

                            rec.Fields.Add(fi);
                        }
                    }
                    rows.Add(rec);
                }
            }
            return rows;
        }


        private void addZones(Document doc, string fieldName, List<Rectangle> zoneList)
        {
            // if no field name was given, no further work to do
            if (string.IsNullOrEmpty(fieldName)) return;

            Field field = (Field)doc.Fields[fieldName];
            if (field == null) return;

            // if the field has no value, no further work to do
            if (field.State == DataState.Empty)
                return;

            foreach (Field subField in new FieldList(field))
            {
                // Zero-width or zero-height zones are ignored, because they would carry no
                // location to test against.
                if (subField.Zone.Width != 0 && subField.Zone.Height != 0)
                {
                    zoneList.Add(subField.Zone);
                    trace.WriteFine(string.Format("VendorKeyField {0}, key='{1}' zone = {2}", fieldName, subField.Value, subField.Zone));
                }
            }
        }


        private void evaluateExclusions(Document doc, string fieldName, string exclField1Name, string exclField2Name)
        {
            string fuzzyFieldName = "SM_" + fieldName;
            Field fuzzyField = (Field)doc.Fields[fuzzyFieldName];
            if (fuzzyField == null) return;

            // get all subfields from the original Field
            FieldList subFields = new FieldList(fuzzyField);

            // Remember which sub-fields don't match the keyField zones
            List<Field> fieldsDelete = new List<Field>();

            // collect zone information of positive and negative keyfields found in document
            List<Rectangle> exclZoneList = new List<Rectangle>();
            addZones(doc, exclField1Name, exclZoneList);
            addZones(doc, exclField2Name, exclZoneList);

            // Check each vendor candidate and their overlapping status with keyFieldZones
            foreach (Field subField in subFields)
            {
                if (this.dbEntryNearZone(subField, exclZoneList))
                    fieldsDelete.Add(subField);
            }

            // delete matches with fieldsDelete Zone info
            //   if no infotiondleft at all, remove previously copied 'SM_' field
            foreach (Field subField in fieldsDelete)
            {
                // The last remaining candidate is never removed from the list. It is removed from
                // the document's field collection instead, which leaves the SM_ field in place.
                if (subFields.Count > 1)
                    subFields.Remove(subField);
                else
                    doc.Fields.Remove(subFields[0]);
            }
        }


        private void evaluatePositives(Document doc, string fieldName, string keyFieldName)
        {
            string fuzzyFieldName = "SM_" + fieldName;
            Field fuzzyField = (Field)doc.Fields[fuzzyFieldName];
            if (fuzzyField == null) return;

            // get all subfields from the original Field
            FieldList subFields = new FieldList(fuzzyField);

            // Remember which (only) sub-fields match the keyField zones
            List<Field> fieldsCheckedOK = new List<Field>();

            // collect zone information of positive keyfields found in document
            List<Rectangle> keyZoneList = new List<Rectangle>();
            addZones(doc, keyFieldName, keyZoneList);

            // Check each vendor candidate and their overlapping status with keyFieldZones
            foreach (Field subField in subFields)
            {
                if (this.dbEntryNearZone(subField, keyZoneList))
                    fieldsCheckedOK.Add(subField);
            }

            // delete or copy matching fields
            if (fieldsCheckedOK.Count == 1)
            {
                // if only one (vendor) alternative remains, copy it as Invoice.Vendor or Invoice.Recipient
                // 'fuzzy' field can be deleted now
                doc.Fields.Remove(fuzzyField);
                
                // clear alternatives - if multiple values were detected, but are consistent with keyfields.
                if(fieldsCheckedOK[0].Alternatives != null)
                    fieldsCheckedOK[0].Alternatives.Clear();
                
                // and add most-left adress as field Invoice.Vendor or Invoice.Recipient
                doc.Fields.Add(fieldsCheckedOK[0]);
            }
        }


        private bool dbEntryNearZone(Field alt, List<Rectangle> zoneList)
        {
            // alt -> snapMatch.invoiceVendor -> mehrere Werte
            // altSubField -> snapmatch.invoiceVendor.Name, .CountryName, .PostalCode etc
            foreach (Field altSubField in alt.Fields)
            {
                string sfName = altSubField.Name.ToLower();
                // 'state', 'cityname' und 'country' werden nicht getestet.
                if (sfName == "state" || sfName == "cityname" || sfName == "country")
                    continue;

                if (altSubField.Zone.Width != 0 && altSubField.Zone.Height != 0)
                {
                    if (this.dbColumnNearZone(altSubField, zoneList))
                        return true;
                }
            }
            return false;
        }


        private bool dbColumnNearZone(Field subField, List<Rectangle> zoneList)
        {
            foreach (Rectangle zone in zoneList)
            {
                // The check area is a fixed 500x300 box starting at the keyword's top-left corner,
                // so it only reaches right and below the keyword. The keyword's own size is
                // ignored.
                Rectangle checkR = new Rectangle(zone.X, zone.Y, 500, 300);
                if (subField.Zone.IntersectsWith(checkR))
                {
                    trace.WriteFine(string.Format("dbColumn '{2}' near exclusion key: subField.Zone = {0}, checkRect = {1}", subField.Zone, checkR, subField.Value));
                    return true;
                }
                else
                    trace.WriteFinest(string.Format("dbColumn '{2}' not near exclusion key: subField.Zone = {0}, checkRect = {1}", subField.Zone, checkR, subField.Value));
            }

            return false;
        }


        private void snapMatch2Table(Document DSdoc, string fieldName)
        {
            string newFuzzyName = "fuzzy_" + fieldName;
            string oldFuzzyName = "SM_" + fieldName;

            Field DSField = (Field)DSdoc.Fields[oldFuzzyName];
            bool inverseReading = (fieldName == "InvoiceVendor");

            if (DSField != null)
            {
                // Conversion always uses inverse reading, so both vendor and recipient tables get
                // database/recognition row pairs. Only the vendor rows are re-sorted.
                List<TableRow> rows = CCVendorPreparer.field2TableRows(DSField, true);
                if (rows.Count > 0)
                {
                    // Prior to v819, we added some "logic" to improve InvoiceVendor resorting here.
                    // If this should be neccessary again, we need a better understanding which fields are assumed to be faulty.
                    // Check Country, Vendor_Name, Vendor_IfDMS ?
                    if (inverseReading)
                    {
                        // sort candidates with 'SM_InvoiceVendor-DS*'
                        var prios = new InvoiceVendorNumberPractice().GetFieldPrioritySettings();
                        rows = TableResorter.ResortTableRowsByPrios(rows, prios);
                    }

                    // create new table and add all new Rows (Alternativenrows and optional 'emptyrow')
                    Table newTable = new Table(DSField.OwnerDataPool, DSField.Name + "_table");
                    foreach (TableRow row in rows)
                        newTable.Rows.Add(row);

                    // if original Field .../Documents/IncoiceCENTER/Document[0]/InvoiceVendor exists, rename it to ..."fuzzy_InvoiceVendor"
                    Field orgFuzzyField = (Field)DSdoc.Fields[fieldName];
                    if (orgFuzzyField != null)
                        orgFuzzyField.Rename(newFuzzyName);

                    // rename snapmatch table 'SM_InvoiceVendor_table' to 'InvoiceVendor'
                    newTable.Rename(fieldName);

                    DSdoc.Fields.Add(newTable);
                }
            }
            else
            {
                // no exchange with SnapMatch.InvoiceVendor in this test document
                //   but some fields (CurrencyCode) might exist(from RecoStar)
                Table table = new Table(DSdoc.OwnerDataPool, fieldName);
                //!! row with Attribut 'myalternative' hier erstmal nicht angelegt, da target noch ungewiss
                TableRow row0 = new TableRow(DSdoc.OwnerDataPool);
                table.Rows.Add(row0);
                if (inverseReading)
                {
                    row0 = new TableRow(DSdoc.OwnerDataPool);
                    table.Rows.Add(row0);
                }
                DSdoc.Fields.Add(table);
            }
        }

    }


    //
    // v718v: Part of InvoiceVendor re-sorting with weights based on SnapMatch-KeyField sorting
    //
    public class TableResorter
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(TableResorter));


        public TableResorter() { }


        // evaluate the rows and weights them by column priority
        //   the higher the column is weighted the more important it is for the row,
        //   the better the row might fit to the document (keycolumns like Postalcode should fit
        //   and be nere the given CC keywords but not as much as typicaö VendorNumber etc.)
        // in the end the rows are sorted by their weigths and in the same order written back to point table
        public static List<TableRow> ResortTableRowsByPrios(List<TableRow> rows, FieldPrioritySettings settings)
        {
            //Denormalisierung von Tablerows, zusammen mit ihrer inverseReading, erstelle Liste mit neuem Datentyp WeightedTableRow
            List<WeightedTableRow> weightedTableRows = new List<WeightedTableRow> { };
            // Rows come in pairs (database row, then recognition row) as built by field2TableRows
            // with inverseReading true; an odd count would make rows[i + 1] go out of range.
            for (int i = 0; i < rows.Count; i += 2)
            {
                // Untrustworthy pairs are dropped entirely, so the returned list can be shorter
                // than the input, even empty.
                if (RowIsTrustworthy(rows[i], settings))
                    weightedTableRows.Add(new WeightedTableRow(rows[i], rows[i + 1], settings.ColumnSettings));
            }

            // List.Sort is not stable, so pairs with equal confidence may change their relative
            // order.
            weightedTableRows.Sort(new WeightedTableRowComparer());

            //Normalisierung von WeightedTableRow, schreibe die Tuples in eine Rows
            List<TableRow> result = new List<TableRow> { };
            foreach (WeightedTableRow weightedRows in weightedTableRows)
            {
                result.Add(weightedRows.TableRow);
                result.Add(weightedRows.TableRowInverseReading);
            }
            return result;
        }

        // A row is trustworthy if, going through the priorities in ascending order,
        //   the accumulated number of filled columns reaches the minimum of one of the priorities.
        //   Columns of exact-match priorities only count with full confidence.
        private static bool RowIsTrustworthy(TableRow row, FieldPrioritySettings settings)
        {
            // Indexed directly by priority value, so priorities are expected to run from 1 to
            // PrioritySettings.Count; a larger value throws IndexOutOfRange.
            int[] FieldsFilled = new int[settings.PrioritySettings.Count + 1];
            foreach (Field column in row.Columns)
            {
                if (column.Sources.Count == 0) continue;
                ColumnSetting cSetting = GetSetting(column, settings.ColumnSettings);
                if (cSetting == null) continue;
                // FirstOrDefault returns null when no PrioritySetting has this priority, and
                // .ExactMatch then throws.
                if (settings.PrioritySettings.FirstOrDefault(x => x.Priority == cSetting.Priority).ExactMatch && column.Confidence < 100)
                    continue;
                FieldsFilled[cSetting.Priority]++;
            }

            int FieldsFilledUntilNow = 0;
            // Counts accumulate from priority 1 upward. Example: with one prio-1 column and two
            // prio-2 columns, priority 2 sees a total of 3 and passes if its minimum is 3 or less.
            for (int currentPrio = 1; currentPrio <= settings.PrioritySettings.Count; currentPrio++)
            {
                FieldsFilledUntilNow += FieldsFilled[currentPrio];
                PrioritySetting ps = settings.PrioritySettings.FirstOrDefault(x => x.Priority == currentPrio);
                if (FieldsFilledUntilNow >= ps.MinimumFilledColumns)
                    return true;
            }
            return false;
        }

        public static ColumnSetting GetSetting(Field cell, ColumnSettings colSettings)
        {
            // Unverified or zoneless cells count for no priority, in both the trust check and the
            // confidence score.
            if (cell.State != DataState.Verified || cell.Zone.IsEmpty)
                return null;
            // Column names are compared without regard to case.
            ColumnSetting column = colSettings.FirstOrDefault(s => s.ColumnName.ToUpper() == cell.Name.ToUpper());

            //Logging
            if (column == null)
                trace.WriteError("Expected Invoice Vendor priority setting not found for " + cell.Name);
            return column;
        }
    }

    //Helper class for extracting the information on a table row, and storing it in single field
    public class WeightedTableRow
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(WeightedTableRow));

        private int confidence { get; }
        private TableRow tableRow { get; }
        private TableRow tableRowInverseReading { get; }
        public int Confidence { get { return confidence; } }
        public TableRow TableRow { get { return tableRow; } }

        public TableRow TableRowInverseReading { get { return tableRowInverseReading; } }

        public WeightedTableRow(TableRow tableRow, TableRow tableRowInverseReading, ColumnSettings prios)
        {
            this.tableRow = tableRow;
            this.tableRowInverseReading = tableRowInverseReading;
            // Confidence is computed once here from the database row only; the inverse-reading row
            // does not affect ranking.
            confidence = ComputeConfidence(prios);
        }
        private int ComputeConfidence(ColumnSettings prios)
        {
            int p1 = 0;
            int p2 = 0;
            int p3 = 0;
            int p4 = 0;
            int p5 = 0;
            foreach (Field cell in tableRow.Columns)
            {
                ColumnSetting colSetting = TableResorter.GetSetting(cell, prios);
                if (colSetting == null)
                    continue;
                switch (colSetting.Priority)
                {
                    case 1:
                        p1++;
                        break;
                    case 2:
                        p2++;
                        break;
                    case 3:
                        p3++;
                        break;
                    case 4:
                        p4++;
                        break;
                    case 5:
                        p5++;
                        break;
                    default:
                        // Only priorities 1 to 5 fit the digit scheme, and any other value stops
                        // the resort with an exception.
                        throw new Exception("Unknown prio " + colSetting.Priority.ToString() + " in Vendor settings column " + cell.Name);
                }
            }
            // Each priority's count is a decimal digit of the score, so priority 1 dominates: 1
            // prio-1 column (10000) beats 9 prio-2 columns (9000). A count of 10 or more spills
            // into the next higher digit and can tie or outrank a higher priority.
            return p1 * 10000 + p2 * 1000 + p3 * 100 + p4 * 10 + p5;
        }
    }
    //Helper class to sort a sequence of WeightedTableRows
    public class WeightedTableRowComparer : IComparer<WeightedTableRow>
    {
        public int Compare(WeightedTableRow a, WeightedTableRow b)
        {
            // Arguments are swapped to sort descending, highest confidence first.
            return b.Confidence.CompareTo(a.Confidence);
        }
    }

}
