using System.Drawing;

namespace DrabeTix.Splitter
{
    /// <summary>
    /// The images that stand in for a page that can't be read.
    /// </summary>
    internal static class SurrogateImages
    {
        /// <summary>
        /// A blank A4 page at 200 dpi.
        /// </summary>
        internal static Bitmap MissingTIFF02
        {
            get
            {
                Bitmap image = new Bitmap(1654, 2339);
                image.SetResolution(200, 200);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.White);
                }
                return image;
            }
        }
    }
}
