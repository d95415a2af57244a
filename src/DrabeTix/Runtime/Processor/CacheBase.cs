using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Collections;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.Processor
{
  /// <summary>
  /// A base class for machine-specific implementation of cache logic.
  /// Deliver implementation of a file-based cache.
  /// Implement this class according to platform specific needs, e.g. SQL-cache on a thin-client. 
  /// </summary>
  public class CacheBase
	{
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(CacheBase));
		private XmlDocument cacheSummary;
		private long size;
		private CacheLifetime cacheLifetime;
		private string cacheDirectory = "";
		private string cacheSummaryFilename = "";
		/// <summary>
		/// Project-level folder; ShrinkCache treats each of its subfolders as one job folder.
		/// </summary>
		private string cacheBaseDir = String.Empty;
		/// <summary>
    /// IComparer implementation for DirectoryInfo-Object.
    /// </summary>
	  private class CompareDirectoryInfoEntries : IComparer
	  {
	    /// <summary>
      /// Declaration of the compare criteria.
	    /// </summary>
	    public enum CompareByOptions {FileName, LastWriteTime, Length};
	    
      private CompareByOptions compareBy;

	    /// <summary>
      /// Constructor for specification of the compare criteria.
	    /// </summary>
      /// <param name="cBy">Compare criterion.</param>
	    public CompareDirectoryInfoEntries(CompareByOptions cBy)
	    {
	      compareBy = cBy;
	    }
	    
      /// <summary>
      /// Implementation of IComparer.
      /// </summary>
      /// <param name="file1">Object 1 (DirectoryInfo) to compare.</param>
      /// <param name="file2">Object 2 (DirectoryInfo) to compare.</param>
      /// <returns>Result of comparison of the compare criteria (FileName, LastWriteTime, Length)</returns>
	    public int Compare(Object file1, Object file2)
	    {
	      // Exact type check; a null argument throws from GetType before this test.
	      if (file1.GetType() != typeof(DirectoryInfo) || file2.GetType() != typeof(DirectoryInfo))
          throw new Exception("Objekt ist kein DirectoryInfo");

	      DirectoryInfo fInfo1 = file1 as DirectoryInfo;
	      DirectoryInfo fInfo2 = file2 as DirectoryInfo;

	      switch (compareBy)
	      {
	        case CompareByOptions.FileName:
	          return String.Compare(fInfo1.Name, fInfo2.Name);
	        case CompareByOptions.LastWriteTime:
	          // Ascending, so the folder written longest ago sorts first.
	          return DateTime.Compare(fInfo1.LastWriteTime, fInfo2.LastWriteTime);
	        default:
	          return -1;
	      }

	    }
	    
	  }

    /// <summary>
    /// Creates an uninitialized CacheBase object.
    /// </summary>
    public CacheBase()
    {
    }

    /// <summary>
    /// Creates and initializes a new CacheBase object.
    /// </summary>
    public CacheBase(string cacheFolder, int cacheSize, CacheLifetime cacheLifetime, string projectName, string name)
    {
      Init(cacheFolder, cacheSize, cacheLifetime, projectName, name);
    }
    
    /// <summary>
    /// Creates a new CacheBase object.
    /// </summary>
    /// <remarks>This method is called when the pipeline is initialized or reset. Use this method e.g. to create a cache summary</remarks>
    public void Init(string cacheFolder, int cacheSize, CacheLifetime cacheLifetime, string projectName, string name)
    {
      // Both names become path segments, so empty ones are rejected before any folder is made.
      if (String.IsNullOrEmpty(projectName) || String.IsNullOrEmpty(name))
      {
        throw new Exception("projectName or name is missing.");
      }

      // A relative folder resolves against the current working directory. Example: "cache",
      // project "P", name "N" gives <cwd>\cache\P\N, with cacheBaseDir <cwd>\cache\P.
      cacheDirectory = Path.GetFullPath(cacheFolder);

      cacheDirectory = Path.Combine(cacheDirectory, projectName);
      cacheBaseDir = cacheDirectory;//for file list

      cacheDirectory = Path.Combine(cacheDirectory, name);
      // create a project specific directory if not already exitsts
      if (!Directory.Exists(cacheDirectory))
        try
        {
          Directory.CreateDirectory(cacheDirectory);
        }
        catch (Exception e)
        {
          throw new Exception(String.Format("Cannot create cache folder '{0}'.", cacheDirectory), e);
        }

      size = cacheSize;
      this.cacheLifetime = cacheLifetime;
      trace.WriteFine("CacheSize=" + size.ToString());
      trace.WriteFine("CacheFolder=" + cacheDirectory);
      trace.WriteFine("CacheLifetime=" + cacheLifetime.ToString());

      // The summary always starts empty and overwrites any existing summary.xml, so files from
      // earlier runs stay on disk but retrieve no longer finds them.
      cacheSummary = new XmlDocument();

      XmlElement summary = cacheSummary.CreateElement("summary");
      cacheSummary.AppendChild(summary);

      cacheSummaryFilename = Path.Combine(cacheDirectory,"summary.xml");

      cacheSummary.Save(cacheSummaryFilename);
    }

    /// <summary>
    /// Gets the path of the cache directory.
    /// </summary>
    public string CacheDirectory
    {
      get { return cacheDirectory; }
    }
    
    /// <summary>
    /// Add a result data file to the cache.
    /// </summary>
    /// <remarks>Records data and meta information e.g. pipe name, document id, and component name in its cache.</remarks>
    /// <param name="pipeName">Name of the pipe.</param>
    /// <param name="id">Id of the task.</param>
    /// <param name="componentName">Name of the component.</param>
    /// <param name="data">Name of the file to be added.</param>
    /// <param name="containsError">Was an error reported?</param>
    /// <returns>The name of the file that was created.</returns>
    /// <example>
    /// <code>
    /// try
    /// {
    ///    XmlDocument result = component.processDocument(pipeName, item.Id, message);
    ///    cache.add(pipe Name, item.Id, orphanFlow.getLast(), result, false);     
    /// }
    /// catch (Exception ex)
    /// {
    ///    XmlDocument e = getException(ex.ToString());
    ///    if (project != null)
    ///    {
    ///      cache.add(pipe Name, item.Id, orphanFlow.getLast(), e, true);
    ///    }     
    /// }
    /// </code>
    /// </example>
    public string add(string pipeName, string id, string componentName, XmlDocument data, bool containsError)
    {
      if (data == null)
        throw new Exception("cannot cache a null data document.");
      // Only empty strings are rejected here; a null name concatenates as empty text.
      if (pipeName == "" || id == "" || componentName == "")
        throw new Exception("PipeName, Id or ComponentName is empty.");

      // Example: pipe "P", id "7", component "C" gives P.7.C.xml, or P.7.C.Exception for an error
      // result.
      String cacheFileBasename = pipeName + "." +
        id + "." + componentName;
      string cachedFileName = String.Empty;
      if (containsError)
      {
        cachedFileName = Path.Combine(cacheDirectory, cacheFileBasename + ".Exception");
      }
      else
      {
        cachedFileName = Path.Combine(cacheDirectory, cacheFileBasename + ".xml");
      }
      // prevent double entries
      if (File.Exists(cachedFileName))
        cachedFileName = Path.Combine(cacheDirectory, cacheFileBasename + System.Guid.NewGuid().ToString() + (containsError ? ".Exception" : ".xml"));

      // Written before the summary entry, so the summary only lists a file once it exists.
      data.Save(cachedFileName);

      // store data into the projects cache summary
      AddToSummary(pipeName, id, componentName, Path.GetFileName(cachedFileName));
      
      return cachedFileName;
    }

    /// <summary>
    /// Add a result data file (filename) to the cache.
    /// </summary>
    /// <remarks>Records data and meta information e.g. pipe name, document id, and component name in its cache.</remarks>
    /// <param name="pipeName">Name of the pipe.</param>
    /// <param name="id">Id of the task.</param>
    /// <param name="componentName">Name of the component.</param>
    /// <example>
    /// <code>
    /// try
    ///  {
    ///    cache.add(pipe Name, item.Id, orphanFlow.getLast(), item.Path);     
    ///  }
    ///  catch (Exception ex)
    ///  {
    ///     XmlDocument e = getException(ex.ToString());
    ///     if (project != null)
    ///     {
    ///        cache.add(pipe Name, item.Id, orphanFlow.getLast(), e, true);
    ///     }     
    ///   }
    /// </code>
    /// </example>
    public string add(string pipeName, string id, string componentName, string filename)
    {
      if (pipeName == "" || id == "" || componentName == "" || filename == "")
        throw new Exception("PipeName, Id, ComponentName or Filename is empty.");

      // store data into the projects cache summary
      AddToSummary(pipeName, id, componentName, Path.GetFileName(filename));

      return filename;
    }

    public ArrayList retrieve(string pipeName, string id, string componentName)
    {
      String xPath = "";
      String stm = "";
      // An empty argument drops that criterion. At least one must be non-empty, else the predicate
      // is "[]" and SelectNodes throws. Example: "P", "", "C" gives summary/file[@pipeName='P'
      // and @componentName='C'].
      xPath = "summary/file";
      if (pipeName != "")
        stm += "@pipeName='" + pipeName + "' ";
      if (id != "")
      {
        if (stm != "")
        {
          stm += " and ";
        }
        stm += "@id='" + id + "'";
      }
      if (componentName != "")
      {
        if (stm != "")
        {
          stm += " and ";
        }
        stm += "@componentName='" + componentName + "'";
      }
      xPath += "[" + stm + "]";
      return retrieve(xPath);
    }

    public ArrayList retrieve(string xPath)
    {
      if (xPath == "")
        throw new Exception("Xpath Statement cannot be empty.");

      ArrayList resultList = new ArrayList();

      foreach (XmlNode n in cacheSummary.SelectNodes(xPath))
      {
        // Matched nodes other than file elements are ignored.
        if (n.Name == "file")
        {
          try
          {
            XmlDocument doc = new XmlDocument();
            // Files are reloaded from disk on every call; one missing or unreadable file aborts
            // the whole call and no partial list is returned.
            doc.Load(Path.Combine(cacheDirectory, n.InnerText));
            resultList.Add(doc);
          }
          catch (Exception)
          {
            throw new Exception("cannot load cached file '" + n.InnerText + "'.");
          }
        }
      }
      return resultList;
    }

    public void empty()
    {
      try
      {
        // Removes summary.xml too; Init must run again before the next add can save.
        Directory.Delete(cacheDirectory, true);
      }
      catch (Exception e)
      {
        throw new Exception("cannot empty cache.", e);
      }
    }


    /// <summary>
    /// Clears the remaining buffered pipe caches..
    /// </summary>
    public void Clear()
    {
        if (cacheLifetime == CacheLifetime.Buffered)
        {
            // Trims the whole project folder, so job folders of sibling caches under the same
            // project count and may be removed.
            ShrinkCache();
        }
        else
        {
            RemoveCacheDirectory();		    
      	}
    }

    public void RemoveCacheDirectory()
    {
      // Failures are swallowed here, unlike empty, which throws.
      RemoveDirectory(cacheDirectory);
    }

	  public void ShrinkCache()
    {
      int countResult = 0;
      int countException = 0;
      int countDel = 0;

      Stopwatch watch = new Stopwatch();
      watch.Start();
      
      long cacheSize = size;

      // Zero or negative size falls back to 60000 folders.
      if (cacheSize <= 0)
        cacheSize = 60000;

      DirectoryInfo cacheDirInfo = new DirectoryInfo(Path.GetFullPath(cacheBaseDir));
      DirectoryInfo[] cacheDirInfoEntries = cacheDirInfo.GetDirectories();
      
      long fileCount = cacheDirInfoEntries.Length;

      // Slack of min(size, 32) avoids trimming on every call. Example: size 100 trims only above
      // 132 folders; with 140, the 40 oldest are examined.
      if (fileCount <= cacheSize + (size < 32 ? size : 32))
      {
          watch.Stop();
          return;
      }
          
      Array.Sort(cacheDirInfoEntries, new CompareDirectoryInfoEntries(CompareDirectoryInfoEntries.CompareByOptions.LastWriteTime));

      // Only the oldest folders are candidates; a candidate without exception.xml or result.xml
      // that is under 8 hours old by creation time stays, so the count may remain above the limit.
      for (int count = 0; count < fileCount - cacheSize; count++)
      {
        DirectoryInfo curFileInfo = cacheDirInfoEntries[count];

        string jobdir = curFileInfo.FullName;

        System.TimeSpan diff = DateTime.Now - curFileInfo.CreationTime;

        if (File.Exists(Path.Combine(jobdir, "exception.xml")))
        {
            RemoveDirectory(jobdir);
            countException++;
        }

        if (File.Exists(Path.Combine(jobdir, "result.xml")))
        {
          RemoveDirectory(jobdir);
          countResult++;
        }
        else if (diff.TotalHours >= 8)
        {
          RemoveDirectory(jobdir);
          countDel++;
        }
      }

      watch.Stop();

      trace.WriteFine(String.Format("Cache shrinked from {3} to {0} in {5}. Cache statistic: ok={1}, exception={4}, too old={2}",
        cacheSize, countResult, countDel, fileCount, countException, watch.Elapsed.ToString()));
    }

    /// <summary>
    /// Ensures that created filesnames stay under the maximum path length of 260 characters
    /// </summary>
    /// <param name="origFileName">File name without path</param>
    public string AbbreviateFileName(string origFileName)
    {
        // Max filename inkl path less 35 chars safety distance for e.g. logfile extension .pdf
        const int maxFileNameLen = 260 - 35;
        string fileName;

        // Max filename inkl path
        if (cacheDirectory.Length + origFileName.Length +1 > maxFileNameLen)
        {
            string origFilenameBase = Path.GetFileNameWithoutExtension(origFileName);
            string extension = Path.GetExtension(origFileName);
            int abbrFileNameLen = maxFileNameLen - cacheDirectory.Length - extension.Length-1;
            // A directory already near the limit makes this length negative and Substring throws.
            string truncedBase = origFilenameBase.Substring(0, abbrFileNameLen);

            string guid = Guid.NewGuid().ToString();
            int maxLen = truncedBase.Length - guid.Length;
            // A truncated base of 36 chars or less gets no GUID, so the shortened name need not be
            // unique.
            if (maxLen > 0)
            {
                // use guid to be unique even when no duplicates are used
                truncedBase = truncedBase.Substring(0, maxLen) + guid;
            }
            fileName = truncedBase + extension;
        }
        else
        {
            fileName = origFileName;
        }
        return fileName;
    }

    #region Private Methods

    private void AddToSummary(string pipelineName, string id, string componentName, string filename)
    {
      XmlNode node = cacheSummary.CreateElement("file");
      XmlAttribute pipeName = cacheSummary.CreateAttribute("pipeName");
      pipeName.Value = pipelineName;
      XmlAttribute idName = cacheSummary.CreateAttribute("id");
      idName.Value = id;
      XmlAttribute componentAsAttribute = cacheSummary.CreateAttribute("componentName");
      componentAsAttribute.Value = componentName;
      node.Attributes.Append(pipeName);
      node.Attributes.Append(idName);
      node.Attributes.Append(componentAsAttribute);
      node.InnerText = filename;
      // ChildNodes[0] is the summary element from Init; without Init cacheSummary is null and this
      // throws.
      cacheSummary.ChildNodes[0].AppendChild(node);
      // The whole summary file is rewritten on every add.
      cacheSummary.Save(cacheSummaryFilename);
    }

    private void RemoveDirectory(string jobdir)
    {
      try
      {
        String[] files = Directory.GetFiles(jobdir);
        foreach (String fileName in files)
        {
          String fileAttributes = File.GetAttributes(fileName).ToString();
          // Clears read-only and similar flags so the recursive delete succeeds; only files
          // directly in the folder are reset.
          File.SetAttributes(fileName, FileAttributes.Normal);
        }
        // Any failure is swallowed and the folder stays in place without notice.
        Directory.Delete(jobdir, true);
      }
      catch
      { }
    }
    #endregion Private Methods

  }
}
