/*
 * Shows the documents of the scan stock as a three-level tree of batch, folder and document nodes.
 * It keeps the tree selection and the shared document selection in step in both directions.
 * FillTreeView rebuilds the whole tree from the stock under a read lock whenever the stock or a
 * document property changes, then restores folding, scroll position, group filter and selection.
 * Each document node carries its 1-based stock index in its text, and later code parses that index
 * back to map nodes to documents. Drops, the rename entry and the group archive button rewrite or
 * act on documents, while in-progress flags keep the handlers from reacting to selection changes
 * the class causes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using Nordaza.Clients.CommonLibrary;
using CommonLibrary = Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;

using Nordaza.Scan.App;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore;
using Nordaza.Scan.ScanProcessing;

namespace Nordaza.Scan.View
{
    /// <summary>
    /// Most IViewWindow members below are empty or return null or false; the tree brings its own
    /// context menu with an archive entry and a rename entry.
    /// </summary>
    [ViewInfo("Tree")]
    public class ViewWindowTree : System.Windows.Forms.UserControl, IViewWindow
    {
        #region private members
        /// <summary>
        /// Shared selection whose SelectionChange and DocPropertyChange events drive the refreshes;
        /// its PersistentStock supplies both the documents and the read and write locks that every
        /// stock access below takes.
        /// </summary>
        internal IDocumentSelection documentSelection;

        private IGroupSettings groupSettings;
        /// <summary>
        /// batchSettings and folderSettings supply the configured batch and folder names that
        /// FillTreeView adds as static nodes when m_ShowStaticAndEmptyNodes is set; the rename
        /// dialog also receives them.
        /// </summary>
        private IScanBatchSettings batchSettings;
        private IScanFolderSettings folderSettings;
        private IndexSettings indexSettings;        

        /// <summary>
        /// Set by OnHandleCreated and cleared by OnHandleDestroyed; PersistentStock_StockChange
        /// refreshes the tree only while it is true, because Invoke and BeginInvoke need a window
        /// handle.
        /// </summary>
        internal bool m_bHandleCreated = false;
        /// <summary>
        /// False after construction; the first AfterSelectChanged without a mouse button held drops
        /// the tree selection instead of pushing it to the documents, and any mouse-driven change
        /// sets it to true.
        /// </summary>
        private bool m_bCreated = false;
        /// <summary>
        /// Follows the filter check box; when true, DocIsFiltered, FolderDocumentCount and
        /// FilterbyGroup restrict the tree to the group chosen in the combo.
        /// </summary>
        internal bool m_bFilterByGroup = false;
        /// <summary>
        /// When true, every configured batch and folder plus the none entry gets a node even
        /// without documents, and every folder appears under every batch; when false, only batch
        /// and folder pairs that occur in the stock get nodes.
        /// </summary>
        private bool m_ShowStaticAndEmptyNodes = false;
        /// <summary>
        /// Vertical distance between the top of the group combo and the top of the tree in the
        /// designer layout; EnlargeTreeControl moves and resizes the tree by exactly this amount.
        /// </summary>
        private int unfilteredTreeEnlargeValue = 0;

        /// <summary>
        /// Status bar callback; mnu_MouseEnter passes it the menu text and mnu_MouseLeave clears
        /// it.
        /// </summary>
        private TextChange m_textChange = null;
        
        /// <summary>
        /// Localized captions loaded once per type. batchString, folderString and documentString
        /// prefix the node keys; noneString labels nodes of documents with an empty batch or folder
        /// and is turned back into the empty string wherever a node text becomes a document
        /// property.
        /// </summary>
        internal static string batchString = CommonLibrary.StringTable.GetString("Batch");
        internal static string folderString = CommonLibrary.StringTable.GetString("Folder");
        internal static string documentString = CommonLibrary.StringTable.GetString("Document");
        private static string noneString = CommonLibrary.StringTable.GetString("none");
        internal static string docInfoPrefix = CommonLibrary.StringTable.GetString("Doc");
        /// <summary>
        /// Document node texts are docInfoPrefix followed by the 1-based stock index, so
        /// Substring(docNumberOffset) yields the index: the prefix followed by "7" parses back to
        /// 7. GetCorrespondingNodes, FilterbyGroup and CreateNodeLists all rely on this format.
        /// </summary>
        internal static int docNumberOffset = docInfoPrefix.Length;
        
        /// <summary>
        /// Icons are read once from embedded resources at 16 by 16 pixels and shared by every batch
        /// and folder node, including the none placeholders.
        /// </summary>
        private static Icon m_BatchIcon = new Icon(Assembly.GetExecutingAssembly().
             GetManifestResourceStream("Nordaza.Scan.View.Resources.TreeBatch.ico"), 16, 16);
        private static Icon m_FolderIcon = new Icon(Assembly.GetExecutingAssembly().
            GetManifestResourceStream("Nordaza.Scan.View.Resources.TreeFolder.ico"), 16, 16);

        /// <summary>
        /// Text of the chosen filter entry; while it is empty, FillTreeView selects the first combo
        /// entry and stores that entry's text here.
        /// </summary>
        internal string m_SelectedFilter = string.Empty;

        /// <summary>
        /// Set through DocumentHierarchyOperations; when false, a right click leaves both context
        /// menu entries disabled.
        /// </summary>
        private bool m_bEnablemenu = true;
        /// <summary>
        /// Name that UpdateDocAttributes writes into the selected documents' batch or folder. In
        /// this class it is only read, and its starting value, the none caption, means clearing the
        /// property.
        /// </summary>
        public string m_nodeName = noneString;
        /// <summary>
        /// Full paths of the batch and folder nodes that were collapsed before a rebuild, filled by
        /// SaveNodesFoldingState and read by RestoreNodesFoldingState.
        /// </summary>
        internal List<string> collapsedNodes = new List<string>();

        /// <summary>
        /// Raised by the archive context entry and by the group archive button; the constructor
        /// subscribes the handler from ViewInitParams, and EnableContextArchive enables the entry
        /// only while a handler is attached.
        /// </summary>
        public event ArchivefromTree archive_onClick;
        #endregion

        /**
          * Constructor for the Treeview
          */
        public ViewWindowTree(ViewInitParams initParams, IConfigNode config, IViewManager manager)
        {    
            // The option is read before CreateViewWindowTree because that method ends with the
            // first FillTreeView, which already depends on m_ShowStaticAndEmptyNodes.
            GetConfigShowEmptyTreeviewNodes();
            CreateViewWindowTree(initParams, config, manager);
        }

        /**
         * Constructor for views in the Toolkit which shouldn't load
         * the document settings from the Configuration Hive.
         * @param addStatics if set to <true> static entries from registry are added
         *                   in the treeview
         */
        public ViewWindowTree(ViewInitParams initParams, IConfigNode config, IViewManager manager,
                              Boolean addStatics)
        {
            // Set before CreateViewWindowTree for the same reason: the first tree build happens
            // inside it.
            m_ShowStaticAndEmptyNodes = addStatics;
            CreateViewWindowTree(initParams, config, manager);
        }

        /// <summary>
        /// Construction shared by both constructors: it stores the settings, builds the controls,
        /// attaches the selection, stock and tree handlers, and fills the tree once at the end.
        /// </summary>
        private void CreateViewWindowTree(ViewInitParams initParams, IConfigNode config, IViewManager manager)
        {
            m_bCreated = false;

            this.documentSelection = initParams.selection;

            groupSettings = initParams.groupSettings;
            batchSettings = initParams.batchSettings;
            folderSettings = initParams.folderSettings;
            indexSettings = initParams.indexSettings;
            
            //controls in view window
            m_textChange = initParams.StatusBarTextChange;

            InitializeComponent();            
            // Measured right after InitializeComponent, while the controls still have their
            // designer positions, and before EnlargeTreeControl moves the tree.
            this.unfilteredTreeEnlargeValue = m_treeControl.Top - this.comboFilterGroup.Top;
            this.EnlargeTreeControl();
            this.renameToolStripMenuItem.Text = CommonLibrary.StringTable.GetString("TreeContext_Rename");
            this.archiveToolStripMenuItem.Text = CommonLibrary.StringTable.GetString("TreeContext_Archive");

            //set the events for treeview
            this.documentSelection.SelectionChange += new SelectionChangeEventHandler(this.documentSelection_SelectionChange);
            this.documentSelection.DocPropertyChange += new DocPropertyChangeEventhandler(documentSelection_DocPropertyChange);

            // Stock changes come from the persistent stock itself, not from the selection;
            // PersistentStock_StockChange rebuilds the tree for them.
            initParams.selection.PersistentStock.StockChange += new StockChangeEventHandler(PersistentStock_StockChange);

            m_treeControl.AfterDeselect += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.m_treeControl_AfterDeselect);
            m_treeControl.AfterSelectionChanged += new System.EventHandler(this.m_treeControl_AfterSelectChanged);
            m_treeControl.AfterExpand += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.m_treeControl_AfterExpand);

            m_treeControl.NodeDragDrop += new Crownwood.DotNetMagic.Controls.NodeDragDropEventHandler(this.m_treeControl_NodeDragDrop);
            archive_onClick += new ArchivefromTree(initParams.ArchiveFromTreeEventHandler);
            m_treeControl.ContextMenuStrip = this.contextMenuStrip;
            m_treeControl.PreviewKeyDown += new PreviewKeyDownEventHandler(m_treeControl_KeyDown);
            m_treeControl.SelectMode = SelectMode.ControlCtrlKey;
            m_treeControl.MouseDown += new MouseEventHandler(m_treeControl_MouseDown);
           
            // The combo and the archive button stay disabled until the check box is ticked;
            // cbFilterGroup_CheckedChanged enables them together with m_bFilterByGroup.
            comboFilterGroup.Enabled = false;
            btArchiveGroup.Enabled = false;
            // Names are not edited in place; renaming goes through the context menu and its
            // dialog.
            m_treeControl.LabelEdit = false;
            FillTreeView(this.documentSelection);
        }

        /// <summary>
        /// Hides the filter row and moves the tree up into its space while the check box is clear,
        /// and shows the row and moves the tree back down while it is ticked. With the combo top at
        /// 30 and the tree top at 60 the amount is 30: clearing puts the tree top at 30 and adds 30
        /// to its height, ticking restores 60 and takes the 30 away again. The height changes only
        /// cancel out if the calls alternate between the two states, as they do when they follow
        /// each change of the check box.
        /// </summary>
        private void EnlargeTreeControl()
        {
            if (this.cbFilterGroup.Checked == false)
            {
                comboFilterGroup.Visible = false;
                this.btArchiveGroup.Visible = false;
                this.m_treeControl.Top = this.comboFilterGroup.Top;
                this.m_treeControl.Height += this.unfilteredTreeEnlargeValue;
            }
            else
            {
                comboFilterGroup.Visible = true;
                this.btArchiveGroup.Visible = true;
                this.m_treeControl.Top = this.comboFilterGroup.Top + this.unfilteredTreeEnlargeValue;
                this.m_treeControl.Height -= this.unfilteredTreeEnlargeValue;
            }
        }
            
        private void GetConfigShowEmptyTreeviewNodes()
        {
            // Starts at false, so a failed read leaves empty nodes hidden.
            m_ShowStaticAndEmptyNodes = false;
            //control existing of nodesettings in registry
            RegistryConfigNode registryRef 
                = new RegistryConfigNode(RegistryRoot.LocalMachine, "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\ConfigurationSetting");
            // If the value cannot be read, the catch writes the current value (false) back under
            // the same name.
            try
            {
                if (registryRef != null)
                    m_ShowStaticAndEmptyNodes = registryRef.GetBool("ShowEmptyTreeviewNodes");
            }
            catch
            {
                if (registryRef != null)
                    registryRef.SetBool("ShowEmptyTreeviewNodes", m_ShowStaticAndEmptyNodes);
            }
        }

        private void m_treeControl_KeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }

        #region IViewWindow Members

        /// <summary>
        /// LockGUI, Save, RegisterKeyboardHandler and the operation setters do nothing; the menu
        /// getters return null and BlockAccelerators returns false.
        /// </summary>
        public bool LockGUI
        {
            set
            {
            }
        }

        public void Save(IConfigNode node)
        {
        }

        public bool BlockAccelerators
        {
            get
            {
                return false;
            }
        }

        public MenuItem[] ViewMenuItems
        {
            get
            {
                return null;
            }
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

        public System.Windows.Forms.ToolStripMenuItem viewMenu
        {
            get
            {
                return null;
            }
            set 
            { 
                //Do nothing
            }
        }

        /// <summary>
        /// Only this member has state; m_treeControl_MouseDown reads it to decide whether the
        /// context menu entries may be enabled.
        /// </summary>
        public bool DocumentHierarchyOperations
        {
            get { return this.m_bEnablemenu; }
            set { this.m_bEnablemenu = value; }
        }

        #endregion

        /// <summary>
        /// Rebuilds the whole tree. If the first attempt throws, the exception is traced and the
        /// rebuild is tried once more, and an exception from that second call is not caught here.
        /// </summary>
        private void documentSelection_DocPropertyChange(object sender)
        {
            try
            {
                this.FillTreeView(this.documentSelection);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                FillTreeView(this.documentSelection);
            } 
        }

        internal void documentSelection_SelectionChange(object selection)
        {
            // Tree work must run on the UI thread: a call from another thread reposts itself with
            // BeginInvoke and returns at once, so the reselection happens later and
            // asynchronously.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SelectionChangeHandler(documentSelection_SelectionChange), new object[] { selection });
                return;
            }

            try
            {
                // FillTreeView already suspended the layout and resumes it itself when it calls
                // this method, so the suspension is skipped while inFillTreeView is set.
                if (!this.inFillTreeView)
                {
                    m_treeControl.SuspendLayout();
                }
                // An empty tree has nothing to select; otherwise the tree selection is rebuilt
                // from scratch out of the documents selected in documentSelection.
                if (m_treeControl.Nodes.Count > 0)
                {
                    this.DeselectAllNodes();

                    if (this.documentSelection != null)
                    {
                        List<Crownwood.DotNetMagic.Controls.Node> nodes2select = new List<Node>();
                        //get selections nodes from batch and folder stocks and add them to the selection
                        GetCorrespondingNodes(ref nodes2select);
                        SetSelection(nodes2select);
                    }
                }
                Invalidate();
            }
            finally
            {
                if (!this.inFillTreeView)
                {
                    m_treeControl.ResumeLayout();
                    m_treeControl.PerformLayout();
                }
            }
        }
        
        /// <summary>
        /// Clearing the selection raises AfterDeselect for each node, and the flag makes
        /// m_treeControl_AfterDeselect ignore that burst.
        /// </summary>
        internal void DeselectAllNodes()
        {
            this.inDeselectAllNodes = true;
            m_treeControl.DeselectAll();
            this.inDeselectAllNodes = false;
        }

        /// <summary>
        /// Maps documentSelection back to document nodes. Each selected document that the filter
        /// does not hide is matched by its 1-based stock position against the number parsed from
        /// every document node's text, and the search stops at the first match. For example, a
        /// selected third document matches the node whose text ends in 3. The caller's list is
        /// appended to, not cleared.
        /// </summary>
        internal void GetCorrespondingNodes(ref List<Node> selectedNodes)
        {
            // The read lock keeps the document order, and with it the positions compared below,
            // fixed during the walk.
            using (new StockReadLock(this.documentSelection.PersistentStock))
            {
                IDocument[] docs = this.documentSelection.Stock.Documents;
                int iDocIndex = 0;

                foreach (IDocument doc in docs)
                {
                    // Incremented before the test, so the count is 1-based and matches the
                    // numbering made by CreateAllDocumentNodes.
                    iDocIndex++;
                    //if one or more pages in doc selection are identical to documents in doc selection
                    if (this.documentSelection.IsSelected(doc)
                        && !this.DocIsFiltered(doc))
                    {
                        bool docFound = false;

                        foreach (Node batchNode in m_treeControl.Nodes)
                        {
                            if (docFound)
                                break;

                            foreach (Node folderNode in batchNode.Nodes) //folder
                            {
                                if (docFound)
                                    break;
                                foreach (Node docNode in folderNode.Nodes) //document
                                {
                                    string nodeName = docNode.Text;
                                    string nodeNumber = nodeName.Substring(ViewWindowTree.docNumberOffset);
                                    int docId = int.Parse(nodeNumber);
                                    if (docId == iDocIndex)
                                    {
                                        selectedNodes.Add(docNode);
                                        docFound = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                } //loop for docs
            }
        }

        /// <summary>
        /// Without the group filter nothing is filtered. With filter group "A", a document of group
        /// "B" or with no group is filtered and one of group "A" is not. With the none entry
        /// chosen, any document that has a group is filtered, so only documents with an empty group
        /// remain.
        /// </summary>
        internal bool DocIsFiltered(IDocument doc)
        {
            if (!m_bFilterByGroup)
                return false;

            string docGroup = doc.Group;
            if (m_SelectedFilter != noneString && docGroup != m_SelectedFilter)
                return true;

            if (m_SelectedFilter == noneString && docGroup.Length > 0 && docGroup != m_SelectedFilter)
                return true;

            return false;
        }

        /// <summary>
        /// Undoes the light gray drop highlight set by CheckDragDropAllowed, so at most one node
        /// carries it.
        /// </summary>
        private void ResetLastHoveredNodeBackground()
        {
            if (this.hoveredDropNode != null)
            {
                this.hoveredDropNode.BackColor = SystemColors.Window;
                this.hoveredDropNode = null;
            }
        }

        /// <summary>
        /// Handles a drop on the tree. It collects the dragged documents from one of three payloads
        /// (tree nodes, a DocumentSelection, or a Hashtable holding one under "selection") and then
        /// rewrites their batch and folder from the drop target. Every early return and every
        /// exception is only traced.
        /// </summary>
        internal void m_treeControl_NodeDragDrop(TreeControl tc, Crownwood.DotNetMagic.Controls.Node dropNode, DragEventArgs e)
        {
            DateTime start = DateTime.Now;
            this.ResetLastHoveredNodeBackground();
            // The effect stays None on every path, including a successful drop, because the
            // documents are changed here directly.
            e.Effect = DragDropEffects.None;

            if (dropNode == null)
            {
                Trace.WriteLine("Drop node is null: drag and drop is aborted", "6.LOGSEV");
                return;
            }

            try
            {
                List<IDocument> dragIDocs = new List<IDocument>();

                //draging a complete node (=batch, folder)
                if (e.Data.GetDataPresent(typeof(Crownwood.DotNetMagic.Controls.Node)))
                {
                    // For a node payload the tree's current selection is used rather than the
                    // dragged node alone, so dragging one of several selected nodes moves all of
                    // them.
                    SelectedNodeCollection selNodes = this.m_treeControl.SelectedNodes;
                    List<Node> dragNodes = new List<Node>();
                    foreach (Node node in selNodes)
                    {
                        dragNodes.Add(node);
                    }
                    if (dragNodes.Count == 0)
                    {
                        Trace.WriteLine("Node: dragged object not set: drag and drop is aborted", "6.LOGSEV");
                        return;
                    }

                    //get cooresponding documents for all dragged batch and folder nodes
                    ArrayList dragDocs = new ArrayList();
                    // Batch and folder nodes are expanded into their documents through
                    // GetCorrespondingDocuments, which also leaves out documents hidden by the
                    // group filter and documents without pages.
                    this.GetCorrespondingDocuments(dragNodes, ref dragDocs);
                    if (dragDocs.Count == 0)
                    {
                        Trace.WriteLine("Cannot find corresponding documents for selection", "2.LOGSEV");
                        return;
                    }
                    foreach (DocWithPages docWithPage in dragDocs)
                    {
                        dragIDocs.Add(docWithPage.doc);
                    }

                }
                else if (e.Data.GetDataPresent(typeof(DocumentSelection)))
                {
                    DocumentSelection data = e.Data.GetData(typeof(DocumentSelection)) as DocumentSelection;
                    if (data == null || data.Count == 0)
                    {
                        Trace.WriteLine("DocumentSelection: dragged object not set: drag and drop is aborted", "6.LOGSEV");
                        return;
                    }
                    foreach (IDocument doc in data)
                    {
                        dragIDocs.Add(doc);
                    }
                }
                else if (e.Data.GetDataPresent(typeof(Hashtable)))
                {
                    // The Hashtable payload must hold the selection under the key "selection"; a
                    // missing or empty selection aborts the drop.
                    Hashtable table = e.Data.GetData(typeof(Hashtable)) as Hashtable;
                    if (table != null)
                    {
                        DocumentSelection data = table["selection"] as DocumentSelection;
                        if (data == null || data.Count == 0)
                        {
                            Trace.WriteLine("Hashtable: dragged object not set: drag and drop is aborted", "6.LOGSEV");
                            return;
                        }
                        foreach (IDocument doc in data)
                        {
                            dragIDocs.Add(doc);
                        }
                    }
                    else
                        Trace.WriteLine("ViewWindowTree.m_treeControl_NodeDragDrop_NullReferenceError: table variable value is null.", "2.LOGSEV");
                }
                else
                {
                    Trace.WriteLine("Treeview: ignore dropping of unknown object", "6.LOGSEV");
                    return;
                }

                // Runs only when one of the three payload branches filled dragIDocs without
                // returning early.
                this.SetDropDocumentAttributes(dragIDocs, ref dropNode);

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            DateTime stop = System.DateTime.Now;
            TimeSpan diff = stop - start;
            Trace.WriteLine("elapsed time (seconds): " + diff.TotalSeconds.ToString(), "6.LOGSEV");
        }

        /// <summary>
        /// Rewrites each dragged document's batch and folder under one write lock. On a batch node
        /// only ScanBatch changes, so the document keeps its folder name. On a folder node, for
        /// example folder "X" under batch "A", ScanFolder becomes "X" and ScanBatch becomes "A". On
        /// a document node that document's folder is the target. The none caption is stored as an
        /// empty string, and a NoneType drop node matches no branch and changes nothing.
        /// </summary>
        private void SetDropDocumentAttributes(List<IDocument> dragIDocs, ref Node dropNode)
        {
            using (new StockWriteLock(this.documentSelection.PersistentStock))
            {
                foreach (IDocument dragDoc in dragIDocs)
                {
                    if ((NodeType)dropNode.Tag == NodeType.BatchType)
                    {
                        if (dropNode.Text == noneString)
                            dragDoc.ScanBatch = string.Empty;
                        else
                            dragDoc.ScanBatch = dropNode.Text;
                    }
                    else
                    {
                        Node folderNode = null;
                        //the dropped node is of type NodeType.FolderType
                        if ((NodeType)dropNode.Tag == NodeType.FolderType)
                            folderNode = dropNode;
                        //the dropped node is of type NodeType.DocumentType
                        else if ((NodeType)dropNode.Tag == NodeType.DocumentType)
                            folderNode = dropNode.Parent;

                        if (folderNode != null)
                        {
                            if (folderNode.Text == noneString)
                                dragDoc.ScanFolder = string.Empty;
                            else
                                dragDoc.ScanFolder = folderNode.Text;

                            // A folder's parent is its batch node, so dropping on a folder also
                            // moves the document into that folder's batch.
                            if (folderNode.Parent.Text == noneString)
                                dragDoc.ScanBatch = string.Empty;
                            else
                                dragDoc.ScanBatch = folderNode.Parent.Text;
                        }
                    }
                }
            } //lock
        }

        /// <summary>
        /// Event OnDragEnter: check if dragging is allowed to show visual feedback to the user.
        /// No drop operation is executed inside this function!
        /// </summary>
        private void OnDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            this.CheckDragDropAllowed(ref e);
        }
        /// <summary>
        /// Event OnDragOver: check if dragging is allowed to show visual feedback to the user.
        /// No drop operation is executed inside this function!
        /// </summary>
        private void OnDragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            this.CheckDragDropAllowed(ref e);
        }

        /// <summary>
        /// Sets the cursor effect for DragEnter and DragOver and highlights the node under the
        /// mouse in light gray after clearing the previous highlight. Tree node payloads are
        /// checked by CheckTreeNodeDropAllowed; document selections, plain or inside a Hashtable,
        /// may be dropped on any node, while empty space allows nothing.
        /// </summary>
        private void CheckDragDropAllowed(ref System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            this.ResetLastHoveredNodeBackground();

            // The position comes from Control.MousePosition converted to tree coordinates, not
            // from the event arguments.
            System.Drawing.Point pos = m_treeControl.PointToClient(System.Windows.Forms.Control.MousePosition);
            this.hoveredDropNode = m_treeControl.GetNodeAt(pos);

            if (this.hoveredDropNode == null)
                return;

            this.hoveredDropNode.BackColor = Color.LightGray;

            if (e.Data.GetDataPresent(typeof(Crownwood.DotNetMagic.Controls.Node)))
            {
                if (this.CheckTreeNodeDropAllowed(e, hoveredDropNode))
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
            else if (e.Data.GetDataPresent(typeof(DocumentSelection)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else if (e.Data.GetDataPresent(typeof(Hashtable)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
                Trace.WriteLine("Treeview: ignore dragging of unknown object", "6.LOGSEV");
        }

        /// <summary>
        /// Forbids drops that would leave the documents where they are. A document may not go onto
        /// itself, onto a sibling document, onto its own folder or onto its own batch. A folder may
        /// not go onto one of its own documents or onto its own batch. A batch is refused only on
        /// itself, and any exception, for example from a missing parent, also refuses the drop.
        /// </summary>
        internal bool CheckTreeNodeDropAllowed(DragEventArgs e, Node dropNode)
        {
            Node dragNode = e.Data.GetData(typeof(Crownwood.DotNetMagic.Controls.Node)) as Node;
            if (dragNode == null)
                return false;

            try
            {
                if (dragNode == dropNode)
                    return false;

                if ((NodeType)dragNode.Tag == NodeType.DocumentType)
                {
                    if (dragNode.Parent == dropNode.Parent)
                        return false;
                    else if (dragNode.Parent == dropNode)
                        return false;
                    else if (dragNode.Parent.Parent == dropNode)
                        return false;
                }
                else if ((NodeType)dragNode.Tag == NodeType.FolderType)
                {
                    if (dragNode == dropNode.Parent)
                        return false;
                    else if (dragNode.Parent == dropNode)
                        return false;
                }
                
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void OnDragLeave(object sender, System.EventArgs e)
        {
            this.ResetLastHoveredNodeBackground();
        }
        /// <summary>
        /// The handle flag gates the cross-thread refresh in PersistentStock_StockChange.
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
        private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// The layout changes first, then the flag and the enabled state of the combo and the
        /// archive button follow the check box. Switching the filter on hides the document nodes
        /// outside the group; switching it off makes every node visible again. Either way the tree
        /// selection is rebuilt afterwards, because NodeCanBeSelected skips hidden nodes and newly
        /// shown nodes may belong to the document selection.
        /// </summary>
        private void cbFilterGroup_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.EnlargeTreeControl();
                this.m_bFilterByGroup = this.cbFilterGroup.Checked;
                this.comboFilterGroup.Enabled = this.m_bFilterByGroup;
                this.btArchiveGroup.Enabled = this.m_bFilterByGroup;
                if (this.m_bFilterByGroup)
                {
                    this.FilterbyGroup();
                }
                else
                {
                    DateTime start = System.DateTime.Now;

                    m_treeControl.SuspendLayout();
                    try
                    {
                        // The new collection is replaced at once by the tree's own, so the loops
                        // walk the live nodes.
                        NodeCollection treeNodes = new NodeCollection();
                        treeNodes = m_treeControl.Nodes;
                        foreach (Node batchNode in treeNodes)   //batch
                        {
                            NodeCollection batchNodes = new NodeCollection();
                            batchNodes = batchNode.Nodes;
                            foreach (Node folderNode in batchNodes) //folder
                            {
                                NodeCollection folderNodes = new NodeCollection();
                                folderNodes = folderNode.Nodes;
                                foreach (Node docNode in folderNodes)    //document
                                {
                                    docNode.Visible = true;
                                }
                                folderNode.Visible = true;
                            }
                            batchNode.Visible = true;
                        }
                    }
                    finally
                    {
                        m_treeControl.ResumeLayout();
                        m_treeControl.PerformLayout();
                    }

                    DateTime stop = System.DateTime.Now;
                    TimeSpan diff = stop - start;
                    Trace.WriteLine("elapsed time (seconds): " + diff.TotalSeconds.ToString(), "6.LOGSEV");
                }

                //refresh tree selection
                using (new StockReadLock(this.documentSelection.PersistentStock))
                {
                    List<Node> nodes2select = new List<Node>();
                    GetCorrespondingNodes(ref nodes2select);
                    SetSelection(nodes2select);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Hides every document node whose document lies outside the group shown in the combo and
        /// shows the others; batch and folder nodes keep their visibility. The document is looked
        /// up by the parsed node number minus one, so a node ending in 4 reads Documents[3]. It
        /// compares against comboFilterGroup.Text rather than m_SelectedFilter. A failure on one
        /// document is traced and skipped, and only a failure of the whole walk returns false.
        /// </summary>
        public bool FilterbyGroup()
        {
            // While set, m_treeControl_AfterSelectChanged ignores the selection events that
            // visibility changes may raise.
            this.inFilterByGroup = true;

            DateTime start = System.DateTime.Now;

            try
            {
                if (!this.inFillTreeView)
                {
                    m_treeControl.SuspendLayout();
                }
                NodeCollection treeNodes = new NodeCollection();
                treeNodes = m_treeControl.Nodes;
                foreach (Node batchNode in treeNodes)   //batch
                {
                    NodeCollection batchNodes = new NodeCollection();
                    batchNodes = batchNode.Nodes;
                    foreach (Node folderNode in batchNodes) //folder
                    {
                        NodeCollection folderNodes = new NodeCollection();
                        folderNodes = folderNode.Nodes;
                        foreach (Node docNode in folderNodes)    //document
                        {
                            string nodeName = docNode.Text;
                            string nodeNumber = nodeName.Substring(ViewWindowTree.docNumberOffset);
                            int iDocIndex = int.Parse(nodeNumber);
                            // Numbers of zero or below have no stock document and are skipped.
                            if (iDocIndex > 0)
                            {
                                using (new StockReadLock(this.documentSelection.PersistentStock))
                                {
                                    IDocument doc = this.documentSelection.Stock.Documents[iDocIndex - 1];

                                    try
                                    {
                                        // With the none entry only documents with an empty group
                                        // stay visible.
                                        if (comboFilterGroup.Text == noneString)
                                        {
                                            if (doc.Group == "")
                                            {
                                                docNode.Visible = true;
                                            }
                                            else
                                            {
                                                docNode.Visible = false;
                                            }
                                        }
                                        else
                                        {
                                            if (doc.Group != comboFilterGroup.Text)
                                                docNode.Visible = false;
                                            else
                                                docNode.Visible = true;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.WriteLine(docNode.FullPath + ": " + ex.ToString(), "6.LOGSEV");
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return false;
            }
            finally
            {
                this.inFilterByGroup = false;
                if (!this.inFillTreeView)
                {
                    m_treeControl.ResumeLayout();
                    m_treeControl.PerformLayout();
                }
                DateTime stop = DateTime.Now;
                TimeSpan diff = stop - start;
                Trace.WriteLine("elapsed time (seconds): " + diff.TotalSeconds.ToString(), "6.LOGSEV");
            }
        }

        /// <summary>
        /// Records the full path of every collapsed batch and folder node, because a rebuild
        /// creates new, expanded Node objects and only the paths survive. For example, a collapsed
        /// folder "X" under batch "A" is stored by its path and folded again after the rebuild if a
        /// node with the same path exists. Document nodes are not recorded.
        /// </summary>
        internal void SaveNodesFoldingState()
        {
            try
            {
                this.collapsedNodes.Clear();
                NodeCollection treeNodes = new NodeCollection();
                treeNodes = m_treeControl.Nodes;
                foreach (Node batchNode in treeNodes)   //batch
                {
                    if (!batchNode.IsExpanded)
                        this.collapsedNodes.Add(batchNode.FullPath);

                    foreach (Node folderNode in batchNode.Nodes) //folder
                    {
                        if (!folderNode.IsExpanded)
                            this.collapsedNodes.Add(folderNode.FullPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
            }
        }
        /// <summary>
        /// Collapses each batch or folder node whose full path was saved; nodes with no saved path
        /// keep the expanded state they were created with.
        /// </summary>
        internal void RestoreNodesFoldingState()
        {
            try
            {
                NodeCollection treeNodes = new NodeCollection();
                treeNodes = m_treeControl.Nodes;
                foreach (Node batchNode in treeNodes)   //batch
                {
                    if (this.collapsedNodes.Contains(batchNode.FullPath))
                        batchNode.Collapse();

                    foreach (Node folderNode in batchNode.Nodes) //folder
                    {
                        if (this.collapsedNodes.Contains(folderNode.FullPath))
                            folderNode.Collapse();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
            }
        }

        /// <summary>
        /// Constructs the tree by adding all new nodes to it. Creation of Nodedelegates;
        /// the method is calling itself if called by another thread.
        /// </summary>
        /// <param name="docSelection"></param>
        /// <returns></returns>
        public bool FillTreeView(IDocumentSelection docSelection)
        {
            // Called from another thread, it queues itself on the UI thread and reports true at
            // once, before the tree is actually rebuilt.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateTreeView(FillTreeView), new object[] { docSelection });
                return true;
            }            

            // While this is set, documentSelection_SelectionChange and FilterbyGroup leave the
            // layout suspension to this method, and SetSelection does not put the old focus node
            // back.
            this.inFillTreeView = true;

            DateTime start = System.DateTime.Now;

            //save node folding states to avoid unfolding of all nodes after tree operations
            this.SaveNodesFoldingState();
            // The key of the node GetNodeAt finds at the client top plus 10 is kept, so the same
            // item can be scrolled back to the top after the rebuild.
            object fitemKey = null; //key of first visible item
            int clientRectangleTop = m_treeControl.ClientRectangle.Top;
            //get first visble element in view
            Node topListNode = m_treeControl.GetNodeAt(clientRectangleTop + 10);

            if (topListNode != null)
            {
                fitemKey = topListNode.Key;
            }
            //clear nodes from Treeview
            m_treeControl.Nodes.Clear();
            m_treeControl.FocusNode = null;

            m_treeControl.SuspendLayout();
            List<string> groups = new List<string>();
            List<string> batches = new List<string>();
            List<string> folders = new List<string>();
            //do not use the same name
            List<KeyValuePair<string, string>> usedfolders = new List<KeyValuePair<string, string>>();
            // Configured names go into the same lists before the document names, so names that
            // occur in both are added only once.
            if (m_ShowStaticAndEmptyNodes)
            {
                ViewWindowTree.AddStaticNodesToCollection(ref batches, batchSettings.ScanBatches);
                ViewWindowTree.AddStaticNodesToCollection(ref folders, folderSettings.ScanFolders);
            }

            try
            {
                // The document array, its order and the node numbers built from it are taken under
                // one read lock.
                using (new StockReadLock(this.documentSelection.PersistentStock))
                {
                    IDocument[] docs = this.documentSelection.PersistentStock.Stock.Documents;
                    
                    ViewWindowTree.ExtractPropertiesFromDocs(m_ShowStaticAndEmptyNodes, docs, ref groups, ref batches, ref folders, ref usedfolders);

                    if (!m_ShowStaticAndEmptyNodes)
                    {
                        CreateExistingBatchAndFolderNodes(batches, usedfolders);
                    }
                    else
                    {
                        CreateAllBatchAndFolderNodes(batches, folders);
                    }

                    // Folding is restored once the batch and folder nodes exist and before
                    // document nodes are added, because only batch and folder paths were saved.
                    RestoreNodesFoldingState();

                    CreateAllDocumentNodes(docs);
                }

                // The none entry is always offered, and the combo is sorted, so the entries appear
                // in sorted order. Setting SelectedIndex or SelectedItem below raises
                // comboFilterGroup_SelectedIndexChanged, which, while filtering is on, stores the
                // entry and reapplies FilterbyGroup; this is how the filter survives the rebuild.
                this.comboFilterGroup.Items.Clear();
                this.comboFilterGroup.Items.Add(noneString);
                foreach (string group in groups)
                {
                    //filling comboBox
                    this.comboFilterGroup.Items.Add(group);
                }

                if (String.IsNullOrEmpty(m_SelectedFilter))
                {
                    this.comboFilterGroup.SelectedIndex = 0;
                    this.m_SelectedFilter = this.comboFilterGroup.SelectedItem.ToString();
                }
                else
                {
                    // A saved group that no longer occurs in any document is replaced by the first
                    // entry.
                    if (this.comboFilterGroup.Items.Contains(this.m_SelectedFilter))
                        this.comboFilterGroup.SelectedItem = this.m_SelectedFilter;
                    else
                        this.comboFilterGroup.SelectedIndex = 0;
                }

                // Focuses the first visible root node, and then the following call reapplies the
                // document selection to the new nodes through SetSelection.
                if (m_treeControl.Nodes.Count > 0 && m_treeControl.Nodes.FirstVisibleIndex >= 0)
                {
                    //after drag&drop (restoring of selection) nothing will be scrolled
                    m_treeControl.FocusNode = m_treeControl.Nodes[m_treeControl.Nodes.FirstVisibleIndex];
                }
                //restore selection
                this.documentSelection_SelectionChange(docSelection);

                //restore scrolling: (add this section because of tree flickering and refresh of all nodes after document 
                //                    annotation printing):
                if (fitemKey != null)
                {
                    // Scrolls the node with the remembered key back to the top, if a node with
                    // that key still exists after the rebuild.
                    Node node = m_treeControl.GetNodeFromKey(fitemKey);
                    if (node != null)
                        m_treeControl.SetTopNode(node, true, true);
                }
            }
            catch (Exception e)
            {
                // On failure the tree may be partly built; the finally block still resumes layout
                // and clears inFillTreeView.
                Trace.WriteLine(e.ToString());
                return false;
            }
            finally
            {
                // The layout is resumed without an immediate layout pass, which PerformLayout then
                // runs once.
                m_treeControl.ResumeLayout(false);
                m_treeControl.PerformLayout();

                this.inFillTreeView = false;

                DateTime stop = System.DateTime.Now;
                TimeSpan diff = stop - start;
                Trace.WriteLine("elapsed time (seconds): " + diff.TotalSeconds.ToString(), "6.LOGSEV");
            }
            return true;
        }

        /// <summary>
        /// Collects from the documents the distinct non-empty groups, the distinct batch names, and
        /// either the distinct folder names (static mode) or the distinct folder and batch pairs;
        /// an empty batch or folder becomes the none caption. For example, documents with (batch
        /// "", folder "X") and (batch "A", folder "X") give batches [none, A] and pairs [(X, none),
        /// (X, A)]. Results are appended to the given lists, which may already hold static entries.
        /// </summary>
        internal static void ExtractPropertiesFromDocs(bool showStaticAndEmptyNodes, IDocument[] docs, ref List<string> groupCol, ref List<string> batchCol, 
            ref List<string> folderCol, ref List<KeyValuePair<string, string>> usedFolderCol)
        {
            string batch = "";
            string folder = "";
            string group = "";

            //loop for documents
            foreach (IDocument doc in docs)
            {
                group = doc.Group.ToString();
                batch = doc.ScanBatch.ToString();
                folder = doc.ScanFolder.ToString();
                if (group != "" && !groupCol.Contains(group))
                    groupCol.Add(group);

                if (string.IsNullOrEmpty(batch))
                    batch = noneString;
                if (!batchCol.Contains(batch))
                    batchCol.Add(batch);

                if (string.IsNullOrEmpty(folder))
                    folder = noneString;
                // In static mode every folder is later placed under every batch, so the batch a
                // folder came from is not needed.
                if(showStaticAndEmptyNodes)
                {
                    if (!folderCol.Contains(folder))
                        folderCol.Add(folder);
                }
                else
                {
                    KeyValuePair<string, string> folder2batch = new KeyValuePair<string, string>(folder, batch);
                    // KeyValuePair compares by value, so Contains detects a repeated folder and
                    // batch pair.
                    if (!usedFolderCol.Contains(folder2batch))
                        usedFolderCol.Add(folder2batch);
                }

            } //loop for documents
        }
        /// <summary>
        /// Add static nodes to node collection
        /// </summary>
        /// <param name="nodeList">Node collection for batches and folders</param>
        /// <param name="nodes">List of batch or folder items</param>
        internal static void AddStaticNodesToCollection(ref List<string> nodeList, string[] nodes)
        {
            // Puts the none entry in front of the configured names unless it is already present,
            // then appends each configured name once.
            if (!nodeList.Contains(noneString))
                nodeList.Add(noneString);
            //add static batch and folders
            foreach (string node in nodes)
            {
                if (!nodeList.Contains(node))
                    nodeList.Add(node);
            }
        }

        /// <summary>
        /// Create nodes for document and its pages
        /// </summary>
        private void CreateAllDocumentNodes(IDocument[] docs)
        {
            //add documents and pages at the end of the tree, (document number of docstock is needed to cooresponding selection)
            int docIndex = 0;
            // Numbers documents from 1 in stock order. This number is the only link between a
            // document node and its document, so the node text must keep this form.
            foreach (IDocument doc in docs)
            {
                docIndex++;
                string batch = doc.ScanBatch;
                string folder = doc.ScanFolder;

                if (string.IsNullOrEmpty(batch))
                    batch = noneString;
                if (string.IsNullOrEmpty(folder))
                    folder = noneString;

                // Both parents are passed, so CreateTreeNode puts the node into the folder with
                // that text under the batch with that text; the batch and folder nodes were
                // created before from the same documents, so a matching folder is found.
                this.CreateTreeNode(NodeType.DocumentType, null, batch, folder, docInfoPrefix + docIndex.ToString());
            }
        }
        /// <summary>
        /// Create nodes with all stored possibilities of batches and folders
        /// </summary>
        private void CreateAllBatchAndFolderNodes(List<string> batchCol, List<string> folderCol)
        {
            // Places every folder under every batch: batches [none, A] with folders [none, X] give
            // four folder nodes. Both lists are sorted with NodeComparer and reversed only when
            // _sortOrder is DESC.
            IComparer<string> comparer = new NodeComparer();
            batchCol.Sort(comparer);
            folderCol.Sort(comparer);
            if (_sortOrder == SortOrder.DESC)
            {
                batchCol.Reverse();
                folderCol.Reverse();
            }
            foreach (string batch in batchCol)
            {
                this.CreateTreeNode(NodeType.BatchType, null, null, null, batch);
                foreach (string folder in folderCol)
                {
                    this.CreateTreeNode(NodeType.FolderType, null, batch, null, folder);
                }
            }
        }
        /// <summary>
        /// Create nodes only for existing batches and folders (that have documents)
        /// </summary>
        private void CreateExistingBatchAndFolderNodes(List<string> batchCol, List<KeyValuePair<string, string>> usedFolderCol)
        {
            // Creates the batch nodes in sorted order and, under each, only the folders paired
            // with that batch in usedFolderCol.
            IComparer<string> comparer = new NodeComparer();
            batchCol.Sort(comparer);

            // NodeComparer implements both comparer interfaces, so the cast yields the pair
            // comparer, which orders the pairs by folder name.
            usedFolderCol.Sort(comparer as IComparer<KeyValuePair<string, string>>);
            if (_sortOrder == SortOrder.DESC)
            {
                batchCol.Reverse();
                usedFolderCol.Reverse();
            }
            foreach (string batch in batchCol)
            {
                this.CreateTreeNode(NodeType.BatchType, null, null, null, batch);
                foreach (KeyValuePair<string, string> folder2batch in usedFolderCol)
                {
                    if (folder2batch.Value == batch)
                        //the key contains the folder name, the value contains the batch
                        this.CreateTreeNode(NodeType.FolderType, null, batch, null, folder2batch.Key);
                }
            }
        }

        /// <summary>
        /// Set all corresponding tree nodes for the selections of the document selection
        /// </summary>
        public void SetSelection(List<Node> selectedNodes)
        {  
            // Replaces the tree selection with the given nodes, their fully covered parent folders
            // and batches, and keeps the last selected node and the focus where possible. Nodes
            // are matched by full path rather than by identity, so a list gathered before a
            // rebuild still finds the new nodes with the same path. Nodes that NodeCanBeSelected
            // rejects are skipped.
            if (m_treeControl.Nodes.Count == 0)
                return;

            // Read before DeselectAllNodes clears it, so the previous anchor node can be selected
            // last again below.
            Node lastSelectedNode = this.m_treeControl.LastSelectedNode;
            //deselect old selections before new ones should be set
            this.DeselectAllNodes();
            if (selectedNodes.Count == 0)
                return;

            try
            {
                inFunctionSetSelection = true;

                //get corresponding nodes associated with document numbers
                List<Node> treeNodesToSelect = new List<Node>();
                foreach (Node treeNode in selectedNodes)
                {
                    string nodePath = treeNode.FullPath;

                    // Nodes with empty text are skipped; the search stops at the first node with
                    // the same full path at any level.
                    if (treeNode.Text != "")
                    {
                        foreach (Node batchNode in m_treeControl.Nodes)   //batch
                        {
                            if (batchNode.FullPath == nodePath)
                            {
                                treeNodesToSelect.Add(batchNode);
                                break;
                            }

                            foreach (Node folderNode in batchNode.Nodes) //folder
                            {
                                if (folderNode.FullPath == nodePath)
                                {
                                    treeNodesToSelect.Add(folderNode);
                                    break;
                                }

                                foreach (Node docNode in folderNode.Nodes) //document
                                {
                                    if (docNode.FullPath == nodePath)
                                    {
                                        treeNodesToSelect.Add(docNode);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Adds each folder whose documents are all in the list, and each batch whose
                // folders are all covered or whose other folders hold no documents.
                this.AddRelevantParentNodesToSelection(ref treeNodesToSelect);

                if (treeNodesToSelect.Count > 0)
                {
                    //suspend/resume layout to avoid flickering
                    //no flickering after single click on single document
                    bool resumeVisibility = false;
                    bool inTreeView = m_treeControl.Focused;
                    // Selecting more than 20 nodes is done with the tree hidden; the finally block
                    // shows it again and gives back the focus it had.
                    if (treeNodesToSelect.Count > 20)
                    {
                        resumeVisibility = true; //with this varable the visibility except flickering is remembered
                        m_treeControl.Visible = false;
                    }

                    try
                    {
                        Node focusNode = this.m_treeControl.FocusNode;

                        // A previous anchor that is not part of the new selection is dropped, so
                        // only nodes in the list are selected.
                        if (lastSelectedNode != null && !treeNodesToSelect.Contains(lastSelectedNode))
                            lastSelectedNode = null;

                        foreach (Node treeNode in treeNodesToSelect)
                        {
                            //select documents after last selected node was selected, to avoid the resetting of its focus
                            if (treeNode != lastSelectedNode && NodeCanBeSelected(treeNode))
                                treeNode.Select();
                        }
                        if (lastSelectedNode != null && NodeCanBeSelected(lastSelectedNode))
                            lastSelectedNode.Select();

                        // Focus rules: a single node gets the focus; exactly one document among
                        // several nodes gets it as well, unless this runs inside
                        // AfterSelectChanged; otherwise the previous focus node is kept, except
                        // during FillTreeView.
                        if (treeNodesToSelect.Count == 1)    //(problem on shift+click) relevant for documents ungrouped from folder
                        {
                            if (NodeCanBeSelected(treeNodesToSelect[0]))
                                m_treeControl.FocusNode = treeNodesToSelect[0];
                        }
                        else if (!this.inAfterSelectChanged && SingleDocumentSelected(treeNodesToSelect))
                        {
                            if (NodeCanBeSelected(treeNodesToSelect[0]))
                                m_treeControl.FocusNode = treeNodesToSelect[0];
                        }
                        else if (!this.inFillTreeView && focusNode != null)
                        {
                            m_treeControl.FocusNode = focusNode; //(selection on fillTreeView) scrolling is mostly needed after user invocations (reaction on events); do not scroll in filltreeview-method!                        
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine("Error setting treeview selection: " + e.Message, "2.LOGSEV");
                    }
                    finally //resume tree control layout
                    {
                        if (resumeVisibility)
                        {
                            m_treeControl.Visible = true;
                            if (inTreeView)
                                m_treeControl.Focus();
                        }
                    }
                }
            }
            finally
            {
                inFunctionSetSelection = false;
            }
        }

        /// <summary>
        /// A node is selectable only if it is visible and all its ancestors are expanded: documents
        /// need an expanded folder and batch, folders need an expanded batch, batches need nothing
        /// more. NoneType placeholder nodes and nodes without the expected parents are never
        /// selectable.
        /// </summary>
        internal bool NodeCanBeSelected(Crownwood.DotNetMagic.Controls.Node node)
        {
            //select only visible nodes
            if (!node.IsVisible)
                return false;

            NodeType type = (NodeType)node.Tag;
            if (type == NodeType.DocumentType)
            {
                Node folderNode = node.Parent;
                if (folderNode != null && folderNode.IsExpanded)
                {
                    Node batchNode = folderNode.Parent;
                    if (batchNode != null && batchNode.IsExpanded)
                        return true;
                }
            }
            else if (type == NodeType.FolderType)
            {
                Node batchNode = node.Parent;
                if (batchNode != null && batchNode.IsExpanded)
                    return true;
            }
            else if (type == NodeType.BatchType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts the selected children of each parent. A folder is added when that count equals
        /// FolderDocumentCount, which counts only visible documents while filtering. Its batch is
        /// then added when all its folders were added, or when its other folders hold no documents.
        /// Example: batch B has folder F1 with two documents and an empty folder F2; selecting both
        /// documents of F1 adds F1, and since F2 holds nothing, B as well. An exception is traced
        /// and leaves the list partly extended.
        /// </summary>
        internal void AddRelevantParentNodesToSelection(ref List<Node> nodes2select)
        {
            try
            {
                //all suitable parent nodes should be selected
                Dictionary<Node, int> parentNodes = new Dictionary<Node, int>();
                foreach (Node node in nodes2select)
                {
                    Node parent = node.Parent;
                    if(parentNodes.ContainsKey(parent))
                        parentNodes[parent] = ((int)parentNodes[parent]) + 1;
                    else
                        parentNodes.Add(parent, 1);
                }
              
                Dictionary<Node, List<Node>> with2selectParents = new Dictionary<Node, List<Node>>();
                foreach (KeyValuePair<Node, int> pair in parentNodes)
                {
                    Node parentNode = pair.Key;
                    if (this.FolderDocumentCount(parentNode) == pair.Value)
                    {
                        nodes2select.Add(parentNode);

                        Node batchNode = parentNode.Parent;
                        if (with2selectParents.ContainsKey(batchNode))
                            with2selectParents[batchNode].Add(parentNode);
                        else
                        {
                            List <Node> batches = new List<Node>();
                            batches.Add(parentNode);
                            with2selectParents.Add(batchNode, batches);
                        }
                    }
                }
                foreach (KeyValuePair<Node, List<Node>> pair in with2selectParents)
                {
                    Node batchNode = pair.Key;
                    List<Node> folderNodes = pair.Value;
                    if (batchNode.Nodes.Count == folderNodes.Count)
                        nodes2select.Add(batchNode);
                    else
                    {
                        bool batchIsRelevant = false;
                        foreach (Node fnode in batchNode.Nodes)
                        {
                            if (!folderNodes.Contains(fnode) && this.FolderDocumentCount(fnode) > 0)
                            {
                                batchIsRelevant = true;
                                break;
                            }
                        }
                        if(!batchIsRelevant)
                            nodes2select.Add(batchNode);
                    }
                }

            }
            catch (Exception e)
            {
                Trace.WriteLine("Error calculating selected treeview folders: " + e.Message, "2.LOGSEV");
            }
        }

        /// <summary>
        /// True only when exactly one of the nodes is a document node; the loop stops as soon as a
        /// second document has been counted.
        /// </summary>
        private bool SingleDocumentSelected(List<Node> nodes2select)
        {
            int docCounter = 0;
            foreach (Node node in nodes2select)
            {
                if (docCounter > 1) //stop if more than 1 document is found
                    return false;

                if ((NodeType)node.Tag == NodeType.DocumentType)
                    docCounter++;
            }
            if (docCounter == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Without the filter this is the number of child nodes; with it, only the visible document
        /// nodes count, so a folder can be complete although hidden documents were not selected.
        /// </summary>
        private int FolderDocumentCount(Node folderNode)
        {
            if (!m_bFilterByGroup)
                return folderNode.Nodes.Count;

            int counter = 0;
            foreach (Node docNode in folderNode.Nodes)
            {
                if (docNode.IsVisible)
                    counter++;
            }
            return counter;
        }

        /// <summary>
        /// Create tree view of existing batches, folders and documents
        /// on the left pane of the user interface.
        /// </summary>
        public bool CreateTreeNode(NodeType type, string parentGroup, string parentBatch, string parentFolder, string nodeText)
        {
            // Adds one node of the given type under the matching parent and returns true, also
            // when an equal node already exists and nothing is added. Batches go to the root with
            // key batchString_text. A folder goes under the batch whose text equals parentBatch,
            // and under a NoneType root when no batch matches. A document goes into the named
            // folder of the named batch, or into NoneType placeholders when its parents are not
            // given. It returns false only when an exception was caught.
            NodeCollection nodes = new NodeCollection();
            try
            {
                if (type == NodeType.BatchType)
                {
                    // Batch nodes start expanded; RestoreNodesFoldingState collapses them again
                    // afterwards when their path was saved.
                    Node tn0 = new Node(nodeText);
                    tn0.Icon = ViewWindowTree.m_BatchIcon;
                    tn0.ForeColor = Color.Chocolate; //different colors for folder and batch
                    tn0.Checked = false;
                    tn0.Expanded = true;
                    tn0.Tag = NodeType.BatchType;
                    tn0.Key = batchString + "_" + tn0.Text;
                    nodes = m_treeControl.Nodes;
                    // A batch with the same key already exists, so the new node is discarded.
                    foreach (Node batch in nodes)
                    {
                        if (batch.Tag == tn0.Tag && ((string)batch.Key).ToString() == ((string)tn0.Key).ToString())
                        {
                            return true;
                        }
                    }
                    m_treeControl.Nodes.Add(tn0);
                }
                else if (type == NodeType.FolderType)
                {
                    Node tn0 = new Node(nodeText);
                    tn0.Icon = ViewWindowTree.m_FolderIcon;
                    tn0.ForeColor = Color.Blue; //different colors for folder and batch
                    tn0.Checked = false;
                    tn0.Expanded = true;
                    tn0.Tag = NodeType.FolderType;

                    nodes = m_treeControl.Nodes;
                    foreach (Node itemBatch in nodes)
                    {
                        // The key includes the batch text, so the same folder name under two
                        // batches gives two different keys.
                        tn0.Key = folderString + "_" + itemBatch.Text + "_" + tn0.Text;
                        if (parentGroup == null && parentBatch != null)
                        {
                            if (itemBatch.Text == parentBatch)
                            {
                                NodeCollection folderNodes = new NodeCollection();
                                folderNodes = itemBatch.Nodes;
                                foreach (Node folder in folderNodes)
                                {
                                    if (folder.Tag == tn0.Tag && ((string)folder.Key).ToString() == ((string)tn0.Key).ToString())
                                    {
                                        return true;
                                    }
                                }
                                itemBatch.Nodes.Add(tn0);
                                return true;
                            }
                        }
                        else
                        {
                            // Without a parent batch the folder goes under a NoneType root whose
                            // key is the none caption.
                            if ((NodeType)itemBatch.Tag == NodeType.NoneType && ((string)itemBatch.Key).ToString() == noneString)
                            {
                                NodeCollection folderNodes = new NodeCollection();
                                folderNodes = itemBatch.Nodes;
                                foreach (Node folder in folderNodes)
                                {
                                    if (folder.Tag == tn0.Tag && ((string)folder.Key).ToString() == ((string)tn0.Key).ToString())
                                    {
                                        return true;
                                    }
                                }
                                itemBatch.Nodes.Add(tn0);
                                return true;
                            }
                        }
                    }
                    //template for empty batches
                    Node tn1 = new Node(noneString);
                    // No matching batch was found, so a NoneType root keyed with the none caption
                    // is created to hold the folder.
                    tn1.Icon = ViewWindowTree.m_BatchIcon;
                    tn1.Checked = false;
                    tn1.Expanded = true;
                    tn1.ForeColor = Color.Chocolate; //different colors for folder and batch
                    tn1.Tag = NodeType.NoneType;
                    tn1.Key = noneString;
                    m_treeControl.Nodes.Add(tn1); //partner reference must exist to add a folder
                    tn1.Nodes.Add(tn0);                   
                }
                else if (type == NodeType.DocumentType)
                {
                    Node tn0 = new Node(nodeText);
                    tn0.Checked = false;
                    tn0.Expanded = true;
                    tn0.Tag = NodeType.DocumentType;
                    tn0.Key = documentString + "_" + tn0.Text;

                    nodes = m_treeControl.Nodes;
                    // Without any parent the document goes into a NoneType folder under a NoneType
                    // root; missing placeholders are created.
                    if (parentGroup == null && parentFolder == null && parentBatch == null)
                    {
                        NodeCollection itemNodes = new NodeCollection();
                        itemNodes = m_treeControl.Nodes;
                        foreach (Node macro in itemNodes)
                        {
                            if ((NodeType)macro.Tag == NodeType.NoneType && ((string)macro.Key).ToString() == noneString)
                            {
                                NodeCollection foldNodes = new NodeCollection();
                                foldNodes = macro.Nodes;
                                foreach (Node foldNode in foldNodes)
                                {
                                    if ((NodeType)foldNode.Tag == NodeType.NoneType && ((string)foldNode.Key).ToString() == noneString)
                                    {
                                        foldNode.Nodes.Add(tn0);
                                        return true;
                                    }
                                }
                                Node tn1 = new Node(noneString);
                                tn1.Icon = ViewWindowTree.m_FolderIcon;
                                tn1.Tag = NodeType.NoneType;
                                tn1.Key = noneString;
                                tn1.Checked = false;
                                tn1.Expanded = true;
                                tn1.ForeColor = Color.Blue; //different colors for folder and batch
                                macro.Nodes.Add(tn1);
                                tn1.Nodes.Add(tn0);
                                return true;
                            }
                        }
                        // No NoneType root exists yet, so both placeholders are created and
                        // chained.
                        Node tn2 = new Node(noneString);
                        Node tn3 = new Node(noneString);
                        tn2.Icon = ViewWindowTree.m_BatchIcon;
                        tn2.Checked = false;
                        tn2.Expanded = true;
                        tn2.ForeColor = Color.Chocolate; //different colors for folder and batch
                        tn2.Tag = NodeType.NoneType;
                        tn2.Key = noneString;
                        tn3.Icon = ViewWindowTree.m_FolderIcon;
                        tn3.Checked = false;
                        tn3.Expanded = true;
                        tn3.ForeColor = Color.Blue; //different colors for folder and batch
                        tn3.Tag = NodeType.NoneType;
                        tn3.Key = noneString;
                        m_treeControl.Nodes.Add(tn2);
                        tn2.Nodes.Add(tn3);
                        tn3.Nodes.Add(tn0);
                        return true;
                    }
                    else
                    {
                        // The first batch with the given text is used; when a folder name is also
                        // given, the folder with that text under it receives the node.
                        if (parentBatch != null)
                        {
                            foreach (Node itemBatch in nodes)
                            {
                                if (itemBatch.Text == parentBatch)
                                {
                                    if (parentFolder != null)
                                    {
                                        NodeCollection itemFolders = new NodeCollection();
                                        itemFolders = itemBatch.Nodes;
                                        foreach (Node folder in itemFolders)
                                        {
                                            if (folder.Text == parentFolder)
                                            {
                                                folder.Nodes.Add(tn0);
                                                return true;
                                            }
                                        }
                                        // The named folder does not exist under that batch; the
                                        // document gets no node and the miss is only traced.
                                        string txt =
                                         string.Format("Missing folder node: Document node cannot be created in tree: {0}\\{1}\\{2}",
                                          parentBatch, parentFolder, tn0.Text);
                                        Trace.WriteLine(txt, "3.LOGSEV");
                                    }
                                    else
                                    {
                                        NodeCollection foldNodes = new NodeCollection();
                                        foldNodes = itemBatch.Nodes;
                                        foreach (Node foldNode in foldNodes)
                                        {
                                            if ((NodeType)foldNode.Tag == NodeType.NoneType)
                                            {
                                                foldNode.Nodes.Add(tn0);
                                                return true;
                                            }
                                        }
                                        // Without a folder name the document goes into the batch's
                                        // NoneType folder, which is created when missing.
                                        Node tn1 = new Node(noneString);
                                        tn1.Icon = ViewWindowTree.m_FolderIcon;
                                        tn1.Checked = false;
                                        tn1.Expanded = true;
                                        tn1.ForeColor = Color.Blue; //different colors for folder and batch
                                        tn1.Key = noneString;
                                        tn1.Tag = NodeType.NoneType;
                                        itemBatch.Nodes.Add(tn1);
                                        tn1.Nodes.Add(tn0);
                                    }
                                }
                            }
                        }
                        else if (parentFolder != null)
                        {
                            // With only a folder name, the folder is looked up under NoneType
                            // roots.
                            foreach (Node itemBatch in nodes)
                            {
                                if ((NodeType)itemBatch.Tag == NodeType.NoneType)
                                {
                                    NodeCollection itemFolders = new NodeCollection();
                                    itemFolders = itemBatch.Nodes;
                                    foreach (Node folder in itemFolders)
                                    {
                                        if (folder.Text == parentFolder)
                                        {
                                            folder.Nodes.Add(tn0);
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Acts only while filtering: it stores the new entry, reapplies visibility and rebuilds
        /// the tree selection. FillTreeView also lands here when it sets the combo during a
        /// rebuild.
        /// </summary>
        private void comboFilterGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.m_bFilterByGroup)
                {
                    this.m_SelectedFilter = comboFilterGroup.SelectedItem.ToString();
                    this.FilterbyGroup();
                    using (new StockReadLock(this.documentSelection.PersistentStock))
                    {
                        List<Node> nodes2select = new List<Node>();
                        GetCorrespondingNodes(ref nodes2select);
                        SetSelection(nodes2select);
                    }
                }                
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }
        
        public void Updateview()
        {
            this.FillTreeView(this.documentSelection);
        }

        /// <summary>
        /// Rebuilds the tree on the UI thread when the persistent stock reports a change; other
        /// senders are ignored. Nothing happens while the window has no handle.
        /// </summary>
        internal void PersistentStock_StockChange(object sender)
        {
            // sender == stock 
            IPersistentStock stock = null;

            if (sender is IPersistentStock)
            {
                stock = sender as IPersistentStock;
            }

            if (stock == null)
                return;

            //get selection before update
            List<Node> oldSelection = new List<Node>();
            if (m_treeControl != null
                && m_treeControl.SelectedNodes.Count > 0)
            {
                foreach (Node node in m_treeControl.SelectedNodes)
                {
                    oldSelection.Add(node);
                }
            }

            try
            {
                if (m_bHandleCreated)
                {
                    if (this.InvokeRequired)
                    {
                        // Invoke blocks until the rebuild has run on the UI thread.
                        this.Invoke(new SimpleMethod(Updateview));
                    }
                    else
                    {
                        this.Updateview();
                    }

                    // From a foreign thread, the rest is queued as UpdateSelection with the
                    // snapshot of the old selection, and the method returns without reapplying the
                    // filter itself.
                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(new UpdateSelectionDelegate(UpdateSelection), new object[] { oldSelection });
                        return;
                    }
                    if (m_bFilterByGroup)
                        this.FilterbyGroup();
                }
            }
            catch (Exception eh)
            {
                Trace.WriteLine(eh.ToString(), "2.LOGSEV");
            }
        }

        private void UpdateSelection(List<Node> selNodes)
        {
        }

        /// <summary>
        /// Handles a deselect made with exactly Ctrl or Shift held on the focused node, and also
        /// deselects the nodes whose state depends on it. For a document its folder and batch are
        /// deselected; for a folder its documents and its batch; for a batch all its folders and
        /// documents. Deselect raises this event again, and the inAfterDeselect flag stops that
        /// recursion.
        /// </summary>
        public void m_treeControl_AfterDeselect(object sender, Crownwood.DotNetMagic.Controls.NodeEventArgs e)
        {
            // Deselects made by DeselectAllNodes and by this method itself are ignored.
            if (this.inDeselectAllNodes || this.inAfterDeselect)
                return;

            //react only on control- or shift+selection
            Keys modifier;
            modifier = Control.ModifierKeys;
            // Any other modifier combination, including none, is ignored.
            if (modifier != Keys.Control &&
                modifier != Keys.Shift)
                return;

            if (e == null)
            {
                return;
            }
            Node treeNode = e.Node;
            if (treeNode == null) //for Dragging
                return;

            //only last selected node will be deselected
            if (this.m_treeControl.FocusNode == null)
                return;
            // Only the focused node counts as the one the user just deselected.
            if (this.m_treeControl.FocusNode != treeNode)
                return;

            this.inAfterDeselect = true;

            try
            {
                Node folderNode = null;
                Node batchNode = null;
                if ((NodeType)treeNode.Tag == NodeType.DocumentType)
                {
                    folderNode = treeNode.Parent;
                    batchNode = folderNode.Parent;
                }
                else if ((NodeType)treeNode.Tag == NodeType.FolderType)
                {//deselect all suitable folder nodes, because they convert in none nodes
                    batchNode = treeNode.Parent;
                    foreach (Node lnode in treeNode.Nodes)
                    {
                        if (lnode.IsSelected)
                            lnode.Deselect();
                    }
                }
                else if ((NodeType)treeNode.Tag == NodeType.BatchType)
                {//deselect all suitable folder nodes, because they convert in none nodes
                    foreach (Node folder in treeNode.Nodes)
                    {
                        if (folder.IsSelected)
                            folder.Deselect();

                        foreach (Node document in folder.Nodes)
                        {
                            if (document.IsSelected)
                                document.Deselect();
                        }
                    }
                }

                if (folderNode != null && folderNode.IsSelected)
                    folderNode.Deselect();

                if (batchNode != null && batchNode.IsSelected)
                    batchNode.Deselect();
            }
            finally
            {
                this.inAfterDeselect = false;
            }
        }

        /// <summary>
        /// Pushes the tree selection into documentSelection. Selected nodes are turned into
        /// documents with GetCorrespondingDocuments and replace the selection, the last selected
        /// node is restored, and the first page of the first selected document gets the focus.
        /// Changes made by SetSelection or FilterbyGroup are ignored, and inAfterSelectChanged
        /// tells SetSelection that it runs inside this handler.
        /// </summary>
        public void m_treeControl_AfterSelectChanged(object sender, EventArgs e)
        {
            if (this.inFunctionSetSelection || this.inFilterByGroup)
                return;

            try
            {
                this.inAfterSelectChanged = true;

                ArrayList selColl = new ArrayList();

                //treat documents and folder with the same name (folders are converted to none by drag and drop); documents select on
                Node lastSelectedNode = this.m_treeControl.LastSelectedNode;
                Node focusNode = this.m_treeControl.FocusNode;

                bool lastNodeIsDocument = false;
                bool focusNodeIsDocument = false;
                bool lastNodeIsFolder = false;
                bool focusNodeIsFolder = false;

                // With Shift and several nodes selected, the folder and batch above the anchor and
                // the focus node are highlighted by range selection; the flags below keep those
                // parents from adding all their documents.
                if (Control.ModifierKeys == Keys.Shift && m_treeControl.SelectedNodes.Count > 1)//don't add files!
                {
                    if (lastSelectedNode != null && (NodeType)lastSelectedNode.Tag == NodeType.DocumentType)
                        lastNodeIsDocument = true;
                    if (focusNode != null && (NodeType)focusNode.Tag == NodeType.DocumentType)
                        focusNodeIsDocument = true;

                    if (lastSelectedNode != null && (NodeType)lastSelectedNode.Tag == NodeType.FolderType)
                        lastNodeIsFolder = true;
                    if (focusNode != null && (NodeType)focusNode.Tag == NodeType.FolderType)
                        focusNodeIsFolder = true;
                }

                List<Node> selectedNodes4doc = new List<Node>();
                foreach (Node l_node in m_treeControl.SelectedNodes)
                {
                    // Document nodes always count; a batch or folder node counts unless it is the
                    // parent or grandparent of a document, or the parent of a folder, at the
                    // anchor or the focus.
                    if ((NodeType)l_node.Tag == NodeType.DocumentType ||
                        //Document selection from folder (hightlighted but not to add)
                        ((!lastNodeIsDocument || (l_node != lastSelectedNode.Parent && l_node != lastSelectedNode.Parent.Parent)) &&
                         (!focusNodeIsDocument || (l_node != focusNode.Parent && l_node != focusNode.Parent.Parent)) &&
                        //Folder selection from batch (highlighted but not to add)
                         (!lastNodeIsFolder || l_node != lastSelectedNode.Parent) &&
                         (!focusNodeIsFolder || l_node != focusNode.Parent)))

                        selectedNodes4doc.Add(l_node);
                }
                GetCorrespondingDocuments(selectedNodes4doc, ref selColl);

                // A held mouse button marks a user click, so the else branch below applies the
                // selection.
                if (Control.MouseButtons == MouseButtons.Right ||
                    Control.MouseButtons == MouseButtons.Left)
                {
                    m_bCreated = true;
                }

                //on mouse over or view update deselect doc-selection
                if (!m_bCreated)
                {
                    if (m_treeControl.SelectedNode != null)
                        m_treeControl.SelectedNode.Deselect();
                    m_bCreated = true;
                }
                else
                {
                    string lastNodeFullPath = null;
                    if (lastSelectedNode != null)
                        lastNodeFullPath = lastSelectedNode.FullPath;

                    // The full path is read before ReplaceSelection, so the anchor can still be
                    // found by path if its node object changed.
                    this.documentSelection.ReplaceSelection(selColl);

                    this.RestoreLastSelectedNode(lastSelectedNode, lastNodeFullPath);
                    using (new StockReadLock(this.documentSelection.PersistentStock))
                    {
                        if (this.documentSelection.Count > 0)
                        {
                            // Focuses the first page of the first selected document; documents
                            // without pages never enter the selection, so PageAt(0) has a page.
                            this.documentSelection.SetFocus(this.documentSelection[0], this.documentSelection[0].PageAt(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                this.inAfterSelectChanged = false;
            }
        }

        /// <summary>
        /// Makes the previous anchor the tree's last selected node again, found by identity or
        /// otherwise by full path among the selected nodes, and only if NodeCanBeSelected accepts
        /// it.
        /// </summary>
        private void RestoreLastSelectedNode(Node lastNode, string lastNodeFullPath)
        {
            if (lastNode != null)
            {
                Node lastNodeCandidate = null;
                if (this.m_treeControl.SelectedNodes.Contains(lastNode))
                    lastNodeCandidate = lastNode;
                else if (lastNodeFullPath != null)
                {
                    //(problem on some clicks) last selected tree node is corrupted although the selection is restored
                    foreach (Node selTreeNode in this.m_treeControl.SelectedNodes)
                    {
                        if (selTreeNode.FullPath == lastNodeFullPath)
                        {
                            lastNodeCandidate = selTreeNode;
                            break;
                        }
                    }
                }

                if (lastNodeCandidate != null && this.NodeCanBeSelected(lastNodeCandidate))
                {
                    m_treeControl.LastSelectedNode = lastNodeCandidate;
                }
            }
        }

        /// <summary>
        /// Nodes inside a collapsed parent could not be selected, so after an expand the tree
        /// selection is rebuilt from the documents.
        /// </summary>
        public void m_treeControl_AfterExpand(object sender, EventArgs e)
        {
            if (this.documentSelection != null)
            {
                List<Node> nodes2select = new List<Node>();
                GetCorrespondingNodes(ref nodes2select);
                SetSelection(nodes2select);
            }
        }

        /// <summary>
        /// Turns tree nodes into documents with their pages. A document is taken when its batch is
        /// a selected batch, else when its batch and folder equal a selected folder with its batch,
        /// else when its 1-based position is a selected document number. Example: selecting batch
        /// "A" and node number 5 yields every document of "A" plus the fifth document.
        /// AddDocWithPagesToSelection leaves out documents hidden by the filter and documents
        /// without pages.
        /// </summary>
        internal void GetCorrespondingDocuments(List<Node> selectedNodes, ref ArrayList docSel)
        {
            List<string> batchNames = new List<string>();
            Dictionary<string, KeyValuePair<string, string>> folders = new Dictionary<string, KeyValuePair<string, string>>();
            Dictionary<int, bool> documentIndices = new Dictionary<int, bool>();
            this.CreateNodeLists(selectedNodes, ref batchNames, ref folders, ref documentIndices);

            using (new StockReadLock(this.documentSelection.PersistentStock))
            {
                int docIndex = 0;
                IDocument[] docs = this.documentSelection.Stock.Documents;
                foreach (IDocument doc in docs)
                {
                    docIndex++;
                    bool docAddedToSelection = false;
                    //check if document in batch list
                    string batch = doc.ScanBatch;
                    foreach (string batchname in batchNames)
                    {
                        if (batch == batchname)
                        {
                            this.AddDocWithPagesToSelection(docSel, doc);
                            docAddedToSelection = true;
                            break;
                        }
                    }

                    if (!docAddedToSelection)
                    {
                        //else check if document is in folders list
                        string folder = doc.ScanFolder;
                        foreach (KeyValuePair<string, KeyValuePair<string, string>> folderNode in folders)
                        {
                            if (batch == folderNode.Value.Key)
                            {
                                if (folder == folderNode.Value.Value)
                                {
                                    this.AddDocWithPagesToSelection(docSel, doc);
                                    docAddedToSelection = true;
                                    break;
                                }
                            }
                        }

                        if (!docAddedToSelection)
                        {
                            if (documentIndices.ContainsKey(docIndex))
                                //is document in index collection
                                this.AddDocWithPagesToSelection(docSel, doc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the nodes into batch names, folder entries keyed by full path holding the batch
        /// and folder names, and document numbers. The none caption becomes an empty string, so it
        /// matches documents with an empty batch or folder. A folder whose parent is a NoneType
        /// node contributes nothing.
        /// </summary>
        internal void CreateNodeLists(List<Node> selectedNodes, ref List<string> batchNames,
             ref Dictionary<string, KeyValuePair<string, string>> folders, ref Dictionary<int, bool> documentIndices)
        {
            foreach (Node node in selectedNodes)
            {
                string nodeName = node.Text;
                if (nodeName == noneString)
                    nodeName = string.Empty; //empty strings are searched

                //a batch node was selected
                if ((NodeType)node.Tag == NodeType.BatchType)
                {
                    batchNames.Add(nodeName);
                }
                //a folder in a batch was selected
                else if ((NodeType)node.Tag == NodeType.FolderType)
                {
                    Node parentNode = node.Parent;
                    if (parentNode != null && (NodeType)parentNode.Tag == NodeType.BatchType)
                    {
                        string parentBatchName = parentNode.Text;
                        if (parentBatchName == noneString)
                            parentBatchName = string.Empty;
                        folders.Add(node.FullPath, new KeyValuePair<string, string>(parentBatchName, nodeName));
                    }
                }
                else if ((NodeType)node.Tag == NodeType.DocumentType)
                {
                    string nodeNumber = node.Text.Substring(ViewWindowTree.docNumberOffset);
                    int iDocIndex = int.Parse(nodeNumber);
                    documentIndices.Add(iDocIndex, true);
                }
            }
        }

        /// <summary>
        /// Adds the document with all its pages, unless the group filter hides it or it has no
        /// pages.
        /// </summary>
        private void AddDocWithPagesToSelection(ArrayList docSel, IDocument document)
        {
            if (DocIsFiltered(document))
                return;

            ArrayList pages = new ArrayList();
            foreach (IPage page in document.Pages)
            {
                pages.Add(page);
            }
            if (pages.Count != 0)
                docSel.Add(new DocWithPages(document, pages));
        }

        /// <summary>
        /// Raises the archive event for the current selection; exceptions from the handler are
        /// traced and swallowed.
        /// </summary>
        private void archiveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.archive_onClick.Invoke(sender, e);
            }
            catch (Exception eh)
            {
                Trace.WriteLine(eh.ToString());
            }
        }

        /// <summary>
        /// Opens the rename dialog for the selected node under a write lock and, on OK, renames the
        /// batch or folder of the selected documents. The tree is refilled after the lock is
        /// released, then the undo menu is refreshed if the stock supports undo.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (new StockWriteLock(this.documentSelection.PersistentStock))
            {
                IDocument[] docColl = this.documentSelection.PersistentStock.Stock.Documents;

                //check whether a node in batch or in folder level was selected
                bool itIsBatch = false;
                // The dialog is told whether a batch is being renamed; any other node type is
                // treated as a folder.
                if ((NodeType)m_treeControl.SelectedNode.Tag == NodeType.BatchType)
                    itIsBatch = true;

                EditNodeDlg edDialog = new EditNodeDlg(m_treeControl.SelectedNode.Text, m_treeControl.SelectedNode.FullPath,
                                    itIsBatch, this, this.documentSelection.PersistentStock.Stock.DocumentCount, this.batchSettings.ScanBatches,
                                    this.folderSettings.ScanFolders, docColl);
                edDialog.ShowDialog();
                if (edDialog.DialogResult == DialogResult.OK)
                {
                    if ((NodeType)m_treeControl.SelectedNode.Tag == NodeType.BatchType)
                    {
                        UpdateDocAttributes(NodeType.BatchType);
                    }
                    else if ((NodeType)m_treeControl.SelectedNode.Tag == NodeType.FolderType)
                    {
                        UpdateDocAttributes(NodeType.FolderType);
                    }
                    else if ((NodeType)m_treeControl.SelectedNode.Tag == NodeType.NoneType)
                    {
                        // A NoneType node with a parent is a folder placeholder, one without a
                        // parent is a batch placeholder.
                        if (m_treeControl.SelectedNode.Parent != null)
                            UpdateDocAttributes(NodeType.FolderType);
                        else
                            UpdateDocAttributes(NodeType.BatchType);
                    }
                }
            }
            //refresh treeview and selection
            this.FillTreeView(this.documentSelection);
            try
            {
                //Update the undo/redo menu        
                IUndoable undoRef = this.documentSelection.PersistentStock as IUndoable;
                if (undoRef != null && undoRef.UndoEnabled)
                {
                    CommandsDispatcher.Instance.UpdateUndoMenu();
                }
            }
            catch
            {   /*Nothing*/
            }
        }

        /// <summary>
        /// Writes m_nodeName into the batch or folder of every document in documentSelection, which
        /// after a tree click holds the documents gathered from the selected nodes. The none
        /// caption clears the property and marks the selected node as NoneType.
        /// DocumentPropertyChanged is called on the selection in both cases.
        /// </summary>
        public void UpdateDocAttributes(NodeType type)
        {
            //set the empty string for none nodes
            if (m_nodeName == noneString)
            {
                foreach (IDocument doc in this.documentSelection)
                {
                    if (type == NodeType.BatchType)
                        doc.ScanBatch = string.Empty;
                    else if (type == NodeType.FolderType)
                        doc.ScanFolder = string.Empty;
                }
                m_treeControl.SelectedNode.Tag = NodeType.NoneType;
                m_treeControl.SelectedNode.Key = noneString;
            }
            else
            {
                foreach (IDocument doc in this.documentSelection)
                {
                    if (type == NodeType.BatchType)
                        doc.ScanBatch = m_nodeName;
                    else if (type == NodeType.FolderType)
                        doc.ScanFolder = m_nodeName;
                }
            }
            this.documentSelection.DocumentPropertyChanged();
        }

        /// <summary>
        /// On a right click both context entries are disabled first and re-enabled only when the
        /// menu is allowed and a node is selected. Items[0] is archive and Items[1] is rename, in
        /// the order the designer adds them.
        /// </summary>
        private void m_treeControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            //disable context menu fields per default
            this.contextMenuStrip.Items[0].Enabled = false;
            this.contextMenuStrip.Items[1].Enabled = false;

            if (!this.m_bEnablemenu)
                return;

            if (m_treeControl.SelectedNode == null)
                return;

            //evaluate context menu fields
            this.EnableContextArchive();
            this.EnableContextRenameByPosition(e);
        }
        /// <summary>
        /// The archive entry is enabled only while a handler is attached to archive_onClick.
        /// </summary>
        private void EnableContextArchive()
        {
            if (this.archive_onClick == null)
            {
                this.contextMenuStrip.Items[0].Enabled = false;
                return;
            }
            else
                this.contextMenuStrip.Items[0].Enabled = true;
        }
        /// <summary>
        /// Rename needs one target: it is enabled when exactly one batch or folder is selected, or
        /// when several are selected and the right click hit one of the selected batch or folder
        /// nodes.
        /// </summary>
        private void EnableContextRenameByPosition(MouseEventArgs e)
        {
            this.contextMenuStrip.Items[1].Enabled = false;
            //check whether a node in batch ln folder level was selected
            SelectedNodeCollection selNodes = m_treeControl.SelectedNodes;
            int iSelectedBF = 0;
            foreach (Node selNode in selNodes)
            {
                if ((NodeType)selNode.Tag == NodeType.FolderType ||
                     (NodeType)selNode.Tag == NodeType.BatchType)
                {
                    iSelectedBF++;
                }
            }
            if (iSelectedBF == 1)
            {
                contextMenuStrip.Items[1].Enabled = true;
            }
            else if (iSelectedBF > 1)
            {
                Node treeNode = m_treeControl.GetNodeAt(e.X, e.Y);
                if (treeNode != null && treeNode.IsSelected)
                {
                    if ((NodeType)treeNode.Tag == NodeType.FolderType ||
                        (NodeType)treeNode.Tag == NodeType.BatchType)
                        contextMenuStrip.Items[1].Enabled = true;
                }
            }
        }

        /// <summary>
        /// Shows the hovered menu entry's text through the status bar callback; leaving clears it.
        /// </summary>
        private void mnu_MouseEnter(object sender, EventArgs e)
        {
            if (m_textChange != null)
            {
                ToolStripMenuItem menu = sender as ToolStripMenuItem;
                if (menu != null)
                {
                    m_textChange(menu.Text);
                }
            }
        }
        private void mnu_MouseLeave(object sender, EventArgs e)
        {
            if (m_textChange != null)
            {
                m_textChange(String.Empty);
            }
        }

        /// <summary>
        /// Makes the drop-down list as wide as the combo itself.
        /// </summary>
        private void comboFilterGroup_DropDown(object sender, EventArgs e)
        {
            comboFilterGroup.DropDownWidth = comboFilterGroup.Width;
        }

        /// <summary>
        /// Selects every stock document that the group filter lets through, so while filtering this
        /// is the chosen group, and raises the archive event for it. With no such document nothing
        /// happens. The button is enabled only while filtering is on.
        /// </summary>
        private void btArchiveGroup_Click(object sender, EventArgs e)
        {
            try
            {
                //set selection before use of archival context menu
                ArrayList selColl = new ArrayList();
                using (new StockReadLock(this.documentSelection.PersistentStock))
                {
                    IDocument[] docs = this.documentSelection.Stock.Documents;
                    foreach (IDocument doc in docs)
                    {
                        AddDocWithPagesToSelection(selColl, doc);
                    }
                }
                if (selColl.Count == 0)
                {
                    Trace.WriteLine("Archive group from context menu: no documents in group", "6.LOGSEV");
                    return;
                }
                this.documentSelection.ReplaceSelection(selColl);

                //archive
                this.archive_onClick.Invoke(sender, e);
            }
            catch (Exception eh)
            {
                Trace.WriteLine(eh.ToString());
            }
        }

        #region Clean up
        #region IDisposable Member
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Detaches every handler attached in CreateViewWindowTree except archive_onClick,
            // which is left as it is.
            if( disposing )
            {
                if (m_treeControl != null)
                {
                    m_treeControl.AfterDeselect -= new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.m_treeControl_AfterDeselect);
                    m_treeControl.AfterSelectionChanged -= new System.EventHandler(this.m_treeControl_AfterSelectChanged);
                    m_treeControl.AfterExpand -= new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.m_treeControl_AfterExpand);
                    m_treeControl.NodeDragDrop -= new Crownwood.DotNetMagic.Controls.NodeDragDropEventHandler(this.m_treeControl_NodeDragDrop);
                    m_treeControl.PreviewKeyDown -= new PreviewKeyDownEventHandler(m_treeControl_KeyDown);
                    m_treeControl.MouseDown -= new MouseEventHandler(m_treeControl_MouseDown);
                }

                if (components != null) 
                {
                    components.Dispose();
                }
                
                if (this.documentSelection != null)
                {
                    this.documentSelection.SelectionChange  -= new SelectionChangeEventHandler(this.documentSelection_SelectionChange);
                    this.documentSelection.DocPropertyChange -= new DocPropertyChangeEventhandler(this.documentSelection_DocPropertyChange);
                    this.documentSelection.PersistentStock.StockChange -= new StockChangeEventHandler(this.PersistentStock_StockChange);
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        internal TreeControl m_treeControl;
        private System.Windows.Forms.ComboBox comboFilterGroup;
        private System.Windows.Forms.CheckBox cbFilterGroup;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem archiveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.Button btArchiveGroup;

        /// <summary>
        /// Builds the child controls. The drag enter, over and leave handlers are attached here,
        /// the selection and drop handlers in CreateViewWindowTree; positions and texts come from
        /// the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ViewWindowTree));
            this.m_treeControl = new Crownwood.DotNetMagic.Controls.TreeControl();
            this.comboFilterGroup = new System.Windows.Forms.ComboBox();
            this.cbFilterGroup = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.archiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btArchiveGroup = new System.Windows.Forms.Button();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_treeControl
            // 
            this.m_treeControl.AllowDrop = true;
            resources.ApplyResources(this.m_treeControl, "m_treeControl");
            this.m_treeControl.ExpandOnDragHover = false;
            this.m_treeControl.FocusNode = null;
            this.m_treeControl.HotBackColor = System.Drawing.Color.Empty;
            this.m_treeControl.HotForeColor = System.Drawing.Color.Empty;
            this.m_treeControl.Name = "m_treeControl";
            this.m_treeControl.SelectedNode = null;
            this.m_treeControl.SelectedNoFocusBackColor = System.Drawing.SystemColors.Highlight;
            this.m_treeControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.m_treeControl.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
            this.m_treeControl.DragLeave += new System.EventHandler(this.OnDragLeave);
            this.m_treeControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            // 
            // comboFilterGroup
            // 
            resources.ApplyResources(this.comboFilterGroup, "comboFilterGroup");
            this.comboFilterGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFilterGroup.DropDownWidth = 186;
            this.comboFilterGroup.FormattingEnabled = true;
            this.comboFilterGroup.Name = "comboFilterGroup";
            this.comboFilterGroup.Sorted = true;
            this.comboFilterGroup.DropDown += new System.EventHandler(this.comboFilterGroup_DropDown);
            this.comboFilterGroup.SelectedIndexChanged += new System.EventHandler(this.comboFilterGroup_SelectedIndexChanged);
            // 
            // cbFilterGroup
            // 
            resources.ApplyResources(this.cbFilterGroup, "cbFilterGroup");
            this.cbFilterGroup.Name = "cbFilterGroup";
            this.cbFilterGroup.UseVisualStyleBackColor = true;
            this.cbFilterGroup.CheckedChanged += new System.EventHandler(this.cbFilterGroup_CheckedChanged);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.archiveToolStripMenuItem,
            this.renameToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // archiveToolStripMenuItem
            // 
            this.archiveToolStripMenuItem.Name = "archiveToolStripMenuItem";
            resources.ApplyResources(this.archiveToolStripMenuItem, "archiveToolStripMenuItem");
            this.archiveToolStripMenuItem.Click += new System.EventHandler(this.archiveToolStripMenuItem_Click);
            this.archiveToolStripMenuItem.MouseEnter += new System.EventHandler(this.mnu_MouseEnter);
            this.archiveToolStripMenuItem.MouseLeave += new System.EventHandler(this.mnu_MouseLeave);
            // 
            // renameToolStripMenuItem
            // 
            resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            this.renameToolStripMenuItem.MouseEnter += new System.EventHandler(this.mnu_MouseEnter);
            this.renameToolStripMenuItem.MouseLeave += new System.EventHandler(this.mnu_MouseLeave);
            // 
            // btArchiveGroup
            // 
            resources.ApplyResources(this.btArchiveGroup, "btArchiveGroup");
            this.btArchiveGroup.Name = "btArchiveGroup";
            this.btArchiveGroup.UseVisualStyleBackColor = true;
            this.btArchiveGroup.Click += new System.EventHandler(this.btArchiveGroup_Click);
            // 
            // ViewWindowTree
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.comboFilterGroup);
            this.Controls.Add(this.btArchiveGroup);
            this.Controls.Add(this.cbFilterGroup);
            this.Controls.Add(this.m_treeControl);
            this.Name = "ViewWindowTree";
            resources.ApplyResources(this, "$this");
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion

        #region inner classes
        /// <summary>
        /// Orders batch and folder names numerically when both parse as integers, otherwise by
        /// String.Compare; for folder and batch pairs only the folder name is compared.
        /// </summary>
        internal class NodeComparer : IComparer<String>, IComparer<KeyValuePair<string,string>>
        {
            int IComparer<String>.Compare(String x, String y)
            {
                String infox = x;
                String infoy = y;
                return StringCompare(infox, infoy);
            }
            int IComparer<KeyValuePair<string, string>>.Compare(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
            {
                String infox = x.Key;
                String infoy = y.Key;
                return StringCompare(infox, infoy);
            }

            /// <summary>
            /// Example: "9" and "10" compare as the numbers 9 and 10, so "9" comes first; "A" and
            /// "10" fall back to String.Compare.
            /// </summary>
            internal static int StringCompare(string infox, string infoy)
            {
                //check numeric looking strings
                int intx;
                int inty = -1;
                if (int.TryParse(infox, out intx) && int.TryParse(infoy, out inty))
                {
                    if (intx < inty)
                        return -1;
                    else if (intx > inty)
                        return 1;
                    return 0;
                }
                return String.Compare(infox, infoy);
            }
        }

        /// <summary>
        /// Used only by _sortOrder; DESC reverses the sorted batch and folder lists.
        /// </summary>
        private enum SortOrder : int
        {
            ASC = 0,
            DESC = 1,
            NONE = 2
        }

        /// <summary>
        /// Stored in each node's Tag. NoneType marks the placeholder batch or folder nodes that
        /// CreateTreeNode creates when a parent is missing or not given.
        /// </summary>
        public enum NodeType : int
        {
            BatchType = 0,
            FolderType = 1,
            DocumentType = 2,
            NoneType = 3
        }
        #endregion

        /// <summary>
        /// Marks DeselectAllNodes in progress for m_treeControl_AfterDeselect.
        /// </summary>
        private bool inDeselectAllNodes = false;
        /// <summary>
        /// The node currently highlighted during a drag.
        /// </summary>
        private Crownwood.DotNetMagic.Controls.Node hoveredDropNode = null;
        private bool inFilterByGroup = false;
        private bool inFillTreeView = false;

        /// <summary>
        /// Read when the batch and folder lists are sorted; it starts as ASC.
        /// </summary>
        private SortOrder _sortOrder = SortOrder.ASC;
        //parameter settings: general selection process and avoid double deselection with post processing
        private bool inFunctionSetSelection = false;

        /// <summary>
        /// Reentrancy flags for m_treeControl_AfterDeselect and m_treeControl_AfterSelectChanged.
        /// </summary>
        private bool inAfterDeselect = false;
        private bool inAfterSelectChanged = false;

        //id of context menu items
        private const int contextMenuArchiveId = 0;
        private const int contextMenuRenameId = 1;

        //Delegates for function calls
        private delegate void SelectionChangeHandler(object sel);
        /// <summary>
        /// Delegate types for the Invoke and BeginInvoke calls that move work onto the UI thread.
        /// </summary>
        private delegate void SimpleMethod();
        private delegate void UpdateSelectionDelegate(List<Node> selNodes);
        private delegate bool UpdateTreeView(IDocumentSelection docSelection);
    }
}
