// FieldSnippedCache stands in no folder; written from its callers (the field's and the table cell's
// image snippet): the part of a page image under a field's zone, as a WPF image, cut once.
namespace Lorvidex.Data
{
    using System.IO;
    using System.Windows;
    using System.Windows.Media.Imaging;

    public class FieldSnippedCache
    {
        private readonly BusinessImage image;
        private readonly Rect zone;
        private System.Windows.Media.ImageSource imageSource;

        /// <summary>The snippet of the field's zone on the field's image.</summary>
        public FieldSnippedCache(BaseXmlBusinessField field)
            : this(field.Image, field.Zone)
        {
        }

        public FieldSnippedCache(BusinessImage image, Rect zone)
        {
            this.image = image;
            this.zone = zone;
        }

        /// <summary>
        /// The cut, frozen image; null when there is no image or the zone lies outside the page.
        /// </summary>
        public System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                if (imageSource == null && image != null && !zone.IsEmpty)
                {
                    System.Drawing.Bitmap page = image.Bitmap;
                    System.Drawing.Rectangle cut = System.Drawing.Rectangle.Intersect(
                        new System.Drawing.Rectangle(0, 0, page.Width, page.Height),
                        new System.Drawing.Rectangle((int)zone.X, (int)zone.Y, (int)zone.Width, (int)zone.Height));
                    if (cut.Width > 0 && cut.Height > 0)
                    {
                        using (System.Drawing.Bitmap snippet = page.Clone(cut, page.PixelFormat))
                        using (MemoryStream stream = new MemoryStream())
                        {
                            snippet.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                            stream.Position = 0;
                            BitmapImage bitmap = new BitmapImage();
                            bitmap.BeginInit();
                            bitmap.CacheOption = BitmapCacheOption.OnLoad;
                            bitmap.StreamSource = stream;
                            bitmap.EndInit();
                            bitmap.Freeze();
                            imageSource = bitmap;
                        }
                    }
                }
                return imageSource;
            }
        }
    }
}
