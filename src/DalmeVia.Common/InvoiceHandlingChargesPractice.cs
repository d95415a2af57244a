/*
 * Practice subtype whose default constructor sets both canART and canFixART false; the named
 * constructor passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceHandlingChargesPractice : Practice
  {
    public InvoiceHandlingChargesPractice() 
    {
      canART = false;
      canFixART = false;
    }
    public InvoiceHandlingChargesPractice(string name, string id, string group) : base(name, id, group, false) { }   
  }
}
