/*
 * Builds the process-wide plugin registry from plugin directories and manifest files. The
 * constructor looks for BELRAVEL.Runtime.config in the application base directory, then the
 * calling assembly's folder, then the executing assembly's folder, and collects paths from each
 * file it finds. If no file is found, it falls back to default install locations; otherwise it
 * removes duplicate paths. It then passes both lists to a new PluginRegistry. Instance creates one
 * Platform on first access and returns that same one afterwards.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

using BELRAVEL.Interfaces;

namespace BELRAVEL.Runtime
{
	/// <summary>
	/// Simple wrapper around the plugin foundation functionality to minimize integration related code.
	/// </summary>
	public class Platform
	{
		public Platform()
		{
			System.Collections.ArrayList directories = new System.Collections.ArrayList();
			System.Collections.ArrayList manifests = new System.Collections.ArrayList();

			bool fromConfig = false;

			// Collect options from the local configuration files.. BASE DIR FIRST!
			String baseDir = AppDomain.CurrentDomain.BaseDirectory;
			String configFile = Path.Combine(baseDir, ConfigFileName);
			if(File.Exists(configFile))
			{
				fromConfig = true;
				this.CollectDirectories(baseDir, configFile, directories, manifests);
			}

			// Calling assembly next..
			baseDir = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
			String tmpConfigFile = Path.Combine(baseDir, ConfigFileName);
			// The string check skips a config file already read at exactly this path. A file
			// reached through a different path string is read again, and the duplicate pass later
			// removes its repeated entries.
			if(configFile != tmpConfigFile && File.Exists(tmpConfigFile))
			{
				configFile = tmpConfigFile;
				fromConfig = true;
				this.CollectDirectories(baseDir, tmpConfigFile, directories, manifests);
			}

			// Now our config files..
			baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			tmpConfigFile = Path.Combine(baseDir, ConfigFileName);
			// This is compared against the last config file read. So when the calling assembly's
			// file was read, a base-directory file equal to this one is not caught here; the
			// duplicate pass handles it.
			if(configFile != tmpConfigFile && File.Exists(tmpConfigFile))
			{
				fromConfig = true;
				this.CollectDirectories(baseDir, tmpConfigFile, directories, manifests);
			}

			if(!fromConfig)
			{
				// Installed product layout: adds bin\Plugins under the installation directory and
				// a Plugins folder in the application data folder, without checking that either
				// exists.
				if(Platform.IsAssemblyFromProduct)
				{
					// Back down to the default paths..
					String defaultPath = System.IO.Path.Combine(System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(Environment.ExpandNameInstallationDirectory), "bin"), "Plugins");
					directories.Add(defaultPath);

					// This is plain concatenation, so the application data folder string must end
					// with its own separator.
					String tmpPath = Lannevia.Version.Product.ApplicationDataFolder + "Plugins";
					directories.Add(tmpPath);
				}
				else
				{
					// Let's try for application path
					string registryPath = String.Format("{0}Directories", Lannevia.Version.Product.RegistrySDKPath);
					// Otherwise the SDK install path comes from a registry value under HKLM. Its
					// bin/Plugins subfolder is added only if the key, a non-empty value and the
					// folder all exist.
					using(Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath))
					{
						if(key != null)
						{
							string installationPathForSDK = key.GetValue("InstallationPath") as string;

							if(!string.IsNullOrEmpty(installationPathForSDK))
							{
								installationPathForSDK = Path.Combine(installationPathForSDK, @"bin/Plugins");

								if(System.IO.Directory.Exists(installationPathForSDK))
									directories.Add(installationPathForSDK);
							}
						}
					}
				}
			}
			else
			{ // fix duplicated entries, just precautions since order is important, first encreases precedence
				// Keyed by full path, so the first spelling of each directory is kept and any
				// later entry resolving to the same path is dropped.
				System.Collections.Generic.Dictionary<string, string> uniqueDirectories = new System.Collections.Generic.Dictionary<string, string>();
				foreach(string directory in directories)
				{
					string fullDir = Path.GetFullPath(directory);
					if(!uniqueDirectories.ContainsKey(fullDir))
					{
						uniqueDirectories.Add(fullDir, directory);
					}
				}
				directories.Clear();
				foreach(string directory in uniqueDirectories.Values)
				{
					directories.Add(directory);
				}

				// Applies the same duplicate removal to manifest files.
				System.Collections.Generic.Dictionary<string, string> uniqueManifests = new System.Collections.Generic.Dictionary<string, string>();
				foreach(string manifest in manifests)
				{
					string manifestFull = Path.GetFullPath(manifest);
					if(!uniqueManifests.ContainsKey(manifestFull))
					{
						uniqueManifests.Add(manifestFull, manifest);
					}
				}
				manifests.Clear();
				foreach(string manifest in uniqueManifests.Values)
				{
					manifests.Add(manifest);
				}
			}

			// Create the registry
			PluginRegistry = new PluginRegistry(directories, manifests);

		}

		public const string ConfigFileName = "BELRAVEL.Runtime.config";

		/// <summary>
		/// Returns the Singleton instance of Platform.
		/// </summary>
		public static Platform Instance
		{
			get
			{

				if(instance == null)
					instance = new Platform();

				return instance;
			}
		}
		private static Platform instance;
		public IPluginRegistry PluginRegistry { get; }

		/// <summary>
		/// Reads one config file under either the current or the older schema namespace; a null
		/// load adds nothing. Directory paths have environment variables expanded, and relative
		/// ones are resolved against baseDir, so Plugins beside C:\App gives C:\App\Plugins. They
		/// are added unchecked. Manifest paths are handled the same way but kept only if the file
		/// exists.
		/// </summary>
		private void CollectDirectories(String baseDir, String configFile, ArrayList directories, ArrayList manifests)
		{
			Configuration.BELRAVELRuntimeConfiguration belravelConfiguration = CompatibleConfigurationLoader<BELRAVEL.Runtime.Configuration.BELRAVELRuntimeConfiguration>
				.Load(configFile,
					//BEWARE: When updating namespaces, corresponding schemas must be renamed for backward compatability.
					"http://schemas.example/schemata/2008/BELRAVEL.Runtime.Configuration",
					"http://legacy-schemas.example/schemata/2006/BELRAVEL.Runtime.Configuration");

			if(belravelConfiguration == null)
				return;

			if(belravelConfiguration.Directories != null)
			{
				foreach(Configuration.Directory directory in belravelConfiguration.Directories)
				{
					string dirPath = directory.Path;
					if(dirPath != null)
					{
						dirPath = Environment.ExpandEnvironmentVariables(dirPath);
						if(!System.IO.Path.IsPathRooted(dirPath))
							dirPath = System.IO.Path.Combine(baseDir, dirPath);

						directories.Add(dirPath);
					}
				}
			}

			if(belravelConfiguration.Manifests != null)
			{
				foreach(Configuration.Manifest manifest in belravelConfiguration.Manifests)
				{
					string manPath = manifest.Path;
					if(manPath != null)
					{
						manPath = Environment.ExpandEnvironmentVariables(manPath);
						if(!System.IO.Path.IsPathRooted(manPath))
							manPath = System.IO.Path.Combine(baseDir, manPath);
						if(File.Exists(manPath))
							manifests.Add(manPath);
					}
				}
			}
		}

		/// <summary>
		/// True only when the calling assembly's folder equals the bin folder under the install
		/// directory, compared as URIs. An empty install directory, a missing bin folder or any
		/// exception gives false.
		/// </summary>
		internal static bool IsAssemblyFromProduct
		{

			get
			{
				try
				{

					if(string.IsNullOrEmpty(Expands.GetInstallDirectory()))
						return false;

					string installDir = System.IO.Path.Combine(Expands.GetInstallDirectory(), "bin");
					if(string.IsNullOrEmpty(installDir) || !System.IO.Directory.Exists(installDir))
						return false;

					Uri callingAssemblyDir = new Uri(System.IO.Path.GetDirectoryName(Assembly.GetCallingAssembly().Location));
					Uri installDirUri = new Uri(installDir);

					return callingAssemblyDir == installDirUri;
				}
				catch
				{
					return false;
				}
			} // end get
		} // end property

	}
}
