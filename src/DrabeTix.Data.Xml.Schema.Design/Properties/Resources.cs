using System.Drawing;

namespace DrabeTix.Data.Xml.Schema.Design.Properties
{
	/// <summary>
	/// The texts and images of the schema designer (its resource file is not in the first commit):
	/// plain English texts, and the drop-down button drawn as an arrow.
	/// </summary>
	internal static class Resources
	{
		internal static string ClassController_ContextMenu_AddClass { get { return "Add Class"; } }
		internal static string ClassController_ContextMenu_Hide { get { return "Hide"; } }
		internal static string ClassController_ContextMenu_Remove { get { return "Remove"; } }
		internal static string DocumentModelController_NewContextMenu_New { get { return "New"; } }
		internal static string DocumentModelController_NewContextMenu_Add { get { return "Add"; } }
		internal static string DocumentTypeController_NewContextMenu_New { get { return "New"; } }
		internal static string DocumentTypeController_NewContextMenu_Add { get { return "Add"; } }
		internal static string MessageBoxRemovingItem { get { return "Removing item"; } }
		internal static string MessageBoxRemovingItemConsequences { get { return "affects these references"; } }
		internal static string MessageBoxRequestRemoveItem { get { return "Remove the item anyway?"; } }
		internal static string MessageBoxSchemaDesignerTitle { get { return "Schema Designer"; } }
		internal static string NewElementDialog_labelConvention_Text { get { return "A name starts with a letter or '_' and holds letters, digits, '.', '-' and '_' only."; } }
		internal static string NewElementDialog_MessageBox_ItemAlreadyExists_1 { get { return "The item"; } }
		internal static string NewElementDialog_MessageBox_ItemAlreadyExists_2 { get { return "already exists"; } }
		internal static string NewElementDialog_MessageBox_ItemAlreadyExists_Caption { get { return "New Element"; } }
		internal static string NewElementDialog_MessageBox_TypeAlreadyExists_1 { get { return "The type"; } }
		internal static string NewElementDialog_MessageBox_TypeAlreadyExists_2 { get { return "already exists"; } }
		internal static string NewElementDialog_MessageBox_TypeAlreadyExists_Caption { get { return "New Element"; } }
		internal static Bitmap ComboBox_DropDownButton_Normal_Blue { get { return global::DrabeTix.Data.Xml.Schema.Design.Resources.Locale.Arrow(Color.SteelBlue); } }
		internal static Bitmap ComboBox_DropDownButton_Hot_Blue { get { return global::DrabeTix.Data.Xml.Schema.Design.Resources.Locale.Arrow(Color.DodgerBlue); } }
	}
}
