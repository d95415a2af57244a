/*
 * Reads page images from an image file through ImageFileReader and can substitute a surrogate
 * image when the file has no pages or a page cannot be read. LoadImage, called directly or by the
 * three-argument constructor, opens the file, stores the page count and decides once whether the
 * whole file falls back to the surrogate. ReadPageImage takes a zero-based index, reads the
 * matching one-based page, and applies a per-page fallback. LoadImage must run before
 * ReadPageImage or CloseImage, because the reader is only created there.
 */
using System;
using System.IO;
using RecoStar;
using RecoStar.Parameter;
using RecoStar.Parameter.Imaging;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using NewImage = RecoStar.PImageWorkItem;

namespace DrabeTix.Splitter
{
    public class ImageReader
    {
        /// <summary>
        /// Leaves the reader unset and onErrorUseSurrogateImage false, so LoadImage must be called
        /// before any page is read.
        /// </summary>
        public ImageReader(ITrace trace)
        {
            this.trace = trace;
        }

        public ImageReader(bool onErrorUseSurrogateImage, string imagePath, ITrace trace)
        {
            // The flag has to be set before LoadImage, which reads it to decide the file-level
            // fallback.
            this.onErrorUseSurrogateImage = onErrorUseSurrogateImage;
            this.trace = trace;

            this.LoadImage(imagePath);
        }

        private bool onErrorUseSurrogateImage;
        private ImageFileReader reader;
        private String imagePath = "";
        private int pageCount;
        private bool useSurrogateForFile;
        private ITrace trace;

        public bool OnErrorUseSurrogateImage
        {
            get { return this.onErrorUseSurrogateImage; }
            // A change after LoadImage only affects the per-page fallback, because the file-level
            // decision has already been made.
            set { this.onErrorUseSurrogateImage = value; }
        }

        public int PageCount
        {
            get { return this.pageCount; }
        }

        public void LoadImage(string imagePath)
        {
            this.imagePath = imagePath;
            this.reader = new ImageFileReader();
            this.reader.Open(imagePath);
            this.pageCount = this.reader.GetImageCount();
            // Example: if the file reports 0 images and the flag is true, pageCount becomes 1 so
            // callers read one surrogate page. If the flag is false, pageCount stays at the
            // reported value.
            this.useSurrogateForFile = (this.pageCount <= 0) && this.onErrorUseSurrogateImage;
            if (this.useSurrogateForFile)
            {
                this.trace.WriteWarning(string.Format("No images found in file '{0}'. Using surrogate image.", imagePath));
                this.pageCount = 1;
            }
        }

        public NewImage ReadPageImage(int pageIndex, out bool useSurrogateForPage)
        {
            NewImage image = null;
            useSurrogateForPage = this.useSurrogateForFile;
            if (!this.useSurrogateForFile)
            {
                try
                {
                    // Converts the zero-based index to the reader's one-based numbering, so index
                    // 0 reads page 1.
                    image = this.reader.Read(pageIndex + 1);
                }
                catch (Exception ex)
                {
                    if (!this.onErrorUseSurrogateImage)
                    {
                        // Without the surrogate option the original exception propagates
                        // unchanged.
                        throw;
                    }
                    this.trace.WriteWarning(string.Format("Exception in file '{0}' for page '{1}'. Using surrogate image. {2}", this.imagePath, pageIndex + 1, ex.ToString()));
                    useSurrogateForPage = true;
                }
                // When the flag is false and Read returns null, null is returned to the caller.
                if ((image == null) && this.onErrorUseSurrogateImage)
                {
                    this.trace.WriteWarning(string.Format("No image found in file '{0}' for page '{1}'. Using surrogate image.", this.imagePath, pageIndex + 1));
                    useSurrogateForPage = true;
                }
            }
            if (this.useSurrogateForFile || useSurrogateForPage)
            {
                image = CreateSurrogateImage();
            }
            return image;
        }

        public void CloseImage()
        {
            // Resets the per-file state but keeps onErrorUseSurrogateImage, and the reader is not
            // recreated until LoadImage runs again.
            this.reader.Close();
            this.imagePath = "";
            this.pageCount = 0;
            this.useSurrogateForFile = false;
        }

        /// <summary>
        /// Static, so it works without a loaded file, and each call builds a new image object.
        /// </summary>
        public static NewImage CreateSurrogateImage()
        {
            var brightImage = SurrogateImages.MissingTIFF02;

            using (var lInputStream = new MemoryStream())
            {
                brightImage.Save(lInputStream, System.Drawing.Imaging.ImageFormat.Tiff);
                // Rewinds the stream after Save so that loading starts from the first byte.
                lInputStream.Position = 0;
                return NewImage.LoadFromMemoryStream(lInputStream);
            }
        }
    }
}
