namespace InvoiceCENTER.Data
{
    using System;
    using Decimal = System.Decimal;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Timers;
    using System.Xml;
    using DrabeTix.Data.Xml;
    using DrabeTix.USE;
    using DrabeTix.Diagnostics.Tracing;

    /// <summary>
    /// Holds the cleanup option flags, the table being interpreted and the values matched by the
    /// last sum check. Its private helpers read and write row roles only through getRowState and
    /// setRowState, so the two must stay exact inverses for every role name used here.
    /// </summary>
    public class InvoiceItems
    {

        /// <summary>
        /// Shared tracer for all instances; infoMsg sends every diagnostic message to it at fine
        /// level, while the delimiter and quantity code also writes at finest level.
        /// </summary>
        private static ITrace MyTrace = TraceManager.GetTracer(typeof(InvoiceItems));

        /// <summary>
        /// Cell names used to look up a row's fields by name; ItemType and ItemState together
        /// encode the row role that getRowState decodes.
        /// </summary>
        public const string RENRELOR_INVOICEITEM_NUMBER = "ItemNumber";
        public const string RENRELOR_INVOICEITEM_TEXT = "ItemText";
        public const string RENRELOR_INVOICEITEM_UNIT = "ItemUnit";
        public const string RENRELOR_INVOICEITEM_UNITPRICE = "ItemUnitPrice";
        public const string RENRELOR_INVOICEITEM_QUANTITY = "ItemQuantity";
        public const string RENRELOR_INVOICEITEM_AMOUNT = "ItemAmount";
        public const string RENRELOR_INVOICEITEM_DISCOUNT = "ItemDiscount";
        public const string RENRELOR_INVOICEITEM_STATE = "ItemState";
        public const string RENRELOR_INVOICEITEM_TYPE = "ItemType";
        public const string RENRELOR_INVOICEITEM_DESC = "ItemDescription";
        /// <summary>
        /// Values written into the ItemState cell; besides these three, setRowState also writes the
        /// literal "deleted", which getRowState checks before looking at the type.
        /// </summary>
        public const string RENRELOR_ITEMSTATE_CONFIRMED = "confirmed";
        public const string RENRELOR_ITEMSTATE_UNCERTAIN = "uncertain";
        public const string RENRELOR_ITEMSTATE_UNCONFIRMED = "unconfirmed";
        /// <summary>
        /// Values written into the ItemType cell for item, expenses and discount rows; the summary
        /// roles use literal type strings such as "total", "net", "vat", "subtotal", "carryOver",
        /// "belowEot" and "header", which getRowState and isNonItem recognise.
        /// </summary>
        public const string RENRELOR_ITEMTYPE_SIMPLE = "simple";
        public const string RENRELOR_ITEMTYPE_EXPENSES = "expenses";
        public const string RENRELOR_ITEMTYPE_DISCOUNT = "discount";

        /// <summary>
        /// Values matched by the most recent successful checkValues call. InterpretInvoiceItems
        /// resets them to -1, and fillExternalField treats -1 as "nothing matched" and writes
        /// nothing.
        /// </summary>
        private double CheckedValues_total;
        private double CheckedValues_net;
        private double CheckedValues_vat;

        /// <summary>
        /// Cleanup options read only at the end of InterpretInvoiceItems: cleanItems uses the three
        /// row flags and cleanCells uses the two cell flags. They can be set freely between
        /// construction and that call.
        /// </summary>
        public bool DeleteNonItems;
        public bool DeleteUncertainItems;
        public bool DeleteUncertainCells;
        public bool KeepDeletedItems;
        public bool CleanNonItemCells;

        /// <summary>
        /// The table handed to the last InterpretInvoiceItems call. getRows, getLastTableRows and
        /// reduceSmallAmounts build new collections in its OwnerDataPool, so they throw a
        /// NullReferenceException if used before InterpretInvoiceItems has assigned it.
        /// </summary>
        private Table m_invoiceItems;

        /// <summary>
        /// With every flag false, cleanItems still runs, because !KeepDeletedItems is true, and
        /// removes rows marked deleted; rows of other roles and all cells stay untouched.
        /// </summary>
        public InvoiceItems()
        {
            this.DeleteNonItems = false;
            this.DeleteUncertainCells = false;
            this.DeleteUncertainItems = false;
            this.KeepDeletedItems = false;
            this.CleanNonItemCells = false;
        }

        /// <summary>
        /// The diagState argument is ignored; every message goes to the tracer at fine level.
        /// </summary>
        private void infoMsg(string message, string diagState)
        {
            MyTrace.WriteFine(message);
        }

        /// <summary>
        /// Returns 5000 for each document source listed before the one matching the field's first
        /// source URL, which places later pages below earlier ones in one vertical coordinate
        /// space. Example: a field on the third source yields 10000. If no source matches, the
        /// result is 5000 times the number of document sources. If either list is empty, the result
        /// is 0.
        /// </summary>
        private int yOffsetPage(Document doc, Field fld)
        {
            int retVal = 0;

            if (doc.Sources.Count == 0 || fld.Sources.Count == 0)
            {
                return 0;
            }

            // Compares URLs rather than objects, so a field whose source was cloned still finds
            // its page.
            foreach (ImageSource ims in doc.Sources)
            {
                if (ims.Url == ((ImageSource)(fld.Sources[0])).Url)
                {
                    break;
                }
                retVal = retVal + 5000;
            }
            return retVal;
        }

        /// <summary>
        /// Computes the smallest rectangle holding both inputs by taking the lower left and top
        /// edges and the larger right and bottom edges. Example: a=(10,10,20,5) and b=(5,12,10,10)
        /// give X=5 and Y=10, width max(30,15)-5=25 and height max(15,22)-10=12.
        /// </summary>
        private Rectangle zoneUnion(Rectangle a, Rectangle b)
        {
            Rectangle r = new Rectangle(a.X, a.Y, a.Width, a.Height);
            int R1 = a.X + a.Width;
            int R2 = b.X + b.Width;
            int U1 = a.Y + a.Height;
            int U2 = b.Y + b.Height;
            if (b.X < a.X)
                r.X = b.X;
            if (b.Y < a.Y)
                r.Y = b.Y;
            // Widths and heights are measured from the already chosen r.X and r.Y, so the new left
            // or top edge is included in the span.
            if (R2 > R1)
                r.Width = R2 - r.X;
            else
                r.Width = R1 - r.X;
            if (U2 > U1)
                r.Height = U2 - r.Y;
            else
                r.Height = U1 - r.Y;
            return r;
        }

        /// <summary>
        /// Entry point for one table. It returns at once on a null table, completes each row's role
        /// cells, tests the sums, then runs the end-of-table, subtotal, total-reduction,
        /// net-reduction and discount heuristics one after another, each only while the state is
        /// not yet Confirmed. The small-amount and line-gap passes run unconditionally, and then
        /// the option-driven cleanup runs. Any final state other than Confirmed is reported as
        /// Recovered. The external fields may be null; totalAmount being null skips the
        /// position-based classification entirely.
        /// </summary>
        public void InterpretInvoiceItems(
            Table invoiceTable,
            Field totalAmount,
            Field vatAmount,
            Field vatRate,
            Field netAmount,
            Field expenses)
        {
            // Stays "unknown" when the table has no sources; otherwise it ends as the URL of the
            // last source and is used only in log messages.
            string Filename = "unknown";
            infoMsg("InterpretInvoiceItems:", "diagState");
            if (invoiceTable == null)
            {
                infoMsg("no interpreting because invoiceTable Field is // Nothing// ", "diagState");
                return;
            }
            m_invoiceItems = invoiceTable;

            // Adds empty ItemState and ItemType cells where they are missing. setRowState,
            // isUncertainItem, isNonItem and InsertColumn read these cells without a null check,
            // and an empty pair makes getRowState classify the row by amount: header when it is
            // within 0.01 of zero, otherwise item row.
            foreach (TableRow tabRow in invoiceTable.Rows)
            {
                if (((Field)(tabRow.Fields[RENRELOR_INVOICEITEM_STATE])) == null)
                {
                    Field newFld = new Field(invoiceTable.OwnerDataPool, RENRELOR_INVOICEITEM_STATE, "", DataState.Confirmed);
                    tabRow.Fields.Add(((IField)(newFld)));
                }
                if (((Field)(tabRow.Fields[RENRELOR_INVOICEITEM_TYPE])) == null)
                {
                    Field newFld = new Field(invoiceTable.OwnerDataPool, RENRELOR_INVOICEITEM_TYPE, "", DataState.Confirmed);
                    tabRow.Fields.Add(((IField)(newFld)));
                }
            }
            for (int j = 0; j < (invoiceTable.Sources.Count); j++)
            {
                Filename = ((ImageSource)invoiceTable.Sources[j]).Url;
                infoMsg("start interpreting " + Filename, "diagState");
            }
            // Reset before the first sum check so that values from an earlier call on this
            // instance cannot be taken as matches for this table.
            CheckedValues_total = -1;
            CheckedValues_net = -1;
            CheckedValues_vat = -1;
            //check values from external fields
            checkExternalField(totalAmount, "externalField");
            checkExternalField(netAmount, "netAmount");
            checkExternalField(vatAmount, "vatAmount");
            checkExternalField(vatRate, "vatRate");
            checkExternalField(expenses, RENRELOR_ITEMTYPE_EXPENSES);
            infoMsg("Infos aus den Ergebnissen des InvoiceTotals Operator auswerten", "diagState");
            // Rows whose amount box overlaps an external field's zone are relabelled as that
            // field's role before any sum is tested, so later steps see them as summary or
            // expenses rows.
            if (totalAmount != null)
                exploitInvoiceTotals(invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses);
            infoMsg("Schlüsselworte aus Vorgängerzeilen ausnutzen", "diagState");
            // Expenses and discount rows whose amount cell is not Confirmed are dropped first, so
            // that unreliable amounts do not enter posSum in the steps that follow.
            deleteExpensesAndDiscountsWithoutAmount(invoiceTable.Rows);
            infoMsg("Schlüsselworte aus Vorgängerzeilen ausnutzen", "diagState");
            // Moves a total or carry-over role from a keyword-only row onto the amount row that
            // follows it.
            useKwInLineBefore(invoiceTable.Rows);
            infoMsg("KW Skonto in Endbetragszeile?", "diagState");
            // Turns negative item rows into discounts and may reclassify discounts as totals or
            // uncertain rows, based on their ratio to net or VAT rows.
            checkDiscount(invoiceTable.Rows);
            infoMsg("ist die einzige TableRow die NetRow?", "diagState");
            // Promotes a lone non-zero item row to a confirmed net row when it equals the sum of
            // the confirmed items.
            isSingleTableRowNetRow(invoiceTable.Rows);
            infoMsg("erst mal so probieren", "diagState");
            // Shared by ref with every heuristic; each calculateInvoiceTableState call resets it
            // to 0 and sets it only when one of the expenses cases in checkWithExpenses matches.
            double sumOfExpenses = 0;
            // First sum test on the rows as classified so far. Its result gates the conditional
            // heuristics below, and each of them writes its outcome back through actState.
            invoiceTable.State = calculateInvoiceTableState(invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
            // The order matters because each heuristic relabels rows for the next: rows after a
            // summary row are dropped first, then subtotals and expenses before the net row are
            // tried, then surplus total rows and net rows are demoted, and finally all discounts
            // are ignored.
            if (invoiceTable.State != DataState.Confirmed)
            {
                infoMsg("Zeilen nach Ende-Kriterium löschen", "diagState");
                DataState actState = invoiceTable.State;
                tryUseEot(ref actState, invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                invoiceTable.State = actState;
            }
            if (invoiceTable.State != DataState.Confirmed)
            {
                infoMsg("Positionssummen zu finden versuchen", "diagState");
                DataState actState = invoiceTable.State;
                trySubtotals(ref actState, invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                invoiceTable.State = actState;
            }
            if (invoiceTable.State != DataState.Confirmed)
            {
                infoMsg("falsche totalRows suchen", "diagState");
                DataState actState = invoiceTable.State;
                tryReduceTotals(ref actState, invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                invoiceTable.State = actState;
            }
            if (invoiceTable.State != DataState.Confirmed)
            {
                infoMsg("falsche netRows suchen", "diagState");
                DataState actState = invoiceTable.State;
                tryReduceNets(ref actState, invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                invoiceTable.State = actState;
            }
            if (invoiceTable.State != DataState.Confirmed)
            {
                infoMsg("falsche netRows suchen", "diagState");
                DataState actState = invoiceTable.State;
                tryWithoutDiscounts(ref actState, invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                invoiceTable.State = actState;
            }
            // Runs even when the table is already Confirmed; reduceSmallAmounts undoes its
            // deletions if they would lose the Confirmed state.
            infoMsg("kleine Betraege loeschen", "diagState");
            {
                DataState actState = invoiceTable.State;
                reduceSmallAmounts(ref actState, invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                invoiceTable.State = actState;
            }
            // Also runs unconditionally; in a Confirmed table it deletes only uncertain rows and
            // zero-amount item rows below a large vertical gap.
            infoMsg("Zeilen nach großer Lücke löschen", "diagState");
            {
                DataState actState = invoiceTable.State;
                tryUseLineSpace(ref actState, invoiceTable.Rows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                invoiceTable.State = actState;
            }
            // Rows are removed before cells are cleaned, so cleanCells never touches rows that
            // cleanItems dropped.
            cleanItems(invoiceTable);
            cleanCells(invoiceTable);
            infoMsg("state=" + (invoiceTable.State).ToString() + " for " + Filename, "diagState");
            // Conflict is also mapped to Recovered here, so callers see only Confirmed or
            // Recovered after this method.
            if (invoiceTable.State != DataState.Confirmed)
            {
                invoiceTable.State = DataState.Recovered;
            }

            infoMsg("InterpretInvoiceTable out: end state=" +
                                   (invoiceTable.State).ToString() + " for " + Filename,
                                              "diagState");
        }

        /// <summary>
        /// Points the external field at the row's amount cell by copying that cell's zone and a
        /// clone of its first source. The row must have an ItemAmount cell, because its Zone is
        /// read without a null check.
        /// </summary>
        private void fillSourceInfoFromItemAmount(Field fld, TableRow row)
        {
            Field amount = (Field)(row.Fields[RENRELOR_INVOICEITEM_AMOUNT]);
            fld.Zone = amount.Zone;
            if (amount.Sources.Count > 0)
            {
                fld.Sources.Clear();
                fld.Sources.Add((Source)(amount.Sources[0]).Clone());
            }
        }

        /// <summary>
        /// Writes a checked value into an external field only when the field already has a value,
        /// the value is not the -1 marker, exactly one row has the given role, and that row's
        /// non-zero amount equals the checked value exactly. Example: a checked total of 1234.5 is
        /// written as "1234.50" with state Confirmed.
        /// </summary>
        private void fillExternalField(Field fld, double fldValue, string fldType, Table invoiceTable)
        {
            if (fldValue == -1)
            {
                return;
            }
            if (fld == null)
            {
                return;
            }
            if (fld.Value == "")
            {
                return;
            }
            TableRow fldRow;
            SimpleDataNodeCollection fldRows = getRows(invoiceTable.Rows, fldType);
            if (fldRows.Count == 1)
            {
                fldRow = (TableRow)(fldRows[0]);
                double itemAmount = getRowAmount(fldRow);
                if (itemAmount != 0)
                {
                    if (itemAmount == fldValue)
                    {
                        // The en-US "F" format gives two decimals with a dot and no group
                        // separators, which matches what getVal parses back.
                        fld.Value = String.Format(new CultureInfo("en-US"), "{0:F}", fldValue);
                        fld.State = DataState.Confirmed;
                        fillSourceInfoFromItemAmount(fld, fldRow);
                        infoMsg(fld.Value + " written to " + fldType, "diagState");
                    }
                }
            }
        }

        /// <summary>
        /// Copies the matched total, net and VAT values into the external fields, but only for a
        /// Confirmed table. An empty external expenses field receives sumOfExpenses when an
        /// expenses row has exactly that amount. If several rows match, each one overwrites the
        /// field, so the last one supplies the source.
        /// </summary>
        private void fillExternalFields(Table invoiceTable, Field totalAmount, Field netAmount, Field vatAmount, Field vatRate, Field expenses, double sumOfExpenses)
        {
            if (invoiceTable.State != DataState.Confirmed)
            {
                return;
            }
            fillExternalField(totalAmount, CheckedValues_total, "totalRow", invoiceTable);
            fillExternalField(netAmount, CheckedValues_net, "netRow", invoiceTable);
            fillExternalField(vatAmount, CheckedValues_vat, "vatRow", invoiceTable);

            if (expenses == null)
            {
                return;
            }
            if ((sumOfExpenses != 0) && (expenses.Value == ""))
            {
                infoMsg("wenn notwendig und möglich (externes) expenses field belegen", "diagState");
                SimpleDataNodeCollection fldRows = getRows(invoiceTable.Rows, "expensesRow");
                foreach (TableRow fldRow in fldRows)
                {
                    if (getRowAmount(fldRow) == sumOfExpenses)
                    {
                        expenses.Value = String.Format(new CultureInfo("en-US"), "{0:F}", sumOfExpenses);
                        expenses.Value = Regex.Replace(expenses.Value, ",", ".");
                        expenses.State = DataState.Confirmed;
                        fillSourceInfoFromItemAmount(expenses, fldRow);
                        infoMsg(sumOfExpenses + " written to expenses", "diagState");
                    }
                }
            }
        }

        /// <summary>
        /// Removes rows according to the flags: uncertain rows, non-item (summary or header) rows,
        /// and rows marked deleted unless KeepDeletedItems is set. The loop runs backwards so that
        /// RemoveAt does not shift rows that are still to be visited.
        /// </summary>
        private void cleanItems(Table invoiceTable)
        {
            infoMsg("DeleteNonItems= " + DeleteNonItems, "diagState");
            infoMsg("DeleteUncertainItems= " + DeleteUncertainItems +
                ", size=" + invoiceTable.Rows.Count,
                         "diagState");
            infoMsg("KeepDeletedItems= " + KeepDeletedItems, "diagState");
            // With DeleteUncertainItems and DeleteNonItems false and KeepDeletedItems true,
            // nothing is removed and the scan is skipped.
            if (DeleteUncertainItems || DeleteNonItems || !KeepDeletedItems)
            {
                for (int Index1 = (invoiceTable.Rows.Count - 1); Index1 >= 0; Index1--)
                {
                    TableRow tabRow = ((TableRow)(invoiceTable.Rows[Index1]));
                    if ((DeleteUncertainItems && isUncertainItem(tabRow))
                        || (DeleteNonItems && isNonItem(tabRow))
                        || (!KeepDeletedItems && getRowState(tabRow) == "deletedRow"))
                        invoiceTable.Rows.RemoveAt(Index1);
                }
            }
        }

        /// <summary>
        /// Marks item, expenses and discount rows whose amount is 0 as deleted; an unparseable
        /// amount also reads as 0 through getVal.
        /// </summary>
        private void deleteZeroTabRows(Table invoiceTable)
        {
            foreach (TableRow tabRow in invoiceTable.Rows)
            {
                string rowState = getRowState(tabRow);
                if (rowState == "tableRow" || rowState == "expensesRow" || rowState == "discountRow")
                {
                    if (getRowAmount(tabRow) == 0)
                    {
                        setRowState(tabRow, "deletedRow");
                    }
                }
            }
        }

        /// <summary>
        /// Reformats the numeric cells with the "N" format, which adds group separators.
        /// double.Parse uses the current culture here and throws FormatException on an empty or
        /// non-numeric cell.
        /// </summary>
        private void formatCells(Table invoiceTable)
        {
            foreach (TableRow tabRow in invoiceTable.Rows)
            {
                foreach (Field cell in tabRow.Fields)
                {

                    if (cell.Name == RENRELOR_INVOICEITEM_AMOUNT ||
                        cell.Name == RENRELOR_INVOICEITEM_UNITPRICE ||
                        cell.Name == RENRELOR_INVOICEITEM_QUANTITY ||
                        cell.Name == RENRELOR_INVOICEITEM_DISCOUNT)
                    {
                        double amount = double.Parse(cell.Value);
                        cell.Value = amount.ToString("N");
                    }
                }
            }
        }

        /// <summary>
        /// Blanks cells according to the two flags. A blanked cell gets an empty value, state
        /// Locked and no sources, so it no longer carries image positions.
        /// </summary>
        private void cleanCells(Table invoiceTable)
        {
            infoMsg("CleanNonItemCells= " + CleanNonItemCells, "diagState");
            if (CleanNonItemCells)
            {
                foreach (TableRow tabRow in invoiceTable.Rows)
                {

                    foreach (Field cell in tabRow.Fields)
                    {
                        // && binds tighter than ||, so a cell is blanked either when it is
                        // Recovered or Unreliable in a non-item row, or when it is a quantity,
                        // unit price, discount or number cell in a total, net, VAT or subtotal
                        // row.
                        if (((cell.State == DataState.Recovered) || (cell.State == DataState.Unreliable))
                            && isNonItem(tabRow)
                            || (getRowState(tabRow) == "totalRow"
                                || getRowState(tabRow) == "netRow"
                                || getRowState(tabRow) == "totalRow"
                                || getRowState(tabRow) == "vatRow"
                                || getRowState(tabRow) == "subtotalRow")
                                && (cell.Name == RENRELOR_INVOICEITEM_QUANTITY
                                    || cell.Name == RENRELOR_INVOICEITEM_UNITPRICE
                                    || cell.Name == RENRELOR_INVOICEITEM_DISCOUNT
                                    || cell.Name == RENRELOR_INVOICEITEM_NUMBER))
                        {
                            infoMsg("deleting cell with Value: " + cell.Value + " for demo", "diagState");
                            cell.Value = "";
                            cell.State = DataState.Locked;
                            cell.Sources.Clear();
                        }
                    }
                }
            }
            infoMsg("DeleteUncertainCells= " + DeleteUncertainCells, "diagState");
            if (DeleteUncertainCells)
            {
                foreach (TableRow tabRow in invoiceTable.Rows)
                {

                    foreach (Field cell in tabRow.Fields)
                    {
                        // An uncertain row keeps its amount cell so the row can still be summed or
                        // reviewed; all other unreliable cells in such rows are blanked.
                        if (getRowState(tabRow) == "uncertainInvoiceRow" && cell.Name == RENRELOR_INVOICEITEM_AMOUNT)
                        {
                            continue;
                        }
                        if ((cell.State == DataState.Recovered) || (cell.State == DataState.Unreliable))
                        {
                            infoMsg("deleting uncertain cell", "diagState");
                            cell.Value = "";
                            cell.State = DataState.Locked;
                            cell.Sources.Clear();
                        }
                    }
                }
            }
        }

        private string RegExpReplace(string str, string patrn, string replStr)
        {
            return Regex.Replace(str, patrn, replStr);
        }

        /// <summary>
        /// Turns a dot-decimal string into comma-decimal form and drops a "00" that follows a comma
        /// and two digits. Example: "12.3400" becomes "12,3400" and then "12,34".
        /// </summary>
        private string dot2Kolon(string dotAmount)
        {
            //ersetzen des punktes als dezimaltrennzeichen durch kolon
            string kolonAmount;
            kolonAmount = Regex.Replace(dotAmount, "\\.", ",");
            //doppelten dezimaltrenner entfernen
            kolonAmount = Regex.Replace(kolonAmount, "(,[0-9][0-9])00", "$1");
            return kolonAmount;
        }

        /// <summary>
        /// A field counts as available only when it exists and its value is not the empty string;
        /// whitespace counts as a value.
        /// </summary>
        private bool valueAvailable(Field fld)
        {
            if (fld == null)
            {
                return false;
            }
            if (fld.Value == "")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes only ItemState. The role stays what ItemType says, so a net row marked confirmed
        /// is still read as netRow, while a simple row marked confirmed reads as confirmedRow.
        /// </summary>
        private void setRowConfirmed(TableRow tabRow)
        {
            ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_STATE]).Value = RENRELOR_ITEMSTATE_CONFIRMED;
            infoMsg("setRowConfirmed " + tabRow.Name, "diagState");
        }

        /// <summary>
        /// Maps a role name to an ItemType/ItemState pair; getRowState performs the reverse
        /// mapping. "deletedRow" keeps the current type, which is why callers that later restore a
        /// row save its role first. Names with no case, such as "uncertainTableRow", fall to the
        /// default pair simple/uncertain, which reads back as uncertainInvoiceRow. Both cells must
        /// exist, since their values are assigned without a null check.
        /// </summary>
        private void setRowState(TableRow tabRow, String State)
        {
            Field fldType;
            Field fldState;
            String type;
            String state;

            switch (State)
            {
                case "deletedRow":
                    type = (((Field)(tabRow.Fields[RENRELOR_INVOICEITEM_TYPE])).Value);
                    state = "deleted";
                    break;

                case "totalRow":
                    type = "total";
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "netRow":
                    type = "net";
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "vatRow":
                    type = "vat";
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "subtotalRow":
                    type = "subtotal";
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "carryOverRow":
                    type = "carryOver";
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "belowEotRow":
                    type = "belowEot";
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "uncertainInvoiceRow":
                    type = RENRELOR_ITEMTYPE_SIMPLE;
                    state = RENRELOR_ITEMSTATE_UNCERTAIN;
                    break;

                case "discountRow":
                    type = RENRELOR_ITEMTYPE_DISCOUNT;
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "confirmedRow":
                    type = RENRELOR_ITEMTYPE_SIMPLE;
                    state = RENRELOR_ITEMSTATE_CONFIRMED;
                    break;

                case "tableRow":
                    type = RENRELOR_ITEMTYPE_SIMPLE;
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "expensesRow":
                    type = RENRELOR_ITEMTYPE_EXPENSES;
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                case "tableHeader":
                    type = "header";
                    state = RENRELOR_ITEMSTATE_UNCONFIRMED;
                    break;

                default:
                    type = RENRELOR_ITEMTYPE_SIMPLE;
                    state = RENRELOR_ITEMSTATE_UNCERTAIN;
                    break;
            }
            fldType = ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_TYPE]);
            fldState = ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_STATE]);
            fldType.Value = type;
            fldState.Value = state;
            infoMsg("setRowState (" + tabRow.Name + ": " + State + " type: " + fldType.Value + " state: " + fldState.Value, "diagState");
        }

        /// <summary>
        /// Decodes a row's role in a fixed precedence. Missing or empty cells give header for an
        /// amount within 0.01 of zero and item row otherwise. State "deleted" wins over any type,
        /// then state "uncertain", then simple type with confirmed state. After that the type
        /// decides, and unknown types give tableRow. Example: type "total" with state "confirmed"
        /// reads as totalRow, and type "simple" with state "unconfirmed" reads as tableRow.
        /// </summary>
        private String getRowState(TableRow tabRow)
        {
            Field fldType = ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_TYPE]);
            Field fldState = ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_STATE]);

            if (fldState == null || fldState.Value == "" || fldType == null || fldType.Value == "")
            {
                if (isEqualAbsTol(getRowAmount(tabRow), 0, 0.01))
                {
                    return "tableHeader";
                }
                return "tableRow";
            }
            if (fldState.Value == "deleted")
            {
                return "deletedRow";
            }
            if (fldState.Value == RENRELOR_ITEMSTATE_UNCERTAIN)
            {
                return "uncertainInvoiceRow";
            }
            if (fldType.Value == RENRELOR_ITEMTYPE_SIMPLE && fldState.Value == RENRELOR_ITEMSTATE_CONFIRMED)
            {
                return "confirmedRow";
            }

            switch (fldType.Value)
            {
                case "total":
                    return "totalRow";
                case "net":
                    return "netRow";
                case "vat":
                    return "vatRow";
                case "subtotal":
                    return "subtotalRow";
                case "carryOver":
                    return "carryOverRow";
                case "belowEot":
                    return "belowEotRow";
                case RENRELOR_ITEMTYPE_DISCOUNT:
                    return "discountRow";
                case RENRELOR_ITEMTYPE_EXPENSES:
                    return "expensesRow";
                case "header":
                    return "tableHeader";
                default:
                    return "tableRow";
            }
        }

        /// <summary>
        /// The row must have an ItemState cell; InterpretInvoiceItems adds one to every row of its
        /// table.
        /// </summary>
        private Boolean isUncertainItem(TableRow tabRow)
        {
            Field fldState = ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_STATE]);

            if (fldState.Value == RENRELOR_ITEMSTATE_UNCERTAIN)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Header and summary types count as non-items; simple, expenses and discount rows do not,
        /// whatever their state.
        /// </summary>
        private Boolean isNonItem(TableRow tabRow)
        {
            Field fldType = ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_TYPE]);

            switch (fldType.Value)
            {
                case "header":
                    return true;
                case "total":
                    return true;
                case "net":
                    return true;
                case "vat":
                    return true;
                case "subtotal":
                    return true;
                case "carryOver":
                    return true;
                case "belowEot":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Uses the URL of the amount cell's first source as the row's page key; rows without an
        /// amount cell or source return "" and are ignored by the page-grouping passes.
        /// </summary>
        private String getRowSource(TableRow tabRow)
        {
            Field fldState = (Field)(tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]);
            if (fldState != null)
            {
                if (fldState.Sources.Count > 0)
                {
                    return ((ImageSource)(fldState.Sources[0])).Url;
                }
            }
            return "";
        }

        /// <summary>
        /// Parses the amount cell after removing "%" signs, so "19%" reads as 19. A missing cell or
        /// an unparseable value yields 0, which the callers cannot tell apart from a real zero.
        /// </summary>
        private double getRowAmount(TableRow tabRow)
        {
            Field fldState = (Field)(tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]);
            if (fldState == null)
            {
                return 0;
            }
            else
            {
                string amountString = fldState.Value;
                amountString = Regex.Replace(amountString, "%", "");
                return getVal(amountString);
            }
        }

        private double getCellAmount(Field cell)
        {
            if (cell == null)
            {
                return 0;
            }
            else
            {
                string amountString = cell.Value;
                amountString = Regex.Replace(amountString, "%", "");
                return getVal(amountString);
            }
        }

        /// <summary>
        /// Returns, in table order, the rows whose decoded role equals State. The result is a new
        /// collection in m_invoiceItems' data pool, so changing a row's role later does not remove
        /// it from an already built list.
        /// </summary>
        private SimpleDataNodeCollection getRows(DataNodeCollection tableRows,
                                                 String State)
        {
            SimpleDataNodeCollection rows = new SimpleDataNodeCollection(m_invoiceItems.OwnerDataPool);
            foreach (TableRow tabRow in tableRows)
            {
                if (getRowState(tabRow) == State)
                {
                    rows.Add(tabRow);
                }
            }
            return rows;
        }

        /// <summary>
        /// Sums absolute amounts, so a discount read as -5 contributes 5 and
        /// calculateInvoiceTableState subtracts it as a magnitude whatever its sign.
        /// </summary>
        private double getAbsSum(DataNodeCollection tabRows, String State)
        {
            double sum = 0;
            SimpleDataNodeCollection Rows;
            Rows = getRows(tabRows, State);
            foreach (TableRow tabRow in Rows)
            {
                sum += System.Math.Abs(getRowAmount(tabRow));
            }
            return sum;
        }

        private double getSum(DataNodeCollection tabRows, String State)
        {
            double sum = 0;
            SimpleDataNodeCollection Rows;
            Rows = getRows(tabRows, State);
            foreach (TableRow tabRow in Rows)
            {
                sum += getRowAmount(tabRow);
            }
            return sum;
        }

        /// <summary>
        /// Total, net, VAT and subtotal rows mark a possible end of the item list; carry-over and
        /// header rows do not.
        /// </summary>
        private bool eotRow(TableRow tabRow)
        {
            String rowState = getRowState(tabRow);
            if (rowState == "netRow" ||
                rowState == "vatRow" ||
                rowState == "totalRow" ||
                rowState == "subtotalRow")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes the rows that follow an end-of-table summary row. A first pass counts page
        /// changes in row order. The second pass tracks the current page number and, for each page,
        /// whether a summary row or a total row has been seen, along with whether any total matched
        /// the external total. eotConfirmed is never reset, so after a matching total every later
        /// item, uncertain, expenses and discount row is deleted on all pages. Without a match,
        /// deletions apply only on the last page.
        /// </summary>
        private void tryUseEot(
                        ref DataState actState,
                        DataNodeCollection allRows,
                        Field totalAmount,
                        Field netAmount,
                        Field vatAmount,
                        Field vatRate,
                        Field expenses,
                        ref double sumOfExpenses)
        {
            string fileName;
            string fileNameLast;
            string rowState;
            int nImages = 0;
            fileName = "xAct";
            fileNameLast = "xLast";

            // Counts changes of source rather than distinct sources, so pages ordered A, B, A
            // count as three and no later page number reaches the count.
            foreach (TableRow tabRow in allRows)
            {
                fileName = getRowSource(tabRow);
                if ((fileName != "") && (fileName != fileNameLast))
                {
                    nImages++;
                    fileNameLast = fileName;
                }
            }
            fileName = "xAct";
            fileNameLast = "xLast";
            int imgNo = 0;
            Boolean potentialLine = false;
            Boolean eotOk = false;
            Boolean eotConfirmed = false;
            double rowsSum = 0;
            foreach (TableRow tabRow in allRows)
            {
                fileName = getRowSource(tabRow);
                rowState = getRowState(tabRow);
                // Rows with an empty source leave the page flags unchanged and are treated as part
                // of the current page.
                if ((fileName != "") && (fileName != fileNameLast))
                {
                    imgNo++;
                    fileNameLast = fileName;
                    potentialLine = false;
                    eotOk = false;
                }
                // Requiring a positive running sum ignores summary rows that appear before any
                // amount, such as one at the top of the table.
                if (eotRow(tabRow) && rowsSum > 0)
                {
                    potentialLine = true;
                    if (rowState == "totalRow")
                    {
                        eotOk = true;
                        if (valueAvailable(totalAmount))
                        {
                            if (isEqualAbsTol(getRowAmount(tabRow), getValTotals(totalAmount.Value), 0.01))
                            {
                                eotConfirmed = true;
                            }
                        }
                    }
                }
                else
                {
                    // Item and uncertain rows are dropped after any summary row on the last page,
                    // but expenses and discounts only after a total row there, because they may
                    // legitimately follow net or VAT lines.
                    if (eotConfirmed || (potentialLine && imgNo == nImages))
                    {
                        if ((rowState == "uncertainInvoiceRow") || (rowState == "tableRow"))
                        {
                            setRowState(tabRow, "deletedRow");
                            infoMsg("tryUseEot: changing uncertain or table row", "diagState");
                        }
                    }
                    if ((eotConfirmed || (eotOk && imgNo == nImages)))
                    {
                        if ((rowState == "expensesRow") || (rowState == "discountRow"))
                        {
                            infoMsg("tryUseEot: changing expenses row", "diagState");
                            setRowState(tabRow, "deletedRow");
                        }
                    }
                }
                // The running sum includes summary rows and deleted rows, since it is only used as
                // a test for "some amount already seen".
                rowsSum = rowsSum + getRowAmount(tabRow);
                infoMsg("tryUseEot: " + tabRow.Name +
                         " : " + getRowAmount(tabRow) +
                         " : " + getRowState(tabRow) +
                         "  imgNo: " + imgNo,
                        "diagState");
            }
            actState = calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
        }

        /// <summary>
        /// Looks for the first vertical gap above 400 between consecutive rows and treats
        /// everything after it as lying below the table. Uncertain rows after the gap are deleted.
        /// While the table is not Confirmed, each item row there is tried as net row and then as
        /// total row, and deleted if neither confirms the sums. In a Confirmed table only
        /// zero-amount item rows are deleted.
        /// </summary>
        private void tryUseLineSpace(
                        ref DataState actState,
                        DataNodeCollection allRows,
                        Field totalAmount,
                        Field netAmount,
                        Field vatAmount,
                        Field vatRate,
                        Field expenses,
                        ref double sumOfExpenses)
        {
            string fileName, fileNameLast;
            int nImages = 0;
            fileName = "xAct";
            fileNameLast = "xLast";
            foreach (TableRow tabRow in allRows)
            {
                fileName = getRowSource(tabRow);
                infoMsg("actSource=" + fileName, "diagState");
                if ((fileName != "") && (fileName != fileNameLast))
                {
                    nImages++;
                    fileNameLast = fileName;
                    infoMsg("lastSource=" + fileNameLast, "diagState");
                }
            }
            Boolean eotFound;
            string rowState;
            eotFound = false;
            TableRow lastTabRow = null;
            // The second loop never updates fileNameLast, so it keeps the last source seen by the
            // counting pass and only rows on that final page are compared or remembered as
            // lastTabRow.
            foreach (TableRow tabRow in allRows)
            {
                fileName = getRowSource(tabRow);
                infoMsg("actSource=" + fileName, "diagState");
                infoMsg("lastSource=" + fileNameLast, "diagState");
                if ((fileName != "") &&
                    (fileName == fileNameLast)
                    && (lastTabRow != null))
                {
                    if (!eotFound)
                    {
                        long h;
                        h = spaceBetweenRows(lastTabRow, tabRow);
                        // spaceBetweenRows returns -1 for unknown geometry and negative values for
                        // overlap, neither of which passes this test; once set, eotFound stays
                        // true for all later rows.
                        if (h > 400)
                        {
                            infoMsg("eotFound: line dist=" + h, "diagState");
                            eotFound = true;
                        }
                    }
                    if (eotFound)
                    {
                        rowState = getRowState(tabRow);
                        if (rowState == "uncertainInvoiceRow")
                        {
                            setRowState(tabRow, "deletedRow");
                            infoMsg("tryUseLineSpace: deleting uncertain row following big space", "diagState");
                        }
                        else
                        {
                            if (rowState == "tableRow")
                            {
                                // Each trial role is kept only if the full sum test confirms;
                                // calculateInvoiceTableState may also delete other rows while
                                // testing.
                                if (actState != DataState.Confirmed)
                                {
                                    setRowState(tabRow, "netRow");
                                    if (calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses) == DataState.Confirmed)
                                    {
                                        infoMsg("tryUseLineSpace: tableRow after big space was netRow", "diagState");
                                        setRowConfirmed(tabRow);
                                        actState = DataState.Confirmed;
                                    }
                                    else
                                    {
                                        setRowState(tabRow, "totalRow");
                                        if (calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses) == DataState.Confirmed)
                                        {
                                            infoMsg("tryUseLineSpace: tableRow after big space was totalRow", "diagState");
                                            setRowConfirmed(tabRow);
                                            actState = DataState.Confirmed;
                                        }
                                        else
                                        {
                                            // Resetting to tableRow first makes the deleted row
                                            // keep type simple, because deletedRow preserves the
                                            // current type and would otherwise keep "total".
                                            setRowState(tabRow, "tableRow");
                                            setRowState(tabRow, "deletedRow");
                                            infoMsg("tryUseLineSpace: deleting table row following big space, sums not ok", "diagState");
                                        }
                                    }
                                }
                                else
                                {
                                    if (getRowAmount(tabRow) == 0)
                                    {
                                        setRowState(tabRow, "deletedRow");
                                        infoMsg("tryUseLineSpace: deleting zero table row following big space, sums ok", "diagState");
                                    }
                                }
                            }
                        }
                    }
                }
                // Only rows on the remembered page with a non-empty source become the reference
                // for the next gap measurement.
                if ((fileName != "") &&
                    (fileName == fileNameLast))
                {
                    lastTabRow = tabRow;
                    infoMsg("lastTabRow set", "diagState");
                }
            }
            actState = calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
        }

        /// <summary>
        /// Measures the gap between two rows from their ItemText zones. Both zones taller than wide
        /// means rotated text, so the gap is horizontal; both wider than tall means the gap is
        /// vertical. Mixed, square or missing zones return -1. A negative result means the rows
        /// overlap.
        /// </summary>
        private long spaceBetweenRows(TableRow tabRow1, TableRow tabRow2)
        {
            Field fldText1 = (Field)(tabRow1.Fields[RENRELOR_INVOICEITEM_TEXT]);
            Field fldText2 = (Field)(tabRow2.Fields[RENRELOR_INVOICEITEM_TEXT]);
            long rowOrientation = 0;
            if (fldText1 == null || fldText2 == null)
            {
                infoMsg("spaceBetweenRows unknown", "diagState");
                return -1;
            }
            infoMsg(
               " x1: " + fldText1.Zone.X
            + " w1: " + fldText1.Zone.Width
            + " y1: " + fldText1.Zone.Y
            + " h1: " + fldText1.Zone.Height,
              "diagState");
            infoMsg(
                " x2: " + fldText2.Zone.X
            + " w2: " + fldText2.Zone.Width
            + " y2: " + fldText2.Zone.Y
            + " h2: " + fldText2.Zone.Height,
              "diagState");
            long u1;
            long u2;
            long space;
            // For rotated text, whichever zone has the further right edge is treated as coming
            // first. Example: row1 X=800 W=50 and row2 X=600 W=60 give 800-660=140.
            if (fldText2.Zone.Width < fldText2.Zone.Height)
            {
                if (fldText1.Zone.Width < fldText1.Zone.Height)
                {
                    if ((fldText1.Zone.X + fldText1.Zone.Width) >= (fldText2.Zone.X + fldText2.Zone.Width))
                    {
                        rowOrientation = 90;
                        u1 = fldText1.Zone.X;
                        u2 = fldText2.Zone.X + fldText2.Zone.Width;
                        space = u1 - u2;
                    }
                    else
                    {
                        rowOrientation = 270;
                        u1 = fldText1.Zone.X + fldText1.Zone.Width;
                        u2 = fldText2.Zone.X;
                        space = u2 - u1;
                    }
                    infoMsg("spaceBetweenRows: " + space + ", orientation: " + rowOrientation, "diagState");
                    return space;
                }
            }
            if (fldText2.Zone.Width > fldText2.Zone.Height)
            {
                if (fldText1.Zone.Width > fldText1.Zone.Height)
                {
                    // Upright text, row1 above or level: gap = top of row2 minus bottom of row1.
                    // Example: row1 Y=1000 H=50 and row2 Y=1200 give 1200-1050=150.
                    if (fldText1.Zone.Y <= fldText2.Zone.Y)
                    {
                        rowOrientation = 0;
                        u1 = (fldText1.Zone.Y + fldText1.Zone.Height);
                        u2 = fldText2.Zone.Y;
                        space = u2 - u1;
                    }
                    else
                    {
                        rowOrientation = 180;
                        u1 = fldText1.Zone.Y;
                        // When row1 is below, the gap is measured with row1's height added to
                        // row2's top, not row2's own height.
                        u2 = (fldText2.Zone.Y + fldText1.Zone.Height);
                        space = u1 - u2;
                    }
                    infoMsg("spaceBetweenRows: " + space + ", orientation: " + rowOrientation, "diagState");
                    return space;
                }
            }
            infoMsg("spaceBetweenRows unknown", "diagState");
            return -1;
        }

        /// <summary>
        /// Demotes expenses and discount rows whose amount cell is not Confirmed to deleted. Each
        /// such row must have an ItemAmount cell, since its State is read directly.
        /// </summary>
        private void deleteExpensesAndDiscountsWithoutAmount(DataNodeCollection allRows)
        {

            foreach (TableRow tabRow in getRows(allRows, "expensesRow"))
            {
                if (tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT].State != DataState.Confirmed)
                {
                    setRowState(tabRow, "deletedRow");
                    infoMsg("deleteExpensesAndDiscountsWithoutAmount: expensesRow with value: " + ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]).Value + " deleted", "diagState");
                }
            }
            foreach (TableRow tabRow in getRows(allRows, "discountRow"))
            {
                if (tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT].State != DataState.Confirmed)
                {
                    setRowState(tabRow, "deletedRow");
                    infoMsg("deleteExpensesAndDiscountsWithoutAmount: discountRow with value: " + ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]).Value + " deleted", "diagState");
                }
            }
        }

        /// <summary>
        /// Applies only when no total row has a Confirmed amount. A total or carry-over row with an
        /// unconfirmed amount (a keyword line) followed by an item row passes its role to that item
        /// row and is itself marked deleted. For totals on the same page, the keyword text is also
        /// merged into the new total row.
        /// </summary>
        private void useKwInLineBefore(DataNodeCollection allRows)
        {
            TableRow lineBefore;
            //totalRow
            Boolean totalExists = false;
            foreach (TableRow tabRow in getRows(allRows, "totalRow"))
            {
                if (tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT].State == DataState.Confirmed)
                {
                    totalExists = true;
                }
            }
            // A single-row table has no "line before", so both passes need at least two rows.
            if (!totalExists && allRows.Count > 1)
            {
                lineBefore = null;
                foreach (TableRow tabRow in allRows)
                {
                    if ((lineBefore != null) &&
                       (getRowState(tabRow) == "tableRow") && (getRowState(lineBefore) == "totalRow") &&
                       (lineBefore.Fields[RENRELOR_INVOICEITEM_AMOUNT].State != DataState.Confirmed))
                    {
                        setRowState(tabRow, "totalRow");
                        setRowState(lineBefore, "deletedRow");
                        // The index reads the first source of both rows directly, so both rows
                        // must have at least one source.
                        if (tabRow.Sources[0].Url == lineBefore.Sources[0].Url)
                        {
                            expandRow(tabRow, lineBefore);
                        }
                        infoMsg("useKwInLineBefore: totalRow with value: " + getRowAmount(tabRow).ToString(), "diagState");
                    }
                    // lineBefore moves to every row, including ones just relabelled, so a chain of
                    // keyword rows is handled one pair at a time.
                    lineBefore = tabRow;
                }
            }
            //carryOverRow
            SimpleDataNodeCollection carryOverRows = getRows(allRows, "carryOverRow");
            if (!totalExists && allRows.Count > 1)
            {
                lineBefore = null;
                foreach (TableRow tabRow in allRows)
                {
                    if ((lineBefore != null) &&
                        (getRowState(tabRow) == "tableRow") && (getRowState(lineBefore) == "carryOverRow") &&
                        (lineBefore.Fields[RENRELOR_INVOICEITEM_AMOUNT].State != DataState.Confirmed))
                    {
                        setRowState(tabRow, "carryOverRow");
                        setRowState(lineBefore, "deletedRow");
                        infoMsg("useKwInLineBefore: carryOverRow with value: " + getRowAmount(tabRow).ToString(), "diagState");
                    }
                    lineBefore = tabRow;
                }
            }
        }

        /// <summary>
        /// If exactly one non-zero item row remains, it becomes a confirmed net row when it equals,
        /// within 0.02, either the absolute sum of the confirmed rows or that sum plus expenses
        /// minus discounts. Example: confirmed rows 100 and 50, expenses 10, discount 5 give 150
        /// and 155, so a single item row of 155 becomes the net row.
        /// </summary>
        private void isSingleTableRowNetRow(DataNodeCollection allRows)
        {
            SimpleDataNodeCollection tRows;
            double possibleNetSum;
            double confirmedSum;
            double confirmedSumPlus;
            int countZero = 0;

            tRows = getRows(allRows, "tableRow");
            foreach (TableRow tRow in tRows)
            {
                if (getRowAmount(tRow) == 0)
                {
                    countZero++;
                }
            }
            // Zero-amount item rows are ignored when counting, so a table with one priced row and
            // several empty rows still qualifies.
            if (tRows.Count - countZero == 1)
            {
                confirmedSum = getAbsSum(allRows, "confirmedRow");
                confirmedSumPlus = confirmedSum + getAbsSum(allRows, "expensesRow") - getAbsSum(allRows, "discountRow");
                foreach (TableRow tRow in tRows)
                {
                    possibleNetSum = getRowAmount(tRow);
                    if (possibleNetSum != 0)
                    {

                        infoMsg("confirmedSum: " + confirmedSum +
                            " confirmedSumPlus: " + confirmedSumPlus +
                            " possibleNetSum: " + possibleNetSum,
                            "diagState");
                        if (isEqualAbsTol(confirmedSum, possibleNetSum, 0.02)
                             || isEqualAbsTol(confirmedSumPlus, possibleNetSum, 0.02))
                        {
                            infoMsg("installing as netSum", "diagState");
                            setRowState(tRow, "netRow");
                            setRowConfirmed(tRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Negative item rows become discount rows. Each discount is then compared with each net
        /// row: about 1.16 times the net (within 0.02) makes it a total, and more than 0.06 times
        /// the net makes it an uncertain row. Failing that, about 7.25 times a VAT row makes it a
        /// total. The method returns after the first reclassification, so at most one discount
        /// changes in the ratio checks.
        /// </summary>
        private void checkDiscount(DataNodeCollection allRows)
        {
            foreach (TableRow tRow in getRows(allRows, "tableRow"))
            {
                if (getRowAmount(tRow) < 0)
                {
                    setRowState(tRow, "discountRow");
                }
            }

            SimpleDataNodeCollection dRows;
            SimpleDataNodeCollection netRows;
            SimpleDataNodeCollection vatRows;
            double possibleNetSum;
            double vatSum;
            double discountSum;
            dRows = getRows(allRows, "discountRow");
            if (dRows.Count == 0)
            {
                return;
            }

            netRows = getRows(allRows, "netRow");
            if (netRows.Count > 0)
            {
                foreach (TableRow dRow in dRows)
                {
                    foreach (TableRow netRow in netRows)
                    {
                        possibleNetSum = getRowAmount(netRow);
                        discountSum = getRowAmount(dRow);
                        // Discounts turned negative above never match a positive multiple of a
                        // positive net, so this and the next test act on discount rows with
                        // positive amounts, such as those labelled by position. Example: net 100
                        // and discount 116 becomes a total, 10 exceeds 6 and becomes uncertain,
                        // and 4 stays a discount.
                        if (isEqualAbsTol(discountSum, possibleNetSum * 1.16, 0.02))
                        {
                            infoMsg("checkDiscount: installing as total, because "
                                      + discountSum + " = 1.16 * possibleNetSum: " + possibleNetSum,
                                      "diagState");
                            setRowState(dRow, "totalRow");
                            return;
                        }
                        else
                        {
                            if (discountSum > 0.06 * possibleNetSum)
                            {
                                infoMsg("checkDiscount: " + discountSum + " too big for discount, marking as uncertain", "diagState");
                                // "uncertainTableRow" has no case in setRowState, so the default
                                // writes simple/uncertain and the row reads back as
                                // uncertainInvoiceRow.
                                setRowState(dRow, "uncertainTableRow");
                                return;
                            }
                        }
                    }
                }
            }

            vatRows = getRows(allRows, "vatRow");
            if (vatRows.Count > 0)
            {
                foreach (TableRow dRow in dRows)
                {
                    foreach (TableRow vatRow in vatRows)
                    {
                        vatSum = getRowAmount(vatRow);
                        discountSum = getRowAmount(dRow);
                        // Reached only when no net row led to a return above.
                        if (isEqualAbsTol(discountSum, vatSum * 7.25, 0.02))
                        {
                            infoMsg("checkDiscount: installing as total, because "
                                          + discountSum + " = 7.25 * vat: " + vatSum,
                                          "diagState");
                            setRowState(dRow, "totalRow");
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects, in page order, the last row of each page when that row is an item row.
        /// Example: for rows A1, A2, B1 the change to page B checks A2, and after the loop B1 is
        /// checked. tabRowLast is the previous row in table order, even one with an empty source.
        /// </summary>
        private SimpleDataNodeCollection getLastTableRows(DataNodeCollection allRows)
        {
            string fileName;
            string fileNameLast;
            TableRow tabRowLast = null;
            int nImages;
            SimpleDataNodeCollection tRows = new SimpleDataNodeCollection(m_invoiceItems.OwnerDataPool);
            fileName = "xAct";
            fileNameLast = "xLast";
            nImages = 0;
            foreach (TableRow tabRow in allRows)
            {
                fileName = getRowSource(tabRow);
                if ((fileName != "") && (fileName != fileNameLast))
                {
                    nImages++;
                    fileNameLast = fileName;
                    // At the first page change there is no earlier page, so the previous row is
                    // only examined from the second change onwards, by which time it is never
                    // null.
                    if (nImages > 1)
                    {
                        if (getRowState(tabRowLast) == "tableRow")
                        {
                            tRows.Add(tabRowLast);
                        }
                    }
                }

                tabRowLast = tabRow;
            }
            if (tabRowLast != null)
            {
                if (getRowState(tabRowLast) == "tableRow")
                {
                    tRows.Add(tabRowLast);
                }
            }
            return tRows;
        }

        /// <summary>
        /// Inclusive: values exactly tolerance apart count as equal.
        /// </summary>
        private bool isEqualAbsTol(double value1, double value2, double tolerance)
        {
            if (System.Math.Abs(value1 - value2) > tolerance)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The tolerance is a percentage of value1's magnitude, so the test is not symmetric.
        /// Example: value1=1000 with tolerance 0.01 accepts 999.9 to 1000.1. With value1=0 only an
        /// exact 0 matches.
        /// </summary>
        private bool isEqualPercTol(double value1, double value2, double tolerance)
        {
            if (System.Math.Abs(value1 - value2) > System.Math.Abs(value1 * tolerance / 100))
            {
                return false;
            }
            return true;
        }

        private static void swap(ref long x1, ref long x2)
        {
            long x = x1;
            x1 = x2;
            x2 = x;
        }

        /// <summary>
        /// Returns, as a percentage, how much of the narrower box's width lies inside the
        /// horizontal intersection. Example: box1 X=0 W=100 and box2 X=50 W=200 intersect over 50,
        /// which is 50% of the narrower width of 100. X=-1 marks a field without a zone and gives
        /// 0; a zero-width box that touches the other counts as 100.
        /// </summary>
        private double boxXOverlap(Field fld1, Field fld2)
        {
            if (fld1.Zone.X == -1 || fld2.Zone.X == -1)
            {
                return 0;
            }
            long bx1 = fld1.Zone.X;
            long bx2;

            long by1 = fld1.Zone.Y;
            long by2;

            long bw1 = fld1.Zone.Width;
            long bw2;

            long bh1 = fld1.Zone.Height;
            long bh2;

            bx2 = fld2.Zone.X;
            by2 = fld2.Zone.Y;
            bw2 = fld2.Zone.Width;
            bh2 = fld2.Zone.Height;
            // All four coordinates are swapped together so that box 1 is always the left one and
            // the width belongs to the same box as the X.
            if (bx1 > bx2)
            {
                swap(ref bx1, ref bx2);
                swap(ref by1, ref by2);
                swap(ref bw1, ref bw2);
                swap(ref bh1, ref bh2);
            }
            long right1 = bx1 + bw1;
            long right2 = bx2 + bw2;
            // Boxes that only touch edge to edge do not overlap.
            if (bx2 >= right1)
            {
                return 0;
            }
            double minWidth;
            if (right2 <= right1)
            {
                minWidth = right2 - bx2;
            }
            else
            {
                minWidth = right1 - bx2;
            }
            double xOverlap = 0;
            if (bw1 <= bw2)
            {
                if (bw1 == 0)
                {
                    xOverlap = 100;
                }
                else
                {
                    xOverlap = (100 * minWidth) / bw1;
                }
            }
            else
            {
                if (bw2 == 0)
                {
                    xOverlap = 100;
                }
                else
                {
                    xOverlap = (100 * minWidth) / bw2;
                }
            }
            return xOverlap;
        }

        private double boxYOverlap(Field fld1, Field fld2)
        {
            return ZoneYOverlap(fld1.Zone, fld2.Zone);
        }

        /// <summary>
        /// Vertical counterpart of boxXOverlap: the percentage of the lower box's height range
        /// covered by the overlap. The missing-zone test still looks at X == -1, not Y. Example:
        /// Y=0 H=40 and Y=20 H=40 overlap by 20, which is 50%.
        /// </summary>
        public static double ZoneYOverlap(Rectangle zone1, Rectangle zone2)
        {
            if (zone1.X == -1 || zone2.X == -1)
            {
                return 0;
            }
            long bx1 = zone1.X;
            long by1 = zone1.Y;
            long by2;
            long bw2;
            long bh2;
            long bw1 = zone1.Width;
            long bh1 = zone1.Height;
            long bx2 = zone2.X;
            by2 = zone2.Y;
            bw2 = zone2.Width;
            bh2 = zone2.Height;
            if (by1 > by2)
            {
                swap(ref bx1, ref bx2);
                swap(ref by1, ref by2);
                swap(ref bw1, ref bw2);
                swap(ref bh1, ref bh2);
            }
            long up1 = by1 + bh1;
            long up2 = by2 + bh2;
            if (by2 >= up1)
            {
                return 0;
            }
            double minHeight;
            if (up2 <= up1)
            {
                minHeight = up2 - by2;
            }
            else
            {
                minHeight = up1 - by2;
            }
            double yOverlap = 0;
            if (bh1 <= bh2)
            {
                if (bh1 == 0)
                {
                    yOverlap = 100;
                }
                else
                {
                    yOverlap = (100 * minHeight) / bh1;
                }
            }
            else
            {
                if (bh2 == 0)
                {
                    yOverlap = 100;
                }
                else
                {
                    yOverlap = (100 * minHeight) / bh2;
                }
            }
            return yOverlap;
        }

        /// <summary>
        /// Takes the smaller of the two percentages, so exploit's threshold of more than 50
        /// requires the boxes to overlap by more than half on both axes.
        /// </summary>
        private double boxOverlap(Field fld1, Field fld2)
        {
            double xOverlap = boxXOverlap(fld1, fld2);
            double yOverlap = boxYOverlap(fld1, fld2);
            if (xOverlap <= yOverlap)
            {
                return xOverlap;
            }
            else
            {
                return yOverlap;
            }
        }

        /// <summary>
        /// Gives role extState, marked confirmed, to every row on the external field's page whose
        /// non-empty amount box overlaps the field by more than 50%. The row named singleRowName is
        /// left unchanged. When the previous considered row already has this role with an
        /// unconfirmed amount on the same page, its text is merged into the new row, so a keyword
        /// line above the amount joins it. Nothing happens when the field has no value.
        /// </summary>
        private void exploit(DataNodeCollection allRows, Field externalField, String extState, string singleRowName)
        {
            if (!valueAvailable(externalField))
            {
                return;
            }

            TableRow lastTabRow = null;
            foreach (TableRow tabRow in allRows)
            {
                // Rows from other pages and rows with empty amounts are skipped without updating
                // lastTabRow.
                if (externalField.Sources.Count == 0 || getRowSource(tabRow) != ((ImageSource)externalField.Sources[0]).Url)
                {
                    continue;
                }
                Field cell = (Field)(tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]);
                if (cell.Value == "")
                {
                    continue;
                }
                //calculate overlap function
                if (boxOverlap(externalField, cell) > 50)
                {
                    // The protected row is still remembered as lastTabRow but is never relabelled.
                    if (singleRowName != null && singleRowName == tabRow.Name)
                    {
                        lastTabRow = tabRow;
                        continue;
                    }
                    else
                    {
                        setRowState(tabRow, extState);
                        setRowConfirmed(tabRow);
                    }

                    if (lastTabRow != null)
                    {
                        if ((getRowState(lastTabRow) == extState) &&
                            (lastTabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT].State != DataState.Confirmed)
                            && getRowSource(tabRow) == getRowSource(lastTabRow))
                        {
                            expandRow(tabRow, lastTabRow);
                        }
                    }
                }
                lastTabRow = tabRow;
            }
        }

        /// <summary>
        /// Merges includeRow into expandRow when both rows' first sources have the same URL. The
        /// row zone grows to cover both, and when all four text and description cells exist, their
        /// zones are united and includeRow's text is put in front. Example: "Total" and "EUR
        /// 119.00" become "Total EUR 119.00". includeRow itself is not changed.
        /// </summary>
        private void expandRow(TableRow expandRow, TableRow includeRow)
        {
            Field xtendText = ((Field)expandRow.Fields[RENRELOR_INVOICEITEM_TEXT]);
            Field xtendDesc = ((Field)expandRow.Fields[RENRELOR_INVOICEITEM_DESC]);
            Field incText = ((Field)includeRow.Fields[RENRELOR_INVOICEITEM_TEXT]);
            Field incDesc = ((Field)includeRow.Fields[RENRELOR_INVOICEITEM_DESC]);
            if (expandRow.Sources.Count > 0 && includeRow.Sources.Count > 0)
            {
                if (expandRow.Sources[0].Url == includeRow.Sources[0].Url)
                {
                    expandRow.Zone = Rectangle.Union(expandRow.Zone, includeRow.Zone);
                    if (xtendText != null && xtendDesc != null && incText != null && incDesc != null)
                    {
                        xtendText.Zone = Rectangle.Union(xtendText.Zone, incText.Zone);
                        xtendDesc.Zone = Rectangle.Union(xtendDesc.Zone, incDesc.Zone);
                        xtendText.Value = incText.Value + " " + xtendText.Value;
                        xtendDesc.Value = incDesc.Value + " " + xtendDesc.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Expenses are matched first, then VAT and total, and the net last, so later matches
        /// overwrite earlier roles on the same row. When the table has exactly one item row and no
        /// confirmed row, or no item row and one confirmed row, that row is excluded from becoming
        /// the net row, so it stays an item.
        /// </summary>
        private void exploitInvoiceTotals(DataNodeCollection allRows, Field totalAmount, Field netAmount, Field vatAmount, Field vatRate, Field expenses)
        {
            exploit(allRows, expenses, "expensesRow", null);
            exploit(allRows, vatAmount, "vatRow", null);
            exploit(allRows, totalAmount, "totalRow", null);
            SimpleDataNodeCollection tableRows = getRows(allRows, "tableRow");
            SimpleDataNodeCollection confirmedRows = getRows(allRows, "confirmedRow");
            string singleRowName = "";
            if (tableRows.Count == 1 && confirmedRows.Count == 0)
            {
                singleRowName = tableRows[0].Name;
            }
            if (tableRows.Count == 0 && confirmedRows.Count == 1)
            {
                singleRowName = confirmedRows[0].Name;
            }
            exploit(allRows, netAmount, "netRow", singleRowName);
        }

        /// <summary>
        /// When several total rows exist, each one that is non-zero and differs by more than 0.01
        /// from the external total is turned back into an item row, and the sums are retested. On
        /// failure, every row of the saved list is set back to totalRow, which writes state
        /// unconfirmed even on rows that were confirmed before. Nothing happens without an external
        /// total.
        /// </summary>
        private void tryReduceTotals(
                          ref DataState actState,
                          DataNodeCollection allRows,
                          Field totalAmount,
                          Field netAmount,
                          Field vatAmount,
                          Field vatRate,
                          Field expenses,
                          ref double sumOfExpenses)
        {
            if (totalAmount == null)
            {
                return;
            }
            if (totalAmount.Value == "")
            {
                return;
            }
            double totalsTotal = getValTotals(totalAmount.Value);
            SimpleDataNodeCollection undefTotalRows = getRows(allRows, "totalRow");

            // With a single total row nothing is demoted, but the retest still runs and may update
            // actState.
            if (undefTotalRows.Count > 1)
            {
                foreach (TableRow totalRow in undefTotalRows)
                {
                    if (!isEqualAbsTol(getRowAmount(totalRow), totalsTotal, 0.01)
                        && !isEqualAbsTol(getRowAmount(totalRow), 0, 0.01))
                    {
                        infoMsg("potentiell falsche totalRow mit Value: " + getRowAmount(totalRow).ToString(), "diagState");
                        setRowState(totalRow, "tableRow");

                    }
                }
            }
            actState = calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
            if (actState != DataState.Confirmed)
            {
                foreach (TableRow totalRow in undefTotalRows)
                {
                    setRowState(totalRow, "totalRow");
                }
            }
            else
            {
                infoMsg("totalRow(s) war(en) tatsächlich keine", "diagState");
            }
        }

        /// <summary>
        /// Drops all discount rows and keeps that only if the sums then confirm; otherwise the same
        /// rows get the discount role back, with state unconfirmed.
        /// </summary>
        private void tryWithoutDiscounts(
                        ref DataState actState,
                        DataNodeCollection allRows,
                        Field totalAmount,
                        Field netAmount,
                        Field vatAmount,
                        Field vatRate,
                        Field expenses,
                        ref double sumOfExpenses)
        {
            SimpleDataNodeCollection dRows;
            dRows = getRows(allRows, "discountRow");
            if (dRows.Count == 0)
            {
                return;
            }
            foreach (TableRow dRow in dRows)
            {
                setRowState(dRow, "deletedRow");
            }
            actState = calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
            if (actState != DataState.Confirmed)
            {
                foreach (TableRow dRow in dRows)
                {
                    setRowState(dRow, "discountRow");
                }
            }
            else
            {
                infoMsg("discountRow(s) war(en) tatsächlich keine", "diagState");
            }
        }

        /// <summary>
        /// Deletes item rows with an amount below 2, zero and negatives included, when they stand
        /// apart from their neighbours. The nearest row before and after that is neither deleted
        /// nor uncertain is taken as a neighbour only if it is on the same page. A row is deleted
        /// when each existing neighbour is at least 100 away, so a row without same-page neighbours
        /// is deleted. The deletions stand unless they turn a Confirmed table into an unconfirmed
        /// one.
        /// </summary>
        private void reduceSmallAmounts(
                        ref DataState actState,
                        DataNodeCollection allRows,
                        Field totalAmount,
                        Field netAmount,
                        Field vatAmount,
                        Field vatRate,
                        Field expenses,
                        ref double sumOfExpenses)
        {
            SimpleDataNodeCollection deletedCells = new SimpleDataNodeCollection(m_invoiceItems.OwnerDataPool);
            for (Int32 i = 0; i < allRows.Count; i++)
            {
                TableRow lineBefore = null;
                TableRow lineAfter = null;
                bool deleteLine;
                TableRow tabRow = ((TableRow)allRows[i]);
                if (getRowState(tabRow) == "tableRow")
                {
                    if (getRowAmount(tabRow) < 2)
                    {
                        string fileName = getRowSource(tabRow);
                        if (fileName != "")
                        {
                            // Stops at the first relevant row; if that row belongs to another
                            // page, there is no neighbour before.
                            for (Int32 j = i - 1; j >= 0; j--)
                            {
                                TableRow tr = ((TableRow)allRows[j]);
                                if ((getRowState(tr) == "deletedRow") ||
                                    (getRowState(tr) == "uncertainInvoiceRow"))
                                {
                                    continue;
                                }
                                else
                                {
                                    if (getRowSource(tr) == fileName)
                                    {
                                        lineBefore = tr;
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            for (Int32 j = i + 1; j < allRows.Count; j++)
                            {
                                TableRow tr = ((TableRow)allRows[j]);
                                if ((getRowState(tr) == "deletedRow") ||
                                    (getRowState(tr) == "uncertainInvoiceRow"))
                                {
                                    continue;
                                }
                                else
                                {
                                    if (getRowSource(tr) == fileName)
                                    {
                                        lineAfter = tr;
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            deleteLine = true;
                            if (lineBefore != null)
                            {
                                long spaceBefore = spaceBetweenRows(lineBefore, tabRow);
                                // spaceBetweenRows' -1 for unknown geometry has magnitude 1 and
                                // keeps the row, and overlaps count as close. Example: an amount
                                // of 1.50 with a gap of 30 to the row above is kept.
                                if (System.Math.Abs(spaceBefore) < 100)
                                {
                                    deleteLine = false;
                                }
                                else
                                {
                                    infoMsg("reduceSmallAmounts: dist=" + spaceBefore + "to line with Value " + getRowAmount(lineBefore), "diagState");
                                }
                            }
                            if (lineAfter != null)
                            {
                                long spaceAfter = spaceBetweenRows(tabRow, lineAfter);
                                if (System.Math.Abs(spaceAfter) < 100)
                                {
                                    deleteLine = false;
                                }
                                else
                                {
                                    infoMsg("reduceSmallAmounts: dist=" + spaceAfter + "to line with Value " + getRowAmount(lineAfter), "diagState");
                                }
                            }
                            if (deleteLine)
                            {
                                setRowState(tabRow, "deletedRow");
                                deletedCells.Add(tabRow);
                                infoMsg("reduceSmallAmounts: deleting line with Value " + getRowAmount(tabRow).ToString(), "diagState");
                            }
                        }
                    }
                }
            }
            if (deletedCells.Count > 0)
            {
                DataState newState = calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                // Only a lost Confirmed state triggers the restore. Any other outcome, including a
                // new Confirmed, replaces actState.
                if (actState == DataState.Confirmed && newState != DataState.Confirmed)
                {

                    foreach (TableRow dCell in deletedCells)
                    {
                        setRowState(dCell, "tableRow");
                    }

                }
                else
                {
                    actState = newState;
                }
            }
        }

        /// <summary>
        /// Same approach as tryReduceTotals for net rows against the external net. If the sums
        /// still fail, all saved rows become net rows again. Then, if two of them equal the
        /// external net, the first is tried as an item row and left that way only when the sums
        /// confirm. Nothing happens without an external net value.
        /// </summary>
        private void tryReduceNets(
                           ref DataState actState,
                           DataNodeCollection allRows,
                           Field totalAmount,
                           Field netAmount,
                           Field vatAmount,
                           Field vatRate,
                           Field expenses,
                           ref double sumOfExpenses)
        {
            if (netAmount == null)
            {
                return;
            }
            if (netAmount.Value == "")
            {
                return;
            }
            double netsTotal = getValTotals(netAmount.Value);
            SimpleDataNodeCollection defNetRows = getRows(allRows, "netRow");

            if (defNetRows.Count > 1)
            {
                foreach (TableRow defNetRow in defNetRows)
                {
                    if (!isEqualAbsTol(getRowAmount(defNetRow), netsTotal, 0.01)
                        && !isEqualAbsTol(getRowAmount(defNetRow), 0, 0.01))
                    {
                        setRowState(defNetRow, "tableRow");
                        infoMsg("potentiell falsche netRow mit Value: " + getRowAmount(defNetRow).ToString(), "diagState");
                    }
                }
            }
            actState = calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
            if (actState == DataState.Confirmed)
            {
                infoMsg("netRow(s) war(en) tatsächlich keine", "diagState");
                return;
            }
            // Restores every saved row even if none was changed, rewriting state unconfirmed on
            // rows that setRowConfirmed had marked.
            foreach (TableRow defNetRow in defNetRows)
            {
                setRowState(defNetRow, "netRow");
            }
            TableRow firstTrueNetRow = null;
            TableRow secondTrueNetRow = null;
            foreach (TableRow defNetRow in defNetRows)
            {
                if (isEqualAbsTol(getRowAmount(defNetRow), netsTotal, 0.01) &&
                    !isEqualAbsTol(getRowAmount(defNetRow), 0, 0.01))
                {
                    if (firstTrueNetRow == null)
                    {
                        firstTrueNetRow = defNetRow;
                    }
                    else
                    {
                        secondTrueNetRow = defNetRow;
                        break;
                    }
                }
            }
            // Two equal net rows are taken to be a repeated net, with the first one possibly being
            // an item line; only the first is tried.
            if (firstTrueNetRow != null && secondTrueNetRow != null)
            {
                setRowState(firstTrueNetRow, "tableRow");
                infoMsg("potentiell falsche netRow mit Value: " + getRowAmount(firstTrueNetRow).ToString(), "diagState");
                actState = calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses);
                if (actState == DataState.Confirmed)
                {

                    infoMsg("firstTrueNetRow war tatsächlich keine", "diagState");
                    return;
                }
                setRowState(firstTrueNetRow, "netRow");
            }
        }

        /// <summary>
        /// Works backwards from the last total row: the row before it, or before a VAT row directly
        /// above it, must be a net row, or an item row tried as net (index r3). It then tests
        /// whether the rows above the net explain it as a subtotal plus one expenses row, a
        /// subtotal minus one discount row, or a subtotal plus two or three expenses rows. The
        /// subtotal row is marked deleted in each case, and a case is kept only if the sums
        /// confirm. Example: subtotal 100, shipping 10, net 110 fits the first case, since
        /// 110-10=100.
        /// </summary>
        private void trySubtotals(
                        ref DataState actState,
                        DataNodeCollection allRows,
                        Field totalAmount,
                        Field netAmount,
                        Field vatAmount,
                        Field vatRate,
                        Field expenses,
                        ref double sumOfExpenses)
        {
            //find total row index
            int tr = -1;
            // The loop keeps the last matching index, so with several total rows the lowest one in
            // the table is used.
            for (int i = 0; i < allRows.Count; i++)
            {
                if (getRowState((TableRow)allRows[i]) == "totalRow")
                {
                    tr = i;
                }
            }
            if (tr < 0)
            {
                return;
            }

            int netIdx = -1;
            int r = -1;
            int r2 = -1;
            int r3 = -1;
            int r4 = -1;
            int r5 = -1;

            string r_type;
            string r2_type;
            string r3_type;
            string r5_type;

            //find net row before total row
            r = tr - 1;
            if (r < 0)
            {
                return;
            }
            if (getRowState((TableRow)allRows[r]) == "vatRow")
            {
                r--;
            }
            if (r < 0)
            {
                return;
            }
            else
            {
                if (getRowState((TableRow)allRows[r]) == "netRow")
                {
                    netIdx = r;
                }
                else
                {
                    // A temporary net row remembered in r3 is confirmed on success or turned back
                    // into an item row on every path that fails.
                    if (getRowState((TableRow)allRows[r]) == "tableRow")
                    {
                        r3 = r;
                        netIdx = r3;
                        setRowState((TableRow)allRows[r3], "netRow");
                        if (calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses) == DataState.Confirmed)
                        {
                            infoMsg("row before total was netRow", "diagState");
                            setRowConfirmed((TableRow)allRows[r3]);
                            actState = DataState.Confirmed;
                            return;
                        }
                    }
                }
            }
            r = -1;
            r2 = -1;
            r4 = -1;
            r5 = -1;

            // Each index is derived only when the one below it is above 0, so row 0 can serve as
            // r2, r4 or r5 but never as r.
            if (netIdx > 0)
            {
                r = netIdx - 1;
            }
            if (r > 0)
            {
                r2 = r - 1;
            }
            if (r2 > 0)
            {
                r4 = r2 - 1;
            }
            if (r4 > 0)
            {
                r5 = r4 - 1;
            }
            if (r < 0 || r2 < 0)
            {
                if (r3 >= 0)
                {
                    setRowState((TableRow)allRows[r3], "tableRow");
                }
                return;
            }
            double subTotal;
            subTotal = getRowAmount((TableRow)allRows[r2]);
            // Expenses case: net minus the row above the net equals the non-zero row above that,
            // which is then the subtotal.
            if (subTotal != 0 && isEqualAbsTol(getRowAmount((TableRow)allRows[netIdx])
                                                      - getRowAmount((TableRow)allRows[r]), subTotal, 0.01))
            {
                r_type = getRowState((TableRow)allRows[r]);
                r2_type = getRowState((TableRow)allRows[r2]);
                setRowState((TableRow)allRows[r2], "deletedRow");
                setRowState((TableRow)allRows[r], "expensesRow");
                if (calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses) == DataState.Confirmed)
                {
                    infoMsg("eine Zeile Expenses", "diagState");
                    if (r3 >= 0)
                    {
                        setRowConfirmed((TableRow)allRows[r3]);
                    }
                    actState = DataState.Confirmed;
                    return;
                }
                else
                {
                    setRowState((TableRow)allRows[r], r_type);
                    setRowState((TableRow)allRows[r2], r2_type);
                }
            }
            // Discount case: net plus the row above the net equals the subtotal. Example: subtotal
            // 100, discount 5, net 95, since 95+5=100; posSum subtracts the discount's magnitude,
            // so a positive amount works.
            if (subTotal != 0 && isEqualAbsTol(getRowAmount((TableRow)allRows[netIdx])
                                                      + getRowAmount((TableRow)allRows[r]), getRowAmount((TableRow)allRows[r2]), 0.01))
            {
                r_type = getRowState((TableRow)allRows[r]);
                r2_type = getRowState((TableRow)allRows[r2]);
                setRowState((TableRow)allRows[r2], "deletedRow");
                setRowState((TableRow)allRows[r], "discountRow");
                if (calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses) == DataState.Confirmed)
                {
                    infoMsg("eine Zeile Discount", "diagState");
                    if (r3 >= 0)
                    {
                        setRowConfirmed((TableRow)allRows[r3]);
                    }
                    actState = DataState.Confirmed;
                    return;
                }
                else
                {
                    setRowState((TableRow)allRows[r], r_type);
                    setRowState((TableRow)allRows[r2], r2_type);
                }
            }
            if (r4 < 0)
            {
                if (r3 >= 0)
                {
                    setRowState((TableRow)allRows[r3], "tableRow");
                }
                return;
            }
            // Two expenses rows: net minus both equals the non-zero row above them. Example: 100 +
            // 10 + 5 = net 115.
            if (getRowAmount((TableRow)allRows[r4]) != 0 && isEqualAbsTol(getRowAmount((TableRow)allRows[netIdx])
                                           - getRowAmount((TableRow)allRows[r])
                                           - getRowAmount((TableRow)allRows[r2]), getRowAmount((TableRow)allRows[r4]), 0.01))
            {
                r_type = getRowState((TableRow)allRows[r]);
                r2_type = getRowState((TableRow)allRows[r2]);
                r3_type = getRowState((TableRow)allRows[r4]);
                setRowState((TableRow)allRows[r4], "deletedRow");
                setRowState((TableRow)allRows[r2], "expensesRow");
                setRowState((TableRow)allRows[r], "expensesRow");
                if (calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses) == DataState.Confirmed)
                {
                    infoMsg("zwei Zeilen Expenses", "diagState");
                    if (r3 >= 0)
                    {
                        setRowConfirmed((TableRow)allRows[r3]);
                    }
                    actState = DataState.Confirmed;
                    return;
                }
                else
                {
                    setRowState((TableRow)allRows[r], r_type);
                    setRowState((TableRow)allRows[r2], r2_type);
                    setRowState((TableRow)allRows[r4], r3_type);
                }
            }
            if (r5 < 0)
            {
                if (r3 >= 0)
                {
                    setRowState((TableRow)allRows[r3], "tableRow");
                }
                return;
            }
            if (getRowAmount((TableRow)allRows[r5]) != 0 && isEqualAbsTol(getRowAmount((TableRow)allRows[netIdx])
                                               - getRowAmount((TableRow)allRows[r])
                                               - getRowAmount((TableRow)allRows[r2])
                                               - getRowAmount((TableRow)allRows[r4]), getRowAmount((TableRow)allRows[r5]), 0.01))
            {
                r_type = getRowState((TableRow)allRows[r]);
                r2_type = getRowState((TableRow)allRows[r2]);
                r3_type = getRowState((TableRow)allRows[r4]);
                r5_type = getRowState((TableRow)allRows[r5]);
                setRowState((TableRow)allRows[r5], "deletedRow");
                setRowState((TableRow)allRows[r4], "expensesRow");
                setRowState((TableRow)allRows[r2], "expensesRow");
                setRowState((TableRow)allRows[r], "expensesRow");
                if (calculateInvoiceTableState(allRows, totalAmount, netAmount, vatAmount, vatRate, expenses, ref sumOfExpenses) == DataState.Confirmed)
                {
                    infoMsg("drei Zeilen Expenses", "diagState");
                    if (r3 >= 0)
                    {
                        setRowConfirmed((TableRow)allRows[r3]);
                    }
                    actState = DataState.Confirmed;
                    return;
                }
                else
                {
                    setRowState((TableRow)allRows[r], r_type);
                    setRowState((TableRow)allRows[r2], r2_type);
                    setRowState((TableRow)allRows[r4], r3_type);
                    setRowState((TableRow)allRows[r5], r5_type);
                }
            }
            // Reached when no case confirmed; a temporary net row goes back to being an item row.
            if (r3 >= 0)
            {
                setRowState((TableRow)allRows[r3], "tableRow");
            }
        }

        /// <summary>
        /// Tests the sums three ways and stops at the first match. First, posSum as it stands,
        /// whose expenses rows are already included. Second, posSum plus an external expenses value
        /// when there are no expenses rows. Third, posSum less half the expenses rows, for tables
        /// that list both the single expenses and their sum. sumOfExpenses is set to the expenses
        /// amount the matching case used.
        /// </summary>
        private bool checkWithExpenses(double posSum, double netValue, double vatValue, double totalValue, DataNodeCollection uncRows, DataNodeCollection allRows, Field expenses, ref double sumOfExpenses)
        {
            if (checkValuesWithUncs(posSum, netValue, vatValue, totalValue, uncRows))
            {
                sumOfExpenses = getAbsSum(allRows, "expensesRow");
                infoMsg("check expenses case 1: alle expenses auch in Tabelle, sumOfExpenses = " + sumOfExpenses, "diagState");
                return true;
            }
            // && binds tighter than ?:, so the check runs only when the external value exists and
            // no expenses row has an amount; otherwise the condition is false.
            if (valueAvailable(expenses) && getAbsSum(allRows, "expensesRow") == 0 ? checkValuesWithUncs(posSum + getValTotals(expenses.Value), netValue, vatValue, totalValue, uncRows) : false)
            {
                sumOfExpenses = getAbsSum(allRows, "expensesRow");
                infoMsg("expenses case 2: expenses nur vom InvoiceTotals geliefert, keine expenses-Positionen, sumOfExpenses = " + sumOfExpenses, "diagState");
                return true;
            }
            // Example: expenses rows 5, 5 and their sum 10 give an absolute sum of 20; subtracting
            // half removes the repeated 10.
            if (checkValuesWithUncs(posSum - getAbsSum(allRows, "expensesRow") / 2, netValue, vatValue, totalValue, uncRows))
            {
                sumOfExpenses = getAbsSum(allRows, "expensesRow") / 2;
                infoMsg("expenses case 3: InvoiceTable hat sowohl die einzelpositionen als auch die Summe als expensesRow, sumOfExpenses = " + sumOfExpenses, "diagState");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs four independent tests and does not stop at the first match, so later matches
        /// overwrite the CheckedValues from earlier ones. The tests are: posSum equals net; posSum
        /// equals total; a non-zero vat plus posSum equals total; and 1.16 times posSum equals
        /// total. Each uses a 0.01 percent tolerance on the left-hand value. Example: posSum 100,
        /// vat 20, total 120 matches the third test and records all three values.
        /// </summary>
        private bool checkValues(double posSum, double netValue, double vatValue, double totalValue)
        {
            bool retVal = false;
            if (isEqualPercTol(posSum, netValue, 0.01))
            {
                retVal = true;
                CheckedValues_net = posSum;
                infoMsg("checkValuesResult net: " + posSum, "diagState");
            }
            if (isEqualPercTol(posSum, totalValue, 0.01))
            {
                retVal = true;
                CheckedValues_total = posSum;
                infoMsg("checkValuesResult total: " + posSum, "diagState");
            }
            if ((vatValue != 0) && (isEqualPercTol(posSum + vatValue, totalValue, 0.01)))
            {
                retVal = true;
                CheckedValues_total = totalValue;
                CheckedValues_net = posSum;
                CheckedValues_vat = vatValue;
                infoMsg("checkValuesResult total net vat: " + totalValue + ", " + posSum + ", " + vatValue, "diagState");
            }
            if (isEqualPercTol(posSum * 1.16, totalValue, 0.01))
            {
                retVal = true;
                CheckedValues_total = totalValue;
                CheckedValues_net = posSum;
                infoMsg("checkValuesResult total net: " + totalValue + ", " + posSum, "diagState");
            }
            return (retVal);
        }

        /// <summary>
        /// Tests posSum directly. If that fails, it gives each uncertain row an amount, either
        /// quantity times unit price (making it a confirmed row) or its own amount divided by 100
        /// (making it an item row), and tests again with these added. If the second test also
        /// fails, the original amounts and uncertain roles are restored. On success the new amounts
        /// and roles stay in the table.
        /// </summary>
        private bool checkValuesWithUncs(double posSum, double netValue, double vatValue, double totalValue, DataNodeCollection uncRows)
        {
            bool retVal = false;
            if (checkValues(posSum, netValue, vatValue, totalValue))
            {
                infoMsg("checkValuesWithUncs: checkValues=TRUE", "diagState");
                retVal = true;
            }
            else
            {
                infoMsg("checkValuesWithUncs: checkValues=FALSE", "diagState");
                double posSumPlus = 0;
                foreach (TableRow cRow in uncRows)
                {
                    // Missing quantity or unit price cells read as 0, so only rows with both
                    // values take the first branch.
                    double qty = getCellAmount((Field)cRow.Fields[RENRELOR_INVOICEITEM_QUANTITY]);
                    double up = getCellAmount((Field)cRow.Fields[RENRELOR_INVOICEITEM_UNITPRICE]);
                    double amnt = qty * up;
                    if (amnt != 0)
                    {
                        setRowState(cRow, "confirmedRow");
                    }
                    else
                    {
                        // Example: an uncertain row with no quantity and an amount of 1250 becomes
                        // an item row worth 12.50.
                        if (getRowAmount(cRow) != 0)
                        {
                            amnt = getRowAmount(cRow) / 100;  //crazy but true
                            setRowState(cRow, "tableRow");
                        }
                    }
                    if (amnt != 0)
                    {
                        Field cell = ((Field)cRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]);
                        // The attribute holds the pre-change text, so the failure branch can
                        // restore it and later calls can see which cells were rewritten.
                        cell.SetAttribute("OriginalItemAmount", cell.Value);
                        cell.Value = String.Format(new CultureInfo("en-US"), "{0:F}", amnt);
                        cell.Value = Regex.Replace(cell.Value, ",", ".");
                        cell.State = DataState.Confirmed;
                        // Reads the amount back from the rewritten cell, so the two-decimal
                        // rounding from the "F" format is what gets added.
                        posSumPlus += getRowAmount(cRow);
                        infoMsg("checkValuesWithUncs: OriginalItemAmount = " + cell.GetAttribute("OriginalItemAmount") +
                                 " newAmount = " + getRowAmount(cRow) + " cell.Value = " + cell.Value, "diagState");
                    }
                }
                posSumPlus += posSum;
                if (checkValues(posSumPlus, netValue, vatValue, totalValue))
                {
                    retVal = true;
                }
                else
                {
                    foreach (TableRow cRow in uncRows)
                    {
                        Field cell = ((Field)cRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]);
                        // Only cells that were rewritten in this call carry a non-empty attribute;
                        // they are restored with state Recovered and the attribute is cleared for
                        // the next attempt.
                        if (cell.GetAttribute("OriginalItemAmount") != "")
                        {
                            cell.Value = cell.GetAttribute("OriginalItemAmount");
                            cell.State = DataState.Recovered;
                            setRowState(cRow, "uncertainInvoiceRow");
                            infoMsg("checkValuesWithUncs: restoring OriginalItemAmount = " + cell.Value, "diagState");
                            cell.SetAttribute("OriginalItemAmount", "");
                        }
                    }
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Decides whether the current roles make the sums agree, and changes rows while doing so.
        /// A check that fails once is retried without the last item row of the first page, which is
        /// deleted if that confirms. Uncertain rows are deleted when the result is Confirmed, and
        /// otherwise turn the result into Recovered. checkValuesWithUncs may also rewrite uncertain
        /// rows. Callers that restore roles after a failed check therefore restore only the rows
        /// they saved.
        /// </summary>
        private DataState calculateInvoiceTableState(DataNodeCollection allRows,
                                                     Field totalAmount,
                                                     Field netAmount,
                                                     Field vatAmount,
                                                     Field vatRate,
                                                     Field expenses,
                                                     ref double sumOfExpenses)
        {
            DataState retVal = DataState.Recovered;
            sumOfExpenses = 0;
            SimpleDataNodeCollection uncRows = getRows(allRows, "uncertainInvoiceRow");
            double posSum;
            double total;
            double net;
            double vat;
            SimpleDataNodeCollection uRows;
            Boolean zeroRowFound = false;
            // External values take priority; only when a value is missing are the table's own
            // summary rows summed.
            if (valueAvailable(totalAmount))
            {
                total = getValTotals(totalAmount.Value);
            }
            else
            {
                total = getSum(allRows, "totalRow");
                uRows = getRows(allRows, "totalRow");
                if (total == 0)
                {
                    uRows = getRows(allRows, "totalRow");
                    foreach (TableRow uRow in uRows)
                    {
                        // A total that sums to 0 is accepted as a real zero only when a total row
                        // holds the exact text "0.0000"; any other spelling of zero does not set
                        // the flag.
                        if (((Field)uRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]).Value == "0.0000")
                        {
                            zeroRowFound = true;
                        }
                    }
                }
                else
                {
                    // Two total rows are read as a repeat, or as a partial sum and the total, so
                    // the larger one is used instead of their sum. Example: 50 and 119 give 119.
                    if (uRows.Count == 2)
                    {
                        if (getRowAmount((TableRow)uRows[0]) > getRowAmount((TableRow)uRows[1]))
                        {
                            total = getRowAmount((TableRow)uRows[0]);
                        }
                        else
                        {
                            total = getRowAmount((TableRow)uRows[1]);
                        }
                    }
                }
            }
            if (valueAvailable(netAmount))
            {
                net = getValTotals(netAmount.Value);
            }
            else
            {
                net = getSum(allRows, "netRow");
                uRows = getRows(allRows, "netRow");
                if (net == 0)
                {
                    foreach (TableRow uRow in uRows)
                    {
                        if (((Field)uRow.Fields[RENRELOR_INVOICEITEM_AMOUNT]).Value == "0.0000")
                        {
                            zeroRowFound = true;
                        }
                    }
                }
                else
                {
                    // Two net rows within 0.01 of each other count once. Example: 100 and 100 give
                    // 100, not 200, while 100 and 80 still sum to 180.
                    if (uRows.Count == 2 && isEqualAbsTol(getRowAmount((TableRow)uRows[0]), getRowAmount((TableRow)uRows[1]), .01))
                    {
                        net = getRowAmount((TableRow)uRows[0]);
                    }
                }
            }
            if (valueAvailable(vatAmount))
            { vat = getValTotals(vatAmount.Value); }
            else
            {
                vat = getSum(allRows, "vatRow");
            }
            // Item rows of every kind count by magnitude, and discounts are subtracted by
            // magnitude.
            posSum = getAbsSum(allRows, "confirmedRow")
                    + getAbsSum(allRows, "tableRow")
                    + getAbsSum(allRows, "expensesRow")
                    - getAbsSum(allRows, "discountRow");
            infoMsg("calculateInvoiceTableStateResult: posSum = " + posSum + " total = " + total + " net = " + net,
                                   "diagState");
            Boolean keineZeilen;
            keineZeilen = false;
            // With a percentage tolerance on 0, this is an exact-zero test. A zero posSum with no
            // item rows of any role is a Conflict and skips all value checks, because a zero sum
            // would otherwise match a zero net or total.
            if (isEqualPercTol(posSum, 0, .01) && !(zeroRowFound))
            {
                uRows = getRows(allRows, "confirmedRow");
                if (uRows.Count == 0)
                {
                    uRows = getRows(allRows, "tableRow");
                }
                if (uRows.Count == 0)
                {
                    uRows = getRows(allRows, "expensesRow");
                }
                if (uRows.Count == 0)
                {
                    uRows = getRows(allRows, "discountRow");
                }
                if (uRows.Count == 0)
                {
                    infoMsg("keine relevante Zeile gefunden: Rejectieren", "diagState");
                    retVal = DataState.Conflict;
                    keineZeilen = true;
                }
            }
            if (!keineZeilen)
            {
                if (checkWithExpenses(posSum, net, vat, total, uncRows, allRows, expenses, ref sumOfExpenses))
                {
                    retVal = DataState.Confirmed;
                }
                else
                {
                    retVal = DataState.Conflict;
                }
                // Only the first entry is used, which is the last row of the earliest page that
                // ends with an item row.
                SimpleDataNodeCollection lastRows = getLastTableRows(allRows);
                if (lastRows.Count > 0)
                {
                    if (retVal != DataState.Confirmed)
                    {
                        posSum = posSum - getRowAmount((TableRow)lastRows[0]);
                        infoMsg("ohne letzte Zeile: posSum = " + posSum + " total = " + total + " net = " + net, "diagState");
                        keineZeilen = false;
                        // When removing that row leaves an exact zero with no zero summary row,
                        // the result is Conflict and no retest runs, whatever the row counts below
                        // show.
                        if (isEqualPercTol(posSum, 0, .01) && !(zeroRowFound))
                        {
                            int n = 0;
                            uRows = getRows(allRows, "confirmedRow");
                            n += uRows.Count;
                            if (n < 2)
                            {
                                uRows = getRows(allRows, "tableRow");
                                n += uRows.Count;
                            }
                            if (n < 2)
                            {
                                uRows = getRows(allRows, "expensesRow");
                                n += uRows.Count;
                            }
                            if (n < 2)
                            {
                                uRows = getRows(allRows, "discountRow");
                                n += uRows.Count;
                            }
                            if (n < 2)
                            {
                                retVal = DataState.Conflict;
                                keineZeilen = true;
                            }
                            retVal = DataState.Conflict;
                            keineZeilen = true;
                        }
                        if (!keineZeilen)
                        {
                            if (checkWithExpenses(posSum, net, vat, total, uncRows, allRows, expenses, ref sumOfExpenses))
                            {
                                retVal = DataState.Confirmed;
                                infoMsg("Summe stimmt ohne letzte Zeile mit ItemAmount:" + ((Field)(((TableRow)lastRows[0]).Fields[RENRELOR_INVOICEITEM_AMOUNT])).Value + ", wird gelöscht", "diagState");
                                setRowState((TableRow)lastRows[0], "deletedRow");
                            }
                            else
                            {
                                retVal = DataState.Conflict;
                            }
                        }
                    }
                }
            }
            // Rows still uncertain here were not needed for the match, or were restored by a
            // failed checkValuesWithUncs.
            uRows = getRows(allRows, "uncertainInvoiceRow");
            if (uRows.Count > 0)
            {
                if (retVal == DataState.Confirmed)
                {
                    foreach (TableRow uRow in uRows)
                    {
                        infoMsg("unsichere Zeile mit ItemAmount:" + ((Field)(uRow.Fields[RENRELOR_INVOICEITEM_AMOUNT])).Value + " wird gelöscht, weil die Summe auch ohne sie stimmt", "diagState");
                        setRowState(uRow, "deletedRow");
                    }
                }
                else
                {
                    retVal = DataState.Recovered;
                }
            }
            return (retVal);
        }

        /// <summary>
        /// Parses with en-US rules and returns 0 on any exception, so empty or malformed text
        /// counts as 0. The default double.Parse style allows group separators, so "1,234.50" reads
        /// as 1234.5, and a comma decimal such as "12,50" also has its comma taken as a group
        /// separator, giving 1250.
        /// </summary>
        private double getVal(string valString)
        {
            double retVal;
            CultureInfo cultureInfo = new CultureInfo("en-US");
            try
            {
                retVal = double.Parse(valString, cultureInfo);
            }
            catch (Exception)
            {
                retVal = 0;
            }
            infoMsg("valString = " + valString + ", retVal = " + retVal,
                               "diagState");
            return retVal;
        }

        private double getValTotals(string valString)
        {
            return getVal(valString);
        }

        /// <summary>
        /// Removes rows that have no fields; stepping the index back rechecks the position that the
        /// next row shifts into. Always returns true.
        /// </summary>
        public bool deleteEmptyRows(Table table)
        {
            DataNodeCollection rows = table.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                TableRow row = (TableRow)rows[i];
                if (row.Fields.Count <= 0)
                {
                    rows.RemoveAt(i);
                    i--;
                }
            }
            return true;
        }

        /// <summary>
        /// Ensures each row has the six named cells, inserting a missing one with an empty value at
        /// the position of its name in the list. Example: a row holding only "Menge" gets the first
        /// two names inserted before it and the remaining three after it. Existing cells are
        /// neither moved nor changed.
        /// </summary>
        public void completeRow(DataPool pool, Table table)
        {
            string[] fieldNames = { "Artikelnummer", "Größe", "Menge", "Einzelpreis", "Gesamtmenge", "Gesamtpreis" };
            foreach (TableRow row in table.Rows)
            {
                for (int i = 0; i < fieldNames.Length; i++)
                {
                    if (row.Fields[fieldNames[i]] == null)
                    {
                        row.Fields.Insert(i, new Field(pool, fieldNames[i], String.Empty));
                    }
                }
            }
        }


        /// <summary>
        /// Sets the state of the row's first six cells by position, not by name; the name array is
        /// used only for its length.
        /// </summary>
        public void setCellStates(Table table)
        {
            string[] fieldNames = { "Artikelnummer", "Größe", "Menge", "Einzelpreis", "Gesamtmenge", "Gesamtpreis" };

            foreach (TableRow row in table.Rows)
            {
                for (int i = 0; i < fieldNames.Length; i++)
                {
                    row.Fields[i].State = DataState.Unknown;
                }
            }
            return;
        }

        /// <summary>
        /// Only logs whether the field is missing, empty or has a value; it changes nothing.
        /// </summary>
        private void checkExternalField(Field fld, string fldType)
        {
            if (fld == null)
            {
                infoMsg("in: no " + fldType + " Field given", "diagState");
                return;
            }
            if (valueAvailable(fld))
            {
                infoMsg("external " + fldType + "= " + fld.Value, "diagState");
            }
            else
            {
                infoMsg("external " + fldType + " empty", "diagState");
            }
        }


        /// <summary>
        /// Assigns the source field, or one of its non-empty alternatives, to table rows by
        /// position, and stores a renamed clone of the assigned field in each row under columnName.
        /// Candidates and row cells are placed in one coordinate space by adding the page offset
        /// from yOffsetPage to their Y. Rows are registered under keys built from their table
        /// position, with headers on the first page registered separately, and rows of other types
        /// are ignored. Nothing happens when the table or source field is missing or the source
        /// value is empty.
        /// </summary>
        public void InsertColumn(Document document, Table table, Field srcField, string columnName)
        {
            infoMsg("InsertColumn: enter", "diagState");
            if (table == null || srcField == null || srcField.Value == "")
            {
                infoMsg("InsertColumn: prerequisites missing", "diagState");
                return;
            }
            LineOps lo = new LineOps();
            int xOffset;
            xOffset = yOffsetPage(document, srcField);
            // The main field is always registered; alternatives with empty values are skipped.
            lo.add(srcField.Name, srcField, srcField.Zone.X, xOffset + srcField.Zone.Y, srcField.Zone.Width, srcField.Zone.Height);
            foreach (Field fld in srcField.Alternatives)
            {
                if (fld.Value != "")
                {
                    xOffset = yOffsetPage(document, fld);
                    lo.add(fld.Name, fld, fld.Zone.X, xOffset + fld.Zone.Y, fld.Zone.Width, fld.Zone.Height);
                }
            }
            long cnt = 0;
            foreach (TableRow tabRow in table.Rows)
            {
                string tabType = ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_TYPE]).Value;
                string tabState = ((Field)tabRow.Fields[RENRELOR_INVOICEITEM_STATE]).Value;
                xOffset = yOffsetPage(document, tabRow);
                Field amount = (Field)tabRow.Fields[RENRELOR_INVOICEITEM_AMOUNT];
                int min_y, height;
                foreach (Field itmFld in tabRow.Fields)
                {
                    // Text and state cells and empty cells are not used as row anchors.
                    if ((itmFld.Name == RENRELOR_INVOICEITEM_TEXT) || (itmFld.Name == RENRELOR_INVOICEITEM_STATE) || (itmFld.Value == ""))
                    {
                        continue;
                    }
                    // The amount cell, when present, sets the vertical band for all of the row's
                    // cells, so a multi-line description does not widen the row.
                    if (amount != null)
                    {
                        min_y = amount.Zone.Y;
                        height = amount.Zone.Height;
                    }
                    else
                    {
                        min_y = itmFld.Zone.Y;
                        height = itmFld.Zone.Height;
                    }
                    switch (tabType)
                    {
                        case "header":
                            // Header rows are only used on the first page, where the offset is 0;
                            // headers repeated on later pages are skipped.
                            if (xOffset != 0) continue;
                            lo.addRow("#ExcludeHeader", tabRow, itmFld.Name, itmFld.Zone.X, xOffset + min_y, itmFld.Zone.Width, height);
                            break;
                        case "simple":
                        case "expenses":
                        case "net":
                        case "vat":
                        case "total":
                            lo.addRow("Row_" + cnt, tabRow, itmFld.Name, itmFld.Zone.X, xOffset + min_y, itmFld.Zone.Width, height);
                            break;
                        default:
                            break;
                    }
                }
                // The counter grows for every row, including skipped types, so "Row_" keys follow
                // table positions rather than a dense count.
                cnt++;

            }
            string greedyKey = "";
            ArrayList objects;
            objects = lo.assignFieldsToRows(greedyKey);
            // The result is read as a flat list of (row, field) pairs; a trailing odd element is
            // ignored by the Count - 1 bound.
            for (int indx = 0; indx < objects.Count - 1; indx += 2)
            {
                TableRow row = (TableRow)objects[indx];
                Field src = (Field)objects[indx + 1];
                // A clone is stored so that the source field and its alternatives keep their
                // original names.
                Field newField = (Field)src.Clone();
                newField.Rename(columnName);
                if (row.Fields[columnName] == null)
                {
                    row.Fields.Add(newField);
                }
                else
                {
                    row.Fields[columnName] = newField;
                }
                // The row's zone grows to include the new cell only when both are on the same
                // image; both must have at least one source, since the first one is indexed
                // directly.
                if (((ImageSource)row.Sources[0]).Url == ((ImageSource)newField.Sources[0]).Url)
                {
                    Rectangle z = zoneUnion(row.Zone, newField.Zone);
                    row.Zone = z;
                }
            }
        }

        /// <summary>
        /// Replaces a cell's value and zone with the first text search result inside the given
        /// upright zone, converted into the page's original orientation. A non-empty result gets
        /// state Confirmed with confidence 100; an empty one gets Locked with confidence 0. The
        /// search must return at least one result, because the first element is indexed directly.
        /// </summary>
        private void changeCell(DrabeTixOcrPage ocrPage, Field cell, Rectangle uprightSearchZone)
        {
            TextField tf = new TextField();
            Rectangle zone;
            List<SearchResult> searchResult;
            zone = ocrPage.transUpright2Org.transformZone(uprightSearchZone);
            searchResult = tf.search(ocrPage, zone, false);
            cell.Value = searchResult[0].Value;
            if (cell.Value != "")
            {
                cell.State = DataState.Confirmed;
                cell.Confidence = 100;
            }
            else
            {
                cell.State = DataState.Locked;
                cell.Confidence = 0;
            }
            cell.Zone = searchResult[0].Zone;
            return;
        }

        /// <summary>
        /// Fills a description or unit cell from OCR text. It creates the cell if missing, and
        /// re-reads an existing non-empty cell at its own zone, keeping its sources. An empty cell
        /// is read from a strip one pixel high at the vertical middle of the amount cell, offset
        /// from the amount cell's right edge, and then takes a clone of the amount's first source.
        /// Rows without an amount value only gain the empty cell, and other cell names are created
        /// but left as they are.
        /// </summary>
        private void deriveCell(DrabeTixOcrPage ocrPage, TableRow row, string cellName)
        {
            Field cell;
            cell = (Field)row.Fields[cellName];
            if (cell == null)
            {
                cell = new Field(row.OwnerDataPool, cellName);
                row.Fields.Add(cell);
            }
            if (cell.Value != "")
            {
                changeCell(ocrPage, cell, cell.Zone);
                return;
            }
            Field refCell;
            int h, w1;
            refCell = (Field)row.Fields[RENRELOR_INVOICEITEM_AMOUNT];
            if (refCell == null || refCell.Value == "")
            {
                return;
            }
            Rectangle zone, amountZone;
            if (cellName == RENRELOR_INVOICEITEM_UNIT)
            {
                /*zone searching for unit*/
                /*h: Relative distance of the search zone to the right of the struts of the amount cell*/
                h = -820;
                /*w1: Width of search zone to the right of the edges of the amount cell for unit search*/
                w1 = 130;
            }
            else
            {
                if (cellName == RENRELOR_INVOICEITEM_DESC)
                {

                    /*zone searching for description*/
                    /*h: Relative distance of the search zone to the right of the struts of the amount cells*/
                    h = -1600;
                    /*w1: Width of search zone to the right of the edges of the amount cell for description search*/
                    w1 = 500;
                }
                else
                {
                    return;
                }
            }
            amountZone = refCell.Zone;
            // Example: an amount cell X=2000 W=200 Y=500 H=40 gives a unit strip at
            // X=2200-820=1380, Y=520, width 130, and a description strip at X=600, width 500.
            zone = new Rectangle(amountZone.X + amountZone.Width + h,
                                 amountZone.Y + amountZone.Height / 2,
                                 w1,
                                 1);
            changeCell(ocrPage, cell, zone);
            cell.Sources.Clear();
            if (refCell.Sources.Count > 0)
            {
                cell.Sources.Add((Source)(refCell.Sources[0]).Clone());
            }
        }

        /// <summary>
        /// For each row with an image source, loads the OCR full-text XML file that shares the
        /// image path with the given extension, then derives the description and the unit. Only the
        /// most recently loaded page is cached, so rows alternating between pages reload the file
        /// each time.
        /// </summary>
        public void getOcrFromRecostar(Table tab, string fulltextExtension)
        {
            string actFullPagePath = "";
            DrabeTixOcrPage actFullPage = null;
            foreach (TableRow row in tab.Rows)
            {
                if (row.Sources.Count == 0)
                {
                    continue;
                }
                ImageSource imgSrc = row.Sources[0] as ImageSource;
                if (imgSrc == null)
                {
                    continue;
                }
                string fullPagePath = Path.ChangeExtension(imgSrc.Url, fulltextExtension);
                if (fullPagePath != actFullPagePath)
                {
                    XmlDocument fpage = new XmlDocument();
                    // A null resolver stops the XML loader from fetching DTDs or other external
                    // resources referenced by the file.
                    fpage.XmlResolver = null;
                    fpage.Load(fullPagePath);
                    actFullPage = new DrabeTixOcrPage(fpage, Rectangle.Empty, false, true);
                    actFullPagePath = fullPagePath;
                }
                deriveCell(actFullPage, row, RENRELOR_INVOICEITEM_DESC);
                deriveCell(actFullPage, row, RENRELOR_INVOICEITEM_UNIT);
            }
        }

        /// <summary>
        /// Re-derives confirmed quantity cells from raw OCR text, page by page in row order,
        /// skipping Conflict rows and rows without an image source. The thousands delimiter is
        /// detected again for each newly loaded page unless the default is a space, which turns
        /// detection off and makes getDecimalValue treat every separator as a decimal point.
        /// </summary>
        public void checkItemQuantityByRawValues(Table tab, string fulltextExtension, char defaultThousandsDelimiter)
        {
            string actFullPagePath = "";
            DrabeTixOcrPage actFullPage = null;
            char thousandsDelimiter = defaultThousandsDelimiter;
            foreach (TableRow row in tab.Rows)
            {
                if (row.State == DataState.Conflict)
                {
                    continue;
                }
                if (row.Sources.Count == 0)
                {
                    continue;
                }
                ImageSource imgSrc = row.Sources[0] as ImageSource;
                if (imgSrc == null)
                {
                    continue;
                }
                string fullPagePath = Path.ChangeExtension(imgSrc.Url, fulltextExtension);
                if (fullPagePath != actFullPagePath)
                {
                    XmlDocument fpage = new XmlDocument();
                    fpage.XmlResolver = null;
                    fpage.Load(fullPagePath);
                    actFullPage = new DrabeTixOcrPage(fpage, Rectangle.Empty, false, true);
                    actFullPagePath = fullPagePath;
                    if (defaultThousandsDelimiter == ' ')
                    {
                        thousandsDelimiter = ' ';
                    }
                    else
                    {
                        thousandsDelimiter = identifyThousandsDelimiter(tab, actFullPage, fullPagePath, defaultThousandsDelimiter);
                    }
                }
                deriveQuantity(actFullPage, fullPagePath, row, thousandsDelimiter);
            }
        }

        /// <summary>
        /// Collects the OCR text under every confirmed amount cell of the whole table, skipping
        /// Conflict rows, searched on the given page whatever the row's own page is. It then
        /// chooses the delimiter from those strings. Every considered row must have an ItemAmount
        /// cell, and each search must return at least one result.
        /// </summary>
        private char identifyThousandsDelimiter(Table tab, DrabeTixOcrPage ocrPage, string SourceName, char defaultThousandsDelimiter)
        {
            List<string> amountStrings = new List<string>();
            TextField tf = new TextField();
            Rectangle zone;
            List<SearchResult> searchResult;
            foreach (TableRow row in tab.Rows)
            {
                if (row.State == DataState.Conflict)
                {
                    continue;
                }
                Field cell;
                cell = (Field)row.Fields[RENRELOR_INVOICEITEM_AMOUNT];
                if (cell.State == DataState.Confirmed)
                {
                    zone = cell.Zone;
                    searchResult = tf.search(ocrPage, zone, false);
                    amountStrings.Add(searchResult[0].Value);
                }
            }
            return thDelimFromAmountStrings(amountStrings, Path.GetFileName(SourceName), defaultThousandsDelimiter);
        }

        /// <summary>
        /// Normalises each amount string by removing spaces, dashes, letters and currency signs,
        /// and keeps only strings of at least four digits and separators. A string shaped like
        /// d?ddd?dd whose two separators differ decides at once. Otherwise the character three from
        /// the end is counted as a dot or comma decimal, and the majority decimal mark implies the
        /// other mark as thousands delimiter. A tie or no usable string returns the default.
        /// </summary>
        private char thDelimFromAmountStrings(List<string> amountStrings, string sourceName, char defaultThousandsDelimiter)
        {
            int dotCount = 0;
            int colonCount = 0;
            foreach (string amountString in amountStrings)
            {
                string normLine = amountString;
                normLine = normLine.Replace(" ", "");
                normLine = normLine.Replace("-", "");
                normLine = Regex.Replace(normLine, "CR", "", RegexOptions.IgnoreCase);
                normLine = Regex.Replace(normLine, "[A-Z]", "", RegexOptions.IgnoreCase);
                normLine = Regex.Replace(normLine, "[€$£¥]", "");
                if (!Regex.IsMatch(normLine, "^[0-9.,']*$")
                       || normLine.Length < 4
                    )
                {
                    MyTrace.WriteFine(String.Format("can't use >{0}< for delimiter detection, image={1}", amountString, sourceName));
                    continue;
                }
                MyTrace.WriteFinest(String.Format("using >{0}< normed from >{1}< for delimiter detection, image={2}", normLine, amountString, sourceName));
                // Example: "1.234,56" has '.' seven from the end and ',' three from the end, so
                // '.' is returned as the thousands delimiter. "1,234,56" has the same character in
                // both places and falls through to counting.
                if (Regex.IsMatch(normLine, "[0-9][.,\'][0-9]{3}[.,][0-9]{2}$"))
                {
                    switch (normLine[normLine.Length - 7])
                    {
                        case '.':
                        case ',':
                        case '\'':
                            if ((normLine[normLine.Length - 3] != normLine[normLine.Length - 7]))
                            {
                                MyTrace.WriteFine(string.Format("explicit thousands delimiter >{0}< found in >{1}< image={2}", normLine[normLine.Length - 7], normLine, sourceName));
                                return normLine[normLine.Length - 7];
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Example: "12.50" has '.' three from the end and counts as dot-decimal; three dot
                // strings against one comma string give ',' as thousands delimiter.
                if (normLine[normLine.Length - 3] == '.')
                {
                    MyTrace.WriteFinest(String.Format("amountString {0} has decimal delimiter dot", normLine));
                    dotCount++;
                }
                if (normLine[normLine.Length - 3] == ',')
                {
                    MyTrace.WriteFinest(String.Format("amountString {0} has decimal delimiter colon", normLine));
                    colonCount++;
                }
            }
            char thousandsDelim = defaultThousandsDelimiter;
            if (dotCount > 0 && dotCount > colonCount)
            {
                thousandsDelim = ',';
            }
            else
            {
                if (colonCount > 0 && colonCount > dotCount)
                {
                    thousandsDelim = '.';
                }
            }

            MyTrace.WriteFine(String.Format("thousandsDelim set to >{0}< decimal delimiter: dotCount={1}, colonCount={2}, image={3}",
                                    thousandsDelim, dotCount, colonCount, sourceName));
            return thousandsDelim;
        }

        /// <summary>
        /// Replaces letters that OCR often confuses with digits, so "1O5" becomes "105" and "l2"
        /// becomes "12"; letters not listed stay and make getDecimalValue reject the text.
        /// </summary>
        string ocrDigitSubs(string ocrString)
        {
            string retVal = ocrString.Replace("i", "1");
            retVal = retVal.Replace("I", "1");
            retVal = retVal.Replace("l", "1");
            retVal = retVal.Replace("u", "0");
            retVal = retVal.Replace("U", "0");
            retVal = retVal.Replace("ü", "0");
            retVal = retVal.Replace("Ü", "0");
            retVal = retVal.Replace("O", "0");
            retVal = retVal.Replace("o", "0");
            retVal = retVal.Replace("C", "0");
            return retVal;
        }

        /// <summary>
        /// Converts raw OCR text to a decimal and returns Decimal.MaxValue when the text is
        /// unusable; parsedValue receives the separator-normalised text for logging. "CR" or a
        /// leading or trailing '-' makes the value negative. All separators are unified to '.', and
        /// the digits after the last one set the scale. Example: "1.234,56" gives digits 123456
        /// with two decimals, so 1234.56, and "3 CR" gives -3.
        /// </summary>
        private decimal getDecimalValue(string rawValue, char thousandsDelimiter, out string parsedValue)
        {
            parsedValue = "";
            char realDelim = ' ';
            // Decimal(10, 0, 0, false, 1) is 10 scaled by one decimal place, that is 1.0; the
            // negative form below is -1.0.
            decimal signVal = new Decimal(10, 0, 0, false, 1);
            string retVal = rawValue.Trim();
            if (String.IsNullOrEmpty(retVal))
            {
                return Decimal.MaxValue;
            }
            retVal = retVal.Replace("%", "");
            // Lower-case c and r are upper-cased first, so "cr" is also read as a credit marker;
            // any R left after that is dropped.
            retVal = retVal.Replace("c", "C");
            retVal = retVal.Replace("r", "R");
            retVal = retVal.Replace("CR", "-");
            retVal = retVal.Replace("R", "");
            retVal = retVal.Trim();
            if (String.IsNullOrEmpty(retVal))
            {
                return Decimal.MaxValue;
            }
            retVal = ocrDigitSubs(retVal);
            if (String.IsNullOrEmpty(retVal))
            {
                return Decimal.MaxValue;
            }
            if (retVal[0] == '-')
            {
                retVal = retVal.Substring(1);
                retVal = retVal.Trim();
                if (String.IsNullOrEmpty(retVal))
                {
                    return Decimal.MaxValue;
                }
                signVal = new Decimal(10, 0, 0, true, 1);
            }
            if (retVal[retVal.Length - 1] == '-')
            {
                retVal = retVal.Substring(0, retVal.Length - 1);
                retVal = retVal.Trim();
                if (String.IsNullOrEmpty(retVal))
                {
                    return Decimal.MaxValue;
                }
                signVal = new Decimal(10, 0, 0, true, 1);
            }
            // A '-' left inside the number is taken as a separator, so "12-50" is read like
            // "12.50".
            retVal = retVal.Replace("-", ".");
            retVal = retVal.Replace(" ", "");
            string normLine = Regex.Replace(retVal, "[',.]", ".");
            parsedValue = normLine;
            // Remembers the original character four from the end when a separator stands there,
            // which means exactly three digits follow it; only then can it be a thousands
            // delimiter.
            if (retVal.Length > 4 && normLine[retVal.Length - 4] == '.')
            {
                realDelim = retVal[retVal.Length - 4];
            }
            int commaPos = normLine.LastIndexOf('.');
            int decimalsCount = 0;
            if (commaPos > 0)
            {
                decimalsCount = normLine.Length - commaPos - 1;
            }
            string dotlessLine = normLine.Replace(".", "");
            if (!Regex.IsMatch(dotlessLine, "^[0-9]*$"))
            {
                return Decimal.MaxValue;
            }
            ulong digitValue;
            if (!ulong.TryParse(dotlessLine, out digitValue))
            {
                return Decimal.MaxValue;
            }
            // Three decimals are read as a whole number when the separator is the page's thousands
            // delimiter or an apostrophe and all digits together exceed 999. Example: with
            // delimiter '.', "1.250" gives 1250, while with ',' it gives 1.25. Text without any
            // separator is always a whole number.
            if (decimalsCount <= 0
                || (thousandsDelimiter != ' ' && decimalsCount == 3
                    && (realDelim == thousandsDelimiter || realDelim == '\'')
                    && digitValue > 999)
                )
            {
                return signVal * (decimal)digitValue;
            }
            return signVal * Decimal.Divide(digitValue, (decimal)Math.Pow(10, decimalsCount));
        }

        /// <summary>
        /// Re-reads a Confirmed, non-empty quantity cell that carries a "rawvalue" annotation. The
        /// annotation's text is parsed when present, otherwise the OCR text found at the cell's
        /// zone. A parseable result is written in invariant format with four decimals, for example
        /// 1250 as "1250.0000". The cell changes only when that text differs from its current
        /// value, and an unparseable text leaves it unchanged. The row must have ItemType and
        /// ItemState cells for the trace line, and the search must return at least one result.
        /// </summary>
        private void deriveQuantity(DrabeTixOcrPage ocrPage, string SourceName, TableRow row, char thousandsDelimiter)
        {
            Field cell = (Field)row.Fields[RENRELOR_INVOICEITEM_QUANTITY];
            Field cellType = (Field)row.Fields[RENRELOR_INVOICEITEM_TYPE];
            Field cellState = (Field)row.Fields[RENRELOR_INVOICEITEM_STATE];
            if (cell == null || String.IsNullOrEmpty(cell.Value) || (cell.State != DataState.Confirmed))
            {
                return;
            }
            Annotation cAnnot = (cell != null) ? cell.Annotations["rawvalue"] : null;
            if (cAnnot == null)
            {
                return;
            }
            string cRawValue = (cAnnot != null) ? cAnnot.Value : "";
            TextField tf = new TextField();
            Rectangle zone = cell.Zone;
            List<SearchResult> searchResult = tf.search(ocrPage, zone, false);
            string ocrValue = searchResult[0].Value;
            string maxValue = cell.Value;
            string extState = cell.State.ToString();
            string theValue;
            // An empty annotation value falls back to the OCR text, so a missing raw string still
            // yields a candidate.
            string rawValue = String.IsNullOrEmpty(cRawValue) ? ocrValue : cRawValue;
            decimal nValue = getDecimalValue(rawValue, thousandsDelimiter, out theValue);
            string newValueString = maxValue;
            if (nValue != Decimal.MaxValue)
            {
                newValueString = String.Format(CultureInfo.InvariantCulture, "{0:0.0000}", nValue);
            }
            MyTrace.WriteFinest(String.Format("ItemType=#{0}#, ItemState=#{1}#, extState=#{2}#, cellState=#{3}#, qty = #{4}#, rawQty = #{5}#, ocrQty= #{6}#, parsed=#{7}#, newVal=#{8}#, image=#{9}#",
                            cellType.Value.PadRight(10),
                            cellState.Value.PadRight(15),
                            row.State.ToString().PadRight(12),
                            extState.PadRight(12),
                            maxValue.PadLeft(20),
                            cRawValue.PadLeft(20),
                            (ocrValue).PadLeft(20),
                            theValue.PadLeft(20),
                            newValueString.PadLeft(20),
                            (Path.GetFileName(SourceName))));
            // The comparison is on text, so a numerically equal value in another format, such as
            // "12" against "12.0000", is still rewritten.
            if (newValueString != cell.Value)
            {
                MyTrace.WriteFine(String.Format("changed ItemQuantity from {0} to {1}", cell.Value, newValueString));
                cell.Value = newValueString;
            }
            return;
        }
    }
}
