using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.CopyPaste;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Icons;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// A tree view.
	/// </summary>
	public class CafeTreeView : System.Windows.Forms.TreeView, IViewContainer
	{
		#region Construction / Destruction

		/// <summary>
		/// Constructs a new tree view instance.
		/// </summary>
		public CafeTreeView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructs a new tree view instance.
		/// </summary>
		/// <param name="controller">Controller associated with the view.</param>
		/// <param name="parent">Parent of the view.</param>
		/// <param name="rootControllers">The controllers the tree view starts with</param>
		public CafeTreeView(IController controller, IView parent, ControllerCollection rootControllers)
		{
			InitializeComponent();

			// Init the rest of the object
			Init(controller, parent, rootControllers);
		}

		/// <summary>
		/// Initializes class members.
		/// </summary>
		/// <param name="controller">Controller associated with the view.</param>
		/// <param name="parent">Parent of the view.</param>
		/// <param name="rootController">The controller the tree view starts with.</param>
		public void Init(IController controller, IView parent, IController rootController)
		{
			// A single root is wrapped in a collection, so both Init overloads share one path.
			ControllerCollection rootControllers = new ControllerCollection();
			rootControllers.Add(rootController);

			Init(controller, parent, rootControllers);
		}

		/// <summary>
		/// Initializes class members.
		/// </summary>
		/// <param name="controller">Controller associated with the view.</param>
		/// <param name="parent">Parent of the view.</param>
		/// <param name="rootControllers">The controllers the tree view starts with.</param>
		public void Init(IController controller, IView parent, ControllerCollection rootControllers)
		{
			// Set members
			this.parent = parent;
			this.displayed = true;
			this.title = this.GetType().Name;

			// Create view specific actions
			actions = new ActionCollection();

			// Init members
			this.controller = controller;

			// Get image list
			this.cafeImageList = IXCafe.IconManager.GetImageList(true);
			// The tree uses the image list from the cafe image list for the node icons.
			this.ImageList = cafeImageList.ImageList;

			// Add the root nodes
			foreach (IController childController in rootControllers)
				Insert (childController, childController.InsertOrder, -1);
			
			// Selected first root node
			if (this.Nodes.Count > 0)
			{
				// The first root node is selected, and AfterSelect is raised by hand for it.
				// userSelection starts as true, so this first call sends a select event and then
				// clears the flag.
				this.SelectedNode = Nodes[0] as CafeTreeNode;
				this.OnAfterSelect (new System.Windows.Forms.TreeViewEventArgs(this.SelectedNode));
			}

			// Register additional state change handler
			appStateSelectChangeHandler = new SelectChangeEventHandler(AppState_SelectChange);
			// The tree listens for selection changes made elsewhere in the app, so it can follow
			// them. CleanUp removes this handler.
			this.controller.AppState.SelectOpenChange += appStateSelectChangeHandler;

			// Register context action command click handler
			contextActionCommandClickHandler = new EventHandler(contextActionCommand_Click);
			// These handlers are created once and reused, so that the -= calls in the Unregister
			// methods match the += calls exactly.
			contextMenuItemClickedHandler = new ToolStripItemClickedEventHandler(contextMenu_ItemClicked);
			contextMenuClosedHandler = new ToolStripDropDownClosedEventHandler(contextMenu_Closed);
		}

		private void InitializeComponent()
		{
			this.AllowDrop = true;
			HideSelection = false;
		}

		#endregion
			
		#region Attributes

		/// <summary>
		/// Gets or sets the title of the view.
		/// </summary>
		public string Title
		{
			get { return title; }
			set
			{ 
				title = value;

				// Notify that title has changed
				if (TitleChanged != null)
					TitleChanged(this, new System.EventArgs());
			}
		}

		/// <summary>
		/// Returns the view descriptor.
		/// </summary>
		public ViewDescriptor Descriptor
		{
			get { return null; }
		}

		/// <summary>
		/// Gets or sets the controller associated with the view.
		/// </summary>
		public virtual IController Controller
		{
			get { return controller; }
			set { controller = value; }
		}

		/// <summary>
		/// Gets or sets the parent of the view.
		/// </summary>
		public IView ParentView
		{
			get { return parent; }
			set { parent = value;  }
		}

		/// <summary>
		/// Determines if the view is displayed or not.
		/// </summary>
		public bool Displayed
		{
			get { return displayed; }
			set 
			{ 
				displayed = value;

				// Notify that display state has changed
				if (DisplayChanged != null)
					DisplayChanged(this, new System.EventArgs());
			}
		}

		/// <summary>
		/// Reports if the object or the view is able to provide functionality reasonably.
		/// </summary>
		public virtual bool Available
		{
			get { return true; }
		}

		/// <summary>
		/// Gets or sets if the view is active.
		/// </summary>
		public virtual bool Active
		{
			get { return active; }
			set { active = value; }
		}

		/// <summary>
		/// Gets or sets if the view contains valid data.
		/// </summary>
		public virtual bool Valid
		{
			get { return valid; }
			set { valid = value;  }
		}

		/// <summary>
		/// Gets or sets if the view is read only.
		/// </summary>
		public virtual bool ReadOnly
		{
			get { return false; }
			set { }
		}
		
		/// <summary>
		/// Reports if the view supports more than one controller at a time.
		/// </summary>
		public bool SupportsMultipleControllers
		{ get { return false; } }
		
		#endregion

		#region Methods

		/// <summary>
		/// Returns available actions for the view.
		/// </summary>
		/// <param name="actionType">Type of actions that are requested.</param>
		/// <param name="actionContext">Context of actions that are requested.</param>
		/// <returns>A collection of available actions. </returns>
		public virtual ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg)
		{
			switch (actionContext)
			{
				case (ActionContext.Context):
					return actions;
			}
			return null;
		}

		/// <summary>
		/// Return available options for the view.
		/// </summary>
		/// <returns>A collection of options.</returns>
		public virtual OptionCollection GetOptions()
		{
			return null;
		}
			
		/// <summary>
		/// Gets a collection of the view's children views.
		/// </summary>
		public ViewCollection Children
		{
			get
			{
				ViewCollection children = new ViewCollection();
				// The Update call inside this getter repaints the control once for each root node.
				foreach(CafeTreeNode cafeTreeNode in Nodes)
				{
					children.Add(cafeTreeNode);
					this.Update();
				}
				return children;
			}
		}
			
		/// <summary>
		/// Used to release any resources claimed by the view.
		/// </summary>
		public virtual void CleanUp()
		{
			// This must run while controller is still set, because the last lines of this method
			// set Controller to null.
			controller.AppState.SelectOpenChange -= appStateSelectChangeHandler;
			
			// Unregister context action command click handler
			UnregisterContextActionCommandClickHandler();
			
			// Unregister context menu event handlers
			UnregisterContextMenuEventHandlers();
			
			// Clean up childrens
			foreach (CafeTreeNode child in Children)
				child.CleanUp();
			// Clearing only empties the new collection returned by the Children getter. The tree's
			// nodes are not removed.
			Children.Clear();
			
			ParentView = null;
			Controller = null;
		}
			
		/// <summary>
		/// Inserts a view into the parent view.
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="insertOrder"></param>
		/// <param name="index"></param>
		public virtual IView Insert(IController controller, InsertOrder insertOrder, int index)
		{
			CafeTreeNode cafeTreeNode = null;
			// Only visible controllers get a node. For all others, null is
			// returned.
			if (controller.Visibility == ControllerVisibility.Visible)
			{
				// Create tree node and
				// add new object as view to the controller
				cafeTreeNode = new CafeTreeNode(controller, this);
				// The node is registered as a view of its controller. AppState_SelectChange finds
				// the node through the controller's Views list.
				controller.Views.Add(cafeTreeNode);
				
				Insert (cafeTreeNode, insertOrder);
				this.Update();
			}
			return cafeTreeNode;
		}

		/// <summary>
		/// Remove controller from visibility list.
		/// </summary>
		/// <param name="controller"></param>
		public virtual IView Remove(IController controller)
		{ return null;	}

		/// <summary>
		/// Updates the view.
		/// </summary>
		/// <param name="updateMode">The update mode.</param>
		public virtual void UpdateView(ViewUpdateMode updateMode)
		{ Valid = true; }

		/// <summary>
		/// Returns the active view property view
		/// (The last added one).
		/// </summary>
		public virtual IView ActiveView 
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Inserts a new node
		/// </summary>
		/// <param name="cafeTreeNode"></param>
		/// <param name="insertOrder"></param>
		public void Insert(CafeTreeNode cafeTreeNode, InsertOrder insertOrder)
		{
			int index = 0;
			switch (insertOrder)
			{
				case InsertOrder.Sorted:
					if (Nodes.Count > 0)
					{
						// Sorted insertion stops at the first node whose text sorts at or after
						// the new node's text, but skips over any node whose controller wants the
						// Top order. Top nodes therefore stay ahead of all sorted nodes, even when
						// their text sorts later. Example: with nodes [Top "Z", "B", "D"],
						// inserting "C" yields index 2, giving [Z, B, C, D].
						for (; (index < Nodes.Count) &&
							(Nodes[index].Text.CompareTo(cafeTreeNode.Text) < 0 ||
							(Nodes[index] as CafeTreeNode).Controller.InsertOrder == InsertOrder.Top);
							index++) {}
					}
					break;
				// Top leaves the index at 0, so the newest Top node goes ahead of any earlier Top
				// nodes.
				case InsertOrder.Top:
					break;
				case InsertOrder.Bottom:
				// Bottom, and any order not named here, appends after the last node.
				default:
					index = Nodes.Count;
					break;
			}

			Nodes.Insert(index, cafeTreeNode);
			this.Update();
		}

		#endregion
		
		#region Attributes

		/// <summary>
		/// Gets or sets the SendSelectionAppEvents flag.
		/// If the flag is not set no select app event is fired when
		/// an item is selected in the tree view.
		/// </summary>
		public bool SendSelectionAppEvents
		{
			get { return sendSelectionAppEvents; }
			set { sendSelectionAppEvents = value; }
		}

		/// <summary>
		/// Gets a reference to the cafe image list.
		/// </summary>
		public CafeImageList CafeImageList
		{
			get { return cafeImageList; }
		}
		
		#endregion
		
		#region Implementation

		protected bool					displayed;
		private bool					active;
		private bool					valid;
		protected string				title;
		protected IView					parent;
		protected IController			controller;
		protected ActionCollection		actions;
		protected CafeImageList			cafeImageList;
		private bool					sendSelectionAppEvents = true;

		private bool					userSelection = true;
		private bool					keyDownReceived = false;
		private bool					nodeIsReselected = false;
		private bool					nodeIsExpanding = false;
		private bool					nodeIsCollapsing = false;
		private Color					highlightBackColor = SystemColors.Highlight;
		private Color					highlightForeColor = SystemColors.HighlightText;
		private CafeTreeNode			currentHighlightedNode = null;
		
		SelectChangeEventHandler		appStateSelectChangeHandler;
		
		private void AppState_SelectChange(object sender, SelectChangeEventArgs e)
		{		
			// We are only concerned about the selection inside object list
			if (controller.AppState.SelectedAreaType == AreaType.Navigation || !e.UpdateAreas)
				return;

			if (controller.AppState.SelectedItems.Count == 0)
				SelectedNode = null;

			else if (controller.AppState.SelectedItems.Count == 1)
			{
				IController controller = this.controller.AppState.SelectedItems[0];
				// Find a tree node for the controller
				CafeTreeNode cafeTreeNode = FindTreeNodeOfController(null, controller);
				
				// Excape all relevant nodes
				if (cafeTreeNode == null)
					cafeTreeNode = FindTreeNodeOfController(null, controller.Parent); 
				if (cafeTreeNode != null)
					cafeTreeNode.ExpandData(true);

				// Select nodes in the tree view
				foreach (IView view in controller.Views)
				{
					if (view is CafeTreeNode)
					{
						// The controller may hold several views. The last CafeTreeNode among them
						// ends up selected.
						SelectedNode = view as CafeTreeNode;
						if (SelectedNode != null)
						{
							SelectedNode.EnsureVisible();
						}
					}
				}
			}
			else
				SelectedNode = null;
		}

		#region Context menu

		EventHandler				contextActionCommandClickHandler;
		ToolStripItem				contextActionCommand;
		ContextMenuStrip			contextMenu;
		ToolStripItemClickedEventHandler		contextMenuItemClickedHandler;
		ToolStripDropDownClosedEventHandler		contextMenuClosedHandler;
		CafeTreeNode				selectedNodeBeforeContextMenu;

		/// <summary>
		/// This runs when a command from the context menu is clicked, before contextMenu_Closed.
		/// contextActionCommand is still set at that point, so Closed does not restore the
		/// selection.
		/// </summary>
		private void contextActionCommand_Click(object sender, EventArgs e)
		{
			// Re-select the node that initiated the context menu
			if (selectedNodeBeforeContextMenu != null &&
				selectedNodeBeforeContextMenu.Controller == this.Controller.AppState.OpenItem) 
				SelectedNode = selectedNodeBeforeContextMenu;
			
			// Unregister context action command click handler
			UnregisterContextActionCommandClickHandler();
		}

		private void contextMenu_ItemClicked(
			object sender, 
			System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			// Register context action command click handler
			RegisterContextActionCommandClickHandler(e.ClickedItem);
		}

		public void contextMenu_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
		{
			// If context action command is null then the user has clicked outside the
			// context menu without selecting a command - in this case the selected node
			// before showing the context menu will be re-selected
			if (this.contextActionCommand == null)
				SelectedNode = selectedNodeBeforeContextMenu;

			// Unregister context menu event handlers
			UnregisterContextMenuEventHandlers();
		}
		#endregion
		
		#region Event handling

		#region Notification event handling
		
		/// <summary>
		/// Occurs when the display state of the view has changed.
		/// </summary>
		public event System.EventHandler DisplayChanged;

		/// <summary>
		/// Occurs when the title associated with the view has changed.
		/// </summary>
		public event System.EventHandler TitleChanged;

		#endregion

		protected override void OnAfterSelect(System.Windows.Forms.TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			HandleAfterSelectEvent(e.Node as CafeTreeNode);
		}
		
		private void HandleAfterSelectEvent(CafeTreeNode selectedNode)
		{
			// While a modal form is in the parent chain, no app-wide select event is sent and the
			// pending user selection is dropped.
			if (HasModalParentForm())
			{
				userSelection = false;
				return;
			}

			// Only selections that came from a click or a key send an event. Programmatic
			// SelectedNode changes, such as those from AppState_SelectChange, arrive with the flag
			// cleared, so the select does not echo back to the app.
			if (this.userSelection)
			{
				if (selectedNode != null)
				{
					AreaType areaType = AreaType.Navigation;

					SelectEventData selectEventData = new SelectEventData();
					selectEventData.AddNavigationHistory = SendSelectionAppEvents;
					selectEventData.UpdateAreas = SendSelectionAppEvents;
					selectEventData.SelectedAreaType = areaType;

					// Send select event
					SelectOpenEvent selectEvent = new SelectOpenEvent(this, selectEventData, selectedNode.Controller);
					// NULL-guard for app start up
					IController globalAppEventController = this.Controller; 
					// A node's controller may be null during startup. In that case the event is
					// routed through the view's own controller instead.
					if (selectedNode.Controller != null)
						globalAppEventController = selectedNode.Controller;
					globalAppEventController.ProcessAppEvent(selectEvent);
				}
				userSelection = false;
			}
		}

		protected override void OnBeforeSelect(System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			base.OnBeforeSelect(e);
			HandleBeforeSelectEvent(e.Node as CafeTreeNode);
		}
		
		private void HandleBeforeSelectEvent(CafeTreeNode selectedNode)
		{
			// Before the selection moves, the last active property view is asked to update its
			// model item collection.
			if (userSelection)
				if (Controller.AppState.LastActiveBasePropertyView != null)
					Controller.AppState.LastActiveBasePropertyView.UpdateModelItemCollection();
		}

		protected override void OnBeforeExpand(System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			nodeIsExpanding = true;

			base.OnBeforeExpand(e);
			
			CafeTreeNode cafeTreeNode = e.Node as CafeTreeNode;
			try
			{
				// The node can cancel the expand in BeforeExpandData. In that case no data is
				// loaded.
				cafeTreeNode.BeforeExpandData(e);
				if (e.Cancel)
					return;

				// Get node data
				string msgString = String.Empty;
				// The status message is shown only while the node is still collapsed, before its
				// data is loaded.
				if (!cafeTreeNode.IsExpanded)
				{
					msgString = IXCafe.GetString("CafeTreeView.ProgressFeedback.ExpandData");
					controller.ProcessAppEvent(new MessageEvent(this, msgString, MessageEventType.StatusInfo));
				}

				cafeTreeNode.ExpandData(true);

				// Each child's data is expanded with false as well as the node's own. The shown
				// code does not make clear what the false argument limits.
				foreach (System.Windows.Forms.TreeNode child in cafeTreeNode.Nodes)
					if (child is CafeTreeNode)
						(child as CafeTreeNode).ExpandData(false);

				// A node without children never gets an AfterExpand, so the status and the
				// expanding flag are finished here.
				if (cafeTreeNode.Nodes.Count == 0)
				{
					controller.ProcessAppEvent(new MessageEvent(this, 
						IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), 
						MessageEventType.StatusInfo));
					nodeIsExpanding = false;
				}
			}
			catch (System.Exception exc)
			{
				string msg = IXCafe.FormatString("CafeTreeView.ExpandNodeException", cafeTreeNode.Text);
				CafeException cafeException = 
					exc is CafeException ? (CafeException)exc : new CafeException(msg, exc);
				controller.ProcessAppEvent(new MessageEvent(this, msg, 
					cafeException, MessageEventType.SystemErrorDetails));
			}
		}

		protected override void OnAfterExpand(System.Windows.Forms.TreeViewEventArgs e)
		{
			// The control is repainted before the node's AfterExpandData runs.
			this.Refresh();

			base.OnAfterExpand(e);

			CafeTreeNode cafeTreeNode = e.Node as CafeTreeNode;
			cafeTreeNode.AfterExpandData(e);

			nodeIsExpanding = false;

			controller.ProcessAppEvent(new MessageEvent(this, 
				IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), 
				MessageEventType.StatusInfo));
		}

		protected override void OnBeforeCollapse(System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			nodeIsCollapsing = true;

			base.OnBeforeCollapse (e);
		}

		protected override void OnAfterCollapse(System.Windows.Forms.TreeViewEventArgs e)
		{
			base.OnAfterCollapse (e);

			nodeIsCollapsing = false;
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// A left click counts as a user selection, so the following AfterSelect sends a
				// select event. HandleAfterSelectEvent then clears the flag again.
				userSelection = true;

				// First call BeforeSelect explicitly (as workaround for a .Net bug, which reports 
				// wrong are type when clicking a subnode of a not-visited branch). When item is
				// selected yet, skip the event.
				CafeTreeNode cafeTreeNode = GetNodeAt(e.X, e.Y) as CafeTreeNode;
				// BeforeSelect is raised by hand before the base click handling runs, because the
				// click may change the tree. The reselect flag has to be captured before the base
				// call, because base.OnMouseDown may already move the selection to the clicked
				// node.
				HandleBeforeSelectEvent(cafeTreeNode);
				// Clicking the node that is already selected raises no AfterSelect. OnMouseUp uses
				// this flag to send the select events itself in that case.
				nodeIsReselected = (this.SelectedNode == cafeTreeNode);
			}
			else if (e.Button == MouseButtons.Right)
			{
				// A right click must not publish a selection. TrackPopupMenu selects the clicked
				// node, and that selection should stay local.
				userSelection = false;
			}
			base.OnMouseDown (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Right)
			{
				CafeTreeNode cafeTreeNode = GetNodeAt(e.X, e.Y) as CafeTreeNode;
				// Do not open a menu while the click toggled expansion. The flags are reset at the
				// end of OnMouseUp.
				if (cafeTreeNode != null && !nodeIsExpanding && !nodeIsCollapsing)
					TrackPopupMenu(cafeTreeNode, e.X, e.Y);
			}
			else if (e.Button == MouseButtons.Left && nodeIsReselected)
			{
				// If the click only expanded or collapsed the selected node, it is not treated as
				// a reselection.
				if (!nodeIsExpanding && !nodeIsCollapsing)
				{
					HandleBeforeSelectEvent(SelectedNode as CafeTreeNode);
					HandleAfterSelectEvent(SelectedNode as CafeTreeNode);
				}
				nodeIsReselected = false;
			}

			// These flags are reset here on every mouse up. For expansions that have no
			// AfterExpand, such as a cancelled expand or an expand that threw, this reset is what
			// clears them.
			nodeIsExpanding = false;
			nodeIsCollapsing = false;
		}

		private void TrackPopupMenu(CafeTreeNode cafeTreeNode, int x, int y)
		{
			controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));

			// Snapshot selected node before context menu show up
			this.selectedNodeBeforeContextMenu = this.SelectedNode as CafeTreeNode;

			CafeTreeNode curCafeTreeNode = cafeTreeNode;
			AbstractController appController = curCafeTreeNode.Controller as AbstractController;
			SelectedNode = curCafeTreeNode;

			// Create context menu
			MenuManager menuManager = new MenuManager(controller, ActionType.ContextMenu);
			ActionCollection actionCollection = cafeTreeNode.Controller.GetActions(ActionType.ContextMenu, ActionContext.Context, this);
			ActionCollection cafeTreeNodeActionCollection = cafeTreeNode.GetActions(ActionType.ContextMenu, ActionContext.Context, null);
			actionCollection.Add(cafeTreeNodeActionCollection);
			// appController is the result of an "as" cast, so this call throws if the node's
			// controller is not an AbstractController.
			appController.UpdateWorkingCopy(true);

			// The old menu's ItemClicked handler is removed here, and
			// RegisterContextMenuEventHandlers below detaches the rest of the old menu's handlers.
			if (contextMenu != null)
				contextMenu.ItemClicked -= contextMenuItemClickedHandler;
			RegisterContextMenuEventHandlers(menuManager.CreatePopupMenu(actionCollection));
			controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));

			// Unregister context action command click handler
			UnregisterContextActionCommandClickHandler();

			contextMenu.Show(this.PointToScreen(new Point(x, y)));
		}


		protected override void OnKeyDown(KeyEventArgs e)
		{
			userSelection = true;
			keyDownReceived = true;
			base.OnKeyDown (e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			// base.OnKeyUp runs only for a key-up that had a matching key-down in this control.
			// This skips a key released after focus moved here.
			if (keyDownReceived)
			{
				base.OnKeyUp (e);
				keyDownReceived = false;
			}
			// Clearing the flag ends the keyboard user selection. The AfterSelect for this key has
			// already been handled by then.
			userSelection = false;

			if (SelectedNode != null)
			{
				// Shift+F10 opens the context menu anchored inside the selected node's bounds.
				if ( e.KeyCode == Keys.F10 && e.Shift)
				{
					Rectangle nodeRect = SelectedNode.Bounds;
					// The x offset uses the row height rather than the width. Example: for bounds
					// Left 20, Top 40, Height 16, the point is (28, 48).
					int x = nodeRect.Left + nodeRect.Height/2;
					int y = nodeRect.Top + nodeRect.Height/2;
					TrackPopupMenu(SelectedNode as CafeTreeNode, x, y);
				}
			}
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop (e);
			try 
			{
				// The effect is reset first, so any failure before the action runs reports no
				// drop.
				e.Effect = DragDropEffects.None;
				IController dragdropController = null;
				GenericDragDropItem draDropData = GetDragDropData(e);
				if (draDropData != null)
					dragdropController = draDropData.GetControllerAt(0);

				if (dragdropController != null)
				{
					CafeTreeNode cafeTreeNode = null;
					ActionCollection dragdropActionList = GetDragDropActionList(e, dragdropController, 
						draDropData, ref cafeTreeNode);

					// Unhighlight last highlighted node
					// Unhighlight target node
					if (currentHighlightedNode != null)
					{
						HighlightTreeNode(currentHighlightedNode, false);
						currentHighlightedNode = null;
					}
					// The target node is unhighlighted even when it was not the tracked
					// highlighted node, so no highlight is left behind by the drop. This call
					// throws when no valid target was found, because cafeTreeNode is then null.
					// That exception is caught below and reported.
					HighlightTreeNode(cafeTreeNode, false);

					if (dragdropActionList != null && dragdropActionList.Count > 0)
					{
						// Only the first action in the list is run on a drop. It runs only if it
						// is executable.
						if (dragdropActionList[0].Executable == true)
							dragdropActionList[0].Execute();
					}
					else
						e.Effect = DragDropEffects.None;
				}
			}
			catch (AlraVia.Cafe.Exceptions.CafeException cafeEx)
			{ 
				string msg = IXCafe.FormatString("CafeTreeView.DragDropException", cafeEx.Message);
				MessageEvent msgEvent = new MessageEvent(this, msg, cafeEx, MessageEventType.SystemErrorDetails);
				CafeLog.WriteMessage(LogType.Error, cafeEx, msg, false);
				Controller.ProcessAppEvent(msgEvent);
			}
			catch (System.Exception e1)
			{
				string msg = IXCafe.FormatString("CafeTreeView.DragDropException", e1.Message);
				MessageEvent msgEvent = new MessageEvent(this, msg, MessageEventType.SystemError);
				CafeLog.WriteMessage(LogType.Error, e1, msg, false);
				Controller.ProcessAppEvent(msgEvent);
			}
		}

		protected override void OnDragEnter (DragEventArgs e)
		{
			base.OnDragEnter (e);
			OnDragEnterDragOver(e);
		}
		protected override void OnDragOver (DragEventArgs e)
		{
			base.OnDragOver(e);
			OnDragEnterDragOver(e);		
		}

		private void OnDragEnterDragOver(DragEventArgs e)
		{
			try 
			{
				e.Effect = DragDropEffects.None;
				
				// First check if the dragged data is valid
				// A null value means there is no supported dragdrop data
				IController dragdropController = null;
				GenericDragDropItem draDropData = GetDragDropData(e);
				if (draDropData != null)
					dragdropController = draDropData.GetControllerAt(0);

				if (dragdropController != null)
				{
					// Get the action list for the launched drag and drop operation
					CafeTreeNode cafeTreeNode = null;
					ActionCollection dragdropActionList = GetDragDropActionList(e, dragdropController, 
						draDropData, ref cafeTreeNode);

					// The drag is accepted only if the first action for the target is executable.
					// The same rule applies on drop. Only the Copy effect is offered.
					if (dragdropActionList != null && dragdropActionList.Count > 0 &&
						dragdropActionList[0].Executable == true)
					{
						// Set copy effect
						e.Effect = DragDropEffects.Copy;

						// Highlight items
						if (cafeTreeNode != currentHighlightedNode)
						{
							if (currentHighlightedNode != null)
								HighlightTreeNode(currentHighlightedNode, false);

							HighlightTreeNode(cafeTreeNode, true);
							currentHighlightedNode = cafeTreeNode;
						}
					}
					else
					{
						// Set no effect
						e.Effect = DragDropEffects.None;

						// Unhighlight items
						if (currentHighlightedNode != null)
						{
							HighlightTreeNode(currentHighlightedNode, false);
							currentHighlightedNode = null;
						}
					}
				}
			}
			catch (System.Exception e1)
			{
				throw new CafeException("Could handle DragEnter/DragOver event.", e1);
			}
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);

			// Only tree nodes are valid
			if((e.Item) is CafeTreeNode)
			{
				CafeTreeNode cafeTreeNode = e.Item as CafeTreeNode;

				// Set drag and drop item
				GenericDragDropItem ddItem = new GenericDragDropItem(cafeTreeNode);
				this.DoDragDrop(ddItem, DragDropEffects.All);
			}
		}

		private void HighlightTreeNode(CafeTreeNode cafeTreeNode, bool highlight)
		{
			this.BeginUpdate();
			if (highlight)
			{
				// The real selection is hidden while its node carries the drop highlight, so the
				// two colours do not mix.
				if (SelectedNode == cafeTreeNode)
					HideSelection = true;
				cafeTreeNode.BackColor = highlightBackColor;
				cafeTreeNode.ForeColor = highlightForeColor;
			}
			else
			{
				if (SelectedNode == cafeTreeNode)
					HideSelection = false;
				cafeTreeNode.BackColor = this.BackColor;
				cafeTreeNode.ForeColor = this.ForeColor;
			}
			this.EndUpdate();
		}

		#endregion


		/// <summary>
		/// Finds the tree node containing the controller
		/// </summary>
		/// <param name="cafeTreeNode">The tree node containing the controller</param>
		/// <param name="controller">The controller</param>
		/// <returns></returns>
		private CafeTreeNode FindTreeNodeOfController(CafeTreeNode cafeTreeNode, IController controller)
		{
			// With a null node, the search starts at the roots. The search is a depth-first walk
			// over all loaded nodes and returns the first match. Nodes that are not CafeTreeNode
			// are skipped along with their subtrees.
			TreeNodeCollection searchNodes =  (cafeTreeNode != null) ? cafeTreeNode.Nodes : Nodes;

			foreach (TreeNode node in searchNodes)
			{
				CafeTreeNode curCafeTreeNode = node as CafeTreeNode;
				if (curCafeTreeNode != null)
				{
					if (curCafeTreeNode.Controller == controller)
						return curCafeTreeNode;

					CafeTreeNode subCafeTreeNode = FindTreeNodeOfController(curCafeTreeNode, controller); 
					if (subCafeTreeNode != null)
						return subCafeTreeNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the drag and drop data for the target view.
		/// </summary>
		/// <param name="e">The drag event.</param>
		/// <returns>The drag and drop item or null if the items are not valid target views.</returns>
		private GenericDragDropItem GetDragDropData(DragEventArgs e)
		{
			try
			{
				// The true argument lets the data be converted to the format, if it is
				// convertible, when the format check runs.
				if (e.Data.GetDataPresent(typeof(GenericDragDropItem).FullName, true) == true)
				{
					GenericDragDropItem draDropData = 
						e.Data.GetData(typeof(GenericDragDropItem).FullName) as GenericDragDropItem;
					return draDropData;
				}
			}
			catch (System.Exception exc)
			{
				throw new CafeException("Error fetching data from drag&drop object", exc);
			}
			return null;
		}

		/// <summary>
		/// Gets the action list for a Drag and Drop operation.
		/// </summary>
		/// <param name="e">The drag event.</param>
		/// <param name="dragdropController">The controller of the dragged item.</param>
		/// <param name="ddItem">The drag and drop item that providess additional data for the drag and drop operation.</param>
		/// <param name="cafeTreeNode">The tree node with the controller that is on the lower end of the operation.</param>
		/// <returns>Action list for the drag and drop operation</returns>
		private ActionCollection GetDragDropActionList(DragEventArgs e, IController dragdropController, 
															GenericDragDropItem ddItem, ref CafeTreeNode cafeTreeNode)
		{
			try
			{
				// Convert point to tree view client coordinates
				System.Drawing.Point point = PointToClient(new Point(e.X, e.Y));

				// Get the tree node under the drop point
				CafeTreeNode targetNode = GetNodeAt(point) as CafeTreeNode;
				cafeTreeNode = null;
				
				// Dropping an item on its own node, on empty space, or on a node without a
				// controller yields no actions and no target.
				if (targetNode != null && targetNode.Controller != null && dragdropController != targetNode.Controller)
				{
					cafeTreeNode = targetNode;
					return targetNode.Controller.GetActions(ActionType.DragDropMenu, ActionContext.Context, ddItem);
				}
				
				return null;
			}
			catch (System.Exception exc)
			{
				throw new CafeException("Could not get Drag&Drop action from current controllers!", exc);
			}
		}

		/// <summary>
		/// Registers the context action command click handler.
		/// </summary>
		/// <param name="toolStripItem">The context menu item to register.</param>
		private void RegisterContextActionCommandClickHandler(ToolStripItem toolStripItem)
		{
			// At most one command item holds the click handler at a time.
			UnregisterContextActionCommandClickHandler();
			if (toolStripItem != null)
			{
				toolStripItem.Click += this.contextActionCommandClickHandler;
				this.contextActionCommand = toolStripItem;
			}
		}
		
		/// <summary>
		/// Unregisters the context command action click handler.
		/// </summary>
		private void UnregisterContextActionCommandClickHandler()
		{
			if (this.contextActionCommand != null)
			{
				this.contextActionCommand.Click -= this.contextActionCommandClickHandler;
				this.contextActionCommand = null;
			}
		}

		/// <summary>
		/// Registers the context menu event handlers.
		/// </summary>
		/// <param name="contextMenu">The context menu.</param>
		private void RegisterContextMenuEventHandlers(ContextMenuStrip contextMenu)
		{
			// At most one menu holds the handlers at a time. A null menu leaves none registered.
			UnregisterContextMenuEventHandlers();
			if (contextMenu != null)
			{
				this.contextMenu = contextMenu;
				this.contextMenu.ItemClicked += this.contextMenuItemClickedHandler;
				this.contextMenu.Closed += this.contextMenuClosedHandler;
			}
		}

		/// <summary>
		/// Unregisters the context menu event handlers.
		/// </summary>
		private void UnregisterContextMenuEventHandlers()
		{
			if (this.contextMenu != null)
			{
				this.contextMenu.ItemClicked -= this.contextMenuItemClickedHandler;
				this.contextMenu.Closed -= this.contextMenuClosedHandler;
				this.contextMenu = null;
			}
		}

		private void CafeTreeView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			ActionCollection actionCollection = null;
			
			actionCollection = new ActionCollection();
			// This throws if nothing is selected. The handler is not attached to any event in the
			// shown code.
			actionCollection.Add(((CafeTreeNode)SelectedNode).Controller.GetActions(ActionType.ContextMenu, ActionContext.Context, this));
			
			if (null != actionCollection && 0 < actionCollection.Count)
			{
				// Only the executable actions are checked. The first one whose shortcut matches
				// the key runs, and the search stops there.
				ActionCollection execableActions = ActionManager.CreateExecutableActions(controller, actionCollection, 1);

				foreach (IAction tmpAction in execableActions) 
				{
					if (WinForms.KeyEventArgsMatchShortcut(e, tmpAction.MenuShortcut)) 
					{
						tmpAction.Execute();
						break;
					}
				}
			}
		}
		#endregion

		public bool HasModalParentForm()
		{
			Form modalParentForm = null;
			// The walk goes up the parent chain and stops at the first form that is modal.
			// Non-modal forms are skipped.
			for (Control parent = this.Parent; modalParentForm == null && parent != null; parent = parent.Parent)
			{
				modalParentForm = parent as Form;
				if (modalParentForm != null && modalParentForm.Modal == false)
					modalParentForm = null;
			}
			if (modalParentForm == null)
				return false;
			return true;
		}

		/// <summary>
		/// Sets a new info text to the view.
		/// </summary>
		/// <param name="infoText">The new info text.</param>
		/// <param name="panel">The panel number of the progress bar.</param>
		/// <param name="view">The property view.</param>
		/// <param name="msgBoxIcon">Message box icon.</param>
		/// <returns>True if a property view changed its info text</returns>
		public virtual bool SetStatusInfo(string infoText, int panel, IView view, System.Windows.Forms.MessageBoxIcon msgBoxIcon)
		{
			return false;
		}
	}
}
