using System;
using System.Data.SqlClient;
using System.IO;
using DrabeTix.Art.Repository;
using System.Data;

namespace RepositoryWizard
{
   /// <summary>
   /// Handling repository database
   /// </summary>
   public class RepositoriesDatabase : IDisposable
   {
      /// <summary>
      /// The sql connection
      /// </summary>
      private SqlConnection sqlConnection;

      /// <summary>
      /// The default dataBase
      /// </summary>
      private const string DefaultDataBase = "Repositories";

      /// <summary>
      /// The default attach
      /// </summary>
      private bool needAttach;

      /// <summary>
      /// Database object exits
      /// </summary>
      private bool databaseExists;

      /// <summary>
      /// The database connection settings
      /// </summary>
      private DatabaseSettings databaseSettings = new DatabaseSettings();

      /// <summary>
      /// The default database dataDir
      /// </summary>
      private string databaseDataDir = string.Empty;

      /// <summary>
      /// The database mdf
      /// </summary>
      private string databaseMdf = string.Empty;

      /// <summary>
      /// The database ldf
      /// </summary>
      private string databaseLdf = string.Empty;

      /// <summary>
      /// Initializes a new instance of the <see cref="RepositoriesDatabase" /> class.
      /// </summary>
      /// <param name="databaseSettings">The database settings.</param>
      public RepositoriesDatabase(DatabaseSettings databaseSettings)
      {
         // A null argument keeps the default settings object, so later calls never dereference
         // null settings.
         if (databaseSettings != null)
         {
            this.databaseSettings = databaseSettings;
         }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="RepositoriesDatabase"/> class.
      /// </summary>
      /// <param name="connectionString">The connection.</param>
      public RepositoriesDatabase(string connectionString)
      {
         this.databaseSettings.ConnectionString = connectionString;
      }

      /// <summary>
      /// Gets a value indicating whether [need attach].
      /// </summary>
      /// <value>
      /// <c>true</c> if [need attach]; otherwise, <c>false</c>.
      /// </value>
      public bool NeedAttach
      {
         get
         {
            return this.needAttach;
         }
      }

      /// <summary>
      /// Gets a value indicating whether [data base exists].
      /// </summary>
      /// <value>
      ///     <c>true</c> if [data base exists]; otherwise, <c>false</c>.
      /// </value>
      public bool DataBaseExists
      {
         get
         {
            return this.databaseExists;
         }
      }

      /// <summary>
      /// Creates the all.
      /// </summary>
      public void CreateAll()
      {
         this.Open();
         // Attaching must happen before CreateDatabase. The existence check there then sees the
         // attached database and skips CREATE, and the schema is built on the attached files.
         if (this.NeedAttach)
         {
            this.AttachDatabase();
         }

         this.CreateDatabase();
         this.CreateTables();
      }

      /// <summary>
      /// Opens the server connection and checks whether the database has to be attached.
      /// </summary>
      public void Open()
      {
         // Connects without a database name, because the target database may not exist yet; all
         // statements here run against the server.
         this.sqlConnection = new SqlConnection(this.databaseSettings.ConnectionStringWithoutDatabase);
         this.sqlConnection.Open();
         // Sets databaseExists and needAttach. CreateAll depends on this having run.
         this.CheckNeedAttach();
      }

      /// <summary>
      /// Dispose an object.
      /// </summary>
      public void Dispose()
      {
         // Open may never have been called, so the connection can still be null here.
         if (this.sqlConnection != null)
         {
            this.sqlConnection.Dispose();
         }
      }

      /// <summary>
      /// Attaches the database.
      /// </summary>
      public void AttachDatabase()
      {
         string database = this.GetDatabase();
         try
         {
            using (SqlCommand cmd = this.sqlConnection.CreateCommand())
            {
               // DDL cannot take parameters for the name or file paths, so they are quoted and
               // escaped here instead.
               cmd.CommandText = string.Format("Create database {0} ON (FILENAME = '{1}'), (FILENAME = '{2}') FOR ATTACH", QuoteIdentifier(database), EscapeLiteral(this.databaseMdf), EscapeLiteral(this.databaseLdf));
               cmd.ExecuteNonQuery();
            }
         }
         catch (Exception ex)
         {
            // Only the message is kept; the original exception and its stack trace are dropped.
            throw new Exception("Error attaching reference database: " + ex.Message);
         }
      }

      /// <summary>
      /// Creates the database if it does not exist yet.
      /// </summary>
      public void CreateDatabase()
      {
         string database = this.GetDatabase();
         using (SqlCommand cmd = this.sqlConnection.CreateCommand())
         {
            // The name is passed as a parameter for the existence test and quoted for CREATE.
            // Calling this again when the database already exists does nothing.
            cmd.CommandText = string.Format("if not exists (SELECT name FROM master.dbo.sysdatabases where name = @name)\r\nCREATE DATABASE {0}", QuoteIdentifier(database));
            cmd.Parameters.AddWithValue("@name", database);
            cmd.ExecuteNonQuery();
         }
      }

      /// <summary>
      /// Creates the tables.
      /// </summary>
      public void CreateTables()
      {
         var database = this.GetDatabase();

         // The repository engine connects by computer and instance instead of the connection
         // string, so a missing computer name is rejected before the engine is built.
         if (string.IsNullOrEmpty(this.databaseSettings.Computer))
         {
            throw new Exception("Wrong server\\instance");
         }

         EngineV3 engine = new EngineV3();
         engine.Settings.LoginUser = this.databaseSettings.User;
         engine.Settings.LoginPassword = this.databaseSettings.Password;
         engine.Settings.ComputerName = this.databaseSettings.Computer;
         engine.Settings.InstanceName = this.databaseSettings.Instance;
         engine.Settings.DatabaseName = database;

         // Runs through the engine's own connection, separate from sqlConnection, and uses the
         // login settings given above.
         engine.GetRepositoryAdministration().CreateRepositorySchema(); 
      }

      /// <summary>
      /// Checks the need attach.
      /// </summary>
      private void CheckNeedAttach()
      {
         string database = this.GetDatabase();

         try
         {
            using (SqlCommand cmd = this.sqlConnection.CreateCommand())
            {
               cmd.CommandText = "SELECT name FROM master.dbo.sysdatabases ORDER BY name";
               using (SqlDataReader reader = cmd.ExecuteReader())
               {
                  while (reader.Read())
                  {
                     string dbName = reader.GetString(0);
                     // Database names are compared without regard to case. A match does not end
                     // the loop, so every row is still read.
                     if (dbName.ToLower() == database.ToLower())
                     {
                        this.databaseExists = true;
                     }
                  }
               }
            }

            if (!this.databaseExists)
            {
               // Data files are only looked for on a local server, because File.Exists and
               // Directory.GetFiles check this machine's file system, not the server's.
               this.databaseDataDir = this.databaseSettings.IsLocal ? this.GetDataDir() : string.Empty;
               if (!string.IsNullOrEmpty(this.databaseDataDir))
               {
                  this.databaseMdf = Path.Combine(this.databaseDataDir, database + ".mdf");
                  if (File.Exists(this.databaseMdf))
                  {
                     // The wildcard matches log files with suffixes such as "_log". Attach is only
                     // chosen when exactly one matches; none or several leave needAttach false.
                     string fileName = database + "*.ldf";
                     var files = Directory.GetFiles(this.databaseDataDir, fileName);
                     if (files.Length == 1)
                     {
                        this.databaseLdf = files[0];
                        this.needAttach = true;
                     }
                  }
               }
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Gets the data dir.
      /// </summary>
      /// <returns>The directory of the master database files.</returns>
      private string GetDataDir()
      {
         string result = string.Empty;

         using (SqlCommand cmd = this.sqlConnection.CreateCommand())
         {
            // Cuts the path of the master data file just before "master.mdf", so e.g.
            // "C:\Data\MSSQL\DATA\master.mdf" gives "C:\Data\MSSQL\DATA\". If the name is not
            // found, CHARINDEX returns 0 and SUBSTRING gets length -1, which makes the query fail.
            cmd.CommandText = @"SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1) FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1 ";
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
               if (reader.Read())
               {
                  result = reader[0] as string;
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Gets the database.
      /// </summary>
      /// <returns>The configured database name or the default one.</returns>
      private string GetDatabase()
      {
         // An empty or null configured name falls back to "Repositories".
         if (string.IsNullOrEmpty(this.databaseSettings.Database))
         {
            return DefaultDataBase;
         }

         return this.databaseSettings.Database;
      }

      /// <summary>
      /// Quotes a database name as an SQL identifier.
      /// </summary>
      /// <param name="name">The name.</param>
      /// <returns>The quoted identifier.</returns>
      private static string QuoteIdentifier(string name)
      {
         // Doubles any closing bracket, so "a]b" becomes "[a]]b]". A null name gives "[]".
         return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
      }

      /// <summary>
      /// Escapes a value for use inside an SQL string literal.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The escaped value.</returns>
      private static string EscapeLiteral(string value)
      {
         // Doubles single quotes, so "O'Neil" becomes "O''Neil". Null becomes an empty string.
         return (value ?? string.Empty).Replace("'", "''");
      }
   }
}
