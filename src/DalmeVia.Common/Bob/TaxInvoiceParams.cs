/*
 * Default parameters for the tax invoice function, identified by TaxInvoiceFunction's full type
 * name and using scenario DSE under user field "TaxInvoice".
 */
using System;
using DalmeVia.Common;
using DrabeTix.Data.Xml;

namespace Bob
{
    [Serializable]
    public class TaxInvoiceParams : DSEParams
    {
        public TaxInvoiceParams()
        {
            this.Id = typeof(TaxInvoiceFunction).FullName;
            this.Name = "TaxInvoice";
            this.UseScenarioDSE = true;

            this.UserFieldName = "TaxInvoice";
        }
    }
}
