/*
 * Practice subtype whose vendor-number matching reads a priority for each column.
 * GetFieldPrioritySettings returns the assigned FieldPrioritySettings, or a built-in table when
 * none is set. GetColumnNamesByPriority filters that table's columns by priority. As with the
 * sibling practices, the default constructor sets canART false, and the named constructor passes
 * false to base.
 */
using System;
using System.Collections.Generic;

using DrabeTix;
using DrabeTix.SnapMatch.Engine.Filter;
using DrabeTix.SnapMatch.Engine;

namespace DalmeVia.Common
{
	[Serializable]
	public class InvoiceVendorNumberPractice : Practice
	{
		public InvoiceVendorNumberPractice() { canART = false; }
		public InvoiceVendorNumberPractice(string name, string id, string group) : base(name, id, group, false) { }

		/// <summary>
		/// When left null, every read through GetFieldPrioritySettings falls back to the built-in
		/// table.
		/// </summary>
		public FieldPrioritySettings FieldPrioritySettings { get; set; }		

		/// <summary>
		/// The fallback is built anew on every call and is never stored in the property, so edits
		/// to a returned default object are lost on the next call.
		/// </summary>
		public FieldPrioritySettings GetFieldPrioritySettings()
		{
			if (FieldPrioritySettings != null)
			{
				return FieldPrioritySettings;
			}

			return CreateICCFieldPrioritySettings();
		}

    /// <summary>
    /// Keeps columns whose Priority is at most minPriority, in table order; no matching columns
    /// gives an empty list. With the defaults, 1 yields VATID and RESERVE1, and 2 adds PHONE, FAX,
    /// VATID1 to VATID5, EMAIL, WWW and IBAN.
    /// </summary>
    public List<string> GetColumnNamesByPriority(int minPriority)
    {
      List<string> columns = new List<string>();
      foreach (var c in GetFieldPrioritySettings().ColumnSettings)
      {
        if (c.Priority <= minPriority)
        {
          columns.Add(c.ColumnName);
        }
      }

      return columns;
    }

		/// <summary>
		/// Builds five priority entries keyed 1 to 5 and gives each column one of those keys.
		/// </summary>
		private static FieldPrioritySettings CreateICCFieldPrioritySettings()
		{
			FieldPrioritySettings fieldPrioritySettings = new FieldPrioritySettings();

			fieldPrioritySettings.PrioritySettings.Add(new PrioritySetting(1, 1, true));
			fieldPrioritySettings.PrioritySettings.Add(new PrioritySetting(2, 1, true));
			fieldPrioritySettings.PrioritySettings.Add(new PrioritySetting(3, 2, false));
			fieldPrioritySettings.PrioritySettings.Add(new PrioritySetting(4, 5, false));
			fieldPrioritySettings.PrioritySettings.Add(new PrioritySetting(5, 8, false));

			// Lower numbers are picked up by smaller arguments to GetColumnNamesByPriority, so
			// VATID and RESERVE1 (priority 1) are always included.
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("COMPANY", 3));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("COMPANY1", 4));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("STREET", 3));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("STATE", 5));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("ZIP", 4));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("CITYNAME", 4));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("POBOX", 4));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("ZIP1", 4));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("PHONE", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("FAX", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("BANKNUMBER", 4));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("BANKACCOUNT", 3));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("BANKNAME", 4));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("VATID", 1));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("VATID1", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("VATID2", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("VATID3", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("VATID4", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("VATID5", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("EMAIL", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("WWW", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("IBAN", 2));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("SWIFT", 3));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("RESERVE1", 1));
			fieldPrioritySettings.ColumnSettings.Add(new ColumnSetting("RESERVE2", 3));

			return fieldPrioritySettings;
		}
	}
}
