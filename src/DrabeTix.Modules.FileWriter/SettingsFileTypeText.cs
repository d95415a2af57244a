using System;

namespace DrabeTix.Modules.FileWriter
{
  /// <summary>
  /// A class for storing the settings for the file type text export.
  /// </summary>
  [Serializable]
  public class SettingsFileTypeText : SettingsFileType
  {
    #region Variables

    /// <summary>
    /// Each setter raises a change notification carrying the property name as a string, so renaming
    /// a property means renaming that string too.
    /// </summary>
    private DataFormat format;
    private TextWriterSeparator separator;
    private TextWriterStringEnclosure textEnclosure;
    private TextWriterFieldNames writeFieldNames;
    private bool includeDocTypes;
    private bool schemaFieldsOnly;

    #endregion

    #region Properties

    /// <summary>
    /// Specifies the output format of the text file.
    /// </summary>
    public DataFormat Format
    {
      set
      {
        format = value;

        RaiseNotify("Format");
      }
      get
      {
        return format;
      }
    }

    /// <summary>
    /// Specifies the separation criterion for the values in the text file.
    /// </summary>
    public TextWriterSeparator Separator
    {
      set
      {
        separator = value;

        RaiseNotify("Separator");
      }
      get
      {
        return separator;
      }
    }

    /// <summary>
    /// Specifies the enclosure criterion for the values in the text file.
    /// </summary>
    public TextWriterStringEnclosure TextEnclosure
    {
      set
      {
        textEnclosure = value;

        RaiseNotify("TextEnclosure");
      }
      get
      {
        return textEnclosure;
      }
    }

    /// <summary>
    /// Specifies if the values, variables or both shall appear in the first line of the text file.
    /// </summary>
    public TextWriterFieldNames WriteFieldNames
    {
      set
      {
        writeFieldNames = value;

        RaiseNotify("WriteFieldNames");
      }
      get
      {
        return writeFieldNames;
      }
    }

    /// <summary>
    /// Specifies if the document type shall be inserted into all output lines.
    /// </summary>
    public bool IncludeDocTypes
    {
      set
      {
        includeDocTypes = value;

        RaiseNotify("IncludeDocTypes");
      }
      get
      {
        return includeDocTypes;
      }
    }

    /// <summary>
    /// Specifies if only those field shall be inserted into the output lines that are defined in the document schema.
    /// </summary>
    public bool SchemaFieldsOnly
    {
      set
      {
        schemaFieldsOnly = value;

        RaiseNotify("SchemaFieldsOnly");
      }
      get
      {
        return schemaFieldsOnly;
      }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Constructor of the class.
    /// </summary>
    public SettingsFileTypeText()
      : base()
    {
      // Defaults for a new settings object: semicolon-separated values in double quotes, no header
      // line, export disabled, ".csv" extension, one file per batch.
      separator = TextWriterSeparator.Semicolon;
      textEnclosure = TextWriterStringEnclosure.DoubleQuote;
      writeFieldNames = TextWriterFieldNames.None;
      includeDocTypes = false;
      schemaFieldsOnly = false;
      enabled = false;
      defaultExtension = ".csv";
      format = DataFormat.OneFile;
    }

    #endregion Initialization

    #region Overriden Methods

    /// <summary>
    /// This method tests system settings on errors.
    /// </summary>
    public override void DoChecks(bool exception)
    {
      // A disabled export is never checked, so an empty file name only counts as an error once the
      // text export is switched on.
      if (!enabled) return;

      // Only the empty string is tested; a null file specification passes this check.
      if (fileSpecification == "")
        DisplayCheckError("Please enter a file name", "Text", true, exception);
    }

    #endregion
  }
}
