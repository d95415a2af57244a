/*
 * Practice subtype; both constructors set canART, canBeChanged and canBeDeleted to false, the
 * named one only after first passing false to the base constructor.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceItems_ItemPOLineNumberPractice : Practice
  {
    public InvoiceItems_ItemPOLineNumberPractice()
    {
      this.canART = false;
      this.canBeChanged = false;
      this.canBeDeleted = false;
    }

    public InvoiceItems_ItemPOLineNumberPractice(string name, string id, string group)
      : base(name, id, group, false)
    {
      this.canART = false;
      this.canBeChanged = false;
      this.canBeDeleted = false;
    }
  }
}
