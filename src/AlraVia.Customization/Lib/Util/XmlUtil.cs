using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Xml;
using AlraVia.Cafe.Util;

namespace AlraVia.Customization.Lib.Util
{
	public class XmlUtil
	{
		private XmlUtil() {}

		/// <summary>
		/// returns the value of the specified attribute or null, if it
		/// does not exist or if the xmlnode's attribute nodelist is null
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		public static string GetAttributeValue(XmlNode xmlNode, string attributeName)
		{
			if (xmlNode.Attributes==null)
			{
				return null;
			}
			XmlAttribute att = (XmlAttribute)xmlNode.Attributes.GetNamedItem(attributeName);
			if (att!=null)
			{
				return att.Value;
			}
			return null;
		} // method

		/// <summary>
		/// returns the value of the specified attribute of the specified
		/// xmlnode, converted to the default value's data type - or the
		/// default value iteself, if the attribute does not exist, it is
		/// null or not valid for conversion.<br/>converting special cases:
		/// <ul>
		/// <li>string (target type) -> what you get back from XmlAttribute.Value, which is a string</li>
		/// <li>Enum (target type), then the attribute contains the "value" of the enum labeled constant</li>
		/// </ul>
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <param name="attributeName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static object GetAttributeValue(XmlNode xmlNode, string attributeName, object defaultValue)
		{
			// Unlike the two-argument overload there is no check for a null attribute collection,
			// so a node such as a text node throws here.
			XmlAttribute att = (XmlAttribute)xmlNode.Attributes.GetNamedItem(attributeName);
			if (att==null || att.Value==null)
			{
				return defaultValue;
			}
			// With a null default the raw string is returned, and a string default also returns
			// the string unchanged without conversion.
			if (defaultValue==null || att.Value.GetType()==defaultValue.GetType())
			{
				return att.Value;
			}
			
			try
			{
				if (defaultValue is System.Enum)
				{
					// Enum names are matched ignoring case; a value that names no constant
					// returns the default.
					return Enum.Parse(defaultValue.GetType(),att.Value,true);
				}
				
				// Uses the current culture; an unconvertible value falls back to the default.
				return Convert.ChangeType(att.Value,defaultValue.GetType());         
			}
			catch (Exception)
			{
				return defaultValue;
			}
		} // method

		/// <summary>
		/// returns cdata of the specified xmlnode, or an empty string, if
		/// the xmlnode has no cdata child node.<br/>
		/// the cdata is not trimmed at the beginning and at the end, so the
		/// returned value may end or start with whitespace.
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <returns></returns>
		public static string GetCdataValue(XmlNode xmlNode)
		{
			string result = string.Empty;
			// Only the first CDATA child is returned, so text split over several CDATA sections
			// comes back incomplete.
			foreach (XmlNode child in xmlNode.ChildNodes)
			{
				if (child.NodeType == XmlNodeType.CDATA)
				{
					result = child.Value;
					break;
				}
			}
			return result;
		} // method

		/// <summary>
		/// sets cdata to the specified xmlnode, reusing the previous
		/// cdata element of the node, if there was one
		/// </summary>
		/// <param name="xmlDoc"></param>
		/// <param name="xmlNode"></param>
		/// <param name="cdata"></param>
		public static void SetCdataValue(XmlDocument xmlDoc, XmlNode xmlNode, string cdata)
		{
			XmlNode cdNode = null;
			// Only the first CDATA child is updated; any further CDATA children stay as they are.
			foreach (XmlNode child in xmlNode.ChildNodes)
			{
				if (child.NodeType == XmlNodeType.CDATA)
				{
					cdNode = child;
					cdNode.Value = cdata;
					break;
				}
			}
			if (cdNode == null)
			{
				cdNode = xmlDoc.CreateCDataSection(cdata);
			}
			// A reused CDATA node is already a child, and AppendChild first removes it and then
			// re-adds it, so it ends up as the last child instead of being duplicated.
			xmlNode.AppendChild(cdNode);
		} // method
		
		public static string EscapeXmlContent(string content)
		{
			string rc = SecurityElement.Escape(content);
			return rc;
		}

		/// <summary>
		/// Reverses only the five predefined XML entities; numeric character references are left as
		/// they are.
		/// </summary>
		public static string UnescapeXmlContent(string content)
		{
			string rc = content;
			rc = rc.Replace("&lt;"	,"<");
			rc = rc.Replace("&gt;"	,">");
			rc = rc.Replace("&quot;","\"");
			rc = rc.Replace("&apos;","'");
			// &amp; is replaced last so that an escaped entity such as "&amp;lt;" becomes the text
			// "&lt;" and is not turned into "<" as well.
			rc = rc.Replace("&amp;"	,"&");
			return rc;
		}

		public static void SetAttributeValue(XmlNode xmlNode, 
			string attributeName, object attributeValue)
		{
			SetAttributeValue(xmlNode,attributeName,attributeValue,null);
		} // method

		public static void SetAttributeValue(XmlNode xmlNode, 
			string attributeName, object attributeValue, string nameSpaceUri)
		{
			XmlAttribute att = (XmlAttribute)xmlNode.Attributes.GetNamedItem(attributeName);
			// A null value removes the attribute, so null can never be stored as an attribute
			// value.
			if (attributeValue!=null)
			{
				if (att==null)
				{
					XmlDocument xmlDoc = Cafe.Util.CafeXmlUtil.GetDocument(xmlNode);
					if (nameSpaceUri!=null)
					{
						att = xmlDoc.CreateAttribute(attributeName,nameSpaceUri);
					}
					else
					{
						att = xmlDoc.CreateAttribute(attributeName);
					}
					// The namespace URI is used only when the attribute is created; an existing
					// attribute keeps its own namespace.
					xmlNode.Attributes.Append(att);
				}
				att.Value=attributeValue.ToString();
			}
			else
			{
				if (att!=null)
				{
					xmlNode.Attributes.Remove(att);
				}
			}
		} // method

		/// <summary>
		/// Returns the first child element with the specified nodename
		/// </summary> 
		public static XmlElement GetChildElement(XmlNode xmlParent, string childName)
		{
			return xmlParent[childName];
		}
		
		/// <summary>
		/// retrieves the first child of the specified parent node, that has
		/// the exact child name, with exact the specified attribute name
		/// value pair 
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="childName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <returns></returns>
		public static XmlElement GetChildElement(XmlNode xmlParent, string childName,
			string attName, string attValue)
		{
			if (attName==null)
			{
				return xmlParent[childName];
			}
			return GetChildElement(xmlParent,childName,attName,attValue,null,null);
		}

		/// <summary>
		/// retrieves the specified child or null
		/// the matching critera is that each specified attribute name of the child element
		/// is set to exactly the specified attribute value - if you specify a null attribute
		/// value, then the attribute must not exist; if you specify null as attribute name,
		/// the corresponding attribute value must be null too, and then it is not checked 
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="childName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <param name="attName2"></param>
		/// <param name="attValue2"></param>
		/// <returns></returns>
		public static XmlElement GetChildElement(XmlNode xmlParent, string childName,
			string attName, string attValue, string attName2, string attValue2)
		{
            if (attName == null && attName2 == null)
			{
				return xmlParent[childName];
			}
			XmlNode child = null;
			System.Collections.IEnumerator enumerator = xmlParent.ChildNodes.GetEnumerator();
			while (enumerator.MoveNext()) 
			{
				XmlNode node = (XmlNode) enumerator.Current;
				// Compares the qualified name, prefix included, and every child node type is
				// checked, not only elements.
				if (childName.Equals(node.Name))
				{
					if (attName!=null)
					{
						string val = GetAttributeValue(node,attName);
						// A null expected value matches only when the attribute is missing; an
						// existing attribute never equals null.
						if ((val!=null && (!val.Equals(attValue)))
							|| (val==null && attValue!=null))
						{
							continue;
						}
					}
					if (attName2!=null)
					{
						string val = GetAttributeValue(node,attName2);
						if ((val!=null && (!val.Equals(attValue2)))
							|| (val==null && attValue2!=null))
						{
							continue;
						}
					}
					child = node;
					break;
				}
			}
			return (XmlElement)child;
		} // method
		
		/// <summary>
		/// gets the nth occurence of the specified child-element-type from
		/// the specified parent.
		/// it is 0-based, so pass 0 to find the first child of that type.
		/// on return the index holds the position of the last counted child
		/// of that type, or -1 if none was counted.
		/// returns null if there is no nth occurence of the child elt type
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="childName"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public static XmlElement GetChildElement(XmlNode xmlParent, string childName,
			ref int index)
		{
			XmlNode child = null;
			int counter = -1;
			if (0<=index)
			{
				System.Collections.IEnumerator enumerator = xmlParent.ChildNodes.GetEnumerator();
				while (enumerator.MoveNext()) 
				{
					XmlNode node = (XmlNode) enumerator.Current;
					if (node.Name == childName)
					{
						counter++;
						if (index == counter) 
						{
							child = (XmlNode) enumerator.Current;
							break;
						}
					}
				}
			}
			// When nothing matches, or index is negative, counter stays -1 and that value is
			// handed back to the caller.
			index = counter;
			return (XmlElement)child;
		} // method

		/// <summary>
		/// creates an element with the speified name in the document to
		/// which the specified xmlNode belongs
		/// </summary>
		/// <param name="xmlTarget">any xml node that belongs to the target document</param>
		/// <param name="elementName"></param>
		/// <returns></returns>
		public static XmlElement CreateElement(XmlNode xmlTarget, string elementName)
		{
			return CreateElement(xmlTarget,elementName,(XmlNode)null);
		}
		/// <summary>
		/// creates an element with the specified name as child of the specified
		/// parent node of and that is a xml document. if the template xml node
		/// parameter is not null, then it will look for elements with the specified
		/// element name in the template parameter. if one such element is found 
		/// its contents and attributes will be copied to the newly created 
		/// element as child of the specified parent node.
		/// </summary>
		/// <param name="xmlTarget"></param>
		/// <param name="elementName"></param>
		/// <param name="xmlTemplate"></param>
		/// <returns></returns>
		public static XmlElement CreateElement(XmlNode xmlTarget, 
			string elementName, XmlNode xmlTemplate)
		{
			return CreateElement(xmlTarget,elementName,null,null,xmlTemplate);
		}
		/// <summary>
		/// creates child element with the specified name and an attribute
		/// with an attribute name and an attribute value as the specified
		/// arguments
		/// </summary>
		/// <param name="xmlTarget"></param>
		/// <param name="elementName">the element name of the created element</param>
		/// <param name="attName">the name of the attribute in the element</param>
		/// <param name="attValue">the value of the attribute in the element</param>
		/// <returns></returns>
		public static XmlElement CreateElement(XmlNode xmlTarget, 
			string elementName, string attName, string attValue)
		{
			return CreateElement(xmlTarget,elementName,attName,attValue,null);
		}
		/// <summary>
		/// creates child element with the specified name and an attribute
		/// with an attribute name and an attribute value as the specified
		/// arguments. if the template xml node is not null and its ownerdocument
		/// is not the same as the one for the specified parent node,
		/// then the method looks for an element template in the specified
		/// template xml node with the specified element name and either
		/// the specified attribute name as attribute with the attribute value
		/// or take the first one element with the specified element name, if
		/// there is no attribute with the specified attribute name. If such
		/// a template element is found, then its contents and attributes will be
		/// copied to the newly created element, which is added as child to the
		/// specified parent node, instead of a newly created child element.
		/// </summary>
		/// <param name="xmlTarget"></param>
		/// <param name="elementName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <param name="xmlTemplate"></param>
		/// <returns></returns>
		public static XmlElement CreateElement(XmlNode xmlTarget, 
			string elementName, string attName, string attValue, XmlNode xmlTemplate)
		{
			return CreateElement(xmlTarget,elementName,attName,attValue,null,null,xmlTemplate);
		}
		
		/// <summary>
		/// creates child element with the specified name and two attributes
		/// with the specified attribute names and the specified attribute
		/// values. 
		/// </summary>
		/// <param name="xmlTarget"></param>
		/// <param name="elementName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <param name="attName2"></param>
		/// <param name="attValue2"></param>
		/// <returns></returns>
		public static XmlElement CreateElement(XmlNode xmlTarget, 
			string elementName, string attName, string attValue,
			string attName2, string attValue2)
		{
			return CreateElement(xmlTarget,elementName,attName,attValue,attName2,attValue2,(XmlNode)null);
		}

				
		/// <summary>
		/// check for attName!=null beforehand
		/// </summary>
		/// <param name="xmlTarget"></param>
		/// <param name="elementName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <param name="attName2"></param>
		/// <param name="attValue2"></param>
		/// <param name="xmlTemplate"></param>
		/// <returns></returns>
		public static XmlElement CreateElement(XmlNode xmlTarget, 
			string elementName, string attName, string attValue,
			string attName2, string attValue2, XmlNode xmlTemplate)
		{
			XmlDocument xmlDoc = CafeXmlUtil.GetDocument(xmlTarget);
			XmlNode newChild = null;
			// The element is not appended to any parent here; the CreateChildElement overloads do
			// the appending.
			if (xmlTemplate!=null)
			{
				// Template lookup goes from the most specific match to the least: both attributes,
				// then each one alone with the other missing, then neither attribute present.
				if (attName!=null && attName2!=null) 
				{
					newChild = GetChildElement(xmlTemplate,elementName,attName,attValue,attName2,attValue2);
					if (newChild == null) 
					{
						// look if element with only attName=attValue exists
						newChild = GetChildElement(xmlTemplate,elementName,attName,attValue,attName2,null);
					}
					if (newChild == null) 
					{
						// look if element with only attName2=attValue2 exists
						newChild = GetChildElement(xmlTemplate,elementName,attName,null,attName2,attValue2);
					}
					if (newChild == null) 
					{
						// look if element with contentType==null
						newChild = GetChildElement(xmlTemplate,elementName,attName,null,attName2,null);
					}
				}
				else if (attName!=null) 
				{
					newChild = GetChildElement(xmlTemplate,elementName,attName,attValue);
					if (newChild == null) 
					{
						// look if element with contentType==null
						newChild = GetChildElement(xmlTemplate,elementName,attName,null);
					}
				}
				else if (attName2!=null) 
				{
					newChild = GetChildElement(xmlTemplate,elementName,attName2,attValue2);
					if (newChild == null) 
					{
						// look if element with contentType==null
						newChild = GetChildElement(xmlTemplate,elementName,attName2,null);
					}
				}
				else
				{
					newChild = GetChildElement(xmlTemplate,elementName);
				}
			}
			XmlNode xmlEltCreated;
			if (newChild != null)
			{
				// A deep import copies the template's attributes and children into the target
				// document; the given attribute values are then written over the copy.
				xmlEltCreated = xmlDoc.ImportNode(newChild, true);
			}
			else
			{
				xmlEltCreated=xmlDoc.CreateElement(elementName);				
			}
			if (attName != null)
			{
				XmlAttribute newAtt = (XmlAttribute)xmlEltCreated.Attributes.GetNamedItem(attName);
				if (newAtt == null)
				{
					newAtt = xmlDoc.CreateAttribute(attName);
					xmlEltCreated.Attributes.Append(newAtt);
				}
				// A null attValue with a non-null attName still leaves the attribute on the
				// element with an empty value.
				newAtt.Value = attValue;
			}
			if (attName2 != null)
			{
				XmlAttribute newAtt = (XmlAttribute)xmlEltCreated.Attributes.GetNamedItem(attName2);
				if (newAtt == null)
				{
					newAtt = xmlDoc.CreateAttribute(attName2);
					xmlEltCreated.Attributes.Append(newAtt);
				}
				newAtt.Value = attValue2;
			}
			return (XmlElement)xmlEltCreated;
		} // method
		
		public static XmlElement CreateChildElement(XmlNode xmlParent, string elementName)
		{
			return CreateChildElement(xmlParent,elementName,null);
		}

		public static XmlElement CreateChildElement(XmlNode xmlParent, string elementName, 
			XmlNode xmlTemplate)
		{
			XmlElement xmlEltCreated = CreateElement(xmlParent,elementName,xmlTemplate);
			xmlParent.AppendChild(xmlEltCreated);
			return xmlEltCreated;
		} // method
		
		/// <summary>
		/// creates an element and sets an attribute within the created element, using
		/// the specified attribute name and value.
		/// the created element is stored as child element in the specified xml parent,
		/// which is returned by the method
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="elementName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <returns></returns>
		public static XmlElement CreateChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue)
		{
			return CreateChildElement(xmlParent,elementName,attName,attValue,null);
		}
		public static XmlElement CreateChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue, XmlNode xmlTemplate)
		{
			XmlElement xmlEltCreated = CreateElement(xmlParent,elementName,attName,attValue,xmlTemplate);
			xmlParent.AppendChild(xmlEltCreated);
			return xmlEltCreated;
		} // method

		public static XmlElement CreateChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue,
			string attName2, string attValue2)
		{
			return CreateChildElement(xmlParent,elementName,attName,attValue,attName2,attValue2,null);
		}
		/// <summary>
		/// creates child element with the specified name and tow attribute, the first
		/// attribute with the specified attribute name and attribute value, and the second
		/// attribute with the specified attribute name2 and attribute value2.
		/// the created element is stored as child element in the specified xml parent,
		/// which is returned by the method
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="elementName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <param name="attName2"></param>
		/// <param name="attValue2"></param>
		/// <returns></returns>
		public static XmlElement CreateChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue, 
			string attName2, string attValue2, XmlNode xmlTemplate)
		{
			XmlElement xmlEltCreated = CreateElement(xmlParent,elementName,attName,attValue,attName2,attValue2,xmlTemplate);
			xmlParent.AppendChild(xmlEltCreated);
			return xmlEltCreated;
		} // method
		
		/// <summary>
		/// returns the child element with the specified name of the specified
		/// parent, or creates a new one and adds it as child to the parent,
		/// if there was no child with the specified name before.
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="elementName"></param>
		/// <returns></returns>
		public static XmlElement GetCreateChildElement(XmlNode xmlParent, string elementName)
		{
			XmlElement xmlChild = xmlParent[elementName];
			if (xmlChild == null)
			{
				// The attribute names are null, so CreateElement adds no attributes and does no
				// template lookup.
				xmlChild = CreateChildElement(xmlParent,elementName,
					(string)null,(string)null,(XmlNode)null);
			}
			return xmlChild;
		} // method

		public static XmlElement GetCreateChildElement(XmlNode xmlParent, 
			string elementName, int index)
		{
			// GetChildElement overwrites its ref argument with the last counted position, so a
			// copy is passed and index keeps the requested value.
			int count = index;
			XmlElement xmlChild = GetChildElement(xmlParent,elementName,ref count);
			// A new element is appended only when exactly index existing children were counted,
			// e.g. index 3 with children 0..2 present; for a larger gap nothing is created and
			// null is returned.
			if (count+1==index)
			{
				xmlChild = CreateChildElement(xmlParent,elementName,
					(string)null,(string)null,(XmlNode)null);
			}
			return xmlChild;
		} // method

		/// <summary>
		/// returns the child element with the specified name of the specified
		/// parent, or creates a new one and adds it as child to the parent,
		/// if there was no child with the specified name before. if such an
		/// element is created and if an template is specified, then the content
		/// and the attributes of a template element with that element type and
		/// ( either an attribute = the specified attribute with the attribute
		/// value or an element with no such attribute) will be copies into the
		/// newly created element.
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="elementName"></param>
		/// <param name="xmlTemplate"></param>
		/// <returns></returns>
		public static XmlElement GetCreateChildElement(XmlNode xmlParent, 
			string elementName, XmlNode xmlTemplate)
		{
			XmlElement xmlChild = xmlParent[elementName];
			if (xmlChild == null)
			{
				xmlChild = CreateChildElement(xmlParent,elementName,
					(string)null,(string)null,xmlTemplate);
			}
			return xmlChild;
		} // method
		
		/// <summary>
		/// returns the child element with the specified name and the specified
		/// attribute with value - or creates a new one, sets the attribute
		/// and adds it as child to the parent,
		/// if there was no child with the specified name and the specified 
		/// attribute with value.
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="elementName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <returns></returns>
		public static XmlElement GetCreateChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue)
		{
			XmlElement xmlChild = GetChildElement(xmlParent,elementName,attName,attValue);
			if (xmlChild == null)
			{
				// GetChildElement has already returned the plain first element when attName is
				// null, so creation happens only when no child with that name exists.
				xmlChild = CreateChildElement(xmlParent,elementName,attName,attValue,(XmlNode)null);
			}
			return xmlChild;
		} // method

		public static XmlElement GetCreateChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue, XmlNode xmlTemplate)
		{
			XmlElement xmlChild = GetChildElement(xmlParent,elementName,attName,attValue);
			if (xmlChild == null)
			{
				xmlChild = CreateChildElement(xmlParent,elementName,attName,attValue,xmlTemplate);
			}
			return xmlChild;
		} // method

		/// <summary>
		/// returns the child element with the specified name and two
		/// specified attributes with value - or creates a new one, sets
		/// the attributes,
		/// and adds it as child to the parent,
		/// if there was no child with the specified name and the specified 
		/// attributes with value.
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="elementName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		/// <param name="attName2"></param>
		/// <param name="attValue2"></param>
		/// <returns></returns>
		public static XmlElement GetCreateChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue, 
			string attName2, string attValue2)
		{
			XmlElement xmlChild = GetChildElement(xmlParent,elementName,attName,attValue,
				                                      attName2,attValue2);
			if (xmlChild == null)
			{
				xmlChild = CreateChildElement(xmlParent,elementName,attName,attValue,attName2,attValue2,(XmlNode)null);
			}
			return xmlChild;
		} // method

		public static XmlElement GetCreateChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue, 
			string attName2, string attValue2, XmlNode xmlTemplate)
		{
			XmlElement xmlChild = GetChildElement(xmlParent,elementName,attName,attValue,
				attName2,attValue2);
			if (xmlChild == null)
			{
				xmlChild = CreateChildElement(xmlParent,elementName,attName,attValue,attName2,attValue2,xmlTemplate);
			}
			return xmlChild;
		} // method

		/// <summary>
		/// removes the specified child element with the specified element type - no
		/// checks if the child really exists.
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="elementName"></param>
		public static void RemoveChildElement(XmlNode xmlParent, string elementName)
		{
			XmlNode xmlChild = xmlParent[elementName];
			if (xmlChild != null) 
			{
				xmlParent.RemoveChild(xmlChild);
			}
		} // method
		
		/// <summary>
		/// removes the child element with the specified element type and
		/// the speified attribute name and attribute value from the
		/// specified parent xml node - no checks, if the child really exists.
		/// </summary>
		/// <param name="xmlParent"></param>
		/// <param name="elementName"></param>
		/// <param name="attName"></param>
		/// <param name="attValue"></param>
		public static void RemoveChildElement(XmlNode xmlParent, 
			string elementName, string attName, string attValue)
		{
			XmlNode xmlChild = GetChildElement(xmlParent,elementName,attName,attValue);
			if (xmlChild != null) 
			{
				xmlParent.RemoveChild(xmlChild);
			}
		} // method

		public static XmlDocument LoadXmlFromFile(string filename)
		{
			XmlDocument xmlDoc=new XmlDocument();
			// The stream and reader are closed only after a successful load; if Load throws, the
			// file handle stays open until finalization.
			Stream iStream = new FileStream(filename,FileMode.Open,FileAccess.Read);
            XmlTextReader reader = new XmlTextReader(iStream);
            // With no resolver, external DTDs and entities are not fetched while the file is
            // loaded.
            reader.XmlResolver = null;
            // Whitespace is normally counted as text.  This tells
            // DOM to treat all whitespace nodes as non-text nodes.
            reader.WhitespaceHandling = WhitespaceHandling.None;
            xmlDoc.Load(reader);
			iStream.Close();
            reader.Close();
			return xmlDoc;
		}
		
		public static void SaveXmlIntoFile(XmlDocument xmlDocument, string filename)
		{
			// FileMode.Create truncates an existing file, so a failed Save leaves a partial or
			// empty file.
			FileStream oStream = new FileStream(filename,FileMode.Create,FileAccess.ReadWrite);
			// OuterXml serializes the whole document a second time just to log its length.
			Trace.WriteLine(String.Format("saving xml into file {0}, length {1}",filename,xmlDocument.OuterXml.Length));
			xmlDocument.Save(oStream);
			oStream.Close();
		}

		public static string MakePath(IEnumerable strArray, string separator) 
		{
			return MakePath(strArray,separator,"","");
		}

		public static string MakePath(IEnumerable strArray, string separator, 
			string notNullPrefix, string notNullPostfix) 
		{
			// An empty sequence returns null, not an empty string, and a null element adds an
			// empty segment with no prefix or postfix.
			string path = null;
			int index = 0;
			foreach (object str in strArray)
			{
				string pathElement = (str!=null) 
					? notNullPrefix+str.ToString()+notNullPostfix : "";
				if (index==0)
				{
					path = pathElement;
				}
				else
				{
					// For ("a", null, 3) with separator "|" and quotes as prefix and postfix, the
					// result is "\"a\"||\"3\"".
					path = path+separator+pathElement;
				}
				index++;
			}
			return path;
		}
		/// <summary>
		/// Compares the attribute for the specified attribute name and value for equality
		/// </summary>
		/// <param name="node"></param>
		/// <param name="attrname"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		public static bool CompareNodeAttr(XmlNode node, string attrname, string val)
		{
			XmlAttribute att=node.Attributes[attrname];
			// A null or empty expected value also matches a missing attribute; otherwise the
			// attribute must exist with exactly that value.
			if ( (val == null) || (val == String.Empty) ) 
			{
				if (att == null) 
				{
					return true; // object def. doesn't have attr & we don't need
				}
			}
			return (att != null) && att.Value.Equals(val); 
		}
		public static void DumpXmlNode(string what, XmlNode node)
		{
			// Tracing is on only when the CUSTLIB_TRACE environment variable contains the text
			// TRACEXMLNODE=ON, which may appear among other settings.
			String tracexmlNode = System.Environment.GetEnvironmentVariable("CUSTLIB_TRACE");
			if ( (tracexmlNode != null) && tracexmlNode.IndexOf("TRACEXMLNODE=ON")>=0)
			{
				Trace.WriteLine("XML "+ what);
				Trace.WriteLine("[");
				if (node != null)
				{
					Trace.WriteLine(node.OuterXml);
				}
				Trace.WriteLine("]");
			}
		}
	}
}
