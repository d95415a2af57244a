using System;
using System.Collections.Generic;

namespace DrabeTix.Art.Repository.Implementation
{
    /// <summary>
    /// This class provides database administration functions on a database server
    /// </summary>
    internal sealed class DatabaseAdministration
    {
        #region Variables to store property values

        /// <summary>
        /// Server-level connection string; every call opens its own ServerProcedures over it.
        /// </summary>
        private string serverConnectionString;
        #endregion

        //constructor
        public DatabaseAdministration(string serverConnectionString)
        {
            if (serverConnectionString == null)
            {
                throw new ArgumentNullException("ServerConnectionString");
            }
            this.serverConnectionString = serverConnectionString;
        }





        #region IDatabaseAdministration Members


        /// <summary>
        /// Returns the default data folder for the SQL Server, so the this folder can be used as a target for the import.
        /// </summary>
        /// <returns>the default data folder</returns>
        public string GetDefaultDataFolder()
        {
            using (ServerProcedures serverProcedures = new ServerProcedures(serverConnectionString))
            {
                return serverProcedures.GetDefaultDataFolder();
            }
        }

        /// <summary>
        /// Returns the default data filename for the specified database name.
        /// </summary>
        /// <param name="dbName">Name of the target database</param>
        /// <returns>The filename used for the database with the specified name.</returns>
        public static string GetDefaultDataFilename(string dbName)
        {
            if (dbName == null)
            {
                throw new ArgumentNullException("dbName");
            }
            // The name is validated before it is used to build a file name; invalid names throw
            // ArgumentOutOfRangeException with the checker's message.
            string errorMsg = SqlClientHelper.CheckDatabaseName(dbName);
            if (errorMsg != null)
            {
                throw new ArgumentOutOfRangeException("DbName", errorMsg);
            }
            return ServerProcedures.GetDefaultDataFilename(dbName);
        }

        /// <summary>
        /// Returns the default log filename for the specified database name.
        /// </summary>
        /// <param name="dbName">Name of the target database</param>
        /// <returns>The filename used for the log file for the database with the specified name.</returns>
        public static string GetDefaultLogFilename(string dbName)
        {
            if (dbName == null)
            {
                throw new ArgumentNullException("dbName");
            }
            // Same name validation as for the data file, so the data and log file names are built
            // from the same checked input.
            string errorMsg = SqlClientHelper.CheckDatabaseName(dbName);
            if (errorMsg != null)
            {
                throw new ArgumentOutOfRangeException("DbName", errorMsg);
            }
            return ServerProcedures.GetDefaultLogFilename(dbName);
        }



        /// <summary>
        /// Checks that the names are the default names for the data file and log file
        /// </summary>
        /// <param name="arrExportFiles"></param>
        /// <returns></returns>
        public static string AreDefaultNames(List<ExportFile> arrExportFiles)
        {
            // Returns null when the backup's files are acceptable, otherwise an error message;
            // callers throw on a non-null result.
            return ServerProcedures.AreDefaultNames(arrExportFiles);
        }
        /// <summary>
        /// Gets a list of export files with the specified name
        /// </summary>
        /// <param name="fullyQualifiedFileName">Name of the files to search</param>
        /// <returns>The list of export files found</returns>
        public List<ExportFile> GetExportFileList(string fullyQualifiedFileName)
        {
            if (fullyQualifiedFileName == null)
            {
                throw new ArgumentNullException("fullyQualifiedFileName");
            }
            if (fullyQualifiedFileName.Length == 0)
            {
                throw new ArgumentOutOfRangeException("fullyQualifiedFileName", "fullyQualifiedFileName must not be empty");
            }
            using (ServerProcedures serverProcedures = new ServerProcedures(serverConnectionString))
            {
                // The path is read by the SQL Server process, so it must be reachable from the
                // server, not only from this machine.
                return serverProcedures.GetExportFileList(fullyQualifiedFileName);
            }
        }
        #endregion //IDatabaseAdministration Member

    }
}
