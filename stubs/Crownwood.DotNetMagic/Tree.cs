// Stand-in for the tree control of Crownwood.DotNetMagic.Controls (TreeControl, Node and their
// collections and events), which no registry serves: a control that keeps a tree of nodes, draws
// the expanded ones as indented rows with +/- boxes, selects with the mouse (Ctrl adds, Shift
// extends) and the arrow keys, expands and collapses, scrolls, and drags nodes. Only the members
// the suite calls.
namespace Crownwood.DotNetMagic.Controls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	public enum SelectMode { Single, Multiple, ControlCtrlKey }

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(Node node) { Node = node; }
		public Node Node { get; private set; }
	}

	public delegate void NodeEventHandler(object sender, NodeEventArgs e);
	public delegate void NodeDragDropEventHandler(TreeControl tc, Node node, DragEventArgs e);

	/// <summary>The child nodes of a node or the root nodes of a tree.</summary>
	public class NodeCollection : CollectionBase
	{
		private readonly Node owner;
		private readonly TreeControl tree;
		/// <summary>A collection of nodes of no node and no tree.</summary>
		public NodeCollection() { }
		internal NodeCollection(Node owner, TreeControl tree) { this.owner = owner; this.tree = tree; }

		public Node this[int index] { get { return (Node)List[index]; } }
		public int Add(Node node) { return List.Add(node); }
		public void Remove(Node node) { List.Remove(node); }
		public bool Contains(Node node) { return List.Contains(node); }
		public int IndexOf(Node node) { return List.IndexOf(node); }

		/// <summary>The index of the first node that is visible, -1 when none is.</summary>
		public int FirstVisibleIndex
		{
			get
			{
				for (int i = 0; i < Count; i++)
					if (this[i].Visible) return i;
				return -1;
			}
		}

		internal TreeControl Tree { get { return owner != null ? owner.TreeControl : tree; } }

		protected override void OnInsertComplete(int index, object value)
		{
			Node node = (Node)value;
			node.Parent = owner;
			node.ParentCollection = this;
			Changed();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Node node = (Node)value;
			if (Tree != null) Tree.Forget(node);
			node.Parent = null;
			node.ParentCollection = null;
			Changed();
		}

		protected override void OnClear()
		{
			foreach (Node node in List)
			{
				if (Tree != null) Tree.Forget(node);
				node.Parent = null;
				node.ParentCollection = null;
			}
		}

		protected override void OnClearComplete() { Changed(); }

		private void Changed() { if (Tree != null) Tree.NodesChanged(); }
	}

	/// <summary>The selected nodes of a tree, in the order they were selected.</summary>
	public class SelectedNodeCollection : ReadOnlyCollectionBase
	{
		internal void Add(Node node) { if (!InnerList.Contains(node)) InnerList.Add(node); }
		internal void Remove(Node node) { InnerList.Remove(node); }
		internal void Clear() { InnerList.Clear(); }
		public Node this[int index] { get { return (Node)InnerList[index]; } }
		public bool Contains(Node node) { return InnerList.Contains(node); }
	}

	/// <summary>A node of the tree: text, a key to find it by, a tag, child nodes, expanded or not, shown or not.</summary>
	public class Node
	{
		private readonly NodeCollection nodes;
		private bool expanded;
		private bool visible = true;
		private Color backColor = Color.Empty;
		private Color foreColor = Color.Empty;
		private Icon icon;
		private string text;

		public Node() : this(string.Empty) { }
		public Node(string text)
		{
			this.text = text;
			nodes = new NodeCollection(this, null);
		}

		public string Text { get { return text; } set { text = value; Refresh(); } }
		public object Tag { get; set; }
		public object Key { get; set; }
		public NodeCollection Nodes { get { return nodes; } }
		public Node Parent { get; internal set; }
		internal NodeCollection ParentCollection { get; set; }

		/// <summary>The tree the node is in (through its root), null while it is in none.</summary>
		public TreeControl TreeControl
		{
			get
			{
				Node root = this;
				while (root.Parent != null) root = root.Parent;
				return root.ParentCollection != null ? root.ParentCollection.Tree : null;
			}
		}

		/// <summary>The texts from the root down to this node, joined by backslashes.</summary>
		public string FullPath { get { return Parent == null ? Text : Parent.FullPath + "\\" + Text; } }

		public bool Expanded { get { return expanded; } set { if (value) Expand(); else Collapse(); } }
		public bool IsExpanded { get { return expanded; } }

		public void Expand()
		{
			if (expanded) return;
			expanded = true;
			TreeControl tree = TreeControl;
			if (tree != null) tree.NodeExpanded(this);
		}

		public void Collapse()
		{
			if (!expanded) return;
			expanded = false;
			Refresh();
		}

		/// <summary>Whether the node is shown at all (a hidden node hides its children with it).</summary>
		public bool Visible { get { return visible; } set { visible = value; Refresh(); } }

		/// <summary>Whether the node is shown: it and its parents are visible and its parents expanded.</summary>
		public bool IsVisible
		{
			get
			{
				if (!visible) return false;
				for (Node parent = Parent; parent != null; parent = parent.Parent)
					if (!parent.visible || !parent.expanded) return false;
				return true;
			}
		}

		public Color BackColor { get { return backColor; } set { backColor = value; Refresh(); } }
		public Color ForeColor { get { return foreColor; } set { foreColor = value; Refresh(); } }
		public Icon Icon { get { return icon; } set { icon = value; Refresh(); } }
		public bool Checked { get; set; }

		public bool IsSelected { get { TreeControl tree = TreeControl; return tree != null && tree.SelectedNodes.Contains(this); } }

		/// <summary>Selects this node alone.</summary>
		public void Select()
		{
			TreeControl tree = TreeControl;
			if (tree != null) tree.SelectedNode = this;
		}

		/// <summary>Takes this node out of the selection.</summary>
		public void Deselect()
		{
			TreeControl tree = TreeControl;
			if (tree != null && IsSelected) tree.DeselectNode(this);
		}

		internal int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }

		private void Refresh()
		{
			TreeControl tree = TreeControl;
			if (tree != null) tree.NodesChanged();
		}
	}

	/// <summary>A tree of nodes that draws itself row by row.</summary>
	public class TreeControl : ScrollableControl
	{
		private const int Indent = 16;
		private readonly NodeCollection nodes;
		private readonly SelectedNodeCollection selectedNodes = new SelectedNodeCollection();
		private readonly List<Node> rows = new List<Node>();
		private Node focusNode;
		private Node anchorNode;
		private Node lastSelectedNode;
		private Node dragCandidate;
		private Point dragStart;
		private int layoutSuspended;

		public event NodeEventHandler AfterSelect;
		public event NodeEventHandler AfterDeselect;
		public event EventHandler AfterSelectionChanged;
		public event NodeEventHandler AfterExpand;
		public event NodeDragDropEventHandler NodeDragDrop;

		public TreeControl()
		{
			nodes = new NodeCollection(null, this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			AutoScroll = true;
			SelectMode = SelectMode.Single;
		}

		public NodeCollection Nodes { get { return nodes; } }
		public SelectedNodeCollection SelectedNodes { get { return selectedNodes; } }
		public SelectMode SelectMode { get; set; }
		public bool LabelEdit { get; set; }
		public bool ExpandOnDragHover { get; set; }
		public Color HotBackColor { get; set; }
		public Color HotForeColor { get; set; }
		public Color SelectedNoFocusBackColor { get; set; }

		private int RowHeight { get { return Math.Max(Font.Height + 2, 18); } }

		/// <summary>The one selected node (the first of several); setting it selects that node alone.</summary>
		public Node SelectedNode
		{
			get { return selectedNodes.Count > 0 ? selectedNodes[0] : null; }
			set
			{
				DeselectAll();
				if (value != null)
				{
					SelectNode(value);
					FocusNode = value;
					anchorNode = value;
				}
				OnSelectionChanged();
			}
		}

		/// <summary>The node with the keyboard focus; setting it brings it into view.</summary>
		public Node FocusNode
		{
			get { return focusNode; }
			set
			{
				focusNode = value;
				if (value != null) EnsureVisible(value);
				Invalidate();
			}
		}

		/// <summary>The node selected last.</summary>
		public Node LastSelectedNode
		{
			get { return lastSelectedNode; }
			set { lastSelectedNode = value; }
		}

		/// <summary>Deselects every node, raising AfterDeselect for each.</summary>
		public void DeselectAll()
		{
			List<Node> old = new List<Node>();
			foreach (Node node in selectedNodes) old.Add(node);
			selectedNodes.Clear();
			foreach (Node node in old)
				if (AfterDeselect != null) AfterDeselect(this, new NodeEventArgs(node));
			Invalidate();
		}

		/// <summary>The node of the row shown at the point (client coordinates), null below the last.</summary>
		public Node GetNodeAt(Point point) { return GetNodeAt(point.Y); }

		public Node GetNodeAt(int x, int y) { return GetNodeAt(y); }

		/// <summary>The node of the row shown at the height (client coordinates).</summary>
		public Node GetNodeAt(int y)
		{
			int row = (y - AutoScrollPosition.Y) / RowHeight;
			return row >= 0 && row < rows.Count ? rows[row] : null;
		}

		/// <summary>The first node (depth first) whose key equals the given key.</summary>
		public Node GetNodeFromKey(object key)
		{
			return FindByKey(nodes, key);
		}

		private static Node FindByKey(NodeCollection collection, object key)
		{
			foreach (Node node in collection)
			{
				if (Equals(node.Key, key)) return node;
				Node found = FindByKey(node.Nodes, key);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>Scrolls so that the node's row is the top row (its parents expanded when asked).</summary>
		public void SetTopNode(Node node, bool expandParents, bool focus)
		{
			if (expandParents)
				for (Node parent = node.Parent; parent != null; parent = parent.Parent) parent.Expand();
			int row = rows.IndexOf(node);
			if (row >= 0) AutoScrollPosition = new Point(-AutoScrollPosition.X, row * RowHeight);
			if (focus) FocusNode = node;
		}

		public new void SuspendLayout() { layoutSuspended++; base.SuspendLayout(); }
		public new void ResumeLayout() { ResumeLayout(true); }
		public new void ResumeLayout(bool performLayout)
		{
			if (layoutSuspended > 0) layoutSuspended--;
			base.ResumeLayout(performLayout);
			if (layoutSuspended == 0) NodesChanged();
		}

		internal void NodesChanged()
		{
			if (layoutSuspended > 0) return;
			rows.Clear();
			AddRows(nodes);
			AutoScrollMinSize = new Size(0, rows.Count * RowHeight);
			Invalidate();
		}

		private void AddRows(NodeCollection collection)
		{
			foreach (Node node in collection)
			{
				if (!node.Visible) continue;
				rows.Add(node);
				if (node.IsExpanded) AddRows(node.Nodes);
			}
		}

		internal void NodeExpanded(Node node)
		{
			NodesChanged();
			if (AfterExpand != null) AfterExpand(this, new NodeEventArgs(node));
		}

		// A node taken out of the tree is neither selected nor focused any longer.
		internal void Forget(Node node)
		{
			selectedNodes.Remove(node);
			if (focusNode == node) focusNode = null;
			if (anchorNode == node) anchorNode = null;
			if (lastSelectedNode == node) lastSelectedNode = null;
			foreach (Node child in node.Nodes) Forget(child);
		}

		private void SelectNode(Node node)
		{
			selectedNodes.Add(node);
			lastSelectedNode = node;
			if (AfterSelect != null) AfterSelect(this, new NodeEventArgs(node));
		}

		internal void DeselectNode(Node node)
		{
			selectedNodes.Remove(node);
			if (AfterDeselect != null) AfterDeselect(this, new NodeEventArgs(node));
			Invalidate();
		}

		private void OnSelectionChanged()
		{
			Invalidate();
			if (AfterSelectionChanged != null) AfterSelectionChanged(this, EventArgs.Empty);
		}

		private void EnsureVisible(Node node)
		{
			int row = rows.IndexOf(node);
			if (row < 0) return;
			int top = row * RowHeight + AutoScrollPosition.Y;
			if (top < 0 || top + RowHeight > ClientSize.Height)
				AutoScrollPosition = new Point(-AutoScrollPosition.X, Math.Max(0, row * RowHeight - ClientSize.Height / 2));
		}

		/// <summary>A click selects the node (Ctrl toggles it, Shift extends from the last one); one on the box expands or collapses.</summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			Node node = GetNodeAt(e.Location);
			if (node != null && e.Button == MouseButtons.Left)
			{
				int boxLeft = node.Level * Indent + AutoScrollPosition.X;
				if (node.Nodes.Count > 0 && e.X >= boxLeft && e.X < boxLeft + Indent)
				{
					if (node.IsExpanded) node.Collapse(); else node.Expand();
				}
				else
				{
					Click(node, ModifierKeys);
					dragCandidate = node;
					dragStart = e.Location;
				}
			}
			base.OnMouseDown(e);
		}

		private void Click(Node node, Keys modifiers)
		{
			bool multi = SelectMode != SelectMode.Single;
			if (multi && (modifiers & Keys.Control) != 0)
			{
				if (node.IsSelected) DeselectNode(node); else SelectNode(node);
				focusNode = node;
				anchorNode = node;
				OnSelectionChanged();
			}
			else if (multi && (modifiers & Keys.Shift) != 0 && anchorNode != null && rows.Contains(anchorNode))
			{
				int from = rows.IndexOf(anchorNode), to = rows.IndexOf(node);
				DeselectAll();
				for (int i = Math.Min(from, to); i <= Math.Max(from, to); i++) SelectNode(rows[i]);
				focusNode = node;
				OnSelectionChanged();
			}
			else if (!(node.IsSelected && selectedNodes.Count == 1))
			{
				SelectedNode = node;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (dragCandidate != null && e.Button == MouseButtons.Left && AllowDrop
				&& (Math.Abs(e.X - dragStart.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - dragStart.Y) > SystemInformation.DragSize.Height))
			{
				Node dragged = dragCandidate;
				dragCandidate = null;
				DoDragDrop(dragged, DragDropEffects.Move);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			dragCandidate = null;
			base.OnMouseUp(e);
		}

		/// <summary>A drop is reported with the node under the cursor.</summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			Node target = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
			if (NodeDragDrop != null) NodeDragDrop(this, target, e);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: return true;
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>Up and Down move the selection, Right expands, Left collapses or goes to the parent.</summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || rows.Count == 0) return;
			Node current = focusNode != null && rows.Contains(focusNode) ? focusNode : null;
			int row = current == null ? -1 : rows.IndexOf(current);
			switch (e.KeyCode)
			{
				case Keys.Down: if (row + 1 < rows.Count) Click(rows[row + 1], e.Modifiers); break;
				case Keys.Up: if (row > 0) Click(rows[row - 1], e.Modifiers); break;
				case Keys.Right: if (current != null) current.Expand(); break;
				case Keys.Left:
					if (current != null && current.IsExpanded) current.Collapse();
					else if (current != null && current.Parent != null) Click(current.Parent, Keys.None);
					break;
				default: return;
			}
			e.Handled = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			int height = RowHeight;
			for (int row = 0; row < rows.Count; row++)
			{
				int y = row * height + AutoScrollPosition.Y;
				if (y + height < e.ClipRectangle.Top || y > e.ClipRectangle.Bottom) continue;
				Node node = rows[row];
				int x = node.Level * Indent + AutoScrollPosition.X;
				if (node.Nodes.Count > 0)
				{
					Rectangle box = new Rectangle(x + 3, y + height / 2 - 4, 8, 8);
					g.DrawRectangle(SystemPens.ControlDark, box);
					g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
					if (!node.IsExpanded) g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
				}
				if (node.Icon != null)
				{
					g.DrawIcon(node.Icon, new Rectangle(x + Indent, y + (height - 16) / 2, 16, 16));
					x += 18;
				}
				Size textSize = TextRenderer.MeasureText(node.Text, Font);
				Rectangle textBounds = new Rectangle(x + Indent, y, textSize.Width, height);
				Color fore = node.ForeColor.IsEmpty ? ForeColor : node.ForeColor;
				Color back = node.BackColor;
				if (node.IsSelected)
				{
					back = Focused ? SystemColors.Highlight : (SelectedNoFocusBackColor.IsEmpty ? SystemColors.Control : SelectedNoFocusBackColor);
					fore = Focused || !SelectedNoFocusBackColor.IsEmpty ? SystemColors.HighlightText : fore;
				}
				if (!back.IsEmpty)
					using (SolidBrush brush = new SolidBrush(back)) g.FillRectangle(brush, textBounds);
				TextRenderer.DrawText(g, node.Text, Font, textBounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
				if (node == focusNode && Focused) ControlPaint.DrawFocusRectangle(g, textBounds);
			}
		}
	}
}
