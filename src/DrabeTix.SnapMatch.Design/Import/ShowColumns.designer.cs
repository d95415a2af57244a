namespace DrabeTix.SnapMatch.Design.Import
{
    partial class ShowColumns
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowColumns));
            this.labelColumns = new System.Windows.Forms.Label();
            this.dataGridViewColumns = new System.Windows.Forms.DataGridView();
            this.bindingSourceColumns = new System.Windows.Forms.BindingSource(this.components);
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toMatchDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.perWordDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewColumns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceColumns)).BeginInit();
            this.SuspendLayout();
            // 
            // labelColumns
            // 
            resources.ApplyResources(this.labelColumns, "labelColumns");
            this.labelColumns.Name = "labelColumns";
            // 
            // dataGridViewColumns
            // 
            this.dataGridViewColumns.AllowUserToAddRows = false;
            this.dataGridViewColumns.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridViewColumns, "dataGridViewColumns");
            this.dataGridViewColumns.AutoGenerateColumns = false;
            this.dataGridViewColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.toMatchDataGridViewCheckBoxColumn,
            this.perWordDataGridViewCheckBoxColumn});
            this.dataGridViewColumns.DataSource = this.bindingSourceColumns;
            this.dataGridViewColumns.MultiSelect = false;
            this.dataGridViewColumns.Name = "dataGridViewColumns";
            this.dataGridViewColumns.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // bindingSourceColumns
            // 
            this.bindingSourceColumns.DataSource = typeof(DrabeTix.SnapMatch.Core.Columns);
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            // 
            // toMatchDataGridViewCheckBoxColumn
            // 
            this.toMatchDataGridViewCheckBoxColumn.DataPropertyName = "ToMatch";
            resources.ApplyResources(this.toMatchDataGridViewCheckBoxColumn, "toMatchDataGridViewCheckBoxColumn");
            this.toMatchDataGridViewCheckBoxColumn.Name = "toMatchDataGridViewCheckBoxColumn";
            // 
            // perWordDataGridViewCheckBoxColumn
            // 
            this.perWordDataGridViewCheckBoxColumn.DataPropertyName = "PerWord";
            resources.ApplyResources(this.perWordDataGridViewCheckBoxColumn, "perWordDataGridViewCheckBoxColumn");
            this.perWordDataGridViewCheckBoxColumn.Name = "perWordDataGridViewCheckBoxColumn";
            // 
            // ShowColumns
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewColumns);
            this.Controls.Add(this.labelColumns);
            this.Name = "ShowColumns";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewColumns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceColumns)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelColumns;
        private System.Windows.Forms.DataGridView dataGridViewColumns;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn toMatchDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn perWordDataGridViewCheckBoxColumn;
        private System.Windows.Forms.BindingSource bindingSourceColumns;
    }
}
