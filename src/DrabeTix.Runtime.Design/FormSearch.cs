/*
 * Provides a small search window that steps one match at a time through an attached UltraTree.
 * Each search walks the tree depth-first and selects the first node whose lowercased text contains
 * the lowercased input and that is not yet in foundNodes, then records it so the next search moves
 * on to the following match. When no unvisited match remains, the record is cleared and the walk
 * restarts, so the search wraps back to the first match. The Tree setter and ValueChanged both
 * keep the button enabled only while a tree is set and the trimmed input is not blank.
 */
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Design
{
    public partial class FormSearch : Form
    {
        private UltraTree tree;
        /// <summary>
        /// Nodes already visited by the current search run; checking against this list is what
        /// makes repeated searches move forward instead of reselecting the same node.
        /// </summary>
        private List<UltraTreeNode> foundNodes = new List<UltraTreeNode>();


        public FormSearch()
        {
            InitializeComponent();

            ultraButton1.Enabled = false;
        }

        public UltraTree Tree
        {
            get
            {
                return tree;
            }

            set
            {
                tree = value;
                if (tree != null && ultraTextEditor1.Text.Trim() != string.Empty)
                    ultraButton1.Enabled = true;
                else
                    ultraButton1.Enabled = false;
            }
        }

        private void ultraButton1_Click(object sender, EventArgs e)
        {
            Search();
        }

        private void Search()
        {
            // A false result means every match has been visited. If matches exist, clearing the
            // list and searching again wraps around to the first one. If the list was already
            // empty, there is no match at all and nothing happens.
            if (!Search(ultraTextEditor1.Text.ToLower(), tree.Nodes))
            {
                if (foundNodes.Count > 0)
                {
                    foundNodes.Clear();
                    var ret = Search(ultraTextEditor1.Text.ToLower(), tree.Nodes);
                }

            }
        }

        private bool Search(string text, TreeNodesCollection nodes)
        {
            foreach (var node in nodes)
            {
                // The parent is tested before its children, so for a parent "Data" and child
                // "Database", searching "data" selects the parent first and the child on the next
                // search.
                if (node.Text.ToLower().Contains(text) && !foundNodes.Contains(node))
                {
                    node.Selected = true;
                    node.BringIntoView(true);
                    foundNodes.Add(node);
                    return true;
                }

                var ret = Search(text, node.Nodes);
                if (ret)
                    return true;
            }

            return false;
        }

        private void ultraTextEditor1_ValueChanged(object sender, EventArgs e)
        {
            if (tree == null || ultraTextEditor1.Text.Trim() == string.Empty)
                ultraButton1.Enabled = false;
            else
                ultraButton1.Enabled = true;

            // Changing the text starts a fresh run, so the next search begins again from the top
            // of the tree.
            foundNodes = new List<UltraTreeNode>();
        }

        public void EnterEditMode()
        {
            ultraTextEditor1.Focus();
        }

        private void FormSearch_Load(object sender, EventArgs e)
        {
            ultraTextEditor1.Editor.SelectionStart = 0;
        }

        private void ultraTextEditor1_KeyDown(object sender, KeyEventArgs e)
        {
            // Return only searches when a tree is attached, because Search reads tree.Nodes
            // directly.
            if (e.KeyCode == Keys.Return && tree!=null)
            {
                Search();
            }

            if (e.KeyCode == Keys.Escape)
            {
                Hide();
            }
        }
    }
}
