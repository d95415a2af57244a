using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Norm.Design
{
	/// <summary>
	/// The frame of the target dialogs: a labelled editor above OK and Cancel.
	/// </summary>
	public class TargetDialog : Form
	{
		private Label label = new Label();

		protected TargetDialog(string caption)
		{
			Text = caption;
			label.Text = caption + ":";
			label.SetBounds(12, 12, 300, 20);
			Button buttonOK = new Button();
			buttonOK.Text = "OK";
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.SetBounds(156, 70, 75, 23);
			Button buttonCancel = new Button();
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(237, 70, 75, 23);
			Controls.AddRange(new Control[] { label, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ClientSize = new Size(324, 105);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		protected void AddEditor(Control editor)
		{
			editor.SetBounds(12, 35, 300, 21);
			Controls.Add(editor);
		}
	}
}
