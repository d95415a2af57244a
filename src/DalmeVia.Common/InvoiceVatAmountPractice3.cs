/*
 * A serializable Practice subtype. The parameterless constructor sets canART, and the named
 * constructor passes true to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceVatAmountPractice3 : Practice
{
  public InvoiceVatAmountPractice3() => canART = true;

  public InvoiceVatAmountPractice3(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
