using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Controls
{
	/// <summary>
	/// A filter bar over a list view: a name filter and a namespace filter. Items whose text does
	/// not contain the filters are taken out of the list and come back when the filters allow it.
	/// The namespace is the part of an item's text before its last '.', the name the part after it.
	/// </summary>
	public class FilterControl : UserControl
	{
		private TextBox nameTextBox = new TextBox();
		private TextBox namespaceTextBox = new TextBox();
		private ListView listView;
		private List<ListViewItem> hiddenItems = new List<ListViewItem>();

		public event EventHandler FilterChanged;

		public FilterControl()
		{
			Label nameLabel = new Label { Text = "Name:", AutoSize = true, Location = new Point(0, 4) };
			nameTextBox.Location = new Point(44, 0);
			nameTextBox.Width = 90;
			Label namespaceLabel = new Label { Text = "Namespace:", AutoSize = true, Location = new Point(140, 4) };
			namespaceTextBox.Location = new Point(210, 0);
			namespaceTextBox.Width = 66;
			nameTextBox.TextChanged += new EventHandler(OnFilterTextChanged);
			namespaceTextBox.TextChanged += new EventHandler(OnFilterTextChanged);
			Controls.AddRange(new Control[] { nameLabel, nameTextBox, namespaceLabel, namespaceTextBox });
		}

		public string NameFilter { get { return nameTextBox.Text; } set { nameTextBox.Text = value; } }

		public string NamespaceFilter { get { return namespaceTextBox.Text; } set { namespaceTextBox.Text = value; } }

		/// <summary>Attaches the filter bar to the list view that it filters.</summary>
		public void Init(ListView listView)
		{
			this.listView = listView;
			hiddenItems.Clear();
		}

		/// <summary>Shows the items that match both filters and takes the others out of the list.</summary>
		public void FilterListView()
		{
			if (listView == null)
				return;

			listView.BeginUpdate();
			List<ListViewItem> all = new List<ListViewItem>();
			foreach (ListViewItem item in listView.Items)
				all.Add(item);
			// Hidden items come back unless the list was refilled with an item of the same tag.
			foreach (ListViewItem item in hiddenItems)
			{
				bool present = false;
				foreach (ListViewItem shown in all)
					present |= shown.Tag != null && shown.Tag == item.Tag;
				if (!present)
					all.Add(item);
			}
			hiddenItems.Clear();
			listView.Items.Clear();
			foreach (ListViewItem item in all)
			{
				if (Matches(item.Text))
					listView.Items.Add(item);
				else
					hiddenItems.Add(item);
			}
			listView.EndUpdate();
		}

		private bool Matches(string text)
		{
			text = text ?? "";
			int dot = text.LastIndexOf('.');
			string name = dot < 0 ? text : text.Substring(dot + 1);
			string ns = dot < 0 ? "" : text.Substring(0, dot);
			return Contains(name, NameFilter) && Contains(ns, NamespaceFilter);
		}

		private static bool Contains(string text, string filter)
		{
			return string.IsNullOrEmpty(filter) || text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		private void OnFilterTextChanged(object sender, EventArgs e)
		{
			if (FilterChanged != null)
				FilterChanged(this, EventArgs.Empty);
		}
	}
}
