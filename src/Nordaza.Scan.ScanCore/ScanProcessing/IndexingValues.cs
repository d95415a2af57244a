using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanProcessing
{
  /// <summary>
  /// The indexing values handed to a release (written from the processing script, which starts an
  /// unattended release with an empty set). It holds the global fields; a document's own value of
  /// a field is its attribute of that name. The selection receives the documents a release adds.
  /// </summary>
  public class IndexingValues : IIndexingValues
  {
    private class Field
    {
      public EIndexingValueType Type;
      public List<object> Values = new List<object>();
    }

    private readonly Dictionary<string, Field> m_fields = new Dictionary<string, Field>();
    private readonly IDocumentSelection m_selection;

    /// <summary>Starts with a copy of the global fields of values (none when null).</summary>
    public IndexingValues(IIndexingValues values, IDocumentSelection selection)
    {
      m_selection = selection;
      IndexingValues source = values as IndexingValues;
      if (source != null)
        foreach (KeyValuePair<string, Field> field in source.m_fields)
          m_fields[field.Key] = new Field { Type = field.Value.Type, Values = new List<object>(field.Value.Values) };
    }

    public string[] FieldIDs { get { return m_fields.Keys.ToArray(); } }

    public void GetValue(string fieldID, out string fieldValue, out EIndexingValueType fieldType)
    {
      GetValue(fieldID, 0, out fieldValue, out fieldType);
    }

    public void GetValue(string fieldID, int fieldIndex, out string fieldValue, out EIndexingValueType fieldType)
    {
      Field field = m_fields[fieldID];
      fieldType = field.Type;
      fieldValue = Convert.ToString(field.Values[fieldIndex], CultureInfo.InvariantCulture);
    }

    public void GetValueFromDocument(string fieldID, IDocument document, out string fieldValue, out EIndexingValueType fieldType)
    {
      GetValueFromDocument(fieldID, 0, document, out fieldValue, out fieldType);
    }

    public void GetValueFromDocument(string fieldID, int fieldIndex, IDocument document, out string fieldValue, out EIndexingValueType fieldType)
    {
      object own = document == null ? null : document[fieldID];
      if (own == null)
      {
        GetValue(fieldID, fieldIndex, out fieldValue, out fieldType);
        return;
      }
      fieldType = m_fields.ContainsKey(fieldID) ? m_fields[fieldID].Type : EIndexingValueType.EIVTString;
      fieldValue = Convert.ToString(own, CultureInfo.InvariantCulture);
    }

    public void GetCurrentCultureValue(string fieldID, IDocument document, out string fieldValue, out EIndexingValueType fieldType)
    {
      object own = document == null ? null : document[fieldID];
      Field field = m_fields[fieldID];
      fieldType = field.Type;
      fieldValue = Convert.ToString(own ?? field.Values[0], CultureInfo.CurrentCulture);
    }

    /// <summary>Global fields are owned by the batch (owner type 0).</summary>
    public void GetRealValue(string fieldID, out object fieldValue, out EIndexingValueType fieldType, out int fieldownerType)
    {
      Field field = m_fields[fieldID];
      fieldValue = field.Values[0];
      fieldType = field.Type;
      fieldownerType = 0;
    }

    public void SetValue(string fieldID, object fieldValue, EIndexingValueType fieldType)
    {
      m_fields[fieldID] = new Field { Type = fieldType, Values = new List<object> { fieldValue } };
    }

    public void RemoveField(string fieldID)
    {
      m_fields.Remove(fieldID);
    }

    public IIndexingValues GetCopy()
    {
      return new IndexingValues(this, m_selection);
    }

    public string GetTypeName(string fieldID)
    {
      return m_fields[fieldID].Type.ToString();
    }

    public int GetCount(string fieldID)
    {
      Field field;
      return m_fields.TryGetValue(fieldID, out field) ? field.Values.Count : 0;
    }

    public bool HasGlobalFields { get { return m_fields.Count > 0; } }

    /// <summary>This set holds no document fields of its own.</summary>
    public bool HasDocumentFields { get { return false; } }

    public EIndexingValueType[] GetGlobalUsedValueTypes()
    {
      return m_fields.Values.Select(f => f.Type).Distinct().ToArray();
    }

    public EIndexingValueType[] GetDocumentUsedValueTypes()
    {
      return new EIndexingValueType[0];
    }
  }
}
