/*
 * Exposes document repository operations over SQL Server by turning a shared Settings object into
 * connection strings and handing each call to a DatabaseProceduresV3 instance. Most public methods
 * build the database connection string from the settings, create a fresh DatabaseProceduresV3 with
 * the repository name and mode, delegate a single call to it, and dispose it through a using
 * block, so no connection outlives a call. TestConnection instead opens a raw SqlConnection, and
 * the IntegerArray methods reuse their int-array siblings. The repository name also scopes
 * results: GetDocument drops documents from other repositories, and inserts and deletes refuse to
 * run without one. The instance holds no state besides the settings, so calls may come in any
 * order once it has been constructed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.ExceptionServices;

namespace DrabeTix.Art.Repository.InterfaceImplementation {
    /// <summary>
    /// Implements the Version 3.0 of the DrabeTix SDK/API (Software Development Kit / Application Programming Interface).
    /// </summary>
    internal sealed class DataAccessV3 : IDataAccessV3_3, IDataAccessV3_2 {

        /// <summary>
        /// The only state of the instance; assigned once by the constructor and read on every call
        /// to build the connection string and pass on the repository name and mode.
        /// </summary>
        private Settings settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAccessV3"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public DataAccessV3(Settings settings) {
            // Rejecting null here lets every other method read settings members without checking
            // for null.
            if (settings == null) {
                throw new ArgumentNullException("Settings");
            }
            this.settings = settings;
        }

        #region IDataAccessV3 Members
        /// <summary>
        /// Returns true only when Open succeeds; a bad server, login or database makes Open throw,
        /// and that exception reaches the caller, so the shown code never returns false.
        /// </summary>
        public bool TestConnection() {
            string connString;
            // Without a database name only a server-level connection string is built, so the login
            // can be verified before any database is chosen; with a name, access to that database
            // is checked as well.
            if (settings.DatabaseName == null) {
                connString = Implementation.Helper.BuildServerConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword);
            } else {
                connString = Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName);
            }

            SqlConnection sqlConn = new SqlConnection(connString);
            sqlConn.Open();
            sqlConn.Close();
            return true;
        }

        /// <summary>
        /// Reads through DatabaseProceduresV3, then applies its own repository filter, so a caller
        /// gets null both for a missing document and for one owned by another repository.
        /// </summary>
        public DocumentV3 GetDocument(int documentId, bool includeFields) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                DocumentV3 doc = dbproc.GetDocument(documentId, includeFields);
                if (doc == null) {
                    return null;
                }

                // A null RepositoryName disables the filter; otherwise the names must match
                // exactly with ordinal, case-sensitive string equality, e.g. RepositoryName
                // "Archive" with doc.ApplicationName "archive" yields null.
                if (settings.RepositoryName == null || settings.RepositoryName == doc.ApplicationName) {
                    return doc;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Unlike GetDocument, no ApplicationName comparison is made here; only the repository name
        /// and mode handed to DatabaseProceduresV3 can scope the result.
        /// </summary>
        public string GetDocumentName(int documentId) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetDocumentName(documentId);
            }
        }

        public void SetDocumentName(int documentId, string docName) {
            // The null check comes before the connection is created, so an invalid argument never
            // costs a database round trip.
            if (docName == null) {
                throw new ArgumentNullException("docName");
            }

            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                dbproc.SetDocumentName(documentId, docName);
            }
        }

        /// <summary>
        /// The array comes back as built by DatabaseProceduresV3, with no repository filter applied
        /// in this method.
        /// </summary>
        public DocumentV3[] GetAllDocuments(bool includeFields) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {

                return dbproc.GetAllDocuments(includeFields);
            }
        }

        /// <summary>
        /// Stores a document with no images or fulltexts by passing empty arrays, not null. This
        /// overload skips the checks of the three-argument overload, including the requirement that
        /// documentId be 0.
        /// </summary>
        public int PutDocument(DocumentV3 document) {
            if (document == null) {
                throw new ArgumentNullException("document");
            }

            ImageV3[] images = new ImageV3[0];
            FulltextV3[] fulltexts = new FulltextV3[0];

            return PutDocumentInternal(document, images, fulltexts);
        } // PutDocument (V3.0)

        /// <summary>
        /// Insert-only entry point with images. Images must be non-null and non-empty. Fulltexts
        /// may be null, meaning none; if given, they must be non-empty and match images in length,
        /// so 3 images with 2 fulltexts throws before any connection is opened. A nonzero
        /// documentId is refused because updates are not supported.
        /// </summary>
        public int PutDocument(DocumentV3 document, ImageV3[] images, FulltextV3[] fulltexts) {
            if (document == null) {
                throw new ArgumentNullException("document");
            }
            if (images == null) {
                throw new ArgumentNullException("images");
            }
            if (images.Length == 0) {
                throw new ArgumentOutOfRangeException("images must not be empty");
            }
            if (fulltexts != null) {
                if (fulltexts.Length == 0) {
                    throw new ArgumentOutOfRangeException("fulltexts must not be empty");
                }
                if (images.Length != fulltexts.Length) {
                    throw new ArgumentOutOfRangeException("images and fulltexts must have same length");
                }
            }
            if (document.documentId != 0) {
                throw new ArgumentOutOfRangeException("Document must not have a docId (Only Insert but no Update is supported)");
            }

            return PutDocumentInternal(document, images, fulltexts);
        } // PutDocument (V3.0)

        /// <summary>
        /// Shared insert path for both PutDocument overloads. It temporarily stamps the active
        /// repository name on the caller's document and, in finally, puts back both ApplicationId
        /// and ApplicationName. The caller's object therefore looks unchanged after both success
        /// and failure, whatever the insert wrote into those two members.
        /// </summary>
        private int PutDocumentInternal(DocumentV3 document, ImageV3[] images, FulltextV3[] fulltexts) {
            // The originals are captured before the try so the finally block always has values to
            // restore, even when the repository check throws.
            int origAppID = document.ApplicationId;
            string origAppName = document.ApplicationName;

            try {
                // Writes need a target repository; without one there is no name to assign to the
                // document, so the call fails before touching the database.
                if (settings.RepositoryName == null) {
                    throw new ArgumentOutOfRangeException("No repository was specified.");
                }

                document.ApplicationName = settings.RepositoryName; // Dokument dem aktiven Repository zordnen

                using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                    // The return value comes from DatabaseProceduresV3. The using block disposes
                    // the procedures object first, and the finally block then restores the
                    // document.
                    return dbproc.PutDocument(document, images, fulltexts);
                }
            } finally {
                document.ApplicationId = origAppID;
                document.ApplicationName = origAppName;
            }
        }

        /// <summary>
        /// Like inserts, deletes require a repository name, while the read methods in this class
        /// run without one.
        /// </summary>
        public bool DeleteDocument(int documentId) {
            if (settings.RepositoryName == null) {
                throw new ArgumentOutOfRangeException("No repository was specified.");
            }

            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.DeleteDocument(documentId);
            }
        }

        /// <summary>
        /// Existence is answered by DatabaseProceduresV3 alone, with no repository comparison made
        /// in this method.
        /// </summary>
        public bool DocumentExists(int documentId) {

            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.DocumentExists(documentId);
            }
        }

        /// <summary>
        /// The count comes straight from DatabaseProceduresV3 for the given id.
        /// </summary>
        public int GetImageCount(int documentId) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetImageCount(documentId);
            }
        }

        /// <summary>
        /// imageIndex is not range-checked here; whatever bounds apply are enforced, if at all, by
        /// DatabaseProceduresV3.GetImage.
        /// </summary>
        public ImageV3 GetImage(int documentId, int imageIndex) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetImage(documentId, imageIndex);
            }
        }

        public void AppendImage(ImageV3 image) {
            // Null is rejected before any connection is built; the image itself carries everything
            // passed on, as no document id is supplied separately.
            if (image == null) {
                throw new ArgumentNullException("image");
            }
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                dbproc.AppendImage(image);
            }
        }

        /// <summary>
        /// The count comes from DatabaseProceduresV3 and can be read before calling GetFulltext
        /// with an index.
        /// </summary>
        public int GetFulltextCount(int documentId) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetFulltextCount(documentId);
            }
        }

        /// <summary>
        /// fulltextIndex is passed through unchecked, like imageIndex in GetImage.
        /// </summary>
        public FulltextV3 GetFulltext(int documentId, int fulltextIndex) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetFulltext(documentId, fulltextIndex);
            }
        }

        public void AppendFulltext(FulltextV3 fulltext) {
            // Null is rejected up front, as in AppendImage, so no connection is opened for an
            // invalid argument.
            if (fulltext == null) {
                throw new ArgumentNullException("fulltext");
            }
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                dbproc.AppendFulltext(fulltext);
            }
        }

        /// <summary>
        /// Gets the IDs of all entries of the given table
        /// </summary>
        public int[] GetAllIDsForTable(Table table) {
            // Opens one connection and returns the id array produced for the given table.
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetAllIDsForTable(table);
            }
        }

        /// <summary>
        /// Gets the IDs of all entries of the given table as an integer array object
        /// </summary>
        public IIntegerArray GetArrayAllIDsForTable(Table table) {
            // Wraps the plain array in an IntegerArray; the ids are fetched through
            // GetAllIDsForTable, so one database call serves both forms.
            return new IntegerArray(GetAllIDsForTable(table));
        }

        /// <summary>
        /// <para>Gets the ID of all active documents</para>
        /// <para>"Active" means they are not locked and not in deleted state in the DrabeTix system.</para>
        /// </summary>
        /// <returns>Returns an array containing all IDs of active documents.</returns>
        public int[] GetAllIDsOfActiveDocuments() {
            // The "active" filter described above is applied inside DatabaseProceduresV3, not in
            // this class.
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {

                return dbproc.GetAllIDsOfActiveDocuments();
            }
        }

        /// <summary>
        /// <para>Gets the ID of all active documents</para>
        /// <para>"Active" means they are not locked and not in deleted state in the DrabeTix system.</para>
        /// </summary>
        /// <returns>Returns an array containing all IDs of active documents.</returns>
        public IIntegerArray GetArrayAllIDsOfActiveDocuments() {
            // Same wrapping pattern as GetArrayAllIDsForTable, built on
            // GetAllIDsOfActiveDocuments.
            return new IntegerArray(GetAllIDsOfActiveDocuments());
        }

        /// <summary>
        /// Gets the number of documents in the repository
        /// </summary>
        public int GetDocumentCount() {
            // The count comes from DatabaseProceduresV3 for the repository name and mode given to
            // it.
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetDocumentCount();
            }
        }

        /// <summary>
        /// No repository name is required here, unlike DeleteDocument, so which rows are cleared
        /// depends on how DatabaseProceduresV3 uses the name and mode it receives.
        /// </summary>
        public void ClearAllTables() {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                dbproc.ClearAllTables();
            }
        }

        /// <summary>
        /// Reads the read-only flag through a fresh connection; nothing is cached, so each call
        /// reflects the current database state.
        /// </summary>
        public bool GetReadOnly() {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetReadOnly();
            }
        }

        /// <summary>
        /// The bool result is returned exactly as DatabaseProceduresV3 reports it.
        /// </summary>
        public bool SetReadOnly(bool readOnly) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.SetReadOnly(readOnly);
            }
        }

        /// <summary>
        /// Each call reads the current value from the database through a new connection.
        /// </summary>
        public int GetModificationCount() {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetModificationCount();
            }
        }

        /// <summary>
        /// All three arguments must be non-null before any connection is made. An empty documentIds
        /// array is allowed and goes through unchanged. The int result is whatever
        /// DatabaseProceduresV3 returns.
        /// </summary>
        public int ChangeFieldValue(int[] documentIds, string fieldName, string newFieldValue) {
            if (documentIds == null) {
                throw new ArgumentNullException("documentIds");
            }
            if (fieldName == null) {
                throw new ArgumentNullException("fieldName");
            }
            if (newFieldValue == null) {
                throw new ArgumentNullException("newFieldValue");
            }

            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.ChangeFieldValue(documentIds, fieldName, newFieldValue);
            }
        }

        /// <summary>
        /// Field count for one document, read directly through DatabaseProceduresV3.
        /// </summary>
        public int GetFieldCount(int documentId) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetFieldCount(documentId);
            }
        }

        /// <summary>
        /// The dictionary, int keys to string values for the named field, is returned as built by
        /// DatabaseProceduresV3; only a null fieldName is rejected here.
        /// </summary>
        public Dictionary<int, string> GetFieldValues(string fieldName) {
            if (fieldName == null) {
                throw new ArgumentNullException("fieldName");
            }

            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetFieldValues(fieldName);
            }
        }

        /// <summary>
        /// Returns the string-to-int mapping for the named field as built by DatabaseProceduresV3;
        /// a null fieldName throws before any connection is opened.
        /// </summary>
        public Dictionary<string, int> GetFieldStatistic(string fieldName) {
            if (fieldName == null) {
                throw new ArgumentNullException("fieldName");
            }

            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.GetFieldStatistic(fieldName);
            }
        }

        /// <summary>
        /// Delegates the reset in a single call, with no arguments to validate.
        /// </summary>
        public void ResetUsageCounters() {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                dbproc.ResetUsageCounters();
            }
        }

        /// <summary>
        /// sampleIds is passed on without a null check, so a null or empty array reaches
        /// DatabaseProceduresV3 as is.
        /// </summary>
        public void UpdateUsageCounters(int[] sampleIds) {
            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                dbproc.UpdateUsageCounters(sampleIds);
            }
        }

        /// <summary>
        /// Neither documentIds nor state is checked here, unlike ChangeFieldValue; the int result
        /// comes straight from DatabaseProceduresV3.
        /// </summary>
        public int UpdateState(int[] documentIds, string state) {

            using (Implementation.DatabaseProceduresV3 dbproc = new Implementation.DatabaseProceduresV3(Implementation.Helper.BuildDatabaseConnectionString(settings.ComputerName,
                settings.InstanceName,
                settings.LoginUser,
                settings.LoginPassword,
                settings.DatabaseName), settings.RepositoryName, settings.RepositoryMode)) {
                return dbproc.UpdateState(documentIds, state);
            }
        }
        #endregion
    } // class
} // namespace
