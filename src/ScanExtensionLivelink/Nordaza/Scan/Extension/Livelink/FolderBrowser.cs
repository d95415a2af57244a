/*
 * Shows a modal dialog for picking a Livelink folder from a tree that is loaded level by level,
 * and returns the pick as a list of LivelinkFolder entries ordered from root to leaf.
 * SelectFolder, or the parameterised constructor, runs InitFolderBrowser. It loads the workspace
 * root, then walks the preselected path by matching node text one level at a time. BeforeExpand
 * loads a node's children unless its first child's Item is marked Checked, and AfterSelect enables
 * or disables the buttons by node depth and type. Enumeration uses the session passed at init,
 * while folder creation and deletion go through SessionManager.Session.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// select a livelink folder
	/// </summary>
	[ComVisible(true), Guid("AA80F680-BD08-4401-85C2-69A3B277C12D")]
	public class FolderBrowser : System.Windows.Forms.Form, IFolderBrowser
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ContextMenu contextMenuFields;
		private System.Windows.Forms.TreeView treeViewFolders;
		private System.Windows.Forms.Button buttonSelect;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Built by buttonSelect_Click with index 0 as the root, and returned by SelectFolder and
		/// SelectedPath; it stays null until a selection has been made.
		/// </summary>
		private System.Collections.ArrayList m_SelectedPath;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonSearch;

		/// <summary>
		/// Static, so it is shared by every instance; InitFolderBrowser fills it by ref, and it
		/// then acts as the type filter for each child enumeration and for the search form.
		/// </summary>
		private static STypePair[] g_TypePairsForFolderBrowsing;


		#region IFolderBrowser Members
		/// <summary>
		/// select a livelink folder
		/// </summary>
		/// <param name="session">the current livelink session</param>
		/// <param name="inputPath">the preselected livelink folder</param>
		/// <param name="DPConfig">if true display the data provider folder per default</param>
		/// <returns></returns>
		public ArrayList SelectFolder(ILapiSession session, ArrayList inputPath, bool DPConfig)
		{

			// Controls are built and the tree is loaded before the dialog is shown; the dialog
			// result alone decides between returning the path and returning null.
			InitFolderBrowser(session, inputPath, DPConfig);
			if (ShowDialog(SessionManager.Instance.Parent) == DialogResult.OK)
			{
				return SelectedPath;
			}
			else return null;
		}

		#endregion
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private ILapiSession m_Session = null;
		/// <summary>
		/// Passed to every later enumeration, so levels loaded on demand follow the same data
		/// provider setting as the first load.
		/// </summary>
		private bool m_bDPConfig=false;

		/// <summary>
		/// initialize folder browser
		/// </summary>
		public FolderBrowser()
		{}

		/// <summary>
		/// initialize the folder browser 
		/// </summary>
		/// <param name="session">the current livelink session</param>
		/// <param name="inputPath">the preselected folder</param>
		/// <param name="DPConfig">if true then display the data providers folder per default</param>
		public FolderBrowser(ILapiSession session, ArrayList inputPath, bool DPConfig)
		{
			InitFolderBrowser(session, inputPath, DPConfig);
		}

		private void InitFolderBrowser(ILapiSession session, ArrayList inputPath, bool DPConfig)
		{

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
            Icon = Nordaza.Scan.App.Icons.App;

			m_Session = session;
			m_bDPConfig=DPConfig;
            // the search button is only available for REST sessions
            buttonSearch.Visible = (session is Nordaza.Scan.Extension.Livelink.Rest.RestSessionImpl) ? true : false;

			// The image list and the type pairs come from one call; image 0 is the default for
			// nodes without their own index.
			ImageList tmpImageList=null;
			ObjectTypeInfo.InitializeFormsImageList(ObjectTypeInfo.EBrowserType.Folder,
													ref g_TypePairsForFolderBrowsing, ref tmpImageList);
			treeViewFolders.ImageList = tmpImageList;
			treeViewFolders.ImageIndex=0;
			treeViewFolders.SelectedImageIndex=0;

			// The previous cursor is restored in the finally block even when enumeration throws.
			System.Windows.Forms.Cursor current=this.Cursor;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				// enumarate the root of the workspace only
				if( ! LivelinkEnumerator.EnumerateItems( m_Session, treeViewFolders.Nodes,
					new STypePair[]{ new STypePair( EObjectType.Folder, 0 ) }, EMode.One,DPConfig ) )
				{
					// this is a problem 
					System.Diagnostics.Trace.WriteLine("Failure during enumeration of items. Continue anyway.","4.LOGSEV");
				}
				
				// go recursively into folders and to the preselected folder if one exists
				

				System.Windows.Forms.TreeNodeCollection currentNodes = treeViewFolders.Nodes;
				// For each path entry, the first node at the current level whose Text equals the
				// entry's Name is selected and becomes the next level. If no node matches, the
				// level is kept, so with path [A, B] and no A, B is looked for among the root
				// nodes. An empty list leaves only the root level loaded.
				for (int i =0; i < inputPath.Count; i++)
				{
					// Every entry must be a LivelinkFolder; any other entry gives null here and
					// the Name access below throws.
					LivelinkFolder currentFolder = inputPath[i] as LivelinkFolder;

					foreach (System.Windows.Forms.TreeNode node in currentNodes)
					{
						if ( node.Text==currentFolder.Name)
						{
							treeViewFolders.SelectedNode = node;
							// Only nodes that already have a child are enumerated. This is done
							// without checking the Checked flag, unlike BeforeExpand.
							if (node.FirstNode !=null)
							{
								if (!LivelinkEnumerator.EnumerateItems(m_Session, node, g_TypePairsForFolderBrowsing,DPConfig ) )
								{
									// this is a problem 
									System.Diagnostics.Trace.WriteLine("Failure during enumeration of items. Continue anyway.","4.LOGSEV");
								}
							}
							currentNodes = node.Nodes;
							break;
						}
					}
				}

			}
			finally
			{
				this.Cursor = current;
			}
            WindowsXPControl.SetXPLook(this.Controls);
		}
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderBrowser));
            this.treeViewFolders = new System.Windows.Forms.TreeView();
            this.contextMenuFields = new System.Windows.Forms.ContextMenu();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonSearch = new System.Windows.Forms.Button();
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
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonSearch
            // 
            resources.ApplyResources(this.buttonSearch, "buttonSearch");
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // FolderBrowser
            // 
            this.AcceptButton = this.buttonSelect;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.treeViewFolders);
            this.MinimizeBox = false;
            this.Name = "FolderBrowser";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FolderBrowser_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
		#region Event handling
		/// <summary>
		/// set new selected folder
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonSelect_Click(object sender, System.EventArgs e)
		{
			// Walks from the selected node up to the root, inserting each entry at the front. For
			// example, Root\A\B gives [Root, A, B]. Every node's Tag must be an Item.
			System.Windows.Forms.TreeNode currentNode=treeViewFolders.SelectedNode;

			// With no selection, m_SelectedPath keeps its previous value. The button's
			// DialogResult of OK still closes the dialog.
			if (currentNode==null) return;

			m_SelectedPath= new ArrayList();
			do 
			{	
				// we are using only one item to design the path -> LivelinkFolder
				m_SelectedPath.Insert(0, new LivelinkFolder(currentNode.Text,
					false,
					(currentNode.Tag as Item).Id,
					(currentNode.Tag as Item).VolumeId,
					(int)(currentNode.Tag as Item).Type));
				currentNode=currentNode.Parent;
			} while (currentNode!=null);
		}
		/// <summary>
		/// the last selected path
		/// </summary>
		public ArrayList SelectedPath
		{
			get{return m_SelectedPath;}
		}
		/// <summary>
		/// react on selection change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeViewFolders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{			
			//root-location can not be used 
			if (treeViewFolders.SelectedNode.Text== treeViewFolders.SelectedNode.FullPath )
			{
				buttonAdd.Enabled=buttonSelect.Enabled=(treeViewFolders.SelectedNode!=null);
				buttonRemove.Enabled=false;

				// select category root is not allowed
				ILapiObjectInfo RootCategoriesObjInfo=m_Session.AccessWS(EWorkspaceType.Category);
				// The category workspace root is matched by name against the node's full path, and
				// both add and select are disabled for it.
				if ( RootCategoriesObjInfo.name == treeViewFolders.SelectedNode.FullPath )
				{
					buttonAdd.Enabled=buttonSelect.Enabled=false;
				}
			}
			else
			{
				// Deeper nodes enable all three buttons; select is then switched off for the two
				// arbitrary-only types.
				buttonRemove.Enabled=buttonAdd.Enabled=buttonSelect.Enabled=(treeViewFolders.SelectedNode!=null);

				Item selectedItem= treeViewFolders.SelectedNode.Tag as Item;
				if (selectedItem == null) return;

				// select only volumes, categories and records cat
				if ( selectedItem.Type == EObjectType.ArbitraryAssociatedVolumeOnly
				     || selectedItem.Type == EObjectType.ArbitraryContainerOnly )
				{
					buttonSelect.Enabled=false;
				}
			}	

		}

		/// <summary>
		/// enumerate the child nodes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeViewFolders_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{			
			// A false Checked flag on the first child means this level has not been loaded yet.
			// Every expandable node must therefore have a first child whose Tag is an Item.
			if ( !((e.Node.FirstNode.Tag as Item).Checked) )
			{
				System.Windows.Forms.Cursor current=this.Cursor;
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				try
				{

					LivelinkEnumerator.EnumerateItems( m_Session, e.Node,g_TypePairsForFolderBrowsing,m_bDPConfig );
				}
				finally
				{
					this.Cursor = current;
				}
			}
		}

		/// <summary>
		/// double click fires selection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeViewFolders_DoubleClick(object sender, System.EventArgs e)
		{
			// Only leaf nodes with select enabled react to a double-click. Setting DialogResult
			// ends the modal loop, so ShowDialog returns OK with the path just built.
			if ( (buttonSelect.Enabled) && (treeViewFolders.SelectedNode.FirstNode == null) )
			{
				buttonSelect_Click(sender, e);
				this.DialogResult = DialogResult.OK;
				this.Hide();
			}
		}

		#endregion

		private void FolderBrowser_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Asks for a name, creates the folder under the selected item's node, then refreshes the
		/// tree in one of three ways. If the children are still unloaded, the level is enumerated
		/// and the new folder is selected by name. If the dls flag is set, the folder is selected
		/// by name among the existing children. Otherwise a local node is added.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			NewFolderForm newFolder=new NewFolderForm();
			ILapiObjectInfo createdFolderInfo=null;

			if (newFolder.ShowDialog(this)==DialogResult.OK)
			{
				System.Windows.Forms.Cursor currentCursor=this.Cursor;
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				try
				{	try
					{

						Item parent=treeViewFolders.SelectedNode.Tag as Item;

						bool dls=false;
                        createdFolderInfo=
							LapiSessionHelper.CreateObject(SessionManager.Session, parent.Node, EObjectType.Folder, newFolder.FolderName, out dls);

						// we have to enumerate to see the new folder in tree
						if ( (treeViewFolders.SelectedNode.FirstNode!=null) && !((treeViewFolders.SelectedNode.FirstNode.Tag as Item).Checked) )
						{
							// re-enumerate tree  to see the new folder
							LivelinkEnumerator.EnumerateItems(m_Session, treeViewFolders.SelectedNode,g_TypePairsForFolderBrowsing,m_bDPConfig);
							
							// select new node in order to search and select it for insertion in the path
							SelectNode(newFolder.FolderName);
						}
						else
						{
							if (dls)
							{
								// re-enumeration automatically done in the DLS case
								SelectNode(newFolder.FolderName);
							}
							else
							{
								// add new node to idle list box and wait for hierarchy change to validate it
								TreeNode newNode= treeViewFolders.SelectedNode.Nodes.Add(newFolder.FolderName);
								// The Item is built from the info returned by the creation call.
								// Marking it Checked means that, if it is the parent's first
								// child, expanding the parent does not enumerate again.
								newNode.Tag= new Item(newFolder.FolderName,createdFolderInfo.volumeId,
									createdFolderInfo.nodeId, createdFolderInfo, createdFolderInfo.type,createdFolderInfo.version);
								
								(newNode.Tag as Item).Checked=true;
								
								treeViewFolders.SelectedNode=newNode;
							}
						}
					}
					catch(Exception ex)
					{
						// Any exception from creation or refresh is traced and shown; the outer
						// finally restores the cursor in either case.
						Trace.WriteLine(ex.Message);
                        Trace.WriteLine(ex.StackTrace);
                        MessageBox.Show(this, StringTable.GetString("Error ocurred during folder creation. ")+ex.Message, Caption.EnterpriseScan, 
											MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				finally
				{
					this.Cursor = currentCursor;
				}
			}

			treeViewFolders.Focus();
		}

		/// <summary>
		/// Searches only the children of the current selection and stops at the first
		/// case-sensitive match. Otherwise it keeps the first match that ignores case: with
		/// children "Scans" and "scan" and the name "Scan", "scan" is selected. With no match, the
		/// selection is unchanged.
		/// </summary>
		private void SelectNode(string folderName)
		{
			TreeNode selectTarget=null;
			TreeNode caseInsensitiveSelectTarget=null;
			
			System.Collections.IEnumerator it =treeViewFolders.SelectedNode.Nodes.GetEnumerator();
			while ( it.MoveNext()  && (selectTarget==null) )
			{
				// try to find a target with exact name first
				if ( String.Compare(((TreeNode)it.Current).Text,folderName,false)==0 )
				{
					selectTarget=((TreeNode)it.Current);
				}
				else
				{
					// keep case-insensitive target in mind - if we do not find a target with the exact name
					if (caseInsensitiveSelectTarget==null)
					{		
						if ( String.Compare(((TreeNode)it.Current).Text,folderName,true)==0 )
						{
							caseInsensitiveSelectTarget=((TreeNode)it.Current);
						}
					}
				}
			}

			// default to case-insensitive match			
			if ((selectTarget==null) && (caseInsensitiveSelectTarget!=null))
			{
				selectTarget=caseInsensitiveSelectTarget;
			}

			if (selectTarget!=null) treeViewFolders.SelectedNode=selectTarget;			
		}

		private void buttonRemove_Click(object sender, System.EventArgs e)
		{
			// The delete runs only after a Yes answer. The node is removed from the tree only if
			// DeleteObject returns without throwing.
			if (MessageBox.Show(this,StringTable.GetString("Are you sure?"),StringTable.GetString("Remove folder"), MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
			{
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				try
				{
					Item delItem=treeViewFolders.SelectedNode.Tag as Item;
					
					SessionManager.Session.DeleteObject(delItem.VolumeId,delItem.Id);
					treeViewFolders.SelectedNode.Remove();
				}
				catch(Exception ex)
				{
                    MessageBox.Show(this, StringTable.GetString("Error ocurred during folder deletion. ") + ex.Message, Caption.EnterpriseScan,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
					Trace.WriteLine(ex.Message);
                    Trace.WriteLine(ex.StackTrace);
                }
				// The cursor is reset to Default rather than to the cursor that was active before.
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
			treeViewFolders.Focus();
		}

		public long SelectedNodeId
		{
			// Throws when nothing is selected or when the Tag is not an Item.
			get {Item ret=(Item)treeViewFolders.SelectedNode.Tag;return ret.Id;}
		}
		
		private void buttonSearch_Click(object sender, System.EventArgs e)
		{
			if (treeViewFolders.SelectedNode==null) return;
			Item ret=(Item)treeViewFolders.SelectedNode.Tag;
			FolderSearchForm searchFolder=new FolderSearchForm(ret.Id,g_TypePairsForFolderBrowsing);

			if (searchFolder.ShowDialog(this)==DialogResult.OK)
			{
				Cursor currentCursor=this.Cursor;
				this.Cursor = Cursors.WaitCursor;
				try
				{	try
					{
						// The result is a colon-separated chain of names resolved below the
						// current selection. For "A:B:C", A is selected and expanded (which loads
						// it through BeforeExpand), then B, and then C is selected without
						// expanding. A missing part leaves the selection in place, so the next
						// part is searched under the same node.
						string[] nodeNameParts=searchFolder.FolderName.Split(new char[] {':'});
						for(int i=0; i < nodeNameParts.Length; i++)
						{
							SelectNode(nodeNameParts[i]);
							if (i!=nodeNameParts.Length-1)
								treeViewFolders.SelectedNode.Expand();
						}
					}
					catch(Exception ex)
					{
						Trace.WriteLine(ex.Message);
                        Trace.WriteLine(ex.StackTrace);
                        MessageBox.Show(this, StringTable.GetString("Error ocurred during folder creation. ")+ex.Message, Caption.EnterpriseScan, 
											MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				finally
				{
					this.Cursor = currentCursor;
				}
			}

			treeViewFolders.Focus();
		}
	}
}
