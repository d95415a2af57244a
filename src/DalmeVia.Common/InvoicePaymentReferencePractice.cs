/*
 * A serializable Practice subtype. The parameterless constructor sets canART, and the named
 * constructor passes true to the base constructor.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoicePaymentReferencePractice : Practice
{
  public InvoicePaymentReferencePractice() => canART = true;

  public InvoicePaymentReferencePractice(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
