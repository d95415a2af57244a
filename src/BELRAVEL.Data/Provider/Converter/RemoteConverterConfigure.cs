/*
 * Reads and writes a converter's remoting settings in an XML configuration element: the port comes
 * from the number attribute of a port child, and the machine comes from the name attribute of a
 * machine child. The manifest used in error reports is set only through the explicit
 * IConfigurable.Configure(IManifest).
 */
using System;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using SCEXML = BELRAVEL.Data.Xml;

namespace BELRAVEL.Data.Provider.Converter
{
	public class RemoteConverterConfigure : BELRAVEL.Runtime.IConfigurable
	{
		public const string ConfigureNamePort = "port";
		public const string ConfigureNamePortNumber = "number";
		public const string ConfigureNameMachine = "machine";
		public const string ConfigureNameMachineName = "name";

		private BELRAVEL.Runtime.IManifest manifest; 

		#region IConfigurable Members

		public RemoteConverterConfigure(XmlNode configure)
		{
			// The node must be an XmlElement; any other node type makes the cast throw.
			this.Configure = new SCEXML.XmlElement((XmlElement)configure);
		}

		#endregion

		public string ConfigureXml { get { return this.Configure.Element.OuterXml; } }

		public SCEXML.XmlElement Configure { get; }

		public int Port
		{
			get
			{
				// Unlike the machine, the port has no default: a missing element or attribute
				// throws.
				if (!this.Configure.XmlElement.Elements.Contains(ConfigureNamePort))
					throw new BELRAVEL.Runtime.MissingElementException(this.manifest, ConfigureNamePort, this.manifest.PluginFileName);
				SCEXML.IXmlElement element = this.Configure.XmlElement.Elements[ConfigureNamePort];
				if (!element.Attributes.Contains(ConfigureNamePortNumber))
					throw new BELRAVEL.Runtime.MissingAttributeException(this.manifest, ConfigureNamePort, ConfigureNamePortNumber);
				// Text such as "80a" makes Convert.ToInt32 throw a FormatException.
				return Convert.ToInt32(element.Attributes[ConfigureNamePortNumber].Value);
			}
			set
			{
				this.Configure.XmlElement.Elements.Add(ConfigureNamePort).Attributes.SetValue(ConfigureNamePortNumber, value.ToString());
			}
		}

		public string MachineName
		{
			get
			{
				if (!this.Configure.XmlElement.Elements.Contains(ConfigureNameMachine))
					return "localhost";
				SCEXML.IXmlElement element = this.Configure.XmlElement.Elements[ConfigureNameMachine];
				if (!element.Attributes.Contains(ConfigureNameMachineName))
					throw new BELRAVEL.Runtime.MissingAttributeException(this.manifest, ConfigureNameMachine, ConfigureNameMachineName);
				string machineName = element.Attributes[ConfigureNameMachineName].Value;
				return machineName;
			}
			set
			{
				this.Configure.XmlElement.Elements.Add(ConfigureNameMachine).Attributes.SetValue(ConfigureNameMachineName, value);
			}
		}

		#region IConfigurable Members

		void BELRAVEL.Runtime.IConfigurable.Configure(BELRAVEL.Runtime.IExtension extension)
		{
			
		}

		void BELRAVEL.Runtime.IConfigurable.Configure(BELRAVEL.Runtime.IManifest manifest)
		{
			this.manifest = manifest;
		}

		#endregion
	}
}
