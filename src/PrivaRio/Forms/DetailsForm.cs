using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraVia.Cafe.Forms
{
	/// <summary>
	/// An error message with its details (for example a stack trace) in a read-only text box
	/// below it.
	/// </summary>
	public class DetailsForm : Form
	{
		public DetailsForm(string title, string text, string details, MessageBoxIcon icon)
		{
			Text = title;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(500, 300);
			MinimizeBox = false;

			PictureBox picture = new PictureBox { Location = new Point(12, 12), Size = new Size(32, 32) };
			Icon standardIcon = icon == MessageBoxIcon.Warning ? SystemIcons.Warning
				: icon == MessageBoxIcon.Information ? SystemIcons.Information : SystemIcons.Error;
			picture.Image = standardIcon.ToBitmap();
			Label label = new Label { Text = text, Location = new Point(52, 12), Size = new Size(436, 50) };
			TextBox detailsBox = new TextBox
			{
				Text = details,
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Both,
				Location = new Point(12, 68),
				Size = new Size(476, 190),
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
			};
			Button close = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(413, 266), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			Controls.AddRange(new Control[] { picture, label, detailsBox, close });
			AcceptButton = close;
			CancelButton = close;
		}
	}
}
