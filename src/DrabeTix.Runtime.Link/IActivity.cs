/*
 * Declares the contracts for work units that a link hands to the runtime. ICustomActivity reads
 * its document or work item as a stream, with the MIME type returned through an out parameter, and
 * sends back result fields with optional byte payloads. IActivity, IExtractionActivity and
 * ILearningDocument expose the same document id over a DataPool. ICloudLinkActivity carries its
 * inputs and outputs as DataTables.
 */
using System.IO;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;
using System.Data;

namespace DrabeTix.Runtime.Link
{
  public interface ICustomActivity
  {
    string DocumentId { get; }
    ActivityName ActivityName { get; }
    string Label { get; }
    Dictionary<string, string> Attributes { get; }
    bool CanReadDocument { get; }
    bool CanReadWorkitem { get; }
    bool CanWriteWorkitem { get; }
    /// <summary>
    /// The Can flags above pair with these read and write methods; the MIME type comes back
    /// separately from the stream.
    /// </summary>
    Stream ReadDocument(out string mimeType);
    Stream ReadWorkitem(out string mimeType);
    void WriteWorkitem(Stream document, string mimeType);
    void ReturnResults(ResultField[] resultfields, byte[] zugferdFileStream, byte[] signaturesFileStream, string zugver);
    string Serialize();
    SAP.Middleware.Connector.RfcDestination GetDestination();

  }

  public interface IActivity
  {
    string DocumentId { get; }
    string Label { get; }
    DataPool DataPool { get; }
    
  }

  public interface ICloudLinkActivity  
  {
    DataTable FullText {get;}
    DataTable Result { get; }
    DataTable CheckResult { get; }
    MemoryStream Image { get; }
    DataTable ThumbnailImage { get; }
    DataTable RenderedImage { get; }
    string regid { get; set; }
    bool CheckAvailable { get; set; }
    CloudProfileData CloudProfileData { get; set; }
    /// <summary>
    /// Unlike ReturnResults above, this passes results as DataTables together with a numeric status
    /// and a RejectReason.
    /// </summary>
    void ReturnResults(string regid, DataTable results, int status, RejectReason rejectreason, DataTable checkresults);
  }

  public interface ILearningDocument
  {
    string DocumentId { get; }
    DataPool DataPool { get; }
  }

  public interface IExtractionActivity: IActivity
  {
    void ReturnResult(ResultField[] resultFields, byte[] zugferdFileStream, byte[] signaturesFileStream, string zugver);
    SAP.Middleware.Connector.RfcDestination GetDestination();
  }
}
