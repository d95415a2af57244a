/*
 * An InvoiceItemsPractice that always turns canART on and clears canBeChanged and canBeDeleted.
 * Its named constructor uses the base overload with true, and its private extractionField is
 * nulled in each constructor.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceItemsARTPractice : InvoiceItemsPractice
{
  private Practice extractionField = new Practice();

  public InvoiceItemsARTPractice()
  {
    canART = true;
    canBeChanged = false;
    canBeDeleted = false;
    extractionField = null;
  }

  public InvoiceItemsARTPractice(string name, string id, string @group)
    : base(name, id, group, true)
  {
    canART = true;
    canBeChanged = false;
    canBeDeleted = false;
    extractionField = null;
  }
}
