/*
 * Shows the rows of tax blocks as an editable grid, with columns taken from a nested output group.
 * fillDataTable picks the first nested output group as taxgroup and the first Table field in the
 * model as taxfield, sorts the group's fields with TabComparer, and fills the grid through the
 * base class. The other members depend on those two fields being set. AddRow inserts a new row at
 * the same index in taxfield.Rows and in rows, then defers selecting and editing its first cell to
 * the dispatcher. Check results arrive with a 1-based Index and are turned into 0-based row
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;


using DrabeTix.Data.Xml;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using Table = DrabeTix.Data.Xml.Table;

namespace Lorvidex.Data
{
	/// <summary>
	/// Grid for the repeating tax-block table. Its columns come from taxgroup, not from the outer
	/// output group directly.
	/// </summary>
	public class BusinessTaxDataGrid : BusinessDataGrid
    {
        /// <summary>
        /// The first OutputGroup nested in outputField. It is set by fillDataTable and must be set
        /// before CreateColumns, HasColumns, AddRow or the lookup helpers run.
        /// </summary>
        private OutputGroup taxgroup;
        /// <summary>
        /// The first Table field in the model. Its Rows are kept in step with rows, index for
        /// index.
        /// </summary>
        public Table taxfield;

        
        /// <summary>
        /// TableName is looked up under the amount key with "Taxes" appended, and is null if that
        /// resource is missing.
        /// </summary>
        public BusinessTaxDataGrid(IUnityContainer services, BusinessDocument parent, Field model, DalmeVia.Common.OutputField outputField)
            : base(services, parent, model, outputField)
        {
            TableName = Lorvidex.Data.Properties.Resources.ResourceManager.GetString("PredefField_" + ((DataNode)((BusinessDocument)Parent).Model).Name + "_" + this.outputField.Name + "Taxes", this.Document.DisplayCulture);
        }

        /// <summary>
        /// Labels follow the same order as the amount grid: own Label, then resource with "Taxes",
        /// then data source name. ComboBox fields get combo columns; all others get default
        /// columns.
        /// </summary>
        public override void CreateColumns(DataGrid datagrid)
        {
            int i = 0;
            mygrid.Columns.Clear();
            listcolumns.Clear();

            foreach (DalmeVia.Common.OutputField field in taxgroup.Fields)
            {
                if (field.PresentationProperties.Visible)
                {
                    string label = "";
                    if (string.IsNullOrEmpty(field.PresentationProperties.Label))
                    {
                        string po = Lorvidex.Data.Properties.Resources.ResourceManager.GetString("PredefField_" + ((DataNode)((BusinessDocument)Parent).Model).Name + "_" + this.outputField.Name + "Taxes" + field.Name, this.Document.DisplayCulture);
                        if (po != null)
                        {
                            label = po;
                        }
                        else
                        {
                            label = field.DataSourceField.Name;
                        }
                    }
                    else
                    {
                        label = field.PresentationProperties.Label;
                    }

                    if (field.PresentationProperties.ControlType == DalmeVia.Common.ControlType.ComboBox)
                    {
                        createComboBoxColumn(i, field, label);
                    }
                    else
                    {
                        createDefaultColumn(i, field, label);
                    }
                    i++;
                }
            }
        }

        public override void fillDataTable()
        {
            foreach (DalmeVia.Common.OutputField field in ((DalmeVia.Common.OutputGroup)outputField).Fields)
            {
                if (field is DalmeVia.Common.OutputGroup)
                {
                    taxgroup = (OutputGroup)field;
                    break;
                }
            }

            // The sort runs on every fill, so the order of taxgroup.Fields, and with it the order
            // of the columns, follows TabComparer.
            taxgroup.Fields.Sort(new TabComparer(taxgroup.Fields));
            foreach (Field tf in Model.Fields)
            {
                if (tf is Table)
                {
                    taxfield = (Table)tf;
                    break;
                }
            }

            // Fills the base table from the tax table rows, using the tax group's fields as the
            // columns.
            fillDataTable(taxfield, taxgroup);
        }

        /// <summary>
        /// The insert position is worked out from the current cell. With a current row at 2, an
        /// offset of 1 inserts at 3, and a negative offset appends after the last item. Without a
        /// current cell the row goes to 0.
        /// </summary>
        public override FieldRow AddRow(int offsetFromCurrentO)
        {
            trace.Enter(new object[] { "Offset:" + offsetFromCurrentO.ToString() });

            FieldCell fc = GetCurrentFieldCell();
            int i = 0;
            if (fc != null)
            {
                FieldRow currentRow = fc.FieldRow;
                // IndexOf gives -1 if the current row is not in taxfield.Rows. With an offset of 0
                // that yields -1, which is then clamped to 0.
                i = taxfield.Rows.IndexOf(currentRow.drow);
                if (offsetFromCurrentO < 0)
                {
                    i = mygrid.Items.Count;
                }
                else
                {
                    i = i + offsetFromCurrentO;
                }
            }
            if (i < 0)
            {
                i = 0;
            }

            trace.WriteFinest("CommitEdit");
            
            mygrid.CommitEdit();
            mygrid.CommitEdit();

            trace.WriteFinest("CommitEdit end");
            // The new row gets one field per grid column, named after the column's SortMemberPath,
            // with the mandatory state taken from taxgroup.
            TableRow tr = new TableRow(Model.OwnerDataPool);
            FieldRow fieldRow = new FieldRow(this) { drow = tr };
            foreach (DataGridColumn column in mygrid.Columns)
            {
                IField newDataField = new Field(Model.OwnerDataPool, column.SortMemberPath);
                tr.Fields.Add(newDataField);
                bool notnull = GetTaxColumnNotNull(column.SortMemberPath);
                newDataField.State = notnull ? DataState.SuccessMandatory : DataState.Success;

                FieldCell fc2;

                if (column is DataGridCheckBoxColumn)
                {
                    fc2 = new FieldCellBool(newDataField, fieldRow, this, notnull);
                }
                else
                {
                    if (column is DataGridComboBoxColumn)
                    {
                        // A combo cell starts with the value of the first entry in its list, or ""
                        // when the list is empty or missing.
                        newDataField.Value = getComboboxEntry(0, column.SortMemberPath);
                        fc2 = new FieldCellList(newDataField, fieldRow, this, notnull, null);
                    }
                    else
                    {
                        fc2 = new FieldCell(newDataField, fieldRow, this, notnull);
                    }
                }
                fieldRow.cells.Add(fc2);
            }

            // Inserting at the same index in both lists keeps the model rows and the grid rows
            // aligned.
            taxfield.Rows.Insert(i, tr);
            rows.Insert(i, fieldRow);
            SendPropertyChanged("rows");

            ((BusinessApplication)Document.Root.Application).UpdateCanExecuteInvoiceItems();

            // Runs at Input priority, so cell (i, 0) is looked up after the binding change has
            // been handled. When the cell is not found, nothing is selected or edited.
            mygrid.Dispatcher.BeginInvoke(
             System.Windows.Threading.DispatcherPriority.Input,
             new System.Threading.ThreadStart(delegate
             {
                 trace.WriteFinest("Enter delegate");

                 DataGridCell ic = GetCell(mygrid,i,0);
                 
                 if (ic != null)
                 {
                     ic.IsSelected = true;
                     ic.Focus();
                     SendPropertyChanged("rows");

                     trace.WriteFinest("BeginEdit");
                     mygrid.BeginEdit();
                     trace.WriteFinest("BeginEdit end");
                     currentfieldcell = GetCurrentFieldCell();
                     RefreshComboBoxColumns(mygrid);
                 }
                 trace.WriteFinest("Leave delegate");
             })
             );
            // Runs at once, before the deferred selection.
            setTableHeight();
            return trace.Leave(fieldRow);
        }

        public override string RowCount {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// True as soon as one tax group field has presentation properties and is visible.
        /// </summary>
        public override bool HasColumns
        {
            get
            {
                bool r = false;
                foreach (OutputField field in taxgroup.Fields)
                {
                    if (field.PresentationProperties != null && field.PresentationProperties.Visible)
                    {
                        r = true;
                        break;
                    }
                }
                return r;
            }
        }

        /// <summary>
        /// Index is 1-based, so Index 2 marks row 1. The path becomes, for example,
        /// "Amounts.TaxBlocks[1].Rate".
        /// </summary>
        public override void SetCheckResultError(CheckResult checkResult)
        {
            foreach (CheckResult c in checkResult.Subfields)
            {
                if (c.Subfields.Count > 0 && c.Subfields[0].Field == "Amount")
                {
                    SetCheckResultError(c.Field, c.Index - 1, c.Subfields[0].Message);
                    c.Subfields[0].Path = c.Parent.Parent.Field + "." + c.Parent.Field + "[" + (c.Index - 1).ToString() + "]." + c.Field;
                }
            }
        }

        public override void SetCheckResultSuccess(CheckResult checkResult)
        {
            foreach (CheckResult c in checkResult.Subfields)
            {
                if (c.Subfields.Count > 0 && c.Subfields[0].Field == "Amount")
                {
                    SetCheckResultSuccess(c.Field, c.Index - 1, c.Subfields[0].Message);
                    c.Subfields[0].Path = c.Parent.Parent.Field + "." + c.Parent.Field + "[" + (c.Index - 1).ToString() + "]." + c.Field;
                }
            }
        }

        /// <summary>
        /// Keys use the 0-based row and the column Header, for example "Invoice.TaxBlocks[0].Rate".
        /// A duplicate key makes Add throw.
        /// </summary>
        public override Dictionary<string, string> GetAllErrors()
        {
            Dictionary<string, string> allerrors = new Dictionary<string, string>();
            for (int r = 0; r < rows.Count; r++)
            {
                var row = rows[r];
                for (int c = 0; c < row.cells.Count; c++)
                {
                    var cell = row.cells[c];
                    if (!cell.VerifyResult.Success)
                    {
                        allerrors.Add(Model.Name + ".TaxBlocks[" + r + "]." + mygrid.Columns[c].Header, cell.VerifyResult.Message);
                    }
                }
            }
            return allerrors;
        }

        /// <summary>
        /// Matches the output field Name against the column name. The result is false when no field
        /// matches.
        /// </summary>
        private bool GetTaxColumnNotNull(string cname)
        {
            bool rc = false;
            foreach (OutputField f in taxgroup.Fields)
            {
                if (f.Name == cname)
                {
                    rc = f.CommonProperties.NotNull;
                    break;
                }
            }
            return rc;
        }
        /// <summary>
        /// Collects the group numbers read from each row's first field name, then returns the
        /// lowest of 1 to 4 not yet taken, as a string. If 1 and 2 are taken it gives "3"; if all
        /// four are taken it gives null.
        /// </summary>
        private string getFirstUnconnectedTaxGroup()
        {
            List<int> alreadyconnected = new List<int>();
            Regex regex = new Regex("^*([0-9])$");
            foreach (FieldRow frow in rows)
            {
                string numstr = regex.Replace(frow.cells[0].Field.Name, "$1");
                int groupNumber = -1;
                if (int.TryParse(numstr, out groupNumber) && !alreadyconnected.Contains(groupNumber))
                {
                    alreadyconnected.Add(groupNumber);
                }
            }
            for (int i = 1; i <= 4; i++)
            {
                if (!alreadyconnected.Contains(i))
                {
                    return i.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing while onloading is set. Otherwise it blanks the value, zone and sources of
        /// every invisible tax field in every table row that has it.
        /// </summary>
        public void ClearAllInvisibleFileds()
        {

            if (onloading)
            {
                return;
            }

            for (int i = 0; i < taxgroup.Fields.Count; i++)
            {
                if (!taxgroup.Fields[i].PresentationProperties.Visible)
                {
                    string tname = taxgroup.Fields[i].DataSourceField.Name;
                    for (int r = 0; r < taxfield.Rows.Count; r++)
                    {
                        IField field = taxfield.Rows[r].Fields[tname];
                        if (field != null)
                        {
                            field.Value = "";
                            field.Zone = System.Drawing.Rectangle.Empty;
                            field.Sources.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the tax group field with the given name. It returns the Value of that field's
        /// first combo list entry, or "" when the field, its settings or its entries are missing.
        /// </summary>
        private string getComboboxEntry(int index, string colname)
        {
            OutputField field = null;
            for (int i = 0; i < taxgroup.Fields.Count; i++)
            {
                if (taxgroup.Fields[i].Name == colname)
                {
                    field = taxgroup.Fields[i];
                    break;
                }
            }
            string rc = "";
            if (field != null && field.PresentationProperties.ComboBoxSettings != null && field.PresentationProperties.ComboBoxSettings.List.Count > 0)
            {
                rc = field.PresentationProperties.ComboBoxSettings.List[0].Value;
            }

            return rc;
        }
    }
}
