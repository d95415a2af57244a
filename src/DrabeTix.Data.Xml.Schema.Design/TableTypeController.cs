/*
 * Schema tree controller for table types; deriving a new table type also creates a row type and
 * adds it as a repeatable child element named row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Schema.Design
{
	// Class TableTypeController
	public class TableTypeController : SchemaItemController
	{
		// Constructor
		public TableTypeController(IMainController mainController) :
			base(mainController) {}
		public TableTypeController(IMainController mainController, SchemaItem schemaItem) :
			base(mainController, schemaItem) {}

		public override System.Drawing.Icon Icon
		{
			get
			{
				if (icon == null)
					icon = Resources.Locale.TableTypeControllerIcon;
				return icon;
			}
		}
		public override object GetBitmap()
		{
			return Resources.Locale.tableBitmap;
		}

		public override string TypeName
		{
			get { return "tableType"; }
		}

		public override SchemaItemController NewDerivedType(string newTypeName)
		{
			// A new row type is derived and an element of it named row is added to the new table
			// type; MinOccurs 0 and MaxOccurs decimal.MaxValue let a table hold any number of
			// rows, including none.
			SchemaItemController controller = base.NewDerivedType(newTypeName);
			SchemaItemController rowController = new TableRowTypeController(
				mainController).NewDerivedType();
			IController newElement =
				controller.CreateNewElement("row", rowController.Name);
			newElement.Rename("row");
			((ElementItem)((SchemaItemController)newElement).SchemaItem).MinOccurs = 0;
			((ElementItem)((SchemaItemController)newElement).SchemaItem).MaxOccurs = decimal.MaxValue;
			return controller;
		}
	}
}
