/*
 * Mirrors a tree of node controllers into a WinForms TreeView and keeps it in step through the
 * controller's events. The constructor subscribes to those events and then builds the initial
 * nodes recursively. Each TreeNode's Tag holds its ITreeNodeController. Later events find their
 * node by searching the Tags, then insert, remove, rename or select it. Right-clicking a node
 * shows that controller's context menu. Node images share one ImageList through a per-instance map
 * from Image to list index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DrabeTix.Cluster.Gui
{
    public class NTree
    {
        TreeView treeView;

        ITreeController treeController;

        /// <summary>
        /// Cursor saved when a wait begins, so the matching end of the wait can restore it.
        /// </summary>
        Cursor cursor;

        /// <summary>
        /// Maps each Image instance to its index in the TreeView's ImageList, so an image used by
        /// many nodes is added to the list only once.
        /// </summary>
        Dictionary<Image, int> imageToKeyMap = new Dictionary<Image, int>();

        public NTree(TreeView treeView, ITreeController treeController)
        {
            this.treeView = treeView;
            this.treeController = treeController;
            this.treeController.Renaming += new ControllerChangedEventHandler(treeController_Renaming);
            this.treeController.ChildRemoved += new ControllerChangedEventHandler(treeController_ChildRemoved);
            this.treeController.ChildInserted += new ControllerChangedEventHandler(treeController_ChildInserted);
            this.treeController.Renamed += new ControllerRenameEventHandler(treeController_Renamed);
            this.treeController.Cleared += new ControllerClearedEventHandler(treeController_Cleared);
            this.treeController.Selected += new ControllerSelectedEventHandler(treeController_Selected);
            this.treeController.RequestRemove += new ControllerRequestRemoveHandler(treeController_RequestRemove);
            this.treeController.Waiting += new ControllerWaitingEventHandler(treeController_Waiting);
            // Subscriptions are made before the initial build, and the view's own handlers only
            // after it.
            Update(treeView.Nodes, treeController.Nodes);
            this.treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            this.treeView.MouseUp += new MouseEventHandler(treeView_MouseUp);
        }

        void treeView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // GetNodeAt uses the client coordinates of the click, and the menu is shown at the
                // same point.
                TreeNode treeNode = treeView.GetNodeAt(e.X, e.Y);
                if (treeNode != null && treeNode.Tag is ITreeNodeController)
                {
                    ContextMenu contextMenu = ((ITreeNodeController)treeNode.Tag).ContextMenu;
                    if (contextMenu != null)
                    {
                        contextMenu.Show(treeView, new Point(e.X, e.Y));
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first build: each controller's node is added to the collection before its own
        /// children are created under it.
        /// </summary>
        void Update(TreeNodeCollection treeNodeCollection, TreeControllerCollection treeControllerCollection)
        {
            foreach (ITreeNodeController treeNodeController in treeControllerCollection)
            {
                TreeNode treeNode = CreateTreeNode(treeNodeController);
                treeNodeCollection.Add(treeNode);
                Update(treeNode.Nodes, treeNodeController.Nodes);
            }
        }

        void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        TreeNode CreateTreeNode(ITreeNodeController treeNodeController)
        {
            TreeNode childNode = new TreeNode(treeNodeController.Name);
            childNode.Tag = treeNodeController;
            // Normal and selected image indexes are the same, so a node's icon does not change
            // when it is selected.
            childNode.ImageIndex = childNode.SelectedImageIndex = GetImageIndex(treeNodeController.Image);
            return childNode;
        }

        void treeController_Renaming(object sender, ControllerChangedEventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void treeController_ChildInserted(object sender, ControllerChangedEventArgs e)
        {
            // A root-level change carries the tree controller itself, whose children go straight
            // into treeView.Nodes. Any other sender is looked up by its Tag. If no node is found,
            // the event is ignored.
            TreeNode parent = e.Controller is ITreeController ? null : GetTreeNode((ITreeNodeController)e.Controller);
            TreeNodeCollection treeNodeCollection = e.Controller is ITreeController ? treeView.Nodes : parent != null ? parent.Nodes : null;
            if (treeNodeCollection == null) return;
            TreeNode treeNode = CreateTreeNode(e.ChildController);
            // e.Index is the child's position among its siblings, so index 2 places the new node
            // after the first two existing siblings.
            treeNodeCollection.Insert(e.Index, treeNode);
            // The inserted controller may already have children, so its whole subtree is built at
            // once.
            Update(treeNode.Nodes, e.ChildController.Nodes);
        }

        void treeController_ChildRemoved(object sender, ControllerChangedEventArgs e)
        {
            TreeNode parent = e.Controller is ITreeController ? null : GetTreeNode((ITreeNodeController)e.Controller);
            TreeNodeCollection treeNodeCollection = e.Controller is ITreeController ? treeView.Nodes : parent != null ? parent.Nodes : null;
            if (treeNodeCollection == null) return;
            // Removes by position only, so the view's sibling order must match the controller's
            // for the right node to go.
            treeNodeCollection.RemoveAt(e.Index);
        }

        void treeController_RequestRemove(object sender, ControllerRequestRemoveHandlerArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void treeController_Selected(object sender, ControllerEventArgs e)
        {
            TreeNode selected = GetTreeNode(e.Controller);
            // If the controller has no node, selected is null and the view ends up with no
            // selection.
            treeView.SelectedNode = selected;
        }

        void treeController_Cleared(object sender, EventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void treeController_Renamed(object sender, ControllerRenameEventArgs e)
        {
            TreeNode parent = GetTreeNode(e.Controller);
            // Renames with no matching node are ignored.
            if (parent == null) return;
            parent.Text = e.NewName;
        }

        void treeController_Waiting(object sender, ControllerWaitingEventArgs e)
        {
            if (e.Waiting)
            {
                // The current cursor is stored before the wait cursor replaces it; a false Waiting
                // puts the stored one back.
                cursor = treeView.Cursor;
                treeView.Cursor = Cursors.WaitCursor;
            }
            else 
            { 
                treeView.Cursor = cursor;
            }
        }

        TreeNode GetTreeNode(ITreeNodeController controller)
        {
            return GetTreeNode(treeView.Nodes, controller);
        }

        /// <summary>
        /// Pre-order search: each node is tested before its subtree and before later siblings. The
        /// first node whose Tag is this exact controller reference is returned, or null if none
        /// matches.
        /// </summary>
        TreeNode GetTreeNode(TreeNodeCollection nodes, ITreeNodeController controller)
        {
            int count = nodes.Count;
            for (int i = 0; i < count; i++)
            {
                TreeNode node = nodes[i];
                if (node.Tag == (object)controller)
                {
                    return node;
                }

                TreeNode childNode = GetTreeNode(node.Nodes, controller);
                if (childNode != null)
                {
                    return childNode;
                }
            }
            return null;
        }

        int GetImageIndex(Image image)
        {
            if (treeView.ImageList == null)
            {
                // The ImageList is created on first use as 16x16 with 32-bit colour, so images
                // with alpha keep their transparency.
                treeView.ImageList = new ImageList();
                treeView.ImageList.ImageSize = new Size(16, 16);
                treeView.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            }

            if (!imageToKeyMap.ContainsKey(image))
            {
                AlphaImagelist.AddFromImage(image, treeView.ImageList);
                // The index recorded is that of the last image in the list after the add.
                imageToKeyMap[image] = treeView.ImageList.Images.Count - 1;
            }
            return imageToKeyMap[image];
        }
    }
}
