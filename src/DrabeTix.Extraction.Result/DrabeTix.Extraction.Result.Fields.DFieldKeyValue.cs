/*
 * Splits a key/value field into two fields. The first child with a state child under keynode
 * becomes KeyField, and the one under valuenode becomes ValueField, each built by
 * DRCommon.CreateField after the base Init. A missing keynode or valuenode leaves that property
 * null.
 */
using Microsoft.VisualBasic;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldKeyValue : DField
    {
        private DField m_KeyField;
        private DField m_ValueField;
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNode nodeKey = null;
            XmlNode nodeValue = null;
            base.Init(node, ExtNode);
            nodeKey = m_node.SelectSingleNode("keynode");
            if (nodeKey != null)
            {
                // If keynode exists but has no child with a state child, CreateField receives
                // null.
                nodeKey = nodeKey.SelectSingleNode("*[state]");
                m_KeyField = DRCommon.CreateField(nodeKey, (XmlNode)null);
            }

            nodeValue = m_node.SelectSingleNode("valuenode");
            if (nodeValue != null)
            {
                nodeValue = nodeValue.SelectSingleNode("*[state]");
                m_ValueField = DRCommon.CreateField(nodeValue, (XmlNode)null);
            }
        }

        public DField KeyField
        {
            get
            {
                return m_KeyField;
            }
        }

        public DField ValueField
        {
            get
            {
                return m_ValueField;
            }
        }
    }
}
