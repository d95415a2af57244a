/*
 * Copies one application's rows between a SQL Server store (FB_Param, FB_RelTri, FB_UsageCounter,
 * FB_ProfileBlob, FB_TempPools) and tab-separated text items in a project container. It also
 * creates missing tables and a default nonclustered index per table. Existence checks are cached
 * against the connection's hash code, and a static set of index names keeps each index from being
 * issued twice per process. Export writes every database row as its difference from the previous
 * row; import rebuilds rows with AssembleLine, gives each relation GUID a fresh one, then inserts
 * layouts, their usage counters and finally params. Most paths act only when the connection is a
 * SqlConnection.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace ContSelfAdapt
{
  /// <summary>
  /// Every member is static, so the cached table check, the index-name set and the stored
  /// connection are shared by all callers in the process.
  /// </summary>
  public class Project
  {
    #region private members

    /// <summary>
    /// Set once by the static constructor; in this class only DataExist writes to it.
    /// </summary>
    private static readonly ITrace trace;

    #endregion

    #region static part

    /// <summary>
    /// Runs once before the first static member is used, so trace is ready for every method.
    /// </summary>
    static Project()
    {
      trace = TraceManager.GetTracer(typeof(Project));
    }

    #endregion


    #region Type Definitions

    #endregion


    #region Data Base Management

    /// <summary>
    /// Index names that EnsureDefaultIndexes has already tried, whether or not the CREATE
    /// succeeded. DropDefaultIndexes removes names again so they get recreated later.
    /// </summary>
    private static readonly HashSet<string> AddedIndexes = new HashSet<string>();

    /// <summary>
    /// Last result of ZENRATOR_TablesExistSql; null until the first check.
    /// </summary>
    private static TableExist? cachedTableExists = null;

    /// <summary>
    /// Hash code of the connection that cachedTableExists was read from; a connection with any
    /// other hash forces a fresh check.
    /// </summary>
    private static int cachedTableExistsForCID = 0;

    /// <summary>
    /// One flag per table, filled by ZENRATOR_TablesExistSql.
    /// </summary>
    public struct TableExist
    {
      public bool existsParam;
      public bool existsTemp;
      public bool existsRelTri;
      public bool existsUsage;
      public bool existsProfile;
      /// <summary>
      /// True only when all five flags are set.
      /// </summary>
      public bool allPresent => existsParam && existsTemp && existsRelTri && existsUsage && existsProfile;
    }
    private static DbConnection staticDbConnection;
    /// <summary>
    /// Opens the connection only if it is not already open, because calling Open on an open
    /// connection throws.
    /// </summary>
    public static void SetDbConnection(DbConnection conn)
    {
      staticDbConnection = conn;
      if (staticDbConnection.State != ConnectionState.Open)
        staticDbConnection.Open();
    }
    /// <summary>
    /// Runs the cached table check and then creates whichever tables it reports missing, both
    /// inside trans when one is given.
    /// </summary>
    public static void FB_DBsExist(DbConnection Conn, DbTransaction trans = null)
    {
      TableExist exists = ZENRATOR_TablesExist(Conn, trans);
      CreateMissingTables(Conn, exists.existsParam, exists.existsTemp, exists.existsRelTri, exists.existsUsage, exists.existsProfile, trans);
    }

    /// <summary>
    /// A cache hit needs a non-null cache and an equal hash code. Example: the first call with
    /// connection A queries and stores A's hash; a second call with A returns the stored flags
    /// without touching the database. A schema change made later through A is therefore not seen.
    /// The column migrations in ZENRATOR_TablesExistSql also run only on a cache miss.
    /// </summary>
    public static TableExist ZENRATOR_TablesExist(DbConnection Conn, DbTransaction trans = null)
    {
      if (cachedTableExists != null && Conn.GetHashCode() == cachedTableExistsForCID) 
        return (TableExist)cachedTableExists;

      cachedTableExistsForCID = Conn.GetHashCode();
      // A non-Sql connection becomes null here; ZENRATOR_TablesExistSql needs a SqlConnection.
      cachedTableExists = ZENRATOR_TablesExistSql(Conn as SqlConnection, trans);

      return (TableExist)cachedTableExists;
    }

    /// <summary>
    /// Does nothing when all five flags are true. existsProfile defaults to false, so a caller that
    /// passes only four flags (as ImportData does) always enters the branch. The profile CREATE is
    /// then attempted, and any error it raises is swallowed in CreateMissingTablesSql.
    /// </summary>
    public static void CreateMissingTables(DbConnection Conn, bool existsParam, bool existsTemp, bool existsRelTri, bool existsUsage, bool existsProfile = false, DbTransaction trans = null)
    {
      if (!existsParam || !existsTemp || !existsRelTri || !existsUsage || !existsProfile)
      {
        CreateMissingTablesSql(Conn as SqlConnection, existsParam, existsTemp, existsRelTri, existsUsage, existsProfile, trans);

        // Refreshes the cache right after creation so later ZENRATOR_TablesExist calls on this
        // connection report the new tables instead of the stale "missing" flags.
        cachedTableExistsForCID = Conn.GetHashCode();
        cachedTableExists = ZENRATOR_TablesExistSql(Conn as SqlConnection, trans);
        // New tables get their default index. Names already in AddedIndexes are skipped.
        EnsureDefaultIndexes(Conn as SqlConnection, trans);
      }
    }

    /// <summary>
    /// Removes every "JobClass" substring from Id to get the app name used in the tables. Example:
    /// "JobClass42" becomes "42".
    /// </summary>
    public static void DeleteData(string Id, DbConnection connection)
    {
      string AppOrgID = Id.Replace("JobClass", "");
      DeleteDataSql(connection as SqlConnection, AppOrgID);
    }

    /// <summary>
    /// With a non-Sql connection the flags stay false and the method returns false without
    /// querying.
    /// </summary>
    public static bool DataExist(string Id, DbConnection connection)
    {
      TableExist exists = new TableExist();
      if (connection is SqlConnection)
      {
        exists = ZENRATOR_TablesExist(connection as SqlConnection);
      }
      // FB_ProfileBlob is not part of this test; only the four other tables count.
      if (!exists.existsParam && !exists.existsTemp && !exists.existsRelTri && !exists.existsUsage)
      { return false; }
      string AppOrgID = Id.Replace("JobClass", "");

      bool r = false;
      if (connection is SqlConnection)
        r = DataExistSql(connection as SqlConnection, AppOrgID);
      // Logs the caller's Id as given, not the stripped app name.
      trace.WriteFinest("FB_Tables for slot " + Id + " exist = " + r.ToString());
      return r;
    }

    /// <summary>
    /// Wraps the folder in a ProjectFolderContainer for the export and disposes it when the export
    /// returns.
    /// </summary>
    public static void ExportData(string jobOrAppOrgName, DbConnection connection, String backupFolder, IProjectProcessStatus progress = null)
    {
      using (var container = new ProjectFolderContainer(backupFolder, false))
        ExportData(jobOrAppOrgName, connection, (IProjectContainer)container, progress);
    }

    /// <summary>
    /// A non-Sql connection throws nothing; it is reported only through progress, and only when
    /// progress is given.
    /// </summary>
    public static void ExportData(String jobOrAppOrgName, DbConnection connection, IProjectContainer container, IProjectProcessStatus progress = null)
    {
      if (connection is SqlConnection)
      {
        ExportDataSql(connection as SqlConnection, container, jobOrAppOrgName.Replace("JobClass", ""), progress);
      }
      else if (progress != null)
        progress.ReportProcessStatus(0, "Model & layout export failed, no valid connection supplied!");
    }

    public static void ExportProfileData(String jobOrAppOrgName, DbConnection connection, String backupFolder, IProjectProcessStatus progress = null)
    {
      using (var container = new ProjectFolderContainer(backupFolder, false))
        ExportProfileData(jobOrAppOrgName, connection, (IProjectContainer)container, progress);
    }

    /// <summary>
    /// When ReportProcessStatus returns false the export stops before any query. The finish
    /// report's return value is not checked.
    /// </summary>
    public static void ExportProfileData(String jobOrAppOrgName, DbConnection connection, IProjectContainer container, IProjectProcessStatus progress = null)
    {
      if (connection is SqlConnection)
      {
        if (progress != null && !progress.ReportProcessStatus(0, "Profile export started"))
          return;
        ExportProfileDataSql(connection as SqlConnection, container, jobOrAppOrgName.Replace("JobClass", ""));
        if (progress != null)
          progress.ReportProcessStatus(1, "Profile export finished");
      }
      else
      {
        if (progress != null)
          progress.ReportProcessStatus(0, "Profile export failed, valid SqlConnection required.");
      }
    }

    /// <summary>
    /// Writes one tab-separated row in delta form: from column 1 on, a value equal to the previous
    /// row's value is written as an empty field, and an empty value that differs from it as
    /// "__empty__". Column 0 (the row id) is never written. Example:
    /// previous {5,"A","x"} and current {6,"A","y"} gives the line "\ty". Returns the current
    /// values so the caller can pass them as the next row's previous values.
    /// </summary>
    private static String[] WriteLines(StreamWriter writer, bool replace, string[] PreviousColumnValues, string[] columnValues, List<string> diffColValues)
    {
      for (int j = 1; j < columnValues.Length; j++)
      {
        string s = "";
        if (PreviousColumnValues != null)
        {
          if (columnValues[j] == PreviousColumnValues[j])
            s = "";
          else
            s = columnValues[j] == "" ? "__empty__" : columnValues[j];
        }
        else
        {
          s = columnValues[j];
        }

        // Escaping happens after the delta choice, so the "__empty__" marker itself is never
        // escaped. When replace is false nothing escapes tabs or line breaks, so such values would
        // split the line.
        if (replace)
          s = ZENRATORString(s);

        var s2 = Regex.Replace(s, @"[>][ ]+[<]", "><");

        diffColValues.Add(s2);
      }

      // The list is cleared so the same list can be filled for another row.
      writer.WriteLine(String.Join("\t", diffColValues));
      diffColValues.Clear();

      PreviousColumnValues = columnValues;
      return PreviousColumnValues;
    }

    public static void ImportProfileData(String profileAppOrgName, DbConnection connection, String backupFolder, IProjectProcessStatus progress = null)
    {
      using (var container = new ProjectFolderContainer(backupFolder, true))
        ImportProfileData(profileAppOrgName, connection, (IProjectContainer)container, progress);
    }
    /// <summary>
    /// When GetItemStream gives null, nothing is imported and no progress is reported.
    /// </summary>
    public static void ImportProfileData(String profileAppOrgName, DbConnection connection, IProjectContainer container, IProjectProcessStatus progress = null)
    {
      Stream inFile = container.GetItemStream("ProfileBlob.csv");
      if (inFile != null)
      {
        if (progress != null && !progress.ReportProcessStatus(0, "Profile import started"))
          return;
        // The StreamReader created in ImportDataSql_Profile disposes inFile, so the Dispose that
        // follows acts on a stream that is already closed.
        ImportDataSql_Profile(connection as SqlConnection, profileAppOrgName.Replace("JobClass", ""), inFile);
        inFile.Dispose();
        if (progress != null)
          progress.ReportProcessStatus(1, "Profile import finished");
      }
    }

    public static void ImportData(String profileAppOrgName, DbConnection connection, String backupFolder, IProjectProcessStatus progress = null)
    {
        using (var container = new ProjectFolderContainer(backupFolder, true))
        ImportData(profileAppOrgName, connection, (IProjectContainer)container, progress);
    }
    /// <summary>
    /// Order of work: drop default indexes, make sure the tables exist, and delete the app's
    /// existing rows. Then read RelTri.csv to collect relation GUIDs and their counters, and read
    /// Param.csv to find the GUIDs its Key1 column points to. Read RelTri.csv again, give every
    /// collected GUID a new one, and insert the linked layouts and all counters. Param.csv goes
    /// last, so its Key1 values can be remapped. Each cancel after the cleanup restores the indexes
    /// before returning.
    /// </summary>
    public static void ImportData(String profileAppOrgName, DbConnection connection, IProjectContainer container, IProjectProcessStatus progress = null)
    {
      string AppOrgID = profileAppOrgName.Replace("JobClass", "");

      if (progress != null && !progress.ReportProcessStatus(0, "Model & layout import started"))
        return;
      // DeleteDataSql below calls EnsureDefaultIndexes, and the names removed here are no longer
      // in AddedIndexes, so the indexes are built again before the import itself.
      DropDefaultIndexes(connection as SqlConnection);
      TableExist exists = ZENRATOR_TablesExist(connection, null);
      CreateMissingTables(connection, exists.existsParam, exists.existsTemp, exists.existsRelTri, exists.existsUsage);
      // Every existing FB_RelTri, FB_Param and related counter row of the target app is removed
      // before any insert.
      DeleteDataSql(connection as SqlConnection, AppOrgID);
      if (progress != null && !progress.ReportProcessStatus(0.1, "Model & layout clean up complete"))
      {
        EnsureDefaultIndexes(connection as SqlConnection);
        return;
      }

      string inRelTriFile = "RelTri.csv";
      string inParamFile = "Param.csv";

      // Either file may be absent; each pass below runs only for the files that exist.
      bool Model1_hasRelTri = container.ContainsItemName(inRelTriFile);
      bool Model1_hasParam = container.ContainsItemName(inParamFile);

      // Dict guid->count
      var keys = new Dictionary<string, String[]>();
      // Gesamthausstandsliste
      HashSet<string> GUIDTGHS = new HashSet<string>();
      // HausstandsGUIDListe von param
      HashSet<string> LinkedParamGUIDHS = new HashSet<string>();

      if (Model1_hasRelTri)
      {
        using (var inFile = container.GetItemStream(inRelTriFile))
        {
          using (StreamReader _ = new StreamReader(inFile))
          {
            string[] values = null;
            string line = "";
            while ((line = _.ReadLine()) != null) // "reading the csv file
            {
              // values holds the previous decoded row, so empty delta fields are filled from it.
              // RelTri.csv is read with replace false, matching how it was exported.
              List<string> combined = AssembleLine(values, line, false);
              values = combined.ToArray();
              String[] previousValues = combined.ToArray();
              // Column 1 is Relation, because the exporter drops column 0 (RT_Id). The file
              // columns are AppName, Relation, Trigram, Version, CounterValue.
              GUIDTGHS.Add(previousValues[1]);
              // Only rows with more than three columns carry a counter. Example: decoded row
              // {"7","3f…","12","1","5"} maps its relation to {"5", null}, where slot 0 is the old
              // counter and slot 1 is the future new GUID.
              if (combined.Count > 3)
                keys[combined[1]] = new string[] { combined.Last(), null };
            }
          }
          if (progress != null && !progress.ReportProcessStatus(0.2, "Layout GUID iteration complete"))
          {
            EnsureDefaultIndexes(connection as SqlConnection);
            return;
          }
        }
      }
      if (Model1_hasParam)
      {
        using (var inFile = container.GetItemStream(inParamFile))
        {
          using (StreamReader _ = new StreamReader(inFile))
          {
            string[] values = null;
            string line = "";
            while ((line = _.ReadLine()) != null) // "reading the csv file
            {
              List<string> combined = AssembleLine(values, line, false);
              values = combined.ToArray();
              String[] previousValues = combined.ToArray();
              // Column 4 of Param.csv is Key1, after dropping O_Id. Only values that parse as a
              // GUID and also appear as a RelTri relation are marked as linked.
              if (Guid.TryParse(previousValues[4], out Guid t1))
              {
                if (GUIDTGHS.Contains(previousValues[4]))
                  LinkedParamGUIDHS.Add(previousValues[4]);
              }
            }
          }
          if (progress != null && !progress.ReportProcessStatus(0.3, "Model GUID iteration complete"))
          {
            EnsureDefaultIndexes(connection as SqlConnection);
            return;
          }
        }
      }
      if (Model1_hasRelTri)
      {
        using (var inFile = container.GetItemStream(inRelTriFile))
        {
          using (StreamReader _ = new StreamReader(inFile))
          {
            string[] values = null;
            string line = "";
            while ((line = _.ReadLine()) != null) // "reading the csv file
            {
              List<string> combined = AssembleLine(values, line, false);
              values = combined.ToArray();
              // Rewrites the same entries the first pass made for linked relations, so slot 1 is
              // still null for every key at this point.
              if (LinkedParamGUIDHS.Contains(combined[1]) && combined.Count > 3)
                keys[combined[1]] = new string[] { combined.Last(), null };
            }
          }
          if (progress != null && !progress.ReportProcessStatus(0.4, "GUID mapping complete"))
          {
            EnsureDefaultIndexes(connection as SqlConnection);
            return;
          }
        }
      }

      // Each relation gets a fresh random GUID in slot 1. Layouts and Param Key1 values are
      // written with it instead of the exported one. Changing the array element does not modify
      // the dictionary, so indexing by ElementAt here is allowed.
      for (int i = 0; i < keys.Keys.Count; i++)
      {
        if (keys[keys.Keys.ElementAt(i)][1] == null)
          keys[keys.Keys.ElementAt(i)][1] = Guid.NewGuid().ToString();
      }

      if (Model1_hasRelTri)
      {
        using (var inFile = container.GetItemStream(inRelTriFile))
        {
          using (StreamReader _ = new StreamReader(inFile))
          {
            // 100 rows at four parameters each give 400 parameters, within SQL Server's limits of
            // 2100 parameters per command and 1000 rows per VALUES list.
            int portionSize = 100;
            string[] values = null;
            string line = "";
            List<string[]> valuesList = new List<string[]>(portionSize); // "reading the csv file block wise
            while ((line = _.ReadLine()) != null)
            {
              List<string> combined = AssembleLine(values, line, false);
              values = combined.ToArray();
              string[] previousValues = combined.ToArray();
              // Only layouts whose relation is referenced by some Param Key1 are inserted; the
              // rest are read and skipped.
              if (LinkedParamGUIDHS.Contains(combined[1]))
              { // und in HausstandGUIDliste
                valuesList.Add(previousValues);
                if (valuesList.Count >= portionSize)
                {
                  ImportDataSql_RelTri(connection as SqlConnection, AppOrgID, valuesList, keys);
                  valuesList.Clear();
                }
              }
            }
            // Flushes the last partial batch; for example 250 linked rows go in as 100, 100 and
            // 50.
            if (valuesList.Count > 0) // elements < 100 left
            {
              ImportDataSql_RelTri(connection as SqlConnection, AppOrgID, valuesList, keys);
              valuesList.Clear();
            }
          }
          if (progress != null && !progress.ReportProcessStatus(0.6, "Layouts are imported"))
          {
            EnsureDefaultIndexes(connection as SqlConnection);
            return;
          }
          // Adds one type-0 counter per key, including relations whose layouts were skipped.
          // Instance is the new GUID, and the value is the exported counter, or 0 when it is
          // missing or not an integer.
          using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(connection))
          {
            for (int i = 0; i < keys.Keys.Count; i++)
            {
              FB_UsageCounter FB_UsageCounterLine = new FB_UsageCounter()
              {
                CounterType = (short)0,
                CounterValue = int.TryParse(keys[keys.Keys.ElementAt(i)][0] == null ? "0" : keys[keys.Keys.ElementAt(i)][0], out int count) ? count : 0,
                Instance = keys[keys.Keys.ElementAt(i)][1]
              };
              DBcontext.FB_UsageCounters.InsertOnSubmit(FB_UsageCounterLine);
            }

            DBcontext.SubmitChanges();
          }
          if (progress != null && !progress.ReportProcessStatus(0.8, "Layouts' counters are imported"))
          {
            EnsureDefaultIndexes(connection as SqlConnection);
            return;
          }
        }
      }

      if (Model1_hasParam)
      {
        using (var inFile = container.GetItemStream(inParamFile))
        {
          using (StreamReader _ = new StreamReader(inFile))
          {
            // Runs after the layouts are in the database, because ImportDataSql_Param keeps only
            // rows whose GUID Key1 matches a relation of this app.
            ImportDataSql_Param(connection as SqlConnection, AppOrgID, _, keys);
          }
        }
      }
      if (progress != null)
        progress.ReportProcessStatus(1, "Model & layout import finished");

      // Also reached after a normal finish, so the indexes dropped at the start are present again.
      EnsureDefaultIndexes(connection as SqlConnection);
    }

    /// <summary>
    /// Maps one decoded Param.csv row to an entity; indexes 13 and 14 (Version, ChangeCount) are
    /// not read. "__null__" becomes null in every nullable field. Created was written in "s" format
    /// by GetCSAvalue and is parsed back with DateTime.Parse. Malformed numbers, dates or Base64
    /// throw.
    /// </summary>
    private static FB_Param PrepareParamLine(string appOrgID, List<string> combined, Dictionary<string, string[]> guidMap)
    {
      FB_Param line = new FB_Param()
      {
        AppName = combined[0] == "__null__" ? null : appOrgID,
        M_Id = int.Parse(combined[1]),
        U_Id = int.Parse(combined[2]),
        Created = combined[3] == "__null__" ? (DateTime?)null : DateTime.Parse(combined[3])
      };
      // Key1 that matches a relation from RelTri.csv takes that relation's new GUID from slot 1;
      // other values are kept as exported.
      if (guidMap != null && guidMap.ContainsKey(combined[4]))
      {
        line.Key1 = combined[4] != "__null__" ? guidMap[combined[4]][1] : null;
      }
      else
      {
        line.Key1 = combined[4] != "__null__" ? combined[4] : null;
      }

      line.Key2 = combined[5] != "__null__" ? combined[5] : null;
      line.Key3 = combined[6] != "__null__" ? combined[6] : null;
      line.Key4 = combined[7] != "__null__" ? combined[7] : null;
      line.Key5 = combined[8] != "__null__" ? combined[8] : null;
      line.IsCharParam = combined[9] != "__null__" ? byte.Parse(combined[9]) : (byte?)null;
      line.ParamChar = combined[10] != "__null__" ? combined[10] : null;
      if (combined[11] == "__null__")
        line.ParamBin = null;
      else
        line.ParamBin = Convert.FromBase64String(combined[11]);
      line.Conf = combined[12] != "__null__" ? byte.Parse(combined[12]) : (byte?)null;

      return line;
    }
    
    /// <summary>
    /// Expands one delta-encoded line: an empty field takes the previous row's value at the same
    /// index, and "__empty__" gives an empty value. The first line (previous is null) is taken as
    /// is. When replace is set, escapes are reversed before the empty check, so a value that
    /// unescapes to empty still counts as "repeat". Each line must have no more columns than the
    /// previous one, or the index runs past its end.
    /// </summary>
    private static List<string> AssembleLine(string[] PreviousColumnValues, string line, bool replace)
    {
        // Split keeps empty fields, which mark repeats. Example: previous {"x","y","z"} and line
        // "\t\tq" give {"x","y","q"}.
        string[] columns = line.Split('\t');
        List<string> combined = new List<string>();

        for (int i = 0; i < columns.Length; i++)
        {
            var s = columns[i];

            if (replace)
                s = StandardString(s);

            // On the first line an empty field stays empty, because there is no previous row to
            // copy from.
            if (PreviousColumnValues != null && s == "")
                combined.Add(PreviousColumnValues[i]);
            else if (s == "__empty__")
                combined.Add("");
            else
                combined.Add(s);
        }
        return combined;
    }

    /// <summary>
    /// Turns tab, CR and LF into the three-character markers so a value can't break the tab and
    /// line layout. Example: "a\tb" becomes "a§t~b".
    /// </summary>
    public static string ZENRATORString(string inString)
    {
      return Regex.Replace(
                Regex.Replace(
                    Regex.Replace(inString, @"\t", "§t~")
                , @"\r", "§r~")
              , @"\n", "§n~");
    }
    /// <summary>
    /// Reverses ZENRATORString. A source value that already contained one of the markers comes back
    /// as the control character.
    /// </summary>
    public static string StandardString(string zenratorString)
    {
      return Regex.Replace(
                Regex.Replace(
                    Regex.Replace(zenratorString, @"§t~", "\t")
                , @"§r~", "\r")
              , @"§n~", "\n");
    }

    /// <summary>
    /// Yields consecutive chunks lazily; 250 items with size 100 give 100, 100 and 50, and an empty
    /// list gives none. portionSize must be positive, otherwise skip never advances and the
    /// sequence never ends.
    /// </summary>
    public static IEnumerable<List<T>> TakeNextPortion<T>(List<T> src, int portionSize)
    {
      int skip = 0;
      while (skip < src.Count)
      {
        var range = src.Skip(skip).Take(portionSize).ToList();
        skip += portionSize;
        yield return range;
      }
    }


    /// <summary>
    /// For each of the five tables it builds the default index name, skips names already tried, and
    /// runs CREATE INDEX. The command joins trans only when it is a SqlTransaction. Example:
    /// FB_Param gives IDX_FB_Param_AppName.
    /// </summary>
    public static void EnsureDefaultIndexes(SqlConnection connection, DbTransaction trans = null)
    {
      String sql;
      foreach(string t in new string[] { "FB_Param", "FB_RelTri", "FB_TempPools", "FB_ProfileBlob", "FB_UsageCounter" })
      {
        string[] colNames = null;
        var indexName = BuildIndexName(t, ref colNames);
        if (AddedIndexes.Contains(indexName))
          continue;
        sql = BuildIndexSQL(t, colNames, indexName);
        try
        {
          if (trans != null && trans is SqlTransaction)
          {
            using (SqlCommand sqlCMD = new SqlCommand(sql, connection, trans as SqlTransaction))
            {
              sqlCMD.ExecuteNonQuery();
            }
          }
          else
          {
            using (SqlCommand sqlCMD = new SqlCommand(sql, connection))
            {
              sqlCMD.ExecuteNonQuery();
            }
          }
        }
        catch(Exception ex) 
        { 
          // NOTE: follwoing errors are intentionally swallowed,
          // they occur rarely (only if indexe already exists in the DB) and
          // this is NOT a bug but by design!
        }  
        AddedIndexes.Add(indexName);
      }
    }

    /// <summary>
    /// Fills fieldNames through ref, so the caller passes the same columns on to BuildIndexSQL.
    /// Example: FB_UsageCounter gives columns CounterType, Instance and the name
    /// IDX_FB_UsageCounter_CounterType_Instance.
    /// </summary>
    private static string BuildIndexName(string tableName, ref string[] fieldNames)
    {
      if (fieldNames==null || fieldNames.Length==0) 
      {
        if (tableName == "FB_UsageCounter")
          fieldNames = new string[] { "CounterType", "Instance" };
        else if (tableName == "FB_ProfileBlob")
          fieldNames = new string[] { "ProfileID" };
        else
          fieldNames = new string[] { "AppName" };
      }
      return "IDX_"+tableName + "_" + String.Join("_", fieldNames);
    }

    /// <summary>
    /// Example for FB_UsageCounter: "CREATE NONCLUSTERED
    /// INDEX[IDX_FB_UsageCounter_CounterType_Instance] ON[dbo].[FB_UsageCounter] ([CounterType]
    /// ASC, [Instance] ASC)WITH(...) ON[PRIMARY]". With no index name given, the name and columns
    /// come from BuildIndexName.
    /// </summary>
    private static string BuildIndexSQL(string tableName, string[] fieldNames=null, string indexName=null)
    {
      indexName = indexName == null || indexName.Length == 0 ? BuildIndexName(tableName, ref fieldNames) : indexName;
      StringBuilder sb = new StringBuilder("CREATE NONCLUSTERED INDEX[");
      sb.Append(indexName).Append("] ON[dbo].[").Append(tableName).Append("] ([");
      for (int i = 0; i < fieldNames.Length; i++)
      {
        if (i>0)
          sb.Append("] ASC, [");
        sb.Append(fieldNames[i]);
      }
      sb.Append("] ASC)WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY]");
      return sb.ToString();
    }

    /// <summary>
    /// With no table names it covers the same five tables as EnsureDefaultIndexes. These commands
    /// run without a transaction.
    /// </summary>
    private static void DropDefaultIndexes(SqlConnection connection, params string[] tableNames)
    {
      if (tableNames == null || tableNames.Length == 0)
      {
        tableNames = new string[] { "FB_Param", "FB_RelTri", "FB_TempPools", "FB_ProfileBlob", "FB_UsageCounter" };
      }
      foreach (string t in tableNames)
      {
        String sql;
        string[] colNames = null;
        var indexName = BuildIndexName(t, ref colNames);
        sql = "drop index [" + indexName + "] on [" + t + "]";
        try
        {
          using (SqlCommand sqlCMD = new SqlCommand(sql, connection))
          {
            sqlCMD.ExecuteNonQuery();
          }
        }
        catch(Exception ex) 
        {
          // this occurs always when Indexes didn¸t existed before, which is always the case for the 1st time, so no bug!
        }
        // Removing the name lets the next EnsureDefaultIndexes call create the index again.
        AddedIndexes.Remove(indexName);
      }
    }

    /// <summary>
    /// Column 0 (P_Id) is skipped when writing, so the item's columns are ProfileID, Created,
    /// Properties, ProfileBlob, the indexes ImportDataSql_Profile reads. HasRows is checked first,
    /// so no item is created for an empty result and WriteLinesSql never hits its throw here.
    /// </summary>
    private static void ExportProfileDataSql(SqlConnection connection, IProjectContainer container, String AppOrgID)
    {
      // Create sql commands to execute
      using (SqlCommand sqlCMD = new SqlCommand("SELECT [P_Id],[ProfileID],[Created],[Properties],[ProfileBlob] FROM [FB_ProfileBlob] WHERE [ProfileID] = @ID", connection))
      {
        sqlCMD.Parameters.AddWithValue("@ID", AppOrgID);
        using (var reader = sqlCMD.ExecuteReader())// Run query.
          if (reader.HasRows)
            using (Stream output = container.GetItemStream("ProfileBlob.csv"))
              WriteLinesSql(reader, output, false);
      }
    }
    /// <summary>
    /// Progress 0 and 0.5 are cancel points. The inner join exports only layouts that have a type-0
    /// counter whose Instance equals the relation's text, with that counter as the last column.
    /// Param.csv is written with escaping, RelTri.csv without it.
    /// </summary>
    private static void ExportDataSql(SqlConnection connection, IProjectContainer container, string profileID, IProjectProcessStatus progress = null)
    {
      if (progress != null && !progress.ReportProcessStatus(0.0, "Export layouts with counters started"))
        return;
      EnsureDefaultIndexes(connection);
      // Create sql commands to execute
      using (SqlCommand sqlCMD = new SqlCommand("SELECT [t0].[RT_Id],[t0].[AppName],[t0].[Relation],[t0].[Trigram],[t0].[Version], [t1].[CounterValue] FROM [FB_RelTri] AS [t0] INNER JOIN [FB_UsageCounter] AS [t1] ON (CONVERT(NVarChar(MAX),[t0].[Relation])) = [t1].[Instance] WHERE ([t1].[CounterType] = 0) AND ([t0].[AppName] = @ID)", connection))
      {
        sqlCMD.Parameters.AddWithValue("@ID", profileID);
        using (var reader = sqlCMD.ExecuteReader())// Run query.
          if (reader.HasRows)
            using (Stream output = container.GetItemStream("RelTri.csv"))
              WriteLinesSql(reader, output, false);
      }
      if (progress != null && !progress.ReportProcessStatus(0.5, "Export layouts with counters finished. Exporting Model records now."))
        return;
      using (SqlCommand sqlCMD = new SqlCommand("select [O_Id],[AppName],[M_Id],[U_Id],[Created],[Key1],[Key2],[Key3],[Key4],[Key5],[IsCharParam],[ParamChar],[ParamBin],[Conf],[Version],[ChangeCount] from [FB_Param] where [AppName] = @ID", connection))
      {
        sqlCMD.Parameters.AddWithValue("@ID", profileID);
        using (var reader = sqlCMD.ExecuteReader())// Run query.
          if (reader.HasRows)
            using (Stream output = container.GetItemStream("Param.csv"))
              WriteLinesSql(reader, output, true);
      }
      if (progress != null)
        progress.ReportProcessStatus(1, "Layouts and model data export finished.");
    }

    /// <summary>
    /// Removes every FB_TempPools row of the app in one statement.
    /// </summary>
    public static void DeleteTemps(SqlConnection connection, string AppOrgID)
    {
      using (SqlCommand cmd = new SqlCommand("delete from [FB_TempPools] where [AppName]=@AppName", connection))
      {
        cmd.Parameters.Add(new SqlParameter("@AppName", AppOrgID));
        cmd.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Layouts are removed in rounds of up to 1000. Each round splits them into chunks of 100,
    /// deleting their type-0 counters by relation text before the layouts themselves. The loop
    /// repeats while a round was full: 2500 rows run as 1000, 1000, 500.
    /// </summary>
    private static void DeleteDataSql(SqlConnection connection, string AppOrgID)
    {
      int portionSize = 1000;
      int portionSizeSearchValue = 100;
      EnsureDefaultIndexes(connection);
      using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(connection))
      {
        int guidsCount;
        do
        {
          var guids = DBcontext.FB_RelTris.Where(l => l.AppName == AppOrgID).Select(l => new { id = l.RT_Id, rel = l.Relation }).Take(portionSize).ToList();

          foreach (var range in TakeNextPortion(guids, portionSizeSearchValue))
          {
            // Relation GUIDs are quoted as strings because Instance is an nvarchar column.
            using (SqlCommand cmdDelete = new SqlCommand("delete from [FB_UsageCounter] where [CounterType]=0 and [Instance] in ('" + String.Join("','", range.Select(p => p.rel).ToList()) + "')", connection))
              cmdDelete.ExecuteNonQuery();
            DBcontext.FB_RelTris.DeleteByIDs(range.Select(p => p.id).ToList());
          }
          guidsCount = guids.Count;
        }
        while (guidsCount >= portionSize);

        int idsCount;
        do
        {
          // This query has no Take, so the first round fetches every id. When it had 1000 or more,
          // the loop queries once more.
          var ids = DBcontext.FB_Params.Where(m => m.AppName == AppOrgID).Select(m => m.O_Id).ToList();

          foreach (var range in TakeNextPortion(ids, portionSizeSearchValue))
          {
            // Type-1 counters use the Param O_Id as their Instance text.
            using (SqlCommand cmdDelete = new SqlCommand("delete from [FB_UsageCounter] where [CounterType]=1 and [Instance] in ('" + String.Join("','", range) + "')", connection))
              cmdDelete.ExecuteNonQuery();
            DBcontext.FB_Params.DeleteByIDs(range);
          }
          idsCount = ids.Count;
        }
        while (idsCount >= portionSize);
      }
    }

    /// <summary>
    /// "__null__" marks database NULL. DateTime uses "s" format, which drops fractions of a second;
    /// byte[] becomes Base64, and anything else uses ToString.
    /// </summary>
    private static String GetCSAvalue(SqlDataReader reader, int i)
    {
      if (reader.IsDBNull(i))
        return "__null__";
      if (reader.GetValue(i).GetType() == typeof(DateTime))
        return (reader.GetDateTime(i)).ToString("s");
      if (reader.GetValue(i).GetType() == typeof(byte[]))
        return Convert.ToBase64String(reader.GetSqlBytes(i).Value);
      return reader.GetValue(i).ToString();
    }

    /// <summary>
    /// Disposing the writer also closes output. Each row's values go to WriteLines along with the
    /// previous row's, which keeps the delta chain unbroken.
    /// </summary>
    private static void WriteLinesSql(SqlDataReader reader, Stream output, bool replace)
    {
      if (reader.HasRows)
      {
        string[] PreviousColumnValues = null;
        using (StreamWriter writer = new StreamWriter(output))
        {
          while (reader.Read())
          {
            var columnValues = Enumerable.Range(0, reader.FieldCount).Select(i =>
            {
              return GetCSAvalue(reader, i);
            }).ToArray();

            List<string> diffColValues = new List<string>();
            PreviousColumnValues = WriteLines(writer, replace, PreviousColumnValues, columnValues, diffColValues);
          }
        }
      }
      else
        throw new Exception("Data could not be retrieved from database or source is empty");
    }

    private static void ImportDataSql_RelTri(SqlConnection connection, string AppOrgID, List<string[]> EntriesFromCSV, Dictionary<string, string[]> guidMap)
    {
      using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(connection))
      {
        // Note: Linq to Sql sadly doesn't support batch inserts
        // insert by 100 per batch
        SqlCommand cmd = null;
        try
        {
          int linesCount = EntriesFromCSV.Count;
          if (EntriesFromCSV[0].Length > 4 && EntriesFromCSV[0][3] != "__null__")
            cmd = SetupCommandVer(linesCount, connection);
          else
            cmd = SetupCommand(linesCount, connection);
          for (int p = 0; p < linesCount; p++)
            SetLayoutCmdParamsValues(AppOrgID, p, EntriesFromCSV, p, cmd, guidMap);
          cmd.ExecuteNonQuery();
          DBcontext.SubmitChanges();
        }
        catch (Exception e)
        {
          throw new Exception("ImportDataSql_RelTri: Failed to import layouts.", e);
        }
        finally
        {
          if (cmd != null)
            cmd.Dispose();
        }
      }
    }

    /// <summary>
    /// Reads only the first line. Any existing blobs of the profile are deleted and the new one is
    /// inserted in the same SubmitChanges. An empty item makes ReadLine return null, and
    /// AssembleLine then throws.
    /// </summary>
    private static void ImportDataSql_Profile(SqlConnection connection, string AppOrgID, Stream input)
    {
      using (StreamReader inFile = new StreamReader(input))
      {
        using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(connection))
        {
          List<FB_ProfileBlob> FB_ProfileBlobLine_ForDel = DBcontext.FB_ProfileBlobs.Where(p => p.ProfileID == AppOrgID).ToList();
          if (FB_ProfileBlobLine_ForDel.Any())
          {
            DBcontext.FB_ProfileBlobs.DeleteAllOnSubmit(FB_ProfileBlobLine_ForDel);
          }
          FB_ProfileBlob FB_ProfileBlobLine = new FB_ProfileBlob();
          var lp = inFile.ReadLine();
          List<string> combined = AssembleLine(null, lp, true);
          FB_ProfileBlobLine.ProfileID = AppOrgID;
          // An unparsable creation time becomes the current local time instead of failing.
          FB_ProfileBlobLine.Created = DateTime.TryParse(combined[1], out DateTime created) ? created : DateTime.Now;
          FB_ProfileBlobLine.Properties = combined[2] != "__null__" ? combined[2] : null;
          if (combined[3] == "__null__")
            FB_ProfileBlobLine.ProfileBlob = null;
          else
            FB_ProfileBlobLine.ProfileBlob = Convert.FromBase64String(combined[3]);
          DBcontext.FB_ProfileBlobs.InsertOnSubmit(FB_ProfileBlobLine);
          DBcontext.SubmitChanges();
        }
      }
    }
    /// <summary>
    /// Loads the app's distinct relations first, so it must run after the layouts are inserted. An
    /// empty reader inserts nothing.
    /// </summary>
    private static void ImportDataSql_Param(SqlConnection connection, string appOrgID, StreamReader inFile, Dictionary<string, string[]> guidMap)
    {
      string[] previousValues = null;
      string line = inFile.ReadLine();
      int linesCount = 0;
      int portionSize = 100;

      Guid[] Relations;
      using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(connection))
      {
        Relations = DBcontext.FB_RelTris.Where(g => g.AppName == appOrgID).Select(g => g.Relation).Distinct().ToArray();
      }
      List<FB_Param> FB_ParamsForSubmit = new List<FB_Param>();
      while (line != null)
      {
        List<string> combined = AssembleLine(previousValues, line, true);
        previousValues = combined.ToArray();
        FB_Param FB_ParamLine = PrepareParamLine(appOrgID, combined, guidMap);
        FB_ParamsForSubmit.Add(FB_ParamLine);
        line = inFile.ReadLine();
        linesCount++;
        // Flushes every 100 rows and after the last one, each time through a new DataContext.
        if (linesCount >= portionSize || line == null)
        {
          using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(connection))
          {
            // Selects the rows whose Key1 is a GUID not among the app's relations; Except removes
            // them before insert. Rows whose Key1 is null or not a GUID are kept.
            var FB_ParamsForIns = FB_ParamsForSubmit.Where(m => Guid.TryParse(m.Key1, out Guid key) && !(Relations.Contains(Guid.Parse(m.Key1))));
            DBcontext.FB_Params.InsertAllOnSubmit(FB_ParamsForSubmit.Except(FB_ParamsForIns));
            DBcontext.SubmitChanges();
            FB_ParamsForSubmit.Clear();
          }
          linesCount = 0;
        }
      }
    }

    /// <summary>
    /// The parameter names carry parIndex so they match the placeholders from SetupCommand and
    /// SetupCommandVer. Relation takes slot 1 of guidMap when the exported GUID is mapped,
    /// otherwise the exported value. Guid.Parse and long.Parse throw on malformed input.
    /// </summary>
    private static void SetLayoutCmdParamsValues(string appOrgID, int parIndex, List<string[]> lines, int lineIndex, SqlCommand cmd, Dictionary<string, string[]> guidMap)
    { // creating parameters to make syntax injection safe
      // AppName
      SqlParameter par = new SqlParameter
      {
        ParameterName = "@AppName" + parIndex,
        Value = lines[lineIndex][0] == "__null__" ? null : appOrgID
      };
      cmd.Parameters.Add(par);
      // Relation
      par = new SqlParameter
      {
        ParameterName = "@Relation" + parIndex
      };
      if (guidMap.ContainsKey(lines[lineIndex][1]))
      {
        par.Value = Guid.Parse(guidMap[lines[lineIndex][1]][1]);
      }
      else
      {
        par.Value = Guid.Parse(lines[lineIndex][1]);
      }
      cmd.Parameters.Add(par);
      // Trigram
      par = new SqlParameter
      {
        ParameterName = "@Trigram" + parIndex,
        Value = long.Parse(lines[lineIndex][2])
      };
      cmd.Parameters.Add(par);
      // Same test as in ImportDataSql_RelTri, so a row adds @Version exactly when it has a
      // version.
      if (lines[lineIndex].Length > 4 && lines[lineIndex][3] != "__null__")
      {
        // Version
        par = new SqlParameter
        {
          ParameterName = "@Version" + parIndex,
          Value = long.Parse(lines[lineIndex][3])
        };
        cmd.Parameters.Add(par);
      }
    }

    private static SqlCommand SetupCommand(int ParCount, SqlConnection connection)
    { // generating vales to insert. Constructing sql statement and store in sqlCMD
      // Generate sql injection safe command
      string values = "";
      // Adding parameters
      for (int j = 0; j < ParCount; j++)
      {
        if (j > 0)
          values += ",";
        values += "(@AppName" + j;
        values += ", @Relation" + j;
        values += ", @Trigram" + j;
        values += ")";
      }
      // Create sql command to execute 
      return new SqlCommand("INSERT INTO [FB_RelTri]([AppName], [Relation], [Trigram]) VALUES " + values, connection);
    }
    private static SqlCommand SetupCommandVer(int ParCount, SqlConnection connection)
    { // generating vales to insert. Constructing sql statement and store in sqlCMD
      // Generate sql injection safe command
      string values = "";
      // Adding parameters
      for (int j = 0; j < ParCount; j++)
      {
        if (j > 0)
          values += ",";
        values += "(@AppName" + j;
        values += ", @Relation" + j;
        values += ", @Trigram" + j;
        values += ", @Version" + j;
        values += ")";
      }
      // Create sql command to execute 
      return new SqlCommand("INSERT INTO [FB_RelTri]([AppName], [Relation], [Trigram], [Version]) VALUES " + values, connection);
    }

    /// <summary>
    /// Creates only the tables whose flag is false, inside trans when one is given. SET options
    /// last for the connection's session, so ANSI_PADDING is turned back off at the end. Only an
    /// error from the FB_ProfileBlob CREATE is ignored; an error from the other tables propagates.
    /// </summary>
    private static void CreateMissingTablesSql(SqlConnection Conn, bool existsParam, bool existsTemp, bool existsRelTri, bool existsUsage, bool existsProfile = false, DbTransaction trans = null)
    {
      using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(Conn))
      {
        if (trans != null)
          DBcontext.Transaction = trans;
        DBcontext.ExecuteCommand("SET ANSI_NULLS ON");
        DBcontext.ExecuteCommand("SET QUOTED_IDENTIFIER ON");
        DBcontext.ExecuteCommand("SET ANSI_PADDING ON");
        if (!existsParam)
        {
          DBcontext.ExecuteCommand(@"CREATE TABLE [dbo].[FB_Param](
                                          [O_Id] [int] IDENTITY(1,1) NOT NULL,
                                          [AppName] [nvarchar](50) NULL,
                                          [M_Id] [int] NOT NULL,
                                          [U_Id] [int] NOT NULL,
                                          [Created] [datetime2](7) NULL,
                                          [Key1] [nvarchar](500) NULL,
                                          [Key2] [nvarchar](500) NULL,
                                          [Key3] [nvarchar](500) NULL,
                                          [Key4] [nvarchar](500) NULL,
                                          [Key5] [nvarchar](500) NULL,
                                          [IsCharParam] [tinyint] NULL,
                                          [ParamChar] [nvarchar](max) NULL,
                                          [ParamBin] [varbinary](max) NULL,
                                          [Conf] [tinyint] NULL,
                                          [Version] [int] NULL,
                                          [ChangeCount] [int] NULL,
                                           CONSTRAINT [PK_OptParam] PRIMARY KEY CLUSTERED
                                           (
	                                          [O_Id] ASC
                                           )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                          ) ON [PRIMARY]");
        }
        if (!existsTemp)
        {
          DBcontext.ExecuteCommand(@"CREATE TABLE [dbo].[FB_TempPools](
	                                        [T_Id] [int] IDENTITY(1,1) NOT NULL,
	                                        [AppName] [nvarchar](50) NULL,
	                                        [Created] [date] NULL,
	                                        [Ref] [nvarchar](50) NULL,
	                                        [Source] [tinyint] NULL,
	                                        [IsCharPool] [tinyint] NULL,
	                                        [PoolChar] [nvarchar](max) NULL,
	                                        [PoolBin] [varbinary](max) NULL,
                                           CONSTRAINT [PK_TempRecoPools] PRIMARY KEY CLUSTERED
                                           (
	                                         [T_Id] ASC
                                           )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                          ) ON [PRIMARY]");
        }
        if (!existsRelTri)
        {
          DBcontext.ExecuteCommand(@"CREATE TABLE [dbo].[FB_RelTri](
	                                        [RT_Id] [int] IDENTITY(1,1) NOT NULL,
	                                        [AppName] [nvarchar](50) NOT NULL,
	                                        [Relation] [uniqueidentifier] NOT NULL,
	                                        [Trigram] [bigint] NOT NULL,
	                                        [Version] [int] NULL,
                                           CONSTRAINT [PK_FB_RelTri] PRIMARY KEY CLUSTERED
                                           (
	                                          [RT_Id] ASC
                                           )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                          ) ON [PRIMARY]");
        }
        if (!existsUsage)
        {
          DBcontext.ExecuteCommand(@"CREATE TABLE [dbo].[FB_UsageCounter](
	                                          [U_Id] [int] IDENTITY(1,1) NOT NULL,
	                                          [CounterType] [smallint] NOT NULL,
	                                          [Instance] [nvarchar](50) NOT NULL,
	                                          [CounterValue] [int] NOT NULL,
                                           CONSTRAINT [PK_FB_UsageCounter] PRIMARY KEY CLUSTERED
                                           (
	                                            [U_Id] ASC
                                           )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                          ) ON [PRIMARY]");
        }
        if (!existsProfile)
        {
          try
          {
          DBcontext.ExecuteCommand(@"CREATE TABLE[dbo].[FB_ProfileBlob](
	                                        [P_Id][int] IDENTITY(1, 1) NOT NULL,
	                                        [ProfileID][nvarchar](50) NOT NULL,
	                                        [Created][datetime] NOT NULL,
	                                        [Properties][nvarchar](max) NULL,
	                                        [ProfileBlob][varbinary](max) NULL,
                                            CONSTRAINT[PK_ProfileBlobs] PRIMARY KEY CLUSTERED
                                           (
	                                            [P_Id] ASC
                                           )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY]
                                          ) ON[PRIMARY] TEXTIMAGE_ON[PRIMARY]");
          }
          catch(Exception ex)
          { }
        }
        DBcontext.ExecuteCommand("SET ANSI_PADDING OFF");
      }
    }

    /// <summary>
    /// The result is cast directly. A NULL or DBNull result throws when T is a value type.
    /// </summary>
    public static T ExecuteScalar<T>(SqlConnection conn, string query, DbTransaction trans = null)
    {
      using (SqlCommand command = conn.CreateCommand())
      {
        command.CommandText = query;
        if (trans != null && trans is SqlTransaction)
          command.Transaction = (SqlTransaction)trans;
        return (T)command.ExecuteScalar();
      }
    }

    /// <summary>
    /// DataContext.ExecuteQuery sends {0} as a parameter. The test matches the name in sys.tables
    /// in any schema.
    /// </summary>
    private static bool CheckIfTableExists(FeedbackDBDataContext dbc, string tableName)
      => dbc.ExecuteQuery<int>("IF EXISTS (SELECT * FROM sys.tables WHERE name = {0}) SELECT 1 ELSE SELECT 0", tableName).SingleOrDefault() > 0;
    
    
    /// <summary>
    /// Also migrates the schema. When FB_Param's Key2 is shorter than 500 characters, all five Key
    /// columns are widened to nvarchar(500). When FB_RelTri lacks Version, that column is added.
    /// </summary>
    private static TableExist ZENRATOR_TablesExistSql(SqlConnection Conn, DbTransaction trans = null)
    {
      TableExist res = new TableExist();
      using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(Conn))
      {
        if (trans != null)
          DBcontext.Transaction = trans;

        res.existsProfile = CheckIfTableExists(DBcontext, "FB_ProfileBlob");
        res.existsParam = CheckIfTableExists(DBcontext, "FB_Param");
        res.existsTemp = CheckIfTableExists(DBcontext, "FB_TempPools");
        res.existsRelTri = CheckIfTableExists(DBcontext, "FB_RelTri");
        res.existsUsage = CheckIfTableExists(DBcontext, "FB_UsageCounter");
        
        if (res.existsParam && DBcontext.ExecuteQuery<int>("select CHARACTER_MAXIMUM_LENGTH from [INFORMATION_SCHEMA].COLUMNS where [INFORMATION_SCHEMA].COLUMNS.TABLE_NAME = 'FB_Param' and [INFORMATION_SCHEMA].COLUMNS.COLUMN_NAME ='Key2'").SingleOrDefault() < 500)
        {
          DBcontext.ExecuteCommand("ALTER TABLE [dbo].[FB_Param] ALTER COLUMN [Key1] NVARCHAR (500) NULL");
          DBcontext.ExecuteCommand("ALTER TABLE [dbo].[FB_Param] ALTER COLUMN [Key2] NVARCHAR (500) NULL");
          DBcontext.ExecuteCommand("ALTER TABLE [dbo].[FB_Param] ALTER COLUMN [Key3] NVARCHAR (500) NULL");
          DBcontext.ExecuteCommand("ALTER TABLE [dbo].[FB_Param] ALTER COLUMN [Key4] NVARCHAR (500) NULL");
          DBcontext.ExecuteCommand("ALTER TABLE [dbo].[FB_Param] ALTER COLUMN [Key5] NVARCHAR (500) NULL");
        }
        if (res.existsRelTri && !(DBcontext.ExecuteQuery<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE  TABLE_NAME = 'FB_RelTri' AND COLUMN_NAME = 'Version'").SingleOrDefault() > 0))
        {
          DBcontext.ExecuteCommand("ALTER TABLE [dbo].[FB_RelTri] ADD [Version] INT NULL");
        }

      }
      return res;
    }

    /// <summary>
    /// True when the app has at least one row in FB_Param or FB_RelTri combined; profile blobs are
    /// not counted.
    /// </summary>
    private static bool DataExistSql(SqlConnection connection, string AppOrgID)
    {
      using (FeedbackDBDataContext DBcontext = new FeedbackDBDataContext(connection))
      {
        return DBcontext.FB_Params.Count(n => n.AppName == AppOrgID) +
               DBcontext.FB_RelTris.Count(n => n.AppName == AppOrgID) > 0;
      }
    }

    #endregion // Data Base Management
  }
}
