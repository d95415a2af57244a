/*
 * After the base Init, SubField is built by DRCommon.CreateField from the first child whose name
 * child is not 'Box'. Children without a name child do not match that test, and SubField is typed
 * as object.
 */
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldReadFromBox : DField
    {
        private DField m_SubField;
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNode EncOcrNode = null;
            base.Init(node, ExtNode);
            m_SubField = new DFieldOcr();
            EncOcrNode = m_node.SelectSingleNode("*[name != 'Box']");
            m_SubField = DRCommon.CreateField(EncOcrNode, (XmlNode)null);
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
