/*
 * Edits a Filter object through a tree of per-field value nodes, a trace-level combo box and
 * find-text options. Setting Filter keeps the object, selects its level in the combo box and
 * rebuilds the tree. For each field name the tree has a parent node, an "(All)" child, and one
 * child per current value. Reading Filter writes the control state back into that same stored
 * object and returns it, so the setter must run before the getter. Selecting a tree node toggles
 * its FilterItemTreeNode.Checked2 flag, and image indices 0 to 5 show the resulting state.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing.Properties;

namespace DrabeTix.Diagnostics.Tracing.UI
{
	public class FilterControl : UserControl
	{
		private TreeView treeView;
		private System.ComponentModel.IContainer components;
		private GroupBox groupBoxFindFilter;
		private TextBox textBoxFindWhat;
		private CheckBox checkBoxMatchCase;
		private CheckBox checkBoxMatchWholeWord;
		private CheckBox checkBoxRegEx;
		private Label labelFindWhat;
		private ImageList imageList;
		private ComboBox comboBoxTraceLevel;
		private Label labelTraceLevel;
		/// <summary>
		/// The object being edited; it is replaced by the setter and changed in place by every read
		/// of the getter.
		/// </summary>
		private Filter filter;

		public FilterControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null) components.Dispose();

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterControl));
			treeView = new System.Windows.Forms.TreeView();
			imageList = new System.Windows.Forms.ImageList(components);
			groupBoxFindFilter = new System.Windows.Forms.GroupBox();
			labelFindWhat = new System.Windows.Forms.Label();
			checkBoxMatchCase = new System.Windows.Forms.CheckBox();
			textBoxFindWhat = new System.Windows.Forms.TextBox();
			checkBoxMatchWholeWord = new System.Windows.Forms.CheckBox();
			checkBoxRegEx = new System.Windows.Forms.CheckBox();
			comboBoxTraceLevel = new System.Windows.Forms.ComboBox();
			labelTraceLevel = new System.Windows.Forms.Label();
			groupBoxFindFilter.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView
			// 
			resources.ApplyResources(treeView, "treeView");
			treeView.FullRowSelect = true;
			treeView.ImageList = imageList;
			treeView.Name = "treeView";
			treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			treeView.Click += new System.EventHandler(this.treeView_Click);
			// 
			// imageList
			// 
			imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			imageList.TransparentColor = System.Drawing.Color.Transparent;
			imageList.Images.SetKeyName(0, "funnel.png");
			imageList.Images.SetKeyName(1, "funnel_dark.png");
			imageList.Images.SetKeyName(2, "");
			imageList.Images.SetKeyName(3, "");
			imageList.Images.SetKeyName(4, "");
			imageList.Images.SetKeyName(5, "");
			// 
			// groupBoxFindFilter
			// 
			resources.ApplyResources(groupBoxFindFilter, "groupBoxFindFilter");
			groupBoxFindFilter.Controls.Add(labelFindWhat);
			groupBoxFindFilter.Controls.Add(checkBoxMatchCase);
			groupBoxFindFilter.Controls.Add(textBoxFindWhat);
			groupBoxFindFilter.Controls.Add(checkBoxMatchWholeWord);
			groupBoxFindFilter.Controls.Add(checkBoxRegEx);
			groupBoxFindFilter.Name = "groupBoxFindFilter";
			groupBoxFindFilter.TabStop = false;
			// 
			// labelFindWhat
			// 
			resources.ApplyResources(labelFindWhat, "labelFindWhat");
			labelFindWhat.Name = "labelFindWhat";
			// 
			// checkBoxMatchCase
			// 
			resources.ApplyResources(checkBoxMatchCase, "checkBoxMatchCase");
			checkBoxMatchCase.Name = "checkBoxMatchCase";
			// 
			// textBoxFindWhat
			// 
			resources.ApplyResources(textBoxFindWhat, "textBoxFindWhat");
			textBoxFindWhat.Name = "textBoxFindWhat";
			// 
			// checkBoxMatchWholeWord
			// 
			resources.ApplyResources(checkBoxMatchWholeWord, "checkBoxMatchWholeWord");
			checkBoxMatchWholeWord.Name = "checkBoxMatchWholeWord";
			// 
			// checkBoxRegEx
			// 
			checkBoxRegEx.Checked = true;
			checkBoxRegEx.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(checkBoxRegEx, "checkBoxRegEx");
			checkBoxRegEx.Name = "checkBoxRegEx";
			// 
			// comboBoxTraceLevel
			// 
			resources.ApplyResources(comboBoxTraceLevel, "comboBoxTraceLevel");
			comboBoxTraceLevel.Name = "comboBoxTraceLevel";
			// 
			// labelTraceLevel
			// 
			resources.ApplyResources(labelTraceLevel, "labelTraceLevel");
			labelTraceLevel.Name = "labelTraceLevel";
			// 
			// FilterControl
			// 
			resources.ApplyResources(this, "$this");
			Controls.Add(labelTraceLevel);
			Controls.Add(comboBoxTraceLevel);
			Controls.Add(groupBoxFindFilter);
			Controls.Add(treeView);
			Name = "FilterControl";
			groupBoxFindFilter.ResumeLayout(false);
			groupBoxFindFilter.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		public Filter Filter
		{
			get
			{
				// The setter always selects a combo item, so after it has run SelectedItem holds a
				// ComboBoxLevelItem.
				filter.TraceLevel = ((ComboBoxLevelItem)comboBoxTraceLevel.SelectedItem).Level;

				foreach (TreeNode parentNode in treeView.Nodes)
				{
					// Each field's entry is reset before its checked children are added again, so
					// the includes are rebuilt from the tree on every read.
					filter[parentNode.Text].Reset();

					foreach (FilterItemTreeNode childNode in parentNode.Nodes)
					{
						// The "(All)" child is found by its leading '('. When it is checked,
						// Includes.Enabled is set false, which is the inverse of how Fill sets it.
						if (childNode.Text.Length > 0 && childNode.Text[0] == '(')
						{
							filter[parentNode.Text].Includes.Enabled = !childNode.Checked2;
						}
						else
						{
							// Only checked value nodes are added; unchecked values are left out of
							// the includes.
							if (childNode.Checked2)
							{
								filter[parentNode.Text].Includes.Add(childNode.Text);
							}
						}
					}
				}

				// A new FindFilter is built from the text box and the three check boxes on every
				// read.
				filter.FindFilter = new FindFilter(textBoxFindWhat.Text, checkBoxMatchCase.Checked, checkBoxMatchWholeWord.Checked, checkBoxRegEx.Checked);

				return filter;
			}
			set
			{
				filter = value;

				// The combo box is cleared first, so repeated sets do not duplicate items. The add
				// order fixes the indices used in the switch below: Finest is 0 and Fatal is 6.
				comboBoxTraceLevel.Items.Clear();
				comboBoxTraceLevel.Items.Add(new ComboBoxLevelItem(TraceLevel.Finest));
				comboBoxTraceLevel.Items.Add(new ComboBoxLevelItem(TraceLevel.Finer));
				comboBoxTraceLevel.Items.Add(new ComboBoxLevelItem(TraceLevel.Fine));
				comboBoxTraceLevel.Items.Add(new ComboBoxLevelItem(TraceLevel.Info));
				comboBoxTraceLevel.Items.Add(new ComboBoxLevelItem(TraceLevel.Warning));
				comboBoxTraceLevel.Items.Add(new ComboBoxLevelItem(TraceLevel.Error));
				comboBoxTraceLevel.Items.Add(new ComboBoxLevelItem(TraceLevel.Fatal));

				switch (filter.TraceLevel)
				{
					case TraceLevel.Finest:
						comboBoxTraceLevel.SelectedIndex = 0;
						break;
					case TraceLevel.Finer:
						comboBoxTraceLevel.SelectedIndex = 1;
						break;
					case TraceLevel.Fine:
						comboBoxTraceLevel.SelectedIndex = 2;
						break;
					case TraceLevel.Info:
						comboBoxTraceLevel.SelectedIndex = 3;
						break;
					case TraceLevel.Warning:
						comboBoxTraceLevel.SelectedIndex = 4;
						break;
					case TraceLevel.Error:
						comboBoxTraceLevel.SelectedIndex = 5;
						break;
					case TraceLevel.Fatal:
						comboBoxTraceLevel.SelectedIndex = 6;
						break;
					// Any level not listed here selects index 3, the Info item.
					default:
						comboBoxTraceLevel.SelectedIndex = 3;
						break;
				}

				// Fill reads the filter field, so it must run after the assignment above. The
				// order of these calls is the order of the tree's parent nodes.
				treeView.Nodes.Clear();

				Fill("Computer");
				Fill("Application");
				Fill("PID");
				Fill("ThreadId");
				Fill("EventId");
				Fill("Category");

				textBoxFindWhat.Text = filter.FindFilter.Expression;
				checkBoxMatchCase.Checked = filter.FindFilter.MatchCase;
				checkBoxMatchWholeWord.Checked = filter.FindFilter.MatchWholeWord;
				checkBoxRegEx.Checked = filter.FindFilter.RegularExpression;

				this.ActiveControl = textBoxFindWhat;
			}
		}

		private void Fill(string name)
		{
			TreeNode node = new TreeNode(name);
			// GetImageIndex tells a parent node apart from other nodes by an ICollection in Tag.
			node.Tag = (filter[name]).CurrentValues;
			node.ImageIndex = 0;
			treeView.Nodes.Add(node);

			FilterItemTreeNode childNode = new FilterItemTreeNode("(All)");
			// "(All)" starts checked when the field's includes are disabled.
			childNode.Checked2 = !(filter[name]).Includes.Enabled;
			node.Nodes.Add(childNode);
			// The image is set after Add because GetImageIndex reads Parent.Nodes[0], and Parent
			// is not set before the node is added.
			childNode.ImageIndex = childNode.SelectedImageIndex = GetImageIndex(childNode);

			foreach (string childNodeName in (filter[name]).CurrentValues)
			{
				childNode = new FilterItemTreeNode(childNodeName);
				childNode.Checked2 = (filter[name]).Includes.Contains(childNodeName);
				node.Nodes.Add(childNode);
				childNode.ImageIndex = childNode.SelectedImageIndex = GetImageIndex(childNode);
			}

			// The parent's image is set last because GetImageIndex reads its first child, which
			// must already exist.
			node.ImageIndex = node.SelectedImageIndex = GetImageIndex(node);
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			FilterItemTreeNode selectedNode = e.Node as FilterItemTreeNode;

			if (selectedNode != null)
			{
				// The first child of every parent is the "(All)" node added by Fill.
				FilterItemTreeNode firstNode = selectedNode.Parent.Nodes[0] as FilterItemTreeNode;

				if (selectedNode != firstNode)
				{
					// While "(All)" is checked, selecting a value node changes nothing.
					if (firstNode.Checked2)
					{
						return;
					}

					selectedNode.Checked2 = !selectedNode.Checked2;
					selectedNode.SelectedImageIndex = selectedNode.ImageIndex = selectedNode.Checked2 ? 2 : 3;
				}
				else
				{
					selectedNode.Checked2 = !selectedNode.Checked2;
					selectedNode.SelectedImageIndex = selectedNode.ImageIndex = selectedNode.Checked2 ? 2 : 3;
					
					// Toggling "(All)" only repaints the value nodes and keeps their own Checked2
					// flags. They show 4 or 5 while "(All)" is checked and 2 or 3 otherwise, so
					// unchecking "(All)" restores the earlier choices.
					foreach (FilterItemTreeNode node in selectedNode.Parent.Nodes)
					{
						if (node != firstNode)
						{
							if (selectedNode.Checked2)
							{
								node.SelectedImageIndex = node.ImageIndex = node.Checked2 ? 4 : 5;
							}
							else
							{
								node.SelectedImageIndex = node.ImageIndex = node.Checked2 ? 2 : 3;
							}
						}
					}
				}
				// The parent shows image 0 when its "(All)" is checked and image 1 otherwise.
				selectedNode.Parent.SelectedImageIndex = selectedNode.Parent.ImageIndex = firstNode.Checked2 ? 0 : 1;
			}
		}

		/// <summary>
		/// Example: a checked value node under a checked "(All)" returns 4, and an unchecked one
		/// under an unchecked "(All)" returns 3. Any node that is neither a FilterItemTreeNode nor
		/// a parent with an ICollection Tag returns 0.
		/// </summary>
		private int GetImageIndex(TreeNode node)
		{
			FilterItemTreeNode filterItemTreeNode = node as FilterItemTreeNode;
			if (filterItemTreeNode != null)
			{
				FilterItemTreeNode firstNode = filterItemTreeNode.Parent.Nodes[0] as FilterItemTreeNode;

				if (filterItemTreeNode == firstNode)
				{
					return filterItemTreeNode.Checked2 ? 2 : 3;
				}

				return (firstNode.Checked2)
					? (filterItemTreeNode.Checked2 ? 4 : 5)
					: (filterItemTreeNode.Checked2 ? 2 : 3);
			}

			if (node.Tag is ICollection)
			{
				return ((FilterItemTreeNode)node.Nodes[0]).Checked2 ? 0 : 1;
			}

			return 0;
		}

		private void treeView_Click(object sender, System.EventArgs e)
		{
			// Clearing the selection lets a later click on the same node select it again and raise
			// AfterSelect, which toggles it once more.
			treeView.SelectedNode = null;
		}
	}

	class FilterItemTreeNode : TreeNode
	{
		private bool isChecked;

		public FilterItemTreeNode(string text)
			: base(text)
		{
		}

		/// <summary>
		/// Holds the include state of a filter node separately from TreeNode.Checked.
		/// </summary>
		public bool Checked2
		{
			get { return isChecked; }
			set { isChecked = value; }
		}
	}

	class ComboBoxLevelItem
	{
		private TraceLevel level;

		public ComboBoxLevelItem(TraceLevel level)
		{
			this.level = level;
		}

		public TraceLevel Level
		{
			get { return level; }
		}

		/// <summary>
		/// The text shown in the combo box comes from resources. A level not listed here shows an
		/// empty string.
		/// </summary>
		public override string ToString()
		{
			switch (level)
			{
				case TraceLevel.Finest:
					return Resources.DisplayLevelDebugFinest;
				case TraceLevel.Finer:
					return Resources.DisplayLevelDebugFiner;
				case TraceLevel.Fine:
					return Resources.DisplayLevelDebugFine;
				case TraceLevel.Info:
					return Resources.DisplayLevelInformation;
				case TraceLevel.Warning:
					return Resources.DisplayLevelWarning;
				case TraceLevel.Error:
					return Resources.DisplayLevelError;
				case TraceLevel.Fatal:
					return Resources.DisplayLevelFatalError;
			}
			return string.Empty;
		}
	}
}
