using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Factory to provide parsing from XML tags to associated objects.<br>
	/// </summary>
	public class XMLFactory
	{
		/// <summary>
		/// Tags are matched ignoring case, so "Where" and "where" map to the same registration.
		/// </summary>
		private static IDictionary<string, Type> _xmlTags = new Dictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);
		private static IDictionary<string, ConstructorInfo> _xmlTagConstructors = new Dictionary<string, ConstructorInfo>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// Failures are logged, not thrown. A duplicate tag keeps its first type. When a type has
		/// no (XmlNode) constructor, GetConstructor returns null and that null is stored, so
		/// createFromNode will throw later when it tries to create that tag.
		/// </summary>
		public static IDictionary<string, Type> addXMLTag(string tagName, Type tagClass)
		{
			try
			{
				_xmlTags.Add(tagName, tagClass);
			}
			catch (Exception e)
			{
				System.Console.Out.WriteLine("XMLFactory.addXMLTag(): couldn't add class " + tagClass + " to xmlTags");
				System.Console.Out.WriteLine("Got exception " + e);
			}

			try
			{
				ConstructorInfo ci = tagClass.GetConstructor(new Type[] { typeof(XmlNode) });
				_xmlTagConstructors.Add(tagName, ci);
			}
			catch (Exception e)
			{
				System.Console.Out.WriteLine("XMLFactory.addXMLTag(): No matching constructor found for the class " + tagClass);
				System.Console.Out.WriteLine("Got exception " + e);
			}

			return _xmlTags;
		}

		/// <summary>
		/// Return the first child node with the given name of the input node, or null<br>
		/// </summary>
		/// <param name="node">Parent node</param>
		/// <param name="name">Child node name</param>
		public static XmlNode getNodeNamed(XmlNode node, string name)
		{
			XmlNodeList children = node.ChildNodes;
			if (children != null)
			{
				XmlNode child = XmlUtil.GetChildElement(node, name);
				if (child != null)
				{
					return child;
				}

				for (int count = 0; count < children.Count; count++)
				{
					child = getNodeNamed(children.Item(count), name);
					if (child != null)
					{
						return child;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the appropriate object for the
		/// given node, based on its tag.
		/// </summary>
		/// <param name="node">node with a registered tag</param>
		/// <returns>the created object, or null if the tag is not registered</returns>
		public static object createFromNode(XmlNode node)
		{
			object retObj = null;
			string child = node.Name;

			ConstructorInfo ci = null;
			// A tag that is not registered gives null rather than an exception. Callers must check
			// the result.
			if (_xmlTagConstructors.TryGetValue(child, out ci))
			{
				retObj = ci.Invoke(new object[] { node });
				// The cast throws InvalidCastException when a registered type does not implement
				// XMLSerializable.
				XMLSerializable conseq = (XMLSerializable)retObj;
			}
			return retObj;


		}

		/// <summary>
		/// Return either an attribute or an element with the given name from the node, or null.
		/// If the type is null, returns the string stored in the matching node.
		/// If the className field is supplied, tries to instantiate that class from the node
		/// and returns it.
		/// </summary>
		public static object extractPropertyFromNode(string property, XmlNode node, string className)
		{
			// ignore any non element nodes like comments, whitespace...
			if (node.NodeType != XmlNodeType.Element) return null;

			object resultObj = null;
			XmlNode propNode = null;
			XmlNodeList children = node.ChildNodes;
			XmlNamedNodeMap attributes = node.Attributes;

			if (children != null)
			{
				// A child element of the same name takes precedence over an attribute.
				for (int count = 0; count < children.Count && propNode == null; count++)
				{
					if (property.Equals(children.Item(count).Name))
					{
						propNode = children.Item(count);
					}
				}
			}
			if (propNode == null && attributes != null)
			{
				// try to find an attribute for this property
				propNode = attributes.GetNamedItem(property);
			}
			if (propNode != null)
			{
				attributes = propNode.Attributes;
				if (className == null)
				{
					// Without a className, the node's text is returned as is.
					resultObj = propNode.InnerText;
				}
				else if (className.EndsWith(".LocalizedString"))
				{
					resultObj = LocalizedStringUtil.parseDOM(propNode);
				}
				else
				{
					resultObj = DataTypeUtil.objectFromString(propNode.InnerText, className, null);
				}
			}
			return resultObj;
		}

		public static void addPropertyToElement(string key, object property, bool isAttribute, XmlElement element)
		{
			XmlDocument doc = element.OwnerDocument;

			// case where it's an attribute
			if (isAttribute && key != null && property != null)
			{
				if (property is Enum)
				{
					element.SetAttribute(key, ((Enum)property).ToString().Replace(' ', '_'));
				}
				else if (property != null)
				{
					element.SetAttribute(key, DataTypeUtil.stringForObject(property));
				}
				return;
			}

			// A null value for an element leaves any existing child untouched, so nothing is
			// cleared.
			if (property == null) return;

			// else it's an element
			XmlNode child = null;
			XmlElement prev = null;
			if (key != null) prev = (XmlElement)element[key];

			if (property is XMLSerializable)
			{
				child = ((XMLSerializable)property).toDOM(doc);
			}
			else if (property is Enum)
			{
				child = doc.CreateTextNode(((Enum)property).ToString().Replace(' ', '_'));
			}
			else if (property is LocalizedString)
			{
				// The localized-string helper fills the existing element, or returns null. When it
				// returns null, the old element is removed.
				XmlElement locStrTag = LocalizedStringUtil.toDOM(doc, (LocalizedString)property, key, prev);
				if (locStrTag != null)
				{
					prev = locStrTag;
				}
				else if (prev != null)
				{
					element.RemoveChild(prev);
					prev = null;
				}
			}
			else
			{
				child = doc.CreateTextNode(DataTypeUtil.stringForObject(property));
			}

			if (prev == null && key != null && child is XmlText)
			{
				prev = doc.CreateElement(key);
			}
			if (prev != null && child is XmlText)
			{
				// The text replaces the keyed element's old text rather than joining it.
				prev.InnerText = child.Value;
			}
			// An existing child with the same name is removed before appending, so each key keeps
			// a single child and repeated calls do not create duplicates.
			else if (prev != null && child != null)
			{
				prev.RemoveChildElement(child.Name);
				prev.AppendChild(child);
			}
			if (prev == null && child != null)
			{
				element.RemoveChildElement(child.Name);
				element.AppendChild(child);
			}
			else if (prev != null && prev.ParentNode != element)
			{
				element.RemoveChildElement(prev.Name);
				element.AppendChild(prev);
			}
		}

		public XMLFactory()
		{
		}
	}
}
