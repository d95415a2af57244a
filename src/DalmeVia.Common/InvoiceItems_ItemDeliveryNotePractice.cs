/*
 * A Practice subtype whose two constructors both turn off canART, canFixART, canBeChanged and
 * canBeDeleted. The named constructor also passes false to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceItems_ItemDeliveryNotePractice : Practice
{
  public InvoiceItems_ItemDeliveryNotePractice()
  {
    canART = false;
    canFixART = false;
    canBeChanged = false;
    canBeDeleted = false;
  }

  public InvoiceItems_ItemDeliveryNotePractice(string name, string id, string group)
    : base(name, id, group, false)
  {
    canART = false;
    canFixART = false;
    canBeChanged = false;
    canBeDeleted = false;
  }
}
