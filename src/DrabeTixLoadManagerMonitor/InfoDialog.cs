using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// The about box: the program's icon and title, with the versions of the program and of the
	/// cluster library.
	/// </summary>
	public class InfoDialog : Form
	{
		public InfoDialog(string title, Icon icon)
		{
			Text = title;
			Size = new Size(420, 200);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			PictureBox picture = new PictureBox();
			picture.Location = new Point(12, 12);
			picture.Size = new Size(32, 32);
			if (icon != null)
			{
				picture.Image = icon.ToBitmap();
			}
			Label label = new Label();
			label.Location = new Point(56, 12);
			label.Size = new Size(340, 100);
			label.Text = string.Format("{0}\r\n\r\nProgram version {1}\r\nDrabeTix.Cluster version {2}", title,
				Assembly.GetEntryAssembly() == null ? string.Empty : Assembly.GetEntryAssembly().GetName().Version.ToString(),
				typeof(IApplication).Assembly.GetName().Version);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(320, 125);
			AcceptButton = CancelButton = ok;
			Controls.Add(picture);
			Controls.Add(label);
			Controls.Add(ok);
		}
	}
}
