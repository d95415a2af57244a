/*
 * Adapts the imaging layer's coordinate transformer to the COM-facing ITransformer. Each method
 * unwraps the incoming COM point or rectangle to its System.Drawing value, calls the matching
 * conversion on the wrapped transformer, and wraps the result in a new COM object. BELRAVELControl
 * builds one instance over the image transformer and one over the view transformer.
 */
using System.Drawing;


namespace BELRAVEL {
    public class Transformer : ITransformer {
        /// <summary>
        /// Not null-checked; if it is null, every method throws on its first call.
        /// </summary>
        private readonly Imaging.ITransformer transformer;

        public Transformer(Imaging.ITransformer transformer) {
            this.transformer = transformer;
        }

        #region ITransformer-Member

        /// <summary>
        /// Point and Rectangle here are the BELRAVEL COM wrappers, not the System.Drawing types.
        /// </summary>
        public IPoint WindowPixelToImagePixel(IPoint point) => new Point(transformer.WindowPixelToImagePixel(point.DrawingPoint));

        /// <summary>
        /// Rectangle methods pass DrawingRectangle to the conversion with the same point-based
        /// name, so the whole rectangle goes through one call.
        /// </summary>
        public IRectangle WindowRectangleToImageRectangle(IRectangle rectangle) => new Rectangle(transformer.WindowPixelToImagePixel(rectangle.DrawingRectangle));

        public IPoint ImagePixelToWindowPixel(IPoint point) => new Point(transformer.ImagePixelToWindowPixel(point.DrawingPoint));

        public IRectangle ImageRectangleToWindowRectangle(IRectangle rectangle) => new Rectangle(transformer.ImagePixelToWindowPixel(rectangle.DrawingRectangle));

        public IPoint ImagePixelToMetric(IPoint point) => new Point(transformer.ImagePixelToMetric(point.DrawingPoint));

        public IRectangle ImageRectangleToMetric(IRectangle rectangle) => new Rectangle(transformer.ImagePixelToMetric(rectangle.DrawingRectangle));

        public IPoint ImagePixelToEnglish(IPoint point) => new Point(transformer.ImagePixelToEnglish(point.DrawingPoint));

        public IRectangle ImageRectangleToEnglish(IRectangle rectangle) => new Rectangle(transformer.ImagePixelToEnglish(rectangle.DrawingRectangle));

        public IPoint MetricToImagePixel(IPoint point) => new Point(transformer.MetricToImagePixel(point.DrawingPoint));

        public IRectangle MetricToImageRectangle(IRectangle rectangle) => new Rectangle(transformer.MetricToImagePixel(rectangle.DrawingRectangle));

        public IPoint EnglishToImagePixel(IPoint point) => new Point(transformer.EnglishToImagePixel(point.DrawingPoint));

        public IRectangle EnglishToImageRectangle(IRectangle rectangle) => new Rectangle(transformer.EnglishToImagePixel(rectangle.DrawingRectangle));

        /// <summary>
        /// Scroll conversion is the only one with neither a rectangle form nor an inverse here.
        /// </summary>
        public IPoint ImagePixelToScrollPosition(IPoint point) => new Point(transformer.ImagePixelToScrollPosition(point.DrawingPoint));
        #endregion
    }
}
