/*
 * Tree node for a nested class, reporting dot-separated class paths to an IClassController. A new
 * node takes either the given name or a generated numbered one. AddClass walks a dotted path and
 * creates missing nodes, while the context menu adds, hides or removes classes and keeps the
 * IClassController's paths in step with the tree.
 */
using System;

namespace DrabeTix.Data.Xml.Schema.Design {
	internal class ClassController : BaseController {
		public IClassController iController;
		
		public ClassController(IMainController mainController, IClassController iController, IController parent, string currentName, bool useName) : base(mainController) {
			this.iController = iController;
			if (useName)
				this.Name = currentName;
			else {
				// Tries currentName plus 1, 2, … against the parent's children and keeps the first
				// unused suffix. For example, with "Item" and children "Item1" and "Item2", both
				// are taken, the loop ends and i is 3, giving "Item3". The parent must not be null
				// here.
				int i = 1;

				// retest, if the classtypes of parent already exist that number; otherwise break
				for(i = 1; i <= parent.Children.Count; i ++) {
					bool isIn = false;					
					foreach(IController con in parent.Children) {
						if (con.Name == currentName + i.ToString())
							isIn = true;
					}
					if (!isIn)
						break;
				}

				this.Name = currentName + i.ToString();
			}
		}

		/// <summary>
		/// A node directly under a DocumentTypeController returns that type item's name instead of
		/// its own. Deeper nodes append their own name with a dot, so a child "B" of such a node
		/// gives "Type.B". Any other parent yields an empty string.
		/// </summary>
		public string GetClassPath() {
			if (Parent is ClassController) {
				string path = ((ClassController)Parent).GetClassPath();
				return path == string.Empty ? Name : path + "." + Name;
			}
			if (Parent is DocumentTypeController)
				return ((DocumentTypeController)Parent).GetTypeItem().Name;
			return string.Empty;
		}

		#region Properties

		public override System.Drawing.Icon Icon {
			get {
				if (icon == null) {
					icon = Resources.Locale.TypesIcon;
				}
				return icon;
			}
		}		

		public override object GetBitmap() {
			if (Parent is ClassController) {
				return Children.Count == 0 ?
					Resources.Locale.elementBitmap :
					Resources.Locale.elements1Bitmap;
			}
			return Resources.Locale.elements_selectionBitmap;
		}

		#region context menu
		public override System.Windows.Forms.ContextMenu ContextMenu {
			get {
				System.Windows.Forms.ContextMenu contextMenu = new System.Windows.Forms.ContextMenu();
				contextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Properties.Resources.ClassController_ContextMenu_AddClass, new System.EventHandler(menuItemAddClass_Click)));
				contextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("-"));
				// A top node under an IClassController can only be hidden, not removed.
				if (Parent is IClassController) { //do not remove, but hide
					contextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Properties.Resources.ClassController_ContextMenu_Hide, new System.EventHandler(menuItemHide_Click)));
				} else {
					contextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Properties.Resources.ClassController_ContextMenu_Remove, new System.EventHandler(menuItemRemove_Click)));
				}
				return contextMenu;
			}
		}

		protected void menuItemHide_Click(object sender, System.EventArgs e) {
			this.iController.HideClasses = true;
			// Sets the hide flag and, when the IClassController is a DocumentTypeController,
			// detaches the outermost class node from its children.
			if (this.iController is DocumentTypeController) ((DocumentTypeController)this.iController).Children.Remove(this.GetTopClassController());
		}
		private IController GetTopClassController() {
			if (Parent is ClassController) return ((ClassController)Parent).GetTopClassController();
			return this;
		}

		protected void menuItemRemove_Click(object sender, System.EventArgs e) {
			// The path is computed and removed before the node is detached, because GetClassPath
			// depends on Parent.
			this.iController.RemoveClass(GetClassPath());
			Parent.Children.Remove(this);
		}

		protected void menuItemAddClass_Click(object sender, System.EventArgs e) {
			// The child is numbered from this node's name and added before its path is built from
			// this node's path. Renaming is then started on it.
			ClassController classController = new ClassController(mainController, iController, this, Name, false);
			Children.Add(classController);

			string path = GetClassPath();
			path = path == string.Empty ? classController.Name : path + "." + classController.Name;
			iController.AddClass(path);
			
			mainController.OnRenaming(classController);
		}
		#endregion

		#endregion

		#region Class handling
		internal ClassController GetClassController(string className) {
			// Reuses the first child with this exact name, or else creates one with that name
			// unchanged. The loop casts every child to ClassController.
			foreach (ClassController cc in Children)
				if (cc.Name == className)
					return cc;
			ClassController classController = new ClassController(this.MainController, this.iController, this, className, true);
			Children.Add(classController);
			return classController;
		}

		public void AddClass(string className) {
			// Splits at the first dot. For "A.B.C", it gets or creates "A", then recurses on that
			// child with "B.C".
			string subClass = className;
			if (className.Contains("."))
				subClass = className.Substring(0, className.IndexOf("."));
			ClassController child = GetClassController(subClass);
			if (className.Contains("."))
				child.AddClass(className.Substring(className.IndexOf(".") + 1));
		}
		#endregion
	}
}
