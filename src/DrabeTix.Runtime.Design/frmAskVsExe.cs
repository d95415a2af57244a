using System;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Asks for the Visual Studio program that module projects open in: one of the installed ones
	/// (<see cref="Paths.AllVisualStudioPaths"/>) or a file chosen by hand; OK hands it on as
	/// <see cref="Filename"/>. Written from its callers (VisualStudio, VisualStudioFilePickerEditor).
	/// </summary>
	internal class frmAskVsExe : Form
	{
		private readonly ComboBox file = new ComboBox();

		public frmAskVsExe()
		{
			Text = "Visual Studio";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(460, 90);

			Label label = new Label { Text = "Visual Studio program (devenv.exe):", Left = 10, Top = 10, Width = 440 };
			file.SetBounds(10, 30, 360, 21);
			file.Items.AddRange(Paths.AllVisualStudioPaths);
			if (file.Items.Count > 0)
				file.SelectedIndex = 0;
			Button browse = new Button { Text = "...", Left = 380, Top = 29, Width = 70 };
			browse.Click += delegate
			{
				OpenFileDialog dialog = new OpenFileDialog { Filter = "Programs (*.exe)|*.exe", FileName = file.Text };
				if (dialog.ShowDialog(this) == DialogResult.OK)
					file.Text = dialog.FileName;
			};
			Button ok = new Button { Text = "OK", Left = 290, Top = 60, Width = 75, DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Cancel", Left = 375, Top = 60, Width = 75, DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { label, file, browse, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The program chosen.</summary>
		public string Filename
		{
			get { return file.Text; }
		}
	}
}
