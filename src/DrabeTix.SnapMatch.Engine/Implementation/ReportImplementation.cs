/*
 * Builds plain-text and HTML status reports about the matching index and the documents adaptation
 * file. Each public method reads the newest cache file path or the adaptation file name from the
 * shared Parameters, opens that file read-only with shared read access, and formats what it reads.
 * The two text methods catch format errors, trace them and return a message for the user instead.
 * The HTML method lets index read errors reach the caller and rewraps adaptation format errors as
 * SnapMatchException. AddRow emits every two-cell row of the HTML tables.
 */
using System;
using System.Text;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Core;
using System.IO;
using System.Globalization;
using DrabeTix.SnapMatch.Engine;
using System.Runtime.Serialization;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
  /// <summary>
  /// Implementation for Report
  /// </summary>
  public class ReportImplementation : IReport
  {
    ITrace tr;
    /// <summary>
    /// Source of both file names read here: the latest cache file and the documents adaptation
    /// file.
    /// </summary>
    Parameters parameters;

    /// <summary>
    /// The implementation for the reports
    /// </summary>
    /// <param name="parameters">Parameters necessary for scripting or module contexts</param>
    public ReportImplementation(Parameters parameters)
    {
      this.parameters = parameters;
      // The tracer is looked up by the runtime type, so a derived class traces under its own name.
      tr = TraceManager.GetTracer(GetType());
    }

    /// <summary>
    /// Appends one bordered two-column row with the key in the left cell and the value in the
    /// right; it is also used for header rows such as "Column Name" / "Column will be matched".
    /// </summary>
    static void AddRow(StringBuilder stringBuilder, string key, string value)
    {
      stringBuilder.AppendFormat("<tr style='height:18.0pt'><td width=130 valign=top style='width:97.35pt;border:solid windowtext 1.0pt;padding:0cm 3.5pt 0cm 3.5pt;height:18.0pt'><p>{0}</p></td><td width=142 valign=top style='width:106.3pt;border:solid windowtext 1.0pt;border-left:none;padding:0cm 3.5pt 0cm 3.5pt;height:18.0pt'><p>{1}</p></td></tr>", key, value);
    }
    /// <summary>
    /// Returns Index Information as Text
    /// </summary>
    /// <returns></returns>
    public string GetIndexInformation()
    {
      StringBuilder stringBuilder = new StringBuilder();
      ICoreFactory coreFactory = CoreFactory.Create(new CoreParameters());
      string latestCacheFileName = parameters.GetLatestCacheFileName();
      // A null name means no index file exists yet, which leads to the hint in the else branch.
      if (latestCacheFileName != null)
      {
        try
        {
          // FileShare.Read lets other readers keep the cache file open while the header is read.
          using (FileStream fileStream = new FileStream(latestCacheFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 4000))
          {
            CacheFileHeader header = new CacheFileHeader();
            // Fills the header fields that are printed below from the start of the stream.
            header.ReadWrite(fileStream, false);

            fileStream.Position = header.StartIndexBlock;
            stringBuilder.AppendLine(string.Format("Record Count {0}", header.NoOfRecords.ToString(CultureInfo.InvariantCulture)));
            stringBuilder.AppendLine(string.Format("Version {0}", header.Version.ToString(CultureInfo.InvariantCulture)));
            stringBuilder.AppendLine(string.Format("Created By {0}", header.Creator));
            stringBuilder.AppendLine(string.Format("Created At {0}", header.CreationTime));
            stringBuilder.AppendLine(string.Format("Creation Machine {0}", header.CreationMachine));

          }
        }
        catch (InvalidDataException e)
        {
          tr.WriteWarning(e);
          // The builder is replaced, so any header lines already appended are dropped and only the
          // message is returned.
          stringBuilder = new StringBuilder();
          stringBuilder.Append("Invalid Index. Please update index now");
        }
        catch (SnapMatchException e)
        {
          // Handled like a format error, but traced as an error rather than a warning.
          tr.WriteError(e);
          stringBuilder = new StringBuilder();
          stringBuilder.Append("Invalid Index. Please update index now");
        }

      }
      else
      {
        stringBuilder.Append("No Index has been created. Please press manage index in order to create it.");
      }

      return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns Adaption Report for Documents as Text
    /// </summary>
    /// <returns></returns>
    public string GetDocumentAdaptationInformation()
    {
      // Returned unchanged when no adaptation file name is set or the file does not exist.
      string strDocumentAdaptationInformation = "Adapted to no documents";
      if (parameters.DocumentsAdaptionFileName != null && File.Exists(parameters.DocumentsAdaptionFileName))
      {
        try
        {
          using (FileStream fileStream = new FileStream(parameters.DocumentsAdaptionFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 40000))
          {
            // The text is produced entirely by the core documents adaption interface from the open
            // stream.
            strDocumentAdaptationInformation = CoreFactory.Create(new CoreParameters()).GetDocumentsAdaptionInterface().GetTextInformation(fileStream);
          }
        }
        catch (InvalidDataException e)
        {
          // Only these two exception types become the message; any other exception reaches the
          // caller.
          tr.WriteError(e);
          strDocumentAdaptationInformation = "Invalid Format. Please adapt again.";
        }
        catch (SerializationException e)
        {
          tr.WriteError(e);
          strDocumentAdaptationInformation = "Invalid Format. Please adapt again.";
        }
      }

      return strDocumentAdaptationInformation;
    }

    /// <summary>
    /// Returns a html report containing all important information out of the index and the adaption
    /// </summary>
    /// <returns></returns>
    public string GetHtmlInformation()
    {
      StringBuilder stringBuilder = new StringBuilder();
      ICoreFactory coreFactory = CoreFactory.Create(new CoreParameters());
      // The report heading records the current user and the current time, formatted with the
      // invariant culture.
      stringBuilder.AppendFormat("<head><meta http-equiv=Content-Type content=\"text/html; charset=windows-1252\"><title>Data Lookup Index Report </title><style></style></head><body lang=DE link=blue vlink=purple><h1><p><span lang=EN-GB>Report Index Files </span></p></h1><p><span lang=EN-GB>Report created by {0} at {1}</span></p>", Environment.UserName, DateTime.Now.ToString(CultureInfo.InvariantCulture));

      //Index Information
      stringBuilder.AppendFormat("<div class=Section1><h2><p><span lang=EN-GB>Index Report</span></p></h2><p><span lang=EN-GB>&nbsp;</span></p>");
      string latestCacheFileName = parameters.GetLatestCacheFileName();
      if (latestCacheFileName != null)
      {
        tr.WriteFine(string.Format(CultureInfo.InvariantCulture, "Loading file {0}", latestCacheFileName));
        // No try block here: errors opening or parsing the index file reach the caller, unlike in
        // GetIndexInformation.
        using (FileStream fileStream = new FileStream(latestCacheFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 4000))
        {
          CacheFileHeader header = new CacheFileHeader();
          header.ReadWrite(fileStream, false);

          // Moves the stream past the header so that Load reads the core parameters from the index
          // block.
          fileStream.Position = header.StartIndexBlock;
          CoreParameters coreParameters = coreFactory.GetPersistenceInterface().Load(fileStream);

          stringBuilder.AppendFormat("<p><span lang=EN-GB>Header</span></p><table border=1 cellspacing=0 cellpadding=0 style='margin-left:5.4pt;border-collapse:collapse;border:none'>");
          AddRow(stringBuilder, "Version", header.Version.ToString(CultureInfo.InvariantCulture));
          AddRow(stringBuilder, "Created By", header.Creator);
          AddRow(stringBuilder, "Created At", header.CreationTime);
          AddRow(stringBuilder, "Creation Machine", header.CreationMachine);
          AddRow(stringBuilder, "Record Count", header.NoOfRecords.ToString(CultureInfo.InvariantCulture));

          stringBuilder.AppendFormat("</table>");
          stringBuilder.AppendFormat("<p><span lang=EN-GB>&nbsp;</span></p><p><span lang=EN-GB>Columns</span></p><table border=1 cellspacing=0 cellpadding=0 style='margin-left:5.4pt;border-collapse:collapse;border:none'>");
          // The first row acts as the table heading.
          AddRow(stringBuilder, "Column Name", "Column will be matched");

          foreach (Column column in coreParameters.Columns)
          {
            AddRow(stringBuilder, column.Name, column.ToMatch.ToString(CultureInfo.InvariantCulture));
          }

          stringBuilder.AppendFormat("</table>");
          stringBuilder.AppendFormat("<p><span lang=EN-GB>&nbsp;</span></p><p><span lang=EN-GB>Replaces</span></p><table border=1 cellspacing=0 cellpadding=0 style='margin-left:5.4pt;border-collapse:collapse;border:none'>");
          AddRow(stringBuilder, "Search", "Replace");

          foreach (ReplaceString replaceString in coreParameters.ReplaceStrings)
          {
            // Spaces and control characters are replaced with visible escape text so they can be
            // read in HTML; for example the search string "a b\r\n" is shown as a\bb\r\n, with a
            // space shown as \b.
            AddRow(stringBuilder, replaceString.Search.Replace(" ", @"\b").Replace("\n", @"\n").Replace("\r", @"\r").Replace("\a", @"\a"), replaceString.Replace.Replace(" ", @"\b").Replace("\n", @"\n").Replace("\r", @"\r").Replace("\a", @"\a"));
          }

          stringBuilder.AppendFormat("</table>");
        }

      }
      else
      {
        stringBuilder.AppendFormat("<p><span lang=EN-GB>No Index File exists.</span></p>");
      }

      // Closes the index section in both branches, whether or not an index file exists.
      stringBuilder.AppendFormat("</div>");
      //Adaption
      string strAdaptionInformation = "<div class=Section2><h2><p><span lang=EN-GB>Documents Adaption Report </span></p></h2><p><span lang=EN-GB>&nbsp;</span></p><p><span lang=EN-GB>No Documents Adaption File Loaded</span></p>";
      // File.Exists returns false for a null name, so the default section text is used when no
      // adaptation file is set.
      if (File.Exists(parameters.DocumentsAdaptionFileName))
      {
        try
        {
          using (FileStream fileStream = new FileStream(parameters.DocumentsAdaptionFileName, FileMode.Open, FileAccess.Read, FileShare.Read, 40000))
          {
            // The returned HTML replaces the default section text completely.
            strAdaptionInformation = coreFactory.GetDocumentsAdaptionInterface().GetHtmlInformation(fileStream);
          }
        }
        catch (InvalidDataException e)
        {
          // Rewraps the format error with the file name in the message and keeps the original as
          // the inner exception.
          throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture, "Invalid DocumentsAdaption File {0}", parameters.DocumentsAdaptionFileName), e);
        }
        catch (SerializationException e)
        {
          throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture, "Invalid DocumentsAdaption File {0}", parameters.DocumentsAdaptionFileName), e);
        }
      }

      // The adaptation section is added after the index section in every case, either from the
      // file or as the default text.
      stringBuilder.Append(strAdaptionInformation);
      stringBuilder.Append("</body></html>");
      return stringBuilder.ToString();
    }
  }
}
