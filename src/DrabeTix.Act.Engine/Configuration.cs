using System;
using System.Xml;
using System.IO;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Engine
{
	/// <summary>
	/// Handles the access to the configuration files for the ACT Engine.
	/// </summary>
	public class Configuration
	{
		private string	configFileName;
		private XmlDocument	configXmlDocument;	

		private Configuration()
		{
		}

		// access to the Application Configuration of this assembly
		private static Configuration configuration = null;

		/// <summary>
		/// Returns the value specified in the Configuration file for the passed setting name.
		/// </summary>
		/// <param name="name">The name of the setting.</param>
		public static string DiagnoseSetting(string name)
		{
			string ret = null;

			// The file is loaded lazily on first use and never reloaded; this initialisation has
			// no locking.
			if (configuration == null)
			{
				configuration = new Configuration();

				// try to load the configuration file
				try
				{
					// The path is taken from the assembly location, so the settings file sits
					// beside the assembly and has a .config extension instead of the assembly's
					// own.
					configuration.configFileName = configuration.GetType().Assembly.CodeBase;
					configuration.configFileName = 
						Path.Combine(Path.GetDirectoryName(configuration.configFileName), 
						Path.GetFileNameWithoutExtension(configuration.configFileName)) 
						+ ".config";

					// CodeBase is a URI. After Path.Combine the prefix appears with a backslash
					// and is stripped to leave a local path.
					if (configuration.configFileName.StartsWith(@"file:\"))
					{
						configuration.configFileName = configuration.configFileName.Substring(6);
					}

					if(File.Exists(configuration.configFileName))
					{
						configuration.configXmlDocument = new XmlDocument();
						configuration.configXmlDocument.Load(configuration.configFileName);
						// Configuration loaded
						XmlElement diagnosticsElement = 
							(XmlElement) configuration.configXmlDocument.SelectSingleNode("/Config/Diagnostics");
						if ((diagnosticsElement != null) &&
							diagnosticsElement.HasAttribute("notifyMessageBox") &&
							Boolean.Parse(diagnosticsElement.GetAttribute("notifyMessageBox")))
						{
							trace.WriteWarning("Configuration file " + configuration.configFileName + " loaded.");
						}
					}
				}
					// couldn't load the configuration file -> it will be not used in the future
				catch(Exception e)
				{
					trace.WriteError("No configuration file will be used.", e);
					// After a load failure, every later lookup returns null without trying the
					// file again.
					configuration.configXmlDocument = null;
				}
			}

			if (configuration.configXmlDocument != null)
			{
				// get the setting
				XmlNode setting = configuration.configXmlDocument.SelectSingleNode("/Config/Diagnostics/Setting[@name='" + name + "']");
				if (setting != null)
				{
					ret = setting.InnerText;
				}
			}

			// Null is returned when the file, the setting, or a valid load is missing.
			return ret;
		}
        
		/// <summary>
		/// A traceable object for diagnostic output.
		/// </summary>
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(Configuration));
	}
}
