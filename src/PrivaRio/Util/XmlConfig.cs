/*
 * Keeps string settings as attributes of nested elements under a Configuration root in an XML
 * file, addressed by a slash-separated section path and an attribute name. Open loads the file if
 * it exists, the get, set and remove methods work on the in-memory document, and Close writes it
 * back only when something changed. Missing sections are created on writes and reported as null on
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Collections.Specialized;

namespace AlraVia.Cafe.Util
{
    public class XmlConfig
    {
        /// <summary>
        /// Holds the file names of instances between Open and Close; since it is a set, two
        /// instances on the same file share one entry, and the first Close removes it.
        /// </summary>
        private static HashSet<String> instanceMap = new HashSet<String>();

        protected XmlDocument xmlDoc;
        protected String xmlFileName;
        protected bool hasChanged;
        private bool isClosed;
        
        public XmlConfig(String xmlFileName)
        {
            this.xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            this.xmlDoc.XmlResolver = null;
            this.xmlFileName = xmlFileName;
            this.hasChanged = false;
        }

        /// <summary>
        /// An instance dropped without Close still saves pending changes when it is finalized, at a
        /// time the garbage collector chooses.
        /// </summary>
        ~XmlConfig()
        {
            if (!isClosed)
            {
                Close();
            }
        }

        /// <summary>
        /// Without a file the document stays empty, and the first write creates the root.
        /// </summary>
        public void Open()
        {
            instanceMap.Add(xmlFileName);
            if (File.Exists(xmlFileName))
            {
                xmlDoc.Load(xmlFileName);
            }
        }

        public void Close()
        {
            // An unchanged document is not written, so Close alone never creates a file that did
            // not exist.
            if (this.hasChanged)
            {
                hasChanged = false;
                xmlDoc.Save(xmlFileName);
            }
            isClosed = true;
            instanceMap.Remove(xmlFileName);
        }

        
        /// <summary>
        /// Returns null both for a missing section and for a missing attribute.
        /// </summary>
        public String GetEntry(String sectionPath, String keyName)
        {
            XmlNode node = NavigateToNode(sectionPath, false);

            if (node != null)
            {
                XmlAttribute attr = FindAttribute(node, keyName);
                if (attr != null)
                {
                    return attr.Value;
                }
            }
            return null;
        }

        public void SetEntry(String sectionPath, String keyName, String val)
        {
            // Example: SetEntry("Window/Main", "Width", "800") on an empty document produces
            // <Configuration><Window><Main Width="800" /></Window></Configuration>.
            XmlNode node = NavigateToNode(sectionPath, true);
            
            XmlAttribute attr = FindAttribute(node, keyName);
            if (attr == null)
            {
                attr = xmlDoc.CreateAttribute(keyName);
                node.Attributes.Append(attr);
            }
            attr.Value = val;
            this.hasChanged = true;
        }

        public void RemoveEntry(String sectionPath, String keyName)
        {
            XmlNode node = NavigateToNode(sectionPath, false);

            if (node != null)
            {
                XmlAttribute attr = FindAttribute(node, keyName);
                if (attr != null)
                {
                    node.Attributes.Remove(attr);
                    this.hasChanged = true;
                }
            }
        }

        /// <summary>
        /// Returns null for a missing section and an empty collection for a section without
        /// attributes; child sections are not included.
        /// </summary>
        public NameValueCollection GetSection(String sectionPath)
        {
            XmlNode node = NavigateToNode(sectionPath, false);
            if (node != null)
            {
                NameValueCollection nameValues = new NameValueCollection();
                foreach (XmlAttribute attr in node.Attributes)
                {
                    nameValues.Add(attr.Name, attr.Value);
                }
                return nameValues;
            }
            return null;
        }

        public void SetSection(String sectionPath, NameValueCollection entries)
        {
            XmlNode node = NavigateToNode(sectionPath, true);
            // Existing attributes are replaced entirely, and only the first value stored under
            // each name is written.
            node.Attributes.RemoveAll();
            foreach (String name in entries)
            {
                XmlAttribute attr = xmlDoc.CreateAttribute(name);
                attr.Value = entries.GetValues(name)[0];
                node.Attributes.Append(attr);
            }
            this.hasChanged = true;
        }

        public void RemoveSection(String sectionPath)
        {
            XmlNode node = NavigateToNode(sectionPath, false);

            if (node != null)
            {
                // Removes the element together with all of its subsections.
                node.ParentNode.RemoveChild(node);
                this.hasChanged = true;
            }
        }

        /// <summary>
        /// Walks from the Configuration root along the path, or builds the missing elements when
        /// create is set; without create, the first missing element ends the walk with null.
        /// </summary>
        private XmlNode NavigateToNode(String sectionPath, bool create)
        {
            XmlNode node;
            if (!xmlDoc.HasChildNodes)
            {
                if (create)
                {
                    node = xmlDoc.CreateNode(XmlNodeType.Element, "Configuration", null);
                    xmlDoc.AppendChild(node);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                node = FindChildNode(xmlDoc, "Configuration");
            }

            foreach (String section in sectionPath.Split('/'))
            {
                XmlNode childNode = FindChildNode(node, section);
                if (childNode == null)
                {
                    if (create)
                    {
                        childNode = xmlDoc.CreateNode(XmlNodeType.Element, section, null);
                        node.AppendChild(childNode);
                    }
                    else
                    {
                        return null;
                    }
                }
                node = childNode;
            }
            return node;
        }

        private XmlNode FindChildNode(XmlNode node, String nodeName)
        {
            // Only direct children are searched, and when names repeat the first match wins.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name == nodeName)
                {
                    return childNode;
                }
            }
            return null;
        }

        private XmlAttribute FindAttribute(XmlNode node, String attrName)
        {
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == attrName)
                {
                    return attr;
                }
            }
            return null;
        }
    }
}
