using System;
using System.Windows.Forms;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// Edits the file name specification of one file type of the file writer: a text box, a button for
	/// each placeholder the writer expands, and an example of the name it gives. Every change of the
	/// text raises FilenameChanged.
	/// </summary>
	public class FileSpecificationControl : System.Windows.Forms.UserControl
	{
		public delegate void FilenameChangedEventHandler(object source, EventArgs e);

		public event FilenameChangedEventHandler FilenameChanged;

		private TextBox txtFilename = new TextBox();
		private Label lblSample = new Label();
		private Button btnName, btnNumber, btnDate, btnTime, btnDoctype, btnImagename;
		private SettingsFileType settings;

		public FileSpecificationControl()
		{
			txtFilename.SetBounds(3, 3, 280, 20);
			txtFilename.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtFilename.TextChanged += new EventHandler(txtFilename_TextChanged);
			Controls.Add(txtFilename);
			btnName = AddButton("<NAME>", 0);
			btnNumber = AddButton("<NUMBER>", 1);
			btnDate = AddButton("<DATE>", 2);
			btnTime = AddButton("<TIME>", 3);
			btnDoctype = AddButton("<DOCUMENTTYPE>", 4);
			btnImagename = AddButton("<IMAGENAME>", 5);
			lblSample.SetBounds(3, 130, 280, 20);
			Controls.Add(lblSample);
		}

		private Button AddButton(string placeholder, int index)
		{
			Button button = new Button();
			button.Text = placeholder;
			button.SetBounds(3 + (index % 2) * 140, 30 + (index / 2) * 30, 135, 23);
			button.Click += delegate { txtFilename.SelectedText = placeholder; txtFilename.Focus(); };
			Controls.Add(button);
			return button;
		}

		/// <summary>
		/// The file type whose files are named here; it gives the example its default extension.
		/// </summary>
		public SettingsFileType Settings
		{
			get { return settings; }
			set { settings = value; UpdateSample(); }
		}

		public string Filename
		{
			get { return txtFilename.Text; }
			set { txtFilename.Text = value; }
		}

		/// <summary>
		/// The example of a file name the specification gives.
		/// </summary>
		public string SampleText
		{
			get { return lblSample.Text; }
		}

		public bool NameEnabled { get { return btnName.Enabled; } set { btnName.Enabled = value; } }
		public bool NumberEnabled { get { return btnNumber.Enabled; } set { btnNumber.Enabled = value; } }
		public bool DateEnabled { get { return btnDate.Enabled; } set { btnDate.Enabled = value; } }
		public bool TimeEnabled { get { return btnTime.Enabled; } set { btnTime.Enabled = value; } }
		public bool DoctypeEnabled { get { return btnDoctype.Enabled; } set { btnDoctype.Enabled = value; } }
		public bool ImagenameEnabled { get { return btnImagename.Enabled; } set { btnImagename.Enabled = value; } }

		private void txtFilename_TextChanged(object sender, EventArgs e)
		{
			UpdateSample();
			if (FilenameChanged != null)
				FilenameChanged(this, EventArgs.Empty);
		}

		private void UpdateSample()
		{
			DateTime now = DateTime.Now;
			string sample = txtFilename.Text.Replace("<NAME>", "Batch").Replace("<NUMBER>", "0001")
				.Replace("<DATE>", now.ToString("yyyyMMdd")).Replace("<TIME>", now.ToString("HHmmssfff"))
				.Replace("<DOCUMENTTYPE>", "Invoice").Replace("<IMAGENAME>", "Image1");
			lblSample.Text = settings == null ? sample : settings.AddDefaultExtension(sample, txtFilename.Text);
		}
	}
}
