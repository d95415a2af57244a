/*
 * Lets the user choose which columns are shown by listing the fixed document columns and the
 * variable fields, each with a checkbox bound to its ColumnSettings.Show. Each toggle changes the
 * model's settings object in place and passes it back through Model.SetRetrievalSettings. The same
 * pair of flags as in DataFilter mutes ItemCheck during a rebuild and ignores the SettingsChanged
 * echo of the control's own Apply.
 */
namespace DrabeTix.Art.Repository.Gui.Retrieval
{
	using System;
	using System.Windows.Forms;

	public class DataSelection : UserControl
	{
		private Model model;
		private RetrievalSettings settings;
		/// <summary>
		/// True while the lists are refilled, so the ItemCheck events raised by adding checked
		/// items are not written back.
		/// </summary>
		private bool ModelSettings_ChangedPending = false;
		/// <summary>
		/// True during Apply, so the model's resulting SettingsChanged does not rebuild the lists.
		/// </summary>
		private bool applyPending = false;
		private System.ComponentModel.IContainer components;
		private Button btnRefreshFields;
		private ListView lvDocumentColumns;
		private ColumnHeader columnHeader1;
		private ListView lvFields;
		private ColumnHeader columnHeader3;


		public DataSelection()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
			this.Enabled = false;
		}


		public Model Model
		{
			get
			{
				return this.model;
			}
			set 
			{
				// Skipping an unchanged model avoids a second subscription.
				if (value == this.model) return;
				if (this.model != null) this.model.SettingsChanged -= new EventHandler(this.ModelSettings_Changed);
				this.model = value;
				this.Enabled = this.model != null && this.model.RetrievalSettings.RepositoryInfoAvailable();
				if (this.model != null) this.model.SettingsChanged += new EventHandler(this.ModelSettings_Changed);
				// Refills the lists from the new model right away, or empties them when it is
				// null.
				this.ModelSettings_Changed (null, null);
			}
		}


		private void ModelSettings_Changed(object sender, EventArgs e)
		{
			if (this.applyPending) return;
			try
			{
				this.ModelSettings_ChangedPending = true;

				this.Enabled = this.model != null && this.model.RetrievalSettings.RepositoryInfoAvailable();
				this.settings = (model == null) ? null : this.model.RetrievalSettings;
				this.lvDocumentColumns.Items.Clear();
				this.lvFields.Items.Clear();

				// Tests settings rather than model; settings is null exactly when model is.
				if (this.settings != null)
				{
					// Lists four fixed columns; the document id column that DataFilter shows is
					// not offered here.
					FixedSettings documentColumns = settings.FixedSettings;
					AddSetting (this.lvDocumentColumns, documentColumns.CreationDateSettings);
					AddSetting (this.lvDocumentColumns, documentColumns.NameSettings);
					AddSetting (this.lvDocumentColumns, documentColumns.DocStateSettings);
					AddSetting (this.lvDocumentColumns, documentColumns.DocTypeSettings);

					VariableSettings fields = settings.VariableSettings;
					foreach (ColumnSettings columnSettings in fields.ColumnSettingsArray)
					{
						AddSetting (this.lvFields, columnSettings);
					}
				}
			}
			finally
			{
				this.ModelSettings_ChangedPending = false;
			}
		}


		/// <summary>
		/// Unlike DataFilter, every column is listed, and the checkbox mirrors Show.
		/// </summary>
		private static void AddSetting (ListView listView, ColumnSettings columnSettings)
		{
			ListViewItem itemNew = new ListViewItem(columnSettings.DisplayName);
			itemNew.Tag = columnSettings;
			itemNew.Checked = columnSettings.Show;
			listView.Items.Add(itemNew);
		}


		private void Apply()
		{
			try
			{
				this.applyPending = true;
				this.model.SetRetrievalSettings(this.settings, this.model.DocumentType);
			}
			finally
			{
				this.applyPending = false;
			}
		}


		private void lvDocumentColumns_SizeChanged(object sender, EventArgs e)
		{
			// The single column tracks the client width minus 4 pixels, so no Load-time
			// measurement is needed.
			this.lvDocumentColumns.Columns[0].Width = this.ClientSize.Width - 4;
		}


		private void lvFields_SizeChanged(object sender, EventArgs e)
		{
			this.lvFields.Columns[0].Width = this.ClientSize.Width - 4;
		}


		private void lvDocumentColumns_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (this.ModelSettings_ChangedPending) return;

			ColumnSettings columnSettings = (ColumnSettings)this.lvDocumentColumns.Items[e.Index].Tag;
			// Takes e.NewValue, since Checked has not changed yet when ItemCheck fires.
			columnSettings.Show = e.NewValue == CheckState.Checked;
			this.Apply();
		}


		private void lvFields_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (this.ModelSettings_ChangedPending) return;

			ColumnSettings columnSettings = (ColumnSettings)this.lvFields.Items[e.Index].Tag;
			columnSettings.Show = e.NewValue == CheckState.Checked;
			this.Apply();
		}


		private void btnRefreshFields_Click(object sender, EventArgs e)
		{
			this.model.RefreshFieldNames();
		}


		protected override void Dispose( bool disposing )
		{

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			if (disposing)
			{
				// Detaches from the model so it does not call into a disposed control.
				if (this.model != null) this.model.SettingsChanged -= new EventHandler(this.ModelSettings_Changed);
			}
			base.Dispose( disposing );
		}


		#region Vom Windows Form-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnRefreshFields = new System.Windows.Forms.Button();
			this.lvDocumentColumns = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.lvFields = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// btnRefreshFields
			// 
			this.btnRefreshFields.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnRefreshFields.Location = new System.Drawing.Point(0, 200);
			this.btnRefreshFields.Name = "btnRefreshFields";
			this.btnRefreshFields.Size = new System.Drawing.Size(96, 23);
			this.btnRefreshFields.TabIndex = 2;
			this.btnRefreshFields.Text = "Refresh Fields";
			this.btnRefreshFields.Click += new System.EventHandler(this.btnRefreshFields_Click);
			// 
			// lvDocumentColumns
			// 
			this.lvDocumentColumns.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvDocumentColumns.CheckBoxes = true;
			this.lvDocumentColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.lvDocumentColumns.FullRowSelect = true;
			this.lvDocumentColumns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvDocumentColumns.Location = new System.Drawing.Point(0, 0);
			this.lvDocumentColumns.MultiSelect = false;
			this.lvDocumentColumns.Name = "lvDocumentColumns";
			this.lvDocumentColumns.Size = new System.Drawing.Size(336, 96);
			this.lvDocumentColumns.TabIndex = 3;
			this.lvDocumentColumns.View = System.Windows.Forms.View.Details;
			this.lvDocumentColumns.SizeChanged += new System.EventHandler(this.lvDocumentColumns_SizeChanged);
			this.lvDocumentColumns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvDocumentColumns_ItemCheck);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Document Column";
			this.columnHeader1.Width = 332;
			// 
			// lvFields
			// 
			this.lvFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvFields.CheckBoxes = true;
			this.lvFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3});
			this.lvFields.FullRowSelect = true;
			this.lvFields.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvFields.Location = new System.Drawing.Point(0, 104);
			this.lvFields.MultiSelect = false;
			this.lvFields.Name = "lvFields";
			this.lvFields.Size = new System.Drawing.Size(336, 88);
			this.lvFields.TabIndex = 3;
			this.lvFields.View = System.Windows.Forms.View.Details;
			this.lvFields.SizeChanged += new System.EventHandler(this.lvFields_SizeChanged);
			this.lvFields.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvFields_ItemCheck);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Field";
			this.columnHeader3.Width = 332;
			// 
			// DataSelection
			// 
			this.Controls.Add(this.lvDocumentColumns);
			this.Controls.Add(this.btnRefreshFields);
			this.Controls.Add(this.lvFields);
			this.Name = "DataSelection";
			this.Size = new System.Drawing.Size(336, 224);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
