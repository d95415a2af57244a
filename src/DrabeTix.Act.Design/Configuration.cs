/*
 * Reads named settings from an XML file next to the assembly, under /Config/Diagnostics/Setting.
 * The first call creates the single shared instance and loads the file; later calls reuse the
 * loaded document, or return null for every name when no document could be loaded.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Design
{
    /// <summary>
    /// Provides repository configuration information.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Tracer for diagnostic purposes.
        /// </summary>
        private static readonly ITrace trace =
            TraceManager.GetTracer(typeof(Configuration));

        private string configFileName = null;
        private XmlDocument configXmlDocument = null;

        #region singleton_pattern

        private static Configuration configuration = null;

        private Configuration()
        {
        }

        #endregion

        /// <summary>
        /// Reads the setting of the given name that has been read from configuration file.
        /// </summary>
        /// <param name="name">The string that identifies the setting to read.</param>
        /// <returns>The value of the requested setting or null.</returns>
        public static string DiagnoseSetting(string name)
        {
            string result = null;

            // The instance is assigned before the load is attempted, so a failed load is not
            // retried on later calls.
            if (Configuration.configuration == null)
            {
                Configuration.configuration = new Configuration();
                try
                {
                    Configuration.configuration.configFileName = Configuration.configuration.GetType().Assembly.CodeBase;

                    // The config path is the assembly path with its extension replaced by
                    // ".config", so x.dll becomes x.config in the same folder.
                    Configuration.configuration.configFileName =
                        Path.Combine(Path.GetDirectoryName(Configuration.configuration.configFileName),
                                     Path.GetFileNameWithoutExtension(Configuration.configuration.configFileName)) + ".config";

                    // CodeBase is a URI; after the path calls it can begin with "file:\", and
                    // Substring(6) removes those six characters to leave a plain path.
                    if (Configuration.configuration.configFileName.StartsWith(@"file:\"))
                        // if the process was not copied to the client dir
                        Configuration.configuration.configFileName = Configuration.configuration.configFileName.Substring(6);

                    if (File.Exists(Configuration.configuration.configFileName))
                    {
                        Configuration.configuration.configXmlDocument = new XmlDocument();
                        // Without an XmlResolver, Load does not fetch resources that the document
                        // references externally.
                        Configuration.configuration.configXmlDocument.XmlResolver = null;
                        Configuration.configuration.configXmlDocument.Load(
                            Configuration.configuration.configFileName);

                        XmlElement diagnostics =
                            Configuration.configuration.configXmlDocument.SelectSingleNode(
                                "/Config/Diagnostics") as XmlElement;
                        // A notifyMessageBox value that Boolean.Parse rejects throws into the
                        // catch below, which discards the loaded document.
                        if (diagnostics != null && diagnostics.HasAttribute("notifyMessageBox") &&
                            Boolean.Parse(diagnostics.GetAttribute("notifyMessageBox")))
                            MessageBox.Show("Configuration File " + Configuration.configuration.configFileName +
                                            " loaded.");
                    }
                }
                catch (Exception e)
                {
                    // Any failure leaves configXmlDocument null, so every later lookup returns
                    // null.
                    Configuration.trace.WriteError(@"No configuration file will be used.", e);
                    Configuration.configuration.configXmlDocument = null;
                }
            }

            if (Configuration.configuration.configXmlDocument != null)
            {
                // The name is inserted into the XPath as given; the first matching Setting's
                // InnerText is returned, or null when nothing matches.
                XmlNode assembly =
                    Configuration.configuration.configXmlDocument.SelectSingleNode(
                        "/Config/Diagnostics/Setting[@name='" + name + "']");

                if (assembly != null)
                {
                    result = assembly.InnerText;
                }
            }

            return result;
        }
    }
}
