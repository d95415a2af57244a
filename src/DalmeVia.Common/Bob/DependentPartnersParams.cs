/*
 * Default parameters that tie a DependentPartnersFunction to its full type name under the name
 * DependentPartners.
 */
using System;
using DalmeVia.Common;

namespace Bob
{
    [Serializable]
    public class DependentPartnersParams : BobParams
    {

        public DependentPartnersParams()
        {
            this.Id = typeof(DependentPartnersFunction).FullName;
            this.Name = "DependentPartners";
        }
    }
}
