// Stand-in for the Infragistics explorer bar: a plain control that lists its visible groups and
// their visible items, one row each, and raises ItemClick when an enabled item row is clicked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
	public enum UltraExplorerBarStyle { ExplorerBar, Listbar, OutlookNavigationPane, Toolbox, VisualStudio2005Toolbox }

	public enum ItemStyle { Default, Button, StateButton, Label, Separator }

	public enum ItemDragStyle { Default, None, WithinGroupsOnly, WithinAndAcrossGroups }

	public enum ItemSortType { Default, Ascending, Descending, None }

	public class ItemEventArgs : EventArgs
	{
		public ItemEventArgs(UltraExplorerBarItem item)
		{
			Item = item;
		}

		public UltraExplorerBarItem Item { get; private set; }
	}

	public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);

	public class AppearancesSmall
	{
		readonly Appearance appearance = new Appearance();

		public Appearance Appearance { get { return appearance; } }
	}

	public class ItemSettings
	{
		readonly AppearancesSmall appearancesSmall = new AppearancesSmall();

		public ItemStyle Style { get; set; }

		public DefaultableBoolean Enabled { get; set; }

		public ItemDragStyle AllowDragMove { get; set; }

		public AppearancesSmall AppearancesSmall { get { return appearancesSmall; } }
	}

	public class GroupSettings
	{
		public ItemSortType ItemSort { get; set; }
	}

	public class UltraExplorerBarItem
	{
		readonly ItemSettings settings = new ItemSettings();

		internal UltraExplorerBarItem(UltraExplorerBarGroup group, string key, string text)
		{
			Group = group;
			Key = key;
			Text = text;
			Visible = true;
		}

		public UltraExplorerBarGroup Group { get; private set; }

		public string Key { get; private set; }

		public string Text { get; set; }

		public object Tag { get; set; }

		public string ToolTipText { get; set; }

		public bool Visible { get; set; }

		public ItemSettings Settings { get { return settings; } }
	}

	public class UltraExplorerBarItemsCollection : IEnumerable
	{
		readonly UltraExplorerBarGroup group;
		readonly List<UltraExplorerBarItem> items = new List<UltraExplorerBarItem>();

		internal UltraExplorerBarItemsCollection(UltraExplorerBarGroup group)
		{
			this.group = group;
		}

		public int Count { get { return items.Count; } }

		public UltraExplorerBarItem Add(string key, string text)
		{
			var item = new UltraExplorerBarItem(group, key, text);
			items.Add(item);
			group.Changed();
			return item;
		}

		public void Remove(UltraExplorerBarItem item)
		{
			items.Remove(item);
			group.Changed();
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public class UltraExplorerBarGroup
	{
		readonly UltraExplorerBar bar;
		readonly UltraExplorerBarItemsCollection items;

		internal UltraExplorerBarGroup(UltraExplorerBar bar, string key, string text)
		{
			this.bar = bar;
			Key = key;
			Text = text;
			Enabled = true;
			Visible = true;
			Expanded = true;
			items = new UltraExplorerBarItemsCollection(this);
		}

		public string Key { get; private set; }

		public string Text { get; set; }

		public bool Expanded { get; set; }

		public bool Active { get; set; }

		public bool Enabled { get; set; }

		public bool Visible { get; set; }

		public UltraExplorerBarItemsCollection Items { get { return items; } }

		public UltraExplorerBarItem[] GetItemsByKey(string key)
		{
			var found = new List<UltraExplorerBarItem>();
			foreach (UltraExplorerBarItem item in items)
			{
				if (item.Key == key)
				{
					found.Add(item);
				}
			}
			return found.ToArray();
		}

		internal void Changed()
		{
			bar.Invalidate();
		}
	}

	public class UltraExplorerBarGroupsCollection : IEnumerable
	{
		readonly UltraExplorerBar bar;
		readonly List<UltraExplorerBarGroup> groups = new List<UltraExplorerBarGroup>();

		internal UltraExplorerBarGroupsCollection(UltraExplorerBar bar)
		{
			this.bar = bar;
		}

		public int Count { get { return groups.Count; } }

		public UltraExplorerBarGroup Add(string key, string text)
		{
			var group = new UltraExplorerBarGroup(bar, key, text);
			groups.Add(group);
			bar.Invalidate();
			return group;
		}

		public void Remove(UltraExplorerBarGroup group)
		{
			groups.Remove(group);
			bar.Invalidate();
		}

		public IEnumerator GetEnumerator()
		{
			return groups.GetEnumerator();
		}
	}

	public class UltraExplorerBar : Control, ISupportInitialize
	{
		const int RowHeight = 20;
		readonly UltraExplorerBarGroupsCollection groups;
		readonly GroupSettings groupSettings = new GroupSettings();
		readonly ItemSettings itemSettings = new ItemSettings();

		public UltraExplorerBar()
		{
			groups = new UltraExplorerBarGroupsCollection(this);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public event ItemClickEventHandler ItemClick;

		public UltraExplorerBarGroupsCollection Groups { get { return groups; } }

		public GroupSettings GroupSettings { get { return groupSettings; } }

		public ItemSettings ItemSettings { get { return itemSettings; } }

		public UltraExplorerBarStyle Style { get; set; }

		public bool ShowDefaultContextMenu { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// The item whose row holds the point, or null on a group caption or empty space.
		/// </summary>
		public UltraExplorerBarItem ItemFromPoint(Point point)
		{
			object row = RowAt(point.Y);
			return row as UltraExplorerBarItem;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			UltraExplorerBarItem item = ItemFromPoint(e.Location);
			if (item != null && item.Group.Enabled && item.Settings.Enabled != DefaultableBoolean.False && ItemClick != null)
			{
				ItemClick(this, new ItemEventArgs(item));
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int y = 0;
			foreach (object row in Rows())
			{
				var group = row as UltraExplorerBarGroup;
				if (group != null)
				{
					e.Graphics.FillRectangle(SystemBrushes.ControlDark, 0, y, Width, RowHeight);
					TextRenderer.DrawText(e.Graphics, group.Text, Font, new Point(4, y + 3), SystemColors.ControlText);
				}
				else
				{
					var item = (UltraExplorerBarItem)row;
					var image = item.Settings.AppearancesSmall.Appearance.Image as Image;
					if (image != null)
					{
						e.Graphics.DrawImage(image, 4, y + 2, 16, 16);
					}
					Color color = item.Settings.Enabled == DefaultableBoolean.False ? SystemColors.GrayText : SystemColors.ControlText;
					TextRenderer.DrawText(e.Graphics, item.Text, Font, new Point(24, y + 3), color);
				}
				y += RowHeight;
			}
		}

		IEnumerable<object> Rows()
		{
			foreach (UltraExplorerBarGroup group in groups)
			{
				if (!group.Visible)
				{
					continue;
				}
				yield return group;
				if (!group.Expanded)
				{
					continue;
				}
				foreach (UltraExplorerBarItem item in group.Items)
				{
					if (item.Visible)
					{
						yield return item;
					}
				}
			}
		}

		object RowAt(int y)
		{
			int index = y / RowHeight;
			foreach (object row in Rows())
			{
				if (index-- == 0)
				{
					return row;
				}
			}
			return null;
		}
	}
}
