/*
 * Shows one controller as a WinForms tree node and keeps its text, icon and child nodes in step
 * with that controller. The constructor works out the icon variants, subscribes to the model
 * item's Changed event and sets the text; it does not build child nodes at that point. Children
 * are loaded lazily. ExpandData(false) adds a single plain placeholder node so the expander
 * appears. ExpandData(true) swaps that placeholder for real CafeTreeNodes. While the placeholder
 * is present, hasDummyChildNode makes Insert(controller) and UpdateView skip child syncing.
 * CleanUp unsubscribes and recurses through child nodes, and Remove calls it before detaching a
 * node.
 */
using System;
using System.Xml;

using System.Windows.Forms;

using AlraVia.Cafe.Views;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Config;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// As an IViewContainer, the controller framework adds and removes child nodes through
	/// Insert(controller) and Remove(controller) rather than by editing Nodes directly.
	/// </summary>
	public class CafeTreeNode : System.Windows.Forms.TreeNode, IViewContainer
	{
		public event EventHandler DisplayChanged;
		public event EventHandler TitleChanged;

		/// <summary>
		/// The controller must be assigned before SetIconIndices, because that method reads the
		/// icon names from it.
		/// </summary>
		public CafeTreeNode(IController controller, CafeTreeView cafeTreeView)
		{
			displayed = true;
			title = this.GetType().Name;

			// Initialize controller, treeView
			this.controller = controller;
			this.treeView = cafeTreeView;

			// Initialize Iconindicies
			SetIconIndices(cafeTreeView);

			// Initialize icon
 			if (iconIndex != -1)
			{
				// The node has not been added to a tree yet, so the icon has to come from the
				// cafeTreeView argument rather than the inherited TreeView property, which is
				// still null.
				this.ImageIndex = iconIndex;
				this.SelectedImageIndex = iconIndex;
			}

			// Set up the ModelItemChanged event
			if (this.controller != null && this.controller.ModelItem != null)
			{
				// The delegate is kept in a field so CleanUp can remove the same instance. Its
				// being non-null also marks that a subscription exists.
				this.modelItemChangedHandler = new ModelItemChangedHandler(ModelItem_Changed);
				this.controller.ModelItem.Changed+= this.modelItemChangedHandler;
			}
			actions = new ActionCollection();

			// create CafeTreeNode actions
			actions.Add(new ExpandAllAction(this));

			// With child syncing off, this first full update only sets Text and the icon. Child
			// nodes arrive later through ExpandData.
			updateChildNodes = false;
			UpdateView(ViewUpdateMode.Full);
			updateChildNodes = true;
		}

		/// <summary>
		/// Set the icon indices of the image list
		/// </summary>
		/// <param name="cafeTreeView"></param>
		private void SetIconIndices(CafeTreeView cafeTreeView)
		{
			// Without an image list all four indices stay -1, and every icon assignment is then
			// skipped. An overlay name takes precedence over a plain icon name, and the default
			// icon is used when both are empty. Each call asks for four variants: the base icon,
			// then the same icon with an error, warning or unsaved status badge.
			if (cafeTreeView != null && cafeTreeView.CafeImageList != null)
			{
				string iconName = null;
				string overlayIconName = null;
				if (this.controller != null)
				{
					iconName		= this.controller.IconName;
					overlayIconName = this.controller.LowerOverlayIconName;
				}

				if (overlayIconName != null && overlayIconName != "")
				{
					// Get icon with overlay icon support
					this.iconIndex			= cafeTreeView.CafeImageList.GetIconIndex(iconName, overlayIconName);
					this.errorIconIndex		= cafeTreeView.CafeImageList.GetIconIndex(iconName, "AlraVia.Cafe.Icons.status_error_7x7_8bit", overlayIconName);
					this.warningIconIndex	= cafeTreeView.CafeImageList.GetIconIndex(iconName, "AlraVia.Cafe.Icons.status_warning_7x7_8bit", overlayIconName);
					this.modifiedIconIndex	= cafeTreeView.CafeImageList.GetIconIndex(iconName, "AlraVia.Cafe.Icons.status_unsaved_7x7_8bit", overlayIconName);
				}
				else if (iconName != null && iconName != "")
				{
					// Get icon
					this.iconIndex			= cafeTreeView.CafeImageList.GetIconIndex(iconName);
					this.errorIconIndex		= cafeTreeView.CafeImageList.GetIconIndex(iconName, "AlraVia.Cafe.Icons.status_error_7x7_8bit");
					this.warningIconIndex	= cafeTreeView.CafeImageList.GetIconIndex(iconName, "AlraVia.Cafe.Icons.status_warning_7x7_8bit");
					this.modifiedIconIndex	= cafeTreeView.CafeImageList.GetIconIndex(iconName, "AlraVia.Cafe.Icons.status_unsaved_7x7_8bit");
				}
				else
				{
					// Get Default icon
					this.iconIndex			= cafeTreeView.CafeImageList.GetDefaultIconIndex();
					this.errorIconIndex		= cafeTreeView.CafeImageList.GetDefaultIconIndex("AlraVia.Cafe.Icons.status_error_7x7_8bit");
					this.warningIconIndex	= cafeTreeView.CafeImageList.GetDefaultIconIndex("AlraVia.Cafe.Icons.status_warning_7x7_8bit");
					this.modifiedIconIndex	= cafeTreeView.CafeImageList.GetDefaultIconIndex("AlraVia.Cafe.Icons.status_unsaved_7x7_8bit");
				}
			}
		}

		#region IView DataMembers

		public ViewDescriptor Descriptor
		{
			get { return null; }
		}

		public string Title
		{
			get { return title; }
			set 
			{ 
				title = value; 
				// TitleChanged fires on every set, even when the value is unchanged.
				if (this.TitleChanged != null)
					this.TitleChanged(this, new System.EventArgs());
			}
		}

		public virtual IController Controller
		{
			get { return controller; }
			set { controller = value; }
		}

		public IView ParentView
		{
			get { return parent; }
			set { parent = value; }
		}

		public bool Displayed
		{
			get { return displayed; }
			set 
			{ 
				displayed = value; 
				if (this.DisplayChanged != null)
					this.DisplayChanged(this, new System.EventArgs());
			}
		}

		public virtual bool Available
		{
			get { return true; }
		}

		public virtual bool Active
		{
			get { return active; }
			set { active = value; }
		}

		public virtual bool Valid
		{
			get { return valid; }
			set { valid = value; }
		}

		public virtual bool ReadOnly
		{
			get { return false; }
			set { }
		}

		public bool SupportsMultipleControllers
		{
			get { return false; }
		}

		/// <summary>
		/// actionType and arg are not used. Only the top-level context receives this node's own
		/// actions, such as ExpandAll. Every other context gets an empty collection.
		/// </summary>
		public virtual ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg)
		{
			// Get CafeTreeNode actions first, include them in the returned action collection
			ActionCollection actionCol = new ActionCollection();
			if (actionContext == ActionContext.AsTopLevel)
			{
				actionCol.Add(actions);
			}
			return	actionCol;
		}

		public virtual OptionCollection GetOptions()
		{
			return null;
		}

		#endregion

		#region IViewContainer DataMembers

		/// <summary>
		/// A new collection is built on each read and leaves out plain TreeNodes such as the
		/// placeholder. Adding to or clearing the result does not change Nodes.
		/// </summary>
		public ViewCollection Children
		{
			get
			{
				ViewCollection children = new ViewCollection();
				foreach (System.Windows.Forms.TreeNode childTreeNode in this.Nodes)
				{
					// make sure we only return the child TreeNodes
					if (childTreeNode is CafeTreeNode)
						children.Add(childTreeNode as CafeTreeNode);
				}
				return children;
			}
		}

		/// <summary>
		/// Unsubscribing has to happen before Controller is set to null at the end, because the
		/// handler is removed through controller.ModelItem. Child nodes are cleaned up depth-first.
		/// </summary>
		public virtual void CleanUp()
		{
			// unregister for ModelItem.Changed event
			if (this.modelItemChangedHandler != null)
			{
				this.controller.ModelItem.Changed -= this.modelItemChangedHandler;
				this.modelItemChangedHandler = null;
			}

			foreach(CafeTreeNode childNode in this.Children)
				childNode.CleanUp();
			Children.Clear();

			ParentView = null;
			Controller = null;
		}

		/// <summary>
		/// Nothing is created while the placeholder is present, because the real children will be
		/// built on expand. Nothing is created either for controllers that are not visible
		/// tree-view controllers. The new node is registered in controller.Views so the controller
		/// can reach it.
		/// </summary>
		public virtual IView Insert(IController controller, InsertOrder insertOrder, int index)
		{
			if (!this.hasDummyChildNode && controller.Descriptor.DisplayType == ControllerDisplayType.TreeView
				&& controller.Visibility == ControllerVisibility.Visible)
			{
				CafeTreeNode childNode = new CafeTreeNode(controller, this.TreeView as CafeTreeView);
				controller.Views.Add(childNode);

				this.Insert(childNode, insertOrder, index);
				return childNode;
			}
			return null;
		}

		/// <summary>
		/// Only direct children are searched, and the first node whose Controller is the same
		/// reference is taken. It is unregistered from the controller, cleaned up and then
		/// detached. The method returns null when no node matches.
		/// </summary>
		public virtual IView Remove(IController controller)
		{
			CafeTreeNode childNode = null;
			foreach(System.Windows.Forms.TreeNode node in this.Nodes)
			{
				if (node is CafeTreeNode)
				{
					CafeTreeNode treeNode = node as CafeTreeNode;
					if (treeNode.Controller == controller)
					{
						childNode = treeNode;
						break;
					}
				}
			}

			if (childNode != null)
			{
				controller.Views.Remove(childNode);
				childNode.CleanUp();
				this.Nodes.Remove(childNode);
				this.treeView.Update();
			}

			return childNode;
		}

		#endregion

		/// <summary>
		/// A full update compares the controllers of the existing child nodes with the desired set,
		/// then removes stale nodes and inserts missing ones. Example: nodes exist for A and B, and
		/// the desired set is B and C, so A is removed and C is inserted. Any other mode only sets
		/// Valid.
		/// </summary>
		public void UpdateView(ViewUpdateMode updateMode)
		{
			if (updateMode == ViewUpdateMode.Full)
			{
				if (!this.hasDummyChildNode && updateChildNodes)
				{
					ControllerCollection origNodeControllerCol = new ControllerCollection();
					ControllerCollection insertNodeControllerCol = new ControllerCollection();

					// Every node is cast to CafeTreeNode. The hasDummyChildNode check above keeps
					// the plain placeholder out of this loop.
					foreach (CafeTreeNode node in this.Nodes)
					{
						origNodeControllerCol.Add(node.Controller);
					}
					foreach (IController childController in this.Controller.Children)
					{
						AddTreeNodeChildControllers(childController, insertNodeControllerCol);
					}

					foreach (IController orgController in origNodeControllerCol)
					{
						if (!insertNodeControllerCol.Contains(orgController))
							this.Remove(orgController);
					}
					foreach (IController insertController in insertNodeControllerCol)
					{
						if (!origNodeControllerCol.Contains(insertController))
							this.Insert(insertController, insertController.InsertOrder, -1);
					}
				}

				// now see if we need to update our TreeNode.Text
				TreeNodeDescriptor treeNodeDescriptor = this.controller.Descriptor.TreeNodeDescriptor;
				// Text comes from the descriptor's property when that yields a non-null value.
				// Otherwise the controller's DisplayName is used.
				if (treeNodeDescriptor != null && this.controller.ModelItem != null)
				{
					EvalModelItem evalModelItem = new EvalModelItem(this.controller.ModelItem);

					// Check for IController property first
					object propValue = null;
					if (treeNodeDescriptor.PropertyName != null && treeNodeDescriptor.PropertyName != "")
						propValue = GetText(treeNodeDescriptor, evalModelItem, Controller);


					// Returning here leaves Valid as it was. Only the DisplayName path and
					// non-full modes reach the Valid assignment below.
					if (propValue != null)
					{
						this.Text = propValue.ToString();
						UpdateOverlayIcon(); 
						return;
					}
				}

				this.Text = this.controller.Descriptor.DisplayName;
				UpdateOverlayIcon(); 
			}

			this.Valid = true;
		}

		public virtual IView ActiveView
		{
			get	{ return null; }
			set { }
		}

		/// <summary>
		/// Insert cafeTreeNode to the parent node.
		/// </summary>
		/// <param name="cafeTreeNode">Node to add</param>
		public void Insert(CafeTreeNode cafeTreeNode, InsertOrder insertOrder, int insertIndex)
		{
			// Initialize to a realistically lowest sort order
			int sortedIndex = 0;
			// Sorted insertion scans for the first node whose Text compares greater than or equal
			// to the new Text, skipping nodes whose controller is pinned to Top. Example: nodes
			// are [Top "Z", "b", "d"] and "c" is inserted. "Z" is pinned and skipped, "b" is
			// smaller, and "d" matches, so the index is 2. If no node matches, the loop ends at
			// Nodes.Count and the node is appended.
			switch(insertOrder)
			{
				case InsertOrder.Sorted:
					if (Nodes.Count > 0)
					{
						for(; sortedIndex < Nodes.Count; sortedIndex++)
						{
							// Compares alphabetical, incase two numbers and AlraVia.Cafe could cause a problem!
							bool foundInsertPoint = Nodes[sortedIndex].Text.CompareTo(cafeTreeNode.Text) >= 0;
							// Find first node to compare to (can't compare to a node that should be the top)
							bool foundTopNode = (Nodes[sortedIndex] as CafeTreeNode).Controller.InsertOrder == InsertOrder.Top;
							if (foundInsertPoint && foundTopNode == false) break;
						}
					}
					break;
				case InsertOrder.Top:
					sortedIndex = 0;
					break;
				case InsertOrder.Index:
					sortedIndex = insertIndex;
					break;
				case InsertOrder.Bottom:
				default:
					sortedIndex = Nodes.Count;
					break;
			}
	
			// Insert the node
			this.Nodes.Insert(sortedIndex, cafeTreeNode);
			this.treeView.Update();
		}

		#region BeforeExpand and AfterExpand
		/// <summary>
		/// The handlers run between WaitBegin and WaitEnd application events. Without subscribers,
		/// no wait events are sent at all.
		/// </summary>
		public void BeforeExpandData(TreeViewCancelEventArgs e)
		{
			if (this.BeforeExpand != null)
			{
				this.controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
				this.BeforeExpand(this, e);
				this.controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));
			}
		}
		public void AfterExpandData(TreeViewEventArgs e)
		{
			if (this.AfterExpand != null)
			{
				this.controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
				this.AfterExpand(this, e);
				this.controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));
			}
		}
		public event TreeViewCancelEventHandler BeforeExpand;
		public event TreeViewEventHandler AfterExpand;
		#endregion
		
		/// <summary>
		/// With expandComplete true, real child nodes are built only when the node is empty or
		/// holds the placeholder. The placeholder is cleared, and the flag reset, before children
		/// are inserted. With false, an empty and collapsed node gets one placeholder if any child
		/// descriptor would produce a tree node. Only descriptors are read, so no child controllers
		/// are touched.
		/// </summary>
		public void ExpandData(bool expandComplete)
		{
			if (expandComplete == true)
			{
				if (Nodes.Count == 0 || hasDummyChildNode == true)
				{
					this.controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitBegin));
					Nodes.Clear();
					hasDummyChildNode = false;

					// making sure we need the controller as getting child can initialize the controller
					foreach (IController childController in this.controller.Children )
					{
						RecursiveExpandData(childController);
					}
					this.controller.ProcessAppEvent(new WaitEvent(this, WaitEventType.WaitEnd));
				}
			}
			else
			{
				ControllerDescriptor childControllerDescriptor;

				if (Nodes.Count == 0 && IsExpanded == false)
				{
					foreach (ControllerDescriptor childController in this.controller.Descriptor.Children)
					{
						childControllerDescriptor = childController;
						if (childControllerDescriptor.DisplayType == ControllerDisplayType.TreeView)
						{
							System.Windows.Forms.TreeNode newTreeNode = new System.Windows.Forms.TreeNode();
							this.Nodes.Add(newTreeNode);
							this.treeView.Update();
							this.hasDummyChildNode = true;
							break;
						}
						// Embedded views do not work if it is the first node that is expanded
						if(childController.ViewType == ControllerViewType.Embedded)
						{
							foreach(ControllerDescriptor treeNodeControllerDescriptor in childController.Children)
							{
								if(treeNodeControllerDescriptor.DisplayType == ControllerDisplayType.TreeView)
								{
									TreeNode embeddedTreeNode = new System.Windows.Forms.TreeNode();
									this.Nodes.Add(embeddedTreeNode);
									this.treeView.Update();
									this.hasDummyChildNode = true;
									return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Visible tree-view controllers become nodes at their own InsertOrder and InsertIndex.
		/// Embedded controllers are passed through, with their children placed at this level. Any
		/// other controller is ignored.
		/// </summary>
		private void RecursiveExpandData(IController controller)
		{
			if (controller.Descriptor.DisplayType == ControllerDisplayType.TreeView 
				&& controller.Visibility == ControllerVisibility.Visible)
			{
				CafeTreeNode cafeTreeNode = new CafeTreeNode(controller, this.TreeView as CafeTreeView);
				this.Insert(cafeTreeNode, controller.InsertOrder, controller.InsertIndex);
				controller.Views.Add(cafeTreeNode);
			}
			else if (controller.Descriptor.ViewType == ControllerViewType.Embedded)
			{
				foreach (IController childController in controller.Children)
				{
					RecursiveExpandData(childController);
				}
			}
		}

		/// <summary>
		/// The indices are recomputed first, so icon name changes on the controller show up. The
		/// priority is warning, then any other non-None error, then modified, then the plain icon.
		/// A variant with index -1 leaves the current image in place.
		/// </summary>
		public void UpdateOverlayIcon()
		{
			this.SetIconIndices(this.TreeView as CafeTreeView);

			// update node icon overlay
			if (this.Controller != null)
			{
				if (this.Controller.ValidateErrorType == ValidateErrorType.Warning)
				{
					if (this.warningIconIndex != -1)
					{
						this.ImageIndex = this.warningIconIndex;
						this.SelectedImageIndex = this.warningIconIndex;
					}
				}
				else if (this.Controller.ValidateErrorType != ValidateErrorType.None)
				{
					if (this.errorIconIndex != -1)
					{
						this.ImageIndex = this.errorIconIndex;
						this.SelectedImageIndex = this.errorIconIndex;
					}
				}
				else if (this.Controller.IsModified == true)
				{
					if (this.modifiedIconIndex != -1)
					{
						this.ImageIndex = this.modifiedIconIndex;
						this.SelectedImageIndex = this.modifiedIconIndex;
					}
				}
				else
				{
					if (this.iconIndex != -1)
					{
						this.ImageIndex = this.iconIndex;
						this.SelectedImageIndex = this.iconIndex;
					}
				}
			}
		}

		/// <summary>
		/// Only Save triggers a refresh, which updates the text and clears the unsaved badge. Child
		/// syncing is suppressed during it.
		/// </summary>
		private void ModelItem_Changed(IModelItem	modelItem, ChangeMode	changeMode)
		{
			if (changeMode == ChangeMode.Save)
			{
				this.updateChildNodes = false;
				this.UpdateView(ViewUpdateMode.Full);
				this.updateChildNodes = true;
			}
		}

		/// <summary>
		/// Tree-view controllers are leaves: visible ones are collected, and invisible ones are
		/// dropped without descending into them. Any other controller is descended into. Example:
		/// an embedded controller X with children T1 (visible) and T2 (hidden) contributes only T1.
		/// </summary>
		private static void AddTreeNodeChildControllers(IController controller, ControllerCollection controllers)
		{
			if (controller.Descriptor.DisplayType == ControllerDisplayType.TreeView)
			{
				if (controller.Visibility == ControllerVisibility.Visible)
					controllers.Add(controller);
			}
			else
			{
				foreach (IController childController in controller.Children)
				{
					AddTreeNodeChildControllers(childController, controllers);
				}
			}
		}
		/// <summary>
		/// If the controller implements the interface named by the descriptor, the property is read
		/// from the controller. That path returns an empty string when the value is null, so the
		/// caller shows empty text. Otherwise the property is evaluated on the model item, and a
		/// non-string result becomes null, so the caller falls back to DisplayName.
		/// </summary>
		public static string GetText(TreeNodeDescriptor treeNodeDescriptor, EvalModelItem evalModelItem, IController controller)
		{
			string propertyText = "";
		
			if(controller.GetType().GetInterface(treeNodeDescriptor.InterfaceName) != null)
			{
				object propertyValue = EvalModelItem.GetObjectPropertyFromItem(controller, treeNodeDescriptor.PropertyName);
				if(propertyValue != null)
					propertyText = propertyValue.ToString();
			}
			else
			{
				propertyText = evalModelItem.EvalPropertyAsObject(treeNodeDescriptor.PropertyName) as string;
			}
			return propertyText;					
		}

		public virtual bool SetStatusInfo(string infoText, int panel, IView view, MessageBoxIcon msgBoxIcon)
		{
			return false;
		}

		/// <summary>
		/// One instance is created per node in the constructor, bound to that node.
		/// </summary>
		private class ExpandAllAction : AbstractAction
		{
			private CafeTreeNode view;			
			public ExpandAllAction(CafeTreeNode view)
			{
				this.view = view;
				this.text = IXCafe.GetString("CafeTreeNode.ExpandAllAction.Text");
				this.multiMode = ActionMultiMode.None;
				this.MainMenuOrder = ActionMainMenuOrder.View;
				this.SubMenuMergeOrder = ActionMergeOrder.Pos60;
				this.ContextMenuMergeOrder = ActionMergeOrder.Pos80;
			}

			/// <summary>
			/// The field set in the constructor is used instead of TreeView. BeginUpdate and
			/// EndUpdate keep the whole subtree from repainting node by node.
			/// </summary>
			public override void Execute()
			{
				// suspend painting
				this.view.treeView.BeginUpdate();
		
				this.view.ExpandAll();

				// resume painting
				this.view.treeView.EndUpdate();							
			}
			public override bool Executable
			{
				get { return true; }
			}
			/// <summary>
			/// The action is shown only when the descriptor carries the provideExpandTreeNodeAction
			/// attribute with a value Convert.ToBoolean accepts as true, such as "True" or "false"
			/// in any case. Text such as "1" throws a FormatException. Without the attribute the
			/// action stays hidden.
			/// </summary>
			public override bool Visible
			{	
				get 
				{ 
					bool explicitlyExpandable = false;	// the configuration can explicitly allow the expand action
					ItemDescriptor descriptor = this.view.Controller.Descriptor;
					if (descriptor.XmlAttributes != null)
					{
						for (int i = 0; i < descriptor.XmlAttributes.Length; i++)
						{
							XmlAttribute attribute = descriptor.XmlAttributes[i];
							if(attribute.Name == ExpandableTreeNode)
							{
								explicitlyExpandable = Convert.ToBoolean(attribute.Value);
								break;
							}
						}
					}

					return explicitlyExpandable; 
				} 
			}
		}

		protected string title;
		protected bool displayed;  
		protected IView parent;
		private bool active;			//secondary, informs the views (CafeMainForm), which is active
		private bool valid;
		/// <summary>
		/// -1 means the variant is unavailable, and icon assignments skip it.
		/// </summary>
		private int iconIndex = -1;
		private int warningIconIndex = -1;
		private int errorIconIndex = -1;
		private int modifiedIconIndex = -1;
		/// <summary>
		/// Cleared around full updates that should refresh only text and icon, namely in the
		/// constructor and after a save.
		/// </summary>
		private bool updateChildNodes = true;
		private const string ExpandableTreeNode = "provideExpandTreeNodeAction";
        protected IController controller;
        protected ModelItemChangedHandler modelItemChangedHandler;

        /// <summary>
        /// True while Nodes holds only the plain placeholder added by ExpandData(false).
        /// </summary>
        private bool hasDummyChildNode = false;

        private ActionCollection actions;
        /// <summary>
        /// Set in the constructor and used by Insert, Remove and ExpandData. The inherited TreeView
        /// property is null until the node is attached.
        /// </summary>
        private CafeTreeView treeView;
	}
}
