using System;
using System.Collections;
using DrabeTix.Data.Xml;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine.Filter;
using System.Data;
using DrabeTix.Data.Xml.Schema;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// Types for import data
  /// </summary>
  public enum ImportTypes
  {
    /// <summary>
    /// Import via binary data csv or similar
    /// </summary>
    File,
    /// <summary>
    /// Import data from sqlserver
    /// </summary>
    SqlServer
  }

  /// <summary>
  /// Runtime is used to separate SnapMatch Calls into several threads
  /// </summary>
  public interface IRuntime
  {
    /// <summary>
    /// False if calculation finished
    /// </summary>
    bool IsRunning { get; }

    /// <summary>
    /// Runs execution synchron
    /// </summary>
    /// <param name="rtDocuments">Set of documents to process</param>
    void RunSync(Hashtable rtDocuments);

    /// <summary>
    /// stops asynchron execution
    /// </summary>
    void Stop();

    /// <summary>
    /// Event which is fired on completion of matching (Asynchron only)
    /// </summary>
    event EventHandler RunFinished;

    /// <summary>
    /// Event which is fired on completion of one hashtable (for progress indicator)(Asynchron only)
    /// </summary>
    event EventHandler<RunEventArgs> SingleRunFinished;
  }

  /// <summary>
  /// SnapMatchModule Interface for Module Server
  /// </summary>
  public interface ISnapMatchModule : IDisposable
  {
    /// <summary>
    /// Configures the module parameter.
    /// </summary>
    /// <param name="parameter">The module parameter.</param>
    /// <param name="basePath">The base path.</param>
    /// <param name="moduleName">The module name.</param>
    /// <param name="schemaFileName">The data schema file name.</param>
    void Configure(object parameter, string basePath, string moduleName, string schemaFileName);

    /// <summary>
    /// Processes an XML document string and returns a transformed XML document string.
    /// </summary>
    /// <param name="xmlString">The original XML document.</param>
    /// <returns>The transformed XML document string.</returns>
    string Transform(string xmlString);


    /// <summary>
    /// Processes an XML document and returns a transformed XML document.
    /// </summary>
    /// <param name="xmlDocument">The original XML document.</param>
    /// <returns>The transformed XML document.</returns>
    XmlDocument Transform(XmlDocument xmlDocument);
  }

  /// <summary>
  /// Transform Interface is to use the Modul to transform Xml Pools
  /// </summary>
  public interface ITransformer
  {
    /// <summary>
    /// Loads parameters needed for transformation
    /// </summary>
    void Load();

    /// <summary>
    /// Sets the data schema to the interface.
    /// </summary>
    /// <param name="dataSchema">The data schema.</param>
    void SetDataSchema(DataSchema dataSchema);

    /// <summary>
    /// Transforms the values in a document to value supported by IDMate.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <returns></returns>
    XmlDocument Transform(XmlDocument document);

    /// <summary>
    /// Disposes the transformer.
    /// </summary>
    void Dispose();
  }

  /// <summary>
  /// Table Finder Interface is to use the Modul to find tables in Xml Pools
  /// </summary>
  public interface ITableFinder
  {
    /// <summary>
    /// Finds tables in the documents.
    /// </summary>
    /// <param name="reader">Document Pools to search tables in</param>
    void Init(IDataReader reader);

    /// <summary>
    /// Finds tables in the document.
    /// </summary>
    /// <param name="document">Document Pool to search tables in</param>
    void FindTable(Document document);
  }

  /// <summary>
  /// Report Interface is to use the Modul to test if the setup is working perfectly
  /// </summary>
  public interface IReport
  {
    /// <summary>
    /// Returns a html report containing all important information out of the index and the adaption
    /// </summary>
    /// <returns></returns>
    String GetHtmlInformation();
    /// <summary>
    /// Returns Index Information as Text
    /// </summary>
    /// <returns></returns>
    String GetIndexInformation();
    /// <summary>
    /// Returns Adaption Report for Documents as Text
    /// </summary>
    /// <returns></returns>
    String GetDocumentAdaptationInformation();
  }

  /// <summary>
  /// IAdaptionToDocuments
  /// </summary>
  public interface IAdaptionToDocuments
  {
    /// <summary>
    /// Start the import of the given files. This is needed, when the adaption file (useage.xml) is not in the datapool.
    /// </summary>
    /// <param name="runtime">The runtime.</param>
    /// <param name="fileNames">The file names.</param>
    void StartImport(IRuntime runtime, string[] fileNames);

    /// <summary>
    /// Adapts the documents.
    /// </summary>
    /// <param name="documents">The documents.</param>
    void AdaptDocuments(ICollection documents);

    /// <summary>
    /// Saves the DocumentsAdaption to the given file names.
    /// (These have been set with the StartImport method).
    /// </summary>
    void Save();
  }


  /// <summary>
  /// IDuplicateDetection is to detect duplicates in transformed pools
  /// </summary>
  public interface IDuplicatesDetection
  {
    /// <summary>
    /// Computes duplicate candidates set
    /// </summary>
    void ComputeDuplicateCandidates();

    /// <summary>
    /// Gets the next duplicate candidate
    /// </summary>
    /// <returns></returns>
    Duplicate GetNextDuplicateCandidate();

    /// <summary>
    /// Gets the previous duplicate candidate
    /// </summary>
    /// <returns></returns>
    Duplicate GetPreviousDuplicateCandidate();

    /// <summary>
    /// Sets confirmed duplicate to value
    /// </summary>
    /// <param name="value"></param>
    void SetIsDuplicate(bool value);

    /// <summary>
    /// Gets the current line as stringarray
    /// </summary>
    /// <param name="recordNumber"></param>
    /// <returns></returns>
    string[] GetCellsToRecordNumber(int recordNumber);

    /// <summary>
    /// Writes confirmed duplicates in to a report file
    /// </summary>
    /// <param name="reportFileName"></param>
    /// <param name="reducedDataFile"></param>
    void WriteResults(string reportFileName, string reducedDataFile);

    /// <summary>
    /// Reads a report file and initialize report from the file
    /// </summary>
    /// <param name="fileName"></param>
    void ReadReport(string fileName);
  }

  /// <summary>
  /// IImportData
  /// </summary>
  public interface IImportData
  {
    /// <summary>
    /// Loads the core parameters from cache.
    /// </summary>
    void LoadCoreParametersFromCache();

    /// <summary>
    /// Gets the core parameters.
    /// </summary>
    /// <returns></returns>
    CoreParameters GetCoreParameters();

    /// <summary>
    /// Imports the data, which has been already set
    /// in the core parameters.
    /// </summary>
    /// <param name="coreParameters">The core parameters.</param>
    void Import(CoreParameters coreParameters);

    /// <summary>
    /// Imports the data and calls GUI methods to handle progress
    /// by using the IProgressDialog interface. This method has
    /// already been set the data reader.
    /// </summary>
    /// <param name="coreParameters">The core parameters.</param>
    /// <param name="progressDialog">The progress dialog.</param>
    void Import(CoreParameters coreParameters, IProgressDialog progressDialog);

    /// <summary>
    /// Gets the core parameters
    /// by using the reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    CoreParameters GetCoreParameters(IDataReader reader);

    /// <summary>
    /// Imports the data.
    /// </summary>
    /// <param name="coreParameters">The core parameters.</param>
    /// <param name="reader">The reader.</param>
    void Import(CoreParameters coreParameters, IDataReader reader);

    /// <summary>
    /// Imports the data and calls GUI methods to handle progress
    /// by using the IProgressDialog interface.
    /// </summary>
    /// <param name="coreParameters">The core parameters.</param>
    /// <param name="reader">The reader.</param>
    /// <param name="progressDialog">The progress dialog.</param>
    void Import(CoreParameters coreParameters, IDataReader reader, IProgressDialog progressDialog);
  }

  /// <summary>
  /// UpdateData
  /// </summary>
  public interface IUpdateData
  {
    /// <summary>
    /// Updates the actual index file.
    /// </summary>
    void UpdateIndex();

    /// <summary>
    /// Updates the index to actual cache while using
    /// the progress dialog for progress handling.
    /// </summary>
    /// <param name="progressDialog">The progress dialog.</param>
    void UpdateIndex(IProgressDialog progressDialog);

    /// <summary>
    /// Updates the actual index file by importing the
    /// data from csv file.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    void UpdateIndex(string filePath);

    /// <summary>
    /// Updates the actual index file by importing the
    /// data from csv file and using the progress dialog
    /// for progress handling.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <param name="progressDialog">The progress dialog.</param>
    void UpdateIndex(string filePath, IProgressDialog progressDialog);

    /// <summary>
    /// Updates the actual index file.
    /// </summary>
    void UpdateIndex(IDataReader reader);

    /// <summary>
    /// Updates the index to actual cache while using
    /// the progress dialog for progress handling.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="progressDialog">The progress dialog.</param>
    void UpdateIndex(IDataReader reader, IProgressDialog progressDialog);
  }
}
