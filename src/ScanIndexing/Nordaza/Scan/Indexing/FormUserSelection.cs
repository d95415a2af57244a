using System.Collections;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing
{
	/// <summary>Searches a user system for a user or a group and returns the one picked.</summary>
	public class FormUserSelection : Form
	{
		private readonly IIndexingUser m_userSystem;
		private readonly ComboBox m_mode = new ComboBox();
		private readonly TextBox m_pattern = new TextBox();
		private readonly ListBox m_result = new ListBox();

		public FormUserSelection(IIndexingUser userSystem)
		{
			m_userSystem = userSystem;
			Text = userSystem == null ? "" : userSystem.UserSystem;
			m_mode.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (ESearchMode mode in System.Enum.GetValues(typeof(ESearchMode)))
				m_mode.Items.Add(mode);
			m_mode.SelectedIndex = 0;
			Button search = new Button();
			search.Text = "Search";
			search.Click += (s, e) => Search();
			FlowLayoutPanel top = new FlowLayoutPanel();
			top.Dock = DockStyle.Top;
			top.Height = 32;
			top.Controls.AddRange(new Control[] { m_mode, m_pattern, search });
			m_result.Dock = DockStyle.Fill;
			m_result.DisplayMember = "Username";
			Controls.Add(m_result);
			Controls.Add(top);
			Controls.Add(IndexingDialogButtons.Create(this));
		}

		public ESearchMode SelectedMode
		{
			get { return (ESearchMode)m_mode.SelectedItem; }
		}

		public User SelectedUser
		{
			get { return m_result.SelectedItem as User; }
		}

		public Group SelectedGroup
		{
			get { return m_result.SelectedItem as Group; }
		}

		private void Search()
		{
			ArrayList found = new ArrayList();
			if (SelectedMode == ESearchMode.Group)
				m_userSystem.GetGroups(SelectedMode, m_pattern.Text, ref found);
			else
				m_userSystem.GetUsers(SelectedMode, m_pattern.Text, ref found);
			m_result.DisplayMember = SelectedMode == ESearchMode.Group ? "GroupName" : "Username";
			m_result.Items.Clear();
			foreach (object item in found)
				m_result.Items.Add(item);
		}
	}
}
