namespace DalmeVia.Common
{
	/// <summary>
	/// The groups fields are coloured by in the validation (vendor, amounts, table...) and the
	/// states a selected field or row is shown in. The shell's settings dialog names the groups
	/// VendorGroup, CompanyCodeGroup...; those names stand for the same groups as Vendor, Recipient...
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
		SelectedTableRow = SelectedRow,
		SelectedOk,
		SelectedError,
		SelectedFieldOk = SelectedOk,
		SelectedFieldOK = SelectedOk,
		SelectedFieldError = SelectedError,
		StandardGroup = Standard,
		VendorGroup = Vendor,
		AmountGroup = Amount,
		TableGroup = Table,
		CompanyCodeGroup = Recipient,
		ShipToGroup = Shipto,
		RemitToGroup = Remitto
	}
}
