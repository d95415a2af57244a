/*
 * Holds one row for the TB_HotFolder_In table: a hot-folder document's name, its connector, its
 * site map and a start time. Statistics.WriteIn fills every property and writes the row through a
 * StatItemWriter.
 */
using DrabeTix.Stats;
using DrabeTix.Stats.StatService;
using System;

namespace DrabeTix.Runtime.HotFolders
{
  [TableName("TB_HotFolder_In")]
  class HotFolderInStatItem : StatItem
  {
    private string documentName;
    private string connectorName;
    private DateTime start;
    private string siteMap;

    /// <summary>
    /// Holds the name without path or extension, and trimmed when it starts with DSH, as set by
    /// WriteIn.
    /// </summary>
    [DatabaseColumnType(DbType.String, 4000)]
    public string DocumentName
    {
      get
      {
        return documentName;
      }

      set
      {
        documentName = value;
      }
    }

    public string ConnectorName
    {
      get
      {
        return connectorName;
      }

      set
      {
        connectorName = value;
      }
    }

    public DateTime Start
    {
      get
      {
        return start;
      }

      set
      {
        start = value;
      }
    }

    public string SiteMap
    {
      get
      {
        return siteMap;
      }

      set
      {
        siteMap = value;
      }
    }
  }
}
