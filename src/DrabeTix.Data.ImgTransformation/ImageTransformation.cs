using System.Drawing;
using DrabeTix.Data.Xml;
using RecoStar;
using BELRAVEL.Imaging;

namespace DrabeTix.Data.ImgTransformation
{
	/// <summary>
	/// This class can do transformations from one image to another
	/// </summary>
	public class ImageTransformation : TransformationData
	{
		/// <summary>
		/// Initialize a new instance of ImageTransformation class
		/// </summary>
		public ImageTransformation()
		{

		}

		public ImageTransformation(TransformationData data) : base(data.Trafo, data.Width, data.Height)
		{}


        /// <summary>
        /// Initialize a new instance of ImageTransformation class
        /// </summary>
        /// <param name="m11">first diagonal affine matrix element m11</param>
        /// <param name="m12">second diagonal affine matrix element m12</param>
        /// <param name="m21">second diagonal affine matrix element m21</param>
        /// <param name="m22">first diagonal affine matrix element m22</param>
        /// <param name="dx">x translation</param>
        /// <param name="dy">y translation</param>
        /// <remarks>
        /// The transformation describes the transformation from the input image to the output image in local image coordinates system.
        /// This is the transformation matrix to calculate positions on the source image from pixels in the target image.
        /// The matrix elements correspondents to the matrix defined in following manner:
        /// [ m11 m21 dx ]
        /// [ m12 m22 dy ]
        /// [  0   0  1  ]
        /// Technically, ImageTransformation implements TransformationData with default values for width and height.
        /// </remarks>
        public ImageTransformation(float m11, float m12, float m21, float m22, float dx, float dy)
			: base(m11, m12, m21, m22, dx, dy)
		{
		}

		/// <summary>
		/// Initialize a new instance of ImageTransformation class
		/// </summary>
		/// <param name="m11">first diagonal affine matrix element m11</param>
		/// <param name="m12">second diagonal affine matrix element m12</param>
		/// <param name="m21">second diagonal affine matrix element m21</param>
		/// <param name="m22">first diagonal affine matrix element m22</param>
		/// <param name="dx">x translation</param>
		/// <param name="dy">y translation</param>
		/// <param name="width">width of output image</param>
		/// <param name="height">height of output image</param>
		/// <remarks>
		/// The transformation describes the transformation from the input image to the output image in local image coordinates system.
		/// This is the transformation matrix to calculate positions on the source image from pixels in the target image.
		/// The matrix elements correspondents to the matrix defined in following manner:
		/// [ m11 m21 dx ]
		/// [ m12 m22 dy ]
		/// [  0   0  1  ]
		/// </remarks>
		public ImageTransformation(float m11, float m12, float m21, float m22, float dx, float dy, int width, int height)
			: base(m11, m12, m21, m22, dx, dy, width, height)
		{
		}

		/// <summary>
		/// Returns the width of the output image
		/// </summary>
		public int TargetWidth
		{
			// These are the width and height given at construction, or the base defaults when the
			// six-value constructor is used.
			get { return width; }
		}

		/// <summary>
		/// Returns the height of the output image
		/// </summary>
		public int TargetHeight
		{
			get { return height; }
		}

		/// <summary>
		/// Return the upper left corner of the target image
		/// </summary>
		public PointF TargetUpperLeft
		{
			get { return new PointF(0, 0); }
		}
		
		/// <summary>
		/// Return the upper right corner of the target image
		/// </summary>
		public PointF TargetUpperRight
		{
			get { return new PointF(width, 0); }
		}

		/// <summary>
		/// Return the lower left corner of the target image
		/// </summary>
		public PointF TargetLowerLeft
		{
			get { return new PointF(0, height); }
		}

		/// <summary>
		/// Return the lower right corner of the target image
		/// </summary>
		public PointF TargetLowerRight
		{
			get { return new PointF(width, height); }
		}

		/// <summary>
		/// Create a TransformationData instance that describes the transformation from an input image to an output image that contains only a rotation.
		/// </summary>
		/// <param name="InputImage">The image which is transformed</param>
		/// <param name="OutputImage">The transformation brings the input image to this one.</param>
		/// <returns>TransformationData describing the transformation from one image to another.</returns>
		/// <remarks>
		/// This function assumes that the output image is created by a rotation of the input image.
		/// The scale of the output image is set to the scale of the input image.
		/// 
		/// </remarks>
		public static TransformationData CreateImageTransformation(PImageWorkItem InputImage, PImageWorkItem OutputImage)
		{
			// get the edges of input and output image
			PointF UpperLeft = new PointF(0, 0);
			// Map each output corner back through the output image's source mapping, then into the
			// input image's pixel space, so all three corners end up in input pixel coordinates.
			PointF UpperLeftInOutput = OutputImage.TransformToSource(UpperLeft);
			PointF UpperLeftInInput = InputImage.TransformToImage(UpperLeftInOutput);
			// This corner is built as an integer Point from PixelWidth and converted to PointF, so
			// it carries no fractional offset.
			PointF UpperRight = new Point(OutputImage.PixelWidth, 0);
			PointF UpperRightInOutput = OutputImage.TransformToSource(UpperRight);
			PointF UpperRightInInput = InputImage.TransformToImage(UpperRightInOutput);
			PointF LowerLeft = new PointF(0, OutputImage.PixelHeight);
			PointF LowerLeftInOutput = OutputImage.TransformToSource(LowerLeft);
			PointF LowerLeftInInput = InputImage.TransformToImage(LowerLeftInOutput);

			// now determine the transformation matrix in local coordinates
			int Divider = OutputImage.ResolutionX == 2.0 * InputImage.ResolutionX ? 2 : 1;		// if the output image has twice the resolution of the input image, the target size is halved
			// Integer division drops an odd pixel, e.g. a width of 4961 with a divider of 2 gives
			// 2480.
			int TargetWidth = OutputImage.PixelWidth / Divider;
			int TargetHeight = OutputImage.PixelHeight / Divider;

			// Each element is a step in input pixels per target pixel. Example: with an input
			// width change of 2480 across a target width of 1240, m11 is 2.0; a zero target width
			// or height yields infinity or NaN here, not an exception.
			float m11 = (UpperRightInInput.X - UpperLeftInInput.X) / TargetWidth;
			float m12 = (UpperRightInInput.Y - UpperLeftInInput.Y) / TargetWidth;
			// m21 and m22 come from the left edge, so they describe how the input moves per target
			// row; a pure rotation gives values like m21 = -1, m22 = 0 at equal scale.
			float m21 = (LowerLeftInInput.X - UpperLeftInInput.X) / TargetHeight;
			float m22 = (LowerLeftInInput.Y - UpperLeftInInput.Y) / TargetHeight;

			// m12 and m21 are passed swapped on purpose: the constructor takes (m11, m12, m21,
			// m22) in the [m11 m21 dx; m12 m22 dy] layout, so the X steps per target row and
			// column land in the first matrix row.
			return new TransformationData(m11, m21, m12, m22, UpperLeftInInput.X, UpperLeftInInput.Y, TargetWidth, TargetHeight);
		}

		/// <summary>
		/// Do the transformation from an input image to a target image and write the result to a target file.
		/// </summary>
		/// <param name="inputImageFilename">The filename of the input image</param>
		/// <param name="outputImageFilename">The filename of the output image</param>
		/// <param name="fileFormat">requested format of the output image; not evaluated</param>
		/// <remarks>
		/// The image file reader will figure out by itself what the input format is.
		/// 
		/// This function just uses the transformation without testing if the image is transformed into a reasonable place.
		/// The values in width and height define the size of the output image.
		/// </remarks>
		public void TransformImage(string inputImageFilename, string outputImageFilename, string fileFormat)
		{
			// The corner order runs clockwise from upper left, and TransformToCorners receives the
			// points in that order; changing the order changes which input corner lands where.
			PointF[] corners = { TargetUpperLeft, TargetUpperRight, TargetLowerRight, TargetLowerLeft };
			// The corners are rounded to whole pixels after the transformation, so sub-pixel
			// translation is lost in the redraw.
			corners = Trafo.GetTransformedCorners(corners);
			Point[] points = DataPoolExtensions.PointFtoPoint(corners);

			// The nested using blocks dispose the transformed image and both image files even when
			// loading or saving throws.
			using (ImageFile imageFile = new ImageFile(inputImageFilename))
			{
				// Only the first page of the input file is transformed; any further pages are not
				// written to the output.
				using (BELRAVEL.Imaging.Image im = imageFile.GetImage(0).TransformToCorners(points))
				{
					using (ImageFile outputImage = new ImageFile(new[] { im }))
					{
						outputImage.Save(outputImageFilename);
					}
				}
			}
		}

		/// <summary>
		/// Transform an image from an input stream to an output stream
		/// </summary>
		/// <param name="imageBytes">the input bytes with an encoded tiff</param>
		/// <param name="outputStream">write the transformed image here as a tiff</param>
		internal void TransformImage(byte[] imageBytes, System.IO.Stream outputStream)
		{
			// Same corner order and rounding as the file-based overload, so both overloads produce
			// the same geometry from the same transformation.
			PointF[] corners = { TargetUpperLeft, TargetUpperRight, TargetLowerRight, TargetLowerLeft };
			corners = Trafo.GetTransformedCorners(corners);
			Point[] points = DataPoolExtensions.PointFtoPoint(corners);

			// The input bytes are decoded in memory; only the first page is used.
			using (ImageFile imageFile = new ImageFile(imageBytes))
			{
				using (BELRAVEL.Imaging.Image im = imageFile.GetImage(0).TransformToCorners(points))
				{
					using (ImageFile outputImage = new ImageFile(new[] { im }))
					{
						// The output is written into the caller's stream, which stays open and
						// positioned after the written data.
						outputImage.Save(outputStream);
					}
				}
			}
		}
	}
}
