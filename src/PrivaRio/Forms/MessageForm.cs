using System;
using System.Drawing;
using System.Windows.Forms;

using AlraVia.Cafe.Events;
using AlraVia.Cafe.Options;

namespace AlraVia.Cafe.Forms
{
	/// <summary>
	/// A message box for a message that the user may switch off: the text, the buttons that the
	/// message type asks for, and a "show this message again" check box.
	/// </summary>
	public class MessageForm : Form
	{
		private CheckBox showMessageCheckBox = new CheckBox();

		public MessageForm(string title, string text, MessageEventType type, MessageBoxDefaultButton defaultButton, MessageOption messageOption)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 150);

			Label label = new Label { Text = text, Location = new Point(12, 12), Size = new Size(376, 70) };
			showMessageCheckBox.Text = "Show this message again";
			showMessageCheckBox.Checked = messageOption == null || messageOption.ShowMessage;
			showMessageCheckBox.Location = new Point(12, 86);
			showMessageCheckBox.AutoSize = true;
			Controls.Add(label);
			Controls.Add(showMessageCheckBox);

			DialogResult[] results;
			switch (type)
			{
				case MessageEventType.YesNo: results = new DialogResult[] { DialogResult.Yes, DialogResult.No }; break;
				case MessageEventType.YesNoCancel: results = new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
				default: results = new DialogResult[] { DialogResult.OK }; break;
			}
			int defaultIndex = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
			for (int i = 0; i < results.Length; i++)
			{
				Button button = new Button { Text = results[i].ToString(), DialogResult = results[i] };
				button.Location = new Point(ClientSize.Width - (results.Length - i) * 88, 114);
				Controls.Add(button);
				if (i == Math.Min(defaultIndex, results.Length - 1))
					AcceptButton = button;
				if (results[i] == DialogResult.Cancel || results.Length == 1)
					CancelButton = button;
			}
		}

		/// <summary>Whether the user wants to see this message again.</summary>
		public bool ShowMessage
		{
			get { return showMessageCheckBox.Checked; }
		}
	}
}
