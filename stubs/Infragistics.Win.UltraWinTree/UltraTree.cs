// Stand-in for the Infragistics tree control: a Windows Forms TreeView whose nodes are
// UltraTreeNode; one node is selected at a time; label edits are allowed where a node's override
// says so; node appearances (colours, images, styles) are kept, not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	public enum NodeStyle { Default, Standard, CheckBox }

	public enum SelectType { Default, None, Single, Extended, ExtendedAutoDrag }

	public enum CellClickAction { Default, SelectNodeOnly, EditCell }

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
	}

	public class UltraTreeNode : TreeNode
	{
		private Override nodeOverride = new Override();

		public UltraTreeNode()
		{
		}

		public UltraTreeNode(string key, string text)
			: base(text)
		{
			Name = key;
		}

		public Override Override { get { return nodeOverride; } }

		public new TreeNodesCollection Nodes { get { return new TreeNodesCollection(base.Nodes); } }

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
	}

	/// <summary>
	/// The child nodes of a tree or a node.
	/// </summary>
	public class TreeNodesCollection : IEnumerable
	{
		private TreeNodeCollection nodes;

		internal TreeNodesCollection(TreeNodeCollection nodes)
		{
			this.nodes = nodes;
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

		public IEnumerator GetEnumerator()
		{
			return nodes.GetEnumerator();
		}
	}

	public class SelectedNodesCollection : List<UltraTreeNode>
	{
	}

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

		public UltraTree()
		{
			LabelEdit = true;
			HideSelection = false;
		}

		public Override Override { get { return treeOverride; } set { treeOverride = value; } }

		public new TreeNodesCollection Nodes { get { return new TreeNodesCollection(base.Nodes); } }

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
