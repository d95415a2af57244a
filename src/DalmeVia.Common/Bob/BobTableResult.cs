/*
 * Holds a table-shaped result as an array of rows, where each row is an array of named cell
 * results, and converts it to and from datapool tables, TableLine arrays, compact fields keyed by
 * row index, serialized tables and tax blocks. A constructor fills Items from one source. The
 * Remove methods prune cells in each row and then drop rows left with no cells. ToDatapool,
 * ToTableLines, ToCompactFields and ToTaxBlocks build the outputs. A table or row reports Error
 * when any of its children is in Error, and Clone copies rows, cells and temporary results so the
 * copy does not share them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;
using System.Linq;
using System.Xml.Serialization;
using ZENRATOR.Table;
using DrabeTix.Data.Xml;

namespace Bob {

    public class BobTableResult : BobResult {

        #region Class Members

        #region Static Members

        public static string NameZENRATOR = "ZENRATOR";

        public static string NameDSE = "DSE";

        public static string NameTopdown = "TOP";

        public static string NameGlobal = "Global";

        public static string NameExpanded = "Expanded";

        public static string NameUnexpanded = "Unexpanded";

        #endregion Static Members

        #region Instance Members

        /// <summary>
        /// Row order matters: ToCompactFields uses each row's position as its row number, and the
        /// tax-block conversion uses the index as each row's name.
        /// </summary>
        public BobTableRow[] Items { get; set; }

        #endregion Instance Members

        #endregion Class Members

        #region Construction

        /// <summary>
        /// Leaves Items null, so Items must be assigned before any member that reads it is called.
        /// </summary>
        public BobTableResult() {
        }

        public BobTableResult(string name)
            : base(name) {
            Items = new BobTableRow[0];
        }

        /// <summary>
        /// Copies the datapool rows in order; the cast means every entry in Rows must be a
        /// TableRow.
        /// </summary>
        public BobTableResult(Table datapoolTable)
            : base(datapoolTable.Name) {
            Items = new BobTableRow[datapoolTable.Rows.Count];
            for (int i = 0; i < Items.Length; i++) {
                Items[i] = new BobTableRow((TableRow)datapoolTable.Rows[i]);
            }
        }

        public BobTableResult(TableLine[] lines, string tableName)
            : base(tableName) {
            Items = new BobTableRow[lines.Length];
            for (int i = 0; i < Items.Length; i++) {
                Items[i] = new BobTableRow(lines[i]);
            }
        }

        /// <summary>
        /// The row count is the highest Row + 1, so gaps give rows with no cells: fields on rows 0
        /// and 2 make three rows, with row 1 empty. An empty array gives zero rows.
        /// </summary>
        public BobTableResult(ContSelfAdapt.CompactTableField[] cflds, string tableName)
            : base(tableName) {
            int current_row = cflds.Length == 0 ? 0 : cflds.Select(x => x.Row).Max() + 1;
            Items = new BobTableRow[current_row];
            for (int i = 0; i < current_row; i++) {
                Items[i] = new BobTableRow(cflds.Where(x => x.Row == i).ToArray());
            }
        }

        /// <summary>
        /// A serialized result with null Items yields an empty table instead of throwing.
        /// </summary>
        public BobTableResult(TableSerializationResult result, ColumnDescription[] columnDescriptions)
            : base(result) {
            var itemsCount = result.Items == null ? 0 : result.Items.Length;
            Items = new BobTableRow[itemsCount];
            for (int i = 0; i < itemsCount; i++) {
                Items[i] = new BobTableRow(result.Items[i], columnDescriptions);
            }
        }

        #region Conversion

        /// <summary>
        /// Only valid tax blocks become rows, and each row is numbered by its index among the valid
        /// blocks, so skipped invalid blocks leave no gaps in the numbering.
        /// </summary>
        public BobTableResult(BobAmountBlockResult amountBlock) : base(amountBlock) {
            var taxBlocks = amountBlock.TaxBlocks.Where(x => x.IsValid).ToArray();
            Items = new BobTableRow[taxBlocks.Length];
            for (int i = 0; i < Items.Length; i++) {
                Items[i] = new BobTableRow(taxBlocks[i], i);
            }
        }

        /// <summary>
        /// Each row's cells are passed in order, which matches the rate, net, VAT and total layout
        /// built by the tax-block row constructor. Cast throws InvalidCastException if any cell is
        /// not a BobStringResult.
        /// </summary>
        public BobTaxBlock[] ToTaxBlocks() {
            BobTaxBlock[] taxBlocks = new BobTaxBlock[Items.Length];
            for (int i = 0; i < taxBlocks.Length; i++) {
                taxBlocks[i] = new BobTaxBlock(Items[i].Cells.Cast<BobStringResult>().ToArray());
            }
            return taxBlocks;
        }

        #endregion Conversion

        #endregion Construction

        #region Implementation of BobResult

        /// <summary>
        /// An empty table reports Ok.
        /// </summary>
        public override BobResultState State => Items.Any(x => x.State == BobResultState.Error) ? BobResultState.Error : BobResultState.Ok;

        /// <summary>
        /// Excluded from XML serialization. Clone leaves this array shared between the original and
        /// the copy.
        /// </summary>
        [XmlIgnore]
        public TableLinePair[] LearnPairs { get; set; }

        public void CompleteUnfoundColumns(string[] colNames) {
            foreach (var item in Items) {
                item.CompleteUnfoundColumns(colNames);
            }
        }

        /// <summary>
        /// MemberwiseClone copies only references, so Items and TempResults are replaced with new
        /// containers holding clones. A list of nulls with the right length is created first so it
        /// can be filled by index.
        /// </summary>
        public override object Clone() {
            BobTableResult result = (BobTableResult) MemberwiseClone();
            result.Items = new BobTableRow[Items.Length];
            for (int i = 0; i < Items.Length; i++) {
                result.Items[i] = (BobTableRow) Items[i].Clone();
            }

            result.TempResults = new BobResult[TempResults.Count].ToList();
            for (int i = 0; i < TempResults.Count; i++) {
                result.TempResults[i] = (BobResult) TempResults[i].Clone();
            }
            return result;
        }

        /// <summary>
        /// Clears the RawResult of all cells in all items.
        /// </summary>
        public void ClearAllRawValues() {
            // The typed foreach casts each cell, so a cell that is not a BobStringResult throws
            // InvalidCastException.
            foreach (var item in Items) {
                foreach (BobStringResult cell in item.Cells) {
                    cell.RawResult = null;
                }
            }
        }

        /// <summary>
        /// The result is aligned with Items and holds null where a row lacks the column.
        /// SingleOrDefault throws if a row holds two cells with that name.
        /// </summary>
        public BobResult[] GetCellsOfColumn(string colName) {
            BobResult[] result = new BobResult[Items.Length];
            for (int i = 0; i < result.Length; i++) {
                result[i] = Items[i].Cells.Where(x => x.Name == colName).SingleOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Entry i is the count for Items[i]; see GetNumFoundColumns for what counts as found.
        /// </summary>
        public int[] GetNumFoundColumnsPerLine(string[] colNames) {
            int[] numFoundColumnsOfLine = new int[Items.Length];
            for (int i = 0; i < Items.Length; i++) {
                numFoundColumnsOfLine[i] = Items[i].GetNumFoundColumns(colNames);
            }
            return numFoundColumnsOfLine;
        }

        public bool IsEmpty => !Items.Any();

        /// <summary>
        /// Cells are pruned before rows are filtered, so rows emptied by the pruning are dropped
        /// too, along with rows that were already empty.
        /// </summary>
        public void RemoveEmptyCells() {
            foreach (var item in Items) {
                item.RemoveEmptyCells();
            }
            // also remove empty lines
            Items = Items.Where(x => x.Cells.Any()).ToArray();
        }

        public void RemoveInvalidCells() {
            foreach (var item in Items) {
                item.RemoveInvalidCells();
            }
            // also remove empty lines
            Items = Items.Where(x => x.Cells.Any()).ToArray();
        }

        /// <summary>
        /// Keeps only cells whose names are in namesToPreserve; rows left with no cells are
        /// removed.
        /// </summary>
        public void RemoveUnknownCells(string[] namesToPreserve) {
            foreach (var item in Items) {
                item.RemoveUnknownCells(namesToPreserve);
            }
            // also remove empty lines
            Items = Items.Where(x => x.Cells.Any()).ToArray();
        }

        public TableLine[] ToTableLines(ColumnDescription[] columns) {
            return ToTableLines(columns, Items);
        }

        /// <summary>
        /// Static so any row array can be converted; line i comes from items[i].
        /// </summary>
        public static TableLine[] ToTableLines(ColumnDescription[] columns, Bob.BobTableResult.BobTableRow[] items) {
            TableLine[] lines = new TableLine[items.Length];
            for (int i = 0; i < lines.Length; i++) {
                lines[i] = items[i].ToTableLine(columns);
            }
            return lines;
        }


        /// <summary>
        /// Builds a single datapool Table named after this result, with one TableRow per item, and
        /// returns it as the only element of the list.
        /// </summary>
        public IEnumerable<Field> ToDatapool(Document doc, string[] colNames) {
            Table datapoolTable = new Table(doc.OwnerDataPool, Name);
            var fields = new List<Field>();
            foreach (var item in Items) {
                TableRow row = new TableRow(doc.OwnerDataPool);
                datapoolTable.Rows.Add(row);
                Rectangle rect;
                // A page is returned only when all the row's cells with a page share one. That
                // page is used as an index into doc.Sources, so it must be a valid zero-based
                // index.
                int pageNumber = item.ComputeZone(out rect);
                row.Zone = rect;
                if (pageNumber >= 0) {
                    row.Sources.Add((Source) doc.Sources[pageNumber].Clone());
                }
                foreach (var cell in item.Cells) {
                    // Only the first field produced by each cell is kept.
                    var field = cell.ToDataPool(doc).First();
                    row.Columns.Add(field);
                }
                // Adds an empty field for each requested column the row lacks, so every row
                // carries all of colNames.
                foreach (var col in colNames) {
                    if (row.Columns[col] == null) {
                        Field field = new Field(doc.OwnerDataPool, col);
                        row.Columns.Add(field);
                    }
                }
                if (!string.IsNullOrEmpty(item.CreatorModel)) {
                    // Stored under "__ModelId", the same key the TableRow constructor reads back
                    // into CreatorModel.
                    Annotation anno = new Annotation(doc.OwnerDataPool, "__ModelId", item.CreatorModel);
                    row.Annotations.Add(anno);
                }
            }

            fields.Add(datapoolTable);
            return fields;
        }

        /// <summary>
        /// Flattens the table row by row. A row with no cells still advances current_row, so the
        /// compact-field constructor rebuilds it as an empty row at the same index. Each field
        /// carries the row's CreatorModel as its Source, and the page number is narrowed to short.
        /// </summary>
        public ContSelfAdapt.CompactTableField[] ToCompactFields() {
            List<ContSelfAdapt.CompactTableField> rlist = new List<ContSelfAdapt.CompactTableField>();
            int current_row = 0;
            foreach (var row in Items) {
                foreach (BobStringResult cell in row.Cells) {
                    ContSelfAdapt.CompactTableField cfld = new ContSelfAdapt.CompactTableField(cell.Name, Name, current_row, cell.Value, cell.Zone, (short)cell.PageNumber) {
                        RawValue = cell.RawResult,
                        Source = row.CreatorModel
                    };
                    rlist.Add(cfld);
                }
                current_row++;
            }
            return rlist.ToArray();
        }

        public override SerializationResult ToSerializationResult() {
            return new TableSerializationResult(this);
        }

        #endregion Implementation of BobResult

        #region Classes

        /// <summary>
        /// One table row. Its PageNumber and CreatorModel follow the row, while position, zone and
        /// value live in the cells.
        /// </summary>
        public class BobTableRow : BobResult {
            public BobResult[] Cells { get; set; }

            public string CreatorModel { get; set; }

            #region Construction

            public BobTableRow() {
            }

            public BobTableRow(ContSelfAdapt.CompactTableField[] cflds) {
                // The array object is a BobStringResult[], so storing any other BobResult kind in
                // it throws ArrayTypeMismatchException until Cells is replaced.
                BobResult[] chld = new BobStringResult[cflds.Length];
                Cells = chld;
                for (int i = 0; i < cflds.Length; i++) {
                    Cells[i] = new BobStringResult(cflds[i]);
                }
                if (cflds.Any()) {
                    // CreatorModel is taken from the first field only, which matches
                    // ToCompactFields writing the same Source on every field of a row.
                    CreatorModel = cflds[0].Source;
                }
            }

            public BobTableRow(TableRow row)
                : this() {
                Cells = new BobResult[row.Columns.Count];
                for (int i = 0; i < row.Columns.Count; i++) {
                    Cells[i] = new BobStringResult(row.Columns[i]);
                }
                var hasPageNumbers = Cells.Where(x => x.PageNumber >= 0);
                // The row page is the smallest non-negative cell page, or -1 when no cell has one.
                PageNumber = hasPageNumbers.Any() ? hasPageNumbers.Min(x => x.PageNumber) : -1;
                var modelIdAnno = row.Annotations["__ModelId"];
                if (modelIdAnno != null) {
                    CreatorModel = modelIdAnno.Value;
                }

            }

            public BobTableRow(TableLine line) {
                CreatorModel = line.CreatorModelId;
                PageNumber = line.PageNumber;
                Cells = new BobResult[line.Cells.Length];
                for (int i = 0; i < Cells.Length; i++) {
                    // Every cell receives the line's page number, not a page of its own.
                    Cells[i] = new BobStringResult(line.Cells[i], line.PageNumber);
                }
            }

            /// <summary>
            /// converts serialized Table.TableRows to the internal used format
            /// </summary>
            public BobTableRow(TableSerializationResult.TableRow result, ColumnDescription[] columnDescriptions)
                : base(result) {
                Cells = new BobResult[result.Cells.Length];
                // Serialized page numbers are one-based: a page_number of 1 becomes PageNumber 0.
                PageNumber = result.page_number - 1;
                var dateCols = columnDescriptions.Where(x => x.Type == TableItemType.Date);

                for (int r = 0; r < Cells.Length; r++) {
                    var cell = new BobStringResult(result.Cells[r]);
                    if (dateCols.Where(x => x.Name == result.Cells[r].BobName).Any()) {
                        string rawValue = cell.Value;
                        // For columns described as Date, dashes are removed before the date result
                        // is built, so "ab-cd" becomes "abcd". Cells in other columns stay string
                        // results.
                        rawValue = rawValue.Replace("-", "");
                        Cells[r] = new BobDateResult(cell, rawValue, "MD", true);
                    } else {
                        Cells[r] = cell;
                    }
                }
            }

            #region Conversion

            /// <summary>
            /// Always builds four cells in the order VAT rate, net, VAT amount, total. An invalid
            /// part becomes a cell built from its name only. The casts require a valid amount to be
            /// a BobDecimalResult.
            /// </summary>
            public BobTableRow(BobTaxBlock bobTaxBlock, int number) : base(number.ToString()) {
                Cells = new BobStringResult[4];
                Cells[0] = bobTaxBlock.VatRate.IsValid ? new BobStringResult(bobTaxBlock.VatRate) : new BobStringResult(bobTaxBlock.VatRate.Name);
                Cells[1] = bobTaxBlock.NetAmount.IsValid ? new BobStringResult((BobDecimalResult) bobTaxBlock.NetAmount) : new BobStringResult(bobTaxBlock.NetAmount.Name);
                Cells[2] = bobTaxBlock.VatAmount.IsValid ? new BobStringResult((BobDecimalResult) bobTaxBlock.VatAmount) : new BobStringResult(bobTaxBlock.VatAmount.Name);
                Cells[3] = bobTaxBlock.TotalAmount.IsValid ? new BobStringResult((BobDecimalResult) bobTaxBlock.TotalAmount) : new BobStringResult(bobTaxBlock.TotalAmount.Name);
            }

            #endregion Conversion

            #endregion Construction

            #region Implementation of BobResult

            /// <summary>
            /// A row with no cells reports Ok.
            /// </summary>
            public override BobResultState State => Cells.Any(x => x.State == BobResultState.Error) ? BobResultState.Error : BobResultState.Ok;

            public override object Clone() {
                BobTableRow result = (BobTableRow) MemberwiseClone();
                result.Cells = new BobResult[Cells.Length];
                for (int i = 0; i < result.Cells.Length; i++) {
                    result.Cells[i] = (BobResult) Cells[i].Clone();
                }

                // A fresh list of the same length is made before filling it, so the clone does not
                // write into this row's list.
                result.TempResults = new BobResult[TempResults.Count].ToList();
                for (int i = 0; i < TempResults.Count; i++) {
                    result.TempResults[i] = (BobResult) TempResults[i].Clone();
                }

                return result;
            }

            #endregion Implementation of BobResult

            /// <summary>
            /// Starts from the first cell even when its page is negative, then skips later cells
            /// with a negative page. If any other cell is on a different page, it returns -1 with
            /// an empty zone. Cells on pages 2, 2 and -1 give the union of the first two zones and
            /// return 2. A row with no cells returns -1.
            /// </summary>
            public int ComputeZone(out Rectangle zone) {
                zone = Rectangle.Empty;
                int pageNumber = -1;
                if (Cells.Length > 0) {
                    zone = Cells[0].Zone;
                    pageNumber = Cells[0].PageNumber;
                    for (int i = 1; i < Cells.Length; i++) {
                        if (Cells[i].PageNumber < 0) {
                            continue;
                        }
                        if (Cells[i].PageNumber != pageNumber) { // a zone usually doesn't span multiple pages
                            zone = Rectangle.Empty;
                            return -1;
                        }
                        zone = Rectangle.Union(zone, Cells[i].Zone);
                    }
                }
                return pageNumber;
            }

            /// <summary>
            /// Replaces the first cell with the same name. Otherwise it rebuilds the array with the
            /// new cell appended, which also swaps Cells for a plain BobResult[].
            /// </summary>
            public void AddCell(BobStringResult cell) {
                for (int i = 0; i < Cells.Length; i++) {
                    if (Cells[i].Name == cell.Name) {
                        Cells[i] = cell;
                        return;
                    }
                }
                List<BobResult> list = Cells.ToList();
                list.Add(cell);
                Cells = list.ToArray();
            }

            /// <summary>
            /// Missing names are appended in colNames order as cells built from the name alone.
            /// Cells is replaced only when something was added.
            /// </summary>
            public void CompleteUnfoundColumns(string[] colNames) {
                List<BobStringResult> list = new List<BobStringResult>();
                foreach (string colName in colNames) {
                    if (!Cells.Any(x => x.Name == colName)) { // add unfound column
                        list.Add(new BobStringResult(colName));
                    }
                }

                if (list.Any()) {
                    var newList = Cells.ToList();
                    newList.AddRange(list);
                    Cells = newList.ToArray();
                }
            }

            public int GetNumFoundColumns(string[] colNames) {
                // A cell counts only when its name is requested, its text is non-empty and its
                // state is Ok.
                return Cells.Count(x => colNames.Contains(x.Name) && !string.IsNullOrEmpty(x.ToString()) && x.State == BobResultState.Ok);
            }

            public void RemoveEmptyCells() {
                // Keeps a cell that has either a zone or text, so a positioned cell with no text
                // survives.
                Cells =
                    Cells.Where(
                        x => !x.Zone.IsEmpty || !string.IsNullOrEmpty(x.ToString())).ToArray();
            }

            public void RemoveInvalidCells() {
                Cells =
                    Cells.Where(x => x.State == BobResultState.Ok).ToArray();
            }

            public void RemoveUnknownCells(string[] namesToPreserve) {
                Cells = Cells.Where(x => namesToPreserve.Contains(x.Name)).ToArray();
            }

            /// <summary>
            /// The line page is the smallest non-negative cell page, or 0 when no cell has one.
            /// Cells on that page or with a negative page are kept, and cells on the following page
            /// are marked inNextPage. Any other cell is logged and dropped, so pages 4, 5 and 7
            /// give line page 4, mark the page-5 cell and drop the page-7 cell.
            /// </summary>
            public TableLine ToTableLine(ColumnDescription[] columns) {
                var pages = Cells.Select(x => x.PageNumber).Where(x => x >= 0);
                int pageNum = 0;
                if (pages.Any()) {
                    pageNum = pages.Min();
                }
                var createdCells = new List<TableCell>();
                foreach (var cell in Cells) {
                    bool inNextPage = false;
                    if (cell.PageNumber != pageNum && cell.PageNumber >= 0) {
                        if (cell.PageNumber == pageNum + 1) {
                            inNextPage = true;
                        } else {
                            trace.WriteWarning($"Cell on unexpected page {cell.PageNumber} in line on page {pageNum}");
                            continue;
                        }
                    }

                    ZENRATOR.Table.TableParams tableParams = new ZENRATOR.Table.TableParams();
                    // Cells with no matching column description are left out. SingleOrDefault
                    // throws if two descriptions share the cell's name.
                    var column = columns.Where(x => x.Name == cell.Name).SingleOrDefault();
                    if (column != null) {
                        ColumnDescription newColumn = new ColumnDescription(cell.Name, column.Type, inNextPage, tableParams);
                        createdCells.Add(cell.ToTableCell(newColumn));
                    }
                }

                return new TableLine(createdCells.ToArray(), pageNum, CreatorModel);
            }

            public override string ToString() {
                // Joins the cell texts with three spaces and returns an empty string for a row
                // with no cells.
                string result = string.Empty;
                foreach (var item in Cells) {
                    if (result.Length > 0) {
                        result += "   ";
                    }
                    result += item.ToString();
                }
                return result;
            }
        }

        #endregion Classes
    }
}
