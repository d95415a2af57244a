/*
 * Records hot-folder statistics for documents. WriteIn logs a document arriving with a start time,
 * and WriteOut logs its result with a stop time, state, error and details. Each call builds one
 * stat item, cleans up the document name in the same way and writes it through a StatItemWriter
 * that is disposed when the call ends.
 */
using System;
using System.IO;
using DrabeTix.Stats;

namespace DrabeTix.Runtime.HotFolders
{
  public class Statistics
  {
    public Statistics(string serverUri)
    {
      // This is set on the StatItemWriterSetting type, not on this instance, so every Statistics
      // object uses the URL that was set last.
      StatItemWriterSetting.ServiceUrl = serverUri;
    }

    public void WriteIn(string documentName, string connectorName, string siteMap)
    {
      using (StatItemWriter<HotFolderInStatItem> itemWriter = new StatItemWriter<HotFolderInStatItem>())
      {
        itemWriter.Data.ConnectorName = connectorName;
        itemWriter.Data.DocumentName = Path.GetFileNameWithoutExtension(documentName);
        // The path and extension are removed first. A name that starts with DSH and is at least 21
        // characters long then loses its first 19 characters; for example, a 25-character name
        // keeps its last 6.
        if (itemWriter.Data.DocumentName.StartsWith("DSH") && itemWriter.Data.DocumentName.Length > 20 )
        {
          itemWriter.Data.DocumentName = itemWriter.Data.DocumentName.Substring(19);
        }
        itemWriter.Data.SiteMap = siteMap;
        // Local time, not UTC.
        itemWriter.Data.Start = DateTime.Now;
        itemWriter.Write(0);
      }
    }

    public void WriteOut(string documentName, string connectorName, string siteMap,
      String state, Exception ex, string details)
    {
      using (StatItemWriter<HotFolderStatItem> itemWriter = new StatItemWriter<HotFolderStatItem>())
      {
        itemWriter.Data.ConnectorName = connectorName;
        itemWriter.Data.DocumentName = Path.GetFileNameWithoutExtension(documentName);
        // Same trimming as in WriteIn, so both tables get the same name for a given file.
        if (itemWriter.Data.DocumentName.StartsWith("DSH") && itemWriter.Data.DocumentName.Length > 20)
        {
          itemWriter.Data.DocumentName = itemWriter.Data.DocumentName.Substring(19);
        }
        itemWriter.Data.SiteMap = siteMap;
        itemWriter.Data.Stop = DateTime.Now;
        itemWriter.Data.ExtractionState = state;
        itemWriter.Data.ErrorText = ex == null ? string.Empty : ex.Message;
        itemWriter.Data.Details = details;
        itemWriter.Write(0);
      }
    }
  }
}
