using System;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Lets the user pick a trace configuration file and configures the tracing from it.
	/// </summary>
	public class TraceConfigForm : Form
	{
		private readonly TextBox fileBox = new TextBox();

		public TraceConfigForm()
		{
			Text = "Configure Traces";
			Width = 480;
			Height = 120;
			Button browse = new Button { Text = "...", Dock = DockStyle.Right, Width = 30 };
			Button apply = new Button { Text = "Apply", Dock = DockStyle.Bottom };
			fileBox.Dock = DockStyle.Fill;
			browse.Click += delegate
			{
				using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Trace configuration (*.xml;*.config)|*.xml;*.config" })
				{
					if (dialog.ShowDialog(this) == DialogResult.OK)
						fileBox.Text = dialog.FileName;
				}
			};
			apply.Click += delegate
			{
				try
				{
					TraceConfigurator.Configure(new FileInfo(fileBox.Text));
					DialogResult = DialogResult.OK;
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			};
			Panel line = new Panel { Dock = DockStyle.Top, Height = 24 };
			line.Controls.Add(fileBox);
			line.Controls.Add(browse);
			Controls.Add(apply);
			Controls.Add(line);
		}
	}
}
