/*
 * A Practice subtype in which every constructor clears canBeChanged and canBeDeleted and replaces
 * the ExtractionField initializer with null. canART is false unless the four-argument overload
 * supplies it.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceItemsPractice : Practice
{
  public Practice ExtractionField { get; set; } = new Practice();

  public InvoiceItemsPractice()
  {
    canART = false;
    canBeChanged = false;
    canBeDeleted = false;
    ExtractionField = null;
  }

  public InvoiceItemsPractice(string name, string id, string @group)
    : base(name, id, group, false)
  {
    canART = false;
    canBeChanged = false;
    canBeDeleted = false;
    ExtractionField = null;
  }

  public InvoiceItemsPractice(string name, string id, string @group, bool canART)
    : base(name, id, group, canART)
  {
    // Assigned again after the base call, so the given value holds whatever the base constructor
    // did with it.
    this.canART = canART;
    canBeChanged = false;
    canBeDeleted = false;
    ExtractionField = null;
  }
}
