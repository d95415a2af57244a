/*
 * Searches the KID candidates of a document for a payment reference that embeds the invoice number
 * and passes a check-digit test. The constructor copies every candidate of an IcKIDlist into the
 * PayRef table: one row per candidate, each with a "geoword" field carrying its source and page.
 * searchKID then tries KID_1 against the invoice number, and after that KID_2 and KID_3, which use
 * other table rows as the reference; the search stops at the first hit. The field passed in is
 * modified, since its value gets the found reference and the first "KID" keyword text appended.
 */
using DrabeTix.Data.Xml;
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
namespace InvoiceCENTER.Data
{
	public class IcPaymentRef: IcFld
	{
		/// <summary>
		/// Reference field read by KID_1 and extended with the results in KID.
		/// </summary>
		private Field Faktura;
		private DrabeTix.Data.Xml.Table PayRef;
		private int[] We1ght12_ = new int[]
		{
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2,
			1,
			2
		};
		public IcPaymentRef(Field Faktura, DataPool pool): base()
		{
			PayRef = new DrabeTix.Data.Xml.Table(pool, "LineTab");
			this.Faktura = Faktura;
			IcKIDlist icKIDlist = new IcKIDlist(pool);
			for (int i = 0; i < icKIDlist.Count; i++)
			{
				Field kidField = icKIDlist.GetField(i, "geoword");
				DataNode source = (DataNode)pool.ImportNode(IcList.Source(icKIDlist.Candidates[i]));
				kidField.Sources.Add(source);
				kidField.Annotations.Add(new Annotation(pool, "Page", icKIDlist.Candidates[i].Page.ToString()));
				DrabeTix.Data.Xml.TableRow row = new DrabeTix.Data.Xml.TableRow(pool, "row");
				row.Fields.Add(kidField);
				PayRef.Rows.Add(row);
			}
		}
		public Field searchKID()
		{
			return KID(Faktura);
		}
		private Field KID(Field Faktura)
		{
			DataPool ownerDataPool = Faktura.OwnerDataPool;
			Field x1 = new Field(ownerDataPool, "x1", "");
			Field y1 = new Field(ownerDataPool, "y1", "");
			bool found = false;
			// y1 only records the first row containing "KID"; it does not influence which
			// reference is chosen.
			y1 = testKeywordSearch(ownerDataPool, PayRef, y1);
			// The invoice number is only used when its state is Edited; otherwise the search goes
			// straight to searchAll.
			if (Faktura.State == DataState.Edited)
			{
				Field invoiceNumber = (Field)Faktura.Clone();
				found = KID_1(ref x1, invoiceNumber);
			}
			if (!found)
			{
				found = searchAll(PayRef, ref x1);
			}
			if (!found)
			{
				found = searchAllConcat(PayRef, ref x1);
			}
			// Faktura ends as "value; reference; keyword", for example "12345; 1234567; KID:",
			// with empty parts when nothing was found.
			Faktura.Value = Faktura.Value + "; " + x1.Value + "; " + y1.Value;
			Field paymentReference = (Field)x1.Clone();
			// Returned under the name InvoicePaymentReference; its value is empty when every
			// search fails.
			paymentReference.Rename("InvoicePaymentReference");
			return (Field)paymentReference.Clone();
		}
		private bool searchAll(DrabeTix.Data.Xml.Table PayRef, ref Field x1)
		{
			bool result = false;
			foreach (TableRow row in PayRef.Rows)
			{
				Field candidate = (Field)row.Fields["geoword"].Clone();
				// Only rows of 6 to 30 digits serve as the reference; each is passed to KID_2,
				// which scans the whole table for a longer value containing it.
				if (Regex.IsMatch(candidate.Value, "^[0-9]{6,30}$"))
				{
					result = KID_2(ref x1, candidate);
					if (result)
					{
						break;
					}
				}
			}
			return result;
		}
		private bool searchAllConcat(DrabeTix.Data.Xml.Table PayRef, ref Field x1)
		{
			bool result = false;
			foreach (TableRow row in PayRef.Rows)
			{
				Field candidate = (Field)row.Fields["geoword"].Clone();
				// Same scan as searchAll but with 5 to 30 digits, passing each row to KID_3, which
				// also joins split tokens.
				if (Regex.IsMatch(candidate.Value, "^[0-9]{5,30}$"))
				{
					result = KID_3(ref x1, candidate);
					if (result)
					{
						break;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Returns a clone of the first row containing "KID" in any case, or a fresh empty y1 when
		/// none does.
		/// </summary>
		private static Field testKeywordSearch(DataPool pool, DrabeTix.Data.Xml.Table PayRef, Field y1)
		{
			foreach (TableRow row in PayRef.Rows)
			{
				y1 = (Field)row.Fields["geoword"].Clone();
				if (y1.Value.ToUpper().Contains("KID"))
				{
					break;
				}
				y1 = new Field(pool, "y1", "");
			}
			return y1;
		}
		private bool KID_3(ref Field x1, Field Faktura)
		{
			DataPool ownerDataPool = Faktura.OwnerDataPool;
			bool result = false;
			int next;
			// The loop index jumps to next, so tokens already merged into one value are not used
			// as a new start.
			for (int i = 0; i < PayRef.Rows.Count; i = next)
			{
				x1 = (Field)PayRef.Rows[i].Fields["geoword"].Clone();
				next = i + 1;
				if (Regex.IsMatch(x1.Value, "^[0-9]*\\-?$"))
				{
					while (next < PayRef.Rows.Count)
					{
						Rectangle prevZone = ((Field)PayRef.Rows[next - 1].Fields["geoword"].Clone()).Zone;
						Field nextField = (Field)PayRef.Rows[next].Fields["geoword"].Clone();
						Rectangle nextZone = nextField.Zone;
						// Joining stops at a token that is not digits with an optional hyphen,
						// whose Y differs by 5 or more, or whose X is 50 or more from the previous
						// right edge. For example, "123" at X 10 width 30 and "456" at X 45 give a
						// gap of 5 and join as "123456".
						if (!Regex.IsMatch(nextField.Value, "^[0-9]*\\-?$") || Math.Abs(prevZone.Y - nextZone.Y) >= 5 || Math.Abs(prevZone.X + prevZone.Width - nextZone.X) >= 50)
						{
							break;
						}
						x1.Value += nextField.Value;
						x1.Zone = Rectangle.Union(x1.Zone, nextZone);
						next++;
					}
					// The joined value must be 5 to 30 digits with an optional hyphen, longer than
					// the reference, containing it but not ending with it, lie outside the
					// reference's zone and pass checkDigitIsOk.
					if (Regex.IsMatch(x1.Value, "^[0-9]{5,30}\\-?$") && x1.Value.Length > Faktura.Value.Length && x1.Value.Contains(Faktura.Value) && !x1.Zone.IntersectsWith(Faktura.Zone) && !x1.Value.EndsWith(Faktura.Value) && checkDigitIsOk(x1))
					{
						result = true;
						break;
					}
				}
				x1 = new Field(ownerDataPool, "x1", "");
			}
			return result;
		}
		private bool KID_2(ref Field x1, Field Faktura)
		{
			DataPool ownerDataPool = Faktura.OwnerDataPool;
			bool result = false;
			foreach (TableRow row in PayRef.Rows)
			{
				x1 = (Field)row.Fields["geoword"].Clone();
				if (Regex.IsMatch(x1.Value, "^(.*\\<)?([0-9]{5,30}\\-?)(\\+[0-9<]*)?$"))
				{
					// Keeps only the digit run, dropping a prefix ending in '<' and any '+' tail:
					// "AB<1234567+00<" becomes "1234567".
					x1.Value = Regex.Replace(x1.Value, "^(.*\\<)?([0-9]{5,30}\\-?)(\\+[0-9<]*)?$", "$2");
					// With reference "12345", "1234567" qualifies, while "9912345" does not
					// because it ends with the reference.
					if (x1.Value.Length > Faktura.Value.Length && x1.Value.Contains(Faktura.Value) && !x1.Value.EndsWith(Faktura.Value))
					{
						if (!checkDigitIsOk(x1))
						{
							continue;
						}
						result = true;
						break;
					}
				}
				x1 = new Field(ownerDataPool, "x1", "");
			}
			return result;
		}
		private bool KID_1(ref Field x1, Field Faktura)
		{
			DataPool ownerDataPool = Faktura.OwnerDataPool;
			bool result = false;
			foreach (TableRow row in PayRef.Rows)
			{
				x1 = (Field)row.Fields["geoword"].Clone();
				if (Regex.IsMatch(x1.Value, "^(.*\\<)?([0-9]{5,30}\\-?)$"))
				{
					x1.Value = Regex.Replace(x1.Value, "^(.*\\<)?([0-9]{5,30}\\-?)$", "$2");
					// A value passes this test in one of two ways. It can be longer than the
					// invoice number, contain it and not end with it. It can also be over 9
					// characters, equal to the invoice number and lie outside the invoice number's
					// zone.
					if ((x1.Value.Length <= Faktura.Value.Length || !x1.Value.Contains(Faktura.Value) || x1.Value.EndsWith(Faktura.Value)) && (x1.Value.Length <= 9 || x1.Value.Length != Faktura.Value.Length || !(x1.Value == Faktura.Value) || x1.Zone.IntersectsWith(Faktura.Zone)))
					{
						x1 = new Field(ownerDataPool, "x1", "");
						continue;
					}
					if (!checkDigitIsOk(x1))
					{
						x1 = new Field(ownerDataPool, "x1", "");
						continue;
					}
					result = true;
					break;
				}
				x1 = new Field(ownerDataPool, "x1", "");
			}
			return result;
		}
		/// <summary>
		/// True if any of three check routines accepts the value; they run in order, and later ones
		/// run only when earlier ones fail.
		/// </summary>
		private static bool checkDigitIsOk(Field field)
		{
			bool ok = false;
			ok = DalmeVia.Common.BobFieldRuleTransform.modulo10_FI(field);
			if (!ok)
			{
				ok = DalmeVia.Common.BobFieldRuleTransform.modulo10_NO_SE(field);
			}
			if (!ok)
			{
				ok = DalmeVia.Common.BobFieldRuleTransform.modulo11_NO_SE(field);
			}
			return ok;
		}
	}
}
