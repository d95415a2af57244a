using System.Data.SqlClient;
using System.Linq;

namespace DalmeVia.Common
{
	/// <summary>
	/// Creates the project database's table of an import (in no folder; written from the invoice
	/// application strategy's calls): one text column per mapped field beside an id column, which
	/// the lookups leave out (Table.GetColumnsFromRealDatabaseTable); a column that a row leaves out
	/// holds an empty text, as the lookups read every column as a string. The rows come later, from the
	/// download or a CSV import into the table.
	/// </summary>
	public class CsvImporter
	{
		private DatabaseConnection databaseConnection;

		public void InitDatabaseConnection(DatabaseConnection databaseConnection)
		{
			this.databaseConnection = databaseConnection;
		}

		/// <summary>
		/// Creates the table that the settings name and returns the project's table for it, a CSV
		/// table with these settings.
		/// </summary>
		public Table CreateTable(ImportSettings settings)
		{
			string columns = string.Join(", ", settings.Mapping.Select(mapping => DBImExport.QuoteName(mapping.RdaField) + " nvarchar(max) NOT NULL DEFAULT ''"));
			SqlConnection connection = databaseConnection.SqlConnection;
			DBImExport.OpenConnection(connection);
			using (SqlCommand command = new SqlCommand("CREATE TABLE " + DBImExport.QuoteName(settings.DatabaseTableName) + " ([ID] int IDENTITY(1,1) PRIMARY KEY, " + columns + ")", connection))
			{
				command.ExecuteNonQuery();
			}
			Table table = new Table(settings.DatabaseTableName);
			table.Source = SourceType.CSV;
			table.ImportSettings = settings;
			return table;
		}
	}
}
