/*
 * Looks up named diagnostic settings in an XML file that sits next to the assembly. The file is
 * loaded on first use and cached in a static instance, so later lookups read the cached document.
 * If loading throws, nothing is cached and the next call tries again.
 */
using System;
using System.IO;
using System.Xml;

namespace DrabeTix.SnapMatch.Core
{
    public class Configuration
    {
        private string configFileName;
        private XmlDocument configXmlDocument;
        static Configuration configuration;

        private Configuration()
        {
        }

        public static string DiagnoseSetting(string name)
        {
			string value = null;
			
			if( configuration == null )
            {
				Configuration newConfiguration = new Configuration();

                try
                {
					// The CodeBase URI, with its extension swapped for .config, gives the path;
					// Path.GetDirectoryName leaves a "file:\" prefix in front of the directory,
					// which the next check cuts off.
					newConfiguration.configFileName = newConfiguration.GetType().Assembly.CodeBase;
					newConfiguration.configFileName = Path.Combine(Path.GetDirectoryName(newConfiguration.configFileName), Path.GetFileNameWithoutExtension(newConfiguration.configFileName)) + ".config";
					if (newConfiguration.configFileName.StartsWith(@"file:\"))
					{
						newConfiguration.configFileName = newConfiguration.configFileName.Substring(6);
					}
					
					if (File.Exists(newConfiguration.configFileName) == true)
                    {
						newConfiguration.configXmlDocument = new XmlDocument();

						newConfiguration.configXmlDocument.Load(newConfiguration.configFileName);
					}
                }
                catch (Exception)
                {
					// A failed load returns null and leaves the static instance null.
					return value;
                }

				// Cached even when the file does not exist; configXmlDocument then stays null, and
				// every later lookup returns null without a new attempt.
				configuration = newConfiguration;
			}

			if( configuration.configXmlDocument != null )
			{
				XmlNodeList settings = configuration.configXmlDocument.SelectNodes("/Config/Diagnostics/Setting");
				if( settings != null )
				{
					foreach( XmlNode xmlNode in settings )
					{
						XmlAttribute nameAttribute = xmlNode.Attributes == null ? null : xmlNode.Attributes["name"];
						// A null name is compared as the empty string, and the first Setting whose
						// name attribute matches wins.
						if( nameAttribute != null && nameAttribute.Value == (name ?? "") )
						{
							value = xmlNode.InnerText;
							break;
						}
					}
				}
			}

			return value;
		}
    }
}
