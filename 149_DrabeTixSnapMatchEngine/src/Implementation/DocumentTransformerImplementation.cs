using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine.Filter;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
  /// <summary>
  /// Looks a document up in the index and writes the records found to its result field: the
  /// best record as the field (its first cell as value, its cells as sub-fields named after the
  /// columns), the others as the field's alternatives.
  /// </summary>
  internal abstract class DocumentTransformerImplementation : IDisposable
  {
    protected Parameters parameters;
    protected MatcherImplementation matcherImplementation;
    protected int documentsToProcess;
    protected DataSchema dataSchema;
    private FieldPrioritySettings filter;

    protected DocumentTransformerImplementation(Parameters parameters)
    {
      if (parameters == null)
        throw new ArgumentNullException("parameters");
      this.parameters = parameters;
    }

    protected RuntimeParameters RuntimeParameters
    {
      get { return parameters.RuntimeParameters; }
    }

    /// <summary>
    /// Takes the column priorities that a record found must fill.
    /// </summary>
    protected void SetFilter(Parameters parameters)
    {
      filter = parameters.RuntimeParameters.FieldPrioritySettings;
    }

    protected void TransformDocument(Document doc)
    {
      documentsToProcess++;
      MatchInput matchInput;
      if (RuntimeParameters.UseFullTextAsInput)
      {
        List<Source> sources = new List<Source>();
        foreach (Source source in doc.Sources)
          sources.Add(source);
        matchInput = matcherImplementation.ContentProvider.ContentFromDrabeTixExtraction(sources);
      }
      else
      {
        IField input = doc.Fields[RuntimeParameters.InputTextField];
        matchInput = new MatchInput(input == null ? "" : input.Value);
      }

      string resultFieldName = string.IsNullOrEmpty(RuntimeParameters.ResultField) ? parameters.ModuleName : RuntimeParameters.ResultField;
      Field oldResult = doc.Fields[resultFieldName];
      if (oldResult != null)
        doc.Fields.Remove(oldResult);

      Field result = null;
      foreach (MatchResult matchResult in matcherImplementation.FindData(matchInput))
      {
        if (!PassesFilter(matchResult))
          continue;
        Field record = CreateRecordField(doc.OwnerDataPool, resultFieldName, matchResult);
        if (result == null)
          result = record;
        else
          result.Alternatives.Add(record);
      }
      doc.Fields.Add(result ?? new Field(doc.OwnerDataPool, resultFieldName, "", DataState.Empty));
    }

    private Field CreateRecordField(DataPool pool, string name, MatchResult matchResult)
    {
      Field record = new Field(pool, name, matchResult.RecordName, ZoneRect(matchResult.Zone));
      record.Confidence = ToPercent(matchResult.Confidence);
      if (matchResult.MatchCellResults == null)
        return record;
      Columns columns = parameters.CoreParameters.Columns;
      for (int i = 0; i < matchResult.MatchCellResults.Count && i < columns.Count; i++)
      {
        MatchCellResult cell = matchResult.MatchCellResults[i];
        Field cellField = new Field(pool, columns[i].Name, cell.RecordValue, ZoneRect(cell.Zone));
        cellField.Confidence = ToPercent(cell.Confidence);
        record.Fields.Add(cellField);
      }
      return record;
    }

    /// <summary>
    /// A record passes when for one priority it fills at least that priority's minimum of
    /// columns, found in the document (exactly where the priority asks for it).
    /// </summary>
    private bool PassesFilter(MatchResult matchResult)
    {
      if (filter == null || filter.PrioritySettings.Count == 0 || matchResult.MatchCellResults == null)
        return true;
      Columns columns = parameters.CoreParameters.Columns;
      foreach (PrioritySetting priority in filter.PrioritySettings)
      {
        int filled = 0;
        foreach (ColumnSetting column in filter.ColumnSettings)
        {
          if (column.Priority != priority.Priority)
            continue;
          for (int i = 0; i < columns.Count && i < matchResult.MatchCellResults.Count; i++)
          {
            MatchCellResult cell = matchResult.MatchCellResults[i];
            if (columns[i].Name == column.ColumnName && !string.IsNullOrEmpty(cell.FoundValue)
              && (!priority.ExactMatch || cell.MatchDistance == 0))
              filled++;
          }
        }
        if (filled >= priority.MinimumFilledColumns)
          return true;
      }
      return false;
    }

    private static System.Drawing.Rectangle ZoneRect(Zone zone)
    {
      return zone == null ? System.Drawing.Rectangle.Empty : zone.Rect;
    }

    private static int ToPercent(double confidence)
    {
      return (int)Math.Round(confidence * 100);
    }

    public void Dispose()
    {
      if (matcherImplementation != null)
        matcherImplementation.Dispose();
    }
  }
}
