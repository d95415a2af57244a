/*
 * Holds one ImageFolder per category, where each category is an immediate subdirectory of the root
 * and its images are collected recursively below it. Add copies an outside image into its
 * category's folder, creating the folder on first use. Remove deletes an image and drops the
 * category once its folder is empty.
 */
using System.Collections.Generic;
using System.IO;


namespace DrabeTix.ImageClassification
{
  public class ImageTree
  {

    private Dictionary<string, ImageFolder> folders;
    private string rootDir = "";


    public ImageTree()
    {
      this.folders = new Dictionary<string, ImageFolder>();
    }




    public string RootDir
    {
      get { return this.rootDir; }
      set { this.rootDir = value; }
    }

    public Dictionary<string, ImageFolder> Folders
    {
      get { return this.folders; }
      set { this.folders = value; }
    }

    public int FolderCount
    {
      get { return this.folders.Count; }
    }

    public bool HasFolders
    {
      get { return this.folders.Count > 0; }
    }


    public void Clear()
    {
      this.folders.Clear();
    }
    
    public void Fill(string imageTreeDir)
    {
      this.rootDir = imageTreeDir;
      // Only direct subdirectories become categories, and files lying in the root itself are
      // ignored. Folders are added to what the tree already holds, so callers clear it first.
      foreach (string folderDir in Directory.EnumerateDirectories(this.rootDir))
      {
        string category = Path.GetFileName(folderDir); ;
        ImageFolder folder = new ImageFolder();
        folder.Fill(folderDir);
        this.folders.Add(category, folder);
      }
    }


    public void Add(string sourceImagePath, string category)
    {
      if (this.folders.ContainsKey(category))
      {
        this.folders[category].AddOutsideImage(sourceImagePath);
      }
      else
      {
        // A new category's directory is built under rootDir, which Fill sets.
        ImageFolder folder = new ImageFolder(this.GetCategoryDir(category));
        folder.AddOutsideImage(sourceImagePath);
        this.folders.Add(category, folder);
      }
    }

    public void Remove(string imageName, string category)
    {
      if (this.folders.ContainsKey(category))
      {
        ImageFolder folder = this.folders[category];
        folder.RemoveImage(imageName, category);
        // Once an emptied folder is dropped, BuildPartial finds no folder for the category.
        if(folder.Count == 0)
        {
          this.folders.Remove(category);
        }
      }
    }


    private string GetCategoryDir(string category)
    {
      return  Path.Combine(this.rootDir, category);
    }
  }
}
