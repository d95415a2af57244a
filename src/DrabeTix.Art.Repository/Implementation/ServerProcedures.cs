/*
 * Runs administrative SQL Server queries and commands over a single SqlConnection built from the
 * constructor's connection string. Each operation opens that connection, runs its query or command
 * and closes it in a finally block. A second call made while one is still running on the same
 * instance would therefore find the connection already open. Names are escaped with
 * QuoteIdentifier, which doubles ], and text with QuoteLiteral, which doubles ', before being
 * formatted into SQL. GetSizeMB and GetFolderForInstance build on GetAllocatedFiles, and
 * GetSchemaVersion probes tables and columns in a fixed order to infer a version.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;

namespace DrabeTix.Art.Repository.Implementation
{
	internal sealed class ServerProcedures : IDisposable
	{
		#region Constructors and Destructor

		/// <summary>
		/// Rejects null and empty strings with distinct exceptions. SqlConnection's constructor
		/// parses the string, so a malformed one fails here rather than on the first Open.
		/// </summary>
		public ServerProcedures(string connectionString)
		{
			if (connectionString == null)
				throw new ArgumentNullException("connectionString", "connectionString must not be null");
			if (connectionString.Length == 0)
				throw new ArgumentOutOfRangeException("connectionString", "connectionString must not be empty");

			connection = new SqlConnection(connectionString);
		}

		/// <summary>
		/// The finalizer passes false, so the managed connection is left alone and the object is
		/// only marked disposed.
		/// </summary>
		~ServerProcedures()
		{
			this.Dispose(false);
		}

		# endregion

		//////////////////////////////////////////////////////////////

		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
			// Once the connection is released there is nothing left for the finalizer to do.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A second call returns early. Only the disposing path disposes and nulls the connection,
		/// because during finalization other managed objects may already have been finalized.
		/// </summary>
		public void Dispose(bool disposing)
		{
			if (disposed) {
				//error: already disposed
				return;
			}
			if (disposing) {
				//free managed objects
				if (connection != null) {
					connection.Dispose();
					connection = null;
				}
			}
			disposed = true;
		}

		/// <summary>
		/// Guard used at the start of most operations; it throws ObjectDisposedException once
		/// Dispose has run.
		/// </summary>
		private void CheckDisposed()
		{
			if (disposed)
				throw new ObjectDisposedException("ServerProcedures", "Some function was called on already disposed object");
		}

		#endregion

		//////////////////////////////////////////////////////////////

		#region Operations

		public StringCollection GetDatabaseNames()
		{
			CheckDisposed();

			SqlCommand cmd = connection.CreateCommand();
			cmd.Connection = connection;
			// Reads master's sysdatabases, so the result lists database names sorted by name
			// rather than only the connection's catalog.
			cmd.CommandText = "SELECT name FROM master.dbo.sysdatabases ORDER BY name;";
			cmd.CommandType = CommandType.Text;

			SqlDataAdapter adapter = new SqlDataAdapter();
			adapter.SelectCommand = cmd;

			try {
				connection.Open();

				DataSet ds = new DataSet();
				adapter.Fill(ds, "Result");
				// A missing or empty result table yields an empty collection, never null.
				if (ds.Tables["Result"] == null || ds.Tables["Result"].Rows.Count == 0)
					return new StringCollection();

				StringCollection names = new StringCollection();
				for (int index = 0; index < ds.Tables["Result"].Rows.Count; index++) {
					string name = (string)ds.Tables["Result"].Rows[index]["name"];
					names.Add(name);
				}
				return names;

			} catch (Exception) {
				// Rethrows unchanged; the finally block still disposes the adapter and closes the
				// connection.
				throw;
			} finally {
				adapter.Dispose();
				connection.Close();
			}
		}

		public List<DbFileAlloc> GetAllocatedFiles(string dbName)
		{
			SqlCommand cmd = connection.CreateCommand();
			// Lists the data and log files of dbName, with dbName placed in brackets after
			// doubling any ].
			cmd.CommandText = string.Format("SELECT fileid, groupid, filegroup_name(groupid) AS groupname, size, maxsize, growth, status, name, filename FROM [{0}].dbo.sysfiles", QuoteIdentifier(dbName));
			cmd.CommandType = CommandType.Text;

			SqlDataAdapter adapter = new SqlDataAdapter();
			adapter.SelectCommand = cmd;

			try {
				connection.Open();

				DataSet ds = new DataSet();
				adapter.Fill(ds, "Result");
				if (ds.Tables["Result"] == null || ds.Tables["Result"].Rows.Count == 0)
					return new List<DbFileAlloc>();

				int allocFileCount = ds.Tables["Result"].Rows.Count;
				List<DbFileAlloc> files = new List<DbFileAlloc>(allocFileCount);
				//loop over sysfiles
				for (int i = 0; i < allocFileCount; i++) {
					DataRow row = ds.Tables["Result"].Rows[i];
						// The casts expect sysfiles' column types: smallint for fileid and groupid
						// and int for the size fields. Any other type throws InvalidCastException.
						short fileId = (short)row["fileid"];
						short groupId = (short)row["groupid"];
						string groupName;
						if (!row.IsNull("groupname"))
							groupName = (string)row["groupname"];
						else
							groupName = ""; //for log files
						int iSize = (int)row["size"];
						int maxsize = (int)row["maxsize"];
						int growth = (int)row["growth"];
						int status = (int)row["status"];
						string logicalName = (string)row["name"];
						string physicalFileName = (string)row["filename"];

						//calculate
						double sizeMB = (double)iSize * 8 / 1024;
						// Status bit 0x100000 marks percentage growth. Then growth holds a
						// percent, so growthRaw keeps the unconverted value, while growthMB still
						// treats it as pages.
						bool isPercentGrowth = ((status & 0x100000) != 0);
						// A growth of zero means the file does not grow automatically.
						bool isGrowing = (growth > 0);
						bool isPageGrowth = !isPercentGrowth;
						int growthRaw = growth;
						// The sizes are 8 KB pages, so for example 2560 pages give 2560 * 8 / 1024
						// = 20.0 MB.
						double growthMB = (double)growth * 8 / 1024;
						// A maxsize of -1 means unlimited, and maxSizeMB then computes to
						// -0.0078125, so check maxSizeUnlimited first.
						bool maxSizeUnlimited = (maxsize == -1);
						double maxSizeMB = (double)maxsize * 8 / 1024;

						DbFileAlloc fileAlloc = new DbFileAlloc(fileId, groupId, groupName, status,
						                                       logicalName, physicalFileName, sizeMB, isPercentGrowth, isGrowing,
						                                       isPageGrowth, growthRaw, growthMB, maxSizeUnlimited, maxSizeMB);
					files.Add(fileAlloc);
				}
				return files;
			} finally {
				adapter.Dispose();
				connection.Close();
			}
		}

		/// <summary>
		/// Lists the database files contained in a backup file using RESTORE FILELISTONLY, without
		/// restoring anything.
		/// </summary>
		public List<ExportFile> GetExportFileList(string fullyQualifiedFileName)
		{
			CheckDisposed();

			SqlCommand cmd = connection.CreateCommand();
			cmd.Connection = connection;
			// The path is embedded as a literal with single quotes doubled and is resolved on the
			// server, not on this machine.
			cmd.CommandText = String.Format("RESTORE FILELISTONLY FROM DISK = '{0}'", QuoteLiteral(fullyQualifiedFileName));
			cmd.CommandType = CommandType.Text;

			SqlDataAdapter adapter = new SqlDataAdapter();
			adapter.SelectCommand = cmd;

			try {
				connection.Open();

				DataSet ds = new DataSet();
				adapter.Fill(ds, "Result");
				if (ds.Tables["Result"] == null || ds.Tables["Result"].Rows.Count == 0)
					return new List<ExportFile>();
				
					List<ExportFile> exportFiles = new List<ExportFile>();
					for (int index = 0; index < ds.Tables["Result"].Rows.Count; index++) {
						DataRow row = ds.Tables["Result"].Rows[index];
						//col LogicalName, PhysicalName, Type, FileGroupName, Size, MaxSize
						string logicalName = (string)row["LogicalName"];
						string physicalName = (string)row["PhysicalName"];
						string type = (string)row["Type"];
						// A NULL FileGroupName becomes an empty string.
						string filegroupName = (row["FileGroupName"] != DBNull.Value)
						                       	? (string)row["FileGroupName"]
						                       	: String.Empty;
						decimal size;
						// Size and MaxSize are accepted as either Int64 or decimal; any other type
						// throws on the cast.
						if (row["Size"].GetType() == typeof (Int64))
							size = Convert.ToDecimal((Int64)row["Size"]);
						else
							size = (decimal)row["Size"];
						decimal maxSize;
						if (row["MaxSize"].GetType() == typeof (Int64))
							maxSize = Convert.ToDecimal((Int64)row["MaxSize"]);
						else
							maxSize = (decimal)row["MaxSize"];

						// Only the first character of Type is kept, for example D for data or L
						// for log; an empty Type string would throw IndexOutOfRangeException.
						ExportFile exportFile = new ExportFile(logicalName, physicalName, type[0], filegroupName, size,
						                                       maxSize);
						exportFiles.Add(exportFile);
					}
					return exportFiles;
				
			} finally {
				adapter.Dispose();
				connection.Close();
			}
		}

		/// <summary>
		/// Restores the backup as dbName, and WITH REPLACE overwrites an existing database. It
		/// moves exactly two logical files to the given physical paths, and AreDefaultNames can
		/// confirm beforehand that a list from GetExportFileList has two entries.
		/// </summary>
		public void ImportEntireDatabaseWithMove(string dbName, string fullyQualifiedFileName, string logicalFilename1, string physicalFilename1, string logicalFilename2, string physicalFilename2)
		{
			CheckDisposed();

			SqlCommand cmd = connection.CreateCommand();
			cmd.Connection = connection;
			cmd.CommandText = String.Format("RESTORE DATABASE [{0}] FROM DISK = '{1}' WITH REPLACE, MOVE '{2}' TO '{3}', MOVE '{4}' TO '{5}'", QuoteIdentifier(dbName), QuoteLiteral(fullyQualifiedFileName), QuoteLiteral(logicalFilename1), QuoteLiteral(physicalFilename1), QuoteLiteral(logicalFilename2), QuoteLiteral(physicalFilename2));
			cmd.CommandType = CommandType.Text;
			// Zero removes the client-side timeout so a long restore is not cut off.
			cmd.CommandTimeout = 0; //is not affected for asynchronous invocations

			try {
				connection.Open();
				cmd.ExecuteNonQuery();
			} finally {
				connection.Close();
			}
		}

		/// <summary>
		/// The enum member's name is written straight into ALTER DATABASE, so the member names must
		/// stay equal to the SQL keywords.
		/// </summary>
		public void SetUserAccess(string dbName, DatabaseUserAccess databaseUserAccess, int rollbackAfterSeconds)
		{
			CheckDisposed();

			SqlCommand cmd = connection.CreateCommand();
			cmd.Connection = connection;
			// Zero or negative seconds roll back other sessions' open transactions immediately;
			// 30, for example, produces WITH ROLLBACK AFTER 30 SECONDS.
			if (rollbackAfterSeconds <= 0)
				cmd.CommandText = String.Format("ALTER DATABASE [{0}] SET {1} WITH ROLLBACK IMMEDIATE", QuoteIdentifier(dbName),
				                                databaseUserAccess.ToString());
			else
				cmd.CommandText = String.Format("ALTER DATABASE [{0}] SET {1} WITH ROLLBACK AFTER {2} SECONDS", QuoteIdentifier(dbName),
				                                databaseUserAccess.ToString(), rollbackAfterSeconds);
			cmd.CommandType = CommandType.Text;

			try {
				connection.Open();
				cmd.ExecuteNonQuery();
			} finally {
				connection.Close();
			}
		}

		public double GetSizeMB(string dbName)
		{
			CheckDisposed();

			// Sums SizeMB over every file of dbName, data and log alike; 20.0 MB data plus 5.0 MB
			// log gives 25.0.
			List<DbFileAlloc> allocFiles = this.GetAllocatedFiles(dbName);
			double totalSizeMB = 0.0;
			foreach (DbFileAlloc allocFile in allocFiles) {
				totalSizeMB += allocFile.SizeMB;
			}
			return totalSizeMB;
		}

		/// <summary>
		/// Returned by GetSchemaVersion when every probe passes.
		/// </summary>
		public static Version lastKnownSchemaVersion = new Version("4.0");

		/// <summary>
		/// Probes from oldest feature to newest and returns at the first one missing. Any
		/// exception, such as a missing database, yields new Version(), which is 0.0, the same
		/// value as a database without repository tables.
		/// </summary>
		public Version GetSchemaVersion(string dbName)
		{
			CheckDisposed();

			// Missing any one of these five tables returns 0.0.
			string[] arrTableNames = new string[] {"Fields", "Documents", "Applications", "Categories", "Mandants"};

			SqlCommand cmd = connection.CreateCommand();
			cmd.Connection = connection;
			cmd.CommandType = CommandType.Text;
			try {
				connection.Open();
				
				// Each probe qualifies the table with the current user's default schema, so only
				// objects in that schema are found.
				string defaultSchema = GetDatabaseDefaultSchema(connection);

				//The initial schema version is 0.0 which only contains the tables Fields, Documents, Applications and Categories.
				//If these tables don't exist then there is no repository present.
				foreach (string tableName in arrTableNames) {
					cmd.CommandText = CreateUserTableExistsSql(dbName, tableName, defaultSchema);
					// ExecuteScalar returns the 1 or 0 selected by the batch from
					// CreateUserTableExistsSql.
					if ((int)cmd.ExecuteScalar() == 0) {
						return new Version("0.0");
					}
				}

				//Schema version 1.0 contains the images table. Check whether the table exists in the database.
				cmd.CommandText = CreateUserTableExistsSql(dbName, "Images", defaultSchema);
				if ((int)cmd.ExecuteScalar() == 0) {
					return new Version("1.0");
				}

				//Schema version 2.0 contains the state field in the documents table.
				cmd.CommandText = CreateUserTableExistsSql(dbName, "State", defaultSchema);
				if ((int)cmd.ExecuteScalar() == 0) {
					return new Version("2.0");
				}

				//Schema version 2.1 contains the fulltexts table.
				cmd.CommandText = CreateUserTableExistsSql(dbName, "Fulltexts", defaultSchema);
				if ((int)cmd.ExecuteScalar() == 0) {
					return new Version("2.1");
				}

				//Schema version 3.0 extends the varchar(255) data field to a nvarchar(MAX) field.
				cmd.CommandText = GetDataTypeOfColumn(dbName, "Fields", "FieldValueRaw", defaultSchema);
				// A missing column makes ExecuteScalar return null, which does not equal "varchar"
				// and falls through to the next probe.
				if ((string)cmd.ExecuteScalar() == "varchar") {
					return new Version("3.0");
				}

				//Schema version 3.1 has new column in Applications table: RepositoryType.
				cmd.CommandText = GetDataTypeOfColumn(dbName, "Applications", "RepositoryType", defaultSchema);
				// Null means there is no RepositoryType column, and this case also returns 3.0.
				if ((string)cmd.ExecuteScalar() == null) {
					return new Version("3.0"); //not in DrabeTix
				}

				//the most recent version
				return lastKnownSchemaVersion;

			} catch {
				// Any failure, including permission errors, is swallowed here and reported as
				// version 0.0.
				return new Version();
			} finally {
				cmd.Dispose();
				connection.Close();
			}
		}

		/// <summary>
		/// Extract the folder that is used by the SQL instance from where the call is being made
		/// by querying a system database, which is in the same driver and folder as the instance.
		/// </summary>
		/// <returns>C:\ if the folder cannot be determined, otherwise e.g. "D:\MSSQL10_50.MICROSOFT\MSSQL\"</returns>
		public string GetFolderForInstance()
		{
			string defaultPath = @"C:\";
			string sysDatabaseName = "msdb"; //any system database can be used actually
			string sysDatabaseDevicePhysicalFilename = @"msdbdata.mdf"; //we need to exactly know this name
			string sysDatabaseDataFolderName = "data"; //the MS SQL Server folder will be derived by "subtraction" of the data folder name

			// msdb's file list gives physical paths as the server sees them.
			List<DbFileAlloc> allocFiles = GetAllocatedFiles(sysDatabaseName);

			if (allocFiles.Count == 0) {
				return defaultPath;
			}

			foreach (DbFileAlloc allocFile in allocFiles) {
				// Matching lower-cases the path, so the file name constant must itself be
				// lowercase.
				if (allocFile.FileName.Trim().ToLower().EndsWith(sysDatabaseDevicePhysicalFilename)) {
					string fullPath = allocFile.FileName.Trim();
					// Cuts off the file name and its backslash, then as many characters as the
					// data folder name has. For example D:\SQL\MSSQL\DATA\msdbdata.mdf becomes
					// D:\SQL\MSSQL\DATA and then D:\SQL\MSSQL\, keeping the trailing backslash.
					string path = fullPath.Substring(0, fullPath.Length - sysDatabaseDevicePhysicalFilename.Length - 1);
					string mssqlFolder = path.Substring(0, path.Length - sysDatabaseDataFolderName.Length);
					return mssqlFolder ;
				}
			}
			return defaultPath;
		}

		/// <summary>
		/// e.g. "D:\MSSQL10_50.MICROSOFT\MSSQL\"
		/// </summary>
		public string GetDefaultDataFolder()
		{
			// note the backslash at the end is deliberte, because this information is used 
			// very often to create a full database filename, which must have it 
			return GetFolderForInstance() + @"Data\";
		}
		/// <summary>
		/// Appends the extension to the database name, so Sales gives Sales.mdf here and Sales.ldf
		/// below.
		/// </summary>
		public static string GetDefaultDataFilename(string dbName)
		{
			return dbName + ".mdf";
		}
		public static string GetDefaultLogFilename(string dbName)
		{
			return dbName + ".ldf";
		}

		/// <summary>
		/// Returns null when the list has exactly two entries and a message otherwise. Only the
		/// count is checked, not the names.
		/// </summary>
		public static string AreDefaultNames(List<ExportFile> arrExportFiles)
		{
			if (arrExportFiles == null)
				throw new ArgumentNullException("arrExportFiles", "arrExportFiles must not be null");

			if (arrExportFiles.Count != 2)
				return "Expected logical files: 2, actual: " + arrExportFiles.Count.ToString();

			return null;
		}

		/// <summary>
		/// Selects 1 if object_id finds [db].[schema].[table] in that database's sysobjects, else
		/// 0. Names are bracket-escaped and then quote-escaped because they sit inside an N'...'
		/// literal, so table O'Brien]x becomes [O''Brien]]x].
		/// </summary>
		private static string CreateUserTableExistsSql(string databaseName, string tableName, string defaultSchema)
		{
			return string.Format("IF EXISTS (SELECT * FROM [{0}].dbo.sysobjects WHERE id = object_id(N'[{3}].[{2}].[{1}]')) SELECT 1 ELSE SELECT 0", QuoteIdentifier(databaseName), QuoteLiteral(QuoteIdentifier(tableName)), QuoteLiteral(QuoteIdentifier(defaultSchema)), QuoteLiteral(QuoteIdentifier(databaseName))); 
		}
		
		/// <summary>
		/// The table, column and schema are compared as plain quoted literals. A column that does
		/// not exist returns no row, which ExecuteScalar turns into null.
		/// </summary>
		private static string GetDataTypeOfColumn(string databaseName, string tableName, string columnName, string defaultSchema)
		{
			return string.Format("SELECT data_type FROM [{0}].INFORMATION_SCHEMA.COLUMNS WHERE table_schema = '{3}' AND table_name = '{1}' AND column_name = '{2}'", QuoteIdentifier(databaseName), QuoteLiteral(tableName), QuoteLiteral(columnName), QuoteLiteral(defaultSchema)); 
		}

		/// <summary>
		/// Doubles ] so the name can sit inside [...]; the callers' format strings supply the
		/// brackets. Null passes through as null.
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return (name == null) ? null : name.Replace("]", "]]");
		}

		/// <summary>
		/// Doubles single quotes for use inside '...', so it's becomes it''s; null passes through.
		/// </summary>
		private static string QuoteLiteral(string value)
		{
			return (value == null) ? null : value.Replace("'", "''");
		}
		
		/// <summary>
		/// Opens the connection only to read the user's default schema. Only SqlException is turned
		/// into null; other exceptions propagate.
		/// </summary>
		internal string GetDatabaseDefaultSchemaName()
		{
			CheckDisposed();
			
			try {
				connection.Open();

				return GetDatabaseDefaultSchema(connection);
			} catch (SqlException) {
				//may happen if the database does not exist
				return null;
			} finally {
				connection.Close();
			}
		}

		/// <summary>
		/// Expects an already open connection and leaves it open. A row whose default schema is
		/// NULL returns DBNull, whose ToString is the empty string rather than dbo.
		/// </summary>
		internal static string GetDatabaseDefaultSchema(SqlConnection openConnection)
		{
			using (SqlCommand cmd = openConnection.CreateCommand()) {
				cmd.Connection = openConnection;
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "SELECT default_schema_name FROM sys.database_principals where name = USER_NAME()";
				object obj = cmd.ExecuteScalar();
				if (obj == null)
					//for SQL Server 2000 compatibility, where user names and logins were the same
					return "dbo";
				return obj.ToString();
			}
		}
		
		#endregion

		//////////////////////////////////////////////////////////////

		#region Attributes

		private bool disposed = false;
		/// <summary>
		/// Created once in the constructor, shared by every operation and set to null by
		/// Dispose(true).
		/// </summary>
		private SqlConnection connection = null;

		#endregion
	}
}
