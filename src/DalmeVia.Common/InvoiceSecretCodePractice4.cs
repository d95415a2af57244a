/*
 * Practice subtype with canART true, set directly when parameterless and passed as true to the
 * base constructor otherwise.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceSecretCodePractice4 : Practice
  {
    public InvoiceSecretCodePractice4() : base()
    {
      this.canART = true;
    }

    public InvoiceSecretCodePractice4(string name, string id, string group)
      : base(name, id, group, true)
    {
    }
  }
}
