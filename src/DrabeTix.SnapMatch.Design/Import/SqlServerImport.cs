/*
 * Lets the user edit SqlImportParameters (a connection string and a select statement) through text
 * boxes bound to bindingSourceSqlImportParameters. The buttons open a connection string dialog,
 * test the connection, or run the select and show up to 100 rows in a read-only grid. Every
 * handler reads the SqlImportParameters property, so it must be assigned first.
 */
using DrabeTix.SnapMatch.Engine;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DrabeTix.SnapMatch.Design.Import
{
	public partial class SqlServerImport : UserControl
	{
		public SqlServerImport()
		{
			InitializeComponent();
			// The grid shows whatever test-select results bindingSourceDataGrid is given.
			this.dataGridView.DataSource = bindingSourceDataGrid;
		}

		public SqlImportParameters SqlImportParameters
		{
			set
			{
				bindingSourceSqlImportParameters.DataSource = value;
			}
			get
			{
				return this.bindingSourceSqlImportParameters.DataSource as SqlImportParameters;
			}
		}

		private void buttonSelectConnectionString_Click(object sender, EventArgs e)
		{
			EditConnectionStringForm form = new EditConnectionStringForm();
			form.ConnectionString = this.SqlImportParameters.ConnectionString;

			// The edited connection string is written back only when the dialog returns OK.
			if (form.ShowDialog() == DialogResult.OK)
			{
				this.SqlImportParameters.ConnectionString = form.ConnectionString;
			}
		}

		private void buttonTestConnection_Click(object sender, EventArgs e)
		{
			EditConnectionStringForm.TestConnection(this.SqlImportParameters.ConnectionString);
		}

		private void buttonTestSelect_Click(object sender, EventArgs e)
		{
			SqlConnection conn = null;
			// The grid is cleared first so that a failed test leaves no stale rows.
			this.bindingSourceDataGrid.DataSource = null;
			try
			{
				conn = new SqlConnection(this.SqlImportParameters.ConnectionString);
				// Opening the connection first means connection errors reach the outer catches,
				// while statement errors reach the inner ones.
				conn.Open();

				try
				{
					//test statement
					SqlCommand command = new SqlCommand(this.SqlImportParameters.SelectStatement, conn);
					// The adapter opens its own connection from the connection string; conn only
					// shows that connecting works.
					SqlDataAdapter adapter = new SqlDataAdapter(this.SqlImportParameters.SelectStatement, this.SqlImportParameters.ConnectionString);
					DataTable data = new DataTable();
					data.Locale = System.Globalization.CultureInfo.InvariantCulture;
					// Loads at most the first 100 rows of the result.
					adapter.Fill(0, 100, new DataTable[] { data });
					this.bindingSourceDataGrid.DataSource = data;
					this.dataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader);
				}
				catch (InvalidOperationException ex)
				{
					MessageBox.Show("Could not retrieve data: " + ex.Message, "DrabeTix SnapMatch");
				}
				catch (SqlException ex)
				{
					MessageBox.Show("Could not retrieve data: " + ex.Message, "DrabeTix SnapMatch");
				}
			}
			catch (InvalidOperationException ex)
			{
				MessageBox.Show("Could not establish connection: " + ex.Message, "DrabeTix SnapMatch");
			}
			catch (SqlException ex)
			{
				MessageBox.Show("Could not establish connection: " + ex.Message, "DrabeTix SnapMatch");
			}
			finally
			{
				// Closes the test connection whether or not the statement succeeded.
				if (conn != null)
				{
					conn.Close();
				}
			}
		}
	}
}
