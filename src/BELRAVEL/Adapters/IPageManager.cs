using System.Drawing;

namespace BELRAVEL.Adapters
{
    using Point = System.Drawing.Point;
    using Rectangle = System.Drawing.Rectangle;
    /// <summary>
    /// IPageManager description.
    /// </summary>
    internal interface IPageManager : IAdapter
    {
        #region Properties
        /// <summary>
        /// Gets the brush select.
        /// </summary>
        /// <value>The brush select.</value>
        Brush BrushSelect { get; }

        /// <summary>
        /// Gets the brush selected.
        /// </summary>
        /// <value>The brush selected.</value>
        Brush BrushSelected { get; }

        /// <summary>
        /// Gets the brush data types.
        /// </summary>
        /// <value>The brush data types.</value>
        Brush BrushDataTypes { get; }

        /// <summary>
        /// Gets the controller.
        /// </summary>
        /// <value>The controller.</value>
        IController Controller { get; }

        /// <summary>
        /// Gets the BELRAVEL control.
        /// </summary>
        /// <value>The BELRAVEL control.</value>
        BELRAVELControl BELRAVELControl { get; }

        /// <summary>
        /// Gets the image control.
        /// </summary>
        /// <value>The image control.</value>
        Imaging.ImageControl ImageControl { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Forms to image.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        Point FormToImage(Point point);

        /// <summary>
        /// Documents to window.
        /// </summary>
        /// <param name="box">The box.</param>
        /// <returns></returns>
        Rectangle DocumentToWindow(Rectangle box);

        /// <summary>
        /// Updates the rectangle.
        /// </summary>
        /// <param name="rect">The rect.</param>
        void UpdateRectangle(Rectangle rect);
        #endregion
    }
}
