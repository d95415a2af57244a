using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Modules.InvoiceItems
{
	/// <summary>
	/// Interprets the item table of an invoice document against the invoice's totals: the table
	/// and the total, VAT, VAT rate, net and expenses fields go to the invoice item interpretation
	/// of InvoiceCENTER.Data, which classifies the rows and sets the table's state.
	/// </summary>
	public class InvoiceItems
	{
		/// <summary>The document fields of the invoice totals, as the invoice verification names them.</summary>
		public const string TotalAmountField = "InvoiceTotalAmount";
		public const string VatAmountField = "InvoiceVatAmount";
		public const string VatRateField = "InvoiceVatRate";
		public const string NetAmountField = "InvoiceNetAmount";
		public const string ExpensesField = "InvoiceExpenses";

		private static readonly ITrace trace = TraceManager.GetTracer(typeof(InvoiceItems));
		private readonly InvoiceCENTER.Data.InvoiceItems interpretation = new InvoiceCENTER.Data.InvoiceItems();

		/// <summary>Finds the fields itself: the document's first table and the totals under their usual names.</summary>
		public void InterpretInvoiceItems(Document doc)
		{
			Table items = null;
			foreach (IField field in doc.Fields)
			{
				items = field as Table;
				if (items != null)
					break;
			}
			Interpret(doc, items, doc.Fields[TotalAmountField] as Field);
		}

		/// <summary>Takes the item table and the total amount from the fields named.</summary>
		public void InterpretInvoiceItems(Document doc, string invoiceItemsField, string invoiceTotalField)
		{
			Interpret(doc, doc.Fields[invoiceItemsField] as Table, doc.Fields[invoiceTotalField] as Field);
		}

		private void Interpret(Document doc, Table items, Field totalAmount)
		{
			if (items == null)
			{
				trace.WriteFine("Document '" + doc.Name + "' has no invoice item table.");
				return;
			}
			interpretation.InterpretInvoiceItems(items, totalAmount,
				doc.Fields[VatAmountField] as Field,
				doc.Fields[VatRateField] as Field,
				doc.Fields[NetAmountField] as Field,
				doc.Fields[ExpensesField] as Field);
		}
	}
}
