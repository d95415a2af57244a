/*
 * Practice subtype; the parameterless constructor sets canART false, and the named one passes its
 * arguments plus false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceVatID2Practice : Practice
  {
    public InvoiceVatID2Practice() : base() {
       canART = false;
    }
    public InvoiceVatID2Practice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
