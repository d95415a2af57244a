/*
 * A serializable Practice subtype. The parameterless constructor sets canART, and the named
 * constructor passes true to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceVatAmountPractice4 : Practice
{
  public InvoiceVatAmountPractice4() => canART = true;

  public InvoiceVatAmountPractice4(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
