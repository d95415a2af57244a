using System;
using System.Drawing;
using System.Windows.Forms;
using BELRAVEL.Imaging;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// Represents a draw box for a field on an <c>ImageControl</c>.
    /// </summary>
    class FieldDrawingBox : DrawingBox
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <c>FieldDrawingBox</c> class.
        /// </summary>
        public FieldDrawingBox(FieldBindingProxy field)
        {
            this.field = field;
        }

        #endregion

        #region Public Virtual Methods

        /// <summary>
        /// Draws the zone on an image, if <see cref="ImageIndex"/> equals to the image index of the currently active image.
        /// </summary>
        /// <param name="control">The image control.</param>
        /// <param name="paintGraphics">The graphics.</param>
        /// <param name="e">The <c>PaintEventArgs</c>.</param>
        public override void OnPaint(ImageControl control, Graphics paintGraphics, PaintEventArgs e, IDocumentDataSource dataSource, IColorSchema colors)
        {
            int currentIndex = dataSource.ImageBindingSource.Position;

            if (ImageIndex < 0 || currentIndex != ImageIndex)
            {     //Don't do anything if image index is not valid, or not this images index
                return;
            }

            if (IsZoneEmpty(Zone))
            {   //Nothing if rect is empty
                return;
            }

            // The transform matrix is set on the graphics before the zone is converted, so drawing
            // uses the control's view transform.
            control.ImageTransformer.SetTransformMatrix(paintGraphics);

            //Default display these Metrics as solid rect
            float penWidth = 1.0f;
            // The active field is matched by Equals against the proxy this box was built for.
            bool isActivated = (dataSource.FieldBindingSource.Current != null
                                && dataSource.FieldBindingSource.Current.Equals(field));
            Color bgColor = colors.InactiveFieldOnImage;
            if (isActivated)
            {
                // The active field uses the same pen width as inactive ones; only the colours
                // differ.
                penWidth = 1.0f;
            }

            if (isActivated)
            {
                bgColor = colors.ActiveFieldOnImage;
            }

            Color borderColor = colors.InactiveFieldBorderOnImage;

            if (isActivated)
            {
                borderColor = colors.ActiveFieldBorderOnImage;
            }

            Brush drawBrush = new SolidBrush(Color.FromArgb(colors.AlphaForFieldsOnImage, bgColor));
            Pen borderPen = new Pen(borderColor, penWidth);

            //Get actual image rect
            Rectangle actualRect = control.ImageTransformer.MetricToImagePixel(Zone);
            // The rectangle is padded by 10 units on each side, so the highlight extends 20 units
            // past the zone in each direction.
            actualRect.Inflate(10, 10);
            paintGraphics.FillRectangle(drawBrush, actualRect);
            paintGraphics.DrawRectangle(borderPen, actualRect);

            // The brush and pen are created on every paint and released here.
            drawBrush.Dispose();
            borderPen.Dispose();
        }
        #endregion

        #region Private Properties
        private FieldBindingProxy field;
        #endregion
    }
}
