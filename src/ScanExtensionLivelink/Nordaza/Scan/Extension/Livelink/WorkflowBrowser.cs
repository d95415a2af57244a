/*
 * Modal tree dialog for choosing a workflow. The constructor loads the top-level items, then walks
 * inputPath level by level, selecting each node whose text matches the folder name and loading its
 * children. Deeper levels load when a node is expanded, and Select is enabled only on workflow
 * items. Confirming stores the chosen item plus its path from the root as a list of LivelinkFolder
 * entries.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Zusammenfassung für WorkflowBrowser.
	/// </summary>
	public class WorkflowBrowser : Form
	{
		private ContextMenu contextMenuFields;
		private TreeView treeViewFolders;
		private Button buttonSelect;
		private Button buttonCancel;
		private Label label1;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private Item m_SelectedWorkflowItem;
		private System.Collections.ArrayList m_SelectedWorkflow;
		/// <summary>
		/// Static, so the type pairs filled by InitializeFormsImageList are shared by every browser
		/// instance.
		/// </summary>
		private static STypePair [] g_TypePairsForWorkflowBrowsing;

        private ILapiSession m_Session = null;

		public WorkflowBrowser(ILapiSession session, System.Collections.ArrayList inputPath)
		{
			InitializeComponent();
            this.Icon = Nordaza.Scan.App.Icons.App;

			m_Session = session;

			ImageList imageListBrowser = null;
			ObjectTypeInfo.InitializeFormsImageList(ObjectTypeInfo.EBrowserType.Workflow, ref g_TypePairsForWorkflowBrowsing, ref imageListBrowser);
			this.treeViewFolders.ImageList = imageListBrowser;
			this.treeViewFolders.ImageIndex = 0;
			this.treeViewFolders.SelectedImageIndex = 0;

			// Ordnerkinder laden
			this.Cursor = Cursors.WaitCursor;
			// If the top level fails to load, construction is aborted with a plain Exception.
			if (LivelinkEnumerator.EnumerateItems(m_Session, treeViewFolders.Nodes, g_TypePairsForWorkflowBrowsing, EMode.One, false) == false)
			{
				throw new Exception();
			}
			this.Cursor = Cursors.Default;

			// Select folder given in input path
			TreeNodeCollection nodes = treeViewFolders.Nodes;
			// A path element with no matching name leaves the level unchanged, so the next element
			// is searched among the same nodes. Each element is cast to LivelinkFolder, and the
			// name comparison needs that cast to succeed.
			for (int i = 0; i < inputPath.Count; i++)
			{
				LivelinkFolder folder = inputPath[i] as LivelinkFolder;
				foreach (TreeNode node in nodes)
				{
					if (node.Text == folder.Name)
					{
						treeViewFolders.SelectedNode = node;
						// Children are loaded only when the matched node already has a first
						// child.
						if (node.FirstNode != null)
						{
							if (LivelinkEnumerator.EnumerateItems(m_Session, node, g_TypePairsForWorkflowBrowsing, false) == false)
							{
								throw new Exception();
							}
						}
						nodes = node.Nodes;
						break;
					}
				}
			}

            Nordaza.Clients.CommonLibrary.WindowsXPControl.SetXPLook(this.Controls);
       }

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowBrowser));
			this.treeViewFolders = new System.Windows.Forms.TreeView();
			this.contextMenuFields = new System.Windows.Forms.ContextMenu();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// treeViewFolders
			// 
			resources.ApplyResources(this.treeViewFolders, "treeViewFolders");
			this.treeViewFolders.HideSelection = false;
			this.treeViewFolders.ItemHeight = 16;
			this.treeViewFolders.Name = "treeViewFolders";
			this.treeViewFolders.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewFolders_BeforeExpand);
			this.treeViewFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFolders_AfterSelect);
			this.treeViewFolders.DoubleClick += new System.EventHandler(this.treeViewFolders_DoubleClick);
			// 
			// buttonSelect
			// 
			resources.ApplyResources(this.buttonSelect, "buttonSelect");
			this.buttonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// WorkflowBrowser
			// 
			this.AcceptButton = this.buttonSelect;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.treeViewFolders);
			this.MinimizeBox = false;
			this.Name = "WorkflowBrowser";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonSelect_Click(object sender, System.EventArgs e)
		{
			TreeNode node = this.treeViewFolders.SelectedNode;
			if (node == null)
				return;

			m_SelectedWorkflowItem = treeViewFolders.SelectedNode.Tag as Item;
			m_SelectedWorkflow = new System.Collections.ArrayList();

			// Walks from the selected node up to the root, inserting at index 0, so the list runs
			// root first: root A, folder B and workflow W give [A, B, W]. The dialog then closes
			// through buttonSelect's OK DialogResult.
			do
			{
				m_SelectedWorkflow.Insert(0, new LivelinkFolder(node.Text, false, (node.Tag as Item).Id, (node.Tag as Item).VolumeId, (int)(node.Tag as Item).Type));
				node = node.Parent;
			}
			while (node != null);
		}

		public System.Collections.ArrayList SelectedWorkflow
		{
			get { return m_SelectedWorkflow; }
		}

		public Item SelectedWorkflowItem
		{
			get { return m_SelectedWorkflowItem; }
		}

		private void treeViewFolders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Relies on the selected node's Tag being an Item; only workflow items enable Select.
			buttonSelect.Enabled = treeViewFolders.SelectedNode != null && (treeViewFolders.SelectedNode.Tag as Item).Type == EObjectType.Workflow;
		}

		private void treeViewFolders_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Children are loaded only when the first child's Item is not Checked, so the
			// expanding node must already have a first child.
			if (!(e.Node.FirstNode.Tag as Item).Checked)
			{
				Cursor saveCursor = this.Cursor;
				this.Cursor = Cursors.WaitCursor;
				try
				{
					LivelinkEnumerator.EnumerateItems(m_Session, e.Node, g_TypePairsForWorkflowBrowsing, false);
				}
				finally
				{
					this.Cursor = saveCursor;
				}
			}
		}

		private void treeViewFolders_DoubleClick(object sender, System.EventArgs e)
		{
			// A double-click acts as Select only while the button is enabled; it then closes the
			// dialog by setting OK and hiding the form.
			if (buttonSelect.Enabled)
			{
				buttonSelect_Click(sender, e);
				this.DialogResult = DialogResult.OK;
				this.Hide();
			}
		}
	}
}
