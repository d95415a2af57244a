using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace Bob
{
    /// <summary>
    /// Comparer to sort OutputFields by their names
    /// </summary>
    public class ofSort : IComparer<DalmeVia.Common.OutputField>
    {
        /// <summary>
        /// Compares the given <i>OutputFields</i> by their names.
        /// </summary>
        /// <param name="of1">OutputField one</param>
        /// <param name="of2">OutputField two</param>
        /// <returns>The result of the comparison. Less than zero means of1 is less than of2, zero means equal and
        /// greater than zero means of1 is greater than of2</returns>
        public int Compare(DalmeVia.Common.OutputField of1, DalmeVia.Common.OutputField of2)
        {
            // Culture-sensitive comparison of names; a null name sorts before any non-null name.
            return string.Compare(of1.Name, of2.Name);
        }
    }

    /// <summary>
    /// Comparer to sort tree view nodes
    /// </summary>
    public class NodeSorter : IComparer
    {
        /// <summary>
        /// Fixed order of the known top-level nodes. Names must match Name exactly, case included.
        /// </summary>
        Dictionary<string, int> sequence = new Dictionary<string, int>()
                    {
                        { "General",0},
                        {"Archive Document Types",1},
                        {"Validation",2},
                        {"Fields",3},
                        {"Rules",4},
                        {"Scripting",5}
                    };
        /// <summary>Sorts two tree nodes</summary>
        /// <param name="node1">First tree node</param>
        /// <param name="node2">Second tree node</param>
        /// <returns>Less than zero = Node 1 is less than node 2; Zero = Same; Larger than zero = Node 1 is larger than node 2</returns>
        public int Compare(object node1, object node2)
        {

            int ret = 0;

            // Both arguments must be TreeNode; any other type throws InvalidCastException here.
            TreeNode x = (TreeNode)node1;
            TreeNode y = (TreeNode)node2;
            
            if (sequence.ContainsKey(x.Name) && sequence.ContainsKey(y.Name))
            {
                // The node with the lower sequence value sorts first, e.g. "Fields" (3) before
                // "Rules" (4).
                ret = sequence[x.Name] < sequence[y.Name] ? -1 : 1;
            }
            else if (sequence.ContainsKey(x.Name) && !sequence.ContainsKey(y.Name))
            {
                // Known nodes always sort ahead of every unknown node.
                ret = -1;
            }
            else if (!sequence.ContainsKey(x.Name) && sequence.ContainsKey(y.Name))
            {
                ret = 1;
            }
            else
            {
                // Two unknown nodes fall back to alphabetical order by Name.
                ret = string.Compare(x.Name, y.Name);
            }

            return ret;
        }
    }

    /// <summary>
    /// Comparer to sort BobFunctions by their DisplayNames
    /// </summary>
    public class BobSorter : IComparer<BobFunction>
    {
        /// <summary>
        /// Compares the given <i>BobFunctions</i> by their names.
        /// </summary>
        /// <param name="tp1">BobFunctions one</param>
        /// <param name="tp2">BobFunctions two</param>
        /// <returns>The result of the comparison. Less than zero means tp1 is less than tp2, zero means equal and
        /// greater than zero means tp1 is greater than tp2</returns>
        public int Compare(BobFunction tp1, BobFunction tp2)
        {
            // Culture-sensitive comparison; a null DisplayName sorts first.
            return string.Compare(tp1.DisplayName, tp2.DisplayName);
        }        
    }


    /// <summary>
    /// Comparer to sort CultureInfos by their EnglishName
    /// </summary>
    public class CultureInfoSorter : IComparer<CultureInfo>
    {
        /// <summary>
        /// Compares the given <i>CultureInfos</i> by their names.
        /// </summary>
        /// <param name="ci1">CultureInfos one</param>
        /// <param name="ci2">CultureInfos two</param>
        /// <returns>The result of the comparison. Less than zero means ci1 is less than ci2, zero means equal and
        /// greater than zero means ci1 is greater than ci2</returns>
        public int Compare(CultureInfo ci1, CultureInfo ci2)
        {
            // EnglishName is the same in every UI language, so the list order stays fixed, e.g.
            // "French (France)" before "German (Germany)".
            return string.Compare(ci1.EnglishName, ci2.EnglishName);
        }
    }
}
