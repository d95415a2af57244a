/*
 * Parses invoice totals after the base Init. The total child becomes Totals, and each taxgroup
 * child becomes a DInvoiceTotal in TaxGroups, in document order. Terminate drops both, after which
 * Totals and TaxGroups return null.
 */
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldInvoiceTotals : DField
    {
        private DInvoiceTotal m_totalGroup;
        private Microsoft.VisualBasic.Collection m_taxGroups = new Microsoft.VisualBasic.Collection();
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNodeList collTaxGroups = null;
            XmlNode TaxTotalNode = null;
            DInvoiceTotal grp = null;
            base.Init(node, ExtNode);

            // totalgroup
            m_totalGroup = new DInvoiceTotal();
            // DInvoiceTotal.Init receives whatever SelectSingleNode returns, which is null when
            // there is no total child.
            TaxTotalNode = m_node.SelectSingleNode("total");
            m_totalGroup.Init(TaxTotalNode, (XmlNode)null);

            // Tax Group
            collTaxGroups = m_node.SelectNodes("taxgroup");
            // With no taxgroup children the loop does not run and TaxGroups stays an empty
            // collection.
            foreach (XmlNode i in collTaxGroups)
            {
                TaxTotalNode = i;
                grp = new DInvoiceTotal();
                grp.Init(TaxTotalNode, (XmlNode)null);
                m_taxGroups.Add(grp);
            }
        }

        internal void Terminate()
        {
            if (m_taxGroups != null)
            {
                m_taxGroups.Clear();
                m_taxGroups = null;
            }

            if (m_totalGroup != null)
            {
                m_totalGroup = null;
            }
        }

        public DInvoiceTotal Totals
        {
            get
            {
                return m_totalGroup;
            }
        }

        public Microsoft.VisualBasic.Collection TaxGroups
        {
            get
            {
                return m_taxGroups;
            }
        }
    }
}
