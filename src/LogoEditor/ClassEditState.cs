/*
 * Holds one editing snapshot (an image with its scaling factor, scroll offsets and the despecle
 * and close sizes) for the undo buffer to store.
 */
namespace LogoEditor
{
    class ClassEditState
    {
        public CGKIMAGINGLib.CgkImage m_Image;
        public float m_ScalingFactor;
        public int m_ScrollOffsetX;
        public int m_ScrollOffsetY;
        public int m_DespecleWidth;
        public int m_DespecleHeight;
        public int m_CloseHorizontal;
        public int m_CloseVertical;
    }
}
