/*
 * Lists the sequences of a Normalization in a ListView whose item Tags hold the NormSequence
 * objects, and edits the selected sequence in the embedded NormSequenceControl. A selection change
 * loads that sequence into the editor, refreshes the remove commands and raises
 * SelectedSequenceChanged. New sequences are created directly, created from the first configured
 * type when filtering is on, or imported from NormControl.NormSamples. Removal is refused for any
 * sequence that a task still references. Init sets Normalization before SelectedSequence because
 * selection searches the items that the Normalization setter builds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Norm.Design {

	public class NormSequencesControl : System.Windows.Forms.UserControl {
		/// <summary>
		/// Raised after every selection change with null event data, so handlers must not read e.
		/// </summary>
		public event EventHandler<System.EventArgs> SelectedSequenceChanged;

		#region Private fields
		/// <summary>
		/// Starts with an empty Normalization so the list and the editor have something to bind to
		/// before Init.
		/// </summary>
		private Normalization norm = new Normalization();
		/// <summary>
		/// With an empty type array, new sequences are always plain NormSequence objects. Filtered
		/// is true only while types are set and the Filtered menu item is checked.
		/// </summary>
		private System.Type[] normSequenceTypes = new System.Type[0];
		private bool filtered;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddSequence;
		private System.Windows.Forms.ToolStripButton toolStripButtonRemoveSequence;
		private System.Windows.Forms.ListView listViewSequences;
		private System.Windows.Forms.ColumnHeader columnHeaderSequences;
		private System.Windows.Forms.ImageList imageListToolbar;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem newSequenceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeSequenceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newPredefinedSequenceMenuItem;
		private NormSequenceControl normSequenceControl;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem filteredToolStripMenuItem;
		#endregion

		public NormSequencesControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Prevent horizontal scrollbar.
			columnHeaderSequences.Width = -1;

			// Nothing is selected yet, so this call disables both remove commands.
			UpdateMenues();
		}

		public void Init(Normalization norm, NormSequence selectedSequence) {
			this.Normalization = norm;
			this.SelectedSequence = selectedSequence;
		}

		[Browsable(false), ReadOnly(true)]
		public Normalization Normalization {
			get { return norm; }
			// Hands the normalization to the editor and rebuilds one list item per sequence, in
			// the order of Sequences.
			set {
				norm = value;
				this.normSequenceControl.Normalization = norm;
				this.listViewSequences.Items.Clear();
				foreach (NormSequence normSequence in this.norm.Sequences) {
					CreateAndAddNormSequenceListViewItem(normSequence);
				}
			}
		}

		[Browsable(false), ReadOnly(true)]
		public NormSequence SelectedSequence {
			// Returns the first selected item's sequence, or null when nothing is selected.
			get {
				if (this.listViewSequences.SelectedItems.Count == 0)
					return null;
				return (NormSequence)this.listViewSequences.SelectedItems[0].Tag;
			}
			set {
				// Matches by reference. A null value or a sequence not in the list selects
				// nothing, and items that are already selected stay selected.
				foreach (ListViewItem item in this.listViewSequences.Items) {
					if (value == (NormSequence)item.Tag) {
						item.Selected = true;
					}
				}
			}
		}

		public Type[] NormSequenceTypes {
			get { return this.normSequenceTypes; }
			// Expects a non-null array. An empty array disables and unchecks the Filtered menu
			// item; otherwise the item is enabled and checked, which turns filtering on.
			set { 				
				normSequenceTypes = value;
				if (normSequenceTypes.Length == 0) {
					filtered = false;
					filteredToolStripMenuItem.Enabled = false;
					filteredToolStripMenuItem.Checked = false;
				}
				else {
					filtered = true;
					filteredToolStripMenuItem.Enabled = true;
					filteredToolStripMenuItem.Checked = true;
				}

			}
		}

		#region NormSequence MenuItems
		private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
			// The submenu is rebuilt at each opening so it reflects the current
			// NormControl.NormSamples.
			newPredefinedSequenceMenuItem.DropDown = GetNewPredefinedSequenceMenu();
		}
		
		private ContextMenuStrip GetNewPredefinedSequenceMenu() {
			// Adds one item per sample sequence, labeled with its name; the click handler later
			// looks the sample up by that label. The menu is empty when NormSamples is null.
			ContextMenuStrip menu = new ContextMenuStrip();

			if (NormControl.NormSamples != null) {
				foreach (NormSequence normSequence in NormControl.NormSamples.Sequences) {
					ToolStripMenuItem item = new ToolStripMenuItem();
					item.Text = normSequence.Name;
					item.Click += new EventHandler(newPredefinedSequenceMenuItem_Clicked);
					menu.Items.Add(item);
				}
			}
			return menu;
		}


		#endregion

		private void newSequenceToolStripMenuItem_Click(object sender, System.EventArgs e) {
			NormSequence newNormSequence = null;
			if (normSequenceTypes.Length == 0 || !filtered) {
				newNormSequence = new NormSequence(norm);
				norm.Sequences.Add(newNormSequence);
			}
			else {
				// E.g. with types {T} and the filter checked, Activator calls T's constructor that
				// takes the Normalization, so each listed type needs one.
				Type dataAccessType = normSequenceTypes[0];
				newNormSequence = (NormSequence)Activator.CreateInstance(dataAccessType, new object[] { norm });
				this.norm.Sequences.Add(newNormSequence);
			}

			// Clearing the selection and then selecting the new item fires SelectedIndexChanged,
			// which loads the new sequence into the editor.
			ListViewItem listViewItem = this.CreateAndAddNormSequenceListViewItem(newNormSequence);
			this.listViewSequences.SelectedItems.Clear();
			listViewItem.Selected = true;
		}

		private void toolStripButtonNewFromTemplate_Click(object sender, System.EventArgs e) {
			// Converts the screen mouse position to control coordinates so the menu pops up at the
			// cursor.
			GetNewPredefinedSequenceMenu().Show(this, PointToClient(Control.MousePosition));
		}

		private void newPredefinedSequenceMenuItem_Clicked(object sender, EventArgs args) {
			// Relies on the menu item's text being a sample sequence name, as set by
			// GetNewPredefinedSequenceMenu.
			string newSequenceName = ((ToolStripMenuItem)sender).Text;
			NormSequence newNormSequence = norm.ImportSequence(NormControl.NormSamples.Sequences[newSequenceName], false);

			ListViewItem listViewItem = this.CreateAndAddNormSequenceListViewItem(newNormSequence);
			this.listViewSequences.SelectedItems.Clear();
			listViewItem.Selected = true;
		}

		private void removeSequenceToolStripMenuItem_Click(object sender, System.EventArgs e) {
			if (this.listViewSequences.SelectedItems.Count == 0)
				return;
			foreach (ListViewItem listViewItem in this.listViewSequences.SelectedItems) {
				NormSequence normSequence = (NormSequence)listViewItem.Tag;
				bool canRemove = true;
				// Scans every task of every module for a reference. The break ends only the
				// current module's task loop, so later modules are still checked.
				foreach (NormModule module in norm.Modules) {
					foreach (NormTask task in module.Tasks) {
						if (task.Sequence == normSequence) {
							MessageBox.Show(String.Format("Cannot remove sequence '{0}' because it is referenced in task '{1}' in module '{2}'.", normSequence.Name, task.Name, module.Name), "Remove Sequence",
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
							canRemove = false;
							break;
						}
					}
				}
				// An unreferenced sequence is removed from both the Normalization and the list.
				if (canRemove) {
					this.Normalization.Sequences.Remove(normSequence);
					this.listViewSequences.Items.Remove(listViewItem);
				}
			}
		}

		private void toolStripButtonAddSequence_Click(object sender, System.EventArgs e) {
			ContextMenuStrip menu = new ContextMenuStrip();
			// Mirrors the two context-menu entries, reusing their text, image and tooltip, in a
			// popup shown at the cursor.
			ToolStripMenuItem item = new ToolStripMenuItem(newSequenceToolStripMenuItem.Text, newSequenceToolStripMenuItem.Image, new EventHandler(newSequenceToolStripMenuItem_Click));
			item.ToolTipText = newSequenceToolStripMenuItem.ToolTipText;
			menu.Items.Add(item);

			item = new ToolStripMenuItem(newPredefinedSequenceMenuItem.Text, newPredefinedSequenceMenuItem.Image);
			item.ToolTipText = newPredefinedSequenceMenuItem.ToolTipText;
			item.DropDown = GetNewPredefinedSequenceMenu();
			// Disabled when there are no samples or no sample sequences, since the submenu would
			// be empty.
			item.Enabled = NormControl.NormSamples != null && NormControl.NormSamples.Sequences.Count > 0;
			menu.Items.Add(item);

			menu.Show(this, PointToClient(Control.MousePosition));
		}

		private void listViewSequences_SelectedIndexChanged(object sender, System.EventArgs e) {
			UpdateMenues();
			// With no selection the editor is cleared and disabled; otherwise it shows the first
			// selected sequence.
			if (listViewSequences.SelectedItems.Count == 0) {
				normSequenceControl.Sequence = null;
				normSequenceControl.Enabled = false;
			}
			else {
				NormSequence normSequence = (NormSequence)listViewSequences.SelectedItems[0].Tag;
				normSequenceControl.Sequence = normSequence;
				normSequenceControl.Enabled = true;
			}
			if (this.SelectedSequenceChanged != null)
				this.SelectedSequenceChanged(this, null);
		}

		private ListViewItem CreateAndAddNormSequenceListViewItem(NormSequence sequence) {
			ListViewItem item = new ListViewItem();
			// Tag is set before the refresh because RefreshTaskListViewItem reads the sequence
			// from it.
			item.Tag = sequence;
			this.listViewSequences.Items.Add(item);
			RefreshTaskListViewItem(item);
			return item;
		}

		private void RefreshTaskListViewItem(ListViewItem listViewItem) {
			NormSequence normSequence = (NormSequence)listViewItem.Tag;
			listViewItem.Text = normSequence.Name;
			listViewItem.ImageIndex = 0;
			// Resizing the column to its content after each text change keeps the widest name
			// fully visible.
			this.listViewSequences.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		private void UpdateMenues() {
			// The remove commands are enabled only while at least one sequence is selected.
			bool selected = (this.listViewSequences.SelectedItems.Count > 0);
			this.removeSequenceToolStripMenuItem.Enabled = selected;
			this.toolStripButtonRemoveSequence.Enabled = selected;
		}

		private void normSequenceControl_SequenceRenamed(object sender, SequenceEventArgs e) {
			// Updates the renamed sequence's text. Refreshing every item also resets all texts
			// from their Tags and resizes the column once per item.
			foreach (ListViewItem item in this.listViewSequences.Items) {
				NormSequence itemSequence = (NormSequence)item.Tag;
				if (itemSequence == e.Sequence) {
					item.Text = e.Sequence.Name;
				}
				RefreshTaskListViewItem(item);
			}
		}

		private void filteredToolStripMenuItem_CheckedChanged(object sender, System.EventArgs e) {
			// CheckOnClick toggles the menu item, and this handler keeps the field in step with
			// it.
			this.filtered = this.filteredToolStripMenuItem.Checked;
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormSequencesControl));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.listViewSequences = new System.Windows.Forms.ListView();
			this.columnHeaderSequences = new System.Windows.Forms.ColumnHeader();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.newSequenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newPredefinedSequenceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeSequenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.filteredToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAddSequence = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRemoveSequence = new System.Windows.Forms.ToolStripButton();
			this.normSequenceControl = new NormSequenceControl();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.listViewSequences);
			this.splitContainer1.Panel1.Controls.Add(this.toolStrip1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.normSequenceControl);
			// 
			// listViewSequences
			// 
			this.listViewSequences.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderSequences});
			this.listViewSequences.ContextMenuStrip = this.contextMenuStrip;
			resources.ApplyResources(this.listViewSequences, "listViewSequences");
			this.listViewSequences.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewSequences.HideSelection = false;
			this.listViewSequences.LargeImageList = this.imageListToolbar;
			this.listViewSequences.Name = "listViewSequences";
			this.listViewSequences.SmallImageList = this.imageListToolbar;
			this.listViewSequences.UseCompatibleStateImageBehavior = false;
			this.listViewSequences.View = System.Windows.Forms.View.Details;
			this.listViewSequences.SelectedIndexChanged += new System.EventHandler(this.listViewSequences_SelectedIndexChanged);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.newSequenceToolStripMenuItem,
				this.newPredefinedSequenceMenuItem,
				this.removeSequenceToolStripMenuItem,
				this.toolStripMenuItem1,
				this.filteredToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
			// 
			// newSequenceToolStripMenuItem
			// 
			this.newSequenceToolStripMenuItem.Name = "newSequenceToolStripMenuItem";
			resources.ApplyResources(this.newSequenceToolStripMenuItem, "newSequenceToolStripMenuItem");
			this.newSequenceToolStripMenuItem.Click += new System.EventHandler(this.newSequenceToolStripMenuItem_Click);
			// 
			// newPredefinedSequenceMenuItem
			// 
			this.newPredefinedSequenceMenuItem.Name = "newPredefinedSequenceMenuItem";
			resources.ApplyResources(this.newPredefinedSequenceMenuItem, "newPredefinedSequenceMenuItem");
			// 
			// removeSequenceToolStripMenuItem
			// 
			this.removeSequenceToolStripMenuItem.Name = "removeSequenceToolStripMenuItem";
			resources.ApplyResources(this.removeSequenceToolStripMenuItem, "removeSequenceToolStripMenuItem");
			this.removeSequenceToolStripMenuItem.Click += new System.EventHandler(this.removeSequenceToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// filteredToolStripMenuItem
			// 
			this.filteredToolStripMenuItem.CheckOnClick = true;
			resources.ApplyResources(this.filteredToolStripMenuItem, "filteredToolStripMenuItem");
			this.filteredToolStripMenuItem.Name = "filteredToolStripMenuItem";
			this.filteredToolStripMenuItem.CheckedChanged += new System.EventHandler(this.filteredToolStripMenuItem_CheckedChanged);
			// 
			// imageListToolbar
			// 
			this.imageListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
			this.imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListToolbar.Images.SetKeyName(0, "gear.png");
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripButtonAddSequence,
				this.toolStripButtonRemoveSequence});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// toolStripButtonAddSequence
			// 
			this.toolStripButtonAddSequence.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAddSequence, "toolStripButtonAddSequence");
			this.toolStripButtonAddSequence.Name = "toolStripButtonAddSequence";
			this.toolStripButtonAddSequence.Click += new System.EventHandler(this.toolStripButtonAddSequence_Click);
			// 
			// toolStripButtonRemoveSequence
			// 
			this.toolStripButtonRemoveSequence.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonRemoveSequence, "toolStripButtonRemoveSequence");
			this.toolStripButtonRemoveSequence.Name = "toolStripButtonRemoveSequence";
			this.toolStripButtonRemoveSequence.Click += new System.EventHandler(this.removeSequenceToolStripMenuItem_Click);
			// 
			// normSequenceControl
			// 
			resources.ApplyResources(this.normSequenceControl, "normSequenceControl");
			this.normSequenceControl.Name = "normSequenceControl";
			this.normSequenceControl.SequenceRenamed += new System.EventHandler<SequenceEventArgs>(this.normSequenceControl_SequenceRenamed);
			// 
			// NormSequencesControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "NormSequencesControl";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.contextMenuStrip.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
