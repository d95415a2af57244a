using System.Text;
using System.IO;

namespace DrabeTix.Modules.FileWriter
{
  /// <summary>
  /// A file handler for general and streaming files.
  /// </summary>
  public interface IFileHandler
  {
    // General files
    bool FileExists( string path );
    /// <summary>
    /// This abstraction lets the writers work through a supplied handler instead of touching the
    /// file system directly.
    /// </summary>
    void FileCopy( string sourceFileName, string destFileName, bool overwrite );
    void FileDelete( string path );
    void WriteAllBytes( string path, byte[] bytes );

    // Directory files
    bool DirectoryExists( string path );
    DirectoryInfo CreateDirectory( string path );

    // Stream files
    Stream CreateFileStream( string path, FileMode mode );
    StreamWriter CreateStreamWriter( string path );
    StreamWriter CreateStreamWriter( string path, Encoding encoding );
  }
}
