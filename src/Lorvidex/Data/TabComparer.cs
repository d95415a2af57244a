/*
 * Orders OutputFields by PresentationProperties.TabOrder ascending, with 0 treated as unset and
 * placed after every non-zero order. Fields with equal TabOrder keep the relative order they have
 * in the list passed to the constructor, so the sort is deterministic even with an unstable sort
 * algorithm.
 */
namespace Lorvidex.Data
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using DalmeVia.Common;
	#endregion
    /// <summary>
    /// Comparer for Sorting OutputFields
    /// </summary>
    public class TabComparer : IComparer<OutputField>
    {
        private List<OutputField> opfs;

        public TabComparer(List<DalmeVia.Common.OutputField> outputfields)
        {
            opfs = outputfields;
        }

        #region IComparer<OutputField> Members

        /// <summary>
        /// Example: TabOrders 3, 0, 1 sort as 1, 3, 0. On a tie, a field missing from opfs gets
        /// index -1 and sorts before listed ones.
        /// </summary>
        public int Compare(OutputField of1, OutputField of2)
        {
            if (of1.PresentationProperties.TabOrder == of2.PresentationProperties.TabOrder)
            {
                var o1 = opfs.IndexOf(of1);
                var o2 = opfs.IndexOf(of2);
                if (o1 == o2)
                {
                    return 0;
                }
                else if (o1 > o2)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            if (of1.PresentationProperties.TabOrder == 0)
            {
                return 1;
            }
            if (of2.PresentationProperties.TabOrder == 0)
            {
                return -1;
            }
            if (of1.PresentationProperties.TabOrder > of2.PresentationProperties.TabOrder)
            {
                return 1;
            }
            if (of1.PresentationProperties.TabOrder < of2.PresentationProperties.TabOrder)
            {
                return -1;
            }
            return 0;
        }

        #endregion
    }
}
