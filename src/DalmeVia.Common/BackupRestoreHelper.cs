/*
 * Restores a project from a zip archive. It checks that the archive exists, wipes and recreates
 * the project's home directory, then unzips the archive into it, logging start, failure and
 * finish.
 */
using System;
using System.Windows.Forms;
using System.IO;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
  public class BackupRestoreHelper
  {
    private ITrace trace = TraceManager.GetTracer(typeof(BackupRestoreHelper));

    public BackupRestoreHelper()
    {
    }

    public void ImportFromZip(string file, ProjectDescriptor descriptor)
    {
      trace.WriteFinest("Restore started");

      // A missing archive stops the restore before anything on disk is touched.
      if (!File.Exists(file))
      {
        trace.WriteError("File not found. " + file);
        throw new Exception("File not found");
      } 

      string projectHomeDirectory = descriptor.HomeDirectory;

      // The existing home directory is deleted recursively before extraction. If unzipping then
      // fails, the old contents are already gone.
      if (Directory.Exists(projectHomeDirectory))
      {
        Directory.Delete(projectHomeDirectory, true);
      }
      
      Directory.CreateDirectory(projectHomeDirectory);

      Zipper fileZipper = new Zipper();
      try
      {
        fileZipper.UnzipToDirectory(file, projectHomeDirectory);
      }
      catch (Exception ex)
      {
        trace.WriteError(ex);
        // A bare rethrow keeps the original exception and stack trace for the caller after
        // logging.
        throw;
      }  

      trace.WriteFinest("Restore finished");
    }
  }
}
