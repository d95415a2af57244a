/*
 * A serializable Practice subtype. The parameterless constructor sets canART, and the named
 * constructor passes true to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceVatRatePractice3 : Practice
{
  public InvoiceVatRatePractice3() => canART = true;

  public InvoiceVatRatePractice3(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
