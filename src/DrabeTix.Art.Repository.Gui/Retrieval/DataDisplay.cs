/*
 * Shows repository query results in a details ListView that follows the retrieval settings of an
 * attached Model. Assigning Model subscribes to its SettingsChanged event, and
 * ModelSettings_Changed rebuilds the lists of visible column settings. Display then uses those
 * lists to lay out the columns, queries through Tasks.QueryData, drops rows that fail the class
 * filter, and fills the list, reapplying any earlier column sort. Clicking a column header sorts
 * with ListViewItemComparer and adds an arrow marker to that header. Callers register context menu
 * items whose clicks raise ItemMenuSelected with the integer IDs read from the first column of the
 * selected rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DrabeTix.Art.Repository.Gui.Retrieval {
    public class DataDisplay : UserControl {
        #region ListViewItemComparer Result

        /// <summary>
        /// Order of a column sort, kept in currSortState and passed to ListViewItemComparer.
        /// </summary>
        private enum SortState {
            ascending = 0,
            descending = 1
        }

        /// <summary>
        /// Sorter set on lvResult.ListViewItemSorter by SortItems; it compares two rows by the text
        /// of one column, and column 0 reads the item's own Text because SubItems[0] is the item
        /// itself.
        /// </summary>
        private class ListViewItemComparer : System.Collections.IComparer {
            private readonly SortState sortState;
            private readonly int column;
            private readonly bool isInt;

            public ListViewItemComparer(SortState sortState, int column, bool isInt) {
                this.sortState = sortState;
                this.column = column;
                this.isInt = isInt;
            }

            /// <summary>
            /// Example: cells "9" and "10" give 9 - 10 = -1 when isInt is set, so 9 comes first; as
            /// strings "10" sorts before "9".
            /// </summary>
            public int Compare(object x, object y) {
                ListViewItem xItem = (ListViewItem)x;
                ListViewItem yItem = (ListViewItem)y;
                int result = 0;
                string sItem1 = xItem.SubItems[column].Text;
                string sItem2 = yItem.SubItems[column].Text;
                int iItem1, iItem2;
                if (isInt && int.TryParse(sItem1, out iItem1) && int.TryParse(sItem2, out iItem2)) {
                    // When isInt is set and both cells parse as int, they are compared numerically.
                    // Otherwise, e.g. for the "null" placeholder text, they are compared as strings.
                    result = iItem1 - iItem2;
                }
                else {
                    // Also used when only one of the two cells parses, so a "null" cell is
                    // compared as text against a number.
                    result = string.Compare(sItem1, sItem2);
                }

                // Negating the ascending result reverses the order, so one comparer class serves
                // both directions.
                if (sortState == SortState.descending) {
                    result *= -1;
                }

                return result;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The control starts disabled and stays so until a model with repository info is attached;
        /// the Popup handler enables menu items only while rows are selected.
        /// </summary>
        public DataDisplay() {
            InitializeComponent();
            Enabled = false;
            menuResultItems.Popup += ResultItemsMenu_Popup;
            lvResult.ContextMenu = menuResultItems;
        }

        #endregion

        #region Properties

        public Model Model {
            get {
                return model;
            }
            // Assigning the same instance returns early, so the handler is never subscribed twice;
            // the old model is unsubscribed first so it stops calling back into this control.
            set {
                if (ReferenceEquals(value, model)) {
                    return;
                }
                if (model != null) {
                    model.SettingsChanged -= ModelSettings_Changed;
                }
                model = value;
                Enabled = model != null &&
                          model.RetrievalSettings.RepositoryInfoAvailable();
                if (model != null) {
                    model.SettingsChanged += ModelSettings_Changed;
                }
                // Rebuilds the visible column lists at once, but rows are not requeried until
                // Display is called.
                ModelSettings_Changed(null, null);
            }
        }

        /// <summary>
        /// The class filter
        /// </summary>
        public String ClassFilter {
            get {
                return classFilter;
            }

            // The new filter only affects rows at the next Display, because ApplyClassFilter reads
            // it while querying.
            set {
                classFilter = value;
                labelClassFilter.Text = string.IsNullOrEmpty(classFilter) ? "" : "Class filter : " + classFilter;
            }
        }
        /// <summary>
        /// The selected search results.
        /// </summary>
        public int[] SelectedItems {
            // Each ID comes from the first column's text of a selected row, parsed as int.
            get {
                List<int> al = new List<int>();
                foreach(ListViewItem item in lvResult.SelectedItems) {
                    al.Add(int.Parse(item.Text));
                }

                return al.ToArray();
            }
        }

        #endregion

        #region Events

        public event EventHandler<DataDisplayEventArgs> ItemMenuSelected;
        public event EventHandler<EventArgs> SelectedItemsChanged;

        #endregion

        #region Methods

        /// <summary>
        /// The hint is stored as the item's Tag, and RemoveItemMenu, ExposeMenuItem and
        /// HideMenuItem look items up by Tag.ToString(); for example, after AddItemMenu("Export",
        /// "export"), HideMenuItem("export") finds it.
        /// </summary>
        public void AddItemMenu(string text, object hint) {
            if (text == null) {
                throw new ArgumentNullException("text");
            }

            MenuItem item = new MenuItem(text, ResultItems_Click);
            item.Tag = hint;
            menuResultItems.MenuItems.Add(item);
        }

        public void AddItemMenu(string text, object hint, Shortcut shortcut) {
            if (text == null) {
                throw new ArgumentNullException("text");
            }

            MenuItem item = new MenuItem(text, ResultItems_Click, shortcut);
            item.Tag = hint;
            menuResultItems.MenuItems.Add(item);
        }

        /// <summary>
        /// Removes the MenuItem <paramref name="text"/> from the ContextMenu
        /// </summary>
        /// <param name="text"></param>
        public void RemoveItemMenu(string text) {
            // Matches on the Tag text, not on the menu caption, and removes only the first match.
            for(int i = 0; i < menuResultItems.MenuItems.Count; i++) {
                if (menuResultItems.MenuItems[i].Tag.ToString() == text) {
                    menuResultItems.MenuItems.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Makes the Item menu visible 
        /// </summary>
        /// <param name="text"></param>
        public void ExposeMenuItem(string text) {
            // Same Tag-based lookup as RemoveItemMenu; only the first match is shown.
            for(int i = 0; i < menuResultItems.MenuItems.Count; i++) {
                if (menuResultItems.MenuItems[i].Tag.ToString() == text) {
                    menuResultItems.MenuItems[i].Visible = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Hides the menu item <paramref name="text"/> from the ContextMenu
        /// </summary>
        /// <param name="text"></param>
        public void HideMenuItem(string text) {
            // Same Tag-based lookup; only the first match is hidden.
            for(int i = 0; i < menuResultItems.MenuItems.Count; i++) {
                if (menuResultItems.MenuItems[i].Tag.ToString() == text) {
                    menuResultItems.MenuItems[i].Visible = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Refresh data display
        /// </summary>
        public void Display() {
            // The sort state is saved before ResetSortState clears it; for example, a list sorted
            // descending on column 3 is sorted descending on column 3 again after the refresh, as
            // long as at least four columns remain.
            SortState oldSortState = currSortState;
            int oldSortColumn = currSortColumn;
            ResetSortState();
            // Rows are cleared before the columns are rebuilt, so no stale row is left under new
            // headers.
            lvResult.Items.Clear();
            UpdateListViewColumns();
            tbRowsTotal.Text = "0";
            tbRowsSelected.Text = "0";
            // Without a model or repository info, the list stays empty under the current headers
            // and both counters show 0.
            if(model == null || !model.RetrievalSettings.RepositoryInfoAvailable()) {
                return;
            }

            QueryAndDisplayData();
            tbRowsTotal.Text = lvResult.Items.Count.ToString();
            // The bound check is needed because new settings may leave fewer columns than the old
            // sort column index.
            if(oldSortColumn != -1 && oldSortColumn < lvResult.Columns.Count) {
                SortItems(oldSortState, oldSortColumn);
            }

            // The selection was cleared with the items, so listeners are told even when nothing
            // was selected before.
            OnSelectedItemsChanged();
        }

        /// <summary>
        /// The ID collection is built only when there is a subscriber; the hint is passed through
        /// unchanged.
        /// </summary>
        protected virtual void OnItemMenuSelected(object hint) {
            if (ItemMenuSelected != null) {
                Collection<int> sampleIDs = new Collection<int>();
                foreach(ListViewItem item in lvResult.SelectedItems) {
                    sampleIDs.Add(int.Parse(item.Text));
                }
                ItemMenuSelected(this, new DataDisplayEventArgs(sampleIDs, hint));
            }
        }

        protected virtual void OnSelectedItemsChanged() {
            if (SelectedItemsChanged != null) {
                SelectedItemsChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Callback method for the <see cref="Model.SettingsChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModelSettings_Changed(object sender, EventArgs e) {
            // The list view is not touched here; the lists built below are applied by
            // UpdateListViewColumns at the next Display. Rows are filled by position from the
            // query result, so this order becomes the header order over those values.
            Enabled = model != null && model.RetrievalSettings.RepositoryInfoAvailable();
            retrievalSettings = (model == null) ? null : model.RetrievalSettings;
            documentColumnSettingsVisible = null;
            fieldsColumnSettingsVisible = null;
            if(retrievalSettings != null) {
                documentColumnSettingsVisible = new List<ColumnSettings>();
                // The document ID column is added whatever its Show flag, so it is always first;
                // it is the value that SelectedItems parses.
                documentColumnSettingsVisible.Add(retrievalSettings.FixedSettings.DocIdSettings);
                if(retrievalSettings.FixedSettings.CreationDateSettings.Show) {
                    documentColumnSettingsVisible.Add(retrievalSettings.FixedSettings.CreationDateSettings);
                }
                if(retrievalSettings.FixedSettings.NameSettings.Show) {
                    documentColumnSettingsVisible.Add(retrievalSettings.FixedSettings.NameSettings);
                }
                if(retrievalSettings.FixedSettings.DocStateSettings.Show) {
                    documentColumnSettingsVisible.Add(retrievalSettings.FixedSettings.DocStateSettings);
                }
                if(retrievalSettings.FixedSettings.DocTypeSettings.Show) {
                    documentColumnSettingsVisible.Add(retrievalSettings.FixedSettings.DocTypeSettings);
                }
                if(retrievalSettings.FixedSettings.LastUsageDateSettings.Show) {
                    documentColumnSettingsVisible.Add(retrievalSettings.FixedSettings.LastUsageDateSettings);
                }
                if(retrievalSettings.FixedSettings.UsageCountSettings.Show) {
                    documentColumnSettingsVisible.Add(retrievalSettings.FixedSettings.UsageCountSettings);
                }

                // Variable field columns follow the fixed ones, in array order, filtered by Show.
                fieldsColumnSettingsVisible = new List<ColumnSettings>();
                foreach(ColumnSettings fieldColumn in retrievalSettings.VariableSettings.ColumnSettingsArray) {
                    if(fieldColumn.Show) {
                        fieldsColumnSettingsVisible.Add(fieldColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the sort state by removing the sort state indicator (i.e. " <-" or " ->"
        /// ) from all columns.
        /// </summary>
        private void ResetSortState() {
            // Column -1 means no sorted column, which Display and lvResult_ColumnClick both test
            // for.
            currSortState = SortState.ascending;
            currSortColumn = -1;
            foreach(ColumnHeader column in lvResult.Columns) {
                RemoveSortText(column);
            }
        }

        /// <summary>
        /// Removes a column's sort state indicator (i.e. " <-" or " ->"
        /// ) if set.
        /// </summary>
        /// <param name="column">The column for which the sort state is to be reset.</param>
        private static void RemoveSortText(ColumnHeader column) {
            // Strips a trailing marker by its length, so "Name ->" becomes "Name"; text without a
            // marker is left as is.
            string sTmp = column.Text = column.Text;
            if(sTmp.Length >= sortedAsc.Length) {
                if(sTmp.LastIndexOf(sortedAsc) >= 0) {
                    column.Text = sTmp.Substring(0, column.Text.Length - sortedAsc.Length);
                }
                else if(sTmp.LastIndexOf(sortedDesc) >= 0) {
                    column.Text = sTmp.Substring(0, column.Text.Length - sortedDesc.Length);
                }
            }
        }

        /// <summary>
        /// Sets the sort state of a column by adding an indicator to its title (i.e.
        /// " <-" or " ->"), after the sort state of an eventually already sorted column
        /// got reset.
        /// </summary>
        /// <param name="sortState">The sort state.</param>
        /// <param name="sortColumn">The column by which to sort.</param>
        private void SetSortState(SortState sortState, int sortColumn) {
            // The old header's marker is removed first so only one header carries an arrow,
            // including when the same column is clicked again.
            if(currSortColumn != -1) {
                RemoveSortText(lvResult.Columns[currSortColumn]);
            }

            currSortState = sortState;
            currSortColumn = sortColumn;
            if(sortState == SortState.ascending) {
                lvResult.Columns[sortColumn].Text += sortedAsc;
            }
            else if(sortState == SortState.descending) {
                lvResult.Columns[sortColumn].Text += sortedDesc;
            }
        }

        /// <summary>
        /// Sorts the items in the result list.
        /// </summary>
        /// <param name="sortState">State of the sort.</param>
        /// <param name="sortColumn">The sort column.</param>
        private void SortItems(SortState sortState, int sortColumn) {
            // Column 0, and also column 6 in Document mode, is compared as integers; all other
            // columns are compared as text.
            bool isInt = false;
            // When searching documents, display sample ids are masked ;
            // thus, we need to sort by "real" sample id.
            if(retrievalSettings.Settings.RepositoryMode == RepositoryMode.Document) {
                isInt = (sortColumn == 0 || sortColumn == 6);
            }
            else {
                isInt = (sortColumn == 0);
            }

            lvResult.ListViewItemSorter = new ListViewItemComparer(sortState, sortColumn, isInt);
            lvResult.Sort();
            // The header marker is set after sorting and records the new current column and
            // direction.
            SetSortState(sortState, sortColumn);
        }

        /// <summary>
        /// Sets the columns of the list view according to the column settings.
        /// </summary>
        private void UpdateListViewColumns() {
            // ModelSettings_Changed sets both lists or neither, so one being null means no
            // settings have been loaded yet.
            if(documentColumnSettingsVisible == null && fieldsColumnSettingsVisible == null) {
                return;
            }

            // Store display of all new columns in this column:
            StringCollection allColumns = new StringCollection();
            foreach(ColumnSettings cs in documentColumnSettingsVisible) {
                allColumns.Add(cs.DisplayName);
            }
            foreach(ColumnSettings cs in fieldsColumnSettingsVisible) {
                allColumns.Add(cs.DisplayName);
            }

            // remove obsolete columns from list view
            while(lvResult.Columns.Count > allColumns.Count) {
                // Surplus columns are removed from the end, so columns keep their positions.
                lvResult.Columns.RemoveAt(lvResult.Columns.Count - 1);
            }

            // set column titles according to new column setting
            for(int i = 0; i < lvResult.Columns.Count; i++) {
                // Existing columns are reused by renaming them, which keeps any widths the user
                // set.
                lvResult.Columns[i].Text = allColumns[i];
            }

            // add new columns to list view
            List<int> alIntCols = new List<int>(new int[] { 0 });
            // Default widths go by position, and only for newly added columns; for example, going
            // from 3 to 8 columns adds columns 3 and 4 at 130, 5 at 170, and 6 and 7 at 130.
            List<int> alWideCols = new List<int>(new int[] { 1, 5 });
            for(int i = lvResult.Columns.Count; i < allColumns.Count; i++) {
                int width;
                if(alIntCols.Contains(i)) {
                    width = 45;
                }
                else if(alWideCols.Contains(i)) {
                    width = 170;
                }
                else {
                    width = 130;
                }
                lvResult.Columns.Add(allColumns[i], width, HorizontalAlignment.Left);
            }
        }

        /// <summary>
        /// Queries the database and adds the found data to the list view.
        /// </summary>
        private void QueryAndDisplayData() {
            // The previous cursor comes back in finally even on failure; only SqlException is
            // caught and shown in a dialog, and any other exception propagates to the caller.
            Cursor oldCursor = Cursor.Current;
            try {
                Cursor.Current = Cursors.WaitCursor;
                DataTable dataTable;
                // A non-empty DocumentType on the model selects the overload that also takes it.
                if(string.IsNullOrEmpty(model.DocumentType)) {
                    dataTable = Tasks.QueryData(retrievalSettings.Settings, retrievalSettings.FixedSettings, retrievalSettings.VariableSettings);
                }
                else {
                    dataTable = Tasks.QueryData(retrievalSettings.Settings, retrievalSettings.FixedSettings, retrievalSettings.VariableSettings, model.DocumentType);
                }
                
                // Filtering happens on the DataTable before any rows become list items, so
                // filtered rows are not counted in the total.
                ApplyClassFilter(dataTable);
                if(dataTable != null) {
                    foreach(DataRow row in dataTable.Rows) {
                        ListViewItem item = new ListViewItem();
                        // The first value becomes the item's Text (the ID that SelectedItems
                        // parses), later values become subitems, and database nulls show as the
                        // "null" text.
                        for(int i = 0; i < row.ItemArray.Length; i++) {
                            if(row.IsNull(i)) {
                                if(i == 0) {
                                    item.Text = nullValue;
                                }
                                else {
                                    item.SubItems.Add(nullValue);
                                }
                            }
                            else {
                                if(i == 0) {
                                    item.Text = row.ItemArray[i].ToString();
                                }
                                else {
                                    item.SubItems.Add(row.ItemArray[i].ToString());
                                }
                            }
                        }
                        lvResult.Items.Add(item);
                    }
                }
            }
            catch(SqlException ex) {
                ShowExceptionForm form = new ShowExceptionForm("Database Retrieval", "Retrieving data", ex);
                form.ShowDialog(this);
            }
            finally {
                Cursor.Current = oldCursor;
            }
        }

        /// <summary>
        /// Filters the data table according to the classFilter. If there are entries which do not fit the filter
        /// they will be removed from the table.
        /// </summary>
        /// <param name="dataTable"></param>
        private void ApplyClassFilter(DataTable dataTable) {

            // An empty or null filter leaves the table unchanged.
            if (string.IsNullOrEmpty(ClassFilter)) {
                return;
            }

            int classIndex = -1;

            //Find the column index for the class column
            for(int col = 0; col < dataTable.Columns.Count; col++) {
                // The class column is found by its caption; if there is none, every row is kept.
                if(dataTable.Columns[col].Caption == "Class") {
                    classIndex = col;
                    break;
                }
            }

            //Probably Document Mode. Class filter only available for sample mode
            if (classIndex < 0) {
                return;
            }

            //Iterating over all rows, checking if the class value starts with the class filter. Otherwise removing the row
            for(int row = 0; row < dataTable.Rows.Count; row++) {
                // After RemoveAt the next row moves into the current index, so row-- makes the
                // loop look at it again; for example, with rows A, B, C where B fails, row goes
                // back to 1 and then checks C. A database null reads as empty text, so with a
                // non-empty filter such a row is removed.
                if(dataTable.Rows[row][classIndex] != null && !dataTable.Rows[row][classIndex].ToString().StartsWith(ClassFilter)) {
                    dataTable.Rows.RemoveAt(row);
                    row--;
                }
            }
        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// Callback method for the List view's <see cref="lvResult.SelectedIndexChanged"/>
        /// event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvResult_SelectedIndexChanged(object sender, EventArgs e) {
            // The selected count is refreshed here; the total count is set only by Display.
            tbRowsSelected.Text = lvResult.SelectedIndices.Count.ToString();
            OnSelectedItemsChanged();
        }

        /// <summary>
        /// Callback method for the List view's <see cref="lvResult.ColumnClick"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvResult_ColumnClick(object sender, ColumnClickEventArgs e) {
            // Clicking a new column sorts it ascending, and clicking the current column flips its
            // direction.
            if(e.Column != currSortColumn) {
                SortItems(SortState.ascending, e.Column);
            }
            else {
                SortItems(currSortState == SortState.ascending ? SortState.descending : SortState.ascending, e.Column);
            }
        }

        /// <summary>
        /// Callback method for the context menu's <see cref="Menu.Popup"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResultItemsMenu_Popup(object sender, EventArgs e) {
            // Every registered item is enabled or disabled together, depending only on whether any
            // row is selected.
            bool enable = lvResult.SelectedIndices.Count > 0;
            foreach(MenuItem item in menuResultItems.MenuItems) {
                item.Enabled = enable;
            }
        }

        /// <summary>
        /// Callback method for the menu items's click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResultItems_Click(object sender, EventArgs e) {
            // Selection is checked again here rather than relying on the state set in Popup.
            if(lvResult.SelectedIndices.Count > 0) {
                MenuItem menuItem = sender as MenuItem;
                object hint = (menuItem == null) ? null : menuItem.Tag;
                OnItemMenuSelected(hint);
            }
        }

        #endregion

        #region dispose & IDisposable Member
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            // Unsubscribing stops the model from holding a reference to a disposed control.
            if(disposing && model != null) {
                model.SettingsChanged -= ModelSettings_Changed;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Layout and text come from the resource file; the ColumnClick and SelectedIndexChanged
        /// handlers are wired here.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataDisplay));
            lvResult = new ListView();
            label1 = new Label();
            label2 = new Label();
            tbRowsTotal = new TextBox();
            tbRowsSelected = new TextBox();
            labelClassFilter = new Label();
            SuspendLayout();
            // 
            // lvResult
            // 
            lvResult.AllowColumnReorder = true;
            resources.ApplyResources(lvResult, "lvResult");
            lvResult.FullRowSelect = true;
            lvResult.HideSelection = false;
            lvResult.Name = "lvResult";
            lvResult.UseCompatibleStateImageBehavior = false;
            lvResult.View = View.Details;
            lvResult.ColumnClick += lvResult_ColumnClick;
            lvResult.SelectedIndexChanged += lvResult_SelectedIndexChanged;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // tbRowsTotal
            // 
            resources.ApplyResources(tbRowsTotal, "tbRowsTotal");
            tbRowsTotal.Name = "tbRowsTotal";
            tbRowsTotal.ReadOnly = true;
            // 
            // tbRowsSelected
            // 
            resources.ApplyResources(tbRowsSelected, "tbRowsSelected");
            tbRowsSelected.Name = "tbRowsSelected";
            tbRowsSelected.ReadOnly = true;
            // 
            // labelClassFilter
            // 
            resources.ApplyResources(labelClassFilter, "labelClassFilter");
            labelClassFilter.Name = "labelClassFilter";
            // 
            // DataDisplay
            // 
            Controls.Add(labelClassFilter);
            Controls.Add(tbRowsTotal);
            Controls.Add(label1);
            Controls.Add(lvResult);
            Controls.Add(label2);
            Controls.Add(tbRowsSelected);
            Name = "DataDisplay";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Members

        /// <summary>
        /// Shown for database nulls; it is not an int, so the comparer sorts it as text.
        /// </summary>
        private const string nullValue = "null";
        /// <summary>
        /// The header markers; RemoveSortText strips them by their length.
        /// </summary>
        private const string sortedAsc = " ->";
        private const string sortedDesc = " <-";

        private Model model;
        /// <summary>
        /// An empty string means no class filtering.
        /// </summary>
        private string classFilter = "";
        private RetrievalSettings retrievalSettings;
        private List<ColumnSettings> documentColumnSettingsVisible;
        private List<ColumnSettings> fieldsColumnSettingsVisible;
        /// <summary>
        /// -1 means no column is sorted.
        /// </summary>
        private int currSortColumn = -1;
        private SortState currSortState = SortState.ascending;
        /// <summary>
        /// Created at field initialization, so the constructor can attach it and AddItemMenu can
        /// add to it.
        /// </summary>
        private ContextMenu menuResultItems = new ContextMenu();

        private IContainer components;
        private ListView lvResult;
        private Label label1;
        private Label label2;
        private TextBox tbRowsTotal;
        private TextBox tbRowsSelected;
        private Label labelClassFilter;

        #endregion
    }

    /// <summary>
    /// EventArgs for <see cref="DataDisplay.ItemMenuSelected"/>.
    /// </summary>
    public class DataDisplayEventArgs : EventArgs {
        /// <summary>
        /// Carries the IDs of the selected rows and the Tag of the menu item that was clicked.
        /// </summary>
        private Collection<int> sampleIDs;
        private object hint;

        public DataDisplayEventArgs(Collection<int> sampleIDs, object hint) {
            this.sampleIDs = sampleIDs;
            this.hint = hint;
        }

        /// <summary>
        /// Each read returns a new read-only view over the collection built in OnItemMenuSelected.
        /// </summary>
        public ReadOnlyCollection<int> SampleIDs => new ReadOnlyCollection<int>(sampleIDs);

        public object Hint => hint;
    }
}
