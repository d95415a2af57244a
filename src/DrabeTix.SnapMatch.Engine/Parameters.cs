using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using DrabeTix.SnapMatch.Core;

namespace DrabeTix.SnapMatch.Engine
{
  /// <summary>
  /// The settings of a SnapMatch module, as the sitemap holds them in the "settings" element of
  /// the module. Initialize names the module and the folder its files live in: the index
  /// ("&lt;module&gt;.cache&lt;n&gt;", the highest n being the latest) and the documents adaption
  /// ("&lt;module&gt;.usage.xml").
  /// </summary>
  public class Parameters
  {
    private const string CacheExtension = ".cache";

    private CoreParameters coreParameters = new CoreParameters();
    private ImportParameters importParameters = new ImportParameters();
    private RuntimeParameters runtimeParameters = new RuntimeParameters();
    private bool runAsAnyCPU;
    private string documentsAdaptionSourcePath;
    private int minimumFeatureLength = 3;
    private string moduleName = "";
    private string basePath = "";

    /// <summary>
    /// The columns and replace strings of the index.
    /// </summary>
    public CoreParameters CoreParameters
    {
      get { return coreParameters; }
      set { coreParameters = value; }
    }

    /// <summary>
    /// Where the data of the index is imported from.
    /// </summary>
    public ImportParameters ImportParameters
    {
      get { return importParameters; }
      set { importParameters = value; }
    }

    /// <summary>
    /// How documents are looked up in the index.
    /// </summary>
    public RuntimeParameters RuntimeParameters
    {
      get { return runtimeParameters; }
      set { runtimeParameters = value; }
    }

    /// <summary>
    /// The confidence conditions of single columns (see ColumnConfidenceConditions).
    /// </summary>
    public ColumnConfidenceConditionsList ColumnConfidenceConditionsList { get; set; } = new ColumnConfidenceConditionsList();

    /// <summary>
    /// Runs the lookup in the module server process rather than in the runtime's.
    /// </summary>
    public bool RunAsAnyCPU
    {
      get { return runAsAnyCPU; }
      set { runAsAnyCPU = value; }
    }

    /// <summary>
    /// The folder the documents for the documents adaption were last chosen from.
    /// </summary>
    public string DocumentsAdaptionSourcePath
    {
      get { return documentsAdaptionSourcePath; }
      set { documentsAdaptionSourcePath = value; }
    }

    /// <summary>
    /// Minimum length of a data field content to be indexed.
    /// </summary>
    public int MinimumFeatureLength
    {
      get { return minimumFeatureLength; }
      set { minimumFeatureLength = value; }
    }

    /// <summary>
    /// The name of the module in the sitemap.
    /// </summary>
    [XmlIgnore]
    public string ModuleName
    {
      get { return moduleName; }
    }

    /// <summary>
    /// The folder of the sitemap.
    /// </summary>
    [XmlIgnore]
    public string BasePath
    {
      get { return basePath; }
    }

    /// <summary>
    /// The documents adaption file of the module.
    /// </summary>
    [XmlIgnore]
    public string DocumentsAdaptionFileName
    {
      get { return Path.Combine(basePath, moduleName + ".usage.xml"); }
    }

    /// <summary>
    /// Names the module and the folder of its files.
    /// </summary>
    public void Initialize(string moduleName, string basePath)
    {
      this.moduleName = moduleName;
      this.basePath = basePath;
      if (string.IsNullOrEmpty(runtimeParameters.ResultField))
        runtimeParameters.ResultField = moduleName;
    }

    /// <summary>
    /// A column name goes into the tab separated records of the cache file, so it must not hold
    /// tabs or line breaks.
    /// </summary>
    public static void CheckColumnName(string columnName)
    {
      if (columnName == null)
        throw new ArgumentNullException("columnName");
      if (columnName.IndexOfAny(new char[] { '\t', '\r', '\n' }) >= 0)
        throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture, "Column Name '{0}' must not contain tabs or line breaks", columnName));
    }

    /// <summary>
    /// The file an index is written to before it is complete.
    /// </summary>
    public string GetCacheCreationFileName()
    {
      return Path.Combine(basePath, moduleName + CacheExtension + ".tmp");
    }

    /// <summary>
    /// The name the next complete index takes, after the latest one.
    /// </summary>
    public string GetNextCacheFileName()
    {
      SortedList<long, string> cacheFiles = GetCacheFiles();
      long next = cacheFiles.Count == 0 ? 1 : cacheFiles.Keys[cacheFiles.Count - 1] + 1;
      return Path.Combine(basePath, moduleName + CacheExtension + next.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The latest complete index, or null when there is none.
    /// </summary>
    public string GetLatestCacheFileName()
    {
      SortedList<long, string> cacheFiles = GetCacheFiles();
      return cacheFiles.Count == 0 ? null : cacheFiles.Values[cacheFiles.Count - 1];
    }

    /// <summary>
    /// All indexes but the latest.
    /// </summary>
    public string[] GetOutdatedCacheFileNames()
    {
      SortedList<long, string> cacheFiles = GetCacheFiles();
      string[] outdated = new string[Math.Max(0, cacheFiles.Count - 1)];
      for (int i = 0; i < outdated.Length; i++)
        outdated[i] = cacheFiles.Values[i];
      return outdated;
    }

    private SortedList<long, string> GetCacheFiles()
    {
      SortedList<long, string> cacheFiles = new SortedList<long, string>();
      if (!Directory.Exists(basePath))
        return cacheFiles;
      string prefix = moduleName + CacheExtension;
      foreach (string file in Directory.GetFiles(basePath, prefix + "*"))
      {
        long number;
        if (long.TryParse(Path.GetFileName(file).Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out number))
          cacheFiles[number] = file;
      }
      return cacheFiles;
    }
  }

  /// <summary>
  /// The text file the data of an index is imported from and how it is read.
  /// </summary>
  public class FileImportParameters : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    private string importFileName;
    private int codePage = Encoding.UTF8.CodePage;
    private string separator = "\t";
    private FileDataReader.TextDelimiters textDelimiter = FileDataReader.TextDelimiters.None;
    private string tempImportFilePath;

    public string ImportFileName
    {
      get { return importFileName; }
      set { importFileName = value; OnPropertyChanged("ImportFileName"); }
    }

    public int CodePage
    {
      get { return codePage; }
      set { codePage = value; OnPropertyChanged("CodePage"); }
    }

    public string Separator
    {
      get { return separator; }
      set { separator = value; OnPropertyChanged("Separator"); }
    }

    public FileDataReader.TextDelimiters TextDelimiter
    {
      get { return textDelimiter; }
      set { textDelimiter = value; OnPropertyChanged("TextDelimiter"); }
    }

    /// <summary>
    /// The complete path of the last imported file.
    /// </summary>
    public string TempImportFilePath
    {
      get { return tempImportFilePath; }
      set { tempImportFilePath = value; }
    }

    protected void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }

  /// <summary>
  /// Where the data of an index comes from: a text file or a SQL Server query.
  /// </summary>
  public class ImportParameters : FileImportParameters
  {
    private ImportTypes importType = ImportTypes.File;
    private SqlImportParameters sqlImportParameters = new SqlImportParameters();

    public ImportTypes ImportType
    {
      get { return importType; }
      set { importType = value; }
    }

    public SqlImportParameters SqlImportParameters
    {
      get { return sqlImportParameters; }
      set { sqlImportParameters = value; }
    }
  }

  /// <summary>
  /// The connection string and the query of a SQL Server import.
  /// </summary>
  public class SqlImportParameters
  {
    private string connectionString;
    private string selectStatement;

    public string ConnectionString
    {
      get { return connectionString; }
      set { connectionString = value; }
    }

    public string SelectStatement
    {
      get { return selectStatement; }
      set { selectStatement = value; }
    }
  }
}
