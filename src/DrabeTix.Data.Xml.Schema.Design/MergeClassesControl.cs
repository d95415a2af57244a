/*
 * Shows a checkbox tree that merges an existing class tree with a list of candidate dot-separated
 * class paths, then writes the chosen new paths back. Initialize first draws the existing classes,
 * greyed and without checkboxes. It then adds any missing path segments from the array as green,
 * checked nodes; building in that order lets array paths that already exist be found and left
 * alone. Merge collects the still-checked new nodes as full paths, prefixed with root when one is
 * given, and hands them to AddClasses on the class tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Classes;
using Infragistics.Win.UltraWinTree;

namespace DrabeTix.Data.Xml.Schema.Design
{
    public partial class MergeClassesControl : UserControl
    {
        private IClassTree classTree;
        private string[] classArray;
        /// <summary>
        /// Class path the view is relative to. When it is empty, the whole tree is shown and
        /// collected paths get no prefix.
        /// </summary>
        private string root;
        
        public MergeClassesControl()
        {
            InitializeComponent();

            ultraTree.AfterCheck += new AfterNodeChangedEventHandler(ultraTree_AfterCheck);
        }

        void ultraTree_AfterCheck(object sender, NodeEventArgs e)
        {
            // Unchecking a node unchecks its direct children, and checking a node checks its
            // parent, so a checked class keeps the class above it.
            switch (e.TreeNode.CheckedState)
            {
                case CheckState.Unchecked:
                    {
                        foreach (UltraTreeNode child in e.TreeNode.Nodes)
                        {
                            child.CheckedState = CheckState.Unchecked;
                        }
                    }
                    break;
                case CheckState.Checked:
                    if (e.TreeNode.Parent != null)
                    {
                        e.TreeNode.Parent.CheckedState = CheckState.Checked;
                    }
                    break;
            }
            
        }

        public void Initialize(IClassTree classTree, string[] classArray, string root)
        {
            this.classArray = classArray;
            this.classTree = classTree;
            this.root = root;

            this.ultraTree.Nodes.Clear();
            // Selection is switched off and checkboxes become the default node style; existing
            // nodes override this further down.
            this.ultraTree.Override.SelectionType = SelectType.None;
            this.ultraTree.Override.NodeStyle = NodeStyle.CheckBox;

            // The existing tree must be built first so that BuildClassArray finds those nodes
            // instead of adding them again as new.
            BuildClassTree();
            BuildClassArray();
        }

        private void BuildClassArray()
        {
            foreach (string classPath in classArray)
            {
                // The first segment is matched at the top level and the rest is walked by
                // ProceedClassPath. For Order.Header with an existing Order node, only Header is
                // added, as a new child of Order.
                string head = (classPath.Contains(".")) ? classPath.Substring(0, classPath.IndexOf(".")) : classPath;

                UltraTreeNode treeNode = GetNode(ultraTree.Nodes, head);
                if (treeNode == null)
                {
                    // A fresh GUID serves as the key, so nodes are looked up by their text through
                    // GetNode, never by key.
                    treeNode = ultraTree.Nodes.Add(System.Guid.NewGuid().ToString(), head);

                    FormatNodeAsNew(treeNode);
                }
                if (classPath.Contains("."))
                {
                    ProceedClassPath(treeNode, classPath.Substring(classPath.IndexOf(".") + 1));
                }
            }
        }

        private void ProceedClassPath(UltraTreeNode node, string path)
        {
            string head = (path.Contains(".")) ? path.Substring(0, path.IndexOf(".")) : path;
            UltraTreeNode treeNode = GetNode(node.Nodes, head);

            if (treeNode == null)
            {
                treeNode = node.Nodes.Add(System.Guid.NewGuid().ToString(), head);

                FormatNodeAsNew(treeNode);
            }

            if (path.Contains("."))
            {
                ProceedClassPath(treeNode, path.Substring(path.IndexOf(".") + 1));
            }           
        }

        /// <summary>
        /// Marks a node as newly added: green, checked and with every ancestor expanded so it is
        /// visible.
        /// </summary>
        private static void FormatNodeAsNew(UltraTreeNode treeNode)
        {
            treeNode.Override.NodeAppearance.ForeColor = Color.Green;
            treeNode.Enabled = true;

            treeNode.Expanded = true;
            if (treeNode.Parent != null)
                treeNode.Parent.Expanded = true;

            treeNode.CheckedState = CheckState.Checked;

            treeNode.Override.NodeAppearance.Image = GetBitmap();

            Expand(treeNode);
        }

        private static void Expand(UltraTreeNode node)
        {
            if (node.Parent != null)
            {
                node.Parent.Expanded = true;
                Expand(node.Parent);
            }
        }

        /// <summary>
        /// Searches one level by display text and returns the first match, or null when none
        /// matches.
        /// </summary>
        private UltraTreeNode GetNode(TreeNodesCollection nodes, string key)
        {
            foreach (UltraTreeNode treeNode in nodes)
            {
                if (treeNode.Text == key)
                    return treeNode;
            }

            return null;
        }

        private void BuildClassTree()
        {
            // With a root, only the classes under it are shown, so every node path here is
            // relative to root.
            foreach (IClassNode node in (string.IsNullOrEmpty(root)) ? classTree.Nodes : classTree.GetNodes(root))
            {
                UltraTreeNode treeNode = GetNode(ultraTree.Nodes, node.Name);
                if (treeNode == null)
                {
                    treeNode = ultraTree.Nodes.Add(System.Guid.NewGuid().ToString(), node.Name);
                }
                FormatNodeAsExisting(treeNode);

                ProceedClassTreeNodes(treeNode, node.Nodes);
            }
        }

        static void FormatNodeAsExisting(UltraTreeNode treeNode)
        {
            treeNode.Override.NodeAppearance.ForeColor = Color.Gray;
            treeNode.CheckedState = CheckState.Checked;
            // The Standard style overrides the tree-wide checkbox style, and Merge uses this to
            // tell existing nodes from new ones.
            treeNode.Override.NodeStyle = NodeStyle.Standard;
            
            treeNode.Override.NodeAppearance.Image = GetBitmap();
        }


        private static object GetBitmap()
        {
            return DrabeTix.Data.Xml.Schema.Design.Resources.Locale.documentBitmap;
        }

        private void ProceedClassTreeNodes(UltraTreeNode node, List<IClassNode> list)
        {
            foreach (IClassNode classNode in list)
            {
                UltraTreeNode treeNode = GetNode(node.Nodes, classNode.Name);
                if (treeNode == null)
                {
                    treeNode = node.Nodes.Add(System.Guid.NewGuid().ToString(), classNode.Name);
                }
                FormatNodeAsExisting(treeNode);

                ProceedClassTreeNodes(treeNode, classNode.Nodes);
            }
        }

        private void Merge(TreeNodesCollection nodes, List<string> strings)
        {
            foreach (UltraTreeNode node in nodes)
            {
                // Only new nodes keep the Default style, so existing classes are never collected.
                // A checked new node yields its full path, for example Order.Header, or
                // Doc.Order.Header when root is Doc.
                if (node.Override.NodeStyle == NodeStyle.Default && node.CheckedState == CheckState.Checked)
                {
                    string classPath = GetPath(node);
                    if (!string.IsNullOrEmpty(root))
                        classPath = root + "." + classPath;
                    strings.Add(classPath);
                }
                // Children are visited whether or not this node qualified, since a new node may
                // sit under an existing one.
                Merge(node.Nodes, strings);
            }
        }

        private string GetPath(UltraTreeNode node)
        {
            // Builds the path from the top-level node down, joining the node texts with dots.
            if (node.Parent == null)
                return node.Text;
            return GetPath(node.Parent) + "." + node.Text;
        }

        public void Merge()
        {
            List<string> strings = new List<string>();
            Merge(ultraTree.Nodes, strings);
            // The collected paths are passed even when the list is empty.
            classTree.AddClasses(strings.ToArray());
        }
    }
}
