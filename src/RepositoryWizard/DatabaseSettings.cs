using System.Data.SqlClient;
using DrabeTix.Art.Repository;

namespace RepositoryWizard
{
	/// <summary>
	/// The SQL Server connection that the wizard creates the repositories database on: the parts
	/// of the connection string (server\instance, login, database) as the wizard and the repository
	/// engine read them.
	/// </summary>
	public class DatabaseSettings
	{
		private SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

		public DatabaseSettings()
		{
			builder.DataSource = ".";
			builder.IntegratedSecurity = true;
			builder.InitialCatalog = Properties.Settings.Default.Database;
		}

		public string ConnectionString
		{
			get { return builder.ConnectionString; }
			set { builder = new SqlConnectionStringBuilder(value ?? string.Empty); }
		}

		/// <summary>The connection string without the database, for statements on the server.</summary>
		public string ConnectionStringWithoutDatabase
		{
			get
			{
				SqlConnectionStringBuilder server = new SqlConnectionStringBuilder(builder.ConnectionString);
				server.Remove("Initial Catalog");
				return server.ConnectionString;
			}
		}

		public string Database
		{
			get { return builder.InitialCatalog; }
			set { builder.InitialCatalog = value ?? string.Empty; }
		}

		/// <summary>The computer part of the data source ("server" of "server\instance").</summary>
		public string Computer
		{
			get { return SplitDataSource()[0]; }
		}

		/// <summary>The instance part of the data source, empty for the default instance.</summary>
		public string Instance
		{
			get { string[] parts = SplitDataSource(); return parts.Length > 1 ? parts[1] : string.Empty; }
		}

		/// <summary>The login; empty with Windows authentication.</summary>
		public string User
		{
			get { return builder.IntegratedSecurity ? string.Empty : builder.UserID; }
		}

		public string Password
		{
			get { return builder.IntegratedSecurity ? string.Empty : builder.Password; }
		}

		public bool IsLocal
		{
			get { return !string.IsNullOrEmpty(Computer) && new Settings { ComputerName = Computer }.ComputerIsLocal; }
		}

		private string[] SplitDataSource()
		{
			string dataSource = builder.DataSource ?? string.Empty;
			if (dataSource.StartsWith("tcp:"))
				dataSource = dataSource.Substring(4);
			return dataSource.Split(new char[] { '\\' }, 2);
		}
	}
}
