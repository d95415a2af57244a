/*
 * Maps each image's file name without extension to its path relative to a root directory, for one
 * category. Fill scans a directory tree for .tif and then .pdf files, AddOutsideImage copies a
 * file into the root and registers it, and RemoveImage deletes the file from disk along with its
 * entry. The path getters rebuild absolute paths by combining the root with the stored relative
 * path.
 */
using System.Collections.Generic;
using System.IO;


namespace DrabeTix.ImageClassification
{
  public class ImageFolder : Dictionary<string, string>
  {
    private string rootDir = "";


    public ImageFolder()
    {
    }

    public ImageFolder(string rootDir)
    {
      this.rootDir = rootDir;
    }



    public string RootDir
    {
      get { return this.rootDir; }
      set { this.rootDir = value; }
    }

    public void Fill(string imageDir)
    {
      this.rootDir = imageDir;
      // .tif files are scanned first, so when a .tif and a .pdf share a name the .tif is kept.
      this.CollectImagePathes(imageDir, "*.tif");
      this.CollectImagePathes(imageDir, "*.pdf");
    }


    public void AddOutsideImage(string outsideImagePath)
    {
      string absoluteImagePath = this.GetAbsolutePath(Path.GetFileName(outsideImagePath));
      if (!Directory.Exists(this.rootDir))
      {
        Directory.CreateDirectory(this.rootDir);
      }
      // The file is copied flat into the root directory, overwriting any file of the same name,
      // before it is registered.
      File.Copy(outsideImagePath, absoluteImagePath, true);
      this.AddImage(absoluteImagePath);
    }

    public void AddImage(string imagePath)
    {
      string imageName = Path.GetFileNameWithoutExtension(imagePath);
      if (!this.ContainsKey(imageName))
      {
        // Strips the root plus one separator: root C:\img\a and path C:\img\a\sub\x.tif give
        // sub\x.tif. Only new names are added; an existing name keeps its earlier path.
        string relativeImagePath = imagePath.Substring(this.rootDir.Length + 1);
        this.Add(imageName, relativeImagePath);
      }
    }

    public void RemoveImage(string imageName, string category)
    {
      if (this.ContainsKey(imageName))
      {
        File.Delete(this.GetAbsolutePath(this[imageName]));
        this.Remove(imageName);
      }
    }



    public List<string> GetImagePathes()
    {
      return this.GetImagePathes("");
    }

    /// <summary>
    /// Returns absolute paths for all images except the one keyed ignoreImageName; the
    /// parameterless overload passes an empty string.
    /// </summary>
    public List<string> GetImagePathes(string ignoreImageName)
    {
      List<string> allImagePathes = new List<string>();
      foreach (KeyValuePair<string, string> pair in this)
      {
        if (pair.Key != ignoreImageName)
        {
          allImagePathes.Add(this.GetAbsolutePath(pair.Value));
        }
      }
      return allImagePathes;
    }

    /// <summary>
    /// An empty string, not null, signals an unknown name.
    /// </summary>
    public string GetImagePath(string searchImageName)
    {
      if (this.ContainsKey(searchImageName))
      {
        return this.GetAbsolutePath(this[searchImageName]);
      }
      else
      {
        return "";
      }
    }



    private void CollectImagePathes(string imageDir, string searchPattern)
    {
      foreach (string imagePath in Directory.EnumerateFiles(imageDir, searchPattern, SearchOption.AllDirectories))
      {
        this.AddImage(imagePath);
      }
    }

    private string GetAbsolutePath(string relativeImagePath)
    {
      return Path.Combine(this.rootDir, relativeImagePath);
    }
  }
}
