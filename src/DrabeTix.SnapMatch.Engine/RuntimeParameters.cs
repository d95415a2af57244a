using System.Xml.Serialization;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine.Filter;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// How a document is looked up in the index at run time: what is read from the document, how
  /// many records are taken and the field the matched records are written to.
  /// </summary>
  public class RuntimeParameters
  {
    private string resultField;
    private int usedPages = 1;
    private bool useBelravelData = true;
    private string dseFieldName = "";
    private bool useFullTextAsInput = true;
    private string inputTextField;
    private bool allOccurences;
    private double minimalConfidence = 0.5;
    private int maximumResultCount = 5;
    private FieldPrioritySettings fieldPrioritySettings;
    private bool pageByPage;
    private CompactnessParameters compactParams = new CompactnessParameters();

    /// <summary>
    /// The field of the document that takes the matched records; empty means the module's name.
    /// </summary>
    public string ResultField
    {
      get { return resultField; }
      set { resultField = value; }
    }

    /// <summary>
    /// How many pages of the document's full text are read.
    /// </summary>
    public int UsedPages
    {
      get { return usedPages; }
      set { usedPages = value; }
    }

    /// <summary>
    /// Reads the page's full text recognition besides its index fields.
    /// </summary>
    public bool UseBelravelData
    {
      get { return useBelravelData; }
      set { useBelravelData = value; }
    }

    /// <summary>
    /// The start of the names of the recognized index fields that are read; empty reads all.
    /// </summary>
    public string DseFieldName
    {
      get { return dseFieldName; }
      set { dseFieldName = value; }
    }

    /// <summary>
    /// Reads the full text of the document's pages; otherwise the value of InputTextField.
    /// </summary>
    public bool UseFullTextAsInput
    {
      get { return useFullTextAsInput; }
      set { useFullTextAsInput = value; }
    }

    public string InputTextField
    {
      get { return inputTextField; }
      set { inputTextField = value; }
    }

    public bool AllOccurences
    {
      get { return allOccurences; }
      set { allOccurences = value; }
    }

    public double MinimalConfidence
    {
      get { return minimalConfidence; }
      set { minimalConfidence = value; }
    }

    public int MaximumResultCount
    {
      get { return maximumResultCount; }
      set { maximumResultCount = value; }
    }

    /// <summary>
    /// The columns' priorities a found record must fill; none takes every record found.
    /// </summary>
    public FieldPrioritySettings FieldPrioritySettings
    {
      get { return fieldPrioritySettings; }
      set { fieldPrioritySettings = value; }
    }

    /// <summary>
    /// Looks each page up on its own, so a record is found on the page that holds it.
    /// </summary>
    public bool PageByPage
    {
      get { return pageByPage; }
      set { pageByPage = value; }
    }

    /// <summary>
    /// How close together the words of a record must stand in the document.
    /// </summary>
    public CompactnessParameters CompactParams
    {
      get { return compactParams; }
      set { compactParams = value; }
    }

    /// <summary>
    /// The start of the index field names that the content provider reads.
    /// </summary>
    public string GetDseFieldNamePattern()
    {
      return dseFieldName ?? "";
    }
  }
}
