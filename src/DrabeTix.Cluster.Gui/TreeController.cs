/*
 * Keeps a tree of controller objects for a Windows Forms view. The abstract TreeNodeController
 * holds each node's name, parent, image and lazily created children, and TreeController is the
 * root that also serves as the event hub for the whole tree. Every node holds a reference to the
 * root and reports changes such as renames by calling the root's On... methods, which raise the
 * matching event with one of the argument types declared at the end. OnRequestRemove lets
 * subscribers add deny or warning messages, then shows them to the user and returns whether the
 * removal may proceed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DrabeTix.Cluster;
using DrabeTix.Cluster.Gui.Properties;

namespace DrabeTix.Cluster.Gui
{
	/// <summary>
	/// Base for every node in the tree; subclasses must supply Image and may override the virtual
	/// menu, tooltip, property and child-reordering members.
	/// </summary>
	public abstract class TreeNodeController : ITreeNodeController
	{
		#region PrivateMembers ...
		/// <summary>
		/// Reference to the root that receives change notifications; the root points this field at
		/// itself, so it is non-null once construction finishes.
		/// </summary>
		protected ITreeController treeController;
		protected string name;
		protected Image image;
		/// <summary>
		/// Only set through the Parent property; nothing in this class keeps it in step with the
		/// parent's Nodes collection.
		/// </summary>
		protected ITreeNodeController parent;
		/// <summary>
		/// Stays null until Nodes is first read.
		/// </summary>
		protected TreeControllerCollection nodes;
		#endregion

		public abstract System.Drawing.Image Image { get; }

		#region Constructors
		protected TreeNodeController(ITreeController treeController)
		{
			// Name changes call through this reference, so a node built with a null controller
			// would fail on its first rename.
			this.treeController = treeController;
		}
		#endregion
		#region Writable properties
		//------------------------------------------------------
		//Name
		//------------------------------------------------------
		public virtual string Name
		{ get { return this.name; }
			set
			{
				// String equality compares values, so assigning the same text raises no Renamed
				// event.
				if (value == this.name) return;
				string oldName = this.name;
				this.name = value;
				// The old name is captured before assignment so handlers receive both old and new
				// values.
				treeController.OnNameChanged(this,oldName,this.name);
			}
		}
		public virtual void Rename (string name)
		{
			// Goes through the Name property so the change check, the notification and any
			// override of Name all apply.
			this.Name = name;
		}  
		//------------------------------------------------------
		//TreeController
		//------------------------------------------------------
		public ITreeController TreeController
		{
			get   { return treeController;   }
		}
		//------------------------------------------------------
		//Parent
		//------------------------------------------------------
		public ITreeNodeController Parent
		{ get { return this.parent; }
			set { this.parent = value; }
		}
		//------------------------------------------------------
		//ContextMenu
		//------------------------------------------------------
		public virtual ContextMenu ContextMenu
		{ get { return null; }
		}

		//------------------------------------------------------
		//FullPath
		//------------------------------------------------------
		public string FullPath
		{ get
			{
				// Starts from this node and prepends each ancestor's name, skipping the root. For
				// a chain root > A > B, B's path grows from "/B" to "/A/B", and the root is
				// skipped, leaving "/A/B". A node with no parent returns just "/" plus its own
				// name.
				string path = "/"+this.Name;
				ITreeNodeController node=parent;
				while (node!=null)
				{
					if (!(node is ITreeController))
						path = "/"+node.Name+path;
					node = node.Parent;
				}
				return path;
			}
		}
		//------------------------------------------------------
		//Childs
		//------------------------------------------------------
		public TreeControllerCollection Nodes 
		{
			get
			{
				// Created on first access with this node as owner, so nodes that never get
				// children allocate no collection.
				if (this.nodes == null)
					this.nodes = new TreeControllerCollection(this);
				return this.nodes;
			}
		}
		//------------------------------------------------------
		//ToolTipText
		//------------------------------------------------------
		public virtual string ToolTipText
		{
			get { return String.Empty; }
		}
		//------------------------------------------------------
		//RemoveChild
		//------------------------------------------------------
		public virtual void RemoveChild(ITreeNodeController childController)
		{
			// Works on the collection that Nodes created.
			nodes.Remove(childController);
		}
		//------------------------------------------------------
		//MoveUpChild
		//------------------------------------------------------
		public virtual void MoveUpChild(ITreeNodeController childController)
		{
			int index = nodes.IndexOf(childController);
			// Returns when the child is already first or, with index -1, not in the collection.
			// Otherwise, for example, index 2 is removed and the child is reinserted at 1.
			if (index<=0) return;
			nodes.RemoveAt(index);
			// After RemoveAt the items above index are unchanged, so index-1 is still the slot
			// just above the old position.
			nodes.Insert(index-1,childController);
		}
		//------------------------------------------------------
		//MoveDownChild
		//------------------------------------------------------
		public virtual void MoveDownChild(ITreeNodeController childController)
		{
			int index = nodes.IndexOf(childController);
			// A child already in the last slot stays put; with Count 3, index 2 returns here.
			if (index>=nodes.Count-1) return;
			nodes.RemoveAt(index);
			// After RemoveAt the list is one shorter, so inserting at index+1 places the child one
			// step below its old position.
			nodes.Insert(index+1,childController);
		}
		//------------------------------------------------------
		//GetProperties
		//------------------------------------------------------
		public virtual object GetProperties()
		{
			// Default for nodes with nothing to show; subclasses return the object they expose for
			// editing.
			return null;
		}
		#endregion
	}

	/// <summary>
	/// Root of the tree: it is its own TreeController, so notifications from every node, including
	/// itself, arrive here and are raised as events.
	/// </summary>
	public class TreeController : TreeNodeController, ITreeController
	{
		#region Events
		public event ControllerChangedEventHandler Renaming;
		public event ControllerChangedEventHandler ChildRemoved;
		public event ControllerChangedEventHandler ChildInserted;
		public event ControllerRenameEventHandler  Renamed;
		public event ControllerSelectedEventHandler Selected;
		public event ControllerRequestRemoveHandler RequestRemove;
		public event ControllerClearedEventHandler  Cleared;
		public event ControllerWaitingEventHandler Waiting;
		#endregion
		#region Constructors
		//------------------------------------------------------
		//TreeController
		//------------------------------------------------------
		public TreeController () :base(null)
		{
			// The base constructor cannot pass this, so the field is assigned here, before any
			// rename could need it.
			this.treeController = this;
			// Written to the field directly, so no Renamed event fires during construction.
			this.name = "root";
		}
		#endregion
		#region Writable properties
		//------------------------------------------------------
		//Image
		//------------------------------------------------------
		public override System.Drawing.Image Image
		{
			get {
				// Loaded from resources on first use and cached in the shared image field.
				if (this.image == null)
					this.image = Resources.ClusterTreeImage;
				return this.image;
			}
		}

		#endregion
		#region Public methods
		//------------------------------------------------------
		//OnRenaming
		//------------------------------------------------------
		//Raises the Renaming event.
		//------------------------------------------------------
		public virtual void OnRenaming(ITreeNodeController controller)
		{
			// Only the controller matters for this event, so index 0 and a null child are passed.
			if (Renaming != null)
				Renaming(this,new ControllerChangedEventArgs(controller,0,null));
		}
		//------------------------------------------------------
		//OnChildRemoved
		//------------------------------------------------------
		//Raises the ChildRemoved event.
		//------------------------------------------------------
		public virtual void OnChildRemoved(ITreeNodeController controller, 
			int index,ITreeNodeController childController)
		{
			if (ChildRemoved != null)
				ChildRemoved(this,new ControllerChangedEventArgs(controller,index,childController));
		}
		//------------------------------------------------------
		//OnChildInserted
		//------------------------------------------------------
		//Raises the ChildInserted event.
		//------------------------------------------------------
		public virtual void OnChildInserted(ITreeNodeController controller, 
			int index,ITreeNodeController childController)
		{
			if (ChildInserted != null)
				ChildInserted(this,new ControllerChangedEventArgs(controller,index,childController));
		}
		//------------------------------------------------------
		//OnNameChanged
		//------------------------------------------------------
		//Raises the Renamed event.
		//------------------------------------------------------
		public virtual void OnNameChanged(ITreeNodeController controller,string oldName,string newName)
		{
			if (Renamed != null)
				Renamed(this,new ControllerRenameEventArgs(controller,oldName,newName));
		}
		//------------------------------------------------------
		//OnCleared
		//------------------------------------------------------
		//Raises the Cleared event.
		//------------------------------------------------------
		public virtual void OnCleared(ITreeNodeController controller)
		{
			if (Cleared != null)
				Cleared(this,new ControllerEventArgs(controller));
		}
		//------------------------------------------------------
		//OnSelected
		//------------------------------------------------------
		//Raises the Selected event.
		//------------------------------------------------------
		public virtual void OnSelected(ITreeNodeController controller)
		{
			if (Selected != null)
				Selected(this,new ControllerEventArgs(controller));
		}
		//------------------------------------------------------
		//OnRequestRemove
		//------------------------------------------------------
		//Raises the RequestRemove event.
		//------------------------------------------------------
		public virtual bool OnRequestRemove(ITreeNodeController controller, string[] elementsPaths)
		{
			// The arguments are created even with no subscribers, in which case both message lists
			// stay empty and the method returns true.
			ControllerRequestRemoveHandlerArgs e = new ControllerRequestRemoveHandlerArgs(controller,elementsPaths);
			if (RequestRemove != null)
				RequestRemove(this,e);
			// Deny messages take priority: if any exist, warnings are not shown and removal is
			// refused without asking.
			if (e.DenyMessages.Count > 0)
			{
				// Each message is appended on its own line beneath a heading naming the item.
				string statement = String.Format("Removing item \"{0}\" denied:\r\n\r\n",controller.Name);
				foreach (string message in e.DenyMessages)
					statement = String.Format("{0}{1}\r\n",statement,message);
				MessageBox.Show(statement,"Schema Designer",MessageBoxButtons.OK,MessageBoxIcon.Information);
				// A single deny message from any handler is enough to block removal.
				return false;

			}
			else if (e.WarnMessages.Count > 0)
			{
				string statement = String.Format("Removing item \"{0}\" will have the following consequences:\r\n\r\n",controller.Name);
				foreach (string message in e.WarnMessages)
					statement = String.Format("{0}{1}\r\n",statement,message);
				statement = statement + "\r\n Do you really want to remove the item ?";
				// Any answer other than Yes cancels the removal.
				if (MessageBox.Show(statement,"Schema Designer",MessageBoxButtons.YesNo,MessageBoxIcon.Warning) != DialogResult.Yes)
						return false;
			}
			// Reached when no handler objected, or when there were only warnings and the user
			// confirmed.
			return true;
		}
		//------------------------------------------------------
		//OnWaiting
		//------------------------------------------------------
		//Raises the Waiting event.
		//------------------------------------------------------
		public virtual void OnWaiting(ITreeNodeController controller,bool waiting)
		{
			if (Waiting != null)
				Waiting(this,new ControllerWaitingEventArgs(controller,waiting));
		}
		#endregion
	}
	#region Controller event args
	//------------------------------------------------------
	//ControllerEventArgs
	//------------------------------------------------------
	public class ControllerEventArgs : System.EventArgs 
	{
		/// <summary>
		/// Node that the event concerns, fixed at construction.
		/// </summary>
		private ITreeNodeController controller;
		public ControllerEventArgs(ITreeNodeController controller)
		{
			this.controller = controller;
		}

		public ITreeNodeController Controller
		{ get { return this.controller; } }
	}
	//------------------------------------------------------
	//ControllerChangedEventArgs
	//------------------------------------------------------
	public class ControllerChangedEventArgs : ControllerEventArgs 
	{
		/// <summary>
		/// Position passed by OnChildInserted or OnChildRemoved; OnRenaming passes 0.
		/// </summary>
		private int index;
		/// <summary>
		/// Child passed by OnChildInserted or OnChildRemoved; null for Renaming.
		/// </summary>
		private ITreeNodeController childController;
		public ControllerChangedEventArgs(ITreeNodeController controller,
			int index,
			ITreeNodeController childController):base(controller)
		{
			this.index = index;
			this.childController = childController;
		}
		public int Index
		{ get { return this.index; } }
		public ITreeNodeController ChildController
		{ get { return this.childController; } }
	}
	//------------------------------------------------------
	//ControllerRenameEventArgs
	//------------------------------------------------------
	public class ControllerRenameEventArgs : ControllerEventArgs 
	{
		/// <summary>
		/// Both names are taken from the Name setter's values before and after assignment.
		/// </summary>
		private string oldName;
		private string newName;
		public ControllerRenameEventArgs(ITreeNodeController controller,string oldName, string newName) :base(controller)
		{
			this.oldName = oldName;
			this.newName = newName;
		}
		public string OldName
		{ get { return this.oldName; } }
		public string NewName
		{ get { return this.newName; } }
	}
	//------------------------------------------------------
	//ControllerRequestRemoveHandlerArgs
	//------------------------------------------------------
	public class ControllerRequestRemoveHandlerArgs : ControllerEventArgs 
	{
		/// <summary>
		/// Paths passed to OnRequestRemove, exposed to handlers so they can judge what the removal
		/// affects.
		/// </summary>
		private string[] elementPaths;
		/// <summary>
		/// Both lists start empty so handlers can add messages without creating them;
		/// OnRequestRemove reads their Count after raising the event.
		/// </summary>
		private System.Collections.Specialized.StringCollection warnMessages= new System.Collections.Specialized.StringCollection();
		private System.Collections.Specialized.StringCollection denyMessages= new System.Collections.Specialized.StringCollection();
		public ControllerRequestRemoveHandlerArgs(ITreeNodeController controller,string[] elementPaths) :base(controller)
		{
			this.elementPaths = elementPaths;
		}
		public string[] ElementPaths
		{ get { return this.elementPaths; } }
		public System.Collections.Specialized.StringCollection WarnMessages
		{ get { return this.warnMessages; } set { this.warnMessages = value; }}
		public System.Collections.Specialized.StringCollection DenyMessages
		{ get { return this.denyMessages; } set { this.denyMessages = value; }}
	}

	public class ControllerWaitingEventArgs : ControllerEventArgs 
	{
		/// <summary>
		/// True or false as passed to OnWaiting for the given controller.
		/// </summary>
		bool waiting;
		public ControllerWaitingEventArgs(ITreeNodeController controller,bool waiting):
			base(controller)
		{
			this.waiting = waiting;
		}
		public bool Waiting { get { return this.waiting; } }
	}
	#endregion

}
