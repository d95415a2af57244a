using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DrabeTix.Ide
{
	/// <summary>
	/// The dialog that an unhandled exception of the workbench's UI thread shows: the error image
	/// (when its file exists), the message and the details. "Continue" returns Ignore, "Abort"
	/// returns Abort, which ends the program.
	/// </summary>
	public class FormExceptionBox : Form
	{
		public FormExceptionBox(Exception exception, string errorBitmap, string productName)
		{
			Text = productName;
			ClientSize = new Size(520, 320);
			StartPosition = FormStartPosition.CenterScreen;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;

			PictureBox picture = new PictureBox();
			picture.SetBounds(12, 12, 48, 48);
			picture.SizeMode = PictureBoxSizeMode.Zoom;
			if (!string.IsNullOrEmpty(errorBitmap) && File.Exists(errorBitmap))
				picture.Image = new Bitmap(errorBitmap);
			else
				picture.Image = SystemIcons.Error.ToBitmap();

			Label message = new Label();
			message.SetBounds(72, 12, 436, 48);
			message.Text = exception.Message;

			TextBox details = new TextBox();
			details.SetBounds(12, 72, 496, 200);
			details.Multiline = true;
			details.ReadOnly = true;
			details.ScrollBars = ScrollBars.Both;
			details.Text = exception.ToString();

			Button continueButton = new Button();
			continueButton.SetBounds(352, 284, 75, 24);
			continueButton.Text = "Continue";
			continueButton.DialogResult = DialogResult.Ignore;

			Button abortButton = new Button();
			abortButton.SetBounds(433, 284, 75, 24);
			abortButton.Text = "Abort";
			abortButton.DialogResult = DialogResult.Abort;

			Controls.AddRange(new Control[] { picture, message, details, continueButton, abortButton });
			AcceptButton = continueButton;
		}
	}
}
