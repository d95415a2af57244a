/*
 * Practice subtype; the parameterless constructor sets canART true, and the named one passes its
 * arguments plus false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceContractNoPractice : Practice
  {
    public InvoiceContractNoPractice() : base() {
       canART = true;
    }
    public InvoiceContractNoPractice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
