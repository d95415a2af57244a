using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraVia.Cafe.Forms
{
	/// <summary>
	/// Asks the user for one line of text; OK is refused with the validator's message while the
	/// text is not valid.
	/// </summary>
	public class InputForm : Form
	{
		private TextBox textBox = new TextBox();
		private InputValidator inputValidator;

		public InputForm(string title, string text, string inputText, InputValidator inputValidator)
		{
			this.inputValidator = inputValidator;
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 110);

			Label label = new Label { Text = text, Location = new Point(12, 12), Size = new Size(376, 30) };
			textBox.Text = inputText;
			textBox.Location = new Point(12, 46);
			textBox.Width = 376;
			Button ok = new Button { Text = "OK", Location = new Point(220, 76) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(308, 76) };
			ok.Click += new EventHandler(ok_Click);
			Controls.AddRange(new Control[] { label, textBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string InputText
		{
			get { return textBox.Text; }
		}

		private void ok_Click(object sender, EventArgs e)
		{
			if (inputValidator != null && !inputValidator.IsValid(textBox.Text))
			{
				MessageBox.Show(this, inputValidator.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
