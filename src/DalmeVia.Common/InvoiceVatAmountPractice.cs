/*
 * A serializable Practice subtype. The parameterless constructor sets canART, and the named
 * constructor passes true to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceVatAmountPractice : Practice
{
  public InvoiceVatAmountPractice() => canART = true;

  public InvoiceVatAmountPractice(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
