using DrabeTix.Art.Engine;
using DrabeTix.Data.Xml.Norm.Design;
using DrabeTix.Data.Xml.Schema.Design;

namespace DrabeTix.Modules.Art
{
	/// <summary>
	/// Written from its caller (the ART module's designer): picks the schema field of a field setting;
	/// the picker edits the setting's bound field.
	/// </summary>
	public class PinnedFieldEntryDialog : TargetDialog
	{
		private readonly SchemaTreePicker schemaTreePicker = new SchemaTreePicker();
		private readonly ArtFieldSetting pinnedField;

		public PinnedFieldEntryDialog(ArtFieldSetting pinnedField)
			: base("Field")
		{
			this.pinnedField = pinnedField;
			schemaTreePicker.SelectOnlyFields = true;
			schemaTreePicker.SchemaProxy = pinnedField.BindedField;
			AddEditor(schemaTreePicker);
		}

		public ArtFieldSetting PinnedField
		{
			get { return pinnedField; }
		}
	}
}
