/*
 * Practice subtype whose default constructor sets canART false; the named one passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceVatRatePractice : Practice
  {
    public InvoiceVatRatePractice() { canART = false; }
    public InvoiceVatRatePractice(string name, string id, string group) : base(name, id, group, false) { }   
  }
}
