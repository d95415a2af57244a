using BELRAVEL.Data.Xml.Configuration.Repository;
using BELRAVEL.Exceptions;
using System;
using System.Collections.Generic;
using System.Xml;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	/// <summary>
	/// Repository for all datatypes.
	/// </summary>
	public class Repository
	{
		/// <summary>
		/// Occurs when refreshed.
		/// </summary>
		public event EventHandler Refreshed;
		/// <summary>
		/// Defines the name of the atttribute of the subdirectory
		/// </summary>
		public static readonly string XmlDirectoryAttribute = "directory";

		/// <summary>
		/// Defines the file extension of configuration files for datatypes.
		/// </summary>
		public static readonly string FileExtension = ".xml";

		private IConfiguration mergedConfigurations;

		/// <summary>
		/// Prevents a default instance of the Repository class from being created.
		/// </summary>
		private Repository()
		{
		}

		private static Repository instance;

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		public static Repository Instance
		{
			get
			{
				if (instance == null)
					instance = new Repository();
				return instance;
			}
		}

		/// <summary>
		/// Gets the name of the plain subdirectory.
		/// </summary>
		public string PlainSubDirectory
		{
			get { return "DataTypes"; }
		}

		/// <summary>
		/// Gets the user base path.
		/// </summary>
		public string UserBasePath
		{
			get { return System.IO.Path.Combine(Lannevia.Version.Product.ApplicationDataFolder, RepositoryConfiguration.RepositoryDirectoryName + System.IO.Path.DirectorySeparatorChar + PlainSubDirectory); }
		}

		/// <summary>
		/// Gets the merged configurations.
		/// </summary>
		public IConfiguration MergedConfigurations
		{
			get
			{
				Configuration config = new Configuration();
				// After the first build, each call returns a new Configuration parsed from the
				// cached XML text.
				if (mergedConfigurations != null)
					config.LoadXml(mergedConfigurations.Xml);
				else
				{
					RepositoryConfiguration rc = new RepositoryConfiguration();
					// Errors are reset only when the merge is rebuilt, so they describe the latest
					// scan until Refresh.
					repositoryErrors = new List<RepositoryError>();
					// Folders are read in configured order, so earlier folders take precedence on
					// duplicate Ids.
					foreach (Directory dir in rc.Directories)
						if (!string.IsNullOrEmpty(dir.Path))
						{
							string path = System.IO.Path.Combine(dir.Path, PlainSubDirectory);
							if (System.IO.Directory.Exists(path))
								collectConfigurations(path, path, config);
						}
					mergedConfigurations = config;
					config = new Configuration();
					config.LoadXml(mergedConfigurations.Xml);
				}
				return config;
			}
		}

		/// <summary>
		/// Refreshs this instance.
		/// </summary>
		public void Refresh()
		{
			mergedConfigurations = null;
			if (Refreshed != null) Refreshed(this, EventArgs.Empty);
		}
		private List<RepositoryError> repositoryErrors = new List<RepositoryError>();
		/// <summary>
		/// Gets the repository errors.
		/// </summary>
		public RepositoryError[] RepositoryErrors
		{
			get { return repositoryErrors.ToArray(); }
		}

		private void collectConfigurations(string path, string startPath, Configuration configuration)
		{
			if (path != startPath)
			{
				// A subdirectory whose name has an extension, such as "old.v1" or ".svn", is
				// skipped along with everything below it. The start folder is always scanned.
				string dirName = System.IO.Path.GetExtension(path);
				if (dirName != string.Empty && dirName[0] == '.')
					return;
			}
			foreach (string file in System.IO.Directory.GetFiles(path, "*" + FileExtension))
				addConfiguration(file, startPath, configuration);
			foreach (string directory in System.IO.Directory.GetDirectories(path, "*"))
				collectConfigurations(directory, startPath, configuration);
		}

		private void addConfiguration(string file, string startPath, Configuration configuration)
		{
			IConfiguration config = new Configuration();
			config.Load(file);
			string dir = System.IO.Path.GetDirectoryName(file).Substring(startPath.Length);
			// Ids already merged win. A later entry with the same Id, from any file or folder, is
			// skipped and recorded as an error with its file.
			foreach (IDataType dt in config.DataTypes)
				if (!configuration.DataTypes.Contains(dt.Id))
				{
					// Holds the folder relative to the scanned DataTypes folder, e.g.
					// "...\DataTypes\sub\a.xml" gives "sub". Files directly in that folder get no
					// attribute.
					if (dir != string.Empty) dt.XmlElement.Attributes.SetValue(XmlDirectoryAttribute, dir.Substring(1));
					configuration.DataTypes.Add(dt);
				}
				else
					repositoryErrors.Add(new RepositoryError(dt, file));
		}
	}
}
