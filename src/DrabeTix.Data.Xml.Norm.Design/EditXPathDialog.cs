using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Norm.Design
{
	/// <summary>
	/// Asks for an XPath that selects the nodes to normalize.
	/// </summary>
	public class EditXPathDialog : TargetDialog
	{
		private TextBox textBoxXPath = new TextBox();

		public EditXPathDialog()
			: base("XPath")
		{
			AddEditor(textBoxXPath);
		}

		public string XPath
		{
			get { return textBoxXPath.Text; }
			set { textBoxXPath.Text = value; }
		}
	}
}
