/*
 * Practice subtype; the parameterless constructor sets canART false, and the named one passes its
 * arguments plus false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceVatID4Practice : Practice
  {
    public InvoiceVatID4Practice() : base() {
       canART = false;
    }
    public InvoiceVatID4Practice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
