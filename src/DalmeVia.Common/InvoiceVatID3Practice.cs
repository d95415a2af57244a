/*
 * Practice subtype; the parameterless constructor sets canART false, and the named one passes its
 * arguments plus false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceVatID3Practice : Practice
  {
    public InvoiceVatID3Practice() : base() {
       canART = false;
    }
    public InvoiceVatID3Practice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
