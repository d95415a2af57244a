namespace DrabeTix.SnapMatch.Design.Import
{
	partial class ShowReplaceList
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowReplaceList));
			this.panelButtons = new System.Windows.Forms.Panel();
			this.labelLegend = new System.Windows.Forms.Label();
			this.buttonReset = new System.Windows.Forms.Button();
			this.buttonInsert = new System.Windows.Forms.Button();
			this.buttonMoveUp = new System.Windows.Forms.Button();
			this.buttonMoveDown = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.panelMain = new System.Windows.Forms.Panel();
			this.dataGridViewReplaceList = new System.Windows.Forms.DataGridView();
			this.searchDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.replaceDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.bindingSourceReplaceStrings = new System.Windows.Forms.BindingSource(this.components);
			this.labelReplaceList = new System.Windows.Forms.Label();
			this.panelButtons.SuspendLayout();
			this.panelMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewReplaceList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceReplaceStrings)).BeginInit();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.Controls.Add(this.labelLegend);
			this.panelButtons.Controls.Add(this.buttonReset);
			this.panelButtons.Controls.Add(this.buttonInsert);
			this.panelButtons.Controls.Add(this.buttonMoveUp);
			this.panelButtons.Controls.Add(this.buttonMoveDown);
			this.panelButtons.Controls.Add(this.buttonDelete);
			this.panelButtons.Name = "panelButtons";
			// 
			// labelLegend
			// 
			resources.ApplyResources(this.labelLegend, "labelLegend");
			this.labelLegend.Name = "labelLegend";
			// 
			// buttonReset
			// 
			resources.ApplyResources(this.buttonReset, "buttonReset");
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.UseVisualStyleBackColor = true;
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// buttonInsert
			// 
			resources.ApplyResources(this.buttonInsert, "buttonInsert");
			this.buttonInsert.Name = "buttonInsert";
			this.buttonInsert.UseVisualStyleBackColor = true;
			this.buttonInsert.Click += new System.EventHandler(this.buttonInsert_Click);
			// 
			// buttonMoveUp
			// 
			resources.ApplyResources(this.buttonMoveUp, "buttonMoveUp");
			this.buttonMoveUp.Name = "buttonMoveUp";
			this.buttonMoveUp.UseVisualStyleBackColor = true;
			this.buttonMoveUp.Click += new System.EventHandler(this.buttonMoveUp_Click);
			// 
			// buttonMoveDown
			// 
			resources.ApplyResources(this.buttonMoveDown, "buttonMoveDown");
			this.buttonMoveDown.Name = "buttonMoveDown";
			this.buttonMoveDown.UseVisualStyleBackColor = true;
			this.buttonMoveDown.Click += new System.EventHandler(this.buttonMoveDown_Click);
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// panelMain
			// 
			resources.ApplyResources(this.panelMain, "panelMain");
			this.panelMain.Controls.Add(this.dataGridViewReplaceList);
			this.panelMain.Controls.Add(this.labelReplaceList);
			this.panelMain.Name = "panelMain";
			// 
			// dataGridViewReplaceList
			// 
			resources.ApplyResources(this.dataGridViewReplaceList, "dataGridViewReplaceList");
			this.dataGridViewReplaceList.AutoGenerateColumns = false;
			this.dataGridViewReplaceList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewReplaceList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.searchDataGridViewTextBoxColumn,
            this.replaceDataGridViewTextBoxColumn});
			this.dataGridViewReplaceList.DataSource = this.bindingSourceReplaceStrings;
			this.dataGridViewReplaceList.MultiSelect = false;
			this.dataGridViewReplaceList.Name = "dataGridViewReplaceList";
			this.dataGridViewReplaceList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			// 
			// searchDataGridViewTextBoxColumn
			// 
			this.searchDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.searchDataGridViewTextBoxColumn.DataPropertyName = "Search";
			resources.ApplyResources(this.searchDataGridViewTextBoxColumn, "searchDataGridViewTextBoxColumn");
			this.searchDataGridViewTextBoxColumn.Name = "searchDataGridViewTextBoxColumn";
			// 
			// replaceDataGridViewTextBoxColumn
			// 
			this.replaceDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.replaceDataGridViewTextBoxColumn.DataPropertyName = "Replace";
			resources.ApplyResources(this.replaceDataGridViewTextBoxColumn, "replaceDataGridViewTextBoxColumn");
			this.replaceDataGridViewTextBoxColumn.Name = "replaceDataGridViewTextBoxColumn";
			// 
			// bindingSourceReplaceStrings
			// 
			this.bindingSourceReplaceStrings.DataSource = typeof(DrabeTix.SnapMatch.Core.ReplaceStrings);
			// 
			// labelReplaceList
			// 
			resources.ApplyResources(this.labelReplaceList, "labelReplaceList");
			this.labelReplaceList.Name = "labelReplaceList";
			// 
			// ShowReplaceList
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelButtons);
			this.Name = "ShowReplaceList";
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewReplaceList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceReplaceStrings)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.DataGridView dataGridViewReplaceList;
		private System.Windows.Forms.Label labelReplaceList;
		private System.Windows.Forms.Button buttonMoveUp;
		private System.Windows.Forms.Button buttonMoveDown;
		private System.Windows.Forms.BindingSource bindingSourceReplaceStrings;
		private System.Windows.Forms.Label labelLegend;
		private System.Windows.Forms.Button buttonReset;
		private System.Windows.Forms.Button buttonInsert;
		private System.Windows.Forms.DataGridViewTextBoxColumn searchDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn replaceDataGridViewTextBoxColumn;
	}
}
