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
		/// Unpacks every entry below destinationDirectory, replacing existing files; with
		/// excludeBaseDirectory the entries' first folder (the base directory that CreateFromDirectory
		/// included) is left out, so a folder packed with its base directory unpacks into destinationDirectory.
		/// </summary>
		public static void ExtractToDirectory(string sourceFile, string destinationDirectory, bool excludeBaseDirectory)
		{
			using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(sourceFile))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string name = entry.FullName;
					if (excludeBaseDirectory)
						name = name.Substring(name.IndexOfAny(new[] { '/', '\\' }) + 1);
					string path = Path.GetFullPath(Path.Combine(destinationDirectory, name));
					if (entry.Name.Length == 0)
					{
						Directory.CreateDirectory(path);
						continue;
					}
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					entry.ExtractToFile(path, true);
				}
			}
		}
	}
}
