using System.Windows.Forms;
using DrabeTix.Data.Xml.Norm.Design;

namespace DrabeTix.Modules.Art
{
	/// <summary>
	/// Written from its caller (the repository editor's "rename" menu): asks for a sample's new name.
	/// </summary>
	public class DocumentNameDialog : TargetDialog
	{
		private readonly TextBox textBoxName = new TextBox();

		public DocumentNameDialog()
			: base("Document name")
		{
			AddEditor(textBoxName);
		}

		public string DocumentName
		{
			get { return textBoxName.Text; }
		}
	}
}
