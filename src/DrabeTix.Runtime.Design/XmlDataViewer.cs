  /*
   * Shows one loaded DataPool result as a tree on the left and its page image on the right, with a
   * toolbar combo for stepping through the items of a CacheFolder. Initialize(title, cache) fills
   * the combo and loads the last item, and changing the combo loads another pool; both paths go
   * through InitializeControl, which shows the exception viewer instead of the tree when the pool
   * holds an exception. The tree adds documents, fields, tables and annotations at once. Document
   * "Sources" and "Alternatives" groups and the root "Sources" group get one dummy child and are
   * filled on their first expand, tracked in nodeLoadedStatus. Selecting a node sends its tag to
   * OnSelectionChanged, which loads image bytes, zones and full text into the image viewer and
   * then raises ResourceSelected and SelectionChanged. Hovering a node shows an extension popup
   * or, after the timer ticks, a balloon tooltip.
   */
  using System;
  using System.IO;
  using System.Xml;
  using System.Collections;
  using System.Collections.Generic;

  using System.ComponentModel;
  using System.Drawing;
  using System.Data;
  using System.Windows.Forms;
  using D = System.Diagnostics;


  using Infragistics.Win.UltraWinTree;
  using Infragistics.Win.Misc;

  using DrabeTix.Data.Xml;
  using DrabeTix.Ide;
  using DrabeTix.Ide.Plugins;
  using C = DrabeTix.Ide.Plugins.Workbench;
  using Infragistics.Win.UltraWinToolbars;
  using Infragistics.Win;

  namespace DrabeTix.Runtime.Design 
  {	
    /// <summary>
    /// Registers itself with EventBroker and CommandBroker in the constructor; the CommandHandler,
    /// CommandUIHandler and EventPublication attributes below mark the members that take part in
    /// those registrations.
    /// </summary>
    public class XmlDataViewer : UserControl
    {
      /// <summary>
      /// Raised by OnContextMenuPopup when the user right-clicks a tree node whose tag is a
      /// DataNode, before the "Cascade" popup opens.
      /// </summary>
      public event ContextMenuEventHandler ContextMenuPopup;
      /// <summary>
      /// Raised last in OnSelectionChanged, after the image viewer has been updated and
      /// ResourceSelected has been published.
      /// </summary>
      public event SelectionChangedEventHandler SelectionChanged;

      /// <summary>
      /// Body text for the balloon tooltip, built by ToolTipMessage or
      /// CreateToolTipMessageAnnotation and read by timer_Tick when the delay ends.
      /// </summary>
      string msg = string.Empty;


      /// <summary>
      /// The pool on display; set by both Initialize overloads and by the combo handler.
      /// InitializeTree1 and the RootSources branch of BeforeExpand read it, so it must be non-null
      /// before either runs.
      /// </summary>
      private DataPool dataPool = null;
      /// <summary>
      /// When true, AddDocument leaves out each document's fields; the toolbar toggle flips it and
      /// then rebuilds the tree.
      /// </summary>
      bool showOnlyStructure = false;
      /// <summary>
      /// Delays the balloon tooltip; hover handlers stop and restart it, and timer_Tick stops it,
      /// so it fires once per hover.
      /// </summary>
      private System.Windows.Forms.Timer timer;
      private System.ComponentModel.IContainer components;
      /// <summary>
      /// Balloon from the most recent tick; MouseLeaveElement clears its text, disposes it and sets
      /// this back to null.
      /// </summary>
      private BalloonToolTip tooltip;
      /// <summary>
      /// Field behind the last hovered node or cell; timer_Tick uses its Name as the balloon title,
      /// and hovering an annotation sets it to null so the title becomes "Annotation".
      /// </summary>
      Field field;
      /// <summary>
      /// Maps a file path to the DataPool that GetDataPool loaded from it; this class only adds
      /// entries and never removes them.
      /// </summary>
      Hashtable currentCachedCacheItems = new Hashtable();
      private Infragistics.Win.UltraWinTree.UltraTree ultraTree;
      private SplitContainer splitContainer1;
      /// <summary>
      /// Hosts the control that a responsible IResultViewerExtension returns for a hovered field.
      /// </summary>
      private Infragistics.Win.Misc.UltraPopupControlContainer popupContainer = null;
      /// <summary>
      /// Folder whose item ids fill the combo; the combo handler loads pools from it by id.
      /// </summary>
      private CacheFolder currentCacheFolder = null;
      /// <summary>
      /// IResultViewerExtension instances built once in the constructor; the list is empty when the
      /// plugin registry cannot be reached.
      /// </summary>
      private ArrayList extensions = null;
      private ImageViewer imageViewer = null;
      /// <summary>
      /// Find dialog reused across Find commands until it is closed.
      /// </summary>
      private FormSearch searchForm = null;
      /// <summary>
      /// Set by searchForm_FormClosed so the next Find builds a new form, since a form shown with
      /// Show is disposed when it closes.
      /// </summary>
      private bool createSearchForm = false; 
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbars = null;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _XmlDataViewer_Toolbars_Dock_Area_Left;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _XmlDataViewer_Toolbars_Dock_Area_Right;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _XmlDataViewer_Toolbars_Dock_Area_Top;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _XmlDataViewer_Toolbars_Dock_Area_Bottom;
      /// <summary>
      /// Exception viewer placed in the tree's panel, on top of the tree; InitializeControl shows
      /// it only for pools that contain an exception.
      /// </summary>
      private ExceptionViewer exv = null;
      /// <summary>
      /// Exposed through CommandBindingObjects; nothing in this class adds to it.
      /// </summary>
      List<object> commandForwardingList = new List<object>();
      ArrayList fieldpProxies = new ArrayList();
      
      /// <summary>
      /// Exposes the image viewer so callers can drive it directly.
      /// </summary>
      public ImageViewer Image
      {
        get { return this.imageViewer; }
      }

      /// <summary>
      /// The "Modules" combo; each item's DataValue is a cache item id and its SelectedIndex is
      /// what the First, Prev, Next and Last commands move.
      /// </summary>
      Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBox = null;
      /// <summary>
      /// The "Title" label whose caption Initialize(title, cache) sets.
      /// </summary>
      Infragistics.Win.UltraWinToolbars.LabelTool lblTitle = null;

      
      /// <summary>
      /// InitializeComponent must run first: the toolbar, split container and image viewer it
      /// creates are used by every later step here.
      /// </summary>
      public XmlDataViewer()
      {

        InitializeComponent();

        // Must be filled before any mouse event, because the hover handler loops over this list
        // without a null check.
        this.extensions = this.collectAllExtensions();

        DrabeTix.Ide.EventBroker.Instance.Register(this);
        DrabeTix.Ide.CommandBroker.Instance.RegisterHandler(this);

        // get modules combo box
        comboBox = (Infragistics.Win.UltraWinToolbars.ComboBoxTool)this.ultraToolbars.Toolbars[0].Tools["Modules"];
        // Both lookups cast tools taken by key from the first toolbar; InitializeComponent puts
        // "Modules" and "Title" there.
        comboBox.ToolValueChanged += new Infragistics.Win.UltraWinToolbars.ToolEventHandler(comboBox_ToolValueChanged);
        // get title
        lblTitle = (Infragistics.Win.UltraWinToolbars.LabelTool)this.ultraToolbars.Toolbars[0].Tools["Title"];

        // Added after the tree and brought to the front so that, once made visible, it covers the
        // tree; it stays hidden until InitializeControl finds an exception.
        exv = new ExceptionViewer();
        this.splitContainer1.Panel1.Controls.Add(this.exv);
        this.exv.BringToFront();
        this.exv.Visible = false;
        this.exv.Dock = DockStyle.Fill;
      }

      /// <summary>
      /// Image commands are passed straight to the image viewer.
      /// </summary>
      [CommandHandler("command://default.image.rotate.left")]
      protected void CommandRotateLeft(object sender,CommandRoutedEventArgs args)
      {
        this.imageViewer.Left();
      }				

      /// <summary>
      /// Enabled and handled every time, whether or not an image is loaded.
      /// </summary>
      [CommandUIHandler("command://default.image.rotate.left")]
      protected void CommandRotateLeftUIHandler(object sender,CommandUIEventArgs args)
      {
        args.Enabled = true;				
        args.Handled = true;
      }

      [CommandHandler("command://default.image.rotate.right")]
      protected void CommandRotateRight(object sender,CommandRoutedEventArgs args)
      {
        this.imageViewer.Right();
      }				

      [CommandUIHandler("command://default.image.rotate.right")]
      protected void CommandRotateRightUIHandler(object sender,CommandUIEventArgs args)
      {
        args.Enabled = true;				
        args.Handled = true;
      }


      [CommandHandler("command://default.image.zoomin")]
      protected void CommandZoomIn(object sender,CommandRoutedEventArgs args)
      {
        this.imageViewer.ZoomIn();
      }

      [CommandUIHandler("command://default.image.zoomin")]
      protected void CommandZoomInUIHandler(object sender,CommandUIEventArgs args)
      {
        args.Enabled = true;			
        args.Handled = true;
      }


      [CommandHandler("command://default.image.zoomout")]
      protected void CommandZoomOut(object sender,CommandRoutedEventArgs args)
      {
        this.imageViewer.ZoomOut();
      }

      [CommandUIHandler("command://default.image.zoomout")]
      protected void CommandZoomOutUIHandler(object sender,CommandUIEventArgs args)
      {
        args.Enabled = true;			
        args.Handled = true;
      }

      [CommandHandler("command://default.image.fitwindow")]
      protected void CommandFitToWindow(object sender,CommandRoutedEventArgs args)
      {
        this.imageViewer.Fit();
      }

      [CommandUIHandler("command://default.image.fitwindow")]
      protected void CommandFitToWindowUIHandler(object sender,CommandUIEventArgs args)
      {
        args.Enabled = true;			
        args.Handled = true;
      }

      /// <summary>
      /// Jumps the combo to its first item.
      /// </summary>
      [CommandHandler("command://Plugin/Art/Client/Candidate/First")]
      protected void CommandFirst(object sender,CommandRoutedEventArgs args)
      {
        this.comboBox.SelectedIndex = 0;
      }

      [CommandUIHandler("command://Plugin/Art/Client/Candidate/First")]
      protected void CommandFirstUIHandler(object sender,CommandUIEventArgs args)
      {
        // Enabled is only ever set to true here; when the first item is already selected it is
        // left untouched.
        if(this.comboBox.SelectedIndex != 0)
          args.Enabled = true;			
        args.Handled = true;
      }

      [CommandHandler("command://Plugin/Art/Client/Candidate/Prev")]
      protected void CommandPrev(object sender,CommandRoutedEventArgs args)
      {
        // Steps the combo back one item; the UI handler below disables this at index 0.
        this.comboBox.SelectedIndex--;
      }

      [CommandUIHandler("command://Plugin/Art/Client/Candidate/Prev")]
      protected void CommandPrevUIHandler(object sender,CommandUIEventArgs args)
      {
        // Enabled only above index 0, so Prev cannot move the index below zero.
        if(this.comboBox.SelectedIndex > 0)
          args.Enabled = true;			
        args.Handled = true;
      }

      [CommandHandler("command://Plugin/Art/Client/Candidate/Next")]
      protected void CommandNext(object sender,CommandRoutedEventArgs args)
      {
        // Steps the combo forward one item; the UI handler below guards the upper end.
        this.comboBox.SelectedIndex++;
      }

      [CommandUIHandler("command://Plugin/Art/Client/Candidate/Next")]
      protected void CommandNextUIHandler(object sender,CommandUIEventArgs args)
      {
        // Enabled while the index is below Count-1: with 3 items, index 1 enables Next and index 2
        // does not.
        if(this.comboBox.SelectedIndex < this.comboBox.ValueList.ValueListItems.Count-1)
          args.Enabled = true;			
        args.Handled = true;
      }

      [CommandHandler("command://Plugin/Art/Client/Candidate/Last")]
      protected void CommandLast(object sender,CommandRoutedEventArgs args)
      {
        // Selects index Count-1, the last item.
        this.comboBox.SelectedIndex = this.comboBox.ValueList.ValueListItems.Count - 1;
      }

      [CommandUIHandler("command://Plugin/Art/Client/Candidate/Last")]
      protected void CommandLastUIHandler(object sender,CommandUIEventArgs args)
      {
        // Enabled unless the last item is already selected.
        if(this.comboBox.SelectedIndex != this.comboBox.ValueList.ValueListItems.Count - 1)
          args.Enabled = true;			
        args.Handled = true;
      }

      bool toolbarVisible = true;
      /// <summary>
      /// The setter pushes the value to the toolbar manager's Visible at once; the getter returns
      /// the stored value.
      /// </summary>
      public bool ToolbarVisible
      {
        get 
        {
          return toolbarVisible;
        }
        set 
        {
          toolbarVisible = value;
          this.ultraToolbars.Visible = toolbarVisible;
        }
      }

      /// <summary>
      /// Builds one executable extension per manifest registered for IResultViewerExtension. If
      /// reading the plugin registry throws, an empty list comes back so the viewer still works
      /// without extensions.
      /// </summary>
      private ArrayList collectAllExtensions()
      {
        ArrayList retVal = new ArrayList();
				
        IPluginRegistry pluginRegistry = null;
        try
        {
          pluginRegistry = DrabeTix.Ide.Platform.Instance.PluginRegistry;
        }
        catch
        {
          return retVal;
        }

        ArrayList collectedCategories = pluginRegistry.GetManifestsFor("DrabeTix.Runtime.Design.IResultViewerExtension","IResultViewerExtension");
				
        foreach(IManifest mf in collectedCategories)
        {
          retVal.Add(mf.CreateExecutableExtension());
        }
			
        return retVal;
      }

			
      /// <summary>
      /// Wraps the node in CacheEventArgs and raises ContextMenuPopup when anyone has subscribed.
      /// </summary>
      public void OnContextMenuPopup(DataNode field)
      {
        if (this.ContextMenuPopup != null)
        {
          this.ContextMenuPopup(this,new CacheEventArgs(field));
        }
      }
			
      /// <summary>
      /// Walks up from the node's parent and skips the node itself. At the nearest IField ancestor
      /// whose Sources contain an ImageSource it returns the first such source; ancestors that are
      /// not fields are skipped. Example: for a table cell it checks the row, then the table, then
      /// higher up. Returns null when no ancestor has one.
      /// </summary>
      private DrabeTix.Data.Xml.ImageSource GetParentImageSource(IDataNode node)
      {
        for (IDataNode parent = node.ParentNode;parent != null;parent = parent.ParentNode)
        {
          IField field = parent as IField;
          if (field != null)
          {
            DrabeTix.Data.Xml.ImageSource src = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<DrabeTix.Data.Xml.ImageSource>(field.Sources));
            if (src != null)
            {
              return src;
            }
          }
        }

        return null;
      }
			
      /// <summary>
      /// Resolves an image for the selected node and pushes it into the viewer. It also adds the
      /// node's zone, the child zones and any full text, then publishes ResourceSelected and raises
      /// SelectionChanged. The parameter named field here hides the hover field member.
      /// </summary>
      public void OnSelectionChanged(DataNode field)
      {
        CacheEventArgs e = new CacheEventArgs(field);

        if (this.imageViewer!= null)
        {
          IImageSource imgSrc = e.ImageSource;
          // Nodes without their own image source fall back to an ancestor's, so selecting a row or
          // cell still shows its page.
          if (imgSrc == null && e.Field.ParentNode != null)
          {
            imgSrc = this.GetParentImageSource(e.Field);
          }

          if (imgSrc != null)
          {
            try
            {
              byte[] imageBytes = null;
              ImageVariantInstance imageInst = imgSrc as ImageVariantInstance;
              FullTextVariantInstance fulltextInst = null;

              // An ImageSource that points to a page but is not itself a variant is resolved to a
              // variant of that page. The field's OutputImageVariant picks the variant, or the
              // default OCR image name when the node is not an IField.
              if (imageInst == null && imgSrc is DrabeTix.Data.Xml.ImageSource && ((DrabeTix.Data.Xml.ImageSource)imgSrc).PageInstance != null)
              {
                DrabeTix.Data.Xml.PageInstance pageInst = ((DrabeTix.Data.Xml.ImageSource)imgSrc).PageInstance;

                string ocrVariant = DrabeTix.Data.Xml.SourceInstance.DefaultVariantName_OcrImage;
                if (field is DrabeTix.Data.Xml.IField)
                  ocrVariant = ((DrabeTix.Data.Xml.IField)field).OutputImageVariant;

                imageInst = pageInst.SelectInstance(ocrVariant) as DrabeTix.Data.Xml.ImageVariantInstance;
                if (imageInst != null)
                {
                  // The text variant is chosen the same way, by OutputTextVariant or the default
                  // full-text name.
                  string ftaVariant = SourceInstance.DefaultVariantName_FullText;
                  if (field is DrabeTix.Data.Xml.IField)
                    ftaVariant = ((DrabeTix.Data.Xml.IField)field).OutputTextVariant;

                  fulltextInst = pageInst.SelectInstance(ftaVariant) as DrabeTix.Data.Xml.FullTextVariantInstance;
                  // When the named text variant is missing, the page's first full-text variant of
                  // any name is used.
                  if (fulltextInst == null)
                  {
                    fulltextInst = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<DrabeTix.Data.Xml.FullTextVariantInstance>(pageInst.Variants));
                  }
                }
              }

              if (imageInst != null)
              {
                // The variant is first redrawn into the result's orientation in memory. If that
                // transform throws, the variant's raw bytes are shown instead.
                using (MemoryStream ms = new MemoryStream())
                {
                  try 
                  {
                    DataPoolExtensions.TransformImageToResultOrientation(imageInst,ms);
                    ms.Flush();
                    imageBytes = (byte[])ms.GetBuffer().Clone();
                  }
                  catch 
                  {
                    imageBytes = imageInst.ReadBytes();
                  }
                }
              }
              else
              {
                // Plain image sources with no page variant are read as they are.
                imageBytes = imgSrc.ReadBytes();
              }

              if (imageBytes != null)
              {
                try
                {
                  this.imageViewer.SetImageBytes(imageBytes);
                }
                catch
                {
                  // An unsupported format only shows a message; the zones below are still set on
                  // the viewer.
                  MessageBox.Show("File format is not supported.");
                }
                // Highlights the selected node's zone. For anything but an annotation, each
                // child's non-empty "./zone" text is added as a child zone, so selecting a table
                // row also outlines its cells.
                imageViewer.SetZone(e.Zone);
                if(!(field is DrabeTix.Data.Xml.Annotation))
                {
                  foreach(DrabeTix.Data.Xml.DataNode fieldNode in field.ChildNodes)
                  {
                    DrabeTix.Data.Xml.IDataNode zoneNode = fieldNode.SelectSingleNode("./zone");
                    if(zoneNode != null && zoneNode.Text != null && zoneNode.Text != string.Empty)
                    {
                      imageViewer.AddZoneChild(zoneNode.Text);
                    }
                  }
                }
              }

              if (fulltextInst != null)
              {
                // The full-text variant's bytes are parsed as an XML document and handed to the
                // viewer.
                Stream fulltextStream = new MemoryStream(fulltextInst.ReadBytes());
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.Load(fulltextStream);
                this.imageViewer.SetFulltext(xmldoc);
              }
            }
            catch
            {
              // Any failure while loading the image, zones or full text lands here, and the null
              // source makes the step below clear the viewer.
              imgSrc = null;
            }
          }

          // Clears the display and resets the zone with an all-zero zone string when there was no
          // image or loading failed.
          if (imgSrc == null)
          {
            this.imageViewer.Invalidate(true);
            this.imageViewer.SetZone("0 0 0 0");
          }
        }

        // Published whether or not an image was found, and before SelectionChanged.
        this.OnResourceSelected(field);

        if (this.SelectionChanged != null)
        {
          SelectionChanged(this,e);
        }

      }

      /// <summary>
      /// The setter only stores the flag; the toolbar handler rebuilds the tree after changing it.
      /// </summary>
      public bool ShowOnlyStructure
      {
        get { return this.showOnlyStructure; }
        set { this.showOnlyStructure = value; }
      }


      /// <summary>
      /// Lädt das zu einer Datei passende Cache Formular.
      /// </summary>
		public DrabeTix.Data.Xml.DataPool GetDataPool(string file)
		{
			// Looked up by the exact path string. On a miss the pool is loaded and then cached; if
			// Load throws, nothing is added. The pool is returned but not shown.
			if (currentCachedCacheItems.Contains(file))
				return (DataPool)currentCachedCacheItems[file];
			
			DrabeTix.Data.Xml.DataPool pool = new DrabeTix.Data.Xml.DataPool();
			pool.Load(file);
			currentCachedCacheItems.Add(file,pool);
			return pool;
		}
      
      /// <summary>
      /// A null pool is ignored and the current display stays. Otherwise the pool is shown without
      /// touching the combo or the title.
      /// </summary>
      public void Initialize(DataPool dataPool)
				{

					if (dataPool == null)
						return;

					this.dataPool = dataPool;
					InitializeControl();
				}


		/// <summary>
		/// Depth-first, in tree order: selects the first node tagged with a Field that is not a
		/// Document and stops searching. Dummy children of lazy groups have no tag and never match.
		/// </summary>
		public bool SelectFirstField(TreeNodesCollection nodes)
		{
			foreach(UltraTreeNode node in nodes)
			{
				if (node.Tag != null && node.Tag is DrabeTix.Data.Xml.Field && !(node.Tag is DrabeTix.Data.Xml.Document))
				{
					node.Selected = true;
					return true;
				}
				else
				{
					if (SelectFirstField(node.Nodes))
						return true;
				}

			}
			return false;
			}

		/// <summary>
		/// Selects the first tagged node whose parent's text is "Sources". On the way back up it
		/// expands each ancestor of the match so the selection is visible. Only groups that already
		/// hold real source nodes can match.
		/// </summary>
		public bool SelectFirstSource(TreeNodesCollection nodes)
		{
			foreach(UltraTreeNode node in nodes)
			{
				if (node.Tag != null && node.Parent != null && node.Parent.Text == "Sources")
				{
					node.Selected = true;
					return true;
				}
				else
				{
					if (SelectFirstSource(node.Nodes))
					{
						node.Expanded = true;
						return true;
					}
				}
			}
			return false;
		}

      /// <summary>
      /// Fills the combo with one item per cache id and displays the file name without extension.
      /// It then selects the last item and loads its pool. Example: ids "a\r1.xml" and "a\r2.xml"
      /// show as "r1" and "r2", and "r2" is loaded. A null cache is ignored.
      /// </summary>
      public void Initialize(string title,CacheFolder cache)
      {
        if (cache == null)
          return;

        this.Cursor = Cursors.WaitCursor;
        try
        {
          this.currentCacheFolder = cache;

          this.lblTitle.SharedProps.Caption = title;

          this.comboBox.ValueList.ValueListItems.Clear();
          foreach(string file in cache.GetItemIds())
          {
            Infragistics.Win.ValueListItem valueListItem = new ValueListItem();
            valueListItem.DataValue = file;
            valueListItem.DisplayText = Path.GetFileNameWithoutExtension(file);
            this.comboBox.ValueList.ValueListItems.Add(valueListItem);
          }

          // An empty folder leaves the combo empty and the previous pool and tree as they were.
          if (this.comboBox.ValueList.ValueListItems.Count > 0)
          {
            this.comboBox.SelectedIndex = this.comboBox.ValueList.ValueListItems.Count - 1;
            this.dataPool = this.currentCacheFolder.GetItem((string)this.comboBox.SelectedItem.DataValue);
            this.InitializeControl();
          }
        }
        catch (Exception exc)
        {
          // Reset before the message box so the box does not appear under a wait cursor; the
          // finally block resets it again on every path.
          this.Cursor = Cursors.Default;
          MessageBox.Show(string.Format("Problem while opening the result:\n\n{0}",exc.Message),"Capture Document Reader",MessageBoxButtons.OK,MessageBoxIcon.Hand);
        }
        finally
        {
          this.Cursor = Cursors.Default;
        }
      }

      /// <summary>
      /// Needs a non-null dataPool: the tree branch reads its root node. In the exception branch
      /// the old tree is not rebuilt; it only sits hidden behind the exception viewer.
      /// </summary>
      public void InitializeControl()
      {
        if(DataPoolHelper.ContainsException(this.dataPool))
        {
          // Publishes a null selection and clears the image, so nothing selected in the previous
          // pool stays shown.
          this.OnResourceSelected(null);
          this.exv.Visible = true;
          this.exv.DataPool = this.dataPool;
          this.imageViewer.SetImage(null);
        }
        else
        {
          this.exv.Visible = false;
          this.InitializeTree1();
        }
      }

	  /// <summary>
	  /// Sources with a null Id are skipped. A page-backed source is labelled "page N", and any
	  /// other source "Id.SourceType". A page source also gets one child per image variant,
	  /// labelled "Id.SourceType (VariantName)". Every key is a new GUID, so these nodes never
	  /// match a nodeLoadedStatus prefix.
	  /// </summary>
	  private static void AddSourceToNode(DrabeTix.Data.Xml.Source src,UltraTreeNode altNode)
		{
			if (src.Id != null)
			{
				UltraTreeNode sourceNode = altNode.Nodes.Add(System.Guid.NewGuid().ToString());
				sourceNode.Override.NodeAppearance.Image = new Bitmap(typeof(Dummy), "Resources.photo_portrait16.png");

				if (src.PageInstance != null)
				{
					sourceNode.Text = string.Format("page {0}",src.PageInstance.PageNumber);
				}
				else
				{
					sourceNode.Text = string.Format("{0}.{1}",src.Id,src.SourceType);
				}
				sourceNode.Tag = src;
				sourceNode.Expanded = false;
				
				if (src.PageInstance != null)
				{
					foreach(DrabeTix.Data.Xml.ImageVariantInstance imageItem in System.Linq.Enumerable.OfType<DrabeTix.Data.Xml.ImageVariantInstance>(src.PageInstance.Variants))
					{
						UltraTreeNode imageNode = sourceNode.Nodes.Add(System.Guid.NewGuid().ToString());
						imageNode.Override.NodeAppearance.Image = new Bitmap(typeof(Dummy), "Resources.photo_portrait16.png");
						imageNode.Text = string.Format("{0}.{1} ({2})",imageItem.Id,imageItem.SourceType,imageItem.VariantName);
						imageNode.Tag = imageItem;
						imageNode.Expanded = false;
					}
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the whole tree for dataPool. The finished flag stays false while nodes are
		/// added, so expansions made during the build do not trigger lazy loading. The order is
		/// root sources group, annotations, root fields and then documents; after that, the first
		/// field is selected, or the first source if there is no field.
		/// </summary>
		private void InitializeTree1()
		{
			this.initializeTreeFinished = false;
			this.nodeLoadedStatus.Clear();
			this.ultraTree.Nodes.Clear();
			this.ultraTree.ViewStyle = ViewStyle.Standard;
			// Node texts below are built as name, state, confidence and value joined by '|', and
			// are drawn through this filter.
			ultraTree.DrawFilter = new CacheViewerNodeTextDrawFilter();
			UltraTreeNode node = this.ultraTree.Nodes.Add("DrabeTix.Data");
			node.Override.NodeAppearance.Image = new Bitmap(typeof(Dummy), "Resources.copy.png");			
			node.Tag = this.dataPool.RootNode;
			if (dataPool.RootNode.Sources.Count > 0)
			{
				// The GUID suffix keeps the key unique and the "RootSources" prefix tells
				// BeforeExpand which group it is. The single dummy child is replaced on first
				// expand, after which the key is marked loaded.
				string srcKeyValue = "RootSources" + System.Guid.NewGuid().ToString();
				UltraTreeNode srcNode = node.Nodes.Add(srcKeyValue);
				srcNode.Text = "Sources";
				srcNode.Expanded = false;
				srcNode.Nodes.Add("dummy" + srcKeyValue);
				this.nodeLoadedStatus.Add(srcKeyValue,false);
			}

			this.AddAnnotations(dataPool.RootNode,node.Nodes);

			foreach(Field field in dataPool.RootNode.Fields)
				AddField(field,node.Nodes);

			foreach(Document doc in dataPool.RootNode.Documents)
				AddDocument(doc,node.Nodes);
			
			node.Expanded = true;
			
			this.ultraTree.Override.ShowExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;
			this.ultraTree.Override.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Single;
			this.ultraTree.ColumnSettings.HeaderStyle = Infragistics.Win.HeaderStyle.Standard;
			this.ultraTree.ColumnSettings.AutoFitColumns = AutoFitColumns.ResizeAllColumns;
			this.ultraTree.Override.TipStyleNode = TipStyleNode.UseToolTip;
			
			if (!this.SelectFirstField(this.ultraTree.Nodes))
			{
				this.SelectFirstSource(this.ultraTree.Nodes);
			}


			// Set only after the first selection is made, so lazy groups expanded from here on
			// load their children.
			this.initializeTreeFinished = true;
		}

      /// <summary>
      /// Document nodes start expanded and hold, in order, an annotations group, lazy Sources and
      /// Alternatives groups, child documents and then fields. The fields are left out in
      /// structure-only mode.
      /// </summary>
      private void AddDocument(Document document,TreeNodesCollection nodes)
      {
        UltraTreeNode node = nodes.Add(System.Guid.NewGuid().ToString());
        node.Text = document.Name + "|" + document.State.ToString() + "|" + document.Confidence.ToString() + "|" + document.Value;
        node.Override.NodeAppearance.Image = new Bitmap(typeof(Dummy), "Resources.document16.png");
        node.Tag = document;
        node.Expanded = true;

        this.AddAnnotations(document,node.Nodes);

        if (document.Sources.Count > 0)
        {
          // Same lazy pattern as the root sources, under the "Sources" prefix; BeforeExpand reads
          // the parent node's Document tag to fill it.
          string srcKeyValue = "Sources" + System.Guid.NewGuid().ToString();
          UltraTreeNode srcNode = node.Nodes.Add(srcKeyValue);
          srcNode.Text = "Sources";
          srcNode.Expanded = false;
          srcNode.Nodes.Add("dummy" + srcKeyValue);
          this.nodeLoadedStatus.Add(srcKeyValue,false);
        }

        if (document.Alternatives.Count > 0)
        {
          // Alternative documents are added only when this group is first expanded, with
          // AddDocument, so each one gets the full document layout.
          string altKeyValue = "Alternatives" + System.Guid.NewGuid().ToString();
          UltraTreeNode altNode = node.Nodes.Add(altKeyValue);
          altNode.Text = "Alternatives";
          altNode.Expanded = false;
          altNode.Nodes.Add("dummy" + altKeyValue);
          this.nodeLoadedStatus.Add(altKeyValue,false);
        } 


        foreach(Document doc in document.Documents)
          AddDocument(doc,node.Nodes);

        if (!this.showOnlyStructure)
        {
          foreach(Field field in document.Fields)
            AddField(field,node.Nodes);
        }
      }

      /// <summary>
      /// Adds a group node only when the document has annotations. The group and each annotation
      /// text use state Orphan and confidence 0 to fit the four-part text format. The group node
      /// has no tag, so selecting it does nothing.
      /// </summary>
      private void AddAnnotations(DrabeTix.Data.Xml.Document document,TreeNodesCollection nodes)
      {
        if (document.Annotations.Count > 0)
        {
          UltraTreeNode node = nodes.Add(System.Guid.NewGuid().ToString());
          node.Text = "Annotations|" + DrabeTix.Data.Xml.DataState.Orphan.ToString() + "|" + 0.ToString() + "|" + document.Value;

          foreach(DrabeTix.Data.Xml.Annotation anno in document.Annotations)
          {
            UltraTreeNode annoNode = node.Nodes.Add(System.Guid.NewGuid().ToString());
            annoNode.Text = anno.Key + "|" + DrabeTix.Data.Xml.DataState.Orphan.ToString() + "|" + 0.ToString() + "|" + anno.Value;
            annoNode.Override.NodeAppearance.Image = new Bitmap(typeof(Dummy), "Resources.message16.png");
            annoNode.Tag = anno;
            annoNode.Expanded = true;
          }
        }
      }


      /// <summary>
      /// Three cases: a Table becomes a node with column cells for its rows. A TableRow met
      /// directly is skipped, because its table adds rows itself. Any other field becomes a text
      /// node with its documents, subfields and alternatives added at once.
      /// </summary>
      private void AddField(Field field,TreeNodesCollection nodes)
      {
        string nodeKeyValue = System.Guid.NewGuid().ToString();
        UltraTreeNode node;
        if (field is Table)
        {
          node = nodes.Add(nodeKeyValue);
          node.Text = field.Name + "|" + field.State.ToString() + "|" + field.Confidence.ToString() + "|" + field.Value;
          node.Override.NodeAppearance.Image = new Bitmap(typeof(Dummy), "Resources.table16.png");
          node.Tag = field;
          node.Expanded = true;
          // The column set is the union of cell names over all rows: rows with cells {A, B} and
          // {B, C} give columns A, B and C, and a row without C leaves that cell empty.
          if (field.Fields.Count > 0)
          {
            UltraTreeColumnSet columnSet = new UltraTreeColumnSet();
            columnSet.Key = nodeKeyValue;
            foreach(Field row in field.Fields)
            {
              foreach(Field cell in row.Fields)
              {                
                if (!columnSet.Columns.Exists(cell.Name))
                {
                  UltraTreeNodeColumn column = new UltraTreeNodeColumn();
                  column.Key = cell.Name;
                  columnSet.Columns.Add(column);
                }
              }
            }
            columnSet.CellAppearance.BorderColor = Color.Gray;
            columnSet.HeaderStyle = HeaderStyle.Standard;
            // Set on the table node's child collection, so each row node shows its values in these
            // columns.
            node.Nodes.Override.ColumnSet = columnSet;

            foreach(Field row in field.Fields)
            {
              nodeKeyValue = System.Guid.NewGuid().ToString();
              UltraTreeNode rowNode = node.Nodes.Add(nodeKeyValue);
              rowNode.Tag = row;

              foreach(Field cell in row.Fields)
              {
                // The cell's Field is stored in the cell Tag so the hover tooltip can find it;
                // when a row has two cells with the same name, the later one wins.
                rowNode.Cells[cell.Name].Value = cell.Value;
                rowNode.Cells[cell.Name].Tag = cell;
              }
            }
          }

          // Table alternatives are added at once under two nested "Alternatives" nodes with plain
          // GUID keys, so BeforeExpand does not treat them as lazy.
          if (field.Alternatives.Count > 0)
          {
            nodeKeyValue = System.Guid.NewGuid().ToString();
            UltraTreeNode altNode = node.Nodes.Add(nodeKeyValue,"Alternatives");
            nodeKeyValue = System.Guid.NewGuid().ToString();
            UltraTreeNode subAltNode = altNode.Nodes.Add(nodeKeyValue,"Alternatives");

            foreach(Field alt in field.Alternatives)
            {
              AddField(alt,subAltNode.Nodes);
            }
          }
        }
        else if (!(field is TableRow))
        {
          node = nodes.Add(nodeKeyValue);
          node.Text = field.Name + "|" + field.State.ToString() + "|" + field.Confidence.ToString() + "|" + field.Value;
          node.Override.NodeAppearance.Image = new Bitmap(typeof(Dummy), "Resources.text_normal.png");
          node.Tag = field;

          foreach(Document doc in field.Documents)
            AddDocument(doc,node.Nodes);

          foreach(Field fld in field.Fields)
            AddField(fld,node.Nodes);

          // Field alternatives are added at once as well; the group key is a bare GUID, not the
          // "Alternatives" prefix that BeforeExpand looks for.
          if (field.Alternatives.Count > 0)
          {
            nodeKeyValue = System.Guid.NewGuid().ToString();
            UltraTreeNode altNode = node.Nodes.Add(nodeKeyValue);
            altNode.Text = "Alternatives";

            foreach(Field alt in field.Alternatives)
            {
              AddField(alt,altNode.Nodes);
            }
          } 
        }
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
        // The components container holds the timer, popup container and toolbar manager, so
        // disposing it frees those as well.
        if( disposing )
        {
          if(components != null)
          {
            components.Dispose();
          }
        }
        base.Dispose( disposing );
      }
			
      #region Component Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
        this.components = new System.ComponentModel.Container();
        Infragistics.Win.UltraWinTree.Override _Override1 = new Infragistics.Win.UltraWinTree.Override();
        Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
        Infragistics.Win.UltraWinToolbars.UltraToolbar uToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Standard");
        Infragistics.Win.UltraWinToolbars.LabelTool labelTool1 = new Infragistics.Win.UltraWinToolbars.LabelTool("Title");
        Infragistics.Win.UltraWinToolbars.LabelTool labelTool3 = new Infragistics.Win.UltraWinToolbars.LabelTool("Module:");
        Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool1 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Modules");
        Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ShowXml");
        Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Show Only Structure", "");
        Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Expand All");
        Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Collapse All");
        Infragistics.Win.UltraWinToolbars.StateButtonTool shoOnStructureBtn = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Show Only Structure", "");
        Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XmlDataViewer));
        Infragistics.Win.UltraWinToolbars.ButtonTool expandAllBtn = new Infragistics.Win.UltraWinToolbars.ButtonTool("Expand All");
        Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
        Infragistics.Win.UltraWinToolbars.ButtonTool collapseAllBtn = new Infragistics.Win.UltraWinToolbars.ButtonTool("Collapse All");
        Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
        Infragistics.Win.UltraWinToolbars.ButtonTool btnShowXml = new Infragistics.Win.UltraWinToolbars.ButtonTool("ShowXml");
        Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
        Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Cascade");
        Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Expand");
        Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Collapse");
        Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Expand");
        Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
        Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Collapse");
        Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
        Infragistics.Win.UltraWinToolbars.LabelTool titleLblPopup = new Infragistics.Win.UltraWinToolbars.LabelTool("Title");
        Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
        Infragistics.Win.UltraWinToolbars.PopupControlContainerTool popupControlContainerTool1 = new Infragistics.Win.UltraWinToolbars.PopupControlContainerTool("PopupControlContainerTool1");
        Infragistics.Win.UltraWinToolbars.ComboBoxTool modulesCheckBox = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Modules");
        Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(0);
        Infragistics.Win.UltraWinToolbars.LabelTool moduleLblPopup = new Infragistics.Win.UltraWinToolbars.LabelTool("Module:");
        this.timer = new System.Windows.Forms.Timer(this.components);
        this.popupContainer = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
        this.splitContainer1 = new SplitContainer();
        this.ultraTree = new Infragistics.Win.UltraWinTree.UltraTree();
        this.imageViewer = new ImageViewer();
        this._XmlDataViewer_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
        this.ultraToolbars = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
        this._XmlDataViewer_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
        this._XmlDataViewer_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.ultraTree)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.ultraToolbars)).BeginInit();
        this.SuspendLayout();
        // 
        // timer
        // 
        this.timer.Tick += new System.EventHandler(this.timer_Tick);
        // 
        // splitContainer1
        // 
        this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer1.Location = new System.Drawing.Point(0, 32);
        this.splitContainer1.Name = "splitContainer1";
        // 
        // splitContainer1.Panel1
        // 
        this.splitContainer1.Panel1.Controls.Add(this.ultraTree);
        // 
        // splitContainer1.Panel2
        // 
        this.splitContainer1.Panel2.Controls.Add(this.imageViewer);
        this.splitContainer1.Size = new System.Drawing.Size(800, 422);
        this.splitContainer1.SplitterDistance = 393;
        this.splitContainer1.TabIndex = 5;
        // 
        // ultraTree
        // 
        this.ultraTree.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ultraTree.FullRowSelect = true;
        this.ultraTree.HideSelection = false;
        this.ultraTree.Location = new System.Drawing.Point(0, 0);
        this.ultraTree.Name = "ultraTree";
        appearance4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
        _Override1.SelectedNodeAppearance = appearance4;
        this.ultraTree.Override = _Override1;
        this.ultraTree.Size = new System.Drawing.Size(393, 422);
        this.ultraTree.TabIndex = 0;
        this.ultraTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.ultraTree_AfterSelect);
        this.ultraTree.BeforeExpand += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.ultraTree_BeforeExpand);
        this.ultraTree.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.ultraTree_MouseEnterElement);
        this.ultraTree.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this.ultraTree_MouseLeaveElement);
        this.ultraTree.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ultraTree_MouseDoubleClick);
        this.ultraTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ultraTree_MouseUp);
        // 
        // imageViewer
        // 
        this.imageViewer.BackColor = System.Drawing.SystemColors.ControlDark;
        this.imageViewer.Dock = System.Windows.Forms.DockStyle.Fill;
        this.imageViewer.Location = new System.Drawing.Point(0, 0);
        this.imageViewer.Name = "imageViewer";
        this.imageViewer.Size = new System.Drawing.Size(403, 422);
        this.imageViewer.TabIndex = 0;
        // 
        // _XmlDataViewer_Toolbars_Dock_Area_Left
        // 
        this._XmlDataViewer_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
        this._XmlDataViewer_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
        this._XmlDataViewer_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
        this._XmlDataViewer_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
        this._XmlDataViewer_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 32);
        this._XmlDataViewer_Toolbars_Dock_Area_Left.Name = "_XmlDataViewer_Toolbars_Dock_Area_Left";
        this._XmlDataViewer_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 422);
        this._XmlDataViewer_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbars;
        // 
        // ultraToolbars
        // 
        this.ultraToolbars.DesignerFlags = 1;
        this.ultraToolbars.DockWithinContainer = this;
        this.ultraToolbars.LockToolbars = true;
        this.ultraToolbars.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
        this.ultraToolbars.SettingsKey = "";
        this.ultraToolbars.ShowFullMenusDelay = 500;
        this.ultraToolbars.ShowQuickCustomizeButton = false;
        this.ultraToolbars.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
        uToolbar1.DockedColumn = 0;
        uToolbar1.DockedRow = 0;
        uToolbar1.FloatingLocation = new System.Drawing.Point(215, 287);
        uToolbar1.FloatingSize = new System.Drawing.Size(150, 44);
        comboBoxTool1.InstanceProps.Width = 314;
        stateButtonTool2.InstanceProps.IsFirstInGroup = true;
        uToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            labelTool1,
            labelTool3,
            comboBoxTool1,
            buttonTool1,
            stateButtonTool2,
            buttonTool4,
            buttonTool3});
        uToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
        uToolbar1.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
        uToolbar1.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
        uToolbar1.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
        uToolbar1.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
        uToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
        uToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
        uToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
        uToolbar1.Text = "Standard";
        this.ultraToolbars.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            uToolbar1});
        appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
        shoOnStructureBtn.SharedPropsInternal.AppearancesSmall.Appearance = appearance2;
        shoOnStructureBtn.SharedPropsInternal.Caption = "Show Only Structure";
        appearance3.Image = ((object)(resources.GetObject("appearance3.Image")));
        expandAllBtn.SharedPropsInternal.AppearancesSmall.Appearance = appearance3;
        expandAllBtn.SharedPropsInternal.Caption = "Expand All";
        appearance5.Image = ((object)(resources.GetObject("appearance4.Image")));
        collapseAllBtn.SharedPropsInternal.AppearancesSmall.Appearance = appearance5;
        collapseAllBtn.SharedPropsInternal.Caption = "Collapse All";
        appearance6.Image = ((object)(resources.GetObject("appearance5.Image")));
        btnShowXml.SharedPropsInternal.AppearancesSmall.Appearance = appearance6;
        btnShowXml.SharedPropsInternal.Caption = "ShowXml";
        popupMenuTool1.SharedPropsInternal.Caption = "Cascade";
        popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool5,
            buttonTool6});
        appearance7.Image = ((object)(resources.GetObject("appearance6.Image")));
        buttonTool7.SharedPropsInternal.AppearancesSmall.Appearance = appearance7;
        buttonTool7.SharedPropsInternal.Caption = "Expand";
        appearance8.Image = ((object)(resources.GetObject("appearance7.Image")));
        buttonTool8.SharedPropsInternal.AppearancesSmall.Appearance = appearance8;
        buttonTool8.SharedPropsInternal.Caption = "Collapse";
        appearance9.FontData.BoldAsString = "True";
        appearance9.FontData.Name = "Microsoft Sans Serif";
        appearance9.FontData.SizeInPoints = -1F;
        appearance9.ForeColor = System.Drawing.Color.Black;
        appearance9.TextHAlignAsString = "Left";
        titleLblPopup.SharedPropsInternal.AppearancesSmall.AppearanceOnToolbar = appearance9;
        titleLblPopup.SharedPropsInternal.MaxWidth = 100;
        titleLblPopup.SharedPropsInternal.MinWidth = 100;
        popupControlContainerTool1.SharedPropsInternal.Caption = "PopupControlContainerTool1";
        modulesCheckBox.SharedPropsInternal.Caption = "Modules";
        modulesCheckBox.ValueList = valueList1;
        moduleLblPopup.SharedPropsInternal.Caption = "Module:";
        this.ultraToolbars.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            shoOnStructureBtn,
            expandAllBtn,
            collapseAllBtn,
            btnShowXml,
            popupMenuTool1,
            buttonTool7,
            buttonTool8,
            titleLblPopup,
            popupControlContainerTool1,
            modulesCheckBox,
            moduleLblPopup});
        this.ultraToolbars.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbars_ToolClick);
        // 
        // _XmlDataViewer_Toolbars_Dock_Area_Right
        // 
        this._XmlDataViewer_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
        this._XmlDataViewer_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
        this._XmlDataViewer_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
        this._XmlDataViewer_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
        this._XmlDataViewer_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(800, 32);
        this._XmlDataViewer_Toolbars_Dock_Area_Right.Name = "_XmlDataViewer_Toolbars_Dock_Area_Right";
        this._XmlDataViewer_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 422);
        this._XmlDataViewer_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbars;
        // 
        // _XmlDataViewer_Toolbars_Dock_Area_Top
        // 
        this._XmlDataViewer_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
        this._XmlDataViewer_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
        this._XmlDataViewer_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
        this._XmlDataViewer_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
        this._XmlDataViewer_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
        this._XmlDataViewer_Toolbars_Dock_Area_Top.Name = "_XmlDataViewer_Toolbars_Dock_Area_Top";
        this._XmlDataViewer_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(800, 32);
        this._XmlDataViewer_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbars;
        // 
        // _XmlDataViewer_Toolbars_Dock_Area_Bottom
        // 
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 454);
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom.Name = "_XmlDataViewer_Toolbars_Dock_Area_Bottom";
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(800, 0);
        this._XmlDataViewer_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbars;
        // 
        // XmlDataViewer
        // 
        this.BackColor = System.Drawing.SystemColors.Control;
        this.Controls.Add(this.splitContainer1);
        this.Controls.Add(this._XmlDataViewer_Toolbars_Dock_Area_Left);
        this.Controls.Add(this._XmlDataViewer_Toolbars_Dock_Area_Right);
        this.Controls.Add(this._XmlDataViewer_Toolbars_Dock_Area_Bottom);
        this.Controls.Add(this._XmlDataViewer_Toolbars_Dock_Area_Top);
        this.Name = "XmlDataViewer";
        this.Size = new System.Drawing.Size(800, 454);
        this.Enter += new System.EventHandler(this.XmlDataViewer_Enter);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
        this.splitContainer1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.ultraTree)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.ultraToolbars)).EndInit();
        this.ResumeLayout(false);

      }
      #endregion

      /// <summary>
      /// Fixed overlay colors: active fields and rows are yellow, inactive fields use system button
      /// colors, and field overlays use alpha 40.
      /// </summary>
      private class ColorSchema : DrabeTix.Data.Xml.Design.IColorSchema
      {
        public Color ActiveFieldOnImage
        {
          get
          {
            return Color.Yellow;
          }
        }

        public Color ActiveFieldBorderOnImage
        {
          get
          {
            return Color.Yellow;
          }
        }

        public Color InactiveFieldOnImage
        {
          get
          {
            return SystemColors.ButtonFace;
          }
        }

        public Color InactiveFieldBorderOnImage
        {
          get
          {
            return SystemColors.ButtonShadow;
          }
        }

        public Color ActiveRowOnImage
        {
          get
          {
            return Color.Yellow;
          }
        }

        public Color ActiveRowBorderOnImage
        {
          get
          {
            return Color.Yellow;
          }
        }

        public int AlphaForFieldsOnImage
        {
          get
          {
            return 40;
          }
        }
      } // class ColorSchema

      /// <summary>
      /// Builds a new balloon on every tick. The title is the hover field's name, or "Annotation"
      /// when no field is set but a message exists. The timer stops itself here, so one hover gives
      /// one balloon.
      /// </summary>
      private void timer_Tick(object sender, EventArgs e)
      {
        tooltip = new BalloonToolTip();
        tooltip.ForeColor = SystemColors.InfoText;
        tooltip.Icon = BalloonToolTip.BalloonIcons.Info;
        if (field != null)
        {
          tooltip.Title = this.field.Name;
        }
        else if (msg != string.Empty)
        {
          tooltip.Title = "Annotation";
        }
        tooltip.SetBalloonText(ultraTree, msg);
        timer.Stop();
      }

      /// <summary>
      /// Cells are handled first: a cell's Field drives the tooltip. For node elements, a Field tag
      /// is offered to each extension, and the first responsible one with a non-null control is
      /// shown in the popup; if none is, the delayed tooltip is used. Annotation tags clear the
      /// hover field and get their own tooltip text.
      /// </summary>
      private void ultraTree_MouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
      {
        UltraTreeNodeCellUIElement element = e.Element as UltraTreeNodeCellUIElement;
        if (element != null)
        {
          // Stop before Start restarts the countdown, so moving between cells delays the balloon
          // again. A cell without a tag makes ToolTipMessage return early and leave msg unchanged.
          CreateToolTipMessage(element.Cell);
          this.timer.Stop();
          this.timer.Start();
          return;
        }

        TreeNodeUIElement element2 = e.Element as TreeNodeUIElement;
        if (element2 != null)
        {
          UltraTreeNode node = element2.Node;
          if (node != null)
          {
            bool popUpShown = false;
            if (node.Tag != null && node.Tag is DrabeTix.Data.Xml.Field)
            {
              DrabeTix.Data.Xml.Field field = (DrabeTix.Data.Xml.Field)node.Tag;
              if (field != null)
              {
                this.field = field;
              }
              foreach (IResultViewerExtension extension in this.extensions)
              {
                if (extension.IsResponsible(field))
                {
                  Control crlWnd = extension.GetControl(field);
                  if (crlWnd != null)
                  {
                    popupContainer.PopupControl = crlWnd;
                    this.popupContainer.Show();
                    popUpShown = true;
                    break;
                  }
                }
              }
              if (!popUpShown)
              {
                CreateToolTipMessage(node);
                this.timer.Stop();
                this.timer.Start();
              }
            }
            if (node.Tag != null && node.Tag is DrabeTix.Data.Xml.Annotation)
            {
              DrabeTix.Data.Xml.Annotation field = (DrabeTix.Data.Xml.Annotation)node.Tag;
              // Clearing the hover field makes timer_Tick title the balloon "Annotation".
              this.field = null;
              foreach (IResultViewerExtension extension in this.extensions)
              {
                if (extension.IsResponsible(this.field))
                {
                  Control crlWnd = extension.GetControl(this.field);
                  if (crlWnd != null)
                  {
                    popupContainer.PopupControl = crlWnd;
                    this.popupContainer.Show();
                    popUpShown = true;
                    break;
                  }
                }
              }
              if (!popUpShown)
              {
                CreateToolTipMessageAnnotation(field);
                this.timer.Stop();
                this.timer.Start();
              }
            }
          }
        }
      }
		
      private void CreateToolTipMessage(UltraTreeNode node)
      {
        DrabeTix.Data.Xml.Field field = (DrabeTix.Data.Xml.Field)node.Tag;
        this.ToolTipMessage(field);
      }

      private void CreateToolTipMessage(UltraTreeNodeCell cell)
      {
        DrabeTix.Data.Xml.Field field = (DrabeTix.Data.Xml.Field)cell.Tag;
        this.ToolTipMessage(field);
      }


      /// <summary>
      /// Rebuilds msg from scratch and replaces tabs in the value with newlines. When the class
      /// attribute exists but is empty, the base type is shown instead: class "" with baseType
      /// "Date" gives "BaseType: Date". Otherwise the class line is shown, with nothing after the
      /// label when the attribute is absent.
      /// </summary>
      private void ToolTipMessage(DrabeTix.Data.Xml.Field field)
      {
        if (field == null)
          return;

        this.field = field;
        
        string fieldValue = field.Value.Replace("\t","\n");
        msg = string.Empty;
        
        msg += "State: " + field.State.ToString() + "\n";

        msg += "Confidence: " + field.Confidence.ToString() + "\n";
        if(field.GetAttribute("class") != null && field.GetAttribute("class") == string.Empty)
          msg += "BaseType: " + field.GetAttribute("baseType") + "\n\n";
        else
          msg += "Class: " + field.GetAttribute("class") + "\n\n";
        msg += "Value: " + fieldValue;
      }

      /// <summary>
      /// Key and value only; tabs in the value become line breaks, as in field tooltips.
      /// </summary>
      private void CreateToolTipMessageAnnotation(DrabeTix.Data.Xml.Annotation anno)
      {
        if (anno == null)
          return;

        msg = "Key: " + anno.Key + "\n";
        msg += "Value: " + anno.Value.Replace("\t","\n");
      }

      /// <summary>
      /// Only leaving a node or a cell matters. A pending balloon is cancelled, and a shown one is
      /// cleared and disposed.
      /// </summary>
      private void ultraTree_MouseLeaveElement(object sender, Infragistics.Win.UIElementEventArgs e)
      {
        if ((!(e.Element is TreeNodeUIElement)) && (!(e.Element is UltraTreeNodeCellUIElement)))
          return;
        this.timer.Stop();
        if (this.tooltip != null)
        {
          this.tooltip.SetBalloonText(ultraTree, string.Empty);
          this.tooltip.Dispose();
          this.tooltip = null;
        }
      }

      /// <summary>
      /// Only the first new selection is used, and only if it has a tag, so group nodes without
      /// tags do nothing.
      /// </summary>
      private void ultraTree_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
      {
        if (e.NewSelections.Count > 0 && e.NewSelections[0] != null && e.NewSelections[0].Tag != null)
        {
          this.ProceedSelectedTag(e.NewSelections[0].Tag);
        }
      }

      /// <summary>
      /// The two checks are independent: DataNode tags go through full selection handling, and
      /// string tags are loaded by the image viewer as an image path.
      /// </summary>
      private void ProceedSelectedTag(object tag)
      {
        if (typeof(DrabeTix.Data.Xml.DataNode).IsInstanceOfType(tag))
        {
          this.OnSelectionChanged((DrabeTix.Data.Xml.DataNode)tag);
        }
        if (typeof(string).IsInstanceOfType(tag))
        {
          this.imageViewer.SetImage(tag.ToString());
        }
      }

      /// <summary>
      /// Dispatches by tool key. Structure-only toggles the flag and rebuilds the tree, which also
      /// resets the selection. Expand and Collapse act on the selected nodes only, and expanding a
      /// lazy group loads it.
      /// </summary>
      private void ultraToolbars_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
      {
        if(e.Tool.Key == "Show Only Structure")
        {
          ShowOnlyStructure = !ShowOnlyStructure;
          this.Initialize(this.dataPool);
        }
        else if(e.Tool.Key == "Expand All")
        {
          this.ultraTree.ExpandAll();
        }
        else if(e.Tool.Key == "Collapse All")
        {
          this.ultraTree.CollapseAll();
        }
        else if(e.Tool.Key == "Expand")
        {
          using(Infragistics.Win.UltraWinTree.NodeEnumerator enu = ultraTree.SelectedNodes.GetEnumerator())
          {
            while(enu.MoveNext())
            {
              UltraTreeNode node = enu.Current;
              node.Expanded = true;
            }
          }
        }
        else if(e.Tool.Key == "Collapse")
        {
          using(Infragistics.Win.UltraWinTree.NodeEnumerator enu = ultraTree.SelectedNodes.GetEnumerator())
          {
            while(enu.MoveNext())
            {
              UltraTreeNode node = enu.Current;
              node.Expanded = false;
            }
          }
        }
        else if(e.Tool.Key == "ShowXml")
        {
          this.btnShowInXml_Click(null,null);
        }
      }
			
      /// <summary>
      /// Removes every tool in the manager whose key equals the given string.
      /// </summary>
      public void RemoveMenuItem(string item)
      {
        using (Infragistics.Win.UltraWinToolbars.ToolEnumerator enu = this.ultraToolbars.Tools.GetEnumerator())
        {
          while(enu.MoveNext())
          {
            Infragistics.Win.UltraWinToolbars.ToolBase tool = enu.Current;
            
            if(tool.Key == item)
            {
              this.ultraToolbars.Tools.Remove(tool);
            }
          }
        }
      }

      /// <summary>
      /// Adds the command to the "Cascade" popup that right-click opens; nothing happens when that
      /// lookup gives null.
      /// </summary>
      public void AddMenuItem(C.CommandItem item)
      {
        Infragistics.Win.UltraWinToolbars.ToolBase tool = this.ultraToolbars.Tools["Cascade"];

        if(tool == null)
          return;
        CreateTool(item,(Infragistics.Win.UltraWinToolbars.PopupMenuTool)tool);
      }			

      /// <summary>
      /// A tool with the same key is reused rather than duplicated. Its caption, tooltip, shortcut,
      /// images and tag change only where the item gives a non-empty value. A key already used by a
      /// popup menu throws. Otherwise a new tool is built; the switch covers the Button and
      /// StateMenu item types.
      /// </summary>
      private Infragistics.Win.UltraWinToolbars.ToolBase CreateTool(C.CommandItem item)
      {
        using (Infragistics.Win.UltraWinToolbars.ToolEnumerator enu = this.ultraToolbars.Tools.GetEnumerator())
        {
          while(enu.MoveNext())
          {
            Infragistics.Win.UltraWinToolbars.ToolBase tool = enu.Current;
            
            if(tool.Key == item.Key)
            {
              if(tool is Infragistics.Win.UltraWinToolbars.PopupMenuTool)
                throw new System.ArgumentException("Menu item key '"+item.Key+"' is already in use");

              if(item.Name != string.Empty)
                tool.SharedProps.Caption = item.Name;
              if(item.Tooltip != string.Empty)
                tool.SharedProps.ToolTipText = item.Tooltip;
              if(item.Shortcut != System.Windows.Forms.Shortcut.None)
                tool.SharedProps.Shortcut = item.Shortcut;
              if(item.Image != null)
              {
                tool.SharedProps.AppearancesSmall.Appearance.Image = item.Image;

                if (item.ImageLarge == null)
                {
                  tool.SharedProps.AppearancesLarge.Appearance.Image = item.Image;
                }
                else
                {
                  tool.SharedProps.AppearancesLarge.Appearance.Image = item.ImageLarge;
                }
              }

              if(item.Tag != null)
                tool.Tag = item.Tag;

              // Removing before adding keeps exactly one Clicked handler attached when the same
              // item is applied more than once.
              tool.ToolClick -= new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(item.Clicked);
              tool.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(item.Clicked);

              return tool;
            }
          }
        }

        // create new tool

        Infragistics.Win.UltraWinToolbars.ToolBase newTool = null;

        switch(item.Type)
        {
          case C.CommandItemType.Button:
            newTool = new Infragistics.Win.UltraWinToolbars.ButtonTool(item.Key);
            break;
          case C.CommandItemType.StateMenu:
            newTool = new Infragistics.Win.UltraWinToolbars.StateButtonTool(item.Key);
            // CheckBox style shows the tool image as the checked state; any other style shows a
            // checkmark.
            if(item.CheckBoxStyle == C.CheckBoxStyle.CheckBox)
              ((Infragistics.Win.UltraWinToolbars.StateButtonTool)newTool).MenuDisplayStyle =  Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
            else  
              ((Infragistics.Win.UltraWinToolbars.StateButtonTool)newTool).MenuDisplayStyle =  Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayCheckmark;
            ((Infragistics.Win.UltraWinToolbars.StateButtonTool)newTool).Checked = item.Checked;
            break;
        }

        newTool.SharedProps.Caption = item.Name;
        newTool.SharedProps.ToolTipText  = item.Tooltip;
        newTool.SharedProps.Shortcut = item.Shortcut;

        // Separator makes the tool start a new group, which draws a separator line before it.
        newTool.InstanceProps.IsFirstInGroup = item.Separator;

        newTool.SharedProps.Enabled = item.Enabled;

        if(item.Image != null)
        {
          newTool.SharedProps.AppearancesSmall.Appearance.Image = item.Image;
          if (item.ImageLarge == null)
          {
            newTool.SharedProps.AppearancesLarge.Appearance.Image = item.Image;
          }
          else
          {
            newTool.SharedProps.AppearancesLarge.Appearance.Image = item.ImageLarge;
          }
        }

        if(item.Tag != null)
          newTool.Tag = item.Tag;

        newTool.ToolClick -= new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(item.Clicked);
        newTool.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(item.Clicked);

        // The tool joins the manager's collection before the popup overload places it in a menu.
        this.ultraToolbars.Tools.Add(newTool);

        return newTool;
      }			

      /// <summary>
      /// Adds the tool to the menu only if no entry there has the same key, so calling AddMenuItem
      /// again updates the tool in place.
      /// </summary>
      private Infragistics.Win.UltraWinToolbars.ToolBase CreateTool(C.CommandItem item,Infragistics.Win.UltraWinToolbars.PopupMenuTool popupTool)
      {
        Infragistics.Win.UltraWinToolbars.ToolBase tool = this.CreateTool(item);
          
        if(this.GetTool(item.Key,popupTool) == null)
          popupTool.Tools.Add(tool);
        
        return tool;
      }			

      /// <summary>
      /// Linear search of the menu's own tools by key; returns null when none match.
      /// </summary>
      private Infragistics.Win.UltraWinToolbars.ToolBase GetTool(string key,Infragistics.Win.UltraWinToolbars.PopupMenuTool menu)
      {
        using (Infragistics.Win.UltraWinToolbars.ToolEnumerator enu = menu.Tools.GetEnumerator())
        {
          while(enu.MoveNext())
          {
            Infragistics.Win.UltraWinToolbars.ToolBase mitem = enu.Current;
            
            if(mitem.Key == key)
            {
              return mitem;
            }
          }
        }

        return null;
      }			

      /// <summary>
      /// A right-click selects the node under the pointer and raises ContextMenuPopup for DataNode
      /// tags. It then opens the "Cascade" menu at the cursor. A click on empty space shows no
      /// menu.
      /// </summary>
      private void ultraTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
        if (e.Button == MouseButtons.Right)
        {
          Infragistics.Win.UltraWinTree.UltraTreeNode node = this.ultraTree.GetNodeFromPoint(e.X,e.Y);
          if (node != null)
          {
            node.Selected = true;
            if(node.Tag != null && node.Tag is DrabeTix.Data.Xml.DataNode)
              this.OnContextMenuPopup((DrabeTix.Data.Xml.DataNode)node.Tag);
            this.ultraToolbars.ShowPopup("Cascade",System.Windows.Forms.Cursor.Position);
          }
        }
      }

      private void LoadPool(DataPool pool)
      {
        Document doc = null;
        if(pool.RootNode.Documents.Count > 0)
        {
          doc = pool.RootNode.Documents[0];
        }
        else
        {
          doc = (Document)pool.RootNode;
        }
      }

      /// <summary>
      /// When focus returns, the current selection is processed again so the image viewer and
      /// ResourceSelected subscribers show this viewer's node.
      /// </summary>
      private void XmlDataViewer_Enter(object sender, EventArgs e)
      {
        if (this.ultraTree.SelectedNodes.Count > 0 && ultraTree.SelectedNodes[0] != null && ultraTree.SelectedNodes[0].Tag != null)
        {
          this.ProceedSelectedTag(ultraTree.SelectedNodes[0].Tag);
        }
      }

      public DrabeTix.Data.Xml.DataPool DataPool
      {
        get { return this.dataPool; }
      }

      /// <summary>
      /// Find is enabled and handled every time.
      /// </summary>
      [CommandUIHandler("command:Find")]
      protected void CommandFindUIHandler(object sender,CommandUIEventArgs args)
      {
        args.Enabled = true;  
        args.Handled = true;
      }

      /// <summary>
      /// Reuses the open dialog unless it was closed, then points it at this tree each time and
      /// puts it into edit mode.
      /// </summary>
      [CommandHandler("command:Find")]
      protected void CommandFind(object sender,CommandRoutedEventArgs args)
      {
        if ( this.searchForm == null || this.createSearchForm)
        {
          this.searchForm = new FormSearch();
          this.searchForm.FormClosed += new FormClosedEventHandler(searchForm_FormClosed);
          this.createSearchForm = false;
        }
        this.searchForm.Tree = this.ultraTree;
        this.searchForm.Show();

        this.searchForm.EnterEditMode();
      }

      /// <summary>
      /// Expanding everything also triggers the lazy load of every Sources and Alternatives group,
      /// which is why the wait cursor is shown.
      /// </summary>
      public void ExpandAll()
      {
        this.Cursor = Cursors.WaitCursor;
        this.ultraTree.ExpandAll();
        this.Cursor = Cursors.Default;
      }

      /// <summary>
      /// Loads the selected id's pool from the current folder and rebuilds through
      /// InitializeControl; read failures only show a message.
      /// </summary>
      private void comboBox_ToolValueChanged(object sender, Infragistics.Win.UltraWinToolbars.ToolEventArgs e)
      {
        if (this.comboBox.SelectedItem != null)
        {
          try
          {
            this.dataPool = this.currentCacheFolder.GetItem((string)this.comboBox.SelectedItem.DataValue);
            this.InitializeControl(); // Invalidate XmlDataViewer, rather than 'Initialize(XmlDataCacheFolder)', to just change the XML file
          }
          catch(Exception exc)
          {
            MessageBox.Show("Cannot read result. " + exc.Message,"Visual Designer", MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }
        }
      }

      /// <summary>
      /// Process.Start opens the selected id with the program associated with its file type. Any
      /// error, including having no selection, is reported in a message box.
      /// </summary>
      private void btnShowInXml_Click(object sender, System.EventArgs e)
      {
        // opens the xml-file for viewing
        try
        {
          System.Diagnostics.Process.Start((string)this.comboBox.SelectedItem.DataValue);
        }
        catch(Exception exc)
        {
          MessageBox.Show(exc.Message,"Capture Docuement Reader",MessageBoxButtons.OK,MessageBoxIcon.Hand);
        }
      }

      /// <summary>
      /// The list kept in commandForwardingList.
      /// </summary>
      public List<object> CommandBindingObjects
      {
        get { return this.commandForwardingList; }
      }

      /// <summary>
      /// Marks the dialog as closed so CommandFind builds a new one.
      /// </summary>
      private void searchForm_FormClosed(object sender, FormClosedEventArgs e)
      {
        this.createSearchForm = true;
      }

      /// <summary>
      /// Acts on the current selection, not on the node under the pointer, and publishes a
      /// double-click only for DataNode tags.
      /// </summary>
      private void ultraTree_MouseDoubleClick(object sender, MouseEventArgs e)
      {
        if (this.ultraTree.SelectedNodes.Count > 0 && ultraTree.SelectedNodes[0] != null && ultraTree.SelectedNodes[0].Tag != null)
        {
          object selectedTag = this.ultraTree.SelectedNodes[0].Tag;
          if (typeof(DrabeTix.Data.Xml.DataNode).IsInstanceOfType(selectedTag))
          {
            this.OnResourceDoubleClick((DrabeTix.Data.Xml.DataNode)selectedTag);
          }
        }
      }

      #region Event to notify Design on user selection
      /// <summary>
      /// Published under this topic with the selected node; InitializeControl publishes null for
      /// pools that contain an exception.
      /// </summary>
      [EventPublication("topic://ResourceSelected")]
      public event System.EventHandler<DataEventArgs<object>> ResourceSelected;

      /// <summary>
      /// Wraps the node in DataEventArgs tagged with the topic string and raises the event if
      /// anyone subscribed.
      /// </summary>
      public void OnResourceSelected(DataNode field)
      {
        if (this.ResourceSelected != null)
        {
          this.ResourceSelected(this, new DataEventArgs<object>(field,"topic://ResourceSelected"));
        }
      }
      #endregion

      #region Event to notify Design the user double-clicked an object
      /// <summary>
      /// Published under this topic when a DataNode-tagged node is double-clicked.
      /// </summary>
      [EventPublication("topic://ResourceDoubleClick")]
      public event System.EventHandler<DataEventArgs<object>> ResourceDoubleClick;

      /// <summary>
      /// Raises ResourceDoubleClick with the node wrapped like ResourceSelected, only when anyone
      /// subscribed.
      /// </summary>
      public void OnResourceDoubleClick(DataNode field)
      {
        if (this.ResourceDoubleClick != null)
        {
          this.ResourceDoubleClick(this, new DataEventArgs<object>(field,"topic://ResourceDoubleClick"));
        }
      }
      #endregion
      
      /// <summary>
      /// BeforeExpand returns at once while this is false, which covers the whole InitializeTree1
      /// build.
      /// </summary>
      bool initializeTreeFinished = false; // to avoid spontaneous call of TreeNodesCollection.Add
	  /// <summary>
	  /// Lazy group key to loaded flag: false when the group is created, true after its first
	  /// expand. Cleared on every rebuild, and the GUID suffixes keep keys unique.
	  /// </summary>
	  Dictionary<string, bool> nodeLoadedStatus = new Dictionary<string, bool>();

		/// <summary>
		/// Fills a lazy group on its first expand. It returns early during the build, for untracked
		/// keys and for groups already loaded. By key prefix it then replaces the dummy child with
		/// alternative documents, root sources or the parent document's sources. Example: a first
		/// expand of "Sources..." adds the sources and sets the flag, so a second expand returns
		/// early.
		/// </summary>
		private void ultraTree_BeforeExpand(object sender,Infragistics.Win.UltraWinTree.CancelableNodeEventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				if (!this.initializeTreeFinished)
					return;
				if (e.TreeNode == null)
					return;
				UltraTreeNode node = e.TreeNode;
				if (!nodeLoadedStatus.ContainsKey(node.Key))
					return;
				if (nodeLoadedStatus[node.Key])
					return;

				if (node.Key.StartsWith("Alternatives"))
				{
					Cursor.Current = Cursors.WaitCursor;
					// If the parent tag is not a Document, nothing is added, but the key is still
					// marked loaded below.
					if (node.Parent.Tag is DrabeTix.Data.Xml.Document)
					{
						Document document = node.Parent.Tag as DrabeTix.Data.Xml.Document;
						if (document != null)
						{
							node.Nodes.Clear();
							foreach(Document sibbling in document.Alternatives)
							{
								AddDocument(sibbling,node.Nodes);
							}
						}
					}
				}
				else if (node.Key.StartsWith("RootSources"))
				{
					node.Nodes.Clear();
					foreach (DrabeTix.Data.Xml.Source src in dataPool.RootNode.Sources)
					{
						AddSourceToNode(src,node);
					}
				}
				else if (node.Key.StartsWith("Sources"))
				{
					Document document = node.Parent.Tag as DrabeTix.Data.Xml.Document;
					if (document != null)
					{
						node.Nodes.Clear();
						foreach (DrabeTix.Data.Xml.Source src in document.Sources)
						{
							AddSourceToNode(src,node);
						}
					}
				}

				nodeLoadedStatus[node.Key] = true;
			}
			finally
			{
				// Runs on every path, including the early returns, so the wait cursor never stays
				// on.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Holds a FieldBindingProxy and shows it as its Name wherever ToString is used for
		/// display.
		/// </summary>
		private class FieldBindingProxyContext
		{
      
			private DrabeTix.Data.Xml.Design.FieldBindingProxy fieldBindingProxy;
      
			public FieldBindingProxyContext(DrabeTix.Data.Xml.Design.FieldBindingProxy fieldBindingProxy)
			{
				this.fieldBindingProxy = fieldBindingProxy;
			}
			
			public DrabeTix.Data.Xml.Design.FieldBindingProxy FieldBindingProxy
			{
				get { return this.fieldBindingProxy; }
			}			

			public override string ToString()
			{
				return this.fieldBindingProxy.Name;
			}
		}

		/// <summary>
		/// Holds a TableRowBindingProxy and shows it as its 1-based row number.
		/// </summary>
		private class TableRowBindingProxyContext
		{
			private DrabeTix.Data.Xml.Design.TableRowBindingProxy tableRowBindingProxy;
			
			public TableRowBindingProxyContext(DrabeTix.Data.Xml.Design.TableRowBindingProxy tableRowBindingProxy)
			{
				this.tableRowBindingProxy = tableRowBindingProxy;
			}
			
			public DrabeTix.Data.Xml.Design.TableRowBindingProxy TableRowBindingProxy
			{
				get { return this.tableRowBindingProxy; }
			}			

			public override string ToString()
			{
				// Number from the row's position in its parent list: index 0 shows "1". "ERROR" is
				// returned when the parent is not a TableRowBindingProxyList, and a row missing
				// from the list gives "0".
				DrabeTix.Data.Xml.Design.TableRowBindingProxyList list = tableRowBindingProxy.Parent as DrabeTix.Data.Xml.Design.TableRowBindingProxyList;
				if (list == null)
					return "ERROR";

				return (list.IndexOf(this.TableRowBindingProxy) + 1).ToString();
			}
		}

    /// <summary>
    /// Both delegates receive CacheEventArgs wrapping the node involved.
    /// </summary>
    public delegate void ContextMenuEventHandler(object sender,CacheEventArgs e);
    public delegate void SelectionChangedEventHandler(object sender,CacheEventArgs e);
	}
	}
