namespace Bob
{
	/// <summary>
	/// Available Factory template setting
	/// </summary>
	public enum KBId
	{
		/// <summary>
		/// Names of available factory templates, used as they stand.
		/// </summary>
		iptc, icb, lctgm, etde_inis, gaap_ci
	}

	/// <summary>
	/// dummy enum for old Event dynadic extraction
	/// </summary>
	public enum CartridgeType
	{
		OrganisationNames, PersonNames, GeopoliticalLocations, GeophysicalNames, Trademarks, LifeSciences, Events, Currencies,
		Dates, URL, Email, IPAddress, Twitter, Filename, PII
	}
}
