using System;
using System.IO;

namespace DrabeTix.Cluster
{
 /// <summary>
 /// Verzeichnis in das die ClusterNodes kopiert werden
 /// </summary>
 public class WorkDir
 {
  private static DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(ClusterNode));
  /// <summary>
  /// All work folders live under this one temp subfolder, which is also what CleanupAll empties.
  /// </summary>
  private static string clusterNodesTempPath=Path.Combine(DrabeTix.ApplicationEnvironment.SpecialFolders.GetTempPath(),"DrabeTix Professional\\3.0\\ClusterNodes");
  private string name=string.Empty;

  /// <summary>
  /// bereinigt die WorkVerzeichnisse 
  /// </summary>
  public static void CleanupAll()
  {
   try
   {
    if(!Directory.Exists(clusterNodesTempPath))
     return;
    // Only subfolders are deleted; files directly in the root stay. A folder that fails is logged
    // and the rest are still tried.
    string[] dirs=Directory.GetDirectories(clusterNodesTempPath);
    foreach(string dir in dirs)
    {
     try
     {
      Directory.Delete(dir,true);
     }
     catch(Exception ex)
     {
      trace.WriteWarning(new Exception(string.Format("Removing directory \"{0}\" failed. ",dir),ex));
     }
    }
   }
   catch(Exception ex)
   {
    trace.WriteWarning(new Exception(string.Format("Removing directory \"{0}\" failed. ",clusterNodesTempPath),ex));
   }
  }

  /// <summary>
  /// ctor
  /// </summary>
  /// <param name="name">kompletter Pfad zum Verzeichnis</param>
  public WorkDir(string name)
  {
   // A name is accepted only if it is non-empty and contains "ClusterNodes". Otherwise Name stays
   // empty, and Remove and Clear, which delete recursively, do nothing.
   if(CheckName(name))
    this.name=name;
   if(this.name!=string.Empty)
   {
    Directory.CreateDirectory(this.name);
   }
  }

  /// <summary>
  /// Name des Verzeichnisses
  /// </summary>
  public string Name
  {
   get
   {
    return this.name;
   }
  }

  /// <summary>
  /// Erstellt das WorkVerzeichnis für einen ClusterNodeService auf Konsumentenseite.
  /// </summary>
  /// <param name="serviceTypeName">Name des Dienstes</param>
  /// <param name="clusterNodeGuid">Guid des ClusterNodes für welches dieser Dienst ausgeführt wird</param>
  public void Create(string serviceTypeName,Guid clusterNodeGuid)
  {
   try
   {
    // The folder is named "<service>.<guid>". For example, service "Calc" gives "Calc.", followed
    // by the guid in its hyphenated form, inside clusterNodesTempPath.
    this.name=Path.Combine(clusterNodesTempPath,string.Format("{0}.{1}",serviceTypeName,clusterNodeGuid.ToString()));
    Directory.CreateDirectory(this.name);
    if(trace.IsFinestEnabled)
     trace.WriteFinest(string.Format("Directory \"{0}\" created.",this.name));
   }
   catch (Exception ex)
   {
    throw new Exception(string.Format("Creating directory \"{0}\" failed. ", this.name), ex);
   }
  }

  /// <summary>
  /// Entfernt das WorkVerzeichnis und alles was sich in ihm befindet.
  /// </summary>
  public void Remove()
  {
   try
   {
    // An empty name means no folder was ever set, so nothing is deleted.
    if(this.name!=string.Empty)
    {
     if(Directory.Exists(this.name))
     {
      Directory.Delete(this.name,true);
     }
     if(trace.IsFinestEnabled)
      trace.WriteFinest(string.Format("Directory \"{0}\" removed.",this.name));
    }
   }
   catch (Exception ex)
   {
    // Failures are logged, not thrown, so callers can always call Remove during shutdown.
    trace.WriteError(new Exception(string.Format("Removing directory \"{0}\" failed. ",this.name),ex));
   }
  }

  /// <summary>
  /// Bereinigt das WorkVerzeichnis
  /// </summary>
  public void Clear()
  {
   if (this.name == string.Empty)
    return;
   try
   {
    // Subfolders first, then the top-level files; the work folder itself is kept. Each failed
    // entry is logged and skipped.
    string[] dirs=Directory.GetDirectories(this.name);
    foreach (string dir in dirs)
    {
     try
     {
      Directory.Delete(dir,true);
     }
     catch (Exception ex)
     {
      trace.WriteWarning(new Exception(string.Format("Deleting directory \"{0}\" failed. ",dir),ex));
     }
    }
    string[] files=Directory.GetFiles(this.name);
    foreach (string file in files)
    {
     try
     {
      File.Delete(file);
     }
     catch (Exception ex)
     {
      trace.WriteWarning(new Exception(string.Format("Deleting file \"{0}\" failed. ",file),ex));
     }
    }
   }
   catch (Exception ex)
   {
    trace.WriteWarning(new Exception(string.Format("Clearing directory \"{0}\" failed. ",this.name),ex));
   }
  }

  /// <summary>
  /// Fügt vorhandene Verzeichnisse zum WorkVerzeichnis hinzu 
  /// </summary>
  /// <param name="directory"></param>
  /// <param name="pattern"></param>
  /// <param name="destination"></param>
  /// <param name="deep"></param>
  public void AddDirectory(string directory, string pattern, string destination, bool deep)
  {
   // Only deep == false is supported: just the top-level files matching the pattern are copied.
   if (deep)
    throw new Exception("Deep copy of directory not implemented yet.");
   if (directory==null || directory==string.Empty)
    return;
   // A null or empty pattern means every file.
   if (pattern==null || pattern==string.Empty)
    pattern="*";
   try
   {
    string[] files=Directory.GetFiles(directory,pattern);
    foreach (string file in files)
    {
     AddFile(file,destination);
    }
   }
   catch (Exception ex)
   {
    throw new Exception(string.Format("Copy \"{0}\\{1}\" to \"{2}\" failed. ",directory,pattern,destination),ex);
   }
  }

  /// <summary>
  /// Fügt Dateien zum WorkVerzeichnis hinzu
  /// </summary>
  /// <param name="file">Pfad und Name der Datei</param>
  /// <param name="destination">relativ zum WorkVerzeichnis</param>
  public string AddFile(string file, string destination)
  {
   // Destination is relative to Name, and empty means the work folder itself. Example: Name
   // "T\ClusterNodes\S.g", destination "bin", file "x\a.dll" gives "T\ClusterNodes\S.g/bin/a.dll".
   if (destination==null || destination==string.Empty)
    destination=".";
   destination=string.Format("{0}/{1}",this.name,destination);
   try
   {
    if(!Directory.Exists(destination))
     Directory.CreateDirectory(destination);
    string destinationFile=string.Format("{0}/{1}",destination,Path.GetFileName(file)) ;
    // An existing file of the same name is overwritten.
    File.Copy(file,destinationFile,true);
    return destinationFile;
   }
   catch (Exception ex)
   {
    throw new Exception(string.Format("Copy \"{0}\" to \"{1}\" failed. ",file,destination),ex);
   }
  }

  private bool CheckName(string name)
  {
   if(name==null || name==string.Empty)
    return false;
   if(name.IndexOf("ClusterNodes")<0)
    return false;
   return true;
  }

 }
}
