/*
 * Packs a folder into a zip archive and extracts an archive into a folder, using the ZipFile
 * helper. Before packing, a .zipprofile file named after the archive is written into the source
 * folder, so the archive contains it: for D:\out\Shop.zip it is Shop.zipprofile. The target's
 * folder is created when the path has one. Extraction wraps any exception in ZipperException and
 * keeps the original as its inner exception.
 */
using System;
using System.IO;

using DrabeTix.Diagnostics.Tracing.Zip;


namespace DrabeTix.Runtime.Deployment
{
  internal class Zipper
  {
    public void ZipDirectoryToDest(string sourceDirectory, string destinationFile)
    {
      // first create the zip profile
      string zipFileName = new FileInfo(destinationFile).Name;
      ZipProfile zipProfile = new ZipProfile(zipFileName);

      string zipProfileFileName = zipFileName.Substring(0, zipFileName.Length - new FileInfo(destinationFile).Extension.Length) + ".zipprofile";
      FileStream stream = new FileStream(Path.Combine(sourceDirectory, zipProfileFileName), FileMode.Create);
      zipProfile.ToXML(stream);
      stream.Close();

      string path = Path.GetDirectoryName(destinationFile);
      if (!String.IsNullOrEmpty(path))
      {
        Directory.CreateDirectory(path);
      }
      ZipFile.CreateFromDirectory(sourceDirectory, destinationFile, false);
    }

    public void UnzipToDirectory(string sourceFile, string destinationDirectory)
    {
      
      try
      {
        ZipFile.ExtractToDirectory(sourceFile, destinationDirectory, true);
      }
      catch (Exception ex)
      {
        throw new ZipperException(ex.Message, ex);
      }
    }
  }
}
