using System.Collections;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing
{
	/// <summary>Edits the assembly references of the indexing scripts, one a line.</summary>
	public class FormReferences : Form
	{
		private readonly TextBox m_text = new TextBox();

		public FormReferences(ArrayList references)
		{
			Text = "References";
			m_text.Multiline = true;
			m_text.ScrollBars = ScrollBars.Both;
			m_text.Dock = DockStyle.Fill;
			m_text.Lines = (string[])references.ToArray(typeof(string));
			Controls.Add(m_text);
			Controls.Add(IndexingDialogButtons.Create(this));
		}

		public ArrayList References
		{
			get
			{
				ArrayList references = new ArrayList();
				foreach (string line in m_text.Lines)
					if (line.Trim().Length > 0)
						references.Add(line.Trim());
				return references;
			}
		}
	}

	/// <summary>The OK and Cancel buttons at the bottom of an indexing dialog.</summary>
	internal static class IndexingDialogButtons
	{
		public static Control Create(Form form)
		{
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Bottom;
			panel.FlowDirection = FlowDirection.RightToLeft;
			panel.Height = 32;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			panel.Controls.Add(cancel);
			panel.Controls.Add(ok);
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			return panel;
		}
	}
}
