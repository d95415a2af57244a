/*
 * An abstract tree node bound to one SchemaItem. Each edit changes the schema first (its names,
 * children and their order) and then calls SchemaController.UpdateAll to reconcile the controller
 * tree. After the rebuild, the handlers reselect the affected node by its position. Operations on
 * children go through GetTypeItem: a TypeItem is its own type, and any other item resolves to the
 * type named by its BaseType. The context menu is rebuilt on each access and is null while the
 * schema controller is read-only.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml.Schema.Design
{
	[System.Diagnostics.DebuggerDisplay("Name = {Name} TypeName = {TypeName} Count = {Children.Count}")]
	public abstract class SchemaItemController : BaseController
	{
		#region BaseFunctions
		protected SchemaItem schemaItem;

		protected SchemaItemController(IMainController mainController)
			: base(mainController)
		{
		}
		public SchemaItemController(IMainController mainController, SchemaItem schemaItem)
			: this(mainController)
		{
			this.schemaItem = schemaItem;
			name = this.schemaItem.Name;
		}

		public SchemaItem SchemaItem
		{
			get { return schemaItem; }
		}

		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// The schema item is renamed before the controller, so both carry the same name
				// afterwards. An unchanged value does nothing.
				if (Name == value)
					return;
				this.schemaItem.Name = value;
				base.Name = value;

			}
		}

		/// <summary>
		/// When a type is renamed, every BaseType equal to this.name in TypeItems and in the root
		/// element's children is rewritten, as is the root element's own BaseType. These rewrites
		/// read this.name as the old name and run before base.Rename.
		/// </summary>
		public override void Rename(string name)
		{
			if (Name == name)
				return;
			SchemaItem.Name = name;

			if (SchemaItem is TypeItem)
			{
				ChangeType(((SchemaController)mainController).DataSchema.TypeItems, this.name, name);
				ChangeType(((SchemaController)mainController).DataSchema.RootElement.Children, this.name, name);
				if (((SchemaController)mainController).DataSchema.RootElement.BaseType == this.name)
					((SchemaController)mainController).DataSchema.RootElement.BaseType = name;
			}
			base.Rename(name);
			((SchemaController)mainController).UpdateAll();
		}

		/// <summary>
		/// Walks items and their children depth first, replacing matching BaseType values. Equal
		/// names return at once.
		/// </summary>
		private void ChangeType(SchemaItemCollection schemaItems, string oldType, string newType)
		{
			if (oldType == newType)
				return;
			foreach (SchemaItem schemaItem in schemaItems)
			{
				if (schemaItem.BaseType == oldType)
					schemaItem.BaseType = newType;
				ChangeType(schemaItem.Children, oldType, newType);
			}
		}

		public override string ToolTipText
		{
			get
			{
				return String.Format("baseType={0}", SchemaItem.BaseType);
			}
		}

		public override ContextMenu ContextMenu
		{
			get
			{
				if (((SchemaController)mainController).ReadOnly)
					return null;
				ContextMenu contextMenu = new ContextMenu();
				contextMenu.MenuItems.Add(new MenuItem("Rename", new EventHandler(menuItemRename_Click)));
				contextMenu.MenuItems.Add(new MenuItem("-"));
				contextMenu.MenuItems.Add(new MenuItem("Remove", new EventHandler(menuItemRemove_Click)));
				contextMenu.MenuItems.Add(new MenuItem("-"));
				MenuItem menuItemUp = new MenuItem("Move Up", new EventHandler(menuItemMoveUp_Click));
				contextMenu.MenuItems.Add(menuItemUp);
				MenuItem menuItemDown = new MenuItem("Move Down", new EventHandler(menuItemMoveDown_Click));
				contextMenu.MenuItems.Add(menuItemDown);
				// A node without a parent cannot be moved. Otherwise Move Up is disabled at index
				// 0 and Move Down at the last index.
				if (parent == null)
				{
					menuItemUp.Enabled = false;
					menuItemDown.Enabled = false;
					return contextMenu;
				}
				if (parent.Children.IndexOf(this) <= 0)
					menuItemUp.Enabled = false;
				if (parent.Children.IndexOf(this) >= parent.Children.Count - 1)
					menuItemDown.Enabled = false;
				return contextMenu;
			}
		}

		/// <summary>
		/// For "tableType" the key passed to GetUniqueName is "table#Type". The new type derives
		/// from this node's TypeName.
		/// </summary>
		public virtual SchemaItemController NewDerivedType()
		{
			string prefix = TypeName.EndsWith("Type") && TypeName.Length > 4 ? TypeName.Substring(0, TypeName.Length - 4) : TypeName;
			string key = ((SchemaController)mainController).DataSchema.TypeItems.GetUniqueName(prefix + "#Type");
			return NewDerivedType(key);
		}

		/// <summary>
		/// Adds the type to the schema and appends its controller to the types branch when that
		/// branch exists. No UpdateAll runs here.
		/// </summary>
		public virtual SchemaItemController NewDerivedType(string newTypeName)
		{
			SchemaItem schemaItem = new TypeItem(((SchemaController)mainController).DataSchema, newTypeName, TypeName);
			((SchemaController)mainController).DataSchema.TypeItems.Add(schemaItem);
			SchemaItemController newChild = (SchemaItemController)((SchemaController)mainController).CreateSchemaItemController(schemaItem);
			if (((SchemaController)mainController).TypesController != null)
				((SchemaController)mainController).TypesController.Children.Add(newChild);
			return newChild;
		}


		/// <summary>
		/// After "Type" is stripped, trailing digits are removed while more than one character
		/// remains: "line12Type" becomes "line", while "7Type" stays "7". The result plus "#" goes
		/// to GetUniqueName on the type item's children.
		/// </summary>
		public IController CreateNewElement(string typeName)
		{
			string name = typeName.EndsWith("Type") && typeName.Length > 4 ? typeName.Substring(0, typeName.Length - 4) : typeName;
			while( name.Length > 1)
			{
				char c = name[name.Length - 1];
				if ( c < '0' || c > '9')
					break;
				name = name.Substring(0, name.Length - 1);
			}
			name = GetTypeItem().Children.GetUniqueName(name + "#");
			return CreateNewElement(name, typeName);
		}

		public IController CreateNewElement(string elementName, string typeName)
		{
			SchemaItem parent = GetTypeItem();
			SchemaItem schemaItem = new ElementItem(((SchemaController)mainController).DataSchema, elementName, typeName);
			parent.Children.Add(schemaItem);
			IController newChild = ((SchemaController)mainController).CreateSchemaItemController(schemaItem);
			// When the last child is not a schema item controller, the new node is inserted before
			// it so that node stays last.
			if (Children.Count > 0 && !(Children[children.Count - 1] is SchemaItemController))
			{
				Children.Insert(Children.Count - 1, newChild);
			}
			else
			{
				Children.Add(newChild);
			}
			((SchemaController)mainController).UpdateAll();
			return newChild;
		}

		public virtual SchemaItem GetTypeItem()
		{
			if (schemaItem is TypeItem)
				return schemaItem;
			else
				return ((SchemaController)mainController).DataSchema.TypeItems[schemaItem.BaseType];
		}

		/// <summary>
		/// Defaults to "fieldType". Subclasses override it, and NewDerivedType uses it as the base
		/// of new types.
		/// </summary>
		public virtual string TypeName
		{
			get
			{
				return "fieldType";
			}
		}

		private void menuItemRename_Click(object sender, EventArgs e)
		{
			mainController.OnRenaming(this);
		}
		private void menuItemRemove_Click(object sender, EventArgs e)
		{
			if (parent == null)
				return;
			parent.RemoveChild(this);
		}
		private void menuItemMoveUp_Click(object sender, EventArgs e)
		{
			if (parent == null)
				return;
			// The designer is reached through the menu's source tree control and its
			// Parent.Parent. The path is captured before the move and reapplied afterwards. Moving
			// down does not reselect this way.
			DataSchemaDesigner designer = (DataSchemaDesigner)((UltraTree)((ContextMenu)((MenuItem)sender).Parent).SourceControl).Parent.Parent;
			string path = FullPath;
			parent.MoveUpChild(this);
			designer.SelectedElementPath = path;
		}
		private void menuItemMoveDown_Click(object sender, EventArgs e)
		{
			if (parent == null)
				return;
			parent.MoveDownChild(this);
		}

		/// <summary>
		/// Only schema item children are removed, and only after mainController.OnRequestRemove
		/// approves every element path that uses the item. After the rebuild, the node now at the
		/// same index, usually the next sibling, is selected if one exists.
		/// </summary>
		public override void RemoveChild(IController childController)
		{
			if (!(childController is SchemaItemController))
				return;
			IController controller = childController.Parent;
			int index = controller.Children.IndexOf(childController);

			SchemaItem typeItem = GetTypeItem();
			if (!CheckRequestRemove(childController, typeItem, ((SchemaItemController)childController).SchemaItem))
				return;

			typeItem.Children.Remove(((SchemaItemController)childController).SchemaItem);
			base.RemoveChild(childController);
			((SchemaController)mainController).UpdateAll();
			if (controller.Children.Count > index)
			{
				childController = controller.Children[index];
				((SchemaController)childController.MainController).Select(childController);
			}
		}

		private bool CheckRequestRemove(IController controller, SchemaItem typeItem, SchemaItem elementItem)
		{
			string[] paths = ((SchemaController)mainController).DataSchema.GetAllElementPaths(typeItem, elementItem.Name);
			return mainController.OnRequestRemove(controller, paths);
		}

		/// <summary>
		/// The item is swapped with its predecessor in the type item's Children. After UpdateAll,
		/// the controller at index - 1 in the original parent's list is selected. The first item
		/// does not move.
		/// </summary>
		public override void MoveUpChild(IController childController)
		{
			if (!(childController is SchemaItemController))
				return;
			IController controller = childController.Parent;
			int index = controller.Children.IndexOf(childController);

			SchemaItem typeItem = GetTypeItem();
			SchemaItem schemaItem = ((SchemaItemController)childController).SchemaItem;
			int itemIndex = typeItem.Children.IndexOf(schemaItem);

			if (itemIndex <= 0)
				return;

			typeItem.Children.RemoveAt(itemIndex);
			typeItem.Children.Insert(itemIndex - 1, schemaItem);
			((SchemaController)mainController).UpdateAll();
			childController = controller.Children[index - 1];
			((SchemaController)childController.MainController).Select(childController);
		}
		/// <summary>
		/// Mirrors MoveUpChild: the last item does not move, and the controller at index + 1 is
		/// selected after the rebuild.
		/// </summary>
		public override void MoveDownChild(IController childController)
		{
			if (!(childController is SchemaItemController))
				return;
			IController controller = childController.Parent;
			int index = controller.Children.IndexOf(childController);

			SchemaItem typeItem = GetTypeItem();
			SchemaItem schemaItem = ((SchemaItemController)childController).SchemaItem;
			int itemIndex = typeItem.Children.IndexOf(schemaItem);

			if (itemIndex >= typeItem.Children.Count - 1)
				return;

			typeItem.Children.RemoveAt(itemIndex);
			typeItem.Children.Insert(itemIndex + 1, schemaItem);
			((SchemaController)mainController).UpdateAll();
			childController = controller.Children[index + 1];
			((SchemaController)childController.MainController).Select(childController);
		}
		#endregion
	}
}
