/*
 * A serializable Practice subtype. The default constructor sets canART, and the named one passes
 * true to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceNumberPractice : Practice
{
  public InvoiceNumberPractice() => canART = true;

  public InvoiceNumberPractice(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
