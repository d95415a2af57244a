using System.Drawing;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    /// <summary>
    /// The zone of a result element, read from its "box" child ("left top width height"). An
    /// element without a box has an empty zone.
    /// </summary>
    public class DZone
    {
        private Rectangle m_rect;

        public DZone(XmlNode node)
        {
            XmlNode box = node.SelectSingleNode("box");
            if (box != null)
            {
                var parts = DRCommon.SubstringsSeparatedBy(box.InnerText, " ");
                if (parts.Count >= 4)
                {
                    m_rect = new Rectangle(int.Parse((string)parts[1]), int.Parse((string)parts[2]), int.Parse((string)parts[3]), int.Parse((string)parts[4]));
                }
            }
        }

        public int Left { get { return m_rect.Left; } }

        public int Top { get { return m_rect.Top; } }

        public int Width { get { return m_rect.Width; } }

        public int Height { get { return m_rect.Height; } }

        public Rectangle Rect { get { return m_rect; } }
    }
}
