using System.Xml;

namespace DrabeTix.Extraction.Result
{
    /// <summary>
    /// One row of a DFieldTable: its state and zone, and one cell for each child that carries a
    /// state, in document order.
    /// </summary>
    public class DTableRow : DRBase
    {
        private Microsoft.VisualBasic.Collection m_cells = new Microsoft.VisualBasic.Collection();

        internal DTableRow(XmlNode node, XmlNode extNode)
        {
            Init(node, extNode);
            foreach (XmlNode n in node.SelectNodes("*[state]"))
            {
                m_cells.Add(DRCommon.CreateField(n, null));
            }
        }

        public DResult.ExtractionState State
        {
            get { return GetState(); }
            set { SetState(value); }
        }

        public DZone Zone
        {
            get { return m_zone; }
        }

        public Microsoft.VisualBasic.Collection Cells
        {
            get { return m_cells; }
        }
    }
}
