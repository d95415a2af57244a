using System.Runtime.InteropServices;

namespace BELRAVEL
{
	/// <summary>
	/// ITransformer description
	/// </summary>
	[ComVisible(true), Guid("2117A657-E0E6-4af1-BF06-CBE7BB35B9DA")]
	public interface ITransformer
	{
		#region Methods

		/// <summary>
		/// Windows the pixel to image pixel.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns></returns>
        [DispId(1)]
        IPoint WindowPixelToImagePixel(IPoint point);

		/// <summary>
		/// Windows the rectangle to image rectangle.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		/// <returns></returns>
        [DispId(2)]
        IRectangle WindowRectangleToImageRectangle(IRectangle rectangle);

		/// <summary>
		/// Images the pixel to window pixel.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns></returns>
        [DispId(3)]
        IPoint ImagePixelToWindowPixel(IPoint point);

		/// <summary>
		/// Images the rectangle to window rectangle.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		/// <returns></returns>
        [DispId(4)]
        IRectangle ImageRectangleToWindowRectangle(IRectangle rectangle);

		/// <summary>
		/// Images the pixel to metric.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns></returns>
        [DispId(5)]
        IPoint ImagePixelToMetric(IPoint point);

		/// <summary>
		/// Images the rectangle to metric.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		/// <returns></returns>
        [DispId(6)]
        IRectangle ImageRectangleToMetric(IRectangle rectangle);

		/// <summary>
		/// Images the pixel to english.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns></returns>
        [DispId(7)]
        IPoint ImagePixelToEnglish(IPoint point);

		/// <summary>
		/// Images the rectangle to english.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		/// <returns></returns>
        [DispId(8)]
        IRectangle ImageRectangleToEnglish(IRectangle rectangle);

		/// <summary>
		/// Metrics to image pixel.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns></returns>
        [DispId(9)]
        IPoint MetricToImagePixel(IPoint point);

		/// <summary>
		/// Metrics to image rectangle.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		/// <returns></returns>
        [DispId(10)]
        IRectangle MetricToImageRectangle(IRectangle rectangle);

		/// <summary>
		/// Englishes to image pixel.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns></returns>
        [DispId(11)]
        IPoint EnglishToImagePixel(IPoint point);

		/// <summary>
		/// Englishes to image rectangle.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		/// <returns></returns>
        [DispId(12)]
        IRectangle EnglishToImageRectangle(IRectangle rectangle);

		/// <summary>
		/// Images the pixel to scroll position.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns></returns>
        [DispId(13)]
        IPoint ImagePixelToScrollPosition(IPoint point);
		#endregion Methods
	}
}
