using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using BELRAVEL.Imaging;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// Represents a draw box on an <c>ImageControl</c>.
    /// </summary>
    [DefaultBindingProperty("Zone")]
    class DrawingBox : IDrawingObject, IBindableComponent
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <c>DrawingBox</c> class.
        /// </summary>
        public DrawingBox()
        {
            // A collection bound to this object lets Zone be data-bound like a property of a
            // control.
            this.bindings = new ControlBindingsCollection(this);
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Gets or sets the draw zone in Metric units.
        /// </summary>
        public Rectangle Zone
        {
            get { return zone; }
            set { zone = value; }
        }

        /// <summary>
        /// Gets or sets the index of the image, for which the draw zone is valid.
        /// </summary>
        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Checks, wheter zone is empty or not.
        /// </summary>
        /// <param name="box">The box.</param>
        /// <returns>
        /// Returns <c>true</c>, if <paramref name="box"/> is empty, <c>false</c> otherwise.
        /// </returns>
        public bool IsZoneEmpty(Rectangle box)
        {
            // Right is Left + Width, so with a width of 0 this test means an empty size at x = 0;
            // the top edge is not checked.
            return (box.Width == 0 && box.Height == 0
                && box.Left == 0 && box.Right == 0);
        }
        #endregion

        #region Public Virtual Methods

        /// <summary>
        /// Draws the zone on an image, if <see cref="ImageIndex"/> equals to the image index of the currently active image.
        /// </summary>
        /// <param name="control">The image control.</param>
        /// <param name="paintGraphics">The graphics.</param>
        /// <param name="e">The <c>PaintEventArgs</c>.</param>
        public virtual void OnPaint(ImageControl control, Graphics paintGraphics, PaintEventArgs e, IDocumentDataSource dataSource, IColorSchema colors)
        {
            int currentIndex = dataSource.ImageBindingSource.Position;

            // The box draws only on the image it belongs to; the default index of -1 hides it
            // until an index is set.
            if (imageIndex < 0 || currentIndex != imageIndex)
            {     //Don't do anything if image index is not valid, or not this images index
                return;
            }

            if (IsZoneEmpty(Zone))
            {   //Nothing if rect is empty
                return;
            }

            //Default display these Metrics as solid rect
            Brush drawBrush = new SolidBrush(Color.FromArgb(40,Color.Yellow));   //alpha 40: rather lazily determined value... zero would be perfect...

            //Get actual image rect
            Rectangle actualRect = control.ImageTransformer.MetricToImagePixel(Zone);

            // The brush is never disposed, so each paint leaves a GDI brush to the finaliser.
            paintGraphics.FillRectangle(drawBrush, actualRect);
        }
        #endregion


        #region IBindableComponent Members

        BindingContext IBindableComponent.BindingContext
        {
            get
            {
                return this.bindingContext;
            }
            set
            {
                this.bindingContext = value;
            }
        }

        /// <summary>
        /// Gets the collection of data-binding objects for this <see cref="IBindableComponent"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Data")]
        public ControlBindingsCollection DataBindings
        {
            get
            {
                return this.bindings;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Occurs when this object is being disposed.
        /// </summary>
        public event EventHandler Disposed;
        #endregion

        #region IComponent Members

        /// <summary>
        /// This keeps the Site property out of data-binding property lists.
        /// </summary>
        [ListBindable(false)]
        ISite IComponent.Site
        {
            get
            {
                return site;
            }
            set
            {
                this.site = value;
            }
        }


        #endregion

        #region IDisposable Members


        void IDisposable.Dispose()
        {
            // Disposing only raises the event; the box holds no resources of its own to release.
            if (Disposed != null)
            {
                Disposed(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Fields

        private ISite site;
        private ControlBindingsCollection bindings;
        private BindingContext bindingContext = new BindingContext();
        /// <summary>
        /// These defaults, an empty zone and index -1, mean a new box never draws anything.
        /// </summary>
        private Rectangle zone = Rectangle.Empty;
        private int imageIndex = -1;

        #endregion
    }
}
