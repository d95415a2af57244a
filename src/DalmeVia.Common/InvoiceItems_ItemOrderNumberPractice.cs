/*
 * A Practice subtype whose two constructors clear canART, canBeChanged and canBeDeleted and leave
 * canFixART untouched. The named constructor passes false to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceItems_ItemOrderNumberPractice : Practice
{
  public InvoiceItems_ItemOrderNumberPractice()
  {
    canART = false;
    canBeChanged = false;
    canBeDeleted = false;
  }

  public InvoiceItems_ItemOrderNumberPractice(string name, string id, string @group)
    : base(name, id, group, false)
  {
    canART = false;
    canBeChanged = false;
    canBeDeleted = false;
  }
}
