namespace DrabeTix.Art.Engine
{
    using System;
    using System.Data.SqlClient;
    using DrabeTix.Art.Kernel;
    using DrabeTix.Art.Repository;
    using DrabeTix.Art.Repository.Engine;
    using DrabeTix.Data.Xml;

    /// <summary>
    /// Provides methods for data access from and to the database.
    /// </summary>
    public class Repository
    {
        /// <summary>
        /// Data access to database.
        /// </summary>
        RepositoryEngine repoEngine;

        private IBaseMethods kernelBaseMethods;
        private ITestHelper kernelTestHelper;

        private InvertedIndex invertedIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="Repository"/> class.
        /// </summary>
        /// <param name="_kernelBaseMethods">The kernel base methods.</param>
        /// <param name="_kernelTestHelper">The kernel test helper.</param>
        /// <param name="_invertedIndex">The inverted index.</param>
        public Repository(IBaseMethods _kernelBaseMethods, ITestHelper _kernelTestHelper, InvertedIndex _invertedIndex)
        {
            // Each instance starts with its own engine; the RepoEngine setter can replace it
            // later.
            this.repoEngine = new RepositoryEngine();
            this.kernelBaseMethods = _kernelBaseMethods;
            this.kernelTestHelper = _kernelTestHelper;
            this.invertedIndex = _invertedIndex;
        }

        /// <summary>
        /// Gets manages access to the repository
        /// </summary>
        private IDataAccessV3_3 myDataAccess
        {
            get
            {
                // Resolved on every call, so replacing the engine through RepoEngine also switches
                // the data access used by all methods.
                return this.repoEngine.DataAccess;
            }
        }

        /// <summary>
        /// Gets or sets the repo engine.
        /// </summary>
        /// <value>The repo engine.</value>
        public RepositoryEngine RepoEngine
        {
            get
            {
                return this.repoEngine;
            }

            set
            {
                // Replacing the engine changes where every later call reads and writes; the
                // inverted index is not rebuilt here.
                this.repoEngine = value;
            }
        }

        /// <summary>
        /// Adds a document to the database.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>A System.Int32.</returns>
        public int AddDocument(DocumentData document)
        {
            // Only the Doc part is checked here; a document without Doc is rejected before
            // anything is compiled or stored.
            if (document.Doc == null)
                throw new ArgumentNullException("document");

            DocumentV3 databaseDoc = new DocumentV3();

            // compile document or check tag?
            if (document.Compiled == null)
            {
                // Compile only when the caller has not supplied compiled data; the result is
                // stored back on the document, so the caller sees it and a second call does not
                // compile again.
                document.Compiled = kernelBaseMethods.CompileDocument(document.Doc);
            }

            // add to database
            int sampleId = this.repoEngine.PutDocument(document.Doc, document.Compiled);

            // A positive ID means the document was stored. Only then is the ID written into the
            // document and the document added to the inverted index, so the index never holds a
            // document the database rejected.
            if (sampleId > 0)
            {
                // The ID is set before indexing so that the index entry carries the new sample ID.
                ArtDataPoolHelper.SetDocumentId(document.Doc, sampleId, true);
                invertedIndex.AddDocument(document);
            }

            return sampleId;
        }

        /// <summary>
        /// Clears all tables of the datebase.
        /// </summary>
        public void ClearAllTables()
        {
            this.CheckConnectionSettings();
            this.myDataAccess.ClearAllTables();
        }

        /// <summary>
        ///  par id='orderedList' Returns an array of the id's of all currently existing documents.
        /// </summary>
        /// <returns></returns>
        public int[] GetAllIDsOfActiveDocuments()
        {
            // The connection is checked first so that a missing setting gives its own message and
            // not the wrapped SQL error.
            this.CheckConnectionSettings();

            try
            {
                return this.myDataAccess.GetAllIDsOfActiveDocuments();
            }
            catch (SqlException e)
            {
                // SQL errors are wrapped so callers handle one engine exception type; the original
                // stays available as inner exception.
                throw new DsArtEngineException(this.WriteErrorText(e), e);
            }
        }

        /// <summary>
        ///  par id='orderedList' Returns all documents existing in the repository. Each returned document contains only the root node
        /// and one document node. The document node contains fields and run-time attributes, if <paramref name="includeFields" />
        /// is <c>true</c>.
        /// </summary>
        /// <param name="includeFields">if set to <c>true</c>, the returned documents contain a field tree with run-time attributes.</param>
        /// <returns>
        ///   <para>An array of documents of type <see cref="Document" />.</para>
        ///   <para>The array is <c>null</c>, if no documents are present in the repository.</para>
        /// </returns>
        public Document[] GetAllDocuments(bool includeFields)
        {
            DocumentV3[] tmp = null;
             
            try
            {
                tmp = this.myDataAccess.GetAllDocuments(includeFields);
            }
            catch (SqlException e)
            {
                throw new DsArtEngineException(this.WriteErrorText(e), e);
            }

            // No documents gives null, not an empty array, so callers must test for null.
            if (tmp == null) 
                return null;

            Document[] result = new Document[tmp.Length];
            for (int i = 0; i < tmp.Length; i++)
            {
                DataPool dp = this.ConvertDBDocument(tmp[i]);
                // Each converted data pool has a Field as root node, and that node holds the
                // document as its first entry; only that document is returned.
                result[i] = ((Field)dp.RootNode).Documents[0];
            }
            return result;
        }

        /// <summary>
        ///  par id='orderedList' Returns the document with the given sample ID.
        /// </summary>
        /// <param name="documentID">Sample ID.</param>
        /// <param name="compiledFulltext">Returns the fulltext of the document converted in ASCII values.</param>
        /// <returns>Newly created sample as data pool.</returns>
        public DataPool GetDocument(int documentID, out byte[] compiledFulltext)
        {
            this.CheckConnectionSettings();

            DataPool result = null;
            compiledFulltext = null;

            // The compiled fulltext is taken from the same record that is converted, so both out
            // value and result refer to one read. Both stay null when the ID is unknown.
            DocumentV3 repoDoc = this.myDataAccess.GetDocument(documentID, true);

            if (repoDoc != null)
            {
                compiledFulltext = repoDoc.Compiled;
                result = this.ConvertDBDocument(repoDoc);
            }

            return result;
        }

        /// <summary>
        /// Tests if a document with the given ID is present in the repository.
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        /// <returns>
        /// <c>true</c>, if a document with the given ID is present in the repository; otherwise <c>false</c>.
        /// </returns>
        public bool DocumentExists(int documentID)
        {
            this.CheckConnectionSettings();
            return this.myDataAccess.DocumentExists(documentID);
        }

        /// <summary>
        ///  par id='orderedList' Gets the number of documents currently stored in the repository
        /// </summary>
        /// <returns>The number of documents.</returns>
        public int GetDocumentCount()
        {
            this.CheckConnectionSettings();
            return this.myDataAccess.GetDocumentCount();
        }

        /// <summary>
        ///  Gets the creation date of the current object.
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        public string GetDocumentCreationDate(int documentID)
        {
            this.CheckConnectionSettings();
            // This read passes false, unlike GetDocument, because only the creation date is
            // needed. An unknown ID gives null.
            DocumentV3 repoDoc = this.myDataAccess.GetDocument(documentID, false);
            if (repoDoc == null)
                return null;
            else
                return repoDoc.CreationDate;
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        /// <param name="imageIndex">Index of the image.</param>
        /// <returns>
        /// An image instance of the repository
        /// </returns>
        public ImageV3 GetImage(int documentID, int imageIndex)
        {
            this.CheckConnectionSettings();
            return this.myDataAccess.GetImage(documentID, imageIndex);
        }

        /// <summary>
        /// Gets number of images of document set in current sample by id.
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        /// <returns>
        /// The number of images.
        /// </returns>
        public int GetImageCount(int documentID)
        {
            this.CheckConnectionSettings();
            return this.myDataAccess.GetImageCount(documentID);
        }

        /// <summary>
        /// Gets the fulltext.
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        /// <param name="fulltextIndex">Index of the fulltext.</param>
        /// <returns>A repository specific fulltext instance for the referenced document and fulltext.</returns>
        public FulltextV3 GetFulltext(int documentID, int fulltextIndex)
        {
            this.CheckConnectionSettings();
            return this.myDataAccess.GetFulltext(documentID, fulltextIndex);
        }

        /// <summary>
        /// Gets number of fulltexts of document set in current sample by id.
        /// Counter first fullText in xml file is 0, second 1 and so on!
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        /// <returns>An integer for the number of fulltexts set in a document.</returns>
        public int GetFulltextCount(int documentID)
        {
            this.CheckConnectionSettings();
            return this.myDataAccess.GetFulltextCount(documentID);
        }

        /// <summary>
        ///  par id='orderedList' The overall number of document in the repository is count. Including documents deleted in the repository.
        /// </summary>
        /// <returns></returns>
        public int GetModificationCount()
        {
            this.CheckConnectionSettings();

            try
            {
                return this.myDataAccess.GetModificationCount();
            }
            catch (SqlException e)
            {
                throw new DsArtEngineException(this.WriteErrorText(e), e);
            }
        }

        /// <summary>
        ///  par id='orderedList' Deletes the document from the repository.
        /// </summary>
        /// <param name="documentID"></param>
        public void RemoveDocument(int documentID)
        {
            this.CheckConnectionSettings();
            // The index entry is removed only when the database reports that a row was deleted,
            // which keeps index and database in step.
            if (this.myDataAccess.DeleteDocument(documentID))
                invertedIndex.RemoveDocument(documentID);
        }

        /// <summary>
        /// Sets the name of the sample document.
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        /// <param name="docName">The name of the document.</param>
        public void RenameDocument(int documentID, string docName)
        {
            this.CheckConnectionSettings();
            this.myDataAccess.SetDocumentName(documentID, docName);
        }

        /// <summary>
        /// Updates the specified document.
        /// </summary>
        /// <param name="doc">The document&#xD;&#xA;            to update in the repository.</param>
        /// <remarks>
        /// <para>
        /// <bold>Attention:</bold> If this method is used from an external system that can exactly build
        /// the XAPI, errors in the built XAPI could not be detected and lead to bad query results.
        /// By definition this method should not be exposed in the API.
        /// </para>
        /// </remarks>
        public void UpdateDocument(Document doc)
        {
            this.CheckConnectionSettings();

            if (doc == null)
                throw new ArgumentNullException("document");

            // A document without an Art node cannot be updated, because the sample ID is read from
            // that node.
            if (!ArtDataPoolHelper.HasArtNode(doc))
                throw new ArgumentNullException("document.Art");

            // The document must carry its sample ID; reading Value on an empty ID throws
            // InvalidOperationException.
            int? documentId = ArtDataPoolHelper.GetDocumentId(doc);
            repoEngine.UpdateSample(doc, documentId.Value);
            // The index entry is built again from the stored sample, as a rebuilt index holds it:
            // the update keeps the stored images and full texts, which doc need not carry.
            byte[] compiled;
            DataPool stored = GetDocument(documentId.Value, out compiled);
            invertedIndex.RemoveDocument(documentId.Value);
            invertedIndex.AddDocument(new DocumentData(((Field)stored.RootNode).Documents[0], compiled));
        }

        public void ResetUsageCounters()
        {
            this.myDataAccess.ResetUsageCounters();
        }

        public int UpdateState(int[] documentIds, string state)
        {
            return this.myDataAccess.UpdateState(documentIds, state);
        }

        public void UpdateUsageCounters(int[] sampleIds)
        {
            this.myDataAccess.UpdateUsageCounters(sampleIds);
        }

        /// <summary>
        /// Checks the connection settings.
        /// </summary>
        public void CheckConnectionSettings()
        {
            // Fail with a clear message before any data access is attempted, instead of a null
            // reference deep inside the repository engine.
            if (this.repoEngine.Settings == null || this.repoEngine.Settings.Connection == null)
            {
                throw new DsArtEngineException("Connection to database not set.");
            }
            // Further checks of the settings themselves are left to the connection.
            this.repoEngine.Settings.Connection.CheckConnectionSettings();
        }

        private DataPool ConvertDBDocument(DocumentV3 repositoryDoc)
        {
            DataPool document = null;

            // Get populated document from repository.
            try
            {
                document = this.repoEngine.GetDocument(repositoryDoc);
            }
            catch (Exception exp)
            {
                // Any failure while building the data pool is reported as a corrupt document with
                // its sample ID. Only the inner message is kept, not the inner exception.
                throw new DsArtEngineException(string.Format("Document with sample ID {0} is corrupt! [{1}]", repositoryDoc.DocumentId, exp.Message));
            }

            return document;
        }

        private string WriteErrorText(Exception innerException)
        {
            // A missing column indicates a schema older than this code expects. In that case the
            // upgrade hint replaces the connection text completely, because the connection itself
            // worked.
            bool upgradeNeeded = innerException.Message.IndexOf("Invalid column name") >= 0;
            Settings set = this.repoEngine.Settings.Connection;
            // The connection text names repository, database, computer and instance so the failing
            // target can be found from the message alone.
            string errorText = string.Format("Cannot connect to repository with RepositoryName '{0}', DatabaseName {1}, ComputerName '{2}', InstanceName '{3}'.",
                set.RepositoryName, set.DatabaseName, set.ComputerName, set.InstanceName);
            if (upgradeNeeded) errorText = "The repository probably needs to be upgraded.";
            return errorText;
        }
    }
}
