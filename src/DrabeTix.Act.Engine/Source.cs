using System;
using System.IO;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// ACT processes IO.Stream as sources for document calssification.
    /// This class is a wrapper class for the stream.
    /// There are different enumerators that ordering the streams in different way.
    /// </summary>
    public class Source
    {
        /// <summary>
        /// Stream of an image to be processed by ACT.
        /// </summary>
        public Stream Image { get; set; }

        /// <summary>
        /// Orientation of the document (like specified in the EXIF reference).
        /// Range is [0, 360[
        /// 0° means no rotation
        /// 90° means 90° rotation to the right
        /// 180° means 180° rotation
        /// 270° means 90° rotation to the left
        /// </summary>
        public int Orientation { get; set; }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public Source()
        {
        }

        /// <summary>
        /// Constructor that initializes <see cref="Image"/>
        /// </summary>
        /// <param name="image">Stream of an image that has to be sent to ACT</param>
        public Source(Stream image)
        {
            // The stream is stored as given and is not rewound or copied; FillImageData resets its
            // position before reading.
            this.Image = image;
        }
    }
}
