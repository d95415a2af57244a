using System.Collections.Generic;
using System.Windows.Forms;
namespace Bob
{
    /// <summary>
    /// Group of field names shown under a tree node
    /// </summary>
    public class TreeNodeGroup
    {
        /// <summary>
        /// Title shown on the tree node.
        /// </summary>
        string name;
        string key;
        List<string> fieldnames;
        TreeNode nd;
        /// <summary>
        /// TreeNodeGroup
        /// </summary>
        /// <param name="key"> key</param>
        /// <param name="name">title displayed in tree node</param>
        /// <param name="fieldnames">fieldnames</param>
        public TreeNodeGroup(string key, string name, List<string> fieldnames)
        {
            this.name = name;
            this.key = key;
            // The caller's list is stored, not copied, so later changes to it show through
            // FieldNames.
            this.fieldnames = fieldnames;
            // No tree node yet; TreeNode stays null until set through the property.
            nd = null;
        }

        /// <summary>
        /// TreeNodeGroup
        /// </summary>
        /// <param name="name">title displayed in tree node</param>
        /// <param name="fieldnames">fieldnames</param>
        /// <param name="node">tree node</param>
        public TreeNodeGroup(string name, List<string> fieldnames, TreeNode node)
        {
            // This constructor sets no key, so Key stays null until assigned.
            this.name = name;
            this.fieldnames = fieldnames;
            nd = node;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// Key
        /// </summary>
        public string Key { get { return key; } set { key = value; } }

        /// <summary>
        /// fieldnames
        /// </summary>
        public List<string> FieldNames { get { return fieldnames; } set { fieldnames = value; } }

        /// <summary>
        /// TreeNode
        /// </summary>
        public TreeNode TreeNode { get { return nd; } set { nd = value; } }
    }
}
