using System;
using System.IO;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// ActPage represents a data project for the datamodel of ACT.
    /// It is required for sending data to ACT.
    /// </summary>
    public class ActPage
    {
        /// <summary>
        /// Source consisting of image and orientation.
        /// </summary>
        public Source Source { get; set; }

        /// <summary>
        /// Byte array containing image stream and orientation.
        /// </summary>
        public byte[] ImageData { get; set; }

        /// <summary>
        /// Fulltext stream of the page.
        /// </summary>
        public Stream Fulltext { get; set; }     
   
        /// <summary>
        /// Byte array containing the loaded fulltext.
        /// </summary>
        public byte[] FulltextData { get; set; }

        /// <summary>
        /// Creates an empty <see cref="ActPage"/> object.
        /// </summary>
        public ActPage() { }

        /// <summary>
        /// Creates an <see cref="ActPage"/> object and initializes some fields.
        /// </summary>
        /// <param name="source">of the page</param>
        /// <param name="fulltext">of the page</param>
        public ActPage(Source source, Stream fulltext)
        {
            this.Source = source;
            this.Fulltext = fulltext;
        }

        /// <summary>
        /// Loads data from project into byte array.
        /// </summary>
        /// <param name="fulltextType">fulltext type</param>
        /// <param name="contentProvider">Used to unzip fulltexts as needed.</param>
        public void Fill(int fulltextType, IContentProvider contentProvider)
        {
            this.FillImageData();
            this.FillFulltextData(fulltextType, contentProvider);
        }

        /// <summary>
        /// Loads image data from project into byte array.
        /// </summary>
        public void FillImageData()
        {
            // Filling happens at most once; a second call keeps the data already loaded.
            if (this.Source != null && this.ImageData == null)
            {
                // Rewinding is needed because the stream may already have been read; without it,
                // the copy would start mid-stream.
                this.Source.Image.Position = 0;
                // Orientation is reduced to a quarter-turn index appended as one byte after the
                // image: 0 for 0°, 1 for 90°, 2 for 180°, 3 for 270°. A value of 450 also gives 1,
                // while 45 gives 0. A negative value yields a negative index, which wraps when
                // cast to byte.
                byte orientation = (byte)((this.Source.Orientation % 360) / 90);
                // One extra byte holds the orientation, so the buffer is the image length plus
                // one, for example 1000 image bytes plus 1.
                this.ImageData = new byte[this.Source.Image.Length + 1];
                // Reading repeats until the whole image is copied or the stream ends. Images of
                // 2 GB or more cannot fit, because of the int cast and array limits.
                int length = (int)this.Source.Image.Length;
                int offset = 0;
                int read;
                while (offset < length && (read = this.Source.Image.Read(this.ImageData, offset, length - offset)) > 0)
                {
                    offset += read;
                }
                this.ImageData[this.Source.Image.Length] = orientation;
            }
        }

        /// <summary>
        /// Loads fulltext data from project into byte array.
        /// </summary>
        /// <param name="fulltextType">fulltext type</param>
        /// <param name="contentProvider">Used to unzip fulltexts as needed.</param>
        public void FillFulltextData(int fulltextType, IContentProvider contentProvider)
        {
            // Fulltext is converted only once; later calls with another fulltext type keep the
            // first result.
            if (this.Fulltext != null && this.FulltextData == null)
            {
                this.FulltextData = contentProvider.GetFulltextData(this.Fulltext, fulltextType);
            }
        }
        
        /// <summary>
        /// Closes all streams.
        /// </summary>
        public void Close()
        {
            if (this.Source != null)
            {
                // Only the image stream of the source is closed; the Source object itself stays
                // attached to the page.
                this.Source.Image.Close();
            }
            if (this.Fulltext != null)
            {
                this.Fulltext.Close();
            }
        }
    }
}
