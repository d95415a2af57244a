/*
 * Shows the focused page of a document stock in a Windows Forms user control and wraps an
 * ImageControl that does the drawing, scaling and scrolling. The constructor restores scale,
 * smoothing, scroll position, hilite and keep-scale settings from a config node, and Save writes
 * the same keys back. Focus and stock changes lead to UpdateView, which rebuilds the image
 * document and reapplies the scale rule. Resizes and scale changes lead to
 * m_imageControl_ScaleEvent, which chooses between area selection and hand panning. Key presses
 * and right-clicks move focus between pages and documents, or build a context menu from client
 * operations plus fixed scale, hilite and colour/PDF entries. The keep-scale fields are shared by
 * the menu handlers, UpdateView and Save.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Drawing;
using System.Diagnostics;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

using System.IO;
using System.Reflection;
using Nordaza.Scan.App;
using Nordaza.Scan.Areas;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.View
{
	[ViewInfo("View")]
	public partial class ViewWindowPage: UserControl, IViewWindow, IViewScaleLockInfo
	{
		/// <summary>
		/// Child control that renders the page. It is created in InitializeComponent, gets its
		/// handlers in the constructor, and is disposed in Dispose after those handlers are
		/// removed.
		/// </summary>
		private ImageControl			m_imageControl;
		/// <summary>
		/// Holds the shared selection, hilite area, operation callbacks and status bar callback
		/// given to the constructor; Dispose sets it to null after unhooking its events.
		/// </summary>
		private ViewInitParams          m_initParams;

		/// <summary>
		/// Static, so the static constructor loads both cursors once and every instance shares
		/// them. The open hand marks a pannable image; the closed hand is shown while the left
		/// button is held on it.
		/// </summary>
		private static System.Windows.Forms.Cursor m_handopen;         //!< cursor to open the hand
		private static System.Windows.Forms.Cursor m_handclosed;       //!< cursor to close the hand
		
		/// <summary>
		/// Loads both cursors from resources embedded in this assembly under fixed manifest names
		/// and passes each stream straight to the Cursor constructor.
		/// </summary>
		static ViewWindowPage()
		{
            Assembly myAssembly = Assembly.GetExecutingAssembly();

            Stream myStream;
            myStream = myAssembly.GetManifestResourceStream("ScanViewPage.HandOpen.cur");
            m_handopen = new System.Windows.Forms.Cursor(myStream);

            myStream = myAssembly.GetManifestResourceStream("ScanViewPage.HandClosed.cur");
            m_handclosed = new System.Windows.Forms.Cursor(myStream);		
		}

		/// <summary>
		/// Smoothing flag mirrored into m_imageControl.SmoothImage. It defaults to on, may be
		/// overwritten from config, is toggled from the menu and is written by Save.
		/// </summary>
		private bool m_smoothImages = true;
		/// <summary>
		/// Scroll offset read from config as positive coordinates. UpdateView applies it only once,
		/// on the first update that has an image, as tracked by m_firstPosition.
		/// </summary>
		private Point m_position = new Point(0, 0);
		private bool m_firstPosition = true;
		
		/// <summary>
		/// Last visibility seen by UpdateView or the VisibleChanged handler; a change from false to
		/// true makes the VisibleChanged handler do a full refresh.
		/// </summary>
		private bool m_bVisible;

		/// <summary>
		/// Keep-scale lock. While it is set, UpdateView reapplies m_keepScaleScale and
		/// m_keepScaleMode to every newly focused page and ZoomEventHandler ignores requests. The
		/// factor and mode are captured when the lock is toggled and are also changed by scale menu
		/// clicks while the lock is on.
		/// </summary>
		private bool m_keepScale=false;
		private double m_keepScaleScale;
		private EScale m_keepScaleMode;

		/// <summary>
		/// UpdateView does nothing while this is false; OnHandleCreated and OnHandleDestroyed keep
		/// it in step with the window handle.
		/// </summary>
		private bool m_bHandleCreated = false;
		/// <summary>
		/// Callbacks that return page-level and document-level menu items for a selection. They are
		/// copied from the init params and can be replaced through PageOperations and
		/// DocumentOperations.
		/// </summary>
		private GetMenuItems m_getPageOperations;
		private GetMenuItems m_getDocOperations;
		
		/// <summary>
		/// The right-click menu is kept here so the previous one can be disposed when a new one is
		/// built and when this control is disposed.
		/// </summary>
		private ContextMenuStrip contextMenuStrip = null;

		/// <summary>
		/// Set when, during background scanning, a clicked sub item carries one of four listed
		/// operation UIDs; popupMenu_Closing then leaves PauseLastPageSelection set.
		/// </summary>
		private bool isDocumentOperationsMenuClicked = false;

	    /// <summary>
	    /// Starts from a fresh ColorDialog's default palette and carries the user's custom colours
	    /// from one hilite colour dialog to the next within this instance.
	    /// </summary>
	    private int[] m_CustomColors = new ColorDialog().CustomColors;

	    /// <summary>
	    /// Defaults are put on the image control before config is read, so a missing key leaves
	    /// them in place. Handlers are attached before the final HiliteAreaChanged call, and the
	    /// control starts with the shared hilite area as it is now.
	    /// </summary>
	    public ViewWindowPage(ViewInitParams initParams, IConfigNode config, IViewManager manager)
		{
			InitializeComponent();
			m_initParams = initParams;	
			
			// These defaults, fit to window at factor 1.0 with area selection off, are kept when
			// config is null or a read throws.
			m_imageControl.SmoothImage = m_smoothImages;
			m_imageControl.ScaleFactor = 1.0;				// default
			m_imageControl.ScaleMode = EScale.FitToWindow;	// default
			m_imageControl.SelectAreaMode = false;
			
            // Menu callbacks are copied once here; the PageOperations and DocumentOperations
            // setters can swap them later.
            m_getPageOperations = m_initParams.GetPageOperations;    
            m_getDocOperations = m_initParams.GetDocumentOperations;    

			SizeChanged += new EventHandler(ViewWindowPage_SizeChanged);
			VisibleChanged +=new EventHandler(ViewWindowPage_VisibleChanged);
			
			// we also listen to the registered documents
			m_initParams.selection.PersistentStock.StockChange += new StockChangeEventHandler(PersistentStock_StockChange);
			// Every subscription made here is removed again in Dispose with an equal delegate, so
			// the shared selection and hilite objects stop calling this instance.
			m_initParams.selection.FocusChange += new FocusChangeEventHandler(selection_FocusChange);
            m_initParams.hiliteArea.AreaChanged += new RectangularAreaSyncEventHandler(HiliteAreaChanged);
            // Key and mouse input is taken from the inner image control. ScaleEvent reports scale
            // changes so the cursor and the area-selection mode can follow them.
            m_imageControl.KeyDown +=new KeyEventHandler(ViewWindowPage_KeyDown);
			m_imageControl.MouseDown += new MouseEventHandler(ViewWindowPage_MouseDown);
			m_imageControl.MouseUp += new MouseEventHandler(ViewWindowPage_MouseUp);
            m_imageControl.ScaleEvent += new ScaleChangedEvent(m_imageControl_ScaleEvent);
			// InitializeComponent leaves HiliteArea null, so a PageHiliteArea is installed before
			// the config reads and HiliteAreaChanged below set values on it.
			m_imageControl.HiliteArea = new PageHiliteArea();
            if (config != null)
            {
                // The three try blocks are independent. A missing key in one group leaves that
                // group at its defaults but does not stop the next group from loading.
                try
                {
                    // Only one of the two scale values is restored, chosen by the saved mode. For
                    // example, a saved FitToWidth ignores the saved ScaleFactor, while a saved
                    // DoNotFit restores only the factor.
                    EScale scaleMode = (EScale)config.GetLong("ScaleMode");
                    if (scaleMode == EScale.DoNotFit)
                    {
                        double scaleFactor = config.GetDouble("ScaleFactor");
                        // A factor at or above Int32.MaxValue is not applied; a warning is logged
                        // and the default 1.0 stays.
                        if (scaleFactor < Int32.MaxValue)
                        {
                            m_imageControl.ScaleFactor = scaleFactor;
                        }
                        else
                        {
                            Trace.WriteLine(StringTable.GetString("WarningInvalidScaleFactor"), "3.LOGSEV");
                        }
                    }
                    else
                    {
                        m_imageControl.ScaleMode = scaleMode;
                    }

                    // A single chained assignment keeps the field and the control equal.
                    m_imageControl.SmoothImage = m_smoothImages = config.GetBool("SmoothImages");
                    // Save writes these as absolute values; they are cast back from long to int
                    // here.
                    m_position = new Point((int)config.GetLong("Position.X"), (int)config.GetLong("Position.Y"));
                }
                catch
                {
                    // no saved specific view configuration -> stay with view defauls
                }
             
                try
                {
                    // The colour comes back from the 32-bit ARGB value that Save stored with
                    // ToArgb.
                    m_imageControl.HiliteArea.Show = config.GetBool("ShowHilite");
                    m_imageControl.HiliteArea.Color = Color.FromArgb((int)config.GetLong("HiliteColor"));
                }
                catch
                {
                }

                try
                {
                    // If KeepScale reads but a later key throws, the lock stays set while the
                    // factor or mode keep their field defaults of 0 and default(EScale).
                    m_keepScale = config.GetBool("KeepScale");
                    m_keepScaleScale = config.GetDouble("KeepScaleFactor");
                    m_keepScaleMode = (EScale)config.GetLong("KeepScaleMode");
                }
                catch
                {
                    // doesn't exist in config, don't worry
                }
            }

			// The lock flag is pushed to the control even without config, so the control and
			// m_keepScale agree from the start.
			m_imageControl.ScaleLock = m_keepScale;        
            // Pulls the current shared hilite area once, so the control shows an area that already
            // exists before any AreaChanged event arrives.
            HiliteAreaChanged(m_initParams.hiliteArea.Area);
		}

        /// <summary>
        /// Undoes the constructor's wiring before disposing the image control and dropping the init
        /// params. Removing with a newly built delegate works because delegates with the same
        /// target and method compare equal.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            Trace.WriteLine("ENTER ViewWindowPage.Dispose");
            if (disposing)
            {
	            if (m_imageControl != null)
	            {
	                m_imageControl.KeyDown -= new KeyEventHandler(ViewWindowPage_KeyDown);
					m_imageControl.MouseDown -= new MouseEventHandler(ViewWindowPage_MouseDown);
					m_imageControl.MouseUp -= new MouseEventHandler(ViewWindowPage_MouseUp);
					m_imageControl.ScaleEvent -= new ScaleChangedEvent(m_imageControl_ScaleEvent);
	                m_imageControl.Dispose();
	            }

	            // Selection and hilite area are checked separately because either may be null at
	            // this point.
	            if (m_initParams != null)
	            {
	                if (m_initParams.selection != null)
	                {
	                    m_initParams.selection.FocusChange -= new FocusChangeEventHandler(selection_FocusChange);
	                    m_initParams.selection.PersistentStock.StockChange -= new StockChangeEventHandler(PersistentStock_StockChange);
	                }
	                if (m_initParams.hiliteArea != null)
	                {
	                    m_initParams.hiliteArea.AreaChanged -= new RectangularAreaSyncEventHandler(HiliteAreaChanged);
	                }
	
	                m_initParams = null;
	            }

	            VisibleChanged -= new EventHandler(ViewWindowPage_VisibleChanged);
	            SizeChanged -= new EventHandler(ViewWindowPage_SizeChanged);

				// Also releases the last right-click menu, whose Disposed handlers detach its
				// Opening and Closing handlers.
				if (contextMenuStrip != null)
				{
					contextMenuStrip.Dispose();
					contextMenuStrip = null;
				}

                // Hands this instance's zoom and scroll handlers to the static Remove members of
                // KeyboardHandler, matching the Add calls in RegisterKeyboardHandler.
                this.UnregisterKeyboardHandler();
            }
            base.Dispose( disposing );
            Trace.WriteLine("LEAVE ViewWindowPage.Dispose", "7.LOGSEV");
        }

    /// <summary>
    /// Reports the keep-scale lock for IViewScaleLockInfo. It changes only in the constructor and
    /// in menuCommand_KeepScale_Click.
    /// </summary>
    public bool ScaleLock
    {
      get
      {
        return m_keepScale;
      }
    }

    /// <summary>
    /// Designer setup gives the image control neutral values: null document and hilite area, no
    /// smoothing, fit to window. The constructor then overrides most of them.
    /// </summary>
    private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewWindowPage));
            this.m_imageControl = new Nordaza.Scan.View.ImageControl();
            this.SuspendLayout();

            // 
            // m_imageControl
            // 
            this.m_imageControl.Angle = 0;
            resources.ApplyResources(this.m_imageControl, "m_imageControl");
            this.m_imageControl.CurrentPage = 0;
            this.m_imageControl.Document = null;
            this.m_imageControl.HiliteArea = null;
            this.m_imageControl.MoveTimeout = 0;
            this.m_imageControl.Name = "m_imageControl";
            this.m_imageControl.ScaleFactor = 1D;
            this.m_imageControl.ScaleMode = Nordaza.Scan.View.EScale.FitToWindow;
            this.m_imageControl.SelectAreaMode = false;
            this.m_imageControl.SmoothImage = false;
            // 
            // ViewWindowPage
            // 
            this.Controls.Add(this.m_imageControl);
            this.Name = "ViewWindowPage";
			resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
		}

        /// <summary>
        /// The setter ignores its value; this view keeps no lock state.
        /// </summary>
        public bool LockGUI
        {
            set           
            {
                // nothing to do
            }
        }

        /// <summary>
        /// return additional menu items to insert into the shell menu
        /// </summary>
        public MenuItem[] ViewMenuItems
        {
            get
            {
                // we have none
                return null;
            }
        }

        public bool BlockAccelerators
        {
            get
            {
                // let the commands dispatcher do the dispatching
                return false;
            }
        }

        /// <summary>
        /// in this view we want to have document hirarchy operations displayed
        /// </summary>
        public bool DocumentHierarchyOperations
        {
            get
            {
                // The getter returns true every time, and the setter discards its value.
                return true;
            }

            set
            {
                // nothing to do
            }
        }

		/// <summary>
		/// save current view configuration
		/// </summary>
		/// <param name="node"></param>
		public void Save(IConfigNode node)
		{
			// Writes the keys the constructor reads back. Both ScaleFactor and ScaleMode are
			// stored, but on load only one is used, chosen by the mode.
			node.SetBool("SmoothImages", m_smoothImages);

			node.SetDouble("ScaleFactor", m_imageControl.ScaleFactor);
			node.SetLong("ScaleMode", (long)m_imageControl.ScaleMode);
			// AutoScrollPosition reads back negative once the content is scrolled, while the
			// setter takes positive values, so Math.Abs stores the offset in the form the setter
			// expects.
			node.SetLong("Position.X", Math.Abs(m_imageControl.AutoScrollPosition.X));
			node.SetLong("Position.Y", Math.Abs(m_imageControl.AutoScrollPosition.Y));

			// Without a hilite object the hilite keys are not written, so a later load keeps the
			// hilite defaults.
			if (m_imageControl.HiliteArea != null)
			{
				node.SetBool("ShowHilite", m_imageControl.HiliteArea.Show);
				node.SetLong("HiliteColor", m_imageControl.HiliteArea.Color.ToArgb());
			}

			// The kept factor and mode are written even when the lock is off; they hold whatever
			// was captured at the last toggle or locked scale click.
			node.SetBool("KeepScale", m_keepScale);
			node.SetDouble("KeepScaleFactor", m_keepScaleScale);
			node.SetLong("KeepScaleMode", (long)m_keepScaleMode);
		}

        /// <summary>
        /// Register to all necessery keyboard event handlers
        /// </summary>
        public void RegisterKeyboardHandler(KeyboardHandler kbdHandler)
        {
            // Each subscription to kbdHandler is paired with a Disposed handler that removes it,
            // so the image control stops calling kbdHandler once this view is disposed.
            m_imageControl.OnScrollKeyDown += new KeyDownHandler(kbdHandler.KeyDownHandler);
            this.Disposed += delegate(object sender, EventArgs a)
                                {
                                    m_imageControl.OnScrollKeyDown -= new KeyDownHandler(kbdHandler.KeyDownHandler);
                                };

            m_imageControl.OnScrollClick += new ClickHandler(kbdHandler.ClickHandler);
            this.Disposed += delegate(object sender, EventArgs a)
                            {
                                m_imageControl.OnScrollClick -= new ClickHandler(kbdHandler.ClickHandler);
                            };

            // Passes this instance's zoom and scroll handlers to static members of
            // KeyboardHandler; UnregisterKeyboardHandler passes the same methods to the matching
            // Remove members.
            KeyboardHandler.OnZoomEventAdd = ZoomEventHandler;
            KeyboardHandler.OnScrollEventAdd = ScrollEventHandler;
        }

        /// <summary>
        /// Unregister to all/some keyboard event handlers. It is needed when switch from
        /// full page in preview mode, because the KeyboardHandler defines only
        /// static members.
        /// </summary>
        private void UnregisterKeyboardHandler()
        {
            KeyboardHandler.OnZoomEventRemove = ZoomEventHandler;
            KeyboardHandler.OnScrollEventRemove = ScrollEventHandler;
        }

        /// <summary>
        /// adds new menu items at the page level
        /// </summary>
        public GetMenuItems PageOperations
        {
            get
            {
                return m_getPageOperations;
            }
            set
            {
                // The new callback applies to menus built afterwards. A null value also suppresses
                // document operations, since both menu paths ask for document items only when page
                // operations exist.
                m_getPageOperations = value;
            }
		}

        /// <summary>
        /// adds new menu items at the document level
        /// </summary>
        public GetMenuItems DocumentOperations
        {
            get
            {
                return m_getDocOperations;
            }
            set
            {
                m_getDocOperations = value;
            }
        }

        /// <summary>
        /// get/set the view menu
        /// </summary>
        public ToolStripMenuItem viewMenu
        {
            // The getter returns null, and the setter discards its value.
            get
            {
                return null;
            }
            set
            {
                // we don't need this feature since we provide our own view menu
            }
        }

        #region OnHandleCreate & OnHandleDestroyed
        /// <summary>
        /// One of the derived ViewPane can not show up early because the handle is 
        /// not created or is already destroyed.  In this case, those method tells the 
        /// derived ViewPane that it became or is no longer visible.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // UpdateView reads this flag and skips work until the handle exists.
            m_bHandleCreated = true;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            // After the handle is gone, UpdateView returns early again until a new handle is
            // created.
            m_bHandleCreated = false;
        }
        #endregion OnHandleCreate & OnHandleDestroyed

        #region zoom event handling
        /// <summary>
        /// zoom delegate handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="zoomType"></param>
        public void ZoomEventHandler(object sender, ZoomType zoomType)
        {
            // While the keep-scale lock is on, every request is ignored. Zoom in and out centre on
            // the middle of this control; for example, an 800x600 view zooms about (400, 300). The
            // fit commands set ScaleMode and repaint.
            if (!m_keepScale)
            {
                if (zoomType.Equals(ZoomType.ZoomIn))
                {
                    m_imageControl.ZoomIn(new System.Drawing.Point(this.Width / 2, this.Height / 2));
                }
                else if (zoomType.Equals(ZoomType.ZoomOut))
                {
                    m_imageControl.ZoomOut(new System.Drawing.Point(this.Width / 2, this.Height / 2));
                }
                else if (zoomType.Equals(ZoomType.ZoomToWindow))
                {
                    m_imageControl.ScaleMode = EScale.FitToWindow;
                    m_imageControl.Invalidate();
                }
                else if (zoomType.Equals(ZoomType.ZoomToWidth))
                {
                    m_imageControl.ScaleMode = EScale.FitToWidth;
                    m_imageControl.Invalidate();
                }
                else if (zoomType.Equals(ZoomType.ZoomToHeight))
                {
                    m_imageControl.ScaleMode = EScale.FitToHeight;
                    m_imageControl.Invalidate();
                }

            }
        }
        #endregion zoom event handling

        #region scroll event handling
        /// <summary>
        /// scroll delegate handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cm"></param>
        public void ScrollEventHandler(object sender, ScrollType cm)
        {
            // The scroll type goes straight to the image control, with no keep-scale check.
            m_imageControl.Scroll(cm);
        }
        #endregion scroll event handling

		private void selection_FocusChange(object sender)
		{
			// The sender is not used; any focus change rebuilds the view for the selection's
			// focused page.
			UpdateView();
		}

		/// <summary>
		/// With Ctrl, Left/Right step through pages across documents and Up/Down jump between
		/// documents. Without Ctrl, arrows scroll, +/- zoom, PageUp/PageDown step pages, Home/End
		/// go to the ends of the current document, and Apps opens the menu. e.Handled takes the
		/// move result, so a failed move leaves the key unhandled.
		/// </summary>
		private void ViewWindowPage_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control)
            {
                switch (e.KeyCode)
				{
                    case Keys.Left:
					case Keys.Right:
						// Right means forward. For example, Ctrl+Right on the last page of a
						// document moves to page 0 of the next document.
						e.Handled = MoveFocus(e.KeyCode == Keys.Right);
						break;
					case Keys.Up:
					case Keys.Down:
						// Down means the next document; the page index is kept and clamped by
						// MoveFocusDoc.
						e.Handled = MoveFocusDoc(e.KeyCode == Keys.Down);
						break;
				}
            }
            else
            {
                switch (e.KeyCode)
			    {
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:
                        // Each arrow scrolls a tenth of the view in its direction; see
                        // ScrollImage.
                        ScrollImage(e.KeyCode);
                        break;
                    case Keys.Escape:
                        m_imageControl.CancelSelecting();
                        break;
                    // Unlike ZoomEventHandler, these zoom keys are not gated by the keep-scale
                    // lock; both zoom about the control centre.
                    case Keys.Add:
                        m_imageControl.ZoomIn(new System.Drawing.Point(this.Width / 2, this.Height / 2));
                        break;
                    case Keys.Subtract:
                        m_imageControl.ZoomOut(new System.Drawing.Point(this.Width / 2, this.Height / 2));
                        break;
		            case Keys.PageUp:
		            case Keys.PageDown:
						// move one page
                        e.Handled = MoveFocus(e.KeyCode == Keys.PageDown);
                        break;

		            case Keys.End:
		            case Keys.Home:
						// move to start/end of document
                        e.Handled = MoveFocusStartEnd(e.KeyCode == Keys.Home);
                        break;

		            case Keys.Apps:
						// show popup menu
						if (m_imageControl.Image != null)
						{
							// The menu is built only when an image is shown. The operation
							// callbacks get a new selection that holds just the focused document
							// and page, so the offered operations concern the page on screen.
							MenuItem [] pageMenuItems = null;
							MenuItem [] documentMenuItems = null;
							if (m_getPageOperations != null)
							{
								// ask the client to add operations onto the "view selection"
								IDocumentSelection selection = new DocumentSelection(m_initParams.selection.PersistentStock);
                                if (selection != null)
                                {
                                    selection.AddDocument(m_initParams.selection.FocusedDocument);
                                    IPageSelection pageSelection = selection.GetPageSelection(m_initParams.selection.FocusedDocument);
                                    if (pageSelection != null)
                                    {
                                        pageSelection.AddPage(m_initParams.selection.FocusedPage);
                                        pageMenuItems = m_getPageOperations(selection);
                                        documentMenuItems = (m_getDocOperations == null) ? null : m_getDocOperations(selection);
                                    }
                                }
							}
							// Unlike the right-click path, this menu is not kept in
							// contextMenuStrip and gets no Opening or Closing handlers, so the
							// background-scanning pause logic does not run for it.
							ContextMenuStrip popupMenuStrip = CreatePopupMenu(pageMenuItems, documentMenuItems);
							System.Drawing.Rectangle screenRect = RectangleToScreen(this.ClientRectangle);
                            // A key press has no pointer position, so the menu opens at the
                            // top-left of the client area in screen coordinates.
                            popupMenuStrip.Show(new System.Drawing.Point(screenRect.Left, screenRect.Top));
							e.Handled = true;
						}
		                break;

		            case Keys.Space:
                        // Space is left unhandled and does nothing here.
                        break;
			    }
            }
        }

        /// <summary>
        /// Scrolls by a tenth of this control's size and does nothing if the image control is
        /// missing.
        /// </summary>
        private void ScrollImage(Keys key)
        {
            if (m_imageControl != null)
            {
                // For example, an 800x600 view scrolls 80 px horizontally or 60 px vertically per
                // key press.
                int step = Width / 10;
                int stepV = Height / 10;
                if (key == Keys.Left)
                {
                    // The getter returns a negated offset and the setter takes a positive one,
                    // hence the outer negation. For example, at X = -200 with step 80, Left sets
                    // 120 and moves the view 80 px toward the left edge.
                    m_imageControl.AutoScrollPosition = new Point(-(m_imageControl.AutoScrollPosition.X + step),
                                                                 -m_imageControl.AutoScrollPosition.Y);
                }
                else if (key == Keys.Right)
                {
                    // The same idea: at X = -200, Right sets 280, moving 80 px further right.
                    m_imageControl.AutoScrollPosition = new Point(-(m_imageControl.AutoScrollPosition.X - step),
                                                                 -m_imageControl.AutoScrollPosition.Y);
                }
                else if (key == Keys.Up)
                {
                    // Up and Down apply the same sign handling to the vertical offset with stepV.
                    m_imageControl.AutoScrollPosition = new Point(-m_imageControl.AutoScrollPosition.X,
                                                                 -(m_imageControl.AutoScrollPosition.Y + stepV));
                }
                else if (key == Keys.Down)
                {
                    m_imageControl.AutoScrollPosition = new Point(-m_imageControl.AutoScrollPosition.X,
                                                                 -(m_imageControl.AutoScrollPosition.Y - stepV));
                }
            }
        }

		/// <summary>
		/// Moves focus one page forward or back through the whole stock, crossing document
		/// boundaries and stopping at the ends. Forward from the last page of the last document
		/// refocuses that same page; back from page 0 of the first document refocuses page 0. Any
		/// exception, for instance when no document is focused, is swallowed and reported as false.
		/// </summary>
		private bool MoveFocus(bool movedown)
		{
            // do the page scrolling
		    try
		    {
                // The index lookups and the SetFocus call all happen inside one StockReadLock
                // scope, which is disposed when the block ends.
                using (new StockReadLock(m_initParams.selection.PersistentStock))
				{
					// select next page
					int docindex = m_initParams.selection.PersistentStock.Stock.DocumentIndexOf(m_initParams.selection.FocusedDocument);
                    int pageindex = m_initParams.selection.FocusedDocument.PageIndexOf(m_initParams.selection.FocusedPage);
					IPage page = null;
					IDocument doc = m_initParams.selection.FocusedDocument;
					if (movedown)
					{
						// Example: page index 2 of a 3-page document at index 1 of 4 documents
						// moves to page 0 of document 2.
						if (pageindex == m_initParams.selection.FocusedDocument.PageCount - 1)
						{
							if (docindex == m_initParams.selection.PersistentStock.Stock.DocumentCount - 1)
								page = doc.PageAt(doc.PageCount - 1);
							else
							{
								doc = m_initParams.selection.PersistentStock.Stock.DocumentAt(
									Math.Min(m_initParams.selection.PersistentStock.Stock.DocumentCount - 1, docindex + 1));
								page = doc.PageAt(0);
							}
						}
						else
							page = doc.PageAt(Math.Min(doc.PageCount - 1, pageindex + 1));
					}
					else
					{
						// Backward example: page 0 of document 3 moves to the last page of
						// document 2.
						if (pageindex == 0)
						{
							if (docindex == 0)
								page = doc.PageAt(0);
							else
							{
								doc = m_initParams.selection.PersistentStock.Stock.DocumentAt(Math.Max(0, docindex - 1));
								page = doc.PageAt(doc.PageCount - 1);
							}
						}
						else
							page = doc.PageAt(Math.Max(0, pageindex - 1));
					}
					// Setting focus raises the selection's FocusChange, which this view handles
					// through selection_FocusChange and UpdateView.
					m_initParams.selection.SetFocus(doc, page);
		        }
                return true;
            }
            catch
            {
                return false;
            }
		}

        /// <summary>
        /// Jumps to the first or last page of the focused document under the read lock; any
        /// exception gives false. The computed pageindex is not used.
        /// </summary>
        private bool MoveFocusStartEnd(bool start)
        {
            // do the page scrolling
            try
            {
                using (new StockReadLock(m_initParams.selection.PersistentStock))
                {
                    // select next page
                    int pageindex = m_initParams.selection.FocusedDocument.PageIndexOf(m_initParams.selection.FocusedPage);
                    IPage page = null;
                    if (start)
                    {
                        page = m_initParams.selection.FocusedDocument.PageAt(0);
                    }
                    else
                    {
                        page = m_initParams.selection.FocusedDocument.PageAt(m_initParams.selection.FocusedDocument.PageCount - 1);
                    }
                    m_initParams.selection.SetFocus(m_initParams.selection.FocusedDocument, page);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Jumps to the neighbouring document, clamped at the first and last, and keeps the page
        /// index clamped to the target's page count. For example, from page 5 into a 3-page
        /// document it lands on page 2. At either end the same document is refocused.
        /// </summary>
        private bool MoveFocusDoc(bool nextdoc)
		{
			// do the document scrolling
		    try
		    {
                using (new StockReadLock(m_initParams.selection.PersistentStock))
				{
					// select next document
					int docindex = m_initParams.selection.PersistentStock.Stock.DocumentIndexOf(m_initParams.selection.FocusedDocument);
					int pageindex = m_initParams.selection.FocusedDocument.PageIndexOf(m_initParams.selection.FocusedPage);
					if (nextdoc)
					{
						IDocument doc = m_initParams.selection.PersistentStock.Stock.DocumentAt(
							Math.Min(m_initParams.selection.PersistentStock.Stock.DocumentCount - 1, docindex + 1));
						m_initParams.selection.SetFocus(doc, doc.PageAt(Math.Min(doc.PageCount - 1, pageindex)));
					}
					else
					{
						IDocument doc = m_initParams.selection.PersistentStock.Stock.DocumentAt(Math.Max(0, docindex - 1));
						m_initParams.selection.SetFocus(doc, doc.PageAt(Math.Min(doc.PageCount - 1, pageindex)));
					}
                }
                return true;
            }
            catch
            {
                return false;
            }
		}

		/// <summary>
		/// Has an effect only during background scanning. When the right-click menu opens, it
		/// resets the document-operation flag and sets PauseLastPageSelection on the stock.
		/// </summary>
		private void popupMenu_Opening(object sender, CancelEventArgs e)
		{
			if (!m_initParams.selection.PersistentStock.BackGroundScanning)
				return;

			isDocumentOperationsMenuClicked = false;
			m_initParams.selection.PersistentStock.PauseLastPageSelection = true;
		}

		/// <summary>
		/// During background scanning, this clears the pause again after a blocking 1000 ms sleep.
		/// If one of the listed document operations was clicked, it leaves the pause set.
		/// </summary>
		private void popupMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			if (!m_initParams.selection.PersistentStock.BackGroundScanning)
				return;

			if (m_initParams.selection.PersistentStock.PauseLastPageSelection && !isDocumentOperationsMenuClicked)
			{
				System.Threading.Thread.Sleep(1000);
				m_initParams.selection.PersistentStock.PauseLastPageSelection = false;
			}
		}

		/// <summary>
		/// Raised for clicks on the drop-down children of items built by GetContextMenuItems.
		/// During background scanning, a Tag that is an IManualOperation whose UID equals one of
		/// four fixed strings sets the flag read by popupMenu_Closing.
		/// </summary>
		private void subitem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (!m_initParams.selection.PersistentStock.BackGroundScanning)
				return;

			if (e.ClickedItem != null && e.ClickedItem.Tag != null)
			{
				IManualOperation op = e.ClickedItem.Tag as IManualOperation;
				if (op != null && !string.IsNullOrEmpty(op.UID))
				{
					if (op.UID == "AGG_MN7 - ChangeIndex" ||
						op.UID == "AGG_MN9 - MoveToBatch" ||
						op.UID == "AGG_MN10 - MoveToFolder" ||
						op.UID == "AGG_MN6 - MoveToGroup")
					{
						isDocumentOperationsMenuClicked = true;
					}
				}
			}
		}

        #region handling of context menu in the ViewWindow
        /// <summary>
        /// Converts client MenuItem descriptions into tool strip items recursively. A null entry
        /// becomes a separator and subItems become the item's drop-down. Each item gets status-bar
        /// enter/leave handlers, each removed again on Disposed, plus a drop-down click handler for
        /// the pause logic.
        /// </summary>
        private ToolStripItemCollection GetContextMenuItems(ToolStrip menuOwner, MenuItem[] items)
        {
            // The collection is tied to menuOwner but starts empty; the caller then adds its items
            // to the real menu.
            ToolStripItemCollection menuItems = new ToolStripItemCollection(menuOwner, new ToolStripSeparator[0]);
        
            // items must not be null; CreatePopupMenu checks this before each call.
            for (int i = 0; i < items.Length; i++)
            {
                MenuItem item = items[i];
                if (item == null)
                {
                    // if the items passed in was a null, just add a separater.
                    menuItems.Add(new ToolStripSeparator());
                }
                else
                {
                    ToolStripMenuItem subitem = MenuBuilder.Item(
                        item.name,
                        item.clickHandler,
                        item.updateHandler);

                    subitem.Image = item.image;
                    subitem.ToolTipText = item.description;
                    // The tag carries the client's object, for example an IManualOperation, which
                    // subitem_DropDownItemClicked reads back.
                    subitem.Tag = item.tag;

                    subitem.MouseEnter += new EventHandler(mnu_MouseEnter);
                    subitem.Disposed += delegate(object sender, EventArgs e)
                    {
                        subitem.MouseEnter -= new EventHandler(mnu_MouseEnter);
                    };

                    subitem.MouseLeave += new EventHandler(mnu_MouseLeave);
                    subitem.Disposed += delegate(object sender, EventArgs e)
                    {
                        subitem.MouseLeave -= new EventHandler(mnu_MouseLeave);
                    };

                    // Lets subitem_DropDownItemClicked see clicks on this item's children.
                    subitem.DropDownItemClicked += new ToolStripItemClickedEventHandler(subitem_DropDownItemClicked);

                    if (item.subItems != null)
                    {
                        // Recursion goes as deep as the client's subItems nesting; all levels
                        // share the same owner strip.
                        subitem.DropDownItems.AddRange(GetContextMenuItems(menuOwner, item.subItems));
                    }
                    menuItems.Add(subitem);
                }
            } // end of for
            return menuItems;
        }
#endregion

        /// <summary>
        /// Creates a context menu
        /// </summary>
        /// <returns>Returns a PopupMenu to be shown on context menu event</returns>
        private ContextMenuStrip CreatePopupMenu(MenuItem [] pageItems, MenuItem[] documentItems)
        {
			// Menu order: page operations, document operations, the Scale submenu, then an
			// optional colour or PDF entry. A separator follows each client group only when that
			// group has at least one item.
			ContextMenuStrip popupMenu = new ContextMenuStrip();

            ToolStripItemCollection pageMenuItems = null;
            if (pageItems != null)
            {
                pageMenuItems = GetContextMenuItems(popupMenu, pageItems);
            }

            ToolStripItemCollection documentMenuItems = null;
            if (documentItems != null)
            {
                documentMenuItems = GetContextMenuItems(popupMenu, documentItems);
            }


			ToolStripMenuItem itemHilite = MenuBuilder.Item(StringTable.GetString("&Hilite Area"));
            // Without a shared hilite area, the Hilite submenu stays empty and disabled.
            if (m_initParams.hiliteArea != null)
            {
                itemHilite.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("&Show"),
                    StringTable.GetString("Description of Show"),
                    new EventHandler(menuCommand_ShowHilite_Click),
                    new EventHandler(menuCommand_ShowHilite_Update),
                    m_imageControl.HiliteArea.Show,
                    m_initParams.hiliteArea != null));
                itemHilite.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("Change &Color"),
                    StringTable.GetString("Description of Change Color"),
                    new EventHandler(menuCommand_HiliteColor_Click), null,
                    false,
                    m_initParams.hiliteArea != null));
            }
            else
            {
                itemHilite.Enabled = false;
            }
			
            // scale menuitem
            ToolStripMenuItem itemScale = MenuBuilder.Item(StringTable.GetString("&Scale"));
            // Each percentage item stores its factor, which menuCommand_scale_Click and
            // menuCommand_scale_Update read back from Tag as a double.
            itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("20 %"),
				StringTable.GetString("Description of 20%"),
						0.2,
						new EventHandler(menuCommand_scale_Click),
				new EventHandler(menuCommand_scale_Update),
						m_imageControl.ScaleFactor == 0.2,
						!m_keepScale));
            itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("40 %"),
				StringTable.GetString("Description of 40%"),
						0.4,
						new EventHandler(menuCommand_scale_Click),
				new EventHandler(menuCommand_scale_Update),
						m_imageControl.ScaleFactor == 0.4,
						!m_keepScale));
            itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("60 %"),
				StringTable.GetString("Description of 60%"),
						0.6,
						new EventHandler(menuCommand_scale_Click),
				new EventHandler(menuCommand_scale_Update),
						m_imageControl.ScaleFactor == 0.6,
						!m_keepScale));
            itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("80 %"),
				StringTable.GetString("Description of 80%"),
						0.8,
						new EventHandler(menuCommand_scale_Click),
				new EventHandler(menuCommand_scale_Update),
						m_imageControl.ScaleFactor == 0.8,
						!m_keepScale));
            itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("100 %"),
				StringTable.GetString("Description of 100%"),
						1.0,
						new EventHandler(menuCommand_scale_Click),
				new EventHandler(menuCommand_scale_Update),
						m_imageControl.ScaleFactor == 1.0,
						!m_keepScale));
			itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("150 %"),
				StringTable.GetString("Description of 150%"),
						1.5,
						new EventHandler(menuCommand_scale_Click),
				new EventHandler(menuCommand_scale_Update),
						m_imageControl.ScaleFactor == 1.5,
						!m_keepScale));
			itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("200 %"),
				StringTable.GetString("Description of 200%"),
						2.0,
						new EventHandler(menuCommand_scale_Click),
				new EventHandler(menuCommand_scale_Update),
						m_imageControl.ScaleFactor == 2.0,
						!m_keepScale));
            itemScale.DropDownItems.Add(new ToolStripSeparator());
						
			// Fit entries store an EScale value, which the scaleMode handlers read back from Tag.
			itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("Whole &Page"),
				StringTable.GetString("Description of Whole Page"),
				EScale.FitToWindow,
				new EventHandler(menuCommand_scaleMode_Click),
				new EventHandler(menuCommand_scaleMode_Update),
					m_imageControl.ScaleMode == EScale.FitToWindow,
					!m_keepScale));
			itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("Page &Height"),
				StringTable.GetString("Description of Page Height"),
				EScale.FitToHeight,
				new EventHandler(menuCommand_scaleMode_Click),
				new EventHandler(menuCommand_scaleMode_Update),
					m_imageControl.ScaleMode == EScale.FitToHeight,
					!m_keepScale));
			itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("Page &Width"),
				StringTable.GetString("Description of Page Width"),
				EScale.FitToWidth,
				new EventHandler(menuCommand_scaleMode_Click),
				new EventHandler(menuCommand_scaleMode_Update),
					m_imageControl.ScaleMode == EScale.FitToWidth,
					!m_keepScale));
            itemScale.DropDownItems.Add(new ToolStripSeparator());
			// Keep Scale and Smooth Images are toggles built from the current field values; their
			// update handlers refresh the check marks.
			itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("&Keep Scale"),
				StringTable.GetString("Description of Keep Scale"),
				new EventHandler(menuCommand_KeepScale_Click),
				new EventHandler(menuCommand_KeepScale_Update),
				m_keepScale,
				true));
            itemScale.DropDownItems.Add(MenuBuilder.Item(StringTable.GetString("Smooth &Images"),
				StringTable.GetString("Description of Smooth Images"),
				new EventHandler(menuCommand_SmoothImages_Click),
				new EventHandler(menuCommand_SmoothImages_Update),
				m_smoothImages,
				true));
			itemScale.DropDownItems.Add(new ToolStripSeparator());
			// The Hilite submenu sits at the end of the Scale submenu, not at the top level.
			itemScale.DropDownItems.Add(itemHilite);

            if (pageMenuItems != null)
            {
                popupMenu.Items.AddRange(pageMenuItems);
                if (pageMenuItems.Count > 0)
                    popupMenu.Items.Add(new ToolStripSeparator());
            }

            if (documentMenuItems != null)
            {
                popupMenu.Items.AddRange(documentMenuItems);
                if (documentMenuItems.Count > 0)
                    popupMenu.Items.Add(new ToolStripSeparator());
            }

            popupMenu.Items.Add(itemScale);

            // The colour check runs under the stock read lock; IsHidingColorImage also takes its
            // own try-lock inside.
            HidingColorImage hideColorImage = HidingColorImage.NoColorImage;
            using (new StockReadLock(m_initParams.selection.PersistentStock))
            {
                hideColorImage = IsHidingColorImage();
            }

            ToolStripMenuItem itemFullImage = null;
            // NoColorImage adds no entry. ColorImage adds the colour-view command, and
            // PdfReplacement adds the PDF-view command.
            switch (hideColorImage)
            {
                case HidingColorImage.ColorImage:
                    itemFullImage = MenuBuilder.Item(StringTable.GetString("View_Color"),
                            StringTable.GetString("Description of View color image"),
                            new EventHandler(menuCommand_ViewColorImage_Click),
                            new EventHandler(menuCommand_ViewColorImage_Update),
                            false, true);
                    break;

                case HidingColorImage.PdfReplacement:
                    itemFullImage = MenuBuilder.Item(StringTable.GetString("ViewPdf"),
                        StringTable.GetString("ViewPdfTooltip"),
                            new EventHandler(menuCommand_ViewPdf_Click),
                            new EventHandler(menuCommand_ViewPdf_Update),
                            false, true);
                    break;
            }

            if (itemFullImage != null)
            {
                AddEnterLeaveEvents(itemFullImage);
                popupMenu.Items.Add(itemFullImage);
            }

	        // The hilite and scale children get status-bar handlers here. itemHilite itself gets
	        // them in the second loop, because it is one of itemScale's drop-down items.
	        foreach (ToolStripItem childHitItem in itemHilite.DropDownItems)
			{
				AddEnterLeaveEvents(childHitItem);
			}

			foreach (ToolStripItem childScaleItem in itemScale.DropDownItems)
			{
				AddEnterLeaveEvents(childScaleItem);
			}

            return popupMenu;
        }

		/// <summary>
		/// Attaches status-bar enter/leave handlers, each paired with a Disposed handler that
		/// removes it. Separators and other non-menu items fail the type test and are skipped.
		/// </summary>
		private void AddEnterLeaveEvents(ToolStripItem toolStripItem)
		{
			ToolStripMenuItem toolStripMenuItem = toolStripItem as ToolStripMenuItem;
			if (toolStripMenuItem != null)
			{
                toolStripMenuItem.MouseEnter += new EventHandler(mnu_MouseEnter);
                toolStripMenuItem.Disposed += delegate(object sender, EventArgs e)
                {
                    toolStripMenuItem.MouseEnter -= new EventHandler(mnu_MouseEnter);
                };

                toolStripMenuItem.MouseLeave += new EventHandler(mnu_MouseLeave);
                toolStripMenuItem.Disposed += delegate(object sender, EventArgs e)
                {
                    toolStripMenuItem.MouseLeave -= new EventHandler(mnu_MouseLeave);
                };
			}
		}

		/// <summary>
		/// Clears the status bar text when the pointer leaves an item; does nothing if no status
		/// callback was supplied.
		/// </summary>
		private void mnu_MouseLeave(object sender, EventArgs e)
		{
			if (m_initParams.StatusBarTextChange != null)
				m_initParams.StatusBarTextChange(String.Empty);
		}

		/// <summary>
		/// Shows the hovered item's tooltip, which GetContextMenuItems fills from the operation's
		/// description.
		/// </summary>
		private void mnu_MouseEnter(object sender, EventArgs e)
		{
			if (m_initParams.StatusBarTextChange != null)
				m_initParams.StatusBarTextChange((sender as ToolStripMenuItem).ToolTipText);
		}

		/// <summary>
		/// Drops the cached image before UpdateView so the page is redrawn from current stock data.
		/// The VisibleChanged handler also calls this, with a null sender.
		/// </summary>
		private void PersistentStock_StockChange(object sender)
		{
			m_imageControl.InvalidateImage();	// recreate the image
			UpdateView();
		}

        /// <summary>
        /// Rebuilds the displayed document for the focused page and reapplies the scale rule. It
        /// returns early when there is no parent, no handle, or the control is hidden; a hidden
        /// view catches up through VisibleChanged. Calls from other threads are marshalled with
        /// Invoke, but only after the visibility checks have passed.
        /// </summary>
        private void UpdateView()
        {
            if(Parent == null)
            {               
                return;
            }
            if (!m_bHandleCreated)
				return;         // not yet actually arrived in layout.
            // Recording visibility here as well keeps the false-to-true check in the
            // VisibleChanged handler accurate.
            m_bVisible = this.Visible;

            // these two checks have to be in this order
            if (!m_bVisible)
                return;

            // Invoke waits while UpdateView runs again on the control's thread, where the same
            // checks are repeated.
            if (InvokeRequired)
            {
                ViewWindowPage.SimpleMethod method = new ViewWindowPage.SimpleMethod(UpdateView);
                Invoke(method);
                return;
            }

            IDocumentSelection selection = m_initParams.selection;
            // UseColorImage chooses ImageDocument2 over ImageDocument;
            // menuCommand_ViewColorImage_Click sets it only around one refresh.
            if (selection.PersistentStock.UseColorImage)
            {
                m_imageControl.Document = new ImageDocument2(selection.FocusedPage, selection.PersistentStock);
            }
            else
            {
                m_imageControl.Document = new ImageDocument(selection.FocusedPage, selection.PersistentStock);
            }
            // After the document swap the scale is assigned again. With the lock on, the kept
            // factor and mode win; in DoNotFit the current factor is written back unchanged;
            // otherwise the current fit mode is written back.
            EScale lastMode = m_imageControl.ScaleMode;
            if (m_keepScale)
            {
                m_imageControl.ScaleFactor = m_keepScaleScale;
                m_imageControl.ScaleMode = m_keepScaleMode;
            }
            else if (lastMode == EScale.DoNotFit)
            {
                double lastFactor = m_imageControl.ScaleFactor;
                m_imageControl.ScaleFactor = lastFactor;
            }
            else
            {
                m_imageControl.ScaleMode = lastMode;
            }
            
            // the first time set, take the saved one
            if (m_firstPosition && m_imageControl.Image != null)
            {
                m_imageControl.AutoScrollPosition = m_position;
                m_firstPosition = false;
            }
            else
            {
                // with this trick scrollbars are really updated ;-)
                Point p = new Point(Math.Abs(m_imageControl.AutoScrollPosition.X), Math.Abs(m_imageControl.AutoScrollPosition.Y));
                m_imageControl.AutoScrollPosition = p;
            }
            UpdateTitle();
            m_imageControl.Invalidate();
        }

		/// <summary>
		/// Parameterless delegate used to run UpdateView on the control's thread.
		/// </summary>
		private delegate void SimpleMethod();

        /// <summary>
        /// Marshals to the image control's thread when needed and runs itself again there with the
        /// same value.
        /// </summary>
        private void SetSelectAreaMode(bool b)
        {
            if (m_imageControl.InvokeRequired)
            {
                SetSelectAreaModeCallback d = new SetSelectAreaModeCallback(SetSelectAreaMode);
                m_imageControl.Invoke(d, new object[] { b });
            }
            else
            {
                m_imageControl.SelectAreaMode = b;
            }
        }

        /// <summary>
        /// Same marshalling pattern for this control's cursor.
        /// </summary>
        private void SetCursor(Cursor c)
        {
            if (this.InvokeRequired)
            {
                SetCursorCallback d = new SetCursorCallback(SetCursor);
                this.Invoke(d, new object[] { c });
            }
            else
            {
                this.Cursor = c;
            }
        }

        private delegate void SetSelectAreaModeCallback(bool b);
        private delegate void SetCursorCallback(Cursor c);

        /// <summary>
        /// If the scaled image's scroll size fits inside this control in both directions, it turns
        /// area selection on with an arrow cursor; otherwise it turns selection off and shows the
        /// open hand. For example, a 600x900 image in an 800x600 view is too tall, so panning is
        /// chosen. Exceptions are logged, and the state is left as it was.
        /// </summary>
        private void m_imageControl_ScaleEvent(object sender)
        {
            if (m_imageControl != null)
            {
                try
                {
                    System.Drawing.Rectangle windowRect = this.ClientRectangle;
                    if (((m_imageControl.AutoScrollMinSize.Width <= windowRect.Width) &&
                        (m_imageControl.AutoScrollMinSize.Height <= windowRect.Height)))
                    {
                        SetSelectAreaMode(true);
                        SetCursor(Cursors.Arrow);
                    }
                    else
                    {
                        SetSelectAreaMode(false);
                        if (m_handopen != null)
                        {
                            SetCursor(m_handopen);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
            }
        }

        // menu commands
        private void menuCommand_SmoothImages_Update(object sender, EventArgs e)
		{
			((ToolStripMenuItem)sender).Checked = m_smoothImages;
		}

		private void menuCommand_SmoothImages_Click(object sender, EventArgs e)
		{
			// Flips the flag, pushes it to the control and repaints; Save persists it later.
			m_smoothImages = !m_smoothImages;
			m_imageControl.SmoothImage = m_smoothImages;
			m_imageControl.Invalidate();
		}

		private void menuCommand_KeepScale_Update(object sender, EventArgs e)
		{
			((ToolStripMenuItem)sender).Checked = m_keepScale;
		}

		/// <summary>
		/// Each toggle captures the control's current factor and mode, in both directions, so
		/// turning the lock on keeps the scale shown now. The new lock is pushed to the control,
		/// and CommandsDispatcher.Instance is told.
		/// </summary>
		private void menuCommand_KeepScale_Click(object sender, EventArgs e)
		{
			m_keepScale = !m_keepScale;
			m_keepScaleScale = m_imageControl.ScaleFactor;
			m_keepScaleMode = m_imageControl.ScaleMode;
			m_imageControl.ScaleLock = m_keepScale;
            CommandsDispatcher.Instance.ScaleLockUpdated();
		}

		/// <summary>
		/// Puts an item's tooltip on the status bar if a status callback exists.
		/// </summary>
		private void popup_Selected(ToolStripMenuItem item)
		{
			if (m_initParams.StatusBarTextChange != null)
				m_initParams.StatusBarTextChange(item.ToolTipText);
		}

		private void menuCommand_ShowHilite_Update(object sender, EventArgs e)
		{
			((ToolStripMenuItem)sender).Checked = m_imageControl.HiliteArea.Show;
		}

		/// <summary>
		/// Toggles the hilite visibility on the control and repaints; the shared hilite area itself
		/// is not changed.
		/// </summary>
		private void menuCommand_ShowHilite_Click(object sender, EventArgs e)
		{
			m_imageControl.HiliteArea.Show = !m_imageControl.HiliteArea.Show;
			m_imageControl.Invalidate();
		}

		/// <summary>
		/// The dialog opens with the current colour and this instance's palette. Only OK stores the
		/// new palette and colour and repaints; Cancel changes nothing.
		/// </summary>
		private void menuCommand_HiliteColor_Click(object sender, EventArgs e)
		{
            ColorDialog myDialog = new ColorDialog();
            myDialog.CustomColors = m_CustomColors;
            myDialog.Color = m_imageControl.HiliteArea.Color;
            if(myDialog.ShowDialog(this) == DialogResult.OK)
            {
                m_CustomColors = myDialog.CustomColors;
                m_imageControl.HiliteArea.Color = myDialog.Color;
                m_imageControl.Invalidate();
            }
        }

	    #region Color handling
        /// <summary>
        /// Result of IsHidingColorImage; it decides which extra view entry, if any, the context
        /// menu gets.
        /// </summary>
        private enum HidingColorImage
        {
            ColorImage,
            NoColorImage,
            PdfReplacement
        }

		/// <summary>
		/// Returns NoColorImage when colour display is already on, when no page is focused or the
		/// page is removed, when the page has no colour data, or when an exception is caught and
		/// logged. Otherwise it returns PdfReplacement if the raw bytes begin with a PDF header,
		/// and ColorImage if they do not.
		/// </summary>
		private HidingColorImage IsHidingColorImage()
		{
			IDocumentSelection selection = m_initParams.selection;

			if (selection.PersistentStock.UseColorImage)
				return HidingColorImage.NoColorImage;		// hide menu item

			try
			{
				IPage page = selection.FocusedPage;
                if (page == null)
                    return HidingColorImage.NoColorImage;
                if (page.IsRemoved)
					return HidingColorImage.NoColorImage;

				// The try-lock is given a 5000 ms limit; the using block releases it on every
				// return path.
				using (new StockTryReadLock(selection.PersistentStock, 5000))
				{
                    if (page.Image.ColorDataAvailable)
                    {
                        if (IsDualStreamPdf(page))
                        {
                            return HidingColorImage.PdfReplacement;
                        }
                        else
                        {
                            return HidingColorImage.ColorImage;
                        }
                    }
                    else
                    {
                        return HidingColorImage.NoColorImage;
                    }
                }

			}
			catch(Exception ex)             // this really should be only for these InvalidOpertationException and empty page ones..
			{
				Trace.WriteLine(ex.ToString());
				return HidingColorImage.NoColorImage;
			}
		}

        /// <summary>
        /// True only when the page's raw bytes are longer than four bytes and begin with the text
        /// %PDF, compared ignoring case. Null data gives false, and a buffer of exactly four bytes
        /// also fails because the length test is strict.
        /// </summary>
        private bool IsDualStreamPdf(IPage page)
        {
			string MarkFieldPdf = "%PDF";

			byte [] data = page.Image.GetRawBytes();
			if (data == null)
				return false;

			if (data.Length > MarkFieldPdf.Length)
			{
				string tempMarkFieldPdf = System.Text.Encoding.ASCII.GetString(data, 0, MarkFieldPdf.Length);
				if (string.Compare(MarkFieldPdf, tempMarkFieldPdf, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return true;
				}
			}

            return false;
        }
        #endregion


        #region menu commands
        /// <summary>
        /// Turns colour display on only long enough to rebuild the view through
        /// selection_FocusChange and raise ImageDataChanged, then turns it off again. The next
        /// refresh from any source shows the normal image.
        /// </summary>
        private void menuCommand_ViewColorImage_Click(object sender, EventArgs e)
        {
			IDocumentSelection selection = m_initParams.selection;
            selection.PersistentStock.UseColorImage = true;
            this.selection_FocusChange(selection);
            selection.ImageDataChanged();
            selection.PersistentStock.UseColorImage = false;
        }

        private void menuCommand_ViewColorImage_Update(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// Shows a wait cursor while a PdfViewer is initialised for the focused page. If Init
		/// succeeds, the viewer is shown modally and disposed by the using block afterwards.
		/// Exceptions are logged, and finally restores the previous cursor.
		/// </summary>
		private void menuCommand_ViewPdf_Click(object sender, EventArgs e)
		{
			IDocumentSelection selection = m_initParams.selection;

			Cursor oldCursor = this.Cursor;
			try
			{
				this.Cursor = Cursors.WaitCursor;

				using (PdfViewer viewer = new PdfViewer())
				{
					if (viewer.Init(selection.FocusedPage, selection.PersistentStock))
					{
						viewer.ShowDialog(this);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Exception while displaying PDF: " + ex.Message, "2.LOGSEV");
			}
			finally
			{
				this.Cursor = oldCursor;
			}
		}

		private void menuCommand_ViewPdf_Update(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// With the lock on, the chosen factor also becomes the kept factor and the kept mode
		/// switches to DoNotFit, so later pages open at this factor.
		/// </summary>
		private void menuCommand_scale_Click(object sender, EventArgs e)
		{
			if (m_keepScale)
			{
                m_keepScaleScale = (double)(((ToolStripMenuItem)sender).Tag);
				m_keepScaleMode = EScale.DoNotFit;
			}
            m_imageControl.ScaleFactor = (double)(((ToolStripMenuItem)sender).Tag);
			m_imageControl.Invalidate();
		}
		/// <summary>
		/// Checked only when the factor matches exactly and no fit mode is active. For example, 100
		/// % is not checked under FitToWindow even at factor 1.0.
		/// </summary>
		private void menuCommand_scale_Update(object sender, EventArgs e)
		{
			((ToolStripMenuItem)sender).Checked =
                (m_imageControl.ScaleFactor == (double)(((ToolStripMenuItem)sender).Tag)) &&
				(m_imageControl.ScaleMode == EScale.DoNotFit);
		}

		/// <summary>
		/// With the lock on, only the kept mode changes; the kept factor stays as captured.
		/// </summary>
		private void menuCommand_scaleMode_Click(object sender, EventArgs e)
		{
			if (m_keepScale)
				m_keepScaleMode = (EScale)(((ToolStripMenuItem)sender).Tag);
			m_imageControl.ScaleMode = (EScale)(((ToolStripMenuItem)sender).Tag);
			m_imageControl.Invalidate();
		}
		/// <summary>
		/// Checked when the item's EScale tag equals the control's current mode.
		/// </summary>
		private void menuCommand_scaleMode_Update(object sender, EventArgs e)
		{
			((ToolStripMenuItem)sender).Checked = (m_imageControl.ScaleMode == (EScale)(((ToolStripMenuItem)sender).Tag));
		}
        #endregion

		/// <summary>
		/// A right-click on an image builds a new context menu at the pointer and disposes the
		/// previous one first. A left-click on a pannable image shows the closed hand.
		/// </summary>
		private void ViewWindowPage_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && m_imageControl.Image != null)
			{
				MenuItem [] pageMenuItems = null;
                MenuItem[] docMenuItems = null;
                if (m_getPageOperations != null)
				{
					// ask the client to add operations onto the "view selection"
                    IDocumentSelection selection = new DocumentSelection(m_initParams.selection.PersistentStock);
					// Unlike the Apps key path, the temporary selection first copies the shared
					// selection and only then adds the focused document and page.
					selection.CopyFrom(m_initParams.selection);
                    if (selection != null)
                    {
                        selection.AddDocument(m_initParams.selection.FocusedDocument);
                        IPageSelection pageSelection = selection.GetPageSelection(m_initParams.selection.FocusedDocument);
                        if (pageSelection != null)
                        {
                            pageSelection.AddPage(m_initParams.selection.FocusedPage);
                            pageMenuItems = m_getPageOperations(selection);
                            docMenuItems = (m_getDocOperations == null) ? null : m_getDocOperations(selection);
                        }
                    }
				}

				if (contextMenuStrip != null)
				{
					contextMenuStrip.Dispose();
				}

				contextMenuStrip = CreatePopupMenu(pageMenuItems, docMenuItems);
				// Opening and Closing drive the background-scanning pause; each handler is removed
				// again when the strip is disposed.
				contextMenuStrip.Opening += new CancelEventHandler(popupMenu_Opening);
				contextMenuStrip.Disposed += delegate(object s, EventArgs ea)
				{
					contextMenuStrip.Opening -= new CancelEventHandler(popupMenu_Opening);
				};

				contextMenuStrip.Closing += new ToolStripDropDownClosingEventHandler(popupMenu_Closing);
				contextMenuStrip.Disposed += delegate(object s, EventArgs ea)
				{
					contextMenuStrip.Closing -= new ToolStripDropDownClosingEventHandler(popupMenu_Closing);
				};

				// Mouse capture is released on the image control before the menu is shown.
				m_imageControl.Capture = false;
                System.Drawing.Rectangle screenRect = RectangleToScreen(this.ClientRectangle);			
				// e.X and e.Y are added to the screen position of this control's client area to
				// place the menu at the pointer.
				contextMenuStrip.Show(new Point(screenRect.Left + e.X, screenRect.Top + e.Y));
				

                // The open hand is set again when the image is pannable, that is when area
                // selection is off.
                if (m_handopen != null && m_imageControl.Image != null && (! m_imageControl.SelectAreaMode))
                {
                    this.Cursor = m_handopen;
                }
			}
            else if (e.Button == MouseButtons.Left && m_imageControl.Image != null && !m_imageControl.SelectAreaMode)
            {
                if (m_handclosed != null)
                {
                    this.Cursor = m_handclosed;
                }
            }
		}

		private void ViewWindowPage_MouseUp(object sender, MouseEventArgs e)
		{
            // Releasing the left button while panning switches back to the open hand; in
            // area-selection mode the cursor is left as it is.
            if (e.Button == MouseButtons.Left &&
                m_imageControl.Image != null &&
                !m_imageControl.SelectAreaMode &&
                m_handopen != null)
            {
                this.Cursor = m_handopen;
            }
		}



		/// <summary>
		/// delegate handler to monitor changes in the global hilite area.
		/// </summary>
        private void HiliteAreaChanged(RectangularArea newValue)
        {
            // Converts the shared area to pixels at the control's display DPI, or uses an empty
            // 0x0 rectangle for null, then repaints. Errors are shown to the user in a message
            // box.
            try
            {
                if (newValue != null)
                {
                    // DPI values are truncated to int before conversion; for example, 96.0 stays
                    // 96 and 119.9 becomes 119.
                    m_imageControl.HiliteArea.Area = newValue.GetAreaInPixels((int)m_imageControl.DisplayDpiX, (int)m_imageControl.DisplayDpiY);
                }
                else
                {
                    m_imageControl.HiliteArea.Area = new Rectangle(0, 0, 0, 0);
                }
                m_imageControl.Invalidate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }          
        }

        private void ViewWindowPage_SizeChanged(object sender, EventArgs e)
        {
            // A resize can change whether the image fits, so the pan/select decision is made
            // again.
            this.m_imageControl_ScaleEvent(m_imageControl);
        }
        private void ViewWindowPage_VisibleChanged(object sender, EventArgs e)
        {
            // with this event we have to deal because otherwise
            // the view might not realize that it is visible.
            // this is because at startup, the view is made visible
            // before it is added to the layout and thus always
            // thinks it is not visible.
            if (this.Visible && !m_bVisible)
                PersistentStock_StockChange(null);
            // Recorded after any refresh so that the next hide-then-show transition triggers one
            // again.
            m_bVisible = this.Visible;
        }
	}
}
