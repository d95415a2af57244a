using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Represents one node in the core node tree of the xml data object model.
	/// </summary>
	[DebuggerDisplay("{InnerXmlNode.OuterXml}")]
	public class DataNode : IDataNode, ICloneable, INotifyPropertyChanged
	{
		DataNodeCollection childNodes;
		protected XmlNode innerXmlNode;
		protected DataPool dataPool;
		protected string name;

		string[] sequence = new string[0];

		internal DataNode()
		{
			// Only valid when this instance is itself a DataPool; otherwise the cast throws. A
			// pool has no XML node of its own.
			this.dataPool = (DataPool)(object)this;
			this.innerXmlNode = null;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="DataNode"/> class.
		/// </summary>
		/// <param name="dataPool">The data pool. Must not be <value>null</value>.</param>
		/// <param name="xmlName">Name of the XML node to create. Must not be <value>null</value> or empty.</param>
		public DataNode(DataPool dataPool, string xmlName)
		{
			if (dataPool == null)
			{
				throw new ArgumentNullException("dataPool");
			}
			if (string.IsNullOrEmpty(xmlName))
			{
				throw new ArgumentException("'xmlName' must not be null or empty.", "xmlName");
			}
			this.dataPool = dataPool;
			this.innerXmlNode = ((XmlDocument)dataPool.InnerXmlNode).CreateElement(xmlName);
			name = xmlName;
			// Registers the wrapper so the pool maps this element back to this object.
			dataPool.dataNodes[this.innerXmlNode] = this;
		}
		public DataNode(DataPool dataPool, string xmlName, string text)
			: this(dataPool, xmlName)
		{
			Text = text;
		}

		public DataNode(DataPool dataPool, XmlNode xmlNode)
		{
			this.dataPool = dataPool;
			this.innerXmlNode = xmlNode;
			name = xmlNode.Name;
			if (xmlNode is XmlElement)
			{
				// A "name" attribute overrides the element name as the node's Name.
				XmlAttribute namnAttribute = xmlNode.Attributes["name"];
				if (namnAttribute != null)
				{
					name = namnAttribute.Value;
				}
			}
		}

		~DataNode()
		{
		}

		/// <summary>
		/// Gets the name of the node.
		/// </summary>
		/// <value>The name of the node.</value>
		public string Name
		{
			get
			{
				return name;
			}
		}
		/// <summary>
		/// Gets or sets the value of the node.
		/// </summary>
		/// <value>The value of the node.</value>
		/// <remarks>
		/// <para>
		/// This base class does not support setting the value.
		/// </para></remarks>
		public virtual string Value
		{
			get { return null; }
			set { throw new NotSupportedException(String.Format("DataNode.set_Value not supported on node type {0}.", GetType().FullName)); }
		}

		/// <summary>
		/// Gets the parent node.
		/// </summary>
		/// <value>The parent node.</value>
		public IDataNode ParentNode
		{
			get
			{
				XmlNode parentXmlNode = innerXmlNode.ParentNode;
				// The root element reports no parent, because its XML parent is the document.
				if ((parentXmlNode == null) || (parentXmlNode.Name == "#document"))
				{
					return null;
				}
				return dataPool.XmlToDataNode(parentXmlNode);
			}
		}
		public virtual DataNodeCollection ChildNodes
		{
			get
			{
				if (childNodes == null)
				{
					// Created once and kept for later calls.
					childNodes = new DataNodeXmlContainerCollection(dataPool, innerXmlNode);
				}
				return childNodes;
			}
		}

		public NameValue[] Attributes
		{
			get
			{
				XmlAttributeCollection attributeCollection = innerXmlNode.Attributes;
				if (attributeCollection == null)
				{
					// Non-element nodes have no attribute collection, so this returns an empty
					// array rather than null.
					return new NameValue[0];
				}
				int attributeCount = attributeCollection.Count;
				NameValue[] result = new NameValue[attributeCount];
				for (int i = 0; i < attributeCount; i++)
				{
					result[i] = new NameValue(
						attributeCollection[i].Name,
						attributeCollection[i].Value
						);
				}
				return result;
			}
		}

		public virtual string GetAttribute(string name)
		{
			return ((XmlElement)innerXmlNode).GetAttribute(name);
		}

		public virtual void SetAttribute(string name, string value)
		{
			((XmlElement)innerXmlNode).SetAttribute(name, value);
		}

		public virtual bool HasAttribute(string name)
		{
			return ((XmlElement)innerXmlNode).HasAttribute(name);
		}

		public virtual void RemoveAttribute(string name)
		{
			((XmlElement)innerXmlNode).RemoveAttribute(name);
		}

		public virtual bool HasAttributes
		{
			get
			{
				return ((XmlElement)innerXmlNode).HasAttributes;
			}
		}

		/// <summary>
		/// Gets or sets the text node contained in this node. It has an empty string
		/// if there is no text node.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			get
			{
				// Reads and writes only the first text child. Other text children are left as they
				// are.
				XmlNode node = innerXmlNode.SelectSingleNode("text()");
				if (node == null)
					return string.Empty;
				return node.Value;
			}
			set
			{
				XmlNode node = innerXmlNode.SelectSingleNode("text()");
				if (node == null)
				{
					// With no text child yet, the setter creates one at the end of the children.
					innerXmlNode.AppendChild(((XmlDocument)dataPool.innerXmlNode).CreateTextNode(value));
				}
				else
				{
					node.Value = value;
				}
			}
		}

		public DataPool OwnerDataPool
		{
			get
			{
				return dataPool;
			}
		}

		public XmlNode InnerXmlNode
		{
			get
			{
				return innerXmlNode;
			}
		}

		public virtual DataNodeCollection SelectNodes(string xpath)
		{
			return new DataNodeReadOnlyCollection(dataPool, innerXmlNode.SelectNodes(xpath));
		}

		public virtual IDataNode SelectSingleNode(string xpath)
		{
			XmlNode xmlResult = innerXmlNode.SelectSingleNode(xpath);
			if (xmlResult == null)
				return null;
			return dataPool.XmlToDataNode(xmlResult);
		}

		/// <summary>
		/// Renames the node.
		/// </summary>
		/// <param name="newName">The new name for this node.</param>
		/// <remarks>
		/// This is implemented by copying all XML children and attributes to a new
		/// InnerXmlNode of the new name.
		/// </remarks>
		public virtual void Rename(string newName)
		{
			// Node-changed events are off while attributes and children move, so the intermediate
			// states are not reported.
			DataPool.NodeChangedEvents = false;
			try
			{
				if (newName == Name)
				{
					return;
				}
				XmlElement newXmlNode = innerXmlNode.OwnerDocument.CreateElement(newName);
				// Attributes
				while (innerXmlNode.Attributes.Count > 0)
				{
					newXmlNode.Attributes.Append(innerXmlNode.Attributes[0]);
				}
				// Kindernoden
				while (innerXmlNode.ChildNodes.Count > 0)
				{
					newXmlNode.AppendChild(innerXmlNode.ChildNodes[0]);
				}
				// Neuen InnerXmlNOde in XML-BaumEinhängen
				XmlNode parentXmlNode = innerXmlNode.ParentNode;
				if (parentXmlNode != null)
				{
					// Inserting before removing keeps the renamed element at the same position
					// among its siblings.
					parentXmlNode.InsertAfter(newXmlNode, innerXmlNode);
					parentXmlNode.RemoveChild(innerXmlNode);
				}
				XmlNode oldXmlNode = innerXmlNode;

				// Namen ändern
				innerXmlNode = newXmlNode;
				name = newName;
				childNodes = null;
				// Maps the new element back to this wrapper, so lookups through the pool find the
				// same object after the rename.
				dataPool.dataNodes[newXmlNode] = this;

				// den Knoten, der den aktuellen Knoten als ChildXmlNode enthält, informieren.
				if (parentXmlNode != null)
				{
					DataNode parentNode = (DataNode)dataPool.dataNodes[parentXmlNode];
					if (parentNode != null)
					{
						parentNode.XmlNodeReplaced(oldXmlNode, newXmlNode);
					}
				}
			}
			finally
			{
				// Events are re-enabled even when the name is unchanged or a step throws. The
				// early return also skips the Name notification.
				DataPool.NodeChangedEvents = true;
			}
			NotifyPropertyChanged("Name");
		}

		/// <summary>
		/// Gets the Xpath expression, for instance "/pool/folder/node".
		/// </summary>
		/// <value>The full path.</value>
		public string FullPath
		{
			get
			{
				// This node's segment uses Name, which may come from a "name" attribute. Ancestors
				// use their element names.
				string result = "/" + name;
				// nicht innerXmlNode.ParentNode.ParentNode, weil es dann beim
				// Datenzustand zu Fehlern kommt (der OwnerDocument kein Parent hat)
				for (XmlNode parent = innerXmlNode.ParentNode; parent != null && (parent.ParentNode != null); parent = parent.ParentNode)
				{
					result = "/" + parent.Name + result;
				}
				return result;
			}
		}

		public virtual object Clone()
		{
			// XmlNode.Clone is a deep copy with no parent, so the result is detached from the
			// tree.
			return dataPool.XmlToDataNode(innerXmlNode.Clone());
		}

		/// <summary>
		/// Gets an existing child XmlNode, or appends a new child XmlNode and returns it, using the sequence information for the insert.
		/// </summary>
		/// <param name="name">Name.</param>
		public virtual XmlNode GetSequencedXmlChildNode(string name)
		{
			// name is used as an XPath, so it must be a valid relative path. A match that is not
			// an element throws on the cast.
			XmlElement childXmlNode = (XmlElement)innerXmlNode.SelectSingleNode(name);
			if (childXmlNode != null)
			{
				return childXmlNode;
			}
			return ToSequence(innerXmlNode.OwnerDocument.CreateElement(name));
		}
		public virtual XmlNode ToSequence(XmlNode xmlNode)
		{
			// Index of the node's name in Sequence. A name not listed there goes after all
			// existing children.
			int newIDx;  // Die Sequenzposition, an die der Knoten gehört
			for (newIDx = 0; newIDx < Sequence.Length; newIDx++)
			{
				if (Sequence[newIDx] == xmlNode.Name)
				{
					break;
				}
			}
			if (newIDx >= Sequence.Length)
			{
				// Nicht in der Sequenz enthalten, hinten anhängen
				return InnerXmlNode.AppendChild(xmlNode);
			}

			// Nach der letzten Kindnode einfügen, die eine niedrigere Sequenzposition hat
			int maxChildPosition = -1;
			int maxChildIDx = -1;
			// Scans children from the front while their names appear earlier in Sequence, in
			// non-decreasing order. The first child that does not fit ends the scan. Example:
			// Sequence {a,b,c}, inserting c into children a,b,x puts it after b.
			for (int childIDx = 0; childIDx < innerXmlNode.ChildNodes.Count; childIDx++)
			{
				string childName = innerXmlNode.ChildNodes[childIDx].Name;
				int idx;
				for (idx = (maxChildPosition >= 0) ? maxChildPosition : 0; idx < newIDx; idx++)
				{
					if (childName == Sequence[idx])
					{
						maxChildPosition = idx;
						maxChildIDx = childIDx;
						break;
					}
				}
				if (idx >= newIDx)
				{
					break;
				}
			}
			// A null reference node makes InsertAfter put the node first.
			innerXmlNode.InsertAfter(
				xmlNode,
				(maxChildIDx >= 0) ? innerXmlNode.ChildNodes[maxChildIDx] : null
				);
			return xmlNode;
		}

		/// <summary>
		/// Gets the sequence, qualified element names in an arbitrarily ordered sequence.
		/// The sequence is introduced from the base classes to the subclasses, each base class adding or overriding
		/// with sequence items.
		/// </summary>
		public virtual string[] Sequence
		{
			get { return sequence; }
		}

		/// <summary>
		/// Informs the node that the specified child node has been removed.
		/// </summary>
		/// <param name="e">The event data.</param>
		public virtual void XmlNodeRemoved(XmlNodeChangedEventArgs e)
		{
		}

		/// <summary>
		/// Informs the node that the specified child node has been inserted.
		/// </summary>
		/// <param name="e">The event data.</param>
		public virtual void XmlNodeInserted(XmlNodeChangedEventArgs e)
		{
		}
		/// <summary>
		/// Informs the node that the specified child node has changed.
		/// </summary>
		/// <param name="e">The event data.</param>
		public virtual void XmlNodeChanged(XmlNodeChangedEventArgs e)
		{
		}
		/// <summary>
		/// Informs the node that it's underlying <see cref="XmlNode"/> has been replaced with another node.
		/// </summary>
		/// <param name="oldXmlNode">The replaced node.</param>
		/// <param name="newXmlNode">The new node.</param>
		protected virtual void XmlNodeReplaced(XmlNode oldXmlNode, XmlNode newXmlNode)
		{
		}
		/// <summary>
		/// Converts the specified XML node to a sequenced order as specified by a base type sequence.
		/// </summary>
		/// <param name="xmlNode">The XML node.</param>
		/// <param name="baseType">Type of the base.</param>
		/// <returns>The reordered node.</returns>
		/// <remarks>This method is used for schema-ness. The baseType should be the most important: it's
		/// reordering sequence should be applied last.</remarks>
		public virtual XmlNode ToSequence(XmlNode xmlNode, string baseType)
		{
			return xmlNode;
		}
		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="DataNode"/>.
		/// </summary>
		/// <param name="obj">The <see cref="object"/> to compare with the current <see cref="DataNode"/>.</param>
		public override bool Equals(object obj)
		{
			if (!(obj is DataNode))
			{
				return false;
			}
			// Two wrappers are equal when they wrap the same XmlNode, which GetHashCode also
			// follows.
			return this.innerXmlNode.Equals(((DataNode)obj).innerXmlNode);
		}

		/// <summary>
		/// Gets a hash code for this node.
		/// </summary>
		public override int GetHashCode()
		{
			return this.innerXmlNode.GetHashCode();
		}

		/// <summary>
		/// Gets the XML name (node name) for this type of data node. Checks for
		/// <see cref="XmlNameAttribute"/>s, then for property "XmlName".
		/// If either is not found, uses the type name.
		/// </summary>
		public string XmlName
		{
			get
			{
				string result = null;
				Type nodeType = GetType();
				// If several XmlNameAttributes are present, the last one returned wins.
				foreach (Attribute attr in Attribute.GetCustomAttributes(nodeType))
				{
					if (attr is XmlNameAttribute)
					{
						result = ((XmlNameAttribute)attr).Name;
					}
				}
				if (result == null)
				{
					PropertyInfo property = nodeType.GetProperty("XmlName", BindingFlags.Public | BindingFlags.Static);
					if (property != null)
					{
						result = (string)property.GetValue(null, null);
					}
				}
				if (result == null)
				{
					// The last fallback is the bare type name.
					result = nodeType.Name;
				}
				return result;
			}
		}




		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}




		protected bool IsPropertyChanged
		{
			get
			{
				// Lets subclasses skip building notification data when nobody listens.
				return PropertyChanged != null;
			}
		}

		/// <summary>
		/// Builds an XPath 1.0 literal for a value. XPath has no escape for quotes, so a value with
		/// both quote kinds becomes a concat() of pieces, each quoted with the kind it does not
		/// contain. A null value throws.
		/// </summary>
		public static String GetXpathStringForAttributeValue(string attributeValue)
		{
			bool containsSingleQuotes = attributeValue.Contains("'");
			bool containsDoubleQuotes = attributeValue.Contains("\"");
			if (!containsSingleQuotes)
			{
				return '\'' + attributeValue + '\'';
			}
			if (!containsDoubleQuotes)
			{
				return '"' + attributeValue + '"';
			}
			// Example: a'b"c gives concat("a'",'b"','c'). Each quote character closes the current
			// piece, quoted with the opposite kind.
			StringBuilder builder = new StringBuilder("concat(");
			StringBuilder quoteBuilder = new StringBuilder();
			for (int charIndex = 0; charIndex < attributeValue.Length; charIndex++)
			{
				char theChar = attributeValue[charIndex];
				switch (theChar)
				{
					case '\'':
						builder.Append('"');
						builder.Append(quoteBuilder.ToString());
						builder.Append("'\",");
						quoteBuilder.Length = 0;
						break;
					case '"':
						builder.Append('\'');
						builder.Append(quoteBuilder.ToString());
						builder.Append("\"',");
						quoteBuilder.Length = 0;
						break;
					default:
						quoteBuilder.Append(attributeValue[charIndex]);
						break;
				}
			}
			// When the value ends in a quote, the last piece already ends in a comma, which
			// becomes the closing parenthesis.
			if (quoteBuilder.Length == 0)
			{
				builder[builder.Length - 1] = ')';
			}
			else
			{
				builder.Append('\'');
				builder.Append(quoteBuilder.ToString());
				builder.Append("')");
			}
			return builder.ToString();
		}
	}
}
