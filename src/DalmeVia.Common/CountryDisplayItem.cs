namespace DalmeVia.Common
{
	/// <summary>
	/// This class is used to fill the combobox for the countries which support multi-cultures.
	/// </summary>
	public class CountryDisplayItem
	{
		/// <summary>
		/// Sets or gets the ID of the Group.
		/// </summary>
		public string GroupID { get; set; }

		/// <summary>
		/// Sets or gets the Name of the Group.
		/// </summary>
		public string GroupDisp { get; set; }

		/// <summary>
		/// Sets or gets the Class of the Group.
		/// </summary>
		public string GroupClass { get; set; }

		/// <summary>
		/// Gets the multi culture info
		/// </summary>
		public string MultiCulture { get; }
		/// <summary>
		/// Gets the multi culture sending info
		/// </summary>
		public string MultiSending { get; }
		/// <summary>
		/// Gets the multi culture receive info
		/// </summary>
		public string MultiReceive { get; }

		/// <summary>
		/// Gets or sets IsMultiCountry
		/// </summary>
		public bool IsMultiCountry { get; set; }

		/// <summary>
		/// Gets the multi field language info
		/// </summary>
		public string MultiFieldLang { get; }

		/// <summary>
		/// Gets the country display name.
		/// </summary>
		public string CountryDisplayName { get; }

		/// <summary>
		/// Gets the country culture name.
		/// </summary>
		public string CountryCulture { get; }

		/// <summary>
		/// Constructor for a single country.
		/// </summary>
		/// <param name="countryDisplayName">The country display name.</param>
		/// <param name="countryCulture">The country culture name.</param>
		public CountryDisplayItem(string countryDisplayName, string countryCulture)
		{
			// A single-country item leaves the multi-culture values null and IsMultiCountry false.
			this.CountryDisplayName = countryDisplayName;
			this.CountryCulture = countryCulture;
		}

		/// <summary>
		/// Constructor for a multi country.
		/// </summary>
		/// <param name="countryDisplayName">The country display name.</param>
		public CountryDisplayItem(string countryDisplayName, string multiCulture, string multiSending, string multiReceive, string multiFieldLang)
		{
			// The multi-country constructor sets no CountryCulture; it stays null.
			this.CountryDisplayName = countryDisplayName;
			this.MultiCulture = multiCulture;
			this.MultiSending = multiSending;
			this.MultiReceive = multiReceive;
			this.MultiFieldLang = multiFieldLang;
			this.IsMultiCountry = true;
		}

		/// <summary>
		/// Return the country display name as string.
		/// </summary>
		public override string ToString()
		{
			return CountryDisplayName;
		}
	}
}
