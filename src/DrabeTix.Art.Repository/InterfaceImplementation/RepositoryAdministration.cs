/*
 * Administers a repository kept in a SQL Server database, driven by the Settings object given to
 * the constructor. Most methods build a server or database connection string from its computer,
 * instance, login and database values. They then hand the work to DatabaseProceduresV3 or
 * ServerProcedures, wrapping any instance they create in a using block for that one call.
 * Construction already reads the schema version and, unless it is 0.0, brings it to 4.0, so the
 * database must be reachable when the object is created. Export runs five bcp queries into a
 * temporary folder that is then zipped; import unzips, checks the header and file set, recreates
 * the repository and loads it.
 */
using DrabeTix.Art.Repository.Implementation;
using System;
using System.Collections.Specialized;
using System.IO;

namespace DrabeTix.Art.Repository.InterfaceImplementation
{
    /// <summary>
    /// This class implements the interface IRepositoryAdministration by invoking Stored Procedures
    /// in the database. All Stored Procedures required by this library, are included in this dll as resource scripts
    /// and are created if needed.
    /// Stored Procedures are encapsulated and invoked in separate classes (DatabaseProceduresV3 / ServerProcedures)
    /// </summary>
    internal sealed class RepositoryAdministration : IRepositoryAdministration
    {
        /// <summary>
        /// Holds the connection and repository values read by every method; none of the methods
        /// here reassign it after construction.
        /// </summary>
        private Settings settings;


        /// <summary>
        /// Proivdes an interface object for repository administration
        /// </summary>
        /// <param name="settings">connection settings</param>
        public RepositoryAdministration(Settings settings)
        {
            // The null check has to come before TryCreateSchema. That call reads ComputerName,
            // InstanceName and DatabaseName through GetSchemaVersion and throws
            // InvalidOperationException if any of them is null, so all three are effectively
            // required at construction.
            if (settings == null)
            {
                throw new ArgumentNullException("Settings");
            }
            this.settings = settings;
            // Runs the schema check on construction. A database reporting schema 0.0 is left alone
            // and any other version is brought to 4.0. A 3.0 database without repositories also
            // gets the configured repository created, which needs RepositoryName to be set.
            TryCreateSchema();
        }

        /// <summary>
        /// Creates an empty repository
        /// </summary>
        /// <returns></returns>
        public void CreateRepository()
        {
            // The schema is checked and upgraded before RepositoryName is validated, so a call
            // with a missing or empty name can still change the schema before it throws.
            TryCreateSchema();
            if (settings.RepositoryName == null)
            {
                throw new ArgumentNullException("RepositoryName");
            }
            if (settings.RepositoryName.Length == 0)
            {
                throw new ArgumentOutOfRangeException("RepositoryName must not be empty");
            }
            CreateRepositoryInternal();
        }

        /// <summary>
        /// Creates an empty repository without creating schema.
        /// </summary>
        private void CreateRepositoryInternal()
        {
            // Checked again here because TryCreateSchema calls this method directly, bypassing the
            // checks in CreateRepository; an empty name is not rejected on that path.
            if (settings.RepositoryName == null)
            {
                throw new ArgumentNullException("RepositoryName");
            }
            using (DatabaseProceduresV3 repositoryV3 = new DatabaseProceduresV3(
                Helper.BuildDatabaseConnectionString(
                    settings.ComputerName,
                    settings.InstanceName,
                    settings.LoginUser,
                    settings.LoginPassword,
                    settings.DatabaseName),
                    settings.RepositoryName,
                    settings.RepositoryMode))
            {
                // Creates the application entry for the repository name and mode on a connection
                // that includes DatabaseName, unlike the server-level connections used for
                // database lists and sizes.
                repositoryV3.CreateApplication();
            }
        }



        /// <summary>
        /// Tries to create the schema and checks, if schema_version is valid,
        /// i.e. has one of supported values.
        /// (An administrator may sometimes wants to work with different schema version
        /// which is not supported by this dll. However, this shouldn't happen in
        /// most use cases.)
        /// </summary>
        private void TryCreateSchema()
        {
            // Worked cases: 0.0 returns at once, and 4.0 skips the upgrade and only passes the
            // final check. 3.0 is upgraded, then gets the configured repository if GetRepositories
            // finds none. Any other version is upgraded and must read 4.0 afterwards.
            Version schemaVersion = GetSchemaVersion();
            if (schemaVersion == new Version("0.0"))
            {
                return;//no database or schema exists: nothing more to do here!
            }

            // CreateRepositorySchema compares with GetLastKnownSchemaVersion rather than with 4.0,
            // so the upgrade only runs if that value differs from the version read here.
            if (schemaVersion != new Version("4.0"))
            {
                CreateRepositorySchema();
            }

            // after updating from V3 we create an empty repository, but that is convenient for v4 users only,
            // not for legacy v3 users as they do not know about the distinction between document and media repository.
            if (schemaVersion == new Version("3.0") && GetRepositories().Count == 0)
            {
                // This also runs during construction, so constructing against a 3.0 database with
                // no repositories throws ArgumentNullException when RepositoryName is null.
                CreateRepositoryInternal(); // requires repository in V4 schema => create separately
            }

            //now check the schema version again:
            schemaVersion = GetSchemaVersion();
            // The version is read again because the steps above change it; anything other than 4.0
            // at this point raises a plain Exception whose message is the word schemaVersion.
            if (schemaVersion != new Version("4.0"))
            {
                throw new Exception("schemaVersion");
            }
        }


        /// <summary>
        /// Creates or update a database schema which will be used by the repository
        /// </summary>
        /// <returns></returns>
        public void CreateRepositorySchema()
        {
            // Only the three connection values are required; RepositoryName plays no part, since
            // the schema is created for the database as a whole.
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling CreateRepository");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling CreateRepository");
            }
            if (settings.DatabaseName == null)
            {
                throw new InvalidOperationException(
                    "DatabaseName must be set before calling CreateRepository");
            }

            Version schemaBefore = GetSchemaVersion();
            Version toSchemaVersion = GetLastKnownSchemaVersion();
            // Nothing runs when the database already reports the last known version. Otherwise
            // CreateSchema receives the database connection, the target major version 4 and the
            // version found here as its starting point.
            if (schemaBefore != toSchemaVersion)
            {
                DatabaseProceduresV3.CreateSchema(
                    Helper.BuildDatabaseConnectionString(
                        settings.ComputerName,
                        settings.InstanceName,
                        settings.LoginUser,
                        settings.LoginPassword,
                        settings.DatabaseName),
                    4,
                    schemaBefore);
            }
        }


        /// <summary>
        /// Deletes a repository from the database
        /// </summary>
        public void DeleteRepository()
        {

            // Same connection checks as the other methods, plus a non-empty RepositoryName. The
            // repository is identified by name together with RepositoryMode, the same pair used
            // when it was created.
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling DeleteRepository");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling DeleteRepository");
            }
            if (settings.DatabaseName == null)
            {
                throw new InvalidOperationException(
                    "DatabaseName must be set before calling DeleteRepository");
            }
            if (settings.RepositoryName == null)
            {
                throw new ArgumentNullException("RepositoryName");
            }
            if (settings.RepositoryName.Length == 0)
            {
                throw new ArgumentOutOfRangeException("RepositoryName must not be empty");
            }
            using (DatabaseProceduresV3 repositoryV3 = new DatabaseProceduresV3(
                Helper.BuildDatabaseConnectionString(
                settings.ComputerName,
                settings.InstanceName,
               settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName),
                settings.RepositoryName,
                settings.RepositoryMode))
            {
                // DeleteApplication removes the repository identified by that name and mode on the
                // database connection built above.
                repositoryV3.DeleteApplication();
            }
        }


        /// <summary>
        /// Returns the default schema name of the database in a validated format ready to use.
        /// </summary>
        public string GetDatabaseDefaultSchemaName()
        {

            // Requires ComputerName, InstanceName and DatabaseName; the export uses the returned
            // schema name to qualify each table as [database].[schema].[table].
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling DeleteRepository");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling DeleteRepository");
            }
            if (settings.DatabaseName == null)
            {
                throw new InvalidOperationException(
                    "DatabaseName must be set before calling DeleteRepository");
            }

            using (ServerProcedures sp = new ServerProcedures(
                Helper.BuildDatabaseConnectionString(
                    settings.ComputerName,
                    settings.InstanceName,
                    settings.LoginUser,
                    settings.LoginPassword,
                    settings.DatabaseName)))
            {
                return sp.GetDatabaseDefaultSchemaName();
            }
        }


        /// <summary>
        /// Get the databases present in the database server
        /// </summary>
        /// <returns>string values in a StringCollection</returns>
        public StringCollection GetDatabases()
        {

            // Needs only computer and instance, because the names come from a server-level
            // connection that does not select any database.
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling GetDatabases");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling GetDatabases");
            }


            StringCollection retVal = null;
            using (ServerProcedures sp = new ServerProcedures(
                Helper.BuildServerConnectionString(
                    settings.ComputerName,
                    settings.InstanceName,
                    settings.LoginUser,
                    settings.LoginPassword)))
            {
                retVal = sp.GetDatabaseNames();
            }
            return retVal;
        }


        /// <summary>
        /// Get the repositories present in the database
        /// </summary>
        /// <returns>string values in a StringCollection</returns>
        public StringCollection GetRepositories()
        {
            // DatabaseName is not checked here although it goes into the connection string below;
            // TryCreateSchema reaches this method only after GetSchemaVersion has required it.
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling GetRepositories");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling GetRepositories");
            }

            string connectionString = Helper.BuildDatabaseConnectionString(
                settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName);
            string[] tbl = new string[0];
            // A missing Applications table is detected by comparing the exception message with the
            // exact server error text. In that case the V4 schema is created from 0.0 and the
            // query is retried once, and a second failure propagates. Any other exception is
            // rethrown.
            try
            {
                tbl = DatabaseProceduresV3.GetAllApplicationNames(
                        connectionString,
                        settings.RepositoryMode);
            }
            catch (Exception exc)
            {
                if (exc.Message == "Invalid object name 'Applications'.")
                {
                    DatabaseProceduresV3.CreateSchema(connectionString, 4, new Version("0.0"));
                    tbl = DatabaseProceduresV3.GetAllApplicationNames(
                        connectionString,
                        settings.RepositoryMode);
                }
                else
                {
                    throw exc;
                }
            }


            StringCollection retVal = new StringCollection();
            // The collection is always created before copying, so an empty name list gives an
            // empty collection rather than null.
            foreach (string repositoryName in tbl)
            {
                retVal.Add(repositoryName);
            }
            return retVal;
        }


        /// <summary>
        /// Available database size in MB
        /// </summary>
        /// <returns>filesize in MB</returns>
        public double GetSizeMB()
        {
            // The size is read over a server-level connection, with the database selected only by
            // the name passed to GetSizeMB, yet DatabaseName is still required.
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling GetSizeMB");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling GetSizeMB");
            }
            if (settings.DatabaseName == null)
            {
                throw new InvalidOperationException(
                    "DatabaseName must be set before calling GetSizeMB");
            }

            using (ServerProcedures serverProcedures = new ServerProcedures(
                Helper.BuildServerConnectionString(
                    settings.ComputerName,
                    settings.InstanceName,
                    settings.LoginUser,
                    settings.LoginPassword)))
            {
                string dbname = settings.DatabaseName;
                return serverProcedures.GetSizeMB(dbname);
            }
        }


        /// <summary>
        /// Get the current database schema version
        /// </summary>
        /// <returns>version of the database schema</returns>
        public Version GetSchemaVersion()
        {

            // All three values are required; the version is read over a connection to the database
            // itself, and the database name is passed once more to GetSchemaVersion.
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling GetSchemaVersion");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling GetSchemaVersion");
            }
            if (settings.DatabaseName == null)
            {
                throw new InvalidOperationException(
                    "DatabaseName must be set before calling GetSchemaVersion");
            }



            using (ServerProcedures serverProcedures = new ServerProcedures(
                Helper.BuildDatabaseConnectionString(
                    settings.ComputerName,
                    settings.InstanceName,
                    settings.LoginUser,
                    settings.LoginPassword,
                    settings.DatabaseName)))
            {
                return serverProcedures.GetSchemaVersion(settings.DatabaseName);
            }
        }


        /// <summary>
        /// Get the database schema version that is available for this implementation
        /// </summary>
        /// <returns>version of the database schema</returns>
        public Version GetLastKnownSchemaVersion()
        {
            // Returns a static field of ServerProcedures; CreateRepositorySchema compares against
            // this value, while TryCreateSchema checks for the fixed version 4.0.
            return ServerProcedures.lastKnownSchemaVersion;
        }





        /// <summary>
        /// Exports the complete repository (all applications) to the specified exportFilename.
        /// The complete repository is always exported to a .ZIP file through the internal zip library.
        /// Other file formats are just for legacy reasons supported, but deprecated.
        /// </summary>
        /// <param name="exportFileName">entire name of export file</param>
        public void ExportEntireRepository(string exportFileName)
        {
            // The target must be a new file: null, empty, an existing directory or an existing
            // file are all rejected before anything is written.
            if (exportFileName == null)
            {
                throw new ArgumentNullException("exportFileName");
            }
            if (exportFileName == "")
            {
                throw new ArgumentException("exportFileName must not be empty.");
            }
            if (Directory.Exists(exportFileName))
            {
                throw new ArgumentException("exportFileName must not be a directory.");
            }
            if (File.Exists(exportFileName))
            {
                throw new ArgumentException("The file exportFileName must not exist.");
            }

            // A GUID in the folder name keeps separate exports from sharing one temporary
            // directory.
            string tempExportDirectory = Path.Combine(Path.GetTempPath(), "ExportRepository_" + Guid.NewGuid().ToString());
            try
            {
                Directory.CreateDirectory(tempExportDirectory);
                // bcp writes the data and format files into the temporary folder; the folder is
                // packed into the zip at exportFileName only after this call returns without an
                // exception.
                ExportRepositoryToDirectory(tempExportDirectory);
                DrabeTix.Diagnostics.Tracing.Zip.ZipFile.CreateFromDirectory(tempExportDirectory, exportFileName, true);
            }
            finally
            {
                // Runs on success and on failure, removing the temporary folder together with
                // everything written into it.
                Directory.Delete(tempExportDirectory, true); // recursive delete
            }
        }

        /// <summary>
        /// Writes a header, five bcp format files and five data files into exportDirectory, holding
        /// the repository read-only while bcp runs. The directory is created if needed and must
        /// contain no files; subdirectories are not checked. On failure every file in the directory
        /// is deleted before the exception propagates.
        /// </summary>
        private void ExportRepositoryToDirectory(string exportDirectory)
        {
            if (exportDirectory == null)
            {
                throw new ArgumentNullException("exportDirectory");
            }
            if (!Directory.Exists(exportDirectory))
            {
                Directory.CreateDirectory(exportDirectory);
            }
            if (Directory.GetFiles(exportDirectory).Length != 0)
            {
                throw new ArgumentException(string.Format("ExportDirectory {0} is not empty", exportDirectory));
            }
            // Runs bcp with /v and keeps the part of its output after 'Version: ' up to the first
            // line break.
            string version = DatabaseProceduresV3.CallBcpExecutable("/v");
            version = version.Substring(version.IndexOf("Version: ") + "Version: ".Length);
            version = version.Substring(0, version.IndexOf(Environment.NewLine));
            // ImportFromDirectory reads the first whitespace-separated token,
            // REPOSITORY_EXPORT_V4.1, to get version 4.1. The invariant-culture timestamp and the
            // user name that follow are ignored on import.
            File.WriteAllText(Path.Combine(exportDirectory, "header.txt"), string.Format("REPOSITORY_EXPORT_V4.1 {0} {1}", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture), Environment.UserName), System.Text.Encoding.UTF8);
            // Each format file is copied from the assembly resources under a lower-case name. For
            // example, Applications.xml becomes applications.xml, the path given to bcp with -f
            // and the name import expects next to applications.txt.
            WriteFormatFile("Applications.xml", exportDirectory);
            WriteFormatFile("Documents.xml", exportDirectory);
            WriteFormatFile("Fields.xml", exportDirectory);
            WriteFormatFile("Fulltexts.xml", exportDirectory);
            WriteFormatFile("Images.xml", exportDirectory);
            //IMPORTANT: Do not delete the .txt file extension, batch export scripts work with wildcards and depend on them!!
            string appsOutputFile = Path.Combine(exportDirectory, "applications.txt");
            string docsOutputFile = Path.Combine(exportDirectory, "documents.txt");
            string fieldsOutputFile = Path.Combine(exportDirectory, "fields.txt");
            string fulltextOutputFile = Path.Combine(exportDirectory, "fulltexts.txt");
            string imgOutputFile = Path.Combine(exportDirectory, "images.txt");






            // The data-access object from a new EngineV3 with these settings supplies the
            // read-only switch used around the export.
            EngineV3 engine = new EngineV3();
            engine.Settings = this.settings;
            IDataAccessV3_3 data = engine.GetDataAccess();
            string dbDefaultSchemaName = GetDatabaseDefaultSchemaName();
            bool madeReadOnly = false;
            try
            {
                // The repository is made read-only while it is being exported, so the five
                // separate bcp snapshots stay consistent with each other. The finally block clears
                // the flag only when this export set it, so a repository that was already
                // read-only stays read-only.
                madeReadOnly = data.SetReadOnly(true);
                // Built once and reused for all five bcp calls: the authentication switches
                // followed by the -S server switch.
                string serverSwitches = CreateBcpServerArguments(engine.Settings);
                string repositoryExportDirectory = exportDirectory;
                // The repository name is the one value placed inside a quoted SQL literal, so it
                // is escaped for both SQL and the command line; database and schema names are
                // inserted in square brackets.
                string repositoryNameLiteral = EscapeBcpQueryLiteral(engine.Settings.RepositoryName);
                // Exports the Applications row matching name and mode; RepositoryMode is cast to
                // its integer value and compared as a quoted literal. queryout writes the result
                // to applications.txt, -f applies the matching format file and -w writes Unicode
                // character data.
                DatabaseProceduresV3.CallBcpExecutable($@"""SELECT [ApplicationID]
                          ,[ApplicationName]
                          ,[MandantID]
                          ,[IsReadOnly]
                          ,[ModificationCount]
                          ,[RepositoryType]
                          ,[InvertedIndex]
                      FROM [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Applications]
                      WHERE [ApplicationName] = '{repositoryNameLiteral}'
                      AND [RepositoryType] = '{(int)engine.Settings.RepositoryMode}'""" + $@" queryout ""{appsOutputFile}"" {serverSwitches} -f""{repositoryExportDirectory}\applications.xml"" -w");
                // Documents are limited to the repository by joining Applications on
                // ApplicationID; ApplicationID and MandantID are qualified with Documents because
                // both tables have those columns.
                DatabaseProceduresV3.CallBcpExecutable($@"""SELECT [DocumentID]
                          ,[Name]
                          ,[DocState]
                          ,[TemplateID]
                          ,[DocType]
                          ,[DocTypeExtraction]
                          ,[DocTypeFeedback]
                          ,[DocTypeFeedbackState]
                          ,[CreateDate]
                          ,[FeedbackDate]
                          ,[Version]
                          ,[Description]
                          ,[CategoryID]
                          ,[Documents].[ApplicationID]
                          ,[Documents].[MandantID]
                          ,[Compiled]
                          ,[LastUsage]
                          ,[UsageCount]
                      FROM [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Documents] inner join [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Applications] 
                      on [Documents].[ApplicationID] = [Applications].[ApplicationID]
                      WHERE [ApplicationName] = '{repositoryNameLiteral}'
                      AND [RepositoryType] = '{(int)engine.Settings.RepositoryMode}'""" + $@" queryout ""{docsOutputFile}"" {serverSwitches} -f""{repositoryExportDirectory}\documents.xml"" -w");
                // Fields reach the repository filter through Documents and then Applications, so
                // only fields of this repository's documents are written; Fulltexts and Images
                // below use the same two-step join.
                DatabaseProceduresV3.CallBcpExecutable($@"""SELECT [Fields].[DocumentID]
                          ,[FieldName]
                          ,[FieldValueRaw]
                          ,[FieldPositionRaw]
                          ,[FieldValueExtraction]
                          ,[FieldPositionExtraction]
                          ,[FieldState]
                          ,[FieldValueFeedback]
                          ,[FieldPositionFeedback]
                          ,[FieldStateFeedback]
                          ,[NumberOfFeedbackOK]
                          ,[NumberOfFeedbackSubst]
                          ,[Fields].[Description]
                      FROM [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Fields] inner join [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Documents] 
                      on [Fields].[DocumentID] = [Documents].[DocumentID]
                      inner join [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Applications] 
                      on [Documents].[ApplicationID] = [Applications].[ApplicationID]
                      WHERE [ApplicationName] = '{repositoryNameLiteral}'
                      AND [RepositoryType] = '{(int)engine.Settings.RepositoryMode}'""" + $@" queryout ""{fieldsOutputFile}"" {serverSwitches} -f""{repositoryExportDirectory}\fields.xml"" -w");
                DatabaseProceduresV3.CallBcpExecutable($@"""SELECT [Fulltexts].[DocumentID]
                          ,[FulltextIndex]
                          ,[Type]
                          ,[Data]
                      FROM [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Fulltexts] inner join [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Documents] 
                      on [Fulltexts].[DocumentID] = [Documents].[DocumentID]
                      inner join [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Applications] 
                      on [Documents].[ApplicationID] = [Applications].[ApplicationID]
                      WHERE [ApplicationName] = '{repositoryNameLiteral}'
                      AND [RepositoryType] = '{(int)engine.Settings.RepositoryMode}'""" + $@" queryout ""{fulltextOutputFile}"" {serverSwitches} -f""{repositoryExportDirectory}\fulltexts.xml"" -w");
                DatabaseProceduresV3.CallBcpExecutable($@"""SELECT [Images].[DocumentID]
                          ,[ImageIndex]
                          ,[Guid]
                          ,[Images].[Name]
                          ,[Type]
                          ,[Image]
                      FROM [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Images] inner join [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Documents] 
                      on [Images].[DocumentID] = [Documents].[DocumentID]
                      inner join [{engine.Settings.DatabaseName}].[{dbDefaultSchemaName}].[Applications] 
                      on [Documents].[ApplicationID] = [Applications].[ApplicationID]
                      WHERE [ApplicationName] = '{repositoryNameLiteral}'
                      AND [RepositoryType] = '{(int)engine.Settings.RepositoryMode}'""" + $@" queryout ""{imgOutputFile}"" {serverSwitches} -f""{repositoryExportDirectory}\images.xml"" -w");
            }
            catch
            {
                // Deletes every file written so far, including the header and format files, so a
                // failed export leaves no partial file set behind; the bare throw then rethrows
                // the original exception.
                foreach (string file in Directory.GetFiles(exportDirectory))
                {
                    File.Delete(file);
                }
                throw;
            }
            finally
            {
                if (madeReadOnly)
                {
                    data.SetReadOnly(false);
                }
            }
        }

        /// <summary>
        /// Escapes a value for use as a string literal inside the quoted bcp query argument.
        /// </summary>
        private static string EscapeBcpQueryLiteral(string value)
        {
            // Doubles single quotes for the SQL literal, e.g. O'Brien becomes O''Brien; null is
            // treated as an empty string.
            string escaped = (value ?? string.Empty).Replace("'", "''");
            // Then escapes double quotes for the command line: each quote gets a backslash, and
            // backslashes directly before it are doubled. For example, a"b becomes a\"b and a\"b
            // becomes a\\\"b, keeping the quote inside the quoted query argument.
            return System.Text.RegularExpressions.Regex.Replace(escaped, @"(\\*)""", m => m.Groups[1].Value + m.Groups[1].Value + "\\\"");
        }

        /// <summary>
        /// Builds the authentication and server switches for bcp. With no login, computer srv and
        /// instance SQL, the result is ' -T -S"srv\SQL"'. With login u and password p, it starts
        /// with ' -Uu -Pp' instead.
        /// </summary>
        private static string CreateBcpServerArguments(Settings settings)
        {
            // user or trusted connection
            string sServerArg = string.IsNullOrEmpty(settings.LoginUser) ? $" -T" : $" -U{settings.LoginUser} -P{settings.LoginPassword}";

            // For a LocalDB computer name only the part before the first semicolon is used,
            // unquoted, and InstanceName is ignored. For example, (LocalDB)\MSSQLLocalDB;x gives
            // -S (LocalDB)\MSSQLLocalDB.
            if (settings.ComputerName.StartsWith("(LocalDB)"))
            {
                string serverName = settings.ComputerName.Split(';')[0];
                sServerArg += $" -S {serverName}";
            }
            else
            {
                // Quoted, so that the backslash before the instance stays where the arguments are
                // split shell-style (Mono off Windows takes an unquoted backslash as an escape).
                sServerArg += $" -S\"{settings.ComputerName}";
                // An empty InstanceName selects the default instance, so only the computer name
                // goes inside the quotes.
                if (settings.InstanceName != "")
                {
                    sServerArg += $"\\{settings.InstanceName}";
                }
                sServerArg += "\"";
            }

            return sServerArg;
        }

        private static void WriteFormatFile(string formatFileName, string exportDirectory)
        {
            // The resource name is the namespace prefix plus the file name in its original casing.
            // A missing resource yields a null stream, which the StreamReader constructor rejects
            // with ArgumentNullException.
            using (Stream stream = typeof(ServerProcedures).Assembly.GetManifestResourceStream("DrabeTix.Art.Repository.FormatFiles." + formatFileName))
            using (StreamReader sr = new StreamReader(stream))
            {
                File.WriteAllText(Path.Combine(exportDirectory, formatFileName.ToLower(System.Globalization.CultureInfo.InvariantCulture)), sr.ReadToEnd(), System.Text.Encoding.UTF8);
            }
        }



        /// <summary>
        /// Imports the entire repository (all applications) from the specified importFilename
        /// The complete repository can only be exported and imported from .ZIP (since v4.0.1).
        /// Other file formats are just for legacy reasons supported, but deprecated.
        /// </summary>
        /// <param name="importFileName">entire name of import file</param>
        public void ImportEntireRepository(string importFileName)
        {
            // Mirrors the export checks, except that the file must already exist.
            if (importFileName == null)
            {
                throw new ArgumentNullException("importFileName");
            }
            if (importFileName == "")
            {
                throw new ArgumentException("importFileName must not be empty.");
            }
            if (Directory.Exists(importFileName))
            {
                throw new ArgumentException("importFileName must not be a directory.");
            }
            if (!File.Exists(importFileName))
            {
                throw new ArgumentException("The file importFileName must exist.");
            }

            // Unique temporary folder, removed in the finally block whether extraction and import
            // succeed or fail.
            string tempImportDirectory = Path.Combine(Path.GetTempPath(), "ImportRepository_" + Guid.NewGuid().ToString());
            try
            {
                Directory.CreateDirectory(tempImportDirectory);
                // The archive is unpacked first so that ImportFromDirectory can check and read the
                // individual files.
                DrabeTix.Diagnostics.Tracing.Zip.ZipFile.ExtractToDirectory(importFileName, tempImportDirectory, true);
                ImportFromDirectory(tempImportDirectory);
            }
            finally
            {
                Directory.Delete(tempImportDirectory, true); // recursive delete
            }
        }

        /// <summary>
        /// Validates an unpacked export and loads it into the configured repository. All file and
        /// version checks run before the repository is touched, so a missing file or an unknown
        /// version throws without deleting anything.
        /// </summary>
        private void ImportFromDirectory(string importDirectory)
        {
            if (!Directory.Exists(importDirectory))
            {
                throw new DirectoryNotFoundException(string.Format("Directory not found {0}", importDirectory));
            }
            string headerFile = Path.Combine(importDirectory, "header.txt");
            string appsFile = Path.Combine(importDirectory, "applications.txt");
            string docsFile = Path.Combine(importDirectory, "documents.txt");
            string fieldsFile = Path.Combine(importDirectory, "fields.txt");
            string fulltextFile = Path.Combine(importDirectory, "fulltexts.txt");
            string imgFile = Path.Combine(importDirectory, "images.txt");
            if (!File.Exists(headerFile))
            {
                throw new FileNotFoundException("File not found", headerFile);
            }
            if (!File.Exists(appsFile))
            {
                throw new FileNotFoundException("File not found", appsFile);
            }
            if (!File.Exists(docsFile))
            {
                throw new FileNotFoundException("File not found", docsFile);
            }
            if (!File.Exists(fieldsFile))
            {
                throw new FileNotFoundException("File not found", fieldsFile);
            }
            if (!File.Exists(fulltextFile))
            {
                throw new FileNotFoundException("File not found", fulltextFile);
            }
            if (!File.Exists(imgFile))
            {
                throw new FileNotFoundException("File not found", imgFile);
            }
            // A format file is expected next to each data file with the extension changed, e.g.
            // applications.txt requires applications.xml, matching the names written by
            // WriteFormatFile.
            if (!File.Exists(Path.ChangeExtension(appsFile, "xml")))
            {
                throw new FileNotFoundException("File not found", Path.ChangeExtension(appsFile, "xml"));
            }
            if (!File.Exists(Path.ChangeExtension(docsFile, "xml")))
            {
                throw new FileNotFoundException("File not found", Path.ChangeExtension(docsFile, "xml"));
            }
            if (!File.Exists(Path.ChangeExtension(fieldsFile, "xml")))
            {
                throw new FileNotFoundException("File not found", Path.ChangeExtension(fieldsFile, "xml"));
            }
            if (!File.Exists(Path.ChangeExtension(fulltextFile, "xml")))
            {
                throw new FileNotFoundException("File not found", Path.ChangeExtension(fulltextFile, "xml"));
            }
            if (!File.Exists(Path.ChangeExtension(imgFile, "xml")))
            {
                throw new FileNotFoundException("File not found", Path.ChangeExtension(imgFile, "xml"));
            }

            // The whole header is read and split on whitespace, and the 19-character prefix
            // REPOSITORY_EXPORT_V is cut from the first token. For example,
            // 'REPOSITORY_EXPORT_V4.1 ...' gives 4.1.
            string firstLine = File.ReadAllText(headerFile, System.Text.Encoding.UTF8);
            string version = firstLine.Split()[0].Substring("REPOSITORY_EXPORT_V".Length);
            if (version != "4.0" && version != "4.1")
            {
                throw new InvalidOperationException(string.Format("Expected Repository export version 4.0 or 4.1 - but found in header {0}", firstLine));
            }

            // An existing repository with this name and mode is deleted and then created anew, so
            // the data is always loaded into an empty repository; CreateRepository also repeats
            // the schema check.
            if (RepositoryExists())
            {
                DeleteRepository();
            }
            CreateRepository();
            string connectionString = Helper.BuildDatabaseConnectionString(
                    settings.ComputerName,
                    settings.InstanceName,
               settings.LoginUser,
                    settings.LoginPassword,
                    settings.DatabaseName);

            // The same bcp switches as for export, handed to ImportRepository together with the
            // folder and the version read from the header.
            string serverSwitches = CreateBcpServerArguments(settings);

            using (DatabaseProceduresV3 repositoryV3 = new DatabaseProceduresV3(
                connectionString,
                settings.RepositoryName,
                settings.RepositoryMode))
            {
                repositoryV3.ImportRepository(importDirectory, serverSwitches, version);
            }
        }


        /// <summary>
        /// Checks if a repository already exists in this database.
        /// </summary>
        /// <returns></returns>
        public bool RepositoryExists()
        {
            // Unlike CreateRepository and DeleteRepository, a null RepositoryName raises
            // InvalidOperationException here; an empty name is not rejected.
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling RepositoryExists");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling RepositoryExists");
            }
            if (settings.DatabaseName == null)
            {
                throw new InvalidOperationException(
                    "DatabaseName must be set before calling RepositoryExists");
            }
            if (settings.RepositoryName == null)
            {
                throw new InvalidOperationException(
                    "RepositoryName must be set before calling RepositoryExists");
            }

            using (DatabaseProceduresV3 repositoryV3 = new DatabaseProceduresV3(
            Helper.BuildDatabaseConnectionString(
                settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName),
                settings.RepositoryName,
                settings.RepositoryMode))
            {
                return repositoryV3.RepositoryExists();
            }
        }


        /// <summary>
        /// Imports the entire repository (all applications) from the specified importFilename
        /// </summary>
        /// <param name="fullyQualifiedFileName">entire name of import file</param>
        public void ImportEntireRepository35(string fullyQualifiedFileName)
        {
            // Restores a whole database from a backup file rather than loading a repository
            // export. DatabaseName is not checked up front, but GetDefaultDataFilename validates
            // it before the restore starts.
            if (fullyQualifiedFileName == null)
            {
                throw new ArgumentNullException("fullyQualifiedFileName");
            }
            if (fullyQualifiedFileName.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "fullyQualifiedFileName",
                    "fullyQualifiedFileName must not be empty");
            }
            if (settings.ComputerName == null)
            {
                throw new InvalidOperationException(
                    "ComputerName must be set before calling ImportEntireRepository");
            }
            if (settings.InstanceName == null)
            {
                throw new InvalidOperationException(
                    "InstanceName must be set before calling ImportEntireRepository");
            }
            if (settings.RepositoryName == null)
            {
                throw new InvalidOperationException(
                    "RepositoryName must be set before calling ImportEntireRepository");
            }

            // Server-level connection without a database, used both for reading the backup's file
            // list and for the restore itself.
            string serverConnectionString =
                Helper.BuildServerConnectionString(
                    settings.ComputerName,
                    settings.InstanceName,
                    settings.LoginUser,
                    settings.LoginPassword);


            DatabaseAdministration database_administration = new DatabaseAdministration(serverConnectionString);
            System.Collections.Generic.List<Implementation.ExportFile> arrExportFiles = database_administration.GetExportFileList(fullyQualifiedFileName);
            // AreDefaultNames returns null when the file list is acceptable and a message
            // otherwise; a message aborts the import before any database access mode is changed.
            string msg = DatabaseAdministration.AreDefaultNames(arrExportFiles);
            if (msg != null)
            {
                throw new UnknownExportfileContentException(msg, fullyQualifiedFileName); //custom exception
            }
            using (ServerProcedures server_procedures = new ServerProcedures(serverConnectionString))
            {
                // The first entry is taken as the data file and the second as the log file; only
                // their logical names are used, to move them to new physical files.
                ExportFile dataInformation = arrExportFiles[0];
                ExportFile logInformation = arrExportFiles[1];
                string dataFolder = database_administration.GetDefaultDataFolder();
                string dbName = settings.DatabaseName;
                // Each new path is the server's default data folder concatenated directly with the
                // default file name for dbName. Both calls throw for a null or invalid name,
                // before single-user mode is set.
                string newDataFileFullyQualifiedName = dataFolder + DatabaseAdministration.GetDefaultDataFilename(dbName);
                string newLogFileFullyQualifiedName = dataFolder + DatabaseAdministration.GetDefaultLogFilename(dbName);
                try
                {
                    // Single-user mode is requested only for a database that already exists, since
                    // a name not yet on the server has no access mode to switch.
                    StringCollection allDbNames = server_procedures.GetDatabaseNames();
                    if (allDbNames.Contains(dbName))
                    {
                        server_procedures.SetUserAccess(dbName, DatabaseUserAccess.SINGLE_USER, 0);
                    }

                    // Restores the backup as dbName, moving the data and log files by their
                    // logical names to the paths computed above.
                    server_procedures.ImportEntireDatabaseWithMove(
                        dbName,
                        fullyQualifiedFileName,
                        dataInformation.LogicalName,
                        newDataFileFullyQualifiedName,
                        logInformation.LogicalName,
                        newLogFileFullyQualifiedName);
                }
                finally
                {
                    //IMPORTANT: Even in case of an error set Database back to multi user mode!!!
                    server_procedures.SetUserAccess(dbName, DatabaseUserAccess.MULTI_USER, 0);
                    // Clears every pooled SqlClient connection in the process, so pooled
                    // connections opened before the restore are not reused afterwards.
                    System.Data.SqlClient.SqlConnection.ClearAllPools();
                }
            }
        }


    }
}
