using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Norm.Design
{
	/// <summary>
	/// Asks for a field type (one of the schema's built-in field types, or a name typed in).
	/// </summary>
	public class EditFieldTypeDialog : TargetDialog
	{
		private ComboBox comboBoxType = new ComboBox();

		public EditFieldTypeDialog()
			: base("Field Type")
		{
			comboBoxType.Items.AddRange(new object[] { "fieldType", "amountType", "dateType", "decimalType", "doubleType", "int64Type", "boolType", "dateTimeUtcType" });
			AddEditor(comboBoxType);
		}

		public string DataType
		{
			get { return comboBoxType.Text; }
			set { comboBoxType.Text = value; }
		}
	}
}
