/*
 * A serializable Practice subtype. Its parameterless constructor sets canART, and its named
 * constructor passes true to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceCurrencyPractice : Practice
{
  public InvoiceCurrencyPractice() => canART = true;

  public InvoiceCurrencyPractice(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
