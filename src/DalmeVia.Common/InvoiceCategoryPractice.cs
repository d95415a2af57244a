/*
 * Practice subtype; the parameterless constructor sets canART false, and the named constructor
 * hands its arguments plus false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceCategoryPractice : Practice
  {
    public InvoiceCategoryPractice() : base() {
       canART = false;
    }
    public InvoiceCategoryPractice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
