/*
 * Fills product and version details from an XML file beside the executable, then looks up a home
 * path in the local machine registry. Every property starts empty. A missing or unparsable file
 * returns early, leaving all of them empty and skipping the registry. Setters are internal, so
 * other assemblies can only read the values.
 */
using System;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using DrabeTix.Exceptions;
using System.Windows;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Logging;

namespace Lorvidex.Services
{
	public class VersionMeta : IVersionMeta
	{
		public string Product    { get; internal set; }
		public string Version    { get; internal set; }
		public string Build      { get; internal set; }
		public string ServicePack { get; internal set; }
		public string Release    { get; internal set; }
        public string HomePath   { get; internal set; }
        
		/// <summary>
		/// Built on each read from the image plugin's current version, and states whether the
		/// plugin is active.
		/// </summary>
		public string Imaging
		{
			get { return string.Format("          Imaging version {0} (plugin {1})", DrabeTix.ApplicationEnvironment.ImagePlugin.Version.ToString(), DrabeTix.ApplicationEnvironment.ImagePlugin.IsPlugin ? "active" : "not active"); }
		}

		public VersionMeta()
		{
			Product = string.Empty;
			Version = string.Empty;
			Build = string.Empty;
			ServicePack = string.Empty;
			HomePath = string.Empty;
			Release = string.Empty;

			string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductInfo.xml");
			if (File.Exists(fileName) == false)
			{
				return;
			}

			XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.Load(fileName);
			}
			catch (Exception)
			{
				return;
			}

			// Each value comes from the value attribute of the Entry whose name matches. A missing
			// element leaves the property empty, and so does a missing attribute, because
			// GetAttribute returns an empty string.
			XmlElement element = xmlDocument.SelectSingleNode("/Configuration/System/Entry[@name='Product']") as XmlElement;
			if (element != null)
			{
				Product = element.GetAttribute("value");
			}
			element = xmlDocument.SelectSingleNode("/Configuration/System/Entry[@name='Version']") as XmlElement;
			if (element != null)
			{
				Version = element.GetAttribute("value");
			}
			element = xmlDocument.SelectSingleNode("/Configuration/System/Entry[@name='Release']") as XmlElement;
			if (element != null)
			{
				Release = element.GetAttribute("value");
			}
			element = xmlDocument.SelectSingleNode("/Configuration/System/Entry[@name='ServicePack']") as XmlElement;
			if (element != null)
			{
				ServicePack = element.GetAttribute("value");
			}
			element = xmlDocument.SelectSingleNode("/Configuration/System/Entry[@name='Build']") as XmlElement;
			if (element != null)
			{
				Build = element.GetAttribute("value");
			}

			// Fetch home path from registry
			string keyName = string.Format(@"Software\Lorvidex\DalmeVia Advanced\{0}", Version);
			// The key path includes Version, so this must run after Version is read. A missing key
			// or value leaves HomePath empty.
			using (RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(keyName, false))
			{
				if (rootKey != null)
				{
					HomePath = (string)rootKey.GetValue("HomePath", string.Empty);
				}
			}
		}
	}
}
