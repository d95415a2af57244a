/*
 * Shows the model's retrieval settings as two checkbox lists, fixed document columns and variable
 * fields, with one row for each shown column and that column's filter text beside it. Checking a
 * row creates a default filter for it and unchecking removes the filter, while each list's "Edit
 * Filter..." context menu opens a dialog that matches the filter type. Every change mutates the
 * shared settings object and hands it back through Model.SetRetrievalSettings. Two flags stop
 * feedback loops: one mutes ItemCheck while the lists are rebuilt, and one makes the control
 * ignore the SettingsChanged event raised by its own Apply.
 */
namespace DrabeTix.Art.Repository.Gui.Retrieval
{
	using System;
	using System.Windows.Forms;

	using DrabeTix.Art.Repository.Gui.Retrieval.Implementation;


	public class DataFilter : UserControl
	{
		private Button btnRefreshFields;
		private System.ComponentModel.Container components = null;
		private ListView lvDocumentColumns;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ListView lvFields;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private Model model;
		private RetrievalSettings settings;
		/// <summary>
		/// True while the lists are being refilled, because setting Checked in AddSetting raises
		/// ItemCheck, and those events must not be taken as user edits.
		/// </summary>
		private bool ModelSettings_ChangedPending = false;
		/// <summary>
		/// True during Apply, so the SettingsChanged event the control triggers itself does not
		/// clear and rebuild the lists in the middle of the check or menu handler that called
		/// Apply.
		/// </summary>
		private bool applyPending = false;
		private ContextMenu menuDocumentColumn;
		private MenuItem menuItemDocumentColumn;
		private ContextMenu menuField;
		private MenuItem menuItemField;


		public DataFilter()
		{
			this.InitializeComponent();
			// Stays disabled until a Model whose repository info is available is assigned.
			this.Enabled = false;

			// Each list gets a single "Edit Filter..." item, and its Popup handler decides whether
			// that item is enabled for the current selection.
			this.menuDocumentColumn = new ContextMenu();
			this.menuDocumentColumn.Popup += new EventHandler(this.DocumentColumnMenu_Popup);
			this.menuItemDocumentColumn = new MenuItem ("Edit Filter...", new EventHandler(this.DocumentColumn_EditFilter_Click));
			this.menuDocumentColumn.MenuItems.Add (this.menuItemDocumentColumn);
			this.lvDocumentColumns.ContextMenu = this.menuDocumentColumn;

			this.menuField = new ContextMenu();
			this.menuField.Popup += new EventHandler(this.FieldMenu_Popup);
			this.menuItemField = new MenuItem ("Edit Filter...", new EventHandler(this.Field_EditFilter_Click));
			this.menuField.MenuItems.Add (this.menuItemField);
			this.lvFields.ContextMenu = this.menuField;
		}


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataFilter));
			this.btnRefreshFields = new System.Windows.Forms.Button();
			this.lvDocumentColumns = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.lvFields = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// btnRefreshFields
			// 
			resources.ApplyResources(this.btnRefreshFields, "btnRefreshFields");
			this.btnRefreshFields.Name = "btnRefreshFields";
			this.btnRefreshFields.Click += new System.EventHandler(this.btnRefreshFields_Click);
			// 
			// lvDocumentColumns
			// 
			resources.ApplyResources(this.lvDocumentColumns, "lvDocumentColumns");
			this.lvDocumentColumns.CheckBoxes = true;
			this.lvDocumentColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			this.lvDocumentColumns.FullRowSelect = true;
			this.lvDocumentColumns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvDocumentColumns.MultiSelect = false;
			this.lvDocumentColumns.Name = "lvDocumentColumns";
			this.lvDocumentColumns.UseCompatibleStateImageBehavior = false;
			this.lvDocumentColumns.View = System.Windows.Forms.View.Details;
			this.lvDocumentColumns.SizeChanged += new System.EventHandler(this.lvDocumentColumns_SizeChanged);
			this.lvDocumentColumns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvDocumentColumns_ItemCheck);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// lvFields
			// 
			resources.ApplyResources(this.lvFields, "lvFields");
			this.lvFields.CheckBoxes = true;
			this.lvFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
			this.lvFields.FullRowSelect = true;
			this.lvFields.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvFields.MultiSelect = false;
			this.lvFields.Name = "lvFields";
			this.lvFields.UseCompatibleStateImageBehavior = false;
			this.lvFields.View = System.Windows.Forms.View.Details;
			this.lvFields.SizeChanged += new System.EventHandler(this.lvFields_SizeChanged);
			this.lvFields.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvFields_ItemCheck);
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// columnHeader4
			// 
			resources.ApplyResources(this.columnHeader4, "columnHeader4");
			// 
			// DataFilter
			// 
			this.Controls.Add(this.lvDocumentColumns);
			this.Controls.Add(this.btnRefreshFields);
			this.Controls.Add(this.lvFields);
			this.Name = "DataFilter";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.DataFilter_Load);
			this.ResumeLayout(false);

		}


		/// <summary>
		/// Is -1 until Load runs, then holds client width minus the filter column width. For
		/// example, with client width 300 and a first column of 100, the second column becomes 196
		/// and widthDiff becomes 104, which the SizeChanged handlers use to keep the filter column
		/// filling the width.
		/// </summary>
		private int widthDiff = -1;


		public Model Model
		{
			get {return this.model;}
			set 
			{
				// Reassigning the same model returns early, which avoids subscribing twice.
				if (value == this.model) return;
				// Detaches from the old model so its later changes no longer refill this control.
				if (this.model != null) this.model.SettingsChanged -= new EventHandler(this.ModelSettings_Changed);
				this.model = value;
				this.Enabled = this.model != null && this.model.RetrievalSettings.RepositoryInfoAvailable();
				if (this.model != null) this.model.SettingsChanged += new EventHandler(this.ModelSettings_Changed);
				// Fills the lists from the new model at once, or empties them when the value is
				// null.
				this.ModelSettings_Changed (null, null);
			}
		}


		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(this.components != null) this.components.Dispose();
				// Unsubscribes so the model does not keep calling into a disposed control.
				if (this.model != null) this.model.SettingsChanged -= new EventHandler(this.ModelSettings_Changed);
			}
			base.Dispose(disposing);
		}


		private void ModelSettings_Changed(object sender, EventArgs e)
		{
			// Ignores the echo of this control's own Apply.
			if (this.applyPending) return;
			try
			{
				this.ModelSettings_ChangedPending = true;

				this.Enabled = this.model != null && this.model.RetrievalSettings.RepositoryInfoAvailable();
				// Keeps a reference to the model's own settings object: row Tags point into it, so
				// UpdateSetting and EditFilter change it in place and Apply passes the same object
				// back.
				this.settings = (model == null) ? null : this.model.RetrievalSettings;
				this.lvDocumentColumns.Items.Clear();
				this.lvFields.Items.Clear();

				if (this.model != null)
				{
					FixedSettings documentColumns = settings.FixedSettings;
					AddSetting (this.lvDocumentColumns, documentColumns.CreationDateSettings);
					AddSetting (this.lvDocumentColumns, documentColumns.NameSettings);
					AddSetting (this.lvDocumentColumns, documentColumns.DocStateSettings);
					AddSetting (this.lvDocumentColumns, documentColumns.DocTypeSettings);
					AddSetting (this.lvDocumentColumns, documentColumns.DocIdSettings);

					VariableSettings fields = settings.VariableSettings;
					foreach (ColumnSettings columnSettings in fields.ColumnSettingsArray)
					{
						AddSetting (this.lvFields, columnSettings);
					}
				}
			}
			finally
			{
				// The flag is reset in finally, so an exception while filling the lists cannot
				// leave check events muted for good.
				this.ModelSettings_ChangedPending = false;
			}
		}


		/// <summary>
		/// Adds a row only when the column's Show is true, so hidden columns cannot be filtered
		/// here; the row is checked exactly when Filter() is non-null.
		/// </summary>
		private static void AddSetting (ListView listView, ColumnSettings columnSettings)
		{
			if (columnSettings.Show)
			{
				ListViewItem itemNew = new ListViewItem(columnSettings.DisplayName);
				itemNew.Tag = columnSettings;
				itemNew.SubItems.Add (columnSettings.FilterAsString());
				// The item is added before Checked is set, and setting Checked then raises
				// ItemCheck, which is why callers hold ModelSettings_ChangedPending.
				listView.Items.Add(itemNew);
				itemNew.Checked = columnSettings.Filter() != null;
			}
		}


		/// <summary>
		/// Maps a checkbox to whether a filter exists: checking keeps an existing filter or creates
		/// a default one, and unchecking sets it to null. Types are compared exactly, so a subclass
		/// of the three handled types reaches the throw.
		/// </summary>
		private static void UpdateSetting(ColumnSettings columnSettings, bool isChecked)
		{
			System.Type type = columnSettings.GetType();
			if (type == typeof(ColumnSettingsDateRange))
			{
				ColumnSettingsDateRange columnSettingsDateRange = (ColumnSettingsDateRange)columnSettings;

				if (isChecked)
				{
					if (columnSettingsDateRange.DateTimeRange == null) columnSettingsDateRange.DateTimeRange = new DateTimeRange();
				}
				else
				{
					columnSettingsDateRange.DateTimeRange = null;
				}
			}
			else if (type == typeof(ColumnSettingsPositiveIntRange))
			{
				ColumnSettingsPositiveIntRange columnSettingsPositiveIntRange = (ColumnSettingsPositiveIntRange)columnSettings;

				if (isChecked)
				{
					if (columnSettingsPositiveIntRange.PositiveIntRange == null) columnSettingsPositiveIntRange.PositiveIntRange = new PositiveIntRange();
				}
				else
				{
					columnSettingsPositiveIntRange.PositiveIntRange = null;
				}
			}
			else if (type == typeof(ColumnSettingsStringEqualTo))
			{
				ColumnSettingsStringEqualTo columnSettingsStringEqualTo = (ColumnSettingsStringEqualTo)columnSettings;

				if (isChecked)
				{
					if (columnSettingsStringEqualTo.EqualTo == null)
					{
						// A new string filter defaults to the first possible value, or to the
						// empty string when the list is null or empty.
						if (columnSettingsStringEqualTo.PossibleValues == null || columnSettingsStringEqualTo.PossibleValues.Count == 0)
						{
							columnSettingsStringEqualTo.EqualTo = string.Empty;
						}
						else
						{
							columnSettingsStringEqualTo.EqualTo = (string)columnSettingsStringEqualTo.PossibleValues[0];
						}
					}
				}
				else
				{
					columnSettingsStringEqualTo.EqualTo = null;
				}
			}
			else
			{
				throw new InvalidCastException("DataFilter.UpdateSetting: UnknownType: " + columnSettings.GetType().ToString());
			}
		}


		private void Apply()
		{
			try
			{
				// The flag is cleared in finally, so a failing SetRetrievalSettings does not leave
				// later model changes ignored.
				this.applyPending = true;
				// Handing the whole settings object back makes the model raise SettingsChanged
				// for other listeners.
				this.model.SetRetrievalSettings(this.settings, this.model.DocumentType);
			}
			finally
			{
				this.applyPending = false;
			}
		}


		private void DataFilter_Load(object sender, EventArgs e)
		{
			// Sizes each second column to the client width minus the first column and 4 pixels.
			// widthDiff is measured only on the document list and is also applied to the field
			// list.
			this.lvDocumentColumns.Columns[1].Width = this.ClientSize.Width - this.lvDocumentColumns.Columns[0].Width - 4;
			this.lvFields.Columns[1].Width = this.ClientSize.Width - this.lvFields.Columns[0].Width - 4;
			this.widthDiff = this.ClientSize.Width - this.lvDocumentColumns.Columns[1].Width;
		}


		/// <summary>
		/// Edits a copy where possible: the date and integer ranges are cloned, so Cancel leaves
		/// the setting untouched, and on OK the dialog's value replaces it. Callers refresh the row
		/// text and call Apply only when the result is OK.
		/// </summary>
		private DialogResult EditFilter (string caption, ColumnSettings columnSettings)
		{
			System.Type type = columnSettings.GetType();

			if (type == typeof(ColumnSettingsDateRange))
			{
				ColumnSettingsDateRange columnSettingsDateRange = (ColumnSettingsDateRange)columnSettings;

				EditDateRangeForm form = new EditDateRangeForm ((DateTimeRange)columnSettingsDateRange.DateTimeRange.Clone());
				form.Text = caption;
				DialogResult result = form.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					columnSettingsDateRange.DateTimeRange = form.dateTimeRange;
				}
				return result;
			}
			else if (type == typeof(ColumnSettingsPositiveIntRange))
			{
				ColumnSettingsPositiveIntRange columnSettingsPositiveIntRange = (ColumnSettingsPositiveIntRange)columnSettings;

				EditPositiveIntRangeForm form = new EditPositiveIntRangeForm ((PositiveIntRange)columnSettingsPositiveIntRange.PositiveIntRange.Clone());
				form.Text = caption;
				DialogResult result = form.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					columnSettingsPositiveIntRange.PositiveIntRange = form.positiveIntRange;
				}
				return result;
			}
			else if (type == typeof(ColumnSettingsStringEqualTo))
			{
				ColumnSettingsStringEqualTo columnSettingsStringEqualTo = (ColumnSettingsStringEqualTo)columnSettings;

				// With no PossibleValues the user types free text; otherwise the value is picked
				// from the given list.
				if (columnSettingsStringEqualTo.PossibleValues == null)
				{
					EditStringEqualToForm form = new EditStringEqualToForm (columnSettingsStringEqualTo.EqualTo);
					form.Text = caption;
					DialogResult result = form.ShowDialog(this);
					if (result == DialogResult.OK)
					{
						columnSettingsStringEqualTo.EqualTo = form.equalTo;
					}
					return result;
				}
				else
				{
					EditStringEqualToOneOfListForm form = new EditStringEqualToOneOfListForm (columnSettingsStringEqualTo.EqualTo, columnSettingsStringEqualTo.PossibleValues);
					form.Text = caption;
					DialogResult result = form.ShowDialog(this);
					if (result == DialogResult.OK)
					{
						columnSettingsStringEqualTo.EqualTo = form.equalTo;
					}
					return result;
				}
			}
			else
			{
				throw new InvalidCastException("DataFilter.EditFilter: UnknownType: " + columnSettings.GetType().ToString());
			}
		}


		private void lvDocumentColumns_SizeChanged(object sender, EventArgs e)
		{
			// Ignores resizes before Load, while widthDiff is still -1.
			if (this.widthDiff > 0)
			{
				this.lvDocumentColumns.Columns[1].Width = this.ClientSize.Width - this.widthDiff;
			}
		}


		private void lvFields_SizeChanged(object sender, EventArgs e)
		{
			if (this.widthDiff > 0)
			{
				this.lvFields.Columns[1].Width = this.ClientSize.Width - this.widthDiff;
			}
		}


		private void lvDocumentColumns_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Skips checks raised by the list rebuild.
			if (this.ModelSettings_ChangedPending) return;

			ListViewItem listViewItem = this.lvDocumentColumns.Items[e.Index];
			ColumnSettings columnSettings = (ColumnSettings)listViewItem.Tag;
			// Uses e.NewValue because ItemCheck fires before the item's Checked state changes.
			UpdateSetting (columnSettings, e.NewValue == CheckState.Checked);
			listViewItem.SubItems[1].Text = columnSettings.FilterAsString();
			this.Apply();
		}


		private void lvFields_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (this.ModelSettings_ChangedPending) return;

			ListViewItem listViewItem = this.lvFields.Items[e.Index];
			ColumnSettings columnSettings = (ColumnSettings)listViewItem.Tag;
			UpdateSetting (columnSettings, e.NewValue == CheckState.Checked);
			// The filter text is refreshed locally, because applyPending stops the model's
			// SettingsChanged from rebuilding this row.
			listViewItem.SubItems[1].Text = columnSettings.FilterAsString();
			this.Apply();
		}


		private void btnRefreshFields_Click(object sender, EventArgs e)
		{
			// Delegates to the model; the lists change here only if the model then raises
			// SettingsChanged.
			this.model.RefreshFieldNames();
		}


		private void DocumentColumnMenu_Popup(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection items = this.lvDocumentColumns.SelectedItems;
			// Editing is offered only for a single selected row that already has a filter, so a
			// row must be checked first.
			if (items.Count != 1)
			{
				this.menuItemDocumentColumn.Enabled = false;
				return;
			}

			ColumnSettings columnSettings = (ColumnSettings)items[0].Tag;
			this.menuItemDocumentColumn.Enabled = columnSettings.Filter() != null;
		}


		private void DocumentColumn_EditFilter_Click(object sender, EventArgs e)
		{
			// Relies on Popup having disabled this item unless exactly one row is selected.
			ListViewItem listViewItem = this.lvDocumentColumns.SelectedItems[0];
			ColumnSettings columnSettings = (ColumnSettings)listViewItem.Tag;
			if (this.EditFilter ("Filter for " + listViewItem.Text, columnSettings) == DialogResult.OK)
			{
				listViewItem.SubItems[1].Text = columnSettings.FilterAsString();
				this.Apply();
			}
		}


		private void FieldMenu_Popup(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection items = this.lvFields.SelectedItems;
			if (items.Count != 1)
			{
				this.menuItemField.Enabled = false;
				return;
			}

			ColumnSettings columnSettings = (ColumnSettings)items[0].Tag;
			this.menuItemField.Enabled = columnSettings.Filter() != null;
		}


		private void Field_EditFilter_Click(object sender, EventArgs e)
		{
			// Same flow as the document-column editor, applied to the field list.
			ListViewItem listViewItem = this.lvFields.SelectedItems[0];
			ColumnSettings columnSettings = (ColumnSettings)listViewItem.Tag;
			if (this.EditFilter ("Filter for " + listViewItem.Text, columnSettings) == DialogResult.OK)
			{
				listViewItem.SubItems[1].Text = columnSettings.FilterAsString();
				this.Apply();
			}
		}
	}
}
