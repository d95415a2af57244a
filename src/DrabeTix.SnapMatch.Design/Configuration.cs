/*
 * Reads named diagnostic settings from an XML file next to the assembly, named like the assembly
 * but with a ".config" extension. The first call creates one shared instance, loads the document
 * once and may show a message box. Later calls reuse that document. If the file is missing or
 * fails to load, every lookup returns null.
 */
using System;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.SnapMatch.Design {
	public class Configuration {
		string configFileName;
		XmlDocument configXmlDocument;
		/// <summary>
		/// Created on the first DiagnoseSetting call and kept even if loading fails, so a failed
		/// load is never retried.
		/// </summary>
		static Configuration configuration = null;

		private Configuration() {
		}

		public static string DiagnoseSetting(string name) {
			string result = null;
			if (configuration == null) {
				configuration = new Configuration();
				try {
					configuration.configFileName = configuration.GetType().Assembly.CodeBase;
					configuration.configFileName = Path.Combine(Path.GetDirectoryName(configuration.configFileName), Path.GetFileNameWithoutExtension(configuration.configFileName)) + ".config";
					// The directory taken from the URI-style CodeBase keeps a "file:\" prefix;
					// removing its six characters leaves a local path for File.Exists.
					if (configuration.configFileName.StartsWith(@"file:\")) {
						configuration.configFileName = configuration.configFileName.Substring(6);
					}
					if (File.Exists(configuration.configFileName)) {
						configuration.configXmlDocument = new XmlDocument();
						configuration.configXmlDocument.Load(configuration.configFileName);

						// Check if the message box notification is enabled within the config-file by reading the value on the following XPath (nodeName attributeName@attributeValue)
						// /Config/Diagnostics@notifyMessageBox
						XmlElement configDiagnosticsElement = (XmlElement)configuration.configXmlDocument.SelectSingleNode("/Config/Diagnostics");
						if (configDiagnosticsElement != null) {
							// bool.Parse throws on any value other than true or false, which
							// reaches the catch and discards the already loaded document.
							if (configDiagnosticsElement.HasAttribute("notifyMessageBox") && bool.Parse(configDiagnosticsElement.GetAttribute("notifyMessageBox"))) {
								MessageBox.Show("Configuration File " + configuration.configFileName + " loaded.");
							}
						}
					}
				}
				catch (Exception ex) {
					DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(Configuration)).WriteError("No configuration file will be used.", ex);
					configuration.configXmlDocument = null;
				}
			}
			if (configuration.configXmlDocument != null) {
				// Diagnostic-Setting is read from the xml document at the following xpath (nodeName attributeName@attributeValue)
				// /Config/Diagnostics/Setting@name
				XmlNode xmlSetting = null;
				foreach (XmlNode candidate in configuration.configXmlDocument.SelectNodes("/Config/Diagnostics/Setting")) {
					XmlElement element = candidate as XmlElement;
					// The first Setting whose name matches exactly wins; a null name matches an
					// empty name attribute.
					if (element != null && element.HasAttribute("name") && element.GetAttribute("name") == (name ?? string.Empty)) {
						xmlSetting = element;
						break;
					}
				}
				// With no match, or no document, result stays null.
				if (xmlSetting != null) {
					result = xmlSetting.InnerText;
				}
			}

			return result;
		}
	}
}
