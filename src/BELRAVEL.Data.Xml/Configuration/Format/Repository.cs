/*
 * Builds one merged format configuration from the "Formats" folder under each configured
 * repository directory and caches it. The first read of MergedConfigurations walks each such
 * folder recursively, loads every .xml file and adds only formats whose Id is not already present,
 * tagging each with its relative subdirectory; a repeated Id is recorded as a repository error
 * instead. Later reads reuse the cached result until Refresh clears it and raises Refreshed. One
 * shared instance is reached through Instance.
 */
using System.Collections.Generic;
using System.IO;
using Lannevia.Version;
using BELRAVEL.Data.Xml.Configuration.Repository;
using System;

namespace BELRAVEL.Data.Xml.Configuration.Format
{
	/// <summary>
	/// Format repository
	/// </summary>
	public class Repository
	{
		/// <summary>
		/// XML attribute name for the directory
		/// </summary>
		public static readonly string XmlDirectoryAttribute = "directory";
		/// <summary>
		/// File extension
		/// </summary>
		public static readonly string FileExtension = ".xml";
		/// <summary>
		/// Event that gets dispatched when a repository has been refreshed
		/// </summary>
		public event EventHandler Refreshed;
		/// <summary>
		/// Cached merge result; null means the next read of MergedConfigurations rebuilds it from
		/// disk.
		/// </summary>
		private IConfiguration mergedConfigurations;
		/// <summary>
		/// Replaced with a new list on each rebuild, so it holds only the duplicates found by the
		/// latest scan and survives cache hits.
		/// </summary>
		private List<RepositoryError> repositoryErrors = new List<RepositoryError>();
		private static Repository instance;
		private Repository() { }
		/// <summary>
		/// Gets the instance for this singleton
		/// </summary>
		public static Repository Instance
		{
			get
			{
				// Created lazily on first access.
				if (null == instance)
					instance = new Repository();
				return instance;
			}
		}
		/// <summary>
		/// Gets the plain sub directory
		/// </summary>
		public string PlainSubDirectory
		{
			get
			{
				return "Formats";
			}
		}
		/// <summary>
		/// Gets the base path where formats can live
		/// </summary>
		public string UserBasePath
		{
			get
			{
				return Path.Combine(Product.ApplicationDataFolder, RepositoryConfiguration.RepositoryDirectoryName + Path.DirectorySeparatorChar + PlainSubDirectory);
			}
		}
		/// <summary>
		/// The merged configurations
		/// </summary>
		public IConfiguration MergedConfigurations
		{
			get
			{
				// Callers always get a separate Configuration loaded from the cached XML, not the
				// cached object itself.
				Configuration mergedConfigurations = new Configuration();
				if (this.mergedConfigurations != null)
				{
					mergedConfigurations.LoadXml(this.mergedConfigurations.Xml);
					return mergedConfigurations;
				}

				RepositoryConfiguration configuration = new RepositoryConfiguration();
				repositoryErrors = new List<RepositoryError>();

				// Directories are scanned in the order listed, so a format found earlier wins over
				// a later one with the same Id.
				foreach (BELRAVEL.Data.Xml.Configuration.Repository.Directory directory in configuration.Directories)
					if (!string.IsNullOrEmpty(directory.Path))
					{
						string p = Path.Combine(directory.Path, PlainSubDirectory);
						if (System.IO.Directory.Exists(p))
							collectConfigurations(p, p, mergedConfigurations);
					}

				this.mergedConfigurations = mergedConfigurations;
				mergedConfigurations = new Configuration();
				mergedConfigurations.LoadXml(this.mergedConfigurations.Xml);

				return mergedConfigurations;
			}
		}
		/// <summary>
		/// Refreshes the repository
		/// </summary>
		public void Refresh()
		{
			// Only drops the cache; nothing is reloaded until MergedConfigurations is next read.
			mergedConfigurations = null;
			if (Refreshed != null)
				Refreshed(this, EventArgs.Empty);
		}
		/// <summary>
		/// Gets all repository errors
		/// </summary>
		public RepositoryError[] RepositoryErrors
		{
			get
			{
				return repositoryErrors.ToArray();
			}
		}
		private void collectConfigurations(string path, string startPath, Configuration configuration)
		{
			// The starting folder is always scanned, but a subfolder whose name has an extension,
			// such as ".svn" or "old.bak", is skipped along with everything under it.
			if (path != startPath)
			{
				string extension = Path.GetExtension(path);
				if (extension != string.Empty && extension[0] == '.')
					return;
			}

			foreach (string file in System.IO.Directory.GetFiles(path, "*" + FileExtension))
				addConfiguration(file, startPath, configuration);
			foreach (string directory in System.IO.Directory.GetDirectories(path, "*"))
				collectConfigurations(directory, startPath, configuration);
		}
		private void addConfiguration(string file, string startPath, Configuration configuration)
		{
			IConfiguration addingConfiguration = new Configuration();
			addingConfiguration.Load(file);

			// For start path "C:\R\Formats" and file "C:\R\Formats\Text\a.xml" this gives "\Text",
			// stored below as "Text"; files directly in the start path give an empty string and
			// get no directory attribute.
			string subdirectory = Path.GetDirectoryName(file).Substring(startPath.Length);

			foreach (IFormat format in addingConfiguration.Formats)
			{
				if (!configuration.Formats.Contains(format.Id))
				{
					if (subdirectory != string.Empty)
						format.XmlElement.Attributes.SetValue(XmlDirectoryAttribute, subdirectory.Substring(1));

					configuration.Formats.Add(format);
				}
				else
					repositoryErrors.Add(new RepositoryError(format, file));
			}
		}
	}
}
