/*
 * Parses an OCR field after the base Init by turning each line child into a DLine, in document
 * order. Terminate clears Lines and sets it to null.
 */
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldOcr : DField
    {
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            base.Init(node, ExtNode);
            foreach (XmlNode i in m_node.SelectNodes("line"))
            {
                var line = new DLine(i, (XmlNode)null);
                m_lines.Add(line);
            }
        }

        /// <summary>
        /// Created at declaration, so Lines is an empty collection even before Init runs.
        /// </summary>
        private Microsoft.VisualBasic.Collection m_lines = new Microsoft.VisualBasic.Collection();
        public Microsoft.VisualBasic.Collection Lines
        {
            get
            {
                return m_lines;
            }
        }

        internal void Terminate()
        {
            if (m_lines != null)
            {
                m_lines.Clear();
                m_lines = null;
            }
        }
    }
}
