/*
 * Fills tree nodes with records-management classifications, using the session that
 * SessionManager.RMSession holds when the object is constructed. RMEnumeratorItems adds top-level
 * items for one of the views "All", "Favorites", "User" or "Group". Only "All" nodes get a
 * placeholder child, so only they can be expanded; the TreeNode overload then replaces the
 * placeholder with the children of a given id. Each node's Tag is a classItem carrying the name,
 * id, view and selectable flag. Errors are traced or shown to the user, never thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Nordaza.Scan.Extension.Livelink
{
    public class RMClassEnumerator
    {
        /// <summary>
        /// Captured once in the constructor; a later change to SessionManager.RMSession is not
        /// picked up.
        /// </summary>
        public IRMSession m_rmSession;


        public RMClassEnumerator()
        {
            this.m_rmSession = SessionManager.RMSession;
        }

        /// <summary>
        /// RMEnumeratorItems catches its own exceptions and returns false, so this wrapper returns
        /// true even then; for example, the class type "Other" adds nothing yet still gives true.
        /// </summary>
        public bool EnumeratorItems(System.Windows.Forms.TreeNodeCollection node, string classType)
        {

            try
            {
                RMEnumeratorItems(node, classType);
                return true;
            }
            catch (Exception exp)
            {
                System.Diagnostics.Trace.WriteLine(exp.Message);
                return false;
            }
        }

        public bool RMEnumeratorItems(System.Windows.Forms.TreeNodeCollection parentNode, string classType)
        {

            bool success = false;

            try
            {
                // The view names are matched exactly and case-sensitively; any other value adds
                // nothing and returns false.
                if (classType == "All")
                {
                    List<RMClassInfo> Classitems = this.m_rmSession.GetClassificationsRootitems();

                    if (Classitems != null)
                    {

                        foreach (RMClassInfo item in Classitems)
                        {
                            int rootid = (int)item.NodeID;
                            string itemname = item.Name;
                            bool selectable = item.Selectable;
                            TreeNode tNode = parentNode.Add(itemname);

                            tNode.Tag = new Nordaza.Scan.Indexing.classItem(itemname, rootid, "All", selectable);
                            (tNode.Tag as Nordaza.Scan.Indexing.classItem).Checked = true;

                            // The placeholder copies the parent's name and id but is unchecked; it
                            // is removed by the TreeNode overload before real children are loaded.
                            TreeNode dummyNode = tNode.Nodes.Add("");
                            dummyNode.Tag = new Nordaza.Scan.Indexing.classItem(itemname, rootid, "All", selectable);
                            (dummyNode.Tag as Nordaza.Scan.Indexing.classItem).Checked = false;
                        }

                        success = true;
                    }

                }
                else if (classType == "Favorites")
                {
                    List<RMClassInfo> Classitems = this.m_rmSession.GetClassificationFavorites();

                    if (Classitems != null)
                    {

                        foreach (RMClassInfo item in Classitems)
                        {
                            int rootid = (int)item.NodeID;
                            string itemname = item.Name;
                            bool selectable = item.Selectable;
                            TreeNode tNode = parentNode.Add(itemname);

                            tNode.Tag = new Nordaza.Scan.Indexing.classItem(itemname, rootid, "Favorites", selectable);
                            (tNode.Tag as Nordaza.Scan.Indexing.classItem).Checked = true;

                        }

                        // True whenever the list is non-null, even if it is empty; only a null
                        // list leaves success false.
                        success = true;
                    }

                }

                else if (classType == "User")
                {
                    List<RMClassInfo> Classitems = this.m_rmSession.GetClassificationUser();

                    if (Classitems != null)
                    {

                        foreach (RMClassInfo item in Classitems)
                        {
                            int rootid = (int)item.NodeID;
                            string itemname = item.Name;
                            bool selectable = item.Selectable;
                            TreeNode tNode = parentNode.Add(itemname);

                            tNode.Tag = new Nordaza.Scan.Indexing.classItem(itemname, rootid, "User", selectable);
                            (tNode.Tag as Nordaza.Scan.Indexing.classItem).Checked = true;

                        }

                        success = true;
                    }

                }

                else if (classType == "Group")
                {
                    List<RMClassInfo> Classitems = this.m_rmSession.GetClassificationGroup();

                    if (Classitems != null)
                    {
                        foreach (RMClassInfo item in Classitems)
                        {
                            int rootid = (int)item.NodeID;
                            string itemname = item.Name;
                            bool selectable = item.Selectable;
                            TreeNode tNode = parentNode.Add(itemname);

                            tNode.Tag = new Nordaza.Scan.Indexing.classItem(itemname, rootid, "Group", selectable);
                            (tNode.Tag as Nordaza.Scan.Indexing.classItem).Checked = true;

                        }

                        success = true;
                    }
                }
                return success;
            }
            catch (Exception exp)
            {
                System.Diagnostics.Trace.WriteLine(exp.Message);
                return false;
            }
        }

        /// <summary>
        /// The id to expand comes from the caller, not from the node's Tag. The placeholder is
        /// removed before the try block, so a node with no children throws to the caller.
        /// </summary>
        public bool EnumeratorItems(TreeNode parentNode, int rootid)
        {

            bool success = false;

            // Remove dummy node
            parentNode.FirstNode.Remove();
            List<RMClassInfo> Classitems = null;

            try
            {

                // A null Tag throws inside the try and is shown in the message box. For views
                // other than "All" nothing is loaded, yet true is returned after the placeholder
                // is gone.
                if ((parentNode.Tag as Nordaza.Scan.Indexing.classItem).ClassType == "All")
                {
                    Classitems = this.m_rmSession.GetClassificationChildren(rootid);
                    if (Classitems != null)
                    {

                        foreach (RMClassInfo item in Classitems)
                        {
                            int itemrootid = (int)item.NodeID;
                            string itemname = item.Name;
                            bool selectable = item.Selectable;
                            TreeNode tNode = parentNode.Nodes.Add(itemname);

                            tNode.Tag = new Nordaza.Scan.Indexing.classItem(itemname, itemrootid, "All", selectable);
                            (tNode.Tag as Nordaza.Scan.Indexing.classItem).Checked = true;


                            TreeNode dummyNode = tNode.Nodes.Add("");
                            dummyNode.Tag = new Nordaza.Scan.Indexing.classItem(itemname, itemrootid, "All", selectable);
                            (dummyNode.Tag as Nordaza.Scan.Indexing.classItem).Checked = false;

                        }
                    }


                }
                success = true;
            }
            catch (Exception exp)
            {
                // Only the message is shown and nothing is traced; success stays false.
                MessageBox.Show(exp.Message);

            }
            return success;
        }

        /// <summary>
        /// Checks only that a session reference was captured, not whether that session is still
        /// usable.
        /// </summary>
        public bool ISSessionActive()
        {
            if (this.m_rmSession != null)
                return true;

            return false;
        }

    }
}
