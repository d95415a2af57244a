/*
 * A serializable Practice subtype. The parameterless constructor sets canART, and the named
 * constructor passes true to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceVatRatePractice1 : Practice
{
  public InvoiceVatRatePractice1() => canART = true;

  public InvoiceVatRatePractice1(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
