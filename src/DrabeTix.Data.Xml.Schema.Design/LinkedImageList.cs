/*
 * Provides one shared 16 by 16, 32-bit ImageList. It is built once by the static constructor and
 * holds the link image followed by the link_delete image.
 */
using System.Windows.Forms;
using DrabeTix.Data.Xml.Schema.Design.Resources;
using System.Drawing;

namespace DrabeTix.Data.Xml.Schema.Design
{
    public class LinkedImageList
    {
        private static ImageList linkedImageList;

        public static ImageList Instance
        {
            get
            { 
                return linkedImageList; 
            }
        }

        static LinkedImageList()
        {
            linkedImageList = new ImageList();
            linkedImageList.ImageSize = new Size(16,16);
            
            linkedImageList.ColorDepth = ColorDepth.Depth32Bit;

            // The order of these two calls sets the order of the images in the list.
            AlphaImagelist.AddFromImage(Locale.linkBitmap, linkedImageList);
            AlphaImagelist.AddFromImage(Locale.link_deleteBitmap, linkedImageList);
        }
    }
}
