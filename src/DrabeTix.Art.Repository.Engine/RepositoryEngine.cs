using System;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Repository.Engine
{
  /// <summary>
  /// Repository engine interface: Holds settings, creates a DataAccess interface and it allows access via data pool documents. 
  /// 
  /// This engine is universal for all PCRs.
  /// </summary>
  public class RepositoryEngine
  {
    private RepositoryEngineSettings settings;
    private EngineV3 engine;

    /// <summary>
    /// Initializes a new instance of the <see cref="RepositoryEngine"/> class.
    /// </summary>
    public RepositoryEngine()
    {
      engine = new EngineV3();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RepositoryEngine"/> class.
    /// </summary>
    /// <param name="settings">The connection settings.</param>
    public RepositoryEngine(RepositoryEngineSettings settings)
    {
      this.settings = settings;
      engine = new EngineV3();
      // The parameterless constructor leaves settings null, so PutDocument fails until Settings is
      // assigned.
      engine.Settings = settings.Connection;
    }

    /// <summary>
    /// Gets or sets the repository engine settings.
    /// </summary>
    public RepositoryEngineSettings Settings
    {
      get { return settings; }
      set { settings = value; engine.Settings = settings.Connection; }
    }

    /// <summary>
    /// Gets the DataAccess interface V3.3 (containing all repository access methods). Used for generic access to the Repository database.
    /// </summary>
    public IDataAccessV3_3 DataAccess
    {
      get { return engine.GetDataAccess(); }
    }

    /// <summary>
    /// Tests the connection.
    /// </summary>
    public void TestConnection()
    {
      try
      {
        DataAccess.TestConnection();
      }
      catch (Exception exc)
      {
        // Any connection failure is rethrown as UnauthorizedAccessException with the original
        // message.
        throw new UnauthorizedAccessException(string.Format("No connection to repository in database possible. [{0}]", exc.Message));
      }
    }

    /// <summary>
    /// Gets the count of all samples in repository (regardless of state).
    /// </summary>
    /// <returns></returns>
    public int GetSampleCount()
    {
      TestConnection();
      return DataAccess.GetDocumentCount();
    }

    /// <summary>
    /// Gets the ids of all samples in repository.
    /// </summary>
    public int[] GetSampleIds()
    {
      TestConnection();
      return DataAccess.GetAllIDsOfActiveDocuments();
    }

    /// <summary>
    /// Writes a data pool document from a repository document.
    /// </summary>
    /// <param name="sampleId">The repository ID of the esiting document.</param>
    /// <returns>
    /// The created DataPool document wit its original ID. If the document does not exist in repository, null will be returned.
    /// </returns>
    public DataPool GetDocument(int sampleId)
    {
      CheckSampleId(sampleId);
      DataPool pool = null;
      // The true flag loads the full document; UpdateSample passes false.
      DocumentV3 repoDoc = DataAccess.GetDocument(sampleId, true);
      if (repoDoc != null)
      {
        pool = GetDocument(repoDoc);
      }
      return pool;
    }

    /// <summary>
    /// Creates a DataPool document for the provided repository document.
    /// </summary>
    /// <param name="repoDoc">The provided repository document.</param>
    public DataPool GetDocument(DocumentV3 repoDoc)
    {
      if (repoDoc == null)
      {
        throw new ArgumentNullException("Repository document");
      }

      TestConnection();

      DataPool dataPool = new DataPool();
      Document doc = new Document(dataPool, repoDoc.DocumentType);
      RepositoryReaderHelper.GetGeneralInformations(repoDoc, doc);
      // Images are added before fields, because fields are linked to pages by their index in
      // doc.Sources.
      RepositoryReaderHelper.AddImagesAndFulltexts(repoDoc, DataAccess, doc);
      RepositoryReaderHelper.GetFields(repoDoc, doc);
      dataPool.RootNode.Documents.Add(doc);

      return dataPool;
    }

    /// <summary>
    /// Writes a new DataPool document to the database.
    /// </summary>
    /// <param name="doc">A DataPool document.</param>
    /// <returns>The repository ID of the created document. The ID of the provided data pool document is not changed.</returns>
    public int PutDocument(Document doc)
    {
      return PutDocument(doc, null);
    }

    /// <summary>
    /// Writes a new DataPool document to the database.
    /// </summary>
    /// <param name="doc">A DataPool document.</param>
    /// <param name="compiledDocument">Optional byte array of compiled document.</param>
    /// <returns>The repository ID of the created document. The ID of the provided data pool document is not changed.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown if no document is provided</exception>
    public int PutDocument(Document doc, byte[] compiledDocument)
    {
      if (doc == null)
      {
        throw new ArgumentNullException("Document");
      }

      DocumentV3 repoDoc = new DocumentV3();
      if (compiledDocument != null)
      {
        repoDoc.Compiled = compiledDocument;
      }

      TestConnection();
      RepositoryWriterHelper.AddGeneralInformations(doc, repoDoc);
      RepositoryWriterHelper.AddFields(doc, repoDoc);

      ImageV3[] repoImages = RepositoryWriterHelper.GetRepoImages(doc);
      // When fulltexts are turned off, null is passed and no fulltexts are written.
      FulltextV3[] repoFulltexts = settings.AddFulltexts ? RepositoryWriterHelper.GetRepoFulltexts(doc, repoImages.Length) : null;

      return PutRepoDocument(repoDoc, repoImages, repoFulltexts);
    }

    /// <summary>
    /// Writes the provided document to the database. This operation is instrinsically transactional.
    /// </summary>
    /// <param name="repoDoc">The repo doc.</param>
    /// <param name="repoImages">The repo images.</param>
    /// <param name="repoFulltexts">The repo fulltexts.</param>
    public int PutRepoDocument(DocumentV3 repoDoc, ImageV3[] repoImages, FulltextV3[] repoFulltexts)
    {
      int docId = 0;
      bool success = true;
      // Up to 5 attempts are made, but only SQL error 1205 (deadlock victim) is retried; any other
      // error is wrapped with the document name and the failing field, if known, and thrown at
      // once.
      for (int retries = 0; retries < 5; retries++)
      {
        success = true;
        try
        {
          docId = DataAccess.PutDocument(repoDoc, repoImages, repoFulltexts);
        }
        catch (Exception exc)
        {
          success = false;
          if (retries == 4 || !(exc is System.Data.SqlClient.SqlException) || ((exc as System.Data.SqlClient.SqlException).Number != 1205))
          {
            string fieldName = exc.Data["FieldName"] as string;
            if (fieldName == null)
            {
              fieldName = "(unknown)";
            }
            throw new Exception(string.Format("Problem in Doc '{0}', Field '{1}'.", repoDoc.Name, fieldName), exc);
          }
        }
        if (success)
        {
          break;
        }
      }
      // When all 5 attempts end in a deadlock, the last error is wrapped and thrown as above.
      return docId;
    }

    /// <summary>
    /// Updates an existing Repository document with the contents of a data pool Document.
    /// </summary>
    /// <param name="doc">A DataPool document. Can be from a newly created DataPool, it just has to have the correct DocumentId set in the ART node.</param>
    /// <param name="sampleId">The ID (from Repository) of the sample to update.</param>
    public void UpdateSample(Document doc, int sampleId)
    {
      if (doc == null)
      {
        throw new ArgumentNullException("Document");
      }

      CheckSampleId(sampleId);
      // Only general information and fields are rewritten; images and fulltexts in the store stay
      // as they are.
      DocumentV3 repoDoc = DataAccess.GetDocument(sampleId, false);
      RepositoryWriterHelper.AddGeneralInformations(doc, repoDoc);
      RepositoryWriterHelper.AddFields(doc, repoDoc);
      DataAccess.PutDocument(repoDoc);
    }

    /// <summary>
    /// Deletes the sample with the given id. This will mark the document as inactive.
    /// </summary>
    /// <param name="sampleId">The id of the sample to be deleted.</param>
    /// <returns>true if the sample was deleted, false otherwise.</returns>
    public bool DeleteSample(int sampleId)
    {
      CheckSampleId(sampleId);
      return DataAccess.DeleteDocument(sampleId);
    }

    /// <summary>
    /// Checks the given sample ID for validity:
    /// - test if ID is not zero
    /// - test connection to repository
    /// - test if sample exists
    /// </summary>
    /// <param name="sampleId">The sample ID.</param>
    private void CheckSampleId(int sampleId)
    {
      // Zero is rejected before any database access.
      if (sampleId == 0)
      {
        throw new ArgumentOutOfRangeException("Sample ID is 0.");
      }
      TestConnection();
      if (!DataAccess.DocumentExists(sampleId))
      {
        throw new InvalidOperationException(string.Format("Sample with ID {0} does not exist in repository.", sampleId));
      }
    }
  }
}
