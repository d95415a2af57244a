namespace Nordaza.Clients.ViewControls
{
	using System.Drawing;

	/// <summary>
	/// Interface used for objects that can be displayed through AxisView-control (scale image, draw web-page, etc.)
	/// </summary>
	public interface IDisplayPage
	{
		/// <summary>
		/// A value between 0.0 and 1.0 representing the zooming-value of the image being displayed.
		/// </summary>
		double ScaleFactor
		{
			// The setter lets the viewer push the current zoom into the page so both agree on one
			// value.
			get;
			set;
		}

		/// <summary>
		/// Renders the image.
		/// </summary>
		/// <param name="g">Graphics object used for displaying the image.</param>
		/// <param name="scale">Value indicating the image size relatively to the original size given by PageImage.OriginalSize.</param>
		/// <param name="angle">Rotation angle from 0 to 359 (in degree).</param>
		/// <param name="clipRectangle">Bounds of region, which contains the image being displayed.</param>
		void DisplayPage(Graphics g, double scale, int angle, Rectangle clipRectangle);

		/// <summary>
		/// Size of the image without any zooming.
		/// </summary>
		Size OriginalSize
		{
			// Fit modes compute their scale from this unzoomed size.
			get;
		}
	}
}
