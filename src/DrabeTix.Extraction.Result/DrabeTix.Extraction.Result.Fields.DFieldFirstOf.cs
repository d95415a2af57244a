/*
 * Wraps the first child that has a state child as SubField, built by DRCommon.CreateField after
 * the base Init. Without such a child SubField stays null, and Terminate also sets it to null.
 * SubField is typed as object, so callers cast it.
 */
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    internal class DFieldFirstOf : DField
    {
        private DField m_SubField;
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNode nodeSubField = null;
            base.Init(node, ExtNode);
            nodeSubField = m_node.SelectSingleNode("*[state]");
            if (nodeSubField != null)
            {
                m_SubField = DRCommon.CreateField(nodeSubField, (XmlNode)null);
            }
        }

        internal void Terminate()
        {
            m_SubField = null;
        }

        public object SubField
        {
            get
            {
                return m_SubField;
            }
        }
    }
}
