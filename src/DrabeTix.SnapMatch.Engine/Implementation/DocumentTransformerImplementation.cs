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
      // A document that the documents adaption sent to this module takes its content, not the
      // records found: AdaptDocuments reads it back from the annotation.
      Annotation adaption = doc.OwnerDataPool.RootNode.Annotations["SnapMatchModuleName"];
      if (adaption != null && adaption.Value == parameters.ModuleName)
      {
        Annotation content = new Annotation(doc.OwnerDataPool, "SnapMatchContent");
        content.SetAttribute("content", ReadContent(doc).GetContent());
        doc.OwnerDataPool.RootNode.Annotations.Add(content);
        return;
      }

      List<MatchResult> matchResults = new List<MatchResult>();
      if (RuntimeParameters.PageByPage && RuntimeParameters.UseFullTextAsInput)
      {
        int pageIndex = 0;
        foreach (Source source in doc.Sources)
        {
          ImageSource imageSource = source as ImageSource;
          if (imageSource == null)
            continue;
          matchResults.AddRange(matcherImplementation.FindData(matcherImplementation.ContentProvider.ContentFromDrabeTixExtraction(imageSource, pageIndex)));
          if (++pageIndex >= RuntimeParameters.UsedPages)
            break;
        }
        matchResults.Sort((a, b) => b.Confidence.CompareTo(a.Confidence));
      }
      else
      {
        matchResults = matcherImplementation.FindData(ReadContent(doc));
      }

      string resultFieldName = string.IsNullOrEmpty(RuntimeParameters.ResultField) ? parameters.ModuleName : RuntimeParameters.ResultField;
      Field oldResult = doc.Fields[resultFieldName];
      if (oldResult != null)
        doc.Fields.Remove(oldResult);

      Field result = null;
      foreach (MatchResult matchResult in matchResults)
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

    /// <summary>
    /// The full text of the document's first pages, or the value of the input field.
    /// </summary>
    private MatchInput ReadContent(Document doc)
    {
      if (RuntimeParameters.UseFullTextAsInput)
      {
        List<Source> sources = new List<Source>();
        foreach (Source source in doc.Sources)
          sources.Add(source);
        return matcherImplementation.ContentProvider.ContentFromDrabeTixExtraction(sources);
      }
      IField input = doc.Fields[RuntimeParameters.InputTextField];
      return new MatchInput(input == null ? "" : input.Value);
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
