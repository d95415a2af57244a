/*
 * Parses a date range field: after the base Init, the date elements under fromdate and todate each
 * become a DFieldDate initialized without an external node.
 */
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldDateRange : DField
    {
        private DFieldDate m_FromDate;
        private DFieldDate m_ToDate;

        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNode subNode = null;
            base.Init(node, ExtNode);

            // Subfields
            subNode = node.SelectSingleNode("fromdate/date");
            // A missing end leaves FromDate or ToDate null, so each can be null independently of
            // the other.
            if (subNode != null)
            {
                m_FromDate = new DFieldDate();
                m_FromDate.Init(subNode, (XmlNode)null);
            }

            subNode = node.SelectSingleNode("todate/date");
            if (subNode != null)
            {
                m_ToDate = new DFieldDate();
                m_ToDate.Init(subNode, (XmlNode)null);
            }
        }

        public DFieldDate FromDate
        {
            get
            {
                return m_FromDate;
            }
        }

        public DFieldDate ToDate
        {
            get
            {
                return m_ToDate;
            }
        }
    }
}
