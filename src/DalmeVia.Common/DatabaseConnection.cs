using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace DalmeVia.Common
{
	/// <summary>
	/// The SQL Server database of the projects: server, instance, database and log-on, and the
	/// open connection built from them.
	/// </summary>
	[Serializable]
	public class DatabaseConnection
	{
		[NonSerialized]
		private SqlConnection sqlConnection;

		public DatabaseConnection()
		{
			IntegratedSecurity = true;
		}

		public DatabaseConnection(string server, string instance, string database) : this()
		{
			Server = server;
			Instance = instance;
			Database = database;
		}

		public string Server { get; set; }
		public string Instance { get; set; }
		public string Database { get; set; }
		public bool IntegratedSecurity { get; set; }
		public string User { get; set; }
		public bool Encrypt { get; set; }

		[XmlIgnore]
		public SecureString Password { get; set; }

		/// <summary>
		/// "server\instance", or the server alone when no instance is set.
		/// </summary>
		[XmlIgnore]
		public string DataSource
		{
			get { return string.IsNullOrEmpty(Instance) ? Server : Server + "\\" + Instance; }
		}

		[XmlIgnore]
		public SecureString ConnectionString
		{
			get
			{
				using (SecString s = new SecString())
				{
					s.String = BuildConnectionString();
					return s.SecureString.Copy();
				}
			}
		}

		private string BuildConnectionString()
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = DataSource;
			builder.InitialCatalog = Database;
			builder.IntegratedSecurity = IntegratedSecurity;
			builder.Encrypt = Encrypt;
			if (!IntegratedSecurity)
			{
				builder.UserID = User ?? string.Empty;
				builder.Password = Password == null ? string.Empty : new SecString(Password).String;
			}
			return builder.ConnectionString;
		}

		/// <summary>
		/// The connection, built on first use from the current settings.
		/// </summary>
		[XmlIgnore]
		public SqlConnection SqlConnection
		{
			get
			{
				if (sqlConnection == null)
				{
					sqlConnection = new SqlConnection(BuildConnectionString());
				}
				return sqlConnection;
			}
		}

		public bool IsValid()
		{
			return GetNotValidErrorMessage() == null;
		}

		/// <summary>
		/// Why the settings cannot make a connection, or null when they can.
		/// </summary>
		public string GetNotValidErrorMessage()
		{
			if (string.IsNullOrEmpty(Server))
				return "No database server is set.";
			if (string.IsNullOrEmpty(Database))
				return "No database is set.";
			if (!IntegratedSecurity && string.IsNullOrEmpty(User))
				return "No database user is set.";
			return null;
		}

		public void Open()
		{
			if (SqlConnection.State != ConnectionState.Open)
				SqlConnection.Open();
		}

		public void Close()
		{
			if (sqlConnection != null)
			{
				sqlConnection.Close();
				sqlConnection = null;
			}
		}
	}

	/// <summary>
	/// The machine's default database connection, kept in the registry; the shell's settings
	/// dialog saves it and new project managers start from it.
	/// </summary>
	public class DefaultDatabaseConnection
	{
		private const string SubKey = @"Software\AlraVia\DrabeTix Dispatch\Database";

		public string Server { get; set; }
		public string Instance { get; set; }
		public string Database { get; set; }
		public bool IntegratedSecurity { get; set; } = true;
		public string User { get; set; }
		public SecureString Password { get; set; }

		public SecureString ConnectionString
		{
			get
			{
				DatabaseConnection conn = new DatabaseConnection(Server, Instance, Database) { IntegratedSecurity = IntegratedSecurity, User = User, Password = Password };
				return conn.ConnectionString;
			}
			set
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(new SecString(value).String);
				string[] dataSource = builder.DataSource.Split('\\');
				Server = dataSource[0];
				Instance = dataSource.Length > 1 ? dataSource[1] : null;
				Database = builder.InitialCatalog;
				IntegratedSecurity = builder.IntegratedSecurity;
				User = builder.UserID;
				using (SecString s = new SecString())
				{
					s.String = builder.Password;
					Password = s.SecureString.Copy();
				}
			}
		}

		/// <summary>
		/// Reads the saved connection; false when none was saved.
		/// </summary>
		public bool Restore()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SubKey, false))
			{
				if (key == null || key.GetValue("Server") == null)
					return false;
				Server = (string)key.GetValue("Server");
				Instance = (string)key.GetValue("Instance");
				Database = (string)key.GetValue("Database");
				IntegratedSecurity = Convert.ToBoolean(key.GetValue("IntegratedSecurity", "True"));
				User = (string)key.GetValue("User");
				return true;
			}
		}

		/// <summary>
		/// Saves server, instance, database and user; the password is not stored.
		/// </summary>
		public void Save()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SubKey))
			{
				key.SetValue("Server", Server ?? string.Empty);
				key.SetValue("Instance", Instance ?? string.Empty);
				key.SetValue("Database", Database ?? string.Empty);
				key.SetValue("IntegratedSecurity", IntegratedSecurity.ToString());
				key.SetValue("User", User ?? string.Empty);
			}
		}
	}

	/// <summary>
	/// Size and free space of the database in MB, as sp_spaceused reports them.
	/// </summary>
	public class DatabaseSize
	{
		public double size;
		public double unallocatedSpace;
	}

	/// <summary>
	/// Who keeps the stored database connection (the project manager).
	/// </summary>
	public interface IConfigureDatabase
	{
		DatabaseConnection GetStoredDatabaseConnection();
		void SetStoredDatabaseConnection(DatabaseConnection connection);
	}
}
