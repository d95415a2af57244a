/*
 * Parses a check-box group field. After the base Init, every pixelcount child becomes a
 * DFieldPixelCount initialized without an external node and is appended to PixelCounts in document
 * order. Terminate empties and drops the collection, after which PixelCounts returns null.
 */
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldCheckBoxGroup : DField
    {
        /// <summary>
        /// Hides DField.Init with new, so this parsing runs only when Init is called through a
        /// DFieldCheckBoxGroup reference.
        /// </summary>
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            XmlNodeList collPixelCount = null;
            XmlNode nodePixelCount = null;
            DFieldPixelCount dfpixelcount = null;

            base.Init(node, ExtNode);

            // Subfields
            collPixelCount = m_node.SelectNodes("pixelcount");
            foreach (XmlNode i in collPixelCount)
            {
                nodePixelCount = i;
                dfpixelcount = new DFieldPixelCount();
                dfpixelcount.Init(nodePixelCount, (XmlNode)null);
                m_pixelCount.Add(dfpixelcount);
            }
        }

        internal void Terminate()
        {
            if (m_pixelCount != null)
            {
                m_pixelCount.Clear();
                m_pixelCount = null;
            }
        }

        private Microsoft.VisualBasic.Collection m_pixelCount = new Microsoft.VisualBasic.Collection();
        public Microsoft.VisualBasic.Collection PixelCounts
        {
            get
            {
                return m_pixelCount;
            }
        }
    }
}
