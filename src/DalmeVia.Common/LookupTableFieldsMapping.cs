/*
 * Holds an ordered list of rows, each pairing a fixed field name with a CSV column name. The style
 * constructor seeds the fixed rows, and PreSet fills the CSV side by case-insensitive substring
 * matching. SetValue, SetMapping and GetFieldMapping then read or change single rows by exact
 * match. Rows are never added after seeding, so the field names stay the ones Init chose.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalmeVia.Common {
	[Serializable]
	public class FieldMapping {

		/// <summary>
		/// Parameterless constructors leave empty values for serializers to fill.
		/// </summary>
		public FieldMapping() {
		}

		public FieldMapping(string rdaField, string csvField) {
			RdaField = rdaField;
			CsvField = csvField;
		}

		public string RdaField {
			get;
			set;
		}

		public string CsvField {
			get;
			set;
		}

	}

	[Serializable]
	public class LookupTableFieldsMapping : List<FieldMapping> {

		public enum Style {
			Generic = 0,
			InvoiceVendor = 1,
			InvoiceRecipient = 2,
			POPurchaser = 3,
			PORecipient = 4
		}

		/// <summary>
		/// Leaves the list empty and TableStyle at Generic, the enum's zero value.
		/// </summary>
		public LookupTableFieldsMapping() {
		}

		public LookupTableFieldsMapping(LookupTableFieldsMapping.Style style) {
			TableStyle = style;
			Init();
		}

		/// <summary>
		/// Every CsvField is reset to String.Empty first, which also keeps the IndexOf calls below
		/// off null values.
		/// </summary>
		public void PreSet(string[] csvPresetValues) {
			foreach (var fieldMapping in this) {
				fieldMapping.CsvField = String.Empty;
			}

			foreach (var csvPresetValue in csvPresetValues) {
				//Preset by text similarity, each csv value is assigned only once
				var foundItem = this.Find(record => {
					if (record.RdaField.IndexOf(csvPresetValue, StringComparison.CurrentCultureIgnoreCase) == -1) {
						return false;
					}
					return true;
				});

				if (foundItem != null) {
					// A value is skipped if any row's CsvField already contains it. For example,
					// once "Company" is assigned, a later "Comp" is not assigned.
					if (this.Find(record => {
						if (record.CsvField.IndexOf(csvPresetValue, StringComparison.CurrentCultureIgnoreCase) == -1) {
							return false;
						}
						return true;
					}) == null) {
						foundItem.CsvField = csvPresetValue;
					}
				}
			}
		}

		public LookupTableFieldsMapping.Style TableStyle {
			get;
			set;
		}

		private void Init() {
			// Clearing first keeps a repeated Init from doubling the rows.
			this.Clear();

			// Both invoice styles seed nine rows and both purchase-order styles seed seven,
			// without BANKACCOUNT and VATID; Generic and unknown styles leave the list empty.
			switch (TableStyle) {
				case Style.InvoiceVendor:
					this.Add(new FieldMapping("COMPANY", ""));
					this.Add(new FieldMapping("STREET", ""));
					this.Add(new FieldMapping("ZIP", ""));
					this.Add(new FieldMapping("PHONE", ""));
					this.Add(new FieldMapping("FAX", ""));
					this.Add(new FieldMapping("BANKACCOUNT", ""));
					this.Add(new FieldMapping("VATID", ""));
					this.Add(new FieldMapping("EMAIL", ""));
					this.Add(new FieldMapping("WWW", ""));
					break;
				case Style.InvoiceRecipient:
					this.Add(new FieldMapping("COMPANY", ""));
					this.Add(new FieldMapping("STREET", ""));
					this.Add(new FieldMapping("ZIP", ""));
					this.Add(new FieldMapping("PHONE", ""));
					this.Add(new FieldMapping("FAX", ""));
					this.Add(new FieldMapping("BANKACCOUNT", ""));
					this.Add(new FieldMapping("VATID", ""));
					this.Add(new FieldMapping("EMAIL", ""));
					this.Add(new FieldMapping("WWW", ""));
					break;
				case Style.POPurchaser:
					this.Add(new FieldMapping("COMPANY", ""));
					this.Add(new FieldMapping("STREET", ""));
					this.Add(new FieldMapping("ZIP", ""));
					this.Add(new FieldMapping("PHONE", ""));
					this.Add(new FieldMapping("FAX", ""));
					this.Add(new FieldMapping("EMAIL", ""));
					this.Add(new FieldMapping("WWW", ""));
					break;
				case Style.PORecipient:
					this.Add(new FieldMapping("COMPANY", ""));
					this.Add(new FieldMapping("STREET", ""));
					this.Add(new FieldMapping("ZIP", ""));
					this.Add(new FieldMapping("PHONE", ""));
					this.Add(new FieldMapping("FAX", ""));
					this.Add(new FieldMapping("EMAIL", ""));
					this.Add(new FieldMapping("WWW", ""));
					break;
				default: break;
			}
		}

		public bool SetValue(string rdaField, string csvField) {
			// The match is exact and case-sensitive, the first matching row wins, and it returns
			// false rather than adding a row when none matches.
			var foundItem = this.Find(record => {
				if (record.RdaField != rdaField) {
					return false;
				}
				return true;
			});

			if (foundItem != null) {
				foundItem.CsvField = csvField;
				return true;
			}
			return false;
		}

		public FieldMapping GetFieldMapping(string csvField) {
			// Returns the first row whose CsvField equals the argument, or null; after PreSet,
			// unassigned rows all hold String.Empty, so asking for it returns the first of them.
			return this.Find(record => {
				if (record.CsvField != csvField) {
					return false;
				}
				return true;
			});
		}

		public bool SetMapping(FieldMapping fieldMapping) {
			// Copies only the CsvField into the existing row with the same field name; the passed
			// object itself is not stored.
			var foundItem = this.Find(record => {
				if (record.RdaField != fieldMapping.RdaField) {
					return false;
				}
				return true;
			});

			if (foundItem != null) {
				foundItem.CsvField = fieldMapping.CsvField;
				return true;
			}
			return false;
		}

		public string[] CsvFields {
			// Both arrays are built in list order, so the same index in CsvFields and RdaFields
			// refers to the same row.
			get {
				var res = new List<string>();
				foreach (var field in this) {
					res.Add(field.CsvField);
				}
				return res.ToArray();
			}
		}

		public string[] RdaFields {
			get {
				var res = new List<string>();
				foreach (var field in this) {
					res.Add(field.RdaField);
				}
				return res.ToArray();
			}
		}
	}
}
