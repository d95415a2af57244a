/*
 * Practice subtype whose default constructor clears canART; the named constructor passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceVatID1Practice : Practice
  {
    public InvoiceVatID1Practice() { canART = false; }
    public InvoiceVatID1Practice(string name, string id, string group) : base(name, id, group, false) { }   
  }
}
