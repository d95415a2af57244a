/*
 * Stores rectangles in a device-independent unit and converts them to and from pixels at a given
 * DPI. RectangularAreaSync shares one such area between threads and reports each change to a
 * callback. FieldDef arrays are marshaled to a native page-configuration routine.
 */
using Nordaza.Scan.DocumentModel;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Areas
{
    public class AreasConfiguration
    {
        /// <summary>
        /// Because the array is [In, Out], edits the native routine makes to the FieldDef entries
        /// are copied back into the caller's array.
        /// </summary>
        [DllImport("AreasMgr.dll", CharSet = CharSet.Unicode, EntryPoint = "ConfigurePage")]
        public static extern bool ConfigurePage(IntPtr parent, string name, [In, Out] FieldDef[] areaDefinition, int size, IPersistentStock persistentStock, int selDoc, int selPage);
    }

    public sealed class RectangularArea
    {
        private int m_x1;
        private int m_y1;
        private int m_x2;
        private int m_y2;
        /// <summary>
        /// Units per pixel are dpi times this factor; at 254 dpi it is about 1.0.
        /// </summary>
        private const float DPITWIPSFACTOR = 0.003937008f;

        public RectangularArea(int x1, int y1, int x2, int y2)
        {
            // Corners are swapped as needed so x1 <= x2 and y1 <= y2; (10,5,2,8) becomes
            // (2,5,10,8), which keeps widths and heights non-negative.
            m_x1 = (x1 < x2) ? x1 : x2;
            m_y1 = (y1 < y2) ? y1 : y2;
            m_x2 = (x1 > x2) ? x1 : x2;
            m_y2 = (y1 > y2) ? y1 : y2;
        }

        public RectangularArea(int x1, int y1, int x2, int y2, int dpiX, int dpiY)
            : this(x1, y1, x2, y2)
        {
            // The pixel inputs are divided by the factor and truncated; at 508 dpi, x = 100
            // becomes 50.
            m_x1 = (int)(m_x1 / (dpiX * DPITWIPSFACTOR));
            m_y1 = (int)(m_y1 / (dpiY * DPITWIPSFACTOR));
            m_x2 = (int)(m_x2 / (dpiX * DPITWIPSFACTOR));
            m_y2 = (int)(m_y2 / (dpiY * DPITWIPSFACTOR));
        }

        public System.Drawing.Rectangle GetAreaInPixels(int dpiX, int dpiY)
        {
            // This reverses the DPI constructor, so truncation can leave a round trip a pixel
            // short.
            return new System.Drawing.Rectangle(
                    (int)(m_x1 * dpiX * DPITWIPSFACTOR),
                    (int)(m_y1 * dpiY * DPITWIPSFACTOR),
                    (int)((m_x2 - m_x1) * dpiX * DPITWIPSFACTOR),
                    (int)((m_y2 - m_y1) * dpiY * DPITWIPSFACTOR));
        }

        public System.Drawing.Rectangle GetAreaRectangle()
        {
            return new System.Drawing.Rectangle(m_x1, m_y1, (m_x2 - m_x1), (m_y2 - m_y1));
        }
    }

    public delegate void RectangularAreaSyncEventHandler(RectangularArea newValue);

    public class RectangularAreaSync
    {
        private RectangularArea m_area;
        public RectangularAreaSyncEventHandler AreaChanged;

        public RectangularArea Area
        {
            get
            {
                // The lock only guards the reference swap.
                lock (this)
                {
                    return (m_area);
                }
            }
            set
            {
                lock (this)
                {
                    m_area = value;
                }

                // The handler runs outside the lock and receives the value that was just set.
                if (AreaChanged != null)
                {
                    AreaChanged(value);
                }
            }
        }
    }

    [StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, CharSet = CharSet.Unicode)]
    public struct FieldDef
    {
        /// <summary>
        /// The explicit offsets fix the native layout: four ints, then a Unicode string pointer at
        /// offset 16.
        /// </summary>
        [FieldOffset(0)]
        public int top;
        [FieldOffset(4)]
        public int bottom;
        [FieldOffset(8)]
        public int right;
        [FieldOffset(12)]
        public int left;
        [FieldOffset(16), MarshalAs(UnmanagedType.LPTStr)]
        public string name;
    }
}
