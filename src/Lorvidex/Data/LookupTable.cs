/*
 * Shows a lookup table in a grid and lets the user pick one row from it. The constructor reads the
 * saved visible columns and maximum hits for the lookup ID from the settings. Init wires the grid
 * handlers, loads the header labels and calls prepareGrid(). That call keeps the old filter row,
 * loads a new table through scv.GetLookupTable, and puts an editable filter row at index 0. Its
 * cells, plus the company code and system values given to setCCandSystem, become the
 * EXTFIELD/EXTVALUE filter for the next load. Column choices from the header context menu and the
 * hit limit are saved per lookup ID, and SelectedRow returns the chosen row by column name.
 */
using almt.Data;
using BobFunctions.Serialization;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Norm;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

namespace Lorvidex.Data
{
	/// <summary>
	/// Table of Vendor
	/// </summary>
	public partial class LookupTable : Form
    {
        /// <summary>
        /// Datatable as data source for vendor table
        /// </summary>
        public DataTable VendorTable { get; private set; } = new DataTable();
        /// <summary>
        /// List of forbidden dataCOlumns
        /// </summary>
        List<string> forbiddenCols = new List<string>() { "Id" };
        /// <summary>
        /// Before a reload, these hold the previous table's columns and first row (the filter row),
        /// so that the values typed there carry over into row 0 of the new table.
        /// </summary>
        private DataRow filterRow;
        private DataColumnCollection filterColumns;
        /// <summary>
        /// An empty string means the filter is not applied; setCCandSystem sets both, and getFilter
        /// adds them as COMPANYCODE and SYSTEM rows.
        /// </summary>
        private string ccFilter = "";
        private string sysFilter = "";
        /// <summary>
        /// Maps a lookup column name to the field label, filled by loadHeaderTranslation; it
        /// supplies header and menu text and is searched in reverse when a menu item is toggled.
        /// </summary>
        Dictionary<string, string> headerTranslation = new Dictionary<string, string>();
        /// <summary>
        /// Columns the user chose for this lookup ID; an empty list makes prepareGrid show every
        /// column except the forbidden ones.
        /// </summary>
        List<string> visibleCols;
        /// <summary>
        /// Last cell the mouse entered, set by CellMouseEnter; it starts as column 0, row 1, and
        /// the double-click and row-enter handlers read its row index instead of the current cell.
        /// </summary>
        System.Windows.Forms.DataGridViewCellEventArgs ml;
        SapConnectorValidation scv;
        /// <summary>
        /// True while Init builds the grid, so the CheckedChanged events raised when fillContext
        /// sets menu checks change neither columns nor settings.
        /// </summary>
        bool onLoad;
        System.Windows.Forms.DataGridViewRow selected;
        /// <summary>
        /// Lookup ID to comma-joined visible column names, kept in the VisibleColumnsDictionary
        /// setting.
        /// </summary>
        Dictionary<string, string> vc = new Dictionary<string, string>();
        /// <summary>
        /// Lookup ID to maximum number of rows, kept in the MaxHitsDictionary setting.
        /// </summary>
        Dictionary<string, int> mh = new Dictionary<string, int>();
        XmlBusinessField xbf;
        OutputField of;
        string lookupID = "";
        
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="bField"></param>
        /// <param name="scv"></param>
        /// <param name="ci"></param>
        public LookupTable(BusinessField bField, SapConnectorValidation scv, CultureInfo ci)
        {
            // xbf is null when the field is not an XmlBusinessField; that turns off the resource
            // header texts and the field values sent with the lookup.
            of = bField.outputField;
            this.xbf = bField as XmlBusinessField;
            string id = of.PresentationProperties.LookupListSettings.LookupID;
            // The culture is set on the calling thread before InitializeComponent, so
            // ApplyResources picks the texts for ci; it stays set on that thread after this form.
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            InitializeComponent();
            this.scv = scv;
            numericUpDown1.ValueChanged += numericUpDown1_ValueChanged;
            dataGridView1.DoubleClick += dataGridView1_DoubleClick;
            dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
            this.groupBox1.Text = bField.Name;
            try
            {
                // If reading or deserializing the setting throws, the empty dictionary from the
                // field initializer stays in use.
                vc = Lorvidex.Data.Properties.Settings.Default.VisibleColumnsDictionary.Deserialize<Dictionary<string, string>>();
            } catch (Exception)
            {
            }
            try
            {
                mh = Lorvidex.Data.Properties.Settings.Default.MaxHitsDictionary.Deserialize<Dictionary<string, int>>();
            }
            catch (Exception)
            {
            }
            // A known ID gets its comma-separated column names split into a list; an unknown ID
            // gets an empty entry and an empty list, which means all columns show.
            if (vc.ContainsKey(id))
            {
                visibleCols = new List<string>(vc[id].Split(','));
            } else
            {
                vc.Add(id, "");
                visibleCols = new List<string>();
            }
            if (mh.ContainsKey(id))
            {
                numericUpDown1.Value = mh[id];
            } else
            {
                // 100 hits is the default for a lookup ID with no saved value.
                mh.Add(id, 100);
                numericUpDown1.Value = 100;
            }
           
            ml = new DataGridViewCellEventArgs(0, 1);
            this.lookupID = id;
            // With no ID the window title keeps no suffix; lookupID is still "" and is used as the
            // key and passed to the lookup call.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            this.Text = this.Text +": " +id;
        }

        /// <summary>
        /// Row 0 is the filter row, so OK is enabled only for a selected row at index 1 or higher.
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            //hide Select if header is selected
            if (this.dataGridView1.SelectedRows.Count > 0 && this.dataGridView1.SelectedRows[0].Index > 0)
            {
                button1.Enabled = true;
            } else
            {
                button1.Enabled = false;
            }
        }

        /// <summary>
        /// INit function
        /// </summary>
        /// <returns></returns>
        public bool Init()
        {
            // Set before any menu items exist and cleared at the end, so the item checks set in
            // fillContext are ignored.
            onLoad = true;
            dataGridView1.DataSource = null;
            // The grid must be writable so the filter row can be typed into; RowEnter makes the
            // data rows read-only again.
            dataGridView1.ReadOnly = false;
            dataGridView1.Click += dataGridView1_Click;
            dataGridView1.RowEnter += dataGridView1_RowEnter;
            VisibleChanged += VendorSearch_VisibleChanged;
            dataGridView1.CellMouseEnter += dataGridView1_CellMouseEnter;
            dataGridView1.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // Translations must be loaded before prepareGrid, which uses them for header text and
            // menu items.
            loadHeaderTranslation();
            // False when loading threw (after a message box) or when no table is available and no
            // logged-in connection exists.
            var ret = prepareGrid();
            onLoad = false;
            return ret;
        }

        /// <summary>
        /// Click handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_Click(object sender, EventArgs e)
        {
        }

        void dataGridView1_DoubleClick(object sender, EventArgs e)
        {
            // Uses the row under the mouse; the filter row (0) and the header row (-1) do nothing,
            // so a double-click on a data row picks it and hides the form with OK.
            if (ml.RowIndex > 0)
            {
                selected = dataGridView1.Rows[ml.RowIndex];
                this.DialogResult = DialogResult.OK;
                this.Hide();
            }
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The spinner ranges from 0 to 99999, so the cast to int cannot overflow; each
                // change is saved at once, and a failure to save is ignored.
                mh[lookupID] = (int)((NumericUpDown)sender).Value;
                Lorvidex.Data.Properties.Settings.Default.MaxHitsDictionary = mh.Serialize();
                Lorvidex.Data.Properties.Settings.Default.Save();
            } catch (Exception)
            {
            }
           
        }

        /// <summary>
        /// active cell tracker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // For column or row headers the event reports index -1, which the handlers that read
            // ml treat as not a data row.
            ml = e;
        }

        /// <summary>
        /// Visibility setter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VendorSearch_VisibleChanged(object sender, EventArgs e)
        {
            // Each time the form is shown, row 0 gets the filter label and a light green
            // background again.
            if (Visible)
            {
                if (dataGridView1.Rows.Count > 0)
                {
                    dataGridView1.Rows[0].HeaderCell.Value = Lorvidex.Data.Properties.Resources.filter;
                    foreach (DataGridViewCell dataGridViewCell in dataGridView1.Rows[0].Cells)
                    {
                        DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle
                        {

                            BackColor = Color.LightGreen
                        };
                        dataGridViewCell.Style = dataGridViewCellStyle;
                    }
                }
            }
        }

        /// <summary>
        /// Row enter handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (dataGridView1.Visible)
            {
                // With the mouse on the filter row, its cells become editable and selection
                // switches to single cells so one value can be typed.
                if (ml.RowIndex == 0)
                {
                    dataGridView1.Rows[0].ReadOnly = false;
                    foreach (DataGridViewCell dataGridViewCell in dataGridView1.Rows[0].Cells)
                    {
                        dataGridViewCell.ReadOnly = false;
                    }
                    dataGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
                    return;
                }
                // For a data row, selection goes back to whole rows and the row under the mouse is
                // selected.
                if (ml.RowIndex > 0 && ml.RowIndex < dataGridView1.Rows.Count)
                {
                    dataGridView1.Rows[e.RowIndex].ReadOnly = true;
                    dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                    dataGridView1.Rows[ml.RowIndex].Selected = true;
                }
            }
        }

        /// <summary>
        /// OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // The designer gives this button DialogResult.OK; when no row is selected, selected
            // becomes null and SelectedRow is empty.
            if (dataGridView1.SelectedRows.Count > 0)
            {
                selected = dataGridView1.SelectedRows[0];
                return;
            }
            selected = null;
        }

        /// <summary>
        /// Linear search that returns the first key with that value in enumeration order, or ""
        /// when none matches.
        /// </summary>
        private string GetKeyByValue(Dictionary<string, string> dict, string value)
        {
            string ret = "";
            foreach (KeyValuePair<string, string> entry in dict)
            {
                if (entry.Value == value)
                {
                    ret = entry.Key;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Header click -> column visibility setter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmi_CheckedChanged(object sender, EventArgs e)
        {
            if (!onLoad)
            {
                ToolStripMenuItem item = (ToolStripMenuItem)sender;
                if (item.Text.Length > 0)
                {
                    // Menu text may be a translated label, so it is mapped back to the column
                    // name; for example, with COL1→"Label 1", clicking "Label 1" toggles COL1,
                    // while an untranslated caption is used as it stands.
                    string tstring = !headerTranslation.ContainsValue(item.Text) ? item.Text : GetKeyByValue(headerTranslation, item.Text);
                    // Only two cases act: a listed column that was unchecked is removed, and an
                    // unlisted column that was checked is added. The checks that fillContext sets
                    // to match visibleCols fall into neither case.
                    if (visibleCols.Contains(tstring))
                    {
                        if (!item.Checked)
                        {
                            visibleCols.Remove(tstring);
                            dataGridView1.Columns[tstring].Visible = false;
                            // Rebuilds visibility and the menu without inserting a second filter
                            // row. Checking one column while the list is empty leaves only that
                            // column shown; unchecking the last one shows all again.
                            prepareGrid(VendorTable, insertFilterRow: false);
                            // Saves the whole dictionary, so the choices for other lookup IDs are
                            // kept.
                            vc[lookupID] = string.Join(",", visibleCols.ToArray());
                            Lorvidex.Data.Properties.Settings.Default.VisibleColumnsDictionary = vc.Serialize();
                            Lorvidex.Data.Properties.Settings.Default.Save();
                        }
                        return;
                    }
                    if (item.Checked)
                    {
                        visibleCols.Add(tstring);
                        dataGridView1.Columns[tstring].Visible = true;
                        prepareGrid(VendorTable, insertFilterRow: false);
                        vc[lookupID] = string.Join(",", visibleCols.ToArray());
                        Lorvidex.Data.Properties.Settings.Default.VisibleColumnsDictionary = vc.Serialize();
                        Lorvidex.Data.Properties.Settings.Default.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Refresh button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button3_Click(object sender, EventArgs e)
        {
            // Reloads with the current filter row, hit limit and company code and system filters.
            prepareGrid();
        }

        /// <summary>
        /// The selected line -> row dictionary
        /// </summary>
        public Dictionary<string, string> SelectedRow
        {
            get
            {
                // Holds every cell of the chosen row, hidden columns such as Id included; a DBNull
                // value becomes "", and with nothing selected the dictionary is empty.
                Dictionary<string, string> ret = new Dictionary<string, string>();
                if (selected != null)
                {
                    foreach (DataGridViewCell cell in selected.Cells)
                    {
                        ret.Add(cell.OwningColumn.Name, cell.Value.ToString());
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Values setter
        /// </summary>
        /// <param name="cc"></param>
        /// <param name="sys"></param>
        public void setCCandSystem(string cc, string sys)
        {
            // Only read when the next load builds its filter, so call before Init or before a
            // refresh.
            ccFilter = cc;
            sysFilter = sys;
        }

        /// <summary>
        /// Grid preparation
        /// </summary>
        /// <param name="table"></param>
        /// <param name="insertFilterRow"></param>
        private void prepareGrid(DataTable table, bool insertFilterRow)
        {
            // The blank filter row is inserted into the DataTable itself at position 0, so grid
            // row 0 is the filter row and data starts at row 1.
            if (insertFilterRow)
            {
                // If the load returned a table with no columns, the previous table's columns are
                // added so the filter row still has cells.
                if (filterRow != null && table.Columns.Count == 0)
                {
                    foreach (DataColumn col in filterColumns)
                    {
                        table.Columns.Add(col.ColumnName);
                    }
                }
                DataRow row = table.NewRow();
                if (filterRow != null)
                {
                    // Previous filter values are copied by column position; DBNull cells are not
                    // strings and stay empty.
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        if (filterRow[i].GetType() == typeof(string))
                        {
                            row[i] = filterRow[i].ToString();
                        }
                    }
                }
                table.Rows.InsertAt(row, 0);
            }
            if (dataGridView1.Rows.Count > 0)
            {
                // Marks the filter row with a custom header cell, the filter label, a green
                // background and editable cells.
                dataGridView1.Rows[0].HeaderCell = new Lorvidex.Data.UI.Business.MyRowHeaderCell
                {

                    Value = Lorvidex.Data.Properties.Resources.filter
                };
                foreach (DataGridViewCell dataGridViewCell in dataGridView1.Rows[0].Cells)
                {
                    DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle
                    {

                        BackColor = Color.LightGreen
                    };
                    dataGridViewCell.Style = dataGridViewCellStyle;
                    dataGridViewCell.ReadOnly = false;
                }
            }
            fillContext(table);
            _ = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0];
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                column.HeaderCell.ContextMenuStrip = contextMenuStrip1;
                string s = column.HeaderCell.OwningColumn.Name;
                if (headerTranslation.ContainsKey(s))
                {
                    column.HeaderCell.Value = headerTranslation[s];
                }
                // A column is hidden when forbidden (Id), or when the user list is not empty and
                // lacks it; otherwise it is shown.
                if (forbiddenCols.Contains(s) || !visibleCols.Contains(s) && visibleCols.Count > 0)
                {
                    column.Visible = false;
                } else
                {
                    column.Visible = true;
                    if (xbf != null)
                    {
                        // A non-empty resource for model name, table name and column name replaces
                        // any header text set from the translation above.
                        string key = "PredefField_" + xbf.Document.Model.Name + "_" + table.TableName + "_" + column.Name;
                        string value = Lorvidex.Data.Properties.Resources.ResourceManager.GetString(key);
                        if (!string.IsNullOrEmpty(value))
                        {
                            column.HeaderText = value;
                        }
                    }
                }
            }
        }

        private void fillContext(DataTable table)
        {
            // Items are rebuilt from the table on every call; each non-forbidden column gets one
            // item, checked when its caption is in visibleCols.
            contextMenuStrip1.ShowCheckMargin = true;
            contextMenuStrip1.Items.Clear();
            foreach (DataColumn dataColumn in table.Columns)
            {
                if (!forbiddenCols.Contains(dataColumn.ColumnName))
                {
                    string s = headerTranslation.ContainsKey(dataColumn.Caption) ? headerTranslation[dataColumn.Caption] : dataColumn.Caption;
                    ToolStripMenuItem item = (ToolStripMenuItem)contextMenuStrip1.Items.Add(s);
                    item.CheckOnClick = true;
                    item.CheckedChanged += tsmi_CheckedChanged;
                    if (visibleCols.Contains(dataColumn.Caption))
                    {
                        item.Checked = true;
                    } else
                    {
                        item.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the lookup table and prepares the grid
        /// </summary>
        /// <returns></returns>
        private bool prepareGrid()
        {
            // The current first row is the filter row of the last load; it is kept before
            // VendorTable is replaced so prepareGrid(table, true) can copy its values.
            if (VendorTable.Rows.Count > 0)
            {
                filterColumns = VendorTable.Columns;
                filterRow = VendorTable.Rows[0];
            }
            try
            {
                // On failure the messages of the whole inner exception chain are shown, one per
                // line, VendorTable is left as it was, and false is returned.
                VendorTable = loadVendorTable();
            } catch (Exception e)
            {
                string s = e.Message;
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                    s = s + "\n" + e.Message;
                }
                System.Windows.MessageBox.Show(s, "Lookup table " + lookupID, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            // Reads as (scv != null && scv.LoggedIn) || VendorTable != null; a null result with a
            // logged-in connection becomes an empty table.
            if (scv != null && scv.LoggedIn || VendorTable != null)
            {
                if (VendorTable == null)
                {
                    VendorTable = new DataTable();
                }
                dataGridView1.DataSource = VendorTable;
                prepareGrid(VendorTable, true);
                if (dataGridView1.Rows.Count > 0)
                {
                    // Freezing keeps the filter row on top while the data rows scroll.
                    dataGridView1.Rows[0].Frozen = true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the string-typed cells of grid row 0 into a new row of VendorTable by column
        /// name, then sets COMPANYCODE and SYSTEM when those filters are set; the DataRow indexer
        /// throws if those columns are missing.
        /// </summary>
        private DataRow getFilterRow()
        {
            DataRow row = VendorTable.NewRow();

            foreach (DataGridViewCell cell in dataGridView1.Rows[0].Cells)
            {
                if (cell.ValueType == typeof(string))
                {
                    row[cell.OwningColumn.Name] = cell.Value.ToString();
                }
            }
            if (ccFilter.Length > 0)
            {
                row["COMPANYCODE"] = ccFilter;
            }
            if (sysFilter.Length > 0)
            {
                row["SYSTEM"] = sysFilter;
            }
            return row;
        }

        private DataTable loadVendorTable()
        {
            // The spinner value limits the rows returned.
            int maxRows = (int)numericUpDown1.Value;
            DataTable filter = getFilter();
            int docID = 0;
            string txID = "";
            Dictionary<string, string> valfields = new Dictionary<string, string>();

            // docID, txID and valfields stay 0, "" and empty unless the field's data provider
            // reports a document ID; if that ID does not parse, docID stays 0.
            if (xbf != null)
            {
                FlowDataProvider flowDataProvider = xbf.Document.Root.DataContext.DataProvider.Model as FlowDataProvider;
                if (flowDataProvider != null && flowDataProvider.HasDocID)
                {
                    int.TryParse(flowDataProvider.DocID, out docID);
                    txID = xbf.Model.Name;
                    GetAllFieldValues(xbf, ref valfields);
                }
            }
            return scv.GetLookupTable(lookupID, maxRows, onlyEditable: false, filter, docID, txID, valfields);
        }

        private void GetAllFieldValues(XmlBusinessField oxbf, ref Dictionary<string, string> valfields)
        {
            // The application type decides the separator used for names of lookup address fields.
            DrabeTix.Runtime.Base.ApplicationType ApplicationType = (DrabeTix.Runtime.Base.ApplicationType)oxbf.Document.Root.DataContext.Model.ApplicationType;
            foreach (BusinessField axbf in oxbf.Document.VisibleFieldList)
            {
                XmlBusinessField oaxbf = axbf as XmlBusinessField;
                if (oaxbf != null)
                {
                    // The field being looked up is skipped, so only the other visible fields send
                    // their values.
                    if (oaxbf != oxbf)
                    {
                        string Typ = oaxbf.GetType().Name;
                        Field xbo;
                        string Name;
                        string Sep; 
                        // Dispatches on the runtime type name: plain and tax grids send nothing,
                        // amount grids send their visible sub-fields, and lookup address fields
                        // send a path name.
                        switch (Typ)
                        {
                            case "BusinessTaxDataGrid":
                                continue;
                            case "BusinessDataGrid":
                                continue;
                            case "BusinessAmountDataGrid":
                                string baseName = oaxbf.Model.Name;
                                foreach (OutputField og in ((OutputGroup)oaxbf.OutputField).Fields)
                                {
                                    if (og.PresentationProperties.Visible && !(og is OutputGroup))
                                    {
                                        // Names read as grid name, a hyphen, then the sub-field
                                        // name, for example "Amounts-Net" for sub-field Net of
                                        // grid Amounts.
                                        string name = baseName + "-" + og.DataSourceField.Name;
                                        IField tf = oaxbf.Model.Fields[og.DataSourceField.Name];
                                        valfields.Add(name, tf.Value);
                                    }
                                }
                                continue;
                            case "LookupAddressBusinessField":
                                Name = oaxbf.Model.Name;
                                xbo = oaxbf.Model;
                                Sep = "";
                                if (ApplicationType == DrabeTix.Runtime.Base.ApplicationType.InvoiceCenter) Sep = "-";
                                // Walks up the parent fields below the document and prefixes each
                                // name, so City under Address becomes "Address-City" for
                                // InvoiceCenter and "AddressCity" otherwise.
                                while (xbo.ParentNode != null && xbo.ParentNode is Field && !(xbo.ParentNode is Document))
                                {
                                    xbo = (Field)xbo.ParentNode;
                                    Name = xbo.Name + Sep + Name;
                                }
                                valfields.Add(Name, oaxbf.Model.Value);
                                continue;
                        }
                        // Any other field type sends model name and value; Dictionary.Add throws
                        // ArgumentException if two fields give the same name.
                        valfields.Add(oaxbf.Model.Name, oaxbf.Model.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Filter rows
        /// </summary>
        /// <returns></returns>
        private DataTable getFilter()
        {
            // The filter is a two-column table of field name and value pairs that is passed to the
            // lookup call.
            DataTable ret = new DataTable();
            ret.Columns.Add(new DataColumn("EXTFIELD"));
            ret.Columns.Add(new DataColumn
            {

                ColumnName = "EXTVALUE"
            });
            if (dataGridView1.Rows.Count > 0)
            {
                foreach (DataGridViewCell cell in dataGridView1.Rows[0].Cells)
                {
                    // Empty filter cells are left out, so an empty filter row sends no grid
                    // conditions.
                    if (cell.Value != null && cell.Value.ToString().Length > 0)
                    {
                        // Wildcards become SQL LIKE ones: "AB*?" becomes "AB%_".
                        string sqlval = cell.Value.ToString().Replace('*', '%');
                        sqlval = sqlval.Replace('?', '_');
                        DataRow row = ret.NewRow();
                        row["EXTFIELD"] = cell.OwningColumn.Name;
                        row["EXTVALUE"] = sqlval;
                        ret.Rows.Add(row);
                    }
                }
            }
            // These are added after the grid values, so a COMPANYCODE typed into the filter row
            // and ccFilter both appear as rows.
            if (ccFilter.Length > 0)
            {
                DataRow row2 = ret.NewRow();
                row2["EXTFIELD"] = "COMPANYCODE";
                row2["EXTVALUE"] = ccFilter;
                ret.Rows.Add(row2);
            }
            if (sysFilter.Length > 0)
            {
                DataRow row3 = ret.NewRow();
                row3["EXTFIELD"] = "SYSTEM";
                row3["EXTVALUE"] = sysFilter;
                ret.Rows.Add(row3);
            }
            return ret;
        }
        /// <summary>
        /// Translations
        /// </summary>
        void loadHeaderTranslation()
        {
            // Adds the field's own label for its lookup column, then one entry for each sub-field
            // of a group that has a column and a label; Dictionary.Add throws if two of them name
            // the same column.
            if(of.PresentationProperties.LookupListSettings.Column!=null && !string.IsNullOrEmpty(of.PresentationProperties.Label))
            {
                headerTranslation.Add(of.PresentationProperties.LookupListSettings.Column, of.PresentationProperties.Label);
            }
            OutputGroup og = of as OutputGroup;
            if (og!=null)
            {
                foreach(OutputField cf in og.Fields)
                {
                    if (cf.PresentationProperties.LookupListSettings.Column != null && !string.IsNullOrEmpty(cf.PresentationProperties.Label))
                    {
                        headerTranslation.Add(cf.PresentationProperties.LookupListSettings.Column, cf.PresentationProperties.Label);
                    }
                }
            }
        }
    }
}
