/*
 * Builds the list of directories to search for configurations, trying three sources in order and
 * stopping at the first that yields any entry. The constructor first reads a config file beside
 * the executing assembly. If that gives nothing and IsAssemblyFromProduct is false, it tries a
 * registry install path. As a last resort it adds two application data folders. Directories
 * returns the same list the constructor filled, so changes callers make to it are seen here.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BELRAVEL.CLStandard;
using BELRAVEL.Core.Configuration.Xml;

namespace BELRAVEL.Data.Xml.Configuration
{
	internal class ConfigurationsConfiguration
	{
		/// <summary>
		/// Specifies the name of the configurations directory.
		/// </summary>
		public static string ConfigurationsDirectoryName = "Configurations";

		protected List<Configurations.Directory> directories = new List<Configurations.Directory>();

		public ConfigurationsConfiguration()
		{
			string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string configPath = Path.Combine(assemblyDirectory, "BELRAVEL.Configurations.config");
			if (File.Exists(configPath))
			{
				Configurations.BELRAVELConfigurationsConfiguration config = CompatibleConfigurationLoader<Configurations.BELRAVELConfigurationsConfiguration>.Load(configPath, new string[]
					{
						"http://www.vendor.example/schemata/2008/BELRAVEL.Configurations.Configuration",
						"http://legacy-vendor.example/schemata/2006/BELRAVEL.Configurations.Configuration"
					});
				if (config != null && config.Directories != null)
				{
					foreach (Configurations.Directory directory in config.Directories)
					{
						string path = directory.Path;
						if (path != null)
						{
							path = Environment.ExpandEnvironmentVariables(path);
							// Relative entries are resolved against the assembly directory after
							// environment variables are expanded; for example, "Configs" becomes
							// assemblyDirectory\Configs.
							if (!Path.IsPathRooted(path))
							{
								path = Path.Combine(assemblyDirectory, path);
							}
							// The resolved path is written back into the loaded entry, so later
							// readers of Directories see the combined path rather than the raw
							// one.
							directory.Path = path;
							directories.Add(directory);
						}
					}
				}
			}
			if (directories.Count == 0 && !IsAssemblyFromProduct)
			{
				string registryPath = string.Format("{0}Directories", Lannevia.Version.Product.RegistrySDKPath);
				using (Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath))
				{
					if (rootKey != null)
					{
						string path = rootKey.GetValue("InstallationPath") as string;
						if (!string.IsNullOrEmpty(path))
						{
							path = Path.Combine(path, "Configurations");
							// The registry value counts only if its Configurations subfolder
							// actually exists on disk.
							if (System.IO.Directory.Exists(path))
							{
								Configurations.Directory directoryConfiguration = new Configurations.Directory();
								directoryConfiguration.Path = path;
								directories.Add(directoryConfiguration);
							}
						}
					}
				}
			}
			if (directories.Count == 0)
			{
				// Unlike the registry case, these folders are added without checking that they
				// exist, and the per-user folder comes first.
				string[] basePaths = new string[]
				{
					Lannevia.Version.Product.ApplicationDataFolder,
					Lannevia.Version.Product.CommonApplicationDataFolder
				};
				foreach (string basePath in basePaths)
				{
					Configurations.Directory directory = new Configurations.Directory();
					directory.Path = Path.Combine(basePath, ConfigurationsDirectoryName);
					directories.Add(directory);
				}
			}
		}

		public List<Configurations.Directory> Directories
		{
			get { return directories; }
		}

		/// <summary>
		/// Gets whether the calling assembly is located in the bin folder of the product installation.
		/// </summary>
		internal static bool IsAssemblyFromProduct
		{
			get
			{
				try
				{
					string binPath = Path.Combine(Environment.ExpandEnvironmentVariables(Environment.ExpandNameInstallationDirectory), "bin");
					if (string.IsNullOrEmpty(binPath) || !System.IO.Directory.Exists(binPath))
					{
						return false;
					}
					// Both directories are compared as Uri values. Any exception on the way is
					// caught and reported as false.
					System.Uri assemblyUri = new System.Uri(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location));
					System.Uri binUri = new System.Uri(binPath);
					return assemblyUri == binUri;
				}
				catch
				{
					return false;
				}
			}
		}
	}
}
