// Stand-in for RecoStar's PImageWorkItem, the OCR engine's image work item (the engine is
// native code that no registry serves). It holds the pixel size and resolution of an image and
// the affine mapping from its pixels to the source image it was made from (identity for a
// scanned source; a rotation or scaling for an image the engine's imaging made of it).
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RecoStar
{
	public class PImageWorkItem
	{
		readonly Matrix toSource;

		public PImageWorkItem(int pixelWidth, int pixelHeight, double resolutionX)
			: this(pixelWidth, pixelHeight, resolutionX, new Matrix())
		{
		}

		/// <param name="toSource">Maps a pixel of this image to the source image's coordinates.</param>
		public PImageWorkItem(int pixelWidth, int pixelHeight, double resolutionX, Matrix toSource)
		{
			PixelWidth = pixelWidth;
			PixelHeight = pixelHeight;
			ResolutionX = resolutionX;
			this.toSource = toSource;
		}

		public int PixelWidth { get; private set; }
		public int PixelHeight { get; private set; }
		public double ResolutionX { get; private set; }

		/// <summary>A pixel of this image in source coordinates.</summary>
		public PointF TransformToSource(PointF imagePoint)
		{
			PointF[] p = { imagePoint };
			toSource.TransformPoints(p);
			return p[0];
		}

		/// <summary>A point in source coordinates as a pixel of this image.</summary>
		public PointF TransformToImage(PointF sourcePoint)
		{
			PointF[] p = { sourcePoint };
			using (Matrix toImage = toSource.Clone())
			{
				toImage.Invert();
				toImage.TransformPoints(p);
			}
			return p[0];
		}
	}
}
