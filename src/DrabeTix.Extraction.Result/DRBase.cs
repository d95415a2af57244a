/*
 * Holds the XML-backed state shared by result objects. Init records the element, builds its zone
 * and eagerly wraps the alternatives, valuedetails and characterdetails children into collections.
 * Afterwards each Get method reads a named child element's text and falls back to a default when
 * that child is absent. Each Set method creates the child when it is missing and then overwrites
 * its text. New elements come from DRCommon.g_domNode, which must be the document owning m_node
 * because AppendChild rejects a node created by another document, and the DB alternatives
 * collection stays null until SetDBAlternatives supplies one.
 */
using Microsoft.VisualBasic;
using System;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DRBase
    {
        internal DZone m_zone;
        internal Microsoft.VisualBasic.Collection m_dbAlternatives;
        internal XmlNode m_node;
        internal Microsoft.VisualBasic.Collection m_alternatives = new Microsoft.VisualBasic.Collection();
        internal Microsoft.VisualBasic.Collection m_valueDetailsChar = new Microsoft.VisualBasic.Collection();
        internal Microsoft.VisualBasic.Collection m_charDetailsLines = new Microsoft.VisualBasic.Collection();
        /// <summary>
        /// Equals the main node whenever Init receives no external node.
        /// </summary>
        internal XmlNode m_externalNode;

        /// <summary>
        /// Init appends to collections created together with the object, so calling it twice adds
        /// every alternative, value detail and detail line a second time.
        /// </summary>
        internal void Init(XmlNode node, XmlNode extNode)
        {
            if (extNode == null)
            {
                m_externalNode = node;
            }
            else
            {
                m_externalNode = extNode;
            }
            m_node = node;
            m_zone = new DZone(node);
            foreach (XmlNode n in node.SelectNodes("alternatives/*"))
            {
                // Each alternative becomes a field through DRCommon.CreateField, passing no
                // external node.
                DField tmpAlternative = DRCommon.CreateField(n, null);
                m_alternatives.Add(tmpAlternative, null, null, null);
            }

            foreach (XmlNode n in node.SelectNodes("valuedetails/*"))
            {
                DChar tmpValueDetails = new DChar(n);
                m_valueDetailsChar.Add(tmpValueDetails, null, null, null);
            }

            foreach (XmlNode n in node.SelectNodes("characterdetails/*"))
            {
                // DLine builds its own DRBase over this child, so character detail lines nest and
                // are wrapped recursively from here.
                DLine tmpDetailsLine = new DLine(n, null);
                m_charDetailsLines.Add(tmpDetailsLine, null, null, null);
            }
        }

        internal void SetState(DResult.ExtractionState extState)
        {
            XmlNode stateNode = m_node.SelectSingleNode("state");
            if (stateNode == null)
            {
                stateNode = DRCommon.g_domNode.CreateElement("state");
                m_node.AppendChild(stateNode);
            }
            // The path finds either the element appended just above or the existing one, the same
            // node stateNode already holds.
            m_node.SelectSingleNode("state").InnerText = DResult.StateEquateToString(extState);
        }

        /// <summary>
        /// Stores the text as given, with no check that it names a known state.
        /// </summary>
        internal void SetStateFromString(string extState)
        {
            XmlNode stateNode = m_node.SelectSingleNode("state");
            if (stateNode == null)
            {
                stateNode = DRCommon.g_domNode.CreateElement("state");
                m_node.AppendChild(stateNode);
            }
            stateNode.InnerText = extState;
        }

        internal DResult.ExtractionState GetState()
        {
            // A node without a state element reads as StateNone.
            DResult.ExtractionState retVal = DResult.ExtractionState.StateNone;
            XmlNode stateNode = m_node.SelectSingleNode("state");
            if (stateNode != null)
            {
                retVal = DResult.StateStringToEquate(stateNode.InnerText);
            }
            return retVal;
        }

        /// <summary>
        /// Name, value, source and cache_used all use this create-then-write pattern, and their
        /// getters return an empty string for an absent element.
        /// </summary>
        internal void SetName(string name)
        {
            XmlNode nameNode = m_node.SelectSingleNode("name");
            if (nameNode == null)
            {
                nameNode = DRCommon.g_domNode.CreateElement("name");
                m_node.AppendChild(nameNode);
            }
            nameNode.InnerText = name;
        }

        internal string GetName()
        {
            string retVal = "";
            XmlNode nameNode = m_node.SelectSingleNode("name");
            if (nameNode != null)
            {
                retVal = nameNode.InnerText;
            }
            return retVal;
        }

        internal void SetValue(string value)
        {
            XmlNode valueNode = m_node.SelectSingleNode("value");
            if (valueNode == null)
            {
                valueNode = DRCommon.g_domNode.CreateElement("value");
                m_node.AppendChild(valueNode);
            }
            valueNode.InnerText = value;
        }

        internal string GetValue()
        {
            XmlNode valueNode = m_node.SelectSingleNode("value");
            if (valueNode != null)
            {
                return valueNode.InnerText;
            }
            return "";
        }

        internal void SetSource(string value)
        {
            XmlNode sourceNode = m_node.SelectSingleNode("source");
            if (sourceNode == null)
            {
                sourceNode = DRCommon.g_domNode.CreateElement("source");
                m_node.AppendChild(sourceNode);
            }
            sourceNode.InnerText = value;
        }

        internal string GetSource()
        {
            XmlNode sourceNode = m_node.SelectSingleNode("source");
            if (sourceNode != null)
            {
                return sourceNode.InnerText;
            }
            return "";
        }

        internal void SetCacheUsed(string value)
        {
            XmlNode cacheUsed = m_node.SelectSingleNode("cache_used");
            if (cacheUsed == null)
            {
                cacheUsed = DRCommon.g_domNode.CreateElement("cache_used");
                m_node.AppendChild(cacheUsed);
            }
            cacheUsed.InnerText = value;
        }

        internal string GetCacheUsed()
        {
            XmlNode cacheUsed = m_node.SelectSingleNode("cache_used");
            if (cacheUsed != null)
            {
                return cacheUsed.InnerText;
            }
            return "";
        }

        internal void SetConfidence(int value)
        {
            XmlNode confidenceNode = m_node.SelectSingleNode("confidence");
            if (confidenceNode == null)
            {
                confidenceNode = DRCommon.g_domNode.CreateElement("confidence");
                m_node.AppendChild(confidenceNode);
            }
            confidenceNode.InnerText = value.ToString();
        }

        internal int GetConfidence()
        {
            XmlNode confidenceNode = m_node.SelectSingleNode("confidence");
            if (confidenceNode != null)
            {
                return Convert.ToInt32(confidenceNode.InnerText);
            }
            // An absent confidence element counts as 100; a present one that is empty or not
            // numeric makes Convert.ToInt32 throw FormatException.
            return 100;
        }

        /// <summary>
        /// The name is used as an XPath for the lookup but as an element name for creation, so when
        /// the child is missing only a plain name works; CreateElement rejects a path such as a/b.
        /// </summary>
        internal void SetSubnode(string nodeName, string value)
        {
            XmlNode subNode = m_node.SelectSingleNode(nodeName);
            if (subNode == null)
            {
                subNode = DRCommon.g_domNode.CreateElement(nodeName);
                m_node.AppendChild(subNode);
            }
            subNode.InnerText = value;
        }

        internal string GetSubnode(string nodeName)
        {
            string retVal = "";
            XmlNode subNode = m_node.SelectSingleNode(nodeName);
            if (subNode != null)
            {
                retVal = subNode.InnerText;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the live collection, so changes a caller makes alter this object's value
        /// details.
        /// </summary>
        internal Microsoft.VisualBasic.Collection GetValueDetails()
        {
            return m_valueDetailsChar;
        }

        /// <summary>
        /// These count helpers return 0 for a null collection; the three collections Init fills
        /// start non-null, so in practice only the DB alternatives count can see null.
        /// </summary>
        internal int GetValueDetailsCount()
        {
            int retVal = 0;
            retVal = 0;
            if (m_valueDetailsChar!=null)
            {
                retVal = m_valueDetailsChar.Count;
            }
            return retVal;
        }

        internal Microsoft.VisualBasic.Collection GetCharDetailsLines()
        {
            return m_charDetailsLines;
        }

        internal int GetCharDetailsLinesCount()
        {
            if (m_charDetailsLines == null) {
                return 0;
            }
            return m_charDetailsLines.Count;
        }

        internal Microsoft.VisualBasic.Collection GetAlternatives()
        {
            return m_alternatives;
        }

        internal int GetAlternativesCount()
        {
            int retVal = 0;
            retVal = 0;
            if (m_alternatives != null)
            {
                retVal = m_alternatives.Count;
            }
            return retVal;
        }

        /// <summary>
        /// Null until SetDBAlternatives is called; GetDBAlternativesCount treats that null as 0.
        /// </summary>
        internal Microsoft.VisualBasic.Collection GetDBAlternatives()
        {
            return m_dbAlternatives;
        }

        /// <summary>
        /// Keeps the caller's collection reference as given.
        /// </summary>
        internal void SetDBAlternatives(Microsoft.VisualBasic.Collection value)
        {
            m_dbAlternatives = value;
        }

        internal int GetDBAlternativesCount()
        {
            if (m_dbAlternatives == null) {
                return 0;
            }
            return m_dbAlternatives.Count;
        }

        /// <summary>
        /// True when the XPath matches at least one node under m_node.
        /// </summary>
        internal bool HasSubnode(string nodeName)
        {
            bool retVal = false;
            if (m_node.SelectSingleNode(nodeName) != null)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Reads the dbalternatives children of the node passed in, which need not be m_node, and
        /// returns a new collection without storing it; m_dbAlternatives changes only through
        /// SetDBAlternatives.
        /// </summary>
        internal Microsoft.VisualBasic.Collection CreateFieldsForDBAlternatives(XmlNode node)
        {
            Microsoft.VisualBasic.Collection retVal = new Microsoft.VisualBasic.Collection();
            foreach (XmlNode n in node.SelectNodes("dbalternatives/*"))
            {
                DField tmpDBAlternative = DRCommon.CreateField(n, null);
                retVal.Add(tmpDBAlternative, null, null, null);
            }
            return retVal;
        }
    }
}
