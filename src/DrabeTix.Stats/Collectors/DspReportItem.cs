using System;
using DrabeTix.Stats.StatService;

namespace DrabeTix.Stats.Collectors
{
  /// <summary>
  /// A row of the recognition reports: one per field of a document, and one summary row per
  /// document (field name "#####").
  /// </summary>
  [TableName("TB_DspReport")]
  public class DspReportItem : StatItem
  {
    public DateTime Date { get; set; }
    public string DocumentName { get; set; }
    public string DocumentId { get; set; }
    public string DocumentClass { get; set; }
    public string FieldName { get; set; }
    public bool FieldOk { get; set; }
    public bool Found { get; set; }
    public string Category { get; set; }
  }
}
