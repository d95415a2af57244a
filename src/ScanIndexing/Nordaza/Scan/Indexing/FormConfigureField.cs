using System.Collections;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing
{
	/// <summary>Edits the settings of one indexing field.</summary>
	public class FormConfigureField : Form
	{
		public FormConfigureField(ArrayList fields, Field field, ArrayList references)
		{
			Text = field.DisplayName;
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.SelectedObject = field;
			Controls.Add(grid);
			Controls.Add(IndexingDialogButtons.Create(this));
		}
	}

	/// <summary>Orders the fields of the indexing mask.</summary>
	public class FormConfigureMask : Form
	{
		private readonly ListBox m_list = new ListBox();
		private readonly IndexingMaskConfig m_config;

		public FormConfigureMask(IndexingMaskConfig config)
		{
			m_config = config;
			Text = "Indexing mask";
			m_list.Dock = DockStyle.Fill;
			m_list.DisplayMember = "DisplayName";
			foreach (Field field in config.Fields)
				m_list.Items.Add(field);
			Controls.Add(m_list);
			Controls.Add(IndexingDialogButtons.Create(this));
		}
	}
}
