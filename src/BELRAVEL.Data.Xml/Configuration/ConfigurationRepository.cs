/*
 * Stores and finds configurations for one application as *.config files, matching each file to an
 * id through its reposid attribute. Lookups walk every directory listed by
 * ConfigurationsConfiguration, each joined with ApplicationName, and load each file to compare
 * ids. Saving writes only under SaveFolder. ApplicationName should be set first, since setting it
 * creates SaveFolder and both lookup and save build paths from the name. The parameterless
 * constructor leaves the name empty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BELRAVEL.Data.Xml.Configuration.Configurations;
using BELRAVEL.Data.Xml.Configuration.DataType;
using Directory = System.IO.Directory;

namespace BELRAVEL.Data.Xml.Configuration
{
	[ComVisible(true),ClassInterface(ClassInterfaceType.None),Guid("A0BC4039-492C-4f66-A621-C3450AEEF9BD"),ProgId("BELRAVEL.Data.Xml.Configuration.ConfigurationRepository")]
	public class ConfigurationRepository : IConfigurationRepository
	{
		private string applicationName = string.Empty;

		public ConfigurationRepository(string applicationName)
		{
			ApplicationName = applicationName;
		}

		public ConfigurationRepository()
		{
			// nothing to do
		}

		#region IConfigurationRepository Members
		public string SaveFolder
		{
			get
			{
				// The path is the application data folder, then the configurations directory name,
				// then the application name; an empty name leaves the configurations directory
				// itself.
				return Path.Combine(Path.Combine(Lannevia.Version.Product.ApplicationDataFolder,ConfigurationsConfiguration.ConfigurationsDirectoryName),applicationName);
			}
		}
		
		public string ApplicationName
		{
			get
			{
				return applicationName;
			}

			set
			{
				// The field is assigned before the checks because SaveFolder is built from it.
				applicationName = value;

				if( !Directory.Exists(SaveFolder) )
				{
					Directory.CreateDirectory(SaveFolder);
				}

				// Checked again so that a folder still absent after the create call surfaces as
				// DirectoryNotFoundException naming the path.
				if( !Directory.Exists(SaveFolder) )
				{
					throw new DirectoryNotFoundException(SaveFolder);
				}
			}
		}

		public IConfiguration GetConfiguration(string id)
		{
			string filename = GetConfigurationFileName(id);

			if( filename == null )
			{
				return null;
			}

			Configuration config = new Configuration();
			config.Load(filename);
			return config;
		}

		public string GetConfigurationFileName(string id)
		{
			ConfigurationsConfiguration configurations = new ConfigurationsConfiguration();

			// Directories are searched in the listed order, and the first file whose reposid
			// equals id wins.
			foreach( Configurations.Directory dir in configurations.Directories )
			{
				string filename = GetConfigurationFileName(System.IO.Path.Combine(dir.Path,ApplicationName),id);

				if( filename != null ) return filename;
			}

			return null;
		}

		public List<IConfiguration> GetConfigurations()
		{
			List<IConfiguration> base_ret = new List<IConfiguration>();

			ConfigurationsConfiguration configurations = new ConfigurationsConfiguration();

			foreach( Configurations.Directory dir in configurations.Directories )
			{
				string filename = System.IO.Path.Combine(dir.Path,ApplicationName);

				// Every *.config file in every existing directory is loaded, and files that throw
				// while loading are skipped silently. The same id in two directories yields two
				// entries.
				if( Directory.Exists(filename) )
				{
					foreach( string file in Directory.GetFiles(filename,"*.config") )
					{
						try
						{
							Configuration config = new Configuration();
							config.Load(file);
							base_ret.Add(config);
						}
						catch( Exception )
						{}
					}
				}
			}

			return base_ret;
		}

		public string GetConfigurationFileName(string dir, string id)
		{
			if( !Directory.Exists(dir) ) return null;

			// Each candidate is fully loaded just to read its reposid, so the cost grows with the
			// number of files; a file that throws while loading or comparing is passed over.
			foreach( string file in Directory.GetFiles(dir,"*.config") )
			{
				try
				{
					Configuration config = new Configuration();
					config.Load(file);

					if( GetReposId(config).Equals(id) )
					{
						return file;
					}
				}
				catch( Exception )
				{}
			}

			return null;
		}

		public void SetConfiguration(string id, IConfiguration config)
		{
			// An empty id saves nothing.
			if( id.Length <= 0 ) return;

			// Only SaveFolder is searched, so a configuration found in another listed directory is
			// written as a new file here rather than overwritten there.
			string blah = GetConfigurationFileName(SaveFolder,id);

			if( blah == null )
			{
				// The name is cut so that folder plus name stays near 250 characters, keeping at
				// least one character. For example, with a 240-character SaveFolder and an
				// 11-character id, maxLength is min(11, 10) = 10.
				int maxLength = Math.Max(1,Math.Min(id.Length,250 - SaveFolder.Length));
				string filename = id.Substring(0,maxLength);

				// Characters not allowed in paths or file names become underscores, so an id such
				// as a/b is saved as a_b.
				char[] invalid_chars = Path.GetInvalidPathChars();
				foreach( char c in invalid_chars )
				{
					filename = filename.Replace(c,'_');
				}

				invalid_chars = Path.GetInvalidFileNameChars();
				foreach( char c in invalid_chars )
				{
					filename = filename.Replace(c,'_');
				}

				int i = 1;
				string base_filename = filename;

				// make sure there aren't any duplicate names
				while(true)
				{
					if( !File.Exists(Path.Combine(SaveFolder,filename + ".config")) )
					{
						break;
					}

					// Numbers from 1 upward are appended to the cut name, giving name_1, name_2
					// and so on, until no .config file of that name exists.
					filename = string.Format("{0}_{1}",base_filename,i++);
				}

				blah = Path.Combine(SaveFolder,filename + ".config");

				// If the full path still passes 250 characters, as when SaveFolder alone is long,
				// a new GUID names the file instead.
				if( blah.Length > 250 )
				{
					blah = Path.Combine(SaveFolder,System.Guid.NewGuid().ToString() + ".config");
				}
			}

			// The id is written into the configuration before saving so later lookups can match
			// the file by reposid.
			SetReposId(config,id);
			config.Save(blah);
		}
		#endregion

		/// <summary>
		/// Return the repository ids
		/// </summary>
		public string GetReposId(IConfiguration configuration)
		{
			return configuration.XmlElement.Attributes.GetValue("reposid");
		}

		/// <summary>
		/// Set the repository id
		/// </summary>
		public void SetReposId(IConfiguration configuration, string Id)
		{
			configuration.XmlElement.Attributes.SetValue("reposid",Id);
		}
	}
}
