namespace Lorvidex.Services
{
    /// <summary>
    /// Each command is created once and never replaced, so handlers bound to it stay valid for the
    /// service lifetime.
    /// </summary>
    public class ImageControlService
    {
        /// <summary>
        /// Occurs, if an active image should be zoomed in.
        /// </summary>
        public ImageControlServiceCommand ZoomIn { get; private set; }
        /// <summary>
        /// Occurs, if an active image should be zoomed out.
        /// </summary>
        public ImageControlServiceCommand ZoomOut { get; private set; }
        /// <summary>
        /// Occurs, if an active image should be zoomed, so that its width will fit in the image control.
        /// </summary>
        public ImageControlServiceCommand FitToWidth { get; private set; }
        /// <summary>
        /// Occurs, if an active image should be zoomed, so that its height will fit in the image control.
        /// </summary>
        public ImageControlServiceCommand FitToHeight { get; private set; }
        /// <summary>
        /// Occurs, if an active image should be zoomed, so that its width or height will fit in the image control.
        /// </summary>
        public ImageControlServiceCommand FitToWindow { get; private set; }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        public ImageControlService()
        {
            ZoomIn = new ImageControlServiceCommand();
            ZoomOut = new ImageControlServiceCommand();
            FitToWidth = new ImageControlServiceCommand();
            FitToHeight = new ImageControlServiceCommand();
            FitToWindow = new ImageControlServiceCommand();
        }
    }
}
