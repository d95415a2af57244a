/*
 * Holds one row for the TB_HotFolder table, recording how processing of a hot-folder document
 * ended: its name, connector, site map, stop time, extraction state, error text and details.
 * Statistics.WriteOut fills all of these and writes the row through a StatItemWriter.
 */
using DrabeTix.Stats;
using DrabeTix.Stats.StatService;
using System;

namespace DrabeTix.Runtime.HotFolders
{
  [TableName("TB_HotFolder")]
  public class HotFolderStatItem : StatItem
  {
    private string documentName;
    private string connectorName;
    private string errorText;
    private DateTime stop;
    private string extractionState;
    private string siteMap;
    private string details;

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

    public DateTime Stop
    {
      get
      {
        return stop;
      }

      set
      {
        stop = value;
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

    /// <summary>
    /// WriteOut stores the exception's message here, or an empty string instead of null when no
    /// exception was passed, so a success still writes a value.
    /// </summary>
    [DatabaseColumnType(DbType.Text)]
    public string ErrorText
    {
      get
      {
        return errorText;
      }

      set
      {
        errorText = value;
      }
    }

    public string ExtractionState
    {
      get
      {
        return extractionState;
      }

      set
      {
        extractionState = value;
      }
    }

    public string Details {
      get
      {
        return details;
      }
      set
      {
        details = value;
      }
    }
  }
}
