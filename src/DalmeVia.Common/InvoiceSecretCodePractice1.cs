/*
 * Practice subtype with canART true, set directly when parameterless and passed as true to the
 * base constructor otherwise.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceSecretCodePractice1 : Practice
  {
    public InvoiceSecretCodePractice1() : base()
    {
      this.canART = true;
    }

    public InvoiceSecretCodePractice1(string name, string id, string group) : base(name, id, group, true)
    {
    }
  }
}
