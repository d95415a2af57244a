using System;
using System.Globalization;
using System.Xml;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml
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
		private Classes.IClassTree documentClasses;
		private Classes.IClassTree globalClasses;

		public event EventHandler<SchemaItemEventArgs> ItemAdded;
		public event EventHandler<SchemaItemEventArgs> ItemRemoved;
		public event EventHandler<SchemaItemRenamedEventArgs> ItemRenamed;
		public event EventHandler Updating;

		public DataSchema()
		{
			typeItems = new SchemaItemCollection(this);
		}

		public DataSchema(string fileName)
			: this()
		{
			XmlDocument xsd = new XmlDocument();
			xsd.Load(fileName);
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
			isDirty = false;
		}

		private static decimal ReadOccurs(XmlElement element, string attributeName)
		{
			string text = element.GetAttribute(attributeName);
			if (text.Length == 0)
				return 1;
			return text == "unbounded" ? decimal.MaxValue : decimal.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>The named types of the schema.</summary>
		public SchemaItemCollection TypeItems
		{
			get { return typeItems; }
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
