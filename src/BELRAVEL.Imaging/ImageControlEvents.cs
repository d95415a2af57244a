// The transformer interface and the event types of ImageControl that the first commit does not
// hold; ImageControl raises the events and implements the interface in its Transformer class,
// whose point, metric, english and scroll conversions (called by BELRAVEL) stand here.
using System.Drawing;
using System.Windows.Forms;

namespace BELRAVEL.Imaging
{
	/// <summary>Converts lengths, sizes and rectangles between image pixels and window pixels.</summary>
	public interface ITransformer
	{
		int ToWindow(int value);
		Size ToWindow(Size size);
		Rectangle ToWindow(Rectangle pixel);
		int ToImage(int value);
		Rectangle ToImage(Rectangle pixel);

		Point WindowPixelToImagePixel(Point point);
		Rectangle WindowPixelToImagePixel(Rectangle rectangle);
		Point ImagePixelToWindowPixel(Point point);
		Rectangle ImagePixelToWindowPixel(Rectangle rectangle);
		Point ImagePixelToMetric(Point point);
		Rectangle ImagePixelToMetric(Rectangle rectangle);
		Point ImagePixelToEnglish(Point point);
		Rectangle ImagePixelToEnglish(Rectangle rectangle);
		Point MetricToImagePixel(Point point);
		Rectangle MetricToImagePixel(Rectangle rectangle);
		Point EnglishToImagePixel(Point point);
		Rectangle EnglishToImagePixel(Rectangle rectangle);
		Point ImagePixelToScrollPosition(Point point);
		void SetTransformMatrix(Graphics graphics);
	}

	public partial class ImageControl
	{
		/// <summary>
		/// The image transformer maps image pixels through zoom and offset to window pixels, the
		/// view transformer leaves them as they are. Metric and english units (of the unrotated
		/// page) map to the pixels of the image as it is shown, rotated. A scroll position is the
		/// window pixel measured from the top-left of the scroll area.
		/// </summary>
		private partial class Transformer
		{
			public Point WindowPixelToImagePixel(Point point) => image ? control.WindowToImage(point) : point;

			public Rectangle WindowPixelToImagePixel(Rectangle rectangle) => image ? control.WindowToImage(rectangle) : rectangle;

			public Point ImagePixelToWindowPixel(Point point) => image ? control.ImageToWindow(point) : point;

			public Rectangle ImagePixelToWindowPixel(Rectangle rectangle) => image ? control.ImageToWindow(rectangle) : rectangle;

			public Point ImagePixelToMetric(Point point) => control.Image == null ? point : control.Image.PixelToMetric(control.Image.TransformToOrigin(point));

			public Rectangle ImagePixelToMetric(Rectangle rectangle) => control.Image == null ? rectangle : control.Image.PixelToMetric(control.Image.TransformToOrigin(rectangle));

			public Point ImagePixelToEnglish(Point point) => control.Image == null ? point : control.Image.PixelToEnglish(control.Image.TransformToOrigin(point));

			public Rectangle ImagePixelToEnglish(Rectangle rectangle) => control.Image == null ? rectangle : control.Image.PixelToEnglish(control.Image.TransformToOrigin(rectangle));

			public Point MetricToImagePixel(Point point) => control.Image == null ? point : control.Image.TransformToRotated(control.Image.MetricToPixel(point));

			public Rectangle MetricToImagePixel(Rectangle rectangle) => control.Image == null ? rectangle : control.Image.TransformToRotated(control.Image.MetricToPixel(rectangle));

			public Point EnglishToImagePixel(Point point) => control.Image == null ? point : control.Image.TransformToRotated(control.Image.EnglishToPixel(point));

			public Rectangle EnglishToImagePixel(Rectangle rectangle) => control.Image == null ? rectangle : control.Image.TransformToRotated(control.Image.EnglishToPixel(rectangle));

			public Point ImagePixelToScrollPosition(Point point)
			{
				Point window = ImagePixelToWindowPixel(point);
				return new Point(window.X - control.AutoScrollPosition.X, window.Y - control.AutoScrollPosition.Y);
			}

			/// <summary>
			/// Sets the graphics up to draw in the pixels of this transformer's side, as OnPaint
			/// does for the PaintAfterImage handlers: image pixels at the zoom and offset of the
			/// control, or window pixels as they are.
			/// </summary>
			public void SetTransformMatrix(Graphics graphics)
			{
				graphics.PageUnit = GraphicsUnit.Pixel;
				graphics.ResetTransform();
				if (!image)
				{
					graphics.PageScale = 1f;
					return;
				}
				graphics.PageScale = control.GetZoom();
				graphics.TranslateTransform(System.Convert.ToSingle(control.Offset.Width / control.GetZoom()), System.Convert.ToSingle(control.Offset.Height / control.GetZoom()));
			}
		}
	}

	public delegate void ImageControlPaintHandler(ImageControl Control, Graphics PaintGraphics, PaintEventArgs e);

	public delegate void ImageControlStandardHandler(ImageControl Control, HandledEventHandler e);

	public delegate void ToolChangeHandler(ImageControl Control, ToolChangeEventArgs e);

	public class ToolChangeEventArgs : System.EventArgs
	{
		public ToolChangeEventArgs(object tool, bool active)
		{
			Tool = tool;
			Active = active;
		}

		public object Tool { get; }

		public bool Active { get; }
	}
}
