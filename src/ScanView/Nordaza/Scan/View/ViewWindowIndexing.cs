/*
 * Hosts an IndexingControl in a scrolling WinForms view and keeps its indexing object in step with
 * the shared document selection. The constructor takes the selection and indexing object from the
 * init parameters, building a default indexing object if none is given. It then subscribes to
 * selection and undo/redo events, whose handlers hop onto the control's thread before updating the
 * indexing object. On first load the initial selection push is queued at once, or deferred until
 * the application activates. Click and key events from the inner control reach handlers supplied
 * by RegisterKeyboardHandler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Scan.Indexing; 
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
    [ViewInfo("Indexing")]
    public class ViewWindowIndexing : UserControl, IViewWindow
    {
        private Nordaza.Scan.Indexing.Indexing m_Indexing;
        private IConfigNode m_Config;
        private IDocumentSelection m_Selection;

        private IndexingControl m_IndexingControl;

        public ViewWindowIndexing(ViewInitParams initParams, IConfigNode config, IViewManager manager)
        {
            m_Selection = initParams.selection;
            // When no indexing object is supplied, one is built with a fresh mask config over the
            // same selection, so m_Indexing is never null after this line.
            this.m_Indexing = initParams.indexing != null ? initParams.indexing : new Indexing.Indexing(new IndexingMaskConfig(), m_Selection);
            this.m_Indexing.RectAreaSync = initParams.hiliteArea;
            this.m_Config = config;

            this.InitializeComponent();

            this.Font = SystemFonts.IconTitleFont;

            this.m_IndexingControl = new IndexingControl(this.m_Indexing, this.m_Selection);
            // The width is copied once, and the left and right anchors keep it stretched on
            // resize. Height is not anchored, so a taller control is reached through AutoScroll.
            this.m_IndexingControl.Width = this.ClientSize.Width;
            this.m_IndexingControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Controls.Add(this.m_IndexingControl);

            // Both subscriptions are removed in Dispose. The handlers test InvokeRequired because
            // these events may be raised off the UI thread.
            m_Selection.DocSelectionChange += new DocSelectionChangeEventHandler(m_selection_DocSelectionChange);
            m_Selection.UndoRedoChange += new UndoRedoEventHandler(m_selection_UndoRedoChange);
            this.AutoScroll = true;                        
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Selection != null)
                {
                    m_Selection.DocSelectionChange -= new DocSelectionChangeEventHandler(m_selection_DocSelectionChange);
                    m_Selection.UndoRedoChange -= new UndoRedoEventHandler(m_selection_UndoRedoChange);
                }
                if (null != m_IndexingControl)
                {
                    // These handlers are attached only in RegisterKeyboardHandler; removing a
                    // delegate that was never added does nothing, so this is harmless if
                    // registration never happened.
                    m_IndexingControl.Click -= new EventHandler(this.ClickHandler);
                    m_IndexingControl.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.KeyDownHandler);
                    m_IndexingControl.Dispose();
                }

                // Covers the case where the view is disposed before activation, while AppActivated
                // is still subscribed.
                Nordaza.Scan.App.CommandsDispatcher.Instance.AppActivatedEvent
                    -= new Nordaza.Scan.App.CommandsDispatcher.AppActivatedDelegate(AppActivated);
            }
            base.Dispose(disposing);
        }
              
        public bool LockGUI
        {
            set
            {
            }
        }

        public MenuItem[] ViewMenuItems
        {
            get
            {
                return null;
            }
        }

        public bool BlockAccelerators
        {
            get
            {
                return true;
            }
        }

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

        public void Save(IConfigNode node)
        {         
        }

        /// <summary>
        /// Each call adds another subscription, so calling this twice would forward every click and
        /// key press twice.
        /// </summary>
        public void RegisterKeyboardHandler(KeyboardHandler kbdHandler)
        {
            this.m_IndexingControl.Click += new EventHandler(this.ClickHandler);
            this.m_IndexingControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownHandler);
            this.OnScrollKeyDown = new KeyDownHandler(kbdHandler.KeyDownHandlerWithModifier);
            this.OnScrollClick = new ClickHandler(kbdHandler.ClickHandler);
        } //RegisterKeyboardHandler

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

        public System.Windows.Forms.ToolStripMenuItem viewMenu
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
        /// Set when an initial selection push has been queued or deferred, and cleared when either
        /// handler actually applies a change.
        /// </summary>
        bool m_selectionPending = false;
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Guards against queuing a second initial push while one is still outstanding.
            if (!m_selectionPending)
            {
                m_selectionPending = true;
                if (Nordaza.Scan.App.CommandsDispatcher.Instance.AppAlreadyActivated)
                {
                    // BeginInvoke queues the push to run after OnLoad returns. The sender argument
                    // is this control, which the handler ignores.
                    this.BeginInvoke(new DocSelectionChangeEventHandler(m_selection_DocSelectionChange), this);                    
                }
                else
                {
                    // Otherwise the push waits until activation; AppActivated unsubscribes itself.
                    Nordaza.Scan.App.CommandsDispatcher.Instance.AppActivatedEvent
                        += new Nordaza.Scan.App.CommandsDispatcher.AppActivatedDelegate(AppActivated);
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "ViewWindowIndexing";
            this.Size = new System.Drawing.Size(100, 100);
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ResumeLayout(false);
        }
               
        /// <summary>
        /// One-shot handler: it removes itself first so later activations do not trigger repeated
        /// pushes, then queues the selection update on this control's thread.
        /// </summary>
        private void AppActivated()
        {
            Nordaza.Scan.App.CommandsDispatcher.Instance.AppActivatedEvent
                -= new Nordaza.Scan.App.CommandsDispatcher.AppActivatedDelegate(AppActivated);
            this.BeginInvoke(new DocSelectionChangeEventHandler(m_selection_DocSelectionChange), this);            
        }

        private delegate void DocSelectionChange(object sender);

        /// <summary>
        /// Called off the UI thread, it re-posts itself through BeginInvoke, so SelectDocuments
        /// always runs on the control's thread.
        /// </summary>
        private void m_selection_DocSelectionChange(object sender)
        {
            // sender is irrelevant in this case!
            if (this.InvokeRequired == true)
            {
                DocSelectionChange deleg = new DocSelectionChange(m_selection_DocSelectionChange);
                this.BeginInvoke(deleg, new object[] { sender });
            }
            else
            {
                m_selectionPending = false;
                m_Indexing.SelectDocuments(m_Selection);
            }
        }

        /// <summary>
        /// Uses the same marshalling pattern as the selection handler and reuses its delegate type,
        /// since the signatures match, then lets the indexing object react to undo or redo.
        /// </summary>
        protected void m_selection_UndoRedoChange(object sender)
        {
            // sender irrelevant in this case
            if (this.InvokeRequired == true)
            {
                DocSelectionChange deleg = new DocSelectionChange(m_selection_UndoRedoChange);
                this.BeginInvoke(deleg, new object[] { sender });
            }
            else
            {
                m_selectionPending = false;
                this.m_Indexing.UndoRedoSelectionChange(m_Selection);
            }
        }

        /// <summary>
        /// Both stay null until RegisterKeyboardHandler runs, so clicks or key presses before
        /// registration are dropped by the null checks below.
        /// </summary>
        private KeyDownHandler OnScrollKeyDown = null;
        private ClickHandler OnScrollClick = null;
        protected void ClickHandler(object sender, EventArgs e)
        {
            if (OnScrollClick != null) OnScrollClick(sender, e);
        }

        protected void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (OnScrollKeyDown != null) OnScrollKeyDown(sender, e);
        }
    }
}
