using System;
using DrabeTix.SnapMatch.Engine.Implementation;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// The SnapMatch engine of one module's parameters: hands out its interfaces for import,
  /// lookup of documents, table finding and reports. The lookups share one index manager, so the
  /// index is loaded once and reloaded when a newer one is written.
  /// </summary>
  public class Engine : IDisposable
  {
    private readonly Parameters parameters;
    private readonly TranformerIndexManager transformerIndexManager = new TranformerIndexManager();

    private Engine(Parameters parameters)
    {
      this.parameters = parameters;
    }

    public static Engine CreateEngine(Parameters parameters)
    {
      if (parameters == null)
        throw new ArgumentNullException("parameters");
      return new Engine(parameters);
    }

    public ITransformer GetTransformerInterface()
    {
      return new TransformerImplementation(parameters, transformerIndexManager);
    }

    public ITableFinder GetTableFinderInterface()
    {
      return new TableFinderImplementation(parameters);
    }

    public IImportData GetImportDataInterface()
    {
      return new ImportDataImplementation(parameters);
    }

    public IAdaptionToDocuments GetAdaptionToDocumentsInterface()
    {
      return new AdaptToDocumentsImplementation(parameters);
    }

    public IDuplicatesDetection GetDuplicatesDetectionInterface()
    {
      return new DuplicatesDetectionImplementation(parameters, transformerIndexManager);
    }

    public IReport GetReportInterface()
    {
      return new ReportImplementation(parameters);
    }

    public void Dispose()
    {
    }
  }
}
