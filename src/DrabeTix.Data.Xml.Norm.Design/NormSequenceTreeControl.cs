/*
 * A Windows Forms control that shows a NormSequence and its nested actions as a tree and lets the
 * user add, remove, reorder and rename actions through a context menu and a toolbar. Each node's
 * Tag holds its action, and a sequence node's children mirror that sequence's Actions list in
 * order. Every selection change runs UpdateMenues, which combines the node's position with
 * NormMenuAllowAttribute rules read by the nested Filter class, and then rebuilds the drop-down
 * menus from the action registry, the sample normalization and the normalization's actions. Each
 * edit changes the model list and the tree nodes in step, then raises NewAction or
 * SelectedActionChanged so the host can follow the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Reflection;

namespace DrabeTix.Data.Xml.Norm.Design
{
	public class NormSequenceTreeControl : UserControl
	{
		/// <summary>
		/// Normalization that supplies the action pool: new actions get it as a constructor
		/// argument, template copies are imported into it, and renames are checked against its
		/// Actions.
		/// </summary>
		private NormalizationBase norm = null;
		/// <summary>
		/// Root sequence shown as the single top-level node; removing a top-level node takes the
		/// action out of this sequence.
		/// </summary>
		private NormSequence sequence = null;

		/// <summary>
		/// Turns the NormMenuAllowAttribute found on a sequence's runtime type into permissions.
		/// Every flag starts true, so a sequence type without the attribute allows everything.
		/// </summary>
		private class Filter
		{
			private NormSequence sequence;
			private NormSequence parentSequence;

			private bool allowAdd = true;
			private bool allowRename = true;
			private bool allowRemove = true;
			private bool allowMove = true;
			private bool allowSubsequences = true;

			/// <summary>
			/// Reads only the add, rename and subsequence flags from the sequence; remove and move
			/// stay true. GetNewActionMenu uses this form because it only asks what may be created
			/// inside the sequence.
			/// </summary>
			public Filter(NormSequence sequence)
			{
				this.sequence = sequence;

				NormMenuAllowAttribute menuAllow = GetMenuAttribute(sequence);
				if (menuAllow != null)
				{
					allowAdd = menuAllow.AllowAdd;
					allowRename = menuAllow.AllowRename;
					allowSubsequences = menuAllow.AllowSubsequences;
				}
			}

			/// <summary>
			/// Add, rename and subsequence rules come from the selected node's own sequence, and a
			/// null one (the node is not a sequence) turns add off. Remove and move rules come from
			/// the parent, because those commands change the parent's list; a null parent (a
			/// top-level node) turns remove off but leaves move true.
			/// </summary>
			public Filter(NormSequence sequence, NormSequence parentSequence)
			{
				this.sequence = sequence;
				this.parentSequence = parentSequence;

				if (sequence == null)
					allowAdd = false;
				else
				{
					NormMenuAllowAttribute menuAllow = GetMenuAttribute(sequence);
					if (menuAllow != null)
					{
						allowAdd = menuAllow.AllowAdd;
						allowRename = menuAllow.AllowRename;
						allowSubsequences = menuAllow.AllowSubsequences;
					}
				}

				if (parentSequence == null)
					allowRemove = false;
				else
				{
					NormMenuAllowAttribute menuAllow = GetMenuAttribute(parentSequence);
					if (menuAllow != null)
					{
						allowRemove = menuAllow.AllowRemove;
						allowMove = menuAllow.AllowMove;
					}
				}
			}

			/// <summary>
			/// With no sequence every type passes. With no attribute or no AllowTypes list, the
			/// caller's flag decides. Otherwise the type passes only if it matches a listed type.
			/// GetNewActionMenu calls this with true for the general check and with false for Hide
			/// types, so a hidden type shows only when it is listed explicitly.
			/// </summary>
			public bool TypeAllowed(Type type, bool trueOnEmptyTypeList)
			{
				if (sequence == null)
					return true;

				NormMenuAllowAttribute menuAllow = GetMenuAttribute(sequence);
				if (menuAllow == null || menuAllow.AllowTypes == null)
				{
					if (trueOnEmptyTypeList)
						return true;
					else
						return false;
				}

				foreach (Type testType in menuAllow.AllowTypes)
				{
					if (IsTypeOf(type, testType))
						return true;
				}

				return false;
			}

			public bool AllowAdd
			{ get { return allowAdd; } }
			public bool AllowRename
			{ get { return allowRename; } }
			public bool AllowRemove
			{ get { return allowRemove; } }
			public bool AllowMove
			{ get { return allowMove; } }
			public bool AllowSubsequences
			{ get { return allowSubsequences; } }

			/// <summary>
			/// Inherited attributes count, so an attribute on a base sequence class applies to its
			/// subclasses; if several are returned, the first one wins.
			/// </summary>
			private NormMenuAllowAttribute GetMenuAttribute(NormSequence sequence)
			{
				object[] attributes = sequence.GetType().GetCustomAttributes(typeof(NormMenuAllowAttribute), true);
				if (attributes.Length > 0)
					return (NormMenuAllowAttribute)attributes[0];
				return null;
			}

			/// <summary>
			/// An interface matches when the type implements it. A class is matched by walking the
			/// base chain: for type C deriving from B deriving from A, a test against A succeeds on
			/// the third step.
			/// </summary>
			private bool IsTypeOf(Type type, Type testType)
			{
				if (testType.IsInterface)
				{
					foreach (Type it in type.GetInterfaces())
					{
						if (it == testType)
							return true;
					}
				}
				else
				{
					while (type != null)
					{
						if (type == testType)
							return true;
						type = type.BaseType;
					}
				}
				return false;
			}
		}

		[Browsable(false), ReadOnly(true)]
		public NormalizationBase Normalization
		{
			get { return norm; }
			set { norm = value; }
		}


		/// <summary>
		/// The setter rebuilds the whole tree. The host first gets a null selection, then the root
		/// node is added with its full subtree and expanded.
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public NormSequence Sequence
		{
			get { return sequence; }
			set
			{
				sequence = value;

				treeView.Nodes.Clear();
				if (SelectedActionChanged != null)
                    SelectedActionChanged(this, new ActionEventArgs(null));

				if (sequence != null)
				{
					TreeNode topLevel = CreateAndAddActionTreeNode(treeView.Nodes, sequence);
					TreeNodeCollection nodesAtTopLevel = topLevel.Nodes;
					topLevel.Expand();
					// Selecting the root fires treeView_AfterSelect, which refreshes the menu
					// states and reports the root as the selected action.
					if (treeView.Nodes.Count > 0)
						treeView.SelectedNode = treeView.Nodes[0];
				}
			}
		}

		[Browsable(false), ReadOnly(true)]
		public TreeView ActionsTreeView
		{
			get { return treeView; }
		}

		/// <summary>
		/// Raised after a brand-new action or a template copy has been inserted and selected;
		/// adding an existing action does not raise it.
		/// </summary>
		public event EventHandler<ActionEventArgs> NewAction;

		/// <summary>
		/// Carries the selected action, or null when the tree is cleared or becomes empty; it is
		/// also raised after a successful rename so the host can show the new name.
		/// </summary>
		public event EventHandler<ActionEventArgs> SelectedActionChanged;

		/// <summary>
		/// Stores each registered action type's image in imageList, keyed by the type's string form
		/// and skipping keys already present. Nodes and menu items later look images up by
		/// FullName, and get no image when no key matches.
		/// </summary>
		public NormSequenceTreeControl()
		{
			InitializeComponent();

			foreach (KeyValuePair<Type, NormActionDescription> item in NormControl.ActionRegistry.ActionDescriptors)
			{
				string name = item.Key.ToString();
				Image image = item.Value.Image;
				if (image != null && !imageList.Images.ContainsKey(name))
					imageList.Images.Add(name, image);
			}
		}

		/// <summary>
		/// A right-click first selects the node under the pointer. That runs AfterSelect, so
		/// enabled states and drop-downs match this node before the menu appears. A click on empty
		/// space shows nothing.
		/// </summary>
		private void treeView_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				TreeNode node = treeView.GetNodeAt(e.X, e.Y);
				if (node != null)
				{
					treeView.SelectedNode = node;
					ContextMenuStrip strip = this.contextMenuStrip;
					if (strip != null)
						strip.Show(treeView, new Point(e.X, e.Y));
				}
			}
		}

		#region action menu commands

		/// <summary>
		/// The item's Tag is the NormActionDescription set in GetNewActionMenu. The new action goes
		/// at the end of the selected sequence, and nothing happens when the selected node is not a
		/// sequence.
		/// </summary>
		private void newActionMenuItem_Clicked(object sender, EventArgs args)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			NormActionDescription desc = (NormActionDescription)item.Tag;
			TreeNodeCollection nodes = null;
			NormSequence parent = GetSelectedSequence(out nodes);
			if (parent == null)
				return;
			string uniqueName = parent.Actions.GetUniqueName(desc.Name, 1);
			Type[] types = AttributesFinder.GetTypes(".", typeof(NormActionDescriptorAttribute));
			// CreateInstance needs a public constructor on the action type taking the
			// normalization and the name, otherwise it throws.
			NormAction action = (NormAction)Activator.CreateInstance(desc.ActionType, new object[] { norm, uniqueName});
			parent.Actions.Add(action);
			// Appending to the selected node's children keeps node order in step with the Actions
			// list, which was appended to as well.
			TreeNode node = CreateAndAddActionTreeNode(nodes, action);
			treeView.SelectedNode = node;
			if (NewAction != null)
				NewAction(this, new ActionEventArgs(action));
		}

		/// <summary>
		/// The Tag is a sample action from NormControl.NormSamples. A clone is used so the sample
		/// itself is not changed; the clone is renamed to be unique in the parent, handed to the
		/// normalization, then appended to the list and the tree.
		/// </summary>
		private void newActionFromTemplateMenuItem_Clicked(object sender, EventArgs args)
		{
			TreeNodeCollection nodes = null;
			NormSequence parent = GetSelectedSequence(out nodes);
			if (parent == null)
				return;
			NormAction action = (NormAction)((ToolStripMenuItem)sender).Tag;
			action = (NormAction)action.Clone();
			(action).Name = parent.Actions.GetUniqueName(action.Name, -1);
			norm.ImportAction(action, false);
			parent.Actions.Add(action);
			TreeNode node = CreateAndAddActionTreeNode(nodes, action);
			treeView.SelectedNode = node;
			if (NewAction != null)
				NewAction(this, new ActionEventArgs(action));
		}

		/// <summary>
		/// Appends the same instance taken from norm.Actions, not a copy, so one action can sit in
		/// several sequences at once. RefreshAction relies on this when it updates every node
		/// showing an action.
		/// </summary>
		private void addActionMenuItem_Clicked(object sender, EventArgs args)
		{
			TreeNodeCollection nodes = null;
			NormSequence parent = GetSelectedSequence(out nodes);
			if (parent == null)
				return;
			NormAction action = (NormAction)((ToolStripMenuItem)sender).Tag;
			parent.Actions.Add(action);
			TreeNode node = CreateAndAddActionTreeNode(nodes, action);
			treeView.SelectedNode = node;
		}

		/// <summary>
		/// Takes the node out of the tree and the action out of its parent's list; a top-level node
		/// uses the root sequence as the parent. The action remains in norm.Actions.
		/// </summary>
		private void removeActionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode selNode = treeView.SelectedNode;
			if (selNode != null)
			{
				NormAction selAction = (NormAction)selNode.Tag;
				NormSequence parentSequence = null;
				if (selNode.Parent == null)
				{
					parentSequence = sequence;
					treeView.Nodes.Remove(selNode);
				}
				else
				{
					parentSequence = (NormSequence)selNode.Parent.Tag;
					selNode.Parent.Nodes.Remove(selNode);
				}
				parentSequence.Actions.Remove(selAction);
				// The null notice is sent only when no nodes remain.
				if (treeView.Nodes.Count == 0 && SelectedActionChanged != null)
					SelectedActionChanged(this, new ActionEventArgs(null));
			}
		}

		/// <summary>
		/// Before deleting the action from the normalization, every sequence in norm is scanned.
		/// Removal is refused when the action appears in any other sequence or more than once in
		/// the shown one, with a message for each case found. On success it leaves the shown
		/// sequence, the tree and norm.Actions.
		/// </summary>
		private void removeActionPermanentlyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode selNode = treeView.SelectedNode;
			if (selNode != null)
			{
				NormAction selAction = (NormAction)selNode.Tag;
				bool allowRemove = true;
				foreach (NormSequence testseq in norm.Sequences)
				{
					if (testseq != sequence)
					{
						foreach (NormAction testAction in testseq.Actions)
						{
							if (testAction == selAction)
							{
								MessageBox.Show(String.Format("Cannot remove action '{0}' permanently because it is referenced in sequence '{1}'.", selAction.Name, ((NormAction)testseq).Name), "Remove Action Permanently", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								allowRemove = false;
								// This break leaves only the inner loop; the outer scan goes on,
								// so several messages can appear for one click.
								break;
							}
						}
					}
					else
					{
						// Set at the first occurrence in the shown sequence; a second occurrence
						// triggers the refusal.
						bool bRef = false;
						foreach (NormAction testAction in testseq.Actions)
						{
							if (testAction == selAction)
							{
								if (bRef)
								{
									MessageBox.Show(String.Format("Cannot remove action '{0}' permanently because it is referenced multiple times in this sequence.", selAction.Name), "Remove Action Permanently", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
									allowRemove = false;
									break;
								}
								bRef = true;
							}
						}
					}
				}
				if (allowRemove)
				{
					sequence.Actions.Remove(selAction);
					if (selNode.Parent == null)
						treeView.Nodes.Remove(selNode);
					else
						selNode.Parent.Nodes.Remove(selNode);
					if (treeView.Nodes.Count == 0 && SelectedActionChanged != null)
						SelectedActionChanged(this, new ActionEventArgs(null));
					norm.Actions.Remove(selAction);
				}
			}
		}

		/// <summary>
		/// Works only on nodes with a parent sequence, so top-level nodes never move. The model is
		/// changed first, then the tree. With Actions [A, B, C] and B selected, index 1 becomes 0,
		/// giving [B, A, C], and the node moves the same way. Reselecting restores the selection
		/// that removing the node cleared.
		/// </summary>
		private void moveUp_Click(object sender, EventArgs e)
		{
			NormSequence sequence = GetSelectedNodeParentSequence();
			if (sequence == null)
				return;
			TreeNode node = treeView.SelectedNode;
			TreeNodeCollection collection = node.Parent == null ? treeView.Nodes : node.Parent.Nodes;
			if (node != null)
			{
				NormAction action = (NormAction)node.Tag;
				int index = sequence.Actions.IndexOf(action);
				if (index > 0)
				{
					sequence.Actions.RemoveAt(index);
					sequence.Actions.Insert(index - 1, action);
					index = collection.IndexOf(node);
					if (index > 0)
					{
						collection.RemoveAt(index);
						collection.Insert(index - 1, node);
						treeView.SelectedNode = node;
					}
				}
			}
		}

		/// <summary>
		/// Mirror of moveUp_Click. With C last in [A, B, C], the index 2 is not below 2, so nothing
		/// moves.
		/// </summary>
		private void moveDown_Click(object sender, EventArgs e)
		{
			NormSequence sequence = GetSelectedNodeParentSequence();
			if (sequence == null)
				return;
			TreeNode node = treeView.SelectedNode;
			TreeNodeCollection collection = node.Parent == null ? treeView.Nodes : node.Parent.Nodes;
			if (node != null)
			{
				NormAction action = (NormAction)node.Tag;
				int index = sequence.Actions.IndexOf(action);
				if (index < sequence.Actions.Count - 1)
				{
					sequence.Actions.RemoveAt(index);
					sequence.Actions.Insert(index + 1, action);
					index = collection.IndexOf(node);
					if (index < collection.Count - 1)
					{
						collection.RemoveAt(index);
						collection.Insert(index + 1, node);
						treeView.SelectedNode = node;
					}
				}
			}
		}

		/// <summary>
		/// Only starts the label edit; treeView_AfterLabelEdit checks and applies the new name.
		/// </summary>
		private void renameToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode node = treeView.SelectedNode;
			if (node == null)
				return;

			node.EnsureVisible();
			node.BeginEdit();
		}

		#endregion

		#region context menu creation

		/// <summary>
		/// Does nothing; enabled states and drop-downs are set on each selection change instead.
		/// </summary>
		private void contextMenuStripActions_Opening(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// Builds the new-action menu for the selected sequence, returning null when the selected
		/// node is not one. A registered type is kept only if the sequence's filter allows it, if
		/// sequence types are allowed as subsequences, and, for types marked Hide, only if the
		/// sequence lists them explicitly.
		/// </summary>
		private ContextMenuStrip GetNewActionMenu()
		{
			ContextMenuStrip strip = new ContextMenuStrip();

			TreeNodeCollection nodes = null;
			NormSequence parentSequence = GetSelectedSequence(out nodes);
			if (parentSequence == null)
				return null;

			Filter filter = new Filter(parentSequence);			

			foreach (KeyValuePair<Type, NormActionDescription> item in NormControl.ActionRegistry.ActionDescriptors)
			{
				Type actionType = item.Key;
				NormActionDescription actionDesc = item.Value;
				if (!filter.TypeAllowed(actionType, true))
					continue;

				if (actionType == typeof(NormSequence) || actionType.IsSubclassOf(typeof(NormSequence)))
				{
					if (!filter.AllowSubsequences)
						continue;
				}

				// This attribute is read from the action type itself, not from the sequence.
				object[] attrs = actionType.GetCustomAttributes(typeof(NormMenuAllowAttribute), true);
				if (attrs.Length > 0)
				{
					NormMenuAllowAttribute menuAllow = (NormMenuAllowAttribute)attrs[0];
					if (menuAllow.Hide && !filter.TypeAllowed(actionType, false))
						continue;
				}

				ContextMenuStrip menu = strip;
				if (!String.IsNullOrEmpty(actionDesc.Category))
				{
					
					// Items looks items up by Name, which is set to the category when a submenu is
					// created, so later types with the same category reuse that submenu; the
					// lookup gives null when none exists yet.
					ToolStripMenuItem dropDown = (ToolStripMenuItem)strip.Items[actionDesc.Category];
					if (dropDown == null)
					{
						dropDown = new ToolStripMenuItem(actionDesc.Category);
						dropDown.Name = actionDesc.Category;
						menu = new ContextMenuStrip();
						dropDown.DropDown = menu;
						strip.Items.Add(dropDown);
					}
					else
					{
						menu = (ContextMenuStrip) dropDown.DropDown;
					}
				}
				ToolStripMenuItem actionMenuItem = new ToolStripMenuItem(actionDesc.Name, actionDesc.Image, newActionMenuItem_Clicked);
				actionMenuItem.ToolTipText = String.Format("New {0} Action", actionDesc.Name);
				actionMenuItem.Tag = actionDesc;
				menu.Items.Add(actionMenuItem);
			}

			return strip;
		}

		/// <summary>
		/// Lists each action in norm.Actions whose type has a descriptor, grouped into category
		/// submenus like the new-action menu; each item's Tag is the existing instance to add.
		/// </summary>
		private ContextMenuStrip GetAddExistingActionMenu()
		{
			ContextMenuStrip strip = new ContextMenuStrip();

			foreach (NormAction action in norm.Actions)
			{
				NormActionDescription desc = NormControl.ActionRegistry.ActionDescriptors[action.GetType()];
				if (desc != null)
				{
					ContextMenuStrip menu = strip;
					if (!String.IsNullOrEmpty(desc.Category))
					{
						
						ToolStripMenuItem dropDown = (ToolStripMenuItem) strip.Items[desc.Category];
						if (dropDown == null)
						{
							dropDown = new ToolStripMenuItem(desc.Category);
							dropDown.Name = desc.Category;
							menu = new ContextMenuStrip();
							dropDown.DropDown = menu;
							strip.Items.Add(dropDown);
						}
						else
						{
							menu = (ContextMenuStrip)(dropDown).DropDown;
						}
					}
					ToolStripMenuItem item = new ToolStripMenuItem();
					item.Text = action.Name;
					item.ToolTipText = action.Description;
					item.Tag = action;
					item.Click += new EventHandler(addActionMenuItem_Clicked);
					string typeName = action.GetType().FullName;
					if (imageList.Images.ContainsKey(typeName))
						item.Image = imageList.Images[typeName];
					menu.Items.Add(item);
				}
			}

			return strip;
		}

		/// <summary>
		/// Gathers the sample normalization's sequences first and its plain actions after, so
		/// sequences come first within each category. Each item's Tag is the sample instance that
		/// newActionFromTemplateMenuItem_Clicked clones. With no sample normalization the strip is
		/// empty.
		/// </summary>
		private ContextMenuStrip GetNewPredefinedActionMenu()
		{
			ContextMenuStrip strip = new ContextMenuStrip();

			if (NormControl.NormSamples != null)
			{
				List<NormAction> actions = new List<NormAction>();
				foreach (NormSequence s in NormControl.NormSamples.Sequences)
				{
					actions.Add(s);
				}
				foreach (NormAction a in NormControl.NormSamples.Actions)
				{
					actions.Add(a);
				}
				foreach(NormAction action in actions)
				{
					NormActionDescription desc = NormControl.ActionRegistry.ActionDescriptors[action.GetType()];
					if (desc != null)
					{
						ContextMenuStrip menu = strip;
						if (!String.IsNullOrEmpty(desc.Category))
						{
                            ToolStripMenuItem dropDown = (ToolStripMenuItem)strip.Items[desc.Category];
							if (dropDown == null)
							{
								dropDown = new ToolStripMenuItem(desc.Category);
								dropDown.Name = desc.Category;
								menu = new ContextMenuStrip();
								dropDown.DropDown = menu;
								strip.Items.Add(dropDown);
							}
							else
							{
								menu = (ContextMenuStrip)(dropDown).DropDown;
							}
						}
						ToolStripMenuItem item = new ToolStripMenuItem();
						item.Text = action.Name;
						item.ToolTipText = action.Description;
						item.Tag = action;
						item.Click += new EventHandler(newActionFromTemplateMenuItem_Clicked);
						string typeName = action.GetType().FullName;
						if (imageList.Images.ContainsKey(typeName))
							item.Image = imageList.Images[typeName];
						menu.Items.Add(item);
					}
				}
			
				
			}

			return strip;
		}

		#endregion

		/// <summary>
		/// Returns a new list holding norm's actions, empty when norm is null, so callers can
		/// change it without touching norm.
		/// </summary>
		private List<NormAction> GetExistingActions()
		{
			List<NormAction> actions = new List<NormAction>();

			if (norm != null)
			{
				foreach (NormAction action in norm.Actions)
				{
					actions.Add(action);
				}
			}

			return actions;
		}

		#region misc

		/// <summary>
		/// Returns the selected node's Tag as a sequence, or null when nothing is selected or the
		/// node is not a sequence. The out collection is the node's children, where new nodes are
		/// added, and it is set even when the result is null.
		/// </summary>
		private NormSequence GetSelectedSequence(out TreeNodeCollection nodes)
		{
			nodes = null;
			TreeNode selNode = treeView.SelectedNode;
			if (selNode == null)
				return null;
			NormSequence sequence = selNode.Tag as NormSequence;
			nodes = selNode.Nodes;
			return sequence;
		}

		/// <summary>
		/// Null both when nothing is selected and when the selected node is top-level.
		/// </summary>
		private NormSequence GetSelectedNodeParentSequence()
		{
			TreeNode selNode = treeView.SelectedNode;
			if (selNode == null)
				return null;
			if (selNode.Parent != null)
				return selNode.Parent.Tag as NormSequence;
			return null;
		}

		/// <summary>
		/// Adds the node before filling in its text and image, and for a sequence recurses through
		/// its Actions so the subtree mirrors the model in order.
		/// </summary>
		private TreeNode CreateAndAddActionTreeNode(TreeNodeCollection nodes, INormAction action)
		{
			TreeNode node = new TreeNode();
			node.Tag = action;
			nodes.Add(node);
			RefreshActionTreeNode(node);
			if (action is NormSequence)
			{
				foreach (NormAction subAction in ((NormSequence) action).Actions)
				{
					CreateAndAddActionTreeNode(node.Nodes, subAction);
				}			
			}
			return node;
		}

		/// <summary>
		/// Starts from flags based on the node's position, then narrows them with Filter. For the
		/// selected root alone: siblings count 1, index 0, remove off for lack of a parent, move up
		/// off because the index is 0, and move down off because 0 is not below 0.
		/// </summary>
		private void UpdateMenues()
		{
			TreeNode selNode = treeView.SelectedNode;
			// The collection that holds the selected node: the tree's roots or the parent's
			// children.
			TreeNodeCollection siblings = selNode == null ? null : selNode.Parent == null ? treeView.Nodes : selNode.Parent.Nodes;
			int siblingsCount = siblings != null ? siblings.Count : -1;
			int selectedCount = selNode == null ? 0 : 1;
			int selectedIndex = siblings != null ? siblings.IndexOf(selNode) : -1;

			bool allowNewAction = selNode != null && selNode.Tag is NormSequence;
			bool allowRemove = selNode != null && selNode.Parent != null;
			bool allowMove = selNode != null && selectedCount == 1;
			bool allowRename = selNode != null;

			NormSequence sequence = selNode != null ? selNode.Tag as NormSequence : null;
			NormSequence parentSequence = GetSelectedNodeParentSequence();
			Filter filter = new Filter(sequence, parentSequence);

			if (!filter.AllowAdd)
				allowNewAction = false;
			if (!filter.AllowRemove)
				allowRemove = false;
			if (!filter.AllowMove)
				allowMove = false;
			if (!filter.AllowRename)
				allowRename = false;

			newActionToolStripMenuItem.Enabled = allowNewAction;
			// Only the sample normalization's Actions count here, not its Sequences.
			newPredefinedActionToolStripMenuItem.Enabled = allowNewAction && NormControl.NormSamples.Actions.Count > 0;
			addExistingActionToolStripMenuItem.Visible = false;
			removeActionToolStripMenuItem.Enabled = allowRemove && selectedCount > 0;
			removeActionPermanentlyToolStripMenuItem.Visible = false;
			moveUpActionToolStripMenuItem.Enabled = allowMove && selectedIndex != 0;
			moveDownActionToolStripMenuItem.Enabled = allowMove && selectedIndex < siblingsCount - 1;
			renameToolStripMenuItem.Enabled = allowRename;
			treeView.LabelEdit = allowRename;

			// The toolbar buttons copy the enabled state of menu items.
			toolStripButtonRemove.Enabled = removeActionPermanentlyToolStripMenuItem.Enabled;
			toolStripButtonMoveUp.Enabled = moveUpActionToolStripMenuItem.Enabled;
			toolStripButtonMoveDown.Enabled = moveDownActionToolStripMenuItem.Enabled;
		}

		/// <summary>
		/// Builds a fresh popup whose items copy the text, image, tooltip and enabled state of the
		/// context-menu items, each given a newly built drop-down, and shows it at the mouse.
		/// </summary>
		private void toolStripButtonAdd_Click(object sender, EventArgs e)
		{
			ContextMenuStrip strip = new ContextMenuStrip();

			ToolStripMenuItem newActionDropDown = new ToolStripMenuItem(newActionToolStripMenuItem.Text, newActionToolStripMenuItem.Image);
			newActionDropDown.ToolTipText = newActionToolStripMenuItem.ToolTipText;
			newActionDropDown.DropDown = GetNewActionMenu();
			newActionDropDown.Enabled = newActionToolStripMenuItem.Enabled;
			strip.Items.Add(newActionDropDown);

			ToolStripMenuItem newPredefinedActionDropDown = new ToolStripMenuItem(newPredefinedActionToolStripMenuItem.Text, newPredefinedActionToolStripMenuItem.Image);
			newPredefinedActionDropDown.ToolTipText = newPredefinedActionToolStripMenuItem.ToolTipText;
			newPredefinedActionDropDown.DropDown = GetNewPredefinedActionMenu();
			newPredefinedActionDropDown.Enabled = newPredefinedActionToolStripMenuItem.Enabled;
			strip.Items.Add(newPredefinedActionDropDown);

			ToolStripMenuItem addExistingActionDropDown = new ToolStripMenuItem(addExistingActionToolStripMenuItem.Text, addExistingActionToolStripMenuItem.Image);
			addExistingActionDropDown.ToolTipText = addExistingActionToolStripMenuItem.ToolTipText;
			addExistingActionDropDown.DropDown = GetAddExistingActionMenu();
			addExistingActionDropDown.Enabled = addExistingActionDropDown.DropDown.Items.Count > 0;
			addExistingActionDropDown.Visible = false;
			strip.Items.Add(addExistingActionDropDown);

			strip.Show(this, this.PointToClient(MousePosition));
		}

		/// <summary>
		/// A popup copying the remove items; only the first has a click handler, and it calls the
		/// same handler as the context menu.
		/// </summary>
		private void toolStripButtonRemove_Click(object sender, EventArgs e)
		{
			ContextMenuStrip strip = new ContextMenuStrip();

			ToolStripMenuItem removeActionItem = new ToolStripMenuItem(removeActionToolStripMenuItem.Text, removeActionToolStripMenuItem.Image, removeActionToolStripMenuItem_Click);
			removeActionItem.ToolTipText = removeActionToolStripMenuItem.ToolTipText;
			removeActionItem.Enabled = removeActionToolStripMenuItem.Enabled;
			strip.Items.Add(removeActionItem);

			ToolStripMenuItem removeActionPermanentlyItem = new ToolStripMenuItem(removeActionPermanentlyToolStripMenuItem.Text, removeActionPermanentlyToolStripMenuItem.Image);
			removeActionPermanentlyItem.ToolTipText = removeActionPermanentlyToolStripMenuItem.ToolTipText;
			removeActionPermanentlyItem.Enabled = removeActionPermanentlyToolStripMenuItem.Enabled;
			removeActionPermanentlyItem.Visible = false;
			strip.Items.Add(removeActionPermanentlyItem);

			strip.Show(this, this.PointToClient(MousePosition));
		}
		#endregion

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Menu states must be current before the drop-downs are built, because each drop-down
			// is built only when its item is enabled (a disabled one gets an empty drop-down: Mono
			// refuses a null one).
			UpdateMenues();
			newActionToolStripMenuItem.DropDown = newActionToolStripMenuItem.Enabled ? GetNewActionMenu() : new ContextMenuStrip();
			addExistingActionToolStripMenuItem.DropDown = addExistingActionToolStripMenuItem.Enabled ? GetAddExistingActionMenu() : new ContextMenuStrip();
			newPredefinedActionToolStripMenuItem.DropDown = newPredefinedActionToolStripMenuItem.Enabled ? GetNewPredefinedActionMenu() : new ContextMenuStrip();
			
			NormAction selectedAction = null;
			if (treeView.SelectedNode != null)
				selectedAction = (NormAction)treeView.SelectedNode.Tag;
			if (SelectedActionChanged != null)
				SelectedActionChanged(this, new ActionEventArgs(selectedAction));
		}

		/// <summary>
		/// Copies name and description into text and tooltip; the image index comes from the type's
		/// FullName and is -1 when no image has that key.
		/// </summary>
		private void RefreshActionTreeNode(TreeNode treeNode)
		{
			NormAction action = (NormAction)treeNode.Tag;
			treeNode.Text = action.Name;
			treeNode.ToolTipText = action.Description;
			string typeName = action.GetType().FullName;
			treeNode.SelectedImageIndex = treeNode.ImageIndex = imageList.Images.IndexOfKey(typeName);
		}

		/// <summary>
		/// Walks the whole tree and refreshes every node whose Tag is this instance, since one
		/// action can appear in several places.
		/// </summary>
		internal void RefreshAction(NormAction action)
		{
			RefreshAction(action, treeView.Nodes);
		}

		private void RefreshAction(NormAction action, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Tag == action)
					RefreshActionTreeNode(node);
				RefreshAction(action, node.Nodes);
			}
		}

		/// <summary>
		/// Cancels when rename is not allowed, restores the text when the label is unchanged or
		/// empty, and refuses a name already present in norm.Actions. Otherwise the action is
		/// renamed and the host is told.
		/// </summary>
		private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (!renameToolStripMenuItem.Enabled)
			{
				e.CancelEdit = true;
				return;
			}

			TreeNode node = e.Node;			
			NormAction action = (NormAction)node.Tag;
			if (e.Label == action.Name || string.IsNullOrEmpty(e.Label))
			{
				RefreshActionTreeNode(node);
				e.CancelEdit = true;
				return;
			}

			if (norm.Actions[e.Label] != null)
			{
				MessageBox.Show(String.Format("Action name '{0}' already exists.", e.Label), "Action edit", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				RefreshActionTreeNode(node);
				e.CancelEdit = true;
				return;
			}

			action.Name = e.Label;
			node.Text = action.Name;
			if (SelectedActionChanged != null)
				SelectedActionChanged(this, new ActionEventArgs(action));
		}

		/// <summary>
		/// F2 starts editing only while LabelEdit is on, which UpdateMenues ties to the rename
		/// permission.
		/// </summary>
		private void treeView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2)
			{
				if (treeView.LabelEdit)
					renameToolStripMenuItem_Click(null, null);
			}
		}

		#region Windows Forms Designer Generated Code

		/// <summary>
		/// The components container owns the context menu and image list, which were created with
		/// it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton toolStripButtonAdd;
		private System.Windows.Forms.ToolStripButton toolStripButtonRemove;
		private System.Windows.Forms.ToolStripButton toolStripButtonMoveUp;
		private System.Windows.Forms.ToolStripButton toolStripButtonMoveDown;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem addExistingActionToolStripMenuItem;
		private ToolStripMenuItem removeActionToolStripMenuItem;
		private ToolStripMenuItem moveUpActionToolStripMenuItem;
		private ToolStripMenuItem moveDownActionToolStripMenuItem;
		private ToolStripMenuItem newPredefinedActionToolStripMenuItem;
		private ToolStripMenuItem newActionToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripSeparator toolStripMenuItem2;
		private ToolStripMenuItem removeActionPermanentlyToolStripMenuItem;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.TreeView treeView;
		private ToolStripSeparator toolStripMenuItem3;
		private ToolStripMenuItem renameToolStripMenuItem;

		/// <summary>
		/// Builds the layout and wires handlers; the toolbar move buttons and the move menu items
		/// share moveUp_Click and moveDown_Click.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormSequenceTreeControl));
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAdd = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRemove = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonMoveUp = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonMoveDown = new System.Windows.Forms.ToolStripButton();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.newActionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newPredefinedActionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addExistingActionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.removeActionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeActionPermanentlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.moveUpActionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moveDownActionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.treeView = new System.Windows.Forms.TreeView();
			this.toolStrip.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAdd,
            this.toolStripButtonRemove,
            this.toolStripButtonMoveUp,
            this.toolStripButtonMoveDown});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// toolStripButtonAdd
			// 
			this.toolStripButtonAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAdd, "toolStripButtonAdd");
			this.toolStripButtonAdd.Name = "toolStripButtonAdd";
			this.toolStripButtonAdd.Click += new System.EventHandler(this.toolStripButtonAdd_Click);
			// 
			// toolStripButtonRemove
			// 
			this.toolStripButtonRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonRemove, "toolStripButtonRemove");
			this.toolStripButtonRemove.Name = "toolStripButtonRemove";
			this.toolStripButtonRemove.Click += new System.EventHandler(this.toolStripButtonRemove_Click);
			// 
			// toolStripButtonMoveUp
			// 
			this.toolStripButtonMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMoveUp, "toolStripButtonMoveUp");
			this.toolStripButtonMoveUp.Name = "toolStripButtonMoveUp";
			this.toolStripButtonMoveUp.Click += new System.EventHandler(this.moveUp_Click);
			// 
			// toolStripButtonMoveDown
			// 
			this.toolStripButtonMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMoveDown, "toolStripButtonMoveDown");
			this.toolStripButtonMoveDown.Name = "toolStripButtonMoveDown";
			this.toolStripButtonMoveDown.Click += new System.EventHandler(this.moveDown_Click);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newActionToolStripMenuItem,
            this.newPredefinedActionToolStripMenuItem,
            this.addExistingActionToolStripMenuItem,
            this.toolStripMenuItem1,
            this.removeActionToolStripMenuItem,
            this.removeActionPermanentlyToolStripMenuItem,
            this.toolStripMenuItem2,
            this.moveUpActionToolStripMenuItem,
            this.moveDownActionToolStripMenuItem,
            this.toolStripMenuItem3,
            this.renameToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripActions_Opening);
			// 
			// newActionToolStripMenuItem
			// 
			this.newActionToolStripMenuItem.Name = "newActionToolStripMenuItem";
			resources.ApplyResources(this.newActionToolStripMenuItem, "newActionToolStripMenuItem");
			// 
			// newPredefinedActionToolStripMenuItem
			// 
			this.newPredefinedActionToolStripMenuItem.Name = "newPredefinedActionToolStripMenuItem";
			resources.ApplyResources(this.newPredefinedActionToolStripMenuItem, "newPredefinedActionToolStripMenuItem");
			// 
			// addExistingActionToolStripMenuItem
			// 
			this.addExistingActionToolStripMenuItem.Name = "addExistingActionToolStripMenuItem";
			resources.ApplyResources(this.addExistingActionToolStripMenuItem, "addExistingActionToolStripMenuItem");
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// removeActionToolStripMenuItem
			// 
			this.removeActionToolStripMenuItem.Name = "removeActionToolStripMenuItem";
			resources.ApplyResources(this.removeActionToolStripMenuItem, "removeActionToolStripMenuItem");
			this.removeActionToolStripMenuItem.Click += new System.EventHandler(this.removeActionToolStripMenuItem_Click);
			// 
			// removeActionPermanentlyToolStripMenuItem
			// 
			this.removeActionPermanentlyToolStripMenuItem.Name = "removeActionPermanentlyToolStripMenuItem";
			resources.ApplyResources(this.removeActionPermanentlyToolStripMenuItem, "removeActionPermanentlyToolStripMenuItem");
			this.removeActionPermanentlyToolStripMenuItem.Click += new System.EventHandler(this.removeActionPermanentlyToolStripMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// moveUpActionToolStripMenuItem
			// 
			this.moveUpActionToolStripMenuItem.Name = "moveUpActionToolStripMenuItem";
			resources.ApplyResources(this.moveUpActionToolStripMenuItem, "moveUpActionToolStripMenuItem");
			this.moveUpActionToolStripMenuItem.Click += new System.EventHandler(this.moveUp_Click);
			// 
			// moveDownActionToolStripMenuItem
			// 
			this.moveDownActionToolStripMenuItem.Name = "moveDownActionToolStripMenuItem";
			resources.ApplyResources(this.moveDownActionToolStripMenuItem, "moveDownActionToolStripMenuItem");
			this.moveDownActionToolStripMenuItem.Click += new System.EventHandler(this.moveDown_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
			// 
			// renameToolStripMenuItem
			// 
			this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
			resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
			this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.imageList, "imageList");
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.HideSelection = false;
			this.treeView.ImageList = this.imageList;
			this.treeView.LabelEdit = true;
			this.treeView.Name = "treeView";
			this.treeView.ShowNodeToolTips = true;
			this.treeView.ShowRootLines = false;
			this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
			this.treeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseUp);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyDown);
			// 
			// NormSequenceTreeControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.toolStrip);
			this.Name = "NormSequenceTreeControl";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
