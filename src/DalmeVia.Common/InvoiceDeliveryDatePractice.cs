/*
 * An InvoiceDatePractice with no members of its own. The parameterless constructor sets canART,
 * and the named one defers to the base.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceDeliveryDatePractice : InvoiceDatePractice
{
  public InvoiceDeliveryDatePractice() => canART = true;

  public InvoiceDeliveryDatePractice(string name, string id, string @group)
    : base(name, id, group)
  {
  }
}
