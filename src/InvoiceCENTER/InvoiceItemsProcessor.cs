using DrabeTix.Data.Xml;
using InvoiceCENTER.Data;

namespace InvoiceCENTER
{
	/// <summary>
	/// Work on a document's invoice items after the table reading and the line matching (in no
	/// folder; written from its callers, the line matching and the verification transformer).
	/// </summary>
	public static class InvoiceItemsProcessor
	{
		/// <summary>
		/// Removes the rows that the item table holds beside the item lines: those whose ItemType the
		/// interpretation gave to a total, net, VAT, subtotal, carry-over or below-the-end line (any
		/// type but simple, expenses and discount). Rows without a type stay.
		/// </summary>
		public static void RemoveAdditionalItems(Document document)
		{
			Table items = document == null ? null : document.Fields["InvoiceItems"] as Table;
			if (items == null)
				return;
			for (int i = items.Rows.Count - 1; i >= 0; i--)
			{
				IField type = ((TableRow)items.Rows[i]).Fields[InvoiceItems.RENRELOR_INVOICEITEM_TYPE];
				if (type != null && type.Value != "" && type.Value != InvoiceItems.RENRELOR_ITEMTYPE_SIMPLE
					&& type.Value != InvoiceItems.RENRELOR_ITEMTYPE_EXPENSES && type.Value != InvoiceItems.RENRELOR_ITEMTYPE_DISCOUNT)
					items.Rows.RemoveAt(i);
			}
		}
	}
}
