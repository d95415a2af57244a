using System;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.Configuration
{
	/// <summary>
	/// Reads and writes the public properties of objects as sections of a settings document
	/// (root "DrabeTix.Runtime.Configuration", one element per key), through
	/// <see cref="ObjectConfigurator"/>. The document is saved to <see cref="Filename"/> when set.
	/// </summary>
	public class XmlConfigurator
	{
		static readonly ITrace trace = TraceManager.GetTracer(typeof(XmlConfigurator));

		private const string RootName = "DrabeTix.Runtime.Configuration";

		private XmlDocument doc;
		private string filename = "";

		public XmlConfigurator(XmlDocument doc)
		{
			if (doc == null)
				throw new ArgumentNullException("doc");
			this.doc = doc;
		}

		public string Filename
		{
			get { return filename; }
			set { filename = value; }
		}

		/// <summary>Sets the properties of the object from the section of the key; a missing section leaves it unchanged.</summary>
		public void Configure(object obj, string key)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");
			XmlNode node = doc.SelectSingleNode(RootName + "/" + key);
			if (node == null)
				return;
			new ObjectConfigurator(obj.GetType().Assembly).Configure(obj, node.ChildNodes);
		}

		public void Serialize(object obj, string key)
		{
			Serialize(obj, key, null);
		}

		/// <summary>Writes the properties of the object to the section of the key, replacing what it held.</summary>
		public void Serialize(object obj, string key, Type customIgnoreAttribute)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");
			XmlNode root = doc.SelectSingleNode(RootName);
			if (root == null)
			{
				doc.RemoveAll();
				root = doc.AppendChild(doc.CreateElement(RootName));
			}
			XmlNode section = root.SelectSingleNode(key);
			if (section == null)
				section = root.AppendChild(doc.CreateElement(key));
			else
				section.RemoveAll();

			XmlDocument serialized = new XmlDocument();
			serialized.LoadXml(new ObjectConfigurator(obj.GetType().Assembly).Serialize(obj, customIgnoreAttribute));
			foreach (XmlNode child in serialized.DocumentElement.ChildNodes)
				section.AppendChild(doc.ImportNode(child, true));

			try
			{
				if (filename != string.Empty)
					doc.Save(filename);
			}
			catch (Exception ex)
			{
				trace.WriteWarning(string.Format("Cannot save user settings file '{0}'. Error: {1}", filename, ex.Message));
			}
		}
	}
}
