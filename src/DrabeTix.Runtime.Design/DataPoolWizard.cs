using System;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Creates an empty data pool file under the name the user gives, in the given folder.
	/// </summary>
	public class DataPoolWizard : Form
	{
		private readonly string folder;
		private readonly TextBox nameBox = new TextBox { Dock = DockStyle.Top, Text = "DataPool" };

		/// <summary>The data pool file created.</summary>
		public string DataPoolFile { get; private set; }

		public DataPoolWizard(string folder)
		{
			this.folder = folder;
			Text = "Create DataPool";
			Width = 360;
			Height = 110;
			Button create = new Button { Text = "Create", Dock = DockStyle.Bottom };
			create.Click += delegate
			{
				try
				{
					DataPoolFile = Path.Combine(this.folder, nameBox.Text + ".xml");
					new DataPool().Save(DataPoolFile);
					DialogResult = DialogResult.OK;
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			};
			Controls.Add(create);
			Controls.Add(nameBox);
		}
	}
}
