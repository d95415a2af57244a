using System.Windows.Forms;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	/// <summary>
	/// Asks for the name of an application to add to the fixed applications of a computer.
	/// </summary>
	public class AddFixedApplicationForm : Form
	{
		private TextBox textBoxApplication = new TextBox();

		/// <summary>
		/// The typed name, set only when the form closes with OK.
		/// </summary>
		public string NewApplication = string.Empty;

		public AddFixedApplicationForm()
		{
			Text = "Add application";
			Button buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Button buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			textBoxApplication.Dock = DockStyle.Top;
			Controls.AddRange(new Control[] { textBoxApplication, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			FormClosed += (sender, e) => { if (DialogResult == DialogResult.OK) NewApplication = textBoxApplication.Text.Trim(); };
		}
	}
}
