// Stand-in for XGraphics of the imaging library's drawing face (the namespace the client library's
// imaging utilities give it), which no registry serves: draws a part of an XImage into a rectangle
// of a Graphics, bitonal images smoothed to grey when asked. Only the members the views call.
namespace Nordaza.Clients.CommonLibrary.ImagingUtils
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using XImaging;

	public class XGraphics : IDisposable
	{
		private readonly Graphics m_graphics;

		public XGraphics(Graphics graphics)
		{
			m_graphics = graphics;
		}

		/// <summary>Whether a bitonal image is scaled with smoothing (grey levels) instead of picking pixels.</summary>
		public bool ScaleBinaryToGray { get; set; }

		/// <summary>Draws the source rectangle of the image (in image pixels) into the destination rectangle.</summary>
		public void Draw(XImage image, Rectangle destination, Rectangle source)
		{
			bool smooth = image.BitsPerSample > 1 || ScaleBinaryToGray;
			InterpolationMode before = m_graphics.InterpolationMode;
			m_graphics.InterpolationMode = smooth ? InterpolationMode.HighQualityBicubic : InterpolationMode.NearestNeighbor;
			m_graphics.DrawImage(image.Bitmap, destination, source, GraphicsUnit.Pixel);
			m_graphics.InterpolationMode = before;
		}

		public void Dispose()
		{
		}
	}
}
