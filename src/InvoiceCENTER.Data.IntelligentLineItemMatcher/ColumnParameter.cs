namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
	/// <summary>
	/// Setting of one column of the PO items table for the LineMatcher
	/// </summary>
	public class ColumnParameter
	{
		/// <summary>
		/// Name of the POItems column
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Name of the corresponding line items column, null if there is none
		/// </summary>
		public string LineItemsColumnName { get; set; }

		/// <summary>
		/// Whether the matched value is written to the line item
		/// </summary>
		public bool OutputToLineItem { get; set; }

		/// <summary>
		/// Priority level at which the column is matched, 0 for none
		/// </summary>
		public int MatchPriority { get; set; }

		/// <summary>
		/// Whether the column is matched word by word
		/// </summary>
		public bool PerWord { get; set; }
	}
}
