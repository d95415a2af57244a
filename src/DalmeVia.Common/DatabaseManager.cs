using System;
using System.Data;
using System.Data.SqlClient;
using DrabeTix.Diagnostics.Tracing;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Serialization.Configuration;

namespace DalmeVia.Common
{
    /// <summary>
    /// manager to manipulate the lookup table database
    /// </summary>
	public class DatabaseManager
	{
		/// <summary>
		/// trace 
		/// </summary>
		private DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(DatabaseManager));

		/// <summary>
		/// internal constructor
		/// </summary>
		internal DatabaseManager()
		{
		}

		/// <summary>
		/// internal constructor with database connection
		/// </summary>
		internal DatabaseManager(DatabaseConnection databaseConnection)
		{
			Init(databaseConnection);
		}

		/// <summary>
		/// lookup connection
		/// </summary>
		public DatabaseConnection DbConnection
		{
			get; private set;
		}

		/// <summary>
		/// clode the lookup connection
		/// </summary>
		public void CloseDbConnection()
		{
			if(DbConnection != null)
			{
				DbConnection.Close();
			}
		}

        /// <summary>
        /// obtain the connection
        /// </summary>
        /// <param name="databaseConnection"></param>
        /// <exception cref="Exception"></exception>
		public void Init(DatabaseConnection databaseConnection)
		{
			// The transaction is cleared even when the connection is null and nothing is opened.
			Transaction = null;

			// A null connection leaves the earlier DbConnection in place.
			if(databaseConnection != null)
			{
				if(databaseConnection.IsValid())
				{
					DbConnection = databaseConnection;
					DbConnection.Open();
				}
				else
				{
					// An invalid connection is never stored or opened.
					throw new Exception(databaseConnection.GetNotValidErrorMessage());
				}
			}
		}

		private static string defaultDatabaseName = "RdaDb10";

		private static string defaultDatabaseInstance = "drabetix";

		private SqlCommandBuilder scb = new SqlCommandBuilder();

		/// <summary>
		/// obtain database columns
		/// </summary>
		/// <param name="tableName"></param>
		/// <returns></returns>
		/// <exception cref="NullReferenceException"></exception>
		public string[] GetTableColumns(string tableName)
		{
			if(DbConnection == null)
			{
				throw new NullReferenceException("connection to db missing.");
			}

			List<string> columns = new List<string>();

			// Restrictions are catalog, schema, table and column, so a table name only filters
			// across every schema; a name not found gives an empty array.
			string[] restrictions = { null, null, tableName, null };
			DataTable schema = DbConnection.SqlConnection.GetSchema("Columns", restrictions);
			foreach (DataRow row in schema.Rows)
			{
				columns.Add(row["COLUMN_NAME"].ToString());
			}

			return columns.ToArray();
		}

        /// <summary>
        /// count the rows of the table
        /// </summary>
        /// <exception cref="NullReferenceException"></exception>
        public int GetNumRows(string tableName)
		{
			if(DbConnection == null)
			{
				throw new NullReferenceException("connection to db missing.");
			}
			try
			{
				// QuoteIdentifier brackets the name, so the whole string, dots included, is read
				// as one table name.
				string qry = string.Format("SELECT COUNT (*) FROM {0}", scb.QuoteIdentifier(tableName));
				SqlCommand cmd = new SqlCommand(qry, DbConnection.SqlConnection);
				// A command on a connection with an open transaction must be enlisted in it,
				// otherwise SqlClient rejects it.
				if (Transaction != null)
				{
					cmd.Transaction = Transaction;
				}
				return (int)cmd.ExecuteScalar();
			}
			catch (SqlException ex)
			{
				// A missing table counts as zero rows instead of failing.
				if(ex.Number == 3701 || ex.Number == 208) // table does not exist
				{
					return 0;
				}

				throw;
			}
		}

		/// <summary>
		/// delete the table.
		/// </summary>
		public void DeleteTable(string dbTableName)
		{
			try
			{
				string qry = string.Format("drop table {0}", scb.QuoteIdentifier(dbTableName));
				SqlCommand cmd = new SqlCommand(qry, DbConnection.SqlConnection);
				if(Transaction != null)
				{
					cmd.Transaction = Transaction;
				}
				cmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				// Dropping a table that does not exist is ignored; other SQL errors propagate.
				if (ex.Number != 3701) // table does not exist
				{
					throw;
				} 
			}
		}
        /// <summary>
        /// transaction
        /// </summary>
        public SqlTransaction Transaction
        {
            get;
            set;
        }
        /// <summary>
        /// rename table
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="newTableName"></param>
        public void RenameTable(string tableName, string newTableName)
		{
			try
			{
				var cmd = new SqlCommand();
				if (Transaction != null)
				{
					cmd.Transaction = Transaction;
				}
				cmd.Connection = DbConnection.SqlConnection;
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.CommandText = ("sp_rename");
				// sp_rename takes the new name literally, so newTableName must not be bracketed.
				cmd.Parameters.Add("@objname", System.Data.SqlDbType.Text);
				cmd.Parameters.Add("@newname", System.Data.SqlDbType.Text);
				cmd.Parameters["@objname"].Value = tableName;
				cmd.Parameters["@newname"].Value = newTableName;

				cmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				// Only error 3701 is ignored here; other errors, a missing object included,
				// propagate.
				if (ex.Number != 3701) // table does not exist
				{
					throw;
				}
			}
		}

        /// <summary>
        /// input database size
        /// </summary>
        /// <returns></returns>
		public DatabaseSize GetDatabaseSize()
		{
			var databaseSize = new DatabaseSize();
			// This command is never enlisted in Transaction.
			using (var cmd = new SqlCommand("sp_spaceused", DbConnection.SqlConnection){CommandType = CommandType.StoredProcedure})
			using (var reader = cmd.ExecuteReader())
			if (reader.HasRows)
			{
				while (reader.Read())
				{
					// sp_spaceused returns several result sets, and Read only walks the first one,
					// which holds the database name, size and unallocated space.
					if ((string)reader["database_name"] == DbConnection.Database)
					{
						var size = (string)reader["database_size"]; 
						var unallocatedSpace = (string)reader["unallocated space"];


						// A value such as "12.50 MB" becomes 12.5. The server always sends a period
						// separator, so the invariant culture is used.
						databaseSize.size = Double.Parse(size.Replace(" MB", ""), System.Globalization.CultureInfo.InvariantCulture);
						databaseSize.unallocatedSpace = Double.Parse(unallocatedSpace.Replace(" MB", ""), System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			}

			return databaseSize;
		}

        /// <summary>
        /// default database connection
        /// </summary>
        /// <returns></returns>
		public static DatabaseConnection GetDefaultDbConnection()
		{
			var dbConn = new DefaultDatabaseConnection();

			// Settings saved earlier win; otherwise the local machine with the default instance
			// and database name is used.
			if (dbConn.Restore())
			{
				var conn = new DatabaseConnection(dbConn.Server, dbConn.Instance, dbConn.Database);
				conn.IntegratedSecurity = dbConn.IntegratedSecurity;
				conn.User = dbConn.User;
				conn.Password = dbConn.Password;

				return conn;
			}

			return new DatabaseConnection(Environment.MachineName, defaultDatabaseInstance, defaultDatabaseName);
		}



	}
}
