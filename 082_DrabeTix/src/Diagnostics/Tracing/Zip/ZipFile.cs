using System.IO;
using System.IO.Compression;

namespace DrabeTix.Diagnostics.Tracing.Zip
{
	/// <summary>
	/// Packs a folder into a zip file and unpacks it again (the repository export and import, the
	/// deployment zipper and the image file writer call it); hands on to System.IO.Compression.
	/// </summary>
	public static class ZipFile
	{
		public static void CreateFromDirectory(string sourceDirectory, string destinationFile, bool includeBaseDirectory)
		{
			System.IO.Compression.ZipFile.CreateFromDirectory(sourceDirectory, destinationFile, CompressionLevel.Optimal, includeBaseDirectory);
		}

		/// <summary>
		/// Unpacks every entry below destinationDirectory; an existing file is replaced when overwrite is set.
		/// </summary>
		public static void ExtractToDirectory(string sourceFile, string destinationDirectory, bool overwrite)
		{
			using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(sourceFile))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string path = Path.GetFullPath(Path.Combine(destinationDirectory, entry.FullName));
					if (entry.Name.Length == 0)
					{
						Directory.CreateDirectory(path);
						continue;
					}
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					entry.ExtractToFile(path, overwrite);
				}
			}
		}
	}
}
