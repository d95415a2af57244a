using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// The data pool: an XML document whose elements are handed out as typed data nodes. The
	/// root element "DrabeTix.Data" is the <see cref="RootNode"/>; a field element is typed by
	/// its "class" attribute, else by its "baseType" attribute, any other element by its name.
	/// </summary>
	public class DataPool : DataNode
	{
		private const string RootXmlName = "DrabeTix.Data";

		internal Hashtable dataNodes = new Hashtable();
		internal Hashtable sourceInstanceIdentities = new Hashtable();
		private DataSchema dataSchema;

		private static Dictionary<string, Type> typesByXmlName;
		private static string cacheFolder = Path.GetTempPath();
		private static bool nodeChangedEvents = true;

		public DataPool()
			: this(CreateEmptyDocument())
		{
		}

		public DataPool(XmlDocument xmlDocument)
		{
			Attach(xmlDocument);
		}

		private static XmlDocument CreateEmptyDocument()
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlElement root = xmlDocument.CreateElement(RootXmlName);
			root.SetAttribute("baseType", "rootType");
			xmlDocument.AppendChild(root);
			return xmlDocument;
		}

		private void Attach(XmlDocument xmlDocument)
		{
			if (xmlDocument == null)
				throw new ArgumentNullException("xmlDocument");
			if (xmlDocument.DocumentElement == null)
				xmlDocument.AppendChild(xmlDocument.ImportNode(CreateEmptyDocument().DocumentElement, true));
			dataNodes = new Hashtable();
			sourceInstanceIdentities = new Hashtable();
			innerXmlNode = xmlDocument;
			name = xmlDocument.Name;
			xmlDocument.NodeInserted += new XmlNodeChangedEventHandler(OnXmlNodeInserted);
			xmlDocument.NodeRemoved += new XmlNodeChangedEventHandler(OnXmlNodeRemoved);
			xmlDocument.NodeChanged += new XmlNodeChangedEventHandler(OnXmlNodeChanged);
			// Instances are found by guid, so every instance element is wrapped once now.
			foreach (XmlNode instanceNode in xmlDocument.SelectNodes("//*[@guid]"))
				XmlToDataNode(instanceNode);
		}

		/// <summary>Gets the XML document of the pool.</summary>
		public XmlDocument XmlDocument
		{
			get { return (XmlDocument)innerXmlNode; }
		}

		public RootNode RootNode
		{
			get { return (RootNode)XmlToDataNode(XmlDocument.DocumentElement); }
		}

		/// <summary>Removes the source's instance and every source of the pool's documents and fields that refers to it.</summary>
		public void RemoveSourceTotally(Source source)
		{
			List<XmlNode> nodes = new List<XmlNode>();
			foreach (XmlNode node in XmlDocument.SelectNodes("//*[@guid='" + source.Guid + "']"))
				nodes.Add(node);
			foreach (XmlNode node in nodes)
				node.ParentNode.RemoveChild(node);
		}

		/// <summary>Gets or sets the schema that creates new child nodes by name.</summary>
		public DataSchema DataSchema
		{
			get { return dataSchema; }
			set { dataSchema = value; }
		}

		/// <summary>Folder where variant files of sources are written.</summary>
		public static string CacheFolder
		{
			get { return cacheFolder; }
			set { cacheFolder = value; }
		}

		/// <summary>While false, XML changes are not handed on to the data nodes.</summary>
		public static bool NodeChangedEvents
		{
			get { return nodeChangedEvents; }
			set { nodeChangedEvents = value; }
		}

		/// <summary>The data node classes of this assembly, each named by its <see cref="XmlNameAttribute"/>.</summary>
		public static Type[] RegisteredDataTypes
		{
			get { return new List<Type>(TypesByXmlName.Values).ToArray(); }
		}

		private static Dictionary<string, Type> TypesByXmlName
		{
			get
			{
				if (typesByXmlName == null)
				{
					Dictionary<string, Type> types = new Dictionary<string, Type>();
					foreach (Type type in typeof(DataPool).Assembly.GetTypes())
					{
						if (type.IsAbstract || !typeof(DataNode).IsAssignableFrom(type))
							continue;
						foreach (XmlNameAttribute attribute in type.GetCustomAttributes(typeof(XmlNameAttribute), false))
							types[attribute.Name] = type;
					}
					typesByXmlName = types;
				}
				return typesByXmlName;
			}
		}

		public void Load(string fileName)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(fileName);
			Attach(xmlDocument);
		}

		public void Load(Stream stream)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(stream);
			Attach(xmlDocument);
		}

		public void Save(string fileName)
		{
			XmlDocument.Save(fileName);
		}

		public void Save(Stream stream)
		{
			XmlDocument.Save(stream);
		}

		public override object Clone()
		{
			DataPool clone = new DataPool((XmlDocument)XmlDocument.Clone());
			clone.DataSchema = DataSchema;
			return clone;
		}

		/// <summary>
		/// Imports a data node of another pool, with all it holds, as a node of this pool; the source
		/// instances (file, type) that its sources name by guid, or that hold the pages they name, come
		/// along where this pool lacks them, with the resources that hold their data.
		/// </summary>
		public IDataNode ImportNode(IDataNode node)
		{
			IDataNode imported = XmlToDataNode(XmlDocument.ImportNode(node.InnerXmlNode, true));
			foreach (XmlElement source in imported.InnerXmlNode.SelectNodes("descendant-or-self::*[@guid]"))
			{
				Guid guid = new Guid(source.GetAttribute("guid"));
				BaseInstance found = node.OwnerDataPool == null ? null : SourceInstance.GetInstance(node.OwnerDataPool, guid) as BaseInstance;
				// A page's source names its page instance: the source instance that holds the page comes along.
				XmlNode instance = found == null ? null : found.InnerXmlNode;
				while (instance != null && instance.ParentNode != null && instance.ParentNode.Name != "sourceInstances")
					instance = instance.ParentNode;
				if (instance == null || instance.ParentNode == null || SourceInstance.GetInstance(this, guid) != null)
					continue;
				XmlNode copy = XmlDocument.ImportNode(instance, true);
				RootNode.SourceInstances.Add((SourceInstance)XmlToDataNode(copy));
				// its pages and variants are found by guid too, and the resources that hold their data come along
				foreach (XmlNode nested in copy.SelectNodes("descendant::*[@guid]"))
					XmlToDataNode(nested);
				foreach (XmlAttribute url in copy.SelectNodes("descendant-or-self::*/@url"))
				{
					XmlNode resource = url.Value.StartsWith("#") ? node.OwnerDataPool.XmlDocument.SelectSingleNode(url.Value.Substring(1)) : null;
					if (resource != null && XmlDocument.SelectSingleNode(url.Value.Substring(1)) == null)
						RootNode.Resources.Add((Resource)XmlToDataNode(XmlDocument.ImportNode(resource, true)));
				}
			}
			return imported;
		}

		public override DataNodeCollection SelectNodes(string xpath)
		{
			return new DataNodeReadOnlyCollection(this, innerXmlNode.SelectNodes(xpath));
		}

		public override IDataNode SelectSingleNode(string xpath)
		{
			XmlNode xmlResult = innerXmlNode.SelectSingleNode(xpath);
			return xmlResult == null ? null : XmlToDataNode(xmlResult);
		}

		/// <summary>Gets the path of element names from the root to the node, e.g. "/DrabeTix.Data/Invoice/Total".</summary>
		public string GetXmlPath(XmlNode xmlNode)
		{
			string result = string.Empty;
			for (XmlNode node = xmlNode; node != null && node.NodeType != XmlNodeType.Document; node = node.ParentNode)
			{
				result = "/" + node.Name + result;
			}
			return result;
		}

		/// <summary>
		/// Gets the data node that wraps the XML node, creating it on first use by the node's
		/// "class" attribute, "baseType" attribute or element name.
		/// </summary>
		public IDataNode XmlToDataNode(XmlNode xmlNode)
		{
			if (xmlNode == null)
				return null;
			if (xmlNode == innerXmlNode)
				return this;
			DataNode dataNode = (DataNode)dataNodes[xmlNode];
			if (dataNode != null)
				return dataNode;
			Type type = typeof(DataNode);
			XmlElement element = xmlNode as XmlElement;
			if (element != null)
			{
				type = GetNodeType(element) ?? type;
			}
			dataNode = (DataNode)Activator.CreateInstance(type, this, xmlNode);
			dataNodes[xmlNode] = dataNode;
			return dataNode;
		}

		private Type GetNodeType(XmlElement element)
		{
			Type type;
			if (element == XmlDocument.DocumentElement)
				return typeof(RootNode);
			string baseType = element.GetAttribute("baseType");
			if (element.HasAttribute("class") && TypesByXmlName.TryGetValue(element.GetAttribute("class"), out type))
				return type;
			switch (baseType)
			{
				case "documentType":
					return typeof(Document);
				// a copy of the root (the invoice verification clones it) is a root node too
				case "rootType":
					return typeof(RootNode);
				case "fieldType":
					return typeof(Field);
				case "":
					break;
				default:
					if (TypesByXmlName.TryGetValue(baseType, out type))
						return type;
					return typeof(Field);
			}
			if (TypesByXmlName.TryGetValue(element.Name, out type))
				return type;
			return null;
		}

		/// <summary>
		/// Creates a node named <paramref name="name"/> of the schema type <paramref name="typeName"/>:
		/// the class of the type itself or, through the schema, of its nearest base type with a class.
		/// </summary>
		public IDataNode CreateNodeOfType(string typeName, string name)
		{
			string classType = typeName;
			Type type;
			while (!TypesByXmlName.TryGetValue(classType ?? string.Empty, out type))
			{
				if (classType == "documentType")
				{
					type = typeof(Document);
					break;
				}
				Schema.SchemaItem typeItem = (dataSchema == null || string.IsNullOrEmpty(classType)) ? null : dataSchema.TypeItems[classType];
				if (typeItem == null)
				{
					type = typeof(Field);
					break;
				}
				classType = typeItem.BaseType;
			}
			DataNode dataNode = (DataNode)Activator.CreateInstance(type, this, name);
			if (classType != typeName)
				((XmlElement)dataNode.InnerXmlNode).SetAttribute("class", typeName);
			return dataNode;
		}

		/// <summary>Embeds the bytes of every file source into the pool.</summary>
		public void MakeAllEmbedded()
		{
			foreach (SourceInstance instance in RootNode.GetAllSourceInstances())
			{
				if (instance.IsFile)
					instance.MakeEmbedded();
			}
		}

		/// <summary>Writes every embedded source to a file in the directory.</summary>
		public void MakeAllDeembedded(string directory)
		{
			foreach (SourceInstance instance in RootNode.GetAllSourceInstances())
			{
				if (instance.IsEmbedded)
					instance.MakeDeembedded(directory);
			}
		}

		private void OnXmlNodeInserted(object sender, XmlNodeChangedEventArgs e)
		{
			// Only elements are data nodes: the nodes read an inserted or removed node as an element.
			if (nodeChangedEvents && e.Node is XmlElement && e.NewParent != null && dataNodes[e.NewParent] is DataNode parent)
				parent.XmlNodeInserted(e);
		}

		private void OnXmlNodeRemoved(object sender, XmlNodeChangedEventArgs e)
		{
			if (nodeChangedEvents && e.Node is XmlElement && e.OldParent != null && dataNodes[e.OldParent] is DataNode parent)
				parent.XmlNodeRemoved(e);
		}

		private void OnXmlNodeChanged(object sender, XmlNodeChangedEventArgs e)
		{
			if (nodeChangedEvents && e.NewParent != null && dataNodes[e.NewParent] is DataNode parent)
				parent.XmlNodeChanged(e);
		}
	}
}
