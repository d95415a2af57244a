/*
 * Event data for class paths: ClassEventArgs holds one path or an old and new path pair, and
 * ClassesEventArgs holds an array of paths.
 */
using System;

namespace DrabeTix.Data.Xml.Classes {
  public class ClassEventArgs : EventArgs {
    private string oldPath;
    private string newPath;

    /// <summary>
    /// Path and OldPath both return this path, and NewPath is the empty string.
    /// </summary>
    public ClassEventArgs( string path ) {
      this.oldPath = path;
      this.newPath = string.Empty;
    }

    public ClassEventArgs( string oldPath, string newPath ) {
      this.oldPath = oldPath;
      this.newPath = newPath;
    }

    public string Path {
      get { return oldPath; }
    }

    public string OldPath {
      get { return oldPath; }
    }

    public string NewPath {
      get { return newPath; }
    }
  }

  public class ClassesEventArgs : EventArgs {
    private string[] paths;

    public ClassesEventArgs( string[] paths ) {
      this.paths = paths;
    }

    public string[] Paths {
      get { return paths; }
    }
  }

}
