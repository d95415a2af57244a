using DrabeTix.Data.Xml.Schema.Design;

namespace DrabeTix.Data.Xml.Norm.Design
{
	/// <summary>
	/// Picks a field of the schema; the picker edits the path of the given proxy.
	/// </summary>
	public class EditFieldPathDialog : TargetDialog
	{
		private SchemaTreePicker schemaTreePicker = new SchemaTreePicker();

		public EditFieldPathDialog(SchemaProxy schemaProxy)
			: base("Field Path")
		{
			schemaTreePicker.SelectOnlyFields = true;
			schemaTreePicker.SchemaProxy = schemaProxy;
			AddEditor(schemaTreePicker);
		}
	}
}
