/*
 * Practice subtype: the parameterless constructor sets canART false, and the named one passes
 * false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceRequesterEmailPractice : Practice
  {
    public InvoiceRequesterEmailPractice() { canART = false; }
    public InvoiceRequesterEmailPractice(string name, string id, string group) : base(name, id, group, false) { }   
  }
}
