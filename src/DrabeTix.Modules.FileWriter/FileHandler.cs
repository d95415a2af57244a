using System.IO;
using System.Text;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// The file handler of the writers: the file system itself.
	/// </summary>
	public class FileHandler : IFileHandler
	{
		public bool FileExists(string path) { return File.Exists(path); }
		public void FileCopy(string sourceFileName, string destFileName, bool overwrite) { File.Copy(sourceFileName, destFileName, overwrite); }
		public void FileDelete(string path) { File.Delete(path); }
		public void WriteAllBytes(string path, byte[] bytes) { File.WriteAllBytes(path, bytes); }
		public bool DirectoryExists(string path) { return Directory.Exists(path); }
		public DirectoryInfo CreateDirectory(string path) { return Directory.CreateDirectory(path); }
		public Stream CreateFileStream(string path, FileMode mode) { return new FileStream(path, mode); }
		public StreamWriter CreateStreamWriter(string path) { return new StreamWriter(path); }
		public StreamWriter CreateStreamWriter(string path, Encoding encoding) { return new StreamWriter(path, false, encoding); }
	}
}
