using System;
using System.IO;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.HotFolders.Connectors.Mail
{
	/// <summary>
	/// The format in which the original mail is kept; the name is the file extension.
	/// The values are those of the mail library's formats (MIME, Outlook MSG).
	/// </summary>
	public enum MailSaveFormat
	{
		EML = 0,
		MSG = 1
	}

	/// <summary>
	/// With referenced images, a document's files are stored in a working folder of their own below the
	/// configured directory; its path is kept in the data pool so that the connector can remove it once
	/// the document is finished.
	/// </summary>
	public class LargeFileHandling
	{
		public const string WorkingFolderAnnotation = "MailConnectorWorkingFolder";

		private readonly string baseDirectory;
		private string workingFolder;

		public LargeFileHandling(string baseDirectory)
		{
			this.baseDirectory = baseDirectory;
		}

		public void CreateWorkingFolder()
		{
			workingFolder = Path.Combine(baseDirectory, Guid.NewGuid().ToString());
			Directory.CreateDirectory(workingFolder);
		}

		public string GetWorkingFolder()
		{
			return workingFolder;
		}

		public void SetWorkingFolder(DataPool pool)
		{
			pool.RootNode.Annotations.Add(new Annotation(pool, WorkingFolderAnnotation, workingFolder));
		}

		public void StoreFile(byte[] content, string fileName)
		{
			File.WriteAllBytes(fileName, content);
		}

		public static string GetWorkingFolder(DataPool pool)
		{
			Annotation annotation = pool == null ? null : pool.RootNode.Annotations[WorkingFolderAnnotation];
			return annotation == null ? null : annotation.Value;
		}

		public static void RemoveWorkingFolder(string folder)
		{
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}
	}

	/// <summary>A fresh temporary directory that is removed with all it holds when disposed.</summary>
	public sealed class TempDirectoryHandle : IDisposable
	{
		public TempDirectoryHandle()
		{
			DirectoryName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(DirectoryName);
		}

		public string DirectoryName { get; private set; }

		public void Dispose()
		{
			if (Directory.Exists(DirectoryName))
			{
				Directory.Delete(DirectoryName, true);
			}
		}
	}
}
