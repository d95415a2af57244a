using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The menu commands that may get a keyboard shortcut, and the dialog that assigns them. The
	/// shortcuts are kept per command id in the "KeyboardShortcuts" node of the configuration.
	/// </summary>
	internal class KeyboardCustomizer : Form
	{
		private class Entry
		{
			public string Category;
			public ToolStripMenuItem Item;
			public string Id;
			public Keys Disabled;
		}

		private static readonly List<Entry> s_entries = new List<Entry>();
		private readonly IConfigNode m_node;
		private readonly ListView m_list = new ListView();

		public static void AddItem(string category, ToolStripMenuItem item, object id)
		{
			if (item == null)
				return;
			Entry entry = new Entry();
			entry.Category = category;
			entry.Item = item;
			entry.Id = Convert.ToString(id);
			s_entries.Add(entry);
		}

		/// <summary>Turns the shortcuts of all commands on or off.</summary>
		public static void SetEnabled(bool enable)
		{
			foreach (Entry entry in s_entries)
			{
				if (enable && entry.Disabled != Keys.None)
				{
					entry.Item.ShortcutKeys = entry.Disabled;
					entry.Disabled = Keys.None;
				}
				else if (!enable && entry.Item.ShortcutKeys != Keys.None)
				{
					entry.Disabled = entry.Item.ShortcutKeys;
					entry.Item.ShortcutKeys = Keys.None;
				}
			}
		}

		public KeyboardCustomizer(IConfigNode machineConfig)
		{
			m_node = machineConfig.GetSubNode("KeyboardShortcuts");
			Text = "Customize Shortcuts";
			Width = 500;
			Height = 400;
			m_list.View = System.Windows.Forms.View.Details;
			m_list.FullRowSelect = true;
			m_list.Dock = DockStyle.Fill;
			m_list.Columns.Add("Category", 120);
			m_list.Columns.Add("Command", 200);
			m_list.Columns.Add("Shortcut", 140);
			foreach (Entry entry in s_entries)
			{
				Keys keys = entry.Item.ShortcutKeys;
				try
				{
					keys = (Keys)m_node.GetLong(entry.Id);
				}
				catch (MissingValueException)
				{
				}
				ListViewItem row = new ListViewItem(new string[] { entry.Category, entry.Item.Text.Replace("&", ""), keys == Keys.None ? "" : keys.ToString() });
				row.Tag = new KeyValuePair<Entry, Keys>(entry, keys);
				m_list.Items.Add(row);
			}
			m_list.KeyDown += List_KeyDown;
			Controls.Add(m_list);
		}

		/// <summary>A key pressed on a command's row with Ctrl, Alt or a function key becomes its shortcut; Delete removes it.</summary>
		private void List_KeyDown(object sender, KeyEventArgs e)
		{
			if (m_list.SelectedItems.Count == 0)
				return;
			ListViewItem row = m_list.SelectedItems[0];
			KeyValuePair<Entry, Keys> pair = (KeyValuePair<Entry, Keys>)row.Tag;
			Keys keys = e.KeyData;
			if (e.KeyCode == Keys.Delete)
				keys = Keys.None;
			else if ((e.Modifiers & (Keys.Control | Keys.Alt)) == 0 && (e.KeyCode < Keys.F1 || e.KeyCode > Keys.F24))
				return;
			row.Tag = new KeyValuePair<Entry, Keys>(pair.Key, keys);
			row.SubItems[2].Text = keys == Keys.None ? "" : keys.ToString();
			e.Handled = true;
		}

		/// <summary>Stores the shortcuts and gives them to the menu commands.</summary>
		public void SaveConfiguration()
		{
			foreach (ListViewItem row in m_list.Items)
			{
				KeyValuePair<Entry, Keys> pair = (KeyValuePair<Entry, Keys>)row.Tag;
				m_node.SetLong(pair.Key.Id, (long)pair.Value);
				pair.Key.Item.ShortcutKeys = pair.Value;
			}
		}
	}
}
