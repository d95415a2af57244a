using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using DrabeTix.Art.Repository;
using DrabeTix.Art.Repository.Gui;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
    /// <summary>
    /// Static helpers that build repository engines from the project's current database connection
    /// and create, export, restore, prune or delete the learning repositories.
    /// </summary>
    public class RdaRepos
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(RdaRepos));

        /// <summary>
        /// Collects output fields in two passes over every channel. A field can land in both lists.
        /// Both lists are appended to, never cleared, so callers pass empty lists to avoid
        /// duplicates.
        /// </summary>
        public static void getArtAndActFields(Project project, ref List<ActModuleName> ACT_Fields, ref List<ArtModuleName> ART_Destinations)
        {
            foreach (OutputChannel chn in project.OutputChannels)
            {
                foreach (OutputField fld in chn.OutputFields)
                {
                    // A field counts as ART either by practice id or by a practice whose UseART
                    // flag is set. The null check keeps fields without a practice from throwing.
                    if (fld.AutomationProperties.PracticeId == "ART"
                        || ((null != fld.AutomationProperties.Practice)
                        && (fld.AutomationProperties.Practice.UseART)))
                    {
                        ArtModuleName artModule = new ArtModuleName(fld.Name, fld.DataSourceField.Id);
                        ART_Destinations.Add(artModule);
                    }
                    if (fld.AutomationProperties.PracticeId == "ACT")
                    {
                        ActModuleName actModuleName = new ActModuleName(chn.Name, fld.Name, project.Name, chn.Id, fld.DataSourceField.Id, project.Id);
                        ACT_Fields.Add(actModuleName);
                    }
                }
            }
        }

        /// <summary>
        /// If no engine is returned, only a warning is traced and no backup file is written.
        /// </summary>
        public static void ExportArtRepository(string projectId, int repoVersion, string backupFileName)
        {
            IEngineV3 artEngine = GetArtEngine(projectId, repoVersion);
            if (artEngine != null)
            {
                artEngine.GetRepositoryAdministration().ExportEntireRepository(backupFileName);
                trace.WriteFinest("ART repository exported.");
            }
            else
                trace.WriteWarning("Could not export ART repository!");
        }

        /// <summary>
        /// A missing backup file is only traced, not thrown. Restore failures are rethrown with the
        /// cause kept as the inner exception.
        /// </summary>
        public static void ImportArtRepository(string projectId, int repoVersion, string backupFileName)
        {
            if (File.Exists(backupFileName))
            {
                Settings s = GetRepoSettings(RepositoryMode.Art, repoVersion);
                s.RepositoryName = ArtModuleName.RepositoryName(projectId);
                try
                {
                    RestoreRepository(s, backupFileName);
                    trace.WriteFinest("ART repository imported.");
                }
                catch (Exception e)
                {
                    throw new Exception("exception importing Art repository: " + e.Message, e);
                }
            }
            else
            {
                trace.WriteWarning(string.Format("Backup file {0} does not exist!", backupFileName));
            }
        }

        /// <summary>
        /// Deletes every document whose type matches no name in ART_Destinations. With an empty
        /// list it returns early instead of deleting all documents. Version 0 or less also skips
        /// the pruning.
        /// </summary>
        public static void UpdateArtRepo(string projectId, int repoVersion, List<String> ART_Destinations)
        {
            if (ART_Destinations.Count == 0)
                return;
            if (repoVersion < 1)
                return;
            IEngineV3 artEngine = GetArtEngine(projectId, repoVersion);
            IDataAccessV3_3 dataAccess = artEngine.GetDataAccess();
            if (dataAccess == null)
            {
                trace.WriteError("no access to ART repository " + artEngine.Settings.RepositoryName);
                return;
            }
            // Null from GetAllDocuments is treated as nothing to prune.
            DocumentV3[] documents = dataAccess.GetAllDocuments(false);
            if (documents == null)
                return;
            foreach (DocumentV3 d in documents)
            {
                bool found = false;
                foreach (string dest in ART_Destinations)
                {
                    // The comparison is case-sensitive and ordinal, so a type that differs only in
                    // case is deleted.
                    if (d.DocumentType == dest)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    trace.WriteFine("deleting " + d.Name + " of type " + d.DocumentType);
                    dataAccess.DeleteDocument(d.DocumentId);
                }
            }
        }

        /// <summary>
        /// Version 0 or less means no repository exists to delete. A failed delete is traced and
        /// swallowed.
        /// </summary>
        public static void DeleteArtRepo(string projectId, int repoVersion)
        {
            if (repoVersion < 1)
                return;
            IEngineV3 artEngine = GetArtEngine(projectId, repoVersion);
            if (artEngine != null)
            {
                IRepositoryAdministration adm = artEngine.GetRepositoryAdministration();
                if (adm.RepositoryExists())
                {
                    try
                    {
                        adm.DeleteRepository();
                        // Pooled connections can still point at the dropped database, so the pools
                        // are cleared right after the delete.
                        SqlConnection.ClearAllPools();
                        trace.WriteFinest("Art Repository " + artEngine.Settings.RepositoryName + " deleted.");
                    }
                    catch (Exception ex)
                    {
                        trace.WriteWarning("could not delete Art Repository " + artEngine.Settings.RepositoryName, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Fills mARTSettings from the current connection, then builds the engine from those
        /// settings. It returns false when the computer name lacks the "server\instance" form.
        /// </summary>
        public static bool GetOrCreateArtRepo(string projectId, int repoVersion, ref DrabeTix.Modules.Art.ArtTransformerSettings mARTSettings)
        {
            GetArtTransformerSettings(projectId, repoVersion, ref mARTSettings);

            IEngineV3 artEngine = GetArtEngine(mARTSettings);
            if (artEngine != null)
                return GetOrCreateRepo(artEngine);
            trace.WriteWarning("Wrong computername " + mARTSettings.ComputerName);
            return false;
        }


        public static IEngineV3 GetArtEngine(String projectId, int repoVersion)
        {
            IEngineV3 engine = GetEngine(RepositoryMode.Art, repoVersion);
            engine.Settings.RepositoryName = ArtModuleName.RepositoryName(projectId);
            return engine;
        }

        public static IEngineV3 GetArtEngine(DrabeTix.Modules.Art.ArtTransformerSettings mARTSettings)
        {
            // Only the exact "server\instance" form with one backslash is accepted. A name without
            // an instance, or with extra backslashes, yields null.
            var splittedComputerName = mARTSettings.ComputerName.Split('\\');

            if (splittedComputerName.Length == 2)
            {
                DrabeTix.Art.Repository.IEngineV3 engine = new DrabeTix.Art.Repository.EngineV3();
                engine.Settings.ComputerName = splittedComputerName[0];
                engine.Settings.InstanceName = splittedComputerName[1];

                // An empty database name keeps the engine's own default database.
                if (mARTSettings.DatabaseName.Length > 0)
                    engine.Settings.DatabaseName = mARTSettings.DatabaseName;
                engine.Settings.RepositoryName = mARTSettings.RepositoryName;

                engine.Settings.LoginPassword = mARTSettings.GetDecryptedPassword();
                engine.Settings.LoginUser = mARTSettings.LoginUser;
                engine.Settings.RepositoryMode = DrabeTix.Art.Repository.RepositoryMode.Art;
                return engine;
            }
            return null;
        }

        public static void GetArtTransformerSettings(String projectId, int repoVersion, ref DrabeTix.Modules.Art.ArtTransformerSettings mARTSettings)
        {
            mARTSettings.RepositoryName = ArtModuleName.RepositoryName(projectId);

            DatabaseConnection dbCon = ProjectManager.Instance.DatabaseManager.DbConnection;
            // The ComputerName is always joined with a backslash so that GetArtEngine(settings)
            // can split it again. With an empty instance it ends in a bare backslash.
            mARTSettings.ComputerName = dbCon.Server + "\\" + dbCon.Instance;
            mARTSettings.DatabaseName = GetDatabaseName(dbCon, repoVersion);

            if (dbCon.IntegratedSecurity)
            {
                // Under integrated security the user is cleared and the password is left
                // unchanged.
                mARTSettings.LoginUser = "";
            }
            else
            {
                mARTSettings.LoginUser = dbCon.User;
                // The password is stored encrypted in the settings. GetArtEngine decrypts it
                // again.
                using (DrabeTix.Cluster.Gui.SecString s = new DrabeTix.Cluster.Gui.SecString(dbCon.Password))
                    mARTSettings.SetEncryptedPassword(s.String);
            }
        }


        public static void ExportActRepository(ActModuleName moduleName, int repoVersion, string backupFileName)
        {
            string am = string.Format("{0}(field '{1}')", moduleName.FieldId, moduleName.FieldName);
            IEngineV3 artEngine = GetActEngine(moduleName, repoVersion);
            if (artEngine != null)
            {
                artEngine.GetRepositoryAdministration().ExportEntireRepository(backupFileName);
                trace.WriteFinest(string.Format("ACT repository {0} exported.", am));
            }
            else
                trace.WriteWarning(string.Format("Could not export ACT repository {0}!", am));
        }

        public static void ImportActRepository(ActModuleName moduleName, int repoVersion, string backupFileName)
        {
            if (File.Exists(backupFileName))
            {
                string am = string.Format("{0}(field '{1}')", moduleName.FieldId, moduleName.FieldName);
                Settings s = GetRepoSettings(RepositoryMode.Act, repoVersion);
                s.RepositoryName = moduleName.RepositoryName;
                try
                {
                    RestoreRepository(s, backupFileName);
                    trace.WriteFinest(string.Format("ACT repository {0} imported.", am));
                }
                catch (Exception e)
                {
                    throw new Exception("exception importing ACT repository " + am, e);
                }
            }
            else
                trace.WriteWarning("ImportActRepositories failed: File not found: " + backupFileName);
        }

        public static bool GetOrCreateActRepo(ActModuleName moduleName, int repoVersion, ref DrabeTix.Act.Engine.ParameterSerializer mACTSettings)
        {
            // The engine is built from mACTSettings after they are refreshed from the current
            // connection.
            return GetOrCreateRepo(GetActEngine(moduleName, repoVersion, ref mACTSettings));
        }

        /// <summary>
        /// Loesche alle Repositories, die zum aktuellen Projekt gehoeren, aber nicht im zu importierenden Projekt benutzt werden
        /// </summary>
        public static void UpdateActRepos(string projectId, int repoVersion, List<ActModuleName> ACT_Fields)
        {
            // Never deleted: repositories still referenced by an ACT field, and the
            // classification-pipe repository recognised by its name suffix. Repositories that do
            // not match this project are not touched.
            if (repoVersion < 1)
                return;
            IEngineV3 artEngine = GetEngine(RepositoryMode.Act, repoVersion);
            String[] reps = artEngine.GetRepositoryAdministration().GetRepositories();
            foreach (string r in reps)
            {
                if (ActModuleName.isRdaActRepository(r, projectId))
                {
                    bool found = false;
                    foreach (ActModuleName a in ACT_Fields)
                    {
                        if (r == a.RepositoryName)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (r.EndsWith(RDA_Names.classificationPipeActModuleName))
                        found = true;
                    if (!found)
                    {
                        try
                        {
                            // One engine is reused for every deletion by retargeting its
                            // repository name before each delete.
                            artEngine.Settings.RepositoryName = r;
                            artEngine.GetRepositoryAdministration().DeleteRepository();
                            SqlConnection.ClearAllPools();
                            trace.WriteInfo("Deleted Act Repository " + artEngine.Settings.RepositoryName);
                        }
                        catch (Exception ex)
                        {
                            trace.WriteWarning("could not delete Act Repository " + artEngine.Settings.RepositoryName, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every ACT repository of the project, including the classification-pipe one.
        /// Failures per repository are traced and the loop continues.
        /// </summary>
        public static void DeleteActRepos(string projectId, int repoVersion)
        {
            if (repoVersion < 1)
                return;
            IEngineV3 artEngine = GetEngine(RepositoryMode.Act, repoVersion);
            if (artEngine != null)
            {
                IRepositoryAdministration adm = artEngine.GetRepositoryAdministration();
                String[] reps = adm.GetRepositories();
                foreach (string r in reps)
                {
                    if (ActModuleName.isRdaActRepository(r, projectId))
                    {
                        try
                        {
                            artEngine.Settings.RepositoryName = r;
                            adm.DeleteRepository();
                            trace.WriteFinest("ACT Repository " + artEngine.Settings.RepositoryName + " deleted.");
                        }
                        catch (Exception ex)
                        {
                            trace.WriteWarning("could not delete ACT Repository " + artEngine.Settings.RepositoryName, ex);
                        }
                    }
                }
            }

        }

        public static IEngineV3 GetActEngine(ActModuleName moduleName, int repoVersion)
        {
            DrabeTix.Art.Repository.IEngineV3 engine = GetEngine(RepositoryMode.Act, repoVersion);
            engine.Settings.RepositoryName = moduleName.RepositoryName;
            return engine;
        }

        public static IEngineV3 GetActEngine(ActModuleName moduleName, int repoVersion, ref DrabeTix.Act.Engine.ParameterSerializer mACTSettings)
        {
            GetActSettings(moduleName, repoVersion, ref mACTSettings);

            IEngineV3 artEngine = new EngineV3();
            artEngine.Settings.InstanceName = mACTSettings.ComputerConnection.InstanceName;
            artEngine.Settings.ComputerName = mACTSettings.ComputerConnection.ComputerName;
            // Null or empty database name leaves the engine default in place.
            if (mACTSettings.ComputerConnection.DatabaseName != null && mACTSettings.ComputerConnection.DatabaseName.Length > 0)
                artEngine.Settings.DatabaseName = mACTSettings.ComputerConnection.DatabaseName;
            artEngine.Settings.RepositoryName = mACTSettings.RepositoryName;
            artEngine.Settings.LoginPassword = mACTSettings.LoginPassword;
            artEngine.Settings.LoginUser = mACTSettings.LoginUser;
            artEngine.Settings.RepositoryMode = RepositoryMode.Act;
            return artEngine;
        }

        public static void GetActSettings(ActModuleName moduleName, int repoVersion, ref DrabeTix.Act.Engine.ParameterSerializer mACTSettings)
        {
            mACTSettings.RepositoryName = moduleName.RepositoryName;
            mACTSettings.ComputerConnection.RepositoryMode = RepositoryMode.Act;

            DatabaseConnection dbCon = ProjectManager.Instance.DatabaseManager.DbConnection;
            mACTSettings.ComputerConnection.ComputerName = dbCon.Server;
            mACTSettings.ComputerConnection.InstanceName = dbCon.Instance;

            String dbName = GetDatabaseName(dbCon, repoVersion);
            if (dbName.Length > 0)
                mACTSettings.ComputerConnection.DatabaseName = dbName;

            if (dbCon.IntegratedSecurity)
            {
                mACTSettings.LoginPassword = string.Empty;
                mACTSettings.LoginUser = string.Empty;
            }
            else
            {
                using (DrabeTix.Cluster.Gui.SecString s = new DrabeTix.Cluster.Gui.SecString(dbCon.Password))
                    mACTSettings.LoginPassword = s.String;
                mACTSettings.LoginUser = dbCon.User;
            }
        }

        /// <summary>
        /// Error 1105 is SQL Server's "could not allocate space" error, so it is reported with the
        /// current database size. Other SqlExceptions are rewrapped with their number. Pools are
        /// cleared on every path.
        /// </summary>
        public static void RestoreRepository(Settings s, string backupFileName)
        {
            try
            {
                ServerConnection srv = new ServerConnection(s.ComputerName, s.InstanceName, s.LoginUser, s.LoginPassword, s.RepositoryMode, s.DatabaseName);
                Tasks.ImportRepository(backupFileName, srv, s.RepositoryName);
            }
            catch (SqlException sqlException)
            {
                if (sqlException.Number == 1105)
                {
                    DatabaseSize dbSize = ProjectManager.Instance.DatabaseManager.GetDatabaseSize();
                    throw new Exception(string.Format("{0}: {1} MegaBytes", "Exception 'could not allocate space' occured during RestoreRepository. Size of database has reached:", dbSize.size));
                }
                else
                    throw new Exception(string.Format("{0} {1} [{2}]", "SQL exception occured: Number", sqlException.Number, sqlException.Message));
            }
            finally
            {
                SqlConnection.ClearAllPools();
            }

        }

        /// <summary>
        /// Returns true if the repository exists or appears after being created. Throws
        /// GenerationFailedException if creation fails. A throwing existence check is treated the
        /// same as "does not exist".
        /// </summary>
        public static bool GetOrCreateRepo(IEngineV3 engine)
        {
            try
            {
                if (engine.GetRepositoryAdministration().RepositoryExists())
                {
                    trace.WriteInfo("using existing database " + engine.Settings.RepositoryName);
                    return true;
                }
                else
                    throw new Exception();
            }
            catch (Exception)
            {
                trace.WriteInfo(String.Format("database {0} does not exist, trying to create", engine.Settings.RepositoryName));
            }
            try
            {
                engine.GetRepositoryAdministration().CreateRepository();
                // The new repository may not be reachable at once, so it is polled for up to 10
                // attempts.
                return checkRepoCreation(engine, 10);
            }
            catch (Exception ex)
            {
                String s = String.Format("creating database {0} failed:\n", engine.Settings.RepositoryName);
                trace.WriteError(s + ex.ToString());
                throw new GenerationFailedException(s, ex);
            }
        }

        /// <summary>
        /// One attempt per iteration. A failed check waits 2 s (4 × 500 ms), reporting progress in
        /// between. A check that returns false does not wait. The logged seconds assume every
        /// earlier attempt threw, e.g. success on attempt 3 logs 4 seconds.
        /// </summary>
        private static bool checkRepoCreation(IEngineV3 engine, int seconds)
        {
            bool retVal = false;
            for (int checkcount = 1; checkcount <= seconds; checkcount++)
            {
                ProjectManager.Instance.onProgress(10);
                try
                {
                    if (retVal = engine.GetRepositoryAdministration().RepositoryExists())
                    {
                        trace.WriteInfo(String.Format("database {0} connected after waiting {1} seconds", engine.Settings.RepositoryName, 2 * (checkcount - 1)));
                        return true;
                    }
                }
                catch (Exception e)
                {
                    trace.WriteWarning(String.Format("TestConnection failed: {0}: {1}", e.GetType().ToString(), e.Message));
                    System.Threading.Thread.Sleep(500); ProjectManager.Instance.onProgress(10);
                    System.Threading.Thread.Sleep(500); ProjectManager.Instance.onProgress(10);
                    System.Threading.Thread.Sleep(500); ProjectManager.Instance.onProgress(10);
                    System.Threading.Thread.Sleep(500);
                    trace.WriteInfo("waiting " + (2 * checkcount).ToString() + " seconds for database " + engine.Settings.RepositoryName);
                }
            }
            return retVal;
        }

        private static IEngineV3 GetEngine(RepositoryMode mode, int repoVersion)
        {
            IEngineV3 engine = new EngineV3();
            engine.Settings = GetRepoSettings(mode, repoVersion);
            return engine;
        }

        /// <summary>
        /// Throws when no connection is configured. The database name is set only for versions
        /// above 0. Otherwise the engine default is used, matching GetDatabaseName.
        /// </summary>
        private static Settings GetRepoSettings(RepositoryMode mode, int repoVersion)
        {
            Settings s = new Settings();

            s.RepositoryMode = mode;

            DatabaseConnection dbCon = ProjectManager.Instance.DatabaseManager.DbConnection;

            if (dbCon != null)
            {
                s.InstanceName = dbCon.Instance;
                s.ComputerName = dbCon.Server;
                if (repoVersion > 0)
                    s.DatabaseName = dbCon.Database;

                if (dbCon.IntegratedSecurity)
                {
                    s.LoginPassword = string.Empty;
                    s.LoginUser = string.Empty;
                }
                else
                {
                    // The settings keep the decrypted plain password string.
                    using (DrabeTix.Cluster.Gui.SecString secPw = new DrabeTix.Cluster.Gui.SecString(dbCon.Password))
                        s.LoginPassword = secPw.String;

                    s.LoginUser = dbCon.User;
                }
            }
            else
            {
                throw new Exception("GetRepoSettings: There is no connection to a database!");
            }
            return s;
        }

        private static string GetDatabaseName(DatabaseConnection dbCon, int repoVersion)
        {
            if (repoVersion > 0)
                return dbCon.Database;
            else
                return "";
        }


    }
}
