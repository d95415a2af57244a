/*
 * Fills WinForms tree node collections with Livelink objects from the Enterprise, Personal and
 * Category workspaces. The public EnumerateItems(session, root, ...) calls EnumerateWorkspace once
 * per workspace, which opens the workspace root and passes it to the protected recursive
 * EnumerateItems. In EMode.All the whole subtree is listed up front, and a node is pruned when
 * neither it nor any descendant matches an STypePair. In the other modes each node gets an empty
 * placeholder child; the TreeNode overload later removes that placeholder and loads one level of
 * children on demand. Each real node's Tag is a checked Item, and each placeholder's Tag is an
 * unchecked Item of type Unknown.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// Pairs an object type with the ImageList index used for tree nodes of that type;
    /// InitializeFormsImageList builds these with the index equal to the image's position in the
    /// list.
    /// </summary>
    public struct STypePair
    {
        #region Members

        public EObjectType m_type;
        public int m_iconIndex;

        #endregion

        #region Construction

        public STypePair(EObjectType type, int iconIndex)
        {
            m_type = type;
            m_iconIndex = iconIndex;
        }

        #endregion
    }

    public class LivelinkEnumerator
    {
        /// <summary>
        /// Compared case-insensitively with the session user name; for this account, a failure to
        /// open the Personal workspace is logged at severity 6 and no message box is shown.
        /// </summary>
        const string DALMEMEX_ADMIN_USER = "otadmin@dalmemex.admin";

        #region Methods

        /// <summary>
        /// The return value of the inner EnumerateItems is ignored, so true means only that no
        /// exception was raised, even if the workspace root was pruned from the tree.
        /// </summary>
        internal static bool EnumerateWorkspace(EWorkspaceType type,
                                                ILapiSession session,
                                                TreeNodeCollection root,
                                                STypePair[] typePairs,
                                                EMode mode,
                                                bool DPConfig)
        {
            try
            {
                ILapiObjectInfo info = session.AccessWS(type);

                EnumerateItems(session, info, root, typePairs, mode, DPConfig);

                return true;
            }
            catch (Exception exp)
            {
                string message = Nordaza.Clients.CommonLibrary.StringTable.GetString("Error ocurred during listing of items. ") + exp.Message;
                var logLevel = "2.LOGSEV";

                // Only the combination of this user and the Personal workspace is quieted; every
                // other failure shows a modal error box before it is traced.
                if (session.Username.Equals(DALMEMEX_ADMIN_USER, StringComparison.InvariantCultureIgnoreCase) && type == EWorkspaceType.Personal)
                    logLevel = "6.LOGSEV";
                else
                    MessageBox.Show(null, message, Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);

                Trace.WriteLine(message, logLevel);
                Trace.WriteLine(exp.StackTrace, "6.LOGSEV");

                return false;
            }
        }
        
        /// <summary>
        /// Get Enterprise, Category and Personal workspace
        /// </summary>
        /// <param name="session"></param>
        /// <param name="root"></param>
        /// <param name="typePairs"></param>
        /// <param name="mode"></param>
        /// <param name="DPConfig"></param>
        /// <returns></returns>
        public static bool EnumerateItems(ILapiSession session,
                                          TreeNodeCollection root,                                          
                                          STypePair[] typePairs, 
                                          EMode mode,
                                          bool DPConfig)
        {
            // Get Objects from workspaces
            bool success = false;
            // The |= keeps going after a failure, so all three workspaces are always tried; for
            // example, Enterprise true, Personal false and Category false still gives true.
            success = EnumerateWorkspace(EWorkspaceType.Enterprise, session, root, typePairs, mode, DPConfig);
            success |= EnumerateWorkspace(EWorkspaceType.Personal, session, root, typePairs, mode, DPConfig);
            success |= EnumerateWorkspace(EWorkspaceType.Category, session, root, typePairs, mode, DPConfig);

            return success;
        }

        /// <summary>
        /// Get Objects from a node of enterprise/personal/category workspace
        /// </summary>
        /// <param name="session"></param>
        /// <param name="node"></param>
        /// <param name="parentNode"></param>
        /// <param name="typePairs"></param>
        /// <param name="mode"></param>
        /// <param name="DPConfig"></param>
        /// <returns></returns>
        protected static bool EnumerateItems(ILapiSession session, ILapiObjectInfo node, 
                                             TreeNodeCollection  parentNode,                                             
                                             STypePair[] typePairs,                                             
                                             EMode mode,
                                             bool DPConfig)
        {
            // Get Object type info
            bool success = false;

            long volumeId = node.volumeId;
            long nodeId   = node.nodeId;
            string name   = node.name;
            EObjectType objType = node.type;
            int version = node.version;

            // The node is added before its type is known to match, and it is removed again further
            // down if the All-mode check fails.
            TreeNode treeNode = parentNode.Add(name);

            treeNode.Tag = new Item(name, volumeId, nodeId, node, objType, version);
            (treeNode.Tag as Item).Checked = true;

            // In All mode the full tree is built recursively here, which costs one ListObjects
            // call per node.
            if (mode == EMode.All)
            {
                // Set proper icon
                foreach (STypePair pair in typePairs)
                {
                    // The first pair with the same type wins; a node whose type has no pair gets
                    // no icon and counts as a miss.
                    if (objType == pair.m_type)
                    {
                        treeNode.SelectedImageIndex = pair.m_iconIndex;
                        treeNode.ImageIndex = pair.m_iconIndex;
                        success = true;
                        break;
                    }
                }

                // List sub-objects
                ILapiObjectInfo[] objects = LapiSessionHelper.ListObjects(session, node);

                if (objects != null)
                {
                    // add all sub-items
                    foreach (ILapiObjectInfo item in objects)
                    {
                        // OR-ing in the child results keeps a node whose own type has no pair when
                        // any descendant matched; for example, an unpaired container holding one
                        // folder returns true and stays.
                        success |= EnumerateItems(session, item, treeNode.Nodes, typePairs, mode, DPConfig);
                    }
                }

                // only folders are allowed to be added in mass storage -> remove non-folders
                if (!success)
                {
                    // Removing the node also drops its whole subtree, and this can remove a
                    // workspace root itself when nothing under it matched.
                    parentNode.Remove(treeNode);
                }
            }
            else
            {
                // Create fake children node
                TreeNode dummyNode = treeNode.Nodes.Add("");
                // The placeholder gives the node an expand glyph without listing its children; it
                // is added whatever the object's type, and it copies the icon only when a pair
                // matches.
                dummyNode.Tag = new Item("", 0, 0, null, EObjectType.Unknown , 0);
                (dummyNode.Tag as Item).Checked = false;

                //icon & keep type info
                foreach (STypePair pair in typePairs)
                {
                    if (objType == pair.m_type)
                    {
                        treeNode.SelectedImageIndex = pair.m_iconIndex;
                        treeNode.ImageIndex = pair.m_iconIndex;

                        dummyNode.SelectedImageIndex = pair.m_iconIndex;
                        dummyNode.ImageIndex = pair.m_iconIndex;

                        success = true;
                        break;
                    }
                }
            }

            // Outside All mode an unmatched node stays in the tree, but false is returned for it.
            return success;
        }

        /// <summary>
        /// incremental enumeration - if Mode.All Enum is performed once only before BrowserWindow is shown (slows down the process - bad for big OT systems)
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentNode"></param>
        /// <param name="typePairs"></param>
        /// <param name="DPConfig"></param>
        /// <returns></returns>
        public static bool EnumerateItems(ILapiSession session, TreeNode parentNode,
                                          STypePair[] typePairs,  bool DPConfig)
        {
            bool success = false;
            // Expects the placeholder to be the first child. This runs before the try block, so a
            // node with no children throws to the caller instead of showing the error box.
            parentNode.FirstNode.Remove(); // remove dummy node
            ILapiObjectInfo[] ObjectInfo = null;         

            try
            {
                Item nodeInfo = parentNode.Tag as Item;
                if (nodeInfo == null)
                {
                    // The placeholder has already been removed, so the node is left with no
                    // children.
                    return false;
                }

                //list and add
                ObjectInfo = LapiSessionHelper.ListObjects(session, nodeInfo.Node);

                if (ObjectInfo != null)
                {
                    // add all sub-items
                    foreach (ILapiObjectInfo item in ObjectInfo)
                    {
                        // filter
                        EObjectType objType = item.type;
                        // When DPConfig is false, types missing from the ObjectTypeInfo table are
                        // skipped here.
                        if (!ObjectTypeInfo.IsAllowed(objType, DPConfig))
                        {
                            continue;
                        }

                        long volumeId = item.volumeId;
                        long nodeId = item.nodeId;
                        string name = item.name;
                        int version = item.version;

                        // find object type info
                        foreach (STypePair pair in typePairs)
                        {
                            // Children whose type matches no pair are dropped entirely, unlike the
                            // recursive overload, which keeps them.
                            if (objType == pair.m_type)
                            {
                                // create and add new node
                                TreeNode newNode = parentNode.Nodes.Add(name);

                                newNode.Tag = new Item(name, volumeId, nodeId, item, objType, version);
                                (newNode.Tag as Item).Checked = true;

                                // set proper icon
                                newNode.SelectedImageIndex = pair.m_iconIndex;
                                newNode.ImageIndex = pair.m_iconIndex;

                                // Only containers get a placeholder, so leaf types show no expand
                                // glyph. IsContainer indexes the table directly, so an
                                // unregistered type throws and ends up in the catch below.
                                if (ObjectTypeInfo.IsContainer(objType))
                                {
                                    // create fake children node
                                    TreeNode dummyNode = newNode.Nodes.Add("");
                                    dummyNode.Tag = new Item("", 0, 0, null, EObjectType.Unknown , 0);
                                    (dummyNode.Tag as Item).Checked = false;
                                }
                                break;
                            }
                        }
                    }
                }

                // True even when ListObjects returned null or no allowed children were found.
                success = true;
            }
            catch (Exception exp)
            {
                System.Diagnostics.Trace.WriteLine(exp.Message);
                System.Diagnostics.Trace.WriteLine(exp.StackTrace);
                // Errors go to the trace output and to a modal box; the method then returns false.
                MessageBox.Show(null, Nordaza.Clients.CommonLibrary.StringTable.GetString("Error ocurred during listing of items. ") + exp.Message,
                                Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return success;
        }
        #endregion
    }
}
