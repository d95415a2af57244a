/*
 * A document returned for learning: its id, result fields and a readable source stream.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System.IO;

namespace DrabeTix.Runtime.Link
{
  public interface ICustomResultDocument
  {
    bool CanReadDocument { get; }

    Stream ReadDocument(out string mimeType);

    string DocumentId { get; }
    ResultField[] ResultFields { get; set; }
  }
}
