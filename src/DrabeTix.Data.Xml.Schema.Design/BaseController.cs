/*
 * Shared behavior for controller tree nodes: each node holds the main controller, a parent link
 * and a child collection that is created on first use. Name changes are reported to the main
 * controller. Child reordering and removal go through the collection, which raises its own
 * notifications. Subclasses must supply an icon and may override the bitmap, context menu, tooltip
 * and child handling.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DrabeTix.Data.Xml.Schema.Design {
	public abstract class BaseController : IController {

		#region Implementation

		protected IMainController mainController = null;
		protected string name = null;
		protected Icon icon = null;
		protected IController parent = null;
		protected ControllerCollection children = null;

		#endregion

		#region Constructor
		protected BaseController(IMainController mainController) {
			this.mainController = mainController;
		}
		#endregion

		// IController Members

		#region propertys

		public abstract Icon Icon { get; }

		public virtual string Name {
			get {
				return name;
			}
			set {
				// Setting an equal string returns early, so OnNameChanged fires only on a real
				// change and receives both the old and the new name.
				if(value == name) {
					return;
				}
				string oldName = name;
				name = value;
				this.mainController.OnNameChanged(this, oldName, name);
			}
		}
		public virtual void Rename(string name) {
			Name = name;
		}

		public virtual object GetBitmap() {
			return null;
		}

		public IMainController MainController {
			get {
				return mainController;
			}
		}

		public IController Parent {
			get {
				return parent;
			}
			set {
				this.parent = value;
			}
		}

		public virtual ContextMenu ContextMenu {
			get {
				return null;
			}
		}

		/// <summary>
		/// Walks up the parent chain, prepending each ancestor's name and skipping the main
		/// controller. For example, node "b" under "a" under the main controller gives "/a/b".
		/// </summary>
		public string FullPath {
			get {
				string tmp = "/" + Name;
				for(IController ctrl = parent; ctrl != null; ctrl = ctrl.Parent) {
					if(!(ctrl is IMainController)) {
						tmp = "/" + ctrl.Name + tmp;
					}
				}
				return tmp;
			}
		}

		public ControllerCollection Children {
			get {
				// Created lazily with this node as container, so every item added later gets this
				// node as its Parent.
				if(children == null) {
					children = new ControllerCollection(this);
				}
				return children;
			}
		}

		public virtual string ToolTipText {
			get {
				return String.Empty;
			}
		}

		#endregion

		#region Instance methods

		public virtual void RemoveChild(IController childController) {
			children.Remove(childController);
		}

		public virtual void MoveUpChild(IController childController) {
			int index = children.IndexOf(childController);
			// Index 0 (already first) and -1 (not a child) leave the order unchanged. A move is a
			// removal followed by an insertion, so both notifications are raised.
			if(index > 0) {
				children.RemoveAt(index);
				children.Insert(index - 1, childController);
			}
		}

		public virtual void MoveDownChild(IController childController) {
			int index = children.IndexOf(childController);
			// The last child stays in place; otherwise the child swaps with its next sibling.
			if(index < children.Count - 1) {
				children.RemoveAt(index);
				children.Insert(index + 1, childController);
			}
		}

		#endregion
	}
}
