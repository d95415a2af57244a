/*
 * A serializable record of a project's Uid and four sitemap file names, kept relative to the
 * project's home directory, with file helpers. The descriptor constructor strips the home path
 * from each name and copies the id into Uid. GetNewFileName and Rename then rebuild paths by
 * swapping Uid for a new id under a home. Replace rewrites text inside a file, and
 * deleteOldHelpFiles removes sibling files by extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common;

[Serializable]
public class ProjectInfo
{
  /// <summary>
  /// Used only by deleteOldHelpFiles.
  /// </summary>
  private ITrace trace = TraceManager.GetTracer(typeof (ProjectInfo));

  public string Description { get; set; }

  public string Modification { get; set; } = "";

  public string Type { get; set; }

  public ProjectInfo()
  {
  }

  /// <summary>
  /// Removes every occurrence of the home path, not only a prefix. With home "C:\p",
  /// "C:\p\a.sitemap" becomes "\a.sitemap", a leading backslash that later helpers strip. A null
  /// home or null name throws.
  /// </summary>
  public ProjectInfo(ProjectDescriptor descriptor)
  {
    string homeDirectory = descriptor.HomeDirectory;
    DownloadSitemapFileName = descriptor.DownloadSitemapFileName.Replace(homeDirectory, "");
    InputSitemapFileName = descriptor.InputSitemapFileName.Replace(homeDirectory, "");
    ExportSitemapFileName = descriptor.ExportSitemapFileName.Replace(homeDirectory, "");
    RecognitionSitemapFileName = descriptor.RecognitionSitemapFileName.Replace(homeDirectory, "");
    Uid = descriptor.Id;
  }

  public string Uid { get; set; }

  public static string GetProjectInfoFileName(ProjectDescriptor descriptor)
  {
    return ProjectInfo.GetProjectInfoFileName(descriptor.RdaProjectFile);
  }

  /// <summary>
  /// Throws FileNotFoundException if the project file is absent. Otherwise it returns
  /// ProjectInfo.xml in the same folder, so "C:\p\x.rda" gives "C:\p\ProjectInfo.xml".
  /// </summary>
  public static string GetProjectInfoFileName(string rdaFile)
  {
    if (!File.Exists(rdaFile))
      throw new FileNotFoundException(rdaFile);
    return Path.Combine(Path.GetDirectoryName(rdaFile), "ProjectInfo.xml");
  }

  /// <summary>
  /// Null or empty input gives an empty string, and Uid must be set. Dropping one leading backslash
  /// stops Path.Combine from treating the path as rooted and discarding newHome. With Uid "A1",
  /// "\A1.sitemap", "B2" and home "D:\h", the result is "D:\h\B2.sitemap".
  /// </summary>
  public string GetNewFileName(string oldFile, string newId, string newHome)
  {
    if (string.IsNullOrEmpty(oldFile))
      return string.Empty;
    string path = oldFile.Replace(Uid, newId);
    if (path.StartsWith("\\"))
      path = path.Remove(0, 1);
    return Path.Combine(newHome, path);
  }

  /// <summary>
  /// The descriptor's home serves as both old and new home, so only the id part changes. The new
  /// path is returned even when no file existed to move. File.Move throws if the target already
  /// exists.
  /// </summary>
  public string Rename(string file, ProjectDescriptor descriptor)
  {
    if (file.StartsWith("\\"))
      file = file.Remove(0, 1);
    string path1 = Path.Combine(descriptor.HomeDirectory, file);
    string newFileName = this.GetNewFileName(file, descriptor.Id, descriptor.HomeDirectory);
    if (File.Exists(path1))
      File.Move(path1, newFileName);
    return newFileName;
  }

  /// <summary>
  /// Loads the whole file into memory and writes it back with every occurrence replaced, using the
  /// same encoding both ways.
  /// </summary>
  public void Replace(string filename, Encoding encoding, string oldValue, string newValue)
  {
    string str = File.ReadAllText(filename, encoding);
    File.WriteAllText(filename, str.Replace(oldValue, newValue), encoding);
  }

  /// <summary>
  /// For "\a.sitemap", tries to delete a.guidanceSitemapSettings, a.inputs and a.sitemap.bak beside
  /// it. A failure is only traced, so the loop continues.
  /// </summary>
  public void deleteOldHelpFiles(string file, ProjectDescriptor descriptor)
  {
    if (file.StartsWith("\\"))
      file = file.Remove(0, 1);
    string path = Path.Combine(descriptor.HomeDirectory, file);
    List<string> stringList = new List<string>();
    stringList.Add("guidanceSitemapSettings");
    stringList.Add("inputs");
    stringList.Add("sitemap.bak");
    foreach (string str in stringList)
    {
      string path1 = Path.ChangeExtension(path, str);
      try
      {
        File.Delete(path1);
      }
      catch
      {
        trace.WriteFinest((object) ("couldn't delete irrelevant file " + path1));
      }
    }
  }

  public string DownloadSitemapFileName { get; set; }

  public string InputSitemapFileName { get; set; }

  public string ExportSitemapFileName { get; set; }

  public string RecognitionSitemapFileName { get; set; }
}
