/*
 * Mirrors an ITreeController's node hierarchy into an UltraTree control and keeps the two in step.
 * The constructor subscribes to the controller's events and builds the initial nodes, and each
 * UltraTreeNode carries its ITreeNodeController in Tag. Later insert, remove, clear, rename and
 * select events find the matching UI node by searching Tag recursively from the tree's root nodes.
 * Right-clicks show the context menu supplied by the clicked node's controller, and waiting
 * notifications swap in a wait cursor and restore the saved one afterwards.
 */
using Infragistics.Shared;
using Infragistics.Win.UltraWinTree;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Cluster.Gui
{
	public class InfraTree
	{
		
		UltraTree		ultraTree;
		ITreeController	treeController;
		

		/// <summary>
		/// Without a treeNode, the controller's top-level nodes become the tree's roots. With a
		/// treeNode, that node stands in for the controller's first top-level node and receives its
		/// children, and any other top-level nodes are not shown.
		/// </summary>
		public InfraTree( UltraTree ultraTree, UltraTreeNode treeNode, ITreeController treeController)
		{
			this.ultraTree = ultraTree;
			this.treeController = treeController;

			this.treeController.Renaming	+= new ControllerChangedEventHandler(	treeController_Renaming	);	
			this.treeController.ChildRemoved+= new ControllerChangedEventHandler(	treeController_ChildRemoved);	
			this.treeController.ChildInserted+= new ControllerChangedEventHandler(	treeController_ChildInserted);	
			this.treeController.Renamed		+= new ControllerRenameEventHandler(	treeController_Renamed	);	
			this.treeController.Cleared		+= new ControllerClearedEventHandler(	treeController_Cleared	);	
			this.treeController.Selected	+= new ControllerSelectedEventHandler(	treeController_Selected	);
			this.treeController.RequestRemove+= new ControllerRequestRemoveHandler(	treeController_RequestRemove );
			this.treeController.Waiting		+= new ControllerWaitingEventHandler( treeController_Waiting );
			
			if( treeNode == null)
			{
				Update( this.ultraTree.Nodes, treeController.Nodes);
			}
			else
			{
				ITreeNodeController child = (treeController.Nodes.Count > 0)? treeController.Nodes[ 0] : null;	// take only the first child node
				if( child != null)
				{	treeNode.Tag = child;
					treeNode.Override.NodeAppearance.Image = child.Image;
					Update( treeNode.Nodes, child.Nodes);
				}
			}

			ultraTree.AfterSelect += new AfterNodeSelectEventHandler( ultraTree_AfterSelect);
			ultraTree.MouseUp += new MouseEventHandler( ultraTree_MouseUp);

		}

		private void ultraTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( e.Button == MouseButtons.Right)
			{
				UltraTreeNode node = ultraTree.GetNodeFromPoint( new Point( e.X, e.Y));
				if( node != null)
				{
					if( node.Tag is ITreeNodeController)
					{
						ContextMenu contextMenu = ((ITreeNodeController)(node.Tag)).ContextMenu;
						if( contextMenu != null)
						{
							contextMenu.Show( ultraTree, new Point( e.X, e.Y));
						}
					}
				}
			}
		}


		/// <summary>
		/// Depth first: each controller gets a UI node, which is added before its own subtree is
		/// built.
		/// </summary>
		private void Update( TreeNodesCollection treeNodeCollection, TreeControllerCollection treeControllerCollection)
		{

			foreach( ITreeNodeController treeNodeController in treeControllerCollection)
			{	
				UltraTreeNode clone = CreateTreeNode( treeNodeController);
				treeNodeCollection.Add( clone);
				Update( clone.Nodes, treeNodeController.Nodes);
			}

		}

		private void ultraTree_AfterSelect(object sender, SelectEventArgs e)
		{
		}

		private UltraTreeNode CreateTreeNode( ITreeNodeController treeNodeController)
		{
			// The key is a fresh GUID so keys stay unique even when names repeat. All lookups go
			// through Tag instead of the key.
			UltraTreeNode treeNode = new UltraTreeNode( Guid.NewGuid().ToString(), treeNodeController.Name);
			treeNode.Tag = treeNodeController;
			treeNode.Override.NodeAppearance.Image = treeNodeController.Image;
			return treeNode;
		}

		#region TreeController Event Handler
		private void treeController_Renaming(object sender, ControllerChangedEventArgs e)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		private void treeController_ChildInserted(object sender, ControllerChangedEventArgs e)
		{
			// The parent collection is the tree's roots when the event comes for the tree
			// controller itself, and otherwise the children of the UI node tagged with that
			// controller. If no such node exists the event is ignored. e.Index is used directly as
			// the UI position, so UI children must stay in the same order as controller children.
			UltraTreeNode parentNode = (e.Controller is ITreeController)? null : GetTreeNode( e.Controller);
			TreeNodesCollection treeNodeCollection = (e.Controller is ITreeController)? ultraTree.Nodes : ((parentNode != null)? parentNode.Nodes : null);

			if( treeNodeCollection == null)
			{
				return;
			}

			UltraTreeNode treeNode = CreateTreeNode( e.ChildController);
			treeNodeCollection.Insert( e.Index, treeNode);
			Update( treeNode.Nodes, e.ChildController.Nodes);

		}

		private void treeController_ChildRemoved(object sender, ControllerChangedEventArgs e)
		{
			UltraTreeNode parentNode = (e.Controller is ITreeController)? null : GetTreeNode( e.Controller);
			// Resolves the parent collection the same way as ChildInserted, then removes the UI
			// child at the controller's index.
			TreeNodesCollection treeNodeCollection = (e.Controller is ITreeController)? ultraTree.Nodes : ((parentNode != null)? parentNode.Nodes : null);

			if( treeNodeCollection == null)
			{
				return;
			}

			treeNodeCollection.RemoveAt( e.Index);
		}

		private void treeController_RequestRemove(object sender, ControllerRequestRemoveHandlerArgs e)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		private void treeController_Selected(object sender, ControllerEventArgs e)
		{
			UltraTreeNode node = GetTreeNode( e.Controller);
			if( node == null)
			{
				return;
			}
			// Clears the current selection so only the controller's node ends up selected, after
			// scrolling it into view.
			ultraTree.SelectedNodes.Clear();
			node.BringIntoView();
			node.Selected = true;
		}

		private void treeController_Cleared(object sender, ControllerEventArgs e)
		{
			UltraTreeNode node = GetTreeNode( e.Controller);
			if( node == null)
			{	return;
			}
			node.Nodes.Clear();
		}

		private void treeController_Renamed(object sender, ControllerRenameEventArgs e)
		{
			UltraTreeNode node = GetTreeNode( e.Controller);
			if( node == null)
			{	
				return;
			}
			node.Text = e.NewName;
		}

		private void treeController_Waiting(object sender, ControllerWaitingEventArgs e)
		{
			// Saves the current cursor when waiting starts and restores it when waiting ends.
			// Calls must pair, because a second start would overwrite the saved cursor with the
			// wait cursor.
			if( e.Waiting)
			{	
				cursor = ultraTree.Cursor;
				ultraTree.Cursor = Cursors.WaitCursor;
			}
			else
			{	ultraTree.Cursor = cursor;
			}
		}

		private UltraTreeNode GetTreeNode( ITreeNodeController controller)
		{
			return GetTreeNode( ultraTree.Nodes, controller);
		}

		/// <summary>
		/// Depth-first search comparing Tag by reference, so every event may visit the whole tree.
		/// </summary>
		private UltraTreeNode GetTreeNode( TreeNodesCollection nodes, ITreeNodeController controller)
		{
			for( int i = 0; i < nodes.Count; i++)
			{	
				UltraTreeNode node = nodes[ i];
				if( node.Tag == controller)
				{	
					return node;
				}
				UltraTreeNode child = GetTreeNode( node.Nodes, controller);
				if( child != null)
				{	
					return child;
				}
			}
			return null;
		}
		#endregion
		
		#region System.Windows.Forms.Cursor cursor
		/// <summary>
		/// Cursor saved by treeController_Waiting while the wait cursor is shown.
		/// </summary>
		private System.Windows.Forms.Cursor cursor;
		#endregion
	}
}
