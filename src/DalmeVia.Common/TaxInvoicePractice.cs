/*
 * Practice subtype whose default constructor sets canART false; the named constructor passes false
 * to base.
 */
using System;
using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class TaxInvoicePractice : Practice
  {
    public TaxInvoicePractice() { canART = false; }
    public TaxInvoicePractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
