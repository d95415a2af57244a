/*
 * A serializable Practice subtype. The parameterless constructor sets canART, and the named
 * constructor passes true to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceTotalTaxAmountPractice : Practice
{
  public InvoiceTotalTaxAmountPractice() => canART = true;

  public InvoiceTotalTaxAmountPractice(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
