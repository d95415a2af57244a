/*
 * Converts between an XML string and a table of plugin settings. Parse stores each child of the
 * root's "PDMS" element under its element name, taking the child's "value" attribute. ToString
 * writes the table back into the parsed document, or into a new PluginData/PDMS document. The
 * typed properties read and write four fixed keys of that table.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Diagnostics;

namespace Nordaza.Scan.Extension.ECR
{
	public class PluginDataFactory
	{
		public static IPluginData PluginDataFromString(string data)
		{
			// A null or empty string gives an empty object whose ToString yields just the
			// PluginData and PDMS elements.
			if ((data!=null) && (data.Length>0))
				return new PluginData(data);
			else
				return new PluginData();
		}

		public static string PluginDataToString(IPluginData pluginData)
		{
			return pluginData.ToString();
		}
	}

	class PluginData : IPluginData
	{
		/// <summary>
		/// The parsed document is kept so that ToString updates it in place and keeps anything
		/// outside PDMS.
		/// </summary>
		private XmlDocument xmlDoc;
		private Hashtable pluginData = new Hashtable();

		private const string KEY_TARGET_ENTITY_TYPE = "TargetEntityType";
		private const string KEY_TARGET_PROPERTY_TYPE = "TargetPropertyType";
		private const string KEY_DISPLAY_PROPERTY = "DisplayProperty";
		private const string KEY_FETCHLIMIT = "Fetchlimit";

		public PluginData()
		{}

		public PluginData(string data)
		{
			this.Parse(data);
		}

		public void Parse(string data)
		{
			this.xmlDoc = new XmlDocument();
			// With no resolver, LoadXml fetches no external resources.
			xmlDoc.XmlResolver = null;
			try
			{
				this.xmlDoc.LoadXml(data);
				XmlNode n = this.xmlDoc.DocumentElement /* "PluginData" */;
			
				if (n!=null)
					n = n["PDMS"]; // move on to "PDMS"
				if (n!=null)
				{
					IEnumerator i = n.GetEnumerator();
					while (i.MoveNext())
					{
						XmlNode child = i.Current as XmlNode;
						// Every child must have a "value" attribute, or the lookup throws, and the
						// catch below logs and rethrows. When child names repeat, the last one
						// wins.
						if (child!=null) 
							this.pluginData[child.Name] = 
								child.Attributes["value"].Value;
					}
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine(e, "2.LOGSEV");
				throw;
			}
		}

		public override string ToString()
		{
			XmlNode nRoot = null, n;
			if (this.xmlDoc==null)
			{
				this.xmlDoc = new XmlDocument();
				XmlNode nX = xmlDoc.CreateElement("PluginData");
				this.xmlDoc.AppendChild(nX);

				// Create a "PDMS" branch
				nRoot = xmlDoc.CreateElement("PDMS");
				nX.AppendChild(nRoot);
			}
			else
			{
				nRoot = this.xmlDoc.DocumentElement["PDMS"];
				if (nRoot==null)
				{
					nRoot = xmlDoc.CreateElement("PDMS");
					this.xmlDoc.DocumentElement.AppendChild(nRoot);
				}
			}

			foreach (object k in this.pluginData.Keys)
			{
				// An existing element is reused, so repeated calls update values instead of adding
				// duplicate elements.
				n = nRoot[k as string];
				if (n==null)
				{
					n = xmlDoc.CreateElement(k as string);
					n.Attributes.Append(xmlDoc.CreateAttribute("value"));
					nRoot.AppendChild(n);
				}
				n.Attributes["value"].Value = this.pluginData[k] as string;
			}

			MemoryStream s = new MemoryStream();

			try 
			{
				// UTF8Encoding(false) writes no byte-order mark, so the decoded string has no
				// leading BOM character.
				XmlTextWriter x = new XmlTextWriter(s, 
					new System.Text.UTF8Encoding(false));
				this.xmlDoc.WriteTo(x);
				x.Close();
				UTF8Encoding u = new System.Text.UTF8Encoding();
				string result = u.GetString(s.ToArray());
				// remove surrounding whitespace
				result = result.Trim();
				return result;
			}
			finally 
			{
				s.Close();
			}
		}

		public string TargetEntityType
		{
			get {return this.pluginData[KEY_TARGET_ENTITY_TYPE] as string;}
			set
			{
				this.pluginData[KEY_TARGET_ENTITY_TYPE] = value;
			}
		}

		public string TargetPropertyType
		{
			get {return this.pluginData[KEY_TARGET_PROPERTY_TYPE] as string;}
			set
			{
				this.pluginData[KEY_TARGET_PROPERTY_TYPE] = value;
			}
		}

		public string DisplayProperty
		{
			get {return this.pluginData[KEY_DISPLAY_PROPERTY] as string;}
			set
			{
				this.pluginData[KEY_DISPLAY_PROPERTY] = value;
			}
		}

		public int Fetchlimit
		{
			// Convert.ToInt32 turns a missing key (a null string) into 0. Non-numeric text throws
			// a FormatException.
			get {return Convert.ToInt32(this.pluginData[KEY_FETCHLIMIT] as string);}
			set
			{
				this.pluginData[KEY_FETCHLIMIT] = Convert.ToString(value);
			}
		}
	}
}
