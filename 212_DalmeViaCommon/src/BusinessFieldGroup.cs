namespace DalmeVia.Common
{
	/// <summary>
	/// The groups fields are coloured by in the validation (vendor, amounts, table...) and the
	/// states a selected field or row is shown in.
	/// </summary>
	public enum BusinessFieldGroup
	{
		Undefined,
		Standard,
		Vendor,
		Recipient,
		Amount,
		Table,
		Ordernumber,
		Shipto,
		Remitto,
		Invoice,
		CreditNote,
		Key,
		Data,
		MainData,
		MasterData,
		Neutral,
		SourceFirst,
		HighlightedProposal,
		ListboxAlternative,
		Selected,
		SelectedRow,
		SelectedTableRow,
		SelectedOk,
		SelectedError,
		SelectedFieldOk,
		SelectedFieldOK,
		SelectedFieldError,
		StandardGroup,
		VendorGroup,
		AmountGroup,
		TableGroup,
		CompanyCodeGroup,
		ShipToGroup,
		RemitToGroup
	}
}
