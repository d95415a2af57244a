using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Nordaza.Scan.View;

namespace XPListview
{
	/// <summary>
	/// The thumbnail list: a list view whose items are placed by the caller and may be shown in
	/// groups, one a document. It tells when it paints, when an item changes and where a context
	/// menu was asked for, and hands keys and clicks to the scroll handlers.
	/// </summary>
	public class XPListView : ListView
	{
		private readonly XPListViewGroupCollection m_groups;
		private readonly XPListViewItemCollection m_items;
		private bool m_showInGroups;

		/// <summary>Set while the view wants a Painting notice after each paint.</summary>
		public bool m_bNotifyItemDraw = true;

		public KeyDownHandler OnScrollKeyDown;
		public ClickHandler OnScrollClick;

		public new event XPListViewOnContextMenu ContextMenu;
		public event XPListViewOnItemChanged ItemChanged;
		public event XPListViewPainting Painting;

		public XPListView()
		{
			View = View.LargeIcon;
			m_groups = new XPListViewGroupCollection(this);
			m_items = new XPListViewItemCollection(this);
		}

		public new XPListViewItemCollection Items
		{
			get { return m_items; }
		}

		public new XPListViewGroupCollection Groups
		{
			get { return m_groups; }
		}

		/// <summary>Whether the items are shown under the headers of their groups.</summary>
		public bool ShowInGroups
		{
			get { return m_showInGroups; }
			set
			{
				m_showInGroups = value;
				ShowGroups = value;
				foreach (XPListViewItem item in base.Items)
					ApplyGroup(item);
			}
		}

		internal void ApplyGroup(XPListViewItem item)
		{
			XPListViewGroup group = m_showInGroups ? m_groups.Find(item.GroupIndex) : null;
			item.Group = group == null ? null : group.Group;
		}

		private readonly Dictionary<XPListViewItem, Point> m_positions = new Dictionary<XPListViewItem, Point>();
		private int m_updates;

		/// <summary>
		/// Places the item at the point, in client coordinates; between BeginUpdate and EndUpdate
		/// the item is placed when the update ends.
		/// </summary>
		public void SetItemPosition(XPListViewItem item, Point position)
		{
			if (item.ListView != this || m_showInGroups)
				return;
			if (m_updates > 0 || !IsHandleCreated)
				m_positions[item] = position;
			else
				item.Position = position;
		}

		public new void BeginUpdate()
		{
			m_updates++;
			base.BeginUpdate();
		}

		public new void EndUpdate()
		{
			base.EndUpdate();
			if (m_updates > 0 && --m_updates == 0)
				PlaceItems();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			PlaceItems();
		}

		private void PlaceItems()
		{
			foreach (KeyValuePair<XPListViewItem, Point> position in m_positions)
				if (position.Key.ListView == this)
					position.Key.Position = position.Value;
			m_positions.Clear();
		}

		/// <summary>The items that lie, at least partly, in the client area.</summary>
		public XPListViewItem[] GetVisibleItems()
		{
			List<XPListViewItem> visible = new List<XPListViewItem>();
			Rectangle client = ClientRectangle;
			foreach (XPListViewItem item in base.Items)
				if (client.IntersectsWith(item.Bounds))
					visible.Add(item);
			return visible.ToArray();
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			const int WM_PAINT = 0x000F;
			if (m.Msg == WM_PAINT && m_bNotifyItemDraw && Painting != null)
				Painting(this);
		}

		protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
		{
			base.OnItemSelectionChanged(e);
			if (ItemChanged != null)
				ItemChanged(this);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Right && ContextMenu != null)
				ContextMenu(this, e.Location);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (OnScrollKeyDown != null)
				OnScrollKeyDown(this, e);
			if (!e.Handled)
				base.OnKeyDown(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (OnScrollClick != null)
				OnScrollClick(this, e);
		}
	}

	/// <summary>A thumbnail of the list, in the group of its document.</summary>
	public class XPListViewItem : ListViewItem
	{
		private int m_groupIndex = -1;

		public XPListViewItem(string[] items, int imageIndex) : base(items, imageIndex)
		{
		}

		/// <summary>The GroupIndex of the group the item is shown under.</summary>
		public int GroupIndex
		{
			get { return m_groupIndex; }
			set
			{
				m_groupIndex = value;
				XPListView view = ListView as XPListView;
				if (view != null)
					view.ApplyGroup(this);
			}
		}
	}

	/// <summary>A group of the list; two groups with one GroupIndex are the same group.</summary>
	public class XPListViewGroup
	{
		internal readonly ListViewGroup Group;

		public XPListViewGroup(string text, int index)
		{
			GroupText = text;
			GroupIndex = index;
			Group = new ListViewGroup(text);
		}

		public string GroupText { get; private set; }
		public int GroupIndex { get; private set; }

		public override bool Equals(object obj)
		{
			XPListViewGroup other = obj as XPListViewGroup;
			return other != null && other.GroupIndex == GroupIndex;
		}

		public override int GetHashCode()
		{
			return GroupIndex;
		}
	}

	public class XPListViewGroupCollection : IEnumerable
	{
		private readonly XPListView m_owner;
		private readonly List<XPListViewGroup> m_groups = new List<XPListViewGroup>();

		internal XPListViewGroupCollection(XPListView owner)
		{
			m_owner = owner;
		}

		public int Count
		{
			get { return m_groups.Count; }
		}

		public bool Contains(XPListViewGroup group)
		{
			return m_groups.Contains(group);
		}

		public void Add(XPListViewGroup group)
		{
			m_groups.Add(group);
			((ListView)m_owner).Groups.Add(group.Group);
		}

		public void Clear()
		{
			m_groups.Clear();
			((ListView)m_owner).Groups.Clear();
		}

		internal XPListViewGroup Find(int groupIndex)
		{
			return m_groups.Find(g => g.GroupIndex == groupIndex);
		}

		public IEnumerator GetEnumerator()
		{
			return m_groups.GetEnumerator();
		}
	}

	public class XPListViewItemCollection : IEnumerable
	{
		private readonly XPListView m_owner;

		internal XPListViewItemCollection(XPListView owner)
		{
			m_owner = owner;
		}

		private ListView.ListViewItemCollection Base
		{
			get { return ((ListView)m_owner).Items; }
		}

		public XPListViewItem this[int index]
		{
			get { return (XPListViewItem)Base[index]; }
		}

		public int Count
		{
			get { return Base.Count; }
		}

		public XPListViewItem Add(XPListViewItem item)
		{
			Base.Add(item);
			m_owner.ApplyGroup(item);
			return item;
		}

		public int IndexOf(XPListViewItem item)
		{
			return Base.IndexOf(item);
		}

		public void Clear()
		{
			Base.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return Base.GetEnumerator();
		}
	}

	/// <summary>The list view messages and scroll bar calls the thumbnail view scrolls with.</summary>
	public static class ListViewAPI
	{
		public const int SB_HORZ = 0;
		public const int SB_VERT = 1;
		public const int LVM_SCROLL = 0x1000 + 20;

		[StructLayout(LayoutKind.Sequential)]
		public struct SCROLLINFO
		{
			public uint cbSize;
			public uint fMask;
			public int nMin;
			public int nMax;
			public uint nPage;
			public int nPos;
			public int nTrackPos;
		}

		[DllImport("User32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
	}
}
