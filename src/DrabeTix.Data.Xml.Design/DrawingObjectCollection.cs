using System.Collections.Generic;
using BELRAVEL;
using BELRAVEL.Imaging;
using System.Windows.Forms;
using System.Drawing;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// A typesafe <c><see cref="List"/>generic</c> of <c>IDrawingObject</c>s.
    /// </summary>
    class DrawingObjectCollection : List<IDrawingObject>, ISupportDocumentDataSource, ISupportColorSchema
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <c>DrawingObjectCollection</c> class.
        /// </summary>
        /// <param name="belravelControl">The <c>BELRAVELControl</c> that supplies access to <c>ImageControl</c>.</param>
        public DrawingObjectCollection(BELRAVELControl belravelControl)
        {
            this.belravelControl = belravelControl;
            // The handler is never removed here, so the control keeps this collection alive for as
            // long as the control lives.
            this.belravelControl.ImageControl.PaintAfterImage += new ImageControlPaintHandler(ImageControl_PaintAfterImage);
        }
        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Raises the <c>OnPaint</c> method of all drawing objects.
        /// </summary>
        /// <param name="control">The <c>ImageControl</c> instance.</param>
        /// <param name="paintGraphics">The <c>Graphics</c> instance.</param>
        /// <param name="e">The <c>PaintEventArgs</c>.</param>
        private void ImageControl_PaintAfterImage(BELRAVEL.Imaging.ImageControl control, System.Drawing.Graphics paintGraphics, System.Windows.Forms.PaintEventArgs e)
        {
            OnPaint(control, paintGraphics, e);
        }
        #endregion

        #region Public Virtual Methods

        /// <summary>
        /// Called if the belravel needs painting.
        /// </summary>
        /// <param name="control">The image control.</param>
        /// <param name="paintGraphics">The draw grphics.</param>
        /// <param name="e">The event arguments.</param>
        protected virtual void OnPaint(ImageControl control, Graphics paintGraphics, PaintEventArgs e)
        {
            if (dataSource == null)
            {
                return;
            }

            // Without a current image there is nothing to paint on, so no object is asked to
            // paint.
            if (dataSource.ImageBindingSource.Current == null)
            {
                return;
            }

            foreach (IDrawingObject drawObj in this)
            {
                // Objects are painted only when a colour scheme is set, because field boxes read
                // all their colours from it.
                if (colors != null)
                {
                    drawObj.OnPaint(control, paintGraphics, e, dataSource, colors);
                }
            }
        }

        #endregion

        #region ISupportDocumentDataSource Members

        /// <summary>
        /// Gets or sets the document data source.
        /// </summary>
        /// <value></value>
        public IDocumentDataSource DocumentDataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                dataSource = value;
            }
        }
        #endregion

        #region ISupportColorSchema Members

        public IColorSchema ColorSchema
        {
            get { return this.colors; }
            set { this.colors = value; }
        }

        #endregion

        #region Fields
        BELRAVELControl belravelControl;
        IDocumentDataSource dataSource;
        IColorSchema colors;
        #endregion
    }
}
