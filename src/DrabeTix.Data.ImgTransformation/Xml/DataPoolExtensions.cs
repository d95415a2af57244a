using System;
using System.IO;
using DrabeTix.Data.ImgTransformation;
using System.Drawing;

namespace DrabeTix.Data.Xml
{
    /// <summary>
    /// Extends the DrabeTix DataPool with some transformation functions
    /// </summary>
    public static class DataPoolExtensions
    {
        /// <summary>
        /// transform an input image to a corresponding upright image and write the result to a stream
        /// </summary>
        /// <param name="imageVariantInstance"></param>
        /// <param name="outStream">the stream to write the transformation result to.</param>        
        public static void TransformToUprightImage(this ImageVariantInstance imageVariantInstance, Stream outStream)
        {
            // The transformation to the upright image is taken from the instance itself, and the
            // page bytes are read from it as a SourceInstance; the cast throws if the instance is
            // not one.
            ImageTransformation imageTransformation = new ImageTransformation(ImageVariantInstance.GetTrafoDataToUprightImage(imageVariantInstance));
            byte[] inputBytes = ((SourceInstance)imageVariantInstance).ReadBytes();
            
            imageTransformation.TransformImage(inputBytes, outStream);
        }


        public static void TransformImageToResultOrientation(this ImageVariantInstance imageVariantInstance, Stream outStream)
        {
            // Same flow as the upright variant, but with the transformation to the result
            // orientation.
            ImageTransformation imageTransformation = new ImageTransformation(ImageVariantInstance.GetTrafoDataToResultOrientation(imageVariantInstance));
            byte[] inputBytes = ((SourceInstance)imageVariantInstance).ReadBytes();

            imageTransformation.TransformImage(inputBytes, outStream);
        }

        internal static System.Drawing.Point[] PointFtoPoint(System.Drawing.PointF[] corners)
        {
            // Exactly four corners are converted; a longer array is truncated and a shorter one
            // throws.
            Point[] points = new Point[4];
            for (int i = 0; i < 4; i++)
            {
                // Banker's rounding sends 2.5 to 2 and 3.5 to 4, so two corners half a pixel apart
                // can round to the same side.
                points[i] = new Point ((int)Math.Round(corners[i].X, MidpointRounding.ToEven), (int)Math.Round(corners[i].Y, MidpointRounding.ToEven));              
            }
            return points;
        }
    }
}
