/*
 * Orders NormField instances by StepName with string.Compare, and falls back to comparing
 * Description only when both step names are equal.
 */
using System.Collections.Generic;

namespace DalmeVia.Common
{
    public class NormComparer : IComparer<NormField>
    {
        public int Compare(NormField nf1, NormField nf2)
        {
            if (nf1.StepName == nf2.StepName)
            {
                return string.Compare(nf1.Description, nf2.Description);
            }
            else
            {
                return string.Compare(nf1.StepName, nf2.StepName);
            }
        }
    }

}
