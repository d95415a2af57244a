/*
 * Holds which parts of a project are selected, as boolean flags, and converts between those flags
 * and a pipe-separated keyword string. The string constructor parses and ToString writes. Every
 * flag ToString writes uses the keyword the parser reads, so flags survive a round trip.
 * ProjectName takes no part in either direction. Tokens match exactly and case-sensitively.
 */
namespace DalmeVia.Common;

public class ProjectImportExportComponents
{
  private const string containsAll = "project";

  private const string containsApplication = "application";

  private const string containsTrainingData = "trained database";

  private const string containsRecipientDB = "recipient database";

  private const string containsDownloadedDBs = "databases";

  private const string containsFeedbackData = "feedback";

  private const string containsProfileXml = "profilexml";

  public bool Application { get; set; }

  public bool TrainingData { get; set; }

  public bool RecipientDB { get; set; }

  public bool DownloadedDBs { get; set; }

  public bool FeedbackData { get; set; }

  public bool ProfileXml { get; set; }

  public string ProjectName { get; set; }

  public ProjectImportExportComponents()
  {
  }

  /// <summary>
  /// Flags only go from false to true and unknown tokens are skipped, so token order and duplicates
  /// do not matter. For example, "feedback|application|feedback" sets only FeedbackData and
  /// Application.
  /// </summary>
  public ProjectImportExportComponents(string infoString)
  {
    // A null string selects a default set: Application, TrainingData, RecipientDB and
    // DownloadedDBs on, with FeedbackData and ProfileXml off.
    if (infoString == null)
    {
      Application = true;
      TrainingData = true;
      RecipientDB = true;
      DownloadedDBs = true;
      FeedbackData = false;
      ProfileXml = false;
    }
    else
    {
      // Tokens are not trimmed, so " application" matches nothing. An empty string gives one empty
      // token and leaves every flag false.
      string[] strArray = infoString.Split('|');
      int index = 0;
      while (index < strArray.Length)
      {
        string str = strArray[index];
        // "project" sets five flags but not ProfileXml, which needs its own token. ToString never
        // writes "project", so it comes back out as "application|trained database|recipient
        // database|databases|feedback".
        if (str == "project")
        {
          Application = true;
          TrainingData = true;
          RecipientDB = true;
          DownloadedDBs = true;
          FeedbackData = true;
        }
        else if (str == "application")
          Application = true;
        else if (str == "trained database")
          TrainingData = true;
        else if (str == "recipient database")
          RecipientDB = true;
        else if (str == "databases")
          DownloadedDBs = true;
        else if (str == "feedback")
          FeedbackData = true;
        else if (str == "profilexml")
          ProfileXml = true;
        ++index;
      }
    }
  }

  /// <summary>
  /// Writes the keywords of set flags in fixed order, joined by "|" with no leading separator. With
  /// no flag set it returns an empty string, which parses back to all false.
  /// </summary>
  public override string ToString()
  {
    string str = string.Empty;
    if (Application)
    {
      if (str.Length > 0)
        str += "|";
      str += "application";
    }
    if (TrainingData)
    {
      if (str.Length > 0)
        str += "|";
      str += "trained database";
    }
    if (RecipientDB)
    {
      if (str.Length > 0)
        str += "|";
      str += "recipient database";
    }
    if (DownloadedDBs)
    {
      if (str.Length > 0)
        str += "|";
      str += "databases";
    }
    if (FeedbackData)
    {
      if (str.Length > 0)
        str += "|";
      str += "feedback";
    }
    if (ProfileXml)
    {
      if (str.Length > 0)
        str += "|";
      str += "profilexml";
    }
    return str;
  }
}
