/*
 * Provides helper types for a form built from tree nodes. Small holders pair a string with a user
 * control, or a group name and field names with an optional tree node. Two comparers order output
 * fields and tree nodes by name, and NodeSorter moves some fixed section names ahead of or behind
 * the others.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using DrabeTix.Runtime.Configuration;

namespace DalmeVia.Common
{
    /// <summary>
    /// Data for InvoicesPropertiesDialog
    /// </summary>
    public partial class InvoicePropertiesDialog : Form
    {
    }

    public class MyDictValue
    {
        public MyDictValue(string value1, UserControl value2)
        {
            Value1 = value1;
            Value2 = value2;
        }
        public string Value1 { get; }

        public UserControl Value2 { get; set; }
    }

    /// <summary>
    /// class contenting for tree grouping
    /// </summary>
    public class TreeNodeGroup
    {
        /// <summary>
        /// Only the second constructor or the TreeNode setter sets this; the key-based constructor
        /// leaves it null.
        /// </summary>
        System.Windows.Forms.TreeNode nd;

        public TreeNodeGroup(string key, string name, List<string> fieldnames)
        {
            this.Name = name;
            this.Key = key;
            this.FieldNames = fieldnames;
            this.nd = null;
        }

        /// <summary>
        /// Leaves Key null and ties the group to an existing tree node instead.
        /// </summary>
        public TreeNodeGroup(string name, List<string> fieldnames, System.Windows.Forms.TreeNode node)
        {
            this.Name = name;
            this.FieldNames = fieldnames;
            this.nd = node;
        }

        public string Name { get; set; }

        public string Key { get; set; }

        public List<string> FieldNames { get; set; }

        public System.Windows.Forms.TreeNode TreeNode
        {
            get { return nd; }
            set { nd = value; }
        }

    }

    public class ofSort : IComparer<OutputField>
    {
        /// <summary>
        /// Orders by Name with culture-sensitive string.Compare; a null name sorts before any
        /// non-null one.
        /// </summary>
        public int Compare(OutputField of1, OutputField of2)
        {
            return string.Compare(of1.Name, of2.Name);
        }
    }

    public class NodeSorter : System.Collections.IComparer
    {
        public int Compare(object o1, object o2)
        {
            int order = 0;
            System.Windows.Forms.TreeNode tn1 = (System.Windows.Forms.TreeNode)o1;
            System.Windows.Forms.TreeNode tn2 = (System.Windows.Forms.TreeNode)o2;

            // Each pair of checks pins one name to the front and its partner to the back before
            // the alphabetical fallback. For tn1 "Rules" and tn2 "Elements", only the fourth check
            // matches and gives 1, so Rules follows Elements.
            if ((tn1.Name == "General" || tn2.Name == "Advanced"))
                order = -1;
            else if ((tn2.Name == "General" || tn1.Name == "Advanced"))
                order = 1;

            else if ((tn1.Name == "Display Culture" || tn2.Name == "Rules"))
                order = -1;
            else if ((tn2.Name == "Display Culture" || tn1.Name == "Rules"))
                order = 1;

            else if ((tn1.Name == "Sending Countries" || tn2.Name == "Custom Fields"))
                order = -1;
            else if ((tn1.Name == "VAT Rates" && tn2.Name == "Elements"))
                order = -1;
            else if ((tn2.Name == "VAT Rates" && tn1.Name == "Elements"))
                order = 1;
            else if ((tn2.Name == "Sending Countries" || tn1.Name == "Custom Fields"))
                order = 1;
            // Names that match none of the checks fall back to culture-sensitive alphabetical
            // order.
            if (order == 0)
            {
                order = string.Compare(tn1.Name, tn2.Name);
            }
            return order;
        }
    }
}
