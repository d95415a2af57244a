// Stand-in for the tabbed groups' layout of Crownwood.DotNetMagic.Controls (TabGroupBase,
// TabGroupSequence, LayoutDirection, TGContextMenuEventArgs), which no registry serves: a sequence
// lays its groups (leaves of tab pages, or sequences) side by side or one above the other, each
// taking its Space in percent of the sequence. Only the members the suite calls.
namespace Crownwood.DotNetMagic.Controls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	public enum LayoutDirection { Vertical, Horizontal }

	/// <summary>A group of the layout: a leaf of tab pages or a sequence of groups.</summary>
	public abstract class TabGroupBase
	{
		private decimal space;

		protected TabGroupBase(TabbedGroups tabbedGroups) { TabbedGroups = tabbedGroups; }

		public TabbedGroups TabbedGroups { get; private set; }
		public TabGroupSequence Parent { get; internal set; }
		public bool IsLeaf { get { return this is TabGroupLeaf; } }
		public bool IsSequence { get { return this is TabGroupSequence; } }

		/// <summary>The share of its sequence, in percent.</summary>
		public decimal Space
		{
			get { return space; }
			set { space = value; if (Parent != null) Parent.LayoutGroups(); }
		}

		internal void SpaceWithoutLayout(decimal value) { space = value; }

		/// <summary>The control that shows the group.</summary>
		internal abstract Control GroupControl { get; }
	}

	/// <summary>Groups laid out in one direction: Horizontal side by side, Vertical one above the other.</summary>
	public class TabGroupSequence : TabGroupBase, IEnumerable
	{
		private readonly List<TabGroupBase> groups = new List<TabGroupBase>();
		private readonly Panel panel = new Panel();
		private LayoutDirection direction;

		internal TabGroupSequence(TabbedGroups tabbedGroups, LayoutDirection direction) : base(tabbedGroups)
		{
			this.direction = direction;
			panel.Resize += delegate { LayoutGroups(); };
		}

		public LayoutDirection Direction
		{
			get { return direction; }
			set { direction = value; LayoutGroups(); }
		}

		public int Count { get { return groups.Count; } }
		public TabGroupBase this[int index] { get { return groups[index]; } }
		public IEnumerator GetEnumerator() { return groups.GetEnumerator(); }
		public int IndexOf(TabGroupBase group) { return groups.IndexOf(group); }

		internal override Control GroupControl { get { return panel; } }

		public TabGroupLeaf AddNewLeaf() { return InsertNewLeaf(groups.Count); }
		public TabGroupLeaf InsertNewLeaf(int index) { return (TabGroupLeaf)Insert(index, new TabGroupLeaf(TabbedGroups)); }
		public TabGroupSequence AddNewSequence(LayoutDirection direction) { return InsertNewSequence(groups.Count, direction); }
		public TabGroupSequence InsertNewSequence(int index, LayoutDirection direction) { return (TabGroupSequence)Insert(index, new TabGroupSequence(TabbedGroups, direction)); }

		/// <summary>Takes the group out; the space it took is shared by the others.</summary>
		public void RemoveAt(int index) { RemoveAt(index, true, true); }
		public void RemoveAt(int index, bool reassignSpace, bool compact)
		{
			TabGroupBase group = groups[index];
			groups.RemoveAt(index);
			group.Parent = null;
			panel.Controls.Remove(group.GroupControl);
			if (reassignSpace) ShareSpace();
			LayoutGroups();
		}

		/// <summary>Takes out every group.</summary>
		public void Clear()
		{
			while (groups.Count > 0) RemoveAt(groups.Count - 1, false, false);
		}

		/// <summary>The leaves of this sequence and the sequences in it, in order.</summary>
		internal IEnumerable<TabGroupLeaf> Leaves()
		{
			foreach (TabGroupBase group in groups)
			{
				TabGroupLeaf leaf = group as TabGroupLeaf;
				if (leaf != null) yield return leaf;
				else foreach (TabGroupLeaf inner in ((TabGroupSequence)group).Leaves()) yield return inner;
			}
		}

		private TabGroupBase Insert(int index, TabGroupBase group)
		{
			group.Parent = this;
			groups.Insert(index, group);
			panel.Controls.Add(group.GroupControl);
			ShareSpace();
			LayoutGroups();
			return group;
		}

		private void ShareSpace()
		{
			foreach (TabGroupBase group in groups)
				group.SpaceWithoutLayout(groups.Count == 0 ? 0 : 100m / groups.Count);
		}

		/// <summary>Places the groups' controls by their shares of the sequence's size.</summary>
		internal void LayoutGroups()
		{
			decimal total = 0;
			foreach (TabGroupBase group in groups) total += group.Space;
			int length = direction == LayoutDirection.Horizontal ? panel.ClientSize.Width : panel.ClientSize.Height;
			int start = 0;
			for (int i = 0; i < groups.Count; i++)
			{
				int size = i == groups.Count - 1 ? length - start
					: (int)(total > 0 ? length * groups[i].Space / total : length / groups.Count);
				Control control = groups[i].GroupControl;
				control.Bounds = direction == LayoutDirection.Horizontal
					? new Rectangle(start, 0, size, panel.ClientSize.Height)
					: new Rectangle(0, start, panel.ClientSize.Width, size);
				start += size;
			}
		}
	}

	/// <summary>The context menu of a page, shown by the owner after it may change the items.</summary>
	public class TGContextMenuEventArgs : TGCloseRequestEventArgs
	{
		public TGContextMenuEventArgs(TabGroupLeaf leaf, TabPage page, ContextMenuStrip contextMenuStrip) : base(leaf, page)
		{
			ContextMenuStrip = contextMenuStrip;
		}

		public ContextMenuStrip ContextMenuStrip { get; private set; }
	}
}
