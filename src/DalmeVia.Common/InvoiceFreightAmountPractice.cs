/*
 * Practice subtype: the default constructor sets canART and canFixART false, and the named one
 * passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceFreightAmountPractice : Practice
  {
    public InvoiceFreightAmountPractice() 
    {
      canART = false;
      canFixART = false;
    }
    public InvoiceFreightAmountPractice(string name, string id, string group) : base(name, id, group, false) { }   
  }
}
