using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Reflection;
using BELRAVEL.Data.Xml.Configuration.Repository;
using BELRAVEL.CLStandard;
using BELRAVEL.Core.Configuration.Xml;

namespace BELRAVEL.Data.Xml.Configuration
{
	/// <summary>
	/// Same fallback order as the configurations lookup: config file, registry, then application
	/// data folders.
	/// </summary>
	internal class RepositoryConfiguration
	{
		/// <summary>
		/// Specifies the name of the repository directory.
		/// </summary>
		public static string RepositoryDirectoryName = "Repository";

		List<Repository.Directory> directories = new List<Repository.Directory>();

        public List<Repository.Directory> Directories
        {
            get { return directories; }
        }

		public RepositoryConfiguration()
		{
            // CodeBase is a file URI, so it is converted through Uri to get a local path for the
            // config file.
            string assemblyDirectory = Path.GetDirectoryName(Assembly.GetCallingAssembly().CodeBase);
            Uri assemblyUri = new Uri(assemblyDirectory);
            string configPath = Path.Combine(assemblyUri.LocalPath, "BELRAVEL.Repository.config");
            if (File.Exists(configPath))
            {
                BELRAVELRepositoryConfiguration config = CompatibleConfigurationLoader<BELRAVELRepositoryConfiguration>.Load(configPath, new string[]
                    {
                        "http://www.vendor.example/schemata/2008/BELRAVEL.Repository.Configuration",
                        "http://legacy-vendor.example/schemata/2006/BELRAVEL.Repository.Configuration"
                    });
                if (config != null && config.Directories != null)
                {
                    foreach (Repository.Directory directory in config.Directories)
                    {
                        if (directory.Path != null)
                        {
                            string path = Environment.ExpandEnvironmentVariables(directory.Path);
                            if (!Path.IsPathRooted(path))
                            {
                                // Relative paths combine with the URI-form folder, and the result
                                // is turned into a local path below.
                                path = Path.Combine(assemblyDirectory, path);
                            }
                            path = new Uri(path).LocalPath;
                            directory.Path = path;
                            Directories.Add(directory);
                        }
                    }
                }
            }
			// Here the registry is consulted whenever the file gave nothing, with no product bin
			// check.
			if (directories.Count == 0)
			{
				string registryPath = string.Format("{0}Directories", Lannevia.Version.Product.RegistrySDKPath);
				using (Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath))
				{
					if (rootKey != null)
					{
						string path = rootKey.GetValue("InstallationPath") as string;
						if (!string.IsNullOrEmpty(path))
						{
							path = Path.Combine(path, "Repository");
							if (System.IO.Directory.Exists(path))
							{
								Repository.Directory directoryConfiguration = new Repository.Directory();
								directoryConfiguration.Path = path;
								directories.Add(directoryConfiguration);
							}
						}
					}
				}
			}
			// Unlike configurations, the common folder comes before the per-user one.
			if (directories.Count == 0)
			{
				string[] basePaths = new string[]
				{
                    Lannevia.Version.Product.CommonApplicationDataFolder,
					Lannevia.Version.Product.ApplicationDataFolder
				};
				foreach (string basePath in basePaths)
				{
					Repository.Directory directory = new Repository.Directory();
					directory.Path = Path.Combine(basePath, RepositoryDirectoryName);
					directories.Add(directory);
				}
			}
		}
	}

	/// <summary>
	/// Represents a string based dictionary.
	/// </summary>
	public class RepositoryDictionary : DictionaryBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RepositoryDictionary"/> class.
		/// </summary>
		public RepositoryDictionary()
		{
		}

		/// <summary>
		/// Gets the value associtaed with the specified key.
		/// </summary>
		/// <param name="key">The key whose value to get.</param>
		/// <returns>The value associated with the specified key.</returns>
		public string this[string key]
		{
			get
			{ 
				// The cast makes non-string stored values fail; OnValidate keeps only strings in.
				return (string) Dictionary[key]; 
			}
			set
			{
				Dictionary[key] = value;
			}
		}

		/// <summary>
		/// Gets a <see cref="ICollection"/> containing the keys in the <see cref="RepositoryDictionary"/>
		/// </summary>
		public ICollection Keys
		{
			get
			{ 
				return Dictionary.Keys; 
			}
		}

		/// <summary>
		/// Gets a <see cref="ICollection"/> containing the values in the <see cref="RepositoryDictionary"/>
		/// </summary>
		public ICollection Values
		{
			get
			{
				return Dictionary.Values; 
			}
		}

		/// <summary>
		/// Adds an element with the specified key and value into the <see cref="RepositoryDictionary"/>
		/// </summary>
		/// <param name="key">The key of the element to add.</param>
		/// <param name="value">The value of the element to add.</param>
		public void Add(string key, string value)
		{
			Dictionary.Add(key, value); 
		}

		/// <summary>
		/// Determines whether the <see cref="RepositoryDictionary"/> contains a specific key.
		/// </summary>
		/// <param name="key">The key to locate in the <see cref="RepositoryDictionary"/>.</param>
		/// <returns>true if the <see cref="RepositoryDictionary"/> contains an element with the specified key; otherwise, false.</returns>
		public bool Contains(string key)
		{
			return Dictionary.Contains(key); 
		}

		/// <summary>
		/// Removes the element with the specified key from the <see cref="RepositoryDictionary"/>.
		/// </summary>
		/// <param name="key">The key of the element to remove.</param>
		public void Remove(string key)
		{
			Dictionary.Remove(key); 
		}

		/// <summary>
		/// Performs additional custom processes before inserting a new element into the <see cref="DictionaryBase"/> instance.
		/// </summary>
		/// <param name="key">The key of the element to insert.</param>
		/// <param name="value">The value of the element to insert.</param>
		protected override void OnInsert(Object key, Object value)
		{
			// Use the OnValidate to enforce the requirement that both the key
			// and the value must be of a specified data type. 
			OnValidate(key, value);
		}

		/// <summary>
		/// Performs additional custom processes when removing an element from the <see cref="RepositoryDictionary"/>
		/// </summary>
		/// <param name="key">The key of the element to remove.</param>
		/// <param name="value">The value of the element to remove.</param>
		protected override void OnRemove(Object key, Object value)
		{
			// Use the OnValidate to enforce the requirement that both the
			//key and the value must be of a specified data type. 
			OnValidate(key, value);
		}

		/// <summary>
		/// Performs additional custom processes before setting a value in the <see cref="RepositoryDictionary"/>
		/// </summary>
		/// <param name="key">The key whose value to set.</param>
		/// <param name="oldValue">The old value to set.</param>
		/// <param name="newValue">The new value to set.</param>
		protected override void OnSet(Object key, Object oldValue, Object newValue)
		{
			// Use the OnValidate to enforce the requirement that both the
			// key and the new value must be of a specified data type. 
			if (oldValue != null)
			{
				OnValidate(key, oldValue); 
			}
			// An existing old value and the new value must be strings, so replacing a value also
			// checks the one being replaced.
			OnValidate(key, newValue); 
		}

		/// <summary>
		/// Performs additional custom processes before inserting a new element into the <see cref="RepositoryDictionary"/>
		/// </summary>
		/// <param name="key">The key of the element to insert.</param>
		/// <param name="value">The value of the element to insert.</param>
		protected override void OnValidate(Object key, Object value)
		{
			// A null key fails this test and then throws NullReferenceException at key.GetType().
			if (!(key is string)) 
			{
                throw new BELRAVEL.Exceptions.InvalidTypeException(key.GetType(), typeof (string), "key"); 
			}
            // The thrown exception reports the key's type, not the value's.
            if (!(value is string))
			{
                throw new BELRAVEL.Exceptions.InvalidTypeException(key.GetType(), typeof (string), "value");
			}
		}
	}
}
