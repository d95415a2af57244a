using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using BELRAVEL.Exceptions;
using BELRAVEL.Imaging;
using BELRAVEL.Data.Xml;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Event;

namespace BELRAVEL.Adapters
{
    using Point = System.Drawing.Point;
    using Rectangle = System.Drawing.Rectangle;
    /// <summary>
    /// Provides the base class for all adapters, controlling the BELRAVEL and displaying hits and sum style
    /// symbols
    /// </summary>
    internal abstract class AdapterBase: IPageManager, IAdapter, IDisposable
    {
        #region Protected Members

        /// <summary>
        /// The controller instance
        /// </summary>
        protected IController controller;

        /// <summary>
        /// The BELRAVELCtrl user control holding the image manager and reference 
        /// to the document and configuration
        /// </summary>
        protected BELRAVELControl scecontrol;

        /// <summary>
        /// The image user control holding the image
        /// </summary>
        protected ImageControl imagecontrol;

        /// <summary>
        /// The internal navigator
        /// </summary>
        protected Navigator navigator = new Navigator();

        /// <summary>
        /// Called to get all data type values of a specified page and a given set of data types
        /// </summary>
        /// <param name="page">The page</param>
        /// <param name="dataTypes">A set of data types</param>
        /// <returns>Returns a list with all data type values</returns>
        public abstract string[] GetDataTypeValues(IPage page, IDataType[] dataTypes);

        /// <summary>
        /// Called to format a text according to the specified field
        /// </summary>
        /// <param name="text">The text</param>
        /// <param name="field">The field</param>
        /// <returns>Returns the formated text</returns>
        public abstract string FormatText(string text, IField field);

        #endregion

        #region Properties

        /// <summary>
        /// Provides the transparency factor
        /// </summary>
        private int opacity = 60;

        /// <summary>
        /// Privides the data type color
        /// </summary>
        private Color colorDataType;

        /// <summary>
        /// Provides the selected color
        /// </summary>
        private Color colorSelected;

        /// <summary>
        /// Provides the select color
        /// </summary>
        private Color colorSelect;

        /// <summary>
        /// Provides the text order style
        /// </summary>
        private TextOrderStyle textOrderStyle = TextOrderStyle.ClickOrder;

        /// <summary>
        /// Provides the mouse gestures
        /// </summary>
        private MouseGestures mouseGestures = MouseGestures.Standard;

        /// <summary>
        /// Provides the maximum space allowed in a line between two words in pixel
        /// </summary>
        private int toleranceWordSpace = 500;

        /// <summary>
        /// Provides the vertical space allowed insize a line between two words in pixel
        /// </summary>
        public int LineSpaceTolerance { get; set; } = 30;

        /// <summary>
        /// Provides the box borders in pixel
        /// </summary>
        private int boxBorder = 6;

        /// <summary>
        /// Provides the page
        /// </summary>
        private Page activePage;

        /// <summary>
        /// Provides the field
        /// </summary>
        private IField activeField;

        /// <summary>
        /// Provides the auto editor mode
        /// </summary>
        private bool autoEditMode = true;

        /// <summary>
        /// Provides the editor font
        /// </summary>
        public Font EditorFont { get; set; } = BELRAVEL.GUI.Drawing.Font.Message;

        /// <summary>
        /// Provides the distance to the cursor
        /// </summary>
        private Size editorDistanceToCursor = new Size( 10, 20 );

        /// <summary>
        /// Indicates, if the text must be formated or not
        /// </summary>
        public bool FormatEditText { get; set; } = true;

        /// <summary>
        /// Indicates if the jump to the selected data type is enable or not
        /// </summary>
        public bool JumpToSelectedDataType { get; set; } = true;

        /// <summary>
        /// Indiates the start point of the mouse move gesture in the adapters
        /// </summary>
        private int startPAWAfterMouseMove = 5;

        /// <summary>
        /// Indicates if the automatic selection of text when the cursor moves to the end of a line
        /// is enabled or not
        /// </summary>
        public bool EnableTextSelection { get; set; } = true;

        #endregion

        /// <summary>
        /// Creates a new instance of the <see cref="AdapterBase" /> class.
        /// </summary>
        /// <param name="controller">The controller instance</param>
        /// <param name="scecontrol">The BELRAVEL control</param>
        /// <param name="imagecontrol">The image control</param>
        public AdapterBase(IController controller, BELRAVELControl scecontrol, ImageControl imagecontrol)
        {
            // The image control is dereferenced at once and must not be null. Subclasses draw by
            // overriding OnDrawing and supply the data type values and text formatting.
            this.controller = controller;
            this.scecontrol = scecontrol;
            this.imagecontrol = imagecontrol;

            // Attach the painter handlers
            this.imagecontrol.PaintAfterImage += new ImageControlPaintHandler(imagecontrol_PaintAfterImage);
        }

        /// <summary>
        /// Dispose the symbol editor
        /// </summary>
        public void Dispose()
        {
            if (imagecontrol != null)
                imagecontrol.PaintAfterImage -= new ImageControlPaintHandler(imagecontrol_PaintAfterImage);

            if (brushDataType != null) brushDataType.Dispose();
            if (brushSelected != null) brushSelected.Dispose();
            if (brushSelect != null) brushSelect.Dispose();
            brushDataType = null;
            brushSelected = null;
            brushSelect = null;
        }

        /// <summary>
        /// The after image painter
        /// </summary>
        /// <param name="Control">The image control, which is painted.</param>
        /// <param name="PaintGraphics">The graphics object for the paint</param>
        /// <param name="e">The paint event arguments.</param>
        private void imagecontrol_PaintAfterImage(ImageControl Control, System.Drawing.Graphics PaintGraphics, System.Windows.Forms.PaintEventArgs e)
        {
            // Runs after the image is painted, so symbol boxes are drawn over the page.
            OnDrawing(PaintGraphics, e);
        }

        /// <summary>
        /// Called if the adapter should draw the symbols.
        /// </summary>
        /// <param name="paintGraphics">The graphics object</param>
        /// <param name="e">The paint event arguments.</param>
        protected virtual void OnDrawing(Graphics paintGraphics, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Called if the opacity has change
        /// </summary>
        protected virtual void OnOpacityChanged()
        {
            // Opacity is baked into all three brushes, so all three caches are reset.
            OnDataTypeColorChanged();
            OnSelectedColorChanged();
            OnSelectColorChanged();
        }

        /// <summary>
        /// Called if the color for the data type has changed
        /// </summary>
        protected virtual void OnDataTypeColorChanged()
        {
            // The next BrushDataTypes read rebuilds the brush with the current color and opacity.
            brushDataType = null;
        }

        /// <summary>
        /// Called if the color for the selected symbols changed
        /// </summary>
        protected virtual void OnSelectedColorChanged()
        {
            brushSelected = null;
        }

        /// <summary>
        /// Called if the color for the actual select symbol
        /// </summary>
        protected virtual void OnSelectColorChanged()
        {
            brushSelect = null;
        }

        /// <summary>
        /// Called if the text order style has changed
        /// </summary>
        protected virtual void OnTextOrderStyleChanged()
        {
        }

        /// <summary>
        /// Called if the mouse gesture id has changed
        /// </summary>
        protected virtual void OnMouseGestureChanged()
        {
        }

        /// <summary>
        /// Called if the box border (margin) has changed
        /// </summary>
        protected virtual void OnBoxBorderChanged()
        {
        }

        /// <summary>
        /// Called if the active page has changed
        /// </summary>
        protected virtual void OnActivePageChanged()
        {
            // The checks run in this order so Data is tested for null before its length. A null
            // page or empty image bytes clears the image control instead of loading.
            if (activePage != null && activePage.Image.Data.Data != null && activePage.Image.Data.Data.Length != 0)
            {
                // Load the image
                imagecontrol.Image = new BELRAVEL.Imaging.Image(activePage.Image.Data.Data);
            }
            else
            {
                imagecontrol.Image = null;
            }
        }

        /// <summary>
        /// Called if the active field has changed
        /// </summary>
        protected virtual void OnActiveFieldChanged()
        {
        }

        /// <summary>
        /// Transform a control point to pixel
        /// </summary>
        /// <param name="point"> The point to transform </param> 
        /// <returns>
        /// The transformed point in the actual position
        /// </returns>
        public Point FormToImage(Point point)
        {
            // Without an image, the input point is returned as given. Otherwise it goes window, to
            // image pixel, to unrotated origin, to metric units.
            if (Image == null || imagecontrol == null)
                return point;
            //Transform the form coordinates to image coordinates
            Point ip = imagecontrol.WindowToImage(point);

            //Transform the image coordinates
            Point op = Image.TransformToOrigin(ip);

            //Reuse the point
            ip = Image.PixelToMetric(op);

            return ip;
        }

        /// <summary>
        /// Update rectangle
        /// </summary>
        /// <param name="rect"> The rectangle to update</param>
        public void UpdateRectangle(Rectangle rect)
        {
            if (Image == null || imagecontrol == null)
                return;

            // Set an offsett, because the brackets are smaller as the outer marking rectangle
            // and we must handle the width of the pen.
            rect = imagecontrol.ImageTransformer.MetricToImagePixel(rect);
            // The invalidated area must cover the border and the pen. With the default border of
            // 6, each side grows by 11, so a 100x40 pixel box becomes 122x62.
            rect.Inflate(boxBorder + 5, boxBorder + 5);

            // Transform the rectangle to the window
            Rectangle r = imagecontrol.ImageTransformer.ImagePixelToWindowPixel(rect);

            // Update the rectangle
            imagecontrol.Invalidate(r);
        }

        /// <summary>
        /// Transform a rectangle in intern coordinates to an given rectangle in protocol coordinates
        /// </summary>
        /// <param name="box"> The rectangle to transform it in an image coordinates </param>
        /// <returns> A rectangle in image coordinates </returns>
        public Rectangle DocumentToWindow(Rectangle box)
        {
            // The result is in rotated image pixels; no window transform is applied here.
            if (Image == null)
                return box;
            // Transform the metric document rectangle to pixel display one
            Rectangle rll = Image.MetricToPixel(box);

            // Transform the pixel image rectangle to the rotated one
            rll = Image.TransformToRotated(rll);

            return rll;
        }

        /// <summary>
        /// Provides access to the controller instance of this adapter
        /// </summary>
        /// <value>
        /// A controller object
        /// </value>
        public IController Controller
        {
            get { return controller; }
        }

        /// <summary>
        /// Provides access to the control control instance of this adapter
        /// </summary>
        /// <value>
        /// A control object
        /// </value>
        public BELRAVELControl BELRAVELControl
        {
            get { return scecontrol; }
        }

        /// <summary>
        /// Provides access to the image control instance of this adapter
        /// </summary>
        /// <value>
        /// A image control object
        /// </value>
        public ImageControl ImageControl
        {
            get { return imagecontrol; }
        }

        #region Brushes

        /// <summary>
        /// Provides the brush objects for the select, selected and data type symbols
        /// </summary>
        private System.Drawing.Brush brushDataType;

        /// <summary>
        /// Provides the brush object for the select symbol
        /// </summary>
        private System.Drawing.Brush brushSelected;

        /// <summary>
        /// Provides the brush object for the select symbol
        /// </summary>
        private System.Drawing.Brush brushSelect;

        /// <summary>
        /// Provides a brush object for the current select symbol
        /// </summary>
        /// <value>
        /// A brush object
        /// </value>
        public System.Drawing.Brush BrushSelect
        {
            get
            {
                if (brushSelect == null)
                {
                    // The alpha comes from opacity and the color's own alpha is ignored. With
                    // opacity 60 and red, the result is ARGB(60, 255, 0, 0). An unset color is all
                    // zeros, so it gives translucent black.
                    Color clrsel = Color.FromArgb(opacity, colorSelect.R, colorSelect.G, colorSelect.B);

                    brushSelect = new SolidBrush(clrsel);
                }

                return brushSelect;
            }
        }

        /// <summary>
        /// Provides a brush object for the selected symbols
        /// </summary>
        /// <value>
        /// A brush object
        /// </value>
        public System.Drawing.Brush BrushSelected
        {
            get
            {
                if (brushSelected == null)
                {
                    Color clrsel = Color.FromArgb(opacity, colorSelected.R, colorSelected.G, colorSelected.B);

                    brushSelected = new SolidBrush(clrsel);
                }

                return brushSelected;
            }
        }

        /// <summary>
        /// Provides a brush object for the unselected symbols
        /// </summary>
        /// <value>
        /// A brush object
        /// </value>
        public System.Drawing.Brush BrushDataTypes
        {
            get
            {
                if (brushDataType == null)
                {
                    Color clrsel = Color.FromArgb(opacity, colorDataType.R, colorDataType.G, colorDataType.B);

                    brushDataType = new SolidBrush(clrsel);
                }

                return brushDataType;
            }
        }

        #endregion

        #region IAdapter Member

        /// <summary>
        /// Get or set the opacity defines the transparence of the colored symbol box.
        /// </summary>
        /// <value>
        /// The opacity of the colored symbol box
        /// </value>
        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                // The range matches the alpha byte of Color.FromArgb. An out-of-range value throws
                // before any state changes.
                if (value < 0 || value > 255)
                {
                    throw new ValueOutOfRangeException("Opacity", value, "0..255");
                }
                opacity = value;
                OnOpacityChanged();
            }
        }

        /// <summary>
        /// Get or set the color for the rest symbol boxes
        /// </summary>
        /// <value>
        /// The color of the rest symbol boxes
        /// </value>
        public Color DataTypeColor
        {
            get
            {
                return colorDataType;
            }
            set
            {
                // There is no equality check, so every assignment discards the cached brush.
                colorDataType = value;
                OnDataTypeColorChanged();
            }
        }

        /// <summary>
        /// Get or set the color for the selected symbol boxes
        /// </summary>
        /// <value> The color of the selected symbol boxes </value>
        public Color SelectedColor
        {
            get
            {
                return colorSelected;
            }
            set
            {
                colorSelected = value;
                OnSelectedColorChanged();
            }
        }

        /// <summary>
        /// Get or set the color of the current editable symbol box
        /// </summary>
        /// <value> The color of the current editable symbol box </value>
        public Color SelectColor
        {
            get
            {
                return colorSelect;
            }
            set
            {
                colorSelect = value;
                OnSelectColorChanged();
            }
        }

        /// <summary>
        /// Provide access to the current navigator instance for the source image
        /// </summary>
        /// <value>
        /// The current navigator
        /// </value>
        public INavigator Navigator
        {
            // Created with the adapter and never replaced, so callers may keep the reference.
            get { return navigator; }
        }

        /// <summary>
        /// Get or set how the text order should be precessed
        /// </summary>
        /// <value> The current text order style </value>
        public TextOrderStyle TextOrder
        {
            get
            {
                return textOrderStyle;
            }
            set
            {
                textOrderStyle = value;

                OnTextOrderStyleChanged();
            }
        }

        /// <summary>
        /// Specifies the mouse gestures, which are used by this adapter
        /// </summary>
        /// <value> The mouse gesture system, mask of the trigger buttons the are used </value>
        public MouseGestures MouseGestures
        {
            get { return mouseGestures; }
            set
            {
                mouseGestures = value;
                OnMouseGestureChanged();
            }
        }

        /// <summary>
        /// Maximum difference in pixel of two words of the same line. If this difference is bigger, a space character
        /// will be put in.
        /// </summary>
        /// <value>
        /// The value in pixel, which is allowed between to words without putting a space character 
        /// </value>
        public int WordSpaceTolerance
        {
            get { return toleranceWordSpace; }
            // There is no range check; the default is 500.
            set { toleranceWordSpace = value; }
        }

        /// <summary>
        /// Specifie the number of pixels used to enlarge the of a symbol box.
        /// </summary>
        /// <value>
        /// The number of pixels allowed to enlarge the symbol empty symbol box data type.
        /// </value>
        public int BoxBorder
        {
            get { return boxBorder; }
            set
            {
                // Besides the hook, the border also widens the area that UpdateRectangle
                // invalidates.
                boxBorder = value;
                OnBoxBorderChanged();
            }
        }

        /// <summary>
        /// Get or set the active page of the document
        /// </summary>
        /// <value> The page currently selected </value>
        public Page ActivePage
        {
            get { return activePage; }
            set
            {
                // There is no equality check, so assigning the same page creates a new Image from
                // its bytes again.
                activePage = value;
                OnActivePageChanged();
            }
        }

        /// <summary>
        /// Get or set the current field, which is activated
        /// </summary>
        /// <value> The current field, which is activated by clicking or using the ctrl or tab key </value>
        public IField ActiveField
        {
            get { return activeField; }
            set
            {
                activeField = value;
                OnActiveFieldChanged();
            }
        }

        /// <summary>
        /// Get or set the image object contaioner for the image bitmap
        /// </summary>
        /// <value>
        /// The image object, which has access to the image bitmap
        /// </value>
        public BELRAVEL.Imaging.Image Image
        {
            get
            {
                // Null either without an image control or when no page image is loaded;
                // FormToImage, UpdateRectangle and DocumentToWindow rely on this.
                if (imagecontrol == null)
                    return null;

                return imagecontrol.Image;
            }
        }

        /// <summary>
        /// Get or set the auto editor mode
        /// </summary>
        /// <value> 
        /// True, the editors shows up automatic after selecting a field, otherwise false. 
        /// </value>
        public bool AutoEditMode
        {
            get { return autoEditMode; }
            // Unlike the other settings, this raises no change hook.
            set { autoEditMode = value; }
        }

        /// <summary>
        /// Called to let the editor shing up
        /// </summary>
        public void ShowEditor()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Get or set the distance between the mouse position and the editor position
        /// </summary>
        /// <value> The distance between the mouse position and the position of the editor window. </value>
        public Size EditorDistanceToCursor
        {
            get
            {
                return editorDistanceToCursor;
            }
            set
            {
                editorDistanceToCursor = value;
            }
        }

        /// <summary>
        /// Used to invoke certain functionality of the adapter implementation.
        /// </summary>
        /// <param name="method">
        /// <para>
        /// Name of the method or a special command
        /// </para>
        /// </param>
        /// <param name="args">
        /// <para>
        /// List of parameters or an object which specifies the command
        /// </para>
        /// </param>
        /// <returns>
        /// <para>
        /// Returns some object or null
        /// </para>
        /// </returns>
        /// <remarks>
        /// There must be possible to call private methods of the adapter, to allow certain
        /// functionality in the adapter classes, which doesen't need to api like scex files, xml
        /// or configuration
        /// </remarks>
        public object Invoke(string method, object args)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        /// <summary>
        /// Get or set the start point of the mouse move gesture in the adapters. The reason is,
        /// that we want to move only if the user has move more as the specified number of pixel. This
        /// prevents, that of the user doesen't recognise that he has done a mouse down and a mouse up
        /// gesture, he's done a very small move.
        /// </summary>
        /// <value> 
        /// The pixel of mouse movement before starting the mouse move
        /// </value>
        public int PAWAfterMouseMove
        {
            get { return startPAWAfterMouseMove; }
            set { startPAWAfterMouseMove = value; }
        }
    }
}
