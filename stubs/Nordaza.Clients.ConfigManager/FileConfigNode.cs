// Stand-in for the client configuration library's file node (Nordaza.Clients.ConfigManager): a
// configuration node held in memory that is saved to and loaded from an XML file
// (<node name><value name type>text</value>...<node>...</node></node>).
using System;
using System.Xml;

namespace Nordaza.Clients.ConfigManager
{
	public class FileConfigNode : MemoryConfigNode
	{
		public void Save(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(Write(doc, "node", this));
			doc.Save(fileName);
		}

		/// <summary>Replaces nothing: the values and sub-nodes of the file are added to this node.</summary>
		public void Load(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			if (doc.DocumentElement == null || doc.DocumentElement.Name != "node")
				throw new FormatException("Not a configuration file: " + fileName);
			Read(doc.DocumentElement, this);
		}

		private static XmlElement Write(XmlDocument doc, string name, ConfigNodeBase node)
		{
			XmlElement element = doc.CreateElement("node");
			element.SetAttribute("name", name);
			foreach (string valueName in node.GetValueNames())
			{
				object value = node.GetValue(valueName);
				XmlElement v = doc.CreateElement("value");
				v.SetAttribute("name", valueName);
				v.SetAttribute("type", value is int ? "int" : value is long ? "long" : value is bool ? "bool" : "string");
				v.InnerText = Convert.ToString(value);
				element.AppendChild(v);
			}
			foreach (string subName in node.GetSubNodeNames())
				element.AppendChild(Write(doc, subName, (ConfigNodeBase)node.GetSubNode(subName)));
			return element;
		}

		private static void Read(XmlElement element, ConfigNodeBase node)
		{
			foreach (XmlNode child in element.ChildNodes)
			{
				XmlElement e = child as XmlElement;
				if (e == null) continue;
				string name = e.GetAttribute("name");
				if (e.Name == "value")
				{
					string type = e.GetAttribute("type");
					node.SetValue(name, type == "int" ? (object)int.Parse(e.InnerText) : type == "long" ? (object)long.Parse(e.InnerText) : type == "bool" ? (object)bool.Parse(e.InnerText) : e.InnerText);
				}
				else if (e.Name == "node")
					Read(e, (ConfigNodeBase)node.GetSubNode(name));
			}
		}
	}
}
