/*
 * A scrollable, zoomable WinForms base control for viewing pages of an AbstractDocument, which
 * derived controls draw through the virtual DrawPage overloads and OriginalSize. The zoom state is
 * the pair m_enumScale and m_doubleScale: a fit mode derives the factor from the control size,
 * while DoNotFit keeps a fixed factor set through ScaleFactor, ZoomIn/ZoomOut or ScaleAtPoint.
 * RecalculateSizeAndZoom turns the current mode and factor into AutoScrollMinSize and scrollbar
 * visibility, and it runs whenever the document, mode, factor or control size changes. Left-button
 * dragging scrolls the view through MoveImage, and ScaleEvent tells listeners when the factor or
 * mode changes.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.View {
	/// <summary>
	/// Base view control that keeps the zoom mode, zoom factor, rotation angle and drag-scroll
	/// state shared by all page views.
	/// </summary>
	public class AbstractControl : UserControl {
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Document being shown, or null; setting it through Document resets the page and
        /// recomputes the zoom.
        /// </summary>
        protected AbstractDocument m_document;
        /// <summary>
        /// Zero-based page index, kept in range by the CurrentPage setter.
        /// </summary>
        protected int m_pageNo;
        /// <summary>
        /// Active fit mode; any mode other than DoNotFit makes the factor follow the control size
        /// on every resize.
        /// </summary>
        protected EScale m_enumScale;
        /// <summary>
        /// Zoom factor relative to DpiX, so 1.0 shows the page at its OriginalSize scaled by the
        /// ratio of the graphics DPI to DpiX.
        /// </summary>
        protected double m_doubleScale;
        /// <summary>
        /// When true, mouse-wheel zooming is ignored; ZoomIn and ZoomOut themselves do not check
        /// it.
        /// </summary>
        protected bool m_ScaleLock;
        /// <summary>
        /// Rotation angle passed through to drawing; nothing in this class applies it.
        /// </summary>
        protected int m_Angle;

        /// <summary>
        /// Lower zoom limit (1/32); ZoomOut refuses any step that would reach or go below it.
        /// </summary>
        protected const double m_cMinScale = 0.03125;
        /// <summary>
        /// Upper zoom limit; ZoomIn refuses any step that would reach or exceed it.
        /// </summary>
        protected const double m_cMaxScale = 32.0;

        // support for mouse dragging
        protected bool m_bInMoveImage;
        /// <summary>
        /// Milliseconds after a press during which mouse movement cancels the drag; with the
        /// default of 0 a drag is never cancelled.
        /// </summary>
        protected int m_MoveTimeout;
        /// <summary>
        /// Environment.TickCount at the last mouse press, compared against m_MoveTimeout in
        /// OnMouseMove.
        /// </summary>
        protected int m_MouseDownTime;
        /// <summary>
        /// Last mouse position handled during a drag; each MoveImage call scrolls by the difference
        /// from this point.
        /// </summary>
        protected Point m_lastpoint = new Point(0,0);

		/// <summary>
		/// Creates a control with no document, which leaves the page at 0 and skips any size
		/// calculation.
		/// </summary>
		public AbstractControl() : this(null, 0) {
        }

        public AbstractControl(AbstractDocument a_document) : this(a_document, 0) {
        }

		public AbstractControl(AbstractDocument a_document, int a_page) {
			// required by the UserControl Designer
			InitializeComponent();
            
            // setup defaults
            m_enumScale = EScale.DoNotFit;
            // Starts unzoomed, so the first layout in DoNotFit mode sizes the scroll area to
            // OriginalSize.
            m_doubleScale = 1.0;
            m_Angle = 0;
            // Document is set before CurrentPage because the page setter checks against the
            // document's PageCount and would force the page to 0 without it.
            Document = a_document;
            CurrentPage = a_page;
		}

		/// <summary>
		/// Unhooks the Resize handler registered in InitializeComponent before disposing designer
		/// components.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
                this.Resize -= new EventHandler(AbstractControl_Resize);
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		// Required by the Designer
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Nordaza.Scan.View.AbstractControl));
			this.SuspendLayout();
			// 
			// AbstractControl
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "AbstractControl";
			this.Resize += new EventHandler(this.AbstractControl_Resize);
			this.ResumeLayout(false);
		}

        public event ScaleChangedEvent ScaleEvent;

        /// <summary>
        /// For the fit modes, assigning ScaleMode again recomputes the factor for the new size and
        /// raises ScaleEvent; DoNotFit keeps its factor and only re-evaluates the scrollbars.
        /// </summary>
        protected virtual void AbstractControl_Resize(object sender, System.EventArgs e)
        {
            if (m_enumScale == EScale.FitToWidth || m_enumScale == EScale.FitToWindow || m_enumScale == EScale.FitToHeight)
            {
                // calculate new Zoom-values!!!
                ScaleMode = m_enumScale;
            }
            else
            {
                // displayscrollbars() will be called in recalculateviewsize()
                DisplayScrollBars();
            }
            // Repaints the whole control, because both the scale and the uncovered background can
            // change with the size.
            Invalidate();
        }

        /// <summary>
        /// Zooms around the cursor one fixed step per wheel event, using only the sign of Delta; it
        /// does nothing while ScaleLock is set or when there are no pages.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e) {
            // should be delta, but only stepsize 120 is supported ...
            if (m_ScaleLock == false && this.Document != null && Document.PageCount > 0) {
                if (e.Delta > 0) {
                    ZoomIn(new Point(e.X, e.Y));
                } else if (e.Delta < 0) {
                    ZoomOut(new Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// Starts a drag on a left press and records when it happened so that OnMouseMove can tell
        /// a click from a drag.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            // mouse drag handling support: drag image with pressed L mouse button
            m_MouseDownTime = Environment.TickCount;
            base.OnMouseDown (e);
            if (e.Button == MouseButtons.Left) {
                m_bInMoveImage = true;
                m_lastpoint = new Point(e.X, e.Y);
            }
        }

        /// <summary>
        /// If the mouse moves before MoveTimeout has passed since the press, the drag is cancelled
        /// for the rest of this press; otherwise each move scrolls by the distance since the last
        /// point.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            if (m_MouseDownTime + m_MoveTimeout > Environment.TickCount)
                // don't start dragging the image if the mouse is only moved slightly after being pressed
                // which is common if the mouse is clicked.
                m_bInMoveImage = false;
            base.OnMouseMove (e);
            if (m_bInMoveImage) {
                Point newpoint = new Point(e.X, e.Y);
                MoveImage(m_lastpoint, newpoint);
                m_lastpoint = newpoint;
            }
        }

        /// <summary>
        /// Applies the last movement, then ends the drag so later moves without a pressed button do
        /// not scroll.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp (e);
            if (m_bInMoveImage) {
                Point newpoint = new Point(e.X, e.Y);
                MoveImage(m_lastpoint, newpoint);
                m_lastpoint = newpoint;
                m_bInMoveImage = false;
            }
        }

        /// <summary>
        /// Fills only the strips to the right of and below the scroll area, so the page region is
        /// not erased before the page is drawn.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent) {
            // hack for flickering background, because image/page is not painted directly when it is
            // completely loaded.
            // see: http://www.syncfusion.com/FAQ/winforms/FAQ_c1a5.aspx
            
            // empty background at right side
            if (AutoScrollMinSize.Width < Size.Width) {
                // The right strip starts one pixel after the content width and is made as large as
                // the control; anything beyond the client area is clipped.
                Rectangle rect = new Rectangle(AutoScrollMinSize.Width+1, 0, Size.Width, Size.Height);
                using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(this.BackColor))
                    pevent.Graphics.FillRectangle(brush, rect);
            }
            // empty background at bottom
            if (AutoScrollMinSize.Height < Size.Height){
                Rectangle rect = new Rectangle(0, AutoScrollMinSize.Height, Size.Width, Size.Height);
                using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(this.BackColor))
                    pevent.Graphics.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Hook for derived views to draw a page with an explicit factor, angle, origin and target
        /// rectangle; the base draws nothing.
        /// </summary>
        public virtual void DrawPage(Graphics g, double scale, int angle, Point a_point, Rectangle targetRectangle) {
        }

		/// <summary>
		/// Hook for derived views to draw a page in a fit mode; the base draws nothing.
		/// </summary>
		public virtual void DrawPage(Graphics g, EScale scaleMode, int angle, Rectangle targetRectangle) {
		}

        /// <summary>
        /// Converts a point in control pixels to inches by dividing by the factor times DpiX/DpiY;
        /// for example, 192 px at factor 2.0 and 96 DPI gives 1 inch. The scroll position is not
        /// added.
        /// </summary>
        public virtual PointF ScreenToInch(Point a_pointScreen) {
            return new PointF(a_pointScreen.X / ((float)ScaleFactor * DpiX), a_pointScreen.Y / ((float)ScaleFactor * DpiY));
        }

        /// <summary>
        /// Same conversion as ScreenToInch, using the DPI of the given Graphics, such as a printer
        /// context.
        /// </summary>
        public virtual PointF ScreenToInch(Graphics g, Point a_pointScreen) {
            return new PointF(a_pointScreen.X / ((float)ScaleFactor * g.DpiX), a_pointScreen.Y / ((float)ScaleFactor * g.DpiY));
        }

        /// <summary>
        /// Inverse of ScreenToInch; the result is truncated toward zero, so a round trip can lose
        /// up to one pixel.
        /// </summary>
        public virtual Point InchToScreen(PointF a_pointInch) {
            return new Point((int)(a_pointInch.X * DpiX * ScaleFactor), (int)(a_pointInch.Y * DpiY * ScaleFactor));
        }

        /// <summary>
        /// Inverse conversion using the DPI of the given Graphics.
        /// </summary>
        public virtual Point InchToScreen(Graphics g, PointF a_pointInch) {
            return new Point((int)(a_pointInch.X * g.DpiX * ScaleFactor), (int)(a_pointInch.Y * g.DpiY * ScaleFactor));
        }

        /// <summary>
        /// Multiplies the factor by 1.414, so two steps roughly double it (1.0 to 1.414 to 1.999).
        /// The step is skipped entirely, not clamped, when it would reach the maximum.
        /// </summary>
        public void ZoomIn(Point point) {
            double newScale = m_doubleScale * 1.414;
            if (newScale < m_cMaxScale) {
                ScaleAtPoint(point, newScale);
                Invalidate();
            }
        }

        /// <summary>
        /// Divides the factor by 1.414 around the given point; the step is skipped when it would
        /// reach or pass the minimum.
        /// </summary>
        public void ZoomOut(Point point) {
            double newScale = m_doubleScale / 1.414;
            if (newScale > m_cMinScale) {
                ScaleAtPoint(point, newScale);
                Invalidate();
            }
        }

        /// <summary>
        /// Page size in pixels at factor 1.0; the base returns an empty size, which makes
        /// RecalculateSizeAndZoom return without doing anything.
        /// </summary>
        public virtual Size OriginalSize {
            get {
                return (new Size(0,0));
            }
        }

        /// <summary>
        /// Creates and disposes a Graphics on every read, so each access has a cost;
        /// RecalculateSizeAndZoom reads it several times per call.
        /// </summary>
        public virtual float DpiX {
            get {
                Graphics g = CreateGraphics();
                float res = g.DpiX;
                g.Dispose();
                return res;
            }
        }

        /// <summary>
        /// Vertical counterpart of DpiX, with the same cost per read.
        /// </summary>
        public virtual float DpiY {
            get {
                Graphics g = CreateGraphics();
                float res = g.DpiY;
                g.Dispose();
                return res;
            }
        }

        /// <summary>
        /// Accepts values from 0 up to and including PageCount; any other value, or having no
        /// document, sets the page to 0.
        /// </summary>
        public virtual int CurrentPage {
            get {
                return (m_pageNo);
            }
            set {
                if (Document != null && value >= 0 && value <= Document.PageCount) {
                    m_pageNo = value;
                } else {
                    m_pageNo = 0;
                }
            }
        }

        /// <summary>
        /// Replacing the document always resets the page to 0 and, for a non-null document,
        /// recomputes the scroll size and factor in the current mode.
        /// </summary>
        public virtual AbstractDocument Document {
            get {
                return m_document;
            }
            set {
                // reset/set document and update page numbers
                m_document = value;
                CurrentPage = 0;
                if (m_document != null) {
                    RecalculateSizeAndZoom();
                }
            }
        }
        
        /// <summary>
        /// Stored only; changing it neither redraws the control nor recomputes sizes.
        /// </summary>
        public int Angle {
            get {
                return (m_Angle);
            }
            set {
                m_Angle = value;
            }
        }

        /// <summary>
        /// Setting a factor drops any fit mode in favour of DoNotFit, recomputes the scroll size,
        /// then raises ScaleEvent. RecalculateSizeAndZoom sees the new value as the old one, so it
        /// raises a second event only if the overflow fallback resets the factor.
        /// </summary>
        public double ScaleFactor {
            get {
                return (m_doubleScale);
            }
            set {
                // set current scale-factor and reset scale-mode into DoNotFit-Mode
                m_doubleScale = value;
                m_enumScale = EScale.DoNotFit;
                RecalculateSizeAndZoom();
                
                if (ScaleEvent != null) {
                    ScaleEvent(this);
                }
            }
        }

        /// <summary>
        /// Only consulted by OnMouseWheel.
        /// </summary>
        public Boolean ScaleLock {
            get {
                return (m_ScaleLock);
            }
            set {
                this.m_ScaleLock = value;
            }
        }

        /// <summary>
        /// Setting the mode recomputes the factor. Listeners can be notified twice, once inside
        /// RecalculateSizeAndZoom when the factor changed and once more here.
        /// </summary>
        public EScale ScaleMode {
            get {
                return (m_enumScale);
            }
            set {
                // set current scale-mode and update scaling-factor
                m_enumScale = value;
                RecalculateSizeAndZoom();

                if (ScaleEvent != null) {
                    ScaleEvent(this);
                }
            }
        }

        /// <summary>
        /// Milliseconds, matching Environment.TickCount.
        /// </summary>
        public int MoveTimeout {
            get {
                return (m_MoveTimeout);
            }
            set {
                m_MoveTimeout = value;
            }
        }

        /// <summary>
        /// Tells callers whether a left-button drag is currently scrolling the view.
        /// </summary>
        public bool InMoveImage {
            get {
                return m_bInMoveImage;
            }
        }

        // support toggeling the display of scrollbars
        protected void DisplayScrollBars() {
            // shure we are displaying the page
            if (m_enumScale == EScale.FitToWindow) {
                // fit-to-window --> scrollbars aren't necessary
                HScroll = false;
                // Fit-to-window content always fits, so the size comparisons below are skipped.
                VScroll = false;
                return;
            } else if (m_enumScale == EScale.FitToWidth) {
                HScroll = false;
                if (AutoScrollMinSize.Height > Size.Height) {
                    VScroll = true;
                }
            } else if (m_enumScale == EScale.FitToHeight) {
                VScroll = false;
                if (AutoScrollMinSize.Width > Size.Width) {
                    HScroll = true;
                }
            }
            
            // we have enough space to display?
            if (AutoScrollMinSize.Height > Size.Height) {
                VScroll = true;
            } else {
                VScroll = false;
            }

            // we have enough space to display?
            if (AutoScrollMinSize.Width > Size.Width) {
                HScroll = true;
            } else {
                HScroll = false;
            }

            // A horizontal bar takes height from the client area; for example, with a control
            // height of 600, content height 590 and a 17 px bar, 590 > 583, so a vertical bar is
            // needed too.
            if (HScroll == true && VScroll == false) {
                // scroll-bars really affect the client rectanlge ...
                if (AutoScrollMinSize.Height > Size.Height - SystemInformation.HorizontalScrollBarHeight) {
                    VScroll = true;
                }
            }
            
            // The same check for width when only a vertical bar is shown.
            if (VScroll == true && HScroll == false) {
                // scroll-bars really affect the client rectanlge ...
                if (AutoScrollMinSize.Width > Size.Width  - SystemInformation.VerticalScrollBarWidth) {
                    HScroll = true;
                }
            }
        }

        /// <summary>
        /// Zooms while keeping the content pixel under a_point in place. For example, with the view
        /// scrolled 100 px right, the cursor at x=50 and a factor change from 1 to 2, content x=150
        /// becomes 300, so the new scroll offset is 300-50=250. Results below 0 are clamped to 0.
        /// </summary>
        protected void ScaleAtPoint(Point a_point, double a_scale) {
            Point point = new Point(0, 0);
            // AutoScrollPosition reads back as negative offsets, hence the negation to get the
            // content coordinate.
            point.X = (int)((-AutoScrollPosition.X + a_point.X) * (a_scale / m_doubleScale)) - a_point.X;
            point.Y = (int)((-AutoScrollPosition.Y + a_point.Y) * (a_scale / m_doubleScale)) - a_point.Y;

            if (point.X < 0)
                point.X = 0;
            if (point.Y < 0)
                point.Y = 0;

            // The factor is set first so that AutoScrollMinSize already has the new size and the
            // enlarged range can hold the new scroll position.
            ScaleFactor = a_scale;
            AutoScrollPosition = point;
        }

        /// <summary>
        /// Scrolls opposite to the mouse movement so the page follows the cursor. For example,
        /// dragging from x=100 to x=120 while scrolled to 200 gives 200+(100-120)=180. Offsets are
        /// clamped at 0.
        /// </summary>
        protected void MoveImage(Point a_startpoint, Point a_endpoint) {        
            if (m_bInMoveImage) {
                // scroll position can not get negative
                // but -AutoScrollPosition.X would be negative ...
                // maybe i'm wrong but in any case it works :-)
                SuspendLayout();
                // Reads the current offset as a positive value by negation and writes a positive
                // position, which is the form the AutoScrollPosition setter takes.
                AutoScrollPosition = new Point(Math.Max(0, -AutoScrollPosition.X + (a_startpoint.X - a_endpoint.X)),
                    Math.Max(0, -AutoScrollPosition.Y + (a_startpoint.Y - a_endpoint.Y)));
                ResumeLayout();
            }
        	// Repaints even when no drag is active.
        	Invalidate();
        }

        /// <summary>
        /// Derives the factor and AutoScrollMinSize from the current mode, the control size and
        /// OriginalSize, then raises ScaleEvent if the factor changed. Factors are stored relative
        /// to DpiX, and the graphics DPI ratio converts them to screen pixels.
        /// </summary>
        protected void RecalculateSizeAndZoom() {
            Size realsize = OriginalSize;
            Graphics g;
            
            // Without a page size, no factor can be computed and the current state is kept.
            if (realsize.IsEmpty) {
                return;
            }

            g = CreateGraphics();
            // Kept so that ScaleEvent fires only when this call actually changed the factor.
            double oldscale = m_doubleScale;
            realsize = OriginalSize;
            int picWidth = realsize.Width;
            realsize = OriginalSize;
            int picHeight = realsize.Height;

            switch (m_enumScale) {
                // Fits the width; for example, a 1600 px page in an 800 px control gives 0.5. If
                // the scaled height then exceeds the control, the width of a vertical scrollbar is
                // taken off before the factor is computed again.
                case EScale.FitToWidth:
                    realsize = this.Size;
                    double horizFitFactor = (double)realsize.Width / (double)picWidth;
                    int newwidth = 0;
                    // need to display a vertical scrollbar?
                    if (horizFitFactor * picHeight > Size.Height) {
                       realsize =  this.Size;
                       horizFitFactor = (double) (realsize.Width - (SystemInformation.VerticalScrollBarWidth)) / (double)picWidth;
                       realsize = this.Size;
                       newwidth = realsize.Width - (SystemInformation.VerticalScrollBarWidth);
                       this.VScroll = true;
                    } else {
                       realsize = this.Size; 
                       newwidth = realsize.Width;
                       this.VScroll = false;
                    }
                    // Converts the pixel fit factor into the DpiX-relative factor stored in
                    // m_doubleScale.
                    m_doubleScale = horizFitFactor * (DpiX / (double)g.DpiX);

                    // recalculate resulting size (in pixels) of document
                    AutoScrollMinSize = new Size((int)(m_doubleScale * (g.DpiX / DpiX) * picWidth)-1, (int)(m_doubleScale * (g.DpiY / DpiY) * picHeight)-1);
                    
                    this.HScroll = false;
                    break;
                // Uses the smaller of the width and height ratios so the whole page is visible;
                // for example, 800x600 for a 1600x900 page gives min(0.5, 0.667) = 0.5. Scrolling
                // is switched off entirely.
                case EScale.FitToWindow:
                    realsize = this.Size;
                    double widthFactor = (double)realsize.Width * (double)DpiX / ((double)picWidth * (double)g.DpiX);
                    realsize = this.Size;
                    double heightFactor = (double)realsize.Height * (double)DpiY / ((double)picHeight * (double)g.DpiY);
                    m_doubleScale = Math.Min(widthFactor, heightFactor);

                    // recalculate resulting size (in pixels) of document
                    AutoScrollMinSize = new Size((int)(m_doubleScale * (g.DpiX / DpiX) * picWidth)-1, (int)(m_doubleScale * (g.DpiY / DpiY) * picHeight)-1);
                    
                    this.AutoScroll = false;
                    this.HScroll = false;
                    this.VScroll = false;
                    break;
                // Keeps the user's factor and only sizes the scroll area; Convert.ToInt32 throws
                // for very large factors.
                case EScale.DoNotFit:
                    try {
                        AutoScrollMinSize = new Size(Convert.ToInt32(picWidth * (m_doubleScale * (g.DpiX / DpiX))), Convert.ToInt32(picHeight * (m_doubleScale * (g.DpiY / DpiY))));
                    } catch (OverflowException) {
                        Trace.WriteLine(StringTable.GetString("WarningIntegerOverflowScaleFactor"), "3.LOGSEV");
                        m_doubleScale = 1.0;
                        AutoScrollMinSize = new Size(Convert.ToInt32(picWidth * (m_doubleScale * (g.DpiX / DpiX))), Convert.ToInt32(picHeight * (m_doubleScale * (g.DpiY / DpiY))));
                    }
                    DisplayScrollBars();
                    break;
                // Fits the height; if the scaled width exceeds the control, the bar size is taken
                // off the height before computing again. Here AutoScrollMinSize is set from the
                // pixel factor before m_doubleScale is converted.
                case EScale.FitToHeight:
                    realsize = this.Size;
                    double vertFitFactor = (double)realsize.Height / (double)picHeight;
                    int newheight = 0;
                    // need to display a horizontal scrollbar?
                    if (vertFitFactor * picWidth > realsize.Width) {                        
                       realsize = Size;
                       vertFitFactor = (double) (realsize.Height - (SystemInformation.VerticalScrollBarWidth)) / (double)picHeight;
                       realsize = Size;
                       newheight = realsize.Height - (SystemInformation.VerticalScrollBarWidth);
                       this.HScroll = true;
                    } else {
                        realsize = Size;
                        newheight = realsize.Height;
                        this.HScroll = false;
                    }

                    this.VScroll = false;
                    // recalculate resulting size (in pixels) of document
                    AutoScrollMinSize = new Size((int)(vertFitFactor * picWidth), newheight);
                    m_doubleScale = vertFitFactor * (DpiX / (double)g.DpiX);
                    break;
            }

            // The Graphics from CreateGraphics is disposed here, so every case must end with break
            // and reach this line.
            g.Dispose();

            if (oldscale != m_doubleScale && ScaleEvent != null) {
                ScaleEvent(this);
            }
        }

        /// <summary>
        /// Computes the factor and resulting pixel size for an arbitrary target size and DPI, such
        /// as a printed page, without changing any state of the control. DoNotFit returns the
        /// current factor and on-screen scroll size.
        /// </summary>
        protected void RecalculateSizeAndZoom (EScale a_mode, Size a_targetSize, PointF a_targetDpi, out double a_factor, out Size a_realsize) {
            int picWidth = OriginalSize.Width;
            int picHeight = OriginalSize.Height;
            if (a_mode == EScale.FitToWidth) {
                // The same fit-to-width rule as the on-screen case, with the scrollbar allowance
                // applied when the scaled height overflows the target.
                double horizFitFactor = (double)a_targetSize.Width / (double)picWidth;
                int newwidth = a_targetSize.Width;
                // need to display a vertical scrollbar?
                if (horizFitFactor * picHeight > a_targetSize.Height) {
                   horizFitFactor = (double)(a_targetSize.Width - (SystemInformation.VerticalScrollBarWidth)) / (double)picWidth;
                   newwidth = a_targetSize.Width - (SystemInformation.VerticalScrollBarWidth);
                }
                a_realsize = new Size(newwidth, (int)(horizFitFactor * picHeight));
                a_factor = horizFitFactor * (DpiX / (double)a_targetDpi.X);
            } else if (a_mode == EScale.FitToWindow) {
                // DpiX/targetDpi converts target pixels into the factor's DpiX-relative units; the
                // smaller ratio wins, as on screen.
                double widthFactor = (double)a_targetSize.Width * (double)DpiX / ((double)picWidth * (double)a_targetDpi.X);
                double heightFactor = (double)a_targetSize.Height * (double)DpiY / ((double)picHeight * (double)a_targetDpi.Y);
                a_factor = Math.Min(widthFactor, heightFactor);
                a_realsize = new Size((int)(a_factor * (a_targetDpi.X / DpiX) * picWidth), (int)(a_factor * (a_targetDpi.Y / DpiY) * picHeight));
            } else if (a_mode == EScale.FitToHeight) {
                // The same fit-to-height rule as the on-screen case, with the scrollbar allowance
                // applied when the scaled width overflows the target.
                double vertFitFactor = (double)a_targetSize.Height / (double)picHeight;
                int newheight = a_targetSize.Height;
                // need to display a horizontal scrollbar?
                if (vertFitFactor * picWidth > a_targetSize.Width) {                        
                   vertFitFactor = (double)(a_targetSize.Height - (SystemInformation.VerticalScrollBarWidth)) / (double)picHeight;
                   newheight = a_targetSize.Height - (SystemInformation.VerticalScrollBarWidth);
                }
                a_realsize = new Size((int)(vertFitFactor * picWidth), newheight);
                a_factor = vertFitFactor * (DpiX / (double)a_targetDpi.X);
            } else {
                // EScale.DoNotFit
                a_factor = ScaleFactor;
                a_realsize = AutoScrollMinSize;
            }
        }
	}
}
