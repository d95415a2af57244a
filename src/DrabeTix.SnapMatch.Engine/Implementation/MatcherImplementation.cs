using System;
using System.Collections.Generic;
using System.IO;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Core;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
  /// <summary>
  /// Matches the content of a document against an index: the latest index of the module, which
  /// the index manager loads, or one that the caller computed itself (coreFactory, fileStream and
  /// Run set directly). The cells of a found record are read from the records block of the index's
  /// file, at the record's id, which is its position there.
  /// </summary>
  public class MatcherImplementation : IDisposable
  {
    private readonly ITrace tr = TraceManager.GetTracer(typeof(MatcherImplementation));
    private readonly Parameters parameters;
    private readonly TranformerIndexManager transformerIndexManager;
    private readonly ContentProvider contentProvider = new ContentProvider();
    private string loadedIndexFileName;
    private IRun run;

    internal ICoreFactory coreFactory;
    internal Stream fileStream;

    public MatcherImplementation(Parameters parameters, TranformerIndexManager transformerIndexManager)
    {
      this.parameters = parameters;
      this.transformerIndexManager = transformerIndexManager;
    }

    public ContentProvider ContentProvider
    {
      get { return contentProvider; }
    }

    public IRun Run
    {
      get { return run; }
      set { run = value; }
    }

    public bool IndexIsLoaded
    {
      get { return run != null; }
    }

    /// <summary>
    /// Loads the latest index of the module.
    /// </summary>
    public void Load()
    {
      TransformerIndex index = transformerIndexManager.GetLatestTranformerIndex(parameters);
      if (fileStream != null)
        fileStream.Dispose();
      coreFactory = index.CoreFactory;
      fileStream = new FileStream(index.LoadedIndexFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
      loadedIndexFileName = index.LoadedIndexFileName;
      run = coreFactory.GetRunInterface();
      SetRunParameters(parameters);
      tr.WriteFine("Index " + loadedIndexFileName + " loaded for matching");
    }

    /// <summary>
    /// Loads the latest index again when a newer one was written since.
    /// </summary>
    public void ReloadIndexIfNecessary()
    {
      if (loadedIndexFileName != null && parameters.GetLatestCacheFileName() != loadedIndexFileName)
        Load();
    }

    public void SetRunParameters(Parameters parameters)
    {
      RuntimeParameters runtimeParameters = parameters.RuntimeParameters;
      run.MinimalConfidence = runtimeParameters.MinimalConfidence;
      run.AllOccurences = runtimeParameters.AllOccurences;
      run.MaximumResultCount = runtimeParameters.MaximumResultCount;
      if (runtimeParameters.CompactParams != null)
        run.CompactParams = runtimeParameters.CompactParams;
      run.GetCellsToRecordIdCallBack = GetCells;
    }

    public List<MatchResult> FindData(MatchInput matchInput)
    {
      return run.FindData(matchInput);
    }

    /// <summary>
    /// The cells of the record at the given id in the index file.
    /// </summary>
    internal string[] GetCells(long recordId)
    {
      string record = null;
      lock (fileStream)
      {
        fileStream.Position = recordId;
        Persistence.ReadWrite(fileStream, false, ref record);
      }
      return record.Split('\t');
    }

    public void Dispose()
    {
      if (fileStream != null)
        fileStream.Dispose();
      fileStream = null;
      run = null;
    }
  }
}
