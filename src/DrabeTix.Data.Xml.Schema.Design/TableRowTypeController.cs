/*
 * Schema tree controller for table row types: supplies their icon, bitmap and type name, and an
 * Add context menu listing the field types that may be placed in a row. Choosing a menu entry
 * creates a child element of that field type and starts renaming it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;


namespace DrabeTix.Data.Xml.Schema.Design
{
	// Class TableRowTypeController
	public class TableRowTypeController : SchemaItemController
	{
		// Constructor
		public TableRowTypeController(IMainController mainController) : base(mainController) {}
		public TableRowTypeController(IMainController mainController, SchemaItem schemaItem)
			: base(mainController, schemaItem) {}

		public override System.Drawing.Icon Icon
		{
			get
			{
				// The icon is loaded once and cached in the inherited icon field.
				if (icon == null)
					icon = Resources.Locale.TableRowTypeControllerIcon;
				return icon;
			}
		}
		public override object GetBitmap()
		{
			return Resources.Locale.rowBitmap;
		}
		public override string TypeName
		{
			get { return "tableRowType"; }
		}
		public override ContextMenu ContextMenu
		{
			get
			{
				SchemaController sc = (SchemaController)mainController;
				// Read-only designers get no context menu.
				if (sc.ReadOnly)
					return null;

				ContextMenu cm = new ContextMenu();
				MenuItem menuItemAdd = new MenuItem("&Add");

				sc.DataSchema.CollectTypesResultingInAnOverflow(
					null, schemaItem.BaseType);

				System.Collections.Generic.List<Type> typeList =
					new System.Collections.Generic.List<Type>(DataPool.RegisteredDataTypes);
				// Field must be registered, since IndexOf would return -1 and RemoveAt would
				// throw; it is moved to the front so it heads the menu.
				typeList.RemoveAt(typeList.IndexOf(typeof(Field)));
				typeList.Insert(0, typeof(Field));
				foreach (Type type in typeList)
				{
					object[] attributes = type.GetCustomAttributes(
						typeof(FieldParameterAttribute), false);
					// Types without FieldParameterAttribute, complex types, types bound to another
					// parent and hidden types are skipped.
					if (attributes.Length == 0)
						continue;
					FieldParameterAttribute info = (FieldParameterAttribute)attributes[0];
					if (info.IsComplexType)
						continue;
					if (info.ParentType != null && info.ParentType != "tableRowType")
						continue;
					if (info.Hidden)
						continue;
					MenuItem menuItem =
						new MenuItem(info.XmlName, new EventHandler(menuItemAdd_Click));
					menuItemAdd.MenuItems.Add(menuItem);
					// A separator follows the first listed type, so the first type that passes the
					// filters, normally Field, stands apart from the rest.
					if (menuItemAdd.MenuItems.Count == 1)
						menuItemAdd.MenuItems.Add("-");
				}
				cm.MenuItems.Add(menuItemAdd);
				return cm;
			}
		}
		private void menuItemAdd_Click(object sender, EventArgs e)
		{
			// The menu text is the attribute's XmlName, used here as the type name of the new
			// element.
			string fieldTypeName = ((MenuItem)sender).Text;
			IController c = CreateNewElement(fieldTypeName);
			mainController.OnRenaming(c);
		}
	}
}
