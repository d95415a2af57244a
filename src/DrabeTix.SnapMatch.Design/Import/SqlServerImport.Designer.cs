namespace DrabeTix.SnapMatch.Design.Import
{
	partial class SqlServerImport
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlServerImport));
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxConnectionString = new System.Windows.Forms.TextBox();
			this.bindingSourceSqlImportParameters = new System.Windows.Forms.BindingSource(this.components);
			this.labelSQLStatement = new System.Windows.Forms.Label();
			this.textBoxSqlStatement = new System.Windows.Forms.TextBox();
			this.buttonSelectConnectionString = new System.Windows.Forms.Button();
			this.buttonTestConnection = new System.Windows.Forms.Button();
			this.buttonTestSelect = new System.Windows.Forms.Button();
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.bindingSourceDataGrid = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceSqlImportParameters)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceDataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// textBoxConnectionString
			// 
			resources.ApplyResources(this.textBoxConnectionString, "textBoxConnectionString");
			this.textBoxConnectionString.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceSqlImportParameters, "ConnectionString", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.textBoxConnectionString.Name = "textBoxConnectionString";
			// 
			// bindingSourceSqlImportParameters
			// 
			this.bindingSourceSqlImportParameters.DataSource = typeof(DrabeTix.SnapMatch.Engine.SqlImportParameters);
			// 
			// labelSQLStatement
			// 
			resources.ApplyResources(this.labelSQLStatement, "labelSQLStatement");
			this.labelSQLStatement.Name = "labelSQLStatement";
			// 
			// textBoxSqlStatement
			// 
			resources.ApplyResources(this.textBoxSqlStatement, "textBoxSqlStatement");
			this.textBoxSqlStatement.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceSqlImportParameters, "SelectStatement", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.textBoxSqlStatement.Name = "textBoxSqlStatement";
			// 
			// buttonSelectConnectionString
			// 
			resources.ApplyResources(this.buttonSelectConnectionString, "buttonSelectConnectionString");
			this.buttonSelectConnectionString.Name = "buttonSelectConnectionString";
			this.buttonSelectConnectionString.UseVisualStyleBackColor = true;
			this.buttonSelectConnectionString.Click += new System.EventHandler(this.buttonSelectConnectionString_Click);
			// 
			// buttonTestConnection
			// 
			resources.ApplyResources(this.buttonTestConnection, "buttonTestConnection");
			this.buttonTestConnection.Name = "buttonTestConnection";
			this.buttonTestConnection.UseVisualStyleBackColor = true;
			this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
			// 
			// buttonTestSelect
			// 
			resources.ApplyResources(this.buttonTestSelect, "buttonTestSelect");
			this.buttonTestSelect.Name = "buttonTestSelect";
			this.buttonTestSelect.UseVisualStyleBackColor = true;
			this.buttonTestSelect.Click += new System.EventHandler(this.buttonTestSelect_Click);
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.dataGridView, "dataGridView");
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.ReadOnly = true;
			// 
			// SqlServerImport
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.buttonTestSelect);
			this.Controls.Add(this.buttonTestConnection);
			this.Controls.Add(this.buttonSelectConnectionString);
			this.Controls.Add(this.textBoxSqlStatement);
			this.Controls.Add(this.textBoxConnectionString);
			this.Controls.Add(this.labelSQLStatement);
			this.Controls.Add(this.label1);
			this.Name = "SqlServerImport";
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceSqlImportParameters)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceDataGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxConnectionString;
		private System.Windows.Forms.Label labelSQLStatement;
		private System.Windows.Forms.TextBox textBoxSqlStatement;
		private System.Windows.Forms.Button buttonSelectConnectionString;
		private System.Windows.Forms.Button buttonTestConnection;
		private System.Windows.Forms.Button buttonTestSelect;
		private System.Windows.Forms.DataGridView dataGridView;
		private System.Windows.Forms.BindingSource bindingSourceSqlImportParameters;
		private System.Windows.Forms.BindingSource bindingSourceDataGrid;
	}
}
