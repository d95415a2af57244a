/*
 * Practice subtype with canART true, set directly by the parameterless constructor and passed as
 * true to the base by the named one.
 */
using System;

namespace DalmeVia.Common
{

  [Serializable]
  public class InvoiceCodePractice : Practice
  {
    public InvoiceCodePractice() : base()
    {
      this.canART = true;
    }

    public InvoiceCodePractice(string name, string id, string group) : base(name, id, group, true)
    {
    }

  }
}
