// BusinessDataGrid stands in no folder; written from its callers: the amount and tax grids derive
// from it, FieldRow, FieldCell and its subclasses, the invoice table header, the business application's
// row commands and the validation module's behaviours use it. It wraps a WPF DataGrid over one table
// of the document's data pool: one FieldRow per table row, one FieldCell per visible column.
namespace Lorvidex.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using DalmeVia.Common;
    using DrabeTix.Data.Xml;
    using DrabeTix.Runtime.Link;
    using Microsoft.Practices.Unity;
    using ComboBoxItem = DalmeVia.Common.ComboBoxItem;
    using Field = DrabeTix.Data.Xml.Field;
    using Table = DrabeTix.Data.Xml.Table;

    public class BusinessDataGrid : XmlBusinessField
    {
        /// <summary>The brushes of a debit (S) and a credit (H) sign flag, and of the selected row.</summary>
        public static Brush soll = Brushes.LightSalmon;
        public static Brush haben = Brushes.LightGreen;
        public static Brush selectedrow = Brushes.LightSteelBlue;

        public Brush bgOk = Brushes.White;
        public Brush bgEr = Brushes.MistyRose;
        public Brush stateOk = Brushes.Transparent;
        public Brush stateError = Brushes.Red;

        public DataGrid mygrid;
        public ObservableCollection<FieldRow> rows = new ObservableCollection<FieldRow>();
        /// <summary>The data source names of the shown columns, in their order.</summary>
        public List<string> columns = new List<string>();
        protected List<string> hiddenamountcolumns = new List<string>();
        /// <summary>The entries of the combo box columns, by column name.</summary>
        public Dictionary<string, ObservableCollection<ComboBoxItem>> listcolumns = new Dictionary<string, ObservableCollection<ComboBoxItem>>();
        /// <summary>The most rows the grid takes; 0 for a grid of fixed rows, -1 for no limit.</summary>
        public int maxrows = -1;
        /// <summary>The rows deleted since the table was filled, for the learning's negative samples.</summary>
        public List<FieldRow> DeletedRows = new List<FieldRow>();
        public bool emptytable;
        public bool isBobInvoice;
        public bool isInvoiceClassic;
        public Tracer trace = new Tracer(typeof(BusinessDataGrid));

        protected BobFieldRuleTransform bfrt;
        protected FieldCell currentfieldcell;
        protected DataGridCell colorRefreshdgc;
        protected FieldCell colorRefreshfc;
        protected bool onloading;

        public BusinessDataGrid(IUnityContainer services, BusinessDocument parent, Field model, DalmeVia.Common.OutputField outputField)
            : base(services, parent, null, model, outputField)
        {
            ProjectDescriptor current = ProjectManager.Instance.CurrentProject;
            OutputChannel channel = current == null || current.Project == null ? null : current.Project.OutputChannels.FirstOrDefault();
            if (channel != null && ProjectManager.Instance.NormFieldManager != null)
            {
                bfrt = new BobFieldRuleTransform(ProjectManager.Instance.NormFieldManager, channel.Strategy.Cultures);
            }
            isBobInvoice = channel != null && channel.Strategy is InvoiceDocumentTypeStrategy;
            ShowTable = true;
            onloading = true;
            try
            {
                fillDataTable();
            }
            finally
            {
                onloading = false;
            }
            emptytable = rows.All(r => r.emptyrow);
        }

        public string TableName { get; set; }

        public bool ShowTable { get; set; }

        public virtual void CreateColumns(DataGrid datagrid)
        {
        }

        public virtual void fillDataTable()
        {
            fillDataTable(Model as Table, outputField as OutputGroup);
        }

        /// <summary>
        /// One FieldRow per row of the table, one FieldCell per visible column of the group; a
        /// column the row lacks is added to it empty.
        /// </summary>
        protected void fillDataTable(Table table, OutputGroup group)
        {
            rows.Clear();
            columns.Clear();
            if (table == null || group == null)
            {
                return;
            }
            List<OutputField> visible = group.Fields.Where(f => f.PresentationProperties.Visible && !(f is OutputGroup)).ToList();
            columns.AddRange(visible.Select(f => f.DataSourceField.Name));
            int index = 0;
            foreach (TableRow row in table.Rows)
            {
                FieldRow fieldRow = new FieldRow(this) { drow = row, RowIndex = index++ };
                foreach (OutputField column in visible)
                {
                    string name = column.DataSourceField.Name;
                    IField cellField = row.Fields[name];
                    if (cellField == null)
                    {
                        cellField = new Field(table.OwnerDataPool, name);
                        row.Fields.Add(cellField);
                    }
                    bool notNull = column.CommonProperties.NotNull;
                    FieldCell cell;
                    if (column.DataSourceField.DataType == DalmeVia.Common.DataType.Boolean)
                    {
                        cell = new FieldCellBool(cellField, fieldRow, this, notNull);
                    }
                    else if (listcolumns.ContainsKey(name))
                    {
                        cell = new FieldCellList(cellField, fieldRow, this, notNull, null);
                    }
                    else
                    {
                        cell = new FieldCell(cellField, fieldRow, this, notNull);
                    }
                    fieldRow.cells.Add(cell);
                }
                rows.Add(fieldRow);
            }
        }

        public virtual string RowCount
        {
            get { return rows.Count.ToString(); }
        }

        public virtual bool HasColumns
        {
            get { return columns.Count > 0; }
        }

        /// <summary>The messages of the cells whose value failed, by "Table[row].Column".</summary>
        public virtual Dictionary<string, string> GetAllErrors()
        {
            Dictionary<string, string> errors = new Dictionary<string, string>();
            for (int r = 0; r < rows.Count; r++)
            {
                foreach (FieldCell cell in rows[r].cells)
                {
                    if (cell.VerifyResult != null && !cell.VerifyResult.Success)
                    {
                        errors[Model.Name + "[" + r + "]." + cell.Field.Name] = cell.VerifyResult.Message;
                    }
                }
            }
            return errors;
        }

        /// <summary>Adds a row; of the grids only the tax grid takes new rows.</summary>
        public virtual FieldRow AddRow(int offsetFromCurrentO)
        {
            return null;
        }

        public virtual FieldCell GetFieldCell(IField fld)
        {
            return rows.SelectMany(r => r.cells).FirstOrDefault(c => c.Field == fld);
        }

        /// <summary>Whether the output field of the column is mandatory.</summary>
        protected bool GetColumnNotNull(string columnName)
        {
            OutputGroup group = outputField as OutputGroup;
            OutputField column = group == null ? null : group.Fields.FirstOrDefault(f => f.Name == columnName || f.DataSourceField.Name == columnName);
            return column != null && column.CommonProperties.NotNull;
        }

        /// <summary>A text column bound to the row's cell of that index.</summary>
        protected void createDefaultColumn(int index, OutputField field, string label)
        {
            if (mygrid == null)
            {
                return;
            }
            mygrid.Columns.Add(new DataGridTextColumn
            {
                Header = label,
                SortMemberPath = field.DataSourceField.Name,
                Binding = new Binding("cells[" + index + "].MyValue") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus },
                IsReadOnly = field.PresentationProperties.ReadOnly
            });
        }

        /// <summary>A combo box column over the output field's entries.</summary>
        protected void createComboBoxColumn(int index, OutputField field, string label)
        {
            ObservableCollection<ComboBoxItem> items = new ObservableCollection<ComboBoxItem>(
                field.PresentationProperties.ComboBoxSettings == null ? Enumerable.Empty<ComboBoxItem>() : field.PresentationProperties.ComboBoxSettings.List);
            listcolumns[field.DataSourceField.Name] = items;
            if (mygrid == null)
            {
                return;
            }
            mygrid.Columns.Add(new DataGridComboBoxColumn
            {
                Header = label,
                SortMemberPath = field.DataSourceField.Name,
                ItemsSource = items,
                DisplayMemberPath = "Value",
                SelectedValuePath = "Value",
                SelectedValueBinding = new Binding("cells[" + index + "].MyValue") { Mode = BindingMode.TwoWay }
            });
        }

        /// <summary>The combo box columns take their entries again.</summary>
        protected void RefreshComboBoxColumns(DataGrid datagrid)
        {
            foreach (DataGridComboBoxColumn column in datagrid.Columns.OfType<DataGridComboBoxColumn>())
            {
                ObservableCollection<ComboBoxItem> items;
                if (listcolumns.TryGetValue(column.SortMemberPath, out items))
                {
                    column.ItemsSource = items;
                }
            }
        }

        /// <summary>The grid is as high as its rows, within the rows it may take.</summary>
        protected void setTableHeight()
        {
            if (mygrid != null)
            {
                mygrid.MaxHeight = double.PositiveInfinity;
                SendPropertyChanged("RowCount");
            }
        }

        /// <summary>The cell of the grid's row and column, or null while it is not generated.</summary>
        public DataGridCell GetCell(DataGrid grid, int row, int column)
        {
            if (grid == null || row < 0 || row >= grid.Items.Count || column < 0 || column >= grid.Columns.Count)
            {
                return null;
            }
            DataGridRow gridRow = grid.ItemContainerGenerator.ContainerFromIndex(row) as DataGridRow;
            if (gridRow == null)
            {
                return null;
            }
            FrameworkElement content = grid.Columns[column].GetCellContent(gridRow);
            return content == null ? null : content.Parent as DataGridCell;
        }

        public TextBox GetTextBox(DataGrid grid, int row, int column)
        {
            DataGridCell cell = GetCell(grid, row, column);
            return cell == null ? null : cell.Content as TextBox;
        }

        public TextBlock GetTextBlock(DataGrid grid, int row, int column)
        {
            DataGridCell cell = GetCell(grid, row, column);
            return cell == null ? null : cell.Content as TextBlock;
        }

        /// <summary>The cell of the grid's current row and column, or the last one edited.</summary>
        public FieldCell GetCurrentFieldCell()
        {
            if (mygrid != null && mygrid.CurrentColumn != null)
            {
                FieldRow row = mygrid.CurrentItem as FieldRow;
                int column = mygrid.Columns.IndexOf(mygrid.CurrentColumn);
                if (row != null && column >= 0 && column < row.cells.Count)
                {
                    currentfieldcell = row.cells[column];
                }
            }
            return currentfieldcell;
        }

        /// <summary>The sign flag of the cell's row: true for a debit (S).</summary>
        public bool ItemSignflag(IField field)
        {
            FieldRow row = rows.FirstOrDefault(r => r.cells.Any(c => c.Field == field));
            FieldCell flag = row == null ? null : row.GetFieldCell("ItemSignFlag");
            return flag != null && flag.Field.Value == DebitSign;
        }

        public void SetCheckResultError(string column, int row, string message)
        {
            FieldCell cell = CellAt(column, row);
            if (cell != null)
            {
                cell.VerifyResult = new ValueVerifyResult(cell.Field.Value, false, message);
            }
        }

        public void SetCheckResultSuccess(string column, int row, string message)
        {
            FieldCell cell = CellAt(column, row);
            if (cell != null)
            {
                cell.VerifyResult = new ValueVerifyResult(cell.Field.Value, true, message);
            }
        }

        private FieldCell CellAt(string column, int row)
        {
            return row < 0 || row >= rows.Count ? null : rows[row].GetFieldCell(column);
        }

        /// <summary>The scripting extensions see a cell's change as a change of the cell's field.</summary>
        public void FieldChangedScriptingExtension(string oldValue, FieldCell cell)
        {
            if (DisableScripting)
            {
                return;
            }
            try
            {
                scriptingService.SendFieldChanged(Document, cell.Field, oldValue);
            }
            catch (ScriptingException se)
            {
                ((BusinessApplication)Document.Root.Application).RejectInternalNextData(se.Message, 2);
            }
        }

        /// <summary>The value the scripting extensions show for the cell.</summary>
        public string FieldToShowScriptingExtension(FieldCell cell)
        {
            if (DisableScripting)
            {
                return cell.Field.Value;
            }
            try
            {
                return scriptingService.SendFieldToShow(Document, cell.Field) ?? cell.Field.Value;
            }
            catch (ScriptingException se)
            {
                ((BusinessApplication)Document.Root.Application).RejectInternalNextData(se.Message, 2);
                return cell.Field.Value;
            }
        }

        /// <summary>The table is empty again, or not any more: the views show it.</summary>
        public void changeemptytable()
        {
            emptytable = rows.All(r => r.emptyrow);
            SendPropertyChanged("emptytable");
        }

        /// <summary>
        /// Deletes the current row (or, with all, every row) from the grid and the pool's table.
        /// </summary>
        public void DeleteRow(bool all)
        {
            Table table = Model as Table;
            List<FieldRow> doomed = all ? rows.ToList() : new List<FieldRow>();
            if (!all)
            {
                FieldCell cell = GetCurrentFieldCell();
                if (cell != null)
                {
                    doomed.Add(cell.FieldRow);
                }
            }
            foreach (FieldRow row in doomed)
            {
                rows.Remove(row);
                DeletedRows.Add(row);
                if (table != null)
                {
                    table.Rows.Remove(row.drow);
                }
                row.Terminate();
            }
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].RowIndex = i;
            }
            currentfieldcell = null;
            changeemptytable();
            setTableHeight();
            SendPropertyChanged("rows");
        }

        /// <summary>The view's grid is loaded: the columns are made and the rows shown.</summary>
        public void OnUILoaded(DataGrid grid, double height)
        {
            mygrid = grid;
            if (grid == null)
            {
                return;
            }
            CreateColumns(grid);
            grid.ItemsSource = rows;
            RefreshComboBoxColumns(grid);
            setTableHeight();
        }

        public void OnUIUnloaded()
        {
            mygrid = null;
        }

        /// <summary>Up and Down move between the rows; true when the grid took the key.</summary>
        public bool MoveFocusHandling(Key key)
        {
            if (mygrid == null || (key != Key.Up && key != Key.Down))
            {
                return false;
            }
            int row = mygrid.Items.IndexOf(mygrid.CurrentItem) + (key == Key.Down ? 1 : -1);
            if (row < 0 || row >= mygrid.Items.Count)
            {
                return false;
            }
            mygrid.CurrentCell = new DataGridCellInfo(mygrid.Items[row], mygrid.CurrentColumn ?? mygrid.Columns.FirstOrDefault());
            return true;
        }

        /// <summary>The grid takes the focus, in its first cell or, coming back, in its last.</summary>
        public void SetFocus(bool byEnter, bool last)
        {
            if (mygrid == null || mygrid.Items.Count == 0 || mygrid.Columns.Count == 0)
            {
                SetFocus();
                return;
            }
            int row = last ? mygrid.Items.Count - 1 : 0;
            mygrid.CurrentCell = new DataGridCellInfo(mygrid.Items[row], mygrid.Columns[last ? mygrid.Columns.Count - 1 : 0]);
            mygrid.Focus();
        }
    }
}
