/*
 * Wraps a classification element and its tree of candidate document types. DClassify reads and
 * writes its foundclass, foundtype, foundtypepath and state children on every access, so changes
 * go straight into the wrapped XML. DDocumentType does the same for name, state and confidence.
 * Each constructor walks the documenttype children once, building one DDocumentType per child,
 * which in turn does the same for its own children, so DocumentTypes mirrors the nesting at
 * construction time. Elements added to the XML later do not appear in these collections.
 */
using Microsoft.VisualBasic;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DClassify
    {
        private XmlNode m_node;
        public XmlNode ThisXmlNode
        {
            get
            {
                return m_node;
            }
        }

        public string DocClass
        {
            get
            {
                // Read on each call; a missing foundclass child gives a NullReferenceException
                // here and in the setter, and the same holds for foundtype and foundtypepath.
                return m_node.SelectSingleNode("foundclass").InnerText;
            }

            set
            {
                m_node.SelectSingleNode("foundclass").InnerText = value;
            }
        }

        public string DocType
        {
            get
            {
                return m_node.SelectSingleNode("foundtype").InnerText;
            }

            set
            {
                m_node.SelectSingleNode("foundtype").InnerText = value;
            }
        }

        public string DocTypePath
        {
            get
            {
                return m_node.SelectSingleNode("foundtypepath").InnerText;
            }

            set
            {
                m_node.SelectSingleNode("foundtypepath").InnerText = value;
            }
        }

        private Microsoft.VisualBasic.Collection m_DocumentTypes;
        public Microsoft.VisualBasic.Collection DocumentTypes
        {
            get
            {
                return m_DocumentTypes;
            }
        }

        public DResult.ExtractionState State
        {
            get
            {
                // The state text goes through DResult.StateStringToEquate, and the setter through
                // StateEquateToString, so the XML always keeps the string form.
                return DResult.StateStringToEquate(m_node.SelectSingleNode("state").InnerText);
            }

            set
            {
                m_node.SelectSingleNode("state").InnerText = DResult.StateEquateToString(value);
            }
        }

        public DClassify(XmlNode node)
        {
            XmlNodeList childs = null;
            m_node = node;
            m_DocumentTypes = new Microsoft.VisualBasic.Collection();

            // Document Type
            m_node = node;
            // Only direct documenttype children are taken; deeper levels are collected by
            // DDocumentType itself, and an element without candidates gives an empty collection.
            childs = m_node.SelectNodes("documenttype");
            if (childs != null)
            {
                m_DocumentTypes = new Microsoft.VisualBasic.Collection();
                foreach (XmlNode i in childs)
                {
                    var doctype = new DDocumentType(i);
                    m_DocumentTypes.Add(doctype);
                }
            }
        }
    }

    /// <summary>
    /// One candidate document type, with its sub-types in DocumentTypes.
    /// </summary>
    public class DDocumentType
    {
        private XmlNode m_node;
        public XmlNode ThisXmlNode
        {
            get
            {
                return m_node;
            }
        }

        private Microsoft.VisualBasic.Collection m_DocumentTypes;
        public Microsoft.VisualBasic.Collection DocumentTypes
        {
            get
            {
                return m_DocumentTypes;
            }
        }

        public string Name
        {
            get
            {
                return m_node.SelectSingleNode("name").InnerText;
            }

            set
            {
                m_node.SelectSingleNode("name").InnerText = value;
            }
        }

        public string State
        {
            get
            {
                return m_node.SelectSingleNode("state").InnerText;
            }

            set
            {
                m_node.SelectSingleNode("state").InnerText = value;
            }
        }

        public string Confidence
        {
            get
            {
                string sRet;
                // Unlike Name and State, a missing confidence child gives an empty string instead
                // of throwing; the setter still needs the child to exist.
                XmlNode node = m_node.SelectSingleNode("confidence");
                if (node is null)
                {
                    sRet = "";
                }
                else
                {
                    try
                    {
                        sRet = node.InnerText;
                    }
                    catch
                    {
                        sRet = "";
                    }
                }

                return sRet;
            }

            set
            {
                m_node.SelectSingleNode("confidence").InnerText = value;
            }
        }

        public DDocumentType(XmlNode node)
        {
            XmlNodeList childs = null;
            DDocumentType dt;
            m_node = node;
            m_DocumentTypes = new Microsoft.VisualBasic.Collection();

            // Collect all childs (aka possible subDocumentTypes)
            childs = m_node.SelectNodes("documenttype");
            if (childs != null)
            {
                foreach (XmlNode i in childs)
                {
                    dt = new DDocumentType(i);
                    m_DocumentTypes.Add(dt);
                }
            }
        }
    }
}
