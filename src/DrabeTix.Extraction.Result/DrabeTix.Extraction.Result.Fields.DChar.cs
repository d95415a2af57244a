/*
 * Builds one recognized character from an XML element. DZone supplies its zone, and the optional
 * pos attribute becomes Pos. The text of the choices child is parsed into a leading surety number
 * followed by character/quality pairs, each stored as a DChoice in Choices. Both constructors
 * parse the same way; the second only lets ThisXmlNode refer to another element than the one
 * parsed. Pos, Surely and Choices are read once at construction, so later edits to the XML do not
 * change them.
 */
using Microsoft.VisualBasic;
using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DChar
    {
        /// <summary>
        /// Element returned by ThisXmlNode; it is the parsed node unless the two-argument
        /// constructor gets a non-null extNode.
        /// </summary>
        private XmlNode m_externalNode;

        private DZone m_zone;
        public XmlNode ThisXmlNode
        {
            get
            {
                return m_externalNode;
            }
        }

        private int m_pos;
        public int Pos
        {
            get
            {
                return m_pos;
            }

            set
            {
                m_pos = value;
            }
        }

        /// <summary>
        /// First number of the choices text, converted as given; the setter changes only this
        /// field, not the XML.
        /// </summary>
        private int m_surelyRecognized;
        public int Surely
        {
            get
            {
                return m_surelyRecognized;
            }

            set
            {
                m_surelyRecognized = value;
            }
        }

        /// <summary>
        /// Filled in the order the pairs appear, so index 1 of this one-based VB Collection is the
        /// first pair after the surety number.
        /// </summary>
        private Microsoft.VisualBasic.Collection m_choices = new Microsoft.VisualBasic.Collection();
        public Microsoft.VisualBasic.Collection Choices
        {
            get
            {
                return m_choices;
            }
        }

        public DZone Zone
        {
            get
            {
                return m_zone;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null node; the element also needs a choices child,
        /// whose InnerText is read without a null check.
        /// </summary>
        public DChar(XmlNode node)
        {
            if (node is null)
                throw new ArgumentNullException(nameof(node));

            XmlNode nextNode = null;
            string[] nodeChoices = null;
            int i = 0;
            DChoice chr = null;

            // Extract the zone values
            m_zone = new DZone(node);
            m_externalNode = node;

            // The pos value
            nextNode = node.Attributes.GetNamedItem("pos");
            // Pos stays 0 when there is no pos attribute; text that is not a number makes
            // Convert.ToInt32 throw.
            if (nextNode != null)
                m_pos = Convert.ToInt32(nextNode.InnerText);

            // The choices values
            nodeChoices = Strings.Split(node.SelectSingleNode("choices").InnerText.Replace("   ", "  "), " ");
            // Reducing triple spaces to double ones lets a character that is itself a space
            // survive as one empty token: "100 A 90   80" becomes "100 A 90  80" and splits into
            // 100, A, 90, empty, 80, so Surely is 100 and the pairs are (A, 90) and (empty, 80),
            // which DChoice stores as " ".
            m_surelyRecognized = Convert.ToInt32(nodeChoices[0]);
            // Steps by two over the pairs; UBound is the last array index and i + 1 is read, so
            // the tokens after the first must come in pairs.
            for (i = 1; i <= Information.UBound(nodeChoices, 1); i += 2)
            {
                chr = new DChoice(nodeChoices[i], Convert.ToInt32(nodeChoices[i + 1]));
                m_choices.Add(chr);
            }
        }

        /// <summary>
        /// This overload works like the one above, except ThisXmlNode points at extNode when it is
        /// given. The choices text is split after the same triple-space reduction.
        /// </summary>
        public DChar(XmlNode node, XmlNode extNode)
        {
            if (node is null)
                throw new ArgumentNullException(nameof(node));

            XmlNode nextNode = null;
            string[] nodeChoices = null;
            int i = 0;
            DChoice chr = null;

            // Extract the zone values
            m_zone = new DZone(node);
            // A null extNode falls back to the parsed node, so ThisXmlNode is never null here.
            if (extNode is null)
                m_externalNode = node;
            else
                m_externalNode = extNode;

            // The pos value
            nextNode = node.Attributes.GetNamedItem("pos");
            if (nextNode != null)
                m_pos = Convert.ToInt32(nextNode.InnerText);

            // The choices values
            nodeChoices = Strings.Split(node.SelectSingleNode("choices").InnerText.Replace("   ", "  "), " ");
            m_surelyRecognized = Convert.ToInt32(nodeChoices[0]);
            for (i = 1; i <= Information.UBound(nodeChoices, 1); i += 2)
            {
                chr = new DChoice(nodeChoices[i], Convert.ToInt32(nodeChoices[i + 1]));
                m_choices.Add(chr);
            }
        }
    }
}
