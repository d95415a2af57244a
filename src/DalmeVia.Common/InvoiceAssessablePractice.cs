/*
 * Practice subtype: the parameterless constructor sets canART false; the named one passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceAssessablePractice : Practice
  {
    public InvoiceAssessablePractice() { canART = false; }
    public InvoiceAssessablePractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
