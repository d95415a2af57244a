using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DrabeTix.Data.Xml;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using Table = DrabeTix.Data.Xml.Table;

namespace Lorvidex.Data
{
    /// <summary>
    /// Collection of table rows
    /// </summary>
    public class InvoiceTableRows : ObservableCollection<InvoiceTableRow>, INotifyPropertyChanged
    {
        private IUnityContainer services;
        private DataPool pool;
        private Table poolTable; //xml
        private ObservableCollection<InvoiceTableHeaderField> headers; //xml/ruleo
        private ObservableCollection<InvoiceTableHeaderField> secondLineHeaders; //xml/ruleo

        /// <summary>
        /// Gets the table field of the outer view model
        /// </summary>
        public InvoiceTableBusinessField TableField { get; private set; }

        /// <summary>
        /// Event called when rows changed
        /// </summary>
        public event EventHandler<EventArgs> RowsChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceTableRows" /> class.
        /// </summary>
        /// <param name="tableField">The table field.</param>
        public InvoiceTableRows(InvoiceTableBusinessField tableField)
        {
            TableField = tableField;
        }

        /// <summary>
        /// Sets the unity services
        /// </summary>
        public IUnityContainer Services
        {
            set { services = value; }
        }

        /// <summary>
        /// Gets or sets the field that controls this table
        /// </summary>
        public OutputGroup OutputFieldTable { get; set; }

        /// <summary>
        /// Gets or sets the logical pool table
        /// </summary>
        public Table PoolTable
        {
            get { return poolTable; }
            set
            {
                poolTable = value;
                // The pool is taken from the table and used for every new row, so this must be set
                // before any row is added.
                this.pool = poolTable.OwnerDataPool;
            }
        }
        /// <summary>
        /// Set the column header collection reference
        /// </summary>
        public ObservableCollection<InvoiceTableHeaderField> Headers
        {
            set { headers = value; }
        }

        /// <summary>
        /// Set the second line column header collection reference
        /// </summary>
        public ObservableCollection<InvoiceTableHeaderField> SecondLineHeaders
        {
            set { secondLineHeaders = value; }
        }

        /// <summary>
        /// Adds a new row above currentRow
        /// </summary>
        /// <param name="currentRow">The row before which this row should be added</param>
        public InvoiceTableRow AddRowAbove(InvoiceTableRow currentRow)
        {
            var newpoolTableRow = CreatePoolRow();
            int index = GetPoolRowIndex(currentRow.PoolRow);
            // GetPoolRowIndex returns the row count when the row is not found, so an index equal
            // to the count means the row is missing.
            if (index >= poolTable.Rows.Count)
                throw new Exception("Cannot find current row within data pool");

            // The pool row and the view row are inserted at the same index, which assumes both
            // lists are in the same order.
            poolTable.Rows.Insert(index, newpoolTableRow);
            var row = CreateRow(newpoolTableRow);
            base.Insert(index, row);

            RaiseRowsChanged();

            row.SetFocusToFirstField();

            return row;
        }
        /// <summary>
        /// Adds a new row below currentRow
        /// </summary>
        /// <param name="currentRow">The row after which this row should be added</param>
        public InvoiceTableRow AddRowBelow(InvoiceTableRow currentRow)
        {
            var newpoolTableRow = CreatePoolRow();
            int index = GetPoolRowIndex(currentRow.PoolRow);
            if (index >= poolTable.Rows.Count)
                throw new Exception("Cannot find current row within data pool");

            // For the last row, appending and inserting at index + 1 give the same position.
            if (index == poolTable.Rows.Count - 1)
                poolTable.Rows.Add(newpoolTableRow);
            else
                poolTable.Rows.Insert(index + 1, newpoolTableRow);
            var row = CreateRow(newpoolTableRow);
            // The pool now holds one more row, so Count - 2 means the current row was last before
            // the insert.
            if (index == poolTable.Rows.Count - 2)
                base.Add(row);
            else
                base.Insert(index + 1, row);

            RaiseRowsChanged();

            row.SetFocusToFirstField();

            return row;
        }

        /// <summary>
        /// Deletes the specified row.
        /// </summary>
        /// <param name="currentRow">The row to delete.</param>
        public void DeleteRow(InvoiceTableRow currentRow)
        {
            (currentRow.ParentField as InvoiceTableBusinessField).DeletedRows.Add(currentRow);

            InvoiceTableRow focusNextRow = null;
            // The row to focus next is picked before removal: the following row when deleting the
            // first, otherwise the previous one.
            if (this.Count > 1)
            {
                int index = GetIndexOfRow(currentRow);
                if (index >= 0)
                {
                    // With one row left nothing is picked, and focus goes to the document's last
                    // field instead.
                    if (index == 0)
                        focusNextRow = this[index + 1];
                    else
                        focusNextRow = this[index - 1];
                }
            }

            poolTable.Rows.Remove(currentRow.PoolRow);
            base.Remove(currentRow);
            RaiseRowsChanged();

            if (focusNextRow != null)
                focusNextRow.SetFocusToFirstField();
            else
                TableField.Document.SetFocusToLastField();
        }

        private int GetIndexOfRow(InvoiceTableRow currentRow)
        {
            // Loops over the pool row count but indexes this collection, so both must have the
            // same length.
            for (int i = 0; i < poolTable.Rows.Count; i++)
            {
                if (this[i] == currentRow)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Deletes all rows
        /// </summary>
        public void DeleteAllRows()
        {
            // View rows, pool rows and the list of deleted rows are all cleared, so no deletion is
            // kept after a full clear.
            this.Clear();
            poolTable.Rows.Clear();
            TableField.DeletedRows.Clear();
            RaiseRowsChanged();
            TableField.Document.SetFocusToLastField();
        }

        /// <summary>
        /// Adds a row at the end (append)
        /// </summary>
        public InvoiceTableRow AddRow()
        {
            var newpoolTableRow = CreatePoolRow();
            poolTable.Rows.Add(newpoolTableRow);
            var row = CreateRow(newpoolTableRow);
            base.Add(row);

            RaiseRowsChanged();

            row.SetFocusToFirstField();

            return row;
        }

        /// <summary>
        /// Raises the RowsChanged event
        /// </summary>
        private void RaiseRowsChanged()
        {
            if (RowsChanged != null)
                RowsChanged(this, new EventArgs());
        }

        private TableRow CreatePoolRow()
        {
            return new TableRow(pool);
        }

        private int GetPoolRowIndex(TableRow poolRow)
        {
            int index = 0;
            foreach (TableRow item in poolTable.Rows)
            {
                if (item == poolRow)
                    break;

                index++;
            }
            return index;
        }

        private InvoiceTableRow CreateRow(TableRow poolRow)
        {
            var row = new InvoiceTableRow(services, this, poolRow, headers, secondLineHeaders);

            foreach (BusinessField field in row.Fields)
            {
                // New rows are flagged as added at run time and taken out of the tab order; only
                // focus calls reach them.
                field.DynamicallyAdded = true;
                field.IsTabStop = false;
            }
            foreach (BusinessField field in row.SecondLineFields)
            {
                field.DynamicallyAdded = true;
                field.IsTabStop = false;
            }

            return row;
        }
    }
}
