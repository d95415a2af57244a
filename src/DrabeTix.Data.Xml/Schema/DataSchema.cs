using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace DrabeTix.Data.Xml.Schema
{
	/// <summary>
	/// The schema of a data pool, read from an XML schema (xsd): one <see cref="TypeItem"/> per
	/// named complex type, holding its base type and one <see cref="ElementItem"/> per child
	/// element it declares. It creates the child nodes that a data pool adds by name.
	/// </summary>
	public class DataSchema
	{
		private const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";

		internal bool isDirty;
		private SchemaItemCollection typeItems;
		private ElementItem rootElement;
		private Classes.IClassTree documentClasses;
		private Classes.IClassTree globalClasses;

		public event EventHandler<SchemaItemEventArgs> ItemAdded;
		public event EventHandler<SchemaItemEventArgs> ItemRemoved;
		public event EventHandler<SchemaItemRenamedEventArgs> ItemRenamed;
		public event EventHandler<EventArgs> Updating;

		public DataSchema()
		{
			typeItems = new SchemaItemCollection(this);
		}

		public DataSchema(string fileName)
			: this()
		{
			Load(fileName);
		}

		/// <summary>Reads the types and the root element of an XML schema (xsd) file.</summary>
		public void Load(string fileName)
		{
			XmlDocument xsd = new XmlDocument();
			xsd.Load(fileName);
			Load(xsd);
		}

		public void Load(System.IO.Stream stream)
		{
			XmlDocument xsd = new XmlDocument();
			xsd.Load(stream);
			Load(xsd);
		}

		private void Load(XmlDocument xsd)
		{
			XmlNamespaceManager ns = new XmlNamespaceManager(xsd.NameTable);
			ns.AddNamespace("xs", XsdNamespace);
			foreach (XmlElement complexType in xsd.SelectNodes("/xs:schema/xs:complexType[@name]", ns))
			{
				XmlElement extension = (XmlElement)complexType.SelectSingleNode("xs:complexContent/xs:extension", ns);
				TypeItem typeItem = new TypeItem(this, complexType.GetAttribute("name"), extension == null ? string.Empty : extension.GetAttribute("base"));
				foreach (XmlElement element in complexType.SelectNodes(".//xs:element[@name]", ns))
				{
					typeItem.Children.Add(new ElementItem(this, element.GetAttribute("name"), element.GetAttribute("type"),
						ReadOccurs(element, "minOccurs"), ReadOccurs(element, "maxOccurs")));
				}
				typeItems.Add(typeItem);
			}
			XmlElement root = (XmlElement)xsd.SelectSingleNode("/xs:schema/xs:element[@name]", ns);
			if (root != null)
				rootElement = new ElementItem(this, root.GetAttribute("name"), root.GetAttribute("type"));
			isDirty = false;
		}

		private static decimal ReadOccurs(XmlElement element, string attributeName)
		{
			string text = element.GetAttribute(attributeName);
			if (text.Length == 0)
				return 1;
			return text == "unbounded" ? decimal.MaxValue : decimal.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>Writes the schema as an XML schema (xsd) that the file constructor reads back.</summary>
		public void Save(string fileName)
		{
			XmlDocument xsd = new XmlDocument();
			XmlElement schema = (XmlElement)xsd.AppendChild(xsd.CreateElement("xs", "schema", XsdNamespace));
			if (rootElement != null)
				schema.AppendChild(CreateElement(xsd, rootElement));
			foreach (SchemaItem type in typeItems)
			{
				XmlElement complexType = (XmlElement)schema.AppendChild(xsd.CreateElement("xs", "complexType", XsdNamespace));
				complexType.SetAttribute("name", type.Name);
				XmlElement parent = complexType;
				if (!string.IsNullOrEmpty(type.BaseType))
				{
					parent = (XmlElement)complexType.AppendChild(xsd.CreateElement("xs", "complexContent", XsdNamespace))
						.AppendChild(xsd.CreateElement("xs", "extension", XsdNamespace));
					parent.SetAttribute("base", type.BaseType);
				}
				XmlElement sequence = (XmlElement)parent.AppendChild(xsd.CreateElement("xs", "sequence", XsdNamespace));
				foreach (SchemaItem child in type.Children)
					sequence.AppendChild(CreateElement(xsd, child));
			}
			xsd.Save(fileName);
			isDirty = false;
		}

		private static XmlElement CreateElement(XmlDocument xsd, SchemaItem item)
		{
			XmlElement element = xsd.CreateElement("xs", "element", XsdNamespace);
			element.SetAttribute("name", item.Name);
			element.SetAttribute("type", item.BaseType);
			ElementItem elementItem = item as ElementItem;
			if (elementItem != null && elementItem.MinOccurs != 1)
				element.SetAttribute("minOccurs", elementItem.MinOccurs.ToString(CultureInfo.InvariantCulture));
			if (elementItem != null && elementItem.MaxOccurs != 1)
				element.SetAttribute("maxOccurs", elementItem.MaxOccurs == decimal.MaxValue ? "unbounded" : elementItem.MaxOccurs.ToString(CultureInfo.InvariantCulture));
			return element;
		}

		/// <summary>The named types of the schema.</summary>
		public SchemaItemCollection TypeItems
		{
			get { return typeItems; }
		}

		/// <summary>True once a type or element was added, removed or changed since loading.</summary>
		public bool IsDirty
		{
			get { return isDirty; }
		}

		/// <summary>The document's root element (the schema's top-level element); null when none.</summary>
		public ElementItem RootElement
		{
			get { return rootElement; }
		}

		/// <summary>The type of the root element, whose elements are the document types; null without a root.</summary>
		public SchemaItem RootType
		{
			get { return rootElement == null ? null : typeItems[rootElement.BaseType]; }
		}

		/// <summary>
		/// Gives the node every element that its type (or a base type) declares once and that the
		/// node lacks, made as the element's type says, and so on below; new fields get the state.
		/// Elements that may stand more than once (table rows) start with none.
		/// </summary>
		public void CompleteData(IDataNode node, string typeName, DataState state = DataState.Empty)
		{
			for (SchemaItem type = typeItems[typeName]; type != null; type = type.GetBaseType())
			{
				foreach (SchemaItem element in type.Children)
				{
					ElementItem item = element as ElementItem;
					if (item != null && item.MaxOccurs > 1)
						continue;
					IDataNode child = node.ChildNodes[element.Name];
					if (child == null)
					{
						child = node.OwnerDataPool.CreateNodeOfType(element.BaseType, element.Name);
						node.ChildNodes.Add(child);
						Field field = child as Field;
						if (field != null)
							field.State = state;
					}
					CompleteData(child, element.BaseType, state);
				}
			}
		}

		/// <summary>The types that derive from the type, directly or through their base types.</summary>
		public SchemaItemCollection GetTypesOf(string typeName)
		{
			SchemaItemCollection types = new SchemaItemCollection(null);
			foreach (SchemaItem type in typeItems)
			{
				if (type.Name != typeName && IsTypeOf(type, typeName))
					types.Add(type);
			}
			return types;
		}

		/// <summary>
		/// The types that an element of the type must not be given: the type itself and every type
		/// that holds it, by an element or as its base type, directly or further up. Adding one of
		/// them would make the type hold itself without end.
		/// </summary>
		public SchemaItemCollection CollectTypesResultingInAnOverflow(SchemaItemCollection collected, string typeName)
		{
			if (collected == null)
				collected = new SchemaItemCollection(null);
			SchemaItem type = typeItems[typeName];
			if (type == null || collected.Contains(type))
				return collected;
			collected.Add(type);
			foreach (SchemaItem holder in typeItems)
			{
				bool holds = holder.BaseType == typeName;
				foreach (SchemaItem child in holder.Children)
					holds |= child.BaseType == typeName;
				if (holds)
					CollectTypesResultingInAnOverflow(collected, holder.Name);
			}
			return collected;
		}

		/// <summary>A new collection of the elements that the item's type declares.</summary>
		public SchemaItemCollection GetChildren(SchemaItem item)
		{
			SchemaItem type = item is TypeItem ? item : typeItems[item.BaseType];
			SchemaItemCollection children = new SchemaItemCollection(null);
			if (type != null)
			{
				foreach (SchemaItem child in type.Children)
					children.Add(child);
			}
			return children;
		}

		/// <summary>The element at the path ("/root/element/..."); null when the path leads nowhere.</summary>
		public ElementItem GetElementByPath(string path)
		{
			string[] names = path.Split('/');
			if (rootElement == null || names.Length < 2 || names[0].Length != 0 || names[1] != rootElement.Name)
				return null;
			SchemaItem element = rootElement;
			for (int i = 2; i < names.Length && element != null; i++)
			{
				SchemaItem type = typeItems[element.BaseType];
				element = type == null ? null : type.Children[names[i]];
			}
			return element as ElementItem;
		}

		/// <summary>The elements along the path ("/root/element/..."), the root first, as far as the path leads.</summary>
		public SchemaItem[] GetElementsByPath(string path)
		{
			List<SchemaItem> elements = new List<SchemaItem>();
			string[] names = path.Split('/');
			if (rootElement == null || names.Length < 2 || names[0].Length != 0 || names[1] != rootElement.Name)
				return elements.ToArray();
			for (SchemaItem element = rootElement; element != null; )
			{
				elements.Add(element);
				SchemaItem type = elements.Count + 1 < names.Length ? typeItems[element.BaseType] : null;
				element = type == null ? null : type.Children[names[elements.Count + 1]];
			}
			return elements.ToArray();
		}

		public bool IsPathLinked(string path)
		{
			return GetElementByPath(path) != null;
		}

		/// <summary>The paths of the element, wherever the document holds it.</summary>
		public string[] GetAllElementPaths(ElementItem element)
		{
			List<string> paths = new List<string>();
			CollectPaths(rootElement, "/" + rootElement.Name, new List<string>(), paths, delegate(SchemaItem type, SchemaItem child) { return child == element; });
			return paths.ToArray();
		}

		/// <summary>The paths of the element of that name that the type declares, wherever the document holds it.</summary>
		public string[] GetAllElementPaths(SchemaItem typeItem, string elementName)
		{
			List<string> paths = new List<string>();
			CollectPaths(rootElement, "/" + rootElement.Name, new List<string>(), paths, delegate(SchemaItem type, SchemaItem child) { return type == typeItem && child.Name == elementName; });
			return paths.ToArray();
		}

		private void CollectPaths(SchemaItem element, string path, List<string> typesOnPath, List<string> paths, Func<SchemaItem, SchemaItem, bool> match)
		{
			SchemaItem type = typeItems[element.BaseType];
			if (type == null || typesOnPath.Contains(type.Name))
				return;
			typesOnPath.Add(type.Name);
			foreach (SchemaItem child in type.Children)
			{
				if (match(type, child))
					paths.Add(path + "/" + child.Name);
				CollectPaths(child, path + "/" + child.Name, typesOnPath, paths, match);
			}
			typesOnPath.RemoveAt(typesOnPath.Count - 1);
		}

		/// <summary>The class tree of the document types, made on first use.</summary>
		public Classes.IClassTree DocumentClasses
		{
			get { return documentClasses ?? (documentClasses = new Classes.ClassTree(this, false)); }
		}

		/// <summary>The class tree of the root type's global classes, made on first use.</summary>
		public Classes.IClassTree GlobalClasses
		{
			get { return globalClasses ?? (globalClasses = new Classes.ClassTree(this, true)); }
		}

		/// <summary>True when the type or element is of the type, directly or through its base types.</summary>
		public bool IsTypeOf(SchemaItem item, string typeName)
		{
			for (SchemaItem type = item; type != null; type = type.GetBaseType())
			{
				if (type.Name == typeName || type.BaseType == typeName)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Creates the child node named <paramref name="name"/> that the container's type (its
		/// "class", else its "baseType") or one of its base types declares.
		/// </summary>
		public IDataNode CreateChildDataNode(IDataNode containerDataNode, string name)
		{
			XmlElement container = (XmlElement)containerDataNode.InnerXmlNode;
			string typeName = container.HasAttribute("class") ? container.GetAttribute("class") : container.GetAttribute("baseType");
			for (SchemaItem type = typeItems[typeName]; type != null; type = type.GetBaseType())
			{
				SchemaItem element = type.Children[name];
				if (element != null)
					return containerDataNode.OwnerDataPool.CreateNodeOfType(element.BaseType, name);
			}
			throw new ArgumentException(string.Format("Type '{0}' declares no element '{1}'.", typeName, name), "name");
		}

		internal void OnItemAdded(SchemaItem item)
		{
			isDirty = true;
			if (ItemAdded != null)
				ItemAdded(this, new SchemaItemEventArgs(item));
		}

		internal void OnItemRemoved(SchemaItem item)
		{
			isDirty = true;
			if (ItemRemoved != null)
				ItemRemoved(this, new SchemaItemEventArgs(item));
		}

		internal void OnItemRenamed(SchemaItem item, string oldName, string newName)
		{
			if (ItemRenamed != null)
				ItemRenamed(this, new SchemaItemRenamedEventArgs(item, oldName, newName));
		}

		public void OnUpdating()
		{
			if (Updating != null)
				Updating(this, EventArgs.Empty);
		}
	}
}
