/*
 * Preview pane that shows the highlighted rectangle of the focused page's image, scaled to fill
 * the control while keeping its aspect ratio. It listens to the selection's focus changes, the
 * persistent stock's changes and the shared highlight area; the first two rebuild an ImageDocument
 * and load page 0 as an XImage, the third stores the area, and each ends in a repaint. Stock
 * changes are marshalled to the UI thread with Invoke, and those that arrive while hidden are
 * caught up when the control becomes visible again. A right-click menu toggles smoothing of binary
 * images.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.CommonLibrary.ImagingUtils;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Areas;

using XImaging;

namespace Nordaza.Scan.View
{
	/// <summary>
  /// Represents a view window for previewing a document page.
	/// </summary>
  [ViewInfo("Index Item")]
  public sealed class DetailPageView : System.Windows.Forms.UserControl, IViewWindow
	{
		#region Class Members

    /// <summary>
    /// Parameterless delegate used to marshal UpdateView onto the UI thread through Invoke.
    /// </summary>
    delegate void SimpleMethod();

    // member variables
    private XImage m_image = null;
    /// <summary>
    /// Document built around the focused page; only page 0 is ever read from it.
    /// </summary>
    private AbstractDocument m_document = null;
    /// <summary>
    /// Shared selection, highlight area and status-bar callback; set to null on dispose.
    /// </summary>
    private ViewInitParams m_initParams = null;
    /// <summary>
    /// Current highlight area, or null when nothing is highlighted.
    /// </summary>
    private RectangularArea m_hilite = null;
    /// <summary>
    /// Visibility seen at the last update, used to detect a hidden-to-visible transition.
    /// </summary>
    private bool m_bVisible = false;
    /// <summary>
    /// Tracks whether a window handle exists, since Invoke needs one.
    /// </summary>
    private bool m_bHandleCreated = false;
    private bool m_smoothImages = true; // by default images are smoothed
    /// <summary>
    /// Set when a zero-sized area or client made OnPaint draw a blank; while set, a null highlight
    /// keeps the view blank and the context menu disabled.
    /// </summary>
    private bool bImageCleared = false;
    /// <summary>
    /// Last non-null highlight area in image pixels, reused when the highlight becomes null so the
    /// previous view stays on screen.
    /// </summary>
    private Rectangle tempRectArea;

    private ContextMenuStrip popup = null;

		#endregion // Class Members

    #region Constructor, Destructor

		/// <summary>
		/// Subscribes to selection, stock and highlight events, and calls the focus and highlight
		/// handlers once so that the image and area are loaded before any event arrives.
		/// </summary>
		public DetailPageView (ViewInitParams initParams, IConfigNode config, IViewManager manager)
		{
      InitializeComponent();

      m_initParams = initParams;
      m_initParams.selection.PersistentStock.StockChange += new StockChangeEventHandler(PersistentStock_StockChange);
      m_initParams.selection.FocusChange += new FocusChangeEventHandler(selection_FocusChange);

      selection_FocusChange(m_initParams.selection);

      // if the Preview-Window or its view is hidden --> preview not visible (and update)
      this.VisibleChanged += new EventHandler(DetailPageView_VisibleChanged);

      // register for changes on hilite area
      m_initParams.hiliteArea.AreaChanged += new RectangularAreaSyncEventHandler(HiliteAreaChanged);
      HiliteAreaChanged(m_initParams.hiliteArea.Area);

      MouseDown += new MouseEventHandler(OnMouseDown);
      SizeChanged += new EventHandler(OnSizeChanged);
		}

		/// <summary>
		/// Detaches every handler added in the constructor and InitializeComponent, so the shared
		/// selection and highlight objects no longer reference this view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
        Paint   -= new PaintEventHandler(OnPaint);
        if (popup != null)
          popup.Dispose();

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
        }
        // Cleared after unsubscribing so later handler calls cannot reach the shared objects
        // through this view.
        m_initParams = null;

        this.VisibleChanged -= new EventHandler(DetailPageView_VisibleChanged);
        MouseDown -= new MouseEventHandler(OnMouseDown);
        SizeChanged -= new EventHandler(OnSizeChanged);
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Nordaza.Scan.View.DetailPageView));
			this.SuspendLayout();
			// 
			// DetailPage
			//
      this.Name = "DetailPageView";

      resources.ApplyResources(this, "$this");
      this.Paint += new PaintEventHandler(OnPaint);
      this.ResumeLayout(false);
		}

		#endregion

		#endregion // Constructor, Destructor


		#region IViewWindow Members

    /// <summary>
    /// The IViewWindow members in this region are no-ops or return fixed values; this view offers
    /// no menus, accelerators or saved settings.
    /// </summary>
    public bool LockGUI
    {
      set 
      {
      }
    }

    public MenuItem[] ViewMenuItems
    {
      get { return null; }
    }

    public bool BlockAccelerators
    {
      get { return false; }
    }

    public void Save(IConfigNode node)
    {
    }

    public void RegisterKeyboardHandler(KeyboardHandler kbdHandler)
    {
    }

    public GetMenuItems PageOperations
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    public GetMenuItems DocumentOperations
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    public ToolStripMenuItem viewMenu
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    /// <summary>
    /// Always reports true and ignores assignments.
    /// </summary>
    public bool DocumentHierarchyOperations
    {
      get
      {
        return true;
      }
      set
      {
      }
    }

		#endregion

		#region Private Methods

    /// <summary>
    /// handle paint events
    /// </summary>
    /// <param name="sender">the sender of this event</param>
    /// <param name="e">the event argument</param>
    private void OnPaint(object sender, PaintEventArgs e)
    {
      // Paints either a blank background or the highlight area scaled to fit. Exceptions are only
      // traced, so a failure leaves whatever had been drawn.
      try
      {
        // Draws a blank when there is no image, or when the highlight is gone and the last paint
        // had already blanked the view.
        if (m_image == null || (m_hilite == null && bImageCleared))     // bugfix for [432089]: don't clear the image every time the hilite area is empty. This would also happen when a zoom function is seleceted by the toolbar when there was nothing to zoom or loaded yet.
        {
          // an empty page is displayed
          DrawEmptyBackground(e.Graphics);
          return;
        }

        bImageCleared = false;
        PageHiliteArea pageHiliteArea = new PageHiliteArea();

        if (m_hilite != null)
        {     
          // Converts the highlight area into image pixels using the image's own resolution.
          pageHiliteArea.Area = m_hilite.GetAreaInPixels(m_image.HorizontalResolution, m_image.VerticalResolution);
          tempRectArea = pageHiliteArea.Area;
        }
        else
          pageHiliteArea.Area = tempRectArea;

        System.Diagnostics.Trace.WriteLine("src rectangle(X,Y,w,h): " + pageHiliteArea.Area.X.ToString() + " " + pageHiliteArea.Area.Y.ToString() + " " + pageHiliteArea.Area.Width.ToString() + " " + pageHiliteArea.Area.Height.ToString());

        // A zero width or height would make the ratios and scale undefined, so a blank is drawn
        // and remembered instead.
        if (pageHiliteArea.Area.Width == 0 || pageHiliteArea.Area.Height == 0
          || this.ClientRectangle.Width == 0 || this.ClientRectangle.Height == 0) // Bugfix #432089
        {
          DrawEmptyBackground(e.Graphics);
          bImageCleared = true;
          return;
        }

        // calculate ratios
        double srcRatio = (double)pageHiliteArea.Area.Width / (double)pageHiliteArea.Area.Height;
        System.Diagnostics.Trace.WriteLine("srcRatio: " + srcRatio.ToString());
        double clientRectangleRatio = (double)this.ClientRectangle.Width / (double)this.ClientRectangle.Height;
        System.Diagnostics.Trace.WriteLine("ClientRectangle(X,Y,w,h): " + this.ClientRectangle.ToString());
        System.Diagnostics.Trace.WriteLine("ClientRectangleRatio: " + clientRectangleRatio.ToString());
        // calculate zoom factor
        double scale = 1.0; 
        // The side with the larger relative extent limits the scale. For example, a 400x200 area
        // (ratio 2) in a 300x300 client (ratio 1) gives 300/400 = 0.75 and a 300x150 target.
        if (srcRatio > clientRectangleRatio)
        {
          scale = (double)this.ClientRectangle.Width / (double)pageHiliteArea.Area.Width;
        }
        else
        {
          scale = (double)this.ClientRectangle.Height / (double)pageHiliteArea.Area.Height;
        }

        // create destinationrectangle
        Rectangle destRect = new Rectangle(0, 0, (int)(pageHiliteArea.Area.Width * scale + 0.5), (int)(pageHiliteArea.Area.Height * scale + 0.5));
        System.Diagnostics.Trace.WriteLine("destRect: " + destRect.ToString());

        // Clears the whole client first, since OnPaintBackground does nothing and the scaled image
        // does not cover the rest.
        DrawEmptyBackground(e.Graphics);

        using (XGraphics xgfx = new XGraphics(e.Graphics))
        {
          // m_smoothImages is passed to ScaleBinaryToGray, and the context menu toggles it.
          xgfx.ScaleBinaryToGray = m_smoothImages;
          xgfx.Draw(m_image, destRect, pageHiliteArea.Area);
        }
      }
      catch (Exception exc)
      {
        System.Diagnostics.Trace.WriteLine(exc);
      }
    }

    /// <summary>
    /// The scale depends on the client size, so any resize repaints.
    /// </summary>
    private void OnSizeChanged(object sender, EventArgs e)
    {
      Invalidate();
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      m_bHandleCreated = true;
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);
      m_bHandleCreated = false;
    }

    private void selection_FocusChange(object sender)
    {
      // Rebuilds the document on every focus change, even while the view is hidden.
      IDocumentSelection selection = (IDocumentSelection)sender;
      // create an AbstractDocument that relays to the focused page in the persistent stock
      Document = new ImageDocument(selection.FocusedPage, selection.PersistentStock);
    }

    /// <summary>
    /// Runs UpdateView synchronously on the UI thread and traces any exception; without a handle
    /// Invoke cannot run, so the change is dropped and picked up later through VisibleChanged.
    /// </summary>
    private void PersistentStock_StockChange(object sender)
    {
      try
      {
        if (m_bHandleCreated)
          this.Invoke(new SimpleMethod(UpdateView));
      }
      catch (Exception exc)
      {
        System.Diagnostics.Trace.WriteLine(exc.ToString());
      }
    }


		#endregion

		#region Private Properties

    /// <summary>
    /// Updates the view. If visible, update page, bookmarks, ocrtexts, etc.
    /// </summary>
    private void UpdateView()
    {
      // While hidden, only the visibility is recorded and the reload is skipped; the
      // VisibleChanged handler reloads once the view is shown.
      m_bVisible = Visible;
      if (!Visible)
        return;

      Document = new ImageDocument(m_initParams.selection.FocusedPage, m_initParams.selection.PersistentStock);
    }

    /// <summary>
    /// Stores the area as given; the conversion to pixels and the null handling happen in OnPaint.
    /// </summary>
    private void HiliteAreaChanged(RectangularArea newValue)
    {
      m_hilite = newValue;
      Invalidate();
    }

		#endregion

		#region Protected Members
    
		#endregion

		#region Protected Properties

    /// <summary>
    /// Write-only; loads page 0 and repaints. If the page object is not an XImage, m_image becomes
    /// null and a blank is shown; a null document keeps the previous image.
    /// </summary>
    private AbstractDocument Document
    {
      set
      {
        // set document and setup scroll position
        m_document = value;

        // get first page
        if (m_document != null)
        {
          m_image = m_document.GetPageObject (0) as XImage;
          Invalidate ();
        }
      }
    }
		#endregion

		#region Event Handlers

		#endregion

		#region EventHandler for view specific events

    /// <summary>
    /// Catches up on skipped updates only on a hidden-to-visible transition by calling the stock
    /// handler.
    /// </summary>
    private void DetailPageView_VisibleChanged(object sender, EventArgs e)
    {
      if (Visible && m_bVisible == false) PersistentStock_StockChange(null);
      m_bVisible = Visible;
    }

		#endregion

    /// <summary>
    /// Empty because OnPaint clears the client itself; erasing here as well would flicker.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      // avoid flickering
    }

    /// <summary>
    /// Fills the entire client area with the background colour; a null Graphics is ignored.
    /// </summary>
    private void DrawEmptyBackground(Graphics g)
    {
      if (g != null)
      {
        using (SolidBrush brush = new SolidBrush(BackColor))
          g.FillRectangle(brush, this.ClientRectangle);
      }
    }

    /// <summary>
    /// Fills the strips to the right of and below whichever ends first, the target rectangle or the
    /// scaled part of the image that lies inside the highlight. For example, a highlight at X=100
    /// with width 500 on a 400 px image leaves 300 px of image, times the scale.
    /// </summary>
    private void DrawEmptyBackground(Graphics g, double scale, Rectangle destRect, Rectangle hiliteArea)
    {
      if (g != null)
      {
        Rectangle imageRect = new Rectangle(0, 0, (int)(((hiliteArea.Width) - (hiliteArea.Right - m_image.Size.Width)) * scale) - 1, 
          (int)(((hiliteArea.Height) - (hiliteArea.Bottom - m_image.Size.Height)) * scale) - 1);

        Rectangle emptyRect = new Rectangle(Math.Min(destRect.Right, imageRect.Right), 0, this.ClientRectangle.Right - Math.Min(destRect.Right, imageRect.Right), this.ClientRectangle.Height);
        using (SolidBrush brush = new SolidBrush(BackColor))
        {
          g.FillRectangle(brush, emptyRect);

          emptyRect = new Rectangle(0, Math.Min(destRect.Bottom, imageRect.Bottom), this.ClientRectangle.Width, this.ClientRectangle.Bottom - Math.Min(destRect.Bottom, imageRect.Bottom));
          g.FillRectangle(brush, emptyRect);
        }
      }
    }


    #region Mouse right click options support

    /// <summary>
    /// Opens the menu only on a right press while an image is actually shown, replacing any earlier
    /// menu instance.
    /// </summary>
    private void OnMouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right && m_image != null && !bImageCleared)
      {
        if (popup != null)
          popup.Dispose();
        popup = CreatePopupMenu();
        // Releases the mouse capture taken by the press so that the menu receives the clicks.
        Capture  = false;
        // The screen rectangle of the client area gives its screen origin, to which the click
        // offset is added.
        Rectangle ClientToScreenPoint = RectangleToScreen (ClientRectangle);
        popup.Show(new Point(ClientToScreenPoint.Left + e.X, ClientToScreenPoint.Top + e.Y));
      }
    }

    private ContextMenuStrip CreatePopupMenu()
    {
      // The item's checked state starts from m_smoothImages, and SmoothImages_Update refreshes it
      // from the same field.
      ToolStripMenuItem topLevel = MenuBuilder.Item(StringTable.GetString("Smooth &Images"), StringTable.GetString("Description of Smooth Images"),
        new EventHandler(SmoothImages_Click), new EventHandler(SmoothImages_Update), m_smoothImages, true);
      topLevel.MouseEnter += new EventHandler(toplevel_MouseEnter);
      // Each handler is detached when its item is disposed, so disposing the popup frees the view
      // from the item's events.
      topLevel.Disposed += delegate { topLevel.MouseEnter -= toplevel_MouseEnter; };
      topLevel.MouseLeave += new EventHandler(toplevel_MouseLeave);
      topLevel.Disposed += delegate { topLevel.MouseLeave -= toplevel_MouseLeave; };

      ContextMenuStrip result = new ContextMenuStrip();
      result.Items.Add(topLevel);
      return result;
    }


    /// <summary>
    /// Clears the status bar text when the pointer leaves the item; the callback is optional.
    /// </summary>
    void toplevel_MouseLeave(object sender, EventArgs e) {
      if (m_initParams.StatusBarTextChange != null) m_initParams.StatusBarTextChange(string.Empty);
    }

    /// <summary>
    /// Shows the item's tooltip in the status bar while the pointer is over it.
    /// </summary>
    void toplevel_MouseEnter(object sender, EventArgs e) {
      if (m_initParams.StatusBarTextChange != null) {
        ToolStripMenuItem item = sender as ToolStripMenuItem;
        if (item != null) m_initParams.StatusBarTextChange(item.ToolTipText);
      }
    }

    private void SmoothImages_Update(object sender, EventArgs e)
    {
      ((ToolStripMenuItem)sender).Checked = m_smoothImages;
    }
    
    /// <summary>
    /// Toggles smoothing and repaints so the image is redrawn with the new setting.
    /// </summary>
    private void SmoothImages_Click(object sender, EventArgs e)
    {
      m_smoothImages = !m_smoothImages;
      Update ();
      Invalidate ();
    }

    /// <summary>
    /// Pushes the item's tooltip text to the status bar when a callback is set.
    /// </summary>
    private void popup_Selected(ToolStripMenuItem item)
    {
      if (m_initParams.StatusBarTextChange != null) m_initParams.StatusBarTextChange(item.ToolTipText);
    }
    #endregion
  }
}
