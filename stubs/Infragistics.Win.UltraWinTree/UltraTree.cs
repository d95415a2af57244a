// Stand-in for the Infragistics tree control: a Windows Forms TreeView whose nodes are
// UltraTreeNode; one node is selected at a time; label edits are allowed where a node's override
// says so; node appearances (colours, images, styles) are kept, not drawn. A draw filter draws the
// nodes' text; the mouse entering and leaving a node raises the element events; a node under a
// column set shows its cells' values as its text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	public enum NodeStyle { Default, Standard, CheckBox }

	public enum SelectType { Default, None, Single, Extended, ExtendedAutoDrag }

	public enum CellClickAction { Default, SelectNodeOnly, EditCell }

	public enum ViewStyle { Default, Standard, OutlookExpress, Grid, FreeForm }

	public enum ShowExpansionIndicator { Default, Always, Never, CheckOnDisplay, CheckOnExpand }

	public enum TipStyleNode { Default, Show, Hide, UseToolTip }

	public enum AutoFitColumns { None, ResizeAllColumns, ExtendLastColumn }

	public class Override
	{
		private Appearance nodeAppearance = new Appearance();

		public Appearance NodeAppearance { get { return nodeAppearance; } set { nodeAppearance = value; } }
		public DefaultableBoolean LabelEdit { get; set; }
		public NodeStyle NodeStyle { get; set; }
		public SelectType SelectionType { get; set; }
		public CellClickAction CellClickAction { get; set; }
		public DefaultableBoolean AllowCopy { get; set; }
		public DefaultableBoolean AllowCut { get; set; }
		public DefaultableBoolean AllowDelete { get; set; }
		public DefaultableBoolean AllowPaste { get; set; }
		public Appearance SelectedNodeAppearance { get; set; }
		public ShowExpansionIndicator ShowExpansionIndicator { get; set; }
		public TipStyleNode TipStyleNode { get; set; }
		public UltraTreeColumnSet ColumnSet { get; set; }
	}

	public class UltraTreeNodeColumn
	{
		public string Key { get; set; }
	}

	public class ColumnsCollection : List<UltraTreeNodeColumn>
	{
		public bool Exists(string key)
		{
			return Find(delegate(UltraTreeNodeColumn c) { return c.Key == key; }) != null;
		}
	}

	/// <summary>The columns that the child nodes of a node show their cells in.</summary>
	public class UltraTreeColumnSet
	{
		private readonly ColumnsCollection columns = new ColumnsCollection();
		private readonly Appearance cellAppearance = new Appearance();

		public string Key { get; set; }
		public ColumnsCollection Columns { get { return columns; } }
		public Appearance CellAppearance { get { return cellAppearance; } }
		public HeaderStyle HeaderStyle { get; set; }
	}

	public class ColumnSettings
	{
		public HeaderStyle HeaderStyle { get; set; }
		public AutoFitColumns AutoFitColumns { get; set; }
	}

	/// <summary>The value of a node in one column, with a tag of its own.</summary>
	public class UltraTreeNodeCell
	{
		private readonly UltraTreeNode node;
		private object value;

		internal UltraTreeNodeCell(UltraTreeNode node, string key)
		{
			this.node = node;
			Key = key;
		}

		public string Key { get; private set; }
		public object Tag { get; set; }
		public UltraTreeNode Node { get { return node; } }

		public object Value
		{
			get { return value; }
			set { this.value = value; node.ShowCells(); }
		}
	}

	public class CellsCollection : IEnumerable
	{
		private readonly UltraTreeNode node;
		private readonly List<UltraTreeNodeCell> cells = new List<UltraTreeNodeCell>();

		internal CellsCollection(UltraTreeNode node)
		{
			this.node = node;
		}

		public int Count { get { return cells.Count; } }

		public UltraTreeNodeCell this[string key]
		{
			get
			{
				UltraTreeNodeCell cell = cells.Find(delegate(UltraTreeNodeCell c) { return c.Key == key; });
				if (cell == null)
				{
					cell = new UltraTreeNodeCell(node, key);
					cells.Add(cell);
				}
				return cell;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return cells.GetEnumerator();
		}
	}

	public class UltraTreeNode : TreeNode
	{
		private Override nodeOverride = new Override();
		private Override nodesOverride = new Override();
		private CellsCollection cells;

		public UltraTreeNode()
		{
			cells = new CellsCollection(this);
		}

		public UltraTreeNode(string key, string text)
			: base(text)
		{
			Name = key;
			cells = new CellsCollection(this);
		}

		public string Key { get { return Name; } }

		public Override Override { get { return nodeOverride; } }

		public new TreeNodesCollection Nodes { get { return new TreeNodesCollection(base.Nodes, nodesOverride); } }

		public CellsCollection Cells { get { return cells; } }

		/// <summary>A node with cells shows them as "column: value" pairs.</summary>
		internal void ShowCells()
		{
			List<string> parts = new List<string>();
			foreach (UltraTreeNodeCell cell in cells)
				parts.Add(cell.Key + ": " + cell.Value);
			Text = string.Join("; ", parts.ToArray());
		}

		public new UltraTreeNode Parent { get { return (UltraTreeNode)base.Parent; } }

		public bool Selected
		{
			get { return TreeView != null && TreeView.SelectedNode == this; }
			set { if (value && TreeView != null) TreeView.SelectedNode = this; }
		}

		public bool Expanded
		{
			get { return IsExpanded; }
			set { if (value) Expand(); else Collapse(); }
		}

		public bool Enabled { get; set; } = true;

		public CheckState CheckedState
		{
			get { return Checked ? CheckState.Checked : CheckState.Unchecked; }
			set { Checked = value == CheckState.Checked; }
		}

		public void BringIntoView()
		{
			EnsureVisible();
		}

		public void BringIntoView(bool scrollToTop)
		{
			EnsureVisible();
		}
	}

	/// <summary>
	/// The child nodes of a tree or a node.
	/// </summary>
	public class TreeNodesCollection : IEnumerable<UltraTreeNode>
	{
		private TreeNodeCollection nodes;
		private Override nodesOverride;

		internal TreeNodesCollection(TreeNodeCollection nodes, Override nodesOverride)
		{
			this.nodes = nodes;
			this.nodesOverride = nodesOverride;
		}

		/// <summary>The settings of the nodes of this collection (their column set).</summary>
		public Override Override { get { return nodesOverride; } }

		/// <summary>A node whose text is its key until it is given one.</summary>
		public UltraTreeNode Add(string key)
		{
			return Add(key, key);
		}

		public int Count { get { return nodes.Count; } }

		public UltraTreeNode this[int index] { get { return (UltraTreeNode)nodes[index]; } }

		public UltraTreeNode Add(string key, string text)
		{
			UltraTreeNode node = new UltraTreeNode(key, text);
			nodes.Add(node);
			return node;
		}

		public void Insert(int index, UltraTreeNode node)
		{
			nodes.Insert(index, node);
		}

		public void RemoveAt(int index)
		{
			nodes.RemoveAt(index);
		}

		public void Clear()
		{
			nodes.Clear();
		}

		public IEnumerator<UltraTreeNode> GetEnumerator()
		{
			foreach (TreeNode node in nodes)
				yield return (UltraTreeNode)node;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class SelectedNodesCollection : List<UltraTreeNode>
	{
		public new NodeEnumerator GetEnumerator()
		{
			return new NodeEnumerator(this);
		}
	}

	public class NodeEnumerator : IDisposable
	{
		private readonly List<UltraTreeNode> nodes;
		private int index = -1;

		internal NodeEnumerator(List<UltraTreeNode> nodes)
		{
			this.nodes = nodes;
		}

		public UltraTreeNode Current { get { return nodes[index]; } }
		public bool MoveNext() { return ++index < nodes.Count; }
		public void Dispose() { }
	}

	/// <summary>A node about to change, which a handler may keep from changing.</summary>
	public class CancelableNodeEventArgs : System.ComponentModel.CancelEventArgs
	{
		public CancelableNodeEventArgs(UltraTreeNode node)
		{
			TreeNode = node;
		}

		public UltraTreeNode TreeNode { get; private set; }
	}

	public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(UltraTreeNode node)
		{
			TreeNode = node;
		}

		public UltraTreeNode TreeNode { get; private set; }
	}

	public class SelectEventArgs : EventArgs
	{
		public SelectEventArgs(SelectedNodesCollection newSelections)
		{
			NewSelections = newSelections;
		}

		public SelectedNodesCollection NewSelections { get; private set; }
	}

	public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

	public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);

	public class UltraTree : TreeView, System.ComponentModel.ISupportInitialize
	{
		private Override treeOverride = new Override();
		private Override nodesOverride = new Override();
		private readonly ColumnSettings columnSettings = new ColumnSettings();
		private IUIElementDrawFilter drawFilter;
		private UltraTreeNode hotNode;

		public UltraTree()
		{
			LabelEdit = true;
			HideSelection = false;
		}

		public Override Override { get { return treeOverride; } set { treeOverride = value; } }

		public new TreeNodesCollection Nodes { get { return new TreeNodesCollection(base.Nodes, nodesOverride); } }

		public ViewStyle ViewStyle { get; set; }
		public ColumnSettings ColumnSettings { get { return columnSettings; } }
		public IUIElementCreationFilter CreationFilter { get; set; }

		/// <summary>Draws the nodes' text; without one the tree draws it itself.</summary>
		public IUIElementDrawFilter DrawFilter
		{
			get { return drawFilter; }
			set
			{
				drawFilter = value;
				DrawMode = value == null ? TreeViewDrawMode.Normal : TreeViewDrawMode.OwnerDrawText;
			}
		}

		public new event BeforeNodeChangedEventHandler BeforeExpand;
		public event UIElementEventHandler MouseEnterElement;
		public event UIElementEventHandler MouseLeaveElement;

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			base.OnBeforeExpand(e);
			if (BeforeExpand == null || e.Node == null)
				return;
			CancelableNodeEventArgs args = new CancelableNodeEventArgs((UltraTreeNode)e.Node);
			BeforeExpand(this, args);
			e.Cancel = args.Cancel;
		}

		/// <summary>The filter draws a node's text after the background; where it draws nothing the tree does.</summary>
		protected override void OnDrawNode(DrawTreeNodeEventArgs e)
		{
			base.OnDrawNode(e);
			if (drawFilter == null || e.Bounds.IsEmpty)
			{
				e.DrawDefault = true;
				return;
			}
			UIElementDrawParams drawParams = new UIElementDrawParams(new NodeTextUIElement((UltraTreeNode)e.Node, e.Bounds), e.Graphics, e.Node.NodeFont ?? Font);
			if ((drawFilter.GetPhasesToFilter(ref drawParams) & DrawPhase.BeforeDrawForeground) == 0)
			{
				e.DrawDefault = true;
				return;
			}
			bool selected = (e.State & TreeNodeStates.Selected) != 0;
			using (SolidBrush back = new SolidBrush(selected ? SystemColors.Highlight : BackColor))
				e.Graphics.FillRectangle(back, e.Bounds);
			if (!drawFilter.DrawElement(DrawPhase.BeforeDrawForeground, ref drawParams))
				e.DrawDefault = true;
		}

		/// <summary>Raises MouseLeaveElement for the node the mouse left and MouseEnterElement for the one it entered.</summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			UltraTreeNode node = GetNodeFromPoint(e.X, e.Y);
			if (node == hotNode)
				return;
			if (hotNode != null && MouseLeaveElement != null)
				MouseLeaveElement(this, new UIElementEventArgs(new TreeNodeUIElement(hotNode, hotNode.Bounds)));
			hotNode = node;
			if (node != null && MouseEnterElement != null)
				MouseEnterElement(this, new UIElementEventArgs(new TreeNodeUIElement(node, node.Bounds)));
		}

		public SelectedNodesCollection SelectedNodes
		{
			get
			{
				SelectedNodesCollection selected = new SelectedNodesCollection();
				if (SelectedNode != null)
					selected.Add((UltraTreeNode)SelectedNode);
				return selected;
			}
		}

		public UltraTreeNode ActiveNode
		{
			get { return (UltraTreeNode)SelectedNode; }
			set { SelectedNode = value; }
		}

		public new event AfterNodeSelectEventHandler AfterSelect;
		public event AfterNodeChangedEventHandler AfterActivate;
		public new event AfterNodeChangedEventHandler AfterLabelEdit;
		public new event AfterNodeChangedEventHandler AfterCheck;

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			EndUpdate();
		}

		public UltraTreeNode GetNodeFromPoint(int x, int y)
		{
			return GetNodeAt(x, y) as UltraTreeNode;
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (AfterSelect != null)
				AfterSelect(this, new SelectEventArgs(SelectedNodes));
			if (AfterActivate != null && e.Node != null)
				AfterActivate(this, new NodeEventArgs((UltraTreeNode)e.Node));
		}

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnBeforeLabelEdit(e);
			UltraTreeNode node = e.Node as UltraTreeNode;
			if (node == null || node.Override.LabelEdit != DefaultableBoolean.True)
				e.CancelEdit = true;
		}

		/// <summary>
		/// The node has its new text when AfterLabelEdit is raised.
		/// </summary>
		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);
			if (e.Label == null || e.CancelEdit)
				return;
			e.Node.Text = e.Label;
			e.CancelEdit = true;
			if (AfterLabelEdit != null)
				AfterLabelEdit(this, new NodeEventArgs((UltraTreeNode)e.Node));
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck(e);
			if (AfterCheck != null)
				AfterCheck(this, new NodeEventArgs((UltraTreeNode)e.Node));
		}
	}
}

namespace Infragistics.Win
{
	using Infragistics.Win.UltraWinTree;

	[Flags]
	public enum DrawPhase { None = 0, BeforeDrawElement = 1, BeforeDrawForeground = 4 }

	/// <summary>A part of a control's display: its bounds, parent and child parts and what it shows.</summary>
	public class UIElement
	{
		private readonly List<UIElement> childElements = new List<UIElement>();

		public UIElement(UIElement parent, Rectangle rect)
		{
			Parent = parent;
			Rect = rect;
		}

		public UIElement Parent { get; private set; }
		public Rectangle Rect { get; set; }
		public Rectangle RectInsideBorders { get { return Rect; } }
		public List<UIElement> ChildElements { get { return childElements; } }

		/// <summary>The object of the type that this part (or, if asked, one of its parents) shows.</summary>
		public virtual object GetContext(Type type, bool checkParentElementContexts)
		{
			if (checkParentElementContexts && Parent != null)
				return Parent.GetContext(type, true);
			return null;
		}
	}

	public class UIElementEventArgs : EventArgs
	{
		public UIElementEventArgs(UIElement element)
		{
			Element = element;
		}

		public UIElement Element { get; private set; }
	}

	public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);

	public struct UIElementDrawParams
	{
		public UIElementDrawParams(UIElement element, Graphics graphics, Font font)
			: this()
		{
			Element = element;
			Graphics = graphics;
			Font = font;
		}

		public UIElement Element { get; private set; }
		public Graphics Graphics { get; private set; }
		public Font Font { get; private set; }
	}

	public interface IUIElementDrawFilter
	{
		DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
		bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
	}

	public interface IUIElementCreationFilter
	{
		bool BeforeCreateChildElements(UIElement parent);
		void AfterCreateChildElements(UIElement parent);
	}

	public class VerticalScrollbarUIElement : UIElement
	{
		public VerticalScrollbarUIElement(UIElement parent, Rectangle rect) : base(parent, rect) { }
	}

	public class HorizontalScrollbarUIElement : UIElement
	{
		public HorizontalScrollbarUIElement(UIElement parent, Rectangle rect) : base(parent, rect) { }
	}

	public class ScrollbarIntersectionUIElement : UIElement
	{
		public ScrollbarIntersectionUIElement(UIElement parent, Rectangle rect) : base(parent, rect) { }
	}
}

namespace Infragistics.Win.UltraWinTree
{
	/// <summary>The display of a node.</summary>
	public class TreeNodeUIElement : UIElement
	{
		public TreeNodeUIElement(UltraTreeNode node, Rectangle rect)
			: base(null, rect)
		{
			Node = node;
		}

		public UltraTreeNode Node { get; private set; }

		public override object GetContext(Type type, bool checkParentElementContexts)
		{
			return type.IsInstanceOfType(Node) ? Node : base.GetContext(type, checkParentElementContexts);
		}
	}

	/// <summary>The text of a node, inside the node's display.</summary>
	public class NodeTextUIElement : UIElement
	{
		public NodeTextUIElement(UltraTreeNode node, Rectangle rect)
			: base(new TreeNodeUIElement(node, rect), rect)
		{
		}
	}

	public class NodeClientAreaUIElement : UIElement
	{
		public NodeClientAreaUIElement(UIElement parent, Rectangle rect) : base(parent, rect) { }
	}

	/// <summary>The display of a node's cell.</summary>
	public class UltraTreeNodeCellUIElement : UIElement
	{
		public UltraTreeNodeCellUIElement(UltraTreeNodeCell cell, Rectangle rect)
			: base(null, rect)
		{
			Cell = cell;
		}

		public UltraTreeNodeCell Cell { get; private set; }
	}
}
