/*
 * Wraps one SQL Server connection and runs the ADO.NET commands that store and read documents,
 * their fields, images and fulltexts for a single application row, picked by the repository name
 * together with the repository mode stored as RepositoryType. The constructor creates the
 * connection and at once makes sure a mandant with an empty name exists. After that, most instance
 * methods open the shared connection for their own work and close it in a finally block, so one
 * call has to end before the next begins, and methods that call others do so while the connection
 * is closed. Document, image, fulltext and application writes run in RepeatableRead transactions,
 * through private helpers that take the connection and transaction as arguments. Static members
 * create schemas from embedded scripts and list application names. The import members load
 * exported text files into staging tables (with the bcp tool, row by row, or by BULK INSERT) and
 * then copy them into the real tables under new document ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using StringCollection = System.Collections.Specialized.StringCollection;

namespace DrabeTix.Art.Repository.Implementation
{
    /// <summary>
    /// prcoedure implementation for schema version 3.0
    /// </summary>
    internal sealed class DatabaseProceduresV3 : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool). CheckDisposed reads it at the start of most public methods to
        /// reject calls made after disposal.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// The one connection shared by all instance methods. It is created closed in the
        /// constructor, opened and closed around each call, and set to null by Dispose(true).
        /// </summary>
        private SqlConnection connection = null;
        /// <summary>
        /// Id of the mandant with the empty name, filled in by CreateDefaultMandant during
        /// construction. CreateApplication stores it on the new application row, and
        /// EnsureForeignKeysExist gives it to newly inserted categories.
        /// </summary>
        private int defaultMandantId = 0;

        /// <summary>
        /// Together with repositoryMode this selects the single Applications row (ApplicationName
        /// plus RepositoryType) that scopes the document queries. The constructor rejects null, so
        /// it is never null afterwards.
        /// </summary>
        private string repositoryName;
        private RepositoryMode repositoryMode;

        /// <summary>
        /// Checks the arguments, builds the closed connection and then talks to the database once,
        /// through CreateDefaultMandant, so building an instance already needs a reachable server.
        /// Only a null repository name is rejected; an empty one passes. A failure in that first
        /// call propagates out of the constructor after its transaction has been rolled back.
        /// </summary>
        public DatabaseProceduresV3(string connectionString, string repositoryName, RepositoryMode repositoryMode)
        {
            if (connectionString == null)
                throw new ArgumentNullException("connectionString", "connectionString must not be null");
            if (connectionString.Length == 0)
                throw new ArgumentOutOfRangeException("connectionString", "connectionString must not be empty");
            if (repositoryName == null)
                throw new ArgumentNullException("repositoryName", "repositoryName must not be null");

            // Creating the SqlConnection does not open it. The first network access happens in
            // CreateDefaultMandant below.
            this.connection = new SqlConnection(connectionString);

            this.repositoryName = repositoryName;
            this.repositoryMode = repositoryMode;

            // Runs last, after the fields it uses are set. Its result, the default mandant id, is
            // later used by CreateApplication and EnsureForeignKeysExist.
            this.CreateDefaultMandant();
        }

        /// <summary>
        /// Finalizer path: it passes false, so the managed connection is not touched, because it
        /// may already have been finalized. This path only marks the instance disposed.
        /// </summary>
        ~DatabaseProceduresV3()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Disposes the connection, then tells the garbage collector that the finalizer no longer
        /// needs to run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call returns at once because of the flag. With disposing true it disposes the
        /// SqlConnection and drops the reference; with false, as from the finalizer, it only sets
        /// the flag.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (this.disposed)
                return;

            if (disposing)
            {
                this.connection.Dispose();
                this.connection = null;
            }
            this.disposed = true;
        }

        /// <summary>
        /// Guard called first by most public methods. Once Dispose has run, it throws
        /// ObjectDisposedException with the object name ServerProcedures.
        /// </summary>
        private void CheckDisposed()
        {
            if (this.disposed)
                throw new ObjectDisposedException("ServerProcedures", "Some function was called on already disposed object");
        }

        #region creating and deleting the database

        /// <summary>
        /// Chooses one embedded script. Versions 1, 2 and 3 always get their full create script.
        /// For any other version, the upgrade script runs when fromVersion equals 3.0, and the full
        /// V4 script runs otherwise. For example, version 4 with fromVersion 3.0 runs the upgrade.
        /// Version 4 with fromVersion null compares false (Version's equality operator accepts
        /// null) and creates V4 from scratch.
        /// </summary>
        public static void CreateSchema(string connectionString, int version, Version fromVersion)
        {
            if (version == 1)
            {
                CreateSchema(connectionString, "DrabeTix.Art.Repository.DatabaseScripts.CreateDatabaseV1.sql");
            }
            else if (version == 2)
            {
                CreateSchema(connectionString, "DrabeTix.Art.Repository.DatabaseScripts.CreateDatabaseV2.sql");
            }
            else if (version == 3)
            {
                CreateSchema(connectionString, "DrabeTix.Art.Repository.DatabaseScripts.CreateDatabaseV3.sql");
            }
            else if (fromVersion == new Version("3.0"))
            {
                CreateSchema(connectionString, "DrabeTix.Art.Repository.DatabaseScripts.UpgradeDatabaseV3toV4.sql");
            }
            else
            {
                CreateSchema(connectionString, "DrabeTix.Art.Repository.DatabaseScripts.CreateDatabaseV4.sql");
            }
        }

        /// <summary>
        /// Loads a SQL script embedded as a manifest resource, splits it into single commands and
        /// runs them in order on a fresh connection of its own, so it needs no instance and no
        /// application row. No transaction wraps the commands: when one fails, those already run
        /// stay applied and the exception propagates.
        /// </summary>
        private static void CreateSchema(string connectionString, string resourceName)
        {
            if (connectionString == null)
                throw new ArgumentNullException("connectionString", "connectionString must not be null");
            if (connectionString.Length == 0)
                throw new ArgumentOutOfRangeException("connectionString", "connectionString must not be empty");

            // read in the SQL files trying to create all the tables
            string databaseScript = null;

            // The resource is looked up in the assembly that defines ServerProcedures, so the
            // scripts have to be embedded there under the full names passed by the public
            // overload. An unknown name gives a null stream, which the StreamReader constructor
            // rejects.
            using (Stream input = typeof(ServerProcedures).Assembly.GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(input))
                {
                    databaseScript = reader.ReadToEnd();
                }
            }

            // split the script into single commands
            StringCollection commands = SqlClientHelper.SplitGeneratedScriptIntoSingleCommands(databaseScript);

            // A single command object is reused for every statement; only its text changes, and
            // all statements run on the one opened connection.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    try
                    {
                        connection.Open();
                        // Statements run in script order, so a statement can rely on objects
                        // created by the ones before it.
                        foreach (string singleCommand in commands)
                        { 
                            command.CommandText = singleCommand;
                            command.ExecuteNonQuery();
                        }
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }

        
        /// <summary>
        /// Inserts this instance's application row, owned by the default mandant, with read-only
        /// off and a modification count of zero. When a row with the same name and mode already
        /// exists, InsertApplication throws InvalidOperationException and the rollback leaves
        /// nothing written.
        /// </summary>
        public void CreateApplication()
        {
            this.CheckDisposed();

            this.connection.Open();
            // RepeatableRead keeps the rows read inside the transaction locked until it ends.
            SqlTransaction transactionInsert = this.connection.BeginTransaction(IsolationLevel.RepeatableRead);
            try
            {
                InsertApplication(this.connection, transactionInsert, this.repositoryName, this.defaultMandantId, this.repositoryMode);
                transactionInsert.Commit();
            }
            catch
            {
                transactionInsert.Rollback();
                throw;
            }
            finally
            {
                transactionInsert.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// Removes the repository in two phases. First, each document in state active, unconfirmed
        /// or excluded is deleted through DeleteDocument, and each of those calls opens and closes
        /// the connection itself. Then, in one transaction, DropApplication removes the remaining
        /// documents of any state, with their fields, images and fulltexts, and finally the
        /// application row.
        /// </summary>
        public void DeleteApplication()
        {
            this.CheckDisposed();

            // Read before this method opens the connection, because GetAllIDsOfActiveDocuments and
            // DeleteDocument open the shared connection themselves, and an already open
            // SqlConnection cannot be opened again.
            int[] appDocIds = this.GetAllIDsOfActiveDocuments();
            foreach (int appDocId in appDocIds)
                this.DeleteDocument(appDocId);

            this.connection.Open();
            SqlTransaction transaction = this.connection.BeginTransaction(IsolationLevel.RepeatableRead);
            try
            {
                // DropApplication looks the id up again. If the application row is missing,
                // GetApplicationId throws and the transaction is rolled back.
                DropApplication(connection, transaction, this.repositoryName,this.repositoryMode);
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
            finally
            {
                transaction.Dispose();
                this.connection.Close();
            }
        }

        #endregion


        #region loading documents

        /// <summary>
        /// load all documents from the repository, the documents will not contain compiled document, fulltexts or images
        /// </summary>
        /// <param name="includeFields">include fileds in loaded documents</param>
        /// <returns></returns>
        public DocumentV3[] GetAllDocuments(bool includeFields)
        {
            // Reads every document of this repository in one query, optionally joined with its
            // fields, and groups the joined rows back into documents. It returns null, not an
            // empty array, when the repository has no documents. A missing application row makes
            // GetApplicationId throw InvalidOperationException.
            this.CheckDisposed();


            // The same command serves the application-id lookup and then the document query. The
            // @ApplicationName and @RepositoryType parameters added by GetApplicationId stay in
            // its collection beside @ApplicationID, and the document query does not refer to them.
            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            try
            {
                // Opened here because GetApplicationId calls ExecuteScalar, which needs an open
                // connection. The later Fill finds the connection open and leaves it open for the
                // finally block to close.
                this.connection.Open();

                // read application-id for the repository
                int appId = 0;
                appId = GetApplicationId(command, repositoryName,repositoryMode);
                // GetApplicationId throws when the application is missing, so this branch is taken
                // only for an application whose id is 0.
                if (appId == 0)
                    return null;

                // With fields, the LEFT OUTER JOIN returns one row per field, plus one row with
                // null field columns for a document that has no fields. Ordering by DocumentID
                // keeps each document's rows next to each other, which the grouping loop below
                // relies on.
                if (includeFields)
                    command.CommandText = @"SELECT Documents.DocumentID, Documents.Name, Documents.DocState, Documents.TemplateID, Documents.DocType, Documents.DocTypeExtraction, Documents.DocTypeFeedback, Documents.DocTypeFeedbackState, Documents.CreateDate, Documents.FeedbackDate, Documents.Version, Documents.Description, Documents.CategoryID, Documents.ApplicationID, Documents.MandantID, Documents.LastUsage, Documents.UsageCount, 
                                                 Fields.FieldName, Fields.FieldValueRaw, Fields.FieldPositionRaw, Fields.FieldValueExtraction, Fields.FieldPositionExtraction, Fields.FieldState, Fields.FieldValueFeedback, Fields.FieldPositionFeedback, Fields.FieldStateFeedback, Fields.NumberOfFeedbackOK, Fields.NumberOfFeedbackSubst, 
                                                 Fields.Description AS FieldDescription FROM Documents LEFT OUTER JOIN Fields ON Documents.DocumentID = Fields.DocumentID WHERE Documents.ApplicationID = @ApplicationID 
                                                 ORDER BY Documents.DocumentID, Fields.FieldName";
                else
                    command.CommandText =
                       @"SELECT Documents.DocumentID, Documents.Name, Documents.DocState, Documents.TemplateID, Documents.DocType, 
                        Documents.DocTypeExtraction, Documents.DocTypeFeedback, Documents.DocTypeFeedbackState, Documents.CreateDate, Documents.FeedbackDate, 
                        Documents.Version, Documents.Description, Documents.CategoryID, Documents.ApplicationID, Documents.MandantID 
                        , Documents.LastUsage, Documents.UsageCount
                        FROM Documents WHERE Documents.ApplicationID = @ApplicationID 
                        ORDER BY Documents.DocumentID";

                // Int with size 4 matches the integer ApplicationID column. The parameter is added
                // after the text is set; only the name has to match.
                SqlParameter appParameter = new SqlParameter("@ApplicationID", SqlDbType.Int, 4);
                appParameter.Value = appId;
                command.Parameters.Add(appParameter);

                DataSet dataSet = new DataSet();
                // Fill loads the whole result into memory, so every document row, and with
                // includeFields every field row, is held at once.
                adapter.Fill(dataSet, "Result");

                // No rows means no documents for this application; the caller then gets null.
                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return null;

                List<DocumentV3> docList = new List<DocumentV3>();
                // Starts at -1, before any row has been read, so the first row opens a new
                // document.
                int currentDocId = -1;
                DocumentV3 doc = null;

                for (int i = 0; i < dataSet.Tables["Result"].Rows.Count; i++)
                {
                    DataRow row = dataSet.Tables["Result"].Rows[i];
                    int docId = GetInteger(row["DocumentID"]);
                    // A new document starts whenever the id differs from the previous row's.
                    // Example: the joined rows (5, Amount), (5, Date), (8, null) give document 5
                    // with two fields and document 8 with an empty field list. The comparison only
                    // looks at the previous row, so the ORDER BY DocumentID is what keeps one
                    // document from being split in two.
                    if (docId != currentDocId)
                    {
                        currentDocId = docId;

                        doc = new DocumentV3();
                        docList.Add(doc);

                        doc.DocumentId = docId;
                        // GetInteger maps DBNull to 0 and GetDateTime maps it to null. The other
                        // columns go through the string helpers.
                        doc.Name = GetString(row["Name"]);
                        doc.State = GetString(row["DocState"]);
                        doc.TemplateId = GetInteger(row["TemplateID"]);
                        doc.DocumentType = GetString(row["DocType"]);
                        doc.ExtractionType = GetString(row["DocTypeExtraction"]);
                        doc.FeedbackType = GetString(row["DocTypeFeedback"]);
                        doc.FeedbackStateType = GetString(row["DocTypeFeedbackState"]);
                        doc.CreationDate = GetString(row["CreateDate"]);
                        doc.FeedbackDate = GetString(row["FeedbackDate"]);
                        doc.Version = GetInteger(row["Version"]);
                        doc.Description = GetString(row["Description"]);
                        doc.CategoryId = GetInteger(row["CategoryID"]);
                        doc.ApplicationId = GetInteger(row["ApplicationID"]);
                        doc.MandantId = GetInteger(row["MandantID"]);
                        doc.LastUsage = GetDateTime(row["LastUsage"]);
                        doc.UsageCount = GetInteger(row["UsageCount"]);
                    }

                    // The field part is read from every row, including the first row of each
                    // document, because in the joined result each row carries one field.
                    if (includeFields)
                    {
                        // Created on the first row of each document. With includeFields, every
                        // returned document therefore has a non-null list, which is empty when the
                        // join found no field.
                        if (doc.Fields == null)
                            doc.Fields = new List<FieldV3_2>();

                        object fieldName = row["FieldName"];
                        // A DBNull FieldName is the LEFT JOIN's marker for a document with no
                        // fields. Such a row adds the document but no field.
                        if (!Convert.IsDBNull(fieldName))
                        {
                            FieldV3_2 field = new FieldV3_2();
                            doc.Fields.Add(field);

                            field.DocumentId = GetInteger(row["DocumentID"]);
                            field.Name = GetString(fieldName);
                            field.RawValue = GetString(row["FieldValueRaw"]);
                            field.RawPosition = GetString(row["FieldPositionRaw"]);
                            field.Description = GetString(row["FieldDescription"]);
                            // Pinned is stored as text in FieldPositionFeedback, because PutFields
                            // writes bool.ToString(), so it is parsed back here. Only the raw
                            // value, raw position, description and this flag are mapped onto the
                            // field.
                            field.Pinned = GetBoolFromString(row["FieldPositionFeedback"]);
                        }
                    }
                }

                // Documents come out in ascending DocumentID order. With includeFields, each
                // document's fields are sorted by FieldName, unlike GetFields, which returns them
                // in the order they were stored.
                return docList.ToArray();
            }
            finally
            {
                // The adapter is disposed and the shared connection is closed on every path,
                // including the early returns inside the try.
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// Loads one document of this repository, including the compiled bytes and the category,
        /// application and mandant names, and optionally its fields. It returns null when the id
        /// does not exist or belongs to another application or mode.
        /// </summary>
        public DocumentV3 GetDocument(int documentId, bool includeFields)
        {
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            // The WHERE on Applications.ApplicationName and RepositoryType turns the outer join
            // with Applications into a filter, so a document of another repository is not found.
            // Categories and Mandants remain outer joins.
            command.CommandText = @"SELECT Documents.DocumentID, Documents.Name, Documents.DocState, Documents.TemplateID, Documents.DocType, Documents.DocTypeExtraction, 
                    Documents.DocTypeFeedback, Documents.DocTypeFeedbackState, Documents.CreateDate, Documents.FeedbackDate, Documents.Version, Documents.Description, 
                    Documents.CategoryID, Documents.ApplicationID, Documents.MandantID, Documents.Compiled, Documents.LastUsage, Documents.UsageCount, Categories.CategoryName, Applications.ApplicationName, 
                    Mandants.MandantName FROM Documents LEFT OUTER JOIN Categories 
                    ON Categories.CategoryID      = Documents.CategoryID LEFT OUTER JOIN Applications 
                    ON Applications.ApplicationID = Documents.ApplicationID LEFT OUTER JOIN Mandants 
                    ON Mandants.MandantID         = Documents.MandantID WHERE Documents.DocumentID = @DocumentID 
                    AND Applications.ApplicationName = @ApplicationName AND Applications.RepositoryType = @RepositoryType";

            SqlParameter docParameter = new SqlParameter("@DocumentID", SqlDbType.Int);
            docParameter.Value = documentId;
            command.Parameters.Add(docParameter);

            SqlParameter appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
            appParameter.Size = 256;
            appParameter.Value = repositoryName;
            command.Parameters.Add(appParameter);

            SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
            repositoryTypeParameter.Value = (int)repositoryMode;
            command.Parameters.Add(repositoryTypeParameter);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            // Set when the stored UsageCount is NULL. The repair runs only after the connection
            // has been closed, because ResetUsageCounters opens it itself.
            bool resetCounters = false;
            DocumentV3 doc = new DocumentV3();
            try
            {
                this.connection.Open();

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");

                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return null;

                // The first row is taken; a document id matches at most one Documents row.
                DataRow row = dataSet.Tables["Result"].Rows[0];

                doc.DocumentId = GetInteger(row["DocumentID"]);
                doc.Name = GetString(row["Name"]);
                doc.State = GetString(row["DocState"]);
                doc.TemplateId = GetInteger(row["TemplateID"]);
                doc.DocumentType = GetString(row["DocType"]);
                doc.ExtractionType = GetString(row["DocTypeExtraction"]);
                doc.FeedbackType = GetString(row["DocTypeFeedback"]);
                doc.FeedbackStateType = GetString(row["DocTypeFeedbackState"]);
                doc.CreationDate = GetString(row["CreateDate"]);
                doc.FeedbackDate = GetString(row["FeedbackDate"]);
                doc.Version = GetInteger(row["Version"]);
                doc.Description = GetString(row["Description"]);
                doc.CategoryId = GetInteger(row["CategoryID"]);
                doc.ApplicationId = GetInteger(row["ApplicationID"]);
                doc.MandantId = GetInteger(row["MandantID"]);
                doc.CategoryName = GetString(row["CategoryName"]);
                doc.ApplicationName = GetString(row["ApplicationName"]);
                doc.MandantName = GetString(row["MandantName"]);
                // Compiled is a column that GetAllDocuments does not read. GetBytes returns an
                // empty array only for a null reference.
                doc.Compiled = GetBytes(row["Compiled"]);
                doc.LastUsage = GetDateTime(row["LastUsage"]);
                doc.UsageCount = GetInteger(row["UsageCount"]);
                // A NULL UsageCount cannot be raised by UpdateUsageCounters, because NULL + 1 is
                // NULL in SQL, so such a document is marked for a reset to 0. The returned object
                // already shows 0, because GetInteger maps DBNull to 0.
                if (row["UsageCount"] is System.DBNull)
                {
                    resetCounters = true;
                }

                // GetFields runs while this method holds the connection open. GetFields does not
                // open the connection itself, so the nesting works.
                if (includeFields)
                    doc.Fields = GetFields(documentId);
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }

            // Runs after the finally block has closed the connection. An exception thrown earlier
            // skips this step and leaves the counter NULL.
            if (resetCounters)
            {
                ResetUsageCounters(documentId);
            }
            return doc;
        }

        /// <summary>
        /// Reads only the Name column. Unlike GetDocument, it does not limit the id to this
        /// repository's application. It returns null when no row has the id.
        /// </summary>
        public string GetDocumentName(int documentId)
        {
            this.CheckDisposed();

            var command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            // Only the id filters the row; the name and mode of this instance play no part here.
            command.CommandText = "SELECT Documents.Name FROM Documents WHERE Documents.DocumentID = @DocumentID";

            var docParameter = new SqlParameter("@DocumentID", SqlDbType.Int);
            docParameter.Value = documentId;
            command.Parameters.Add(docParameter);

            var adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            try
            {
                this.connection.Open();

                var dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");

                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return null;

                DataRow row = dataSet.Tables["Result"].Rows[0];

                return GetString(row["Name"]);
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// Renames a document by id without checking the repository or the disposal state. The
        /// affected-row count is not read, so an id that matches no row raises no error.
        /// </summary>
        public void SetDocumentName(int documentId, string docName)
        {
            try
            {
                this.connection.Open();

                using (var command = this.connection.CreateCommand())
                {
                    command.Connection = this.connection;
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText =
                        @"
                            UPDATE [Documents]
                            SET [Name] = @Name
                            WHERE DocumentID = @DocumentID;";

                    var nameParameter = new System.Data.SqlClient.SqlParameter("@Name", System.Data.SqlDbType.Text);
                    nameParameter.Value = docName;
                    command.Parameters.Add(nameParameter);

                    var docIdParameter = new System.Data.SqlClient.SqlParameter("@DocumentID", System.Data.SqlDbType.Int);
                    docIdParameter.Value = documentId;
                    command.Parameters.Add(docIdParameter);

                    // One UPDATE, run outside any transaction, on the connection opened above.
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                this.connection.Close();
            }
        }

        /// <summary>
        /// Returns the fields of one document, in the order PutFields wrote them, because
        /// NumberOfFeedbackSubst holds each field's list index. A document with no fields, or an
        /// unknown id, gives an empty list, never null. The query is not limited to this
        /// repository.
        /// </summary>
        public List<FieldV3_2> GetFields(int documentId)
        {
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            command.CommandText = @"SELECT Fields.DocumentID, Fields.FieldName, Fields.FieldValueRaw, Fields.FieldPositionRaw, Fields.FieldValueExtraction, Fields.FieldPositionExtraction, Fields.FieldState, Fields.FieldValueFeedback, Fields.FieldPositionFeedback, Fields.FieldStateFeedback, Fields.NumberOfFeedbackOK, Fields.NumberOfFeedbackSubst, Fields.Description FROM Fields WHERE Fields.DocumentID = @DocumentID ORDER BY Fields.NumberOfFeedbackSubst";

            SqlParameter docParameter = new SqlParameter("@DocumentID", SqlDbType.Int);
            docParameter.Value = documentId;
            command.Parameters.Add(docParameter);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;
            // The connection is not opened here. SqlDataAdapter.Fill opens a closed connection and
            // closes it again, and it leaves an already open one open, as when GetDocument calls
            // this method.
            try
            {
                List<FieldV3_2> fieldList = new List<FieldV3_2>();

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");
                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return fieldList;

                int fieldCount = dataSet.Tables["Result"].Rows.Count;
                for (int i = 0; i < fieldCount; i++)
                {
                    DataRow row = dataSet.Tables["Result"].Rows[i];
                    FieldV3_2 field = new FieldV3_2();
                    field.DocumentId = GetInteger(row["DocumentID"]);
                    field.Name = GetString(row["FieldName"]);
                    field.RawValue = GetString(row["FieldValueRaw"]);
                    field.RawPosition = GetString(row["FieldPositionRaw"]);
                    field.Description = GetString(row["Description"]);
                    field.Pinned = GetBoolFromString(row["FieldPositionFeedback"]);
                    fieldList.Add(field);
                }
                return fieldList;
            }
            finally
            {
                adapter.Dispose();
            }
        }
        #endregion

        #region nonquery private helper

        /// <summary>
        /// put document into repository without checking preconditions
        /// </summary>
        /// <param name="document">document to put into repository; the document id will be set upon success</param>
        /// <param name="images">images to put per document</param>
        /// <param name="fulltexts">fulltexts to put per document</param>
        /// <returns>the document id of the document put into repository; 0 if not successful</returns>
        public int PutDocument(DocumentV3 document, ImageV3[] images, FulltextV3[] fulltexts)
        {
            // Writes the document, its images and its fulltexts in one transaction and returns the
            // document id; that id is new when the document did not exist in this repository. A
            // SqlException with number 1205 is retried after 100 ms, for up to five attempts in
            // all. Any other exception, or a deadlock on the fifth attempt, propagates after
            // rollback. images must not be null, and a non-null fulltexts array needs an entry,
            // which may be null, for every image.
            this.CheckDisposed();

            // try loop for external deadlock exception exceptions (due to e.g. backups on the data base systems)
            const int MAX_TRY_COUNT = 5;
            for (int i = 0; i < MAX_TRY_COUNT; i++)
            {
                // try to put document into repository
                try
                {
                    // Each attempt opens the connection and starts a fresh transaction. The inner
                    // finally closes the connection again, so the next attempt can open it.
                    this.connection.Open();
                    SqlTransaction transactionInsert = this.connection.BeginTransaction(IsolationLevel.RepeatableRead);
                    try
                    {
                        // Runs first, so that document.DocumentId holds the final id, which the
                        // image and fulltext rows below take over.
                        PutDocumentInternal(document, this.connection, transactionInsert);
                        // The loop counter is a short because it is stored as the image and
                        // fulltext index. Each image's index is overwritten with its position, so
                        // images passed as [a, b, c] are stored with indexes 0, 1 and 2.
                        for (short imgCount = 0; imgCount < images.Length; imgCount++)
                        {
                            ImageV3 image = images[imgCount];
                            image.documentId = document.documentId;
                            image.imageIndex = imgCount; // update the image index if not precalculated
                            this.AppendImageInternal(image, this.connection, transactionInsert);
                            // Fulltexts are paired with images by position: fulltexts[i] belongs
                            // to images[i], and a null entry means that image has no fulltext.
                            // Entries beyond the number of images are never written.
                            if (fulltexts != null)
                            {
                                FulltextV3 fulltext = fulltexts[imgCount];
                                if (fulltext != null)
                                {
                                    fulltext.documentId = document.documentId;
                                    fulltext.fulltextIndex = imgCount; // update the image index if not precalculated
                                    this.AppendFulltextInternal(fulltext, this.connection, transactionInsert);
                                }
                            }
                        }
                        // Commits the document row, fields, images and fulltexts together; nothing
                        // of this attempt is visible to others before this point.
                        transactionInsert.Commit();
                    }
                    catch
                    {
                        // Rollback undoes the document row, fields, images and fulltexts together.
                        // The exception is rethrown so the outer catch can decide whether to
                        // retry.
                        transactionInsert.Rollback();
                        throw;
                    }
                    finally
                    {
                        transactionInsert.Dispose();
                        this.connection.Close();
                    }
                    // Reached only after a successful commit; the finally above has already closed
                    // the connection.
                    return document.DocumentId;
                }
                catch(SqlException e)
                {
                    // throw if tried to often
                    if (i+1 == MAX_TRY_COUNT)
                        throw;

                    // on external deadlock try again after some msecs
                    if (e.Number == 1205) // 1205 = deadlock
                    {
                        // The short pause gives the competing transaction time to finish before
                        // the whole write is tried again from the start.
                        System.Threading.Thread.Sleep(100);
                        continue;
                    }

                    // otherwise throw
                    throw;
                }
            }

            //should never happen, but silent compiler does not recognize this
            return -1;
        }

        /// <summary>
        /// delete the document (including fields, images and fulltexts) from the repository
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public bool DeleteDocument(int documentId)
        {
            // Deletes one document and its fulltexts, images and fields in a single batch, but
            // only when the document belongs to this repository's application and mode. It returns
            // true when the batch deleted at least one row.
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            // The IF EXISTS guard joins Documents with Applications, so an id from another
            // repository deletes nothing. Child rows go first and the document row last, so no
            // cascade is relied on.
            command.CommandText = @"IF EXISTS(SELECT Applications.ApplicationID 
                        FROM Applications inner join Documents on Applications.ApplicationID = Documents.ApplicationID  
                        WHERE Applications.ApplicationName = @ApplicationName AND Applications.RepositoryType = @RepositoryType AND Documents.DocumentID = @DocumentID)
                        BEGIN DELETE FROM Fulltexts WHERE Fulltexts.DocumentID = @DocumentID; DELETE FROM Images WHERE Images.DocumentID = @DocumentID; DELETE FROM Fields WHERE Fields.DocumentID = @DocumentID; DELETE FROM Documents WHERE Documents.DocumentID = @DocumentID; END";

            SqlParameter docParameter = new SqlParameter("@DocumentID", SqlDbType.Int);
            docParameter.Value = documentId;
            command.Parameters.Add(docParameter);

            SqlParameter appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
            appParameter.Size = 256;
            appParameter.Value = repositoryName;
            command.Parameters.Add(appParameter);

            SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
            repositoryTypeParameter.Value = (int)repositoryMode;
            command.Parameters.Add(repositoryTypeParameter);

            try
            {
                this.connection.Open();
                // When the guard fails, no DELETE runs and the count is not positive, which gives
                // false. An existing document yields a positive total, which gives true.
                int count = command.ExecuteNonQuery();
                return count > 0;
            }
            finally
            {
                this.connection.Close();
            }
        }

        /// <summary>
        /// Lists the ids of one table in ascending order. Applications, categories and mandants are
        /// listed across the whole database; documents only for this repository. An empty table
        /// yields an empty array, not null.
        /// </summary>
        public int[] GetAllIDsForTable(Table table)
        {
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;

            switch (table)
            {
                case Table.Application:
                    command.CommandText = "SELECT Applications.ApplicationID FROM Applications ORDER BY Applications.ApplicationID";
                    break;
                case Table.Category:
                    command.CommandText = "SELECT Categories.CategoryID FROM Categories ORDER BY Categories.CategoryID";
                    break;
                case Table.Document:
                    // Only the document case is scoped to this repository, so only it needs the
                    // name and mode parameters.
                    command.CommandText =
                                @"SELECT Documents.DocumentID FROM Documents inner join Applications 
                                                                    on Documents.ApplicationID = Applications.ApplicationID 
                                                                    where ApplicationName = @ApplicationName  AND Applications.RepositoryType = @RepositoryType
                                                                    ORDER BY Documents.DocumentID ";
                    SqlParameter appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
                    appParameter.Size = 256;
                    appParameter.Value = repositoryName;
                    command.Parameters.Add(appParameter);

                    SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
                    repositoryTypeParameter.Value = (int)repositoryMode;
                    command.Parameters.Add(repositoryTypeParameter);
                    break;
                case Table.Mandant:
                    command.CommandText = "SELECT Mandants.MandantID FROM Mandants ORDER BY Mandants.MandantID";
                    break;
                // Any Table value not listed above throws before the connection is opened.
                default:
                    throw new ArgumentOutOfRangeException("table", "Invalid value");
            }

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            try
            {
                this.connection.Open();

                DataSet dataset = new DataSet();
                adapter.Fill(dataset, "Result");

                if (dataset.Tables["Result"] == null || dataset.Tables["Result"].Rows.Count == 0)
                    return new int[0];

                int numRows = dataset.Tables["Result"].Rows.Count;
                int[] idList = new int[numRows];

                for (int i = 0; i < numRows; i++)
                {
                    DataRow row = dataset.Tables["Result"].Rows[i];
                    // The first column is cast straight to int, matching the integer id columns.
                    idList[i] = (int)row[0];
                }

                return idList;
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// Returns, in ascending order, the ids of this repository's documents whose state is
        /// active, unconfirmed or excluded. It returns an empty array, not null, when none match.
        /// </summary>
        public int[] GetAllIDsOfActiveDocuments()
        {
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            try
            {
                this.connection.Open();

                // read application-id for the repository
                int appId = 0;
                // The application id is read on this same command first. GetApplicationId leaves
                // its two parameters on the command, and the state query does not refer to them.
                appId = GetApplicationId(command, repositoryName,repositoryMode);
                if (appId == 0)
                    return new int[0];

                // Only these three literal states count. Documents in any other state, including
                // extended, are left out here, and so also by GetFieldValues, GetFieldStatistic
                // and the first phase of DeleteApplication.
                command.CommandText = @"SELECT Documents.DocumentID FROM Documents WHERE Documents.ApplicationID = @ApplicationID 
                AND (Documents.DocState = 'active' OR Documents.DocState = 'unconfirmed' OR Documents.DocState = 'excluded') 
                ORDER BY Documents.DocumentID";

                SqlParameter appParameter = new SqlParameter("@ApplicationID", SqlDbType.Int, 4);
                appParameter.Value = appId;
                command.Parameters.Add(appParameter);

                DataSet dataset = new DataSet();
                adapter.Fill(dataset, "Result");

                if (dataset.Tables["Result"] == null || dataset.Tables["Result"].Rows.Count == 0)
                    return new int[0];

                int numRows = dataset.Tables["Result"].Rows.Count;
                int[] idList = new int[numRows];

                for (int i = 0; i < numRows; i++)
                {
                    DataRow row = dataset.Tables["Result"].Rows[i];
                    idList[i] = (int)row[0];
                }

                return idList;
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// get the names of all known applications
        /// </summary>
        /// <param name="connectionString">the database connection</param>
        /// <returns>all know application names</returns>
        internal static string[] GetAllApplicationNames(string connectionString, RepositoryMode repositoryMode)
        {
            // Static, so it needs no instance and no application row. It opens its own connection
            // and returns all application names for the given mode, sorted by name, or an empty
            // array.
            if (connectionString == null)
                throw new ArgumentNullException("connectionString", "connectionString must not be null");
            if (connectionString.Length == 0)
                throw new ArgumentOutOfRangeException("connectionString", "connectionString must not be empty");

            // The using blocks dispose the command and connection, and the finally also closes the
            // connection; closing twice has no further effect.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"SELECT Applications.ApplicationName FROM Applications WHERE Applications.RepositoryType = @RepositoryType ORDER BY Applications.ApplicationName";
                    SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
                    repositoryTypeParameter.Value = (int)repositoryMode;
                    command.Parameters.Add(repositoryTypeParameter);

                    SqlDataAdapter adapter = new SqlDataAdapter();
                    adapter.SelectCommand = command;

                    try
                    {
                        connection.Open();

                        DataSet dataset = new DataSet();
                        adapter.Fill(dataset, "Result");

                        if (dataset.Tables["Result"] == null || dataset.Tables["Result"].Rows.Count == 0)
                            return new string[0];

                        int numRows = dataset.Tables["Result"].Rows.Count;
                        string[] result = new string[numRows];

                        for (int i = 0; i < numRows; i++)
                        {
                            DataRow row = dataset.Tables["Result"].Rows[i];
                            result[i] = (string)row[0];
                        }

                        return result;
                    }
                    finally
                    {
                        adapter.Dispose();
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// get the number of stored documents
        /// </summary>
        /// <returns>number of stored documents</returns>
        public int GetDocumentCount()
        {
            // Counts all documents of this repository, whatever their state, so the result can be
            // larger than the number of ids GetAllIDsOfActiveDocuments returns. A missing
            // application throws instead of giving 0.
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;

            try
            {
                this.connection.Open();

                // read application-id for the repository
                int appId = 0;
                appId = GetApplicationId(command, repositoryName,repositoryMode);
                if (appId == 0)
                    return 0;

                command.CommandText = "SELECT COUNT(*) FROM Documents WHERE Documents.ApplicationID = @ApplicationID";

                SqlParameter appParameter = new SqlParameter("@ApplicationID", SqlDbType.Int, 4);
                appParameter.Value = appId;
                command.Parameters.Add(appParameter);

                // COUNT(*) always yields exactly one int value, so ExecuteScalar does not return
                // null here.
                return (int)command.ExecuteScalar();
            }
            finally
            {
                this.connection.Close();
            }
        }

        /// <summary>
        /// clear  all tables in the database, the database itself is left intact
        /// </summary>
        public void ClearAllTables()
        {
            // Deletes this repository's documents, with their fulltexts, images and fields, in one
            // batch. It keeps the Applications row and its flags, as well as mandants and
            // categories. No transaction wraps the four deletes.
            this.CheckDisposed();

            using (SqlCommand command = this.connection.CreateCommand())
            {
                command.Connection = this.connection;
                command.CommandType = CommandType.Text;

                try
                {
                    this.connection.Open();

                    // we need to delete manually because there are no relations defined on the database which would trigger the delete cascading

                    string deleteTextToExecute = @"
                    DELETE FROM [Fulltexts] WHERE DocumentID in (Select DocumentID from Documents inner join Applications 
                                                                    on Documents.ApplicationID = Applications.ApplicationID 
                                                                    where ApplicationName = @ApplicationName  AND Applications.RepositoryType = @RepositoryType);
                    DELETE FROM [Images] WHERE DocumentID in (Select DocumentID from Documents inner join Applications 
                                                                    on Documents.ApplicationID = Applications.ApplicationID 
                                                                    where ApplicationName = @ApplicationName  AND Applications.RepositoryType = @RepositoryType);
                    DELETE FROM [Fields] WHERE DocumentID in (Select DocumentID from Documents inner join Applications 
                                                                    on Documents.ApplicationID = Applications.ApplicationID 
                                                                    where ApplicationName = @ApplicationName  AND Applications.RepositoryType = @RepositoryType);
                    DELETE FROM [Documents] WHERE ApplicationID in (Select ApplicationID from Applications 
                                                                    where ApplicationName = @ApplicationName  AND Applications.RepositoryType = @RepositoryType)";

                    command.CommandTimeout = 300; // possibly the delete could take longer (in time critical situation e.g. delete operation about 3 mins)

                    SqlParameter appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
                    appParameter.Size = 256;
                    appParameter.Value = repositoryName;
                    command.Parameters.Add(appParameter);

                    SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
                    repositoryTypeParameter.Value = (int)repositoryMode;
                    command.Parameters.Add(repositoryTypeParameter);

                    // The four DELETE statements run as one batch sharing the two parameters.
                    // Child tables are emptied before Documents, so their subqueries still find
                    // the documents being removed.
                    command.CommandText = deleteTextToExecute;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    this.connection.Close();
                }
            }
        }
        #endregion

        #region blobs: images and fulltext

        /// <summary>
        /// get read only flag of the application
        /// </summary>
        /// <returns></returns>
        public bool GetReadOnly()
        {
            // Reads IsReadOnly of this repository's application row. When no row exists, it
            // returns false instead of throwing.
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            command.CommandText = @"SELECT IsReadOnly FROM Applications WHERE ApplicationName = @ApplicationName AND Applications.RepositoryType = @RepositoryType";
            SqlParameter appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
            appParameter.Size = 256;
            appParameter.Value = repositoryName;
            command.Parameters.Add(appParameter);

            SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
            repositoryTypeParameter.Value = (int)repositoryMode;
            command.Parameters.Add(repositoryTypeParameter);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;
            try
            {
                this.connection.Open();

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");
                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return false;

                else
                    return (bool)dataSet.Tables["Result"].Rows[0][0];
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }

        }

        /// <summary>
        /// change read only flag for an application
        /// </summary>
        /// <param name="readOnly">new read only state</param>
        public bool SetReadOnly(bool readOnly)
        {
            // Flips IsReadOnly only when it currently has the other value, and returns whether
            // exactly one row changed. Example: SetReadOnly(true) on a writable repository returns
            // true. A second SetReadOnly(true) then returns false, because the WHERE clause no
            // longer matches.
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            if (readOnly)
                command.CommandText = "Update Applications SET IsReadOnly = 1 WHERE ApplicationName = @ApplicationName AND RepositoryType = @RepositoryType AND IsReadOnly = 0";
            else
                command.CommandText = "Update Applications SET IsReadOnly = 0 WHERE ApplicationName = @ApplicationName AND RepositoryType = @RepositoryType AND IsReadOnly = 1";
            
            SqlParameter appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
            appParameter.Size = 256;
            appParameter.Value = repositoryName;
            command.Parameters.Add(appParameter);

            SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
            repositoryTypeParameter.Value = (int)repositoryMode;
            command.Parameters.Add(repositoryTypeParameter);

            try
            {
                this.connection.Open();
                int count = command.ExecuteNonQuery();
                return (count == 1);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                command.Dispose();
                this.connection.Close();
            }
        }
        
        /// <summary>
        /// get modification count for metadata; each time the contents of the metadata gets changed (by 
        /// creating/deleting classes or modifying documents) the counter will be incremented; It can be used by the 
        /// caller to see if some inverted index must be rebuild.
        /// </summary>
        /// <returns></returns>
        public int GetModificationCount()
        {
            // Returns ModificationCount of this repository's application, or 0 when no row exists.
            // The stored procedure called by ChangeFieldValue raises this count, and the import
            // scripts set it to a random value.
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            command.CommandText = @"SELECT ModificationCount FROM Applications WHERE ApplicationName = @ApplicationName AND RepositoryType = @RepositoryType";
            SqlParameter appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
            appParameter.Size = 256;
            appParameter.Value = repositoryName;
            command.Parameters.Add(appParameter);

            SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
            repositoryTypeParameter.Value = (int)repositoryMode;
            command.Parameters.Add(repositoryTypeParameter);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;
            try
            {
                this.connection.Open();

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");
                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return 0;
                else
                    return (int)dataSet.Tables["Result"].Rows[0][0];
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// changes the values of the fields with given name in given documents
        /// </summary>
        /// <param name="documentIds"></param>
        /// <param name="fieldName">this name has to exist in this database!</param>
        /// <param name="newFieldValue"></param>
        /// <returns></returns>
        public int ChangeFieldValue(int[] documentIds, string fieldName, string newFieldValue)
        {
            // Sets one field's raw value in each listed document and returns how many field rows
            // changed. After each document whose update touched at least one row,
            // sp_IncrementRepositoryModificationCount is called once for this application. A
            // missing application makes GetApplicationId throw before any update runs.
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = System.Data.CommandType.Text;

            // The @DocumentID parameter is created once, and only its value changes per document;
            // the field name and value parameters are shared by all the updates.
            SqlParameter paramDocumentId = new SqlParameter("@DocumentID", SqlDbType.Int);
            command.Parameters.Add(paramDocumentId);

            SqlParameter paramFieldname = new SqlParameter("@FieldName", SqlDbType.NVarChar);
            paramFieldname.Value = fieldName;
            command.Parameters.Add(paramFieldname);

            SqlParameter paramFieldValue = new SqlParameter("@FieldValueRaw", SqlDbType.NVarChar);
            paramFieldValue.Value = newFieldValue;
            command.Parameters.Add(paramFieldValue);

            // A second command on the same connection, prepared before the connection is opened
            // and run once per changed document.
            SqlCommand commandIncrementModificationCount = this.connection.CreateCommand();
            commandIncrementModificationCount.Connection = this.connection;
            commandIncrementModificationCount.CommandType = System.Data.CommandType.StoredProcedure;
            commandIncrementModificationCount.CommandText = "sp_IncrementRepositoryModificationCount";

            SqlParameter paramApplicationId = new SqlParameter("@ApplicationID", SqlDbType.NVarChar);
            commandIncrementModificationCount.Parameters.Add(paramApplicationId);

            int numModifications = 0;
            try
            {
                this.connection.Open();

                // read application-id for the repository
                using (var commandFindApplicationId = new SqlCommand())
                {
                    commandFindApplicationId.Connection = this.connection;
                    // The lookup uses a command of its own, so the name and mode parameters that
                    // GetApplicationId adds do not end up on the update command or the procedure
                    // command.
                    int appId = GetApplicationId(commandFindApplicationId, repositoryName,repositoryMode);
                    paramApplicationId.Value = appId;
                }

                // try to change field for each given document, count successfull changes
                foreach (int documentId in documentIds)
                {
                    paramDocumentId.Value = documentId;

                    command.CommandText = "UPDATE Fields SET FieldValueRaw = @FieldValueRaw WHERE Fields.DocumentID = @DocumentID AND Fields.FieldName = @FieldName";
                    try
                    {
                        int tempNumModification = command.ExecuteNonQuery();
                        // Documents without the field, and unknown ids, change 0 rows; they
                        // neither add to the total nor raise the counter. Example: for ids [4, 9,
                        // 11] where only 4 and 11 hold the field, the method returns 2 and the
                        // counter is raised twice.
                        if (tempNumModification > 0)
                        {
                            numModifications += tempNumModification;
                            // mutating operation -> increment counter

                            try
                            {
                                commandIncrementModificationCount.ExecuteNonQuery();
                            }
                            catch (System.Exception)
                            {
                                throw;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }
            finally
            {
                command.Dispose();
                this.connection.Close();
            }

            // Returned after the finally has closed the connection. No transaction is used, so
            // when a later update throws, the documents changed before it stay changed.
            return numModifications;
        }

        /// <summary>
        /// Counts the field rows of one document by id, without checking disposal or the
        /// repository. The connection is opened and closed here.
        /// </summary>
        public int GetFieldCount(int documentId)
        {
            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandText = "SELECT COUNT(*) FROM Fields WHERE Fields.DocumentID = @DocumentID";
            command.CommandType = CommandType.Text;

            SqlParameter param = new SqlParameter("@DocumentID", SqlDbType.Int, 4);
            param.Value = documentId;
            command.Parameters.Add(param);
            try
            {
                connection.Open();

                return (int)command.ExecuteScalar();
            }
            finally
            {
                this.connection.Close();
                command.Dispose();
            }
        }

        /// <summary>
        /// for each document id its field value that belongs to the field name
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public Dictionary<Int32, String> GetFieldValues(String fieldName)
        {
            // Maps each active document id of this repository to its raw value of the named field;
            // documents lacking the field are absent. With no active documents, it returns an
            // empty dictionary without running the field query.
            this.CheckDisposed();

            // build an extra condition if user specified names
            string extraCondition = string.Empty;
            // Called before this method opens the connection, because it calls
            // GetAllIDsOfActiveDocuments, which opens and closes the shared connection itself.
            extraCondition = GetFieldStatisticsExtraCondition();
            if (extraCondition == null)
                return new Dictionary<int, string>();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            // The appended condition is built only from integer ids, and the field name travels as
            // a parameter.
            command.CommandText = "SELECT Fields.DocumentID, Fields.FieldValueRaw FROM Fields WHERE Fields.FieldName = @FieldName" + extraCondition;
            SqlParameter paramFieldName = new SqlParameter("@FieldName", SqlDbType.NVarChar);
            paramFieldName.Value = fieldName;
            command.Parameters.Add(paramFieldName);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            Dictionary<Int32, String> result = new Dictionary<Int32, String>();

            try
            {
                this.connection.Open();

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");
                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return result;

                foreach (DataRow dataRow in dataSet.Tables["Result"].Rows)
                {
                    Int32 documentId = GetInteger(dataRow["DocumentID"]);
                    String fieldValue = GetString(dataRow["FieldValueRaw"]);

                    // Dictionary.Add throws ArgumentException on a repeated key, so a document
                    // that holds two rows with this field name makes the whole call fail.
                    result.Add(documentId, fieldValue);
                }

                return result;
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// statistic value per field value, calculated from the repository. Idea: fetch values via database SQL and transmitt them for evaluation in ARTClient
        /// </summary>
        /// <param name="fieldName">field to consider -> possible values per document</param>
        /// <returns>maps the field value to the number of documents containing this field value</returns>
        public Dictionary<String,Int32> GetFieldStatistic(String fieldName)
        {
            // Counts, over this repository's active documents, how many field rows hold each raw
            // value of the named field. Example: the values A, A and B give {A: 2, B: 1}. With no
            // active documents, the result is an empty dictionary.
            this.CheckDisposed();

            string extraCondition = " ";
            extraCondition = GetFieldStatisticsExtraCondition();
            if (extraCondition == null)
                return new Dictionary<string, int>();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            // The extra condition ends with a closing parenthesis, so GROUP BY can follow it
            // directly without a space. COUNT(Fields.FieldValueRaw) counts only non-null values.
            command.CommandText = "SELECT Fields.FieldValueRaw, COUNT(Fields.FieldValueRaw) AS Occurrence FROM Fields WHERE Fields.FieldName = @FieldName" 
                + extraCondition + "GROUP BY Fields.FieldValueRaw";
            SqlParameter paramFieldName = new SqlParameter("@FieldName", SqlDbType.NVarChar);
            paramFieldName.Value = fieldName;
            command.Parameters.Add(paramFieldName);
            
            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            Dictionary<String,Int32> result = new Dictionary<String,Int32>();

            try
            {
                this.connection.Open();

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");
                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return result;

                foreach (DataRow dataRow in dataSet.Tables["Result"].Rows)
                {
                    String fieldValue = GetString(dataRow["FieldValueRaw"]);
                    Int32 occurence = GetInteger(dataRow["Occurrence"]);

                    // Each raw value appears once after GROUP BY, so Add receives distinct keys.
                    result.Add(fieldValue, occurence);
                }

                return result;
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// Builds an IN clause listing every active document id of this repository, or returns null
        /// when there is none; both callers turn null into an empty result. Example: the ids [3, 7,
        /// 12] give " AND Fields.DocumentID IN (3, 7, 12)". The list grows with the repository and
        /// is sent as part of one SQL text.
        /// </summary>
        private String GetFieldStatisticsExtraCondition()
        {
            int[] activeDocumentIds = this.GetAllIDsOfActiveDocuments();
            if(activeDocumentIds.Length == 0)
                return null;

            // build extra condition with all ids of valid documents
            StringBuilder stringBuilderExtraCondition = new StringBuilder();
            stringBuilderExtraCondition.Append(" AND Fields.DocumentID IN (");
            for(int i = 0; i < activeDocumentIds.Length; i++)
            {
                stringBuilderExtraCondition.Append(activeDocumentIds[i].ToString());
                // A separator follows every id except the last.
                if(i < activeDocumentIds.Length - 1)
                    stringBuilderExtraCondition.Append(", ");
            }
            stringBuilderExtraCondition.Append(")");

            return stringBuilderExtraCondition.ToString();
        }


        /// <summary>
        /// checks whether the document id exists
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="transaction"></param>
        /// <param name="documentId"></param>
        /// <returns></returns>
        private bool DocumentExists(SqlConnection connection, SqlTransaction transaction, Int32 documentId)
        {

            // Checks existence on the caller's open connection and inside the caller's
            // transaction, so a document inserted earlier in the same transaction, as in
            // PutDocument, is found. A document id belonging to another application counts as
            // missing.
            SqlCommand cmd = connection.CreateCommand();
            cmd.Connection = connection;
            cmd.Transaction = transaction;
            try
            {
                // read application-id for the repository
                int appId = 0;
                // The lookup and the check share one command. The application-id parameters stay
                // on it while @DocumentID and @ApplicationID are added for the second query.
                appId = GetApplicationId(cmd, repositoryName,repositoryMode);
                if (appId == 0)
                    return false;

                // The IF EXISTS ... SELECT 1 ELSE SELECT 0 batch always returns one int, so
                // ExecuteScalar is not null and the cast to int holds.
                cmd.CommandText = "IF EXISTS (SELECT Documents.DocumentID FROM Documents WHERE Documents.DocumentID = @DocumentID AND Documents.ApplicationID = @ApplicationID) SELECT 1 ELSE SELECT 0";
                cmd.CommandType = CommandType.Text;

                SqlParameter paramDocId = new SqlParameter("@DocumentID", SqlDbType.Int, 4);
                paramDocId.Value = documentId;
                cmd.Parameters.Add(paramDocId);

                SqlParameter paramAppId = new SqlParameter("@ApplicationID", SqlDbType.Int, 4);
                paramAppId.Value = appId;
                cmd.Parameters.Add(paramAppId);

                return ((int)cmd.ExecuteScalar() == 1);
            }
            finally
            {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Opens the shared connection, runs the check without a transaction and closes the
        /// connection again. It returns false for ids of other repositories.
        /// </summary>
        public bool DocumentExists(int documentId)
        {

            this.CheckDisposed();

            this.connection.Open();
            try
            {
                return this.DocumentExists(this.connection, null, documentId);
            }
            
            finally
            {
                this.connection.Close();
            }
        }


        /// <summary>
        /// returns the number of saved image in this database
        /// </summary>
        /// <returns>the number of saved image data</returns>
        public int GetImageCount(int documentId)
        {
            // Counts the image rows of a document by id, without a disposal check and without
            // limiting the count to this repository.
            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandText = "SELECT COUNT(*) FROM Images WHERE Images.DocumentID = @DocumentID";
            command.CommandType = CommandType.Text;

            SqlParameter param = new SqlParameter("@DocumentID", SqlDbType.Int, 4);
            param.Value = documentId;
            command.Parameters.Add(param);

            try
            {
                connection.Open();

                int numImage = (int)command.ExecuteScalar();
                return numImage;
            }
            finally
            {
                this.connection.Close();
                command.Dispose();
            }
        }

        /// <summary>
        /// returns the correspond image data by given image index
        /// </summary>
        /// <param name="imageIndex">image index of requested image data </param>
        /// <returns>reqested image data</returns>
        public ImageV3 GetImage(int documentId, int imageIndex)
        {
            // Loads the image with the given document id and index, or returns null when there is
            // none. GetShort unboxes ImageIndex as a short, so the column has to arrive as a
            // smallint.
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT Images.DocumentID, Images.ImageIndex, Images.Guid, Images.Name, Images.Type, Images.Image FROM Images WHERE Images.DocumentID = @DocumentID AND Images.ImageIndex = @ImageIndex";
            SqlParameter parameterDocId = new SqlParameter("@DocumentID", SqlDbType.Int);
            SqlParameter parameterID = new SqlParameter("@ImageIndex", SqlDbType.Int);
            parameterDocId.Value = documentId;
            parameterID.Value = imageIndex;
            command.Parameters.Add(parameterDocId);
            command.Parameters.Add(parameterID);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            try
            {
                connection.Open();

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");

                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return null;

                DataRow row = dataSet.Tables["Result"].Rows[0];

                ImageV3 image = new ImageV3();
                image.DocumentId = GetInteger(row["DocumentID"]);
                image.ImageIndex = GetShort(row["ImageIndex"]);
                image.Guid = GetGuid(row["Guid"]);
                image.Name = GetString(row["Name"]);
                image.ImageType = GetString(row["Type"]);
                image.Data = GetBytes(row["Image"]);
                return image;
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// appends an image into the default specified data base. Required information must be included in ImageDataInformation
        /// </summary>
        /// <param name="image">image to append</param>
        public void AppendImage(ImageV3 image)
        {
            // Appends one image in its own transaction. AppendImageInternal throws
            // ArgumentOutOfRangeException when the document is not in this repository, and the
            // transaction is then rolled back. The caller sets DocumentId and ImageIndex; unlike
            // PutDocument, nothing here assigns the index.
            this.CheckDisposed();

            this.connection.Open();
            SqlTransaction transactionInsert = this.connection.BeginTransaction(IsolationLevel.RepeatableRead);
            try
            {
                AppendImageInternal(image, this.connection, transactionInsert);
                transactionInsert.Commit();
            }
            catch
            {
                transactionInsert.Rollback();
                throw;
            }
            finally
            {
                transactionInsert.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// returns the number of saved fulltext in this database
        /// </summary>
        /// <returns>the number of saved fulltext data</returns>
        public int GetFulltextCount(int documentId)
        {
            // Counts the fulltext rows of a document by id, without a disposal check and without
            // limiting the count to this repository.
            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandText = "SELECT COUNT(*) FROM Fulltexts WHERE Fulltexts.DocumentID = @DocumentID";
            command.CommandType = CommandType.Text;

            SqlParameter param = new SqlParameter("@DocumentID", SqlDbType.Int, 4);
            param.Value = documentId;
            command.Parameters.Add(param);
            try
            {
                this.connection.Open();

                int count = (int)command.ExecuteScalar();
                return count;
            }
            finally
            {
                this.connection.Close();
                command.Dispose();
            }
        }

        /// <summary>
        /// returns the correspond fulltext data by given fulltext index
        /// </summary>
        /// <param name="fulltextIndex">fulltext index of requested fulltext data </param>
        /// <returns>reqested fulltext data</returns>
        public FulltextV3 GetFulltext(int documentId, int fulltextIndex)
        {
            // Loads one fulltext by document id and index, or returns null when there is none. The
            // index is unboxed as a short and the type as an int.
            this.CheckDisposed();

            SqlCommand command = this.connection.CreateCommand();
            command.Connection = this.connection;
            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT Fulltexts.DocumentID, Fulltexts.FulltextIndex, Fulltexts.Type, Fulltexts.Data FROM Fulltexts WHERE Fulltexts.DocumentID = @DocumentID AND Fulltexts.FulltextIndex = @FulltextIndex";
            SqlParameter parameterDocId = new SqlParameter("@DocumentID", SqlDbType.Int);
            SqlParameter parameterID = new SqlParameter("@FulltextIndex", SqlDbType.Int);
            parameterDocId.Value = documentId;
            parameterID.Value = fulltextIndex;
            command.Parameters.Add(parameterDocId);
            command.Parameters.Add(parameterID);

            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = command;

            try
            {
                this.connection.Open();

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "Result");

                if (dataSet.Tables["Result"] == null || dataSet.Tables["Result"].Rows.Count == 0)
                    return null;

                DataRow row = dataSet.Tables["Result"].Rows[0];

                FulltextV3 image = new FulltextV3();
                image.DocumentId = GetInteger(row["DocumentID"]);
                image.FulltextIndex = GetShort(row["FulltextIndex"]);
                image.FulltextType = GetInteger(row["Type"]);
                image.Data = GetBytes(row["Data"]);
                return image;
            }
            finally
            {
                adapter.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// appends an fulltext into the default specified data base. Required information must be included in FulltextDataInformation
        /// </summary>
        /// <param name="fulltext">fulltext to append</param>
        public void AppendFulltext(FulltextV3 fulltext)
        {
            // Appends one fulltext in its own transaction, after the same existence check that
            // images get. The index comes from the caller.
            this.CheckDisposed();

            this.connection.Open();
            SqlTransaction transactionInsert = this.connection.BeginTransaction(IsolationLevel.RepeatableRead);
            try
            {
                AppendFulltextInternal(fulltext, this.connection, transactionInsert);
                transactionInsert.Commit();
            }
            catch
            {
                transactionInsert.Rollback();
                throw;
            }
            finally
            {
                transactionInsert.Dispose();
                this.connection.Close();
            }
        }
        #endregion

        #region not api functions
        /// <summary>
        /// Opens the connection, finds or inserts the mandant with an empty name in a
        /// RepeatableRead transaction, and keeps its id in defaultMandantId. Any failure rolls back
        /// and propagates to the constructor.
        /// </summary>
        private void CreateDefaultMandant()
        {
            this.connection.Open();
            SqlTransaction transactionInsert = this.connection.BeginTransaction(IsolationLevel.RepeatableRead);
            try
            {
                this.defaultMandantId = InsertMandantIfNotExisting(this.connection, transactionInsert, string.Empty);
                transactionInsert.Commit();
            }
            catch
            {
                transactionInsert.Rollback();
                throw;
            }
            finally
            {
                transactionInsert.Dispose();
                this.connection.Close();
            }
        }

        /// <summary>
        /// Resolves the document's mandant and category by name and writes their ids into the
        /// document, inserting a new mandant or category when the name is not found. A null name is
        /// looked up and stored as the empty string. It runs in the caller's transaction, so rows
        /// inserted here disappear on rollback.
        /// </summary>
        private void EnsureForeignKeysExist(SqlConnection connection, SqlTransaction transaction, DocumentV3 document)
        {
            SqlCommand cmd = connection.CreateCommand();
            cmd.Connection = connection;
            cmd.Transaction = transaction;
            cmd.CommandType = CommandType.Text;

            try
            {
                cmd.CommandText = "SELECT Mandants.MandantID FROM Mandants WHERE Mandants.MandantName = @MandantName";
                // The category query below adds a second parameter to this same command and refers
                // only to @CategoryName, while @MandantName stays in the collection.
                cmd.Parameters.AddWithValue("@MandantName", document.MandantName ?? string.Empty);

                object oMandantId = cmd.ExecuteScalar();
                if (oMandantId == null)
                {
                    // InsertMandant also maps a null name to the empty string, so the inserted row
                    // matches the name looked up above.
                    document.MandantId = InsertMandant(connection, transaction, document.MandantName);
                }
                else
                {
                    document.MandantId = (int)oMandantId;
                }

                cmd.CommandText = "SELECT Categories.CategoryID FROM Categories WHERE Categories.CategoryName = @CategoryName";
                cmd.Parameters.AddWithValue("@CategoryName", document.CategoryName ?? string.Empty);

                oMandantId = cmd.ExecuteScalar();
                if (oMandantId == null)
                {
                    // A new category takes the document's Description and belongs to the default
                    // mandant, not to the document's mandant resolved just above.
                    document.CategoryId = InsertCategory(connection, transaction, document.CategoryName, document.Description, defaultMandantId);
                }
                else
                {
                    document.CategoryId = (int)oMandantId;
                }
            }
            finally
            {
                cmd.Dispose();
            }
        }
        
        /// <summary>
        /// Deletes, in the caller's transaction, every document of the application whatever its
        /// state, with fields, fulltexts and images, and then the application row itself. A missing
        /// application throws from GetApplicationId.
        /// </summary>
        private static void DropApplication(SqlConnection connection, SqlTransaction transaction, string applicationName, RepositoryMode repositoryMode)
        {
            SqlCommand cmd = connection.CreateCommand();
            cmd.Connection = connection;
            cmd.Transaction = transaction;
            cmd.CommandType = CommandType.Text;

            try
            {
                int appId = GetApplicationId(cmd, applicationName,repositoryMode);

                if (appId != 0)
                {
                    // Child rows are removed before Documents, because their subqueries find the
                    // affected ids through Documents. The Applications row goes last.
                    cmd.CommandText = @"DELETE FROM Fields WHERE DocumentID in (SELECT DocumentID from Documents where ApplicationID = @ApplicationID);
                                        DELETE FROM Fulltexts WHERE DocumentID in (SELECT DocumentID from Documents where ApplicationID = @ApplicationID);
                                        DELETE FROM Images WHERE DocumentID in (SELECT DocumentID from Documents where ApplicationID = @ApplicationID);
                                        DELETE FROM Documents WHERE ApplicationID = @ApplicationID;
                                        DELETE FROM Applications WHERE Applications.ApplicationID = @ApplicationID";

                    SqlParameter paramAppId = new SqlParameter("@ApplicationID", SqlDbType.Int, 4);
                    paramAppId.Value = appId;
                    cmd.Parameters.Add(paramAppId);

                    // ExecuteScalar only runs the batch here; its return value is not read.
                    cmd.ExecuteScalar();
                }
            }
            finally
            {
                cmd.Dispose();
            }
        }

        public static int GetApplicationId(SqlCommand cmd, string applicationName,RepositoryMode repositoryMode)
        {
            cmd.CommandText = @"SELECT Applications.ApplicationID FROM Applications WHERE Applications.ApplicationName = @ApplicationName 
                                AND Applications.RepositoryType = @RepositoryType";
            SqlParameter appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
            appParameter.Size = 256;
            appParameter.Value = applicationName;
            cmd.Parameters.Add(appParameter);

            SqlParameter repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
            repositoryTypeParameter.Value = (int)repositoryMode;
            cmd.Parameters.Add(repositoryTypeParameter);

            // ExecuteScalar gives the first column of the first row, or null when no row matches.
            object oAppId = cmd.ExecuteScalar();

            if (oAppId == null)
                throw new InvalidOperationException(String.Format("{0}-Repository {1} does not exist.", repositoryMode, applicationName));

            int appId = (int)oAppId;
            return appId;
        }

        private static int GetMandantId(SqlCommand cmd, string mandantName)
        {
            cmd.CommandText = "SELECT Mandants.MandantID FROM Mandants WHERE Mandants.MandantName = @MandantName";
            SqlParameter mandantParameter = new SqlParameter("@MandantName", SqlDbType.NVarChar);
            mandantParameter.Size = 256;
            mandantParameter.Value = mandantName;
            cmd.Parameters.Add(mandantParameter);

            object oAppId = cmd.ExecuteScalar();
            if (oAppId == null)
                return 0;

            int appId = (int)oAppId;
            return appId;
        }

        private static int InsertMandantIfNotExisting(SqlConnection connection, SqlTransaction transaction, string mandantName)
        {
            SqlCommand cmd = connection.CreateCommand();
            cmd.Connection = connection;
            cmd.Transaction = transaction;
            cmd.CommandType = CommandType.Text;

            try
            {
                int mandantId = GetMandantId(cmd, mandantName);
                if (mandantId == 0)
                {
                    // Reuses the @MandantName parameter added by GetMandantId. SELECT @@IDENTITY
                    // returns the new identity as a decimal, hence the double cast.
                    cmd.CommandText = "INSERT INTO Mandants (MandantName) VALUES (@MandantName); SELECT @@IDENTITY";
                    mandantId = (int)(decimal)cmd.ExecuteScalar();
                    return mandantId;
                }
                else
                {
                    return mandantId;
                }
            }
            finally
            {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Inserts the application row unless one with the same name and mode exists. One batch
        /// returns -1 for an existing row and the new identity otherwise; the -1 case becomes an
        /// InvalidOperationException.
        /// </summary>
        private static int InsertApplication(SqlConnection connection, SqlTransaction transaction, string applicationName, int mandantId, RepositoryMode repositoryMode)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.Connection = connection;
                cmd.Transaction = transaction;
                cmd.CommandType = CommandType.Text;

                cmd.CommandText = @"
                            declare @appId int;
                            set @appId = (SELECT Applications.ApplicationID FROM Applications WHERE Applications.ApplicationName = @ApplicationName 
                                AND Applications.RepositoryType = @RepositoryType)
                            if @appId is not null 
	                            select -1;
                            else
                                begin
                                    INSERT INTO Applications (ApplicationName, MandantID, RepositoryType, IsReadOnly, ModificationCount) VALUES 
                                                            (@ApplicationName, @MandantID, @RepositoryType, 0, 0); SELECT @@IDENTITY
                                end
                                ";

                var appParameter = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
                appParameter.Size = 256;
                appParameter.Value = applicationName;
                cmd.Parameters.Add(appParameter);

                var repositoryTypeParameter = new SqlParameter("@RepositoryType", SqlDbType.Int);
                repositoryTypeParameter.Value = (int)repositoryMode;
                cmd.Parameters.Add(repositoryTypeParameter);

                var mandantParameter = new SqlParameter("@MandantID", SqlDbType.Int);
                mandantParameter.Value = mandantId;
                cmd.Parameters.Add(mandantParameter);

                object value = cmd.ExecuteScalar();

                if (value == null)
                    throw new InvalidOperationException(String.Format("{0}-Repository {1} does not exist.", repositoryMode.ToString(), applicationName));

                int retValue;
                // The literal -1 arrives as an int, while @@IDENTITY arrives as a decimal, so both
                // types are handled.
                if (value is int)
                    retValue = (int)value;
                else
                    retValue = (int)(decimal)value;

                // "-1" means, that the repository already exists
                if (retValue < 0)
                    throw new InvalidOperationException(String.Format("{0}-Repository {1} already exists.", repositoryMode.ToString(), applicationName));

                return retValue;
            }
        }

        private static int InsertCategory(SqlConnection connection, SqlTransaction transaction, string CategoryName, string description, int mandantId)
        {
            SqlCommand cmd = connection.CreateCommand();
            cmd.Connection = connection;
            cmd.Transaction = transaction;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO Categories (CategoryName, Description, MandantID) VALUES (@CategoryName, @Description, @MandantID); SELECT @@IDENTITY";
            cmd.Parameters.AddWithValue("@CategoryName", CategoryName ?? string.Empty);
            cmd.Parameters.AddWithValue("@Description", description ?? string.Empty);
            cmd.Parameters.AddWithValue("@MandantID", mandantId);

            try
            {
                int catId = (int)(decimal)cmd.ExecuteScalar();
                return catId;
            }
            finally
            {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Inserts a mandant without checking for an existing name and returns the new identity, so
        /// the caller looks the name up first.
        /// </summary>
        private static int InsertMandant(SqlConnection connection, SqlTransaction transaction, string mandantName)
        {
            SqlCommand cmd = connection.CreateCommand();
            cmd.Connection = connection;
            cmd.Transaction = transaction;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "INSERT INTO Mandants (MandantName) VALUES (@MandantName); SELECT @@IDENTITY";
            cmd.Parameters.AddWithValue("@MandantName", mandantName ?? string.Empty);

            try
            {
                int mandantId = (int)(decimal)cmd.ExecuteScalar();
                return mandantId;
            }
            finally
            {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// insert fields into database
        /// </summary>
        /// <param name="connection">database connection to use</param>
        /// <param name="transaction">database transaction to use</param>
        /// <param name="documentId">document id to insert fields for</param>
        /// <param name="fields">fields to insert for the given document-id</param>
        public static void PutFields(SqlConnection connection, SqlTransaction transaction, int documentId, List<FieldV3_2> fields)
        {
            // Inserts the given fields for one document in the caller's transaction, reusing one
            // command and setting parameter values per field. The extraction and feedback columns
            // are written as empty strings and NumberOfFeedbackOK as 0. The list must not be null;
            // an empty list writes nothing.
            SqlCommand cmd = connection.CreateCommand();
            cmd.Connection = connection;
            cmd.Transaction = transaction;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = @"INSERT INTO Fields (DocumentID, FieldName, FieldValueRaw, FieldPositionRaw, FieldValueExtraction, FieldPositionExtraction, FieldState, FieldValueFeedback, FieldPositionFeedback, FieldStateFeedback, NumberOfFeedbackOK, NumberOfFeedbackSubst, Description) 
                                        VALUES (@DocumentID, @Name, @FieldValueRaw, @FieldPositionRaw, '', '', '', '', @FieldPositionFeedback, '', 0, @NumberOfFeedbackSubst, @Description)";

            SqlParameter paramDocId = new SqlParameter("@DocumentID", SqlDbType.Int);
            SqlParameter paramName = new SqlParameter("@Name", SqlDbType.NVarChar);
            SqlParameter paramFieldValue = new SqlParameter("@FieldValueRaw", SqlDbType.NVarChar);
            SqlParameter paramFieldPosition = new SqlParameter("@FieldPositionRaw", SqlDbType.NVarChar);
            SqlParameter paramDescription = new SqlParameter("@Description", SqlDbType.NVarChar);
            SqlParameter paramPinned = new SqlParameter("@FieldPositionFeedback", SqlDbType.NVarChar);
            SqlParameter paramNumberOfFeedbackSubst = new SqlParameter("@NumberOfFeedbackSubst", SqlDbType.Int);

            cmd.Parameters.Add(paramDocId);
            cmd.Parameters.Add(paramName);
            cmd.Parameters.Add(paramFieldValue);
            cmd.Parameters.Add(paramFieldPosition);
            cmd.Parameters.Add(paramDescription);
            cmd.Parameters.Add(paramPinned);
            cmd.Parameters.Add(paramNumberOfFeedbackSubst);

            try
            {
                for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++)
                {
                    FieldV3_2 field = fields[fieldIndex];
                    // The document id is written back into each field object, so after the call
                    // every field carries the id it was stored under.
                    field.DocumentId = documentId;

                    paramDocId.Value = field.DocumentId;
                    // Name, raw value, position and description are trimmed, so none of them may
                    // be null.
                    paramName.Value = field.Name.Trim();
                    string dataBaseRawValue = field.RawValue.Trim();
                    // Raw values longer than 1024 characters after trimming are cut to their first
                    // 1024 characters, the size of FieldValueRaw in the staging schema. For
                    // example, a 1500-character value keeps characters 0 to 1023.
                    if (dataBaseRawValue.Length > 1024)
                        dataBaseRawValue = dataBaseRawValue.Substring(0, 1024);
                    paramFieldValue.Value = dataBaseRawValue;
                    paramFieldPosition.Value = field.RawPosition.Trim();
                    paramDescription.Value = field.Description.Trim();
                    // Pinned is stored as "True" or "False" in FieldPositionFeedback, and
                    // GetBoolFromString reads it back.
                    paramPinned.Value = field.Pinned.ToString();
                    // NumberOfFeedbackSubst holds the field's position in the list; GetFields
                    // sorts on it to return the fields in the same order.
                    paramNumberOfFeedbackSubst.Value = fieldIndex;

                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (System.Data.SqlClient.SqlException ex)
                    {
                        // The failing field's name is added to the exception data before the
                        // rethrow, so the caller can tell which field broke the insert. The
                        // rollback is left to the caller.
                        ex.Data.Add("FieldName", field.Name);
                        throw;
                    }
                }
            }
            finally
            {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Inserts one fulltext row in the caller's transaction, after checking that its document
        /// belongs to this repository. The index and type are taken as given.
        /// </summary>
        private void AppendFulltextInternal(FulltextV3 fulltext, SqlConnection connection, SqlTransaction transaction)
        {
            if (!DocumentExists(connection, transaction, fulltext.DocumentId))
                throw new ArgumentOutOfRangeException("fulltext", "DocumentID " + fulltext.DocumentId + " does not exist in database");

            SqlCommand command = connection.CreateCommand();
            command.Connection = connection;
            command.Transaction = transaction;
            command.CommandType = CommandType.Text;

            SqlParameter documentIdParameter = new SqlParameter("@DocumentID", SqlDbType.Int);
            SqlParameter fulltextIndexParameter = new SqlParameter("@FulltextIndex", SqlDbType.Int);
            SqlParameter fulltextTypeParameter = new SqlParameter("@Type", SqlDbType.Int);
            SqlParameter dataParameter = new SqlParameter("@Data", SqlDbType.Image);

            documentIdParameter.Value = fulltext.DocumentId;
            fulltextIndexParameter.Value = fulltext.FulltextIndex;
            fulltextTypeParameter.Value = fulltext.FulltextType;
            dataParameter.Value = fulltext.Data;

            command.Parameters.Add(documentIdParameter);
            command.Parameters.Add(fulltextIndexParameter);
            command.Parameters.Add(fulltextTypeParameter);
            command.Parameters.Add(dataParameter);

            command.CommandText = "INSERT INTO Fulltexts (DocumentID, FulltextIndex, Type, Data) VALUES (@DocumentID, @FulltextIndex, @Type, @Data);";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Same pattern for an image: an existence check, then one INSERT. Name and ImageType are
        /// trimmed, so neither may be null.
        /// </summary>
        private void AppendImageInternal(ImageV3 image, SqlConnection connection, SqlTransaction transaction)
        {
            if (!DocumentExists(connection, transaction, image.DocumentId))
                throw new ArgumentOutOfRangeException("image", "DocumentID " + image.DocumentId + " does not exist in database");

            SqlCommand command = connection.CreateCommand();
            command.Connection = connection;
            command.Transaction = transaction;
            command.CommandType = CommandType.Text;

            SqlParameter documentIdParameter = new SqlParameter("@DocumentID", SqlDbType.Int);
            SqlParameter imageIndexParameter = new SqlParameter("@ImageIndex", SqlDbType.Int);
            SqlParameter imageGuidParameter = new SqlParameter("@Guid", SqlDbType.UniqueIdentifier);
            SqlParameter imageNameParameter = new SqlParameter("@Name", SqlDbType.NVarChar);
            SqlParameter imageTypeParameter = new SqlParameter("@Type", SqlDbType.NVarChar);
            SqlParameter dataParameter = new SqlParameter("@Image", SqlDbType.Image);

            documentIdParameter.Value = image.DocumentId;
            imageIndexParameter.Value = image.ImageIndex;
            imageGuidParameter.Value = image.Guid;
            imageNameParameter.Value = image.Name.Trim();
            imageTypeParameter.Value = image.ImageType.Trim();
            dataParameter.Value = image.Data;

            command.Parameters.Add(documentIdParameter);
            command.Parameters.Add(imageIndexParameter);
            command.Parameters.Add(imageGuidParameter);
            command.Parameters.Add(imageNameParameter);
            command.Parameters.Add(imageTypeParameter);
            command.Parameters.Add(dataParameter);

            command.CommandText = "INSERT INTO Images (DocumentID, ImageIndex, Guid, Name, Type, Image) VALUES (@DocumentID, @ImageIndex, @Guid, @Name, @Type, @Image);";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts or updates a document row in the caller's transaction, then rewrites all of its
        /// fields. DocumentExists decides between the two for the current DocumentId within this
        /// repository. A document that is not found is inserted under a new identity, whatever id
        /// it carried.
        /// </summary>
        private void PutDocumentInternal(DocumentV3 document, SqlConnection connection, SqlTransaction transaction)
        {
            // The check runs inside the caller's transaction, so this decision and the following
            // write work on the same view of the data.
            bool docIdExists = DocumentExists(connection, transaction, document.DocumentId);

            if (!docIdExists)
            {
                // A new document is accepted only with state active, unconfirmed or extended. Any
                // other state, such as excluded, throws ArgumentOutOfRangeException before
                // anything is written. An existing document may be updated to any state.
                string status = document.State;
                if (status != "active" && status != "unconfirmed" && status != "extended")
                    throw new ArgumentOutOfRangeException("Document.State", "PutDocument called with state '" + document.State + "' for document which is not yet in database");
            }

            // The mandant and category ids on the document are replaced by ids looked up by name,
            // so the names, not the ids, decide these foreign keys.
            EnsureForeignKeysExist(connection, transaction, document);

            SqlCommand command = connection.CreateCommand();
            command.Connection = connection;
            command.Transaction = transaction;
            command.CommandType = CommandType.Text;

            // read application-id for the repository
            int appId = 0;
            // The command gets the application-id parameters here. The INSERT or UPDATE below does
            // not refer to them; it uses @ApplicationID.
            appId = GetApplicationId(command, repositoryName,repositoryMode);
            document.ApplicationId = appId;

            SqlParameter documentIdParameter = new SqlParameter("@DocumentID", SqlDbType.Int);
            SqlParameter documentNameParameter = new SqlParameter("@Name", SqlDbType.NVarChar);
            SqlParameter documentStateParameter = new SqlParameter("@DocState", SqlDbType.NVarChar);
            SqlParameter documentTemplateIdParameter = new SqlParameter("@TemplateID", SqlDbType.Int);
            SqlParameter documentTypeParameter = new SqlParameter("@DocType", SqlDbType.NVarChar);
            SqlParameter documentExtractionTypeParameter = new SqlParameter("@DocTypeExtraction", SqlDbType.NVarChar);
            SqlParameter documentFeedbackTypeParameter = new SqlParameter("@DocTypeFeedback", SqlDbType.NVarChar);
            SqlParameter documentFeedbackStateTypeParameter = new SqlParameter("@DocTypeFeedbackState", SqlDbType.NVarChar);
            SqlParameter documentCreationDateParameter = new SqlParameter("@CreateDate", SqlDbType.NVarChar);
            SqlParameter documentFeedbackDateParameter = new SqlParameter("@FeedbackDate", SqlDbType.NVarChar);
            SqlParameter documentVersionParameter = new SqlParameter("@Version", SqlDbType.Int);
            SqlParameter documentDescriptionParameter = new SqlParameter("@Description", SqlDbType.NVarChar);
            SqlParameter documentMandantIdParameter = new SqlParameter("@MandantID", SqlDbType.Int);
            SqlParameter documentCategoryIdParameter = new SqlParameter("@CategoryID", SqlDbType.Int);
            SqlParameter documentApplicationIdParameter = new SqlParameter("@ApplicationID", SqlDbType.Int);
            SqlParameter documentCompiledParameter = new SqlParameter("@Compiled", SqlDbType.Image);

            documentIdParameter.Value = document.DocumentId;
            // Every string property is trimmed before it is written, so each must be non-null.
            // Compiled is sent as image data.
            documentNameParameter.Value = document.Name.Trim();
            documentStateParameter.Value = document.State.Trim();
            documentTemplateIdParameter.Value = document.TemplateId;
            documentTypeParameter.Value = document.DocumentType.Trim();
            documentExtractionTypeParameter.Value = document.ExtractionType.Trim();
            documentFeedbackTypeParameter.Value = document.FeedbackType.Trim();
            documentFeedbackStateTypeParameter.Value = document.FeedbackStateType.Trim();
            documentCreationDateParameter.Value = document.CreationDate.Trim();
            documentFeedbackDateParameter.Value = document.FeedbackDate.Trim();
            documentVersionParameter.Value = document.Version;
            documentDescriptionParameter.Value = document.Description.Trim();
            documentMandantIdParameter.Value = document.MandantId;
            documentCategoryIdParameter.Value = document.CategoryId;
            documentApplicationIdParameter.Value = document.ApplicationId;
            documentCompiledParameter.Value = document.Compiled;

            command.Parameters.Add(documentIdParameter);
            command.Parameters.Add(documentNameParameter);
            command.Parameters.Add(documentStateParameter);
            command.Parameters.Add(documentTemplateIdParameter);
            command.Parameters.Add(documentTypeParameter);
            command.Parameters.Add(documentExtractionTypeParameter);
            command.Parameters.Add(documentFeedbackTypeParameter);
            command.Parameters.Add(documentFeedbackStateTypeParameter);
            command.Parameters.Add(documentCreationDateParameter);
            command.Parameters.Add(documentFeedbackDateParameter);
            command.Parameters.Add(documentVersionParameter);
            command.Parameters.Add(documentDescriptionParameter);
            command.Parameters.Add(documentMandantIdParameter);
            command.Parameters.Add(documentCategoryIdParameter);
            command.Parameters.Add(documentApplicationIdParameter);
            command.Parameters.Add(documentCompiledParameter);

            if (!docIdExists)
            {
                // The INSERT leaves out DocumentID, which the server assigns. @@IDENTITY returns
                // it as a decimal, and it replaces document.DocumentId, so the caller sees the new
                // id.
                command.CommandText = @"INSERT INTO Documents (Name, DocState, TemplateID, DocType, DocTypeExtraction, DocTypeFeedback, DocTypeFeedbackState, CreateDate, FeedbackDate, Version, Description, MandantID, CategoryID, ApplicationID, Compiled) 
                               VALUES (@Name, @DocState, @TemplateID, @DocType, @DocTypeExtraction, @DocTypeFeedback, @DocTypeFeedbackState, @CreateDate, @FeedbackDate, @Version, @Description, @MandantID, @CategoryID, @ApplicationID, @Compiled); SELECT @@IDENTITY";
                object number = command.ExecuteScalar();
                document.DocumentId = (int)(decimal)number;
            }
            else
            {
                // For an existing document, all old fields are deleted in the same batch as the
                // update, and PutFields below inserts the current list, so fields missing from
                // document.Fields are gone afterwards. LastUsage and UsageCount are left as they
                // are.
                command.CommandText = "DELETE FROM Fields WHERE Fields.DocumentID = @DocumentID; " +
                                       " UPDATE Documents SET Name = @Name, DocState = @DocState, TemplateID = @TemplateID, DocType = @DocType, DocTypeExtraction = @DocTypeExtraction, DocTypeFeedback = @DocTypeFeedback, DocTypeFeedbackState = @DocTypeFeedbackState, CreateDate = @CreateDate, FeedbackDate = @FeedbackDate, Version = @Version, Description = @Description, MandantID = @MandantID, CategoryID = @CategoryID, ApplicationID = @ApplicationID, Compiled = @Compiled WHERE Documents.DocumentID = @DocumentID";
                command.ExecuteNonQuery();
            }

            // Runs in both branches with the final id, so document.Fields has to be non-null.
            DatabaseProceduresV3.PutFields(connection, transaction, document.DocumentId, document.Fields);
        }

        /// <summary>
        /// Maps DBNull to 0. Any other value has to be a boxed int, or the cast throws.
        /// </summary>
        private static int GetInteger(object obj)
        {
            if (obj is DBNull)
                return 0;

            return (int)obj;
        }

        /// <summary>
        /// Maps DBNull to null. Any other value has to be a boxed DateTime.
        /// </summary>
        private DateTime? GetDateTime(object obj)
        {
            if (obj is DBNull)
                return null;

            return (DateTime?)obj;
        }

        /// <summary>
        /// Returns 0 only for a null reference; a boxed short is unboxed directly.
        /// </summary>
        private static short GetShort(object obj)
        {
            if (obj == null)
                return 0;

            return (short)obj;
        }

        /// <summary>
        /// Returns the empty string only for a null reference; any other value is cast to string.
        /// </summary>
        private static string GetString(object obj)
        {
            if (obj == null)
                return string.Empty;

            return (string)obj;
        }

        /// <summary>
        /// parse an bool indicated as string;
        /// 
        /// only Bool.TrueString counts as true, other variations are false
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static bool GetBoolFromString(object obj)
        {
            // bool.TryParse ignores case and surrounding white space, so "True" and "true" both
            // read as true. A null reference, or any text it cannot parse, gives false.
            if (obj == null)
                return false;

            bool value = false;
            if(bool.TryParse((string)obj,out value))
                return value;

            return false;
        }

        /// <summary>
        /// Returns an empty array only for a null reference; otherwise the value has to be a byte
        /// array.
        /// </summary>
        private static byte[] GetBytes(object obj)
        {
            if (obj == null)
                return new byte[0];

            return (byte[])obj;
        }

        /// <summary>
        /// Returns Guid.Empty only for a null reference; otherwise the value has to be a boxed
        /// Guid.
        /// </summary>
        private static Guid GetGuid(object obj)
        {
            if (obj == null)
                return Guid.Empty;

            return (Guid)obj;
        }

        #endregion

        #region import/export to/from repository

        /// <summary>
        /// Answers whether this repository's application row exists by letting GetApplicationId
        /// throw. Only InvalidOperationException is turned into false; other errors propagate. The
        /// connection is closed in every case.
        /// </summary>
        internal bool RepositoryExists()
        {
            connection.Open();
            try
            {
                using (var cmd = new System.Data.SqlClient.SqlCommand())
                {
                    try
                    {
                        cmd.Connection = connection;
                        // The returned id is not kept; reaching the next line is the answer.
                        DatabaseProceduresV3.GetApplicationId(cmd, repositoryName,repositoryMode);
                        return true;
                    }
                    catch (System.InvalidOperationException)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Opens the shared connection and hands over to the bcp import, which closes it in its own
        /// finally block. The open connection is needed there to read the default schema and to run
        /// the staging scripts.
        /// </summary>
        internal void ImportRepository(string importDirectory, string bcpServerConnectionArguments, string repositoryExportVersion)
        {
            CheckDisposed();
            connection.Open();

            ImportRepositoryBcp(importDirectory, bcpServerConnectionArguments, repositoryExportVersion);
        }

        /// <summary>
        /// Loads an export into this repository. Staging tables are dropped and recreated, bcp
        /// loads five export files into them, and one transaction copies the rows into the real
        /// tables under new document ids and then drops the staging tables. The copy script takes
        /// the application id by name and mode, so the application row is looked up, not created.
        /// The finally block drops the staging tables again, whatever happened.
        /// </summary>
        private void ImportRepositoryBcp(string importDirectory, string bcpServerConnectionArguments, string repositoryExportVersion)
        {
            CheckDisposed();
            // The default schema qualifies both the existence checks in the drop script and the
            // bcp table names, so both refer to the same staging tables.
            string defaultSchema = ServerProcedures.GetDatabaseDefaultSchema(connection);

            // This drop script runs three times: before the staging tables are created, at the end
            // of the transaction, and in the outer finally. Each statement drops a table only if
            // it exists, so a repeated run does nothing once the tables are gone.
            string sqlQueryDeleteTablesIfExisting = string.Format(
                @"
                IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}].[ImportedImages]') AND type in (N'U'))
                    DROP TABLE [ImportedImages];
                IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}].[ImportedFulltexts]') AND type in (N'U'))
                    DROP TABLE [ImportedFulltexts];
                IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}].[ImportedFields]') AND type in (N'U'))
                    DROP TABLE [ImportedFields];
                IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}].[ImportedDocuments]') AND type in (N'U'))
                    DROP TABLE [ImportedDocuments];
                IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}].[ImportedApplications]') AND type in (N'U'))
                    DROP TABLE [ImportedApplications];
                ", defaultSchema);
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = 7200; // 2 hours

                    // delete eventually existing tables 
                    command.CommandText = sqlQueryDeleteTablesIfExisting.ToString();
                    // Clears staging tables left over from an earlier import that stopped before
                    // its cleanup.
                    command.ExecuteNonQuery();

                    // create temporary tables
                    command.CommandText = @"
                    SET ANSI_NULLS ON;

                    SET QUOTED_IDENTIFIER ON;

                    /*** import data ***/ 
                    CREATE TABLE [ImportedApplications](
	                    [ApplicationID] [int] IDENTITY(1,1) NOT NULL,
	                    [ApplicationName] [nvarchar](256) NOT NULL,
	                    [MandantID] [int] NOT NULL,
	                    [IsReadOnly] [bit] NULL,
	                    [ModificationCount] [int] NULL,
	                    [RepositoryType] [int] NULL,
	                    [InvertedIndex] [image] NULL
                  ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

                    CREATE TABLE [ImportedDocuments](
	                    [DocumentID] [int] NOT NULL,
	                    [Name] [nvarchar](256) NOT NULL,
	                    [DocState] [nvarchar](256) NOT NULL,
	                    [TemplateID] [int] NOT NULL,
	                    [DocType] [nvarchar](256) NOT NULL,
	                    [DocTypeExtraction] [nvarchar](256) NOT NULL,
	                    [DocTypeFeedback] [nvarchar](256) NOT NULL,
	                    [DocTypeFeedbackState] [nvarchar](256) NOT NULL,
	                    [CreateDate] [nvarchar](256) NOT NULL,
	                    [FeedbackDate] [nvarchar](256) NOT NULL,
	                    [Version] [int] NOT NULL,
	                    [Description] [nvarchar](256) NOT NULL,
	                    [CategoryID] [int] NOT NULL,
	                    [ApplicationID] [int] NOT NULL,
	                    [MandantID] [int] NOT NULL,
	                    [Compiled] [image] NOT NULL,
	                    [LastUsage] [datetime] NULL,
	                    [UsageCount] [int] NULL
                  ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

                    CREATE TABLE [ImportedFields](
	                    [DocumentID] [int] NOT NULL,
	                    [FieldName] [nvarchar](256) NOT NULL,
	                    [FieldValueRaw] [nvarchar](1024) NOT NULL,
	                    [FieldPositionRaw] [nvarchar](256) NOT NULL,
	                    [FieldValueExtraction] [nvarchar](1024) NOT NULL,
	                    [FieldPositionExtraction] [nvarchar](256) NOT NULL,
	                    [FieldState] [nvarchar](256) NOT NULL,
	                    [FieldValueFeedback] [nvarchar](1024) NOT NULL,
	                    [FieldPositionFeedback] [nvarchar](256) NOT NULL,
	                    [FieldStateFeedback] [nvarchar](256) NOT NULL,
	                    [NumberOfFeedbackOK] [int] NOT NULL,
	                    [NumberOfFeedbackSubst] [int] NOT NULL,
	                    [Description] [nvarchar](256) NOT NULL
                  ) ON [PRIMARY];

                    CREATE TABLE [ImportedFulltexts](
	                    [DocumentID] [int] NOT NULL,
	                    [FulltextIndex] [smallint] NOT NULL,
	                    [Type] [int] NOT NULL,
	                    [Data] [image] NOT NULL
                  ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

                    CREATE TABLE [ImportedImages](
	                    [DocumentID] [int] NOT NULL,
	                    [ImageIndex] [smallint] NOT NULL,
	                    [Guid] [uniqueidentifier] NOT NULL,
	                    [Name] [nvarchar](64) NOT NULL,
	                    [Type] [nvarchar](64) NOT NULL,
	                    [Image] [image] NOT NULL
                  ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];
                    ";
                    // Creates ordinary tables rather than # temp tables, because bcp loads them
                    // through its own connection in another process, and that connection cannot
                    // see this session's temp tables.
                    command.ExecuteNonQuery();
                }

                // insert into tables
                BcpFromFile(importDirectory, connection.Database, bcpServerConnectionArguments, @"images.txt", defaultSchema, repositoryExportVersion);
                // Each bcp call runs as a separate process and commits on its own, outside the
                // transaction begun below. The staging tables have no constraints between them, so
                // the order of the five files has no effect on the result.
                BcpFromFile(importDirectory, connection.Database, bcpServerConnectionArguments, @"applications.txt", defaultSchema, repositoryExportVersion);
                BcpFromFile(importDirectory, connection.Database, bcpServerConnectionArguments, @"documents.txt", defaultSchema, repositoryExportVersion);
                BcpFromFile(importDirectory, connection.Database, bcpServerConnectionArguments, @"fields.txt", defaultSchema, repositoryExportVersion);
                BcpFromFile(importDirectory, connection.Database, bcpServerConnectionArguments, @"fulltexts.txt", defaultSchema, repositoryExportVersion);
                
                // insert into real tables
                var transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                // The copy runs in a ReadCommitted transaction, so the real tables receive either
                // the whole export or nothing.
                try
                {
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandType = CommandType.Text;
                        command.Transaction = transaction;
                        command.CommandTimeout = 7200; // 2 hours

                        // The script first makes sure a mandant and a category exist, and gives
                        // all imported documents the lowest id of each; it then copies documents,
                        // fields, images and fulltexts. To map old ids to new identities, it
                        // writes each staged DocumentID temporarily into TemplateID and OUTPUTs
                        // (new DocumentID, TemplateID) into #DocumntIDMapping. The next UPDATE
                        // then restores the real TemplateID and the other columns from the staging
                        // row. Example: staged document 17, inserted as 503, gives the mapping
                        // (503, 17), and its child rows are copied with DocumentID 503.
                        command.CommandText = @"
DECLARE @str_command nvarchar(512);

/*** get ids ***/
IF NOT EXISTS(SELECT [MandantID]
  FROM [Mandants])
  INSERT into [Mandants] (MandantName) values ('');

declare @MandantID int;
set @MandantID = (SELECT MIN([MandantID])
  FROM [Mandants]);

IF NOT EXISTS(SELECT [CategoryID]
  FROM [Categories])
  INSERT into [Categories] (CategoryName, Description, MandantID) values ('', '', @MandantID);

declare @CategoryID int;
set @CategoryID = (SELECT MIN([CategoryID])
  FROM [Categories]);

declare @ApplicationID int;
set @ApplicationID = (SELECT ApplicationID
  FROM [Applications]
  Where Applications.ApplicationName = @ApplicationName AND Applications.RepositoryType = @RepositoryType);

/**** insert data ****/
UPDATE [Applications]
   SET [IsReadOnly] = 1
      ,[ModificationCount] = CAST(RAND() * 100000 as int) /** invalidate inverted index because document ids change **/
      ,[InvertedIndex] = ap2.InvertedIndex
   FROM [Applications] AS ap
    JOIN [ImportedApplications] AS ap2
    ON ap.[ApplicationID] = @ApplicationID;

/*****  insert documents *****/
  CREATE Table #DocumntIDMapping (NewDocumentID int, OldDocumentID int);

   
  INSERT INTO [Documents] (
       [TemplateID]
      ,[CategoryID]
      ,[ApplicationID]
      ,[MandantID]
      ,[Name]
      ,[DocState]
      ,[DocType]
      ,[DocTypeExtraction]
      ,[DocTypeFeedback]
      ,[DocTypeFeedbackState]
      ,[CreateDate]
      ,[FeedbackDate]
      ,[Version]
      ,[Description]
      ,[Compiled]      
    )
      OUTPUT inserted.[DocumentID], inserted.[TemplateID] INTO #DocumntIDMapping
      SELECT [DocumentID], CategoryID=@CategoryID, ApplicationID=@ApplicationID, MandantID=@MandantID, '', '', '', '', '', '', '', '', 0, '', '' FROM [ImportedDocuments];
 
  UPDATE [Documents]
   SET [Name] = imp.Name
      ,[DocState] = imp.DocState
      ,[TemplateID] = imp.TemplateID
      ,[DocType] = imp.DocType
      ,[DocTypeExtraction] = imp.DocTypeExtraction
      ,[DocTypeFeedback] = imp.DocTypeFeedback
      ,[DocTypeFeedbackState] = imp.DocTypeFeedbackState
      ,[CreateDate] = imp.CreateDate
      ,[FeedbackDate] = imp.FeedbackDate
      ,[Version] = imp.Version
      ,[Description] = imp.Description
      ,[Compiled] = imp.Compiled
      ,[LastUsage] = imp.LastUsage
      ,[UsageCount] = imp.UsageCount
   From [Documents] as docs 
   join [#DocumntIDMapping] as map on docs.DocumentID = map.NewDocumentID 
   join [ImportedDocuments] as imp on imp.DocumentID = map.OldDocumentID;

/*****  insert fields *****/
INSERT INTO [Fields]
           ([DocumentID]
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
           ,[Description])
SELECT     map.NewDocumentID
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
           ,[Description] FROM [ImportedFields] as fields 
            join [#DocumntIDMapping] as map on fields.DocumentID = map.OldDocumentID;

INSERT INTO [Images]([DocumentID]
      ,[ImageIndex]
      ,[Guid]
      ,[Name]
      ,[Type]
      ,[Image])
SELECT map.NewDocumentID
      ,[ImageIndex]
      ,[Guid]
      ,[Name]
      ,[Type]
      ,[Image]
  FROM [ImportedImages] as images
  join [#DocumntIDMapping] as map on images.DocumentID = map.OldDocumentID;

INSERT INTO [Fulltexts] ([DocumentID]
      ,[FulltextIndex]
      ,[Type]
      ,[Data])
SELECT map.NewDocumentID
      ,[FulltextIndex]
      ,[Type]
      ,[Data]
  FROM [ImportedFulltexts] as fulltexts
  join [#DocumntIDMapping] as map on fulltexts.DocumentID = map.OldDocumentID;


/*** reset read only flag ***/ 
UPDATE [Applications]
   SET [IsReadOnly] = 0
   FROM [Applications] as ap
   where ap.[ApplicationID] = @ApplicationID
";

                        // These two parameters select the application whose id the script assigns
                        // to every imported document.
                        SqlParameter paramApplicationName = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
                        paramApplicationName.Size = 256;
                        paramApplicationName.Value = repositoryName;
                        command.Parameters.Add(paramApplicationName);

                        SqlParameter paramRepositoryMode = new SqlParameter("@RepositoryType", SqlDbType.Int);
                        paramRepositoryMode.Value = (int)repositoryMode;
                        command.Parameters.Add(paramRepositoryMode);

                        // The whole copy script runs as one command within the transaction and the
                        // long timeout set above.
                        command.ExecuteNonQuery();
                        // Dropping the staging tables inside the transaction makes the cleanup
                        // part of the commit; the drop in the outer finally then finds nothing to
                        // remove.
                        command.CommandText = sqlQueryDeleteTablesIfExisting.ToString();
                        command.ExecuteNonQuery();
                    }
                    // Commit makes the imported documents and the application update visible
                    // together.
                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
                finally
                {
                    transaction.Dispose();
                }
            }
            finally
            {
                // Runs on success and on failure, outside the transaction, so staging tables
                // filled by bcp do not remain after a failed import.
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = 7200; // 2 hours

                    // delete tempordary tables
                    command.CommandText = sqlQueryDeleteTablesIfExisting.ToString();
                    command.ExecuteNonQuery();
                }

                // Closes the connection that ImportRepository opened.
                connection.Close();

            }
        }

        /// <summary>
        /// Builds the bcp command line for one export file and runs it: the file name selects the
        /// staging table, and the arguments are the qualified table, the keyword in, the quoted
        /// data file, the caller's connection arguments and -f with the format file. Example:
        /// documents.txt in database Db with schema dbo gives [Db].[dbo].[ImportedDocuments] in
        /// "&lt;dir&gt;/documents.txt", followed by the connection arguments and
        /// -f"&lt;dir&gt;/documents.xml".
        /// </summary>
        private void BcpFromFile(string importDirectory, string databaseName, string bcpServerConnectionArguments, string importName, string defaultSchema, string repositoryExportVersion)
        {
            string filePath = Path.Combine(importDirectory, importName);
            // ChangeExtension replaces the .txt extension, so documents.txt is described by
            // documents.xml in the same directory.
            string formatFilePath = Path.ChangeExtension(filePath, "xml");

            string sqlTable = "";
            switch (importName)
            {
                case "images.txt": sqlTable = @"ImportedImages"; break;
                case "applications.txt": sqlTable = @"ImportedApplications"; break;
                case "documents.txt": sqlTable = @"ImportedDocuments"; break;
                case "fields.txt": sqlTable = @"ImportedFields"; break;
                case "fulltexts.txt": sqlTable = @"ImportedFulltexts"; break;
                // Only the five known file names are accepted; any other name throws before bcp
                // runs.
                default: throw new Exception("unknown import");
            }
            
            // create arguments for bcp call
            string arguments = string.Format(@"[{0}].[{5}].[{1}] in ""{2}"" {3} -f""{4}""", databaseName, sqlTable, 
                filePath, bcpServerConnectionArguments, formatFilePath, defaultSchema);

            // file exports of version 4.1 need the w switch
            if (repositoryExportVersion == "4.1")
                arguments += " -w";

            // A non-zero bcp exit code surfaces as an exception from CallBcpExecutable, which
            // stops the import before the copy transaction starts.
            CallBcpExecutable(arguments);
        }

        /// <summary>
        /// calls bcp.exe from standard installation if detected in filesystem
        /// </summary>
        /// <param name="bcpArguments">the arguments which are passed to bcp-execuable</param>
        /// <returns></returns>
        internal static string CallBcpExecutable(string bcpArguments)
        {
            // Finds bcp.exe in the directories listed in the machine-wide Path variable, falling
            // back to the process PATH where no machine-wide value is available. It runs bcp.exe
            // with the given arguments and returns its standard output. It throws when no
            // directory holds bcp.exe, and wraps any start or exit failure in an exception that
            // names the path and the arguments.
            string bcpExecutablePath = null; // execucutable path to search
            string result = "";

            // find bcp.exe in environment variables (Mono has no machine-wide environment: the process's PATH stands in)
            string machinePath = System.Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Machine)
                ?? System.Environment.GetEnvironmentVariable("PATH").Replace(System.IO.Path.PathSeparator, ';');
            // The fallback PATH has its platform separator replaced by ';', so both sources split
            // the same way. The first directory, in list order, that contains bcp.exe wins.
            foreach (var environmentVariable in machinePath.Split(';'))
            {
                // Characters that are invalid in paths, such as quotes around an entry, are
                // trimmed from both ends before combining.
                string checkedEnvirTarget = environmentVariable.Trim(System.IO.Path.GetInvalidPathChars());
                try
                {
                    string path = System.IO.Path.Combine(checkedEnvirTarget, "bcp.exe");
                    // File.Exists returns false, rather than throwing, for missing or unreadable
                    // locations, so such entries are passed over.
                    if (System.IO.File.Exists(path))
                    {
                        bcpExecutablePath = path;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // An entry that Path.Combine rejects ends the search with an exception naming
                    // that entry.
                    throw new Exception(string.Format("Path '{0}' in environment variable 'Path' is illegal [{1}].", 
                                        checkedEnvirTarget, ex.Message));
                }
            }

            // Does an bcp.exe exists?
            if (bcpExecutablePath == null)
                throw new Exception("Found no valid version of bcp.exe on disk (searched over environment variable 'Path')!");
            
            // start real process to get bcp.exe start running
            try
            {
                // The Process object is disposed when the using block ends, after StartProcess has
                // waited for the exit.
                using (var process = new Process())
                {
                    process.StartInfo = new ProcessStartInfo(bcpExecutablePath, bcpArguments);
                    // Redirecting both streams requires UseShellExecute to be false, as set below;
                    // no window is shown.
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                    result = StartProcess(process);
                }
            }
            catch (Exception ex)
            {
                // The original exception stays attached as the inner exception.
                throw new Exception(string.Format("Error in starting bcp.exe: path [{0}]   arguments [{1}]\nException: {2}",
                                    bcpExecutablePath, bcpArguments, ex.Message),ex);
            }
            return result;
        }

        /// <summary>
        /// Starts the process, reads all of its standard output, waits for the exit, and throws
        /// InvalidOperationException carrying the output when the exit code is not zero.
        /// </summary>
        private static string StartProcess(Process process)
        {
            string result = "";
            process.Start();
            // Standard error is drained in the background so bcp cannot block on that pipe either.
            process.BeginErrorReadLine();
            // Standard output is read to its end before WaitForExit; waiting first could block for
            // good once bcp fills the output pipe buffer.
            result = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Only the exit code decides success; the output text goes into the exception to show
            // what bcp reported.
            if (process.ExitCode != 0)
                throw new InvalidOperationException(String.Format("Error: bcp exits with {0}; StandardOutput: {1}", process.ExitCode, result));
            return result;
        }

        // original implemented with speaking table names (bulk insert - only sysadmin rights granted)
        // => replace with bcp via process that can be started like on "cmd" level
        private void ImportRepositoryInsert(string importDirectory)
        {
            // Import that needs neither bcp nor bulk-insert rights. It creates ## global temp
            // tables inside a transaction, fills them row by row from the tab-separated export
            // files through InsertFromFile, and copies them into the real tables with the same
            // id-mapping script as the bcp import. It does not open the connection, so the caller
            // has to, and it closes the connection at the end.
            CheckDisposed();
            System.Data.SqlClient.SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted);
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    command.Transaction = transaction;
                    command.CommandTimeout = 7200; // 2 hours

                    // create temporary tables
                    command.CommandText = @"
SET ANSI_NULLS ON;

SET QUOTED_IDENTIFIER ON;

/*** import data ***/ 
CREATE TABLE [##ImportedApplications](
	[ApplicationID] [int] IDENTITY(1,1) NOT NULL,
	[ApplicationName] [nvarchar](256) NOT NULL,
	[MandantID] [int] NOT NULL,
	[IsReadOnly] [bit] NULL,
	[ModificationCount] [int] NULL,
	[RepositoryType] [int] NULL,
	[InvertedIndex] [image] NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

CREATE TABLE [##ImportedDocuments](
	[DocumentID] [int] NOT NULL,
	[Name] [nvarchar](256) NOT NULL,
	[DocState] [nvarchar](256) NOT NULL,
	[TemplateID] [int] NOT NULL,
	[DocType] [nvarchar](256) NOT NULL,
	[DocTypeExtraction] [nvarchar](256) NOT NULL,
	[DocTypeFeedback] [nvarchar](256) NOT NULL,
	[DocTypeFeedbackState] [nvarchar](256) NOT NULL,
	[CreateDate] [nvarchar](256) NOT NULL,
	[FeedbackDate] [nvarchar](256) NOT NULL,
	[Version] [int] NOT NULL,
	[Description] [nvarchar](256) NOT NULL,
	[CategoryID] [int] NOT NULL,
	[ApplicationID] [int] NOT NULL,
	[MandantID] [int] NOT NULL,
	[Compiled] [image] NOT NULL,
	[LastUsage] [datetime] NULL,
	[UsageCount] [int] NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

CREATE TABLE [##ImportedFields](
	[DocumentID] [int] NOT NULL,
	[FieldName] [nvarchar](256) NOT NULL,
	[FieldValueRaw] [nvarchar](1024) NOT NULL,
	[FieldPositionRaw] [nvarchar](256) NOT NULL,
	[FieldValueExtraction] [nvarchar](1024) NOT NULL,
	[FieldPositionExtraction] [nvarchar](256) NOT NULL,
	[FieldState] [nvarchar](256) NOT NULL,
	[FieldValueFeedback] [nvarchar](1024) NOT NULL,
	[FieldPositionFeedback] [nvarchar](256) NOT NULL,
	[FieldStateFeedback] [nvarchar](256) NOT NULL,
	[NumberOfFeedbackOK] [int] NOT NULL,
	[NumberOfFeedbackSubst] [int] NOT NULL,
	[Description] [nvarchar](256) NOT NULL
) ON [PRIMARY];

CREATE TABLE [##ImportedFulltexts](
	[DocumentID] [int] NOT NULL,
	[FulltextIndex] [smallint] NOT NULL,
	[Type] [int] NOT NULL,
	[Data] [image] NOT NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

CREATE TABLE [##ImportedImages](
	[DocumentID] [int] NOT NULL,
	[ImageIndex] [smallint] NOT NULL,
	[Guid] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](64) NOT NULL,
	[Type] [nvarchar](64) NOT NULL,
	[Image] [image] NOT NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];
";
                    // The ## tables are global temporary tables, which the server removes when the
                    // creating session ends, so no explicit drop follows.
                    command.ExecuteNonQuery();

                    // insert into tables
                    InsertFromFile(importDirectory, transaction, @"images.txt");
                    // Each InsertFromFile call runs its inserts inside this transaction, so the
                    // staged rows and the copy commit or roll back together.
                    InsertFromFile(importDirectory, transaction, @"applications.txt");
                    InsertFromFile(importDirectory, transaction, @"documents.txt");
                    InsertFromFile(importDirectory, transaction, @"fields.txt");
                    InsertFromFile(importDirectory, transaction, @"fulltexts.txt");

                    // insert into real tables
                    command.CommandText = @"
DECLARE @str_command nvarchar(512);

/*** get ids ***/
IF NOT EXISTS(SELECT [MandantID]
  FROM [Mandants])
  INSERT into [Mandants] (MandantName) values ('');

declare @MandantID int;
set @MandantID = (SELECT MIN([MandantID])
  FROM [Mandants]);

IF NOT EXISTS(SELECT [CategoryID]
  FROM [Categories])
  INSERT into [Categories] (CategoryName, Description, MandantID) values ('', '', @MandantID);

declare @CategoryID int;
set @CategoryID = (SELECT MIN([CategoryID])
  FROM [Categories]);

declare @ApplicationID int;
set @ApplicationID = (SELECT ApplicationID
  FROM [Applications]
  Where Applications.ApplicationName = @ApplicationName AND Applications.RepositoryType = @RepositoryType);

/**** insert data ****/
UPDATE [Applications]
   SET [IsReadOnly] = 1
      ,[ModificationCount] = CAST(RAND() * 100000 as int) /** invalidate inverted index because document ids change **/
      ,[InvertedIndex] = ap2.InvertedIndex
   FROM [Applications] AS ap
    JOIN [##ImportedApplications] AS ap2
    ON ap.[ApplicationID] = @ApplicationID;

/*****  insert documents *****/
  CREATE Table #DocumntIDMapping (NewDocumentID int, OldDocumentID int);

   
  INSERT INTO [Documents] (
       [TemplateID]
      ,[CategoryID]
      ,[ApplicationID]
      ,[MandantID]
      ,[Name]
      ,[DocState]
      ,[DocType]
      ,[DocTypeExtraction]
      ,[DocTypeFeedback]
      ,[DocTypeFeedbackState]
      ,[CreateDate]
      ,[FeedbackDate]
      ,[Version]
      ,[Description]
      ,[Compiled]      
    )
      OUTPUT inserted.[DocumentID], inserted.[TemplateID] INTO #DocumntIDMapping
      SELECT [DocumentID], CategoryID=@CategoryID, ApplicationID=@ApplicationID, MandantID=@MandantID, '', '', '', '', '', '', '', '', 0, '', '' FROM [##ImportedDocuments];
 
  UPDATE [Documents]
   SET [Name] = imp.Name
      ,[DocState] = imp.DocState
      ,[TemplateID] = imp.TemplateID
      ,[DocType] = imp.DocType
      ,[DocTypeExtraction] = imp.DocTypeExtraction
      ,[DocTypeFeedback] = imp.DocTypeFeedback
      ,[DocTypeFeedbackState] = imp.DocTypeFeedbackState
      ,[CreateDate] = imp.CreateDate
      ,[FeedbackDate] = imp.FeedbackDate
      ,[Version] = imp.Version
      ,[Description] = imp.Description
      ,[Compiled] = imp.Compiled
      ,[LastUsage] = imp.LastUsage
      ,[UsageCount] = imp.UsageCount
   From [Documents] as docs 
   join [#DocumntIDMapping] as map on docs.DocumentID = map.NewDocumentID 
   join [##ImportedDocuments] as imp on imp.DocumentID = map.OldDocumentID;

/*****  insert fields *****/
INSERT INTO [Fields]
           ([DocumentID]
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
           ,[Description])
SELECT     map.NewDocumentID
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
           ,[Description] FROM [##ImportedFields] as fields 
            join [#DocumntIDMapping] as map on fields.DocumentID = map.OldDocumentID;

INSERT INTO [Images]([DocumentID]
      ,[ImageIndex]
      ,[Guid]
      ,[Name]
      ,[Type]
      ,[Image])
SELECT map.NewDocumentID
      ,[ImageIndex]
      ,[Guid]
      ,[Name]
      ,[Type]
      ,[Image]
  FROM [##ImportedImages] as images
  join [#DocumntIDMapping] as map on images.DocumentID = map.OldDocumentID;

INSERT INTO [Fulltexts] ([DocumentID]
      ,[FulltextIndex]
      ,[Type]
      ,[Data])
SELECT map.NewDocumentID
      ,[FulltextIndex]
      ,[Type]
      ,[Data]
  FROM [##ImportedFulltexts] as fulltexts
  join [#DocumntIDMapping] as map on fulltexts.DocumentID = map.OldDocumentID;


/*** reset read only flag ***/ 
UPDATE [Applications]
   SET [IsReadOnly] = 0
   FROM [Applications] as ap
   where ap.[ApplicationID] = @ApplicationID
";

                    SqlParameter paramApplicationName = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
                    paramApplicationName.Size = 256;
                    paramApplicationName.Value = repositoryName;
                    command.Parameters.Add(paramApplicationName);

                    SqlParameter paramRepositoryMode = new SqlParameter("@RepositoryType", SqlDbType.Int);
                    paramRepositoryMode.Value = (int)repositoryMode;
                    command.Parameters.Add(paramRepositoryMode);

                    // Runs the same copy script as the bcp import, against the ## staging tables.
                    command.ExecuteNonQuery();
                }
                transaction.Commit();
            }
            catch
            {
                // Rollback also undoes the staging tables created in this transaction, together
                // with any rows already copied.
                transaction.Rollback();
                throw;
            }
            finally
            {
                transaction.Dispose();
                connection.Close();
            }
        }

        /// <summary>
        /// Fills one ## staging table from a tab-separated file. The file name picks the INSERT and
        /// its typed parameters, and each line becomes one INSERT whose values are converted
        /// according to each parameter's SqlDbType, in parameter order.
        /// </summary>
        private void InsertFromFile(string importDirectory, System.Data.SqlClient.SqlTransaction transaction, string importName)
        {
            string filePath = Path.Combine(importDirectory, importName);

            SqlCommand command = connection.CreateCommand();
            // The command is enlisted in the caller's transaction, which SqlClient requires for
            // any command on a connection with a pending local transaction.
            command.Transaction = transaction;

            switch (importName)
            {
                case "images.txt":
                    command.CommandText = @"
                        INSERT INTO ##ImportedImages
                           ([DocumentID]
                           ,[ImageIndex]
                           ,[Guid]
                           ,[Name]
                           ,[Type]
                           ,[Image])
                         VALUES
                           (@DocumentID
                           ,@ImageIndex
                           ,@Guid
                           ,@Name
                           ,@Type
                           ,@Image)";

                    command.Parameters.Add("@DocumentID", SqlDbType.Int);
                    command.Parameters.Add("@ImageIndex", SqlDbType.SmallInt);
                    command.Parameters.Add("@Guid", SqlDbType.UniqueIdentifier);
                    command.Parameters.Add("@Name", SqlDbType.NVarChar, 64);
                    command.Parameters.Add("@Type", SqlDbType.NVarChar, 64);
                    command.Parameters.Add("@Image", SqlDbType.Image);
                    break;
                case "applications.txt":
                    command.CommandText = @"
                        INSERT INTO ##ImportedApplications
                           ([ApplicationName]
                           ,[MandantID]
                           ,[IsReadOnly]
                           ,[ModificationCount]
                           ,[RepositoryType]
                           ,[InvertedIndex])
                         VALUES
           (@ApplicationName
           ,@MandantID
           ,@IsReadOnly
           ,@ModificationCount
           ,@RepositoryType
           ,@InvertedIndex)";

                    command.Parameters.Add("@ApplicationName", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@MandantID", SqlDbType.Int);
                    command.Parameters.Add("@IsReadOnly", SqlDbType.Bit);
                    command.Parameters.Add("@ModificationCount", SqlDbType.Int);
                    command.Parameters.Add("@RepositoryType", SqlDbType.Int);
                    command.Parameters.Add("@InvertedIndex", SqlDbType.Image);
                    break;
                case "documents.txt":
                    command.CommandText = @"
                        INSERT INTO ##ImportedDocuments
           ([DocumentID]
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
           ,[ApplicationID]
           ,[MandantID]
           ,[Compiled]
           ,[LastUsage]
           ,[UsageCount])
                         VALUES
           (@DocumentID
           ,@Name
           ,@DocState
           ,@TemplateID
           ,@DocType
           ,@DocTypeExtraction
           ,@DocTypeFeedback
           ,@DocTypeFeedbackState
           ,@CreateDate
           ,@FeedbackDate
           ,@Version
           ,@Description
           ,@CategoryID
           ,@ApplicationID
           ,@MandantID
           ,@Compiled
           ,@LastUsage
           ,@UsageCount)";

                    command.Parameters.Add("@DocumentID", SqlDbType.Int);
                    command.Parameters.Add("@Name", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@DocState", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@TemplateID", SqlDbType.Int);
                    command.Parameters.Add("@DocType", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@DocTypeExtraction", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@DocTypeFeedback", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@DocTypeFeedbackState", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@CreateDate", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@FeedbackDate", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@Version", SqlDbType.Int);
                    command.Parameters.Add("@Description", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@CategoryID", SqlDbType.Int);
                    command.Parameters.Add("@ApplicationID", SqlDbType.Int);
                    command.Parameters.Add("@MandantID", SqlDbType.Int);
                    command.Parameters.Add("@Compiled", SqlDbType.Image);
                    command.Parameters.Add("@LastUsage", SqlDbType.DateTime).IsNullable = true;
                    command.Parameters.Add("@UsageCount", SqlDbType.Int);
                    break;
                case "fields.txt":
                    command.CommandText = @"
                        INSERT INTO ##ImportedFields
           ([DocumentID]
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
           ,[Description])
                         VALUES
           (@DocumentID
           ,@FieldName
           ,@FieldValueRaw
           ,@FieldPositionRaw
           ,@FieldValueExtraction
           ,@FieldPositionExtraction
           ,@FieldState
           ,@FieldValueFeedback
           ,@FieldPositionFeedback
           ,@FieldStateFeedback
           ,@NumberOfFeedbackOK
           ,@NumberOfFeedbackSubst
           ,@Description)";

                    command.Parameters.Add("@DocumentID", SqlDbType.Int);
                    command.Parameters.Add("@FieldName", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@FieldValueRaw", SqlDbType.NVarChar, 1024);
                    command.Parameters.Add("@FieldPositionRaw", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@FieldValueExtraction", SqlDbType.NVarChar, 1024);
                    command.Parameters.Add("@FieldPositionExtraction", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@FieldState", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@FieldValueFeedback", SqlDbType.NVarChar, 1024);
                    command.Parameters.Add("@FieldPositionFeedback", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@FieldStateFeedback", SqlDbType.NVarChar, 256);
                    command.Parameters.Add("@NumberOfFeedbackOK", SqlDbType.Int);
                    command.Parameters.Add("@NumberOfFeedbackSubst", SqlDbType.Int);
                    command.Parameters.Add("@Description", SqlDbType.NVarChar, 256);
                    break;
                case "fulltexts.txt":
                    command.CommandText = @"
                        INSERT INTO ##ImportedFulltexts
           ([DocumentID]
           ,[FulltextIndex]
           ,[Type]
           ,[Data])
                         VALUES
           (@DocumentID
           ,@FulltextIndex
           ,@Type
           ,@Data)";

                    command.Parameters.Add("@DocumentID", SqlDbType.Int);
                    command.Parameters.Add("@FulltextIndex", SqlDbType.SmallInt);
                    command.Parameters.Add("@Type", SqlDbType.Int);
                    command.Parameters.Add("@Data", SqlDbType.Image);
                    break;
                default: throw new Exception("unknown import");
            }

            using (StreamReader input = new StreamReader(filePath))
            {
                string str = null;
                while ((str = input.ReadLine()) != null)
                {
                    // Each line is split on tabs only; values are neither unquoted nor unescaped.
                    string[] values = str.Split('\t');
                    // When a line has more values than the command has parameters, the extra
                    // leading values are skipped, and parameters are matched to the trailing ones.
                    // Example: 7 values against 6 parameters give an offset of 1, so value 0 is
                    // ignored and parameter i takes value i + 1. A line with fewer values gives a
                    // negative offset and fails with an index error.
                    int count = values.Length - command.Parameters.Count;

                    for (int i = 0; i < command.Parameters.Count; i++)
                    {
                        SqlParameter parameter = command.Parameters[i];

                        switch (parameter.SqlDbType)
                        {
                            case SqlDbType.Int:
                                // An empty integer value becomes 0; any other text must parse as
                                // an int.
                                parameter.Value = values[i + count] == "" ?
                                    0 : int.Parse(values[i + count]);
                                break;
                            case SqlDbType.SmallInt:
                                parameter.Value = short.Parse(values[i + count]);
                                break;
                            case SqlDbType.NVarChar:
                                // Strings are cut to the parameter size. For example, a
                                // 300-character name sent through a 256-character parameter keeps
                                // its first 256 characters.
                                parameter.Value = values[i + count].Substring(0, Math.Min(parameter.Size, values[i + count].Length));
                                break;
                            case SqlDbType.UniqueIdentifier:
                                parameter.Value = new Guid(values[i + count]);
                                break;
                            case SqlDbType.Image:
                                // Binary data is expected as hexadecimal text, two characters per
                                // byte: "0AFF" becomes { 0x0A, 0xFF }. An odd trailing character
                                // is dropped by the integer division.
                                byte[] value = new byte[values[i + count].Length / 2];
                                for (int j = 0; j < value.Length; j++)
                                    value[j] = byte.Parse(values[i + count].Substring(2 * j, 2), System.Globalization.NumberStyles.HexNumber);
                                parameter.Value = value;
                                break;
                            case SqlDbType.Bit:
                                // Bit values are parsed as integers and passed on as an int.
                                parameter.Value = int.Parse(values[i + count]);
                                break;
                            case SqlDbType.DateTime:
                                // An empty date becomes 1 January 2000 rather than NULL; other
                                // text is parsed by DateTime.Parse using the current culture.
                                parameter.Value = values[i + count] == "" ? new DateTime(2000, 1, 1) : DateTime.Parse(values[i + count]);
                                break;
                            default: throw new Exception("Unknwon SqlDbType");
                        }
                    }

                    // One round trip per line, reusing the same command and parameter objects for
                    // every row.
                    command.ExecuteNonQuery();
                }
            }
        }

        // original implemented with speaking table names (bulk insert - only sysadmin rights granted)
        // => replace with bcp via process that can be started like on "cmd" level
        private void ImportRepositoryBulk(string importDirectory)
        {
            // Variant that loads the export with server-side BULK INSERT, so the export directory
            // has to be readable by the SQL Server service. The whole job, including the staging
            // tables and the copy, runs as one batch in one transaction.
            SqlTransaction transaction = connection.BeginTransaction();
            try
            {
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    command.Transaction = transaction;
                    command.CommandTimeout = 3600; 

                    // Unlike the other two imports, the staging tables here are local # temp
                    // tables, because BULK INSERT runs in this same session. Each BULK INSERT
                    // statement is built as text from @ImportDirectory, the fixed file names and
                    // the matching .xml format files, and is run through sp_executesql.
                    command.CommandText = @"
SET ANSI_NULLS ON;

SET QUOTED_IDENTIFIER ON;

/*** get ids ***/
IF NOT EXISTS(SELECT [MandantID]
  FROM [Mandants])
  INSERT into [Mandants] (MandantName) values ('');

declare @MandantID int;
set @MandantID = (SELECT MIN([MandantID])
  FROM [Mandants]);

IF NOT EXISTS(SELECT [CategoryID]
  FROM [Categories])
  INSERT into [Categories] (CategoryName, Description, MandantID) values ('', '', @MandantID);

declare @CategoryID int;
set @CategoryID = (SELECT MIN([CategoryID])
  FROM [Categories]);

declare @ApplicationID int;
set @ApplicationID = (SELECT ApplicationID
  FROM [Applications]
  Where Applications.ApplicationName = @ApplicationName AND Applications.RepositoryType = @RepositoryType);

/*** import data ***/ 
CREATE TABLE [#ImportedApplications](
	[ApplicationID] [int] IDENTITY(1,1) NOT NULL,
	[ApplicationName] [nvarchar](256) NOT NULL,
	[MandantID] [int] NOT NULL,
	[IsReadOnly] [bit] NULL,
	[ModificationCount] [int] NULL,
	[RepositoryType] [int] NULL,
	[InvertedIndex] [image] NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

CREATE TABLE [#ImportedDocuments](
	[DocumentID] [int] NOT NULL,
	[Name] [nvarchar](256) NOT NULL,
	[DocState] [nvarchar](256) NOT NULL,
	[TemplateID] [int] NOT NULL,
	[DocType] [nvarchar](256) NOT NULL,
	[DocTypeExtraction] [nvarchar](256) NOT NULL,
	[DocTypeFeedback] [nvarchar](256) NOT NULL,
	[DocTypeFeedbackState] [nvarchar](256) NOT NULL,
	[CreateDate] [nvarchar](256) NOT NULL,
	[FeedbackDate] [nvarchar](256) NOT NULL,
	[Version] [int] NOT NULL,
	[Description] [nvarchar](256) NOT NULL,
	[CategoryID] [int] NOT NULL,
	[ApplicationID] [int] NOT NULL,
	[MandantID] [int] NOT NULL,
	[Compiled] [image] NOT NULL,
	[LastUsage] [datetime] NULL,
	[UsageCount] [int] NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

CREATE TABLE [#ImportedFields](
	[DocumentID] [int] NOT NULL,
	[FieldName] [nvarchar](256) NOT NULL,
	[FieldValueRaw] [nvarchar](1024) NOT NULL,
	[FieldPositionRaw] [nvarchar](256) NOT NULL,
	[FieldValueExtraction] [nvarchar](1024) NOT NULL,
	[FieldPositionExtraction] [nvarchar](256) NOT NULL,
	[FieldState] [nvarchar](256) NOT NULL,
	[FieldValueFeedback] [nvarchar](1024) NOT NULL,
	[FieldPositionFeedback] [nvarchar](256) NOT NULL,
	[FieldStateFeedback] [nvarchar](256) NOT NULL,
	[NumberOfFeedbackOK] [int] NOT NULL,
	[NumberOfFeedbackSubst] [int] NOT NULL,
	[Description] [nvarchar](256) NOT NULL
) ON [PRIMARY];

CREATE TABLE [#ImportedFulltexts](
	[DocumentID] [int] NOT NULL,
	[FulltextIndex] [smallint] NOT NULL,
	[Type] [int] NOT NULL,
	[Data] [image] NOT NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

CREATE TABLE [#ImportedImages](
	[DocumentID] [int] NOT NULL,
	[ImageIndex] [smallint] NOT NULL,
	[Guid] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](64) NOT NULL,
	[Type] [nvarchar](64) NOT NULL,
	[Image] [image] NOT NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];

DECLARE @str_command nvarchar(512);
SET @str_command = 'BULK INSERT [#ImportedApplications] FROM ''' + @ImportDirectory + '\applications.txt'' WITH (FORMATFILE=''' + @ImportDirectory + '\applications.xml'')';
EXEC SP_EXECUTESQL @str_command;
SET @str_command = 'BULK INSERT [#ImportedDocuments] FROM ''' + @ImportDirectory + '\documents.txt'' WITH (FORMATFILE=''' + @ImportDirectory + '\documents.xml'')';
EXEC SP_EXECUTESQL @str_command;
SET @str_command = 'BULK INSERT [#ImportedFields] FROM ''' + @ImportDirectory + '\fields.txt'' WITH (FORMATFILE=''' + @ImportDirectory + '\fields.xml'')';
EXEC SP_EXECUTESQL @str_command;
SET @str_command = 'BULK INSERT [#ImportedImages] FROM ''' + @ImportDirectory + '\images.txt'' WITH (FORMATFILE=''' + @ImportDirectory + '\images.xml'')';
EXEC SP_EXECUTESQL @str_command;
SET @str_command = 'BULK INSERT [#ImportedFulltexts] FROM ''' + @ImportDirectory + '\fulltexts.txt'' WITH (FORMATFILE=''' + @ImportDirectory + '\fulltexts.xml'')';
EXEC SP_EXECUTESQL @str_command;

/**** insert data ****/
UPDATE [Applications]
   SET [IsReadOnly] = 1
      ,[ModificationCount] = CAST(RAND() * 100000 as int) /** invalidate inverted index because document ids change **/  
      ,[InvertedIndex] = ap2.InvertedIndex
   FROM [Applications] AS ap
    JOIN [#ImportedApplications] AS ap2
    ON ap.[ApplicationID] = @ApplicationID;

/*****  insert documents *****/
  CREATE Table #DocumntIDMapping (NewDocumentID int, OldDocumentID int);

   
  INSERT INTO [Documents] (
       [TemplateID]
      ,[CategoryID]
      ,[ApplicationID]
      ,[MandantID]
      ,[Name]
      ,[DocState]
      ,[DocType]
      ,[DocTypeExtraction]
      ,[DocTypeFeedback]
      ,[DocTypeFeedbackState]
      ,[CreateDate]
      ,[FeedbackDate]
      ,[Version]
      ,[Description]
      ,[Compiled]      
    )
      OUTPUT inserted.[DocumentID], inserted.[TemplateID] INTO #DocumntIDMapping
      SELECT [DocumentID], CategoryID=@CategoryID, ApplicationID=@ApplicationID, MandantID=@MandantID, '', '', '', '', '', '', '', '', 0, '', '' FROM [#ImportedDocuments];
 
  UPDATE [Documents]
   SET [Name] = imp.Name
      ,[DocState] = imp.DocState
      ,[TemplateID] = imp.TemplateID
      ,[DocType] = imp.DocType
      ,[DocTypeExtraction] = imp.DocTypeExtraction
      ,[DocTypeFeedback] = imp.DocTypeFeedback
      ,[DocTypeFeedbackState] = imp.DocTypeFeedbackState
      ,[CreateDate] = imp.CreateDate
      ,[FeedbackDate] = imp.FeedbackDate
      ,[Version] = imp.Version
      ,[Description] = imp.Description
      ,[Compiled] = imp.Compiled
      ,[LastUsage] = imp.LastUsage
      ,[UsageCount] = imp.UsageCount
   From [Documents] as docs 
   join [#DocumntIDMapping] as map on docs.DocumentID = map.NewDocumentID 
   join [#ImportedDocuments] as imp on imp.DocumentID = map.OldDocumentID;

/*****  insert fields *****/
INSERT INTO [Fields]
           ([DocumentID]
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
           ,[Description])
SELECT     map.NewDocumentID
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
           ,[Description] FROM [#ImportedFields] as fields 
            join [#DocumntIDMapping] as map on fields.DocumentID = map.OldDocumentID;

INSERT INTO [Images]([DocumentID]
      ,[ImageIndex]
      ,[Guid]
      ,[Name]
      ,[Type]
      ,[Image])
SELECT map.NewDocumentID
      ,[ImageIndex]
      ,[Guid]
      ,[Name]
      ,[Type]
      ,[Image]
  FROM [#ImportedImages] as images
  join [#DocumntIDMapping] as map on images.DocumentID = map.OldDocumentID;

INSERT INTO [Fulltexts] ([DocumentID]
      ,[FulltextIndex]
      ,[Type]
      ,[Data])
SELECT map.NewDocumentID
      ,[FulltextIndex]
      ,[Type]
      ,[Data]
  FROM [#ImportedFulltexts] as fulltexts
  join [#DocumntIDMapping] as map on fulltexts.DocumentID = map.OldDocumentID;


/*** reset read only flag ***/ 
UPDATE [Applications]
   SET [IsReadOnly] = 0
   FROM [Applications] as ap
   where ap.[ApplicationID] = @ApplicationID
";

                    SqlParameter paramApplicationName = new SqlParameter("@ApplicationName", SqlDbType.NVarChar);
                    paramApplicationName.Size = 256;
                    paramApplicationName.Value = repositoryName;
                    command.Parameters.Add(paramApplicationName);

                    SqlParameter paramRepositoryMode = new SqlParameter("@RepositoryType", SqlDbType.Int);
                    paramRepositoryMode.Value = (int)repositoryMode;
                    command.Parameters.Add(paramRepositoryMode);

                    // The directory goes in as a parameter of at most 256 characters and is joined
                    // into the dynamic statements inside the batch.
                    SqlParameter paramImportDirectory = new SqlParameter("@ImportDirectory", SqlDbType.NVarChar);
                    paramImportDirectory.Size = 256;
                    paramImportDirectory.Value = importDirectory;
                    command.Parameters.Add(paramImportDirectory);

                    command.ExecuteNonQuery();
                }
                transaction.Commit();
            }
            catch
            {
                transaction.Rollback();
                throw;
            }
            finally
            {
                transaction.Dispose();
                connection.Close();
            }
        }

        /// <summary>
        /// Stamps each given document with one shared timestamp and raises its UsageCount by one,
        /// running one UPDATE per id on a reused command. Unknown ids change nothing. The ids are
        /// not limited to this repository, and no transaction groups the updates.
        /// </summary>
        internal void UpdateUsageCounters(int[] sampleIds)
        {
            try
            {
                this.connection.Open();
                using (var command = this.connection.CreateCommand())
                {
                    command.Connection = this.connection;
                    command.CommandType = System.Data.CommandType.Text;
                    // Taken once before the loop, so all documents of one call get the same
                    // LastUsage, from this machine's clock rather than the server's.
                    var time = System.DateTime.Now;
                    command.CommandText =
                        @"
                            UPDATE [Documents]
                            SET [LastUsage] = @Now
                              ,[UsageCount] = [UsageCount] + 1
                            WHERE DocumentID = @DocumentID;";

                    var timeParameter = new System.Data.SqlClient.SqlParameter("@Now", System.Data.SqlDbType.DateTime);
                    timeParameter.Value = time;
                    command.Parameters.Add(timeParameter);

                    var docIdParameter = new System.Data.SqlClient.SqlParameter("@DocumentID", System.Data.SqlDbType.Int);
                    command.Parameters.Add(docIdParameter);

                    // A document listed twice is counted twice. A NULL UsageCount stays NULL,
                    // because NULL + 1 is NULL; GetDocument repairs that case.
                    foreach (var sampleId in sampleIds)
                    {
                        docIdParameter.Value = sampleId;
                        command.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                this.connection.Close();
            }
        }

        /// <summary>
        /// Clears LastUsage and sets UsageCount to 0 for every document of this repository. A
        /// missing application makes GetApplicationId throw before any update runs.
        /// </summary>
        internal void ResetUsageCounters()
        {
            try
            {
                this.connection.Open();
                using (var command = this.connection.CreateCommand())
                {
                    command.Connection = this.connection;
                    command.CommandType = System.Data.CommandType.Text;

                    // set data base name for all later command execution
                    int appId = GetApplicationId(command, repositoryName,repositoryMode);

                    // The command keeps the name and mode parameters from the id lookup; the
                    // UPDATE refers only to @ApplicationID.
                    command.CommandText =
                        @"
                            UPDATE [Documents]
                            SET [LastUsage] = NULL
                               ,[UsageCount] = 0
                            WHERE ApplicationID = @ApplicationID;";

                    var appIdParameter = new System.Data.SqlClient.SqlParameter("@ApplicationID", System.Data.SqlDbType.Int);
                    appIdParameter.Value = appId;
                    command.Parameters.Add(appIdParameter);

                    command.ExecuteScalar();
                }
            }
            finally
            {
                this.connection.Close();
            }
        }

        /// <summary>
        /// Clears LastUsage and sets UsageCount to 0 for one document id, in any repository.
        /// GetDocument calls it after closing the connection when it finds a NULL counter.
        /// </summary>
        internal void ResetUsageCounters(int documentId)
        {
            try
            {
                this.connection.Open();
                using (var command = this.connection.CreateCommand())
                {
                    command.Connection = this.connection;
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText =
                        "UPDATE [Documents] SET [LastUsage] = NULL, [UsageCount] = 0 WHERE DocumentID = @DocumentID;";

                    var docIdParameter = new System.Data.SqlClient.SqlParameter("@DocumentID", System.Data.SqlDbType.Int);
                    docIdParameter.Value = documentId;
                    command.Parameters.Add(docIdParameter);

                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                this.connection.Close();
            }
        }

        /// <summary>
        /// updates doc state for given documents
        /// </summary>
        /// <param name="documentIds">documents to update state</param>
        /// <param name="state">new state</param>
        /// <returns>number of successful changed documents</returns>
        internal int UpdateState(int[] documentIds, string state)
        {
            // Sets DocState to the given text for each id, one UPDATE per id, and sums the
            // affected rows. Unknown ids add 0, and a repeated id is counted each time. The state
            // is not checked against the states the other methods use, and the ids are not limited
            // to this repository.
            try
            {
                this.connection.Open();
                using (var command = this.connection.CreateCommand())
                {
                    command.Connection = this.connection;
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText =
                        @"
                            UPDATE [Documents]
                            SET [DocState] = @State
                            WHERE DocumentID = @DocumentID;";
                    var docIdParameter = new System.Data.SqlClient.SqlParameter("@DocumentID", System.Data.SqlDbType.Int);
                    command.Parameters.Add(docIdParameter);

                    var stateParameter = new System.Data.SqlClient.SqlParameter("@State", System.Data.SqlDbType.NVarChar);
                    // A size of 256 matches the nvarchar(256) DocState column of the staging
                    // schema, and SqlClient cuts a longer value to that size.
                    stateParameter.Size = 256;
                    stateParameter.Value = state;
                    command.Parameters.Add(stateParameter);

                    int numChanged = 0;
                    foreach (var docId in documentIds)
                    {
                        docIdParameter.Value = docId;
                        // ExecuteNonQuery returns the rows changed by this one UPDATE, at most the
                        // number of rows with that id.
                        numChanged += command.ExecuteNonQuery();
                    }
                    return numChanged;
                }
            }
            finally
            {
                this.connection.Close();
            }
        }
        #endregion
    }
}
