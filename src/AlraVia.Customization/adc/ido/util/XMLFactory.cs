/*
 * Builds objects from XML nodes through a registry of tag names, and reads or writes single
 * property values on elements. addXMLTag fills two static maps keyed by tag name without regard to
 * case, one to a class and one to its constructor taking an XmlNode. createFromNode looks a node's
 * name up there and invokes that constructor, so tags must be registered first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;

namespace AlraVia.adc.ido.util
{
    public class XMLFactory
    {
        private static IDictionary<String, Type> _xmlTags = new Dictionary<String, Type>(StringComparer.InvariantCultureIgnoreCase);
        private static IDictionary<String, ConstructorInfo> _xmlTagConstructors = new Dictionary<String, ConstructorInfo>(StringComparer.InvariantCultureIgnoreCase);

        public static IDictionary<String, Type> addXMLTag(string tagName, Type tagClass) {
            // A duplicate name makes Add throw and the error is only logged, so the first
            // registration stays; the two maps are updated independently.
            try
            {
                _xmlTags.Add(tagName, tagClass);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("XMLFactory.addXMLTag(): couldn't add class "+tagClass+" to xmlTags");
                Console.Out.WriteLine("Got exception "+e);
            }

            try
            {
                ConstructorInfo ctor = null;
                ctor = tagClass.GetConstructor(new Type[] {typeof(XmlNode)});
                _xmlTagConstructors.Add(tagName, ctor);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("XMLFactory.addXMLTag(): No matching constructor found for the class "+tagClass);
                Console.Out.WriteLine("Got exception "+e);
            }

            return _xmlTags;
        }

		public static XmlNode getNodeNamed(XmlNode node, string name)
		{
			XmlNodeList nodeList = node.ChildNodes;

			if (nodeList != null)
			{
				// XmlUtil.GetChildElement is tried on this node before any recursion, then each
				// child's subtree is searched in document order; the first hit is returned and
				// null means none.
				XmlNode foundNode = XmlUtil.GetChildElement(node, name);
				if ((foundNode) != null) {
					return foundNode;
				}

				for (int i = 0; i < nodeList.Count; i++) {
					foundNode = getNodeNamed(nodeList.Item(i), name);
					if ((foundNode) != null) {
						return foundNode;
					}
				}
			}

			return null;
		}				

		public static Object createFromNode(XmlNode node)
        {
			Object newObj = null;

			String nodeName = node.Name;
			ConstructorInfo ctor = null;
			// Uses node.Name, prefix included, ignoring case; an unregistered name gives null
			// rather than an error.
			if (_xmlTagConstructors.TryGetValue(nodeName, out ctor))
			{
				newObj = ctor.Invoke(new Object[] {node});
				XMLSerializable oo = (XMLSerializable) newObj;
			}

			return newObj;
		}

		public static Object extractPropertyFromNode(String property, XmlNode node, String className)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				return null;
			}

			Object newObj = null;
			XmlNode propertyNode = null;

			XmlNodeList nodeList = node.ChildNodes;
			XmlNamedNodeMap attributes = node.Attributes;

			if (nodeList != null)
			{
				// The first child with exactly this case-sensitive name wins and attributes are
				// tried only when none matches, so property size in <item
				// size="3"><size>5</size></item> yields "5".
				for (int i = 0; (propertyNode == null) && (i < nodeList.Count); i++)
				{ 
					if (property.Equals(nodeList.Item(i).Name)) 
					{ 
						propertyNode = nodeList.Item(i); 
					}
				}
			}

			if ((propertyNode == null) && (attributes != null)) 
			{
                propertyNode = attributes.GetNamedItem(property); 
			}

			if (propertyNode != null) 
			{
				attributes = propertyNode.Attributes;
				if (className == null) {
					// With no class name, the node's text is returned as is.
					newObj = propertyNode.InnerText;
				} else if (className.EndsWith(".LocalizedString")) {
					newObj = LocalizedStringUtil.parseDOM(propertyNode);
				} else {
					newObj = DataTypeUtil.objectFromString(propertyNode.InnerText, className, null);
				}
			}

			return newObj;
		}

		public static void addPropertyToElement(String key, Object property, bool isAttribute, XmlElement element)
		{
			XmlDocument doc = element.OwnerDocument;
			// Attributes need both key and property; with a null key the value goes to the child
			// path, a null property writes nothing, and enum spaces become underscores, so flags
			// text "A, B" is stored as "A,_B".
			if ((isAttribute) && (key != null) && (property != null))
			{
				if (property is Enum) {
					element.SetAttribute(key, ((Enum)property).ToString().Replace(' ', '_'));
				} else if (property != null) {
					element.SetAttribute(key, DataTypeUtil.stringForObject(property));
				}
			}
			else
			{
				if (property != null)
				{
					XmlNode newNode = null;
					XmlElement oldElement = null;
					if (key != null) {
						oldElement = element[key];
					}
					if (property is XMLSerializable)
					{
						newNode = ((XMLSerializable) property).toDOM(doc);
					}
					else if (property is Enum)
					{
						newNode = doc.CreateTextNode(((Enum) property).ToString().Replace(' ', '_'));
					}
					else if (property is LocalizedString)
					{
						XmlElement newElement = LocalizedStringUtil.toDOM(doc, (LocalizedString) property, key, oldElement);
						// No element back from the helper means the existing keyed element is
						// removed.
						if (newElement != null) {
							oldElement = newElement;
						} else if (oldElement != null) {
							element.RemoveChild(oldElement);
							oldElement = null;
						}
					}
					else
					{
						newNode = doc.CreateTextNode(DataTypeUtil.stringForObject(property));
					}

					// Text needs a keyed wrapper: key count on an element without <count> creates
					// a <count> element holding the text, and a second call finds it through the
					// indexer and only replaces its text.
					if (oldElement == null && key != null && newNode is XmlText) {
						oldElement = doc.CreateElement(key);
					}
					if (oldElement != null && newNode is XmlText) {
						// The text replaces the keyed element's old text rather than joining it.
						oldElement.InnerText = newNode.Value;
					} else if (oldElement != null && newNode != null) {
						XmlUtil.RemoveChildElement(oldElement, newNode.Name);
						oldElement.AppendChild(newNode);
					}
					if (oldElement == null && newNode != null) {
						XmlUtil.RemoveChildElement(element, newNode.Name);
						element.AppendChild(newNode);
					} else if (oldElement != null && oldElement.ParentNode != element) {
						XmlUtil.RemoveChildElement(element, oldElement.Name);
						element.AppendChild(oldElement);
					}
				}
			}
		}
	}
}
