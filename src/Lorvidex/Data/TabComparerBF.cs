/*
 * Applies the TabComparer ordering to BusinessFields through their internal outputField: ascending
 * TabOrder, 0 after all non-zero orders, and ties broken by position in the list passed to the
 * constructor. Fields with no output field or no presentation properties come before all others.
 */
namespace Lorvidex.Data
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using DalmeVia.Common;
	#endregion
    /// <summary>
    /// Comparer for Sorting OutputFields BusinessFields
    /// </summary>
    public class TabComparerBF : IComparer<BusinessField>
    {
        private List<OutputField> opfs;

        public TabComparerBF(List<DalmeVia.Common.OutputField> opfs)
        {
            this.opfs = opfs;
        }

        #region IComparer<BusinessField> Members

        public int Compare(BusinessField bf1, BusinessField bf2)
        {
            // Fields with no output field or no presentation properties sort first. When both
            // sides lack them, they compare as equal.
            if ((bf1.outputField == null || bf1.outputField.PresentationProperties == null)
                && (bf2.outputField == null || bf2.outputField.PresentationProperties == null))
            {
                return 0;
            }
            if (bf2.outputField == null || bf2.outputField.PresentationProperties == null)
            {
                return 1;
            }
            if (bf1.outputField == null || bf1.outputField.PresentationProperties == null)
            {
                return -1;
            }
            // Equal TabOrders, including two zeros, fall back to index in opfs. For example, two
            // fields at indexes 2 and 5 give -1, so the field at 2 comes first.
            if (bf1.outputField.PresentationProperties.TabOrder == bf2.outputField.PresentationProperties.TabOrder)
            {
                var o1 = opfs.IndexOf(bf1.outputField);
                var o2 = opfs.IndexOf(bf2.outputField);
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
            // Zero means no tab order was set, so such a field sorts after any field with an
            // order. For example, orders 0 and 4 give 1, so 4 comes first.
            if (bf1.outputField.PresentationProperties.TabOrder == 0)
            {
                return 1;
            }
            if (bf2.outputField.PresentationProperties.TabOrder == 0)
            {
                return -1;
            }
            if (bf1.outputField.PresentationProperties.TabOrder > bf2.outputField.PresentationProperties.TabOrder)
            {
                return 1;
            }
            if (bf1.outputField.PresentationProperties.TabOrder < bf2.outputField.PresentationProperties.TabOrder)
            {
                return -1;
            }
            return 0;
        }

        #endregion
    }
}
