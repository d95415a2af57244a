/*
 * A WinForms user control that shows an image at a zoom factor, with scroll bars, optional
 * centring and a margin. Setting Image first wraps images with unequal X and Y resolution in a
 * DrawImage. RefreshImage then computes the fit zoom, rebuilds the ImageView (a zoomed copy drawn
 * by native code) and resizes the scroll area. The zoom, fit style, centring and margin setters
 * each rerun part of that chain. All window/image coordinate conversions go through the current
 * zoom and the Offset property, which combines centring, scroll position and margin. OnPaint draws
 * the view, then sets the Graphics page scale and translation so PaintAfterImage handlers can draw
 * in image pixels.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using BELRAVEL.Interop;

namespace BELRAVEL.Imaging
{
	using Win32 = BELRAVEL.Interop.Win32;
	public partial class ImageControl : UserControl
	{
		private partial class Transformer : ITransformer
		{
			private readonly ImageControl control;
			/// <summary>
			/// When true, every method converts through the owning control's zoom and offset; when
			/// false, every method returns its argument unchanged, so one class serves both the
			/// image and the view transformer.
			/// </summary>
			private readonly bool image;

			public Transformer(ImageControl control, bool image)
			{
				this.control = control;
				this.image = image;
			}

			/// <summary>
			/// Converts a length, not a position, so only the zoom applies: at zoom 2 a value of 5
			/// becomes 10.
			/// </summary>
			public int ToWindow(int value)
			{
				return image ? control.ImageSizeToWindowSize(value) : value;
			}

			public Size ToWindow(Size size)
			{
				return image ? control.ImageSizeToWindowSize(size) : size;
			}

			/// <summary>
			/// Divides by the zoom and rounds with Convert.ToInt32, which rounds halves to even: at
			/// zoom 2 a value of 5 gives 2.5 and then 2.
			/// </summary>
			public int ToImage(int value)
			{
				if (image) return control.WindowToImage(value);
				return value;
			}

			/// <summary>
			/// The position gets zoom plus offset and the size gets zoom only, as in
			/// ImageControl.ImageToWindow(Rectangle).
			/// </summary>
			public Rectangle ToWindow(Rectangle pixel)
			{
				return image ? control.ImageToWindow(pixel) : pixel;
			}

			public Rectangle ToImage(Rectangle pixel)
			{
				return image ? control.WindowToImage(pixel) : pixel;
			}
		}
		/// <summary>
		/// While true, OnPaint returns at once without even filling the background; BeginUpdate
		/// sets it and EndUpdate clears it.
		/// </summary>
		private bool lockUpdate = false;
        /// <summary>
        /// whether the control has been scaled to grey
        /// </summary>
        private bool ScaleToGreyFlag = true;

        /// <summary>
        /// whether the control is centered
        /// </summary>
        private bool CenteredFlag = true;

        /// <summary>
        /// the image view 
        /// </summary>
        ImageView View=null;

        /// <summary>
        /// the margin distance in the client area
        /// </summary>
        private int MarginDistance = 10;

        /// <summary>
        /// the zoom
        /// </summary>
        private float zoom = 1.0F;

        /// <summary>
        /// the zoom fit style
        /// </summary>
        private FitStyle fitStyle = FitStyle.FitToWindowStyle;
        /// <summary>
        /// Built once in the constructor and exposed through ImageTransformer and ViewTransformer.
        /// </summary>
        private readonly Transformer imageTransformer;
        private readonly Transformer viewTransformer;

        public ImageControl() 
        {
            imageTransformer = new Transformer(this, true);
            viewTransformer = new Transformer(this, false);
			// initial
			InitializeComponent();

			// slow down flicker
			SetStyle( ControlStyles.ResizeRedraw 
				| ControlStyles.UserMouse 
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.DoubleBuffer, true);

			KeyDown +=new KeyEventHandler(ImageControl_KeyDown);
			// On resize the image is fitted again, but only under a fit style; see
			// ImageControl_SizeChanged.
			SizeChanged +=new EventHandler(ImageControl_SizeChanged);
		}
        /// <summary>
        /// set zoom 
        /// </summary>
        /// <param name="zoom">the zoom factor</param>
        public void SetZoom(float zoom)
        {
            // Values at or below 0.00001 or above 10 are ignored and the old zoom stays, but the
            // refresh steps below still run and ZoomChanged is still raised.
            SetZoomDirect(zoom);

            // An explicit zoom switches to FitToZoomStyle, so later resizes and CalcFitZoom leave
            // this value alone.
            fitStyle = FitStyle.FitToZoomStyle;
            RefreshScrollSize();
            // The view must be rebuilt because ImageView bakes the zoom into its scaled copy when
            // it is constructed.
            RefreshImageView();
            OnZoomChanged();
            Invalidate();
        }

        /// <summary>
        /// get the zoom
        /// </summary>
        /// <returns>the zoom factor</returns>
        public float GetZoom()
        {

            return zoom;
        }



        /// <summary>
        /// the displayed image 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Image Image 
        {
            get 
            {
                if (View == null)
                    return null;

                return View.Image;

            }

            set 
            {
                // Images whose X and Y resolutions are both positive and unequal are resampled to
                // square pixels: for 200×100 dpi, DrawImage doubles the height.
                if (value != null && value.XResolution != value.YResolution && value.YResolution > 0 && value.XResolution > 0)
                    value = new DrawImage(value);

                // Redraw is false here because Invalidate follows once ImageChanged has been
                // raised.
                RefreshImage(value, false);
                
                OnImageChanged();
                Invalidate();
            }
        }

        /// <summary>
        /// whether the image has been scaled to grey if it's binary
        /// </summary>
        public bool ScaleToGrey 
        {
            get 
            {
                return ScaleToGreyFlag;
            }
            set 
            {
                ScaleToGreyFlag = value;
                // ImageView reads this flag only when it is constructed, where it decides whether
                // 1-bit images become 8-bit, so the view is rebuilt.
                RefreshImageView();
                Invalidate();
            }
        }

        /// <summary>
        /// whether the image is displayed in the center of the client area
        /// </summary>
        public bool Center 
        {
            get 
            {
                return CenteredFlag;
            }
            set 
            {
                // The old zoom is captured so that ZoomChanged fires only if CalcFitZoom actually
                // changed it.
                float zoom = GetZoom();
                CenteredFlag = value;

                CalcFitZoom();
                RefreshScrollSize();

                if (zoom != GetZoom())
                    OnZoomChanged();

                Invalidate();
            }
        }

        /// <summary>
        /// the fit style
        /// </summary>
        public FitStyle FitStyle 
        {
            get 
            {
                return fitStyle;
            }

            set 
            {
                fitStyle = (FitStyle)value;
                // The fit zoom is computed before the view is rebuilt, because RefreshImageView
                // builds at the current zoom; ZoomChanged is raised here whether or not the zoom
                // changed.
                CalcFitZoom();

                RefreshImageView();

                RefreshScrollSize();
                Invalidate();
                OnZoomChanged();
            }
        }

        /// <summary>
        /// the margin distance in pixels
        /// </summary>
        public int Margin 
        {
            get 
            {
                return this.MarginDistance;
            }

            set 
            {
                float zoom = GetZoom();
                // The margin enters the fit zoom, the scroll size and Offset, so all three are
                // recalculated.
                MarginDistance = (int)value;
                CalcFitZoom();

                RefreshImageView();
                RefreshScrollSize();
                if (zoom != GetZoom())
                    OnZoomChanged();

                Invalidate();
            }
        }

        /// <summary>
        /// the current scroll offset (non-positive to positive)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Size Offset 
        {
            get 
            {
                Size offsetSize = new Size(0, 0);
                // Without a view the offset is (0,0) and the margin is not added.
                if (View == null)
                    return offsetSize;

                Point scrollPos = this.AutoScrollPosition;
                Size scrollMinSize = this.AutoScrollMinSize;

                // Centring applies per axis, and only while the scroll area is smaller than the
                // client area: a client width of 800 and a scroll width of 620 give (800 - 620) /
                // 2 = 90.
                if (this.Center)
                {
                    Rectangle area = this.ClientRectangle;
                    if (scrollMinSize.Width < area.Width && scrollMinSize.Width > 0) 
                        offsetSize.Width = (area.Width - scrollMinSize.Width) / 2;
                    if (scrollMinSize.Height < area.Height && scrollMinSize.Height > 0) 
                        offsetSize.Height = (area.Height - scrollMinSize.Height) / 2;
                }

                 // AutoScrollPosition is zero or negative once the user has scrolled, so adding it
                 // moves the content left or up.
                 offsetSize.Width += scrollPos.X;
                 offsetSize.Height += scrollPos.Y;

                //add the margins
                offsetSize.Width += this.Margin;
                offsetSize.Height += this.Margin;
    
                return offsetSize;

            }
        }

        /// <summary>
        /// convert image position to the window position
        /// </summary>
        /// <param name="imagePixel">the pixel position in image</param>
        /// <returns>the pixel position in window coordinate</returns>
        public Point ImageToWindow(Point imagePixel)
        {
            if (View == null)
                return imagePixel;

            Point windowPixel = imagePixel;
            // Scale first, then shift: at zoom 0.5 with offset (10,10), image point (100,40)
            // becomes (60,30).
            windowPixel.X = System.Convert.ToInt32(windowPixel.X * GetZoom());
            windowPixel.Y = System.Convert.ToInt32(windowPixel.Y* GetZoom()); 
            Size scrollOffset = Offset;
            windowPixel = new Point(windowPixel.X + scrollOffset.Width, windowPixel.Y + scrollOffset.Height);

            return windowPixel;
        }

        /// <summary>
        /// convert image position to the window position
        /// </summary>
        /// <param name="imagePixel">the pixel position in image</param>
        /// <returns>the pixel position in window coordinate</returns>
        public Rectangle  ImageToWindow(Rectangle imagePixel)
        {
            if (View == null)
                return imagePixel;

            Point windowPixel = ImageToWindow(new Point(imagePixel.Left, imagePixel.Top));

            // The size is only scaled, never offset.
            Size windowSize = ImageSizeToWindowSize(imagePixel.Size);

            return new Rectangle(windowPixel.X, windowPixel.Y, windowSize.Width, windowSize.Height);
        }

        /// <summary>
        /// convert window position to the image position
        /// </summary>
        /// <param name="ControlPixel">the pixel position in the control</param>
        /// <returns>the pixel position in image coordinate</returns>
        public Point WindowToImage(Point ControlPixel)
        {
            if (View == null)
                return ControlPixel;

            // The inverse of ImageToWindow: subtract the offset, then divide, so (60,30) maps back
            // to (100,40). Rounding at each direction can make a round trip differ by a pixel.
            Size offset = Offset;
            Point imagePixel = new Point(ControlPixel.X - offset.Width, ControlPixel.Y - offset.Height);
            imagePixel.X = System.Convert.ToInt32(imagePixel.X / GetZoom());
            imagePixel.Y = System.Convert.ToInt32(imagePixel.Y / GetZoom());

            return imagePixel;
        }

        /// <summary>
        /// convert window position to the image position
        /// </summary>
        /// <param name="controlPixel">the pixel position in the control</param>
        /// <returns>the pixel position in image coordinate</returns>
        public Rectangle WindowToImage(Rectangle controlPixel)
        {
            if (View == null)
                return controlPixel;

            Point pos = WindowToImage(new Point(controlPixel.Left, controlPixel.Top));

            // Width and height are divided by the zoom on their own, without the offset.
            int width = System.Convert.ToInt32(controlPixel.Width / GetZoom());
            int height = System.Convert.ToInt32(controlPixel.Height / GetZoom());
                
            return new Rectangle(pos.X, pos.Y, width, height);
        }

        public int WindowToImage(int controlPixel)
        {
            if (View == null)
                return controlPixel;

            return System.Convert.ToInt32(controlPixel / GetZoom());
        }

		/// <summary>
		/// occurs when the image has been changed
		/// </summary>
		public event EventHandler ImageChanged;
        public event EventHandler ZoomChanged;
        /// <summary>
        /// Raised from OnPaint after the page scale and translation are set, so handlers draw in
        /// image coordinates.
        /// </summary>
        public event ImageControlPaintHandler PaintAfterImage;
        /// <summary>
        /// Handlers can set Handled on the args to stop the base mouse-wheel scrolling.
        /// </summary>
        public event ImageControlStandardHandler MouseWheelEx;
        /// <summary>
        /// Raised by ActivateTool.
        /// </summary>
        public event ToolChangeHandler ToolChange;

        public virtual void OnImageChanged() 
        {
            if (ImageChanged != null) 
                ImageChanged(this, EventArgs.Empty);
        } 

        public virtual void OnZoomChanged() 
        {
            if (ZoomChanged!=null) 
                ZoomChanged(this, EventArgs.Empty);
        } 

        public virtual void OnPaintAfterImage(Graphics PaintGraphics, PaintEventArgs e) 
        {
            if (PaintAfterImage != null) 
                PaintAfterImage(this,PaintGraphics,e);
        } 

		/// <summary>
		/// ToolChange subscribers are notified first; Refresh then repaints right away so the
		/// change of tool shows.
		/// </summary>
		public void ActivateTool(object tool, bool active)
		{
			if (ToolChange != null) 
				ToolChange(this, new ToolChangeEventArgs(tool, active));
			Refresh();
		}

        /// <summary>
        /// refresh the scroll size
        /// </summary>
        public void RefreshScrollSize()
        {
            // With no view, scroll bars are switched off and the scroll area is emptied.
            if (View == null) 
            {
                AutoScroll = false;
                AutoScrollMinSize = new Size(0, 0);
                return;
            }

            AutoScroll = true;

            // The scroll area is the zoomed image plus the margin on each side: a 1000×800 image
            // at zoom 0.5 with margin 10 gives 520×420.
            int marginSize = Margin * 2;
            AutoScrollMinSize = new Size(System.Convert.ToInt32(View.Image.Width * GetZoom()) + marginSize, System.Convert.ToInt32(View.Image.Height * GetZoom()) + marginSize);
        
        }
   
        /// <summary>
        /// refresh the source image 
        /// </summary>
        /// <remarks>This method recreate the machine view, so this will be useful when the settings have been changed</remarks>
        public void RefreshImage(bool redraw)
        {
            // Does nothing without an image; otherwise it reruns the whole fit, rebuild and scroll
            // chain with the same image, which a resize or a change of angle needs.
            if (this.Image == null)
                return;
            RefreshImage(this.Image,redraw);
        }

        /// <summary>
        /// refresh the viewport
        /// </summary>
        /// <param name="e">event parameters</param>
        protected override void OnPaint( PaintEventArgs e )
        {
	        if (lockUpdate) return;

			//double-buffered rendering
			Graphics dc = e.Graphics;
			// The background is filled here because OnPaintBackground is empty.
			Brush brush = new SolidBrush(BackColor);
			dc.FillRectangle(brush, e.ClipRectangle);

            //calculate 
            if (View != null) 
                View.Paint( dc, this);
            
            //set transformation matrix
            dc.PageUnit = GraphicsUnit.Pixel;
            // After the view is drawn, the Graphics is left scaled by the zoom and translated by
            // offset/zoom world units. That is offset pixels once the page scale applies: at zoom
            // 2, an offset of 20 translates by 10.
            dc.PageScale = GetZoom(); 
            dc.ResetTransform();

            dc.TranslateTransform(System.Convert.ToSingle(Offset.Width / GetZoom()), System.Convert.ToSingle(Offset.Height / GetZoom()));

            if (View != null)
                OnPaintAfterImage(dc, e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
			// do nothing to avoid flicker
        }

        protected void ImageControl_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Under FitToZoomStyle a resize changes neither the zoom nor the scroll size.
        /// </summary>
        private void ImageControl_SizeChanged(object sender, System.EventArgs e)
        {
            if (FitStyle == FitStyle.FitToHeightStyle || FitStyle == FitStyle.FitToWidthStyle || FitStyle == FitStyle.FitToWindowStyle)
                RefreshImage(true);

        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (MouseWheelEx != null)
            {
                // HandledEventHandler wraps the mouse event and carries the Handled flag that
                // handlers may set.
                HandledEventHandler args = new HandledEventHandler(e);
                MouseWheelEx(this, args);
                if (args.Handled) return;
            }
            base.OnMouseWheel(e);
        }

        #region Scroll keys

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The scroll keys act only while an image is shown.
            if (Image != null)
            {
                Point? scrollToPos = null;
                // The step is 64 pixels while the key tested by Win32.IsKeyPressed(0x11) is down,
                // and 16 otherwise.
                var scrollBy = Win32.IsKeyPressed(0x11) ? 64 : 16;

                switch (e.KeyCode)
                {
                    case Keys.Left:
                        // AutoScrollPosition reads back negative but is set with positive values,
                        // so each case negates the current position before adding the step.
                        scrollToPos = new Point(-AutoScrollPosition.X - scrollBy, -AutoScrollPosition.Y);
                        break;
                    case Keys.Right:
                        scrollToPos = new Point(-AutoScrollPosition.X + scrollBy, -AutoScrollPosition.Y);
                        break;
                    case Keys.Down:
                        scrollToPos = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y + scrollBy);
                        break;
                    case Keys.Up:
                        scrollToPos = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y - scrollBy);
                        break;
                    case Keys.PageDown:
                        // The page keys move by the control's full Height.
                        scrollToPos = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y + Height);
                        break;
                    case Keys.PageUp:
                        scrollToPos = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y - Height);
                        break;
                    case Keys.Home:
                        scrollToPos = new Point(0, 0);
                        break;
                    case Keys.End:
                        // End asks for the scroll-area size, a position at or past the far corner.
                        scrollToPos = new Point(AutoScrollMinSize.Width, AutoScrollMinSize.Height);
                        break;
                }
                if (scrollToPos != null)
                    AutoScrollPosition = scrollToPos.Value;
            }

            // A MoveTool starts when its key is pressed with no modifiers, no left or right mouse
            // button held, and an image shown; in that case base.OnKeyDown is skipped and KeyDown
            // subscribers do not see the key.
            if (e.KeyCode == MoveTool.Key && e.Modifiers == 0 &&
                !Win32.IsMouseButtonPressed(MouseButtons.Left) &&
                !Win32.IsMouseButtonPressed(MouseButtons.Right) &&
                Image != null)
            {
                new MoveTool(this);
            }
            else
                base.OnKeyDown(e);
        }

        /// <summary>
        /// The KeyPress that belongs to MoveTool.Key is swallowed, matching the KeyDown that
        /// started the tool.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar != (char) MoveTool.Key)
                base.OnKeyPress(e);
        }

        /// <summary>
        /// Arrow keys are claimed as input keys so they reach OnKeyDown instead of moving focus to
        /// another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }
        #endregion
        #region Internal use only.

        /// <summary>
        /// refresh the image
        /// </summary>
        /// <param name="image">the image</param>
        /// <param name="redraw">whether the window should be redrawn</param>
        protected void RefreshImage(Image image, bool redraw) 
        {
            // The order matters: the fit zoom for the new image first, then a view built at that
            // zoom, then the scroll size, which reads View.Image.
            float zoom = GetZoom();
            CalcFitZoom(image);
            RefreshImageView(image);
            RefreshScrollSize();

            if (zoom != GetZoom()) 
                OnZoomChanged();

            if (redraw) 
                Invalidate();
        }

        /// <summary>
        /// calculate the image view
        /// </summary>
        protected void RefreshImageView() 
        {
            // Rebuilds from the current view's own image; with no view, nothing is created.
            Image image = null;
            if (View != null) 
                image = View.Image;
            
            RefreshImageView(image);
        }

        /// <summary>
        /// calculate the machine view
        /// </summary>
        /// <param name="image">the image</param>
        protected void RefreshImageView( Image image) 
        {
            // Disposing the old view unhooks its AngleChanged handler and releases its native
            // handle. A null image leaves View null and the control blank.
            if (View != null) 
                View.Dispose();
            
            View = null;
            if (image != null) 
                View = new ImageView(this, image, GetZoom(), ScaleToGrey);
        }

        /// <summary>
        /// calculate the zoom to fit
        /// </summary>
        protected void CalcFitZoom()
        {
            if (View==null) return;

            Image image = View.Image;

            CalcFitZoom(image);
        }

        protected void CalcFitZoom(Image image)
        {
            // Under FitToZoomStyle the zoom set by SetZoom is kept.
            if (image==null || FitStyle == FitStyle.FitToZoomStyle) return;

            //calculate the zoom to fit
            double heightCoef = double.MaxValue;
            double widthCoef = double.MaxValue;

            // The space available is the control size minus 2 and minus the margin on both sides.
            // A coefficient for an unused axis, or a non-positive size, stays at MaxValue, so
            // Math.Min picks the other axis.
            if (this.FitStyle == FitStyle.FitToHeightStyle || this.FitStyle == FitStyle.FitToWindowStyle) 
            {
                int height = this.Height - 2 - Margin * 2;
                int imageHeight = image.Height;
                if (height > 0 && imageHeight > 0) heightCoef = (double)height / (double)imageHeight;
            }

            if ((this.FitStyle == FitStyle.FitToWidthStyle)|| (this.FitStyle == FitStyle.FitToWindowStyle)) 
            {
                int width = this.Width - 2 - Margin * 2;
                int imageWidth = image.Width;
                if (width > 0 && imageWidth > 0) widthCoef = (double)width / (double)imageWidth;
            }

            // If neither axis produced a value the zoom is left as is. For example, under
            // FitToWindowStyle a 600×400 control with margin 10 and a 1000×2000 image gives
            // 578/1000 = 0.578 and 378/2000 = 0.189, so the zoom becomes 0.189.
            if (heightCoef != double.MaxValue || widthCoef != double.MaxValue)
                SetZoomDirect((float) Math.Min(widthCoef , heightCoef));
        }

        /// <summary>
        /// Accepts only zooms above 0.00001 and up to 10; anything else is dropped silently and the
        /// previous zoom stays.
        /// </summary>
        private void SetZoomDirect(float zoom)
        {
            if (zoom <= 0.00001f || zoom > 10)
                return;

            this.zoom = zoom;
        }

        /// <summary>
        /// Returns true for the assembly that defines System.String. Otherwise it reads the
        /// assembly name from the CodeBase path with the file prefix removed, and returns true only
        /// if the public key token is 8 bytes that each equal the constants below.
        /// </summary>
        private bool CheckCallingAssembly(Assembly assembly)
        {
            if (assembly.GetType("System.String") != null) 
                return true;

            string path = Regex.Replace(assembly.CodeBase, "file:///", string.Empty);
            AssemblyName name = AssemblyName.GetAssemblyName(path);

            byte[] publicKey = name.GetPublicKeyToken();
            if (publicKey == null || publicKey.Length != 8) 
                return false;

            if (publicKey[0] != 0x35) return false;
            if (publicKey[1] != 0x33) return false;
            if (publicKey[2] != 0x7b) return false;
            if (publicKey[3] != 0x5e) return false;
            if (publicKey[4] != 0x91) return false;
            if (publicKey[5] != 0x2d) return false;
            if (publicKey[6] != 0x03) return false;
            if (publicKey[7] != 0x44) return false;

            return true;
        }

        #endregion
        #region More IImageView members.

        /// <summary>
        /// Converts through zoom and offset; ViewTransformer returns every value unchanged.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ITransformer ImageTransformer
        {
            get { return imageTransformer; }
        }

        [System.ComponentModel.Browsable(false)]
        public ITransformer ViewTransformer
        {
            get { return viewTransformer; }
        }

        /// <summary>
        /// Scales by the zoom only, rounding to the nearest integer.
        /// </summary>
        public int ImageSizeToWindowSize(int size)
        {
            return  Convert.ToInt32(size * GetZoom());
        }

        public Size ImageSizeToWindowSize(Size size)
        {
	        return new Size(ImageSizeToWindowSize(size.Width), 
				                    ImageSizeToWindowSize(size.Height));
        }

        #endregion
        #region More public methods.

        /// <summary>
        /// There is no nesting count: one EndUpdate ends any number of BeginUpdate calls. EndUpdate
        /// does not invalidate, so a change made while locked shows at the next paint.
        /// </summary>
        public void BeginUpdate()
        {
	        lockUpdate = true;
        }

        public void EndUpdate()
        {
	        lockUpdate = false;
        }

	    #endregion
        #region Overriden methods.

		/// <summary>
		/// The view holds a native view handle and a scaled image, so it is released together with
		/// the control.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && View != null )
			{
				View.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion
        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
	}
}
