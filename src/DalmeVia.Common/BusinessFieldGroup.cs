namespace DalmeVia.Common
{
	/// <summary>
	/// The groups fields are coloured by in the validation (vendor, amounts, table...) and the
	/// states a selected field or row is shown in. The shell's settings dialog's colours
	/// (VendorGroupColor, CompanyCodeGroupColor...) are those of Vendor, Recipient...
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
		SelectedOk,
		SelectedError
	}
}
