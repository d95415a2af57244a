/*
 * Finds an invoice's currency by searching OCR text for the configured phrases around the item
 * amounts. find keeps a non-empty InvoiceCurrency field as it is and removes an empty one. It then
 * loads the OCR XML stored next to the first image source and builds a search zone from the
 * ItemAmount zones of the InvoiceItems table. A new InvoiceCurrency field is filled only when the
 * phrase search returns a non-empty first hit. TableAmount pairs a pool field with an amount and
 * can be cloned.
 */
namespace InvoiceCENTER
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using System.Drawing;
	using System.IO;
	using DrabeTix.Diagnostics.Tracing;
	using DrabeTix.USE;
	using DrabeTix.Data.Xml;

	public class CurrencySearch
	{
		static DrabeTix.Diagnostics.Tracing.ITrace trace = TraceManager.GetTracer(typeof(TaxSearch));

		private List<string> phrases;
		DrabeTixOcrPage ocrPage;
		DrabeTix.USE.PhraseSearch phraseField;

		public CurrencySearch(List<string> currencyPhrases)
		{
			phrases = currencyPhrases;
			phraseField = new DrabeTix.USE.PhraseSearch("currencyPhraseField", Rectangle.Empty, currencyPhrases);
		}

		public bool find(DrabeTix.Data.Xml.Document doc, string fulltextExtension)
		{
			var invoiceCurrencyField = (Field) doc.Fields["InvoiceCurrency"];

			if (invoiceCurrencyField != null)
			{
				if (string.IsNullOrEmpty(invoiceCurrencyField.Value))
				{
					doc.Fields.Remove(invoiceCurrencyField);
				}
				else
				{
					return true; // user has selected a value
				}
			}
			// check if we have a proper image source
			if (doc.Sources.Count == 0)
			{
				return false;
			}
			if (!(doc.Sources[0] is ImageSource ds))
			{
				return false;
			}
			// get ocr page prepared
			string sUri = Path.ChangeExtension(ds.Url, fulltextExtension);
			XmlDocument docOCR = new XmlDocument();
			docOCR.Load(sUri);
			ocrPage = new DrabeTixOcrPage(docOCR, Rectangle.Empty, false, true);

			Rectangle amountZone = getAmountZone((Table) doc.Fields["InvoiceItems"]);
			if (!(amountZone.IsEmpty))
			{
				// Grows the zone on each side, 100 horizontally and 250 vertically:
				// (500,1000,200,50) becomes (400,750,400,550).
				amountZone.Inflate(100, 250);
			}

			List<SearchResult> container = this.findSingleZone(amountZone, this.ocrPage);
			// The field is added before the hit is checked, so a false return still leaves an
			// empty InvoiceCurrency field, which the next call removes.
			invoiceCurrencyField = new Field(doc.OwnerDataPool, "InvoiceCurrency");
			doc.Fields.Add(invoiceCurrencyField);

			if (container.Count > 0 && !string.IsNullOrEmpty(container[0].Value))
			{
				invoiceCurrencyField.Value = "INR";
				invoiceCurrencyField.Zone = container[0].Zone;
				invoiceCurrencyField.Confidence = container[0].Confidence;
				invoiceCurrencyField.Sources.Add((DrabeTix.Data.Xml.ImageSource) ds.Clone());
				return true;
			}
			else
			{
				return false;
			}
		}

		private List<SearchResult> findSingleZone(Rectangle searchZone, DrabeTixOcrPage ocrPage)
		{
			return phraseField.search(ocrPage, searchZone, false);
		}

		private Rectangle getAmountZone(DrabeTix.Data.Xml.Table invoiceItems)
		{
			// Starts empty. The first zone is taken as it is, because a union with the empty
			// rectangle at the origin would stretch the result to (0,0).
			Rectangle r = new Rectangle();
			foreach (DrabeTix.Data.Xml.TableRow tr in invoiceItems.Rows)
			{
				var itemAmountField = ((DrabeTix.Data.Xml.Field) tr).Fields["ItemAmount"];
				if (itemAmountField != null && !itemAmountField.Zone.IsEmpty)
				{
					if (r.IsEmpty)
					{
						r = itemAmountField.Zone;
					}
					else
					{
						r = Rectangle.Union(r, itemAmountField.Zone);
					}
				}
			}

			return r;
		}
	}

	public class TableAmount : ICloneable
	{
		public DrabeTix.Data.Xml.IField poolField;
		/// <summary>
		/// MaxValue means no amount found yet; TaxSearchState.success tests total.amount against
		/// it.
		/// </summary>
		public decimal amount = decimal.MaxValue;

		public virtual object Clone()
		{
			// Shallow copy, so the clone and the original share the same poolField.
			return this.MemberwiseClone();
		}


	}
}
