/*
 * Practice subtype: the default constructor clears canART, and the named one passes false to base.
 */
using System;
using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceEducationCessPractice : Practice
  {
    public InvoiceEducationCessPractice() { canART = false; }
    public InvoiceEducationCessPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
