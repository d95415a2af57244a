/*
 * Hosts a tree of tabbed view panes plus at most one dockable content window, builds both from a
 * configuration node, and writes them back on Save. The constructor wraps the tabbed groups in a
 * docking manager. It first converts older layouts, which keep the window-page view as an ordinary
 * leaf, into a separate "DockingWindows" node (CheckViewType, Convert2DockingWindows). It then
 * rebuilds nested sequences and leaves recursively (ReadSequence, ReadLeaf) and finally creates
 * the docked content (ReadDockingWindows, CreateViewWindow). Save reverses this through
 * SaveSequence, SaveNode, SaveLeaf and SaveDockingWindows. m_content is created from config, from
 * a menu click or from a thumbnail double-click and is set back to null when removed, so most
 * members test it first; menu items tagged with view IDs toggle views and show their presence as a
 * check mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Nordaza.Scan.View
{
	/// <summary>
	///		a Dock Frame contains a docking window, with a set view 
	/// </summary>
	[ViewInfo("Dock Frame")]
	public class ViewDockingWindows : System.Windows.Forms.UserControl, IViewWindow, IViewTabInfo, IViewScaleLockInfo
	{
		#region Fields
		
		/// <summary>
		/// Type name of the view hosted by the docking manager rather than in a tab. It serves as
		/// the menu tag, the content UniqueName and the text CreateViewWindow looks for inside
		/// saved layout XML.
		/// </summary>
		private const string viewWindowName = "Nordaza.Scan.View.ViewWindowPage";
		private System.ComponentModel.Container components;
		/// <summary>
		/// Display, floating and auto-hide size given to a newly created docked content, 300 by 300
		/// pixels.
		/// </summary>
		private Size viewDefaultSize = new Size(300,300);
		/// <summary>
		/// Tree of sequences and leaves holding tabbed views; it is the docking manager's inner
		/// control, so docked content is arranged around it.
		/// </summary>
		private TabbedGroups m_tabbedGroups;
		private DockingManager m_dockingManager;
		/// <summary>
		/// The single docked content made from viewWindowName, or null when absent; every path that
		/// removes it disposes its control and clears this field.
		/// </summary>
		private Content m_content;
		private IConfigNode m_initconfig;
		/// <summary>
		/// Menu whose drop-down items are matched by text against tab titles and the docked view
		/// name to set or clear check marks; it is assigned from outside through viewMenu and is
		/// read without a null test.
		/// </summary>
		private ToolStripMenuItem m_ViewMenuItem;
		private IViewManager m_manager;
		/// <summary>
		/// Parameters handed to views created after construction, from menu clicks and thumbnail
		/// double-clicks.
		/// </summary>
		private ViewInitParams m_initParams = null;
		/// <summary>
		/// When true, tab closing is cancelled, layout and resize bars are locked, and view menu
		/// items are disabled.
		/// </summary>
		private bool m_lockGUI = false;

        #endregion

        #region Constructor

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="initParams">inits the parameters <see cref="ViewInitParams"/>.</param>
		/// <param name="config">configuration<see cref="IConfigNode"/> of the view.</param>
		/// <param name="manager">Instance of the interface used to create the view windows <see cref="IViewManager"/>.</param>
		public ViewDockingWindows( ViewInitParams initParams, IConfigNode config, IViewManager manager )
		{
            m_manager = manager;
			m_initParams = initParams;
			m_initconfig = config;
			// InitializeComponent creates m_tabbedGroups, which must exist before the docking
			// manager below takes it as InnerControl.
			InitializeComponent();
			// Create the DockingManager, we are using the single
			// ControlContainer mode and we also need to specify the outer
			// container
			this.m_dockingManager = new Crownwood.DotNetMagic.Docking.DockingManager(this, VisualStyle.IDE);
			this.m_dockingManager.AutoResize = false;
			// Specify the 'inner' control to dock around
			this.m_dockingManager.InnerControl = m_tabbedGroups;	
			// clear everything
			m_tabbedGroups.RootSequence.Clear ();
			// When the root has no Direction value, GetString raises MissingValueException and the
			// root keeps its current direction.
			try
			{
				// read layout direction
				m_tabbedGroups.RootDirection = config.GetString ("Direction") == "Horizontal" ? LayoutDirection.Horizontal : LayoutDirection.Vertical;
			}
			catch ( MissingValueException ) 
			{
				// ignore
			}
			// Order matters: CheckViewType may delete the window-page leaf from the config and add
			// a "DockingWindows" node, so ReadSequence sees the converted layout and
			// ReadDockingWindows finds the node just added.
			CheckViewType (initParams, config, manager, m_tabbedGroups.RootSequence);
			ReadSequence (initParams, config, manager, m_tabbedGroups.RootSequence);
            ReadDockingWindows(initParams, config, manager);
		}
        #endregion

        /// <summary>
        /// Reads the docking windows that present.
        /// </summary>
        /// <param name="initParams">The initialize parameters.</param>
        /// <param name="node">The node.</param>
        /// <param name="manager">The manager.</param>
        /// <returns></returns>
        private bool ReadDockingWindows(ViewInitParams initParams, IConfigNode node, IViewManager manager)
        {
            // Finds a "DockingWindows" subnode with a non-empty ViewType, takes the ViewWindowPage
            // string of its WindowConfiguration (empty if that value is absent) and passes both to
            // CreateViewWindow. Returns that result, false when no such node exists, and false
            // after tracing any exception.
            try
            {
                string[] nodeNames = node.GetSubNodeNames () ;
                bool bIsViewPresent = false;
                for (int i = 0; i < nodeNames.Length; i++)
                {
                    if (nodeNames[i] == "DockingWindows")
                    {
                        IConfigNode SubNode = node.GetSubNode("DockingWindows");
                        if(SubNode != null)
                        {
                            // A converted layout has ViewType set to viewWindowName and an empty
                            // ViewWindowPage, so CreateViewWindow receives "" and takes its
                            // docked-bottom default path.
                            if (SubNode.GetString("ViewType") != "")
                            {
                                IConfigNode childNode = SubNode.GetSubNode("WindowConfiguration");
                                string[] body = childNode.GetValueNames();
                                string strwindow = "";
                                // Value names are checked first because GetString on an absent
                                // value raises MissingValueException, as the constructor's catch
                                // shows; an absent value leaves strwindow empty.
                                for (int j = 0; j < body.Length; j++)
                                {
                                    if (body[j] == "ViewWindowPage")
                                    {
                                        strwindow = childNode.GetString("ViewWindowPage");
                                        break;
                                    }
                                }
                                bIsViewPresent = CreateViewWindow(initParams, childNode, strwindow);
                            }
                        }
                    }
                }
                return bIsViewPresent;
            }
            catch (Exception tr)
            {
                Trace.WriteLine(tr, "2.LOGSEV");
                return false;
            }
        }
		/// <summary>
		/// Rebuilds one TabGroupSequence from child nodes named "Sequence0", "Sequence1" and
		/// onward. Each child becomes a nested sequence, filled by recursion, or a leaf, filled by
		/// ReadLeaf. Spaces are applied only after all children exist. An exception anywhere is
		/// traced and ends the reading of this sequence, leaving groups already built in place.
		/// </summary>
		private void ReadSequence( ViewInitParams initParams, IConfigNode node, IViewManager manager, TabGroupSequence sequence )
		{
			try
			{

			string [] childNodes = node.GetSubNodeNames();
			int childCount = 0;
			while ( Array.IndexOf(childNodes, "Sequence" + childCount.ToString()) >= 0 ) ++childCount;
			String space;
			decimal [] spaces = new decimal[childCount];
			TabGroupBase [] groups = new TabGroupBase[childCount];
			for ( int i = 0; i < childCount; ++i )
			{
				IConfigNode subNode = node.GetSubNode ("Sequence" + i.ToString());
				space = subNode.GetString ("Space");
                // Space is cut to six characters before parsing, so "33.333333" is read as 33.333.
                if (space.Length > 6)
                {
                    space = space.Substring(0, 6);
                }
                spaces[i] = Convert.ToDecimal(space, CultureInfo.InvariantCulture);
                // A value above 100 is replaced by its first two characters and written back, so
                // "250" becomes 25 and is stored as "25".
                if (spaces[i] > 100)
                {
                    spaces[i] = Convert.ToDecimal(space.Substring(0, 2));
                    subNode.SetString("Space", spaces[i].ToString());
                }

				switch ( subNode.GetString ("Type") )
				{
					case "Sequence":
						LayoutDirection direction;
						if ( subNode.GetString ("Direction") == "Horizontal" ) direction = LayoutDirection.Horizontal;
							else direction = LayoutDirection.Vertical;
						TabGroupSequence newSeq;
						// Inserting at i when the sequence already holds that many groups keeps
						// the new group at position i; otherwise it is appended at the end.
						if ( sequence.Count > i ) 
							newSeq = sequence.InsertNewSequence ( i, direction );
						else
							newSeq = sequence.AddNewSequence ( direction );
						groups[i] = newSeq;
						ReadSequence (initParams, subNode, manager, newSeq);
						break;
					case "Leaf":
						TabGroupLeaf newLeaf;
                        // If creating or filling the leaf fails, the message is shown to the user
                        // and groups[i] stays null.
                        try
                        {
                            if (sequence.Count > i)
                                newLeaf = sequence.InsertNewLeaf(i);
                            else
                                newLeaf = sequence.AddNewLeaf();
                            groups[i] = newLeaf;
                            ReadLeaf(initParams, subNode, manager, newLeaf);
                        }catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }




                        break;
					default:
						// Any Type other than Sequence or Leaf ends the read through the outer
						// catch, which only traces the message.
						throw new System.ApplicationException ("unknown pane type in layout");
				}
			}
			for ( int i = childCount ; i < sequence.Count ; ++i )
			{
				sequence.RemoveAt (i, true, true);
			}
            // Spaces are assigned last, once the sequence has its final children, so each group
            // gets the value parsed from its own node.
            try
            {
                for (int i = 0; i < childCount; ++i)
                {
                    groups[i].Space = spaces[i];
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            }
            catch ( Exception excp )
			{
                System.Diagnostics.Trace.WriteLine (excp.Message, "2.LOGSEV");
            }
		}

		/// <summary>
		/// Collects child names made of "Leaf" followed by digits, sorts the numbers and creates
		/// one tab per entry. Unlike ReadSequence, gaps are allowed, and "Leaf10" sorts after
		/// "Leaf2". Each view is created by the manager from the subnode's ViewType and ViewConfig
		/// and titled with the manager's name for that type.
		/// </summary>
		private void ReadLeaf( ViewInitParams initParams, IConfigNode node, IViewManager manager, TabGroupLeaf leaf )
		{
			string [] childNodes = node.GetSubNodeNames();
			int childCount = 0;
			List<int> leafIndices = new List<int>();
			foreach ( string childName in childNodes )
			{
				int leafIndex;
				// NumberStyles.None accepts digits only: "Leaf2" gives 2, while "Leafx", "Leaf-1"
				// and "Leaf 3" are skipped.
				if ( childName.StartsWith("Leaf") && int.TryParse(childName.Substring(4), NumberStyles.None, CultureInfo.InvariantCulture, out leafIndex) )
					leafIndices.Add(leafIndex);
			}
			leafIndices.Sort();
			childCount = leafIndices.Count;
			for ( int i = 0; i < childCount; ++i )
			{
				IConfigNode subNode = node.GetSubNode ("Leaf" + leafIndices[i].ToString());
				string viewType = subNode.GetString ("ViewType");
				IViewWindow view = manager.CreateViewWindow (viewType, initParams, subNode.GetSubNode ("ViewConfig"));
                Control temp = view as Control;

                if (temp != null)
                {
                    // The control is created before it is added as a tab page.
                    temp.CreateControl();
                    leaf.TabPages.Add(new TabPage(manager.GetName(viewType), (Control)view));

                    // specific for thumbnails
                    if (viewType == "Nordaza.Scan.View.ViewWindowPageThumbnails")
                    {
                        temp.DoubleClick += new EventHandler(OnThumbnailDoubleClick);
                        temp.Disposed += new System.EventHandler((c, e) => { temp.DoubleClick -= new EventHandler(OnThumbnailDoubleClick); });
                    }
                }
                else
                {
                    // A view that is not a Control stops reading the remaining leaves of this
                    // node; tabs added so far stay.
                    System.Diagnostics.Trace.WriteLine("ViewDockingWindows.ReadLeaf_NullReferenceError: control variable valus is null.", "2.LOGSEV");
                    return;
                }
            }
		}
        /// <summary>
        /// Treats a config without a "DockingWindows" subnode as an older layout and converts it in
        /// place. The same node is passed as both current and root, so the new "DockingWindows"
        /// node is created at the top level, where ReadDockingWindows looks for it.
        /// </summary>
        private void CheckViewType(ViewInitParams initParams, IConfigNode node, IViewManager manager, TabGroupSequence sequence)
        {

            string[] nodeNames = node.GetSubNodeNames();
            string viewType = string.Empty;
            bool bNodeIsPresent = false;
            for (int i = 0; i < nodeNames.Length; i++)
            {
                if (nodeNames[i] == "DockingWindows")
                {
                    bNodeIsPresent = true;
                    break;
                }
            }
            if (!bNodeIsPresent)
            {
                Convert2DockingWindows(nodeNames, node, node);
            }
        }

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Handlers attached to the docking manager and tabbed groups are detached before those
			// objects are disposed; the tabbed groups and the docked content's control are
			// disposed even when disposing is false.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
				if ( this.m_dockingManager != null )
                {
                    m_dockingManager.ContentHiding -= new DockingManager.ContentHidingHandler(this.m_dockingManager_ContentHiding);
                    m_dockingManager.ContextMenu -= new DockingManager.ContextMenuHandler(m_dockingManager_ContextMenu);
					this.m_dockingManager.Dispose();
                }
			}
			if (this.m_tabbedGroups != null)
            {
                m_tabbedGroups.PageCloseRequest -= new TabbedGroups.PageCloseRequestHandler(m_tabbedGroups_PageCloseRequest);
                m_tabbedGroups.PageContextMenu -= new TabbedGroups.PageContextMenuHandler(this.m_tabbedGroups_PageContextMenu);
                this.m_tabbedGroups.Dispose();
            }
			if ( this.m_content != null && this.m_content.Control != null )
				this.m_content.Control.Dispose();
			base.Dispose( disposing );
		}
		#endregion

        /// <summary>
        /// Creates the tabbed groups. AtLeastOneLeaf keeps at least one leaf in the tree, the close
        /// request and context menu events are routed to this class, and the close menu text comes
        /// from StringTable.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewDockingWindows));
            this.m_tabbedGroups = new Crownwood.DotNetMagic.Controls.TabbedGroups();
            ((System.ComponentModel.ISupportInitialize)(this.m_tabbedGroups)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tabbedGroups
            // 
            this.m_tabbedGroups.AllowDrop = true;
            this.m_tabbedGroups.AtLeastOneLeaf = true;
            this.m_tabbedGroups.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_tabbedGroups, "m_tabbedGroups");
            this.m_tabbedGroups.Name = "m_tabbedGroups";
            this.m_tabbedGroups.ProminentLeaf = null;
            this.m_tabbedGroups.ResizeBarColor = System.Drawing.SystemColors.Control;
            this.m_tabbedGroups.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
            this.m_tabbedGroups.PageCloseRequest += new Crownwood.DotNetMagic.Controls.TabbedGroups.PageCloseRequestHandler(this.m_tabbedGroups_PageCloseRequest);
            this.m_tabbedGroups.PageContextMenu += new Crownwood.DotNetMagic.Controls.TabbedGroups.PageContextMenuHandler(this.m_tabbedGroups_PageContextMenu);
            this.m_tabbedGroups.CloseMenuText = StringTable.GetString ("Close");
            // 
            // ViewDockingWindows
            // 
            this.Controls.Add(this.m_tabbedGroups);
            this.Name = "ViewDockingWindows";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.m_tabbedGroups)).EndInit();
            this.ResumeLayout(false);
        }



        /// <summary>
        /// Craete the Leaf dockable custome windows and add them to the dockable window instance
        /// </summary>
        /// <param name="initParams">initparams<see cref="ViewInitParams"/>.</param>
        /// <param name="configNode">config node<see cref="IConfigNode"/>.</param>
        /// <param name="strXML">string XML<see cref="string"/>.</param>
        /// <returns></returns>
        public bool CreateViewWindow(ViewInitParams initParams, IConfigNode configNode, string strXML)
        {
            // Handles two cases. If strXML contains viewWindowName it is saved layout XML: the
            // view is created with configNode, added as content and positioned by loading that
            // XML. If strXML is empty, the view is created with an empty MemoryConfigNode and
            // docked at the bottom at the default size. Any other string returns false without
            // creating anything, and exceptions are traced and return false.
            try
            {
                // BUG2241 : Parsing of the configuration of dock frame works in both old and new scenario.
                if (strXML.Contains(viewWindowName))
                {
                    IViewWindow view = m_manager.CreateViewWindow(viewWindowName, initParams, configNode);
                    // The content title is the manager's name for the view, and it is also used as
                    // the control's Name so that OnThumbnailDoubleClick can find the control with
                    // Controls.Find.
                    this.m_content = m_dockingManager.Contents.Add((Control)view, this.m_manager.GetName(viewWindowName));
                    this.m_content.UniqueName = viewWindowName;
                    this.m_content.BringToFront();
                    this.m_content.Control.Name = this.m_manager.GetName(viewWindowName);
                    Controls.Add(this.m_content.Control);

                    /* Below code logic loads docking manger configuration form the saved XML string.
                     * Currently this code works fine since the Luminator UI is being shown via command line. 
                     * Once we make Luminator Shell to load within Appman, XML string contains invalid handle value.
                     * in that case windows docking manger is getting ignored.
                     * To add the m_content of docking manager docking manger's parent should be set, so here we are
                     * setting the parent of Docking manger content to existing parent.
                     */
                    TextReader reader = new StringReader(strXML);
                    // The reader is advanced once before LoadConfigFromXml consumes it.
                    XmlTextReader xml = new XmlTextReader(reader);
                    xml.Read();
                    Process currentProc = Process.GetCurrentProcess();
                    IntPtr ptr = currentProc.MainWindowHandle;
                    Trace.WriteLine("ptr value is: " + Convert.ToString(ptr));

                    // A failure while adding this control to the main window returns false even
                    // though the content has already been added to the docking manager.
                    if (ptr.ToInt32() != 0)
                    {
                        try
                        {
                            Control ctrl = Control.FromHandle(ptr);
                            if (ctrl != null)
                            {
                                Control.FromHandle(ptr).Controls.Add(this);
                            }
                        }
                        catch (Exception exception)
                        {
                            Trace.WriteLine("exception : " + exception.Message + "'Stack trace: '" + exception.StackTrace + "'", "2.LOGSEV");
                            return false;
                        }
                    }
                    else
                    {
                        // With no main window handle, floating is enabled before the layout is
                        // loaded; it is enabled again after loading in both cases.
                        m_dockingManager.AllowFloating = true;
                    }
                    // UniqueName is set before this load, and SaveDockingWindows writes the XML
                    // that is read here.
                    m_dockingManager.LoadConfigFromXml(xml);
                    m_dockingManager.ShowContent(m_content);
                    m_dockingManager.AllowFloating = true;
                    // The tabbed groups are raised again after the content control is added, so
                    // they stay in front of it in z-order.
                    this.m_tabbedGroups.BringToFront();
                    this.m_dockingManager.ContentHiding += new DockingManager.ContentHidingHandler(m_dockingManager_ContentHiding);
                    this.m_dockingManager.ContextMenu += new DockingManager.ContextMenuHandler(m_dockingManager_ContextMenu);

                    return true;
                }

                if (strXML == null || strXML == "")
                {
                    // Default path used for converted layouts: empty config, default sizes, docked
                    // at the bottom.
                    IViewWindow view = m_manager.CreateViewWindow(viewWindowName, m_initParams, new MemoryConfigNode());
                    this.m_content = m_dockingManager.Contents.Add((Control)view, this.m_manager.GetName(viewWindowName));
                    m_content.UniqueName = viewWindowName;
                    this.m_content.Control.Name = this.m_manager.GetName(viewWindowName);
                    Controls.Add(this.m_content.Control);
                    this.m_content.DisplaySize = viewDefaultSize;
                    this.m_content.FloatingSize = viewDefaultSize;
                    this.m_content.AutoHideSize = viewDefaultSize;
                    this.m_content.BringToFront();
                    this.m_dockingManager.AddContentWithState(m_content, State.DockBottom);
                    this.m_tabbedGroups.BringToFront();
                    this.m_dockingManager.ContentHiding += new DockingManager.ContentHidingHandler(m_dockingManager_ContentHiding);
                    this.m_dockingManager.ContextMenu += new DockingManager.ContextMenuHandler(m_dockingManager_ContextMenu);
                    return true;
                }
                return false;

            }
            catch (Exception eP)
            {
                Trace.WriteLine(eP, "2.LOGSEV");
                Trace.WriteLine(eP.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Handler for ContextMenu event of the docking manager.
        /// </summary>
        /// <param name="cc">Collection of content present in the docking manager.</param>
        /// <param name="cms">The context menu doubble clicked.</param>
        /// <param name="cea">CancelEventArg used to cancel the docking content's context menu</param>
        private void m_dockingManager_ContextMenu(ContentCollection cc, ContextMenuStrip cms, System.ComponentModel.CancelEventArgs cea)
        {
            // Empties the docking manager's context menu, so right-clicking docked content shows
            // no entries.
            cms.Items.Clear();
        }

        #region IViewWindow Members

        public ToolStripMenuItem viewMenu
        {
            get
            {
                return m_ViewMenuItem;
            }
            set
            {
                m_ViewMenuItem = value;
            }
        }

        /// <summary>
        /// Locks or unlocks tab layout and resize bars. When docked content exists it also toggles
        /// floating, redocking, resizing and the close button of Contents[0].
        /// </summary>
        public bool LockGUI
        {
            set
            {
                this.m_tabbedGroups.LayoutLock = value;
                this.m_tabbedGroups.ResizeBarLock = value;
                m_lockGUI = value;
                if(m_content != null)
                {
                    m_dockingManager.AllowFloating = !m_lockGUI;
                    m_dockingManager.AllowRedocking = !m_lockGUI;
                    m_dockingManager.Contents[0].CloseButton = !m_lockGUI;
                    m_dockingManager.AllowResize = !m_lockGUI;
                }
            }
        }

        public void RegisterKeyboardHandler(KeyboardHandler kbdHandler)
        {
            // nothing to do here, all children will register...
        }

        /// <summary>
        /// The getter always returns null. The setter walks every leaf with FirstLeaf and NextLeaf,
        /// and every docked content, passing the value to each IViewWindow. Views created after the
        /// value is set do not receive it.
        /// </summary>
        public GetMenuItems PageOperations
        {
            get
            {
                return null;
            }
            set
            {
                // pass onto children
                TabGroupLeaf leaf = m_tabbedGroups.FirstLeaf();
                while (leaf != null)
                {
                    foreach (TabPage tp in leaf.TabPages)
                        if (tp.Control is IViewWindow)
                            (tp.Control as IViewWindow).PageOperations = value;

                    leaf = m_tabbedGroups.NextLeaf(leaf);
                }
                foreach (Content content in m_dockingManager.Contents)
                {
                    if (content.Control is IViewWindow)
                        (content.Control as IViewWindow).PageOperations = value;
                }
            }
        }

        /// <summary>
        /// Same distribution as PageOperations: the getter returns null and the setter reaches each
        /// tab view and docked view present when it is set.
        /// </summary>
        public GetMenuItems DocumentOperations
        {
            get
            {
                return null;
            }
            set
            {
                // pass onto children
                TabGroupLeaf leaf = m_tabbedGroups.FirstLeaf();
                while (leaf != null)
                {
                    foreach (TabPage tp in leaf.TabPages)
                        if (tp.Control is IViewWindow)
                            (tp.Control as IViewWindow).DocumentOperations = value;

                    leaf = m_tabbedGroups.NextLeaf(leaf);
                }
                foreach (Content content in m_dockingManager.Contents)
                {
                    if (content.Control is IViewWindow)
                        (content.Control as IViewWindow).DocumentOperations = value;
                }
            }
        }

        /// <summary>
        /// Builds one menu item per view ID. It skips the manager's default view, this class's own
        /// type name and IDs the manager excludes from menus. Each item is tagged with its ID,
        /// which ViewMenuItem_Click and ViewMenuItem_Update read back. The text comes from the
        /// "ShowHidexxxView" format with the window name filled in.
        /// </summary>
        public MenuItem[ ] ViewMenuItems
		{
			get
			{				
				// What views are available?
				ArrayList views = new ArrayList ();
				foreach ( string id in m_manager.ViewIDs )
				{
					// remove myself and window views
					// everything else shows up in the menu
					if ( id != m_manager.DefaultViewID && id != GetType().ToString() && m_manager.ShowInMenu (id))
					{
						string MenuEntry = m_manager.GetMenuEntry (id);
                        string windowName = m_manager.GetName (id);
                        //menu text should be in the form of "Show/Hide XX window" string format
                        string strmenuText = String.Format(StringTable.GetString("ShowHidexxxView"), windowName);
                        views.Add(new MenuItem(MenuEntry, strmenuText,
                            null, new System.EventHandler(this.ViewMenuItem_Click),
                            new System.EventHandler(this.ViewMenuItem_Update), id, null));
					}
				}
				return views.ToArray (typeof(MenuItem)) as MenuItem[];
			}
		}

		/// <summary>
		/// Defers to the active tab's view when it is an IViewWindow; the docked content is not
		/// consulted, and the result is false when no tab is active.
		/// </summary>
		public bool BlockAccelerators
		{
			get
			{
				if ( m_tabbedGroups.ActiveTabPage != null )
				{
					IViewWindow child = m_tabbedGroups.ActiveTabPage.Control as IViewWindow;
					if ( child != null ) return child.BlockAccelerators;
				}
				return false;
			}
		}

		/// <summary>
		/// The getter always returns true; the setter reaches tab views only, not the docked
		/// content.
		/// </summary>
		public bool DocumentHierarchyOperations
		{
			get
			{				
				return true;
			}
			set
			{
				// pass onto children
				TabGroupLeaf leaf = m_tabbedGroups.FirstLeaf();
				while (leaf != null)
				{
					foreach (TabPage tp in leaf.TabPages)
						if (tp.Control is IViewWindow)
							(tp.Control as IViewWindow).DocumentHierarchyOperations = value;

					leaf = m_tabbedGroups.NextLeaf(leaf);
				}
			}
		}

        #endregion

		/// <summary>
		/// Toggles the view whose ID is in the item's Tag. For viewWindowName, a visible docked
		/// content is removed; otherwise it is created if null, or simply brought to the front if
		/// it exists but is hidden. For other IDs, the first matching tab anywhere in the tree is
		/// removed; if none exists, a new tab is added.
		/// </summary>
		private void ViewMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = (ToolStripMenuItem) sender;
			string viewID = (string)(menuItem.Tag);
			if(viewID == viewWindowName)
			{
				if ( ! RemoveViews())
				{
                    if (m_content == null)
                    {
                        IViewWindow view = m_manager.CreateViewWindow(viewID, m_initParams, null);
                        this.m_content = m_dockingManager.Contents.Add((Control)view, this.m_manager.GetName(viewWindowName));
                        m_content.UniqueName = viewID;
                        this.m_content.Control.Name = this.m_manager.GetName(viewWindowName);
                        Controls.Add(this.m_content.Control);
                        this.m_content.DisplaySize = viewDefaultSize;
                        this.m_content.FloatingSize = viewDefaultSize;
                        this.m_content.AutoHideSize = viewDefaultSize;
                        this.m_dockingManager.AddContentWithState(m_content, State.DockBottom);
                        this.m_tabbedGroups.BringToFront();
                        this.m_dockingManager.ContentHiding += new DockingManager.ContentHidingHandler(m_dockingManager_ContentHiding);
                        this.m_dockingManager.ContextMenu += new DockingManager.ContextMenuHandler(m_dockingManager_ContextMenu);
                    }
					this.m_content.BringToFront();
				}
			}
			else
			{
				// if it's already visible, remove it
				if ( ! RemoveViews ( m_tabbedGroups.RootSequence, viewID ))
				{
					// Maybe we can reduce the number of instantiated views
					// so see if we have an empty leaf we can use, else add a new one at the top
					TabGroupLeaf leaf = m_tabbedGroups.RootSequence.Count == 1 && m_tabbedGroups.RootSequence[0].IsLeaf
						&& ((TabGroupLeaf)m_tabbedGroups.RootSequence[0]).TabPages.Count == 0
						? (TabGroupLeaf)m_tabbedGroups.RootSequence[0] : m_tabbedGroups.RootSequence.InsertNewLeaf (0);
					// Add a tab for the clicked item
					IViewWindow view = m_manager.CreateViewWindow(viewID, m_initParams, null);
					leaf.TabPages.Add(new TabPage(m_manager.GetName(viewID), (Control)view));

					// specific for thumbnails
					if (viewID == "Nordaza.Scan.View.ViewWindowPageThumbnails")
					{
						((Control)view).DoubleClick += new EventHandler(OnThumbnailDoubleClick);
					}
				}
			}
			// The check mark is refreshed at once so it reflects the state just produced.
			ViewMenuItem_Update ( sender, e );
		}

		/// <summary>
		/// Removes the docked content only when it is visible: disposes its control, removes it
		/// from the manager, clears the field, then forces a collection and waits for finalizers.
		/// Returns true only in that case and false when the content is null, hidden or removal
		/// throws. A hidden content is kept, so the click handler brings it back instead.
		/// </summary>
		private bool RemoveViews()
		{
			if( m_content == null) return false;
			try
			{
				if(m_content.Visible)
				{
					this.m_content.Control.Dispose();
					this.m_dockingManager.Contents.Remove(this.m_content);
					this.m_content = null;
					GC.Collect();
					GC.WaitForPendingFinalizers();
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e, "2.LOGSEV");
			}
			return false;
		}

		/// <summary>
		/// Depth-first search that stops at the first match, so one call removes at most one tab.
		/// </summary>
		private bool RemoveViews ( TabGroupSequence sequence, string viewID )
		{
			for ( int i = 0; i < sequence.Count ; ++i )
			{
				TabGroupBase tg = sequence[i];
				if ( tg.IsLeaf ) 
				{
					if ( RemoveViews ((TabGroupLeaf) tg, viewID )) return true;
				}
				else if ( tg.IsSequence ) 
				{
					if ( RemoveViews ((TabGroupSequence) tg, viewID )) return true;
				}
			}
			return false;
		}
		
		private bool RemoveViews ( TabGroupLeaf leaf, string viewID )
		{
			for ( int i = 0; i < leaf.TabPages.Count ; ++i )
			{
				TabPage tp = leaf.TabPages[i];
				// Each tab control is cast to IViewWindow and matched by its full type name, so a
				// view ID must equal that name for the tab to be found.
				IViewWindow view = (IViewWindow) tp.Control;
				if ( viewID == view.GetType().ToString() )
				{
					bool lastTabPage = leaf.TabPages.Count == i + 1;
					leaf.TabPages[i].Control.Dispose();
					leaf.TabPages.RemoveAt ( i );
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The check mark shows whether the view is present, and the item is enabled only while the
		/// GUI is unlocked.
		/// </summary>
		private void ViewMenuItem_Update(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = (ToolStripMenuItem) sender;
			string viewID = (string)(menuItem.Tag);
			if(viewID == viewWindowName)
			{
				menuItem.Checked = IsViewPresent(viewID);
				menuItem.Enabled = !m_lockGUI;
				return;
			}
			menuItem.Checked = IsViewPresent(m_tabbedGroups.RootSequence, viewID);
			menuItem.Enabled = !m_lockGUI;
		}
		/// <summary>
		/// True only when the docked content exists, is visible and its UniqueName equals the ID.
		/// </summary>
		private bool IsViewPresent ( string ViewID )
		{
			if (m_content != null && m_content.Visible)
			{
				if (m_content.UniqueName == ViewID)
				{
					return true;
				}
				return false;
			}
			return false;
		}
		/// <summary>
		/// Depth-first search over sequences and leaves, returning on the first match.
		/// </summary>
		private bool IsViewPresent ( TabGroupSequence sequence, string viewID )
		{
			for ( int i = 0; i < sequence.Count ; ++i )
			{
				TabGroupBase tg = sequence[i];
				bool result = false;
				if ( tg.IsLeaf ) 
				{
					result = IsViewPresent ((TabGroupLeaf) tg, viewID );
				}
				else if ( tg.IsSequence ) 
				{
					result = IsViewPresent ((TabGroupSequence) tg, viewID );
				}
				if ( result ) return true;
			}
			return false;
		}
		private bool IsViewPresent ( TabGroupLeaf leaf, string viewID )
		{
			for ( int i = 0; i < leaf.TabPages.Count ; ++i )
			{
				TabPage tp = leaf.TabPages[i];
				IViewWindow view = (IViewWindow) tp.Control;
				if ( viewID == view.GetType().ToString() )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The node is cleared first so entries from an earlier save cannot survive; a leftover
		/// "Leaf5" would otherwise be read back by ReadLeaf.
		/// </summary>
		public void Save(IConfigNode node)
		{
			ConfigNodeOperations.Clear(node);
			// Save tabbed groups, window sequence
			SaveSequence (node, m_tabbedGroups.RootSequence );
			// Save the docking Window view configuration if its visible
			SaveDockingWindows (node);
		}

        /// <summary>
        /// Saves for docking window view configuration if visible.
        /// </summary>
        /// <param name="node">The node<see cref="IConfigNode"/>.</param>
        public void  SaveDockingWindows (IConfigNode node)
        {
            // Writes only when docked content exists and is visible. A hidden window leaves no
            // "DockingWindows" node, so the next load runs the conversion, which finds no
            // window-page leaf and creates none, and the docked window stays absent.
            try
            {
                if (m_content != null && m_content.Visible)
                {
                    //save for native parts
                    IConfigNode dockingWindows = node.GetSubNode("DockingWindows");
                    dockingWindows.SetString("ViewType", viewWindowName);
                    IConfigNode dwViewConfigNode = dockingWindows.GetSubNode("WindowConfiguration");
                    
                    // Save Docking Layout
                    TextWriter textWriter = new StringWriter();
                    XmlTextWriter xmlTextWriter = new XmlTextWriter(textWriter);
                    m_dockingManager.SaveConfigToXml(xmlTextWriter);
                    // The layout XML is stored as ViewWindowPage; CreateViewWindow recognises it
                    // by finding viewWindowName inside it.
                    dwViewConfigNode.SetString("ViewWindowPage", textWriter.ToString());

                    IViewWindow view = (IViewWindow)m_content.Control;
                    // The docked view saves its own settings into the same WindowConfiguration
                    // node that ReadDockingWindows later passes to CreateViewWindow as configNode.
                    view.Save(dwViewConfigNode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }
        }

		/// <summary>
		/// Writes Direction, which the constructor reads for the root, and one "SequenceN" subnode
		/// per child numbered from 0 without gaps, matching the consecutive counting in
		/// ReadSequence.
		/// </summary>
		private void SaveSequence ( IConfigNode node, TabGroupSequence sequence )
		{
			node.SetString ("Direction", sequence.Direction == LayoutDirection.Horizontal ?
				"Horizontal" 
				: "Vertical");
			for ( int i = 0 ; i < sequence.Count ; ++i )
			{
				IConfigNode subNode = node.GetSubNode ("Sequence" + i.ToString());
				TabGroupBase child = sequence[i];
				SaveNode(subNode, child);
			}
		}

		/// <summary>
		/// One "LeafN" per tab, holding the view's full type name as ViewType and its settings
		/// under ViewConfig, the two entries ReadLeaf reads.
		/// </summary>
		private void SaveLeaf ( IConfigNode node, TabGroupLeaf leaf )
		{
			for ( int i = 0 ; i < leaf.TabPages.Count ; ++i )
			{
				IConfigNode subNode = node.GetSubNode ("Leaf" + i.ToString());
				TabPage tp = leaf.TabPages[i];
				IViewWindow view = (IViewWindow) tp.Control;
				subNode.SetString("ViewType", view.GetType().ToString());
				view.Save (subNode.GetSubNode ("ViewConfig"));
			}
		}

		private void SaveNode ( IConfigNode node, TabGroupBase unknownNode )
		{
			// Space is written with the invariant culture so the invariant parse in ReadSequence
			// reads it back; 33.5 is stored as "33.5", never "33,5".
			node.SetString("Space", Convert.ToString(unknownNode.Space, CultureInfo.InvariantCulture));
			if ( unknownNode.IsLeaf )
			{
				node.SetString("Type", "Leaf");
				SaveLeaf(node, (TabGroupLeaf)unknownNode);
			}
			else if ( unknownNode.IsSequence )
			{
				node.SetString("Type", "Sequence");
				SaveSequence(node, (TabGroupSequence)unknownNode);
			}
			else
			{
				throw new System.ApplicationException ("unknown pane type in layout");
			}
		}

		/// <summary>
		/// Removes every item after the first from a tab's context menu.
		/// </summary>
		private void m_tabbedGroups_PageContextMenu ( TabbedGroups tg, TGContextMenuEventArgs e )
		{
            while (e.ContextMenuStrip.Items.Count > 1)
            {
                e.ContextMenuStrip.Items.RemoveAt(1);
            }
		}

		// 
		// event called when menu item is clicked to add a new windows
		// this adds a new view as requested by user.
		// 
		private void m_menuAddNewWindow_Click ( object sender, EventArgs e )
		{
			// The menu item's Tag carries a NewWindowContext. A new view is added as a tab in that
			// leaf unless its ID equals the docked content's UniqueName.
			ToolStripMenuItem menuItem = (ToolStripMenuItem) sender;
			NewWindowContext ctxt = (NewWindowContext)menuItem.Tag;
			//view with same ID should not be created.
            if (ctxt.viewID == this.m_content.UniqueName && this.m_content != null)
            {
            }
            else
            {
                IViewWindow view = m_manager.CreateViewWindow(ctxt.viewID, m_initParams, new MemoryConfigNode());
                ctxt.leaf.TabPages.Add(new TabPage(m_manager.GetName(ctxt.viewID), (Control)view));
            }
		}

		/// <summary>
		/// Pairs a view ID with the leaf that should receive the new tab, for use as a menu item
		/// Tag.
		/// </summary>
		private class NewWindowContext
		{
			public readonly string viewID;
			public readonly TabGroupLeaf leaf;
			public NewWindowContext ( string a_viewID, TabGroupLeaf a_leaf )
			{
				viewID = a_viewID;
				leaf = a_leaf;
			}
		}

        #region Docking windows Pushpin related

        private void m_tabbedGroups_PageCloseRequest(TabbedGroups tg, Crownwood.DotNetMagic.Controls.TGCloseRequestEventArgs e)
        {
            // While locked, the close is cancelled and the tab's control is not disposed.
            e.Cancel = m_lockGUI;
            if (!m_lockGUI)
            {
                // Remove the tab page from the control
                e.TabPage.Control.Dispose();
            }
            try
            {
                // Remove the Checked property for corresponding Menu item
                string strTabTitle = e.TabPage.Title;
                // The menu item whose text, with its first '&' removed, equals the tab title gets
                // its check cleared. A null m_ViewMenuItem throws here and is traced by the catch.
                ToolStripItemCollection menuItems = m_ViewMenuItem.DropDownItems;
                foreach (ToolStripItem item in menuItems)
                {
                    string strMenuTitle = item.Text;
                    RemoveAccessKey(ref strMenuTitle);
                    if (strMenuTitle == strTabTitle)
                    {
                        if (item is ToolStripMenuItem)
                        {
                            (item as ToolStripMenuItem).Checked = false;
                            break;
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("ViewDockingWindows.m_tabbedGroups_PageCloseRequest_NullReferenceError: item is not of ToolStripMenuItem type.", "2.LOGSEV");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "2.LOGSEV");
            }

        }

        // 
        // Helper function that removes the '&' strings from tab caption or menu item
        // 
        private void RemoveAccessKey(ref string menuString)
        {
            // Removes only the first '&': "&Thumbnails" becomes "Thumbnails", and "A&&B" becomes
            // "A&B".
            int index = menuString.IndexOf('&');
            if (index >= 0)
                menuString = menuString.Remove(index, 1);
        }
        /// <summary>
        /// Double-click event handling function for tabed view control.
        /// </summary>
        /// <param name="sender">Sender control passed by the event</param>
        /// <param name="e">EventArgs passed by the delegate.</param>
        private void OnThumbnailDoubleClick(object sender, EventArgs e)
        {
            // Decides whether to create the docked window page. Finding a control with its name
            // anywhere under this control means it is already hosted, and nothing happens.
            // Otherwise a hidden content is disposed and recreated, a visible auto-hidden one is
            // shown temporarily, a visible docked one is left alone, and a null one is created. A
            // new content is docked at the bottom and its menu item is checked.
            bool isPinned = false;
            try 
            {
                    if (this.Controls.Find(m_manager.GetName(viewWindowName), true).GetLength(0) > 0)
                    {
                        isPinned = false;
                    }
                    else
                    {
                        if (m_content != null)
                        {
                            if (!m_content.Visible)
                            {
                                this.m_content.Control.Dispose();
                                this.m_dockingManager.Contents.Remove(this.m_content);
                                this.m_content = null;
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                                isPinned = true;
                            }
                            else
                            {
                                if (m_content.IsAutoHidden)
                                    m_content.BringToFront(); // temporarily show the docking window.
                                isPinned = false;
                            }

                        }
                        else
                            isPinned = true;
                    }

                    // Created with an empty MemoryConfigNode, so the new docked view starts
                    // without saved settings.
                    if (isPinned)
                    {
					// add Multi-page Thumbnail show
					IViewWindow view = m_manager.CreateViewWindow (viewWindowName, m_initParams, new MemoryConfigNode());
					this.m_content = m_dockingManager.Contents.Add((Control)view, m_manager.GetName (viewWindowName));
                    m_content.Control.Name = this.m_manager.GetName(viewWindowName);
                    Controls.Add(this.m_content.Control);
                    m_content.UniqueName = viewWindowName;
					m_dockingManager.AddContentWithState( m_content, State.DockBottom );
					m_content.BringToFront ();
					m_tabbedGroups.BringToFront ();
					this.m_dockingManager.ContentHiding += new DockingManager.ContentHidingHandler(m_dockingManager_ContentHiding);
                    this.m_dockingManager.ContextMenu += new DockingManager.ContextMenuHandler(m_dockingManager_ContextMenu);
                    // set the menu check.
                    ToolStripItemCollection menuItems = m_ViewMenuItem.DropDownItems;
                    foreach (ToolStripItem item in menuItems)
                    {
                        // Here the menu text is compared as is, without removing the access-key
                        // '&'.
                        if (item.Text == m_manager.GetName(viewWindowName))
                        {
                            if (item is ToolStripMenuItem)
                            {
                                (item as ToolStripMenuItem).Checked = true;
                            }
                            else
                            {
                                System.Diagnostics.Trace.WriteLine("ViewDockingWindows.OnThumbnailDoubleClick_NullReferenceError: item is not of ToolStripMenuItem type.", "2.LOGSEV");
                            }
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
        /// Event handler of docking manager's content hiding.
        /// It sets the Menu's check property to false for this content.
        /// </summary>
        /// <param name="c">cc<see cref="Content"/>.</param>
        /// <param name="cea">CancelEventArgs<see cref="System.ComponentModel.CancelEventArgs"/>.</param>
        private void m_dockingManager_ContentHiding(Content c, System.ComponentModel.CancelEventArgs cea)
        {
            // Clears the check on the menu item named after the docked view whenever any docked
            // content is being hidden; the hide itself is never cancelled.
            ToolStripItemCollection menuItems = m_ViewMenuItem.DropDownItems;
            string strthumbnailbutton = this.m_manager.GetName(viewWindowName);
            foreach (ToolStripItem item in menuItems)
            {
                string strMenuTitle = item.Text;
                RemoveAccessKey(ref strMenuTitle);
                if (strMenuTitle == strthumbnailbutton)
                {
                    if (item is ToolStripMenuItem)
                    {
                        (item as ToolStripMenuItem).Checked = false;
                        break;
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("ViewDockingWindows.m_dockingManager_ContentHiding_NullReferenceError: item is not of ToolStripMenuItem type.", "2.LOGSEV");
                    }
                }
            }
        }
        #endregion

        #region IViewTabInfo Members

        /// <summary>
        /// Returns the Active Tab Page Id as a string.
        /// </summary>
        public string ActiveTabPageId
        {
            get
            {
                if (m_tabbedGroups != null)
                {
                    //BUG2268: Initially m_tabbedGroups.ActiveTabPage is not set, so using Control property 
                    //of the TabPage object
                    if (m_tabbedGroups.ActiveTabPage != null)
                    {
                        return m_tabbedGroups.ActiveTabPage.Control.ToString();
                    }
                }
                // Empty string when no tab page is active.
                return "";
            }
        }

        public bool PageViewHasFocus
        {
            get
            {
                // True only when focus is inside the docked content's control; tab views are not
                // considered.
                if ((m_content != null) && (m_content.Control != null))
                {
                    if (m_content.Control.ContainsFocus)
                        return true;
                }
                return false;
            }
        }

        #endregion

        #region IViewScaleLockInfo Members

        public bool ScaleLock
        {
            get 
            { 
                if (m_content != null)
                {
                    // The docked control is cast to IViewScaleLockInfo; false when no docked
                    // content exists.
                    return ((IViewScaleLockInfo)m_content.Control).ScaleLock;
                }
                return false;
            }
        }

        #endregion

        #region Private Functions

        // 
        // For PIN enabling existing legacy window parts structures
        // are needed to be converted to PIN structures by updating
        // necessary settings.
        // 
        private bool IsLeafNode(string[] childNodes)
        {
            // True when no name contains "Sequence", including for an empty array.
            for (int i = 0; i < childNodes.Length; i++)
            {
                if (childNodes[i].Contains("Sequence"))
                {
                    return false;
                }
            }
            return true;
        }

        // 
        // This function needs to be called for parts upgrade.
        // 
        private bool Convert2DockingWindows(string[] SequenceNodes, IConfigNode node, IConfigNode rootnode)
        {
            // Upgrades an older layout in place. Each leaf child whose ViewType is viewWindowName
            // is deleted, and a "DockingWindows" node with an empty ViewWindowPage is written
            // under rootnode. Sequence children are processed recursively, their spaces are
            // normalised and summed, and if the total is more than 1 away from 100, every sequence
            // child with a positive space is reset to an equal share. Returns true only when such
            // a leaf was found directly under this node.
            decimal totaSpace = 0;
            decimal space = 0;
            int NumberOfSequenceNodes = 0;

            bool futureThumbnailFound = false;

            for (int i = 0; i < SequenceNodes.Length; i++)
            {
                IConfigNode subNode = node.GetSubNode(SequenceNodes[i].ToString());

                if (SequenceNodes[i].Contains("Leaf"))
                {
                    if (subNode.GetString("ViewType") == viewWindowName) // found
                    {
                        // SequenceNodes is a snapshot taken before deletion, so the loop continues
                        // over the remaining names.
                        node.DeleteSubNode(SequenceNodes[i]);

                        // Create PIN element
                        IConfigNode newDockingWindows = rootnode.GetSubNode("DockingWindows");
                        newDockingWindows.SetString("ViewType", viewWindowName);
                        IConfigNode windowConfigs = newDockingWindows.GetSubNode("WindowConfiguration");
                        windowConfigs.SetString("ViewWindowPage", string.Empty);
                        futureThumbnailFound = true;
                    }
                    // Leaf entries never count toward the space total.
                    continue;
                }

                if (SequenceNodes[i].Contains("Sequence"))
                {
                    string[] childNodes = subNode.GetSubNodeNames();
                    bool isFutureThumbnailPresent = Convert2DockingWindows(childNodes, subNode, rootnode);

                    // childNodes was read before recursion, so a length of 1 means the sequence's
                    // only child was the deleted leaf. Its space becomes 0, it is left out of the
                    // count and the total, and it keeps 0 below because only positive spaces are
                    // rewritten.
                    if (isFutureThumbnailPresent && ( childNodes.Length == 1))
                    {
                        // Set the space to 0 for the found node.
                        int sp = 0;
                        subNode.SetString("Space", sp.ToString());
                    }
                    else
                    {
                        space = 0;
                        // A child with more than one subnode, at least one of them a sequence, is
                        // marked as Type "Sequence".
                        if (childNodes.Length > 1 && !IsLeafNode(childNodes))
                        {
                            subNode.SetString("Type", "Sequence");
                        }
                        string strspace = subNode.GetString("Space");
                        if (strspace.Length > 6)
                        {
                            strspace = strspace.Substring(0, 6);
                        }
                        // 
                        // Below code block will check if space is greater than 100
                        // If value is greater than 100 it keeps only the first two characters
                        // and will store them in the parts settings.
                        // 
                        space = Convert.ToDecimal(strspace, CultureInfo.InvariantCulture);
                        // Same rule as ReadSequence: "250" becomes 25 and is written back.
                        if (space > 100)
                        {
                            space = Convert.ToDecimal(strspace.Substring(0, 2), CultureInfo.InvariantCulture);
                            subNode.SetString("Space", space.ToString());
                        }
                        NumberOfSequenceNodes++;
                        totaSpace += space; 
                    }
                }
            }

            // will update the remaining sequence nodes to equally distribute the space
            if (totaSpace > 0)
            {
                // Two sequences at 40 and 40 total 80, which is 20 away from 100, so each is set
                // to 50. Three at 33.333 total 99.999, within 1, and are left unchanged.
                if (Math.Abs(totaSpace - 100) > 1)
                {
                    // Update the Space value for the remaining Sequence nodes
                    string[] SeqNodes = node.GetSubNodeNames();
                    // Three sequences give about 33.3333333333333, which ReadSequence later cuts
                    // to six characters, 33.333.
                    decimal sp = Convert.ToDecimal(100.00 / NumberOfSequenceNodes);

                    for (int i = 0; i < SeqNodes.Length; i++)
                    {
                        if (SeqNodes[i].Contains("Sequence"))
                        {
                            IConfigNode subNode = node.GetSubNode(SeqNodes[i].ToString());
                            if (Convert.ToDecimal(subNode.GetString("Space"), CultureInfo.InvariantCulture) > 0)
                            {
                                subNode.SetString("Space", sp.ToString());
                            }
                        }
                    }
                }
            }
            return futureThumbnailFound;
        }

        #endregion
    }
}
