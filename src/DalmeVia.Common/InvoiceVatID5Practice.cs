/*
 * Practice subtype; the parameterless constructor sets canART false, and the named one passes its
 * arguments plus false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceVatID5Practice : Practice
  {
    public InvoiceVatID5Practice() : base() {
       canART = false;
    }
    public InvoiceVatID5Practice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
