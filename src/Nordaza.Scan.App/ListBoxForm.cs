using System.Collections.Generic;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The drop-down list under a profile button: the user picks an entry (click or Enter) or
	/// cancels (Escape); the choice is read when the list loses the focus.
	/// </summary>
	internal class ListBoxForm : Form
	{
		private readonly ListBox m_list = new ListBox();
		private bool m_canceled = true;

		public ListBoxForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			KeyPreview = true;
			m_list.Dock = DockStyle.Fill;
			m_list.Click += delegate { Choose(); };
			Controls.Add(m_list);
			KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter) Choose();
				if (e.KeyCode == Keys.Escape) { m_canceled = true; Hide(); }
			};
		}

		private void Choose()
		{
			m_canceled = m_list.SelectedIndex < 0;
			Hide();
		}

		public void Fill(KeyValuePair<object, string>[] items, int selected)
		{
			m_list.Items.Clear();
			foreach (KeyValuePair<object, string> item in items)
				m_list.Items.Add(new Entry(item));
			m_list.SelectedIndex = selected;
			Height = m_list.ItemHeight * System.Math.Max(1, items.Length) + 8;
		}

		/// <summary>Whether the list was left without a choice.</summary>
		public bool Canceled { get { return m_canceled; } }

		public object SelectedObject
		{
			get { return m_list.SelectedItem == null ? null : ((Entry)m_list.SelectedItem).Item.Key; }
		}

		private class Entry
		{
			public readonly KeyValuePair<object, string> Item;
			public Entry(KeyValuePair<object, string> item) { Item = item; }
			public override string ToString() { return Item.Value; }
		}
	}
}
