/*
 * Shows every page of the scanned documents as a thumbnail in a list view, with one row per
 * document and one column per page, and keeps that list and the shared document selection in step
 * in both directions. Stock, selection and undo events can arrive on any thread; they are passed
 * to the UI thread, where UpdateView either rebuilds the whole list (FillView) or appends only the
 * new pages (FillView2 and AddPage). When the list paints, thumbnails are requested from a shared
 * cache for the visible items. The results come back through ThumbnailGenerated into an image list
 * whose slot 0 is a blank frame, and at most 1000 rendered slots are reused in
 * least-recently-painted order. A drag inside the list moves the selected pages with MoveCommand,
 * and a file drop is passed on to DragnDropEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan;
using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.View.ThumbnailCache;
using XImaging;
using XPListview;

namespace Nordaza.Scan.View
{
    /// <summary>
    /// A UserControl that implements IViewWindow and hosts one list view created in
    /// InitializeComponent; all thumbnail, selection and drag handling goes through that list view.
    /// </summary>
    [ViewInfo("Thumbnails")]
    public class ViewWindowPageThumbnails :System.Windows.Forms.UserControl , IViewWindow
    {
        /// <summary>
        /// Raised by m_listView_DragDrop for file drops, with the drag arguments, the target
        /// document (null when none is under the pointer) and the page index to insert at. The
        /// constructor subscribes the host handler only when a config node is passed.
        /// </summary>
        public event ThumbnailsDragnDropEventHandler DragnDropEvent;
        /// <summary>
        /// Items are placed at explicit coordinates by FillView and AddPage; each item's Tag is an
        /// ItemData and its text is parsed back by UpdateView and FillView2.
        /// </summary>
        protected   XPListView m_listView;
        /// <summary>
        /// Slot 0 always holds the blank framed bitmap made by InitImageList; slots 1 and above
        /// hold rendered thumbnails recorded in m_obtainedThumbnails.
        /// </summary>
        protected   System.Windows.Forms.ImageList m_imageListThumbnails;
        /// <summary>
        /// Counter that m_listView_Painting increments once per paint pass and copies into
        /// ThumbnailInfo.lastUsed, so a smaller value means the thumbnail was last on screen longer
        /// ago; eviction in ThumbnailGenerated2 picks the smallest.
        /// </summary>
        protected   long m_lastUsedTimer;
        

        /// <summary>
        /// Win32 GetScrollInfo, used by the scroll timer to tell whether the list is already at the
        /// start or end of a scroll range before it sends a scroll message.
        /// </summary>
        [DllImport("User32.dll")] public static extern bool GetScrollInfo(IntPtr hwnd, int fnBar, ref ListViewAPI.SCROLLINFO lpsi);
        /// <summary>
        /// Set by PersistentStock_PageChange2 when a displayed page changed; UpdateView reads it,
        /// together with ImageModified, to choose between a full refill and leaving the list as it
        /// is.
        /// </summary>
        private bool                                         m_bpageModified = false;
        public bool PageModified
        {
            get { return m_bpageModified; }
            set { m_bpageModified = value; }
        }
        /// <summary>
        /// Set by PersistentStock_ImageChanged when a displayed image changed; read and cleared by
        /// UpdateView in the same way as PageModified.
        /// </summary>
        private bool                                         m_bImageModified = false;
        public bool ImageModified
        {
            get { return m_bImageModified; }
            set { m_bImageModified = value; }
        }
        /// <summary>
        /// Set whenever the stock reports removed pages. While it is true, the page and image
        /// change handlers return at once, and UpdateView refills the whole list.
        /// </summary>
        private bool                                         m_bPageDeleted = false;
        public bool PageDeleted
        {
            get { return m_bPageDeleted; }
            set { m_bPageDeleted = value; }
        }
        /// <summary>
        /// Maps each image to the image-list slot holding its rendered thumbnail, together with the
        /// timestamp and markers it was rendered for. An entry only counts as current when both
        /// values match the item's ItemData.
        /// </summary>
        protected   Dictionary<IAttrImage,ThumbnailInfo>  m_obtainedThumbnails        = new Dictionary<IAttrImage,ThumbnailInfo>();
        /// <summary>
        /// Requests sent to the cache that have not yet been answered, keyed by image.
        /// m_listView_Painting checks it so the same request is not sent twice, and
        /// ThumbnailGenerated2 drops any result that has no entry here.
        /// </summary>
        protected   Dictionary<IAttrImage,RequestInfo>    m_requestedThumbnails       = new Dictionary<IAttrImage,RequestInfo>();
        /// <summary>
        /// Maps each image to the index of its list view item. FillView rebuilds it and AddPage
        /// extends it, and the index is the item count at the moment before the item is added.
        /// </summary>
        protected   Dictionary<IAttrImage,int>            m_items                     = new Dictionary<IAttrImage,int>();
        private     bool                                  m_bShowSelection            = true;
        /// <summary>
        /// These delegate types let the handlers below re-post themselves to the UI thread with
        /// Invoke or BeginInvoke.
        /// </summary>
        private delegate void FocusChange (Object sender);
        private delegate void SelectionChange (Object sender);
        private delegate void SimpleMethod(bool bRefillView, bool bDocSelChange);
        private      System.ComponentModel.IContainer                          components;
        /// <summary>
        /// Public flag that this class only resets to false. OnItemChangePosted reads it to decide
        /// whether an empty selection still gets the focused document, and which refresh rule
        /// applies in Selected mode.
        /// </summary>
        public bool bScanViewThumbnialActive = false;
        protected System.Windows.Forms.ColumnHeader columnHeader1;
        protected System.Windows.Forms.ColumnHeader columnHeader2;
        /// <summary>
        /// Guards against re-entry. It is true while this view changes list items or the shared
        /// selection itself, so that ItemChanged, SelectionChange and FocusChange raised by those
        /// changes are ignored, and a nested FillView returns at once.
        /// </summary>
        protected bool m_updating                            = false;
        protected   ViewInitParams                        m_initParams;
        protected   IDocumentSelection                    m_selection;
        /// <summary>
        /// Replaced and disposed every time a context menu is opened; disposing it also runs the
        /// Disposed handlers that unhook the events of its items.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip m_menuStrip = null;
        /// <summary>
        /// Visibility seen by the last UpdateView or VisibleChanged call, so the VisibleChanged
        /// handler refreshes only on a hidden-to-visible change.
        /// </summary>
        private bool                                      m_bVisible                  = false;
        /// <summary>
        /// Tracks whether the window handle exists. Stock events and thumbnail callbacks are
        /// ignored without one, because Invoke and BeginInvoke need a handle.
        /// </summary>
        private bool m_bHandleCreated = false;

        /// <summary>
        /// Shared cache instance. Its answers come through the ThumbnailGenerated callback, which
        /// may run on a thread other than the UI thread.
        /// </summary>
        private ThumbnailCache.ThumbnailCache             m_cache;

        /// <summary>
        /// Limit on rendered slots. The image list can therefore hold MAXIMAGELISTSIZE + 1 images,
        /// the extra one being the blank slot 0; beyond that ThumbnailGenerated2 reuses an existing
        /// slot instead of adding one.
        /// </summary>
        private const int MAXIMAGELISTSIZE = 1000;

        /// <summary>
        /// The fields marked with ConfigNodeValueAttribute are filled by
        /// ConfigNodeOperations.Transform in the constructor when a config node is given, and
        /// written back by Save.
        /// </summary>
        [ConfigNodeValueAttribute ("ThumbnailsWrap")]
        protected bool                                    m_thumbnailsWrap;
        [ConfigNodeValueAttribute ("GenerateThumbnails")]
        protected bool                                    m_generateThumbnails;
        [ConfigNodeValueAttribute ("ThumbnailSizeX")]
        protected int                                     m_thumbnailSizeX;
        [ConfigNodeValueAttribute ("ThumbnailSizeY")]
        protected int                                     m_thumbnailSizeY;
        /// <summary>
        /// DisplayedDocuments.All shows every document in the stock. Selected shows only the
        /// documents in the current selection (m_activeDocuments). The configuration dialog only
        /// ever chooses between All and Selected.
        /// </summary>
        public enum DisplayedDocuments { All, Selected, SelectedPages};
        [ConfigNodeValueAttribute ("DisplayedDocuments")]
        protected DisplayedDocuments                      m_displayedDocuments;
        
        /// <summary>
        /// Static copies of the settings, written by Dispose. A view constructed without a config
        /// node starts from them, so it takes over the settings of the view most recently disposed.
        /// </summary>
        protected static int                              s_thumbnailSizeX            = THUMBNAILDEFAULTSIZEX;
        protected static int                              s_thumbnailSizeY            = THUMBNAILDEFAULTSIZEY;
        protected static bool                             s_generateThumbnails        = true;
        protected static DisplayedDocuments                      s_displayedDocuments        = DisplayedDocuments.All;

        /// <summary>
        /// Spacing used with the thumbnail size to place items. With the defaults, page 3 of the
        /// second displayed document sits at x = 2*(85+30) = 230 and y = 1*(120+30) = 150.
        /// </summary>
        protected const int                               THUMBNAILGAPX               = 30;
        protected const int                               THUMBNAILGAPY               = 30;
        protected const int                               THUMBNAILDEFAULTSIZEX       = 85;
        protected const int                               THUMBNAILDEFAULTSIZEY       = 120;
        /// <summary>
        /// Marker bitmaps and localized label strings are loaded once by the static constructor and
        /// shared by all instances.
        /// </summary>
        private     static Image                          m_markerBadQuality;
        private     static Image                          m_markerDefault;
        private     static Image                          m_markerDelete;
        private     static Image                          m_markerPdf;
        protected   static string                         m_docString;
        protected   static string                         m_pageString;
        protected   static string                         m_documentString;
        protected   static string                         m_docNoString;

        protected bool                                    m_bDisposed = false;

        private GetMenuItems m_getPageOperations = null;
        private GetMenuItems m_getDocOperations = null;
        private TextChange m_textChange = null;
        /// <summary>
        /// Stored as ARGB integers and turned back into colours with Color.FromArgb when
        /// backgrounds are painted.
        /// </summary>
        private int m_thumbnailBackgroundColor;
        private int m_windowBackgroundColor;

        /// <summary>
        /// Flag bits built from the page groups marker:default, marker:delete and marker:quality.
        /// Besides choosing which icons are drawn on a thumbnail, the markers are part of a
        /// thumbnail's identity, so a change in markers alone causes it to be rendered again.
        /// </summary>
        [System.Flags]
        protected enum EMarkers { Default = 1, Delete = 2, BadQuality = 4 };

        /// <summary>
        /// Stored in each list item's Tag. Its timeStamp and markers describe what the item ought
        /// to show, and m_listView_Painting compares them with ThumbnailInfo to decide whether a
        /// new render is needed.
        /// </summary>
        protected class ItemData
        {
            public IDocument doc;
            public IPage page;
            public EMarkers markers;
            public IAttrImage imgAttr;
            public int timeStamp;
            public ItemData (IDocument doc_, IPage page_, EMarkers markers_, IAttrImage imgAttr_, int timeStamp_)
            {
                doc = doc_;
                page = page_;
                markers = markers_;
                imgAttr = imgAttr_;
                timeStamp = timeStamp_;
            }
        }

        /// <summary>
        /// Describes the content of one image-list slot: the image timestamp and markers it was
        /// rendered for, and the paint pass (m_lastUsedTimer value) in which it was last seen.
        /// </summary>
        protected class ThumbnailInfo
        {
            public int imageIndex;
            public int timeStamp;
            public EMarkers markers;
            public long lastUsed;
            public ThumbnailInfo (int imageIndex_, int timeStamp_, EMarkers markers_, long lastUsed_)
            {
                imageIndex = imageIndex_;
                timeStamp = timeStamp_;
                markers = markers_;
                lastUsed = lastUsed_;
            }
        }

        /// <summary>
        /// Records the timestamp and markers of an outstanding cache request; ThumbnailGenerated2
        /// takes the markers to draw from here, not from the page.
        /// </summary>
        protected class RequestInfo
        {
            public readonly int timeStamp;
            public readonly EMarkers markers;
            public RequestInfo (int timeStamp_, EMarkers markers_)
            {
                timeStamp = timeStamp_;
                markers = markers_;
            }
        }

        /// <summary>
        /// Equivalent to the full constructor with updateview true, which makes the view refresh
        /// itself whenever it becomes visible.
        /// </summary>
        public ViewWindowPageThumbnails ( ViewInitParams initParams, IConfigNode config, IViewManager manager ) :this( initParams, config, manager, true)
        {
        }

        /// <summary>
        /// Construction order matters. The settings are loaded and range-checked first, because
        /// InitImageList sizes the image list from them, and the selection and stock events are
        /// subscribed last, once the list view and timers they touch exist.
        /// </summary>
        public ViewWindowPageThumbnails(ViewInitParams initParams , IConfigNode config, IViewManager manager, bool updateview)
        {

            m_initParams = initParams;
            m_windowBackgroundColor = System.Drawing.Color.FromKnownColor(KnownColor.ControlLight).ToArgb();
            m_thumbnailBackgroundColor = System.Drawing.Color.FromKnownColor(KnownColor.Control).ToArgb();
            m_getPageOperations = initParams.GetPageOperations;
            m_getDocOperations = initParams.GetDocumentOperations;
            m_textChange = initParams.StatusBarTextChange;
            m_bDisposed = false;

            // The built-in defaults are assigned first; then either the config transform or the
            // static copies from the last disposed view replace them.
            m_thumbnailSizeX = THUMBNAILDEFAULTSIZEX;
            m_thumbnailSizeY = THUMBNAILDEFAULTSIZEY;
            m_generateThumbnails = true;
            m_displayedDocuments = DisplayedDocuments.All;
            if( config != null )
            {
                this.DragnDropEvent += new ThumbnailsDragnDropEventHandler( initParams.DragNDropEventHandler );
                // Wrapping is reset before the config transform, and only in this branch; without
                // a config node the field keeps its default value false.
                m_thumbnailsWrap = false;
                ConfigNodeOperations.Transform( this, config, false );
            }
            else
            {
                m_thumbnailSizeX = s_thumbnailSizeX;
                m_thumbnailSizeY = s_thumbnailSizeY;
                m_generateThumbnails = s_generateThumbnails;
                m_displayedDocuments = s_displayedDocuments;
            }

            //Check for valid sizes
            if( m_thumbnailSizeX < 74 || m_thumbnailSizeX > 254 || m_thumbnailSizeY < 20 || m_thumbnailSizeY > 254 )
            {
                m_thumbnailSizeX = THUMBNAILDEFAULTSIZEX;
                m_thumbnailSizeY = THUMBNAILDEFAULTSIZEY;
            }

            m_selection = initParams.selection;
            // The view does not own the cache; it is one shared instance used by all views.
            m_cache = ThumbnailCache.ThumbnailCache.Singelton;

            InitializeComponent();

            m_listView.BackColor = Color.FromArgb( m_windowBackgroundColor );
            // Must run after InitializeComponent has created the image list, and adds the blank
            // slot 0 that every new item points at.
            InitImageList();
            m_listView.Clear();
            m_listView.ContextMenu += new XPListViewOnContextMenu(m_listView_OnContextMenu);
            m_listView.ItemChanged += new XPListViewOnItemChanged(m_listView_OnItemChanged);
            m_listView.Painting += new XPListViewPainting( m_listView_Painting );
            m_listView.MouseDown += new MouseEventHandler( m_listView_MouseDown );
            
            // State for drawing the drop marker and for auto-scrolling during a drag; the timer
            // stays disabled until DragEnter finds a valid internal drop target.
            m_markerDropTarget = Rectangle.Empty;
            m_scrollTimer = new System.Windows.Forms.Timer();
            m_scrollTimer.Interval = 100;
            m_scrollTimer.Tick += new EventHandler( this.m_listView_scrollTimer_Tick );

            m_dropTargetMarkerBrush = new SolidBrush(Color.Red);

            // Without this subscription a hidden view is never refreshed when it becomes visible,
            // because UpdateView does nothing while the control is hidden.
            if(updateview == true)
            this.VisibleChanged += new EventHandler(ViewWindowPageThumbnails_VisibleChanged);

            // Dispose must remove exactly this set of handlers. Removal works with new delegate
            // instances because delegates compare equal by target and method.
            m_selection.PersistentStock.StockChange += new StockChangeEventHandler(PersistentStock_StockChange);
            m_selection.PersistentStock.PageChange += new PageChangeEventHandler(PersistentStock_PageChange);
            m_selection.PersistentStock.ImageChange += new ImageChangeEventHandler(PersistentStock_ImageChange);
            m_selection.PersistentStock.SelectLastPage += new SelectLastPageEventHandler(PersistentStock_SelectLastPage);
            m_selection.PersistentStock.PageRemoved += new PageChangeEventHandler(PersistentStock_PageRemoved);

            m_selection.UndoRedoChange += new UndoRedoEventHandler (m_selection_UndoRedoChange);
            m_selection.SelectionChange  += new SelectionChangeEventHandler (m_selection_SelectionChange);
            m_selection.FocusChange += new FocusChangeEventHandler (m_selection_FocusChange);

            // Registry configuration node that PersistentStock_SelectLastPage reads each time for
            // the SelectScannedDoc switch.
            node = new RegistryConfigNode(RegistryRoot.LocalMachine, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\ConfigurationSetting");
            bScanViewThumbnialActive = false;
        }
        IConfigNode node;
        /// <summary>
        /// Set after a file drop so that the next SelectLastPage event does not move the selection;
        /// PersistentStock_SelectLastPage clears it again.
        /// </summary>
        bool m_bFileDrop = false;
         private bool m_bSelectlastDoc = false;
        /// <summary>
        /// May be raised on a non-UI thread. It uses a synchronous Invoke, so the selection is
        /// already on the last page when the stock's raise returns. The file-drop flag is cleared
        /// even when the switch is off, so it suppresses only one event.
        /// </summary>
        private void PersistentStock_SelectLastPage(object sender)
        {
            try
            {
                if (m_bHandleCreated)
                {
                    m_bSelectlastDoc = node.GetBool("SelectScannedDoc");
                    if ((m_bSelectlastDoc == true) && (!m_bFileDrop))
                    {
                        SimpleMethod BC = new SimpleMethod (SelectLastPage);
                        this.Invoke(BC, new object[] { false, false}); 
                    }
                    m_bFileDrop = false;
                }
            }
            catch (Exception ex)
            {

                System.Diagnostics.Trace.WriteLine(ex.ToString(), "2.LOGSEV");
            }
        }
        /// <summary>
        /// Both parameters are ignored; they exist only to match the SimpleMethod delegate. Under a
        /// read lock it takes the last document in the stock and that document's last page,
        /// replaces the selection with that single page and then focuses it. An empty stock leaves
        /// the selection untouched.
        /// </summary>
        private void SelectLastPage(bool bOption, bool bDocSelChange)
        {
            IDocument document;
            IPage page;
            ArrayList docs = new ArrayList();
             ArrayList pages = new ArrayList();
            using (new StockReadLock(m_selection.PersistentStock))
            {
                if (m_selection.PersistentStock.Stock.Documents.Length == 0)
                {
                    return;
                }
                document = m_selection.PersistentStock.Stock.Documents[m_selection.PersistentStock.Stock.Documents.Length - 1];
                page = document.PageAt(document.PageCount - 1);
                pages.Add(page);
            }
            if (pages.Count != 0)
            {               
                docs.Add(new DocWithPages(document, pages));
               // ReplaceSelection is called outside the read lock, and SetFocus runs under a new
               // read lock afterwards.
               m_selection.ReplaceSelection(docs);
                using (new StockReadLock(m_selection.PersistentStock))
                {
                    m_selection.SetFocus(document, page);
                }
            }
        }
        
        /// <summary>
        /// Holds the same lock(this) as ThumbnailGenerated. A cache callback therefore either sees
        /// m_bDisposed set, or finishes posting its BeginInvoke before teardown continues;
        /// ThumbnailGenerated2 checks the flag again on the UI thread.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Trace.WriteLine("ENTER ViewWindowPageThumbnails.Dispose");

            lock( this )
            {
                m_bDisposed = true;

                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    if (m_selection != null)
                    {
                        m_selection.PersistentStock.StockChange -= new StockChangeEventHandler (PersistentStock_StockChange);							
                        m_selection.PersistentStock.PageChange -= new PageChangeEventHandler (PersistentStock_PageChange);							
                        m_selection.PersistentStock.ImageChange -= new ImageChangeEventHandler (PersistentStock_ImageChange);							
                        m_selection.PersistentStock.SelectLastPage -= new SelectLastPageEventHandler(PersistentStock_SelectLastPage);
                        m_selection.PersistentStock.PageRemoved -= new PageChangeEventHandler(PersistentStock_PageRemoved);

                        m_selection.UndoRedoChange -= new UndoRedoEventHandler (m_selection_UndoRedoChange);	
                        m_selection.SelectionChange  -= new SelectionChangeEventHandler(m_selection_SelectionChange)	;						
                        m_selection.FocusChange -= new FocusChangeEventHandler (m_selection_FocusChange);							

                        // Needed to break cyclic reference
                        m_selection = null;
                    }

                    if (m_initParams != null)
                    {
                        this.DragnDropEvent -= new ThumbnailsDragnDropEventHandler(m_initParams.DragNDropEventHandler);
                    }
                    if (m_listView != null)
                    {
                        m_listView.ContextMenu -= new XPListViewOnContextMenu(m_listView_OnContextMenu);
                        m_listView.ItemChanged -= new XPListViewOnItemChanged(m_listView_OnItemChanged);
                        m_listView.Painting -= new XPListViewPainting(m_listView_Painting);
                        m_listView.MouseDown -= new MouseEventHandler(m_listView_MouseDown);
                    }
                    if (m_scrollTimer != null)
                    {
                        m_scrollTimer.Tick -= new EventHandler(this.m_listView_scrollTimer_Tick);
                    }
                    if (m_menuStrip != null)
                    {
                        m_menuStrip.Dispose();
                    }
                    if (m_dropTargetMarkerBrush != null)
                    {
                        m_dropTargetMarkerBrush.Dispose();
                    }
                    if (m_scrollTimer != null)
                    {
                        m_scrollTimer.Dispose();
                    }
                    // The current settings become the starting values for the next view created
                    // without a config node.
                    s_thumbnailSizeX = m_thumbnailSizeX;
                    s_thumbnailSizeY = m_thumbnailSizeY;
                    s_generateThumbnails = m_generateThumbnails;
                    s_displayedDocuments = m_displayedDocuments;
                }
                base.Dispose( disposing );
            }

            Trace.WriteLine("LEAVE ViewWindowPageThumbnails.Dispose");
        }

        /// <summary>
        /// Designer-style setup. AutoArrange is false because FillView and AddPage place every item
        /// with SetItemPosition, and HideSelection is false so selected thumbnails stay marked when
        /// another control has focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewWindowPageThumbnails));
            this.m_listView = new XPListview.XPListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.m_imageListThumbnails = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_listView
            // 
            this.m_listView.AllowDrop = true;
            this.m_listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.m_listView.HideSelection = false;
            this.m_listView.AutoArrange = false;
            this.m_listView.LargeImageList = this.m_imageListThumbnails;
            resources.ApplyResources(this.m_listView, "m_listView");
            this.m_listView.Name = "m_listView";
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.DoubleClick += new System.EventHandler(this.m_listView_DoubleClick);
            this.m_listView.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_listView_DragDrop);
            this.m_listView.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_listView_DragEnter);
            this.m_listView.DragLeave += new System.EventHandler(this.m_listView_DragLeave);
            this.m_listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.m_listView_ItemDrag);
            this.m_listView.DragOver += new System.Windows.Forms.DragEventHandler(this.m_listView_DragOver);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // m_imageListThumbnails
            // 
            this.m_imageListThumbnails.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageListThumbnails.ImageStream")));
            this.m_imageListThumbnails.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageListThumbnails.Images.SetKeyName(0, "");
            // 
            // ViewWindowPageThumbnails
            // 
            this.Controls.Add(this.m_listView);
            this.Name = "ViewWindowPageThumbnails";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #region IViewWindow Members
        /// <summary>
        /// The setter ignores its value; this view does not lock its UI.
        /// </summary>
        public bool LockGUI
        {
            set
            {
                
            }
        }

        public MenuItem[] ViewMenuItems
        {
            get { return null;}
        }

        public bool BlockAccelerators
        {
            get { return false;}
        }

        /// <summary>
        /// Writes the ConfigNodeValueAttribute fields of this instance to the node, the reverse of
        /// the transform done in the constructor.
        /// </summary>
        public void Save (IConfigNode node)
        {
            ConfigNodeOperations.Transform(node, this);
        }

        /// <summary>
        /// Passes the handler's key-down and click callbacks to the list view's scroll hooks
        /// through the write-only properties below.
        /// </summary>
        public void RegisterKeyboardHandler( KeyboardHandler kbdHandler )
        {
            this.OnScrollKeyDown = new KeyDownHandler(kbdHandler.KeyDownHandler);
            this.OnScrollClick = new ClickHandler(kbdHandler.ClickHandler);
        }

       public GetMenuItems PageOperations 
        {
            get 
            {
                return this.m_getPageOperations;
            }
            set 
            {
                this.m_getPageOperations = value;
            }
        }

        public GetMenuItems DocumentOperations 
        {
            get 
            {
                return this.m_getDocOperations;
            }
            set 
            {
                this.m_getDocOperations = value;
            }
        }

        public ToolStripMenuItem viewMenu
        {
            get { return null; }
            set { }
        }
        public bool DocumentHierarchyOperations
        {
            get { return true; }
            set { }
        }
        #endregion

        private KeyDownHandler OnScrollKeyDown
        {
            set
            {
                this.m_listView.OnScrollKeyDown = value;
            }
        }

		private ClickHandler OnScrollClick
		{
			set
			{
				this.m_listView.OnScrollClick = value;
			}
		}

        /// <summary>
        /// Draws a frame around a thumbnail image
        /// </summary>
		private void DrawThumbnailEdge(Graphics dc )
		{
			// The bitmap is two pixels larger than the thumbnail in each direction. The light
			// lines run along the left and top edges at 0, and the dark lines along the bottom and
			// right edges at sizeY+1 and sizeX+1, which leaves the thumbnail area from 1 to size.
			using (Pen pen = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight)))
			{
				dc.DrawLines(pen, new Point[]{new Point(0, m_thumbnailSizeY+1), new Point(0, 0), new Point(m_thumbnailSizeX+1, 0)});
			}
			using (Pen pen = new Pen(Color.FromKnownColor(KnownColor.ControlDark)))
			{
				dc.DrawLines(pen, new Point[]{new Point(1, m_thumbnailSizeY+1), new Point(m_thumbnailSizeX+1, m_thumbnailSizeY+1), new Point(m_thumbnailSizeX+1, 1)});
			}
		}

		/// <summary>
		/// Resets the image cache of the view: all slots and both thumbnail dictionaries go,
		/// because their slot indices would no longer be valid, and the image size is set to the
		/// thumbnail size plus the 2-pixel frame. Any exception is logged and swallowed.
		/// </summary>
		private void InitImageList()
		{
            try
            {
                // create image list
                m_imageListThumbnails.Images.Clear();
                m_obtainedThumbnails.Clear();
                m_requestedThumbnails.Clear();
                m_imageListThumbnails.ImageSize = new Size(m_thumbnailSizeX + 2, m_thumbnailSizeY + 2);

                // This framed blank becomes slot 0, which every item shows until its rendered
                // thumbnail arrives, and which ThumbnailGenerated2 gives back to an item whose
                // slot was taken for another image.
                using (Bitmap bmp = new Bitmap(m_thumbnailSizeX + 2, m_thumbnailSizeY + 2, PixelFormat.Format24bppRgb))
                using (Graphics dc = Graphics.FromImage(bmp))
                {
                    // clear background
                    using (SolidBrush br = new SolidBrush(Color.FromArgb(m_thumbnailBackgroundColor)))
                        dc.FillRectangle(br,1,1,m_thumbnailSizeX,m_thumbnailSizeY);

                    DrawThumbnailEdge(dc);
                    m_imageListThumbnails.Images.Add(bmp);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
		}

        /// <summary>
        /// bRefillView forces a full rebuild. bDocSelChange means the set of selected documents
        /// changed, which in Selected mode clears pending requests and, during background scanning,
        /// forces a rebuild. Painting is detached and item-draw notification is off while the list
        /// is rebuilt, so no thumbnail requests are sent for half-built items.
        /// </summary>
        private void UpdateView (bool bRefillView, bool bDocSelChange)
        {
            m_bVisible = this.Visible;
            // A hidden view does no work; ViewWindowPageThumbnails_VisibleChanged calls this again
            // once the view is shown.
            if (!this.Visible) return;
            try
            {
               
            m_listView.m_bNotifyItemDraw = false;
            m_listView.Painting -= new XPListViewPainting(m_listView_Painting);

            IDocument[] docs = null;
            using (new StockReadLock (m_selection.PersistentStock))
            {
                // In Selected mode m_activeDocuments is rebuilt from the current selection. A
                // document whose PageCount throws is left out of the set.
                if (m_displayedDocuments == DisplayedDocuments.Selected)
                {
                    m_activeDocuments.Clear();
                    foreach (Nordaza.Scan.DocumentModel.IDocument doc in m_selection)
                    {
                        int pagecount = 1;
                        try
                        {
                          pagecount = doc.PageCount;
                            // Add document to active docs
                        m_activeDocuments.Add(doc, null);
                        }
                        catch
                        {
                        }
                        pagecount++;
                    }
                    // When nothing is selected during background scanning, the first document in
                    // the stock is shown, so the view is not empty while scanning runs.
                    if ((m_selection != null) && (m_selection.Count <= 0) && (m_activeDocuments.Count <= 0)&&(m_selection.PersistentStock.Stock.DocumentCount>0))

                    {
                        if (m_selection.PersistentStock.BackGroundScanning == true)
                        {
                            IDocument doc = m_selection.PersistentStock.Stock.DocumentAt(0);
                            // Add document to active docs
                            m_activeDocuments.Add(doc, null);
                        }
                    }
                    ArrayList tempDocs = new ArrayList();
                    // The documents are gathered in stock order, not in selection order, so rows
                    // always appear in the order the documents have in the stock.
                    foreach (Nordaza.Scan.DocumentModel.IDocument doc in m_selection.PersistentStock.Stock.Documents)
                    {
                        if (m_activeDocuments.Contains(doc))
                        {
                            tempDocs.Add(doc);
                        }
                    }
                    docs = tempDocs.ToArray(typeof(IDocument)) as Nordaza.Scan.DocumentModel.IDocument[];
                    if( bDocSelChange )
                    {
                        // A change in the document selection makes all outstanding requests
                        // obsolete; results that still arrive are dropped by ThumbnailGenerated2
                        // because no request entry remains.
                        m_requestedThumbnails.Clear();
                    }
                }
                else
                {
                    docs = m_selection.PersistentStock.Stock.Documents;
                }
            }
            using (new StockReadLock(m_selection.PersistentStock))
            { 
                    // During background scanning a normal stock change only appends the newly
                    // scanned pages with FillView2. A full rebuild happens only on request, or in
                    // Selected mode when the document selection changed.
                    if (m_selection.PersistentStock.BackGroundScanning == true)
                    {
                        if (bRefillView)
                        {
                            FillView(docs);
                        }
                        else if ((bDocSelChange == true) && (m_displayedDocuments == DisplayedDocuments.Selected))
                        {
                            FillView(docs);
                        }
                        else
                        {
                            FillView2(docs);
                        }

                        // The modified flags are cleared only while no page deletion is pending; a
                        // pending deletion keeps PageDeleted and the modified flags set.
                        if (this.ImageModified || this.PageModified)
                        {
                            if (PageDeleted == false)
                            {
                                this.ImageModified = this.PageModified = this.PageDeleted = false;
                            }
                        }
                    }
                    else
                    {
                        // When pages or images were only modified, their thumbnails are already
                        // refreshed through cache requests, so the list is rebuilt only if the
                        // document count changed. For example, if the last item reads "Doc 3 /
                        // Page 2" while the stock holds 4 documents, FillView runs; if it holds 3,
                        // nothing is rebuilt.
                        if ((this.ImageModified || this.PageModified) && (this.PageDeleted == false))
                        {
                                this.ImageModified = this.PageModified = this.PageDeleted = false;
                                ListViewItem Item = m_listView.Items[this.m_listView.Items.Count - 1];
                                string[] text = Item.Text.Split(new string[] { " / " }, StringSplitOptions.RemoveEmptyEntries);
                                if (text.Length == 2)
                                {
                                    // text[0] is the localized document label, a space and the
                                    // number, so skipping the label length plus one character
                                    // leaves only the number, for example "3".
                                    int doc = int.Parse(text[0].Substring(m_docString.Length + 1));
                                    if (m_selection.PersistentStock.Stock.DocumentCount != doc)
                                    {
                                        FillView(docs);
                                    }
                                }
                        }
                        else
                        {
                            // Every other stock change, including a page removal, rebuilds the
                            // whole list and clears the deletion flag.
                            this.PageDeleted = false;
                            FillView(docs);
                        }
                    }
              
            }
            // Reattached only after the rebuild, so thumbnails are requested only for the final
            // visible items; the Invalidate triggers that Painting pass.
            m_listView.Painting += new XPListViewPainting(m_listView_Painting);
            m_listView.Invalidate();
            m_listView.m_bNotifyItemDraw = true;
        }
        catch (Exception ex)
            {
                // The exception is only logged, and only item-draw notification is turned back on.
                System.Diagnostics.Trace.WriteLine(ex, "2.LOGSEV");
                    m_listView.m_bNotifyItemDraw = true;
            }
        }

        /// <summary>
        /// This methode must be called inside a stockreadlock.
        /// </summary>
        /// <param name="docs"></param>
        protected virtual void FillView( Nordaza.Scan.DocumentModel.IDocument[] docs )
        {
            if (m_updating) return;
            if( m_cache.IsCleaning() == false )
            {
                // cleaning the cache
                m_cache.Cleanup(m_selection.PersistentStock.Stock.Documents);
            }

            try
            {
                // save list of selected pages
                m_listView.ShowInGroups = false;
                m_listView.Groups.Clear();
                Hashtable selPages = new Hashtable();
                try
                {
                    // Errors while enumerating the selection are swallowed; the rebuild continues
                    // with whichever pages were collected.
                    foreach (IDocument doc in this.m_selection)
                    {
                        IPageSelection pageSelection = m_selection.GetPageSelection(doc);
                        foreach (IPage page in pageSelection)
                        {
                            selPages.Add(page, null);
                        }
                    }
                }
                catch {}

                // refill the list view with new data
                m_updating = true;
                m_listView.BeginUpdate();
                m_listView.Items.Clear();
                m_items.Clear();
                int iDoc = 0;
                if (m_thumbnailsWrap == true) { m_listView.ShowInGroups = true; }
                else { m_listView.ShowInGroups = false; }
                foreach (IDocument doc in docs)
                {
                    // The label shows the document's position in the whole stock, not its position
                    // in docs, so Selected mode keeps the real document numbers; iDoc, by
                    // contrast, counts displayed rows.
                    int iDocPrint = m_selection.PersistentStock.Stock.DocumentIndexOf(doc) + 1;
                    int iPage = 0;
                    foreach (IPage page in doc.Pages)
                    {
                        IAttrImage imgAttr = page.Image;
                        // Example: a page in the groups marker:delete and marker:quality gets
                        // Delete|BadQuality, value 6.
                        EMarkers markers = (page.IsInGroup("marker:default") ? EMarkers.Default    : (EMarkers)0x0)
                            | (page.IsInGroup("marker:delete") ? EMarkers.Delete                    : (EMarkers)0x0)
                            | (page.IsInGroup("marker:quality") ? EMarkers.BadQuality               : (EMarkers)0x0);

                        // An item starts on a rendered slot only if that slot was rendered for the
                        // image's current timestamp and markers; otherwise it shows blank slot 0
                        // until painting requests a new render.
                        int imageIndex = 0;
                        if (m_obtainedThumbnails.ContainsKey(imgAttr))
                        {
                            ThumbnailInfo info = m_obtainedThumbnails[imgAttr];
                            if (info.timeStamp == imgAttr.TimeStamp && info.markers == markers)
                            {
                                imageIndex = info.imageIndex;
                            }
                        }
                        iPage++;
                        string szActualDocNo;
                        // Pads the document number to three characters for the second column: 7
                        // becomes "  7", 42 becomes " 42", and 123 stays "123".
                        if (iDocPrint <= 9)
                            szActualDocNo = "  " + iDocPrint.ToString();
                        else
                            if (iDocPrint <= 99)
                                szActualDocNo = " " + iDocPrint.ToString();
                            else
                                szActualDocNo = iDocPrint.ToString();
                        // The first text has the form label number " / " label number. UpdateView
                        // and FillView2 split it on " / " and parse both numbers back, so this
                        // format must stay the same in all three places.
                        XPListViewItem item =
                            new XPListViewItem(new string[] {   m_docString + " " + iDocPrint.ToString() + " / " 
                                                    + m_pageString + " " + iPage.ToString(),
                                                    m_documentString + " " + szActualDocNo },
                                                     imageIndex);
                        
                      // The stored zero-based stock index is what FillView2 compares against in
                      // Selected mode to skip documents that are already shown.
                      doc.Index = iDocPrint - 1;
                        item.Tag = new ItemData(doc, page, markers, imgAttr, imgAttr.TimeStamp);
                        // The item count before Add is exactly the index the new item will get.
                        m_items[imgAttr] = m_listView.Items.Count;
                        if (selPages.ContainsKey(page))
                            item.Selected = true;
                        // One group per document number; groups are only shown when wrapping is on
                        // (ShowInGroups).
                        XPListViewGroup grp = new XPListViewGroup(m_docNoString + iDocPrint.ToString(),
                                              iDocPrint);
                        if (m_listView.Groups.Contains(grp) == false)
                            m_listView.Groups.Add(grp);
                        item.GroupIndex = grp.GroupIndex;
                        m_listView.Items.Add(item);
                        if (m_selection.FocusedPage == page)
                        {
                            item.Focused = true;
                        }
                        // positioning thumbnails for this doc
                        m_listView.SetItemPosition(item, new Point((iPage - 1) * (m_thumbnailSizeX + THUMBNAILGAPX), iDoc * (m_thumbnailSizeY + THUMBNAILGAPY)));
                    }
                    iDoc++;
                }

                m_listView.EndUpdate();

                m_updating = false;
                // Focus changes raised during the rebuild were ignored because m_updating was set,
                // so the current focus is applied here and the focused page is scrolled into view.
                this.m_selection_FocusChange(m_selection);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
        }

        /// <summary>
        /// This methode must be called inside a stockreadlock.
        /// </summary>
        /// <param name="docs"></param>
        protected void FillView2(Nordaza.Scan.DocumentModel.IDocument[] docs)
        {
            try
            {
                if (docs.Length == 0)
                {
                    return;
                }       

                int iDoc = 1;
                int iPage = -1;

                if (m_listView.Items.Count > 0)
                {
                    ListViewItem Item = m_listView.Items[this.m_listView.Items.Count - 1];
                    string[] text = Item.Text.Split(new string[] { " / " }, StringSplitOptions.RemoveEmptyEntries);
                    if (text.Length == 2)
                    {
                       iDoc = int.Parse(text[0].Substring(m_docString.Length + 1));
                       iPage = int.Parse(text[1].Substring(m_pageString.Length + 1));
                    }
                }

                if (m_displayedDocuments == DisplayedDocuments.Selected)
                {
                    foreach (IDocument doc in docs)
                    {
                        // In Selected mode a document is handled when it is the only one shown, or
                        // when its stored index is at or after the document of the last shown
                        // item; earlier documents are taken as already listed.
                        if ((docs.Length <= 1) || (doc.Index >= (iDoc - 1)))
                        {
                            int pageNumber = doc.PageCount;
                            if (pageNumber != 0)
                            {
                                for (int i = 1; i <= pageNumber; i++)
                                {
                                    if ((iPage == -1) || (i > iPage))
                                    {
                                        IPage page = doc.PageAt(i - 1);
                                        AddPage(doc, page, m_selection.PersistentStock.Stock.DocumentIndexOf(doc) + 1, i, true);
                                    }
                                }

                                // After the first document has been handled, later documents are
                                // added from their first page; a document with no pages leaves
                                // iPage unchanged.
                                iPage = -1;
                            }
                        }
                    }
                }
                else
                {
                    // In All mode docs is the whole stock, so the parsed document number is also a
                    // 1-based position in docs and the loop can resume from it.
                    int docNumber = docs.Length;

                    for (int j = iDoc; j <= docNumber; j++)
                    {
                        IDocument doc = docs[j - 1];
                        int pageNumber = doc.PageCount;
                        if (pageNumber != 0)
                        {
                            for (int i = 1; i <= pageNumber; i++)
                            {
                                if ((iPage == -1) || (i > iPage))
                                {
                                    IPage page = doc.PageAt(i - 1);
                                    AddPage(doc, page, j, i, true);
                                }
                            }

                            iPage = -1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
        }

        /// <summary>
        /// Appends one item for a page while m_updating is set, so its item events are not echoed
        /// into the selection. The page's markers are also stored in imgAttr.Marker, where
        /// PersistentStock_ImageChanged later reads them back. The bNew argument is not read.
        /// </summary>
        private void AddPage(IDocument doc, IPage page, int iDoc, int iPage, bool bNew)
        {
            m_updating = true;
            m_listView.BeginUpdate();
           IAttrImage imgAttr = page.Image;
                   EMarkers markers = (page.IsInGroup("marker:default") ? EMarkers.Default    : (EMarkers)0x0)
                            | (page.IsInGroup("marker:delete") ? EMarkers.Delete                : (EMarkers)0x0)
                            | (page.IsInGroup("marker:quality") ? EMarkers.BadQuality           : (EMarkers)0x0);

            imgAttr.Marker = (int)markers;
                        int imageIndex = 0;
                        if (m_obtainedThumbnails.ContainsKey(imgAttr))
                        {
                            ThumbnailInfo info = m_obtainedThumbnails[imgAttr];
                            if (info.timeStamp == imgAttr.TimeStamp && info.markers == markers)
                            {
                                imageIndex = info.imageIndex;
                            }
                        }
                        string szActualDocNo;
                        if (iDoc <= 9)
                            szActualDocNo = "  " + iDoc.ToString();
                        else
                            if (iDoc <= 99)
                                szActualDocNo = " " + iDoc.ToString();
                            else
                                szActualDocNo = iDoc.ToString();
                        XPListViewItem item =
                            new XPListViewItem(new string[] {   m_docString + " " + iDoc.ToString() + " / " 
                                                    + m_pageString + " " + iPage.ToString(),
                                                    m_documentString + " " + szActualDocNo },
                                                     imageIndex);
                        
                        item.Tag = new ItemData(doc, page, markers, imgAttr, imgAttr.TimeStamp);
                        doc.Index= iDoc -1;
                        m_items[imgAttr] = m_listView.Items.Count;
                        
                        XPListViewGroup grp = new XPListViewGroup(m_docNoString + iDoc.ToString(),
                                              iDoc);
                        if (m_listView.Groups.Contains(grp) == false)
                            m_listView.Groups.Add(grp);
                        item.GroupIndex = grp.GroupIndex;
                        m_listView.Items.Add(item);

                        // In All mode the row is the document number minus one. In Selected mode
                        // the item goes on the row of the last selected document, or row 0 when
                        // nothing is selected; with 3 selected documents, for example, it lands on
                        // row 2.
                        int iPanel=iDoc-1;
                        if(m_displayedDocuments == DisplayedDocuments.Selected)
                        {
                            if (((m_selection != null) && (m_selection.Count > 0)))
                            {
                                iPanel = m_selection.Count - 1;
                            }
                            else
                            {
                                iPanel = 0;
                            }
                        }
                        m_listView.SetItemPosition(item, new Point((iPage - 1) * (m_thumbnailSizeX + THUMBNAILGAPX), iPanel * (m_thumbnailSizeY + THUMBNAILGAPY)));
           
            m_listView.EndUpdate();
            m_updating = false;
        }

        /// <summary>
        /// The three stock handlers below post to the UI thread with BeginInvoke, so the thread
        /// raising the event does not wait for the view.
        /// </summary>
        private void PersistentStock_PageChange(object sender, IPage[] pages)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new PageChangeEventHandler(PersistentStock_PageChange2), new object[] { sender, pages });
                return;
            }
            this.PersistentStock_PageChange2(sender, pages);
        }

        private void PersistentStock_ImageChange(object sender, IAttrImage[] images)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ImageChangeEventHandler(PersistentStock_ImageChanged), new object[] { sender, images });
                return;
            }
            this.PersistentStock_ImageChanged(sender, images);
        }
        
        private void PersistentStock_PageRemoved(object sender, IPage[] pages)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new PageChangeEventHandler(PersistentStock_pageRemoved), new object[] { sender, pages });
                return;
            }
            this.PersistentStock_pageRemoved(sender, pages);
        }
        
        /// <summary>
        /// During background scanning any page change from the stock arms RepaintPage. The handler
        /// only runs while RepaintPage is set and no deletion is pending, and it clears the flag,
        /// so one armed change is handled once.
        /// </summary>
        private void PersistentStock_PageChange2(object sender, IPage[] pages)
        {
            PersistentStock Stock= sender as PersistentStock;
            if (Stock != null)
            {
                if (Stock.BackGroundScanning == true)
                {
                        m_selection.PersistentStock.RepaintPage = true;
                }
            }
            if ((m_selection == null) || (m_selection.PersistentStock.RepaintPage == false) || (this.PageDeleted == true))
            {
                return;
            }
            m_selection.PersistentStock.RepaintPage = false;
            using (new Nordaza.Scan.DocumentModel.StockWriteLock(m_selection.PersistentStock))
            {
                foreach (IPage page in pages)
                {
                    IAttrImage imgAttr = page.Image;
                    EMarkers markers = (page.IsInGroup("marker:default") ? EMarkers.Default : (EMarkers)0x0)
                        | (page.IsInGroup("marker:delete") ? EMarkers.Delete : (EMarkers)0x0)
                        | (page.IsInGroup("marker:quality") ? EMarkers.BadQuality : (EMarkers)0x0);

                    imgAttr.Marker = (int)markers;

                    int timeStamp = page.Image.TimeStamp;
                    // Only pages that have an item are handled. Their ItemData is updated first,
                    // so that painting compares against the new values, and then a request is
                    // recorded and sent so the thumbnail is drawn again.
                    if (m_items.ContainsKey(imgAttr))
                    {
                        // Marks the change so that the next UpdateView does not rebuild the list
                        // unless the document count changed.
                        this.PageModified = true;
                        ((ItemData)m_listView.Items[m_items[imgAttr]].Tag).timeStamp = timeStamp;
                        ((ItemData)m_listView.Items[m_items[imgAttr]].Tag).markers = markers;
                        m_requestedThumbnails[imgAttr] = new RequestInfo(timeStamp, markers);
                        m_cache.AddRequest (m_selection.PersistentStock, imgAttr, timeStamp, m_thumbnailSizeX, m_thumbnailSizeY, ThumbnailGenerated);
                    }
                }
            }
        }
        /// <summary>
        /// Works like PersistentStock_PageChange2, but per image: removed images are skipped, and
        /// the markers come from imgAttr.Marker, which AddPage, PersistentStock_PageChange2 and
        /// ThumbnailGenerated2 keep set.
        /// </summary>
        private void PersistentStock_ImageChanged(object sender, IAttrImage[] images)
        {
            PersistentStock Stock = sender as PersistentStock;
            if (Stock != null)
            {
                if (Stock.BackGroundScanning == true)
                {
                    m_selection.PersistentStock.RepaintPage = true;
                }
            }
            if ((m_selection == null) || (m_selection.PersistentStock.RepaintPage == false) || (this.PageDeleted == true))
            {
                return;
            }
            m_selection.PersistentStock.RepaintPage = false;
            using (new Nordaza.Scan.DocumentModel.StockWriteLock(m_selection.PersistentStock))
            {
                foreach (IAttrImage imgAttr in images)
                {
                    if (!imgAttr.IsRemoved && m_items.ContainsKey(imgAttr))
                    {
                        this.ImageModified = true;
                        ((ItemData)m_listView.Items[m_items[imgAttr]].Tag).timeStamp = imgAttr.TimeStamp;
                        ((ItemData)m_listView.Items[m_items[imgAttr]].Tag).markers = (EMarkers)imgAttr.Marker;
                        m_requestedThumbnails[imgAttr] = new RequestInfo(imgAttr.TimeStamp, (EMarkers)imgAttr.Marker);
                        m_cache.AddRequest(m_selection.PersistentStock, imgAttr, imgAttr.TimeStamp, m_thumbnailSizeX, m_thumbnailSizeY, ThumbnailGenerated);
                    }
                }
            }
        }
        /// <summary>
        /// Only sets the flag; the list is rebuilt by the next UpdateView, and until then the page
        /// and image change handlers ignore their events.
        /// </summary>
        private void PersistentStock_pageRemoved(object sender, IPage[] pages)
        {
            this.PageDeleted = true;
          
        }
        /// <summary>
        /// Does nothing in this class; it is a virtual overload taking a selection, which a derived
        /// view can override.
        /// </summary>
        protected virtual void FillView(IDocumentSelection selection)
        {
        }

        /// <summary>
        /// Handles only PersistentStock senders, and only while the handle exists. Any error from
        /// the undo menu refresh is swallowed so the view update still runs, and the update is
        /// posted asynchronously when the event comes from another thread.
        /// </summary>
        private void PersistentStock_StockChange(object sender)
		{
            PersistentStock stock = null;
            if( sender is PersistentStock ){stock = sender as PersistentStock;}
            try
            {
                if (m_bHandleCreated && stock != null )
                {
                    try
                    {
                        IUndoable undoStock = stock as IUndoable;
                        if (undoStock != null)
                        {
                            if (undoStock.UndoEnabled == true)
                            {
                                // update undo in any case
                                CommandsDispatcher.Instance.UpdateUndoMenu();
                            }
                        }
                    }
                    catch
                    {
                    }
                    if (this.InvokeRequired)
                    {
                        SimpleMethod MI = new SimpleMethod (UpdateView);
                        this.BeginInvoke(MI, new object[]{false,false});
                    }
                    else
                    {
                        UpdateView(false, false);
                    }
                }
            }
            catch (Exception ex)
            {

                System.Diagnostics.Trace.WriteLine(ex.ToString(), "2.LOGSEV");
            }

		}



        /// <summary>
        /// Is called when the selection state changes. (focus is not included)
        /// </summary>
        /// <param name="sender"></param>
        private void m_selection_SelectionChange (Object sender)
        {
           
            if (m_updating)
            {
                return;
            }
            // if not created on same thread (aka the ui thread), then marshal the call.
            if (this.InvokeRequired)
            {
                SelectionChange read = new SelectionChange (m_selection_SelectionChange);
                // using BeginInvoke to prevent Deadlocks.For more details please refer to following link
                // http://blogs.msdn.com/b/csharpfaq/archive/2004/03/03/what-s-so-dangerous-about-invoke.aspx/
                this.BeginInvoke (read, new object []{sender});
                return;
            }
            
            try
            {
                IDocumentSelection selection = (IDocumentSelection)sender;
                // A refresh is needed when any selected document is missing from
                // m_activeDocuments, or when the counts differ. For example, active {A, B} with
                // selection {A} gives 1 against 2 and triggers a refresh.
                if (m_displayedDocuments == DisplayedDocuments.Selected)
                {
                    // here we have to check whether documents were changed in the selection or not. Whether we need to refresh the view, if so we are doing it and nothing more here
                    bool bNeedRefresh = false;
                    int selectedDocumentCount = 0;
                    foreach (Nordaza.Scan.DocumentModel.IDocument doc in selection)
                    {
                        if (!m_activeDocuments.Contains(doc))
                        {
                            bNeedRefresh = true;
                            break;
                        }
                        selectedDocumentCount++;
                    }
                    if (bNeedRefresh || selectedDocumentCount != m_activeDocuments.Count)
                    {
                        UpdateView(false, true);
                        return;
                    }
                }
                // create hashtable of selected pages
                Hashtable selection2 = new Hashtable ();
                ArrayList changed = new ArrayList ();
                try
                {
                    foreach (IDocument doc in selection)
                    {
                        foreach (IPage page in selection.GetPageSelection(doc))
                        {
                            selection2.Add(page, null);
                        }
                    }
                }
                catch {}
                // A list item is in changed when its Selected state disagrees with whether its
                // page is in the selection.
                foreach (XPListViewItem item in m_listView.Items)
                {
                    if (item.Selected != selection2.ContainsKey(((ItemData)item.Tag).page))
                    {
                        changed.Add(item);
                    }
                }
                int sel = 0;
                // update selection state
                if (changed.Count > 0)
                {
                    // Set while items are toggled so that the item-change events these toggles
                    // raise do not rebuild the selection from the list.
                    m_updating = true;
                    foreach (XPListViewItem item in changed)
                    {
                        item.Selected = !item.Selected;
                        // sel counts only the items this loop turned on, not the items that were
                        // already selected.
                        if (item.Selected)
                            sel++;
                    }
                    // If Nothing selected, select the new page
                    if ((sel == 0) && (selection.ScrollCommand == (int)ScrollCommands.NewTopPage) && (m_selection.PersistentStock.BackGroundScanning == true) )
                    {
                        selection.ScrollCommand = (int)ScrollCommands.NoCommand;
                        XPListViewItem Item = m_listView.Items[m_listView.Items.Count - 1];
                        Item.Selected = true;
                        Item.Focused = true;
                        Item.EnsureVisible();
                        ArrayList docs = new ArrayList();
                        ArrayList pages = new ArrayList();
                        pages.Add(((ItemData)Item.Tag).page);                        
                        docs.Add(new DocWithPages(selection.FocusedDocument, pages));
                        m_selection.ReplaceSelection(docs);
                        m_selection.SetFocus(selection.FocusedDocument, ((ItemData)Item.Tag).page);
                    }
                    m_updating = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
        }

		/// <summary>
		/// Finds the item whose page is the focused page by a linear scan, focuses it and scrolls
		/// it into view. Nothing happens while m_updating is set or when no item shows that page.
		/// </summary>
		protected void m_selection_FocusChange (Object sender)
		{
		    if (m_updating) return;
			// if not created on same thread (aka the ui thread), then marshal the call.
			if (this.InvokeRequired)
			{
				FocusChange read = new FocusChange (m_selection_FocusChange);
                // using BeginInvoke to prevent Deadlocks.For more details please refer to following link
                // http://blogs.msdn.com/b/csharpfaq/archive/2004/03/03/what-s-so-dangerous-about-invoke.aspx/
                this.BeginInvoke(read, new object[] { sender });
				return;
			}
            try
            {
                IDocumentSelection selection = (IDocumentSelection)sender;

                IPage p = selection.FocusedPage;
                foreach (XPListViewItem item in m_listView.Items)
                {
                    if (((ItemData)item.Tag).page == p)
                    {
                        item.Focused = true;
                        // make sure that the focused page is visible
                        m_listView.EnsureVisible(m_listView.Items.IndexOf(item));
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
        }

        /// <summary>
        /// If the list has selected items, the shared selection is rebuilt from them synchronously
        /// through OnItemChangePosted. Otherwise a new selection is built holding the first
        /// document with all its pages, focused on page one, and copied in; with an empty stock an
        /// empty selection is copied.
        /// </summary>
        protected void m_selection_UndoRedoChange (Object sender)
        {
            if (m_selection == null) return;
            
            try
            {
                if( (m_listView.SelectedItems != null) && ( m_listView.SelectedItems.Count > 0 ) )
                {
                    OnItemChangePosted (sender);
                }
                else
                {
                DocumentSelection sel = new DocumentSelection(m_selection.PersistentStock);
                using (new StockReadLock(m_selection.PersistentStock))
                {
                    if (m_selection.PersistentStock.Stock.DocumentCount > 0)
                    {
                        IDocument document1 = m_selection.PersistentStock.Stock.DocumentAt(0);
                        sel.AddDocument(document1);
                        if (document1.PageCount > 0)
                        {
                            IPageSelection pageselection = sel.GetPageSelection(document1);
                            foreach(IPage page in document1.Pages)
                            {
                                pageselection.AddPage(page);
                            }
                            sel.SetFocus(document1, document1.PageAt(0));
                        }
                    }
                }
                m_selection.CopyFrom(sel);

                    }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
        }
		/// <summary>
		/// Runs once per process before the first instance is used; the bitmaps are read from
		/// resources embedded in the assembly, and the labels come from StringTable.
		/// </summary>
		static ViewWindowPageThumbnails()
		{
			m_markerBadQuality  =new Bitmap(typeof(ViewWindowPageThumbnails).Assembly.GetManifestResourceStream("Nordaza.Scan.View.MarkerBadQuality.png"));
			m_markerDelete      =new Bitmap(typeof(ViewWindowPageThumbnails).Assembly.GetManifestResourceStream("Nordaza.Scan.View.MarkerDeleted.png"));
			m_markerDefault     =new Bitmap(typeof(ViewWindowPageThumbnails).Assembly.GetManifestResourceStream("Nordaza.Scan.View.MarkerDefault.png"));
			m_markerPdf         =new Bitmap(typeof(ViewWindowPageThumbnails).Assembly.GetManifestResourceStream("Nordaza.Scan.View.MarkerPdf.png"));
			m_docString         =StringTable.GetString("Doc");
			m_pageString        =StringTable.GetString("Page");
			m_documentString    =StringTable.GetString("Document");
            m_docNoString    = StringTable.GetString("DocNo");
		}

		/// <summary>
		/// For every visible item, a cache request is sent unless the right thumbnail is already in
		/// its slot or has already been requested. Each visible item's lastUsed is set to the
		/// current pass before the counter is incremented once at the end.
		/// </summary>
		private void m_listView_Painting (Object sender)
		{
			if (!m_generateThumbnails) return;
            if (!this.Visible) return;
            try
            {
                foreach (XPListViewItem item in m_listView.GetVisibleItems())
                {
                    IAttrImage imgAttr = ((ItemData)item.Tag).imgAttr;
                    EMarkers markers = ((ItemData)item.Tag).markers;
                    int timestamp = ((ItemData)item.Tag).timeStamp;

                    if (m_obtainedThumbnails.ContainsKey(imgAttr))
                    {
                        ThumbnailInfo info = m_obtainedThumbnails[imgAttr];
                        info.lastUsed = m_lastUsedTimer;
                        if (info.timeStamp == timestamp && info.markers == markers)
                        {
                            // The rendered info matches, but the item shows blank slot 0, which
                            // happens after its slot was given to another image. The local
                            // timestamp is raised by one so that an earlier request recorded with
                            // the real timestamp does not count as a match, and a new request goes
                            // out.
                            if (item.ImageIndex == 0)
                            {
                                Trace.WriteLine("Thumbnail icon is blank, forcing regeneration of thumbnail image", "4.LOGSEV");
                                timestamp++;
                            }
                            else
                            {
                                // Already got the right thumbnail
                                continue;
                            }
                        }
                    }

                    if (m_requestedThumbnails.ContainsKey(imgAttr))
                    {
                        RequestInfo info = m_requestedThumbnails[imgAttr];
                        if (info.timeStamp == timestamp && info.markers == markers)
                        {
                            // Already requested the right thumbnail
                            continue;
                        }
                    }

                    // The request is recorded before it is sent, because ThumbnailGenerated2 needs
                    // the entry to exist when the result arrives.
                    if (m_cache != null)
                    {
                        m_requestedThumbnails[imgAttr] = new RequestInfo(timestamp, markers);
                        m_cache.AddRequest(m_selection.PersistentStock, imgAttr, timestamp, m_thumbnailSizeX, m_thumbnailSizeY, ThumbnailGenerated);
                    }
                }
                m_lastUsedTimer++;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
               }
        }

        /// <summary>
        /// Turns a MenuItem array into tool strip items, recursing into subItems. A null entry
        /// becomes a separator. Each handler attached here is detached again in Disposed, so
        /// disposing the strip releases the references to the operations' handlers.
        /// </summary>
        private void InsertContextMenuItems( ToolStripItemCollection cmds, MenuItem[] items )
        {
            foreach ( MenuItem op in items )
            {
                if ( op == null )
                {
                    cmds.Add( new System.Windows.Forms.ToolStripSeparator() );
                }
                else
                {
                    System.Windows.Forms.ToolStripMenuItem cmd = new System.Windows.Forms.ToolStripMenuItem( op.name );
                    if ( op.clickHandler != null )
                    {
                        cmd.Click += op.clickHandler;
                        cmd.Disposed += delegate { cmd.Click -= op.clickHandler; };
                    }
                    if ( op.updateHandler != null )
                    {
                        cmd.DropDownOpening += op.updateHandler;
                        cmd.Disposed += delegate { cmd.DropDownOpening -= op.updateHandler; };
                    }
                    cmd.ToolTipText = op.description;
                    cmd.Tag = op.tag;
                    cmd.Image = op.image;
					cmd.MouseEnter += new EventHandler(mnu_MouseEnter);
                    cmd.Disposed += delegate { cmd.MouseEnter -= new EventHandler(mnu_MouseEnter); };
					cmd.MouseLeave += new EventHandler(mnu_MouseLeave);
                    cmd.Disposed += delegate { cmd.MouseLeave -= new EventHandler(mnu_MouseLeave); };
                    // Every item reports sub-item clicks to cmd_DropDownItemClicked, which notes
                    // certain operations so that menu_Closing keeps the last-page selection
                    // paused.
                    cmd.DropDownItemClicked += new ToolStripItemClickedEventHandler(cmd_DropDownItemClicked);
                    cmds.Add( cmd );
                    if ( op.subItems != null ) InsertContextMenuItems( cmd.DropDownItems, op.subItems );
                }
            }
        }

        /// <summary>
        /// Builds a new context menu for each request. Disposing the previous strip unhooks its
        /// items through their Disposed handlers. With a selection the menu holds the page
        /// operations, a separator and the document operations; without one it holds only View
        /// Configuration.
        /// </summary>
        private void m_listView_OnContextMenu (object sender, Point point)
        {
            if (m_menuStrip != null) m_menuStrip.Dispose();
            m_menuStrip = new ContextMenuStrip();
            m_menuStrip.Opening += new CancelEventHandler(menu_Opening);
            m_menuStrip.Disposed += delegate { m_menuStrip.Opening -= new CancelEventHandler(menu_Opening); };
            m_menuStrip.Closing += new ToolStripDropDownClosingEventHandler(menu_Closing);
            m_menuStrip.Disposed += delegate { m_menuStrip.Closing -= new ToolStripDropDownClosingEventHandler(menu_Closing); };
         

            // set position to use if applicable.
            if (point.IsEmpty || point.X == -1 || point.Y == -1)
            {
                point.X = 0;
                point.Y = 0;
                point = this.PointToScreen(point);
            }

            // insert local items
            if (m_listView.SelectedItems.Count > 0)
            {
                    if (m_getPageOperations != null)
                    {
                        InsertContextMenuItems(m_menuStrip.Items, m_getPageOperations.Invoke(m_selection));
                    }
                    if (m_getDocOperations != null)
                    {
                        if (m_menuStrip.Items.Count != 0)
                        {
                            m_menuStrip.Items.Add(new System.Windows.Forms.ToolStripSeparator());
                        }
                        InsertContextMenuItems(m_menuStrip.Items, m_getDocOperations.Invoke(m_selection));
                    }
                }
            else
            {
                if (m_menuStrip.Items.Count > 0)
                {
                    m_menuStrip.Items.Add(new System.Windows.Forms.ToolStripSeparator());
                }

                System.Windows.Forms.ToolStripMenuItem menuItemViewConfiguration =
                    new System.Windows.Forms.ToolStripMenuItem(StringTable.GetString("View Configuration"));
                menuItemViewConfiguration.Click += new System.EventHandler(this.ContextMenu_ViewConfig_Click);
                menuItemViewConfiguration.Disposed += delegate { menuItemViewConfiguration.Click -= new System.EventHandler(this.ContextMenu_ViewConfig_Click); };
                m_menuStrip.Items.Add(menuItemViewConfiguration);
            }
            m_menuStrip.Show(point);
        }
        private bool isDocumentOperationsMenuClicked;
        /// <summary>
        /// Only during background scanning: automatic selection of the last page is paused while
        /// the menu is open, so newly scanned pages do not move the selection under the open menu.
        /// </summary>
        private void menu_Opening(object sender, CancelEventArgs e)
        {
            if (m_selection.PersistentStock.BackGroundScanning == false) return;
            
            isDocumentOperationsMenuClicked = false;
            m_selection.PersistentStock.PauseLastPageSelection = true;
        }
        
        /// <summary>
        /// Resumes automatic last-page selection after a one-second Sleep on the UI thread, unless
        /// one of the document operations watched by cmd_DropDownItemClicked was clicked, in which
        /// case the pause stays on.
        /// </summary>
        private void menu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (m_selection.PersistentStock.BackGroundScanning == false) return;
            if (m_selection.PersistentStock.PauseLastPageSelection == true && isDocumentOperationsMenuClicked == false)
            {
                // wait until menu disappears 
                System.Threading.Thread.Sleep(1000);
                m_selection.PersistentStock.PauseLastPageSelection = false;
            }

        }
        /// <summary>
        /// Marks the menu as used for a document operation when the clicked sub-item's Tag is an
        /// IManualOperation whose UID is one of the four listed here; this is checked only during
        /// background scanning.
        /// </summary>
        private void cmd_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (m_selection.PersistentStock.BackGroundScanning == false) return;
            if ((e.ClickedItem != null) && (e.ClickedItem.Tag != null))
            {
                IManualOperation cmd = e.ClickedItem.Tag as IManualOperation;
                if (cmd != null)
                {
                    if (string.IsNullOrEmpty(cmd.UID) == false)
                    {
                        if ((cmd.UID == "AGG_MN7 - ChangeIndex") || (cmd.UID == "AGG_MN9 - MoveToBatch") || (cmd.UID == "AGG_MN10 - MoveToFolder") || (cmd.UID == "AGG_MN6 - MoveToGroup"))
                        {
                            this.isDocumentOperationsMenuClicked = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A right click during background scanning pauses last-page selection before the context
        /// menu opens, which menu_Opening confirms.
        /// </summary>
        private void m_listView_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_selection.PersistentStock.BackGroundScanning == true)
            {
                if (e.Button == MouseButtons.Right)
                {
                    m_selection.PersistentStock.PauseLastPageSelection = true;
                }
            }
        }
        /// <summary>
        /// The status text is cleared on MouseLeave and set to the item's tooltip on MouseEnter.
        /// </summary>
        private void mnu_MouseLeave(object sender, EventArgs e)
        {
            if (m_textChange != null)
            {
                m_textChange(string.Empty);
            }
        }

        private void mnu_MouseEnter(object sender, EventArgs e)
        {
            if (m_textChange != null)
            {
                m_textChange((sender as System.Windows.Forms.ToolStripMenuItem).ToolTipText);
            }
        }

        private void popup_Selected(System.Windows.Forms.ToolStripMenuItem item)
        {
            if (m_textChange != null)
            {
                m_textChange(item.ToolTipText);
            }
        }
        
        /// <summary>
        /// The settings change only when the dialog returns OK and at least one value differs.
        /// Because a new size invalidates every rendered slot, the image list is reset and the list
        /// refilled from scratch.
        /// </summary>
        private void ContextMenu_ViewConfig_Click(object sender, System.EventArgs e)
        {
            PageThumbnailsConfigForm cfg = new PageThumbnailsConfigForm(m_generateThumbnails, m_thumbnailSizeX, m_thumbnailSizeY, m_displayedDocuments == DisplayedDocuments.All, m_thumbnailsWrap);
            if (cfg.ShowDialog(this) == DialogResult.OK)
            {
                if (m_generateThumbnails != cfg.m_checkBoxGenerateThumbnails.Checked || (decimal)m_thumbnailSizeX != cfg.m_numericUpDownWidth.Value
                    || (decimal)m_thumbnailSizeY != cfg.m_numericUpDownHeight.Value || m_displayedDocuments == DisplayedDocuments.All != cfg.m_radioButtonAllDocs.Checked
                    || m_thumbnailsWrap != cfg.m_thumbnailsWrap.Checked)
                {
                    m_generateThumbnails = cfg.m_checkBoxGenerateThumbnails.Checked;
                    m_thumbnailSizeX = (int)cfg.m_numericUpDownWidth.Value;
                    m_thumbnailSizeY = (int)cfg.m_numericUpDownHeight.Value;
                    // The radio button chooses only between All and Selected; SelectedPages is
                    // never set here.
                    m_displayedDocuments = cfg.m_radioButtonAllDocs.Checked ? ViewWindowPageThumbnails.DisplayedDocuments.All : DisplayedDocuments.Selected;
                    m_listView.ShowInGroups = false;
                    m_thumbnailsWrap = cfg.m_thumbnailsWrap.Checked;
                    if (m_thumbnailsWrap)
                    {
                        m_listView.Clear();
                        m_listView.Groups.Clear();
                        m_listView.ShowInGroups = true;
                    }
                    else
                    {
                        // Without wrapping, auto-arrange stays off so the explicit positions
                        // apply, and Alignment alternates between Top and Default on every such
                        // change.
                        m_listView.Clear();
                        m_listView.Groups.Clear();
                        m_listView.AutoArrange = false;
                        if (m_listView.Alignment == ListViewAlignment.Top)
                        {
                            m_listView.Alignment = ListViewAlignment.Default;
                        }
                        else
                        {
                            m_listView.Alignment = ListViewAlignment.Top;    
                        }
                    	
                    }
                    InitImageList();
                    UpdateView(true, false);
                }
            }
            cfg.Dispose();
        }

        /// <summary>
        /// Several item changes in a row are merged into one posted OnItemChangePosted call through
        /// m_itemChangePending; changes made by the view itself, with m_updating set, are ignored.
        /// </summary>
        private void m_listView_OnItemChanged (object sender)
        {
            // Do a postpone call, since we might be in a reentrant state when the item changes.
            if (!m_itemChangePending && !m_updating)
            {
                m_itemChangePending = true;
                this.BeginInvoke (new XPListViewOnItemChanged (OnItemChangePosted), new object []{sender});
            }
        }

        /// <summary>
        /// Rebuilds the shared selection from the list. Every selected item adds its page under its
        /// document, focus comes from the focused item, and the result is copied into m_selection.
        /// m_updating is set during the copy so that a SelectionChange raised synchronously on this
        /// thread is ignored.
        /// </summary>
        private void OnItemChangePosted (object sender)
        {
            try
            {
                m_itemChangePending = false;
            if (m_selection == null)
                return;
            int sel = 0;
            DocumentSelection newSel = new DocumentSelection(m_selection.PersistentStock);

            foreach (XPListViewItem item in m_listView.Items)
            {
                if (item == null)
                {
                    System.Diagnostics.Trace.WriteLine("item in listview == 0", "7.LOGSEV");
                    return;
                }
                if( item.Selected)
                {
                    ItemData state = (ItemData)item.Tag;
                    IDocument document = state.doc;
                    IPage page = state.page;
                    IPageSelection pageSel = newSel.GetPageSelection(document);
                    if (pageSel == null)
                    {
                        newSel.AddDocument(document);
                        pageSel = newSel.GetPageSelection(document);
                    }
                    pageSel.AddPage(page);
                    ++sel;
                }
            }
            
            m_updating = true;
            if (m_listView.FocusedItem == null)
            {
                // In Selected mode, when no item has focus but some are selected, the first
                // selected item is focused so the new selection has a focus.
                if (sel > 0 && m_displayedDocuments == DisplayedDocuments.Selected)
                {
                    m_listView.SelectedItems[0].Focused = true;
                }
            }

            if (m_listView.FocusedItem != null)
            {
                ItemData state = (ItemData)m_listView.FocusedItem.Tag;
                newSel.SetFocus(state.doc, state.page);

                // add the document from the focused item to the new selection. In case we have no selection
                if (sel == 0 && bScanViewThumbnialActive == false)
                {
                    //This will prevent the document scan during the background scan.
                    newSel.AddDocument(state.doc);
                }
            }

            // update selection
            m_selection.CopyFrom(newSel);
            m_updating = false;
            // After the copy, Selected mode checks whether the set of documents changed, in the
            // same way as m_selection_SelectionChange, and refreshes when it did.
            if (m_displayedDocuments == DisplayedDocuments.Selected)
            {
                if (bScanViewThumbnialActive == false)
                {
                    bool bNeedRefresh = false;
                    int selectedDocumentCount = 0;
                    foreach (Nordaza.Scan.DocumentModel.IDocument doc in newSel)
                    {
                        if (!m_activeDocuments.Contains(doc))
                        {
                            bNeedRefresh = true;
                            break;
                        }
                        selectedDocumentCount++;
                    }
                    if (bNeedRefresh || selectedDocumentCount != m_activeDocuments.Count)
                    {
                        UpdateView(false, true);
                    }
                }
                else
                {
                    // this will prevent during doc separation
                    if ((m_displayedDocuments == DisplayedDocuments.Selected) && (m_activeDocuments.Count > 0) && (m_selection.Count == 1))
                    {
                        UpdateView(false, true);
                    }

                }
            }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception in OnItemChangePosted() " + ex.Message, "2.LOGSEV");
            }
        }

        /// <summary>
        /// The handle flag allows stock events and thumbnail callbacks to post to the control only
        /// while Invoke and BeginInvoke can work.
        /// </summary>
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

        /// <summary>
        /// Cache callback, possibly called from a worker thread. It returns once the view is
        /// disposed, holds the same lock as Dispose, and hands the result to ThumbnailGenerated2 on
        /// the UI thread. Out-of-memory errors are logged with memory statistics and followed by a
        /// forced collection.
        /// </summary>
        private void ThumbnailGenerated(IAttrImage imgAttr, XImage image, int timestamp)
        {
            try
            {
                if (m_bDisposed)
                    return;

                lock (this)
                {
                    if (m_bHandleCreated)
                    {
                        if (this.InvokeRequired)
                        {
                            this.BeginInvoke(new ThumbnailReady(ThumbnailGenerated2), new object[] { imgAttr, image, timestamp });
                        }
                        else
                        {
                            ThumbnailGenerated2(imgAttr, image, timestamp);
                        }
                    }
                }
            }
            catch (OutOfMemoryException )
            {
           
                Trace.WriteLine("ThumbnailGenerated:OutOfMemoryException","3.LOGSEV");
                Trace.WriteLine(Nordaza.Clients.CommonLibrary.MemoryInfo.GetInfo(),"4.LOGSEV");
                Trace.WriteLine(Nordaza.Clients.CommonLibrary.MemoryInfo.GetManagedInfo(),"4.LOGSEV");
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            catch( Exception ex )
            {
                Trace.WriteLine( ex.ToString(), "2.LOGSEV" );
            }
        }

        /// <summary>
        /// Puts one rendered image into the image list. A slot this image already owns is reused;
        /// otherwise a new slot is added, or while the list is full another image's slot is taken.
        /// The item then points at that slot.
        /// </summary>
        private void ThumbnailGenerated2(IAttrImage imgAttr, XImage image, int timestamp)
        {
            try
            {

                if (m_bDisposed)
                    return;

                // undefined
                int imageIndex = -1;
                // current item
                int myItem = -1;
                // item with same image
                int itemWithSameImage = -1;

                // Results are dropped for images no longer listed, or with no recorded request,
                // for example after InitImageList or a document selection change cleared the
                // requests.
                if (!m_items.ContainsKey(imgAttr))
                {
                    Trace.WriteLine("m_items doesn't contain image attributes. Thumbnail generation skipped!!!");
                    return;
                }
                if (!m_requestedThumbnails.ContainsKey(imgAttr))
                {
                    Trace.WriteLine("m_requestedThumbnails doesn't contain image attributes. Thumbnail generation skipped!!!");
                    return;

                }
                RequestInfo ri = m_requestedThumbnails[imgAttr];

                // The image already owns a slot, so that slot is overwritten and its info replaced
                // with the request's timestamp and markers; the flag below forces a repaint,
                // because the item's ImageIndex does not change.
                if (m_obtainedThumbnails.ContainsKey(imgAttr))
                {
                    ThumbnailInfo info = m_obtainedThumbnails[imgAttr];
                    m_requestedThumbnails.Remove(imgAttr);
                    imageIndex = info.imageIndex;
                    info.timeStamp = imgAttr.TimeStamp;
                    info.markers = ri.markers;
                    info.lastUsed = m_lastUsedTimer;
                    itemWithSameImage = myItem = m_items[imgAttr];

                    m_obtainedThumbnails[imgAttr] = new ThumbnailInfo(imageIndex, ri.timeStamp, ri.markers, m_lastUsedTimer);

                    // corresponding image has changed -> need to redisplay
                    m_bInvalidateThumbnail = true;
                }
                else
                {
                    if (m_imageListThumbnails.Images.Count >= (MAXIMAGELISTSIZE + 1))//1001
                    {
                        IAttrImage oldAttr = null;
                        long lastUsed = long.MaxValue;
                        // Eviction choice: the first entry whose rendered timestamp no longer
                        // matches its image's current timestamp is taken at once; if there is
                        // none, the entry with the smallest lastUsed, which was painted longest
                        // ago, is taken.
                        foreach (KeyValuePair<IAttrImage, ThumbnailInfo> objKeyValue in m_obtainedThumbnails)
                        {
                            IAttrImage image2 = objKeyValue.Key;
                            ThumbnailInfo info2 = objKeyValue.Value;
                            if (info2.timeStamp != image2.TimeStamp)
                            {
                                oldAttr = image2;
                                imageIndex = info2.imageIndex;
                                break;
                            }
                            else if (info2.lastUsed < lastUsed)
                            {
                                oldAttr = image2;
                                lastUsed = info2.lastUsed;
                                imageIndex = info2.imageIndex;
                            }
                        }

                        // Remove from queue
                        m_obtainedThumbnails.Remove(oldAttr);

                        // Invalidate item
                        if (m_items.ContainsKey(oldAttr))
                        {
                            // The list index of the item that showed the evicted slot is kept so
                            // it can be pointed back at blank slot 0.
                            itemWithSameImage = m_items[oldAttr];
                        }
                    }
                    else
                    {
                        // The new slot is one past the last image, for example 37 when 37 images
                        // exist; the Images.Add call further down puts the bitmap exactly there.
                        imageIndex = m_imageListThumbnails.Images.Count;
                    }

                    myItem = m_items[imgAttr];

                    // add to queue
                    m_requestedThumbnails.Remove(imgAttr);
                    m_obtainedThumbnails.Add(imgAttr, new ThumbnailInfo(imageIndex, imgAttr.TimeStamp, ri.markers, m_lastUsedTimer));
                }

                // The evicted image's item is sent back to blank slot 0, so m_listView_Painting
                // will request its thumbnail again once it becomes visible.
                if (itemWithSameImage != -1 && itemWithSameImage != myItem)
                {
                    m_listView.Items[itemWithSameImage].ImageIndex = 0;
                }

                using (Bitmap bmp = new Bitmap(m_thumbnailSizeX + 2, m_thumbnailSizeY + 2, PixelFormat.Format24bppRgb))
                {
                    using (Graphics dc = Graphics.FromImage(bmp))
                    {
                        using (SolidBrush br = new SolidBrush(Color.FromArgb(m_thumbnailBackgroundColor)))
                            dc.FillRectangle(br, 1, 1, m_thumbnailSizeX, m_thumbnailSizeY);

                        dc.PageUnit = GraphicsUnit.Pixel;
                        // The image is scaled from its own resolution to that of the drawing
                        // surface. With a surface DpiX of 96, a 170-pixel-wide image at 200 dpi
                        // gets 81.6, truncated to 81 pixels, and with a width of 85 is centred at
                        // x = 1 + ((85 - 81) >> 1) = 3.
                        SizeF    imageSize      =new SizeF(image.Width * dc.DpiX / image.HorizontalResolution, image.Height * dc.DpiY / image.VerticalResolution);
                      
                        using (Bitmap b = image.ToBitmap())
                            dc.DrawImage(b, new System.Drawing.Rectangle(1+ ((m_thumbnailSizeX  - (int)imageSize.Width ) >> 1),
                                                                         1+ ((m_thumbnailSizeY  - (int)imageSize.Height) >> 1),
                                                                         (int)imageSize.Width,
                                                                         (int)imageSize.Height));
                        DrawThumbnailEdge(dc);

                        int    iWidth   =1;

                        // When colour data is available and the raw bytes start with the %PDF
                        // signature, a 32×32 PDF marker is drawn at the bottom-left corner, 33
                        // pixels above the bottom edge of the thumbnail area.
                        if (imgAttr.ColorDataAvailable == true)
                        {
                            byte[] byteRaw = imgAttr.GetRawBytes();
                            if (byteRaw != null && byteRaw.Length > 4 && byteRaw[0] == '%' && byteRaw[1] == 'P' && byteRaw[2] == 'D' && byteRaw[3] == 'F')
                            {
                                dc.DrawImage(m_markerPdf, iWidth, m_thumbnailSizeY - 33, 32, 32);
                            }
                        }
                      
                        // Marker icons are 24×24 and run left to right from x = 1, each one 25
                        // pixels after the last; Default|BadQuality, for example, puts the default
                        // icon at x = 1 and the bad-quality icon at x = 26.
                        if ((ri.markers & EMarkers.Default) == EMarkers.Default)
                        {
                            dc.DrawImage(m_markerDefault, iWidth, 1, 24, 24);
                            iWidth += 25;
                        }
                        if ((ri.markers & EMarkers.Delete) == EMarkers.Delete)
                        {
                            dc.DrawImage(m_markerDelete, iWidth, 1, 24, 24);
                            iWidth += 25;
                        }
                        if ((ri.markers & EMarkers.BadQuality) == EMarkers.BadQuality)
                        {
                            dc.DrawImage(m_markerBadQuality, iWidth, 1, 24, 24);
                            iWidth += 25;
                        }

                       // The markers just drawn are written back to the image, where
                       // PersistentStock_ImageChanged reads them when it requests a new render.
                       imgAttr.Marker = (int)(ri.markers);
                    }
                    
                    // The slot index equals Count only on the append path; every other path
                    // overwrites an existing slot.
                    if (imageIndex == this.m_imageListThumbnails.Images.Count)
                    {
                        this.m_imageListThumbnails.Images.Add(bmp);
                    }
                    else
                    {
                        this.m_imageListThumbnails.Images[imageIndex] = bmp;
                    }

                    // Updates the item only if the saved index still lies within the current list.
                    if (m_listView.Items.Count > myItem && m_listView.Items[myItem] != null )
                    {
                        m_listView.Items[myItem].ImageIndex = imageIndex;
                        //Clear the old image by re-painting
                        if (m_bInvalidateThumbnail)
                        {
                            m_listView.Invalidate();
                            m_bInvalidateThumbnail = false;
                        }
                    }
                }
            }
            catch (OutOfMemoryException)
            {
            
                Trace.WriteLine("ThumbnailGenerated2:OutOfMemoryException", "3.LOGSEV");
                Trace.WriteLine(Nordaza.Clients.CommonLibrary.MemoryInfo.GetInfo(), "4.LOGSEV");
                Trace.WriteLine(Nordaza.Clients.CommonLibrary.MemoryInfo.GetManagedInfo(), "4.LOGSEV");
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                // The image dimensions are logged after the exception, to help trace render
                // failures.
                Trace.WriteLine(ex, "3.LOGSEV");
                Trace.WriteLine ("image width = "  + image.Width .ToString() +
                                 "\r\nimage height = " + image.Height.ToString() +
                                 "\r\nimage lenght = " + image.Length.ToString());
            }
        }

        /// <summary>
        /// Set when an existing slot was overwritten and cleared once the list has been
        /// invalidated, so the new bitmap is shown even though the item's ImageIndex did not
        /// change.
        /// </summary>
        private bool m_bInvalidateThumbnail = false;

        /// <summary>
        /// True only inside m_listView_ItemDrag, around the call to DoDragDrop, which does not
        /// return until the drag ends; drag events that arrive meanwhile therefore know the drag
        /// started in this list.
        /// </summary>
        private bool m_itemDrag = false;
        public Image picture;
        public Point pictureLocation;

        /// <summary>
        /// The marker is cleared first in every case. Drops are refused during background scanning
        /// or while Ctrl or Shift is held. An internal drag moves the dragged selection with a
        /// MoveCommand, inside the undo manager's multi-transaction mode, and the focus and
        /// selection afterwards come from the command's result.
        /// </summary>
        private void m_listView_DragDrop(object sender, DragEventArgs e)
        {
            IDocument targetDoc     =null;
            IPage targetPage        =null;
            bool beforeTargetPage   =false;
            int nListIndex          =-1;

            ClearDropTargetMarker ();
            if (m_selection.PersistentStock.BackGroundScanning == true)
            {
                return;
            }
            if ((Control.ModifierKeys & Keys.Control) != 0 | (Control.ModifierKeys & Keys.Shift) != 0) return;

            if (m_itemDrag && TestSelectionDrag(e, out targetDoc, out targetPage, out beforeTargetPage, out nListIndex))
            {
                IUndoable undoStock = m_selection.PersistentStock as IUndoable;
                try
                {
                    if (undoStock != null)
                    {
                        if (undoStock.UndoEnabled == true)
                        {
                            PersistentStock.Singleton.UndoManager.MultiTransactionOpen = true;
                        }
                    }

                    Cursor.Current = Cursors.WaitCursor;

                    // Get dragged data
                    IDocumentSelection sel = e.Data.GetData(typeof(DocumentSelection)) as IDocumentSelection;

                    if (sel != null)
                    {
                        if ((targetDoc != null) && (targetPage != null))
                        {
                            IMoveTarget target = null;
                            MoveCommand move = null;
                            using (new Nordaza.Scan.DocumentModel.StockWriteLock(sel.PersistentStock))
                            {
                                // The insert index follows the half of the thumbnail the pointer
                                // is on: for a target page at index 2, a drop on its left half
                                // gives 2, and on its right half 3.
                                target = new PageTarget(targetDoc,
                                                                (beforeTargetPage) ? (targetDoc.PageIndexOf(targetPage)) : (1 + targetDoc.PageIndexOf(targetPage)));
                                move = new MoveCommand(sel, target);
                            }
                            m_selection.CopyFrom(move.Process());
                        }
                        else
                        {
                            // With no target document, the pages go to a document target at
                            // DocumentCount + 1; a target document without a page does nothing.
                            if (targetDoc == null)
                            {
                                IMoveTarget target = null;
                                MoveCommand move = null;
                                using (new Nordaza.Scan.DocumentModel.StockWriteLock(sel.PersistentStock))
                                {
                                    target = new DocumentTarget(sel.Stock, sel.Stock.DocumentCount + 1);
                                    move = new MoveCommand(sel, target);
                                }
                                m_selection.CopyFrom(move.Process());
                            }
                        }
                    }
                    else
                    {
                        Trace.WriteLine("ViewWindowPageThumbnails.m_listView_DragDrop_NullReferenceError: sel variable value is null.");
                    }

                    m_scrollTimer.Enabled = false;
                    m_itemDrag = false;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex, "2.LOGSEV");
                }
                finally
                {
                    // The multi-transaction mode is closed and the undo menu refreshed even when
                    // the move threw, and any error while doing this is swallowed so the cursor is
                    // always reset.
                    try
                    {
                        if (undoStock != null)
                        {
                            if (undoStock.UndoEnabled == true)
                            {
                                PersistentStock.Singleton.UndoManager.MultiTransactionOpen = false;
                                CommandsDispatcher.Instance.UpdateUndoMenu();
                            }
                        }
                    }
                    catch
                    {
                    }
                    Cursor.Current = Cursors.Default;
                }
            }

            // For file drops the insert position stays 0 unless a target page is under the
            // pointer, in which case the selection is cleared. The handler is raised and
            // m_bFileDrop is set, so the next SelectLastPage event does not move the selection.
            if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
            {
                TestSelectionDrag(e, out targetDoc, out targetPage, out beforeTargetPage, out nListIndex);
                String[] items = (String[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop);
                try
                {
                    int begin = 0;
                    if ((targetDoc != null) && (targetPage != null))
                    {
                        using (new StockReadLock(m_selection.PersistentStock))
                        {
                            begin = (beforeTargetPage) ? (targetDoc.PageIndexOf(targetPage)) : (1 + targetDoc.PageIndexOf(targetPage));
                        }
                        m_selection.Clear();
                    }
                    this.DragnDropEvent(this, e, targetDoc, begin);
                    m_scrollTimer.Enabled = false;
                    m_bFileDrop = true;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex, "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// A held Ctrl or Shift gives an audible refusal. For internal drags the effect becomes
        /// Move, and auto-scrolling starts, only when TestSelectionDrag finds a target; file drags
        /// get their effect in DragOver.
        /// </summary>
        private void m_listView_DragEnter(object sender, DragEventArgs e)
        {
            IDocument targetDoc     =null;
            IPage targetPage        =null;
            bool beforeTargetPage   =false;
            int nListIndex          =-1;

            if (m_selection.PersistentStock.BackGroundScanning == true)
            {
                return;
            }
        
            if ((Control.ModifierKeys & Keys.Control) != 0 | (Control.ModifierKeys & Keys.Shift) != 0)
            {
                Console.Beep(400,200);
                return;
            }

            if (m_itemDrag)
            {
                 if (TestSelectionDrag(e, out targetDoc, out targetPage, out beforeTargetPage, out nListIndex))
                {
                    e.Effect = DragDropEffects.Move;
                    m_scrollTimer.Enabled = true;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Only a left-button drag outside background scanning starts DoDragDrop, with
        /// m_selection.Clone() as the data that DragDrop reads back as a DocumentSelection; the
        /// flag is cleared once DoDragDrop returns.
        /// </summary>
        private void m_listView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            m_itemDrag = true;
            if (e.Button == MouseButtons.Left)
            {
                if (m_selection.PersistentStock.BackGroundScanning == false)
                {
                    DoDragDrop(m_selection.Clone(), DragDropEffects.Move);
                }
            }
            m_itemDrag = false;
        }

        /// <summary>
        /// The marker is drawn straight onto the list with CreateGraphics, so it is not part of
        /// normal painting; invalidating its rectangle and calling Update at once redraws that area
        /// without it.
        /// </summary>
        private void ClearDropTargetMarker ()
        {
            if (!m_markerDropTarget.IsEmpty)
            {
                m_listView.Invalidate(m_markerDropTarget);
                m_listView.Update();
                m_markerDropTarget = Rectangle.Empty;
            }
        }

        private void m_listView_DragLeave(object sender, EventArgs e)
        {
            ClearDropTargetMarker();   
            m_scrollTimer.Enabled = false;
        }

        /// <summary>
        /// Works out the drop target under the pointer and returns false when the pointer is
        /// outside the list's client area. Each item's bounds are inflated vertically by sizeY +
        /// gap minus the item height on both sides. With the default size 120 and an item 130 high,
        /// that adds 20 above and 20 below, giving 170.
        /// </summary>
        private bool TestSelectionDrag(DragEventArgs e, out IDocument targetDoc, out IPage targetPage, out bool beforeTargetPage, out int listItemIndex)
        {
            targetDoc               =null;
            targetPage              =null;
            beforeTargetPage        =false;
            listItemIndex           =-1;

            Point ptScreen = Control.MousePosition;
            Point ptList = m_listView.PointToClient(ptScreen);
            Rectangle clientRect = m_listView.ClientRectangle;

            if (!clientRect.Contains(ptList))
                return false;

            if (e.Data.GetDataPresent(typeof(DocumentSelection)))
            {
                // What is the point (List)?
                Point droppedAt = m_listView.PointToClient(new Point(e.X, e.Y));

                // Get binding to doc and page under that point
                try
                {
                    int foundBeforeItem = -1;
                    int maxBottom = 0;

                    for (int pos = 0; pos < m_listView.Items.Count; pos++)
                    {
                        ListViewItem item = m_listView.Items[pos];
                        Rectangle itemRect = item.GetBounds (ItemBoundsPortion.Entire);

                        itemRect.Inflate (0, m_thumbnailSizeY+THUMBNAILGAPY-itemRect.Height);
                        
                        maxBottom = Math.Max (maxBottom, itemRect.Bottom);

                        // A hit on the left half of an item means inserting before that page, and
                        // on the right half inserting after it.
                        if (itemRect.Contains(droppedAt))
                        {
                            ItemData data = m_listView.Items[pos].Tag as ItemData;
                            if (data != null)
                            {
                                listItemIndex = pos;
                                targetDoc = data.doc;
                                targetPage = data.page;
                                beforeTargetPage = (droppedAt.X - itemRect.Left < (itemRect.Width>>1));
                                foundBeforeItem = -1;
                                break;
                            }
                            else
                            {
                                Trace.WriteLine("ViewWindowPageThumbnails.TestSelectionDrag_NullReferenceError: data value is null.");
                                break;
                            }
                        }

                        // If no item is hit, the last item in list order whose inflated top lies
                        // above the drop point becomes the fallback target, with the drop placed
                        // after it.
                        if (itemRect.Y < droppedAt.Y)
                        {
                            foundBeforeItem = pos;
                        }
                    }


                    // Avoid dropping if the cursor is on scrollbar
                    int onScrollBar = ptList.Y + 22;// 22 when horizontal scroll bar active
                    // Check whether cursor is on window
                    clientRect = m_listView.ClientRectangle;
	                // A pointer within 22 pixels of the bottom of the list is treated as being on
	                // the scroll bar; the result is true with no target, which DragDrop handles as
	                // the no-target case.
	                if (onScrollBar > clientRect.Height)
                    {
                        targetDoc = null;
                        targetPage = null;
                        listItemIndex = -1;
                        return true;
                    }
                
                    // Below all items the result is true with no target, which makes DragDrop use
                    // the document target.
                    if (droppedAt.Y > maxBottom)
                    {
                        return true;
                    }
                    
                    if (foundBeforeItem != -1)
                    {
                        ListViewItem item = m_listView.Items[foundBeforeItem];
                        Rectangle itemRect = item.GetBounds (ItemBoundsPortion.Entire);
                        itemRect.Inflate (0, m_thumbnailSizeY+THUMBNAILGAPY-itemRect.Height);

                        ItemData data = m_listView.Items[foundBeforeItem].Tag as ItemData;

                        listItemIndex = foundBeforeItem;
                        targetDoc = data.doc;
                        targetPage = data.page;
                        beforeTargetPage = false;
                    }
                }
                catch (Exception)
                {
                }
                // For internal data the result is true only when a document, a page and an item
                // index were all found, unless an earlier return already gave true with no target.
                return targetDoc != null && targetPage != null && listItemIndex != -1;
            }
            else if (m_itemDrag)
            {
                // An internal drag whose data is not a DocumentSelection is never accepted.
                return false;
            }
            else // File drag
            {
                // What is the point (List)?
                Point droppedAt = m_listView.PointToClient(new Point(e.X, e.Y));
                try{
                int foundBeforeItem = -1;
                int maxBottom = 0;

                for (int pos = 0; pos < m_listView.Items.Count; pos++)
                {
                    ListViewItem item = m_listView.Items[pos];
                    Rectangle itemRect = item.GetBounds (ItemBoundsPortion.Entire);

                    itemRect.Inflate (0, m_thumbnailSizeY+THUMBNAILGAPY-itemRect.Height);
                    
                    maxBottom = Math.Max (maxBottom, itemRect.Bottom);

                    if (itemRect.Contains(droppedAt))
                    {
                        ItemData data = m_listView.Items[pos].Tag as ItemData;

                        if (data != null)
                        {
                            listItemIndex = pos;
                            targetDoc = data.doc;
                            targetPage = data.page;
                            beforeTargetPage = (droppedAt.X - itemRect.Left < (itemRect.Width>>1));
                            foundBeforeItem = -1;
                            break;
                        }
                        else
                        {
                            Trace.WriteLine("ViewWindowPageThumbnails.TestSelectionDrag_NullReferenceError: data value is null.");
                            break;
                        }
                    }

                    if (itemRect.Y < droppedAt.Y)
                    {
                        foundBeforeItem = pos;
                    }
                }

                // Empty docuemnt
				if (m_listView.Items.Count == 0)
				{
				    // On an empty list a file drop is accepted with item index 0 and no target
				    // document; DragOver then draws no marker.
				    foundBeforeItem = 0;
                    listItemIndex = 0;
					return true;
				}
      
                // Avoid dropping if the cursor is on scrollbar
                int onScrollBar = ptList.Y + 22;// 22 when horizontal scroll bar active
                // Check whether cursor is on window
                    clientRect = m_listView.ClientRectangle;
                if (onScrollBar > clientRect.Height)
                {
                    targetDoc = null;
                    targetPage = null;
                    listItemIndex = -1;
                    return true;
                }
                
                if (droppedAt.Y > maxBottom)
                {
                    return true;
                }

                if (foundBeforeItem != -1)
                {
                    ListViewItem item = m_listView.Items[foundBeforeItem];
                    Rectangle itemRect = item.GetBounds (ItemBoundsPortion.Entire);
                    itemRect.Inflate (0, m_thumbnailSizeY+THUMBNAILGAPY-itemRect.Height);

                    ItemData data = m_listView.Items[foundBeforeItem].Tag as ItemData;

                    listItemIndex = foundBeforeItem;
                    targetDoc = data.doc;
                    targetPage = data.page;
                    beforeTargetPage = false;
                }
                }
                catch (Exception)
                {
                }
                // A file drag is always accepted once the pointer is inside the list, whatever the
                // target lookup found.
                return true;
            }
        }

        // The drag marker is stored as a rectangle
        private Rectangle m_markerDropTarget;
        // the scroll timer
        private System.Windows.Forms.Timer m_scrollTimer = null;
        // Target definition
        private SolidBrush m_dropTargetMarkerBrush;

        /// <summary>
        /// Clears the marker and stops auto-scrolling during background scanning, while Ctrl or
        /// Shift is held, or for data that is neither a document selection nor files. Otherwise, if
        /// TestSelectionDrag accepts, it draws a red insertion marker and remembers its rectangle
        /// for ClearDropTargetMarker.
        /// </summary>
        private void m_listView_DragOver(object sender, DragEventArgs e)
        {
            if (m_selection.PersistentStock.BackGroundScanning == true)
            {
                ClearDropTargetMarker();
                m_scrollTimer.Enabled = false;
                return;
            }
            if ((Control.ModifierKeys & Keys.Control) != 0 | (Control.ModifierKeys & Keys.Shift) != 0)
            {
                ClearDropTargetMarker();
                m_scrollTimer.Enabled = false;
                return;
            }
            if ((!e.Data.GetDataPresent(typeof(DocumentSelection))) && (!e.Data.GetDataPresent(DataFormats.FileDrop)))
            {
                ClearDropTargetMarker();
                m_scrollTimer.Enabled = false;
                return;
            }
            if (e.AllowedEffect != DragDropEffects.None)
            {   
                IDocument targetDoc = null;
                IPage targetPage = null;
                bool beforeTargetPage = false;
                int nListIndex = -1;
                if (TestSelectionDrag(e, out targetDoc, out targetPage, out beforeTargetPage, out nListIndex))
                {
                    e.Effect = DragDropEffects.Move;

                    Graphics gr = m_listView.CreateGraphics();

                    Rectangle rect;

                    if (nListIndex != -1)
                    {
                        if (m_listView.Items.Count == 0)
                        {
                            gr.Dispose();
                            return;
                        }
                    
                        ListViewItem item = m_listView.Items[nListIndex];
                        Rectangle itemRect = item.GetBounds (ItemBoundsPortion.Entire);
                        // A vertical bar 7 pixels in from the item's left edge when inserting
                        // before, or at the next column when inserting after; for an item at X =
                        // 20 with default sizes that is 20 + 85 + 30 + 7 = 142, and it is never
                        // drawn left of x = 10.
                        int x = beforeTargetPage ? itemRect.X + 7 : itemRect.X + m_thumbnailSizeX + THUMBNAILGAPX+7;
                        if (x < 10)
                        {
                            x = 10;
                        }
                        rect = new Rectangle (x, itemRect.Y, 2, itemRect.Height);
                        
                        gr.FillRectangle (m_dropTargetMarkerBrush, rect);
	                    
                        gr.FillPolygon (m_dropTargetMarkerBrush, new Point [] 
                            {
                                new Point(rect.X+1, rect.Y + rect.Height - 5),
                                new Point(rect.X + 5+1, rect.Y + rect.Height),
                                new Point(rect.X - 5+1, rect.Y + rect.Height),
                            });
                        
                        gr.FillPolygon (m_dropTargetMarkerBrush, new Point [] 
                            {
                                new Point(rect.X+1, rect.Y + 5),
                                new Point(rect.X + 5+1, rect.Y),
                                new Point(rect.X - 5+1, rect.Y)
                            });

                        // Widened by the triangle size so that clearing the rectangle also erases
                        // the arrowheads.
                        rect.Inflate (5,0);
                    }
                    else 
                    {
                        // With no target item the drop is at the end, so a horizontal bar is drawn
                        // just above the bottom of the last item, as wide as the first item minus
                        // 15, with arrowheads at both ends.
                        ListViewItem lastItem = m_listView.Items[m_listView.Items.Count-1];
                        Rectangle lastItemRect = lastItem.GetBounds (ItemBoundsPortion.Entire);
                        ListViewItem firstItem = m_listView.Items[0];
                        Rectangle firstItemRect = firstItem.GetBounds (ItemBoundsPortion.Entire);
                        int x = firstItemRect.X + 7;
                        if (x < 10)
                        {
                            x = 10;
                        }
                        rect = new Rectangle (x, lastItemRect.Y + lastItemRect.Height-5, firstItemRect.Width-15, 2);
                        
                        gr.FillRectangle (m_dropTargetMarkerBrush, rect);
	                    
                        gr.FillPolygon (m_dropTargetMarkerBrush, new Point [] 
                            {
                                new Point(rect.X + rect.Width - 5, rect.Y+1),
                                new Point(rect.X + rect.Width, rect.Y + 5+1),
                                new Point(rect.X + rect.Width, rect.Y - 5+1)
                            });
                        
                        gr.FillPolygon (m_dropTargetMarkerBrush, new Point [] 
                            {
                                new Point(rect.X + 5, rect.Y+1),
                                new Point(rect.X, rect.Y + 5+1),
                                new Point(rect.X, rect.Y - 5+1)
                            });

                        rect.Inflate (0,5);
                    }

                    // The old marker is erased only when the new rectangle is different, so
                    // repeated DragOver events at the same spot leave the marker in place.
                    if (!m_markerDropTarget.IsEmpty && m_markerDropTarget != rect)
                    {
                        ClearDropTargetMarker ();
                    }
                    m_markerDropTarget = rect;

                    gr.Dispose();
                    return;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Runs every 100 ms during an internal drag. Scrolling happens by 50 pixels when the
        /// pointer is within 35 pixels of an edge, and only in a direction whose dimension is at
        /// least 70 pixels.
        /// </summary>
        private void m_listView_scrollTimer_Tick (Object sender, EventArgs e)
		{
            Point ptScreen = this.PointToClient (Control.MousePosition);

            int vertDiff = 0;
            int horzDiff = 0;

            // Check if update should be done. Do this only if list view has a size small enough to display the selection marker.
            if (m_listView.Size.Height>=70)
            {
                if (ptScreen.Y < 35)
                {
                    // Scroll up
                    vertDiff = -50;
                }
                else if (ptScreen.Y > (m_listView.Size.Height - 35 ))
                {
                    // Scroll down
                    vertDiff = 50;
                }
            }
            if (m_listView.Size.Width>=70)
            {
                if (ptScreen.X < 35)
                {
                    // Scroll left
                    horzDiff = -50;
                }
                else if (ptScreen.X > (m_listView.Size.Width - 35))
                {
                    // Scroll right
                    horzDiff = 50;
                }
            }
            if (horzDiff != 0 || vertDiff != 0)
            {
		        // The same structure is filled first for the vertical bar and then for the
		        // horizontal bar; a direction is dropped when its position is already at the
		        // minimum while scrolling back, or at the maximum minus the page size while
		        // scrolling forward.
		        ListViewAPI.SCROLLINFO si = new ListViewAPI.SCROLLINFO ();
		        si.cbSize = (uint)Marshal.SizeOf (si);
		        si.fMask = 0x17; // SIF_ALL
		        bool bVertScroll = vertDiff!=0;
		        bool bHorzScroll = horzDiff!=0;
		        if (GetScrollInfo (m_listView.Handle, ListViewAPI.SB_VERT, ref si))
		        {
                    // near to the very end
                    if ((si.nPos <= si.nMin && vertDiff<0) || (si.nPos +si.nPage >= si.nMax && vertDiff>0))
                    {
                        bVertScroll = false;
                    }
                }
                if (GetScrollInfo (m_listView.Handle, ListViewAPI.SB_HORZ, ref si))
		        {
                    // near to the very end
                    if ((si.nPos <= si.nMin && horzDiff<0) || (si.nPos +si.nPage >= si.nMax && horzDiff>0))
                    {
                        bHorzScroll = false;
                    }
                }

                // The drawn marker is erased before scrolling, because moving the contents would
                // also move its pixels to the wrong place.
                if (bHorzScroll || bVertScroll)
                {
				    // if here we are able to scroll
                    ClearDropTargetMarker();
				    // do the scroll
                    ListViewAPI.SendMessage(m_listView.Handle, ListViewAPI.LVM_SCROLL, horzDiff, vertDiff);
                }
            }
		}
        /// <summary>
        /// Refreshes only on a change from hidden to visible, because UpdateView skipped all work
        /// while the view was hidden.
        /// </summary>
        private void ViewWindowPageThumbnails_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && !m_bVisible)
            {
                UpdateView(false, false);
            }
            m_bVisible = this.Visible;
        }

        protected bool ShowSelection
        {
            get { return m_bShowSelection; }
            set { m_bShowSelection = value; }
        }

        /// <summary>
        /// Raises this control's DoubleClick event, so handlers subscribed on the view itself see
        /// double-clicks made on the inner list.
        /// </summary>
        private void m_listView_DoubleClick(object sender, EventArgs e)
        {
            this.OnDoubleClick(e);
        }

        /// <summary>
        /// Set of documents shown in Selected mode, stored as keys with null values. UpdateView
        /// fills it, and the selection handlers compare the selection with it to decide whether a
        /// refresh is needed.
        /// </summary>
        private Hashtable m_activeDocuments = new Hashtable();

        /// <summary>
        /// True from the moment an item-change call is posted until OnItemChangePosted starts, so
        /// further item changes meanwhile post nothing more.
        /// </summary>
        private bool m_itemChangePending = false;
    }
}
