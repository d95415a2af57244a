/*
 * Practice subtype whose parameterless constructor sets canART true, while the named constructor
 * only forwards its arguments and false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceConsignorNamePractice : Practice
  {
    public InvoiceConsignorNamePractice() : base() {
      canART = true;
    }
    public InvoiceConsignorNamePractice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
