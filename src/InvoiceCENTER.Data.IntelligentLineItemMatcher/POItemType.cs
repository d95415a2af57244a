namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
	/// <summary>
	/// The kinds of item in the ITEMTYPE column of the PO items table.
	/// </summary>
	public static class POItemType
	{
		public const string PURCHASE_ORDER_ITEM = "PURCHASE_ORDER_ITEM";
		public const string DELIVERY_NOTE_ITEM = "DELIVERY_NOTE_ITEM";
		public const string RESERVATION = "RESERVATION";
		public const string EXPENSES = "EXPENSES";
	}
}
