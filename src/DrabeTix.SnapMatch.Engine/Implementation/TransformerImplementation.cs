using System;
using DrabeTix.Data.Xml;
using System.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;
using System.Globalization;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
  ///<summary>
  /// Implementation for SnapMatching Documents
  ///</summary>
  internal class TransformerImplementation : DocumentTransformerImplementation, ITransformer, IDisposable
  {
    ITrace tr;

    /// <summary>
    /// A implementation for transforming documents by matching them to index linkeable
    /// </summary>
    /// <param name="parameters">Parameters necessary for scripting or module contexts</param>
    /// <param name="transformerIndexManager">indexmanager to handle the theadsafe reload of the index</param>
    internal TransformerImplementation(Parameters parameters, TranformerIndexManager transformerIndexManager)
      : base(parameters)
    {
      // The content provider takes its page, field-name pattern and UseBelravelData settings from the
      // runtime parameters once, at construction.
      matcherImplementation = new MatcherImplementation(parameters, transformerIndexManager);
      matcherImplementation.ContentProvider.UsedPages = RuntimeParameters.UsedPages;
      matcherImplementation.ContentProvider.DseFieldNameStart = RuntimeParameters.GetDseFieldNamePattern();
      matcherImplementation.ContentProvider.UseBelravelData = RuntimeParameters.UseBelravelData;
      tr = TraceManager.GetTracer(GetType());
    }

    /// <summary>
    /// Transformes all documents in given xmldocument to snapmatched documents. The documents are changed in place
    /// </summary>
    /// <param name="document">xmldocument containing documets for snapmatching</param>
    /// <returns></returns>
    public XmlDocument Transform(XmlDocument document)
    {
      if (document == null)
      {
        throw new ArgumentNullException("document");
      }

      // An index must already be loaded. ReloadIndexIfNecessary is only reached once that holds.
      if (!matcherImplementation.IndexIsLoaded)
      {
        throw new NoIndexAvailableException();
      }

      matcherImplementation.ReloadIndexIfNecessary();

      // Reset on every call. The warning below is written when the count is still zero after all
      // documents have been traversed.
      documentsToProcess = 0;

      DataPool dataPool = new DataPool(document);

      //Process Records
      for (int i = 0; i < dataPool.RootNode.Documents.Count; i++)
      {
        Document doc = (Document)dataPool.RootNode.Documents[i];
        TransformDocumentRecursive(doc);
      }
      if (documentsToProcess == 0)
      {
        tr.WriteWarning(string.Format(CultureInfo.InvariantCulture, "No documents for processing by SnapMatch Modul: '{0}'", parameters.ModuleName));
      }

      // The input document is modified in place and the same instance is returned.
      return document;
    }

    /// <summary>
    /// Transformes all documents in given xmldocument to snapmatched documents. The documents are changed in place
    /// </summary>
    /// <param name="doc">document to transofrm</param>
    /// <returns></returns>
    public void TransformDocumentRecursive(Document doc)
    {
      if (doc == null)
      {
        throw new ArgumentNullException("doc");
      }

      // Child documents are transformed before their parent, so the parent is processed after its
      // whole subtree.
      for (int i = 0; i < doc.Documents.Count; i++)
      {
        Document doc2 = (Document)doc.Documents[i];
        TransformDocumentRecursive(doc2);
      }

      TransformDocument(doc);
    }

    /// <summary>
    /// Sets the data schema to the engine.
    /// </summary>
    /// <param name="dataSchema">The data schema.</param>
    public void SetDataSchema(DataSchema dataSchema)
    {
      this.dataSchema = dataSchema;
    }

    /// <summary>
    /// Load MatcherImplementation.
    /// </summary>
    public void Load()
    {
      matcherImplementation.Load();
      // Filters are set only after the matcher has loaded.
      SetFilter(parameters);
    }
  }
}
